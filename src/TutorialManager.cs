using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The tutorial hand (prefab Game/Tutorial/hand). It walks the path the player must drag and dims the
/// pieces off the path until the player makes a valid chain.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static TutorialManager instance;

    private const float STEP_DURATION = 0.5f;

    private int[,] m_mask;

    /// <summary>
    /// path holds world positions in step order; mask[column, row] is 1 on the cells off the path.
    /// </summary>
    public void StartPathAnimation(List<Vector2> path, int[,] mask)
    {
        instance = this;
        m_mask = mask;
        StartCoroutine(Walk(path));
    }

    /// <summary>
    /// The chain's release then broadcasts EnableByType, which lights the dimmed pieces again.
    /// </summary>
    public void OnPlayerAction()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Dimming is applied again on every frame the board awaits the player, because each released
    /// chain lights every piece.
    /// </summary>
    void Update()
    {
        if (BoardManager.instance.BoardState != BoardState.AwaitingPlayer)
            return;

        for (int x = 0; x < m_mask.GetLength(0); x++)
        {
            for (int y = 0; y < m_mask.GetLength(1); y++)
            {
                if (m_mask[x, y] == 1 && BoardManager.instance.Matrix[x, y].ball != null)
                    BoardManager.instance.Matrix[x, y].ball.HideByTutorial();
            }
        }
    }

    private IEnumerator Walk(List<Vector2> path)
    {
        while (true)
        {
            transform.position = path[0];
            for (int i = 1; i < path.Count; i++)
                yield return StartCoroutine(transform.Move(path[i], STEP_DURATION));
            yield return new WaitForSeconds(STEP_DURATION);
        }
    }
}
