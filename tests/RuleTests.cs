/*
 * xUnit tests that play the game's rules through its own objects: Backlog thresholds, assistant
 * desks screening CVs, the event manager's removals and panel, the tutorial's state machine,
 * raycast blockers, ModifiedCV chances, CV generation and GameManager flow. Most tests begin with
 * Start from the statically imported Game helpers and then read shared state such as GM, Scene,
 * NewPerson and Phase. Tests that count random outcomes seed UnityEngine.Random first, so their
 * counts repeat from run to run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;
using static DemonFaction;
using static DeskPosition;
using static Game;
using Effect = PersonTrait.SpecialEffect;
using Object = UnityEngine.Object;

// The rules that play rests on.
public class RuleTests
{
	[Fact]
	public void Backlog_DayEnd_FromFourHires_FactionLoss_OverallLoss_Events()
	{
		Start();
		// Each call builds a fresh Backlog and fresh listeners, so no case sees another's hires;
		// fired events are recorded in firing order and joined with ", ".
		string Check(string hires) // a letter a hire: Blood, Death, Mind, Lust or h, a human
		{
			var b = new Backlog(0.2f, 0.5f, 0.4f);
			var got = new List<string>();
			b.LossThresholdReached += f => got.Add("loss " + f);
			b.EventThresholdReached += (f, _) => got.Add("event " + f);
			foreach (char c in hires) b.HirePerson(PersonNamed("x", c == 'h' ? None : Enum.GetValues<DemonFaction>().First(f => f.ToString()[0] == c)));
			b.OnDayEnded();
			return string.Join(", ", got);
		}
		Assert.Equal("", Check("BBB"));
		// Traced shares: BBDhh has Blood at 2/5 = 0.4 and gives only a Blood loss; BDMhhh has
		// humans at 3/6 = 0.5 and gives a None loss; Bhhh has Blood at 0.25 and humans at 0.75 and
		// gives two events but no loss.
		Assert.Equal("loss Blood", Check("BBDhh"));
		Assert.Equal("loss None", Check("BDMhhh"));
		Assert.Equal("event Blood, event None", Check("Bhhh"));
		Assert.Equal("event Blood, event Mind, event None", Check("BBBMMMDhhhhhhhh"));
	}

	/// <summary>
	/// Builds a hired person whose CV holds a demon trait, one plain trait and one trait per
	/// effect; a human's mark gets Death, so every demon trait carries a faction.
	/// </summary>
	static Person Staff(DemonFaction f, params Effect[] effects)
	{
		Person p = PersonNamed(f.ToString(), f);
		p.Status = HiringStatus.Hired;
		p.CV = new CV { DemonTrait = new PersonTrait { Name = "mark", Faction = f == None ? Death : f } };
		p.CV.Traits.Add(new PersonTrait { Name = "plain" });
		p.CV.Traits.AddRange(effects.Select(e => new PersonTrait { Name = e.ToString(), Effect = e }));
		return p;
	}

	[Fact]
	public void EvaluateCV_ByNatureFactionAndEffects()
	{
		Start();
		Person death = Staff(Death), blood = Staff(Blood), human = Staff(None);
		blood.CV.Traits.Add(blood.CV.DemonTrait); // not disguised
		// Rates over 2000 screenings: a suspicious note, a positive note, the demon trait listed.
		var cases = new (Person assistant, Person subject, double, double, double)[]
		{
			(Staff(None), death, 0.3, 0, 0), (Staff(None), human, 0, 0.3, 0), (Staff(None, Effect.Backstabber), death, 0, 0, 0),
			(Staff(Blood, Effect.PrivateInvestigator), death, 1, 0, 1), (Staff(Blood, Effect.PrivateInvestigator, Effect.Backstabber), death, 0, 0, 0),
			(Staff(Blood), death, 0.7, 0, 0.7), (Staff(Blood), blood, 0, 0.7, 0.3), (Staff(Blood, Effect.Backstabber), blood, 0, 0, 1),
			(Staff(Blood), human, 0, 0, 0.2), (Staff(Blood, Effect.Liar, Effect.PrivateInvestigator), human, 1, 0.25, 1),
			(Staff(None, Effect.Backstabber, Effect.Recruiter), human, 0, 0.5, 0), (Staff(None, Effect.Backstabber, Effect.Useless), human, 0.25, 0.25, 0),
		};
		// A fixed seed keeps the 2000-run counts the same each run, so the 0.04 tolerance cannot
		// fail by chance.
		UnityEngine.Random.InitState(7);
		foreach (var c in cases)
		{
			var desk = new AssistantDesk();
			desk.SetAssistant(Third, c.assistant);
			ModifiedCV[] runs = Enumerable.Range(0, 2000).Select(_ => desk.EvaluateCV(Third, c.subject)).ToArray();
			// Notes ending in "off." count as suspicious and those ending in "strength." as
			// positive, matching the texts ModifiedCV writes.
			double[] got = { runs.Count(m => m.Notes.Any(n => n.EndsWith("off."))), runs.Count(m => m.Notes.Any(n => n.EndsWith("strength."))),
				runs.Count(m => m.Traits.Contains(c.subject.CV.DemonTrait)) };
			double[] expected = { c.Item3, c.Item4, c.Item5 };
			// Counts become rates before comparing: 1400 of 2000 is 0.7, which passes against 0.7
			// and would pass anywhere from 0.66 to 0.74.
			Assert.True(got.Zip(expected).All(x => Math.Abs(x.First / 2000 - x.Second) < 0.04), $"{c.assistant.CV} on {c.subject.Name}: {string.Join(" ", got)}");
		}
	}

	[Fact]
	public void AssistantDesk_SeatsOnlyHired_KeepsLastAssistant()
	{
		Start();
		var desk = new AssistantDesk();
		int appointed = 0;
		Action count = () => appointed++;
		AssistantDesk.OnAppoint += count;
		Person a = Staff(None), b = Staff(Mind);
		// PersonNamed leaves the person unhired, so the seat refuses them, OnAppoint does not fire
		// and the seat still returns an EmptyPerson.
		desk.SetAssistant(First, PersonNamed("stranger"));
		Assert.Equal(0, appointed);
		Assert.IsType<EmptyPerson>(desk.GetAssistant(First));
		desk.SetAssistant(First, a);
		Assert.Equal(1, appointed);
		// The only seated assistant cannot be fired; once Fourth is filled, First can go, and then
		// Fourth, now alone, cannot.
		Assert.False(desk.FireAssistant(First));
		desk.SetAssistant(Fourth, b);
		Assert.True(desk.FireAssistant(First));
		Assert.False(desk.FireAssistant(Fourth));
		// Empty seats have a null Name, so the coalescing turns them into "" for the comparison.
		Assert.Equal(new[] { "", "", "", "Mind" }, Enum.GetValues<DeskPosition>().Select(d => desk.GetAssistant(d).Name ?? ""));
		// OnAppoint is static, so the counter must be removed or it would keep counting in later
		// tests.
		AssistantDesk.OnAppoint -= count;
	}

	[Fact]
	public void EventManager_RemovesOnlyNamed_NoneShowsAndClears()
	{
		Start();
		var events = Singleton<EventManager>.GetInstance();
		Backlog backlog = GM.Backlog;
		var messages = (List<string>)Get(events, "_eventsHappened");
		UnityEngine.Random.InitState(3);
		int removed = 0;
		foreach (DemonFaction f in new[] { Blood, Death, Mind, Lust })
			for (int i = 0; i < 200; i++)
			{
				// Emptying the backlog each round leaves only this round's seven people hired.
				backlog.HiredPeople.ToList().ForEach(backlog.Remove);
				// Two humans, one of each faction and an extra member of f; the names "<k>" are
				// unique, so each message can be matched to one person.
				List<Person> people = new[] { None, None, Blood, Death, Mind, Lust, f }.Select((g, k) => PersonNamed($"<{k}>", g)).ToList();
				people.ForEach(backlog.HirePerson);
				int before = messages.Count;
				events.OnFactionThresholdReached(f, backlog.HiredPeople);
				List<string> said = messages.Skip(before).ToList();
				List<Person> gone = people.Except(backlog.HiredPeople).ToList();
				// Exactly the people named in the new messages have left the backlog, in roster
				// order.
				Assert.Equal(people.Where(v => said.Any(m => m.Contains(v.Name))), gone);
				foreach (Person v in gone)
				{
					string m = said.Single(x => x.Contains(v.Name));
					// Three message kinds: "We lost" for a human, "retaliation" for a member of
					// the threshold faction, and otherwise a text naming the victim's other
					// faction.
					Assert.True(m.Contains("We lost") ? !v.IsDemon : m.Contains("retaliation") ? v.Faction == f : v.Faction != f && m.Contains($"a {v.Faction} demon"), m);
				}
				removed += gone.Count;
			}
		// Over 800 rounds more than 100 removals must happen, so the removal branches really run.
		Assert.True(removed > 100);

		List<string> collected = messages.ToList();
		TextMeshProUGUI text = Scene.EventsPanel.transform.Find("Events").GetComponent<TextMeshProUGUI>();
		// A None threshold writes the collected messages to the Events panel under a heading as "-
		// " lines and empties the list, so a second call shows none of them.
		events.OnFactionThresholdReached(None, backlog.HiredPeople);
		Assert.StartsWith("<u>Last Day Events</u>:\n", text.text);
		Assert.All(collected, m => Assert.Contains("- " + m + "\n", text.text));
		Assert.Empty(messages);
		events.OnFactionThresholdReached(None, backlog.HiredPeople);
		Assert.All(collected, m => Assert.DoesNotContain(m, text.text));
	}

	[Fact]
	public void Tutorial_HandlerOutOfStepChangesNothing()
	{
		Start();
		var t = Object.FindFirstObjectByType<TutorialSequence>();
		Action[] handlers = { t.OnClick, () => t.OnPutCV(First), t.OnAccept, t.OnReject, t.OnSecondDay, t.OnAsk, t.OnHire, t.OnAppoint };
		// right[step] indexes handlers; after the twelfth step the state must equal 12.
		int[] right = { 0, 1, 2, 1, 3, 4, 0, 5, 6, 7, 0, 0 }; // the handler that moves each step on
		for (int step = 0; step < right.Length; step++)
		{
			// Every handler but the right one is tried first and must leave the state where it
			// was.
			foreach (Action wrong in handlers.Where((_, h) => h != right[step]))
			{
				wrong();
				Assert.Equal((TutorialSequence.States)step, TutorialSequence.CurrentState);
			}
			handlers[right[step]]();
			Assert.Equal((TutorialSequence.States)(step + 1), TutorialSequence.CurrentState);
		}
	}

	[Fact]
	public void AreaAllower_BlocksOutsideOnly_OneBlockerAtATime()
	{
		Player p = Start();
		// FindObjectsByType skips inactive objects, so this asserts that exactly one active
		// blocker exists.
		ICanvasRaycastFilter Blocker() => Assert.Single(Object.FindObjectsByType<MonoBehaviour>(FindObjectsSortMode.None).OfType<ICanvasRaycastFilter>());
		Vector2 desk = Scene.Desks[0].transform.position, accept = Scene.AcceptButton.transform.position;
		p.Command("click");
		ICanvasRaycastFilter first = Blocker();
		// False lets the raycast through to what lies below, so after "click" the desk is
		// reachable while the accept button is blocked; after "drop 1" the two swap.
		Assert.False(first.IsRaycastLocationValid(desk, null));
		Assert.True(first.IsRaycastLocationValid(accept, null));
		p.Command("drop 1");
		ICanvasRaycastFilter second = Blocker();
		Assert.False(((Component)first).gameObject.activeSelf);
		Assert.False(second.IsRaycastLocationValid(accept, null));
		Assert.True(second.IsRaycastLocationValid(desk, null));
	}

	[Fact]
	public void ModifiedCV_ActsAtChance_ListsDemonTraitOnce()
	{
		UnityEngine.Random.InitState(5);
		PersonTrait mark = new PersonTrait { Name = "mark", Faction = Lust }, plain = new PersonTrait { Name = "plain" };
		var cv = new CV { DemonTrait = mark, Traits = { plain } };
		var randomNotes = new HashSet<string>();
		for (int i = 0; i < 200; i++)
		{
			// A chance of zero or below must never act, on any call.
			foreach (float never in new[] { 0f, -0.5f })
			{
				var m = new ModifiedCV(cv);
				m.AddDemonTrait(never);
				m.AddSuspiciousNote(plain, never);
				m.AddPositiveNote(plain, never);
				m.AddRandomNote(plain, never);
				Assert.Empty(m.Notes);
				m.Traits.Add(mark);
				m.RemoveDemonTraitIfExists(never);
				Assert.Equal(new[] { plain, mark }, m.Traits);
			}
			var a = new ModifiedCV(cv);
			// Adding the demon trait twice lists it once, after the plain trait.
			a.AddDemonTrait(1);
			a.AddDemonTrait(1);
			Assert.Equal(new[] { plain, mark }, a.Traits);
			a.AddSuspiciousNote(plain, 1);
			a.AddPositiveNote(plain, 1);
			a.AddRandomNote(plain, 1);
			Assert.Equal(new[] { "Something about \"plain\" feels off.", "\"plain\" is a real strength." }, a.Notes.Take(2));
			randomNotes.Add(a.Notes[2]);
			a.RemoveDemonTraitIfExists(1);
			Assert.Equal(new[] { plain }, a.Traits);
			Assert.Equal(new[] { plain }, cv.Traits); // the screened copy leaves the CV alone
		}
		// Over 200 runs the random note must produce exactly two distinct texts.
		Assert.Equal(2, randomNotes.Count); // either kind
	}

	[Fact]
	public void GenerateCV_ListsFactionTraitOnlyForUndisguisedDemon()
	{
		Start();
		var humanMarks = new HashSet<DemonFaction>();
		for (int i = 0; i < 50; i++)
			foreach (DemonFaction f in Enum.GetValues<DemonFaction>())
				foreach (bool disguised in new[] { true, false })
				{
					CV cv = GM.CvDatabase.GenerateCV(PersonNamed("x", f), disguised);
					// For a demon the mark's faction is its own; for a human any faction passes,
					// and 222 only rules out None.
					Assert.Equal(f == None ? cv.DemonTrait.Faction : f, cv.DemonTrait.Faction);
					Assert.NotEqual(None, cv.DemonTrait.Faction);
					Assert.Equal(f != None && !disguised, cv.Traits.Contains(cv.DemonTrait));
					Assert.All(cv.Traits, t => Assert.True(t.Faction == None || t == cv.DemonTrait));
					Assert.Contains(cv.Traits, t => t.Faction == None);
					if (f == None) humanMarks.Add(cv.DemonTrait.Faction);
				}
		// Over 50 runs humans' marks must cover all four factions.
		Assert.Equal(4, humanMarks.Count);
	}

	[Fact]
	public void GameManager_EmptySeatReturnsCV_SecondDropIgnored()
	{
		Player p = Start();
		Tutorial(p);
		Person person = NewPerson;
		// Dropping on an empty seat logs that fact, returns to ChoosingAssistant and keeps the
		// same candidate.
		Assert.Contains("Chose empty assistant seat", Log(() => p.Command("drop 3")));
		Assert.Equal("ChoosingAssistant", Phase);
		Assert.Same(person, NewPerson);
		Assert.True(Scene.DraggableCV.activeSelf); // shown again by PersonGenerated

		string log = Log(() =>
		{
			// Of all these drops only one evaluation is logged, by Mara Quill; the later drop on
			// desk 1, once evaluation has begun, changes nothing.
			Scene.Desks[0].GetComponent<Drop>().OnDrop(null);
			Scene.Desks[1].GetComponent<Drop>().OnDrop(null);
			p.Run(2);
			Scene.Desks[1].GetComponent<Drop>().OnDrop(null);
			p.Run(2);
		});
		Assert.Equal("Mara Quill", Assert.Single(Regex.Matches(log, "Assistant (.*) evaluated")).Groups[1].Value);
		Assert.Equal("EvaluatingCV", Phase);
	}

	[Fact]
	public void GameManager_LastDayLossIsNoWin()
	{
		Player p = Start();
		Tutorial(p);
		// Day 4 with four Blood hires; Play answers false to every choice, and the game must end
		// as a Blood takeover, not a victory.
		Build.Set(GM, "currentDay", 4);
		for (int i = 0; i < 4; i++) GM.Backlog.HirePerson(PersonNamed("fang", Blood));
		Log(() => Play(p, c => false));
		Assert.False(EndScreenManager.IsVictory);
		Assert.Contains("[Result] Game over. The Blood demons have taken over the company.", Out.ToString());
	}
}
