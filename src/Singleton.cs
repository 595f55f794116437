/*
 * Base class for single-instance components. Instance caches the first value found, searching the
 * scene if none is cached. Awake keeps the first instance and destroys the game object of any
 * later duplicate.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    #region Variables

    private static T instance;

    #endregion

    #region Control

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }

            return instance;
        }
    }

    #endregion

    #region Methods

    protected virtual void Awake()
    {
        if (Instance == null)
        {
            instance = (T)this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    #endregion
}
