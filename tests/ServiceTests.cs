using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.shephertz.app42.paas.sdk.csharp.shopping;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServiceTests
{
	/// <summary>
	/// Engine.Live order is kept, so list rows come back top to bottom.
	/// </summary>
	static List<string> Texts(string name)
	{
		return Engine.Live.Where(g => g.name == name).Select(g => g.GetComponent<Text>().text).ToList();
	}

	[Fact]
	public void TopListLinksTheAccountAndRanksPlayersWithAvatars()
	{
		Host.Start();
		Host.Click("btn_top20");
		Assert.NotNull(GameObject.Find("btn_fb_login"));
		// Logging in hides the login button and shows the user's name, an empty-board message and
		// a 64-pixel-wide avatar.
		Host.Click("btn_fb_login");
		Assert.Null(GameObject.Find("btn_fb_login"));
		Assert.Equal("Alex Player", Host.Text("user_name"));
		Assert.Equal("Unable to get leaderboards:No scores found for game world_top", Host.Text("overlay_message"));
		Assert.Equal(64, Host.Find<RawImage>("user_icon").texture.width);

		// A second score of 900 is stored under user "200" directly in the score board, and its
		// callback ignores the result.
		new com.shephertz.app42.paas.sdk.csharp.game.ScoreBoardService().SaveUserScore(GameSettings.App42GameName, "200", 900, new App42GameCb(o => { }));
		// Two wins of 600 give the local player 1200, ranked above the seeded 900.
		Host.WinWords(2, 600);
		Host.Click("overlay_close");
		Host.Click("back_top_20");
		Host.Click("btn_top20");
		Assert.Equal(new[] { "1", "2" }, Texts("rank"));
		Assert.Equal(new[] { "Alex Player", "Anonymous" }, Texts("name"));
		Assert.Equal(new[] { "1200", "900" }, Texts("score"));
		Assert.Equal(64, Engine.Live.First(g => g.name == "ico").GetComponent<RawImage>().texture.width);
		// Reopening the page logs no new icon downloads, because the avatars come from IconsCache
		// keyed by picture URL.
		int downloads = Debug.Lines.Count(l => l.StartsWith("log: Set profile icon"));
		Host.Click("back_top_20");
		Host.Click("btn_top20");
		Assert.Equal(2, Texts("rank").Count);
		Assert.Equal(downloads, Debug.Lines.Count(l => l.StartsWith("log: Set profile icon")));
		Assert.NotNull(IconsCache.get(FB.LocalUser.picture));
	}

	[Fact]
	public void NewsPageListsNewestFirstCappedAndOpensLinks()
	{
		Host.Start();
		// Page root 4 is the news page here; capping it at three items shows the three newest
		// titles.
		Host.Find<GameManager>("GameManager").pageRootObjects[4].GetComponent<NewsFeedView>().maxNewsItems = 3;
		Host.Click("btn_news");
		Assert.Equal(new[] { "World top list", "New words added", "Certificates are here" }, Texts("news_title"));
		Host.Click("news_item");
		// Clicking the first item opens its link.
		Assert.Equal("https://www.newsfeed.example/news/top-list", Application.OpenedUrls.Single());
	}

	[Fact]
	public void BrokenFeedLeavesTheNewsPageEmptyAndTheMenuRunning()
	{
		foreach (string feed in new[] { "missing.xml", "ad_1.png" }) {
			// Both a feed file that does not exist and a file that is not XML leave the page empty
			// without stopping the menu.
			Host.Start(setup: () => NewsFeedExtractor.TBD_FEED_URL = LocalWebServer.Start() + feed);
			Host.Click("btn_news");
			Assert.NotNull(GameObject.Find("title_newspage"));
			Assert.Empty(Texts("news_title"));
			Host.Click("back_newspage");
			Assert.NotNull(GameObject.Find("btn_play"));
		}
	}

	[Fact]
	public void AdsCycleByPriceAtImageSizeAndOpenOnlyWebLinks()
	{
		Host.Start(setup: () => CatalogueService.AddItem("Ad", "General ads",
			new Catalogue.Category.Item { itemId = "ad_3", name = "market://details", price = 2, url = LocalWebServer.Start() + "avatar.png" }));
		var ad = Host.Find<RectTransform>("ad_image");
		Assert.Equal(320, ad.sizeDelta.x);
		Assert.Equal(50, ad.sizeDelta.y);
		// The first ad, 320 by 50, opens its web link.
		Host.Click("ad_image", 0);
		Assert.Equal("https://www.newsfeed.example/ads/1", Application.OpenedUrls.Single());
		Engine.Run(2.9f);
		Assert.Equal(320, ad.sizeDelta.x);
		// The ad changes between 2.9 and 3.2 seconds after the click, to a width of 300, and after
		// 3.2 more seconds to the 64-wide ad.
		Engine.Run(0.3f);
		Assert.Equal(300, ad.sizeDelta.x);
		Engine.Run(3.2f);
		Assert.Equal(64, ad.sizeDelta.x);
		Host.Click("ad_image", 0);
		Assert.Single(Application.OpenedUrls);
		Engine.Run(2);
		Assert.Equal(320, ad.sizeDelta.x);
	}

	[Fact]
	public void PushRegistersAfterFiveSecondsAndOpensTheNews()
	{
		Host.Start();
		// Start already ran 2 seconds, so registration happens between 4.9 and 5.1 seconds.
		Engine.Run(2.9f);
		Assert.False(GameThrive.Registered);
		Engine.Run(0.2f);
		Assert.True(GameThrive.Registered);
		Assert.Equal("English", GameThrive.Tags["syslang"]);
		// A push received in the menu opens the news page.
		GameThrive.Deliver("News!", null, true);
		Engine.Run(2);
		Assert.NotNull(GameObject.Find("page_newspage"));

		Host.Click("back_newspage");
		GameData.Instnace.tutorialComplited = true;
		Host.Click("btn_play", 3);
		// A push delivered during a game makes the next Back go to the news page, not the main
		// menu.
		GameThrive.Deliver("More news", new Dictionary<string, object> { { "id", 5 } }, false);
		Host.Click("btn_back", 4);
		Assert.NotNull(GameObject.Find("page_newspage"));
		Assert.Null(GameObject.Find("page_main_menu"));
	}

	[Fact]
	public void AnalyticsOnlyInsideTheSessionButErrorsAlways()
	{
		Host.Fresh(false);
		// Before a session starts, events are dropped but errors are still logged.
		Tracking.TrackEvent("early");
		Tracking.TrackError("boot", "no disk");
		Assert.Equal(new[] { "error boot: no disk" }, FlurryAgent.Instance.Log);
		Host.Start(true);
		Tracking.StartTimedEvent("level");
		Tracking.FinishTimedEvent("level");
		Tracking.TrackEventOneParam("share", "where", "menu");
		Tracking.TrackGameFinish(true);
		Host.Click("btn_options");
		AchievementManager.Instance.TriggerFirstLetterCount(4);
		Engine.Quit();
		// After Quit ends the session, the event is dropped and the error is kept.
		Tracking.TrackEvent("late");
		Tracking.TrackError("quit", "bye");
		Assert.Equal(new[] { "session start", "event menu_main_menu", "timed event level", "end timed event level",
			"event share where=menu", "event game_finish_won", "event menu_options", "event ach_complete_11",
			"session end", "error quit: bye" }, FlurryAgent.Instance.Log);
	}

	[Fact]
	public void BackgroundSpellsWordsAndEffectsScrollAndWrap()
	{
		Host.Start();
		var spelled = new List<string>();
		// Steps are capped at 9000, and every change of brute_word is recorded until Q appears.
		for (int i = 0; i < 60 * 150 && !spelled.Contains("Q"); i++) {
			Engine.Step();
			string word = Host.Text("brute_word");
			if (word != "" && (spelled.Count == 0 || spelled.Last() != word)) spelled.Add(word);
		}
		Assert.Equal(new[] { "P", "PA", "PAS", "PASS", "PASSW", "PASSWO", "PASSWOR", "PASSWORD", "Q" }, spelled);

		// A fresh start resets the clock; with Start's 2 seconds, the checks below run at 25
		// seconds.
		Host.Start();
		Engine.Run(23);
		Assert.Equal(0.25f, Host.Find<RawImage>("bg_scroll").uvRect.x, 2);
		var material = Host.Find<Image>("bg_offset").materialForRendering;
		Assert.Equal(0.5f, material.GetFloat("_OffsetU"), 2);
		Assert.Equal(-0.25f, material.GetFloat("_OffsetV"), 2);
		Assert.Contains("blink", Host.Find<Animation>("bg_blink").Played);
		// Only the range of the float animation's speed is checked.
		Assert.InRange(Host.Find<Animation>("bg_float")["float"].speed, 0.5f, 1.5f);
	}

	[Fact]
	public void ScreenshotKeysWritePngsPerDeviceAndLanguage()
	{
		Host.Start();
		string root = Path.Combine(Path.GetTempPath(), "shots-" + System.Guid.NewGuid());
		foreach (var key in new[] { "k", "b", "n" }) {
			// Each key writes under its own dataPath, so files from earlier keys are not counted.
			Application.dataPath = Path.Combine(root, key);
			Input.PressKey(key);
			Engine.Run(5);
			var files = Directory.GetFiles(Path.Combine(Application.dataPath, "screenshots"), "*.png", SearchOption.AllDirectories)
				.Select(f => Path.GetRelativePath(Application.dataPath, Path.GetDirectoryName(f))).OrderBy(f => f).ToList();
			var sizes = new HashSet<string>(Directory.GetFiles(Application.dataPath, "*.png", SearchOption.AllDirectories).Select(f => {
				var t = new Texture2D(0, 0);
				t.LoadImage(File.ReadAllBytes(f));
				return t.width + "x" + t.height;
			}));
			// k writes one English device shot, b writes ten folders holding five distinct image
			// sizes, and n writes the one device in both German and English.
			if (key == "k") Assert.Equal(new[] { Path.Combine("screenshots", "en", "IPHONE_4_PORTRAIT_640x960") }, files);
			if (key == "b") Assert.Equal(10, files.Count);
			if (key == "b") Assert.Equal(new[] { "640x960", "640x1136", "750x1334", "1242x2208", "1536x2048" }.OrderBy(s => s), sizes.OrderBy(s => s));
			if (key == "n") Assert.Equal(new[] { Path.Combine("screenshots", "de", "IPHONE_4_PORTRAIT_640x960"), Path.Combine("screenshots", "en", "IPHONE_4_PORTRAIT_640x960") }, files);
		}
		// l switches the language to German within two frames and relabels Play.
		Input.PressKey("l");
		Engine.Step();
		Engine.Step();
		Assert.Equal("de", LanguageManager.Instance.LoadedLanguage);
		Assert.Equal("Spielen", Host.Text("btn_play"));
		Directory.Delete(root, true);
	}
}
