/*
 * Shows live game stats: kills, play time, loaded and reserve ammo, lives, and bonus pop-ups.
 * Start reads the player's weapon for the magazine size and starting counts, then subscribes
 * handlers to weapon, player, session, bird and bonus events. Pop-ups are placed by copying a
 * viewport position into a RectTransform's anchors, and they play through animator triggers. The
 * kills text and one of the lives-text updates come from animation callbacks, so those numbers
 * change at a point inside the animation rather than when the event fires.
 */
using UnityEngine;
using UnityEngine.UI;

//Heads-up display
public class HUD : MonoBehaviour
{
    #region Variables

    #region UI Components

    [SerializeField]
    private Text killsText;

    [Header("Timer")]
    [SerializeField]
    private Text minutes;
    [SerializeField]
    private GameObject minutesZero;
    [SerializeField]
    private Text seconds;
    [SerializeField]
    private GameObject secondsZero;

    [Header("Ammo")]
    [SerializeField]
    private Text magazineBullets;
    [SerializeField]
    private Text totallBullets;

    [Header("Ammo bonuce")]
    [SerializeField]
    private Text ammoBonuceText;
    [SerializeField]
    private RectTransform ammoBonuceRect;

    [Header("Bar")]
    [SerializeField]
    private RectTransform bar;

    [Header("KillBonuce")]
    [SerializeField]
    private Text killBonuceText;
    [SerializeField]
    private RectTransform killBonuceParentRect;

    [Header("Lives")]
    [SerializeField]
    private Text livesText;
    [SerializeField]
    private RectTransform livesNotification;

    #endregion

    /// <summary>
    /// Incremented at once on each kill, but only displayed when the kill animation calls
    /// AnimationCallbackOnChangeScore.
    /// </summary>
    private int kills;
    private int magazineCapacity;

    private Animator animator;

    #endregion

    #region Methods

    private void Start()
    {
        animator = GetComponent<Animator>();

        magazineCapacity = Session.Instance.Player.Weapon.magazineCapacity;
        // Reserve ammo starts at maxBullets minus one full magazine. A 90 maximum with a 30-round
        // magazine shows 30 loaded and 60 in reserve.
        totallBullets.text = MyFunctions.IntToString(Session.Instance.Player.Weapon.maxBullets - magazineCapacity);
        OnBulletsChanged(magazineCapacity);

        Session.Instance.Player.Weapon.EventOnMagazineBulletsChanged += OnBulletsChanged;
        Session.Instance.Player.Weapon.EventOnTotallBulletsChanged += (int v) =>
        {
            totallBullets.text = MyFunctions.IntToString(v);
        };

        BirdsController.Instance.EventOnDetailedBirdKill += OnBirdKill;

        Session.Instance.Player.EventOnAddAmmoBonuce += OnAddAmmoBonuce;

        // Lives text is written here directly and again later by AnimationCallbackOnChangeLives.
        Session.Instance.EventOnLivesChanged += 
            (int v) => 
            {
                livesText.text = MyFunctions.IntToString(v);
            };

        BonucesDropper.Instance.EventOnAddLives += () =>
        {
            animator.SetTrigger("AddLives");
        };

        BirdsController.Instance.EventOnBirdEscaped += () =>
        {
            animator.SetTrigger("DecreaseLives");
        };

        BonucesDropper.Instance.EventOnHitLiveVerbose += (Vector2 vpPos) =>
        {
            RectToPosition(livesNotification, vpPos);
        };

        BonucesDropper.Instance.EventOnHitAmmoVerbose += (Vector2 vpPos) =>
        {
            RectToPosition(ammoBonuceRect, vpPos);
        };
    }

    private void OnAddAmmoBonuce(int ammo)
    {
        ammoBonuceText.text = MyFunctions.IntToString(ammo);
        animator.SetTrigger("AddAmmo");
    }

    private void OnBirdKill(Vector2 viewportPos, int bonuce)
    {
        kills++;
        killBonuceText.text = MyFunctions.IntToString(bonuce);
        RectToPosition(killBonuceParentRect, viewportPos);
        animator.SetTrigger("OnKill");
    }

    private void RectToPosition(RectTransform rect, Vector2 viewportPos)
    {
        // Setting both anchors to the same viewport point pins the element there at any screen
        // size, since anchors are 0..1 fractions of the parent.
        rect.anchorMax = viewportPos;
        rect.anchorMin = viewportPos;
    }

    private void OnBulletsChanged(int bullets)
    {
        magazineBullets.text = MyFunctions.IntToString(bullets);
        // InverseLerp clamps to 0..1 and Lerp(0, 1, x) returns x, so the bar's width is bullets /
        // capacity. For example, 12 of 30 gives 0.4.
        bar.localScale = new Vector3(Mathf.Lerp(0, 1, Mathf.InverseLerp(0, magazineCapacity, bullets)), 1, 1);
    }

    private void Update()
    {
        MyTime time = Session.Instance.PlayedTime;
        minutes.text = MyFunctions.IntToString(time.minutes);
        // The separate zero object is shown only for values below 10, giving a two-digit look; 7
        // seconds shows that object next to "7".
        minutesZero.SetActive(time.minutes < 10);
        seconds.text = MyFunctions.IntToString(time.seconds);
        secondsZero.SetActive(time.seconds < 10);
    }

    #region Animator events

    public void AnimationCallbackOnChangeScore()
    {
        killsText.text = MyFunctions.IntToString(kills);
    }

    public void AnimationCallbackOnChangeLives()
    {
        livesText.text = MyFunctions.IntToString(Session.Instance.Lives);
    }

    #endregion

    #endregion
}
