using TMPro;
using UnityEngine;

/// <summary>
/// A CV on screen: the name, the traits as the assistant left them (those with an effect
/// highlighted) and the assistant's notes.
/// </summary>
public class CVInstance : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _nameText;
    [SerializeField]
    private TextMeshProUGUI _traitsText;
    [SerializeField]
    private TextMeshProUGUI _notesText;

    public void Initialize(Person person, ModifiedCV modifiedCV)
    {
        _nameText.text = person.Name;
        _traitsText.text = "";
        foreach (PersonTrait trait in modifiedCV.Traits)
        {
            _traitsText.text += (trait.Effect == PersonTrait.SpecialEffect.None ? trait.Name : $"<color=yellow>{trait.Name}</color>") + "\n";
        }
        _notesText.text = string.Join("\n", modifiedCV.Notes);
    }
}
