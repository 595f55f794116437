/*
 * Serializable red, green and blue triple copied from a Color, dropping alpha. The indexer maps 0,
 * 1 and 2 to r, g and b and throws IndexOutOfRangeException for any other index. RGBcolor and
 * ToColor both rebuild a Color with the three-argument constructor, which sets alpha to 1.
 */
using UnityEngine;


[System.Serializable]
public struct MyRGB
{
    public float r;
    public float g;
    public float b;

    public MyRGB(Color color)
    {
        r = color.r;
        g = color.g;
        b = color.b;
    }

    /// <summary>
    /// Lets callers such as ColorIndexes.Same loop over the channels by index.
    /// </summary>
    public float this[int index]
    {
        get
        {
            if (index == 0)
                return r;
            else if (index == 1)
                return g;
            else if (index == 2)
                return b;
            else
                throw new System.IndexOutOfRangeException();
        }
        set
        {
            if (index == 0)
                r = value;
            else if (index == 1)
                g = value;
            else if (index == 2)
                b = value;
            else
                throw new System.IndexOutOfRangeException();
        }
    }

    public Color RGBcolor { get { return new Color(r, g, b); } }

    public static Color ToColor(MyRGB myRGB)
    {
        return new Color(myRGB.r, myRGB.g, myRGB.b);
    }
}
