using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using UnityEngine;

/// <summary>
///  This is the main script which implements all the achievements management logic, computes and process
///  achievements. Separate achievements are described in GAchievements derived classes and thus basic class is implemented
///  main set of achievements to handle must be stored here and used when nessesary
/// </summary>
public class AchievementManager
{
    /// <summary>
    /// Expected time per letter; a ratio of 1 means the word took ten time units per letter.
    /// </summary>
    private const float WordAvgTimeKoeff = 10f;

    private static AchievementManager _instance;
    /// <summary>
    /// The definitions are static, so every manager shares these instances and their loaded
    /// progress.
    /// </summary>
    private static GAchievement[] achs = {
        new AchScoreBase(  1, GAchievement.Type.SCORE_THRESHOLD, 1000),
        new AchScoreBase(  2, GAchievement.Type.SCORE_THRESHOLD, 5000),
        new AchScoreBase(  3, GAchievement.Type.SCORE_THRESHOLD, 10000),
        new AchScoreBase(  4, GAchievement.Type.SCORE_THRESHOLD, 20000),
        
        new AchTimeKoeffSpeed(5, GAchievement.Type.TIME_KOEFF_SPEED, 0.30f, 0.50f),
        new AchTimeKoeffSpeed(6, GAchievement.Type.TIME_KOEFF_SPEED, 0.10f, 0.30f),
        new AchTimeKoeffSpeed(7, GAchievement.Type.TIME_KOEFF_SPEED, 0.00f, 0.10f),

        new AchWordsCompletion(8, GAchievement.Type.TYPICAL_WORDS,   new int[] { 197, 50, 37, 38, 28 }),
        new AchWordsCompletion(9, GAchievement.Type.TYPICAL_WORDS_2, new int[] { 196, 178, 132, 131, 84 }),

        new AchFirstLetter(10, GAchievement.Type.LUCKY_LETTERS, 3),
        new AchFirstLetter(11, GAchievement.Type.LUCKY_LETTERS, 4),

        new AchTotalWords(12, GAchievement.Type.AMOUNT_WORDS, 50),
        new AchTotalWords(13, GAchievement.Type.AMOUNT_WORDS, 150),

        new AchWordsInRow(14, GAchievement.Type.AMOUNT_WORDS_IN_SESSION, 5),
        new AchWordsInRow(15, GAchievement.Type.AMOUNT_WORDS_IN_SESSION, 10),
        new AchWordsInRow(16, GAchievement.Type.AMOUNT_WORDS_IN_SESSION, 15),
        new AchWordsInRow(17, GAchievement.Type.AMOUNT_WORDS_IN_SESSION, 20),

        new AchWordsForTime(18, GAchievement.Type.AMOUNT_WORDS_IN_TIME, 3, 0.4f),
        new AchWordsForTime(19, GAchievement.Type.AMOUNT_WORDS_IN_TIME, 5, 0.4f),
        new AchWordsForTime(20, GAchievement.Type.AMOUNT_WORDS_IN_TIME, 7, 0.4f),
    };

    private List<GAchievement> achievements;
    private List<GAchievement> completedAchevements;
    private List<GAchievement> newAchievements;
    
    /// <summary>
    /// prevent creation of manager object except this method
    /// </summary>
    protected AchievementManager()
    {
        // The list is a copy of the array, but both hold the same achievement objects, so loading
        // through achs updates achievements too.
        achievements = new List<GAchievement>(achs);
        completedAchevements = new List<GAchievement>();
        
        LogLog.Log("Begin to load achievements");
        foreach (var ach in achs)
        {
            ach.Load();
            LogLog.Log("Loaded ach: " + ach);
        }
    }
	
    /// <summary>
    /// This property is used to store all possible achievements and keep them up to date via UpdateAchievements manager
    /// method
    /// </summary>
    public List<GAchievement> AllAchievements
    {
        get { return achievements; }
    }

    /// <summary>
    /// This is a subset of all achievents, storing only currently completed
    /// </summary>
    public List<GAchievement> CompletedAchievements
    {
        get { return completedAchevements; }
    }

    /// <summary>
    /// Created lazily on first use, which also loads all achievement state from GameData at that
    /// moment.
    /// </summary>
    public static AchievementManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AchievementManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Unknown ids are logged and reported as not completed.
    /// </summary>
    public bool IsAchievementCompleted(int id)
    {
        var ach = achievements.Find(p => p.id == id);
        if (ach != null)
        {
            return ach.completed;
        }
        LogLog.Log("Achievement with id: " + id + " was not found");
        return false; // achievement was not found
    }

    /// <summary>
    /// This call returns all the achievements completed since last check and flushes completed
    /// array (unless it's \p keep parameter is not true) 
    /// </summary>
    /// <param name="keep">When this is true, it doesn't remove previously completed achievement from the subset </param> 
    /// <returns>List of completed achievements</returns>
    public List<GAchievement> GetCompletedAndFlush(bool keep = false)
    {
        // The copy is taken before clearing, so the caller keeps the list even when the internal
        // one is emptied.
        var removed = new List<GAchievement>(this.completedAchevements);
        if (!keep)
        {
            completedAchevements.Clear();
        }

        return removed;
    }

    #region Achievements triggers

