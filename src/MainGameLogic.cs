/*
 * Loads the word list from a text resource, runs a per-game timer, picks the next word to guess
 * and records wins and losses in GameData. Results are passed on to AchievementManager, the
 * leaderboard and tracking. Each game must begin with GameStart, or ConfirmLetter, RegisterWin and
 * RegisterLoss throw. Both Register methods end the game, which also stops the timer. A word's id
 * is its position in the loaded list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainGameLogic: MonoBehaviour, IGameLogic
{
    public const int WORDS_PER_LEVEL = 20;

    private List<string> wordsList;
    public List<string> wordsDescriptions;

    private bool gameStarted;
    private bool gamePaused;
    private float gameTime;
    private GameData gameData;
    private bool trigFirstLetterPassed;

    /// <summary>
    /// Scratch list of candidate word ids, reused across calls. GetWordIdForGuess clears and
    /// refills it on every call.
    /// </summary>
    private List<int> guessBuffer;

    #region Public public stuff

    public float GameTime
    {
        get { return gameTime; }
    }

    public bool IsGameRunning
    {
        get { return gameStarted && !gamePaused; }
    }

    public bool IsGamePaused
    {
        get { return gamePaused; }
    }

    /// <summary>
    /// Creates the object on first use. AddComponent runs Awake at once, so the words are loaded
    /// before this getter returns.
    /// </summary>
    public static MainGameLogic Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject(typeof (MainGameLogic).Name);
                var component = go.AddComponent<MainGameLogic>();
                instance = component;
            }
            return instance;
        }
    }

    #endregion

    #region Objects life initialization

    private static MainGameLogic instance;

    void Awake()
	{
		// A second copy destroys its own GameObject and keeps the existing instance, so the word
		// lists are loaded once.
		if (instance != null && instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		instance = this;

        wordsList = new List<string>();
	    wordsDescriptions = new List<string>();
        loadWords();
        loadWordsDescriptions();
	    gameData = GameData.Instnace;

	    guessBuffer = new List<int>(wordsList.Count);
 }


    // Use this for initialization
	void Start () {
       
	}
	
	// Update is called once per frame
	void Update ()
	{
	    updateGameTimer();
	}

    private void updateGameTimer()
    {
        if (!gameStarted) return;

        if (gamePaused) return;

        // Adds time only while a game is started and not paused, so paused time never reaches the
        // value sent to achievements.
        gameTime += Time.deltaTime;
    }

    private void loadWords()
    {
        var txtAsset = Resources.Load<TextAsset>("words_complete");
        // Splitting on \n and \r separately with RemoveEmptyEntries drops the blank pieces a CRLF
        // ending would leave, giving one entry per non-empty line.
        var words = txtAsset.text.Split(new[] {"\n", "\r"}, StringSplitOptions.RemoveEmptyEntries);
        foreach (var w in words)
        {
            if(w != string.Empty) wordsList.Add(w);
        }

        LogLog.Log("Added " + wordsList.Count + " words");
    }
    private void loadWordsDescriptions()
    {
        var txtAsset = Resources.Load<TextAsset>("words_descriptions");
        var words = txtAsset.text.Split(new[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
        foreach (var w in words)
        {
            if (w != string.Empty) wordsDescriptions.Add(w);
        }

        LogLog.Log("Added " + wordsDescriptions.Count + " wordsDescriptions");
    }

    #endregion

    #region General public methods

    public void GameStart()
    {
        gameStarted = true;
        gameTime = 0;
        // Clearing the flag lets ConfirmLetter report the first letter of this new game.
        trigFirstLetterPassed = false;
    }

    public int GetWordIdForGuess()
    {
        // Example: 25 unlocked words give rank 1, so maxId = 2 * 20 + 25 % 20 = 45, which is then
        // clamped to the last index of the list.
        var maxId = (GetCurrentRank() + 1) * WORDS_PER_LEVEL  + gameData.wordsUnlocked.Count % WORDS_PER_LEVEL;
        maxId = Mathf.Clamp(maxId, 0, wordsList.Count - 1);
      
        guessBuffer.Clear();
        for (int i = 0; i <= maxId; i++)
        {
            guessBuffer.Add(i);
        }

        var fMx = gameData.wordsUnlocked;
        foreach (var mx in fMx)
        {
            // Unlocked ids are marked and then removed, leaving only unguessed ids up to maxId.
            // One of them is drawn uniformly.
            guessBuffer[mx] = -1;
        }

        guessBuffer.RemoveAll(p => p == -1);
        int guessIdx = UnityEngine.Random.Range(0, guessBuffer.Count);

        LogLog.Log("chk_1: guessBuffer.Count=" + guessBuffer.Count +
                    " wordUnlocked.Count=" + gameData.wordsUnlocked.Count +
                    " wordsList.Count=" + wordsList.Count +
                    " guessIdx=" + guessIdx + 
                    " maxId=" + maxId);

        int retrWord = guessBuffer[guessIdx];
        return retrWord;
    }

    public void GamePaused(bool flag)
    {
        gamePaused = flag;
    }

    public bool ConfirmLetter(int wordId, char letter)
    {
        if (!gameStarted)
        {
            throw new Exception("Game not started");
        }

        // Only the first letter confirmed per game is counted; later calls return false until
        // GameStart.
        if (trigFirstLetterPassed)
        {
            return false;
        }

        trigFirstLetterPassed = true;

        var word = GetWordById(wordId);
        var charArray = word.ToCharArray();

        int count = 0;
        foreach (var c in charArray)
        {
            if (c == letter)
            {
                count++;
            }
        }
        AchievementManager.Instance.TriggerFirstLetterCount(count);
        return true;
    }

    public void RegisterWin(int wordId, int score)
    {
        if (!gameStarted)
        {
            throw new Exception("Game not started");
        }

        if (gameData.wordsUnlocked.Contains(wordId))
        {
            throw new Exception("Error! The word is already unlocked!");
        }

        // GameData is updated before achievements run, so AchWordsCompletion already sees this
        // word among the unlocked ones.
        gameData.wordsUnlocked.Add(wordId);
        gameData.gamesPlayed += 1;
        if (score < 0)
            score = 0;
        gameData.currentScore += score;
        gameData.save();
        // The timer stops here; GameStart sets it back to zero for the next word.
        gameStarted = false;

        // gameTime is the unpaused time since GameStart. The manager turns it into a speed ratio
        // using the word length.
        AchievementManager.Instance.TriggerWordGuessed(wordId, GetWordById(wordId), gameTime, gameData.currentScore);
        GameLeaderboardSocial.Instance.app42SubmitScores(gameData.currentScore);
        Tracking.TrackEvent("game_won", null);

        if (IsAllWordsAreGuessed())
        {
            Tracking.TrackEvent("game_finish_all", null);
        }
    }

    public int GetCurrentRank()
    {
        // Integer division truncates first, so 39 words give rank 1 and 40 give rank 2.
        return Mathf.RoundToInt(gameData.wordsUnlocked.Count/WORDS_PER_LEVEL);
    }

    public void RegisterLoss(int wordId)
    {
        if (!gameStarted)
        {
            throw new Exception("Game not started");
        }

        gameData.gamesPlayed += 1;
        gameData.save();
        gameStarted = false;
        Tracking.TrackEvent("game_loss", null);
    }

    #endregion

    #region Getters for other scripts


    public string GetWordById(int id)
    {
        // An out-of-range id logs an error and returns a marker string instead of throwing.
        if (id < 0 || id >= wordsList.Count)
        {
            Debug.LogError("ERROR: Wrong ID: " + id + " for getting word by id");
            return "*ERROR*";
        }
        return wordsList[id];
    }

    public bool IsAllWordsAreGuessed()
    {
        // RegisterWin rejects duplicate ids, so the counts match once as many distinct ids have
        // been won as there are words.
        return gameData.wordsUnlocked.Count == wordsList.Count;
    }

    public int GetCurrentScore()
    {
        return gameData.currentScore;
    }

    public int GetGuessedWords()
    {
        return gameData.wordsUnlocked.Count;
    }

    #endregion
}
