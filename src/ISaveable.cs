/// <summary>
/// An item that can be loaded by name or reset to a default.
/// </summary>
public interface ISaveable
{
    string ItemName { get; }
    void LoadItemFromMemory(string itemName);
    void SetDefaultItem();
}
