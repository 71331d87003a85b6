/*
 * On start, fills the defeat screen with the current level's title and its energy cost as text.
 */
using UnityEngine;

public class DefeatInfo : MonoBehaviour {

	public UILabel levelName;
	public UILabel restartCost;

	void Start () {

		levelName.text = Manager.Instance.CurrentLevel.Title;
		restartCost.text = Manager.Instance.CurrentLevel.EnergyCost.ToString();
	}
}
