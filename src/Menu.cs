/*
 * Main menu controller. Awake sets time scale to 1, caps the frame rate at 60, and loads the
 * Gameplay scene once Fader reports fade-in done; the Play button starts that fade. Escape closes
 * the shop and raises EventOnCloseShop if the shop is open, and otherwise opens the exit dialog.
 * The Shop button only raises EventOnOpenShop, and Shop answers it by showing itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class Menu : Singleton<Menu>
{
    #region Variables

    [SerializeField]
    private GameObject shopView;

    [SerializeField]
    private float exitTime = 2;

    #region Events

    public event Action EventOnOpenShop;
    public event Action EventOnCloseShop;

    #endregion

    #endregion

    #region Methods

    protected override void Awake()
    {
        base.Awake();
        // Ensures the menu runs at normal speed even if time was scaled when the previous scene
        // ended.
        Time.timeScale = 1;

        Application.targetFrameRate = 60;

        Fader.Instance.EventOnFadeInDone += () =>
        {
            SceneManager.LoadScene("Gameplay");
        };
    }

    private void Update()
    {
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            // The shop is checked first, so one Escape closes only the topmost screen. If the exit
            // dialog is already open nothing happens here, and ExitView's own Update closes it on
            // the same key.
            if (shopView.gameObject.activeInHierarchy)
            {
                shopView.gameObject.SetActive(false);
                if (EventOnCloseShop != null)
                {
                    EventOnCloseShop();
                }
            }
            else if(!ExitView.Instance.gameObject.activeInHierarchy)
            {
                ExitView.Instance.Show();
            }
        }
    }

    #region Button listeners

    public void OnPlayButtonListener()
    {
        Fader.Instance.FadeIn();
    }

    public void OnShopButtonListener()
    {
        if(EventOnOpenShop != null)
        {
            EventOnOpenShop();
        }
    }

    public void OnQuitButtonListener()
    {
        ExitView.Instance.Show();
    }

    #endregion

    #endregion
}
