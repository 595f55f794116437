/*
 * A Button that plays the UI click sound through AudioUI_Manager on each click.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButton : Button
{
    protected override void Start()
    {
        onClick.AddListener(()=> AudioUI_Manager.Instance.OnPressButton());
    }
}
