/*
 * Builds five local notifications and schedules them: a full-energy alert timed from missing
 * energy, and four re-engagement reminders at fixed hour delays. initializeDelays and
 * initializeNotifications must both run before any schedule or reset call, because those methods
 * index the list and the delay map directly.
 */
using UnityEngine;
using System.Collections.Generic;
public class HandlerNotifications : INotifications {
	private List<ELANNotification> m_notifications; 

	/// <summary>
	/// Delay in hours for each reminder type: 4, 48 (two days), 168 (seven days) and 360 (fifteen
	/// days).
	/// </summary>
	private Dictionary<NotificationType, int> m_notificationDelays;


	public HandlerNotifications(){
	}

	public void initializeDelays(){
		m_notificationDelays = new Dictionary<NotificationType, int> ();
		m_notificationDelays.Add (NotificationType.FourHours,4);
		m_notificationDelays.Add (NotificationType.TwoDays,48);
		m_notificationDelays.Add (NotificationType.SevenDays,168);
		m_notificationDelays.Add (NotificationType.FifteenDays,360);
	}


	//Initialize the notifications
	public void initializeNotifications(){	
		// The order of the Add calls below sets the indices the schedule methods rely on: 0 is
		// energy, and 1 to 4 are the 4-hour, 2-day, 7-day and 15-day reminders. These match IDs 1
		// to 5.
		m_notifications = new List<ELANNotification> ();
		ELANNotification notificationEnergy = new ELANNotification ();
		notificationEnergy.ID = 1;
		notificationEnergy.message = Localization.Get("notification_fullenergy_desc");	
		notificationEnergy.useSound = true;
		notificationEnergy.useVibration = true;

		ELANNotification notification4h = new ELANNotification ();
		notification4h.ID = 2;
		notification4h.message = Localization.Get("notification_4h_desc");
		notification4h.useSound = true;
		notification4h.useVibration = true;

		ELANNotification notification2d = new ELANNotification ();
		notification2d.ID = 3;
		notification2d.message = Localization.Get("notification_2d_desc");
		notification2d.useSound = true;
		notification2d.useVibration = true;

		ELANNotification notification7d = new ELANNotification ();
		notification7d.ID = 4;
		notification7d.message = Localization.Get("notification_7d_desc");
		notification7d.useSound = true;
		notification7d.useVibration = true;

		ELANNotification notification15d = new ELANNotification ();
		notification15d.ID = 5;
		notification15d.message =  Localization.Get("notification_15d_desc");

		notification15d.useSound = true;
		notification15d.useVibration = true;

		m_notifications.Add (notificationEnergy);
		m_notifications.Add (notification4h);
		m_notifications.Add (notification2d);
		m_notifications.Add (notification7d);
		m_notifications.Add (notification15d);
	}

	public void resetAllNotifications(){
		foreach (ELANNotification notification in m_notifications) 
		{
			//Values of invalidation
			notification.delayTypeTime = EnumTimeType.TIME_IGNORE;
			notification.delay = 100;
			notification.send();
		}
	}

	public void scheduleEnergyNotification(){
		m_notifications [0].delayTypeTime = EnumTimeType.TIME_MINUTES;
		m_notifications [0].delay = getEnergyDelay ();
		// A zero or negative delay, for full or overfilled energy, sends nothing for the energy
		// alert.
		if(m_notifications [0].delay>0)
		{
			m_notifications [0].send ();
		}

	}

	/// <summary>
	/// Returns minutes until energy is full: missing points times TIME_MORE_ENERGY truncated to an
	/// int. Example: max 5, current 2, TIME_MORE_ENERGY 6.5 gives 3 × 6 = 18. Equal energy returns
	/// 0. Energy above max gives a negative value.
	/// </summary>
	public int getEnergyDelay(){
		int currentEnergy = Manager.Instance.PlayerInformation.CurrentEnergy;
		int maxEnergy = Manager.Instance.PlayerInformation.MaxEnergy;
		if (currentEnergy == maxEnergy) {
			return 0;		
		} 
		else 
		{
			int missingEnergy = maxEnergy - currentEnergy;
			return missingEnergy * (int)( Controller.GAME_CONFIGURATION.TIME_MORE_ENERGY);
		}
	}



	/// <summary>
	/// Each reminder uses hour units and looks its delay up in the map, so initializeDelays must
	/// have filled it first.
	/// </summary>
	public void scheduleTimeNotifications(){
		m_notifications [1].delayTypeTime = EnumTimeType.TIME_HOURS;
		m_notifications [1].delay =  m_notificationDelays [NotificationType.FourHours];	
		m_notifications [1].send ();

		m_notifications [2].delayTypeTime = EnumTimeType.TIME_HOURS;
		m_notifications [2].delay =  m_notificationDelays [NotificationType.TwoDays];	
		m_notifications [2].send ();

		m_notifications [3].delayTypeTime = EnumTimeType.TIME_HOURS;
		m_notifications [3].delay =  m_notificationDelays [NotificationType.SevenDays];	
		m_notifications [3].send ();

		m_notifications [4].delayTypeTime = EnumTimeType.TIME_HOURS;
		m_notifications [4].delay =  m_notificationDelays [NotificationType.FifteenDays];	
		m_notifications [4].send ();
	}

}
