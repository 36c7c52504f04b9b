/*
 * Keeps the hired people and a running count of hired demons per faction. Hiring or removing
 * someone updates those counts. At end of day, each faction's share of all hires and the total
 * demon share are compared against fractional thresholds. Loss checks run first and stop the
 * evaluation. Otherwise an event is raised for each faction past the event threshold, followed by
 * one final event with DemonFaction.None.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Backlog
{
    public List<Person> HiredPeople { get { return hiredPeople; } }
    public int Count { get { return hiredPeople.Count; } }
    /// <summary>
    /// Event that fires at end of day when one class of demon threshold is exceeded
    /// </summary>
    public Action<DemonFaction, List<Person>> EventThresholdReached;

    /// <summary>
    /// Event that fires at end of day when the demon loss condition is met
    /// On firing provides information about why the loss condition was met
    /// </summary>
    public Action<DemonFaction> LossThresholdReached;
    /// <summary>
    /// These counters stay in step with hiredPeople only through HirePerson and Remove. Non-demons,
    /// and factions other than these four, are not counted.
    /// </summary>
    public int HiredBloodDemons { get; private set; }
    public int HiredDeathDemons { get; private set; }
    public int HiredMindDemons { get; private set; }
    public int HiredLustDemons { get; private set; }
    public int TotalDemonCount { get { return HiredBloodDemons + HiredDeathDemons + HiredMindDemons + HiredLustDemons; } }
    private List<Person> hiredPeople;
    /// <summary>
    /// All three thresholds are compared with shares of Count, such as 2 of 5 hires giving 0.4, so
    /// they are fractions rather than head counts.
    /// </summary>
    float DemonEventThreshold;
    float lossThreshold;
    float factionSpecificLossThreshold;

    public Backlog(float DemonEventThreshold, float lossThreshold, float factionSpecificThreshold)
    {
        hiredPeople = new List<Person>();
        this.DemonEventThreshold = DemonEventThreshold;
        this.lossThreshold = lossThreshold;
        this.factionSpecificLossThreshold = factionSpecificThreshold;
    }

    public void HirePerson(Person person)
    {
        Debug.Log($"Hiring person: {person}");
        // No duplicate check is made. Hiring the same person twice adds two entries and counts
        // them twice.
        hiredPeople.Add(person);
        person.Status = HiringStatus.Hired;
        if (person.IsDemon)
        {
            switch (person.Faction)
            {
                case DemonFaction.Blood:
                    HiredBloodDemons++;
                    break;
                case DemonFaction.Death:
                    HiredDeathDemons++;
                    break;
                case DemonFaction.Mind:
                    HiredMindDemons++;
                    break;
                case DemonFaction.Lust:
                    HiredLustDemons++;
                    break;
            }
        }
        var gameManager = Singleton<GameManager>.GetInstance();

        // Once hired, the person is taken off the assistant desk if they are there.
        gameManager.AssistantDesk.RemoveAssistantIfPresent(person);
    }

    public void Remove(Person person)
    {
        Debug.Log($"Removing person: {person}");
        // Counters drop only when an entry was actually removed, so removing someone never hired
        // leaves the counts unchanged.
        if (hiredPeople.Remove(person))
        {
            if (person.IsDemon)
            {
                switch (person.Faction)
                {
                    case DemonFaction.Blood:
                        HiredBloodDemons--;
                        break;
                    case DemonFaction.Death:
                        HiredDeathDemons--;
                        break;
                    case DemonFaction.Mind:
                        HiredMindDemons--;
                        break;
                    case DemonFaction.Lust:
                        HiredLustDemons--;
                        break;
                }
            }
        }

        else
        {
            Debug.LogWarning($"Attempted to remove person not in backlog: {person}");
        }
    }

    public void OnDayEnded()
    {
        Debug.Log($"End of day backlog:{this}");
        // Fewer than four hires skips every check. This also rules out dividing by zero below.
        if (Count == 0 || Count < 4)
        {
            return;
        }

        DemonFaction[] DemonFactions = new DemonFaction[] { DemonFaction.Blood, DemonFaction.Death, DemonFaction.Mind, DemonFaction.Lust };
        int[] HiredDemonFactions = new int[] { HiredBloodDemons, HiredDeathDemons, HiredMindDemons, HiredLustDemons };
        float[] FacDemonPercentages = new float[DemonFactions.Length];
        for (int i = 0; i < DemonFactions.Length; i++)
        {
            // Example: with 5 hires of which 2 are Blood, the share is 0.4. A faction loss
            // threshold of 0.4 then ends the game with Blood.
            FacDemonPercentages[i] = (float)HiredDemonFactions[i] / Count;
            if (FacDemonPercentages[i] >= factionSpecificLossThreshold)
            {
                LossThresholdReached?.Invoke(DemonFactions[i]);
                // Factions are checked in array order, and only the first one over the limit is
                // reported. No events fire that day.
                return;
            }
        }

        // Example: 5 hires with 4 demons gives 0.8. This is checked only after no single faction
        // reached its own limit.
        if ((float)TotalDemonCount / Count >= lossThreshold)
        {
            LossThresholdReached?.Invoke(DemonFaction.None);
            return;
        }


        for (int i = 0; i < DemonFactions.Length; i++)
        {
            if (FacDemonPercentages[i] >= DemonEventThreshold)
            {
                // Several factions can each raise an event on the same day. Every event receives
                // the backlog's own list, not a copy.
                EventThresholdReached?.Invoke(DemonFactions[i], hiredPeople);
            }
        }

        Debug.Log("<color=yellow>Here</color>");
        // This is always raised once both loss checks pass, whether or not any faction event
        // fired.
        EventThresholdReached?.Invoke(DemonFaction.None, hiredPeople);



    }

    /// <summary>
    /// This overriden ToString method is for debugging and testing purposes
    /// </summary>
    public override string ToString()
    {
        // Gives the total and each faction's count on one line, used by the log calls above.
        return $"Total Hired: {Count} " +
               $"Blood Demons: {HiredBloodDemons} " +
               $"Death Demons: {HiredDeathDemons} " +
               $"Mind Demons: {HiredMindDemons} " +
               $"Lust Demons: {HiredLustDemons}";
    }


}
