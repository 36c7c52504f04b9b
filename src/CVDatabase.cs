using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every trait a CV can list: ordinary ones (Faction None, some with an effect) and a few for each
/// faction.
/// </summary>
public class CVDatabase : ScriptableObject
{
    private const int OrdinaryTraitsPerCV = 3;

    public List<PersonTrait> traits;

    /// <summary>
    /// A few ordinary traits and the person's DemonTrait, which is listed for a demon unless the
    /// demon is disguised.
    /// </summary>
    public CV GenerateCV(Person person, bool disguised)
    {
        List<PersonTrait> ordinary = traits.FindAll(trait => trait.Faction == DemonFaction.None);
        ordinary.Shuffle();

        CV cv = new CV();
        cv.Traits.AddRange(ordinary.GetRange(0, Math.Min(OrdinaryTraitsPerCV, ordinary.Count)));

        DemonFaction faction = person.IsDemon ? person.Faction : (DemonFaction)UnityEngine.Random.Range(0, 4);
        List<PersonTrait> factionTraits = traits.FindAll(trait => trait.Faction == faction);
        cv.DemonTrait = factionTraits[UnityEngine.Random.Range(0, factionTraits.Count)];
        if (person.IsDemon && !disguised)
        {
            cv.Traits.Add(cv.DemonTrait);
        }
        return cv;
    }
}
