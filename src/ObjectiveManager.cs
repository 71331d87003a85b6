using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The current level's objectives and move counter. The objectives are the level's own Objective
/// objects, so the modals that read Manager.Instance.CurrentLevel see the same progress.
/// </summary>
public class ObjectiveManager : MonoBehaviour
{
    public List<Objective> CurrentObjectives { get; private set; }
    public int MovementsLeft { get; set; }

    void Awake()
    {
        CurrentObjectives = Manager.Instance.CurrentLevel.Objectives;
        MovementsLeft = Manager.Instance.CurrentLevel.MaxMovementQtt;
    }

    /// <summary>
    /// A win on the last move leaves no moves but still counts as more moves, so the turn ends in
    /// victory rather than in the more-moves modal.
    /// </summary>
    public bool CheckMoreMoves()
    {
        if (MovementsLeft > 0 || Controller.IsVictorious)
            return true;

        BoardManager.instance.GameResult = GameplayResult.Defeat;
        return false;
    }

    public void ConsumeMoviment()
    {
        MovementsLeft--;
    }

    public void CompleteDestructibleObject(DestructibleType type, int amount)
    {
        Complete(CurrentObjectives.Where(x => x.objectiveType == ObjectiveType.DestroyObjects && x.destructibleType == type), amount);
    }

    public void CompleteEnemyDestroy()
    {
        Complete(CurrentObjectives.Where(x => x.objectiveType == ObjectiveType.DestroyEnemies), 1);
    }

    public void CompleteGetBalls(Balls ball, int amount)
    {
        Complete(CurrentObjectives.Where(x => x.objectiveType == ObjectiveType.CollectBalls && x.ballType == ball), amount);
    }

    /// <summary>
    /// Progress is not capped at the target. Once every objective is complete the level is won with
    /// the moves left now; the board ends the turn on it and LevelManager closes the level.
    /// </summary>
    private void Complete(IEnumerable<Objective> objectives, int amount)
    {
        foreach (Objective objective in objectives)
            objective.currentProgress += amount;

        if (!Controller.IsVictorious && CurrentObjectives.All(x => x.IsComplete))
        {
            Controller.IsVictorious = true;
            Controller.LEFT_MOVES = MovementsLeft;
        }
    }
}
