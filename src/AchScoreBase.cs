using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// This is the basic class which should be used for high score storage
/// </summary>
public class AchScoreBase : GAchievement
{
    private int scoreThreshold;
    private int lastKnownScore;

    public AchScoreBase(int id, Type t, int threshold)
    {
        this.id = id;
        this.scoreThreshold = threshold;
        this.type = t;
    }


    /// <summary>
    /// Completes when the given total score reaches the threshold.
    /// </summary>
    public bool UpdateScore(int newScore)
    {
        this.lastKnownScore = newScore;
        if (lastKnownScore >= scoreThreshold)
        {
            completed = true;
            Save();

            Debug.LogWarning("Completed achievement id:" + id + " type:" + GetType().Name);

        }
        return completed;
    }
}
