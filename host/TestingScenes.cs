/*
 * Builds and runs the scenes for the Testing scripts. Build puts the script and the objects its
 * fields need under an inactive root, sets those fields by name, and stores a report closure that
 * reads back the values the script tweens. Run loads the scene, steps 241 frames and prints that
 * report at chosen frames.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Build;

/// <summary>
/// A scene for each LeanTween Testing script: the script and the objects its fields name. Run
/// plays it for four seconds and prints what the tweens did to those objects.
/// </summary>
public static class TestingScenes
{
    public static readonly string[] Names = { "Testing243", "Testing246", "Testing248", "TestingColorTweening", "TestingMaxTweens" };

    /// <summary>
    /// Shared between Build and Run: Build leaves the closure for the scene just built, and a null
    /// closure means Run prints nothing.
    /// </summary>
    static Func<string> report;

    public static void Build(string name)
    {
        var root = new GameObject(name);
        root.SetActive(false);
        GameObject Make(GameObject go)
        {
            go.transform.SetParent(root.transform);
            return go;
        }
        GameObject script = Make(new GameObject(name));
        switch (name)
        {
            case "Testing243":
                GameObject cube = Make(GameObject.CreatePrimitive(PrimitiveType.Cube));
                var light = Make(new GameObject("Light")).AddComponent<Light>();
                // Testing243 also needs a RectTransform, so a Canvas with an empty UI child is
                // made just for that field.
                Add<Testing243>(script, ("cube1", cube), ("lightInScene", light), ("imageRectTransform", Child("Image", Fill("Canvas", root.transform).transform).transform));
                report = () => $"cube1 scale {cube.transform.localScale}, light range {light.range:F2}";
                break;
            case "Testing246":
                GameObject alpha = Make(new GameObject("TweenAlpha"));
                Add<Testing246>(script, ("tweenAlpha", alpha));
                report = () => $"tweenAlpha x {alpha.transform.position.x:F2}";
                break;
            case "Testing248":
                GameObject dude = Make(new GameObject("Dude1"));
                Add<Testing248>(script, ("dude1", dude));
                report = () => $"dude1 x {dude.transform.position.x:F2}";
                break;
            case "TestingColorTweening":
                script.AddComponent<TestingColorTweening>();
                report = null;
                break;
            case "TestingMaxTweens":
                script.AddComponent<TestingMaxTweens>();
                report = () =>
                {
                    // Cubes are found among the scene roots by name; the report counts those at x
                    // 100 and gives the time scale.
                    GameObject[] cubes = Engine.Roots.Where(o => o.name == "Cube").ToArray();
                    return $"{cubes.Length} cubes, {cubes.Count(c => c.transform.position.x == 100)} at x 100, time scale {Time.timeScale}";
                };
                break;
        }
        root.SetActive(true);
    }

    public static bool Run(string name, TextWriter output)
    {
        if (!Names.Contains(name))
        {
            output.WriteLine($"No scene {name}; the Testing scenes are {string.Join(", ", Names)}.");
            return false;
        }
        Time.timeScale = 1;
        SceneManager.LoadScene(name);
        // Frames 0 to 240 cover four seconds at 60 a second. The report prints every 6 frames up
        // to frame 30 and then every 60 frames, so at 0.00, 0.10, 0.20, 0.30, 0.40, 0.50, 1.00,
        // 2.00, 3.00 and 4.00 s.
        for (int frame = 0; frame <= 240; frame++)
        {
            if (report != null && (frame % 6 == 0 && frame <= 30 || frame % 60 == 0))
                output.WriteLine($"{name} at {frame / 60f:F2} s: {report()}");
            Engine.RunFrame();
        }
        return true;
    }
}
