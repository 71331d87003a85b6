/*
 * Shows a minutes:seconds roulette countdown taken from Manager's remaining time span. Once the
 * roulette delay since the last transaction has passed, it hides the label and fires the end
 * callback.
 */
using UnityEngine;
using System;

public class CronometerRoulette : MonoBehaviour
{
	public UILabel timeLabel;
	public System.Action _EndTimeCallback{get;set;}

	private float m_initialTime;
	private float m_currentTime;
	void Start()
	{
		m_initialTime = (float)Manager.Instance.GetRouletteTimeSpan().TotalSeconds;
		m_currentTime = m_initialTime;
	}
	
	public void RestartTimer()
	{
		m_initialTime = (float)Manager.Instance.GetRouletteTimeSpan().TotalSeconds;
		m_currentTime = m_initialTime;
	}
	
	void Update()
	{
		DateTime timeNow = DateTime.Now;
		
		var timeSpan = timeNow.Subtract(Manager.Instance.loadRouletteTransaction());
		
		// DELAY_ROULETTE is in minutes, so it is multiplied by 60 to compare seconds. The enabled
		// check makes the callback fire only once per expiry, and _EndTimeCallback must be set or
		// the call throws.
		if(timeSpan.TotalSeconds > Controller.DELAY_ROULETTE *60)
		{
			if(timeLabel.enabled)
			{
				timeLabel.enabled = false;
				_EndTimeCallback();
			}
		}
		else
		{
			timeLabel.enabled = true;
			m_currentTime = (float)Manager.Instance.GetRouletteTimeSpan().TotalSeconds;
			// Only the Minutes and Seconds parts are shown, so 3725 seconds displays as 02:05.
			timeLabel.text = string.Format("{0}:{1}",TimeSpan.FromSeconds(m_currentTime).Minutes.ToString("00"),TimeSpan.FromSeconds(m_currentTime).Seconds.ToString("00"));
		}
	} 
	
}
