// Stands in for the device services plugin: keeps the local notifications scheduled and counts the store review requests.
using System.Collections.Generic;

public class CoreManager
{
	public enum eNotificationRepeatInterval
	{
		None
	}

	public List<KeyValuePair<float, string>> notifications = new List<KeyValuePair<float, string>>();
	public int reviewRequests = 0;

	public void ClearLocalNotifications()
	{
		notifications.Clear();
	}

	public void SendLocalNotification(float seconds, string text, eNotificationRepeatInterval repeat)
	{
		notifications.Add(new KeyValuePair<float, string>(seconds, text));
	}

	public void ReviewNow()
	{
		reviewRequests++;
	}
}
