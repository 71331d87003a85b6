/*
 * Enables a warning tween once remaining moves drop to movesToIndicate or below; it fires once
 * until CancelWarnAnimation clears the flag.
 */
using UnityEngine;

public class WarnLowMoves : MonoBehaviour {

	public UITweener tweener;
	public int movesToIndicate;
	
	ObjectiveManager m_objectiveManager;
	bool m_hasActivated;

	void Start()
	{
		m_objectiveManager = FindObjectOfType<ObjectiveManager>();
	}
	void Update()
	{
		if(m_hasActivated)
			return;
		if(m_objectiveManager.MovementsLeft <= movesToIndicate)
		{
			tweener.enabled = true;
			m_hasActivated = true;
		}
	}
	public void CancelWarnAnimation()
	{
		tweener.enabled = false;
		m_hasActivated = false;
	}
}
