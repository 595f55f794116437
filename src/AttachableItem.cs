/*
 * Pooled accessory that goes into one of the buyer's head, glasses or beard slots. Attach takes an
 * instance from ItemHolder and puts it in the slot rather than using this object. AttachTo places
 * that instance under a parent at its remembered local pose, and Remove sends it back to the pool.
 */
using UnityEngine;

public class AttachableItem : Item
{
    [SerializeField] private AttachableItemType type;
    private Vector3 startLocalPosition;
    private Quaternion startLocalRotation;

    /// <summary>
    /// The local pose is stored before base.Initialize runs, so AttachTo can put the instance back
    /// at that pose under any later parent.
    /// </summary>
    public override void Initialize()
    {
        startLocalPosition = transform.localPosition;
        startLocalRotation = transform.localRotation;
        base.Initialize();
    }

    public void AttachTo(Transform parent)
    {
        transform.SetParent(parent);

        transform.localPosition = startLocalPosition;
        transform.localRotation = startLocalRotation;
    }

    public void Remove()
    {
        Singleton<ItemHolder>.Instance.Put(this);
    }

    public override void Attach(Buyer buyer)
    {
        // The slot gets a pooled or newly made copy of the same item name, not this object.
        AttachableItem instance = Singleton<ItemHolder>.Instance.Get(this);
        GetSlot(buyer).SetItem(instance);
    }

    private AttachableSlot GetSlot(Buyer buyer)
    {
        switch (type)
        {
            case AttachableItemType.HEAD:
                return buyer.head;
            case AttachableItemType.GLASSES:
                return buyer.glasses;
            case AttachableItemType.BEARD:
                return buyer.beard;
        }

        return null;
    }

    public override void SetEmptyItem(Buyer buyer)
    {
        GetSlot(buyer).SetItem(null);
    }
}
