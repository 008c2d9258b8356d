/// <summary>
/// The item that a transfer to the user inventory is under way for.
/// </summary>
public class AsyncUserInventoryGoingToUpdateItem
{
    public string itemName;
    public int quanity;
}
