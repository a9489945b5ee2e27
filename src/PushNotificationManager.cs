/*
 * Sets up GameThrive push notifications on an object kept across scenes. Start initialises the SDK
 * with the notification handler. Five seconds later it registers for pushes and tags the device
 * with the system language. Opening a notification asks GameManager to show news and logs any
 * extra data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PushNotificationManager : MonoBehaviour
{

	void Start ()
	{
		DontDestroyOnLoad (gameObject);
		GameThrive.Init (GameSettings.GameThriveAppId, GameSettings.GameThriveGoogleId, HandleNotification, false);

		StartCoroutine (initWithDelay (5f));
	}

	IEnumerator initWithDelay (float delay)
	{
		yield return new WaitForSeconds (delay);

		LogLog.Log (">>>> INIT GAMETHRIVE PUSH: " + GameSettings.GameThriveAppId);
		GameThrive.RegisterForPushNotifications ();
		GameThrive.SendTag ("syslang", Application.systemLanguage.ToString ());
	}

	// Gets called when the user opens the notification.
	private static void HandleNotification (string message, IDictionary<string, object> additionalData, bool isActive)
	{
		LogLog.Log ("Handle notification:" + message + " active=" + isActive);
		GameManager.ShowNewsIfPossible ();

		if (additionalData != null) {
			foreach (var k in additionalData.Keys) {
				LogLog.Log ("DATA[" + k + "] = " + additionalData [k]);
			}
		}
	}
}
