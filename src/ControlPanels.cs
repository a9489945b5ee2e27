/*
 * Loads the main menu scene when its button handler is called.
 */
using UnityEngine;

public class ControlPanels : MonoBehaviour {


	public void BackToMainMenuScene () {
		Application.LoadLevel ("MainMenu");


	}

}
