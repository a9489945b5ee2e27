using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class AnimateUVOffset : MonoBehaviour
{
	public float speedU; // speed factor in the U
	public float speedV = 0.0f; // speed factor in the V

	private Image img;

	private Vector2 _offset;
	// Use this for initialization
	void Start () {
		img = GetComponent<Image> ();
	}
	
	// Update is called once per frame
	void Update () {
		_offset.x += Time.deltaTime * speedU;
		_offset.y += Time.deltaTime * speedV;

		// Keeps each offset within [-1, 1] in either direction, e.g. 1.3 becomes 0.3 and -1.2
		// becomes -0.2.
		while (_offset.x  > 1.0f)
			_offset.x -= 1.0f;

		while (_offset.x  < -1.0f)
			_offset.x += 1.0f;

		while (_offset.y  > 1.0f)
			_offset.y -= 1.0f;

		while (_offset.y  < -1.0f)
			_offset.y += 1.0f;

		// Writes to the material actually used for rendering; the shader must expose _OffsetU and
		// _OffsetV.
		img.materialForRendering.SetFloat ("_OffsetU", _offset.x);
		img.materialForRendering.SetFloat ("_OffsetV", _offset.y);
	}
}
