/*
 * Recolors a sibling UI Graphic to a color supplied by the manager, with its brightness forced to
 * a fixed value. Subclasses choose which manager event to follow. The first OnValidate subscribes
 * and applies the current color, and later ones reapply the brightness to the color already shown.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public abstract class DynamicColor : MonoBehaviour
{
    /// <summary>
    /// HSV brightness written into every color this component applies.
    /// </summary>
    [Range(0f, 1f)]
    [SerializeField] protected float value = 0.5f;

    private bool subsribedOnEvent;

    protected abstract void SubscribeOnMangerEvent();

    /// <summary>
    /// Looked up once through the Graphic property and cached after that.
    /// </summary>
    private Graphic graphic;
    private Graphic Graphic
    {
        get
        {
            if (graphic == null)
                graphic = GetComponent<Graphic>();
            return graphic;
        }
    }

    protected virtual void OnValidate()
    {
        if (!subsribedOnEvent)
        {
            SubscribeOnMangerEvent();
            subsribedOnEvent = true;
        }
        else
            Graphic.color = SetRGB_Value(Graphic.color, value);
    }

    protected void ChangeColor(Color color)
    {
        Graphic.color = SetRGB_Value(color, value);
    }

    /// <summary>
    /// Keeps hue, saturation and alpha and replaces brightness, e.g. V 0.2 with value 0.5 gives V 0.5.
    /// </summary>
    public static Color SetRGB_Value(Color color, float value)
    {
        float H, S, V;
        Color.RGBToHSV(color, out H, out S, out V);
        Color result = Color.HSVToRGB(H, S, value);
        result.a = color.a;
        return result;
    }
}
