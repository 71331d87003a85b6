using UnityEngine;
using System.Collections.Generic;
using com.adjust.sdk;

/// <summary>
/// Shown when moves run out. It offers extra moves for crystals, for a rewarded video, or free when
/// the no-ads key is set. Closing goes to game over.
/// </summary>
public class NoMoreMovesModal : MonoBehaviour
{
	[Tooltip("Name of this level")]
	public UILabel levelTittle;
	[Tooltip("All 2d sprite components of the current objectives of the scene")]
	public List<UI2DSprite> objectiveImages;
	[Tooltip("All 2d sprite components of the green check if the objective is completed")]
	public List<UI2DSprite> checkImages;
	[Tooltip("All 2d sprite components of the green check if the objective is completed")]
	public List<UILabel> missingLabels;
	public List<GameObject> objectiveTiles;
	[Tooltip("Label component of how many moves the player will get")]
	public UILabel extraMoves;
	[Tooltip("Label component of how many moves the player will get if he watches a video ad")]
	public UILabel extraMovesAds;
	[Tooltip("Label component of price value for buying extra moves")]
	public UILabel priceExtraMoves;
	[Tooltip("Label component of price value for lucky chance")]
	public UILabel priceLuckyChance;
	[Tooltip("Image of when the objective is completed")]
	public Sprite completedImage;
    [SerializeField] private GameObject m_mageObject;

	[Tooltip("Sprite 2d ngui component of ads video button")]
	public BoxCollider videoWidget;
	[Tooltip("Gameobject of the more moves free button")]
	public GameObject freeMoves;

	private GameHudManager m_hudManager;
	private ObjectiveManager m_objectiveManager;
	private GameSoundManager m_gameSoundManager;

	private void Start(){
		m_hudManager = FindObjectOfType<GameHudManager>();
		m_objectiveManager = FindObjectOfType<ObjectiveManager>();
		m_gameSoundManager = FindObjectOfType<GameSoundManager>();
		// Runs only the first time this modal starts. The tutorial credits the extra moves itself
		// when it ends.
		if(!PlayerPrefs.HasKey(Controller.NO_MORE_MOVES_KEY))
		{
			PlayerPrefs.SetString(Controller.NO_MORE_MOVES_KEY, string.Empty);
			TutorialPanel tutorial = NGUITools.AddChild(FindObjectOfType<UIRoot>().gameObject, Resources.Load<GameObject>("Tutorial/pnlTutorial")).GetComponent<TutorialPanel>();
			tutorial.transform.Reset();
			tutorial.StartTutorial(Localization.Get("TUTORIAL_NO_MORE_MOVES"), () =>{
				CredityMoreMoves();
			});
		}

	}

	/// <summary>
	/// Sets the modal UI with the correct information
	/// </summary>
	public void SetModalInfo(bool isTutorial = false)
	{
		levelTittle.text = Manager.Instance.CurrentLevel.Title;

		// Only one- and two-objective layouts are set here. Any other count keeps the tiles where
		// the scene placed them, which assumes three entries in objectiveTiles.
		switch(Manager.Instance.CurrentLevel.Objectives.Count)
		{
			case 1:
				objectiveTiles[1].SetActive(false);
				objectiveTiles[2].SetActive(false);
				objectiveTiles[0].transform.localPosition = new Vector3(0f, 86f, transform.position.z);
				break;
			case 2:
				objectiveTiles[2].SetActive(false);
				objectiveTiles[0].transform.localPosition = new Vector3(-137.9f, 80f, transform.position.z);
				objectiveTiles[1].transform.localPosition = new Vector3(119.03f, 90f, transform.position.z);
				break;
		}

		// objectiveImages, checkImages and missingLabels must each have at least as many entries
		// as the level has objectives.
		for(int i = 0 ; i < Manager.Instance.CurrentLevel.Objectives.Count; i++)
		{
			objectiveImages[i].sprite2D = Manager.Instance.CurrentLevel.Objectives[i].Image;
			if(Manager.Instance.CurrentLevel.Objectives[i].IsComplete)
			{
				checkImages[i].sprite2D = completedImage;
				missingLabels[i].text = string.Empty;
			}else{
				checkImages[i].sprite2D = null;
				// Shows the progress still needed: needed 20 and current 14 gives "6".
				missingLabels[i].text = (Manager.Instance.CurrentLevel.Objectives[i].neededProgress - Manager.Instance.CurrentLevel.Objectives[i].currentProgress).ToString();
			}
		}
		extraMoves.text = "+" + Controller.GAME_CONFIGURATION.EXTRA_MOVES;
		extraMovesAds.text = "+" + Controller.GAME_CONFIGURATION.EXTRA_MOVES_ADS;
		priceLuckyChance.text = Controller.LUCKY_CHANCE_COST+"";
		priceExtraMoves.text = Controller.GAME_CONFIGURATION.EXTRA_MOVES_COST+"";
		// With NO_ADS_KEY set, the free button is shown instead of the video button. Both are
		// shown only while ADS_PER_LEVEL is below TOTAL_ADS_PER_LEVEL. For example, with a limit
		// of 2, they disappear after two uses.
		if(PlayerPrefs.HasKey(Controller.NO_ADS_KEY))
		{
			freeMoves.SetActive(Controller.ADS_PER_LEVEL < Controller.GAME_CONFIGURATION.TOTAL_ADS_PER_LEVEL);
		}else{
			videoWidget.gameObject.SetActive(AdsManager.Instance.IsAvaible(AdNetwork.Heyzapp) 
			                                 && Controller.ADS_PER_LEVEL < Controller.GAME_CONFIGURATION.TOTAL_ADS_PER_LEVEL);
		}
        // The mage is hidden when the modal opens from the tutorial.
        m_mageObject.SetActive(!isTutorial);

	}

