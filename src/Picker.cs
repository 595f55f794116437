/*
 * Two-axis joystick that keeps the knob within a radius of offset in half-size units; listeners
 * receive that normalized position.
 */
using System;
using UnityEngine;

public class Picker : Joystic
{
    public override event Action<Vector2> EventOnPositionChanged;

    /// <summary>
    /// For example, half size (100,50) and local point (100,0) give (1,0), which is clamped to
    /// (0.5,0) with offset 0.5, reported, and then rescaled to (50,0).
    /// </summary>
    protected override Vector2 GetFinalPosition(Vector2 position)
    {
        Vector2 sizeDeleta = rect.sizeDelta / 2;
        // Нормализуем относительно одного
        position.x /= sizeDeleta.x;
        position.y /= sizeDeleta.y;
        // ограничиваем 
        if (position.magnitude > offset)
            position = position.normalized * offset;

        if (EventOnPositionChanged != null)
            EventOnPositionChanged(position);

        // снова масштабируем
        position.x *= sizeDeleta.x;
        position.y *= sizeDeleta.y;

        return position;
    }
}
