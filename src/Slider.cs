/*
 * Vertical slider: the knob keeps its x, its y is clamped inside the rect inset by offset, and
 * listeners receive y divided by the half height.
 */
using System;
using UnityEngine;

public class Slider : Joystic
{
    public override event Action<Vector2> EventOnPositionChanged;

    protected override Vector2 GetFinalPosition(Vector2 postition)
    {
        var sizeDeleta = rect.sizeDelta / 2;
        postition.x = joystick.anchoredPosition.x;

        postition.y = Mathf.Clamp(postition.y, -sizeDeleta.y + offset, sizeDeleta.y - offset);

        // For example, with half height 100 and y 50, listeners receive (0, 0.5).
        if (EventOnPositionChanged != null)
            EventOnPositionChanged(new Vector2(0f, (postition.y / sizeDeleta.y)));

        return postition;
    }
}
