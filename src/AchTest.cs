/*
 * Fetches the achievement manager singleton at start and can read its completed achievements
 * without flushing them.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchTest : MonoBehaviour {

	private AchievementManager achieves;

	// Use this for initialization
	void Start () {
		achieves = AchievementManager.Instance;

	}
	
	void ShowLastAchieves () {
		List<GAchievement> ach = achieves.GetCompletedAndFlush (false);
		if (ach.Count > 0) {
			// completed
			for (int i = 0; i < ach.Count; i++) {
			}
		}
	}
}
