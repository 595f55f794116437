/*
 * A shop category. Initialize gets a hidden item from ItemHolder for each non-null prefab, and a
 * null prefab leaves a null slot that ViewTab shows as the empty choice.
 */
using UnityEngine;

[System.Serializable]
public class Department
{
    #region Variables

    [SerializeField]
    internal Item[] prefabsItems;

    internal Item[] items;

    #endregion

    #region Methods

    public void Initialize()
    {
        items = new Item[prefabsItems.Length];
        for (int i = 0; i < prefabsItems.Length; i++)
        {
            if (prefabsItems[i] != null)
            {
                items[i] = ItemHolder.Instance.Get(prefabsItems[i]);
                items[i].gameObject.SetActive(false);
            }
        }
    }

    #endregion
}
