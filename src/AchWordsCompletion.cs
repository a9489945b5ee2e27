/*
 * Completes when every word id in its list is among GameData's unlocked words. Each check recounts
 * the matches from scratch, so no progress counter is stored.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class AchWordsCompletion : GAchievement
{
    private List<int> wordsToCheck;
    public AchWordsCompletion(int id, Type type, int[] wc)
    {
        this.id = id;
        this.type = type;
        wordsToCheck = new List<int>(wc);
    }

    public bool CheckWords()
    {
        if (completed)
        {
            return false; // return only true when complete triggered
        }

        var gameData = GameData.Instnace;
        int cnt = 0;
        foreach (var wU in gameData.wordsUnlocked)
        {
            if(wordsToCheck.Contains(wU))
                cnt++;
        }
        
        // RegisterWin refuses to add an id twice, so each listed word can match only once. An
        // empty list completes on the first check.
        if (cnt == wordsToCheck.Count)
        {
            completed = true;
            Save();

            Debug.LogWarning("Completed achievement id:" + id + " type:" + GetType().Name);

        }
        return completed;
    }
}
