/*
 * Turns animation-event calls from a reload animation into C# events that other code can subscribe
 * to. Each public parameterless method raises one matching event, if anyone is listening.
 */
using System;
using UnityEngine;

public class IK_AnimationCallbacks : MonoBehaviour
{
    [SerializeField] private Transform magazineHand;

    public event Action EventOnStartReload;
    public event Action<Transform> EventOnAttachMagazineToHand;
    public event Action EventOnAttachMagazineToWeapon, EventOnEndReload;

    public void OnStartReload()
    {
        if(EventOnStartReload != null) EventOnStartReload();
    }
    public void OnAttachMagazineToHand()
    {
        // Listeners get the hand transform, so they can parent the magazine to it.
        if (EventOnAttachMagazineToHand != null) EventOnAttachMagazineToHand(magazineHand);
    }
    public void OnAttachMagazineToWeapon()
    {
        if(EventOnAttachMagazineToWeapon != null) EventOnAttachMagazineToWeapon();
    }
    public void OnEndAnimation()
    {
        if (EventOnEndReload != null) EventOnEndReload();
    }

    /// <summary>
    /// Does nothing, giving an animation event a valid target that has no effect.
    /// </summary>
    public void EmptyCallback()
    {

    }
}
