/*
 * Confirm button that shows the currently selected letter and keeps one flag per letter A to Z for
 * whether it can still be confirmed. A press while game time is active uses up the letter. It
 * greys out this button and the matching alphabet button, then passes the letter to GameMechanic
 * and the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonConfirm : MonoBehaviour {

	public GameObject gameManager;
	public GameObject touchControl;
	public GameObject tutorial;
	public GameTime gt;
	public Text text;
	public string Latter;
	public int intLatter;
	/// <summary>
	/// True means the letter at that index (0 is A) is still available; Start and ResetButtons set
	/// every entry back to true.
	/// </summary>
	public bool[] LatterBool = new bool[26];

	void Start () {
		gameManager = GameObject.Find ("GameManager");
		touchControl = GameObject.Find ("TouchControl");
		for (int i = 0; i < 26; i++) {
			LatterBool [i] = true;
		}
	}

	public void SetLatter (int latter) {
		intLatter = latter;
		if (intLatter < 0)  {
			intLatter += 26;
		}
		if (intLatter > 25) {
			intLatter -= 26;
		}
		// The button's enabled state follows the flag of the newly selected letter, so a used
		// letter cannot be confirmed twice.
		if (LatterBool[intLatter]) {
			GetComponent<Button>().interactable = true;
			text.color = Color.white;
		} else {
			GetComponent<Button> ().interactable = false;
			text.color = Color.grey;
		}
		Latter = ""+char.ConvertFromUtf32(intLatter+65);
		text.text = Latter;

	}

	public void ButtonPressed () {
		// Presses are ignored unless gt.boolTime is set.
		if (gt.boolTime) {
			GetComponent<Animation> ().Play ();

			LatterBool [intLatter] = false;
			touchControl.GetComponent<TuochControl> ().HideButtonABC (intLatter);
			GetComponent<Button> ().interactable = false;
			text.color = Color.grey;
			gameManager.GetComponent<GameMechanic> ().ButtonAbcPrecced (intLatter);
			tutorial.GetComponent<TutorialManager> ().Tutorial_5_Ok ();
		}
		
	}

	public void ResetButtons () {
		GetComponent<Button>().interactable = true;
		for (int i = 0; i < 26; i++) {
			LatterBool [i] = true;
		}
		text.color = Color.white;
	}
}
