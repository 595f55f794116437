/*
 * Lets the player recolour the item shown in the shop, with one colour slot per toggle. When
 * ViewTab reports a new item, unsaved paint on the previous item is reverted and one toggle is
 * shown for each of the new item's default colour indexes. Checking a toggle opens the colour
 * picker, and each picked colour updates that swatch and paints that slot of the item. Buying or
 * setting the item keeps the paint through ApplyPaint, while closing the shop or changing item
 * reverts it. These handlers share activeToggle and itemColorWasChanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorsTab : MonoBehaviour
{
    #region Variables

    [Header("Colors")]
    [SerializeField]
    private ColorTab[] colorTabs;
    [SerializeField]
    private Button resetButton;
    [SerializeField]
    private ColorPicker colorPicker;

    private Item activeItem;

    /// <summary>
    /// Index into colorTabs of the toggle being edited, or -1 when none is selected.
    /// </summary>
    private int activeToggle = -1;

    /// <summary>
    /// Set by every colour pick and cleared once the paint is applied or reverted, so each batch of
    /// unsaved changes is handled only once.
    /// </summary>
    private bool itemColorWasChanged;

    #endregion

    #region Methods

    private void Awake()
    {
        colorPicker.EventOnChangeColor += OnChangeColor;
        ViewTab.Instance.EventOnChangeItem += OnChangeItem;
        ViewTab.Instance.EventOnBuySetItem += OnBuy_SetItem;
        Menu.Instance.EventOnOpenShop += ResetToggles;
        // A department switch only clears the selected toggle; the department argument is
        // discarded.
        Shop.Instance.EventOnChangeDepartment += (Department d) => 
        {
            ResetToggles();
        };
        Menu.Instance.EventOnCloseShop += OnExit;
    }

    private void OnBuy_SetItem(Item item)
    {
        // The item argument is ignored; the paint is committed on activeItem.
        if(itemColorWasChanged && activeItem != null)
        {
            activeItem.ApplyPaint();
            itemColorWasChanged = false;
        }
    }

    private void OnExit()
    {
        if (itemColorWasChanged && activeItem != null)
        {
            activeItem.ResetColorsToOnStartGame();
            itemColorWasChanged = false;
        }
    }

    private void OnChangeColor(Color color)
    {
        itemColorWasChanged = true;
        colorTabs[activeToggle].Color = color;
        activeItem.Paint(activeToggle, color);
    }

    private void OnChangeItem(Item item)
    {
        // Reverts leftover paint on the previous item before activeItem is replaced.
        OnExit();

        ResetToggles();
        activeItem = item;

        if (item != null)
        {
            resetButton.interactable = true;

            for (int i = 0; i < colorTabs.Length; i++)
            {
                // Slots are filled in order from index 0. An item with 2 default colour indexes
                // and 4 tabs shows tabs 0 and 1 and hides tabs 2 and 3.
                if (item.itemColors.defaultColorIndexes.Count > i)
                {
                    colorTabs[i].toggle.gameObject.SetActive(true);
                    colorTabs[i].Color = item.itemColors.currentMeshColors[i].RGBcolor;
                }
                else
                {
                    colorTabs[i].toggle.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < colorTabs.Length; i++)
            {
                colorTabs[i].toggle.gameObject.SetActive(false);
            }
            resetButton.interactable = false;
        }
    }

    private void ResetToggles()
    {
        if (activeToggle != -1)
        {
            // Unchecks the previously selected toggle so the UI matches activeToggle being -1.
            colorTabs[activeToggle].toggle.isOn = false;
        }
        activeToggle = -1;
    }

    #region Button listeners

    public void ToggleListener(int index)
    {
        // Runs on both check and uncheck. An uncheck matters only for the active toggle, where it
        // clears the selection and hides the picker; unchecking any other toggle is ignored.
        if (!colorTabs[index].toggle.isOn)
        {
            if(index == activeToggle)
            {
                activeToggle = -1;

                colorPicker.gameObject.SetActive(false);
            }
            return;
        }

        if (activeToggle == -1)
        {
            colorPicker.gameObject.SetActive(true);
            activeToggle = index;
        }
        else
        {
            // activeToggle moves to the new index before the old toggle is unchecked. If that
            // uncheck calls back into this method, the index no longer matches, so the picker
            // stays open.
            int i = activeToggle;
            activeToggle = index;
            colorTabs[i].toggle.isOn = false;
        }
    }

    public void ResetButtonListener()
    {
        activeItem.ResetColorsToDefault();

        // Refreshes the swatches from the reset colours. Visible tabs are contiguous from index 0
        // (see OnChangeItem), so the first hidden tab ends the loop.
        for (int i = 0; i < colorTabs.Length; i++)
        {
            if (colorTabs[i].toggle.gameObject.activeInHierarchy)
            {
                colorTabs[i].Color = activeItem.itemColors.currentMeshColors[i].RGBcolor;
            }
            else
            {
                break;
            }
        }

        ResetToggles();
    }

    #endregion

    #endregion
}

[System.Serializable]
public struct ColorTab
{
    #region Variables

    [SerializeField]
    public Toggle toggle;
    [SerializeField]
    private Image colorImage;

    #endregion

    #region Control

    /// <summary>
    /// Write-only: setting it recolours the swatch image, and there is no getter.
    /// </summary>
    public Color Color
    {
        set
        {
            colorImage.color = value;
        }
    }

    #endregion
}
