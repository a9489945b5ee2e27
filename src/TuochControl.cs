using UnityEngine;

/// <summary>
/// Holds the 26 letter buttons (its children) and the confirm button.
/// </summary>
public class TuochControl : MonoBehaviour {

	public ButtonConfirm buttonConfirm;

	/// <summary>
	/// Puts letter l (0 is A) on the confirm button.
	/// </summary>
	public void SetLetter (int l) {
		buttonConfirm.SetLatter (l);
	}

	public void HideButtonABC (int l) {
		foreach (ButtonABC b in GetComponentsInChildren<ButtonABC> ()) {
			if (b.intLatter == l) {
				b.HideButton ();
			}
		}
	}

	public void ActivateButtons () {
		foreach (ButtonABC b in GetComponentsInChildren<ButtonABC> ()) {
			b.ActivateButton ();
		}
	}
}
