using System;
using System.Collections.Generic;

public static class ListUtils
{
    // One System.Random for all calls, so lists shuffled in quick succession get independent orders.
    private static readonly System.Random rng = new System.Random();

    /// <summary>
    /// Fisher-Yates shuffle in place; lists of 0 or 1 items stay unchanged.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list) 
    {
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
