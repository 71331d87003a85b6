using UnityEngine;

/// <summary>
/// Hides a modal that stays in the scene to be shown again (language, social, support). Its back-button
/// handlers go with it, and OnEnable adds them again.
/// </summary>
public class EnableController : MonoBehaviour
{
	public void Disable()
	{
		BackButtonController.Instance.backButtonList.RemoveAll(d => d.target != null && d.target.gameObject == gameObject);
		gameObject.SetActive(false);
	}
}
