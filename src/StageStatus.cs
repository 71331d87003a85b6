/// <summary>
/// Stage progress: a win sets owned and unlocks the next locked stage.
/// </summary>
public enum StageStatus
{
    locked,
    unlocked,
    owned
}
