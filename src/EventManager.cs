/*
 * Turns backlog threshold signals into random story events. Each faction signal rolls one event
 * for that faction, and that event may remove a hired person from the GameManager's backlog. A
 * signal with no faction rolls two generic events and then shows everything collected. Messages
 * build up in _eventsHappened across calls and are flushed only by the no-faction case, so faction
 * events raised earlier appear in the same report. The component subscribes only while enabled,
 * and it reaches the backlog, hiring and the person generator through the GameManager singleton.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class EventManager : Singleton<EventManager> {
	/// <summary>
	/// Subscribes to the backlog owned by the GameManager singleton. Backlog is null until
	/// GameManager's Awake creates it, so that Awake must run first. GameManager.Start sets enabled
	/// to true on this component, which runs OnEnable when the component was disabled.
	/// </summary>
	private void OnEnable() {
        Singleton<GameManager>.GetInstance().Backlog.EventThresholdReached += OnFactionThresholdReached;
    }
    
    /// <summary>
    /// Removes the handler added in OnEnable, so a disabled manager stops reacting to threshold
    /// signals.
    /// </summary>
    private void OnDisable() {
        Singleton<GameManager>.GetInstance().Backlog.EventThresholdReached -= OnFactionThresholdReached;
    }
    /// <summary>
    /// Messages gathered since the last report. Faction events append to it, and only the
    /// DemonFaction.None case hands it to LastDayEvents and empties it. Until a None signal
    /// arrives, the list keeps growing.
    /// </summary>
    private List<string> _eventsHappened = new List<string>();
    
    /// <summary>
    /// Dispatches on the faction carried by the backlog signal. Each faction branch rolls one event
    /// of that faction, which may add no message; None is the report step. An enum value not listed
    /// here falls through the switch and does nothing.
    /// </summary>
    public void OnFactionThresholdReached(DemonFaction faction, List<Person> hiredPeople)
    {
        switch (faction)
        {
            case DemonFaction.Blood:
                BloodDemonEvent(hiredPeople);
                break;
            case DemonFaction.Death:
                DeathDemonEvent(hiredPeople);
                break;
            case DemonFaction.Mind:
                MindDemonEvent(hiredPeople);
                break;
            case DemonFaction.Lust:
                LustDemonEvent(hiredPeople);
                break;
            case DemonFaction.None:
                // Trigger events for when no specific faction is provided
                GenericEvent(hiredPeople);
                // Two independent generic rolls run before the report, and each adds at most one
                // message. Both receive the same hiredPeople list, and each call filters it again.
                GenericEvent(hiredPeople);
                // Shows the messages in the order they were added: earlier faction events first,
                // then up to two generic ones.
                Singleton<LastDayEvents>.GetInstance().ShowEvents(_eventsHappened);
                // Emptied after the call so the next report holds only later events.
                _eventsHappened.Clear();
                break;
        }
    }

    /// <summary>
    /// Rolls one of four outcomes with equal odds, because Random.Range with int arguments excludes
    /// its upper bound. Outcomes 0 and 2 only add a message, 1 removes a random non-demon, and 3 is
    /// a fight against demons of other factions. Removals go through the GameManager backlog, but
    /// candidates are picked from hiredPeople, so the list the caller passes decides who can be
    /// hit.
    /// </summary>
    private void BloodDemonEvent(List<Person> hiredPeople)
    {
        int index = UnityEngine.Random.Range(0, 4);
        if (index == 0) //Scandal at a public event
        {
            _eventsHappened.Add("A hired Blood Demon has caused a scandal at a public event!");
        }
        else if (index == 1) //Remove a non-demon from backlog
        {
            // FindAll builds a new list, so removing the victim from the backlog below does not
            // disturb this selection. With no non-demons hired, nothing is removed and no message
            // is added.
            var nonDemons = hiredPeople.FindAll(p => !p.IsDemon);
            if (nonDemons.Count > 0)
            {
                // Uniform pick: with three non-demons, Random.Range(0, 3) yields index 0, 1 or 2.
                var victim = nonDemons[UnityEngine.Random.Range(0, nonDemons.Count)];
                Singleton<GameManager>.GetInstance().Backlog.Remove(victim);
                _eventsHappened.Add($"One of our employees was sucked dry by a blood demon! We lost {victim.Name}.");
                Debug.Log($"Person {victim.Name} has been removed from hired people due to Blood Demon event.");
            }
        }
        else if (index == 2)
        {
            _eventsHappened.Add("A hired Blood Demon has manipulated a rival company into bankruptcy!");
        }
        else
        {
            // decision is 0 through 9, which gives these odds: 30% (0 to 2) eliminates a rival,
            // 10% (3) loses a Blood demon, and 60% (4 to 9) is a failed attempt.
            int decision = UnityEngine.Random.Range(0, 10);
            var rivalsPeople = hiredPeople.FindAll(p => p.IsDemon && p.Faction != DemonFaction.Blood);
            // This check runs before decision is used. With no demon of another faction hired, all
            // three fight outcomes are skipped and no message is added.
            if (rivalsPeople.Count == 0)
            {
                return; // No rivals of desired faction to eliminate
            }

            if (decision < 3)
            {
                var anotherPerson = rivalsPeople.Count > 0 ? rivalsPeople[UnityEngine.Random.Range(0, rivalsPeople.Count)] : null;
                if (anotherPerson != null)
                {
                    Singleton<GameManager>.GetInstance().Backlog.Remove(anotherPerson);
                    _eventsHappened.Add($"A hired Blood Demon has eliminated a {anotherPerson.Faction} demon: {anotherPerson.Name}!");
                    Debug.Log($"Person {anotherPerson.Name} has been removed from hired people due to Blood Demon event.");
                }
            }
            else if (decision == 3)
            {
                // Retaliation removes a random hired Blood demon; with none hired, nothing is
                // removed or reported.
                var sameFactionDemons = hiredPeople.FindAll(p => p.IsDemon && p.Faction == DemonFaction.Blood);
                if (sameFactionDemons.Count > 0)
                {
                    var victim = sameFactionDemons[UnityEngine.Random.Range(0, sameFactionDemons.Count)];
                    Singleton<GameManager>.GetInstance().Backlog.Remove(victim);
                    _eventsHappened.Add($"A hired Blood Demon has been killed in a rival faction's retaliation: {victim.Name}!");
                    Debug.Log($"Person {victim.Name} has been removed from hired people due to Blood Demon event.");
                }
            }
            else
            {
                _eventsHappened.Add("A hired Blood Demon attempted to eliminate a rival demon but failed!");
            }
        }
    }

    /// <summary>
    /// Same shape and odds as BloodDemonEvent, with Death as the own faction. Outcomes 0 and 2 only
    /// report, 1 removes a random non-demon, and 3 runs the 30/10/60 fight split against non-Death
    /// demons.
    /// </summary>
    private void DeathDemonEvent(List<Person> hiredPeople)
    {
        int index = UnityEngine.Random.Range(0, 4);
        if (index == 0) //Epidemic in rivals
        {
            _eventsHappened.Add("A hired Death Demon has caused an epidemic in a rival company!");
        }
        else if (index == 1) //Remove a non-demon from backlog
        {
            var nonDemons = hiredPeople.FindAll(p => !p.IsDemon);
            if (nonDemons.Count > 0)
            {
                var victim = nonDemons[UnityEngine.Random.Range(0, nonDemons.Count)];
                Singleton<GameManager>.GetInstance().Backlog.Remove(victim);
                _eventsHappened.Add($"One of our employees has mysteriously died after encountering a death demon! We lost {victim.Name}.");
                Debug.Log($"Person {victim.Name} has been removed from hired people due to Death Demon event.");
            }
        }
        else if (index == 2)
        {
            _eventsHappened.Add("A hired Death Demon has sabotaged a rival company's infrastructure!");
        }
        else
        {
            int decision = UnityEngine.Random.Range(0, 10);
            // Rivals are hired demons of any faction except Death; if there are none, the method
            // returns before the fight outcome is used.
            var rivalsPeople = hiredPeople.FindAll(p => p.IsDemon && p.Faction != DemonFaction.Death);
            if (rivalsPeople.Count == 0)
            {
                return; // No rivals of desired faction to eliminate
            }

            if (decision < 3)
            {
                var anotherPerson = rivalsPeople.Count > 0 ? rivalsPeople[UnityEngine.Random.Range(0, rivalsPeople.Count)] : null;
                if (anotherPerson != null)
                {
                    Singleton<GameManager>.GetInstance().Backlog.Remove(anotherPerson);
                    _eventsHappened.Add($"A hired Death Demon has eliminated a {anotherPerson.Faction} demon: {anotherPerson.Name}!");
                    Debug.Log($"Person {anotherPerson.Name} has been removed from hired people due to Death Demon event.");
                }
            }
            else if (decision == 3)
            {
                // The 10% case: a random hired Death demon is removed instead of a rival.
                var sameFactionDemons = hiredPeople.FindAll(p => p.IsDemon && p.Faction == DemonFaction.Death);
                if (sameFactionDemons.Count > 0)
                {
                    var victim = sameFactionDemons[UnityEngine.Random.Range(0, sameFactionDemons.Count)];
                    Singleton<GameManager>.GetInstance().Backlog.Remove(victim);
                    _eventsHappened.Add($"A hired Death Demon has been killed in a rival faction's retaliation: {victim.Name}!");
                    Debug.Log($"Person {victim.Name} has been removed from hired people due to Death Demon event.");
                }
            }
            else
            {
                _eventsHappened.Add("A hired Death Demon attempted to eliminate a rival demon but failed!");
            }
            
        }
    }

    /// <summary>
    /// Same shape and odds as BloodDemonEvent, with Mind as the own faction. Only the messages and
    /// the faction used in the two filters differ.
    /// </summary>
    private void MindDemonEvent(List<Person> hiredPeople)
    {
        int index = UnityEngine.Random.Range(0, 4);
        if (index == 0) //Mass confusion in rivals
        {
            _eventsHappened.Add("A hired Mind Demon has caused mass confusion in a rival company!");
        }
        else if (index == 1) //Remove a non-demon from backlog
        {
            var nonDemons = hiredPeople.FindAll(p => !p.IsDemon);
            if (nonDemons.Count > 0)
            {
                var victim = nonDemons[UnityEngine.Random.Range(0, nonDemons.Count)];
                Singleton<GameManager>.GetInstance().Backlog.Remove(victim);
                _eventsHappened.Add($"One of our employees has gone insane after encountering a mind demon! We lost {victim.Name}.");
                Debug.Log($"Person {victim.Name} has been removed from hired people due to Mind Demon event.");
            }
        }
        else if (index == 2)
        {
            _eventsHappened.Add("A hired Mind Demon has manipulated a rival company's leadership into poor decisions!");
        }
        else
        {
            int decision = UnityEngine.Random.Range(0, 10);
            // Rivals here are demons outside Mind. Decision 0 to 2 removes one of them, 3 removes
            // a Mind demon, and 4 to 9 only reports a failure.
            var rivalsPeople = hiredPeople.FindAll(p => p.IsDemon && p.Faction != DemonFaction.Mind);
            if (rivalsPeople.Count == 0)
            {
                return; // No rivals of desired faction to eliminate
            }

            if (decision < 3)
            {
                var anotherPerson = rivalsPeople.Count > 0 ? rivalsPeople[UnityEngine.Random.Range(0, rivalsPeople.Count)] : null;
                if (anotherPerson != null)
                {
                    Singleton<GameManager>.GetInstance().Backlog.Remove(anotherPerson);
                    _eventsHappened.Add($"A hired Mind Demon has eliminated a {anotherPerson.Faction} demon: {anotherPerson.Name}!");
                    Debug.Log($"Person {anotherPerson.Name} has been removed from hired people due to Mind Demon event.");
                }
            }
            else if (decision == 3)
            {
                var sameFactionDemons = hiredPeople.FindAll(p => p.IsDemon && p.Faction == DemonFaction.Mind);
                if (sameFactionDemons.Count > 0)
                {
                    var victim = sameFactionDemons[UnityEngine.Random.Range(0, sameFactionDemons.Count)];
                    Singleton<GameManager>.GetInstance().Backlog.Remove(victim);
                    _eventsHappened.Add($"A hired Mind Demon has been killed in a rival faction's retaliation: {victim.Name}!");
                    Debug.Log($"Person {victim.Name} has been removed from hired people due to Mind Demon event.");
                }
            }
            else
            {
                _eventsHappened.Add("A hired Mind Demon attempted to eliminate a rival demon but failed!");
            }
        }
    }
    /// <summary>
    /// Same shape and odds as BloodDemonEvent, with Lust as the own faction.
    /// </summary>
    private void LustDemonEvent(List<Person> hiredPeople)
    {
        int index = UnityEngine.Random.Range(0, 4);
        if (index == 0) //Scandalous affair in rivals
        {
            _eventsHappened.Add("A hired Lust Demon has caused a scandalous affair in a rival company!");
        }
        else if (index == 1) //Remove a non-demon from backlog
        {
            var nonDemons = hiredPeople.FindAll(p => !p.IsDemon);
            if (nonDemons.Count > 0)
            {
                var victim = nonDemons[UnityEngine.Random.Range(0, nonDemons.Count)];
                Singleton<GameManager>.GetInstance().Backlog.Remove(victim);
                _eventsHappened.Add($"One of our employees has been seduced away by a lust demon! We lost {victim.Name}.");
                Debug.Log($"Person {victim.Name} has been removed from hired people due to Lust Demon event.");
            }
        }
        else if (index == 2)
        {
            _eventsHappened.Add("A hired Lust Demon has disrupted a rival company's operations through seduction!");
        }
        else
        {
            int decision = UnityEngine.Random.Range(0, 10);
            // Rivals are non-Lust demons. For example, with one Blood and one Death demon hired
            // and decision 1, Random.Range(0, 2) picks which of the two is removed.
            var rivalsPeople = hiredPeople.FindAll(p => p.IsDemon && p.Faction != DemonFaction.Lust);
            if (rivalsPeople.Count == 0)
            {
                return; // No rivals of desired faction to eliminate
            }

            if (decision < 3)
            {
                var anotherPerson = rivalsPeople.Count > 0 ? rivalsPeople[UnityEngine.Random.Range(0, rivalsPeople.Count)] : null;
                if (anotherPerson != null)
                {
                    Singleton<GameManager>.GetInstance().Backlog.Remove(anotherPerson);
                    _eventsHappened.Add($"A hired Lust Demon has eliminated a {anotherPerson.Faction} demon: {anotherPerson.Name}!");
                    Debug.Log($"Person {anotherPerson.Name} has been removed from hired people due to Lust Demon event.");
                }
            }
            else if (decision == 3)
            {
                // Retaliation targets Lust demons only; if none are hired, nothing is removed and
                // no message is added.
                var sameFactionDemons = hiredPeople.FindAll(p => p.IsDemon && p.Faction == DemonFaction.Lust);
                if (sameFactionDemons.Count > 0)
                {
                    var victim = sameFactionDemons[UnityEngine.Random.Range(0, sameFactionDemons.Count)];
                    Singleton<GameManager>.GetInstance().Backlog.Remove(victim);
                    _eventsHappened.Add($"A hired Lust Demon has been killed in a rival faction's retaliation: {victim.Name}!");
                    Debug.Log($"Person {victim.Name} has been removed from hired people due to Lust Demon event.");
                }
            }
            else
            {
                _eventsHappened.Add("A hired Lust Demon attempted to eliminate a rival demon but failed!");
            }
        }
    }

    /// <summary>
    /// Rolls one of nine outcomes with equal odds (index 0 to 8). Outcomes 1 to 4 only add a
    /// message, while 0, 5, 6, 7 and 8 change state; 0, 6, 7 and 8 add nothing when no hired person
    /// fits their filter. The final log line runs for every outcome except the early return in case
    /// 0.
    /// </summary>
    private void GenericEvent(List<Person> hiredPeople)
    {
        // Generate a generic event not tied to any specific faction
        int index = UnityEngine.Random.Range(0, 9);
        if (index == 0) //Remove a random non-demon from backlog
        {
            // With exactly one hired person the quit event is skipped, and this return also skips
            // the log at the end of the method. An empty list passes this check and then finds no
            // non-demon.
            if(hiredPeople.Count == 1)
            {
                return;
            }
            var nonDemons = hiredPeople.FindAll(p => !p.IsDemon);
            if (nonDemons.Count > 0)
            {
                var victim = nonDemons[UnityEngine.Random.Range(0, nonDemons.Count)];
                Singleton<GameManager>.GetInstance().Backlog.Remove(victim);

                _eventsHappened.Add($"{victim.Name} has quit their job unexpectedly.");
                Debug.Log($"Person {victim.Name} has been removed from hired people due to quitting.");
            }           
        }
        else if (index == 1)
        {
            _eventsHappened.Add("A rival company has launched a smear campaign against us.");
        }
        else if (index == 2)
        {
            _eventsHappened.Add("An important project was delayed due to unforeseen circumstances.");
        }
        else if (index == 3)
        {
            _eventsHappened.Add("A hired employee has received a promotion at a rival company and left.");
        }
        else if (index == 4)
        {
            _eventsHappened.Add("Company morale has dropped due to recent events.");
        }
        else if(index == 5)
        {
            // Creates a fresh person through the GameManager's generator and hires them straight
            // into the backlog, without the CV and interview phases GameManager runs. This is the
            // only outcome in this file that adds someone.
            Person person = Singleton<GameManager>.GetInstance().personGenerator.GeneratePerson();
            Singleton<GameManager>.GetInstance().Backlog.HirePerson(person);
            _eventsHappened.Add($"We have hired a new employee from another departament: {person.Name}.");
            Debug.Log($"Person {person.Name} has been added to hired people due to new hire.");              
        }
        else if (index == 6)
        {
            // We will re-assign a demon to another faction randomly
            var demons = hiredPeople.FindAll(p => p.IsDemon);
            // Only hired demons can switch factions; with none hired, nothing happens.
            if (demons.Count > 0)
            {
                var person = demons[UnityEngine.Random.Range(0, demons.Count)];
                var oldFaction = person.Faction;
                
                DemonFaction newFaction;
                // The cast yields underlying enum values 0 through 3, and the loop repeats until
                // the value differs from the old faction. When the old value is one of those four,
                // each try succeeds with a 3 in 4 chance.
                do {
                    newFaction = (DemonFaction)UnityEngine.Random.Range(0, 4);
                } while (newFaction == oldFaction);
                
                // Changing Faction changes which filters this person matches in later events, such
                // as the rival lists of the faction events.
                person.Faction = newFaction;
                _eventsHappened.Add($"A demon has switched allegiance from {oldFaction} to {newFaction}.");
                Debug.Log($"Person {person.Name} has changed faction from {oldFaction} to {newFaction}.");
            }
        }
        else if (index == 7) // Reveal identity
        {
            // Picks among demons whose identity is still hidden. Only DemonRevealed is set, so
            // FactionRevealed stays as it was even though the message names the faction.
            var unrevealedDemons = hiredPeople.FindAll(p => p.IsDemon && !p.DemonRevealed);
            if (unrevealedDemons.Count > 0)
            {
                var person = unrevealedDemons[UnityEngine.Random.Range(0, unrevealedDemons.Count)];
                person.DemonRevealed = true;
                _eventsHappened.Add($"We have discovered that {person.Name} is a {person.Faction} demon!");
                Debug.Log($"Person {person.Name}'s demon identity has been revealed.");
            }
        }
        else if (index == 8) // Reveal faction only
        {
            // A demon is eligible here only when DemonRevealed is true and FactionRevealed is
            // still false, so its faction can be revealed only after its identity has been.
            var demonsWithUnrevealedFaction = hiredPeople.FindAll(p => p.IsDemon && p.DemonRevealed && !p.FactionRevealed);
            if (demonsWithUnrevealedFaction.Count > 0)
            {
                var person = demonsWithUnrevealedFaction[UnityEngine.Random.Range(0, demonsWithUnrevealedFaction.Count)];
                person.FactionRevealed = true;
                _eventsHappened.Add($"We have discovered that {person.Name} belongs to the {person.Faction} faction!");
                Debug.Log($"Person {person.Name}'s faction has been revealed.");
            }
        }
        Debug.Log("EVENT: Generic Event Triggered!");
    }
}
