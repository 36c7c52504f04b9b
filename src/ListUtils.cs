using System;
using System.Collections.Generic;

public static class ListUtils
{
    /// <summary>
    /// Fisher-Yates shuffle in place; lists of 0 or 1 items stay unchanged.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list) 
    {
        // A new System.Random is created on each call, with no seed given.
        System.Random rng = new System.Random();
        int n = list.Count;
        while (n > 1) 
        {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
