/// <summary>
/// One DNA drop of a defeated mob or box.
/// </summary>
public class MobDrop
{
    public int quantity;
}
