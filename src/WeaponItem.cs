/*
 * Base weapon that fires, counts ammo and reloads through animation callbacks. Ammo is split
 * between the magazine and a reserve; Shot fires when CanShot allows, then uses a round and, once
 * the magazine is empty, asks for a reload if the reserve has rounds. A reload starts and ends
 * through IK_AnimationCallbacks, which play the sound, toggle the crosshair and refill the
 * magazine. Initialize has to run before Update, since it fetches the LineRenderer used for the
 * bullet trace.
 */
using System;
using UnityEngine;

public abstract class WeaponItem : AttachableItem
{
    [SerializeField]
    protected bool isAuto = true;
    [SerializeField]
    protected bool hideCrosshairOnReload = true;
    [SerializeField]
    protected float reloadAnimationSpeed = 0.5f;
    [Header("Common")]
    [SerializeField]
    protected AnimatorOverrideController animationController;
    [SerializeField]
    internal Transform muzzle;


    [Header("Particles")]
    [SerializeField]
    protected ParticleSystem muzzleFlash;
    [SerializeField]
    protected ParticleSystem sleve;

    [Header("Audio")]
    [SerializeField]
    protected AudioClip shotSound;
    [SerializeField]
    protected AudioClip reloadSound;

    [Header("Weapon Info")]
    [SerializeField]
    internal float recoil;
    [SerializeField]
    internal float fireRate;
    [SerializeField]
    internal int magazineCapacity;
    [SerializeField]
    internal int maxBullets;
    [SerializeField]
    internal int killReward;
    [SerializeField]
    internal int damage;

    [Header("Advanced animation data")]
    [SerializeField]
    private Transform magazine;


    private Transform magazineDefaultParent;
    private Vector3 magazineDefaultPos;
    private Vector3 magazineDefaultEA;


    protected LineRenderer bulletTrace;
    protected int bulletTranceEnabledInFrame;
    protected int totalBullets;
    protected int magazineBullets;
    protected float lastShotTime;
    protected bool triggerDown;
    protected bool isReloading;

    /// <summary>
    /// Pressing fires at once and Update keeps calling Shot while held; a non-auto weapon then
    /// refuses because triggerDown is already true.
    /// </summary>
    public bool TriggerDown
    {
        set
        {
            if(value == true)
                Shot();
            triggerDown = value;
        }
    }

    public float Recoil { get => recoil; }
    public Ray MuzzleRay { get => new Ray(muzzle.position, muzzle.forward); }


    /// <summary>
    /// Static, so one setting applies to every weapon.
    /// </summary>
    public static int framesShowBulletTrace = 2;
    public event Action EventOnShot;
    public event Action EventOnReload;
    public event Action<int> EventOnMagazineBulletsChanged;
    public event Action<int> EventOnTotallBulletsChanged;

    protected abstract bool SleeveOnShot { get; }

