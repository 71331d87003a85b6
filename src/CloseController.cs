using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A modal's close button, which the back button also presses. Close runs what the modal's own close
/// button runs (onClose); CloseModal plays the modal's tween back and then destroys it.
/// </summary>
public class CloseController : MonoBehaviour
{
	public List<EventDelegate> onClose = new List<EventDelegate>();
	public UITweener tweener;
	/// <summary>
	/// Set when the energy modal is opened inside the game scene, where no HUD takes its close click.
	/// </summary>
	public bool isGame;

	public void Close()
	{
		if (isGame)
		{
			CloseModal();
			return;
		}
		foreach (EventDelegate handler in onClose)
			handler.Execute();
	}

	public void CloseModal()
	{
		tweener.AddOnFinished(new EventDelegate.Callback(destroyModal));
		tweener.PlayReverse();
	}

	void destroyModal()
	{
		Destroy(gameObject);
	}
}
