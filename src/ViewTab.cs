/*
 * Shows one item of the current department at a time in the shop, spinning slowly, with its name,
 * price and a buy/set button. A department change resets the index to 0. The arrow buttons step
 * the index with wraparound: each step removes the old item from the shop view, carries its
 * rotation over to the next item, and raises EventOnChangeItem. The buy/set button raises
 * EventOnBuySetItem for a real item, or EventOnSetEmptyItem for a null slot; Shop and ColorsTab
 * handle these events.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ViewTab : Singleton<ViewTab>
{
    #region Constants

    /// <summary>
    /// Degrees per second around the vertical axis.
    /// </summary>
    public const float itemRotationSpeed = 25f;

    public const string emptyItem = "Nothing";
    public const string buy = "BUY";
    public const string set = "SET";

    #endregion

    #region Variables

    #region UI Components

    [SerializeField]
    private Text itemName;
    [SerializeField]
    private Text itemPrice;

    [Header("Buy/Set Button")]
    [SerializeField]
    private Text buySetButtonText;
    [SerializeField]
    private Button buySetButton;

    #endregion

    #region Events

    public event Action<Item> EventOnChangeItem;
    public event Action<Item> EventOnBuySetItem;
    public event Action<Item> EventOnSetEmptyItem;

    #endregion

    private int activeItemIndex;

    private Item activeItem;

    private Department activeDepartment;

    #endregion

    #region Methods

    protected override void Awake()
    {
        base.Awake();

        // Closing the shop takes the shown item out of the shop view; ColorsTab separately reverts
        // any unsaved paint.
        Menu.Instance.EventOnCloseShop += () =>
        {
            if (activeItem != null)
            {
                activeItem.RemoveFromShop();
            }
        };

        Shop.Instance.EventOnChangeDepartment += OnCahngeDepartment;
    }

    private void Update()
    {
        if (activeItem != null)
        {
            activeItem.transform.rotation *= Quaternion.Euler(0, ViewTab.itemRotationSpeed * Time.deltaTime, 0);
        }
    }

    private void OnCahngeDepartment(Department department)
    {
        activeDepartment = department;

        if (activeItem != null)
        {
            activeItem.RemoveFromShop();
        }

        activeItemIndex = 0;
        ResetActiveItem();
    }

    private void ResetActiveItem()
    {
        // The incoming item takes over the current rotation, so the spin stays continuous while
        // browsing; empty slots are skipped.
        if(activeItem != null && activeDepartment.items[activeItemIndex] != null)
        {
            activeDepartment.items[activeItemIndex].transform.rotation = activeItem.transform.rotation;
        }

        // A null slot is valid here and stands for choosing nothing.
        activeItem = activeDepartment.items[activeItemIndex];
        UpdateBuySetButton();
        if (activeItem != null)
        {
            if (!activeItem.gameObject.activeInHierarchy)
            {
                activeItem.gameObject.SetActive(true);
            }

            activeItem.OnShop();
            itemName.text = activeItem.Name;
            itemPrice.text = MyFunctions.IntToString(activeItem.Price);
        }
        else
        {
            itemName.text = emptyItem;
            itemPrice.text = "0";
        }

        if (EventOnChangeItem != null)
        {
            EventOnChangeItem.Invoke(activeItem);
        }
    }

    private void UpdateBuySetButton()
    {
        if(activeItem == null)
        {
            buySetButtonText.text = set;
            buySetButton.interactable = true;
        }
        else
        {
            buySetButtonText.text = activeItem.Bought ? set : buy;
            // Enabled for an owned item, or for an unowned one the buyer can afford, with the
            // label reading SET or BUY to match. An empty slot can always be set.
            buySetButton.interactable = Shop.Instance.CanBuy(activeItem) || activeItem.Bought;
        }
    }

    #region Button listeners

    public void ButtonListener(bool back)
    {
        if (activeItem != null)
        {
            activeItem.RemoveFromShop();
        }

        int i = back ? -1 : 1;
        // With 4 items, going back from index 0 gives Mod(-1, 4) = 3, and going forward from 3
        // gives 0.
        activeItemIndex = MyFunctions.Mod(activeItemIndex + i, activeDepartment.items.Length);
        ResetActiveItem();
    }

    public void BuyButtonListener()
    {
        if (EventOnBuySetItem != null)
        {
            if (activeItem != null)
            {
                EventOnBuySetItem(activeItem);
                // Refreshed after the handlers run, since buying changes Bought and cash.
                UpdateBuySetButton();
            }
            else if (EventOnSetEmptyItem != null)
            {
                // Passes the department's first item rather than the null active slot, so the
                // handler has an item to call SetEmptyItem on.
                EventOnSetEmptyItem(activeDepartment.items[0]);
            }
        }
    }

    #endregion

    #endregion

}
