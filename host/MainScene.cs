/*
 * Builds the main scene from code and keeps handles to the objects the player's commands press.
 * Load stores the new instance in Current and calls Make. Make adds the canvas, the three screen
 * groups, the desks, the CV and button objects, the GameManager and UIController with their
 * fields, the events panel, and a tutorial allower for each step. Button, CV and Portrait make the
 * repeated pieces.
 */
using EasyTransition;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The game's main scene, built as Unity loads one: every object is made under an inactive root
/// and its fields are set, then the root is activated. Screen points run from (0, 0) at the bottom
/// left to (1920, 1080). The fields are what the player's commands press.
/// </summary>
public class MainScene
{
    public const string Name = "MainScene";
    public static MainScene Current { get; private set; }

    public readonly GameObject[] Desks = new GameObject[4];
    public GameObject DraggableCV, AcceptButton, RejectButton, QuestionButton, QuestionPanel, ListButton;
    public GameObject TextPanel, EventsPanel, CloseButton, ListBack, DetailsBack;
    public EmployeeList EmployeeList;
    public GameManager GameManager;
    public UIController UI;

    /// <summary>
    /// Current is assigned before Make runs, so it already names this instance while the scene is
    /// being built.
    /// </summary>
    public static void Load() => (Current = new MainScene()).Make();

