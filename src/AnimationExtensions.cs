using System;
using System.Collections;
using UnityEngine;

public static class AnimationExtensions {

	/// <summary>
	/// Coroutine: plays the clip, waits until it stops, then calls onComplete.
	/// </summary>
	public static IEnumerator Play (this Animation animation, string clipName, bool useTimeScale, Action onComplete) {
		animation.Play (clipName);
		while (animation.IsPlaying (clipName)) {
			yield return null;
		}
		onComplete ();
	}
}
