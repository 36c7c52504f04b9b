/*
 * Shows the hired people as text rows and turns a click on the list into opening a person's
 * details or promoting them. OnEnable rebuilds the rows from the GameManager's backlog each time
 * the list shows. AddRow stacks each row under the previous one and fills two parallel lists.
 * OnPointerClick hit-tests those rows with the click's position.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The employee list: a row for each hired person, built again each time the list is shown. A row
/// tells that the person is a demon, and their faction, only once an event revealed it. A click on
/// a row opens the person's details; a click on its promote button seats them at the first empty
/// desk.
/// </summary>
public class EmployeeList : MonoBehaviour, IPointerClickHandler
{
    private const float RowHeight = 60f;

    private readonly List<Person> _people = new List<Person>();
    private readonly List<RectTransform> _rows = new List<RectTransform>();

    private void OnEnable()
    {
        // Old rows are destroyed and both lists cleared first, so a rebuild starts again at row 0
        // and never doubles entries.
        foreach (RectTransform row in _rows)
        {
            Destroy(row.gameObject);
        }
        _people.Clear();
        _rows.Clear();

        foreach (Person person in Singleton<GameManager>.GetInstance().Backlog.HiredPeople)
        {
            AddRow(person);
        }
    }

    private void AddRow(Person person)
    {
        GameObject row = new GameObject(person.Name, typeof(RectTransform), typeof(TextMeshProUGUI));
        RectTransform rowRect = (RectTransform)row.transform;
        rowRect.SetParent(transform, false);
        rowRect.anchorMin = new Vector2(0f, 1f);
        rowRect.anchorMax = Vector2.one;
        rowRect.pivot = new Vector2(0.5f, 1f);
        rowRect.sizeDelta = new Vector2(0f, RowHeight);
        // Rows hang from the top edge and are 60 high, so row index 2 is placed 120 below it.
        rowRect.anchoredPosition = new Vector2(0f, -_rows.Count * RowHeight);

        // A revealed Blood demon whose faction is known reads "Name - demon (Blood)"; with the
        // faction unknown, only " - demon" is added.
        string revealed = person.DemonRevealed ? " - demon" + (person.FactionRevealed ? $" ({person.Faction})" : "") : "";
        row.GetComponent<TextMeshProUGUI>().text = person.Name + revealed;

        GameObject promote = new GameObject("PromoteButton", typeof(RectTransform), typeof(TextMeshProUGUI));
        RectTransform promoteRect = (RectTransform)promote.transform;
        promoteRect.SetParent(rowRect, false);
        promoteRect.anchorMin = promoteRect.anchorMax = promoteRect.pivot = new Vector2(1f, 0.5f);
        promoteRect.sizeDelta = new Vector2(150f, RowHeight - 10f);
        promote.GetComponent<TextMeshProUGUI>().text = "Promote to HR";

        // _people[i] and _rows[i] are the same person, which OnPointerClick relies on.
        _people.Add(person);
        _rows.Add(rowRect);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        for (int i = 0; i < _rows.Count; i++)
        {
            // The first row holding the point decides; a point outside every row does nothing.
            if (!RectTransformUtility.RectangleContainsScreenPoint(_rows[i], eventData.position)) continue;

            if (RectTransformUtility.RectangleContainsScreenPoint((RectTransform)_rows[i].Find("PromoteButton"), eventData.position))
            {
                Promote(_people[i]);
            }
            else
            {
                Singleton<UIController>.GetInstance()._OnShowDetailsOf(_people[i]);
            }
            return;
        }
    }

    private void Promote(Person person)
    {
        AssistantDesk assistantDesk = Singleton<GameManager>.GetInstance().AssistantDesk;
        // Seats are tried in order from First to Fourth; with none empty, the promote does
        // nothing.
        foreach (DeskPosition position in Enum.GetValues(typeof(DeskPosition)))
        {
            if (assistantDesk.GetAssistant(position) is EmptyPerson)
            {
                assistantDesk.SetAssistant(position, person);
                return;
            }
        }
    }
}
