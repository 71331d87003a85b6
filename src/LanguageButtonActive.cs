/*
 * Highlights the button for the active language. Start maps three buttons in list order to
 * Portuguese, English and Spanish, then highlights the one matching Localization.language.
 * UpdateButtonColors sets every listed button to white and then the current language's button to
 * green.
 */
using UnityEngine;
using System.Collections.Generic;
public class LanguageButtonActive : MonoBehaviour
{
	public List<UIButton> languageButtons;

	private Dictionary<Languages,UIButton> dicButtons;

	private readonly Color ACTIVE_COLOR = new Color(0.29f, 0.9f, 0.34f, 1.0f);
	private readonly Color NORMAL_COLOR = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	void Start () 
	{
		// Any count other than three logs a warning and leaves dicButtons unassigned.
		if (languageButtons.Count != 3)
		{
			Debug.LogWarning("Wrong quantity of language buttons!");
			return;
		}
		dicButtons = new Dictionary<Languages,UIButton>();
		dicButtons.Add (Languages.Portuguese, languageButtons[0]);
		dicButtons.Add (Languages.English, languageButtons[1]);
		dicButtons.Add (Languages.Spanish, languageButtons[2]);

		UpdateButtonColors(getStartingLanguange(Localization.language));
	}
	
	public void UpdateButtonColors(Languages currentLanguage)
	{
		// None, produced for an unrecognised name, returns before any colour is changed.
		if (currentLanguage == Languages.None)
		{
			Debug.LogWarning("Error on indetify language");
			return;
		}
		
		foreach(UIButton button in languageButtons)
		{
			button.defaultColor = NORMAL_COLOR;
		}
		
		dicButtons[currentLanguage].defaultColor = ACTIVE_COLOR;
	}
	
	/// <summary>
	/// Only the exact strings match, so "english" gives None.
	/// </summary>
	private Languages getStartingLanguange(string language)
	{
		switch (language)
		{
		case "Portuguese":
			return Languages.Portuguese;
		case "English":
			return Languages.English;
		case "Spanish":
			return Languages.Spanish;
		default:
			return Languages.None;
		}
	}
}
