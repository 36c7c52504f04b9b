/*
 * Shows the day's events as text, and stays hidden until the game manager raises its
 * last-day-events event.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class LastDayEvents : Singleton<LastDayEvents>
{
	[SerializeField] private TextMeshProUGUI _eventsText;
	
	protected override void Awake()
	{
		base.Awake();

		// Subscribing before hiding keeps the handler registered while the object is inactive;
		// OnDestroy removes it.
		GameManager.OnLastDayEventsStart += Activate;

		gameObject.SetActive(false);
	}

	private void OnDestroy()
	{
		GameManager.OnLastDayEventsStart -= Activate;
	}

	private void Activate()
	{
		gameObject.SetActive(true);
	}

	public void ShowEvents(List<string> events)
	{
		print(events);

		if (events.Count == 0)
		{
			_eventsText.text = "No events happened since last night.";
			return;
		}

		_eventsText.text = "<u>Last Day Events</u>:\n";
		// Each event adds one "- " line under the underlined heading; for example, ["Fire"] gives
		// the heading, then "- Fire".
		foreach (string eStr in events)
		{
			_eventsText.text += "- " + eStr + "\n";
		}
	}
}
