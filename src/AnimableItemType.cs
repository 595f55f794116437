/// <summary>
/// Four item categories with fixed values 0 through 3, so integer casts map directly.
/// </summary>
public enum AnimableItemType
{
    PANTS = 0,
    SHIRT = 1,
    SHOES = 2,
    BELT = 3
}
