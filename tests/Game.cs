using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the host's main scene and reads the game's private state.</summary>
static class Game
{
	public static StringWriter Out;
	public static MainScene Scene => MainScene.Current;
	public static GameManager GM => Scene.GameManager;
	public static string Phase => Get(GM, "currentPhase").ToString();
	public static Person NewPerson => (Person)Get(GM, "newPerson");
	public static Person Desk(int n) => GM.AssistantDesk.GetAssistant((DeskPosition)(n - 1));

	/// <summary>The main scene after its first 5 s, as in a new session (the tutorial's step is
	/// static) and seeded; the starting assistant's effects, left to the unseeded shuffle, are dropped
	/// so that the run follows the seed.</summary>
	public static Player Start()
	{
		Program.Register();
		typeof(TutorialSequence).GetField("_currentState", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, default(TutorialSequence.States));
		UnityEngine.Random.InitState(1);
		var p = new Player(Out = new StringWriter());
		p.Start();
		Desk(1).CV.Traits.RemoveAll(t => t.Effect != PersonTrait.SpecialEffect.None);
		return p;
	}

	public static void Do(this Player p, string commands)
	{
		foreach (string c in commands.Split(", ")) p.Command(c);
	}

	public static void Tutorial(Player p) =>
		p.Do("click, drop 1, accept, drop 1, reject, click, ask, accept, list, promote 2, click, main, click, click");

	public static string Look(Player p)
	{
		Out.GetStringBuilder().Clear();
		p.Look();
		return Out.ToString();
	}

	/// <summary>Plays on, at desk 1, keeping whom keep chooses, until the end or stop.</summary>
	public static void Play(Player p, Func<Person, bool> keep, Func<bool> stop = null)
	{
		for (int i = 0; !p.Ended && !(stop?.Invoke() ?? false); i++)
		{
			Assert.True(i < 5000, "stuck in " + Phase);
			if ((bool)Get(GM, "isTransitioningPhase")) p.Run(0.5f);
			else if (Phase == "LastDayEvents") p.Command("close");
			else if (Phase == "ChoosingAssistant") p.Command("drop 1");
			else if (Phase is "EvaluatingCV" or "EvaluationgInterview" && !(bool)Get(GM, "evaluated"))
				p.Command(keep(NewPerson) ? "accept" : "reject");
			else p.Run(0.5f);
		}
	}

	/// <summary>The game's log lines while a runs.</summary>
	public static string Log(Action a)
	{
		TextWriter old = Console.Out;
		var w = new StringWriter();
		Console.SetOut(w);
		try { a(); } finally { Console.SetOut(old); }
		return w.ToString();
	}

	public static object Get(object o, string field)
	{
		for (Type t = o.GetType(); ; t = t.BaseType)
			if (t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f)
				return f.GetValue(o);
	}

	public static Person PersonNamed(string name, DemonFaction f = DemonFaction.None) =>
		new Person { Name = name, IsDemon = f != DemonFaction.None, Faction = f };
}
