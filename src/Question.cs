using System;

/// <summary>
/// The one interview question, with the answer a human gives and the one each faction gives
/// (DemonAnswers is indexed by DemonFaction).
/// </summary>
[Serializable]
public class Question
{
    public string Text;
    public string HumanAnswer;
    public string[] DemonAnswers;

    public string GetAnswer(Person person)
    {
        return person.IsDemon ? DemonAnswers[(int)person.Faction] : HumanAnswer;
    }
}
