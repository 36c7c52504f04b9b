/// <summary>
/// The four factions are 0 to 3, so they can be cast from a random index; None is a human, or no
/// single faction.
/// </summary>
public enum DemonFaction
{
    Blood,
    Death,
    Mind,
    Lust,
    None
}
