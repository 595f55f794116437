/*
 * Plays button-press and toggle-click clips one-shot on this object's AudioSource; UI handlers
 * call the public methods, which need Start to have fetched the source.
 */
using UnityEngine;

public class AudioUI_Manager : Singleton<AudioUI_Manager>
{
	[Header("Buttons")]
	[SerializeField] private AudioClip buttonPressSound;
	[SerializeField] private AudioClip toggleClickSound;

	private AudioSource audioSource;

	void Start ()
    {
		audioSource = GetComponent<AudioSource>();
	}

	public void OnPressButton()
    {
		audioSource.PlayOneShot(buttonPressSound);
	}

	public void OnClickToggle()
    {
		audioSource.PlayOneShot(toggleClickSound);
	}
}
