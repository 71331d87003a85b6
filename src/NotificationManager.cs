using UnityEngine;

/// <summary>
/// Local notifications through notificationBroker: all are cleared when the game starts or comes back,
/// and the full-energy and come-back ones are scheduled when it goes to the background.
/// </summary>
public class NotificationManager : MonoBehaviour
{
	public static INotifications notificationBroker;

	private static NotificationManager m_instance;

	/// <summary>
	/// Made at first use on an object of its own that survives scene loads.
	/// </summary>
	public static NotificationManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject go = new GameObject();
				go.name = "__NotificationManager";
				m_instance = go.AddComponent<NotificationManager>();
				DontDestroyOnLoad(go);
			}
			return m_instance;
		}
	}

	public void Init()
	{
		notificationBroker.initializeDelays();
		notificationBroker.initializeNotifications();
		notificationBroker.resetAllNotifications();
	}

	void OnApplicationFocus(bool focusStatus)
	{
		if (focusStatus)
		{
			notificationBroker.resetAllNotifications();
		}
		else
		{
			notificationBroker.scheduleEnergyNotification();
			notificationBroker.scheduleTimeNotifications();
		}
	}
}
