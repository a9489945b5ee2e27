using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the words of the game scene: starts a word, opens the letters that are in it, shows an error
/// marker for each that is not, scores the win or the loss and starts the next word 2 s later.
/// </summary>
public class GameMechanic : MonoBehaviour {

	public const int MAX_ERRORS = 9;

	public Text wordText;
	public Text descriptionText;
	public Errors errors;
	public ButtonConfirm buttonConfirm;
	public TuochControl touchControl;
	public GameObject tutorial;
	public AchieveButton achieveButton;

	private IGameLogic gameLogic;
	private int wordId;
	private string word;
	private bool[] opened;
	private int errorsCount;
	private string wonWord;
	private int wonScore;

	void Start () {
		gameLogic = MainGameLogic.Instance;
		NextWord ();
	}

	/// <summary>
	/// Does nothing once every word is guessed. The tutorial opens on each word until it is finished.
	/// </summary>
	void NextWord () {
		if (gameLogic.IsAllWordsAreGuessed ()) {
			return;
		}
		wordId = gameLogic.GetWordIdForGuess ();
		word = gameLogic.GetWordById (wordId);
		opened = new bool[word.Length];
		errorsCount = 0;
		gameLogic.GameStart ();

		ShowWord ();
		descriptionText.text = string.Empty;
		errors.SetError (0);
		buttonConfirm.ResetButtons ();
		touchControl.ActivateButtons ();
		if (!GameData.Instnace.tutorialComplited) {
			tutorial.SetActive (true);
		}
	}

	/// <summary>
	/// Hidden letters show as "_", e.g. "P_SS" for PASS with A hidden.
	/// </summary>
	void ShowWord () {
		char[] shown = word.ToCharArray ();
		for (int i = 0; i < shown.Length; i++) {
			if (!opened [i]) {
				shown [i] = '_';
			}
		}
		wordText.text = new string (shown);
	}

	/// <summary>
	/// Letter l (0 is A) was confirmed. The word is won when no letter is hidden, and lost at the
	/// MAX_ERRORS-th wrong letter.
	/// </summary>
	public void ButtonAbcPrecced (int l) {
		char letter = (char)('A' + l);
		gameLogic.ConfirmLetter (wordId, letter);

		bool found = false;
		for (int i = 0; i < word.Length; i++) {
			if (word [i] == letter) {
				opened [i] = true;
				found = true;
			}
		}
		if (!found) {
			errorsCount++;
			errors.SetError (errorsCount);
		}
		ShowWord ();

		if (System.Array.IndexOf (opened, false) < 0) {
			// Example: a 6-letter word with 2 wrong letters scores 10 * 6 * 7 = 420.
			int score = 10 * word.Length * (MAX_ERRORS - errorsCount);
			gameLogic.RegisterWin (wordId, score);
			wonWord = word;
			wonScore = score;
			FinishWord ();
		} else if (errorsCount >= MAX_ERRORS) {
			gameLogic.RegisterLoss (wordId);
			for (int i = 0; i < opened.Length; i++) {
				opened [i] = true;
			}
			ShowWord ();
			FinishWord ();
		}
	}

	/// <summary>
	/// Shows the word's description and the newest completed achievement, then waits for the next
	/// word.
	/// </summary>
	void FinishWord () {
		descriptionText.text = MainGameLogic.Instance.wordsDescriptions [wordId];
		List<GAchievement> completed = AchievementManager.Instance.GetCompletedAndFlush ();
		if (completed.Count > 0) {
			GAchievement newest = completed [completed.Count - 1];
			achieveButton.aID = newest.id;
			achieveButton.SetID (Loc.Str ("ACHT_" + newest.id));
			achieveButton.gameObject.SetActive (true);
		}
		StartCoroutine (nextWordAfter (2f));
	}

	IEnumerator nextWordAfter (float delay) {
		yield return new WaitForSeconds (delay);
		NextWord ();
	}

	public void BtnShare () {
		if (gameLogic.IsAllWordsAreGuessed ()) {
			BasicFacebookSocial.Instance.ShareWinGame (gameLogic.GetCurrentScore ());
		} else if (wonWord != null) {
			BasicFacebookSocial.Instance.ShareResult (wonWord, gameLogic.GetGuessedWords (), wonScore, gameLogic.GetCurrentScore ());
		}
	}
}
