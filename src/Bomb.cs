/*
 * Board piece that, when selected, collects the pieces it would destroy and highlights them. Awake
 * sets the blast range from the level of the in-game Hero that shares the bomb's ball type.
 * CheckNeighbors rebuilds Neighbors by scanning the board matrix in the configured direction, then
 * triggers any Dynamite it found. It also starts a coroutine that, one frame later, fills
 * CloseNeighbors with same-type pieces in the eight adjacent cells. Mouse handlers and the
 * selection overrides turn the highlight on each Neighbors entry on or off through
 * DestructionSelection.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lanvolio.Game.Shared;

public class Bomb : PieceBehaviour
{
    /// <summary>
    /// Sprite table that ChangeBallsType searches by ball type; it needs an entry for each of the
    /// five bomb ball types handled there.
    /// </summary>
    public List<BombsSprites> bombs;

	public LayerMask gameLayer;

    /// <summary>
    /// Whole-unit world position captured in OnPositionChange; the int cast truncates toward zero.
    /// </summary>
    public int DefaultX { get; set; }

    public int DefaultY { get; set; }

    /// <summary>
    /// CheckDefaultPosition compares a candidate index against this value.
    /// </summary>
    public int InitialIndex { get; set; }
    
    /// <summary>
    /// Same-type pieces in the eight cells around the bomb, filled one frame after CheckNeighbors
    /// by the coroutine, or at once by CheckCloseNeiboards.
    /// </summary>
    public List<PieceBehaviour> CloseNeighbors { get; set; }

    [SerializeField]
    private BombDirection m_direction;

    [SerializeField]
    private int m_range = 10;
    
    private void Awake ()
    {
		// Both lists must exist before any mouse or position callback iterates them.
		Neighbors = new List<PieceBehaviour>();
        CloseNeighbors = new List<PieceBehaviour>();

        Hero[] heros = GameObject.FindObjectsOfType<Hero>();
        // Only a hero that is in game and shares this bomb's ball type sets the range; with no
        // such hero the key-1 range is used.
        bool isValid = heros.Any(x => x.ballType == ballType && x.InGameHero);

        if(isValid)
        {
            int level = heros.First(x => x.ballType == ballType && x.InGameHero).level;

            // Level bands pick a BOMB_RANGE key: below 5 uses key 1, 5–9 key 5, 10–14 key 10,
            // 15–19 key 15, and 20 or more key 20; a level-7 hero gets BOMB_RANGE[5].
            if(level < 5)
            {
                m_range = Controller.BOMB_RANGE[1];
            }
            else if(level < 10)
            {
                m_range = Controller.BOMB_RANGE[5];
            }
            else if(level < 15)
            {
                m_range = Controller.BOMB_RANGE[10];
            }
            else if(level < 20)
            {
                m_range = Controller.BOMB_RANGE[15];
            }
            else
            {
                m_range = Controller.BOMB_RANGE[20];
            }
        }
        else
        {
            m_range = Controller.BOMB_RANGE[1];
        }
    }

    /// <summary>
    /// True only when the given index equals InitialIndex.
    /// </summary>
    public bool CheckDefaultPosition (int nextIndex)
    {
        return nextIndex == InitialIndex;
    }

	public override void BallToDefault ()
	{
        base.BallToDefault();
	}

    public override void ChangeBallsType (Balls newType)
    {
        // The type changes for every value, but the sprite changes only for the five bomb types
        // below; First throws InvalidOperationException if bombs has no entry of that type.
        ballType = newType;

        switch (ballType)
        {
            case Balls.Talrodor:
            case Balls.Animais:
            case Balls.Meninas:
            case Balls.Torcedores:
            case Balls.Pedaleiros:
                    m_spriteRenderer.sprite = bombs.First(x => x.type == newType).sprite;

                    break;
        }
    }

    public override void EnableByType ()
    {
        base.EnableByType();
    }

    public override void HideByType (Balls type)
    {
        base.HideByType(type);
    }

    public override void OnMouseEnter ()
    {
		base.OnMouseEnter();
    }

    /// <summary>
    /// Runs on each frame the pointer stays over the bomb and reapplies the highlight while the
    /// bomb is selected, because OnMouseLeave clears it.
    /// </summary>
    public void OnMouseOver() 
    {
        if (IsSelected)
        {
            DestructionSelection(true);
        }
    }

    public override void OnMouseDown()
    {
		// Clicks are ignored unless the board is waiting for player input.
		if (BoardManager.instance.BoardState != BoardState.AwaitingPlayer)
		{
			return;
		}

		base.OnMouseDown();

		// The base call decides IsSelected; neighbors are rebuilt and highlighted only after that.
		if (IsSelected)
		{
            CheckNeighbors();
            DestructionSelection(true);
		}
    }

    public void OnMouseLeave() 
    {
        DestructionSelection(false);
    }

    public override void MakeSelection ()
    {
        // Clears the highlight and marks the bomb selected; the highlight returns on the next
        // OnMouseOver or OnMouseDown.
        DestructionSelection(false);

        IsSelected = true;
    }

    /// <summary>
    /// Turns the destruction highlight on or off for each piece now in Neighbors; pieces already
    /// dropped from the list are not touched, so callers clear the highlight before they replace
    /// the list.
    /// </summary>
    private void DestructionSelection(bool enable)
    {
        foreach (PieceBehaviour piece in Neighbors)
        {
            piece.DestroySelection(enable);
        }
    }

    /// <summary>
    /// isValid is not read; deselection always clears the highlight.
    /// </summary>
    public override void UnmakeSelection (bool isValid)
    {
		IsSelected = false;

		DestructionSelection(false);
    }

	public override void OnPositionChange (int x, int y)
	{
		base.OnPositionChange(x, y);

        // DefaultX and DefaultY come from the world transform, not from the grid x and y passed
        // in.
        DefaultX = (int)transform.position.x;
        DefaultY = (int)transform.position.y;

		// Neighbors are rebuilt for the new cell, and the highlight is restored if the bomb is
		// still selected.
		CheckNeighbors();

        DestructionSelection(IsSelected);
	}

	public void ReCheckNeighbors ()
	{
        CheckNeighbors();
	}

    public override void CheckNeighbors ()
    {
        // Must run before Neighbors is replaced, otherwise the old pieces keep their highlight.
        DestructionSelection(false);

        List<PieceBehaviour> balls = new List<PieceBehaviour>();

		Neighbors = new List<PieceBehaviour>();

        CloseNeighbors = new List<PieceBehaviour>();

        // The coroutine fills CloseNeighbors a frame later, so code that reads it right after this
        // call sees an empty list.
        StartCoroutine(CheckNeighborsCoRoutine());

        // Directional scans reach half the range on each side: with m_range 10 they cover 5 cells
        // each way, clamped to the board.
        switch(m_direction)
        {
            case BombDirection.None:
                break;

            case BombDirection.Horizontal:
                FindHorizontalBalls(balls, m_range / 2);
                break;

            case BombDirection.Vertical:
                FindVerticalBalls(balls, m_range / 2);
                break;

            case BombDirection.Diagonal:
                FindDiagonalBalls(balls, m_range / 2);
                break;

            // Multidirection ignores m_range and uses fixed reaches of 3 horizontally, 3
            // vertically and 2 along the diagonals.
            case BombDirection.Multidirection:
                FindHorizontalBalls(balls, 3);
                FindVerticalBalls(balls, 3);
                FindDiagonalBalls(balls, 2);
                break;
		}

        // Runs after all scans, so Dynamite anywhere in the collected Neighbors is triggered.
        CheckSpecialBalls();
    }

    IEnumerator CheckNeighborsCoRoutine()
    {
        // Yielding null resumes on the next frame, so the cells below are read from the board as
        // it is then, not as it was when CheckNeighbors ran.
        yield return null;

        CloseNeighbors = new List<PieceBehaviour>();

        Node[,] gameMatrix = BoardManager.instance.Matrix;

        // This local shadows the field, so only cells one step away are checked.
        int m_range = 1;

        // Each test checks the index bounds before reading the node and keeps the ball only if its
        // type matches this bomb; the order is X-1, X+1, Y+1, the two Y+1 diagonals, Y-1, then the
        // two Y-1 diagonals.
        if(X - m_range >= 0 && gameMatrix[X - m_range, Y].ball != null && gameMatrix[X - m_range, Y].ball.ballType == ballType)
        {
            CloseNeighbors.Add(gameMatrix[X - m_range, Y].ball);
        }

        if(X + m_range <= gameMatrix.GetLength(0) - 1 && gameMatrix[X + m_range, Y].ball != null && gameMatrix[X + m_range, Y].ball.ballType == ballType)
        {
            CloseNeighbors.Add(gameMatrix[X + m_range, Y].ball);
        }

        if(Y + m_range <= gameMatrix.GetLength(1) - 1 && gameMatrix[X, Y + m_range].ball != null && gameMatrix[X, Y + m_range].ball.ballType == ballType)
        {
            CloseNeighbors.Add(gameMatrix[X, Y + m_range].ball);
        }

        if(Y + m_range <= gameMatrix.GetLength(1) - 1 && X - m_range >= 0 && gameMatrix[X - m_range, Y + m_range].ball != null && gameMatrix[X - m_range, Y + m_range].ball.ballType == ballType)
        {
            CloseNeighbors.Add(gameMatrix[X - m_range, Y + m_range].ball);
        }

        if(Y + m_range <= gameMatrix.GetLength(1) - 1 && X + m_range <= gameMatrix.GetLength(0) - 1 && gameMatrix[X + m_range, Y + m_range].ball != null && gameMatrix[X + m_range, Y + m_range].ball.ballType == ballType)
        {
            CloseNeighbors.Add(gameMatrix[X + m_range, Y + m_range].ball);
        }

        if(Y - m_range >= 0 && gameMatrix[X, Y - m_range].ball != null && gameMatrix[X, Y - m_range].ball.ballType == ballType)
        {
            CloseNeighbors.Add(gameMatrix[X, Y - m_range].ball);
        }

        if(Y - m_range >= 0 && X - m_range >= 0 && gameMatrix[X - m_range, Y - m_range].ball != null && gameMatrix[X - m_range , Y - m_range].ball.ballType == ballType)
        {
            CloseNeighbors.Add(gameMatrix[X - m_range, Y - m_range].ball);
        }

        if(Y - m_range >= 0 && X + m_range <= gameMatrix.GetLength(0) - 1 && gameMatrix[X + m_range, Y - m_range].ball != null && gameMatrix[X + m_range , Y - m_range].ball.ballType == ballType)
        {
            CloseNeighbors.Add(gameMatrix[X + m_range , Y - m_range].ball);
        }
    }

    /// <summary>
    /// Synchronous twin of the coroutine body: rebuilds CloseNeighbors at once with the same
    /// eight-cell, same-type test.
    /// </summary>
    public void CheckCloseNeiboards ()
    {
        CloseNeighbors = new List<PieceBehaviour>();

        Node[,] gameMatrix = BoardManager.instance.Matrix;

        int m_range = 1;

        if (X - m_range >= 0 && gameMatrix[X - m_range, Y].ball != null && gameMatrix[X - m_range, Y].ball.ballType == ballType)
        {
            CloseNeighbors.Add(gameMatrix[X - m_range, Y].ball);
        }

        if (X + m_range <= gameMatrix.GetLength(0) - 1 && gameMatrix[X + m_range, Y].ball != null && gameMatrix[X + m_range, Y].ball.ballType == ballType)
        {
            CloseNeighbors.Add(gameMatrix[X + m_range, Y].ball);
        }

        if (Y + m_range <= gameMatrix.GetLength(1) - 1 && gameMatrix[X, Y + m_range].ball != null && gameMatrix[X, Y + m_range].ball.ballType == ballType)
        {
            CloseNeighbors.Add(gameMatrix[X, Y + m_range].ball);
        }

        if (Y + m_range <= gameMatrix.GetLength(1) - 1 && X - m_range >= 0 && gameMatrix[X - m_range, Y + m_range].ball != null && gameMatrix[X - m_range, Y + m_range].ball.ballType == ballType)
        {
            CloseNeighbors.Add(gameMatrix[X - m_range, Y + m_range].ball);
        }

        if (Y + m_range <= gameMatrix.GetLength(1) - 1 && X + m_range <= gameMatrix.GetLength(0) - 1 && gameMatrix[X + m_range, Y + m_range].ball != null && gameMatrix[X + m_range, Y + m_range].ball.ballType == ballType)
        {
            CloseNeighbors.Add(gameMatrix[X + m_range, Y + m_range].ball);
        }

        if (Y - m_range >= 0 && gameMatrix[X, Y - m_range].ball != null && gameMatrix[X, Y - m_range].ball.ballType == ballType)
        {
            CloseNeighbors.Add(gameMatrix[X, Y - m_range].ball);
        }

        if (Y - m_range >= 0 && X - m_range >= 0 && gameMatrix[X - m_range, Y - m_range].ball != null && gameMatrix[X - m_range, Y - m_range].ball.ballType == ballType)
        {
            CloseNeighbors.Add(gameMatrix[X - m_range, Y - m_range].ball);
        }

        if (Y - m_range >= 0 && X + m_range <= gameMatrix.GetLength(0) - 1 && gameMatrix[X + m_range, Y - m_range].ball != null && gameMatrix[X + m_range, Y - m_range].ball.ballType == ballType)
        {
            CloseNeighbors.Add(gameMatrix[X + m_range, Y - m_range].ball);
        }
    }

    private void CheckSpecialBalls ()
    {
        foreach (PieceBehaviour ball in Neighbors)
        {
            // Dynamite in the blast area has its SelectedAction called.
            if (ball.ballType == Balls.Dynamite) 
            {
                ball.SelectedAction();
            }
        }
    }

    private void FindHorizontalBalls (List<PieceBehaviour> balls, int currentRange)
    {
        Node[,] gameMatrix = BoardManager.instance.Matrix;
		// Matches use each active piece's own X and Y, not node.ball, so every scene piece that
		// reports that cell is added.
		List<PieceBehaviour> inGameBalls = GameObject.FindObjectsOfType<PieceBehaviour>().ToList();

        // Scan limits are clamped to the matrix's first dimension: X=2 with range 5 on a width of
        // 8 gives min 0 and max 7.
        int maxXNeighbor = X + currentRange <= gameMatrix.GetLength(0) - 1 ? X + currentRange : gameMatrix.GetLength(0) - 1;
        int minXNeighbor = X - currentRange >= 0 ? X - currentRange : 0;

        // Walks from the left limit up to X, then from the right limit down to X; both passes
        // include column X.
        for (int j = minXNeighbor; j <= X; j++)
        {
            Node node = gameMatrix[j, Y];

            // A cell counts only if it is busy and holds a ball whose type is not None.
            if (node.Busy && node.ball != null && node.ball.ballType != Balls.None)
			{
                foreach (PieceBehaviour pieceBehaviour in inGameBalls)
				{
                    if (pieceBehaviour.X == j && pieceBehaviour.Y == Y)
					{
                        Neighbors.Add(pieceBehaviour);
					}
				}
            }
        }

        for (int j = maxXNeighbor; j >= X; j--)
        {
            Node node = gameMatrix[j, Y];

            if (node.Busy && node.ball != null && node.ball.ballType != Balls.None)
			{
                foreach (PieceBehaviour pieceBehaviour in inGameBalls)
				{
                    if (pieceBehaviour.X == j && pieceBehaviour.Y == Y)
					{
                        Neighbors.Add(pieceBehaviour);
					}
				}
            }
        }
    }

    private void FindVerticalBalls (List<PieceBehaviour> balls, int currentRange)
    {
        Node[,] gameMatrix = BoardManager.instance.Matrix;
		List<PieceBehaviour> inGameBalls = GameObject.FindObjectsOfType<PieceBehaviour>().ToList();

        // Rows use the matrix's second dimension; the upper pass runs first, then the lower one.
        int maxYNeighbor = Y + currentRange <= gameMatrix.GetLength(1) - 1 ? Y + currentRange : gameMatrix.GetLength(1) - 1;
        int minYNeighbor = Y - currentRange >= 0 ? Y - currentRange : 0;

        for (int j = maxYNeighbor; j >= Y; j--)
        {
            Node node = gameMatrix[X, j];

            if (node.Busy && node.ball != null && node.ball.ballType != Balls.None)
			{
                foreach (PieceBehaviour pieceBehaviour in inGameBalls)
				{
                    if (pieceBehaviour.X == X && pieceBehaviour.Y == j)
					{
                        Neighbors.Add(pieceBehaviour);
					}
				}
            }
        }

        for (int j = minYNeighbor; j <= Y; j++)
        {
            Node node = gameMatrix[X, j];

            if (node.Busy && node.ball != null && node.ball.ballType != Balls.None)
			{
                foreach (PieceBehaviour pieceBehaviour in inGameBalls)
				{
                    if (pieceBehaviour.X == X && pieceBehaviour.Y == j)
					{
                        Neighbors.Add(pieceBehaviour);
					}
				}
            }
        }
    }

    private void FindDiagonalBalls (List<PieceBehaviour> balls, int currentRange)
    {
        Node[,] gameMatrix = BoardManager.instance.Matrix;
		List<PieceBehaviour> inGameBalls = GameObject.FindObjectsOfType<PieceBehaviour>().ToList();

        int maxYNeighbor = Y + currentRange <= gameMatrix.GetLength(1) - 1 ? Y + currentRange : gameMatrix.GetLength(1) - 1;
        int minYNeighbor = Y - currentRange >= 0 ? Y - currentRange : 0;

        int maxXNeighbor = X + currentRange <= gameMatrix.GetLength(0) - 1 ? X + currentRange : gameMatrix.GetLength(0) - 1;
        int minXNeighbor = X - currentRange >= 0 ? X - currentRange : 0;

        // Each of the four rays starts at the bomb's cell and stops as soon as either coordinate
        // passes its clamped limit: from X=1, Y=4 with range 2, the decreasing ray visits only
        // (1,4) and (0,3).
        for (int i = X, j = Y; i >= minXNeighbor && j >= minYNeighbor; i--, j--)
        {
			CheckCoordenates(gameMatrix, inGameBalls, i, j);
        }

        for (int i = X, j = Y; i >= minXNeighbor && j <= maxYNeighbor; i--, j++)
        {
			CheckCoordenates(gameMatrix, inGameBalls, i, j);
        }

        for (int i = X, j = Y; i <= maxXNeighbor && j <= maxYNeighbor; i++, j++)
        {
			CheckCoordenates(gameMatrix, inGameBalls, i, j);
        }

        for (int i = X, j = Y; i <= maxXNeighbor && j >= minYNeighbor; i++, j--)
        {
			CheckCoordenates(gameMatrix, inGameBalls, i, j);
        }
    }

	/// <summary>
	/// Used by the diagonal rays: adds every active piece at (i, j) when that node is busy with a
	/// ball whose type is not None.
	/// </summary>
	private void CheckCoordenates (Node[,] gameMatrix, List<PieceBehaviour> inGameBalls, int i, int j)
	{
        Node node = gameMatrix[i, j];

        if (node.Busy && node.ball != null && node.ball.ballType != Balls.None)
		{
            foreach (PieceBehaviour pieceBehaviour in inGameBalls)
			{
                if (pieceBehaviour.X == i && pieceBehaviour.Y == j)
				{
                    Neighbors.Add(pieceBehaviour);
				}
			}
        }
	}

    /// <summary>
    /// Rebuilding neighbors also triggers any Dynamite within reach through CheckSpecialBalls.
    /// </summary>
    public override void SelectedAction()
    {
        CheckNeighbors();
    }

    public override void DestroyAction()
    {
        // In a side quest, each destroyed bomb adds one to the special-collected progress.
        if(Manager.Instance.isSideQuest)
        {
            SideQuestManager.Instance.progressSpecialCollected += 1;
        }

        // Neighbors are rebuilt at destruction time, so the list matches the board as it stands
        // then.
        ReCheckNeighbors();
    }
}

/// <summary>
/// Inspector entry that pairs a ball type and a direction with the sprite used for that bomb.
/// </summary>
[Serializable]
public class BombsSprites
{
    public Sprite sprite;

    public Balls type;

    public BombDirection direction;
}
