using UnityEngine;

/// <summary>
/// Pause modal. Shows level info, toggles music and sound, retries or gives up, and closes with a
/// reverse tween.
/// </summary>
public class PauseModalBehaviour : MonoBehaviour
{
	/// <summary>
	/// Label of how much energy the player has right now compared to the total of energy
	/// </summary>
	[Tooltip("Label of how much energy the player has right now compared to the total of energy")]
	public UILabel energyQttLabel;
	[Tooltip("Label of how much energy the player has right now compared to the total of energy")]
	public UILabel stageName;
	public GameObject audioDisable;
	public GameObject musicDisable;
	private GameHudManager m_HudManager;
	public LevelManager levelManager;
	public AudioClip buttonClick;
	private UITweener m_tween;
	EventDelegate callback;
	public TweenScale m_tweenScale;
	public TweenAlpha m_tweenAlpha;
	private EventDelegate m_tweenCallback;


	private void Start()
	{
		m_HudManager = FindObjectOfType<GameHudManager>();
		m_tween = GetComponent<UITweener>();
		energyQttLabel.text = Manager.Instance.CurrentLevel.EnergyCost.ToString();
		stageName.text = Manager.Instance.CurrentLevel.Title;
		CheckAudiosStatus();
		// These are string-named delegates, so renaming Callback or deactivateObject breaks them
		// without a compile error.
		callback = new EventDelegate(this, "Callback");
		m_tweenCallback = new EventDelegate(this, "deactivateObject");

	}

	void OnEnable()
	{
		// m_tween is set in Start, so it is null if OnEnable runs first. The guard skips it then.
		if(m_tween != null)
		{
            m_tween.PlayForward();
		}
		m_tweenScale.PlayForward();
		m_tweenAlpha.PlayForward();
		// Each enable pushes a new CloseModal handler onto BackButtonPause's stack.
		AddCloseEvent();
	}

	/// <summary>
	/// Checks the audios status.
	/// Used to check if im muted audios are on, to update the icon accordingly
	/// </summary>
	private void CheckAudiosStatus()
	{
		audioDisable.SetActive(AudioController.Instance.IsSoundMuted);
		musicDisable.SetActive(AudioController.Instance.IsMusicMuted);
	}

	public void CloseModal()
	{
		GoogleAnalyticsV3.instance.LogEvent("Button", "PauseModal", "Close", 1);
		AudioController.Instance.Play(buttonClick, AudioController.SoundType.SoundEffect2D, 
		                              1f, false, true, 0.0f, 1f); 
		m_tweenScale.PlayReverse();
		m_tweenAlpha.PlayReverse();
		// Unpausing waits until the scale tween finishes reversing, in deactivateObject.
		m_tweenScale.AddOnFinished(m_tweenCallback);
		BackButtonController.Instance.RemoveItem();
	}
	void deactivateObject()
	{
		// Clearing OpenModalPause hands Escape back to GameHudManager.
		FindObjectOfType<GameHudManager>().OpenModalPause = false;
		m_tweenScale.RemoveOnFinished(m_tweenCallback);
		m_HudManager.UnpauseGame();
	}

	void Callback()
	{
		m_tween.RemoveOnFinished(callback);
		gameObject.SetActive(false);
		m_HudManager.UnpauseGame();
	}

	/// <summary>
	/// Raises the retry level click event. 
	/// It will reset all the objectives progress and will try to reload the scene, in case that the
	/// player has energy to do it.
	/// </summary>
	public void OnRetryLevelClick()
	{
		AudioController.Instance.Play(buttonClick, AudioController.SoundType.SoundEffect2D, 
		                              1f, false, true, 0.0f, 1f); 
		// Objective progress is reset only when energy was debited. Otherwise the energy modal
		// opens over the paused game, and its close handler is pushed onto the back-button stack.
		if(Manager.Instance.DebitEnergy())
		{
			// Time scale must be restored before loading, because pauseGame set it to 0.
			Time.timeScale = 1;

			foreach(Objective obj in Manager.Instance.CurrentLevel.Objectives){
				obj.currentProgress = 0;
			}
			LoadSceneAsync.LoadAsync(SceneNames.GameScene,true);
			GoogleAnalyticsV3.instance.LogEvent("Gameplay", "Level"+ Manager.Instance.CurrentLevel.ID, "Retry", 1);
		}else
		{
			BoardManager.instance.GameSoundManager.PlayDefaultSound(GameSceneSounds.NoMoreMoves);
			GameObject enrgyObj = NGUITools.AddChild(FindObjectOfType<UIRoot>().gameObject, 
				                                        Resources.Load<GameObject>("Modais/pnl_ModalEnergia"));
			enrgyObj.GetComponent<CloseController>().isGame = true;

			BackButtonPause backGame = FindObjectOfType<BackButtonPause>();
			if(backGame != null)
				backGame.backButtonList.Add(new EventDelegate(enrgyObj.GetComponent<CloseController>(), "CloseModal"));
		}
	}
	
	/// <summary>
	/// Raises the give up click event. It will load the game over scene as a player looser
	/// </summary>
	public void OnGiveUpClick()
	{
		// Restores the time scale that pauseGame set to 0.
		Time.timeScale = 1;
		AudioController.Instance.Play(buttonClick, AudioController.SoundType.SoundEffect2D, 
		                              1f, false, true, 0.0f, 1f); 
		Controller.IsVictorious = false;
		GoogleAnalyticsV3.instance.LogEvent("Gameplay", "Level"+ Manager.Instance.CurrentLevel.ID, "GiveUp", 1);
		LoadSceneAsync.LoadAsync(SceneNames.GameOverScene, false);
	}
	
	/// <summary>
	/// Raises the music click event.
	/// </summary>

	public void OnMusicClick()
	{
		AudioController.Instance.Play(buttonClick, AudioController.SoundType.SoundEffect2D, 
		                              1f, false, true, 0.0f, 1f); 
		if(!AudioController.Instance.IsMusicMuted)
		{
			AudioController.Instance.MuteMusic();
		}else
		{
			AudioController.Instance.UnMuteMusic();
		}
		// Logs the mute state after the toggle.
		GoogleAnalyticsV3.instance.LogEvent("Options", "Music Muted", AudioController.Instance.IsMusicMuted.ToString(), 1);
		CheckAudiosStatus();
	}

	/// <summary>
	/// Raises the sound click event.
	/// </summary>
	public void OnSoundClick()
	{
		AudioController.Instance.Play(buttonClick, AudioController.SoundType.SoundEffect2D, 
		                              1f, false, true, 0.0f, 1f); 
		if(!AudioController.Instance.IsSoundMuted)
		{
			AudioController.Instance.MuteSounds();
		}else
		{
			AudioController.Instance.UnMuteSounds();
		}
		GoogleAnalyticsV3.instance.LogEvent("Options", "SFX Muted", AudioController.Instance.IsSoundMuted.ToString(), 1);
		CheckAudiosStatus();
	}

	public void AddCloseEvent()
	{
		BackButtonPause backGame = FindObjectOfType<BackButtonPause>();
		if(backGame != null)
			backGame.backButtonList.Add(new EventDelegate(this, "CloseModal"));
	}
}
