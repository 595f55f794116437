/*
 * A quit-confirmation dialog. It starts hidden, hides again on Escape or Close, and quits the
 * application from its Yes button.
 */
using UnityEngine;

public class ExitView : Singleton<ExitView>
{
    #region Methods

    private void Start()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            Close();
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    #region Button listeners

    public void YesButtonListener()
    {
        Application.Quit();
    }

    #endregion

    #endregion
}
