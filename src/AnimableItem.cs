/*
 * Fills one of the buyer's four animated clothing slots (pants, shirt, shoes or belt) with this
 * item, or empties it. The item's serialized type picks the slot.
 */
using UnityEngine;

public class AnimableItem : Item
{
    [SerializeField] private AnimableItemType type;

    public override void Attach(Buyer buyer)
    {
        // The item itself goes into the slot, with no pooled copy, unlike AttachableItem.
        GetSlot(buyer).SetItem(this);
    }

    public override void SetEmptyItem(Buyer buyer)
    {
        GetSlot(buyer).SetItem(null);
    }

    private AnimableSlot GetSlot(Buyer buyer)
    {
        switch (type)
        {
            case AnimableItemType.PANTS:
                return buyer.pants;
            case AnimableItemType.SHIRT:
                return buyer.shirt;
            case AnimableItemType.SHOES:
                return buyer.shoes;
            case AnimableItemType.BELT:
                return buyer.belt;
        }

        // GetSlot returns null when the type matches none of the four cases.
        return null;
    }
}
