using UnityEngine;

/// <summary>
/// Support panel that shows the app version. It registers its Close with the back button on each
/// enable. On close it logs an analytics event, plays a click, and disables the object after its
/// tween finishes, removing the one-shot callback first.
/// </summary>
public class SupportController : MonoBehaviour 
{
	public AudioClip buttonClick;
	public UILabel versionSuport;
	private EventDelegate	m_callback;
	private UITweener		m_tweener;
	
	void Start()
	{
		m_tweener = GetComponent<UITweener>();
		m_callback = new EventDelegate( this, "_onCloseCompleted" );

		// The version label is optional; without it, Start skips the text.
		if(versionSuport != null)
		{
			versionSuport.text = Manager.Instance.version;
		}
	}

	void OnEnable()
	{		
		BackButtonController.Instance.backButtonList.Add(new EventDelegate(gameObject.GetComponent<CloseController>(), "Close"));
	}
	public void OnCloseClick()
	{
		GoogleAnalyticsV3.instance.LogEvent("Button", "SupportModal", "Close",1);
		AudioController.Instance.Play(buttonClick, AudioController.SoundType.SoundEffect2D, 1.0f, false, true, 0.0f, 1.0f);
		m_tweener.AddOnFinished( m_callback );
	}

	private void _onCloseCompleted()
	{
		m_tweener.RemoveOnFinished( m_callback );
		gameObject.GetComponent<EnableController>().Disable();
	}
}
