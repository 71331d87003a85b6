/*
 * Plays the scale tween in reverse the first time it finishes and ignores later finishes, tracked
 * by m_firstScale; the position tween's finish handler does nothing.
 */
using UnityEngine;

public class VictoryLabel : MonoBehaviour {

	private TweenScale m_tweenScale;
	private TweenPosition m_tweenPos;
	private bool m_firstScale;
	
	void Start () {
	
		m_tweenScale = GetComponent<TweenScale>();
		m_tweenPos = GetComponent<TweenPosition>();
	}

	public void OnFinishTweenScale() {

		if(m_firstScale)
			return;

		m_tweenScale.PlayReverse();
		m_firstScale = true;
	}

	public void OnFinishTweenPos() {
		
	}
}
