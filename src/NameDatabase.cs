/*
 * An asset of names; GetRandomName picks one, throwing when empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class NameDatabase : ScriptableObject
{
    public List<string> names;

    public string GetRandomName()
    {
        return names[Random.Range(0, names.Count)];
    }
}
