/*
 * An asset of questions; GetRandomQuestion picks one, throwing when the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestionDatabase : ScriptableObject
{
    public List<Question> questions;

    public Question GetRandomQuestion()
    {
        return questions[Random.Range(0, questions.Count)];
    }
}
