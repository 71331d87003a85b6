/*
 * On start, shows exactly one of two panels: the Everyplay one when Manager.Everyplay_Record is
 * true, otherwise the Facebook-only one.
 */
using UnityEngine;

public class EnableEveryplayPanel : MonoBehaviour {

	public GameObject hasEveryplayPanel;
	public GameObject onlyFacebookPanel;

	void Start () {

		if(Manager.Everyplay_Record) {
			hasEveryplayPanel.SetActive(true);
			onlyFacebookPanel.SetActive(false);
		} else {
			hasEveryplayPanel.SetActive(false);
			onlyFacebookPanel.SetActive(true);
		}
	}
}
