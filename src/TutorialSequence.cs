/*
 * Runs the tutorial as a linear step machine: each step shows one message in the text panel and
 * waits for either a left mouse click or a specific game event before moving on. The event
 * handlers, wired to static GameManager, UIController and AssistantDesk events in OnEnable,
 * advance only when the current step is the one that event belongs to; otherwise the step stays
 * the same. After every click or event, CheckAreaAllowers calls each allower registered for the
 * current step. The step is static and readable through CurrentState, and Start resets it to
 * Intro.
 */
using System.Collections.Generic;
using UnityEngine;
using Michsky.MUIP;
using TMPro;
using JSAM;
using UnityEngine.InputSystem;

public class TutorialSequence : MonoBehaviour
{
    /// <summary>
    /// Steps are only compared for equality within this class. The flow is Intro, PutCV, AcceptCV,
    /// SecondCV, RejectCV, EndDay, InPersonSecondDay, AskQuestion, Hire, AppointAssitant, MoreInfo,
    /// FireAssitant and End. Intro, InPersonSecondDay, MoreInfo and FireAssitant advance on a
    /// click; End hides the panel on a click; the rest advance on events.
    /// </summary>
    public enum States {
        Intro,
        PutCV,
        AcceptCV,
        SecondCV,
        RejectCV,
        EndDay,
        InPersonSecondDay,
        AskQuestion,
        Hire,
        AppointAssitant,
        MoreInfo,
        FireAssitant,
        End
    }

    /// <summary>
    /// Pairs an allower with the step at which CheckAreaAllowers calls it. It is serializable so
    /// the list can be filled in the Inspector, and several entries may share one step.
    /// </summary>
    [System.Serializable]
    public class AreaAllowerObject
    {
        public AreaAllower allower;
        public States state;
    }

    [SerializeField]
    private GameObject _textPanel;

    [SerializeField]
    private TextMeshProUGUI _textComponent;

    public List<AreaAllowerObject> areaAllowerList;

    /// <summary>
    /// Static, so the step is shared by every instance and can be read without a reference to this
    /// component.
    /// </summary>
    private static States _currentState;
    public static States CurrentState => _currentState;

    private void Start()
    {
        _currentState = States.Intro;
        _textPanel.SetActive(true);
        _textComponent.text = $"Welcome to your new position! It's your job to pass CVs to your team for screening, and hire the best candidates.\nBe careful though, some candidates may not be who they seem...Demons have been trying to get inside our company by wearing human masks. Make sure they do not succeed!";
    }

    private void Update() {
        // Every left press reaches OnClick whatever the step. In event-driven steps OnClick leaves
        // the step unchanged and only reruns CheckAreaAllowers.
        if (Mouse.current.leftButton.wasPressedThisFrame) {
            OnClick();
        }
    }

    private void OnEnable()
    {
        // These are static events, so each subscription here is matched by an unsubscribe in
        // OnDisable. That keeps a disabled or destroyed tutorial from still receiving calls.
        GameManager.AssistantSelected += OnPutCV;
        GameManager.OnAccept += OnAccept;
        GameManager.OnReject += OnReject;
        GameManager.OnHire += OnHire;
        GameManager.DayEnded += OnSecondDay;
        UIController.OnAsk += OnAsk;
        AssistantDesk.OnAppoint += OnAppoint;
    }
    
    private void OnDisable()
    {
        GameManager.AssistantSelected -= OnPutCV;
        GameManager.OnAccept -= OnAccept;
        GameManager.OnReject -= OnReject;
        GameManager.OnHire -= OnHire;
        GameManager.DayEnded -= OnSecondDay;
        UIController.OnAsk -= OnAsk;
        AssistantDesk.OnAppoint -= OnAppoint;
    }


