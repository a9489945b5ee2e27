/*
 * Sets the named animation's speed once, at Start, to a random value between minSpeed and
 * maxSpeed.
 */
using UnityEngine;

public class RandomAnimationSpeed : MonoBehaviour {

	public string animNameToPlay;

	public float minSpeed;
	public float maxSpeed;

	private Animation anim;

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animation> ();
		anim [animNameToPlay].speed = UnityEngine.Random.Range (minSpeed, maxSpeed);
	}
}
