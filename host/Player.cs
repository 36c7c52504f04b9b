/*
 * Plays the main scene from text. Start loads the scene and runs five seconds. Command turns each
 * line into presses on the objects MainScene.Current exposes, then runs five more seconds. A press
 * checks that its target is active and that no tutorial filter takes the point; only then does it
 * send a mouse press and run one frame, after which the caller invokes the handler the button is
 * wired to.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// Turns typed commands into the player's clicks on the main scene, each followed by five seconds
/// of frames. A press reaches only a target on screen, and is refused where the tutorial's blocker
/// takes the hit; it is a left click for one frame, then calls what the button is wired to.
/// </summary>
public class Player
{
    public const string Commands = "click, drop N, accept, reject, ask, fire N, list, details N, promote N, main, close, look";

    readonly TextWriter output;

    public Player(TextWriter output) { this.output = output; }

    public bool Ended => Object.FindFirstObjectByType<EndScreenManager>() != null;

    public void Start()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(MainScene.Name);
        Run(5);
        Look();
    }

    public void Run(float seconds)
    {
        // At 60 frames a second, five seconds is 300 frames; the loop stops early once the end
        // screen exists, and one more frame runs before Look prints it.
        for (int frame = 0; frame < seconds * 60 && !Ended; frame++) Engine.RunFrame();
        if (Ended)
        {
            Engine.RunFrame();
            Look();
        }
    }

    public void Command(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // n is the second word as a number, or else 0. With the guards below, "drop" without a
        // number, or "drop 5" with four desks, matches no case and prints the command list.
        int n = words.Length > 1 && int.TryParse(words[1], out int number) ? number : 0;
        MainScene scene = MainScene.Current;
        UIController ui = scene.UI;
        switch (words.FirstOrDefault())
        {
            case "click":
                // Clicks go to the tutorial text panel while it shows, and otherwise to the middle
                // of the screen.
                PressAt(scene.TextPanel.activeInHierarchy ? Center(scene.TextPanel) : new Vector2(Screen.width / 2, Screen.height / 2), false);
                break;
            case "drop" when n >= 1 && n <= scene.Desks.Length:
                Drop(scene.DraggableCV, scene.Desks[n - 1]);
                break;
            case "accept":
                if (Press(scene.AcceptButton)) ui.ClickOnHired();
                break;
            case "reject":
                if (Press(scene.RejectButton)) ui.ClickOnRejected();
                break;
            case "ask":
                if (!Press(scene.QuestionButton)) break;
                scene.QuestionPanel.SetActive(true);
                ui.PlayVoice();
                break;
            case "fire" when n >= 1 && n <= scene.Desks.Length:
                GameObject desk = scene.Desks[n - 1];
                // The desk gets a right press first, and its frame runs before the FireButton's
                // on-screen check.
                if (Press(desk, true) && Press(desk.transform.Find("FireButton").gameObject))
                    desk.GetComponent<AssistantInstance>()._OnFireButtonPressed();
                break;
            case "list":
                if (Press(scene.ListButton)) ui._OnShowHiredList();
                break;
            case "details" or "promote" when n >= 1:
                Transform rows = scene.EmployeeList.transform;
                // Rows are the list's children, counted from 1 in the command.
                if (!scene.EmployeeList.isActiveAndEnabled || n > rows.childCount) { output.WriteLine($"There is no row {n} on screen."); break; }
                GameObject row = rows.GetChild(n - 1).gameObject;
                GameObject target = words[0] == "details" ? row : row.transform.Find("PromoteButton").gameObject;
                // EmployeeList hit-tests the point itself. In the 440-wide list a row's centre is
                // 220 from its left edge, while the promote button spans 290 to 440, so details
                // opens the person and promote hits the button.
                if (Press(target)) scene.EmployeeList.OnPointerClick(new PointerEventData { position = Center(target) });
                break;
            case "main":
                if (Press(scene.ListBack.activeInHierarchy ? scene.ListBack : scene.DetailsBack)) ui._OnShowMainScene();
                break;
            case "close":
                if (!Press(scene.CloseButton)) break;
                scene.GameManager.OnLastDayEventsClosed();
                scene.EventsPanel.SetActive(false);
                break;
            case "look":
                Look();
                // look and unknown commands return without running frames; every other case runs
                // five seconds, even when its press was refused.
                return;
            default:
                output.WriteLine("Commands: " + Commands);
                return;
        }
        Run(5);
    }

    /// <summary>Prints every text on screen.</summary>
    public void Look()
    {
        foreach (TextMeshProUGUI text in Engine.Roots.SelectMany(Tree).Select(o => o.GetComponent<TextMeshProUGUI>()))
            if (text != null && text.isActiveAndEnabled && text.text != "")
                output.WriteLine($"[{(text.name is "Label" or "Text" or "Name" ? text.transform.parent.name : text.name)}] {text.text.TrimEnd()}");
    }

    /// <summary>
    /// A pre-order walk, so each object comes before its children.
    /// </summary>
    static IEnumerable<GameObject> Tree(GameObject o) =>
        Enumerable.Range(0, o.transform.childCount).SelectMany(i => Tree(o.transform.GetChild(i).gameObject)).Prepend(o);

    static Vector2 Center(GameObject target)
    {
        var corners = new Vector3[4];
        ((RectTransform)target.transform).GetWorldCorners(corners);
        // Corners 0 and 2 are the bottom left and top right, so their midpoint is the middle of
        // the rect.
        return (corners[0] + corners[2]) * 0.5f;
    }

    bool Press(GameObject target, bool right = false)
    {
        if (target.activeInHierarchy) return PressAt(Center(target), right);
        output.WriteLine($"{target.name} is not on screen.");
        return false;
    }

    bool PressAt(Vector2 point, bool right)
    {
        if (Blocked(point)) return false;
        Mouse.current.Press(point, right);
        Engine.RunFrame();
        return true;
    }

    bool Blocked(Vector2 point)
    {
        // Any component that filters canvas raycasts and accepts the point counts as a blocker.
        bool blocked = Object.FindObjectsByType<MonoBehaviour>(FindObjectsSortMode.None).OfType<ICanvasRaycastFilter>()
            .Any(filter => filter.IsRaycastLocationValid(point, null));
        if (blocked) output.WriteLine("The tutorial doesn't let you press there yet.");
        return blocked;
    }

    // A drag from the CV to a desk: the desk's drop handler runs before the drag ends.
    void Drop(GameObject cv, GameObject desk)
    {
        // Both the CV and the desk's centre must be pressable before the drag events are sent by
        // hand.
        if (!Press(cv) || Blocked(Center(desk))) return;
        var drag = cv.GetComponent<Drag>();
        var pointer = new PointerEventData { position = Center(cv) };
        drag.OnBeginDrag(pointer);
        pointer.position = Center(desk);
        drag.OnDrag(pointer);
        desk.GetComponent<Drop>().OnDrop(pointer);
        drag.OnEndDrag(pointer);
    }
}
