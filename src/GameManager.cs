/*
 * Runs the main menu as a state machine in which each State maps to a child page named "page_"
 * plus the lowercased state name. SetState hides the current page and shows the new one after a
 * delay, or fades to black and loads the game scene for GAME_PLAY. A static instance lets
 * ShowNewsIfPossible jump straight to the news page, or set a flag that Start reads when no menu
 * exists yet. It also fades in from black on load, toggles the sound settings kept in GameData,
 * and runs the reset-progress confirmation popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

	public List<PageControl> pageRootObjects;

	// General UI fields
	public GameObject popupConfirm;
	public Text optionsMusicLabel;
	public Text optionsSfxLabel;
	public Image globalBlackFader;

	/// <summary>
	/// Button that triggered the latest page change; its RectTransform is handed to HidePage and
	/// ShowPage, or null when no button is current.
	/// </summary>
	private FeedbackButton currentClickedButton;


	public enum State 
	{
		MAIN_MENU,
		OPTIONS,
		CERTIFICATES,
		TOP_20,
		HELP,
		CREDITS,
		NEWSPAGE,
		GAME_PLAY,
		UNDEFINED
	}

	protected State currentState;
	protected State previousState;
	protected PageControl currentPageObject;
	protected PageControl previousPageObject;

	/// <summary>
	/// Set when news is requested before a menu instance exists; Start reads and clears it.
	/// </summary>
	public static bool GoToNews = false;

	private GameData gameData;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is non-null only while a menu is alive.
	/// </summary>
	private static GameManager instance;

	public static void ShowNewsIfPossible ()
	{
		if (instance != null) {
			instance.SetState (State.NEWSPAGE);
		} else {
			GoToNews = true;
		}
	}

	void Awake() 
	{
		currentState = State.UNDEFINED;
		previousState = State.UNDEFINED;

		gameData = GameData.Instnace;
		StartCoroutine (doHideFader ());

		instance = this;
	}

	void OnDestroy ()
	{
		instance = null;
	}

	private void SetState (State newState)
	{
		// Entering the state already shown does nothing, so a repeated press does not hide and
		// reshow the same page.
		if (currentState == newState) return;

		previousState = currentState;
		currentState = newState;

		// Event names use the lowercased state, so TOP_20 is tracked as "menu_top_20".
		Tracking.TrackEvent ("menu_" + newState.ToString ().ToLower (), null);

		switch (currentState) {
		case State.OPTIONS:
			updateMusicLabels ();
			ChangePage (currentState);
			break;
		
		case State.MAIN_MENU:
		case State.CERTIFICATES:
		case State.TOP_20:
		case State.HELP:
		case State.CREDITS:
		case State.NEWSPAGE:
			ChangePage (currentState);
			break;
		
		case State.GAME_PLAY:
			StartCoroutine (doGamePlaySequence ());
			break;
		}
	}

	void Start ()
	{
		LanguageManager lm = LanguageManager.Instance;
		lm.ChangeLanguage ("en");
		int i = 0;
		// Every page starts hidden so only the one picked by SetState is shown.
		foreach (PageControl pc in pageRootObjects) {
			i++;
			pc.gameObject.SetActive (false);
		}
		if (GoToNews) {
			GoToNews = false;
			SetState (State.NEWSPAGE);
		} else {
			SetState (State.MAIN_MENU);
		}
	}

	void ChangePage (State pageState)
	{
		currentClickedButton = FeedbackButton.Current;
		if (currentPageObject != null) {
			currentPageObject.HidePage ( currentClickedButton != null ? currentClickedButton.GetComponent<RectTransform>() : null);
		}
		previousPageObject = currentPageObject;
		// State.TOP_20 looks for a page named "page_top_20"; if none matches, an error is logged
		// and no page is shown.
		currentPageObject = pageRootObjects.Find ((obj) => {
			return obj.name == "page_" + pageState.ToString ().ToLower ();
		});

		if (currentPageObject == null) {
			Debug.LogError ("Unable to found page for state: " + pageState);
		} else {
			// The new page appears 0.8 seconds later, after the old page has had time to hide.
			StartCoroutine (WaitAndShow (0.8f));
		}
	}

	void HideCurrentPage (State pageState)
	{
		currentClickedButton = FeedbackButton.Current;

		if (currentPageObject != null) {
			currentPageObject.HidePage ( currentClickedButton != null ? currentClickedButton.GetComponent<RectTransform>() : null);
		}
	}

	IEnumerator WaitAndShow (float time)
	{
		yield return new WaitForSeconds (time);
		currentPageObject.ShowPage (currentClickedButton != null ? currentClickedButton.GetComponent<RectTransform>() : null);
	}

	IEnumerator doGamePlaySequence() 
	{
		HideCurrentPage (previousState);

		globalBlackFader.gameObject.SetActive (true);
		globalBlackFader.color = new Color (0, 0, 0, 0);
		float timer = 0.0f;

		// Alpha grows by frame time and is clamped at 1, so the fade takes about one second before
		// the scene loads.
		while (timer < 1.0f) {
			timer += Time.deltaTime;
			if (timer > 1.0f) timer = 1.0f;
			globalBlackFader.color = new Color (0, 0, 0, timer);
			yield return new WaitForEndOfFrame ();
		} 

		Application.LoadLevel ("GameScene");

	}

	IEnumerator doHideFader ()
	{

		globalBlackFader.gameObject.SetActive (true);
		globalBlackFader.color = new Color (0, 0, 0, 1);
		float timer = 1.0f;

		// The screen stays fully black for two seconds, then alpha falls to 0 over about one
		// second and the fader is disabled so it stops covering the menu.
		yield return new WaitForSeconds (2f);

		while (timer > 0.0f) {
			timer -= Time.deltaTime;
			if (timer < 0.0f) timer = 0.0f;
			globalBlackFader.color = new Color (0, 0, 0, timer);
			yield return new WaitForEndOfFrame ();
		} 

		globalBlackFader.gameObject.SetActive (false);
	}

	private void updateMusicLabels ()
	{
		// Any value above 0 counts as enabled.
		optionsMusicLabel.text = gameData.musicEnabled > 0 ? Loc.Str ("MUSIC_ON") : Loc.Str ("MUSIC_OFF");
		optionsSfxLabel.text = gameData.sfxEnabled > 0 ? Loc.Str ("SFX_ON") : Loc.Str ("SFX_OFF");
	}

	// Popup UI for reset button

	public void PopupButtonYes() 
	{
		gameData.ResetProgress ();
		HidePopup ();
	}

	public void PopupButtonNo() 
	{
		HidePopup ();
	}
		

	private void ShowPopup ()
	{
		Animator popa = popupConfirm.GetComponent<Animator> ();
		popupConfirm.SetActive (true);
		popa.SetTrigger ("show");
	}

	private void HidePopup ()
	{
		StartCoroutine (hidePopupSequence());
	}
	private IEnumerator hidePopupSequence ()
	{
		Animator popa = popupConfirm.GetComponent<Animator> ();
		popa.SetTrigger ("hide");
		// Waits 0.9 seconds for the hide animation before deactivating the popup.
		yield return new WaitForSeconds (0.9f);
		popupConfirm.SetActive (false);
	}

	// **** Sound toggle buttons **************

	public void BtnSfxToggle ()
	{
		// XOR with 1 turns 1 into 0 and 0 into 1; 0 means muted, and the new value is saved at
		// once.
		gameData.sfxEnabled ^= 1;
		MasterAudio.MixerMuted = gameData.sfxEnabled == 0;
		updateMusicLabels ();
		gameData.save ();
	}

	public void BtnMusicToggle ()
	{
		gameData.musicEnabled ^= 1;
		MasterAudio.PlaylistsMuted = gameData.musicEnabled == 0;
		updateMusicLabels ();
		gameData.save ();
	}


	// **** Change Page Buttons ***************

	public void BtnOptions ()
	{
		SetState (State.OPTIONS);
	}

	public void BtnNewsPage ()
	{
		SetState (State.NEWSPAGE);
	}

	public void BtnTop20 ()
	{
		SetState (State.TOP_20);
	}

	public void BtnCertificates ()
	{
		SetState (State.CERTIFICATES);
	}

	public void BtnHelp ()
	{
		SetState (State.HELP);
	}

	public void BtnCredits ()
	{
		SetState (State.CREDITS);
	}

	// *** Facebook button ******

 	public void BtnShareGameWithFriend ()
	{
		BasicFacebookSocial.Instance.ShareGame ();
	}


	// ********** Generic buttons ********

	public void BtnStartGame ()
	{
		SetState (State.GAME_PLAY);
	}

	public void BtnResetProgress ()
	{
		ShowPopup ();
	}

	public void BtnGenericBack ()
	{
		// Help and credits are opened from the options page, so back returns there; every other
		// state goes back to the main menu.
		switch (currentState) {

		case State.HELP:
		case State.CREDITS:
			SetState (State.OPTIONS);
			break;

		default:
			SetState (State.MAIN_MENU);
			break;
		}
	}

	// Social net links


	public void BtnFacebookLink ()
	{
		Application.OpenURL ("http://on.fb.me/example");
	}

	public void BtnLinkedInLink ()
	{
		Application.OpenURL ("https://www.linkedin.com/company/example-company");
	}

	public void BtnGooglePlusLink ()
	{
		Application.OpenURL ("https://plus.google.com/000000000000000000000");
	}

	public void BtnTwitterLink ()
	{
		Application.OpenURL ("https://twitter.com/examplecompany");
	}


}
