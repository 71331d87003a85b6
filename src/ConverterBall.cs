/*
 * Builds the list of pieces around a converter ball on the board matrix and, on selection, turns
 * them into its converterType. CheckNeighbors always scans the ring of cells next to it. It adds
 * more distant rings when the player's active hero of the same type has reached level 5, 10, 15 or
 * 20. MakeSelection retypes the found neighbors, and a cancelled selection sends them back through
 * UnmakeSelection using that same Neighbors list. When the ball is spent, MoveToHero spawns a
 * moving copy aimed at a hero, passes converterType along and destroys the original.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Lanvolio.Game.Shared;

public class ConverterBall : PieceBehaviour
{
    /// <summary>
    /// Type that neighbors are turned into on selection, that the hero lookup matches against, and
    /// that MoveToHero hands to the moving ball.
    /// </summary>
    public Balls converterType;

    /// <summary>
    /// Step distance read by the neighbor scans. Each level method sets it to 2 while it runs and
    /// to 1 when it ends, so after any of them it is 1 whatever its start value. ConveterBaseLevel
    /// scans at whatever value it holds.
    /// </summary>
    public int m_range = 1;
    public override void CheckNeighbors()
    {
        // Neighbors is rebuilt on every call, so pieces from an earlier scan do not linger.
        Neighbors = new List<PieceBehaviour>();
        Node[,] gameMatrix = BoardManager.instance.Matrix;

        ConveterBaseLevel(gameMatrix);

        // Only the first active hero whose ballType equals converterType decides the extra rings.
        // Without one, only the base ring is scanned. Thresholds add up: a level 12 hero gets the
        // level 5 and level 10 sets as well, so up to 8 + 4 + 4 = 16 cells.
        if (Manager.Instance.PlayerInformation.Heros.Any(x => x.ballType == converterType && x.AtiveHero == true))
        {
            var levelHero = Manager.Instance.PlayerInformation.Heros.First(x => x.ballType == converterType && x.AtiveHero == true);

            if (levelHero.level >= 5)
                ConverterLevelOne(gameMatrix);

            if (levelHero.level >= 10)
                ConverterLevelTwo(gameMatrix);

            if (levelHero.level >= 15)
                ConverterLevelThree(gameMatrix);

            if (levelHero.level >= 20)
                ConverterLevelFour(gameMatrix);
        }
    }

    /// <summary>
    /// Checks cells two columns and one row away, (X±2, Y±1). From (4,4) it checks (2,5), (6,5),
    /// (2,3) and (6,3). Each bounds test short-circuits before the index is read.
    /// </summary>
    void ConverterLevelFour(Node[,] gameMatrix)
    {
        m_range = 2;
        // Bottom left neighbor
        if (Y + m_range - 1 <= gameMatrix.GetLength(1) - 1
            && X - m_range >= 0
            && gameMatrix[X - m_range, Y + m_range - 1].ball != null)
        {
            Neighbors.Add(gameMatrix[X - m_range, Y + m_range - 1].ball);
        }

        // Bottom right neighbor
        if (Y + m_range - 1 <= gameMatrix.GetLength(1) - 1
            && X + m_range <= gameMatrix.GetLength(0) - 1
            && gameMatrix[X + m_range, Y + m_range - 1].ball != null)
        {
            Neighbors.Add(gameMatrix[X + m_range, Y + m_range - 1].ball);
        }

        // Top left neighbor
        if (Y - m_range + 1 >= 0
            && X - m_range >= 0
            && gameMatrix[X - m_range, Y - m_range + 1].ball != null)
        {
            Neighbors.Add(gameMatrix[X - m_range, Y - m_range + 1].ball);
        }

        // Top right neighbor
        if (Y - m_range + 1 >= 0
            && X + m_range <= gameMatrix.GetLength(0) - 1
            && gameMatrix[X + m_range, Y - m_range + 1].ball != null)
        {
            Neighbors.Add(gameMatrix[X + m_range, Y - m_range + 1].ball);
        }
        m_range = 1;
    }
    /// <summary>
    /// With m_range at 2 the column offsets are -3 and +1 and the row offsets ±2. From (4,4) it
    /// checks (1,6), (5,6), (1,2) and (5,2).
    /// </summary>
    void ConverterLevelThree(Node[,] gameMatrix)
    {
        m_range = 2;
        if (Y + m_range <= gameMatrix.GetLength(1) - 1
            && X - m_range - 1 >= 0
            && gameMatrix[X - m_range - 1, Y + m_range].ball != null)
        {
            Neighbors.Add(gameMatrix[X - m_range - 1, Y + m_range].ball);
        }

        if (Y + m_range <= gameMatrix.GetLength(1) - 1
            && X + m_range - 1 <= gameMatrix.GetLength(0) - 1
            && gameMatrix[X + m_range - 1, Y + m_range].ball != null)
        {
            Neighbors.Add(gameMatrix[X + m_range - 1, Y + m_range].ball);
        }

        if (Y - m_range >= 0
            && X - m_range - 1 >= 0
            && gameMatrix[X - m_range - 1, Y - m_range].ball != null)
        {
            Neighbors.Add(gameMatrix[X - m_range - 1, Y - m_range].ball);
        }

        if (Y - m_range >= 0
            && X + m_range - 1 <= gameMatrix.GetLength(0) - 1
            && gameMatrix[X + m_range - 1, Y - m_range].ball != null)
        {
            Neighbors.Add(gameMatrix[X + m_range - 1, Y - m_range].ball);
        }
        m_range = 1;
    }

    /// <summary>
    /// Adds up to eight pieces around (X, Y) at distance m_range, skipping empty cells. The bounds
    /// test in each condition runs before the index, so edge and corner pieces get fewer neighbors;
    /// a corner piece gets at most three.
    /// </summary>
    void ConveterBaseLevel(Node[,] gameMatrix)
    {
        // Left neighbor
        if (X - m_range >= 0
            && gameMatrix[X - m_range, Y].ball != null)
        {
            Neighbors.Add(gameMatrix[X - m_range, Y].ball);
        }

        // Right neighbor
        if (X + m_range <= gameMatrix.GetLength(0) - 1
            && gameMatrix[X + m_range, Y].ball != null)
        {
            Neighbors.Add(gameMatrix[X + m_range, Y].ball);
        }

        // Top neighbor
        if (Y + m_range <= gameMatrix.GetLength(1) - 1
            && gameMatrix[X, Y + m_range].ball != null)
        {
            Neighbors.Add(gameMatrix[X, Y + m_range].ball);
        }

        // Bottom left neighbor
        if (Y + m_range <= gameMatrix.GetLength(1) - 1
            && X - m_range >= 0
            && gameMatrix[X - m_range, Y + m_range].ball != null)
        {
            Neighbors.Add(gameMatrix[X - m_range, Y + m_range].ball);
        }

        // Bottom right neighbor
        if (Y + m_range <= gameMatrix.GetLength(1) - 1
            && X + m_range <= gameMatrix.GetLength(0) - 1
            && gameMatrix[X + m_range, Y + m_range].ball != null)
        {
            Neighbors.Add(gameMatrix[X + m_range, Y + m_range].ball);
        }

        // Bottom neighbor
        if (Y - m_range >= 0
            && gameMatrix[X, Y - m_range].ball != null)
        {
            Neighbors.Add(gameMatrix[X, Y - m_range].ball);
        }

        // Top left neighbor
        if (Y - m_range >= 0
            && X - m_range >= 0
            && gameMatrix[X - m_range, Y - m_range].ball != null)
        {
            Neighbors.Add(gameMatrix[X - m_range, Y - m_range].ball);
        }

        // Top right neighbor
        if (Y - m_range >= 0
            && X + m_range <= gameMatrix.GetLength(0) - 1
            && gameMatrix[X + m_range, Y - m_range].ball != null)
        {
            Neighbors.Add(gameMatrix[X + m_range, Y - m_range].ball);
        }

    }

    /// <summary>
    /// Diagonal cells two steps away, (X±2, Y±2).
    /// </summary>
    void ConverterLevelOne(Node[,] gameMatrix)
    {
        m_range = 2;

        if (Y + m_range <= gameMatrix.GetLength(1) - 1
            && X - m_range >= 0
            && gameMatrix[X - m_range, Y + m_range].ball != null)
        {
            Neighbors.Add(gameMatrix[X - m_range, Y + m_range].ball);
        }

        if (Y + m_range <= gameMatrix.GetLength(1) - 1
            && X + m_range <= gameMatrix.GetLength(0) - 1
            && gameMatrix[X + m_range, Y + m_range].ball != null)
        {
            Neighbors.Add(gameMatrix[X + m_range, Y + m_range].ball);
        }

        if (Y - m_range >= 0
            && X - m_range >= 0
            && gameMatrix[X - m_range, Y - m_range].ball != null)
        {
            Neighbors.Add(gameMatrix[X - m_range, Y - m_range].ball);
        }

        if (Y - m_range >= 0
            && X + m_range <= gameMatrix.GetLength(0) - 1
            && gameMatrix[X + m_range, Y - m_range].ball != null)
        {
            Neighbors.Add(gameMatrix[X + m_range, Y - m_range].ball);
        }

        m_range = 1;
    }

    /// <summary>
    /// Straight-line cells two steps away, (X±2, Y) and (X, Y±2), just beyond the base ring's
    /// cross.
    /// </summary>
    void ConverterLevelTwo(Node[,] gameMatrix)
    {
        m_range = 2;

        // Left neighbor
        if (X - m_range >= 0
            && gameMatrix[X - m_range, Y].ball != null)
        {
            Neighbors.Add(gameMatrix[X - m_range, Y].ball);
        }

        // Right neighbor
        if (X + m_range <= gameMatrix.GetLength(0) - 1
            && gameMatrix[X + m_range, Y].ball != null)
        {
            Neighbors.Add(gameMatrix[X + m_range, Y].ball);
        }

        // Top neighbor
        if (Y + m_range <= gameMatrix.GetLength(1) - 1
            && gameMatrix[X, Y + m_range].ball != null)
        {
            Neighbors.Add(gameMatrix[X, Y + m_range].ball);
        }

        // Bottom neighbor
        if (Y - m_range >= 0
            && gameMatrix[X, Y - m_range].ball != null)
        {
            Neighbors.Add(gameMatrix[X, Y - m_range].ball);
        }

        m_range = 1;
    }

    /// <summary>
    /// Left empty, so a converter keeps its own type when another converter's selection reaches it.
    /// </summary>
    public override void ChangeBallsType(Balls newType)
    {
    }

    /// <summary>
    /// Empty like ChangeBallsType, so a cancelled selection's revert leaves a converter neighbor
    /// unchanged.
    /// </summary>
    public override void BallToDefault()
    {
    }

    /// <summary>
    /// Scans afresh, then retypes neighbors only while this piece's ballType is Conversor, skipping
    /// dynamite and bombs. UnmakeSelection reverts through the same list, so it reaches exactly
    /// these pieces as long as Neighbors is not rebuilt in between.
    /// </summary>
    public override void MakeSelection()
    {
        base.MakeSelection();
        CheckNeighbors();

        if (ballType == Balls.Conversor)
        {
            foreach (PieceBehaviour piece in Neighbors)
            {
                if (piece.ballType != Balls.Dynamite && !piece.IsBomb)
                {
                    piece.ChangeBallsType(converterType);
                }
            }
        }
    }
    public override void MoveToHero(Transform heroPosition, int damage, int id, bool toEnemy, bool heroActive)
    {
        // A fresh ball carries the animation because this piece destroys itself at the end of the
        // method.
        GameObject ball = Instantiate(m_ballModel, transform.position, Quaternion.identity) as GameObject;
        ball.transform.parent = transform.parent;
        SpriteRenderer renderer = ball.GetComponent<SpriteRenderer>();
        renderer.sprite = selectedSprite;
        ball.layer = LayerMask.NameToLayer("GamePlay");

        Transform t;
        Hero h = heroPosition.GetComponent<Hero>();
        // Special is set to 1 only when the hero's ballType equals this ball's ballType, otherwise
        // to 0.
        h.SetSpecial(h.ballType != ballType ? 0 : 1);
        
        // Heroes with a GameHero child are aimed at its AttackPivot; others are aimed at their
        // ring child.
        if (heroPosition.FindChild("GameHero") != null)
        {
            t = heroPosition.FindChild("GameHero").FindChild("AttackPivot");
        }
        else
        {
            t = heroPosition.transform.FindChild("ring");
        }

        // Start delay scales with id, so balls sent in one batch arrive in turn; for example, id 3
        // waits three times DEFAULT_BALL_ANIM_SPEED.
        ball.GetComponent<MoveableBall>().MoveTo(t, t, damage, id * Controller.DEFAULT_BALL_ANIM_SPEED, toEnemy, heroActive, converterType);

        Destroy(gameObject);
    }

    public override void OnMouseEnter()
    {
        if(m_selectPieces != null)
            m_selectPieces.OnSelectPiece(this);
    }

    public override void OnMouseDown()
    {
        // Clicks are ignored unless the board awaits the player and a selector is attached. Bounce
        // and SelectedAction run only if the selector accepts the piece.
        if (BoardManager.instance.BoardState != BoardState.AwaitingPlayer)
            return;

        if (m_selectPieces == null)
            return;

        m_selectPieces.IsSelecting = true;
        
        if (m_selectPieces.OnSelectPiece(this))
        {
            Bounce();
            SelectedAction();
        }
    }

    public override void UnmakeSelection(bool isValid)
    {
        base.UnmakeSelection(isValid);

        // A valid selection keeps the conversions. Only a cancelled one sends neighbors back to
        // default, skipping entries that have been destroyed.
        if (isValid)
        {
            return;
        }
        if (ballType == Balls.Conversor)
        {
            foreach (PieceBehaviour piece in Neighbors)
            {
                if (piece != null)
                {
                    piece.BallToDefault();
                }
            }
        }
    }

    public override void HideByType(Balls type)
    {

        // A converter stays visible when the filtered type is the one it converts to; every other
        // case uses the base behaviour.
        if (ballType == Balls.Conversor && type == converterType)
        {
            return;
        }
        base.HideByType(type);
    }
}
