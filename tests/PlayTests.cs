/*
 * Plays the game through Game's helpers and checks what a player would see, such as the scene's
 * printed output, its UI components, and the game's private state read by reflection. Most tests
 * begin with Start(), which gives a fresh main scene with the tutorial step reset and the random
 * seed set to 1. Tutorial(p) then plays the tutorial's fixed commands, and Play drives whole days
 * by accepting or rejecting each candidate with a predicate. Log captures the console lines
 * written meanwhile. The tests share static state such as Game.Out and the tutorial step, and
 * Game's assembly attribute runs them one at a time. The last tests run the Testing scenes by name
 * and check the Shuffle extension on lists.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static Game;
using static TutorialSequence.States;
using Object = UnityEngine.Object;

// What a player or caller does: the game played through the host's scene, the Testing scenes
// and the shuffle.
public class PlayTests
{
	/// <summary>
	/// Reads a non-public field of the scene's UI object through Game.Get, which walks up the base
	/// types. A name that no type declares ends in a NullReferenceException once the chain runs
	/// out.
	/// </summary>
	static Component UI(string field) => (Component)Get(Scene.UI, field);
	/// <summary>
	/// Finds only a direct child by name. A missing child or text component fails with a
	/// NullReferenceException, not an assertion.
	/// </summary>
	static string Text(string field, string child) => UI(field).transform.Find(child).GetComponent<TextMeshProUGUI>().text;

	[Fact]
	public void Start_SeatsAssistant_ShowsHourAndWelcome()
	{
		Start();
		// Out holds everything the player printed since Start, so these checks cover the first
		// frames: only desk 1 is seated.
		Assert.Contains("[Desk 1] Mara Quill", Out.ToString());
		Assert.DoesNotContain("[Desk 2]", Out.ToString());
		// The time text spans two lines, with the hour above the day count.
		Assert.Contains("[Time] Hour 10:00\nDay 1 of 5", Out.ToString());
		Assert.Contains("[Tutorial Panel] Welcome to your new position!", Out.ToString());
		// The seated assistant is also counted among the backlog's hired people.
		Assert.Contains(Desk(1), GM.Backlog.HiredPeople);
	}

	[Fact]
	public void Screening_ShowsCVWithNotesAndPortrait()
	{
		Player p = Start();
		p.Do("click, drop 1");
		Person henry = NewPerson;
		Assert.Equal("Henry Webb", Text("_bigCV", "Name"));
		Assert.Equal(henry.CV.Traits, henry.ModifiedCV.Traits); // a human assistant only writes notes
		// Trait names may be wrapped in yellow rich-text tags, which are stripped so that the text
		// compares with the plain names, each followed by a newline.
		Assert.Equal(string.Concat(henry.CV.Traits.Select(t => t.Name + "\n")), Text("_bigCV", "Traits").Replace("<color=yellow>", "").Replace("</color>", ""));
		Assert.Equal(string.Join("\n", henry.ModifiedCV.Notes), Text("_bigCV", "Notes"));
		Assert.Same(henry.Portrait, ((PortraitInstance)UI("_bigPortrait")).CurrentPortrait);
		Assert.True(UI("_bigPortrait").transform.Find("Photo").gameObject.activeSelf);
		Assert.Contains("[Big Portrait] Henry Webb", Look(p));

		// A demon assistant with an investigator's trait exposes a demon of another faction.
		Desk(1).IsDemon = true;
		Desk(1).Faction = DemonFaction.Death;
		Desk(1).CV.Traits.Add(new PersonTrait { Name = "Ex-police detective", Effect = PersonTrait.SpecialEffect.PrivateInvestigator });
		// The desk-1 assistant is changed before the next drop, so the note checked below is the
		// one for the candidate dropped after the change.
		p.Do("accept, drop 1");
		Assert.Contains($"[Notes] Something about \"{NewPerson.CV.DemonTrait.Name}\" feels off.", Look(p));
	}

	[Fact]
	public void AcceptAndReject_AcceptedIsInterviewedNextDay_RejectedIsTorn()
	{
		Player p = Start();
		p.Do("click, drop 1");
		Person henry = NewPerson;
		p.Command("accept");
		Assert.Equal(HiringStatus.Accepted, henry.Status);
		// Accepting moves the clock on by one hour, from 10:00 to 11:00.
		Assert.Contains("Hour 11:00\nDay 1 of 5", Look(p));

		p.Command("drop 1");
		// The rejection goes through the UI's ClickOnRejected method instead of a player command.
		Scene.UI.ClickOnRejected();
		// The three frames give the torn halves time to be created, enabled and rebuilt, since a
		// Graphic fills populatedMesh only at the end of the frame in which it was enabled.
		for (int i = 0; i < 3; i++) Engine.RunFrame();
		Assert.False(UI("_bigCV").gameObject.activeSelf);
		// Sorting by name puts the left half first, matching the expected array.
		var halves = Object.FindObjectsByType<TornTextureGraphic>(FindObjectsSortMode.None).OrderBy(h => h.name).ToArray();
		Assert.Equal(new[] { "CV_LeftHalf", "CV_RightHalf" }, halves.Select(h => h.name));
		foreach (TornTextureGraphic half in halves)
		{
			Rect r = half.rectTransform.rect;
			// The torn edge is the inner side of each half, and the cut lies 10 further in. For
			// example, a left half with xMax 50 gives torn 50 and cut 40.
			float torn = half.leftHalf ? r.xMax : r.xMin, cut = torn + (half.leftHalf ? -10 : 10);
			// Float equality is exact, so these vertices must sit exactly on the edge and exactly
			// at the cut depth.
			Assert.Equal(29, half.populatedMesh.positions.Count(v => v.x == torn));
			Assert.Equal(28, half.populatedMesh.positions.Count(v => v.x == cut)); // 28 teeth, 10 deep
			// Each half maps only its own half of the texture: u from 0 to 0.5 on the left and
			// from 0.5 to 1 on the right.
			Assert.All(half.populatedMesh.uvs, uv => Assert.InRange(uv.x, half.leftHalf ? 0 : 0.5f, half.leftHalf ? 0.5f : 1));
		}
		// Five seconds later the halves are gone and the clock has moved to the second morning.
		p.Run(5);
		Assert.Empty(Object.FindObjectsByType<TornTextureGraphic>(FindObjectsSortMode.None));
		Assert.Contains("Hour 10:00\nDay 2 of 5", Look(p));

		p.Command("click");
		// The candidate accepted on day 1 comes back on day 2 for the interview.
		Assert.Same(henry, NewPerson);
		Assert.Equal("EvaluationgInterview", Phase);
		Assert.True(UI("_bigPortrait").transform.Find("In Person").gameObject.activeSelf);
	}

	[Fact]
	public void Interview_AskShowsOwnAnswer_AcceptHires()
	{
		Player p = Start();
		p.Do("click, drop 1");
		Person henry = NewPerson;
		henry.IsDemon = true;
		henry.Faction = DemonFaction.Lust;
		// Henry becomes a Lust demon before he is accepted, and the interview on day 2 is with
		// him.
		p.Do("accept, drop 1, reject, click");
		Assert.DoesNotContain("[Answer]", Look(p));
		p.Command("ask");
		// A Lust demon's answer is read from DemonAnswers at index 3, and the line only appears
		// after ask.
		Assert.Contains($"[Question] {henry.Question.Text}\n[Answer] {henry.Question.DemonAnswers[3]}\n", Look(p));
		p.Command("accept");
		Assert.True(henry.IsHired);
		Assert.Contains(henry, GM.Backlog.HiredPeople);
		Assert.Equal(1, GM.Backlog.HiredLustDemons);
	}

	[Fact]
	public void DayEnd_ChecksBacklog_EventsPanelFromThirdMorning()
	{
		Player p = Start();
		Tutorial(p);
		// The count of 2 is the starting assistant plus the candidate hired in the tutorial.
		// Candidates accepted from CVs that day are only interviewed the next day.
		string log = Log(() => Play(p, c => !c.IsDemon, () => Phase == "LastDayEvents"));
		Assert.Contains("End of day backlog:Total Hired: 2 ", log);
		// Lets the transition into the third morning finish before the panel is checked.
		p.Run(5);
		Assert.Contains("[Time] Hour 10:00\nDay 3 of 5", Look(p));
		Assert.True(Scene.EventsPanel.activeSelf);
		Assert.False(Scene.DraggableCV.activeSelf);
		p.Command("close");
		Assert.False(Scene.EventsPanel.activeSelf);
		Assert.Equal("EvaluationgInterview", Phase);

		log = Log(() => Play(p, c => !c.IsDemon, () => Phase == "LastDayEvents"));
		// By the end of day 3 at least four people are hired: one digit from 4 to 9, or any two
		// digits.
		Assert.Matches(@"End of day backlog:Total Hired: ([4-9]|\d\d) ", log);
		p.Run(2);
		// After the next transition the events text either opens with the heading and a first
		// bullet, or says nothing happened.
		Assert.Matches(@"^(<u>Last Day Events</u>:\n- |No events happened since last night\.)", Scene.EventsPanel.transform.Find("Events").GetComponent<TextMeshProUGUI>().text);
	}

	[Fact]
	public void Loss_EndScreenNamesWhoTookOver()
	{
		Player p = Start();
		Tutorial(p);
		Backlog b = GM.Backlog;
		// Keeps only demons until the game ends.
		Log(() => Play(p, c => c.IsDemon));
		Assert.True(p.Ended);
		Assert.False(EndScreenManager.IsVictory);
		// Finds the first faction with at least 40% of the backlog. For example, 4 Mind demons out
		// of 10 gives 0.4 and index 2. The float cast keeps 4 / 10 from becoming 0. The list must
		// follow the enum's order for the cast below.
		int i = new List<int> { b.HiredBloodDemons, b.HiredDeathDemons, b.HiredMindDemons, b.HiredLustDemons }.FindIndex(n => (float)n / b.Count >= 0.4f);
		// With no single faction at 40%, the loss must come from demons together being at least
		// half of the backlog.
		Assert.True(i >= 0 || (float)b.TotalDemonCount / b.Count >= 0.5f);
		Assert.Contains(i < 0 ? "The demons have taken over the company together." : $"The {(DemonFaction)i} demons have taken over", Out.ToString());
	}

	[Fact]
	public void Win_RejectingAllSurvivesLastDay()
	{
		Player p = Start();
		Tutorial(p);
		// Rejecting every candidate must reach a win after day 5, with no day 6 logged.
		string log = Log(() => Play(p, c => false));
		Assert.True(EndScreenManager.IsVictory);
		Assert.Contains("End of Day 5", log);
		Assert.DoesNotContain("End of Day 6", log);
		Assert.Contains("[Result] You made it!", Out.ToString());
	}

	[Fact]
	public void EmployeeList_ShowsRevealed_Details_PromotesToFirstEmptyDesk()
	{
		Player p = Start();
		p.Do("click, drop 1, accept, drop 1, reject, click, ask, accept");
		// Index 0 is the starting assistant, and index 1 is the candidate hired in the interview.
		Person henry = GM.Backlog.HiredPeople[1];
		henry.IsDemon = true;
		henry.Faction = DemonFaction.Mind;
		henry.DemonRevealed = true;
		p.Command("list");
		// A revealed demon is marked only as a demon, since the faction stays hidden until
		// FactionRevealed is set below.
		Assert.Contains("[Mara Quill] Mara Quill\n[PromoteButton] Promote to HR\n[Henry Webb] Henry Webb - demon\n", Look(p));

		p.Command("details 2");
		Assert.True(Scene.UI.CVObjects.activeSelf);
		Assert.Equal("Henry Webb", Text("_soloCV", "Name"));
		Assert.Contains(henry.ModifiedCV.Traits[0].Name, Text("_soloCV", "Traits"));
		Assert.Same(henry.Portrait, ((PortraitInstance)UI("_soloPortrait")).CurrentPortrait);

		henry.FactionRevealed = true;
		p.Do("main, list");
		// Rebuilding the list leaves exactly one entry per hired person, with no entries left over
		// from the first listing.
		Assert.Equal(2, Scene.EmployeeList.transform.childCount);
		Assert.Contains("[Henry Webb] Henry Webb - demon (Mind)\n", Look(p));
		p.Do("promote 2, main");
		// Promotion fills desk 2, the first empty desk, and desk 3 stays empty.
		Assert.Same(henry, Desk(2));
		Assert.IsType<EmptyPerson>(Desk(3));
		Assert.Contains("[Desk 2] Henry Webb", Look(p));
	}

	[Fact]
	public void Firing_EmptiesDesk_RefusedForLast()
	{
		Player p = Start();
		Tutorial(p);
		// Desk 2 holds the candidate promoted in the tutorial.
		p.Command("fire 2");
		Assert.IsType<EmptyPerson>(Desk(2));
		Assert.DoesNotContain("[Desk 2]", Look(p));
		// Firing the last seated assistant is refused, so desk 1 keeps its assistant.
		p.Command("fire 1");
		Assert.Equal("Mara Quill", Desk(1).Name);
		Assert.Contains("[Desk 1] Mara Quill", Look(p));
		Assert.Contains("[FireButton] Fire", Look(p));
		p.Command("click");
		// The fire button, still shown after the refusal, is gone once the next click is made.
		Assert.DoesNotContain("[FireButton] Fire", Look(p));
	}

	[Fact]
	public void Tutorial_StepsMoveOn_PressesOutsideRefused()
	{
		Player p = Start();
		(string, TutorialSequence.States, bool refused)[] steps =
		{
			("click", PutCV, false), ("click", PutCV, true), ("drop 1", AcceptCV, false), ("reject", AcceptCV, true),
			("accept", SecondCV, false), ("drop 1", RejectCV, false), ("accept", RejectCV, true), ("reject", InPersonSecondDay, false),
			("list", InPersonSecondDay, true), ("click", AskQuestion, false), ("accept", AskQuestion, true), ("ask", Hire, false),
			("accept", AppointAssitant, false), ("list", AppointAssitant, false), ("promote 2", MoreInfo, false),
			("click", FireAssitant, false), ("main", End, false), ("click", End, false)
		};
		foreach (var (command, state, refused) in steps)
		{
			// Out is cleared before each command, so the refusal text is checked only against that
			// command's output.
			Out.GetStringBuilder().Clear();
			p.Command(command);
			// Tuples are compared so that a failure names the command together with the expected
			// state and refusal.
			Assert.Equal((command, state, refused), (command, TutorialSequence.CurrentState, Out.ToString().Contains("The tutorial doesn't let you press there yet.")));
		}
		// After the last step the tutorial's text panel is hidden.
		Assert.False(Scene.TextPanel.activeSelf);
	}

	[Theory]
	[InlineData("Testing243", "0.10 s: cube1 scale (3.00, 3.00, 3.00), light range 12.00", "0.30 s: cube1 scale (5.60, 5.60, 5.60), light range 8.00")]
	[InlineData("Testing246", "0.10 s: tweenAlpha x 10.00")]
	[InlineData("Testing248", "I am tweening!", "1.00 s: dude1 x 0.33", "3.00 s: dude1 x 1.00")]
	[InlineData("TestingColorTweening", "update:RGBA(0.500, 0.500, 0.000, 1.000) obj:2", "update:RGBA(0.000, 1.000, 0.000, 1.000) obj:2")]
	[InlineData("TestingMaxTweens", "2.00 s: 20 cubes, 0 at x 100", "finishes Time:0", "3.00 s: 20 cubes, 20 at x 100, time scale 0")]
	public void TestingScript_Tweens(string name, params string[] expected)
	{
		Program.Register();
		var w = new StringWriter();
		// Expected lines may go either to the scene's writer or to the console, so they are
		// searched in both outputs joined together.
		string log = Log(() => Assert.True(TestingScenes.Run(name, w)));
		Assert.All(expected, e => Assert.Contains(e, w + log));
	}

	[Fact]
	public void Shuffle_PermutesSameElements()
	{
		List<int> list = Enumerable.Range(0, 100).ToList();
		list.Shuffle();
		Assert.Equal(Enumerable.Range(0, 100), list.Order());
		// A shuffle of 100 elements that leaves every element in place has odds of 1 in 100!, so
		// this check is almost never wrong by chance.
		Assert.NotEqual(Enumerable.Range(0, 100), list);
		var seen = new HashSet<string>();
		// With a uniform shuffle, the chance that 600 shuffles of three elements miss one of the
		// six orders is below 6 × (5/6)^600, about 1e-47.
		for (int i = 0; i < 600; i++)
		{
			var small = new List<int> { 0, 1, 2 };
			small.Shuffle();
			seen.Add(string.Join("", small));
		}
		Assert.Equal(6, seen.Count); // every order can come out
	}
}
