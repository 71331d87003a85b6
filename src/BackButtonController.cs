using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Handles Escape (the Android back key) for the menu modals, as BackButtonPause does for the pause
/// modal. backButtonList works as a stack: the newest handler runs first and is taken off before it
/// runs. Handlers of modals destroyed since they were added are dropped.
/// </summary>
public class BackButtonController : MonoBehaviour
{
	public List<EventDelegate> backButtonList = new List<EventDelegate>();

	private static BackButtonController m_instance;

	/// <summary>
	/// The scene's own, found or made at first use, so the stack never outlives its scene.
	/// </summary>
	public static BackButtonController Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType<BackButtonController>();
				if (m_instance == null)
				{
					GameObject go = new GameObject();
					go.name = "__BackButtonController";
					m_instance = go.AddComponent<BackButtonController>();
				}
			}
			return m_instance;
		}
	}

	void Update()
	{
		if (!Input.GetKeyDown(KeyCode.Escape))
			return;

		backButtonList.RemoveAll(d => d.target == null);
		if (backButtonList.Count > 0)
		{
			EventDelegate handler = backButtonList[backButtonList.Count - 1];
			backButtonList.RemoveAt(backButtonList.Count - 1);
			handler.Execute();
		}
	}

	public void RemoveItem()
	{
		if (backButtonList.Count > 0)
			backButtonList.RemoveAt(backButtonList.Count - 1);
	}
}
