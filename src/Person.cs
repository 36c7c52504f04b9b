using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A candidate, employee or assistant. HasEffect reads the traits of the original CV, so what an
/// assistant writes on the screened copy changes no effect.
/// </summary>
[Serializable]
public class Person
{
    [field: SerializeField] public string Name { get; set; }
    [field: SerializeField] public bool IsDemon { get; set; }
    [field: SerializeField] public DemonFaction Faction { get; set; } = DemonFaction.None;
    [field: SerializeField] public Portrait Portrait { get; set; }
    [field: SerializeField] public Question Question { get; set; }

    public CV CV { get; set; }
    public ModifiedCV ModifiedCV { get; set; }
    public HiringStatus Status { get; set; }
    public bool IsHired => Status == HiringStatus.Hired;
    public bool DemonRevealed { get; set; }
    public bool FactionRevealed { get; set; }

    public Dictionary<PersonTrait.SpecialEffect, bool> HasEffect =>
        Enum.GetValues(typeof(PersonTrait.SpecialEffect)).Cast<PersonTrait.SpecialEffect>()
            .ToDictionary(effect => effect, effect => CV != null && CV.Traits.Exists(trait => trait.Effect == effect));

    public static Person Empty()
    {
        return new EmptyPerson();
    }

    public override string ToString()
    {
        return $"{Name} ({(IsDemon ? Faction + " demon" : "human")}, {Status})";
    }
}
