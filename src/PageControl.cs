/*
 * Staggers show and hide animations across the child Animators of a UI page. Awake collects the
 * children's animators, excluding the page's own, and sorts them top to bottom. ShowPage activates
 * the page and fires each show trigger 0.05 s apart. HidePage fires hide triggers at the same pace
 * and deactivates the page 0.8 s after the last one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PageControl : MonoBehaviour
{
	List<Animator> animators;

	void Awake ()
	{
		animators = new List<Animator> (GetComponentsInChildren<Animator> ());
		Animator selfAnimator = GetComponent<Animator> ();
		// GetComponentsInChildren includes the page's own Animator, which would otherwise receive
		// the same triggers as the items.
		if (animators.Contains (selfAnimator))
			animators.Remove (selfAnimator);

		// Higher anchored y sorts first. For y values 100, -50 and 20 the order becomes 100, 20,
		// -50, so items animate from the top down.
		animators.Sort (delegate(Animator a, Animator b) {
			RectTransform at = a.GetComponent<RectTransform> ();
			RectTransform bt = b.GetComponent<RectTransform> ();

			if (at.anchoredPosition.y < bt.anchoredPosition.y)
				return 1;
			if (at.anchoredPosition.y > bt.anchoredPosition.y)
				return -1;

			return 0;
		});

		LogLog.Log (name + " collected: " + animators.Count + " animators");
	}

	public void ShowPage (RectTransform t = null)
	{
		LogLog.Log ("SHOW PAGE FOR: " + name);
		gameObject.SetActive (true);

		StartCoroutine (playShowSequence (t));
	}

	IEnumerator playShowSequence (RectTransform t = null)
	{
		// Every item is hidden first so none appears before its turn. With 10 items, the last show
		// trigger fires about 0.45 s after the first.
		foreach (var a in animators) {
			a.gameObject.SetActive (false);
		}

		foreach (var a in animators) {
			a.gameObject.SetActive (true);
			a.SetTrigger ("show");
			yield return new WaitForSeconds (0.05f);
		}

		yield return new WaitForSeconds (0.8f);
	}
	
	public void HidePage (RectTransform t = null)
	{
		LogLog.Log ("HIDE PAGE FOR: " + name);
		StartCoroutine (playHideSequence (t));
	}

	IEnumerator playHideSequence (RectTransform t = null)
	{
		foreach (var a in animators) {
			a.SetTrigger ("hide");
			yield return new WaitForSeconds (0.05f);
		}

		yield return new WaitForSeconds (0.8f);
		// Deactivating the page also stops its coroutines, so this comes only after every hide
		// trigger has been sent.
		gameObject.SetActive (false);
	}

	IEnumerator playHideSequence2 (RectTransform t = null)
	{
		LogLog.Log ("playing hide with transform: " + t);
		if (t != null) {
			float dist = 1e9f;
			Animator ct = null;
			foreach (var a in animators) {
				RectTransform at = a.GetComponent<RectTransform> ();
				float nd = (at.anchoredPosition - t.anchoredPosition).magnitude;

				if (nd < dist) {
					ct = a;
					dist = nd;
				}
			}

			int anIndex = animators.FindIndex (delegate(Animator p) {
				return p == ct;
			});

			if (anIndex < 0) {
				foreach (var a in animators) {
					a.SetTrigger ("hide");
				}
			} else {
				ct.SetTrigger ("hide");
				yield return new WaitForSeconds (3.21f);
				StartCoroutine (processAnimators ("hide", anIndex, 1, 0.21f));
				StartCoroutine (processAnimators ("hide", anIndex, -1, 0.21f));
			}
		} else {
			foreach (var a in animators) {
				a.SetTrigger ("hide");
			}
		}

		yield return new WaitForSeconds (1f);
	}

	IEnumerator processAnimators (string trigger, int startIdex, int direction, float delay)
	{
		// The index is moved before each use, so the starting animator itself is skipped by both
		// walks.
		while ((direction > 0 && (startIdex = startIdex + 1) < animators.Count) ||
		(direction <= 0 && (startIdex = startIdex - 1) > 0)) {
			animators [startIdex].SetTrigger (trigger);
			yield return new WaitForSeconds (delay);
		}
	}
	
	IEnumerator WaitAndHide (float time)
	{
		yield return new WaitForSeconds (time);
		gameObject.SetActive (false);
	}
}
