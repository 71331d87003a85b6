/// <summary>
/// Life of the level's barriers of one name.
/// </summary>
public class BarrierInformation
{
    public BarrierName name;
    public int life;
}
