/*
 * Drives the end-of-level screen. Start computes the total score, logs analytics and shows the
 * victory or defeat panel. On a win it also posts the score to PlayFab, may show an interstitial
 * ad and counts the win for rating. After short Invoke delays it moves the level's collected items
 * into the player's totals, saves them and animates the HUD. Update hides the character art while
 * the HUD's energy or crystal store is open. Each button handler plays a click sound, logs an
 * event and loads the next scene.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using com.adjust.sdk;
using System.Collections;
using System.Collections.Generic;

public class GameOverController : MonoBehaviour
{
	[Tooltip ( "Panel that will be instantiated if the player wins the game" )]
	public GameObject victoryPanel;
	public GameObject UiRoot;
	public GameObject Logo;
	public GameObject Flash;
	public GameObject containerFoto;
	[Tooltip ( "Panel that will be instantiated if the player loses the game" )]
	public GameObject defeatPanel;
	public GameObject pivotGameover;
	
	
	
	public GameObject talrodorGameOver;
	public GameObject talrodorVictory;

	public UILabel meScore;
	public GameObject meImage;

	public CollectedPanel victoryCollected;
	public CollectedPanel defeatCollected;

	private HudController m_hudController;
	private GameOverSounds m_sounds;
	
	private GameObject m_energyModal;
	private bool isFirstModalOpen;
	
	/// <summary>
	/// Awake runs before Start, so side-quest progress is updated and the per-level ad count is
	/// zeroed before any end-screen logic runs.
	/// </summary>
	private void Awake() {
		if(Manager.Instance.isSideQuest)
			SideQuestManager.Instance.UpdateProgress();
		
		Controller.ADS_PER_LEVEL = 0;
	}

	private void Start () 
	{
		m_sounds = FindObjectOfType <GameOverSounds> ();
		m_hudController = FindObjectOfType <HudController> ();
		
		// The score must be computed here, before setCorrectPanel and PostPlayFabScore read
		// SumScore. It also has to come before ResetTotalScore and the move counters are cleared
		// at the end of Start.
		Formulas.Instance.TotalScore ( Controller.LEFT_MOVES, Controller.TOTAL_MOVES );
		
		GoogleAnalyticsV3.instance.LogEvent ("GameOverScene", "Level" + Manager.Instance.CurrentLevel.ID.ToString(), Controller.IsVictorious ? "Win" : "Lose", 1);
		
		setCorrectPanel();

		if ( !Controller.IsVictorious )
		{
			m_sounds.Play (GameOverSoundsEnum.EnemyVictory);
		}
		else
		{
			GoogleAnalyticsV3.instance.LogEvent ("GameOverScene", "Level" + Manager.Instance.CurrentLevel.ID.ToString (), "Score", Mathf.RoundToInt ( Formulas.Instance.SumScore ));
			
			PostPlayFabScore();
			
			showInterstitial ();
			
			RatingController.Instance.IncrementVictory ();
		}

		// Mostra o tutorial de final de fase a primeira vez que o jogador acabar uma fase.
		if ( !PlayerPrefs.HasKey ( Controller.FIRST_TIME_GAME_OVER ) )
		{
			// Only the key's presence is checked, so an empty value is enough to mark that the
			// tutorial has been shown.
			PlayerPrefs.SetString ( Controller.FIRST_TIME_GAME_OVER, string.Empty );
			PlayerPrefs.Save ();

			// The tutorial prefab is loaded from Resources and parented under the scene's UIRoot
			// so it is drawn by the NGUI hierarchy.
			var tutorialPanel = NGUITools.AddChild ( FindObjectOfType <UIRoot> ().gameObject, Resources.Load <GameObject> ( "Tutorial/pnlTutorial" ) ).GetComponent <TutorialPanel> ();
			tutorialPanel.transform.Reset();
			tutorialPanel.StartLocalizedTutorial ( "TUTORIAL_GAME_OVER", () => { } );
		}

		// Invoke finds methods by their string name, so renaming updatePlayerInfo or
		// topElementsAnimation silently stops these calls.
		Invoke ("updatePlayerInfo", 0.1f);

		Invoke ( "topElementsAnimation", 1.0f );

		Formulas.Instance.ResetTotalScore ();
		
		// Cleared only after TotalScore has read them, so the next level starts counting from
		// zero.
		Controller.LEFT_MOVES = 0;
		Controller.TOTAL_MOVES = 0;
	}

	/// <summary>
	/// Runs every frame. The victory character is only shown or hidden on a win, while the defeat
	/// character is toggled in both outcomes.
	/// </summary>
	void Update()
	{
		if (m_hudController.IsEnergyOpen || m_hudController.IsCrystalOpen)
		{
			if (Controller.IsVictorious)
			{
				talrodorVictory.SetActive(false);
			}
			talrodorGameOver.SetActive(false);
		}
		else 
		{
			if (Controller.IsVictorious)
			{
				talrodorVictory.SetActive(true);
			}
			talrodorGameOver.SetActive(true);
		}
	}

	/// <summary>
	/// Adds each per-level collected count into its running total, zeroes the count so it is not
	/// added twice, then persists. Example: Keys 2 and KeysCollected 3 become Keys 5 and
	/// KeysCollected 0.
	/// </summary>
	private void updatePlayerInfo()
	{
		Manager.Instance.PlayerInformation.Keys += Manager.Instance.PlayerInformation.KeysCollected;
		Manager.Instance.PlayerInformation.Shoes += Manager.Instance.PlayerInformation.ShoesCollected;
		Manager.Instance.PlayerInformation.Dna1 += Manager.Instance.PlayerInformation.Dna1Collected;
		Manager.Instance.PlayerInformation.Dna2 += Manager.Instance.PlayerInformation.Dna2Collected;

		Manager.Instance.PlayerInformation.KeysCollected = 0;
		Manager.Instance.PlayerInformation.ShoesCollected = 0;
		Manager.Instance.PlayerInformation.Dna1Collected = 0;
		Manager.Instance.PlayerInformation.Dna2Collected = 0;

		DataController.Serialize ();
	}

	private void topElementsAnimation()
	{
		m_hudController.LoadHudAnimated ();
	}

	/// <summary>
	/// Players with the buyer or no-ads key never see an ad and do not advance the counter.
	/// Otherwise the stored count goes: missing to 1, 1 to 2, 2 to 3, then 3 back to 1 with a true
	/// result. Traced over wins, the ad shows on the 4th, 7th, 10th win and so on.
	/// </summary>
	private bool checkShowInterstitial()
	{
		if( PlayerPrefs.HasKey( "PlayerBuyer" ) || PlayerPrefs.HasKey( Controller.NO_ADS_KEY ) ) return false;

		string key = "VictoryTimes";
		int value = 3;
		if( !PlayerPrefs.HasKey( key ) )
		{
			PlayerPrefs.SetInt( key, 1 );
		}
		else
		{
			int victory = PlayerPrefs.GetInt( key );
			if( victory < value )
			{
				victory++;
				PlayerPrefs.SetInt( key, victory );
			}
			else
			{
				victory = 1;
				PlayerPrefs.SetInt( key, victory );
				return true;
			}
		}
		return false;
	}

	private void showInterstitial()
	{
		if( checkShowInterstitial() )
		{
			// The ad is shown first, then another is loaded so one is ready for the next
			// qualifying win.
			AdsManager.Instance.Show( AdNetwork.Revmob, null );
			AdsManager.Instance.Load( AdNetwork.Revmob );
		}
	}

	#region public
	/// <summary>
	/// On a win this may trigger an instant reward, sends a milestone event for levels 20, 40, 60
	/// and 80, and fills the victory panel with the score. If the player is logged into Facebook,
	/// it also sets their picture; on a loss only the defeat panel's labels are filled.
	/// </summary>
	private void setCorrectPanel()
	{
		if (Controller.IsVictorious)
		{
			// The reward fires only when the furthest level reached is one of the configured
			// reward levels.
			if ( Controller.GAME_CONFIGURATION.GIVE_LEVEL_REWARD.Contains ( Manager.Instance.PlayerInformation.FurtherLevelReached ) )
				JoysticketSDK.Instance.ShowInstantReward ();
			
			
			if (Manager.Instance.CurrentLevel.ID == 20)
			{
				AdjustEvent adjustEvent = new AdjustEvent("7fzb1z");
				Adjust.trackEvent(adjustEvent);	
			}
			else if (Manager.Instance.CurrentLevel.ID == 40)
			{
				AdjustEvent adjustEvent = new AdjustEvent("6xx6ag");
				Adjust.trackEvent(adjustEvent);	
			}			
			else if (Manager.Instance.CurrentLevel.ID == 60)
			{
				AdjustEvent adjustEvent = new AdjustEvent("fmefd9");
				Adjust.trackEvent(adjustEvent);	
			}	
			else if (Manager.Instance.CurrentLevel.ID == 80)
			{
				AdjustEvent adjustEvent = new AdjustEvent("lhdgvr");
				Adjust.trackEvent(adjustEvent);	
			}
			
			victoryPanel.SetActive(true);
			defeatPanel.SetActive (false);
			
			victoryCollected.UpdateCollectedLabels();

			meScore.text = System.Convert.ToInt32( Formulas.Instance.SumScore ).ToString();
			
			if( FB.IsLoggedIn )
			{
				// The sprite arrives through a callback, so the picture may appear after the panel
				// is already showing.
				FaceBookController.instance.GetPlayerSprite ( (sprite) => {
					meImage.GetComponent<UI2DSprite> ( ).sprite2D = sprite;
				});
			}
		}
		else
		{
			victoryPanel.SetActive(false);
			defeatPanel.SetActive (true);

			defeatCollected.UpdateCollectedLabels ();
		}

	}

	/// <summary>
	/// A replay costs energy. If DebitEnergy fails, the energy store is opened instead, on the
	/// HudController found on an object named pnl_Top, which must exist in the scene.
	/// </summary>
	public void ReplayButtonClick()
	{
		m_sounds.Play (GameOverSoundsEnum.ButtonSound);
		
		if ( Manager.Instance.DebitEnergy() )
		{	
			GoogleAnalyticsV3.instance.LogEvent ("GameOverScene", "Level" + Manager.Instance.CurrentLevel.ID.ToString (), "Restart", 1);
			
			// Collected items are cleared before the game scene reloads so the replay starts with
			// empty counts.
			Manager.Instance.ResetCollected ();

			LoadSceneAsync.LoadAsync ( SceneNames.GameScene, true );
		}
		else
		{
			GameObject.Find("pnl_Top").GetComponent<HudController>().OpenStoreEnergia ();
			GameObject.Find("pnl_Top").GetComponent<HudController>().DesableHeros ();
		}
	}
	
	public void ShareButtonClick()
	{
		AdjustEvent adjustEvent = new AdjustEvent("bh4zf6");
		Adjust.trackEvent(adjustEvent);	
		try
		{
			
			if(FB.IsLoggedIn){				
				Flash.SetActive(true);				
			}
			
			Logo.SetActive(true);
			
			m_sounds.Play (GameOverSoundsEnum.ButtonSound);
			
			FaceBookController.instance.Share();
			
		}
		catch (System.Exception)
		{
			throw;
		}
	}

	public void OkButtonClick()
	{
		m_sounds.Play (GameOverSoundsEnum.ButtonSound);

		// Keys here already include this level's collected keys once updatePlayerInfo has run. Any
		// keys route the player to the wardrobe, and none route them to the map.
		if ( Manager.Instance.PlayerInformation.Keys > 0 )
		{
			GoogleAnalyticsV3.instance.LogEvent ("GameOverScene", "Level" + Manager.Instance.CurrentLevel.ID.ToString (), "Ok_Wardrobe", 1);
			
			LoadSceneAsync.LoadAsync ( SceneNames.WardrobeScene, false );
		}
		else
		{
			GoogleAnalyticsV3.instance.LogEvent ("GameOverScene", "Level" + Manager.Instance.CurrentLevel.ID.ToString (), "Ok_Map", 1);
			
			LoadSceneAsync.LoadAsync ( SceneNames.MapScene, false );
		}
	}
	
	public void KeyButonClick()
	{
		m_sounds.Play (GameOverSoundsEnum.ButtonSound);
		GoogleAnalyticsV3.instance.LogEvent ("GameOverScene", "Level" + Manager.Instance.CurrentLevel.ID.ToString (), "Ok_Wardrobe", 1);
		
		LoadSceneAsync.LoadAsync ( SceneNames.WardrobeScene, false );
	}
	
	public void MapButtonClick()
	{
		m_sounds.Play (GameOverSoundsEnum.ButtonSound);
		
		GoogleAnalyticsV3.instance.LogEvent ("GameOverScene", "Level" + Manager.Instance.CurrentLevel.ID.ToString (), "Ok_Map", 1);
		
		LoadSceneAsync.LoadAsync ( SceneNames.MapScene, false );
	}
	
	public void ShareEveryPlay()
	{
		// Playback only runs when recording was enabled for this session.
		if (Manager.Everyplay_Record)
		{
			GoogleAnalyticsV3.instance.LogEvent ("GameOverScene", "Level" + Manager.Instance.CurrentLevel.ID.ToString (), "Everyplay", 1);
			Everyplay.PlayLastRecording ();
		}
	}
	#endregion
	#region private


	private IEnumerator StopEveryplay()
	{
		// Waits three seconds before stopping the recording.
		yield return new WaitForSeconds ( 3f );
		
		if (Manager.Everyplay_Record)
		{
			Everyplay.StopRecording ();
		}
	}

	private void PostPlayFabScore()
	{
		
		// Posts only for Facebook-logged-in players with a positive rounded score. Example: level
		// 12 with SumScore 1530.4 sends {"Level12": 1530}.
		if (FB.IsLoggedIn) {
			var score = Mathf.RoundToInt( Formulas.Instance.SumScore ); 

			if ( score > 0 )
			{
				var stats = new Dictionary<string, int>();
				stats.Add ( "Level" + Manager.Instance.CurrentLevel.ID.ToString (), Mathf.RoundToInt( Formulas.Instance.SumScore ) );
				
				storeStats ( stats );
			}
		}
		
	}
	
	private void storeStats(Dictionary<string, int> stats){
		
		var request = new UpdateUserStatisticsRequest();
		request.UserStatistics = stats;
		
		// Both callbacks are empty, so neither success nor failure changes anything in the scene.
		PlayFabClientAPI.UpdateUserStatistics(request, StatsUpdated, OnPlayFabError, null);
		
		
		
	}
	
	private void StatsUpdated(UpdateUserStatisticsResult result){
	}

	private void OnPlayFabError(PlayFabError error){
		//Failed.
	}

	#endregion
}
