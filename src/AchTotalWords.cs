/*
 * Counts word guesses toward a total and completes once the counter reaches the threshold, saving
 * at that moment.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class AchTotalWords : GAchievement
{
    private int totalThreshold;
    /// <summary>
    /// Public, so CopyPublicFields in Load can restore it when the stored object carries this
    /// field.
    /// </summary>
    public int unlockedNow;

    public AchTotalWords(int id, Type t, int totalThreshold) {
        this.id = id;
        this.type = t;
        this.totalThreshold = totalThreshold;
        unlockedNow = 0;
    }

    public bool WordUnlocked() {
        if (completed) {
            return false; // return only true when complete triggered
        }

        unlockedNow += 1;
        if (unlockedNow >= totalThreshold) {
            completed = true;
            Save();

            Debug.LogWarning("Completed achievement id:" + id + " type:" + GetType().Name);
        }
        return completed;
    }

    /// <summary>
    /// The manager calls this for the others of this type when one completes, so with thresholds 50
    /// and 150 the second restarts from zero after the 50th guess. Completed ones keep their count.
    /// </summary>
    public override void ResetProgress()
    {
        if(completed)
            return;

        unlockedNow = 0;
        Save();
    }
}
