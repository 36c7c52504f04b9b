/*
 * Keeps four assistant slots that start as empty placeholders and are indexed by casting a
 * DeskPosition to int. Appointing requires a hired person, refreshes the desk UI through the
 * UIController singleton and raises OnAppoint; firing and removal put a new empty person in the
 * slot and refresh the UI without raising it. EvaluateCV copies a subject's CV into a ModifiedCV
 * and adds notes and demon-trait changes whose chances depend on which of the two are demons,
 * their factions and the assistant's special effects.
 */
using System;
using UnityEngine;

public class AssistantDesk
{

    public static Action OnAppoint;

    private readonly Person[] Assistants;
    /// <summary>
    /// Recomputed on every read by scanning all four slots and counting those that are not
    /// EmptyPerson.
    /// </summary>
    private int AssistantCount => Array.FindAll(Assistants, assistant => !(assistant is EmptyPerson)).Length;

    public AssistantDesk()
    {
        Assistants = new[]{
            Person.Empty(),
            Person.Empty(),
            Person.Empty(),
            Person.Empty()
        };
    }

    public Person GetAssistant(DeskPosition position)
    {
        // A position outside the four slots throws IndexOutOfRangeException from the array access.
        return Assistants[(int)position];
    }

    public void SetAssistant(DeskPosition position, Person assistant)
    {
        if (!assistant.IsHired)
        {
            Debug.LogError("Attempting to set an assistant that is not hired.");
            return;
        }
        
        Assistants[(int)position] = assistant;
        Singleton<UIController>.GetInstance().UpdateAssistantDeskUI(position, assistant);
        OnAppoint?.Invoke();
    }

    public bool FireAssistant(DeskPosition position)
    {
        if (AssistantCount <= 1) return false;  // the desk must keep at least one assistant

        Assistants[(int)position] = Person.Empty();            
        Singleton<UIController>.GetInstance().UpdateAssistantDeskUI(position, Person.Empty());
        return true;
    }

    public void RemoveAssistantIfPresent(Person person)
    {
        for (int i = 0; i < Assistants.Length; i++)
        {
            // Every matching slot is cleared and its UI refreshed, not just the first match.
            if (Assistants[i] == person)
            {
                Assistants[i] = Person.Empty();
                Singleton<UIController>.GetInstance().UpdateAssistantDeskUI((DeskPosition)i, Person.Empty());
            }
        }
    }

    public ModifiedCV EvaluateCV(DeskPosition position, Person subject)
    {
        Person assistant = Assistants[(int)position];
        if (assistant is EmptyPerson) { 
            Debug.LogWarning("Attempting to evaluate CV with an empty assistant.");
            // No ModifiedCV is built here; the subject's CV is returned through an as cast, which
            // gives null when it is not a ModifiedCV.
            return subject.CV as ModifiedCV;
        }

        Debug.Log($"Original CV: {subject.CV}");
        ModifiedCV modifiedCV = new ModifiedCV(subject.CV);
        // Backstabber flips the sign of the base chance, so a demon assistant's 0.7 becomes -0.7
        // and a human assistant's 0.3 becomes -0.3.
        float effectMultiplier = assistant.HasEffect[PersonTrait.SpecialEffect.Backstabber] ? -1 : 1;
        if (assistant.IsDemon)
        {
            // Taken when the subject is a demon or when the assistant has the Liar effect.
            if (subject.IsDemon || (!subject.IsDemon && assistant.HasEffect[PersonTrait.SpecialEffect.Liar]))
            {
                float baseChance = 0.7f * effectMultiplier;
                if (subject.Faction != assistant.Faction)
                {
                    ExposeDemonAsDemon(modifiedCV, baseChance, assistant);
                }
                else
                {
                    CoverUpDemonAsDemon(modifiedCV, baseChance, assistant);
                }
            }
            else
            {
                // A demon assistant facing a non-demon subject, without Liar, plants a demon trait
                // with chance 0.2.
                modifiedCV.AddDemonTrait(0.2f);
            }
        }
        else
        {
            float baseChance = 0.3f * effectMultiplier;
            if (subject.IsDemon || (!subject.IsDemon && assistant.HasEffect[PersonTrait.SpecialEffect.Liar]))
            {
                float badAssistantBonus = 0f;
                modifiedCV.AddSuspiciousNote(modifiedCV.DemonTrait, baseChance + badAssistantBonus);
            }
            else
            {
                float goodAssistantBonus = 0f;
                modifiedCV.AddPositiveNote(modifiedCV.GetRandomTrait(), baseChance + goodAssistantBonus);
            }
        }

        // These effect notes are added after the branch notes above and stack on top of them.
        if (assistant.HasEffect[PersonTrait.SpecialEffect.Recruiter])
        {
            modifiedCV.AddPositiveNote(modifiedCV.GetRandomTrait(), 0.5f);
        }
        if (assistant.HasEffect[PersonTrait.SpecialEffect.Liar] || assistant.HasEffect[PersonTrait.SpecialEffect.Useless])
        {
            modifiedCV.AddRandomNote(modifiedCV.GetRandomTrait(), 0.5f);
        }

        return modifiedCV;
    }

    public void ExposeDemonAsDemon(ModifiedCV modifiedCV, float baseChance, Person assistant) {
            float bonus = 0f;
            if (assistant.HasEffect[PersonTrait.SpecialEffect.PrivateInvestigator])
            {
                // Example: a demon PrivateInvestigator without Backstabber gets 0.7 + 0.3 = 1.0;
                // with Backstabber it gets -0.7 + 0.3 = -0.4.
                bonus += 0.3f;
            }
            float chance = baseChance + bonus;
            modifiedCV.AddSuspiciousNote(modifiedCV.DemonTrait, chance);
            modifiedCV.AddDemonTrait(chance);
    }

    public void CoverUpDemonAsDemon(ModifiedCV modifiedCV, float baseChance, Person assistant) {
            float bonus = 0f;
            float chance = baseChance + bonus;
            modifiedCV.AddPositiveNote(modifiedCV.GetRandomTrait(), chance);
            modifiedCV.RemoveDemonTraitIfExists(chance);
    }
}