    void Make()
    {
        var root = new GameObject(Name);
        // While the root is inactive, components added below it get no Awake or OnEnable, so every
        // field set during Make is in place before their code first runs.
        root.SetActive(false);
        Transform canvas = Fill("Canvas", root.transform, typeof(Canvas)).transform;

        var portraits = Load<PortraitDatabase>("portraits.json");
        var questions = Load<QuestionDatabase>("questions.json");
        // The index picks the same entry from both databases, and IsDemon follows from the
        // faction: Carmilla Stroud, with index 2 and Blood, is a demon, and the other two are
        // human. Both data files need at least three entries.
        Person Tutorial(string name, int index, DemonFaction faction) => new Person
        {
            Name = name, Portrait = portraits.portraits[index], Question = questions.questions[index],
            IsDemon = faction != DemonFaction.None, Faction = faction
        };

        // Only the main group starts visible; UIController receives all three and switches between
        // them.
        GameObject main = Fill("MainObjects", canvas), list = Fill("ListObjects", canvas), details = Fill("CVObjects", canvas);
        list.SetActive(false);
        details.SetActive(false);

        var deskPortraits = new PortraitInstance[Desks.Length];
        for (int i = 0; i < Desks.Length; i++)
        {
            // Desks sit at y 980, 200 apart, at x 500, 700, 900 and 1100. Each FireButton is
            // centred under its desk, 60 below the desk's bottom edge.
            GameObject desk = Desks[i] = UI($"Desk {i + 1}", main.transform, 500 + 200 * i, 980, 160, 160, typeof(Image), typeof(Drop));
            deskPortraits[i] = Portrait(desk);
            Text("Label", UI("FireButton", desk.transform, 80, -60, 140, 40).transform, "Fire");
            // Casting the loop index to DeskPosition makes desk i and deskPortraits[i] the same
            // seat.
            Add<AssistantInstance>(desk, ("deskPosition", (DeskPosition)i));
        }

        GameObject cvOne = UI("CV", main.transform, 200, 640, 240, 300, typeof(Image));
        // The draggable CV lies exactly over the static one, at the same point and size.
        DraggableCV = UI("Draggable CV", main.transform, 200, 640, 240, 300, typeof(Image), typeof(Drag));
        Text("Label", DraggableCV.transform, "New CV");
        GameObject bigCV = UI("Big CV", main.transform, 700, 450, 440, 560);
        GameObject bigPortrait = UI("Big Portrait", main.transform, 1150, 520, 300, 380, typeof(Image));
        AcceptButton = Button("Accept Button", main, 600, 90, "Accept");
        RejectButton = Button("Reject Button", main, 820, 90, "Reject");
        QuestionButton = Button("Question Button", main, 1150, 250, "?");
        QuestionPanel = UI("Question Panel", main.transform, 1150, 790, 300, 100);
        ListButton = Button("List Button", main, 1800, 60, "Employees");
        // All of these start hidden for UIController to show; ListButton is left visible.
        foreach (GameObject hidden in new[] { cvOne, DraggableCV, bigCV, bigPortrait, AcceptButton, RejectButton, QuestionButton, QuestionPanel })
            hidden.SetActive(false);

        EmployeeList = UI("Employee List", list.transform, 1680, 560, 440, 880).AddComponent<EmployeeList>();
        // Both back buttons share a name and position, one on each screen; the main command
        // presses whichever is active.
        ListBack = Button("Back Button", list, 1800, 60, "Back");
        DetailsBack = Button("Back Button", details, 1800, 60, "Back");

        var gameManagerObject = new GameObject("GameManager");
        gameManagerObject.transform.SetParent(root.transform);
        // Fields are matched by name, private ones included; a name that matches no field throws
        // MissingFieldException while the scene loads.
        GameManager = Add<GameManager>(gameManagerObject,
            ("_nameDatabase", Load<NameDatabase>("names.json")), ("_portraitDatabase", portraits), ("_questionDatabase", questions),
            ("CvDatabase", Load<CVDatabase>("traits.json")), ("totalDays", 5),
            ("_startingAssistant", Tutorial("Mara Quill", 0, DemonFaction.None)),
            ("_firstCandidate", Tutorial("Henry Webb", 1, DemonFaction.None)),
            ("_secondCandidate", Tutorial("Carmilla Stroud", 2, DemonFaction.Blood)),
            ("_transition", new TransitionSettings()), ("_endTransition", new TransitionSettings()), ("_winTransition", new TransitionSettings()));
        // It is added disabled, so Unity sends it no Start or Update until something enables it.
        gameManagerObject.AddComponent<EventManager>().enabled = false;

        var uiObject = new GameObject("UIController");
        uiObject.transform.SetParent(root.transform);
        // The AcceptButton and QuestionPanel components are built inline as field values, and the
        // big portrait gets two state children, Photo and In Person.
        UI = Add<UIController>(uiObject, ("MainObjects", main), ("ListObjects", list), ("CVObjects", details),
            ("_assitants", deskPortraits), ("_draggableCV", DraggableCV), ("_cvOne", cvOne),
            ("_bigCV", CV(bigCV)), ("_bigPortrait", Portrait(bigPortrait, Fill("Photo", bigPortrait.transform), Fill("In Person", bigPortrait.transform))),
            ("_acceptButton", Add<AcceptButton>(AcceptButton, ("_acceptedSprite", new Sprite { name = "accepted" }),
                ("_hiredSprite", new Sprite { name = "hired" }), ("_spriteRenderer", AcceptButton.GetComponent<Image>()))),
            ("_rejectButton", RejectButton), ("_questionBtn", QuestionButton),
            ("_questionPanel", Add<QuestionPanel>(QuestionPanel, ("_questionText", Text("Question", QuestionPanel.transform)), ("_answerText", Text("Answer", QuestionPanel.transform)))),
            ("_timeOfDayText", UI("Time", main.transform, 1700, 1010, 380, 100, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>()),
            ("_soloCV", CV(UI("Solo CV", details.transform, 700, 540, 440, 560))),
            ("_soloPortrait", Portrait(UI("Solo Portrait", details.transform, 1150, 540, 300, 380, typeof(Image)))));

        EventsPanel = UI("Last Day Events", canvas, 960, 540, 900, 600, typeof(Image));
        Add<LastDayEvents>(EventsPanel, ("_eventsText", Text("Events", EventsPanel.transform)));
        // The close button sits at the bottom centre of the 900-wide panel.
        CloseButton = Button("Close Button", EventsPanel, 450, 60, "Close");

        TextPanel = UI("Tutorial Panel", canvas, 1680, 540, 440, 320, typeof(Image));
        var tutorial = Add<TutorialSequence>(Fill("Tutorial", canvas), ("_textPanel", TextPanel), ("_textComponent", Text("Text", TextPanel.transform)));
        // Each step leaves open what it asks for (the CV and the first desk, where the only assistant
        // sits); End leaves open the whole screen.
        AreaAllower deskArea = Allower(UI("First Desk Area", canvas, 300, 780, 600, 600)), text = Allower(TextPanel),
            accept = Allower(AcceptButton), rightColumn = Allower(UI("Right Column", canvas, 1680, 540, 480, 1080));
        (AreaAllower, TutorialSequence.States)[] steps =
        {
            (deskArea, TutorialSequence.States.PutCV), (accept, TutorialSequence.States.AcceptCV),
            (deskArea, TutorialSequence.States.SecondCV), (Allower(RejectButton), TutorialSequence.States.RejectCV),
            (text, TutorialSequence.States.EndDay), (text, TutorialSequence.States.InPersonSecondDay),
            (Allower(QuestionButton), TutorialSequence.States.AskQuestion), (accept, TutorialSequence.States.Hire),
            (rightColumn, TutorialSequence.States.AppointAssitant), (rightColumn, TutorialSequence.States.MoreInfo),
            (rightColumn, TutorialSequence.States.FireAssitant), (Allower(canvas.gameObject), TutorialSequence.States.End)
        };
        // Steps are appended in play order, each state paired with the area it leaves open.
        foreach (var (allower, state) in steps)
            tutorial.areaAllowerList.Add(new TutorialSequence.AreaAllowerObject { allower = allower, state = state });

        root.SetActive(true);

        AreaAllower Allower(GameObject allowed)
        {
            // Allowers hang directly under the canvas, after everything made before them, and
            // start disabled, each pointing at the object whose rect it leaves open.
            var allower = Add<AreaAllower>(Child(allowed.name + " Allower", canvas), ("allowedRect", allowed.transform));
            allower.enabled = false;
            return allower;
        }
    }

    static GameObject Button(string name, GameObject screen, float x, float y, string label)
    {
        // Every button is a 180 by 80 image with a child Label, which Look reports under the
        // button's name.
        GameObject button = UI(name, screen.transform, x, y, 180, 80, typeof(Image));
        Text("Label", button.transform, label);
        return button;
    }

    static CVInstance CV(GameObject go) => Add<CVInstance>(go,
        ("_nameText", Text("Name", go.transform)), ("_traitsText", Text("Traits", go.transform)), ("_notesText", Text("Notes", go.transform)));

    /// <summary>
    /// The mouth and name are placed from the object's bottom left, both centred at x 80, the
    /// middle of a 160-wide desk; desks pass no states.
    /// </summary>
    static PortraitInstance Portrait(GameObject go, params GameObject[] states) => Add<PortraitInstance>(go,
        ("_face", go.GetComponent<Image>()), ("_mouth", UI("Mouth", go.transform, 80, 40, 60, 20, typeof(Image)).GetComponent<Image>()),
        ("_nameText", UI("Name", go.transform, 80, -15, 200, 30, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>()),
        ("_states", states));
}
