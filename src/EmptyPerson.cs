/// <summary>
/// An empty desk seat: no name, no portrait and no CV.
/// </summary>
public class EmptyPerson : Person
{
}
