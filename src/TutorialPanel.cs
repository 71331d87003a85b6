using UnityEngine;
using System;

/// <summary>
/// The tutorial window (prefab Tutorial/pnlTutorial). It shows one text until the player closes it,
/// then runs the caller's callback.
/// </summary>
public class TutorialPanel : MonoBehaviour
{
    public UILabel lblText;

    private Action m_callback;

    public void StartLocalizedTutorial(string key, Action callback)
    {
        StartTutorial(Localization.Get(key), callback);
    }

    /// <summary>
    /// text is shown as given, already localized.
    /// </summary>
    public void StartTutorial(string text, Action callback)
    {
        lblText.text = text;
        m_callback = callback;
    }

    /// <summary>
    /// Bound to the panel's close button. Destroy waits for the end of the frame, so callbacks that
    /// look the panel up by its "Tutorial" tag still find it.
    /// </summary>
    public void OnCloseClick()
    {
        Destroy(gameObject);
        m_callback();
    }
}