    /// <summary>
    /// Example with capacity 30: magazine 5 and reserve 40 give reserve 45, then magazine 30 and
    /// reserve 15; magazine 5 and reserve 20 give magazine 25 and reserve 0.
    /// </summary>
    protected void ReloadMagazine()
    {
        if (magazineBullets > 0)
            totalBullets += magazineBullets;

        if (totalBullets > magazineCapacity)
        {
            magazineBullets = magazineCapacity;
            totalBullets -= magazineCapacity;
        }
        else
        {
            magazineBullets = totalBullets;
            totalBullets = 0;
        }

        EventOnMagazineBulletsChanged?.Invoke(magazineBullets);
        EventOnTotallBulletsChanged?.Invoke(totalBullets);
    }
    protected void Update()
    {
        // With a value of 2, a trace shown in frame 100 is hidden in frame 103.
        if (bulletTrace.enabled && bulletTranceEnabledInFrame + framesShowBulletTrace < Time.frameCount)
            bulletTrace.enabled = false;

        if (triggerDown)
            Shot();
    }
    protected void Shot()
    {
        if (CanShot())
        {
            lastShotTime = Time.time;
            // Set here as well, so a shot that did not come from the trigger setter still counts
            // as a held trigger.
            triggerDown = true;
            Singleton<AudioGameManager>.Instance.PlayClip(shotSound);
            muzzleFlash.Play();

            if(SleeveOnShot)
                sleve.Play();

            bulletTranceEnabledInFrame = Time.frameCount;
            bulletTrace.enabled = true;

            if (EventOnShot != null)
                EventOnShot();
            // Listeners of EventOnShot run before the round is taken from the magazine.
            DecrementMagazine();
        }
    }
    protected void DecrementMagazine()
    {
        if (magazineBullets > 0)
            magazineBullets--;

        if (magazineBullets < 1)
        {
            if(totalBullets > 0)
                EventOnReload?.Invoke();
            // Set even with an empty reserve, so CanShot refuses until OnEndReloadCallback clears
            // the flag.
            isReloading = true;
        }

        EventOnMagazineBulletsChanged?.Invoke(magazineBullets);
    }
    protected virtual bool CanShot()
    {
        bool a = true;
        if (!isAuto)
            a = !triggerDown;

        // Example: with fireRate 0.1 and the last shot at 2.0 seconds, the next one is allowed
        // only after 2.1.
        return lastShotTime + fireRate < Time.time && a && !isReloading && magazineBullets > 0;
    }
    /// <summary>
    /// Runs from the animation's reload-start callback, keeping shots blocked during the animation.
    /// </summary>
    protected virtual void OnStartReloadCallback()
    {
        Singleton<AudioGameManager>.Instance.PlayClip(reloadSound);
        isReloading = true;
        if (hideCrosshairOnReload)
            Singleton<Crosshair>.Instance.SetActive(false);
    }
    protected virtual void OnEndReloadCallback()
    {
        isReloading = false;
        // The magazine is refilled only when the animation reports the reload finished.
        ReloadMagazine();
        if (hideCrosshairOnReload)
            Singleton<Crosshair>.Instance.SetActive(true);
    }
    public virtual void SubscribeOnReloadEvents(IK_AnimationCallbacks callbacks)
    {
        callbacks.EventOnStartReload += OnStartReloadCallback;
        callbacks.EventOnEndReload += OnEndReloadCallback;
        callbacks.EventOnAttachMagazineToHand += OnAttachMagazineToHand;
        callbacks.EventOnAttachMagazineToWeapon += OnAttachMagazineToWeapon;
    }
    private void OnAttachMagazineToHand(Transform hand)
    {
        // The magazine follows the hand during the reload animation.
        magazine.SetParent(hand);
    }
    private void OnAttachMagazineToWeapon()
    {
        // Restores the parent, position and angles recorded in Initialize.
        magazine.SetParent(magazineDefaultParent);
        magazine.localPosition = magazineDefaultPos;
        magazine.localEulerAngles = magazineDefaultEA;
    }

    public override void Initialize()
    {
        base.Initialize();
        bulletTrace = GetComponent<LineRenderer>();
        // Fills the reserve and then loads the magazine; maxBullets 90 and capacity 30 give
        // magazine 30 and reserve 60.
        totalBullets = maxBullets;
        ReloadMagazine();

        magazineDefaultParent = magazine.parent;
        magazineDefaultPos = magazine.localPosition;
        magazineDefaultEA = magazine.localEulerAngles;

        EventOnTotallBulletsChanged?.Invoke(totalBullets);
        EventOnMagazineBulletsChanged?.Invoke(magazineBullets);
    }
    public override void Attach(Buyer buyer)
    {
        // Equips the instance that ItemHolder returns for this weapon, not this object itself.
        buyer.weaponSlot.SetItem(Singleton<ItemHolder>.Instance.Get<WeaponItem>(this));
    }
    public bool NeedAmmo()
    {
        // True while the magazine and reserve together hold fewer than maxBullets.
        return totalBullets + magazineBullets < maxBullets;
    }
    public int AddRandomBullets()
    {
        int prev = totalBullets;

        // Example: maxBullets 90 adds 27 to 54 rounds, and the reserve is capped at 90 minus the
        // magazine; the return value is the amount actually added, which can be 0.
        int add = (int)(maxBullets * UnityEngine.Random.Range(0.3f, 0.6f));
        totalBullets = Mathf.Clamp(totalBullets + add, 0, maxBullets - magazineBullets);

        EventOnTotallBulletsChanged?.Invoke(totalBullets);

        return totalBullets - prev;
    }
    public void OverrideAnimation(Animator animator)
    {
        // Gives the animator this weapon's override controller and reload animation speed.
        animator.runtimeAnimatorController = animationController;
        animator.SetFloat("ReloadSpeed", reloadAnimationSpeed);
    }
}
