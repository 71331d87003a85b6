/*
 * A dynamite piece that counts every piece on the board as its neighbor and ignores mouse input
 * and MakeSelection. When destroyed it reports one bomb objective and snapshots all board pieces
 * into Neighbors.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DynamiteBall : PieceBehaviour
{

    public override void BallToDefault()
    {
    }

    public override void ChangeBallsType(Balls newType)
    {
    }

    public override void CheckNeighbors()
    {
        Neighbors = new List<PieceBehaviour>();
        // Copies the board's current pieces into a new list, so later board changes do not alter
        // it.
        Neighbors.AddRange(BoardManager.instance.PieceBehaviours);
    }

    void ChangeNeighborsColor(Color c)
    {
    }

    public override void EnableByType()
    {
        base.EnableByType();
    }

    public override void HideByType(Balls type)
    {

        base.HideByType(type);
    }

    public override void MakeSelection()
    {
    }

    public override void OnPositionChange(int x, int y)
    {
        base.OnPositionChange(x, y);
    }

    public override void SelectedAction()
    {
        CheckNeighbors();
        ChangeNeighborsColor(Color.black);
    }

    public override void DestroyAction()
    {
        BoardManager.instance.ObjectiveManager.CompleteDestructibleObject(DestructibleType.Bomb, 1);

        var pieces = BoardManager.instance.PieceBehaviours;
        Neighbors = pieces.ToList();
    }

    public override void OnMouseEnter()
    {
        return;
        
    }

    public override void OnMouseDown()
    {
        return;
    }

    public override void UnmakeSelection(bool isValid)
    {

        base.UnmakeSelection(isValid);
    }
}
