/*
 * An asset of portraits; GetRandomPortrait picks one, throwing when the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class PortraitDatabase : ScriptableObject
{
    public List<Portrait> portraits;

    public Portrait GetRandomPortrait()
    {
        return portraits[Random.Range(0, portraits.Count)];
    }
}
