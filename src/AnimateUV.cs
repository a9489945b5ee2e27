using UnityEngine;

using UnityEngine.UI;

public class AnimateUV : MonoBehaviour {

	RawImage img;

	Vector2 off;

	public float speed;

	Rect scrollRect;


	// Use this for initialization
	void Start () {
		img = GetComponent<RawImage> ();

		// Keeps a full-size rect so only the x position scrolls.
		scrollRect.width = 1.0f;
		scrollRect.height = 1.0f;
	}
	
	// Update is called once per frame
	void Update () {
		{
			off.x += Time.deltaTime * speed;

			// Wraps a positive offset into 0..1, e.g. 1.25 becomes 0.25.
			while (off.x > 1.0f)
				off.x -= 1.0f;

			scrollRect.x = off.x;

			img.uvRect = scrollRect;
		}
	}
}
