/*
 * Serializable list of slot item names. SetData writes them in slot order, and GetData applies
 * them back by the same index, skipping null names, so both calls need slot arrays in the same
 * order.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[System.Serializable]
public class SlotsSaveData
{
    internal string[] itemNames;

    public void SetData(ISaveable[] slots)
    {
        itemNames = new string[slots.Length];
        for (int a = 0; a < slots.Length; a++)
            itemNames[a] = slots[a].ItemName;
    }
    public void GetData(ISaveable[] slots)
    {
        for (int a = 0; a < slots.Length; a++)
        {
            if (itemNames[a] != null)
                slots[a].LoadItemFromMemory(itemNames[a]);
        }
    }
}