	/// <summary>
	/// When the close button is clicked. Load the game over scene to move the player
	/// </summary>
	public void OnCloseClick()
	{
		Controller.IsVictorious = false;
		LoadSceneAsync.LoadAsync(SceneNames.GameOverScene, false);
	}
	/// <summary>
	/// Credity the more moves without any consequence
	/// </summary>
	public void CredityMoreMoves(){
		m_objectiveManager.MovementsLeft += Controller.GAME_CONFIGURATION.EXTRA_MOVES;
		FindObjectOfType<WarnLowMoves>().CancelWarnAnimation();
		// This is a string-named Invoke, delayed by 1 second of scaled time. Renaming unlockBoard
		// breaks it without a compile error.
		Invoke("unlockBoard", 1);
		m_hudManager.CloseMoreMovesModal();
	}

	/// <summary>
	/// Raises the more moves click event.
	/// Debit the moves from the user, in case that he has the currency, otherwise
	/// he will get an popup that we should buy the currency.
	/// </summary>
	public void MoreMovesClick()
	{
		// On a failed debit, no moves are credited and the crystal modal opens instead.
		if (Manager.Instance.DebitCrystal (Controller.GAME_CONFIGURATION.EXTRA_MOVES_COST)) {
			CredityMoreMoves();
		}else{
			Manager.Instance.OpenCrystalModal();
		}

	}
	/// <summary>
	/// Add the free extra moves without showing a video ad
	/// </summary>
	public void MoreMovesWithoutAds()
	{
		m_objectiveManager.MovementsLeft += Controller.GAME_CONFIGURATION.EXTRA_MOVES_ADS;
		FindObjectOfType<WarnLowMoves>().CancelWarnAnimation();
		// Free moves count against the same per-level limit as watched videos.
		Controller.ADS_PER_LEVEL++;
		Invoke("unlockBoard", 1);
		m_hudManager.CloseMoreMovesModal();
	}

	/// <summary>
	/// Add the more moves with an free video ad
	/// </summary>
	public void MoreMovesAds()
	{
		bool hasWatched = false;
		if (AdsManager.Instance.IsAvaible (AdNetwork.Heyzapp)) {
			// The ad counter is raised and all audio muted as soon as the ad is shown, before the
			// result is known. The next ad is loaded right away.
			Controller.ADS_PER_LEVEL++;
			AdsManager.Instance.Show (AdNetwork.Heyzapp, null);
			videoWidget.gameObject.SetActive (false);
			AudioController.Instance.MuteAll ();
			AdsManager.Instance.Load (AdNetwork.Heyzapp);
		}
		// Moves are granted only on "hide" after "incentivized_result_complete" has set
		// hasWatched. If the ad closes without completing, nothing is granted; "hide" unmutes the
		// audio either way.
		HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag) {
			if (adState.Equals ("incentivized_result_complete")) {
				hasWatched = true;
				AdjustEvent adjustEvent = new AdjustEvent ("ADJUST_EVENT_TOKEN");
				Adjust.trackEvent (adjustEvent);
				AudioController.Instance.UnMuteAll();
			}
			if (adState.Equals ("hide")) {
				if (hasWatched) {

					m_objectiveManager.MovementsLeft += Controller.GAME_CONFIGURATION.EXTRA_MOVES_ADS;
					Invoke ("unlockBoard", 1);
					m_hudManager.CloseMoreMovesModal ();
				}
				AudioController.Instance.UnMuteAll ();
			}

		};
		HZIncentivizedAd.setDisplayListener (listener);
	}

	void unlockBoard()
	{
		print("Unlock board");
		// Lets the player make moves again.
		BoardManager.instance.BoardState = BoardState.AwaitingPlayer;
	}

	/// <summary>
	/// Raises the lucky chance click event.
	/// Debits the lucky chance cost from the player's shoes, if they have that many
	/// </summary>
	public void LuckyChanceClick()
	{
		if (Manager.Instance.PlayerInformation.Shoes >= Controller.LUCKY_CHANCE_COST)
			Manager.Instance.PlayerInformation.Shoes -= Controller.LUCKY_CHANCE_COST;
	}
}
