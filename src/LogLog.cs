using UnityEngine;

/// <summary>
/// The game's log, written to Unity's console at three levels.
/// </summary>
public class LogLog {

	public static void Log (string message) {
		Debug.Log (message);
	}

	public static void Warning (string message) {
		Debug.LogWarning (message);
	}

	public static void Error (string message) {
		Debug.LogError (message);
	}
}
