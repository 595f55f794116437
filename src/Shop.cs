/*
 * The shop screen, which shows the player's cash and switches departments through a row of
 * toggles. Start initializes every department, wires the cash, ViewTab buy/set, menu and
 * statistics events, and then hides the shop. Opening the shop selects tab 0, and each tab change
 * raises EventOnChangeDepartment for ViewTab and ColorsTab. Buying deducts the price once, marks
 * the item bought, and attaches it to the buyer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Shop : Singleton<Shop>
{
    #region Variables

    #region Events

    public event Action<Department> EventOnChangeDepartment;

    #endregion

    #region Serialize fields

    [SerializeField]
    private Toggle[] tabs;
    [SerializeField]
    private Department[] departments;
    [SerializeField]
    private Buyer buyer;
    [SerializeField]
    private Text cashText;

    #endregion

    /// <summary>
    /// Stays -1 until the first tab is selected.
    /// </summary>
    private int activeTab = -1;

    #endregion

    #region Methods

    #region Unity

    private void Start ()
    {
		foreach(var i in departments)
        {
            i.Initialize();
        }
        cashText.text = buyer.Cash.ToString();
        buyer.EventOnCashChanged += (int c) =>
        {
            cashText.text = c.ToString();
        };

        ViewTab.Instance.EventOnBuySetItem += OnBuySetItem;
        ViewTab.Instance.EventOnSetEmptyItem += (Item i) =>
        {
            i.SetEmptyItem(buyer);
        };

        Menu.Instance.EventOnOpenShop += OnOpenShop;
        StatisticView.Instance.EventOnContinue += OnGoToMenuAfterStatictic;
        gameObject.SetActive(false);
	}

    #endregion

    private void OnGoToMenuAfterStatictic()
    {
        int cash = buyer.Cash;
        // Adds the earnings from the finished session to the stored cash on the way back to the
        // menu.
        cash += StatisticManager.Instance.Earned;
        cashText.text = cash.ToString();
        buyer.Cash = cash;
    }

    private void OnBuySetItem(Item i)
    {
        // An owned item is only attached, so setting it again costs nothing.
        if (!i.Bought)
        {
            buyer.Cash -= i.Price;
            i.Bought = true;
        }

        i.Attach(buyer);
    }

    public void OnOpenShop()
    {
        gameObject.SetActive(true);

        // If tab 0 is already active, turning it on again would not change the toggle, so the
        // department event is raised directly to refresh the views. Otherwise, checking tab 0
        // leaves the switch to its toggle listener.
        if (activeTab == 0)
        {
            if (EventOnChangeDepartment != null)
            {
                EventOnChangeDepartment.Invoke(departments[0]);
            }
        }
        else
        {
            tabs[0].isOn = true;
        }
    }

    #region Button listeners

    public void OnChangeTabListener(int tab)
    {
        // Ignores uncheck callbacks, such as the one fired when the previous tab is turned off
        // below.
        if (!tabs[tab].isOn)
            return;

        if(activeTab != -1)
        {
            tabs[activeTab].isOn = false;
            tabs[activeTab].interactable = true;
        }
        activeTab = tab;
        // The active tab is made non-interactable so clicking it cannot uncheck it.
        tabs[tab].interactable = false;

        if (EventOnChangeDepartment != null)
        {
            EventOnChangeDepartment.Invoke(departments[tab]);
        }
    }

    #endregion

    public bool CanBuy(Item i)
    {
        return buyer.Cash >= i.Price;
    }

    #endregion
}
