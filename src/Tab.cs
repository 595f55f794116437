/*
 * Abstract base for shop tabs that react to department changes; its virtual Start has an empty
 * body.
 */
using UnityEngine;

public abstract class Tab : MonoBehaviour
{
    #region Variables

    protected Department activeDepartment;

    #endregion

    #region Methods

    protected abstract void OnChangeDepartment(Department d);

    protected virtual void Start()
    {
    }

    #endregion
}
