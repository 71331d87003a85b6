using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ads: Heyzap's rewarded video (AdNetwork.Heyzapp) and RevMob's interstitial (AdNetwork.Revmob), each
/// loaded ahead and shown later. RevMob reports through messages sent to this object.
/// </summary>
public class AdsManager : MonoBehaviour
{
	public string heyzapPublisherId = string.Empty;
	public string revmobAppId = string.Empty;

	/// <summary>
	/// Heyzap ads are fetched and shown under the stage's tag; a new stage applies from the next Load.
	/// </summary>
	public Stages currentStage;

	private static AdsManager m_instance;
	private string m_heyzapTag;
	private RevMob m_revmob;
	private RevMobFullscreen m_fullscreen;
	private bool m_revmobLoaded;

	/// <summary>
	/// The scene's AdsManager if there is one, else one made on an object of its own. Either survives
	/// scene loads.
	/// </summary>
	public static AdsManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType<AdsManager>();
				if (m_instance == null)
				{
					GameObject go = new GameObject();
					go.name = "__AdsManager";
					m_instance = go.AddComponent<AdsManager>();
				}
				DontDestroyOnLoad(m_instance.gameObject);
			}
			return m_instance;
		}
	}

	public void Init()
	{
		HeyzapAds.start(heyzapPublisherId, HeyzapAds.FLAG_NO_OPTIONS);
		m_revmob = RevMob.Start(new Dictionary<string, string> { { "Android", revmobAppId } }, gameObject.name);
	}

	public void Load(AdNetwork network)
	{
		if (network == AdNetwork.Heyzapp)
		{
			m_heyzapTag = currentStage.ToString();
			HZIncentivizedAd.fetch(m_heyzapTag);
		}
		else
		{
			m_revmobLoaded = false;
			m_fullscreen = m_revmob.CreateFullscreen();
		}
	}

	/// <summary>
	/// A null tag shows the ad under the tag it was loaded with.
	/// </summary>
	public void Show(AdNetwork network, string tag)
	{
		if (network == AdNetwork.Heyzapp)
			HZIncentivizedAd.show(tag ?? m_heyzapTag);
		else
			m_fullscreen.Show();
	}

	public bool IsAvaible(AdNetwork network)
	{
		if (network == AdNetwork.Heyzapp)
			return HZIncentivizedAd.isAvailable(m_heyzapTag);
		return m_revmobLoaded;
	}

	void RevMobAdDidReceive(string adType)
	{
		m_revmobLoaded = true;
	}

	void RevMobAdDidFail(string adType)
	{
		m_revmobLoaded = false;
	}

	// The interstitial plays over the game's sound, so the game is muted while it shows.
	void RevMobAdDisplayed(string adType)
	{
		AudioController.Instance.MuteAll();
	}

	void RevMobUserClosedTheAd(string adType)
	{
		AudioController.Instance.UnMuteAll();
	}
}
