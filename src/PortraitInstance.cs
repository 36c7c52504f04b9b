using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a person's portrait and name; an empty seat shows nothing. The state objects are the
/// portrait's two looks: 0 the photo on a CV, 1 the person in the room.
/// </summary>
public class PortraitInstance : MonoBehaviour
{
    [SerializeField]
    private Image _face;
    [SerializeField]
    private Image _mouth;
    [SerializeField]
    private TextMeshProUGUI _nameText;
    [SerializeField]
    private GameObject[] _states;

    public Portrait CurrentPortrait { get; private set; }

    public void SetPortrait(Portrait portrait, Person person)
    {
        CurrentPortrait = person is EmptyPerson ? null : portrait;
        _face.enabled = _mouth.enabled = CurrentPortrait != null;
        _face.sprite = CurrentPortrait?.Face;
        _mouth.sprite = CurrentPortrait?.Mouth;
        _nameText.text = CurrentPortrait == null ? "" : person.Name;
    }

    public void ChangeState(int state)
    {
        for (int i = 0; i < _states.Length; i++)
        {
            _states[i].SetActive(i == state);
        }
    }
}
