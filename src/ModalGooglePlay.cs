using UnityEngine;

/// <summary>
/// Google Play modal, opened by ConnectGooglePlay once the player is signed in.
/// </summary>
public class ModalGooglePlay : MonoBehaviour
{
	public UITweener tweener;

	public void OpenModal()
	{
		tweener.PlayForward();
		// The back button closes it through its CloseController, like the other modals.
		BackButtonController.Instance.backButtonList.Add(new EventDelegate(GetComponent<CloseController>(), "Close"));
	}
}
