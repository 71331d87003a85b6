/*
 * Runs the energy store modal. Start hides the pregame modal if it exists, shows one of three
 * energy-level figures, registers a back-button close, fills the labels and caches the HUD
 * controller. Buying spends crystals to refill energy to the maximum, and upgrading spends shoes
 * to raise the maximum. When either purchase fails, the crystal store is opened through the HUD
 * instead. Closing plays both tweens in reverse, and when the background tween finishes,
 * onFinnishTween restores the pregame modal, clears the HUD flag, closes map modals and destroys
 * this object.
 */
using UnityEngine;

public class EnergyController : MonoBehaviour
{
	public UILabel lblEnergyStatus;	
	public UILabel lblBuyEnergyPrice;
	public UILabel lblMaxEnergyPrice;
	public UILabel lblMaxEnergyIncrement;
	public AudioClip buttonClick;
	public GameObject TalrodorFull;
	public GameObject TalrodorSoso;
	public GameObject TalrodorEmpty;
	public UITweener blackgroundTween;
	public UITweener containerTween;

	/// <summary>
	/// Found by name in Start, hidden while this modal is open and shown again in onFinnishTween.
	/// </summary>
	private GameObject modalPregrame;
	/// <summary>
	/// Cached at the end of Start. OnCloseClick returns without doing anything while this is null.
	/// </summary>
	private HudController m_hudController;
	public PaymentIAB pay;
	public void Start()
	{
		modalPregrame = GameObject.Find("pnlModalPregame(Clone)");

		if(modalPregrame != null)
		{
			modalPregrame.SetActive(false);
		}
		
		CheckEnergy();
		BackButtonController.Instance.backButtonList.Add (new EventDelegate(gameObject.GetComponent<CloseController>(), "Close"));
		
		updateLabels();

		m_hudController = FindObjectOfType(typeof (HudController)) as HudController;
	}

	void OnEnable()
	{
		AnalyticsManager.Instance.CreateEvent("StoreEnergy");
	}

	private void CheckEnergy()
	{
		// Float division of current by max energy, for example 3 of 4 gives 0.75.
		float porcentagem = (float)Manager.Instance.PlayerInformation.CurrentEnergy/(float)Manager.Instance.PlayerInformation.MaxEnergy;
		// Truncated to a whole percent, so 1 of 8 gives 0.125 and then 12.
		int finalPorcentagem = (int)(porcentagem * 100);
		
		// At 70 or more the full figure shows, from 20 to 69 the middle one shows, and below 20
		// the empty one shows. Each branch leaves exactly one of the three active, for example 75
		// full, 25 middle and 12 empty.
		if(finalPorcentagem >= 70)
		{
			TalrodorFull.SetActive(true);
			TalrodorSoso.SetActive(false);
			TalrodorEmpty.SetActive(false);
		}
		else if (finalPorcentagem >= 20)
		{
			TalrodorFull.SetActive(false);
			TalrodorSoso.SetActive(true);
			TalrodorEmpty.SetActive(false);
		}
		else
		{
			TalrodorFull.SetActive(false);
			TalrodorSoso.SetActive(false);
			TalrodorEmpty.SetActive(true);
		}
	}
	
	public void OnCloseClick()
	{		
		if (m_hudController == null)
		{
			return;
		}
		
		GoogleAnalyticsV3.instance.LogEvent ("Button", "EnergyShopModal", "Close", 1);
		AudioController.Instance.Play(buttonClick, AudioController.SoundType.SoundEffect2D, 1.0f);
		
		// TouchKit is re-enabled only when an object named "TouchKit" exists. The component itself
		// is then looked up separately by type.
		GameObject touchKit = GameObject.Find("TouchKit");
		if (touchKit != null)
		{
			(FindObjectOfType(typeof(TouchKit)) as TouchKit).enabled = true;
		}
		// Only the background tween carries the finish callback. The container tween reverses
		// alongside it, so teardown waits on the background tween.
		blackgroundTween.AddOnFinished (new EventDelegate.Callback(onFinnishTween));
		blackgroundTween.PlayReverse();
		containerTween.PlayReverse();
	}
	
