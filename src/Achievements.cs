/*
 * Queues achievement ids in a lazily created static list, skipping duplicates, and later sends
 * each queued id to PlayGameServices.unlockAchievement.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievements : MonoBehaviour {
	public static List<string> pendingAchievements;

	public static void prepareAchievementForUnlock(string achievement) {
		if (pendingAchievements == null) {
			pendingAchievements = new List<string>();
		}
		if (!pendingAchievements.Contains(achievement)) {
			pendingAchievements.Add(achievement);
		}
	}

	public static void unlockPendingAchievements() {
		if (pendingAchievements == null || pendingAchievements.Count==0) return;
		foreach(string achievement in pendingAchievements) {
			PlayGameServices.unlockAchievement(achievement);
		}
	}
	
}
