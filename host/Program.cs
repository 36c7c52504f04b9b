using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Build;

/// <summary>
/// Does Unity's part for the game: registers the scenes, then plays the main scene from typed
/// commands until the end scene shows; or, given a Testing script's name, runs that script's scene.
/// </summary>
public static class Program
{
    public const string EndScene = "EndScene";

    public static void Register()
    {
        SceneManager.Register(MainScene.Name, MainScene.Load);
        SceneManager.Register(EndScene, () =>
        {
            var root = new GameObject(EndScene);
            root.SetActive(false);
            Transform canvas = Fill("Canvas", root.transform, typeof(Canvas)).transform;
            Add<EndScreenManager>(Fill("End Screen", canvas), ("_resultText", Text("Result", canvas)));
            root.SetActive(true);
        });
        foreach (string name in TestingScenes.Names) SceneManager.Register(name, () => TestingScenes.Build(name));
    }

    public static int Main(string[] args)
    {
        Register();
        if (args.Length > 0) return TestingScenes.Run(args[0], Console.Out) ? 0 : 1;

        var player = new Player(Console.Out);
        Console.WriteLine("Commands: " + Player.Commands);
        player.Start();
        string line;
        while (!player.Ended && (line = Console.ReadLine()) != null) player.Command(line);
        return 0;
    }
}
