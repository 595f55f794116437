/*
 * Equipment slots that each hold one item and keep its name for saving. AnimableSlot swaps the
 * mesh of a skinned renderer; AttachableSlot attaches the item to a bone and removes the previous
 * one; WeaponSlot also raises EventOnCahngeWeapon when its item changes. LoadItemFromMemory
 * restores by name through ItemHolder and ignores null names, while SetDefaultItem starts from the
 * item assigned in the inspector.
 */
using System;
using UnityEngine;

[System.Serializable]
public abstract class Slot<T> : ISaveable where T : Item
{
    [SerializeField]
    internal T item;
    /// <summary>
    /// Marks that this slot has already placed an item, so SetItem removes the old item only after
    /// that.
    /// </summary>
    protected bool initalized;

    public string ItemName { get; protected set; }

    public abstract void SetItem(T item);
    public abstract void SetDefaultItem();
    public abstract void LoadItemFromMemory(string itemName);
}
[System.Serializable]
public class AnimableSlot : Slot<AnimableItem>
{
    [SerializeField]
    private SkinnedMeshRenderer skinnedMeshRenderer;

    public override void LoadItemFromMemory(string itemName)
    {
        if (itemName != null)
        {
            ItemName = itemName;
            // Only the mesh is looked up by name; the item field keeps its previous value.
            skinnedMeshRenderer.sharedMesh = Singleton<ItemHolder>.Instance.GetItemMesh(itemName);
        }
    }
    public override void SetDefaultItem()
    {
        if (item != null)
        {
            ItemName = item.Name;
            skinnedMeshRenderer.sharedMesh = item.Mesh;
        }
    }
    public override void SetItem(AnimableItem item)
    {
        if (item == null)
        {
            ItemName = null;
            skinnedMeshRenderer.sharedMesh = null;
        }
        else
        {
            ItemName = item.Name;
            skinnedMeshRenderer.sharedMesh = item.Mesh;
        }
    }
}

[System.Serializable]
public class AttachableSlot<T> : Slot<T> where T : AttachableItem
{
    [SerializeField]
    private Transform bone;

    public override void LoadItemFromMemory(string itemName)
    {
        if (itemName != null)
        {
            ItemName = itemName;
            // SetItem sets ItemName again from the fetched item's name.
            SetItem(Singleton<ItemHolder>.Instance.Get<T>(itemName));
        }
    }
    public override void SetDefaultItem()
    {
        if (item != null)
        {
            // The inspector reference is swapped for the instance ItemHolder returns before it is
            // attached.
            item = Singleton<ItemHolder>.Instance.Get<T>(item);
            ItemName = item.Name;
            item.AttachTo(bone);
            initalized = true;
        }
    }
    public override void SetItem(T i)
    {

        // Example: on a slot where neither SetDefaultItem nor SetItem has run, nothing is removed
        // and the flag is set, so the next call removes the item placed now.
        if (initalized && item != null)
            item.Remove();
        else
            initalized = true;

        if (i == null)
        {
            item = null;
            ItemName = null;
        }
        else
        {
            item = i;
            ItemName = i.Name;
            i.AttachTo(bone);
        }
    }
}
[System.Serializable]
public class AttachableSlot : AttachableSlot<AttachableItem>
{
}
[System.Serializable]
public class WeaponSlot : AttachableSlot<WeaponItem>
{
    public event Action<WeaponItem> EventOnCahngeWeapon;
    public override void LoadItemFromMemory(string itemName)
    {
        // The base method calls SetItem, which resolves to this class's override, so loading also
        // raises the weapon event.
        base.LoadItemFromMemory(itemName);
    }
    public override void SetDefaultItem()
    {
        base.SetDefaultItem();
        // Raised here only for a non-null item, while SetItem raises it even when clearing the
        // slot.
        if (EventOnCahngeWeapon != null && item != null)
            EventOnCahngeWeapon.Invoke(item);
    }
    public override void SetItem(WeaponItem i)
    {
        base.SetItem(i);
        if (EventOnCahngeWeapon != null)
            EventOnCahngeWeapon.Invoke(item);
    }
}
