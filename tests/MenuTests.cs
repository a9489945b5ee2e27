/*
 * Checks the main menu scene: page navigation and its animator triggers, the sound toggles, the
 * reset popup, the fade into the game, certificates, Facebook sharing, localization, the info
 * overlay and the delayed feedback button. Every test calls Host.Start, which loads the menu and
 * runs two seconds. Pages, popups and overlays are told apart by whether GameObject.Find returns
 * an active object of that name, and after Host.Restart the test reads state back from the saved
 * prefs.
 */
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// The object is looked up on each use because a restart replaces every scene object.
	/// </summary>
	static GameManager Menu { get { return Host.Find<GameManager>("GameManager"); } }

	[Fact]
	public void EachButtonOpensItsPageAndBackGoesUpOneLevel()
	{
		Host.Start();
		var main = Host.Find<Animator>("btn_options");
		Host.Click("btn_options");
		Assert.Null(GameObject.Find("page_main_menu"));
		// The main menu button receives show, then click, then hide, and the options buttons end
		// on show.
		Assert.Equal(new[] { "show", "click", "hide" }, main.Triggers);
		Assert.Equal("show", Host.Find<Animator>("btn_music").Triggers.Last());
		Host.Click("btn_help");
		Assert.NotNull(GameObject.Find("help_text"));
		// Back from help and from credits returns to options, and back from options returns to the
		// main menu.
		Host.Click("back_help");
		Assert.NotNull(GameObject.Find("page_options"));
		Host.Click("btn_credits");
		Host.Click("back_credits");
		Assert.NotNull(GameObject.Find("page_options"));
		Host.Click("back_options");
		Assert.NotNull(GameObject.Find("page_main_menu"));
		Host.Click("btn_top20");
		Host.Click("back_top_20");
		Assert.NotNull(GameObject.Find("page_main_menu"));
		Assert.Null(GameObject.Find("page_top_20"));

		// With page_options removed from the page list, switching to the OPTIONS state finds no
		// page and logs an error instead.
		Menu.pageRootObjects.RemoveAll(p => p.name == "page_options");
		Host.Click("btn_options");
		Assert.Contains("error: Unable to found page for state: OPTIONS", Debug.Lines);
	}

	[Fact]
	public void SoundTogglesMuteRelabelAndPersist()
	{
		Host.Start();
		Host.Click("btn_options");
		Host.Click("btn_music");
		// Music mutes only the playlists; the sound button mutes the mixer.
		Assert.True(MasterAudio.PlaylistsMuted);
		Assert.False(MasterAudio.MixerMuted);
		Assert.Equal("Music: off", Host.Text("btn_music"));
		Host.Click("btn_sfx");
		Assert.True(MasterAudio.MixerMuted);
		Assert.Equal("Sound: off", Host.Text("btn_sfx"));
		// Both mutes and the button labels are restored from prefs after a restart.
		Host.Restart();
		Assert.True(MasterAudio.MixerMuted && MasterAudio.PlaylistsMuted);
		Host.Click("btn_options");
		Assert.Equal("Music: off", Host.Text("btn_music"));
		Host.Click("btn_music");
		Assert.False(MasterAudio.PlaylistsMuted);
		Assert.Equal("Music: on", Host.Text("btn_music"));
	}

	[Fact]
	public void ResetPopupYesClearsProgressAndNoKeepsIt()
	{
		Host.Start();
		var data = GameData.Instnace;
		// Score, an achievement and the tutorial flag are set first so that the reset has
		// something to clear.
		Host.WinWords(1, 5000);
		AchievementManager.Instance.TriggerFirstLetterCount(3);
		data.tutorialComplited = true;
		Host.Click("btn_options");
		Host.Click("btn_reset");
		Assert.NotNull(GameObject.Find("popup_text"));
		// No closes the popup and keeps the 5000 points.
		Host.Click("popup_no");
		Assert.Null(GameObject.Find("popup"));
		Assert.Equal(5000, data.currentScore);
		Host.Click("btn_reset");
		Host.Click("popup_yes");
		Assert.Null(GameObject.Find("popup"));
		// The data is checked after a restart, which proves the cleared state was saved, not only
		// changed in memory.
		Host.Restart();
		data = GameData.Instnace;
		Assert.Empty(data.wordsUnlocked);
		Assert.Empty(data.achievementsData);
		Assert.Equal(0, data.currentScore + data.gamesPlayed);
		Assert.False(data.tutorialComplited);
	}

	[Fact]
	public void PlayFadesToBlackLoadsTheGameAndBackReturns()
	{
		Host.Start();
		// At 3.5 seconds after start no fader exists yet.
		Engine.Run(1.5f);
		Assert.Null(GameObject.Find("black_fader"));
		Host.Click("btn_play", 0.5f);
		var fader = Host.Find<Image>("black_fader");
		Assert.InRange(fader.color.a, 0.2f, 0.8f);
		float darkest = 0;
		// The loop steps until the game scene's TouchControl exists, so darkest holds the fader
		// alpha on the last menu frame, which must be fully black.
		while (GameObject.Find("TouchControl") == null) {
			darkest = fader.color.a;
			Engine.Step();
		}
		Assert.Equal(1, darkest);
		// Going back starts fully black and is clear again, with the main menu shown, after 3.2
		// seconds.
		Host.Click("btn_back", 0.1f);
		Assert.Equal(1, Host.Find<Image>("black_fader").color.a);
		Engine.Run(3.2f);
		Assert.Null(GameObject.Find("black_fader"));
		Assert.NotNull(GameObject.Find("page_main_menu"));
	}

	[Fact]
	public void CertificatesListEarnedOnesAndShareThem()
	{
		Host.Start();
		AchievementManager.Instance.TriggerFirstLetterCount(3);
		Host.Click("btn_certificates");
		// Only earned certificates get buttons; a first letter opening three places earns cert_10
		// alone.
		Assert.Equal(new[] { "cert_10" }, Engine.Live.Where(g => g.GetComponent<AchievementButton>() != null).Select(g => g.name));
		Assert.Equal("Certificate:  Lucky  Your first letter opens 3 places.", Host.Text("cert_10"));
		Host.Click("cert_10");
		Assert.Equal("Lucky", Host.Text("cert_title"));
		Assert.Equal("Your first letter opens 3 places.", Host.Text("cert_description"));
		Host.Click("cert_share");
		var post = FB.Posts.Single();
		Assert.Equal("I earned a certificate!", post["linkName"]);
		Assert.Equal("I earned the Certificate: Lucky Your first letter opens 3 places.", post["linkDescription"]);
		// The shared picture URL ends in the certificate's name.
		Assert.Equal("http://www.newsfeed.example/game/cert_10.png", post["picture"]);
	}

	[Fact]
	public void FacebookShareLogsInFirstRefusalPostsNothingAndLogout()
	{
		// Without a local user the login fails, so nothing is posted and the failure is logged and
		// tracked.
		Host.Start(setup: () => FB.LocalUser = null);
		Host.Click("btn_share");
		Assert.Empty(FB.Posts);
		Assert.Contains("error: Unable to feed because auth error", Debug.Lines);
		Assert.Contains("event game_menu_fb_logged_fail", FlurryAgent.Instance.Log);

		FB.LocalUser = new FBUser { id = "7", name = "Kim", token = "t7" };
		Host.Click("btn_share");
		// With a user present the post is made as that user's id.
		Assert.Equal("Crack the password!", FB.Posts.Single()["linkName"]);
		Assert.Equal("7", FB.Posts.Single()["from"]);
		Assert.Contains("event fb_game_share_success", FlurryAgent.Instance.Log);
		Host.Click("btn_options");
		Host.Click("btn_logout");
		Assert.False(FB.IsLoggedIn);
	}

	[Fact]
	public void LocalizationMarksMissingKeysAndLabelsFollowTheLanguage()
	{
		Host.Start();
		// A missing key is returned wrapped in !* and *!.
		Assert.Equal("!*NO_SUCH_KEY*!", Loc.Str("NO_SUCH_KEY"));
		Assert.Equal("Play", Host.Text("btn_play"));
		// Changing the language relabels the labels that are already shown.
		LanguageManager.Instance.ChangeLanguage("de");
		Assert.Equal("Spielen", Host.Text("btn_play"));
		Assert.Equal("Zertifikat:", Loc.Str("CERTIFICATE"));
	}

	[Fact]
	public void InfoOverlayWaitsShowsDialogsAndHidesMessages()
	{
		Host.Start();
		var overlay = UiInfoOverlay.Instance;
		overlay.setWaiting();
		Assert.NotNull(GameObject.Find("overlay_wait"));
		Assert.Equal("Please wait...", Host.Text("overlay_message"));
		// Wait mode hides the overlay by itself between 19.9 and 20.1 seconds.
		Engine.Run(19.9f);
		Assert.True(overlay.gameObject.activeSelf);
		Engine.Run(0.2f);
		Assert.False(overlay.gameObject.activeSelf);

		overlay.setDialogMode("Saved");
		// Dialog mode has no timeout; only its close button hides it.
		Engine.Run(30);
		Assert.Equal("Saved", Host.Text("overlay_message"));
		Assert.Null(GameObject.Find("overlay_wait"));
		Host.Click("overlay_close", 0.2f);
		Assert.False(overlay.gameObject.activeSelf);

		// setMessageAndHide shows no close button and hides after the given 3 seconds.
		overlay.setMessageAndHide("Done", 3);
		Engine.Run(2.9f);
		Assert.Null(GameObject.Find("overlay_close"));
		Assert.True(overlay.gameObject.activeSelf);
		Engine.Run(0.2f);
		Assert.False(overlay.gameObject.activeSelf);
	}

	[Fact]
	public void FeedbackButtonAnimatesSoundsAndCallsListenersLater()
	{
		Host.Start();
		var button = Host.Find<FeedbackButton>("btn_news");
		FeedbackButton current = null;
		int calls = 0;
		// The listener records FeedbackButton.Current at the moment it is called.
		button.onDelayedClick.AddListener(() => { current = FeedbackButton.Current; calls++; });
		// The animation trigger and the click sound happen at once, but listeners run only between
		// 0.05 and 0.11 seconds later, and Current is cleared after they return.
		Host.Click("btn_news", 0.05f);
		Assert.Equal("click", Host.Find<Animator>("btn_news").Triggers.Last());
		Assert.Equal("sfx_click", MasterAudio.Played.Last());
		Assert.Equal(0, calls);
		Engine.Run(0.06f);
		Assert.Equal(1, calls);
		Assert.Same(button, current);
		Assert.Null(FeedbackButton.Current);
	}
}
