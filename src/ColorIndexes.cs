/*
 * Pairs an RGB color with a list of indexes; Same compares only the red, green and blue channels
 * with Mathf.Approximately, so alpha is ignored.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct ColorIndexes
{
    public MyRGB color;
    public List<int> indexes;

    public ColorIndexes(Color c, int index)
    {
        color = new MyRGB(c);
        indexes = new List<int> { index };
    }

    public bool Same(Color c)
    {
        for (int a = 0; a < 3; a++)
        {
            if (!Mathf.Approximately(color[a], c[a]))
                return false;
        }
        return true;
    }
}
