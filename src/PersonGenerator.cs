/*
 * Builds one random candidate per call: with probability DemonChance (0.4) a demon whose faction
 * is cast from a random integer 0 to 3, otherwise a human with faction None. Name, portrait and
 * question come from the databases, and the screened copy starts with the CV's traits.
 */
using UnityEngine;

/// <summary>
/// Makes random candidates from the databases. A demon's CV is disguised, so its faction trait is
/// not listed.
/// </summary>
public class PersonGenerator
{
    private const float DemonChance = 0.4f;

    private readonly NameDatabase _names;
    private readonly PortraitDatabase _portraits;
    private readonly CVDatabase _cvDatabase;
    private readonly QuestionDatabase _questions;

    public PersonGenerator(NameDatabase names, PortraitDatabase portraits, CVDatabase cvDatabase, QuestionDatabase questions)
    {
        _names = names;
        _portraits = portraits;
        _cvDatabase = cvDatabase;
        _questions = questions;
    }

    public Person GeneratePerson()
    {
        bool isDemon = Random.value < DemonChance;
        Person person = new Person
        {
            Name = _names.GetRandomName(),
            Portrait = _portraits.GetRandomPortrait(),
            Question = _questions.GetRandomQuestion(),
            IsDemon = isDemon,
            Faction = isDemon ? (DemonFaction)Random.Range(0, 4) : DemonFaction.None
        };
        // GenerateCV receives the finished person, so IsDemon and Faction are already set when it
        // runs.
        person.CV = _cvDatabase.GenerateCV(person, true);
        person.ModifiedCV = new ModifiedCV(person.CV);
        return person;
    }
}
