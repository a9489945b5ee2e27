/*
 * Treats each child object as one error message, cached in child order at Awake, and shows or
 * clears them by number.
 */
using UnityEngine;

public class Errors : MonoBehaviour {
	GameObject[] ErrorObjects;

	void Awake () {
		ErrorObjects = new GameObject[transform.childCount];
		for (int i = 0; i < ErrorObjects.Length; i++) {
			ErrorObjects[i] = transform.GetChild(i).gameObject;
		}
	}

	/// <summary>
	/// Error n (n at least 1) activates child n-1; 0 deactivates the first nine children; negative
	/// values do nothing.
	/// </summary>
	public void SetError (int _error) {
		if (_error > 0) {
			ErrorObjects[_error-1].SetActive(true);
		}
		if (_error == 0) {
			for (int i = 0; i < 9; i++) {
				ErrorObjects[i].SetActive(false);
			}
		}
	}
}
