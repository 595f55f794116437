/*
 * Plays bird hit and kill sounds on this object's AudioSource by subscribing to the birds
 * controller's events in Start, and plays any clip passed in.
 */
using UnityEngine;

public class AudioGameManager : Singleton<AudioGameManager>
{
	[Header("Birds sounds")]
	[SerializeField] internal AudioClip hitSound;
	[SerializeField] internal AudioClip killSound;

	AudioSource audioSource;

	void Start ()
    {
		audioSource = GetComponent<AudioSource>();
		BirdsController.Instance.EventOnBirdKill += () => audioSource.PlayOneShot(killSound);
		BirdsController.Instance.EventOnBirdHit += () => audioSource.PlayOneShot(hitSound);
    }

    /// <summary>
    /// Relies on Start having already assigned audioSource.
    /// </summary>
    public void PlayClip(AudioClip clip)
    {
        audioSource.PlayOneShot(clip);
    }
}
