using UnityEngine;

public class StartupScript : MonoBehaviour {
    void Start() {
        // Caps the frame rate before the menu loads, since the setting lasts for the whole
        // session.
        Application.targetFrameRate = 60;
        LogLog.Log ("Cap framerate to = " + Application.targetFrameRate);
        Tracking.StartTraking ();
        // Tracking starts before the menu loads and stops when the app quits; the object is kept
        // across the load so its quit handler runs.
        DontDestroyOnLoad (gameObject);
        Application.LoadLevel ("MainMenu");
    }

	void OnApplicationQuit() {
		Tracking.StopTracking ();
	}
}
