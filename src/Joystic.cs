/*
 * Base for drag controls. Each drag point is converted from screen space into this rect's local
 * space, and a subclass maps it to the knob's anchored position and raises its own position event.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class Joystic : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    public abstract event Action<Vector2> EventOnPositionChanged;

    [Range(0f, 1f)]
    [SerializeField] protected float offset = 0.5f;
    [SerializeField] protected RectTransform joystick;

    protected RectTransform rect;

    /// <summary>
    /// Caches the rect that the drag conversion needs, so it must run before any drag arrives.
    /// </summary>
    protected void Start()
    {
        rect = GetComponent<RectTransform>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    /// <summary>
    /// If the point cannot be mapped into the rect, the knob stays where it is.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        Vector2 position;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, eventData.pressEventCamera, out position))
            joystick.anchoredPosition = GetFinalPosition(position);
    }

    protected abstract Vector2 GetFinalPosition(Vector2 normlaized);
}
