/*
 * Follows the manager's font color and applies the current value as soon as it subscribes.
 */
using UnityEngine;

public class DynamicFontColor : DynamicColor
{
    protected override void SubscribeOnMangerEvent()
    {
        DynamicColorsManager.Instance.EventOnFontColorChanged += ChangeColor;
        ChangeColor(DynamicColorsManager.Instance.FontColor);
    }
}
