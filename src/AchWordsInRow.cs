/*
 * Counts guesses and completes at the threshold. The manager skips the rest of this type for the
 * pass in which one completes, then zeroes them, so when id 14 reaches 5, ids 15 to 17 drop from 4
 * back to 0.
 */
using System;
using System.Xml.Serialization;

public class AchWordsInRow : GAchievement
{
    private int seriesThreshold;

    private int guessedWords;

    public AchWordsInRow(int id, Type t, int countToTrig)
    {
        this.id = id;
        this.type = t;
        seriesThreshold = countToTrig;
    }

    public bool TrigWordGuess()
    {
        if (completed)
        {
            return false; // return only true when complete triggered
        }

        guessedWords += 1;
        if (guessedWords >= seriesThreshold)
        {
            completed = true;
            Save();
            return true;
        }

        return completed;
    }

    public override void ResetProgress()
    {
        guessedWords = 0;
    }

   
    
}