    public void OnClick() {
        if (_currentState == States.Intro) {
            _currentState = States.PutCV;
            _textComponent.text = "Look on the top left. You have received your first CV. Drag and drop it to your assistant's desk to begin the screening process.";
        } else if (_currentState == States.InPersonSecondDay) {
            _currentState = States.AskQuestion;
            _textComponent.text = "You can ask them one question to see if they are who they say they are, by pressing the question mark button.";
        } else if (_currentState == States.MoreInfo) {
            _currentState = States.FireAssitant;
            // Calls ProcessExit on every TooltipContent in the scene, so tooltips opened during
            // the previous step get their exit handling before the text changes.
            TooltipContent[] toolTips = FindObjectsByType<TooltipContent>(FindObjectsSortMode.None);
            foreach(var toolTip in toolTips) {
                toolTip.ProcessExit();
            }
            _textComponent.text = "It might be beneficial to hire demons too sometimes. A demon assitant is better at spotting other demons than humans are. They will tend to help their fellow faction members, but rat out on the others. Demons in your company also fight eachother if they are from different faction, helping you manage factions getting out of control. Try and figure out their faction based on their thematic traits!";
        } else if (_currentState == States.FireAssitant) {
            _currentState = States.End;
            TooltipContent[] toolTips = FindObjectsByType<TooltipContent>(FindObjectsSortMode.None);
            foreach(var toolTip in toolTips) {
                toolTip.ProcessExit();
            }
            _textComponent.text = "You can also fire an assistant to make room for someone else. You can access the button for firing by right clicking the assistant in the top bar. You don't have to do that right now though. That's it, good luck!";
        } else if (_currentState == States.End) {
            TooltipContent[] toolTips = FindObjectsByType<TooltipContent>(FindObjectsSortMode.None);
            foreach(var toolTip in toolTips) {
                toolTip.ProcessExit();
            }
            _textPanel.SetActive(false);
        }

        // Runs even when the click changed nothing, so an allower for the current step can be
        // called many times.
        CheckAreaAllowers();
    }

    /// <summary>
    /// Calls CreateOrEnableBlocker(true) on every entry whose step equals the current one. Entries
    /// for other steps are left untouched.
    /// </summary>
    private void CheckAreaAllowers()
    {
        foreach (AreaAllowerObject aao in areaAllowerList)
        {
            if (aao.state == _currentState)
            {
                aao.allower.CreateOrEnableBlocker(true);
            }
        }
    }

    public void OnPutCV(DeskPosition position)
    {
        // The same desk event serves both CV steps. PutCV moves to AcceptCV, and SecondCV moves to
        // RejectCV. The desk position is not used.
        if (_currentState == States.PutCV) 
        {
            _currentState = States.AcceptCV;
            _textComponent.text = "Great! Your assitant screened the CV and placed it on your desk alongside their photo. This person looks alright, you should accept their application.";
        } else if (_currentState == States.SecondCV) {
            _currentState = States.RejectCV;
            _textComponent.text = "Your assistant has processed the CV and placed it on your desk. This person is clearily a demon, they're not even trying to hide it. Instant <i>REJECT!</i>";
        }

        CheckAreaAllowers();
    }

    public void OnAccept() {
        // An accept in any other step is ignored here, so accepting out of order does not skip
        // ahead.
        if (_currentState == States.AcceptCV) {
            _currentState = States.SecondCV;
            _textComponent.text = "Nice work! You have accepted your first person for interview. Here's another CV, go ahead and put it on your assistant's desk to screen it.";
        }

        CheckAreaAllowers();
    }

    public void OnReject() {
        if (_currentState == States.RejectCV) {
            _currentState = States.EndDay;
            _textComponent.text = "Phew, that was close! You've successfully rejected a demon trying to infiltrate our company. Let's end the day here for now.";
        }

        CheckAreaAllowers();
    }

    public void OnSecondDay() {
        // A day ending before the reject step is done leaves the tutorial where it was.
        if (_currentState == States.EndDay) {
            _currentState = States.InPersonSecondDay;
            _textComponent.text = "Welcome back! It's a new day. The candidate you accepted yesterday has come in person for an interview.";
        }

        CheckAreaAllowers();
    }

    public void OnAsk() {
        // Raised from UIController.PlayVoice when the question button's voice plays.
        if (_currentState == States.AskQuestion) {
            _currentState = States.Hire;
            _textComponent.text = "This seems to be alright. Hire the person!";
        }

        CheckAreaAllowers();
    }

    public void OnHire() {
        if (_currentState == States.Hire) {
            _currentState = States.AppointAssitant;
            _textComponent.text = "Great! You've have now hired your first employee after the interview. You can appoint them as an assistant by accessing the employee list in the bottom right. Then press the promote to HR button.";
        }

        CheckAreaAllowers();
    }

    public void OnAppoint() {
        // Raised by AssistantDesk. After this step, MoreInfo and FireAssitant advance on clicks
        // only.
        if (_currentState == States.AppointAssitant) {
            _currentState = States.MoreInfo;
            _textComponent.text = "Each assitant will screen the CV you give them differently based on their traits. You can left click any person in the list to view their photo and CV. Traits that impact screening are highlighted. Human assitants tend to add hints to the CV to help you. Demon assitants tend to modify the CV to let demons in.";
        }

        CheckAreaAllowers();
    }
}
