/// <summary>
/// Four attachment slots with fixed values 0 through 3, so integer casts map directly.
/// </summary>
public enum AttachableItemType
{
    HEAD = 0,
    GLASSES = 1,
    BEARD = 2,
    GUN = 3,
}
