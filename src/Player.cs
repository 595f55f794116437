/*
 * Connects UI input, bonus pickups and the equipped weapon to the character's animator. Start can
 * run early, since the Weapon and IK_Callbacks getters call it when their fields are still null,
 * and it calls Buyer.Start first so the weapon slot is loaded before its item is read. Dragging
 * turns a vertical aim parameter and the body's yaw within ranges around the starting yaw. The
 * shot button and pointer-up press and release the weapon's trigger, and each frame the muzzle ray
 * is published.
 */
using System;
using UnityEngine;

public class Player : MonoBehaviour
{
    private Buyer buyer;
    private WeaponItem weapon;
    private IKController IK_Controller;
    private Animator animator;

    private float startYAngle;
    private float animatorXAngle;
    private bool initialized = false;

    [SerializeField]
    private float inputSensivity = 0.07f;
    [SerializeField]
    private Vector2 horizontalRotaionRange = new Vector2(30, 60);
    [SerializeField]
    private Vector2 verticalRotationRange = new Vector2(0, 65);

    public WeaponItem Weapon
    {
        get
        {
            // Readers may come before Unity calls Start; the initialized flag keeps setup to one
            // run.
            if (weapon == null)
                Start();
            return weapon;
        }
    }
    public IK_AnimationCallbacks IK_Callbacks
    {
        get
        {
            if (IK_Controller == null)
                Start();
            return IK_Controller.IK_Callbacks;
        }
    }

    public event Action EventOnPlayerShot;
    public event Action<Ray> EventOnChangeWeaponRotation;
    public event Action<int> EventOnAddAmmoBonuce;
    private void Start()
    {
        if (!initialized)
            initialized = true;
        else
            return;

        buyer = GetComponent<Buyer>();
        // Buyer.Start is guarded too, so calling it here and again from Unity loads the slots only
        // once.
        buyer.Start();

        weapon = buyer.weaponSlot.item;
        IK_Controller = buyer.IK_Controller;
        animator = GetComponent<Animator>();

        animatorXAngle = animator.GetFloat("xAngle");
        // The animator stores xAngle as a fraction; with range (0, 65), 0.5 becomes 32.5 degrees.
        animatorXAngle = Mathf.Lerp(verticalRotationRange.x, verticalRotationRange.y, animatorXAngle);
        startYAngle = transform.eulerAngles.y;

        IK_Controller.OnIdleFire();
        animator.SetTrigger("IdleFire");
        // Layer 2's weight follows the weapon's recoil value.
        animator.SetLayerWeight(2, weapon.Recoil);

        weapon.EventOnReload += IK_Controller.OnReload;
        weapon.EventOnShot += OnWeaponShot;
        // Reload start and end now reach the weapon through the IK animation callbacks.
        weapon.SubscribeOnReloadEvents(IK_Controller.IK_Callbacks);

        Singleton<UI_Input>.Instance.EventOnDrag += OnDrag;
        Singleton<UI_Input>.Instance.EventOnShotButton += HandleShotButton;
        Singleton<UI_Input>.Instance.EventOnPointerUp += OnResetTrigger;
        Singleton<UI_Input>.Instance.EventOnAimButton += OnAim;
        Singleton<UI_Input>.Instance.EventOnReloadButton += () => IK_Controller.OnReload();
        Singleton<BonucesDropper>.Instance.EventOnHitAmmo += OnAddAmmoBonuce;
    }
    private void Update()
    {
        EventOnChangeWeaponRotation?.Invoke(weapon.MuzzleRay);
    }
    private void OnAddAmmoBonuce()
    {
        EventOnAddAmmoBonuce?.Invoke(weapon.AddRandomBullets());
    }
    private void OnWeaponShot()
    {
        animator.SetTrigger("Shot");
        if (EventOnPlayerShot != null)
            EventOnPlayerShot();
    }
    private void HandleShotButton()
    {
        weapon.TriggerDown = true;
    }
    private void OnResetTrigger()
    {
        weapon.TriggerDown = false;
    }
    private void OnDrag(Vector2 delta)
    {
        // Example: a delta of (10, 20) times 0.07 gives (0.7, 1.4); the aim angle grows by 1.4
        // degrees.
        delta = delta * inputSensivity;

        animatorXAngle += delta.y;
        animatorXAngle = Mathf.Clamp(animatorXAngle, verticalRotationRange.x, verticalRotationRange.y);
        // The angle is clamped in degrees, then written back as a 0..1 fraction of the vertical
        // range.
        animator.SetFloat("xAngle", Mathf.InverseLerp(verticalRotationRange.x, verticalRotationRange.y, animatorXAngle));

        Vector3 ea = transform.eulerAngles;
        // DeltaAngle gives the current offset from the starting yaw in -180..180, so wrapping past
        // 360 does not upset the clamp; with range (30, 60) the yaw stays from 30 degrees below to
        // 60 above the start.
        transform.eulerAngles = new Vector3(ea.x, Mathf.Clamp(delta.x + startYAngle + Mathf.DeltaAngle(startYAngle, ea.y), startYAngle - horizontalRotaionRange.x, startYAngle + horizontalRotaionRange.y), ea.z);
    }
    private void OnAim(bool aim)
    {
        if (aim)
        {
            animator.SetTrigger("AimFire");
            IK_Controller.OnAimFire();
        }
        else
        {
            animator.SetTrigger("IdleFire");
            IK_Controller.OnIdleFire();
        }
    }
    public bool NeedAmmo()
    {
        return weapon.NeedAmmo();
    }
}
