/*
 * Plays the game through its console front end. It first writes a save in which every word except
 * PASSWORD is unlocked and the tutorial is done, then restarts on that same save. Typed commands
 * are then piped into Program.Main, and the test checks what Main prints.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ExampleTests
{
	[Fact]
	public void TypedSessionShowsMenuWinsTheLastWordAndListsNews()
	{
		var words = File.ReadAllLines(Path.Combine(Resources.Folder, "words_complete.txt"));
		// PASSWORD's index is left out of the unlocked list, so it is the only word the game can
		// still offer.
		int last = Array.IndexOf(words, "PASSWORD");
		Host.Fresh(false);
		GameData.Instnace.wordsUnlocked = Enumerable.Range(0, words.Length).Where(i => i != last).ToList();
		GameData.Instnace.tutorialComplited = true;
		GameData.Instnace.save();
		// Statics are reset again but the prefs file is kept, so Main loads the save written just
		// above.
		Host.Fresh(true);

		// One S is enough because a confirmed letter reveals every position it fills: "PASWORD"
		// gives seven letter-and-confirm pairs that spell out all eight places.
		var input = "btn_play\n" + string.Concat("PASWORD".Select(c => c + "\nconfirm\n")) + "btn_share\nbtn_back\nbtn_news\nquit\n";
		var output = new StringWriter();
		var (stdin, stdout) = (Console.In, Console.Out);
		Console.SetIn(new StringReader(input));
		Console.SetOut(output);
		// Main gets the prefs path as its argument, and the finally block restores the real
		// console even if Main throws.
		try { Program.Main(new[] { PlayerPrefs.FilePath }); } finally { Console.SetIn(stdin); Console.SetOut(stdout); }

		string shown = output.ToString();
		Assert.Contains("  btn_play: Play", shown);
		Assert.Contains("  word: PASSWORD", shown);
		Assert.Contains("tracked event game_won", shown);
		Assert.Contains("tracked event game_finish_all", shown);
		// 720 is 10 × 8 letters × 9, the flawless-win score from GameTests, and it is also the
		// total because the fresh save started at zero points.
		Assert.Contains("posted All passwords cracked! / I cracked every password, 720 points in all!", shown);
		Assert.Contains("  news_title: World top list", shown);
		Assert.Contains("  news_title: New words added", shown);
		Assert.EndsWith("tracked session end" + Environment.NewLine, shown);
	}
}
