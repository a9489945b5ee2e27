/*
 * Steps a tutorial through seven panels, showing one at a time, with tutLevel as the current step.
 * Each Tutorial_N_Ok acts only when tutLevel equals N, so stray or repeated calls are ignored.
 * PressedNext forwards the Next button to steps 0 to 3, while steps 4 and 5 advance only through
 * direct calls. Finishing marks the tutorial complete in GameData and hides this object.
 */
using UnityEngine;
using DarkTonic.MasterAudio;


public class TutorialManager : MonoBehaviour {

	public GameObject Tutorial0;
	public GameObject Tutorial1;
	public GameObject Tutorial2;
	public GameObject Tutorial3;
	public GameObject Tutorial4;
	public GameObject Tutorial5;
	public GameObject Tutorial6;

	public GameObject ButNext;
	public GameObject ButFinish;
	public GameObject ButBack;
	public GameObject ButOptions;
	
	public bool tutActive;
	public int  tutLevel;


	void OnEnable () {
		Tutorial0.SetActive(true);
		
		Tutorial1.SetActive(false);
		Tutorial2.SetActive(false);
		Tutorial3.SetActive(false);
		Tutorial4.SetActive(false);
		Tutorial5.SetActive(false);
		Tutorial6.SetActive(false);
		
		ButNext.SetActive(true);
		ButFinish.SetActive(false);
		
		tutActive = true;
		tutLevel  = 0;

		// Step 0 runs at once, so Tutorial0 is hidden in the same frame and the first panel seen
		// is Tutorial1, with Back and Options hidden.
		Tutorial_0_Ok ();
	}

	public void Tutorial_0_Ok () { if (tutLevel == 0) {
		 ButBack.SetActive(false);
		 ButOptions.SetActive(false);
		 Tutorial0.SetActive(false);
		 Tutorial1.SetActive(true);
		 tutLevel = 1;
		 MasterAudio.PlaySoundAndForget("sfx_click");
	}}
	
	public void Tutorial_1_Ok () { if (tutLevel == 1) {
	     Tutorial1.SetActive(false);
		 Tutorial2.SetActive(true);
		 tutLevel = 2;
		 MasterAudio.PlaySoundAndForget("sfx_click");
	}}

	
	public void Tutorial_2_Ok () { if (tutLevel == 2) {
		 Tutorial2.SetActive(false);
		 Tutorial3.SetActive(true);
		 tutLevel = 3;
		 MasterAudio.PlaySoundAndForget("sfx_click");
	}}
		
	public void Tutorial_3_Ok () { if (tutLevel == 3) {
		 Tutorial3.SetActive(false);
		 Tutorial4.SetActive(true);
		 Tutorial4.GetComponent<CanvasGroup>().blocksRaycasts = false;
		 Tutorial4.animation.Play("Tutor_4");
		 tutLevel = 4;
		 // From step 4 the Next button is hidden, so this panel and the next one need their own
		 // call to advance.
		 ButNext.SetActive(false);
		 MasterAudio.PlaySoundAndForget("sfx_click");
	}}
	
	public void Tutorial_4_Ok () { if (tutLevel == 4) {	
		 Tutorial4.SetActive(false);
		 Tutorial5.SetActive(true);
		 Tutorial5.GetComponent<CanvasGroup>().blocksRaycasts = false;
	     Tutorial5.animation.Play("Tutor_5");
		 tutLevel = 5;
	}}
	
	public void Tutorial_5_Ok () { if (tutLevel == 5) {
		 Tutorial5.GetComponent<CanvasGroup>().blocksRaycasts = true;
		 Tutorial5.SetActive(false);
		 Tutorial6.SetActive(true);
		 ButFinish.SetActive(true);
		 tutLevel = 6;
	}}
	
	/// <summary>
	/// Not guarded by tutLevel, so any call finishes the tutorial and restores the Back and Options
	/// buttons hidden at step 0.
	/// </summary>
	public void Tutorial_6_Ok () {
		MasterAudio.PlaySoundAndForget("sfx_click");
		GameData.Instnace.tutorialComplited = true;
		tutActive = false;
		gameObject.SetActive(false);
		ButBack.SetActive(true);
		ButOptions.SetActive(true);
	}

	public void PlaySound() {
		MasterAudio.PlaySoundAndForget("sfx_click");
	}
	
	public void PressedNext() {
		switch(tutLevel) {
			case 0: Tutorial_0_Ok();break;
			case 1: Tutorial_1_Ok();break;
			case 2: Tutorial_2_Ok();break;
			case 3: Tutorial_3_Ok();break;
		}
	}
}
