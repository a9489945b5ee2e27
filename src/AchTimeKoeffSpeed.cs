/*
 * Completes once when a word's speed ratio lands in the half-open range (min, max]. The manager
 * passes guess time divided by ten times the word length, so 24 s on a 6-letter word gives 0.4,
 * which fits the (0.30, 0.50] tier.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class AchTimeKoeffSpeed : GAchievement
{
    private float timeSpeedThresholdMin;
    private float timeSpeedThresholdMax;

    public AchTimeKoeffSpeed(int id, Type t, float aTsMin, float aTsMax) {
        this.id = id;
        this.type = t;
        timeSpeedThresholdMin = aTsMin;
        timeSpeedThresholdMax = aTsMax;
    }

    public bool UpdateTiming(float newTimeSpeed) {
        if (completed) {
            return false; // return only true when complete triggered
        }
        // The lower bound is excluded, so a ratio of exactly 0.30 belongs to the (0.10, 0.30]
        // tier, not this one.
        if (newTimeSpeed > timeSpeedThresholdMin && newTimeSpeed <= timeSpeedThresholdMax) {
            completed = true;
            Save();

            Debug.LogWarning("Completed achievement id:" + id + " type:" + GetType().Name);
        }
        return completed;
    }
}
