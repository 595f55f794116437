/*
 * One arm of the crosshair. It moves along its own direction vector: Move pushes it outward by a
 * magnitude, and Update pulls it back by a delta.
 */
using UnityEngine;

[System.Serializable]
public class CrosshairPart
{
    #region Variables

    [SerializeField]
    private RectTransform rect;
    [SerializeField]
    private Vector2 direction;

    private Vector2 startPos;

    #endregion

    #region Methods

    public void Move(float magnitude)
    {
        rect.anchoredPosition += direction * magnitude;
    }

    public void Update(float delta)
    {
        rect.anchoredPosition -= direction * delta;
    }

    #endregion
}
