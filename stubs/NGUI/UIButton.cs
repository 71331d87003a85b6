// Stand-in for NGUI's UIButtonColor, UIButton and UIToggle: state only; OnClick (sent by the host) executes onClick.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Disabled }

	[SerializeField] Color mDefaultColor;

	public Color defaultColor { get { return mDefaultColor; } set { mDefaultColor = value; } }

	public State state { get; private set; }

	public void SetState(State state, bool instant) { this.state = state; }
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool mIsEnabled = true;

	public bool isEnabled { get { return mIsEnabled; } set { mIsEnabled = value; } }

	void OnClick()
	{
		if (!isEnabled) return;
		foreach (var del in onClick.ToArray()) del.Execute();
	}
}

public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			foreach (var del in onChange.ToArray()) del.Execute();
		}
	}
}
