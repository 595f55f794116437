/*
 * A Toggle that keeps the normal click handling and then plays the UI toggle sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SoundToggle : Toggle
{
    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        
        AudioUI_Manager.Instance.OnClickToggle();
    }
}
