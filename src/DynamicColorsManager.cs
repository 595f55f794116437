/*
 * Holds the menu and font colors set in the inspector and raises a change event when an edit
 * alters one of them; DynamicColor components listen to these events.
 */
using System;
using UnityEngine;

public class DynamicColorsManager : Singleton<DynamicColorsManager>
{
    // EVENTS
    public event Action<Color> EventOnMenuColorChanged;
    public event Action<Color> EventOnFontColorChanged;

    [SerializeField] private Color menuColor;
    [SerializeField] private Color fontColor;

    private Color lastMenuColor;
    private Color lastFontColor;

    public Color MenuColor
    {
        get { return menuColor; }
    }

    public Color FontColor
    {
        get { return fontColor; }
    }
    
    /// <summary>
    /// Compares against the last values seen. Only one event fires per call, so if both colors
    /// change together, the font event waits for the next validation.
    /// </summary>
    private void OnValidate()
    {
        if (lastMenuColor != menuColor)
        {
            lastMenuColor = menuColor;

            if (EventOnMenuColorChanged != null)
                EventOnMenuColorChanged(menuColor);
        }
        else if(lastFontColor != fontColor)
        {
            lastFontColor = fontColor;
            if (EventOnFontColorChanged != null)
                EventOnFontColorChanged(fontColor);
        }
    }
}
