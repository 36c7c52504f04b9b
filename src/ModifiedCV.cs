using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The copy of a CV that an assistant screened. Each change happens only when Random.value falls
/// under the chance given, so a chance of zero or below never acts.
/// </summary>
public class ModifiedCV : CV
{
    public List<string> Notes = new List<string>();

    public ModifiedCV(CV cv)
    {
        Traits = new List<PersonTrait>(cv.Traits);
        DemonTrait = cv.DemonTrait;
    }

    public void AddDemonTrait(float chance)
    {
        if (Random.value < chance && DemonTrait != null && !Traits.Contains(DemonTrait))
        {
            Traits.Add(DemonTrait);
        }
    }

    public void RemoveDemonTraitIfExists(float chance)
    {
        if (Random.value < chance)
        {
            Traits.Remove(DemonTrait);
        }
    }

    public void AddSuspiciousNote(PersonTrait trait, float chance)
    {
        if (trait != null && Random.value < chance)
        {
            Notes.Add($"Something about \"{trait.Name}\" feels off.");
        }
    }

    public void AddPositiveNote(PersonTrait trait, float chance)
    {
        if (trait != null && Random.value < chance)
        {
            Notes.Add($"\"{trait.Name}\" is a real strength.");
        }
    }

    /// <summary>
    /// A suspicious or a positive note, either at even odds.
    /// </summary>
    public void AddRandomNote(PersonTrait trait, float chance)
    {
        if (Random.value < 0.5f)
        {
            AddSuspiciousNote(trait, chance);
        }
        else
        {
            AddPositiveNote(trait, chance);
        }
    }

    public PersonTrait GetRandomTrait()
    {
        return Traits.Count == 0 ? null : Traits[Random.Range(0, Traits.Count)];
    }

    public override string ToString()
    {
        return $"{base.ToString()}; notes: {string.Join(" ", Notes)}";
    }
}
