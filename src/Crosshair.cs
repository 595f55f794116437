/*
 * Keeps a UI crosshair over the point the player's weapon aims at, and spreads it out on each
 * shot. OnChangePosition projects the muzzle ray onto the plane z = crosshairDistance and anchors
 * the crosshair at that viewport point. OnShot pushes the four parts outward by shotPower while
 * the spread is under maxSize, then raises EventOnShot with the crosshair's viewport position.
 * Update pulls the parts back in at resetSpeed per second.
 */
using UnityEngine;
using System;

public class Crosshair : Singleton<Crosshair>
{
    #region Variables

    #region Events

    public event Action<Vector2> EventOnShot;

    #endregion

    #region Serialize fields

    [SerializeField]
    private CrosshairPart[] parts;
    [SerializeField]
    private float resetSpeed;
    [SerializeField]
    private float shotPower;
    [SerializeField]
    private float maxSize;

    #region Constants

    [SerializeField] 
    private float crosshairDistance = -1;

    #endregion

    #endregion

    private RectTransform rect;

    /// <summary>
    /// Total spread currently applied to the parts; Update drains it back toward zero.
    /// </summary>
    private float addedSize;

    #endregion

    #region Methods

    private void Start()
    {
        rect = GetComponent<RectTransform>();
        Session.Instance.Player.EventOnChangeWeaponRotation += OnChangePosition;
        Session.Instance.Player.EventOnPlayerShot += OnShot;
    }

    private void OnChangePosition(Ray muzzle)
    {
        float zDiff = crosshairDistance - muzzle.origin.z;
        float dot = Vector3.Dot(Vector3.forward * zDiff, muzzle.direction);

        // dot equals zDiff times the direction's z, so t works out to zDiff divided by direction
        // z, the distance along the ray to the plane. Example: zDiff 10 and direction z 0.5 give
        // dot 5, t = 100 / 5 = 20, and 20 * 0.5 = 10 in z. Abs keeps t positive.
        float t = Mathf.Abs(zDiff * zDiff / dot);

        Vector3 v = Camera.main.WorldToViewportPoint(muzzle.GetPoint(t));
        rect.anchorMax = v;
        rect.anchorMin = v;
    }

    private void OnShot()
    {
        // The limit is checked before adding, so the spread can exceed maxSize by up to one
        // shotPower. With maxSize 10 and shotPower 4 it goes 0, 4, 8, 12.
        if(addedSize < maxSize)
        {
            addedSize += shotPower;
            for(int i = 0; i < 4; i++)
            {
                parts[i].Move(shotPower);
            }

            if(EventOnShot != null)
            {
                EventOnShot(rect.anchorMin);
            }
        }
    }

    private void Update()
    {
        if (!Mathf.Approximately(addedSize, 0))
        {
            float delta = 0;
            if (addedSize > 0)
            {
                delta = resetSpeed * Time.deltaTime;
                // This subtraction can drop below zero. On the next frame the else branch passes
                // the negative remainder as delta, which moves the parts back out by that
                // overshoot. The net inward movement then equals the total that was pushed out.
                addedSize -= delta;
            }
            else if (addedSize < 0)
            {
                delta = addedSize;
                addedSize = 0;
            }

            for (int i = 0; i < 4; i++)
            {
                parts[i].Update(delta);
            }
        }
    }

    #endregion

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