    /// <summary>
    /// This manager call should be triggered all the times when word is guessed, that's quite common event and ordinary achievements must be 
    /// handled during this call
    /// </summary>
    /// <param name="wordId">Id of the word</param>
    /// <param name="word">The word itself, provided here only to calculate stuff</param>
    /// <param name="time">Timing of guessing the word</param>
    public void TriggerWordGuessed(int wordId, string word, float time, int totalScore)
    {
        if (word == null || word.Length == 0)
        {
            Debug.LogError("Something goes wrong and triggered word empty");
            return;
        }

        // Zero or negative time is rejected here because the speed ratio would be zero or negative
        // and would fall into the fastest speed tier.
        if(time <= 0)
        {
            Debug.LogError("ERROR: Its impossible to guess word at zero time");
            return;
        }
        // Example: a 5-letter word guessed in 20 gives 20 / (10 * 5) = 0.4.
        float timeSpeedKoeff = time / (WordAvgTimeKoeff * word.Length);

        processCommonAchievements(totalScore, timeSpeedKoeff);
    }

    /// <summary>
    /// This trigger is called from main game logic when first letter of the word is revealed
    /// and provides a number of letters in word
    /// </summary>
    /// <param name="count">Amount of letters in the word</param>
    public void TriggerFirstLetterCount(int count)
    {
        // Every unfinished lucky-letter achievement is checked, so one reveal can complete several
        // of them.
        foreach (var ach in achievements)
        {
            if (ach.completed || ach.type != GAchievement.Type.LUCKY_LETTERS)
                continue;

            var achLetters = ach as AchFirstLetter;
            if (achLetters != null && achLetters.UpdateFirstLetterCount(count))
            {
                addToCompleted(achLetters);
            }
        }
    }

    #endregion

    #region All common achievements processing logic located here

    private void processCommonAchievements(int totalScore, float timeSpeedKoeff)
    {
        LogLog.Log("Processing common achievements");

        // Types whose progress is reset after an achievement of that type completes, so the next
        // tier starts counting from zero.
        var setToReset = new List<GAchievement.Type>();
        // For the score, word-count and streak types, at most one achievement of each type
        // completes per call, so tiers unlock one at a time in list order.
        var commonTriggers = new HashSet<GAchievement.Type>();

        foreach (var ach in achievements)
        {
            if (ach.completed)
                continue;

            switch (ach.type)
            {
                // After one score tier completes, later score tiers in this call are skipped even
                // if the score already passes them.
                case GAchievement.Type.SCORE_THRESHOLD:
                    if (commonTriggers.Contains(ach.type))
                        break;
                    var achScore = ach as AchScoreBase;
                    if (achScore != null && achScore.UpdateScore(totalScore))
                    {
                        addToCompleted(achScore);
                        commonTriggers.Add(ach.type);
                    }
                    break;

                case GAchievement.Type.TIME_KOEFF_SPEED:
                    var achTimeKoef = ach as AchTimeKoeffSpeed;
                    if (achTimeKoef != null && achTimeKoef.UpdateTiming(timeSpeedKoeff))
                    {
                        addToCompleted(achTimeKoef);
                    }
                    break;

                case GAchievement.Type.TYPICAL_WORDS:
                case GAchievement.Type.TYPICAL_WORDS_2:
                    var achTyp = ach as AchWordsCompletion;
                    if (achTyp != null && achTyp.CheckWords())
                    {
                        addToCompleted(achTyp);
                    }
                    break;
                
                // Only the first unfinished word-count tier receives this word; when it completes,
                // the next tier is reset below and starts from zero.
                case GAchievement.Type.AMOUNT_WORDS:
                    if (commonTriggers.Contains(ach.type))
                        break;
                    var achWords = ach as AchTotalWords;
                    if (achWords != null && achWords.WordUnlocked())
                    {
                        addToCompleted(achWords);
                        commonTriggers.Add(ach.type);
                        setToReset.Add(ach.type);
                    }
                    break;

                // Streak counters are never reset by a loss here; they reset only when a lower
                // streak tier completes.
                case GAchievement.Type.AMOUNT_WORDS_IN_SESSION:
                    if (commonTriggers.Contains(ach.type))
                        break;
                    var achSeries = ach as AchWordsInRow;
                    if (achSeries != null && achSeries.TrigWordGuess())
                    {
                        addToCompleted(achSeries);
                        commonTriggers.Add(achSeries.type);
                        setToReset.Add(achSeries.type);
                    }
                    break;

                case GAchievement.Type.AMOUNT_WORDS_IN_TIME:
                    var achAvgTime = ach as AchWordsForTime;
                    if (achAvgTime != null && achAvgTime.TriggerWord(timeSpeedKoeff))
                    {
                        addToCompleted(achAvgTime);
                    }
                    break;

            }
        }

        // Runs after the loop so a reset cannot affect counts already updated during this call;
        // completed achievements keep their state.
        foreach (var ach in achievements)
        {
            if (ach.completed)
                continue;
            
            if(setToReset.Contains(ach.type))
            {
                ach.ResetProgress();
            }
        }
    }

    /// <summary>
    /// Only completed achievements are tracked and queued for GetCompletedAndFlush.
    /// </summary>
    private void addToCompleted(GAchievement a)
    {
        LogLog.Log("Add to completed achievement: " + a);
        if (a.completed)
        {
            Tracking.TrackEvent("ach_complete_" + a.id, null);
            completedAchevements.Add(a);
        }
    }

    #endregion

}
