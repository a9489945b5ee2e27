/*
 * Keeps the last wordsCount speed ratios in a ring buffer and completes when their average is at
 * most avgTime. Until the buffer has filled once, every call returns false.
 */
using System;
using System.Xml.Serialization;

public class AchWordsForTime : GAchievement
{
    private int wordsCount;
    private float avgTime;

    private int currentWords;
    /// <summary>
    /// Private, so the public-field copy in Load does not restore it, and the window starts empty
    /// for each new instance.
    /// </summary>
    private float[] acumTimes;
    private int currentIdx;
    public AchWordsForTime(int id, Type t, int wordsCount, float avgTime)
    {
        this.id = id;
        this.type = t;
        this.wordsCount = wordsCount;
        this.avgTime = avgTime;

        acumTimes = new float[wordsCount];
        currentIdx = 0;
    }

    public bool TriggerWord(float avgTimePerWord)
    {
        if (completed)
        {
            return false; // return only true when complete triggered
        }

        acumTimes[currentIdx] = avgTimePerWord;
        currentWords++;
        // Each word takes the next slot; the index wraps so the oldest entry is overwritten next.
        currentIdx++;
        if (currentIdx >= wordsCount) currentIdx = 0;

        if (currentWords < wordsCount)
        {
            return false;
        }
        
        float avg = 0.0f;
        foreach (var f in acumTimes)
        {
            avg += f;
        }
        // Example: a window of 3 and a limit of 0.4 with ratios 0.3, 0.5 and 0.35 give 1.15 / 3 ≈
        // 0.383, which completes. A fourth ratio would replace 0.3.
        avg /= wordsCount;
        if (avg <= avgTime)
        {
            completed = true;
            Save();
        }
        return completed;
    }
}
