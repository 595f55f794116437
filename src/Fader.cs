/*
 * A full-screen fade driven by an animator. FadeIn and FadeOut activate the object and fire the
 * matching trigger. The two public callback methods turn the ends of the animations into events:
 * Menu listens for fade-in done, and RateAppView listens for fade-out done.
 */
using UnityEngine;
using System;

public class Fader : Singleton<Fader>
{
    #region Variables

    [SerializeField] private bool fadeOutOnStartScene;

    private Animator _animator;
    /// <summary>
    /// Looked up on first use, so the fade methods work even if called before this object's own
    /// startup code has run.
    /// </summary>
    private Animator Animator
    {
        get
        {
            if(_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }

    #endregion

    #region Events

    public event Action EventOnFadeInDone;
    public event Action EventOnFadeOutDone;

    #endregion

    #region Methods

    private void Start()
    {
        // With fadeOutOnStartScene set, the fader stays active when the scene starts.
        if(!fadeOutOnStartScene)
        {
            gameObject.SetActive(false);
        }
    }

    public void FadeIn()
    {
        gameObject.SetActive(true);
        Animator.SetTrigger("FadeIn");
    }

    public void FadeOut()
    {
        gameObject.SetActive(true);
        Animator.SetTrigger("FadeOut");
    }

    public void AnimaionCallbackOnFadeOutDone()
    {
        if(EventOnFadeOutDone != null)
        {
            EventOnFadeOutDone();
        }
    }

    public void AnimationCallbackOnFadeInDone()
    {
        if(EventOnFadeInDone != null)
        {
            EventOnFadeInDone();
        }
    }

    #endregion
}
