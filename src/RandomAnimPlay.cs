/*
 * Replays a named animation at random intervals: a countdown drawn from [minTime, maxTime] runs
 * down each frame and, when it reaches zero, is redrawn and the clip plays.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RandomAnimPlay : MonoBehaviour {

	public string animToPlay;

	[Range(0.0f, 60.0f)]
	public float minTime;
	[Range(0.0f, 60.0f)]
	public float maxTime;

	private float nextTime;

	private Animation anim;

	// Use this for initialization
	void Start () {
		nextTime = UnityEngine.Random.Range (minTime, maxTime);
		anim = GetComponent<Animation> ();
	}
	
	// Update is called once per frame
	void Update () {
		nextTime -= Time.deltaTime;
		if (nextTime <= 0) {
			nextTime = UnityEngine.Random.Range(minTime, maxTime);
			anim.Play(animToPlay);
		}
	}
}
