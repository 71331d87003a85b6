using UnityEngine;

/// <summary>
/// Map scene. A tapped stage (StageID) becomes the current level and opens the pre-game modal over the map.
/// </summary>
public class MapController : MonoBehaviour
{
	private const string PREGAME_MODAL = "Modais/pnlModalPregame";
	private const string PREGAME_CLONE = "pnlModalPregame(Clone)";

	/// <summary>
	/// True while the pre-game modal is open; StageID ignores taps meanwhile.
	/// </summary>
	public bool pregameOpen;

	void Start()
	{
		// The rating prompt shows over the map once the player has won enough.
		RatingController.Instance.OpenModal();
	}

	public void ChangeLevelGamePlay(int id)
	{
		Controller.CURRENT_LEVEL = id;
		Manager.Instance.CurrentLevel = LevelInformation.Load(id);
		pregameOpen = true;
		NGUITools.AddChild(FindObjectOfType<UIRoot>().gameObject, Resources.Load<GameObject>(PREGAME_MODAL));
	}

	/// <summary>
	/// Runs when a store or the pre-game closes. The pre-game modal stays while pregameOpen, as it does
	/// under the energy store opened from its Play button.
	/// </summary>
	public void CloseModals()
	{
		if (pregameOpen)
			return;
		GameObject pregame = GameObject.Find(PREGAME_CLONE);
		if (pregame != null)
			Destroy(pregame);
	}
}
