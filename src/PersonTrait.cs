using System;

/// <summary>
/// A line on a CV. An ordinary trait has Faction None; a faction trait hints at that faction. The
/// effect changes how the person screens CVs as an assistant.
/// </summary>
[Serializable]
public class PersonTrait
{
    public enum SpecialEffect
    {
        None,
        Backstabber,
        Liar,
        Recruiter,
        Useless,
        PrivateInvestigator
    }

    public string Name;
    public DemonFaction Faction = DemonFaction.None;
    public SpecialEffect Effect;

    public override string ToString()
    {
        return Name;
    }
}
