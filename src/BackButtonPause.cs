using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Handles Escape (the Android back key) while the pause modal is open. backButtonList works as a
/// stack: the newest handler runs first, and backButtonPressed runs only when the list is empty.
/// </summary>
public class BackButtonPause : MonoBehaviour
{
	/// <summary>
	/// This delegate is a general delegate when nothign else is defined
	/// </summary>
	public EventDelegate backButtonPressed;
	/// <summary>
	/// This Delegate is defined by the request of the parent container
	/// </summary>
	public List<EventDelegate> backButtonList;
	public bool isClose;

	private GameHudManager gameManager;

	public static BackButtonPause Instance;

	public void Start()
	{
		Instance = this;
		gameManager = FindObjectOfType<GameHudManager> ();
	}

	public void Update()
	{
		// This acts only after GameHudManager reports the pause modal fully open. Before that,
		// GameHudManager handles Escape.
		if (Input.GetKeyDown (KeyCode.Escape) && gameManager.OpenModalPause)
		{
			isClose = false;
            if(backButtonList.Count > 0)
            {
                backButtonList[backButtonList.Count -1].Execute();
                // The handler that just ran may have removed entries itself, so the count is
                // checked again before popping.
                if(backButtonList.Count <= 0)
                    return;
                backButtonList.RemoveAt(backButtonList.Count -1);
                
            }
            else {
                backButtonPressed.Execute();
            }
		}
	}
	public void RemoveItem(){
		if(backButtonList.Count > backButtonList.Count -1)
        {
            // RemoveAt on an empty list throws. The catch only prints, so callers never see the
            // exception.
            try
            {
                backButtonList.RemoveAt(backButtonList.Count -1);
            }
            catch{
                print("Removing item");
            }
        }
	}


}
