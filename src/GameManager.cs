/*
 * Runs the hiring game as a phase state machine that Update advances. Each frame, InnerLoop
 * handles the current DayPhase unless a phase-delay coroutine is still running. UI actions
 * (approve, reject, CV dropped on a seat) reach it through UIController listeners, which set flags
 * or move the phase, and progress is broadcast through static Action fields. An hour is one
 * candidate screened by an assistant or one approved candidate interviewed, and at day end the
 * approved CVs become the next day's interview queue. The game ends on the backlog's loss signal
 * or after totalDays days.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EasyTransition;
using JSAM;
using UnityEngine;
using UnityEngine.Events;
using Random = System.Random;

public class GameManager : Singleton<GameManager>
{
	/// <summary>
	/// Static events, so listeners subscribe on the type rather than an instance. Each is raised
	/// with ?.Invoke, so having no listener is allowed.
	/// </summary>
	public static Action                    DayEnded;
	public static Action<DeskPosition>      AssistantSelected;
	public static Action<Person, ModifiedCV> CVScreened;
	public static Action<Person> PersonGenerated;
	public static Action<List<Person>> InitialAssitantsGenerated;
	public static Action<Person> OnInterviewStart;
	public static Action OnAccept;
	public static Action OnHire;
	public static Action OnReject;
	public static Action OnLastDayEventsStart;

	[SerializeField] private NameDatabase     _nameDatabase;
	[SerializeField] private PortraitDatabase _portraitDatabase;
	[SerializeField] private QuestionDatabase _questionDatabase;

	[SerializeField]
	[Min(1)] private int hoursPerDay = 8;

	[SerializeField]
	[Min(1)] private int hoursTutorial = 2;
	
	[SerializeField] [Min(1)]
	private int totalDays = 2;

	/// <summary>
	/// The three thresholds below are only passed to the Backlog constructor in Awake. Since floats
	/// are copied by value, changing them after Awake does not affect the running backlog.
	/// </summary>
	[SerializeField]
	private float demonEventThreshold = 0.2f;

	[SerializeField]
	private float lossThreshold = 0.5f;

	[SerializeField]
	private float factionSpecificLossThreshold = 0.4f;

	/// <summary>
	/// Scripted people: the starting assistant fills the first seat, and the two candidates are the
	/// first two people screened before generated ones take over.
	/// </summary>
	[SerializeField] private Person _startingAssistant;
	[SerializeField] private Person _firstCandidate;
	[SerializeField] private Person _secondCandidate;

	[SerializeField] private float _phaseTransitionDelay = 1f;
	[SerializeField] private float _dayEndDelay          = 3f;

    [SerializeField] private TransitionSettings _transition;
    [SerializeField] private TransitionSettings _endTransition;
    [SerializeField] private TransitionSettings _winTransition;

	public Backlog Backlog { get; private set; }

	public AssistantDesk AssistantDesk { get; private set; }

	[field: SerializeField]
	public CVDatabase CvDatabase { get; private set; }

	public PersonGenerator personGenerator;
	
	/// <summary>
	/// Day and hour counters, both starting at zero; currentDay reaching totalDays triggers the win
	/// in Update.
	/// </summary>
	private int currentDay;
	private int hoursPassed;
	/// <summary>
	/// Tutorial progress: 0 and 1 select the scripted candidates, and 2 switches to generated
	/// people. DayEnd sets it to 3, which switches the day length from hoursTutorial to
	/// hoursPerDay.
	/// </summary>
	private int tutorialCompleted = 0;
	/// <summary>
	/// Set once the player decides on the current person. It guards OnApproved and OnRejected
	/// against a second decision and is cleared in HourEnd.
	/// </summary>
	private bool evaluated = false;

	/// <summary>
	/// Today's interview queue; DayEnd fills it with the previous day's CVsApproved list.
	/// </summary>
	private List<Person> peopleToBeQuestioned;
	private List<Person> CVsApproved;
	
	private DayPhase currentPhase;
	
	private Person newPerson;
	private DeskPosition chosenAssistantPosition;
	
	/// <summary>
	/// True while a PhaseTransitionDelay coroutine is waiting; InnerLoop does nothing during that
	/// time.
	/// </summary>
	private bool isTransitioningPhase = false;

	private bool _dayEnded = false;

	private void OnEnable()
	{
		// Backlog is created in Awake, which Unity runs before OnEnable on the same component, so
		// it is set here. DayEnded is static, so this handler stays attached until OnDisable
		// removes it.
		DayEnded += Backlog.OnDayEnded;

		Backlog.LossThresholdReached += OnLossThresholdReached;
		
		UIController uiController = Singleton<UIController>.GetInstance();
		uiController.onHired       .AddListener(OnApproved);
		uiController.onRejected    .AddListener(OnRejected);
		uiController.onCVDropped   .AddListener(OnAssistantSelected);
	}

	private void OnDisable()
	{
		DayEnded -= Backlog.OnDayEnded;

		Backlog.LossThresholdReached -= OnLossThresholdReached;

		UIController uiController = Singleton<UIController>.GetInstance();
		uiController.onHired       .RemoveListener(OnApproved);
		uiController.onRejected    .RemoveListener(OnRejected);
		uiController.onCVDropped   .RemoveListener(OnAssistantSelected);
	}

	/// <summary>
	/// Builds the generator, desk and backlog, and gives the scripted people their CVs. Code that
	/// reads Backlog, including this component's OnEnable, depends on this having run.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		personGenerator = new PersonGenerator(_nameDatabase, _portraitDatabase, CvDatabase, _questionDatabase);
		AssistantDesk = new AssistantDesk();

		Backlog = new Backlog(demonEventThreshold, lossThreshold, factionSpecificLossThreshold);
		peopleToBeQuestioned = new List<Person>();
		CVsApproved = new List<Person>();
		
		_startingAssistant.CV = CvDatabase.GenerateCV(_startingAssistant, false);
		_firstCandidate.CV = CvDatabase.GenerateCV(_firstCandidate, false);
		_secondCandidate.CV = CvDatabase.GenerateCV(_secondCandidate, false);

		_startingAssistant.ModifiedCV = new ModifiedCV(_startingAssistant.CV);
		_firstCandidate.ModifiedCV = new ModifiedCV(_firstCandidate.CV);
		_secondCandidate.ModifiedCV = new ModifiedCV(_secondCandidate.CV);
	}

	private void Start()
	{
		EventManager eventManager = Singleton<EventManager>.GetInstance();
		// Enabling the EventManager here, after Awake has created Backlog, lets its OnEnable
		// subscribe to the backlog.
		eventManager.enabled = true;
		
		InitialAssistantPopulation();
		
		// Without this, the field would start at LastDayEvents, the enum's first member and
		// default value.
		currentPhase = DayPhase.DayStart;
	}

	private void Update()
	{
		// tutorialCompleted only exceeds 2 after the first DayEnd. So the first day lasts
		// hoursTutorial hours (2 by default), and later days last hoursPerDay (8 by default).
		int dayLength = tutorialCompleted > 2 ? hoursPerDay : hoursTutorial;
		InnerLoop(dayLength);
		// Checked after the loop each frame; GameEnd disables this component so the win transition
		// starts only once, and a loss in this frame's DayEnd is not turned into a win.
		if (enabled && currentDay >= totalDays)
		{
			Debug.Log("Reached total days limit.");
			Debug.Log("You made it!");
			GameEnd();
			EndScreenManager.IsVictory = true;
			EasyTransition.TransitionManager.Instance().Cancel();
			EasyTransition.TransitionManager.Instance().Transition("EndScene", _winTransition, 0);
		}
	}

	private enum DayPhase
	{
		LastDayEvents,
		DayStart,
		Questioning,
		PersonGeneration,
		ChoosingAssistant,
		WaitingForAssistant,
		EvaluatingCV,
		EvaluationgInterview,
		PostSelection,
		DayEnd
	}
	
	private void InitialAssistantPopulation()
	{
		// Four desk seats: the starting assistant and three Person.Empty() placeholders. Only the
		// first is hired and seated, but listeners receive all four.
		Person[] people = {_startingAssistant, Person.Empty(), Person.Empty(), Person.Empty()};
		Backlog.HirePerson(people[0]); 

		AssistantDesk.SetAssistant(DeskPosition.First, people[0]);

		InitialAssitantsGenerated?.Invoke(new List<Person>(people));
	}

	private void InnerLoop(int dayLength)
	{
		// PhaseTransitionTo sets the new phase at once but blocks this loop until its delay ends,
		// so the new phase's case first runs a delay later.
		if(isTransitioningPhase) return;
		switch (currentPhase)
		{
			case DayPhase.LastDayEvents:
				// Raised every frame while in this phase; the phase changes only when
				// OnLastDayEventsClosed is called.
				OnLastDayEventsStart?.Invoke();
                break;
			case DayPhase.DayStart:
				_dayEnded = false;
				UIController uiController = Singleton<UIController>.GetInstance();
				uiController.SetTimeOfDay(currentDay, totalDays, hoursPassed, dayLength);
				// Approved candidates are interviewed before any new CV is generated. Each hour
				// takes one of them, and generation resumes only once the queue is empty.
				if(peopleToBeQuestioned.Count > 0) {
					currentPhase = DayPhase.Questioning;
				} else {
					currentPhase = DayPhase.PersonGeneration;
				}
				break;
			case DayPhase.Questioning:
				Debug.Log($"Now questioning...");
				// First in, first out: the earliest approved person is interviewed first.
				newPerson = peopleToBeQuestioned[0];
				peopleToBeQuestioned.RemoveAt(0);
				OnInterviewStart?.Invoke(newPerson);
				
				PhaseTransitionTo(DayPhase.EvaluationgInterview);
				AudioManager.PlaySound(AudioLibrarySounds.ChairSit);
				break;
			case DayPhase.PersonGeneration:
				// Order on day one: hour one shows _firstCandidate (counter 0 to 1), and hour two
				// shows _secondCandidate (1 to 2). After that, the generator is used.
				if (tutorialCompleted == 0)
				{
					newPerson = _firstCandidate;
					tutorialCompleted++;

				}
				else if (tutorialCompleted == 1)
				{
					newPerson = _secondCandidate;
                    tutorialCompleted++;
                }
				else
				{
					newPerson = personGenerator.GeneratePerson();
				}

				PersonGenerated?.Invoke(newPerson);

				Debug.Log($"Generated new person: {newPerson}");

				PhaseTransitionTo(DayPhase.ChoosingAssistant);
				Debug.Log($"Choosing assistant...");
				AudioManager.PlaySound(AudioLibrarySounds.CV_Give);
				
				break;
			case DayPhase.ChoosingAssistant:
				//Do nothing, waiting for player to choose assistant
				break;
			case DayPhase.WaitingForAssistant:
				// A placeholder seat cannot screen a CV. The phase goes back to ChoosingAssistant,
				// and PersonGenerated is raised again with the same person.
				if(AssistantDesk.GetAssistant(chosenAssistantPosition) is EmptyPerson)
				{
					Debug.LogWarning($"Chose empty assistant seat");
					PhaseTransitionTo(DayPhase.ChoosingAssistant);
					PersonGenerated?.Invoke(newPerson);
					break;
				}

				// The chosen assistant's edited view of the CV replaces the person's ModifiedCV,
				// which the player then judges.
				ModifiedCV modifiedCV = AssistantDesk.EvaluateCV(chosenAssistantPosition, newPerson);
				newPerson.ModifiedCV = modifiedCV;
				CVScreened?.Invoke(newPerson, modifiedCV);

				Debug.Log($"Assistant {AssistantDesk.GetAssistant(chosenAssistantPosition).Name} evaluated {newPerson.Name} CV: {modifiedCV}");

				PhaseTransitionTo(DayPhase.EvaluatingCV);
				AudioManager.PlaySound(AudioLibrarySounds.CV_Table);
				
				Debug.Log($"Evaluating {newPerson.Name} ({newPerson.Faction}) - Waiting for player decision...");
				break;
			case DayPhase.EvaluatingCV:
				// Stays in this phase until OnApproved or OnRejected sets evaluated.
				if(!evaluated) break;
				Debug.Log($"{newPerson.Name}: CURRENT STATUS: {newPerson.Status}");
				PhaseTransitionTo(DayPhase.PostSelection);
				break;
			case DayPhase.EvaluationgInterview:
				if(!evaluated) break;
				Debug.Log($"{newPerson.Name}: CURRENT STATUS: {newPerson.Status}");
				PhaseTransitionTo(DayPhase.PostSelection);
				break;
			case DayPhase.PostSelection:
				HourEnd(dayLength);
				break;
			case DayPhase.DayEnd:
				if(_dayEnded) return;
				DayEnd();
				_dayEnded = true;
				break;
		}
	}
	
	/// <summary>
	/// Sets the phase immediately and starts the delay. StartCoroutine runs the coroutine up to its
	/// first yield at once, so isTransitioningPhase is already true when this returns. DayEnd waits
	/// _dayEndDelay (3 s by default); other phases wait _phaseTransitionDelay (1 s).
	/// </summary>
	private void PhaseTransitionTo(DayPhase newPhase)
	{
		currentPhase = newPhase;
		if(newPhase == DayPhase.DayEnd)
		{
			StartCoroutine(PhaseTransitionDelay(_dayEndDelay));
			return;
		}
		StartCoroutine(PhaseTransitionDelay(_phaseTransitionDelay));
	}
	
	private IEnumerator PhaseTransitionDelay(float timer)
	{
		isTransitioningPhase = true;
		yield return new WaitForSeconds(timer);
		isTransitioningPhase = false; //after timer is over, set to false to proceed with new phase
	}
	
	private void GenerateNewPersonAndPutInCV()
    {
		GenerateNewPersonAndPutInCV(personGenerator.GeneratePerson());
    }

	private void GenerateNewPersonAndPutInCV(Person person)
    {
    }

	public void OnAssistantSelected(DeskPosition position)
	{
		// Drops are ignored outside ChoosingAssistant. Storing the position after the transition
		// works because WaitingForAssistant only reads it in a later Update, after the delay.
		if(currentPhase != DayPhase.ChoosingAssistant) return;
		AssistantSelected?.Invoke(position);
		PhaseTransitionTo(DayPhase.WaitingForAssistant);
		chosenAssistantPosition = position;
		AudioManager.PlaySound(AudioLibrarySounds.CV_Give);
	}
	
	public void OnApproved()
	{
		// Approving a CV only queues the person for tomorrow's interview; hiring happens only when
		// approving in the interview phase. A decision already made this hour is kept.
		if(evaluated) return;
		if(currentPhase == DayPhase.EvaluatingCV)
		{
			CVsApproved.Add(newPerson);
			newPerson.Status = HiringStatus.Accepted;
			evaluated = true;
			AudioManager.PlaySound(AudioLibrarySounds.CV_Accepted);
			OnAccept?.Invoke();
		} else if (currentPhase == DayPhase.EvaluationgInterview)
		{
			// Approval in the interview hires the person into the backlog; Status is not changed
			// on this path.
			Backlog.HirePerson(newPerson);
			evaluated = true;
			AudioManager.PlaySound(AudioLibrarySounds.Hired);
			OnHire?.Invoke();
		}
	}
	
	public void OnRejected()
	{
		// && binds tighter than ||, so this returns when a decision was already made, or when the
		// phase is neither CV nor interview evaluation.
		if(evaluated || currentPhase != DayPhase.EvaluatingCV && currentPhase != DayPhase.EvaluationgInterview) return;
		newPerson.Status = HiringStatus.Rejected;
		evaluated = true;
		AudioManager.PlaySound(AudioLibrarySounds.CV_Rejected);
		OnReject?.Invoke();
	}

	/// <summary>
	/// Raised by the backlog. GameEnd disables this component, which stops Update, so the win check
	/// cannot also fire.
	/// </summary>
	public void OnLossThresholdReached(DemonFaction faction)
	{
		Debug.Log($"YOU LOSE, WINNING FACTION: {faction}");
		GameEnd();
		EndScreenManager.IsVictory = false;
		EndScreenManager.WinningFaction = faction;
		EasyTransition.TransitionManager.Instance().Cancel();
		EasyTransition.TransitionManager.Instance().Transition("EndScene", _endTransition, 0);
	}


	/// <summary>
	/// Called once per hour from PostSelection, and clearing evaluated lets the next person be
	/// decided. With dayLength 2, the second call makes hoursPassed 2 and ends the day; otherwise
	/// the next hour starts at DayStart.
	/// </summary>
	private void HourEnd(int dayLength)
	{
		hoursPassed++;
		evaluated = false;
		if (hoursPassed >= dayLength)
		{
			// The screen transition gets half the day-end delay (1.5 with the default 3), while
			// the phase waits the full delay.
			TransitionManager.Instance().Transition(_transition, _dayEndDelay * 0.5f);
			PhaseTransitionTo(DayPhase.DayEnd);
		}
        else PhaseTransitionTo(DayPhase.DayStart);
		
		UIController uiController = Singleton<UIController>.GetInstance();
		uiController.SetTimeOfDay(currentDay, totalDays, hoursPassed, dayLength);
	}

	private void DayEnd()
	{
		Debug.Log($"End of Day {currentDay + 1}");
		// Raised before currentDay is incremented, so listeners such as Backlog.OnDayEnded run
		// while the counter still names the day that is ending.
		DayEnded?.Invoke();
		currentDay++;
		hoursPassed = 0;

		tutorialCompleted = 3;
		
		// The approved list becomes tomorrow's interview queue, and a new list collects the next
		// approvals, so the two never share a reference.
		peopleToBeQuestioned = CVsApproved;
		CVsApproved = new List<Person>();
		// After the first day, play resumes directly; after later days, LastDayEvents runs first
		// and waits for OnLastDayEventsClosed. With totalDays 2, the second DayEnd makes
		// currentDay 2, and Update declares the win in the same frame.
		if(currentDay == 1) {
            PhaseTransitionTo(DayPhase.DayStart);
		}
		else
		{
			
			PhaseTransitionTo(DayPhase.LastDayEvents);
		}
		UIController uiController = Singleton<UIController>.GetInstance();
		// Uses hoursPerDay because tutorialCompleted was just set to 3, matching the day length
		// Update uses from now on.
		uiController.SetTimeOfDay(currentDay, totalDays, hoursPassed, hoursPerDay);
	}

	
	/// <summary>
	/// Disabling the component stops Update, which halts both the phase loop and the win check.
	/// </summary>
	private void GameEnd()
	{
		enabled = false;
	}

	/// <summary>
	/// Called from outside when the day-events view closes; play resumes at DayStart after the
	/// usual phase delay.
	/// </summary>
	public void OnLastDayEventsClosed()
	{
		PhaseTransitionTo(DayPhase.DayStart);
	}
}
