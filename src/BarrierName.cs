/// <summary>
/// Names that BarrierInformation uses to give those barriers' life; Comum is the only member.
/// </summary>
public enum BarrierName
{
    Comum
}
