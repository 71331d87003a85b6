/// <summary>
/// What an Objective counts; ObjectiveManager adds progress by matching this.
/// </summary>
public enum ObjectiveType
{
    CollectBalls,
    DestroyEnemies,
    DestroyObjects
}
