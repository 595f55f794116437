/*
 * Shared helpers: a non-negative modulo, a list copy that overwrites and then appends, per-axis
 * SmoothStep for vectors, and a cache of number strings.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MyFunctions
{
    public static int Mod (int k, int m)
    {
        int i = k % m;
        // C# % keeps the sign of k. Mod(-1, 5) gives -1 % 5 = -1, plus 5 = 4, which lets ViewTab
        // wrap backwards.
        return (i < 0) ? i + m : i;
    }

    /// <summary>
    /// Overwrites the leading elements of to with those of list and appends the rest; elements of
    /// to beyond list.Count are kept.
    /// </summary>
    public static void InsertTo<T> (this List<T> list, List<T> to)
    {
        for(int i = 0; i < list.Count; i++)
        {
            if(to.Count > i)
            {
                to[i] = list[i];
            }
            else
            {
                to.Add(list[i]);
            }
        }
    }

    //SmoothStep for Vector3
    public static Vector3 SmoothStepVector (Vector3 a, Vector3 b, float percent)
    {
        Vector3 result;
        result = new Vector3();
        for(int i = 0; i < 3; i++)
        {
            result[i] = Mathf.SmoothStep(a[i], b[i], percent);
        }
        return result;
    }

    public static string [] numbers;
    static MyFunctions()
    {
        // Strings for 0 to 9999 are built once, so frequent UI updates reuse them instead of
        // allocating new strings.
        numbers = new string[10000];
        for (int i = 0; i < numbers.Length; i++)
        {
            numbers[i] = i.ToString();
        }
    }

    public static string IntToString(int i)
    {
        // Negative values and values of 10000 or more fall back to ToString.
        if(i < numbers.Length && i > -1)
        {
            return numbers[i];
        }
        else
        {
            return i.ToString();
        }
    }
}
