/*
 * Drives the social panel: Facebook login and logout, rewarded friend invites, and cloud save and
 * restore. changeLabelConnected keeps the connect label and the save and restore buttons in step
 * with login. Save uploads and shows a localized result panel. Restore only records the callback's
 * result, and Update applies it on the next frame by updating user data and loading the map scene.
 * Closing waits for the panel's tween to finish before disabling the object.
 */
using UnityEngine;

public class SocialController : MonoBehaviour 
{
	public AudioClip buttonClick;
	public UILabel			connectLabel;
	public UIButton			saveGame;
	public UIButton			restoreGame;
	private EventDelegate	m_callback;
	private UITweener		m_tweener;
	private bool 			m_isLogged;
	public GameObject loading;
	private bool m_restoreReceived = false;
	private bool m_success;
	private string m_data;

	void Start()
	{
		if( Controller.IsFacebookLogin || FB.IsLoggedIn )
		{
			changeLabelConnected( true );			
		}
		else
		{
			changeLabelConnected( false );
		}	

		m_tweener = GetComponent<UITweener>();
		// The delegate refers to _onCloseCompleted by name, so that method must keep its name.
		m_callback = new EventDelegate( this, "_onCloseCompleted" );
	}
	
	void OnEnable()
	{
		// m_isLogged follows only FB.IsLoggedIn, while the label also counts
		// Controller.IsFacebookLogin. OnLoginWithFacebook branches on m_isLogged.
		m_isLogged = FB.IsLoggedIn;		
		if( Controller.IsFacebookLogin || FB.IsLoggedIn )
		{
			changeLabelConnected(true);
		}	
		
		// Each enable adds another Close delegate to the back-button list.
		BackButtonController.Instance.backButtonList.Add(new EventDelegate(gameObject.GetComponent<CloseController>(), "Close"));
	}
	
	public void OnCloseClick()
	{
		GoogleAnalyticsV3.instance.LogEvent("Button", "SocialModal", "Close",1);
		AudioController.Instance.Play(buttonClick, AudioController.SoundType.SoundEffect2D, 1.0f, false, false, 0.0f, 1.0f);
		// Only queues _onCloseCompleted for when the tween next finishes; the panel is disabled
		// then, not here.
		m_tweener.AddOnFinished( m_callback );		
	}
	
	private void _onCloseCompleted()
	{
		// Removed first so the callback runs once per close.
		m_tweener.RemoveOnFinished( m_callback );
		gameObject.GetComponent<EnableController> ().Disable ();
	}

	public void OnLoginWithFacebook()
	{
		AudioController.Instance.Play(buttonClick, AudioController.SoundType.SoundEffect2D, 1.0f, false, false, 0.0f, 1.0f);
		if(FaceBookController.instance == null)
		{
			Debug.Log("\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n -  Facebook nulo!!");
			return;
		}

		// The same button toggles: it logs in when not logged in and logs out otherwise.
		if( !m_isLogged )
		{
			FaceBookController.instance.Login( (bool loggedIn ) => 
			                                  {
				                                	m_isLogged = loggedIn;
				                                	changeLabelConnected( m_isLogged );
			
				                                	// Cloud sync is initialized with the access token
				                                	// whatever loggedIn reports.
				                                	DataSyncAWS.instance.InitWithFacebook( FB.AccessToken );
			                                  	}
			);
		}
		else
		{
			FaceBookController.instance.Logout();
			m_isLogged = false;	
			changeLabelConnected( m_isLogged );
		}
	}

	public void InviteFriends()
	{
		FaceBookController.instance.Invite( _onInvite );
	}

	private void _onInvite( int numInvite)
	{
		// The panel and the reward are given only when CheckInviteRewardTime allows them.
		if (Controller.CheckInviteRewardTime ()) 
		{
			GameObject invitePanel = NGUITools.AddChild ((FindObjectOfType (typeof(UIRoot)) as UIRoot).gameObject, Resources.Load<GameObject> ("Invite/pnl_InviteConcluded"));
			
			InviteModalBehaviour behaviour = invitePanel.GetComponent<InviteModalBehaviour> ();
			behaviour.SetInfo (numInvite);
			
			// Five Dna1 per invited friend, so 3 invites add 15.
			int amt = (numInvite * 5);
			Manager.Instance.PlayerInformation.Dna1 += amt;
		}
		
	}

	public void OnSaveInServer() 
	{
		AudioController.Instance.Play(buttonClick, AudioController.SoundType.SoundEffect2D, 1.0f, false, false, 0.0f, 1.0f);

		//save game
		loading.SetActive(true);
		// The loading overlay stays up until the upload callback, whose flag picks the success or
		// failure text.
		DataController.UploadData((e) => {

			loading.SetActive(false);
			TutorialPanel tutorialPanel = NGUITools.AddChild((FindObjectOfType(typeof(UIRoot)) as UIRoot).gameObject, (Resources.Load<GameObject>("Tutorial/pnlTutorial"))).GetComponent<TutorialPanel>();
			tutorialPanel.transform.Reset();
			var txtToShow = e ? "TUTORIAL_SAVE_COMPLETED" : "TUTORIAL_SAVE_FAIL";
			tutorialPanel.StartLocalizedTutorial(txtToShow,()=>{});

		});
		GoogleAnalyticsV3.instance.LogEvent("Button", "SocialModal", "CloudSave",1);
	}

	void Update()
	{
		//ShowRestore Logic
		if(m_restoreReceived){
			// The flag is cleared first so a restore result is handled once.
			m_restoreReceived = false;
			if(m_success){
				Manager.Instance.UpdateUserData (m_data);
				LoadSceneAsync.LoadAsync (SceneNames.MapScene, false);
			}else{
				Debug.LogError("Fail to restore game");
			}
			loading.SetActive(false);
		}
	}

	public void OnRestoreGame() 
	{
		AudioController.Instance.Play(buttonClick, AudioController.SoundType.SoundEffect2D, 1.0f, false, false, 0.0f, 1.0f);

		//restore game
		loading.SetActive(true);
		// The callback only stores the outcome. The data is decompressed whatever the success
		// flag, and Update acts on it.
		DataController.GetData((e,data) => {

			m_restoreReceived = true;
			m_success = e;

			m_data = GZipHelper.UnCompressText(data);

		});
		GoogleAnalyticsV3.instance.LogEvent("Button", "SocialModal", "CloudRestore",1);
	}

	/// <summary>
	/// Besides the label, both buttons get their visual state set immediately and their isEnabled
	/// flag set.
	/// </summary>
	private void changeLabelConnected(bool isConnected )
	{
		if( isConnected )
		{
			connectLabel.text = Localization.Get("Logout");
			saveGame.SetState( UIButtonColor.State.Normal, true );
			saveGame.isEnabled = true;
			restoreGame.SetState( UIButtonColor.State.Normal, true );
			restoreGame.isEnabled = true;
		}
		else
		{
			connectLabel.text = Localization.Get("CONNECTTOFACEBOOK");
			saveGame.SetState( UIButtonColor.State.Disabled, true );
			saveGame.isEnabled = false;
			restoreGame.SetState( UIButtonColor.State.Disabled, true );
			restoreGame.isEnabled = false;
		}
	}
}
