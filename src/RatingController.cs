/*
 * Persistent singleton that counts victories in PlayerPrefs. It opens the rating modal under the
 * UIRoot once ten are reached, unless the NoMoreRating key exists. Each change is written through
 * at once, and Awake reloads the saved count or starts at zero.
 */
using UnityEngine;

public class RatingController : MonoBehaviour 
{
	private const string COUNT_VICTORY_KEY = "CountVictory";
	private static RatingController m_instance;
	private int m_victoryCount;

	/// <summary>
	/// Returns the cached instance, or else adopts one found in the scene, or else creates a named
	/// GameObject with a new component.
	/// </summary>
	public static RatingController Instance 
	{
		get {

			if(m_instance != null)
				return m_instance;

			RatingController found = FindObjectOfType<RatingController>();

			if(found != null)
				m_instance = found;
			else
			{
				GameObject go = new GameObject();
				go.name = "__RatingController";
				m_instance = go.AddComponent<RatingController>();
			}
			
			return m_instance;
		}
	}

	void Awake()
	{
		// Kept across scene loads so the count and the instance survive map and game scene
		// changes.
		DontDestroyOnLoad(this.gameObject);

		if(PlayerPrefs.HasKey(COUNT_VICTORY_KEY))
		{
			m_victoryCount = PlayerPrefs.GetInt(COUNT_VICTORY_KEY);
		}
		else
		{
			ResetVictoryCount();
		}
	}

	public void OpenModal()
	{
		if(PlayerPrefs.HasKey("NoMoreRating"))
			return;

		// Ten or more victories opens the modal, and it opens again on every call until the count
		// is reset.
		if(m_victoryCount >= 10)
			instantiateModal();
	}

	private void instantiateModal()
	{
		GameObject modalRating = Resources.Load<GameObject>("MapScene/pnl_Rating");
		// Needs a UIRoot in the scene to parent the modal.
		NGUITools.AddChild((FindObjectOfType(typeof(UIRoot)) as UIRoot).gameObject, modalRating);
	}

	public void ResetVictoryCount()
	{
		m_victoryCount = 0;
		PlayerPrefs.SetInt(COUNT_VICTORY_KEY, m_victoryCount);
	}

	public void IncrementVictory()
	{
		m_victoryCount++;
		PlayerPrefs.SetInt(COUNT_VICTORY_KEY, m_victoryCount);
	}
}
