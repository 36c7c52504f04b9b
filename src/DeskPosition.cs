/// <summary>
/// The four desk seats, 0 to 3: the index into the desk and into the UI's portrait array.
/// </summary>
public enum DeskPosition
{
    First,
    Second,
    Third,
    Fourth
}
