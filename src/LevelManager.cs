using UnityEngine;
using System.Collections;
using System.Linq;

/// <summary>
/// Starts the level once the board is loaded, and closes it when the board ends a won turn.
/// </summary>
public class LevelManager : MonoBehaviour
{
    private bool m_started;
    private bool m_ended;

    /// <summary>
    /// Without an intro text the level starts as soon as the map is loaded; with one, the intro
    /// tutorial's close calls StartLevel.
    /// </summary>
    void Update()
    {
        BoardManager board = BoardManager.instance;
        if (!m_started && !board.HasTutorial && board.BoardState == BoardState.Initializing)
            StartLevel();

        if (!m_ended && Controller.IsVictorious && board.BoardState == BoardState.GameOver)
            StartCoroutine(Victory());
    }

    /// <summary>
    /// The level's enemies take their slots and the player gets the board. A win from the last level
    /// is cleared here too, since the board may not have run its Initializing step yet.
    /// </summary>
    public void StartLevel()
    {
        m_started = true;
        Controller.IsVictorious = false;
        if (Manager.Instance.CurrentLevel.Enemies != null)
            BoardManager.instance.DamageManager.InitializeStage(Manager.Instance.CurrentLevel.Enemies);
        BoardManager.instance.BoardState = BoardState.AwaitingPlayer;
    }

    /// <summary>
    /// The stage becomes owned and the next one unlocked before the game over scene reads them.
    /// </summary>
    private IEnumerator Victory()
    {
        m_ended = true;
        BoardManager board = BoardManager.instance;
        board.GameResult = GameplayResult.Victory;

        int id = Manager.Instance.CurrentLevel.ID;
        Manager.Instance.PlayerInformation.StageData.First(x => x.ID == id).Status = StageStatus.owned;
        StageData next = Manager.Instance.PlayerInformation.StageData.FirstOrDefault(x => x.ID == id + 1);
        if (next != null && next.Status == StageStatus.locked)
            next.Status = StageStatus.unlocked;

        board.GameSoundManager.PlayDefaultSound(GameSceneSounds.HeroVictory);
        foreach (PieceBehaviour piece in board.PieceBehaviours)
            piece.GameOver();

        yield return new WaitForSeconds(2f);
        LoadSceneAsync.LoadAsync(SceneNames.GameOverScene, false);
    }
}
