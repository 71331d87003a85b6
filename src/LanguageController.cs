/*
 * Runs the language modal. Each enable registers a back-button close. ChangeLanguage updates the
 * button highlights if a LanguageButtonActive is present, plays a click, sets
 * Localization.language and logs the choice. CloseClick attaches a finish callback to the tweener.
 * When that callback fires, it removes itself and disables the object through EnableController.
 */
using UnityEngine;

public class LanguageController : MonoBehaviour {

	public AudioClip buttonClick;

	private EventDelegate m_callback;

	public UITweener m_tweener;
	
	private LanguageButtonActive m_buttonActive;

	private void Start()
	{
		// Built once, so the same instance can be added in CloseClick and removed again in
		// _onCloseCompleted.
		m_callback = new EventDelegate(this, "_onCloseCompleted");

		m_buttonActive = GetComponent<LanguageButtonActive>();
	}
	
	void OnEnable()
	{
		BackButtonController.Instance.backButtonList.Add (new EventDelegate(gameObject.GetComponent<CloseController>(), "Close"));
	}
	
	public void ChangeLanguage(string language)
	{
		if (m_buttonActive != null)
		{
			m_buttonActive.UpdateButtonColors(getStartingLanguange(language));
		}
		
		AudioController.Instance.Play (buttonClick, AudioController.SoundType.SoundEffect2D, 1.0f);
		Localization.language = language;
		GoogleAnalyticsV3.instance.LogEvent ("Button", "LanguageModal", "Set_"+language, 1);
	}
	
	public void CloseClick()
	{
		GoogleAnalyticsV3.instance.LogEvent ("Button", "LanguageModal", "Close", 1);
		AudioController.Instance.Play (buttonClick, AudioController.SoundType.SoundEffect2D, 1.0f);
		// Only registers the callback and does not play the tweener, so closing waits until that
		// tween finishes.
		m_tweener.AddOnFinished(m_callback);
	}
	
	private void _onCloseCompleted()
	{
		m_tweener.RemoveOnFinished(m_callback);
		gameObject.GetComponent<EnableController> ().Disable ();
	}

	/// <summary>
	/// Same string mapping as LanguageButtonActive. Unmatched names give None, which
	/// UpdateButtonColors ignores with a warning.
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
