/*
 * Shows a person's question and the answer they give, which differs for humans and each demon
 * faction.
 */
using TMPro;
using UnityEngine;

public class QuestionPanel : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _questionText;
    [SerializeField]
    private TextMeshProUGUI _answerText;

    public void Set(Person person)
    {
        _questionText.text = person.Question.Text;
        _answerText.text = person.Question.GetAnswer(person);
    }
}
