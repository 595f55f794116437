/*
 * Follows the manager's menu color and applies the current value as soon as it subscribes.
 */
using UnityEngine;

public class DynamicMenuColor : DynamicColor
{
    protected override void SubscribeOnMangerEvent()
    {
        DynamicColorsManager.Instance.EventOnMenuColorChanged += ChangeColor;
        ChangeColor(DynamicColorsManager.Instance.MenuColor);
    }
}
