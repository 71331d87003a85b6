// Stand-in for NGUI's UIButtonColor, UIButton, UIToggle and UIPlayTween: state only; OnClick (sent by the host) executes
// onClick, turns a toggle on (the others of its group off) or shows a hidden target and plays its tweens.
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
	/// <summary>Toggles of one group other than 0 are tabs: one of them is on.</summary>
	public int group;
	[SerializeField] bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			if (value && group != 0)
				foreach (var other in FindObjectsOfType<UIToggle>())
					if (other != this && other.group == group) other.value = false;
			mValue = value;
			foreach (var del in onChange.ToArray()) del.Execute();
		}
	}

	// A click turns a grouped toggle on, and flips one of no group.
	void OnClick() { value = group != 0 || !value; }
}

/// <summary>A button that shows a hidden target and plays its tweens forward ("If target is disabled: Enable Then Play").</summary>
public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;

	void OnClick()
	{
		tweenTarget.SetActive(true);
		foreach (var tween in tweenTarget.transform.GetComponents<UITweener>()) tween.PlayForward();
	}
}
