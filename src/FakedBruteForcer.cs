/*
 * Plays a decorative code-cracking effect: a UI element wanders the canvas and reveals the words
 * of GameSettings.BG_BRUTE_WORDS one letter per stop, while a coroutine flickers random characters
 * between stops. SetState runs entry actions once per change, and Update advances the current
 * state each frame: WAIT_NEXT_TARGET, CHOOSE_NEXT_TARGET, MOVE_X, MOVE_Y, REVEAL_LETTER, then back
 * to CHOOSE_NEXT_TARGET until the word ends. The doRandomizedLetters flag, shared with the
 * coroutine, pauses the flicker while a real letter is shown.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.UI;


public class FakedBruteForcer : MonoBehaviour
{
	public enum State {
		MOVE_X,
		MOVE_Y,
		REVEAL_LETTER,
		NEXT_WORD,
		WAIT_NEXT_TARGET,
		CHOOSE_NEXT_TARGET,
		UNDEFINED
	}


	private const string randomString = "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890+_)(*&^%$##@!";



	public Text currentLetter;
	public Text wholeWorld;

	public float interLetterDelay = 0.25f;

	public float moveSpeed = 1.0f;

	public float waitNextMin = 0.0f;
	public float waitNextMax = 1.0f;

	public float revealTime = 1.0f;

	private int currentWordId;

	private string currentWord;
	private int currentLetterPosition;
	private bool doRandomizedLetters;

	private Canvas myCanvas;
	private RectTransform myCanvasTrans;

	private State currentState;
	private State previousState;

	private float waitTime;

	private Vector2 nextPosition;

	private RectTransform myTrans;

	// Use this for initialization
	void Awake () {
		currentWordId = -1;
		doRandomizedLetters = true;

		myCanvas = GetComponentInParent<Canvas>();
		myCanvasTrans = myCanvas.GetComponent<RectTransform> ();

		myTrans = GetComponent<RectTransform> ();

		// UNDEFINED differs from the state Start requests, so the first SetState is not dropped by
		// its equal-state check.
		currentState = State.UNDEFINED; // order assert
	}

	void Start() {
		StartCoroutine (showRandomizedLetters());
		SetState (State.WAIT_NEXT_TARGET);
	}

	private void getNextWord() {
		// Starting at -1 makes the first call pick index 0; after the last word it wraps back to
		// 0.
		currentWordId ++;
		if (currentWordId >= GameSettings.BG_BRUTE_WORDS.Length)
			currentWordId = 0;

		currentWord = GameSettings.BG_BRUTE_WORDS [currentWordId];
		currentLetterPosition = 0;
	}

	private void SetState(State newState) {
		if (currentState == newState)
			return;

		previousState = currentState;
		currentState = newState;

		switch (currentState) {
			case State.WAIT_NEXT_TARGET: 
				waitTime = UnityEngine.Random.Range(waitNextMin, waitNextMax);
				getNextWord ();
				doRandomizedLetters = true;
				break;

			case State.CHOOSE_NEXT_TARGET:
				doRandomizedLetters = true;
				nextPosition = getNextPosition ();
				// The recursive call enters MOVE_X at once, so CHOOSE_NEXT_TARGET is never seen by
				// Update.
				SetState (State.MOVE_X);
				break;

			case State.REVEAL_LETTER:
				doRandomizedLetters = false;
				waitTime = revealTime;
				currentLetter.text = string.Empty + currentWord[currentLetterPosition];
				// Shows the word up to and including this letter; position 2 of a five-letter word
				// shows its first three letters.
				wholeWorld.text = currentWord.Substring(0, currentLetterPosition + 1);
				break;
		}
	}




	void Update() {
		switch (currentState) {
			case State.WAIT_NEXT_TARGET:
				waitTime -= Time.deltaTime;
				if(waitTime <= 0) {
					SetState (State.CHOOSE_NEXT_TARGET);
				}
				wholeWorld.text = string.Empty;
				break;

			case State.MOVE_X:
				Vector2 pos = myTrans.anchoredPosition;
				// moving to the right
				if(pos.x < nextPosition.x) {
					// Moves at moveSpeed units per second; the state switches on the frame x
					// reaches or passes the target, and y motion starts only after that.
					pos.x += Time.deltaTime * moveSpeed;
					if(pos.x >= nextPosition.x) {
						SetState (State.MOVE_Y);
						break;
					}
				}

				// moving to the left
				if(pos.x > nextPosition.x) {
					pos.x -= Time.deltaTime * moveSpeed;
					if(pos.x <= nextPosition.x) {
						SetState (State.MOVE_Y);
						break;
					}
				}
				myTrans.anchoredPosition = pos;
				break;

			case State.MOVE_Y:
				Vector2 pos2 = myTrans.anchoredPosition;
				// moving up
				if(pos2.y < nextPosition.y) {
					pos2.y += Time.deltaTime * moveSpeed;
					if(pos2.y >= nextPosition.y) {
						SetState (State.REVEAL_LETTER);
						break;
					}
				}
				
				// moving down
				if(pos2.y > nextPosition.y) {
					pos2.y -= Time.deltaTime * moveSpeed;
					if(pos2.y <= nextPosition.y) {
						SetState (State.REVEAL_LETTER);
						break;
					}
				}
				myTrans.anchoredPosition = pos2;
				break;

			case State.REVEAL_LETTER:
				waitTime -= Time.deltaTime;
				if(waitTime <= 0) {
					// Stepping past the last letter ends the word; otherwise the element travels
					// to a new stop for the next letter.
					currentLetterPosition ++;
					if(currentLetterPosition == currentWord.Length) {
						SetState (State.WAIT_NEXT_TARGET);
					} else {
						SetState (State.CHOOSE_NEXT_TARGET);
					}
				}
				break;
		}
	}


	private Vector2 getNextPosition() {
		// Targets lie in a range centred on zero covering 90% of the canvas size: a 1000x600
		// canvas gives x in [-450, 450] and y in [-270, 270].
		Vector2 nextPosition = myCanvasTrans.sizeDelta;
		nextPosition *= 0.9f;

		Vector2 res = new Vector2(
			UnityEngine.Random.Range(-nextPosition.x * 0.5f, nextPosition.x * 0.5f), 
			UnityEngine.Random.Range(-nextPosition.y * 0.5f, nextPosition.y * 0.5f)
			);
	
		return res;
	}

	IEnumerator showRandomizedLetters() {
		while (true) {
			if (doRandomizedLetters)
				currentLetter.text = string.Format("{0}", randomString[UnityEngine.Random.Range(0, randomString.Length)]);
			yield return new WaitForSeconds(interLetterDelay);
		}
	}
}
