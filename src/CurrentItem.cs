/// <summary>
/// An analytics transaction item: what was collected, of which currency type, and how much.
/// </summary>
public class CurrentItem
{
    public string name;
    public string type;
    public int amount;
}
