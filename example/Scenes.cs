/*
 * Builds each scene's objects in code when the engine is handed Build as its scene builder, so
 * each LoadScene of "Startup", "MainMenu" or "GameScene" lands here. The helpers Obj, Label, Btn
 * and MenuBtn create named children, and those names are what a typed line clicks and what the
 * screen printout lists. MainMenu makes one page object per menu state and registers each
 * PageControl on the GameManager in creation order, then gives each component the labels and
 * objects it reads. GameScene wires the letter grid, the confirm button, the tutorial and the
 * achievement button to one GameMechanic.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Does the Unity editor's part: builds each scene that the scripts load ("Startup", "MainMenu",
/// "GameScene") from the game's classes, with their fields set and their buttons wired as the scene
/// files would have them.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// An unknown name logs an error and builds nothing.
	/// </summary>
	public static void Build(string name)
	{
		switch (name) {
		case "Startup":
			var startup = new GameObject("startup");
			startup.AddComponent<StartupScript>();
			startup.AddComponent<PushNotificationManager>();
			var cam = new GameObject("Main Camera");
			cam.AddComponent<Camera>();
			cam.AddComponent<HiResScreenShots>();
			break;
		case "MainMenu":
			MainMenu();
			break;
		case "GameScene":
			GameScene();
			break;
		default:
			Debug.LogError("No scene named " + name);
			break;
		}
	}

	/// <summary>
	/// A null parent leaves the object at the root, and the active flag is set before returning, so
	/// the cert panel, the popup and the tutorial are created hidden.
	/// </summary>
	static GameObject Obj(string name, Transform parent, bool active = true)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// A non-null key also adds SetLocalizedLabel with that key, and text is the label's starting
	/// value.
	/// </summary>
	static Text Label(string name, Transform parent, string text, string key = null)
	{
		var go = Obj(name, parent);
		var t = go.AddComponent<Text>();
		t.text = text;
		if (key != null) go.AddComponent<SetLocalizedLabel>().localizedKey = key;
		return t;
	}

	static Button Btn(string name, Transform parent, UnityAction onClick = null, string key = null)
	{
		// Every Btn is also a Label, so its text sits on the same object as the Button; a null
		// onClick leaves the wiring to the caller, as the letter and confirm buttons need their
		// own components added first.
		var b = Label(name, parent, "", key).gameObject.AddComponent<Button>();
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	/// <summary>An animated menu button: its delayed click calls the handler.</summary>
	static Text MenuBtn(string name, Transform parent, UnityAction onClick, string key, string text = "")
	{
		// Unlike Btn, this adds no Button: the handler goes on FeedbackButton's onDelayedClick.
		var t = Label(name, parent, text, key);
		t.gameObject.AddComponent<Animator>();
		t.gameObject.AddComponent<FeedbackButton>().onDelayedClick.AddListener(onClick);
		return t;
	}

	static GameObject Canvas()
	{
		var canvas = new GameObject("Canvas");
		canvas.AddComponent<Canvas>();
		((RectTransform)canvas.transform).sizeDelta = new Vector2(1080, 1920);
		return canvas;
	}

	static GameObject CertPanel(Transform parent)
	{
		// Built inactive; the close button plays the panel's sound before hiding it, and each
		// scene builds its own copy.
		var panel = Obj("cert_panel", parent, false);
		panel.AddComponent<Animation>();
		var cp = panel.AddComponent<CertPanel>();
		cp.title = Label("cert_title", panel.transform, "");
		cp.description = Label("cert_description", panel.transform, "");
		Btn("cert_share", panel.transform, cp.ShareCertificate, "MENU_SHARE");
		Btn("cert_close", panel.transform, () => { cp.PlaySound(); panel.SetActive(false); }, "MENU_CLOSE");
		return panel;
	}

	static void MainMenu()
	{
		var c = Canvas().transform;
		var gm = Obj("GameManager", c).AddComponent<GameManager>();
		var fader = Obj("black_fader", c).AddComponent<Image>();
		gm.globalBlackFader = fader;

		// Background decorations: each gets only its component and the tuning numbers set here,
		// and none is wired to a page or the GameManager.
		var brute = Obj("brute_forcer", c).AddComponent<FakedBruteForcer>();
		brute.currentLetter = Label("brute_letter", brute.transform, "");
		brute.wholeWorld = Label("brute_word", brute.transform, "");
		brute.moveSpeed = 600;
		Obj("bg_scroll", c).AddComponent<RawImage>().gameObject.AddComponent<AnimateUV>().speed = 0.05f;
		var offset = Obj("bg_offset", c).AddComponent<Image>().gameObject.AddComponent<AnimateUVOffset>();
		offset.speedU = 0.1f;
		offset.speedV = -0.05f;
		var blink = Obj("bg_blink", c).AddComponent<Animation>().gameObject.AddComponent<RandomAnimPlay>();
		blink.animToPlay = "blink";
		blink.minTime = 1;
		blink.maxTime = 3;
		var floating = Obj("bg_float", c).AddComponent<Animation>().gameObject.AddComponent<RandomAnimationSpeed>();
		floating.animNameToPlay = "float";
		floating.minSpeed = 0.5f;
		floating.maxSpeed = 1.5f;

		var certPanel = CertPanel(c);
		// The list must exist before page() first runs, since each page adds its PageControl to
		// it; the order of the page() calls below is the order of gm.pageRootObjects.
		gm.pageRootObjects = new List<PageControl>();
		// A null title gives the page no title label, as for the main menu; otherwise the title
		// label uses title as its localization key and gets an Animator.
		System.Func<string, string, GameObject> page = (state, title) => {
			var p = Obj("page_" + state, c);
			gm.pageRootObjects.Add(p.AddComponent<PageControl>());
			if (title != null) Label("title_" + state, p.transform, "", title).gameObject.AddComponent<Animator>();
			return p;
		};
		// Actions and keys need at least as many entries as names. A null key shows the name
		// without its first four characters, e.g. btn_facebook shows "facebook", and each button
		// sits 100 units below the last: the first at y -100, the third at -300.
		System.Action<GameObject, string[], UnityAction[], string[]> buttons = (p, names, actions, keys) => {
			for (int i = 0; i < names.Length; i++)
				((RectTransform)MenuBtn(names[i], p.transform, actions[i], keys[i], keys[i] == null ? names[i].Substring(4) : "").transform).anchoredPosition = new Vector2(0, -100 * (i + 1));
		};

		// The four social links have null keys, so their texts come from their names.
		buttons(page("main_menu", null),
			new[] { "btn_play", "btn_options", "btn_certificates", "btn_top20", "btn_news", "btn_share", "btn_facebook", "btn_linkedin", "btn_googleplus", "btn_twitter" },
			new UnityAction[] { gm.BtnStartGame, gm.BtnOptions, gm.BtnCertificates, gm.BtnTop20, gm.BtnNewsPage, gm.BtnShareGameWithFriend,
				gm.BtnFacebookLink, gm.BtnLinkedInLink, gm.BtnGooglePlusLink, gm.BtnTwitterLink },
			new[] { "MENU_PLAY", "MENU_OPTIONS", "MENU_CERTIFICATES", "MENU_TOP20", "MENU_NEWS", "MENU_SHARE", null, null, null, null });

		var options = page("options", "MENU_OPTIONS");
		// Music and sfx have null keys, so they start as "music" and "sfx". Logout is wrapped in a
		// lambda, so BasicFacebookSocial.Instance is read when clicked, not while the scene is
		// built.
		buttons(options, new[] { "btn_music", "btn_sfx", "btn_reset", "btn_help", "btn_credits", "btn_logout", "back_options" },
			new UnityAction[] { gm.BtnMusicToggle, gm.BtnSfxToggle, gm.BtnResetProgress, gm.BtnHelp, gm.BtnCredits,
				() => BasicFacebookSocial.Instance.Logout(), gm.BtnGenericBack },
			new[] { null, null, "MENU_RESET", "MENU_HELP", "MENU_CREDITS", "MENU_LOGOUT", "MENU_BACK" });
		// FindChild looks up a direct child by name, so the buttons call above must already have
		// made these on this page.
		gm.optionsMusicLabel = options.transform.FindChild("btn_music").GetComponent<Text>();
		gm.optionsSfxLabel = options.transform.FindChild("btn_sfx").GetComponent<Text>();

		var certs = page("certificates", "MENU_CERTIFICATES");
		var list = certs.AddComponent<AchievementListView>();
		list.CertificatePanel = certPanel;
		list.listRoot = Obj("cert_list", certs.transform);
		// Twenty slots, cert_1 to cert_20, each holding its Text and Image on itself; clicks reach
		// ab.Pressed through an ordinary Button.
		for (int i = 1; i <= 20; i++) {
			var ab = Obj("cert_" + i, list.listRoot.transform).AddComponent<AchievementButton>();
			ab.buttonText = ab.gameObject.AddComponent<Text>();
			ab.buttonBg = ab.gameObject.AddComponent<Image>();
			ab.gameObject.AddComponent<Button>().onClick.AddListener(ab.Pressed);
		}
		// Added after the list, the single back button takes the first slot at y -100, as on every
		// page with one back button.
		buttons(certs, new[] { "back_certificates" }, new UnityAction[] { gm.BtnGenericBack }, new[] { "MENU_BACK" });

		var top = page("top_20", "MENU_TOP20");
		var ranks = top.AddComponent<GlobalRankings>();
		ranks.userName = Label("user_name", top.transform, "");
		ranks.userScore = Label("user_score", top.transform, "");
		ranks.userIcon = Obj("user_icon", top.transform).AddComponent<RawImage>();
		ranks.facebookLoginBtn = Btn("btn_fb_login", top.transform, ranks.BtnFacebookLogin, "MENU_LOGIN").gameObject;
		ranks.waitingObject = Label("top_waiting", top.transform, "...").gameObject;
		ranks.root_list = Obj("top_list", top.transform).transform;
		// The row prefab has a null parent, so it is a root object outside the canvas; its rank,
		// name, score and ico children exist before Engine.Prefab is called on it.
		ranks.userItemPrefab = Obj("user_item", null);
		foreach (var field in new[] { "rank", "name", "score" }) Label(field, ranks.userItemPrefab.transform, "");
		Obj("ico", ranks.userItemPrefab.transform).AddComponent<RawImage>();
		Engine.Prefab(ranks.userItemPrefab);
		buttons(top, new[] { "back_top_20" }, new UnityAction[] { gm.BtnGenericBack }, new[] { "MENU_BACK" });

		var news = page("newspage", "MENU_NEWS");
		var feed = news.AddComponent<NewsFeedView>();
		// The extractor sits on the page object itself; the news item prefab is built like the
		// ranking row, as a root object with a date and a title label.
		feed.newsFeed = news.AddComponent<NewsFeedExtractor>();
		feed.rootList = Obj("news_list", news.transform);
		feed.newsItemPrefab = Obj("news_item", null);
		var item = feed.newsItemPrefab.AddComponent<NewsItemView>();
		item.labelDate = Label("news_date", feed.newsItemPrefab.transform, "");
		item.labelDescription = Label("news_title", feed.newsItemPrefab.transform, "");
		Engine.Prefab(feed.newsItemPrefab);
		buttons(news, new[] { "back_newspage" }, new UnityAction[] { gm.BtnGenericBack }, new[] { "MENU_BACK" });

		// For "help" this makes a title keyed MENU_HELP and a text keyed HELP_TEXT; "credits"
		// follows the same pattern.
		foreach (var state in new[] { "help", "credits" }) {
			var p = page(state, "MENU_" + state.ToUpper());
			Label(state + "_text", p.transform, "", state.ToUpper() + "_TEXT");
			buttons(p, new[] { "back_" + state }, new UnityAction[] { gm.BtnGenericBack }, new[] { "MENU_BACK" });
		}

		// The reset popup starts inactive; yes and no are MenuBtns, so they answer through the
		// delayed click and carry no Button.
		gm.popupConfirm = Obj("popup", c, false);
		gm.popupConfirm.AddComponent<Animator>();
		Label("popup_text", gm.popupConfirm.transform, "", "POPUP_RESET");
		MenuBtn("popup_yes", gm.popupConfirm.transform, gm.PopupButtonYes, "MENU_YES");
		MenuBtn("popup_no", gm.popupConfirm.transform, gm.PopupButtonNo, "MENU_NO");

		var overlay = Obj("info_overlay", c);
		overlay.AddComponent<Animation>();
		var info = overlay.AddComponent<UiInfoOverlay>();
		info.mainMessage = Label("overlay_message", overlay.transform, "");
		info.waitWheel = Obj("overlay_wait", overlay.transform).AddComponent<Image>().gameObject;
		// Its delayed click runs an empty handler, so pressing it does nothing through this
		// wiring.
		info.closeBtn = MenuBtn("overlay_close", overlay.transform, () => { }, "MENU_CLOSE").gameObject;

		var ads = Obj("ads", c).AddComponent<CustomAdsManager>();
		ads.rawImage = Obj("ad_image", ads.transform).AddComponent<RawImage>();
		// The ad image gets its own Button so that a click calls btnAdClick.
		ads.rawImage.gameObject.AddComponent<Button>().onClick.AddListener(ads.btnAdClick);
	}

	static void GameScene()
	{
		var c = Canvas().transform;
		var gm = Obj("GameManager", c).AddComponent<GameMechanic>();
		gm.wordText = Label("word", c, "");
		gm.descriptionText = Label("description", c, "");
		var errors = Obj("errors", c);
		// Nine hidden markers, error_1 to error_9, one per allowed error up to MAX_ERRORS; Errors
		// goes on their parent after they exist.
		for (int i = 1; i <= 9; i++) Label("error_" + i, errors.transform, "X").gameObject.SetActive(false);
		gm.errors = errors.AddComponent<Errors>();

		var touch = Obj("TouchControl", c);
		gm.touchControl = touch.AddComponent<TuochControl>();
		// For i = 2 the button is named "C" with Latter "C" and intLatter 2, the index that
		// ButtonAbcPrecced and HideButtonABC use. Btn gets no onClick because the listener needs
		// the ButtonABC added afterwards.
		for (int i = 0; i < 26; i++) {
			string letter = ((char)('A' + i)).ToString();
			var button = Btn(letter, touch.transform);
			var abc = button.gameObject.AddComponent<ButtonABC>();
			abc.Latter = letter;
			abc.intLatter = i;
			abc.text = button.GetComponent<Text>();
			button.onClick.AddListener(abc.ButtonPressed);
		}

		var confirm = Btn("confirm", c);
		confirm.gameObject.AddComponent<Animation>();
		gm.buttonConfirm = confirm.gameObject.AddComponent<ButtonConfirm>();
		gm.buttonConfirm.text = confirm.GetComponent<Text>();
		gm.buttonConfirm.gt = Obj("game_time", c).AddComponent<GameTime>();
		confirm.onClick.AddListener(gm.buttonConfirm.ButtonPressed);
		// The grid and the GameMechanic share this one ButtonConfirm, so SetLetter reaches the
		// same button the player confirms with.
		gm.touchControl.buttonConfirm = gm.buttonConfirm;

		var back = Btn("btn_back", c, null, "MENU_BACK");
		// ControlPanels lives on the back button's own object and its BackToMainMenuScene is the
		// click listener.
		back.onClick.AddListener(back.gameObject.AddComponent<ControlPanels>().BackToMainMenuScene);
		// Here btn_options is a plain label with no Button; the tutorial keeps it as ButOptions.
		var gameOptions = Label("btn_options", c, "", "MENU_OPTIONS").gameObject;
		Btn("btn_share", c, gm.BtnShare, "MENU_SHARE");

		// Starts inactive; NextWord activates it on each word until GameData marks the tutorial
		// complete.
		gm.tutorial = Obj("tutorial", c, false);
		var tut = gm.tutorial.AddComponent<TutorialManager>();
		var pages = new GameObject[7];
		for (int i = 0; i < 7; i++) {
			// Page 0 is an empty object; pages 1 to 6 are labels keyed TUT_1 to TUT_6. Only pages
			// 4 and 5 get a CanvasGroup and an Animation, and page 4 also becomes a button for
			// Tutorial_4_Ok.
			pages[i] = i == 0 ? Obj("tutorial_0", gm.tutorial.transform) : Label("tutorial_" + i, gm.tutorial.transform, "", "TUT_" + i).gameObject;
			if (i == 4 || i == 5) {
				pages[i].AddComponent<CanvasGroup>();
				pages[i].AddComponent<Animation>();
			}
		}
		pages[4].AddComponent<Button>().onClick.AddListener(tut.Tutorial_4_Ok);
		tut.Tutorial0 = pages[0]; tut.Tutorial1 = pages[1]; tut.Tutorial2 = pages[2]; tut.Tutorial3 = pages[3];
		tut.Tutorial4 = pages[4]; tut.Tutorial5 = pages[5]; tut.Tutorial6 = pages[6];
		tut.ButNext = Btn("tut_next", gm.tutorial.transform, tut.PressedNext, "MENU_NEXT").gameObject;
		tut.ButFinish = Btn("tut_finish", gm.tutorial.transform, tut.Tutorial_6_Ok, "MENU_FINISH").gameObject;
		// The tutorial takes the back button and options label made above, so this must come after
		// them.
		tut.ButBack = back.gameObject;
		tut.ButOptions = gameOptions;
		gm.buttonConfirm.tutorial = gm.tutorial;

		var certPanel = CertPanel(c);
		var achieve = Btn("achievement", c);
		gm.achieveButton = achieve.gameObject.AddComponent<AchieveButton>();
		gm.achieveButton.Button = achieve.GetComponent<Text>();
		gm.achieveButton.cert = certPanel;
		achieve.onClick.AddListener(gm.achieveButton.Pressed);
		// Starts hidden; FinishWord sets its id and text and activates it when an achievement
		// completes.
		achieve.gameObject.SetActive(false);

		Obj("debug_panel", c).AddComponent<GameLogicTest>();
	}
}
