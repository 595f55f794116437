/*
 * Weapon that plays its shell ejection when a reload starts instead of on each shot.
 */
using UnityEngine;

public class Shotgun : WeaponItem
{
    protected override bool SleeveOnShot => false;

    protected override void OnStartReloadCallback()
    {
        base.OnStartReloadCallback();
        sleve.Play();
    }
}
