/*
 * Drives the in-game HUD. Each frame it refreshes the combo label and opens the pause modal on
 * Escape; it also opens and closes the no-more-moves modal. Pausing saves the board state, sets it
 * to Paused and freezes time, and UnpauseGame restores both. m_gameOver blocks a second more-moves
 * opening until CloseMoreMovesModal clears it.
 */
using UnityEngine;
using System.Collections;

public class GameHudManager : MonoBehaviour
{
	[Tooltip("Gameobject of Pause Modal in the scene")]
	public GameObject PauseModal;
	[Tooltip("Gameobject of More Moves Modal in the scene")]
	public GameObject MoreMovesModal;

	public SelectPieces m_selectPieces;

	public UIPanel pnlTopHud;

	public TweenScale ballMovesTweener;
	public UITweener tweenCombo;
	public float previousCombo;
	public UILabel lblCombo;
	public bool OpenModalPause;
	bool m_gameOver;
	bool m_focus = true;
	EventDelegate callback;
	BoardState m_previousBoardState;

	void Start()
	{
		m_selectPieces = FindObjectOfType<SelectPieces>();
		callback = new EventDelegate (this, "ModalPause");
	}

	void Update()
	{
		float combo = Formulas.Instance.GetComboModifier(m_selectPieces.BallSelected);
		// The tween replays only on a changed combo of at least the simple modifier; a lower combo
		// resets previousCombo to -1, so the next valid combo replays even if equal to an earlier
		// one.
		if(previousCombo != combo && combo >= Controller.BALL_MODIFIERS[BallModifiers.simple])
		{
			previousCombo = combo; 
			tweenCombo.ResetToBeginning();
			tweenCombo.PlayForward();
			lblCombo.text = combo + "x";
		}else if (combo < Controller.BALL_MODIFIERS[BallModifiers.simple])
		{
			previousCombo = -1;
			lblCombo.text = string.Empty;
		}
		if(Input.GetKeyDown(KeyCode.Escape) && !OpenModalPause )
		{
			OnPauseButtonClick();
		}
	}

	public void OnPauseButtonClick()
	{
		// Pausing works only while the board awaits the player, yet the analytics event fires even
		// when the modal is already open.
		if(BoardManager.instance.BoardState != BoardState.AwaitingPlayer)
			return;
		if(!PauseModal.activeSelf){
            GameSoundManager.instance.PlayDefaultSound(GameSceneSounds.buttonClick);
            pauseGame();
		}
			AnalyticsManager.Instance.CreateEvent("Pause");
	}

	private void pauseGame()
	{
		m_previousBoardState = BoardManager.instance.BoardState;
		BoardManager.instance.BoardState = BoardState.Paused;
		// ModalPause runs when the open tween ends, setting OpenModalPause, and removes itself so
		// callbacks don't stack across pauses.
		PauseModal.GetComponent<TweenScale>().AddOnFinished(callback);
		Time.timeScale = 0;
		PauseModal.GetComponent<TweenScale>().ResetToBeginning();
		PauseModal.GetComponent<TweenScale>().PlayForward();
		PauseModal.SetActive(true);
	}

	void ModalPause()
	{
		PauseModal.GetComponent<TweenScale>().RemoveOnFinished(callback);
		OpenModalPause = true;
	}
	public void UnpauseGame()
	{
		BoardManager.instance.BoardState = m_previousBoardState;
		Time.timeScale = 1f;
		PauseModal.SetActive(false);
	}

	public void OpenMoreMovesModal()
	{
		if(!MoreMovesModal.activeSelf && !m_gameOver)
		{
			m_gameOver = true;
			StartCoroutine(OpenMoreMovesRoutine());
		}
	}

	IEnumerator OpenMoreMovesRoutine()
	{
		// WaitForSeconds runs on scaled time, so this delay stalls while the game is paused.
		yield return new WaitForSeconds(1f);
		if(!PlayerPrefs.HasKey(Controller.MOVES_INDICATOR_KEY))
		{
			PlayerPrefs.SetString(Controller.MOVES_INDICATOR_KEY, string.Empty);
			TutorialPanel tutorial = NGUITools.AddChild(FindObjectOfType<UIRoot>().gameObject, Resources.Load<GameObject>("Tutorial/pnlTutorial")).GetComponent<TutorialPanel>();
			tutorial.transform.Reset();
			pnlTopHud.depth = GameObject.FindGameObjectWithTag("Tutorial").GetComponent<UIPanel>().depth + 1;
			ballMovesTweener.enabled = true;
			tutorial.StartLocalizedTutorial("TUTORIAL_MOVES_INDICATOR", () =>{
				pnlTopHud.depth = GameObject.FindGameObjectWithTag("Tutorial").GetComponent<UIPanel>().depth - 1;
				ballMovesTweener.enabled = false;
				GameSoundManager.instance.PlayDefaultSound(GameSceneSounds.EnemyVictory);
				MoreMovesModal.SetActive(true);
				MoreMovesModal.GetComponent<NoMoreMovesModal>().SetModalInfo(true);
			});
		}else{
             GameSoundManager.instance.PlayDefaultSound(GameSceneSounds.EnemyVictory);
			MoreMovesModal.SetActive(true);
			MoreMovesModal.GetComponent<NoMoreMovesModal>().SetModalInfo();
		}
	}

	/// <summary>
	/// m_focus holds the previous focus, so a pause is attempted only when the app had focus before
	/// this change.
	/// </summary>
	public void OnApplicationFocus(bool focus)
	{
		if(m_focus)
			OnPauseButtonClick();
		m_focus = focus;
	}
	public void CloseMoreMovesModal()
	{
		MoreMovesModal.SetActive(false);
		m_gameOver = false;
	}
}
