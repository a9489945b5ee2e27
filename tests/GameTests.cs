/*
 * Drives the game scene through its buttons and the engine clock, checking one behaviour per test.
 * These include winning and losing a word, the first-game tutorial, achievement progress that is
 * saved across restarts, per-word timing, the finish-all event and the debug panel. Each test
 * starts from Host, so statics and the PlayerPrefs file are new. Wins and losses are made either
 * by clicking letters or by calling MainGameLogic directly, as Host.WinWords does.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	const string Letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

	/// <summary>
	/// Three seconds after Play are enough for the game scene to load, and its GameMechanic sits on
	/// the object named GameManager.
	/// </summary>
	static GameMechanic ToGame()
	{
		Host.Start();
		Host.Click("btn_play", 3);
		return Host.Find<GameMechanic>("GameManager");
	}

	/// <summary>
	/// No time runs between the two clicks, so the letter is still selected when confirm is
	/// pressed.
	/// </summary>
	static void Confirm(char letter)
	{
		Host.Click(letter.ToString(), 0);
		Host.Click("confirm", 0);
	}

	/// <summary>
	/// Nine letters that are absent from the word are always enough to lose, as
	/// WordIsLostAtTheNinthWrongLetter checks.
	/// </summary>
	static void LoseWord(GameMechanic gm)
	{
		string word = Host.Field<string>(gm, "word");
		foreach (char l in Letters.Where(c => !word.Contains(c)).Take(9)) Confirm(l);
	}

	[Fact]
	public void WordIsWonByLetterButtonsAndConfirm()
	{
		var gm = ToGame();
		string word = Host.Field<string>(gm, "word");
		int id = Host.Field<int>(gm, "wordId");
		Assert.Equal(new string('_', word.Length), Host.Text("word"));
		// Sharing before any win posts nothing.
		Host.Click("btn_share", 0);
		Assert.Empty(FB.Posts);
		// Each distinct letter is confirmed only once, because one confirm opens every place that
		// letter holds.
		foreach (char l in word.Distinct()) Confirm(l);
		Assert.Equal(word, Host.Text("word"));
		// A flawless win scores 10 points per letter times 9; for example, a 5-letter word gives
		// 450.
		Assert.Equal(10 * word.Length * 9, GameData.Instnace.currentScore);
		Assert.Equal(MainGameLogic.Instance.wordsDescriptions[id], Host.Text("description"));
		Assert.Contains("event game_won", FlurryAgent.Instance.Log);
		Assert.Equal("Lightning", Host.Text("achievement"));
		Host.Click("achievement", 0);
		Assert.Equal("Lightning", Host.Text("cert_title"));
		// The solved word stays shown at 1.9 seconds after the win, and by 2.1 seconds a new
		// hidden word has replaced it.
		Engine.Run(1.9f);
		Assert.Equal(word, Host.Text("word"));
		Engine.Run(0.2f);
		Assert.NotEqual(id, Host.Field<int>(gm, "wordId"));
		Assert.DoesNotContain(Host.Text("word"), c => c != '_');
		Assert.True(GameObject.Find("confirm").GetComponent<UnityEngine.UI.Button>().interactable);
		Host.Click("btn_share", 0);
		Assert.Equal(string.Format("I cracked {0} for {1} points: 1 passwords cracked, {1} points in all.", word, 10 * word.Length * 9),
			FB.Posts.Single()["linkDescription"]);
		// After a restart the single won id is still listed, so the win was saved.
		Host.Restart();
		Assert.Equal(new[] { id }, GameData.Instnace.wordsUnlocked);
	}

	[Fact]
	public void WordIsLostAtTheNinthWrongLetter()
	{
		var gm = ToGame();
		string word = Host.Field<string>(gm, "word");
		var wrong = Letters.Where(c => !word.Contains(c)).Take(9).ToList();
		foreach (char l in wrong.Take(8)) Confirm(l);
		// One error_n object appears per wrong letter, and the eighth miss does not end the game
		// yet.
		Assert.NotNull(GameObject.Find("error_8"));
		Assert.Null(GameObject.Find("error_9"));
		Assert.DoesNotContain("event game_loss", FlurryAgent.Instance.Log);
		Confirm(wrong[8]);
		Assert.NotNull(GameObject.Find("error_9"));
		Assert.Equal(word, Host.Text("word"));
		Assert.Contains("event game_loss", FlurryAgent.Instance.Log);
		Assert.Equal(1, GameData.Instnace.gamesPlayed);
		Assert.Empty(GameData.Instnace.wordsUnlocked);
		// After the 2-second pause a new word starts and the error marks are gone.
		Engine.Run(2.1f);
		Assert.Null(GameObject.Find("error_1"));
	}

	[Fact]
	public void TutorialRunsOnTheFirstGameOnly()
	{
		var gm = ToGame();
		// The tutorial has three pages that tut_next steps through. Page 4 is advanced by clicking
		// it, and tut_finish appears on page 5 after a letter is confirmed. The back button stays
		// hidden until the tutorial ends.
		Assert.Equal("TUT_1", Host.Find<SetLocalizedLabel>("tutorial_1").localizedKey);
		Assert.Null(GameObject.Find("btn_back"));
		Host.Click("tut_next", 0);
		Host.Click("tut_next", 0);
		Host.Click("tut_next", 0);
		Assert.Null(GameObject.Find("tut_next"));
		Host.Click("tutorial_4", 0);
		Assert.NotNull(GameObject.Find("tutorial_5"));
		Confirm(Host.Field<string>(gm, "word")[0]);
		Host.Click("tut_finish", 0);
		Assert.Null(GameObject.Find("tutorial"));
		Assert.NotNull(GameObject.Find("btn_back"));
		LoseWord(gm);
		Engine.Run(2.1f);
		// The tutorial does not come back for the next word once it is finished.
		Assert.Null(GameObject.Find("tutorial"));

		Host.Restart();
		Host.Click("btn_play", 3);
		Assert.Null(GameObject.Find("tutorial"));
		Assert.NotNull(GameObject.Find("btn_back"));
	}

	[Fact]
	public void CompletedAchievementSurvivesTwoRestarts()
	{
		Host.Start();
		// Fifty wins complete achievement 12 but not 13; 150 more wins complete 13.
		Host.WinWords(50);
		Assert.True(AchievementManager.Instance.IsAchievementCompleted(12));
		Host.Restart();
		Assert.False(AchievementManager.Instance.IsAchievementCompleted(13));
		Host.WinWords(150);
		Assert.True(AchievementManager.Instance.IsAchievementCompleted(13));
		Host.Restart();
		Assert.True(AchievementManager.Instance.IsAchievementCompleted(13));
		Host.Restart();
		Assert.True(AchievementManager.Instance.IsAchievementCompleted(13));
		// Two restarts leave exactly one saved entry for achievement 13, so completed achievements
		// are not stored twice.
		Assert.Single(GameData.Instnace.achievementsData, a => a.id == 13);
	}

	[Fact]
	public void WordsForTimeTakeOneSlotEachWord()
	{
		Host.Start();
		var sprint = new AchWordsForTime(18, GAchievement.Type.AMOUNT_WORDS_IN_TIME, 3, 0.4f);
		// The first four timed words leave the achievement open, and the fifth word, right after
		// another 0.1-second one, completes it.
		Assert.False(sprint.TriggerWord(1f));
		Assert.False(sprint.TriggerWord(1f));
		Assert.False(sprint.TriggerWord(1f));
		Assert.False(sprint.TriggerWord(0.1f));
		Assert.True(sprint.TriggerWord(0.1f));
	}

	[Fact]
	public void EachWordIsTimedFromItsOwnStart()
	{
		Host.Start();
		var logic = new GameObject("logic").AddComponent<MainGameLogic>();
		Assert.Same(logic, MainGameLogic.Instance);
		int id = logic.GetWordIdForGuess();
		logic.GameStart();
		// Sixty seconds pass on the first word, which is then lost.
		Engine.Run(60);
		logic.RegisterLoss(id);
		// GameStart restarts the clock, so the second word measures only its own 0.5 seconds and
		// its win completes achievement 7.
		logic.GameStart();
		Engine.Run(0.5f);
		Assert.Equal(0.5f, logic.GameTime, 2);
		logic.RegisterWin(id, 10);
		Assert.True(AchievementManager.Instance.IsAchievementCompleted(7));
	}

	[Fact]
	public void FinishAllIsTrackedWhenEveryWordIsGuessed()
	{
		Host.Start();
		// The finish-all event is absent after 21 wins and logged exactly once after 200 wins in
		// all.
		Host.WinWords(21);
		Assert.DoesNotContain("event game_finish_all", FlurryAgent.Instance.Log);
		Host.WinWords(179);
		Assert.True(MainGameLogic.Instance.IsAllWordsAreGuessed());
		Assert.Single(FlurryAgent.Instance.Log, "event game_finish_all");
	}

	[Fact]
	public void DebugPanelWinsAndResetsProgress()
	{
		ToGame();
		// Each panel button acts on a later frame, so steps follow each click; Win game and Reset
		// need two steps before the sim lines change.
		GUILayout.Click("Get word id");
		Engine.Step();
		GUILayout.Click("Win game");
		Engine.Step();
		Engine.Step();
		Assert.Contains("Sim guessed words: 1", GUILayout.Lines);
		Assert.Single(GameData.Instnace.wordsUnlocked);
		GUILayout.Click("Reset progress");
		Engine.Step();
		Engine.Step();
		Assert.Contains("Sim guessed words: 0", GUILayout.Lines);
		Assert.Contains("Sim current score: 0", GUILayout.Lines);
	}
}
