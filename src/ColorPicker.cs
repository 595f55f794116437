/*
 * Builds a color from a picker over a color-wheel texture and a brightness slider, both reporting
 * positions from -1 to 1. The picker samples a texture pixel as the hue, and the slider sets a
 * brightness that tints the wheel gray and scales the sampled color. The result, with alpha forced
 * to 1, goes out through EventOnChangeColor.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ColorPicker : MonoBehaviour
{
    [SerializeField]
    private Image wheelImage;
    [SerializeField]
    private Picker picker;
    [SerializeField]
    private Slider valueSlider;

    private Texture2D texture;
    private Color color = Color.white;
    private float value = 0.5f;
    private bool firstCall = true;

    public event Action<Color> EventOnChangeColor;
    private void Start()
    {
        texture = wheelImage.sprite.texture;

        picker.EventOnPositionChanged += OnMovePicker;
        valueSlider.EventOnPositionChanged += OnMoveSlider;
        // The starting value 0.5 maps to slider position 0, tinting the wheel at once; firstCall
        // keeps this call from raising a color.
        OnMoveSlider(new Vector2(0, value * 2 - 1));
    }
    private void OnMovePicker(Vector2 pickerPosition)
    {
        // Maps -1..1 to 0..1 on each axis, so position (0, 0) samples the texture's center pixel.
        pickerPosition.x = (pickerPosition.x + 1) / 2;
        pickerPosition.y = (pickerPosition.y + 1) / 2;
        color = texture.GetPixel((int)(pickerPosition.x * texture.width), (int)(pickerPosition.y * texture.height));

        OnFinalColorChanged();
    }
    private void OnMoveSlider(Vector2 sliderPosition)
    {
        value = (sliderPosition.y + 1) / 2;
        Color bwColor = Color.white * value;
        bwColor.a = 1;
        wheelImage.color = bwColor;

        if (firstCall)
            firstCall = false;
        else
            OnFinalColorChanged();
    }
    private void OnFinalColorChanged()
    {
        if (EventOnChangeColor != null)
        {
            // Example: a sampled red (1, 0, 0) at value 0.5 gives (0.5, 0, 0).
            Color c = color * value;
            c.a = 1;

            EventOnChangeColor(c);
        }
    }
}