	public void OnBuyEnergyClick(string currentTier)
	{
		AudioController.Instance.Play(buttonClick, AudioController.SoundType.SoundEffect2D, 1.0f);
		
		AnalyticsManager.Instance.CreateEvent(currentTier);
		
		// The bool result of DebitCrystal picks the branch, using the configured price cast to
		// int.
		if (Manager.Instance.DebitCrystal ((int)Controller.GAME_CONFIGURATION.ENERGY_PRICE))
		{
			// The gap between max and current, so adding it sets current equal to max. For
			// example, 3 of 10 gives 7 and ends at 10.
			int energyToRecover = Manager.Instance.PlayerInformation.MaxEnergy-Manager.Instance.PlayerInformation.CurrentEnergy;
			Manager.Instance.PlayerInformation.CurrentEnergy += energyToRecover;
			GoogleAnalyticsV3.instance.LogItem("RecoverEnergy", "EnergyBuy", "RecoverEnergy", "Energy", 
			                                   (int)Controller.GAME_CONFIGURATION.ENERGY_PRICE, energyToRecover,"Crystals");
			(FindObjectOfType (typeof(HudController)) as HudController).LoadHud ();
		}
		else
		{
			(FindObjectOfType (typeof(HudController)) as HudController).IsEnergyandCrystalOpen = true;
			(FindObjectOfType (typeof(HudController)) as HudController).m_FirstOpenModal = false;

			(FindObjectOfType (typeof(HudController)) as HudController).OpenStoreCrystal ();
		}
		// Labels are refreshed on both the success path and the failure path.
		updateLabels ();
	}
		
	public void OnUpgradeEnergyClick()
	{	
		AudioController.Instance.Play(buttonClick, AudioController.SoundType.SoundEffect2D, 1.0f);
		// On success the max rises by the increment and the price is taken from shoes. The values
		// are then serialized, the labels refreshed and the cached HUD reloaded. On failure the
		// crystal store is opened, just as for a failed energy buy.
		if (Manager.Instance.PlayerInformation.Shoes >=  Controller.GAME_CONFIGURATION.MAX_ENERGY_PRICE)
		{
			Manager.Instance.PlayerInformation.MaxEnergy += Controller.GAME_CONFIGURATION.MAX_ENERGY_INCREMENT;			
			Manager.Instance.PlayerInformation.Shoes -= (int)Controller.GAME_CONFIGURATION.MAX_ENERGY_PRICE;
			GoogleAnalyticsV3.instance.LogItem("UpgradeTo_"+Manager.Instance.PlayerInformation.MaxEnergy.ToString(), "EnergyBuy", "RecoverEnergy", "Energy", 
			                                   (int)Controller.GAME_CONFIGURATION.MAX_ENERGY_PRICE, Controller.GAME_CONFIGURATION.MAX_ENERGY_INCREMENT,"Shoes");

			DataController.Serialize ();
			updateLabels ();
			
			m_hudController.LoadHud();
		}
		else
		{
			(FindObjectOfType (typeof(HudController)) as HudController).IsEnergyandCrystalOpen = true;
			(FindObjectOfType (typeof(HudController)) as HudController).m_FirstOpenModal = false;

			(FindObjectOfType (typeof(HudController)) as HudController).OpenStoreCrystal ();
		}
	}
	
	private void updateLabels()
	{
		// Shown as "current/max", for example "7/10".
		lblEnergyStatus.text = Manager.Instance.PlayerInformation.CurrentEnergy + "/" + Manager.Instance.PlayerInformation.MaxEnergy;
		lblBuyEnergyPrice.text = Controller.GAME_CONFIGURATION.ENERGY_PRICE.ToString();
		lblMaxEnergyPrice.text = Controller.GAME_CONFIGURATION.MAX_ENERGY_PRICE.ToString();
		lblMaxEnergyIncrement.text = Controller.GAME_CONFIGURATION.MAX_ENERGY_INCREMENT.ToString();

	}

	/// <summary>
	/// Order is pregame modal shown, this object deactivated, HUD energy flag cleared, map modals
	/// closed, then the object destroyed.
	/// </summary>
	void onFinnishTween()
	{
		if(modalPregrame != null)
		{
			modalPregrame.SetActive(true);
		}
		
		this.gameObject.SetActive(false);

		if(m_hudController != null)
		{
			m_hudController.IsEnergyOpen = false;

		}
		MapController mc = FindObjectOfType(typeof(MapController)) as MapController;
		if(mc != null)
		{
			mc.CloseModals();
		}
		Destroy(this.gameObject);
	}

	}
