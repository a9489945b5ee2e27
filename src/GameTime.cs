using UnityEngine;

/// <summary>
/// Tells whether a word is in play, so presses between words and during a pause are ignored.
/// </summary>
public class GameTime : MonoBehaviour {

	public bool boolTime {
		get { return MainGameLogic.Instance.IsGameRunning; }
	}
}
