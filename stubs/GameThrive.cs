// Stand-in for the GameThrive push service: registration and tags are recorded; the host delivers
// notifications to the handler.
using System.Collections.Generic;

public static class GameThrive
{
	public delegate void NotificationReceived(string message, IDictionary<string, object> additionalData, bool isActive);

	static NotificationReceived handler;
	public static bool Registered;
	public static Dictionary<string, string> Tags = new Dictionary<string, string>();

	public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate, bool autoRegister)
	{
		handler = inNotificationDelegate;
	}

	public static void RegisterForPushNotifications() { Registered = true; }
	public static void SendTag(string key, string value) { Tags[key] = value; }

	/// <summary>Host: the user opens a notification.</summary>
	public static void Deliver(string message, IDictionary<string, object> additionalData, bool isActive)
	{
		if (handler != null) handler(message, additionalData, isActive);
	}
}
