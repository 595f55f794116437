/*
 * Turns on-screen buttons and drags into gameplay events and shows the player's reload state on
 * the shot and reload buttons. Start captures the aim image's off color and subscribes to the
 * player's reload and bullet events, so the session's player must already exist at that point. An
 * empty weapon locks both buttons until bullets return.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_Input : Singleton<UI_Input>, IBeginDragHandler, IDragHandler
{
    // EVENTS
    public event Action EventOnPointerUp;
    public event Action EventOnShotButton;
    public event Action EventOnReloadButton;
    public event Action<bool> EventOnAimButton;
    public event Action<Vector2> EventOnDrag;

    [SerializeField] private Graphic aimImage = null;    
    [SerializeField] private Button shotButton = null;

    [Header("Reload Button")]
    [SerializeField] private Button reloadButton = null;
    [SerializeField] private Graphic reloadButtonImage = null;
    [SerializeField] private Color reloadButtonUnactiveColor;

    private Color offAimImageColor;

    private bool isReloading;
    /// <summary>
    /// False while the weapon is empty; reload start and end callbacks are ignored during that
    /// time.
    /// </summary>
    private bool canReload = true;

    private void Start()
    {
        offAimImageColor = aimImage.color;

        Session.Instance.Player.IK_Callbacks.EventOnStartReload += OnStartReload;
        Session.Instance.Player.IK_Callbacks.EventOnEndReload += OnEndReload;
        Session.Instance.Player.Weapon.EventOnTotallBulletsChanged += OnWeaponBulletsChanged;
    }

    private void OnWeaponBulletsChanged(int bullets)
    {
        if (bullets == 0)
        {
            // OnStartReload runs before canReload is cleared, so its guard passes and the reload
            // state shows; later reload callbacks then leave it alone.
            OnStartReload();
            canReload = false;
        }
        else if (bullets > 0 && !canReload)
        {
            canReload = true;
            OnEndReload();
        }
    }
    
    private void OnStartReload()
    {
        if (canReload)
        {
            isReloading = true;
            // Both buttons are locked during a reload and the reload icon is dimmed.
            reloadButton.interactable = shotButton.interactable = false;
            reloadButtonImage.color = reloadButtonUnactiveColor;
        }
    }

    private void OnEndReload()
    {
        if (canReload)
        {
            isReloading = false;
            reloadButton.interactable = shotButton.interactable = true;
            reloadButtonImage.color = Color.white;
        }
    }

    public void OnShotDownButtonListener()
    {
        if (EventOnShotButton != null)
            EventOnShotButton();
    }

    public void OnShotUpButtonListener()
    {
        if (EventOnPointerUp != null)
            EventOnPointerUp();
    }

    public void OnReloadButtonListener()
    {
        if (EventOnReloadButton != null)
            EventOnReloadButton();
    }

    /// <summary>
    /// Turning aim on makes the aim image white; turning it off restores the color captured in
    /// Start.
    /// </summary>
    public void OnAimButtonListener(bool isOn)
    {
        if (EventOnAimButton != null)
            EventOnAimButton(isOn);
        if (isOn)
            aimImage.color = Color.white;
        else
            aimImage.color = offAimImageColor;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    /// <summary>
    /// Passes the pointer's screen movement since the previous drag event, not its position.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (EventOnDrag != null)
            EventOnDrag(eventData.delta);
    }
}
