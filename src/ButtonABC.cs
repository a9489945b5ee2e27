/*
 * One letter button on the alphabet keyboard. It shows its letter, and on a press it sends the
 * letter's index to TuochControl and plays a tick sound. It can also be greyed out and disabled,
 * or re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonABC : MonoBehaviour {
	public string Latter;
	public int intLatter;
	public GameObject touchControl;
	public Text text;

	void Awake () {
		touchControl = GameObject.Find ("TouchControl");
		GetComponent<Button>().interactable = true;
	}
	void OnEnable () {
		text.text = Latter;
		GetComponent<Button> ().interactable = true;
	}
	
	public void ButtonPressed () {
		touchControl.GetComponent<TuochControl> ().SetLetter (intLatter);
		MasterAudio.PlaySoundAndForget ("sfx_letter_tick");
	}

	/// <summary>
	/// Wraps the index by one cycle of 26, so -1 becomes 25 and shows "Z", and 26 becomes 0 and
	/// shows "A"; 65 is the character code of "A".
	/// </summary>
	public void SetLatter (int latter) {
		intLatter = latter;
		if (intLatter < 0)  {
			intLatter += 26;
		}
		if (intLatter > 25) {
			intLatter -= 26;
		}
		Latter = ""+char.ConvertFromUtf32(intLatter+65);
		text.text = Latter;
	}

	public void HideButton () {
		GetComponent<Button>().interactable = false;
		text.color = Color.grey;
	}
	public void ActivateButton () {
		GetComponent<Button>().interactable = true;
		text.color = Color.white;
	}



}
