/*
 * Wraps the Facebook SDK in a lazily created singleton that survives scene loads. Awake
 * initialises the SDK, Authenitcate logs in when needed, and each Share method builds its feed
 * post as a closure. That closure runs at once, or from the login callback after a successful
 * login. A login found at init or made by Authenitcate raises OnUserLoggedIn, and share and login
 * outcomes are sent to Tracking as success or failure events.
 */
using UnityEngine;

using System;
using Facebook;
using Facebook.MiniJSON;

public class BasicFacebookSocial : MonoBehaviour
{
	private static BasicFacebookSocial _instance;

	/// <summary>
	/// AddComponent runs Awake immediately, which sets _instance and starts FB.Init, so the
	/// component is ready when the getter returns.
	/// </summary>
	public static BasicFacebookSocial Instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject (typeof(BasicFacebookSocial).Name);
				_instance = go.AddComponent (typeof(BasicFacebookSocial)) as BasicFacebookSocial;
			}
			return _instance;
		}
	}

	/// <summary>
	/// Raised after a successful Authenitcate login, and at SDK init when a session is already
	/// logged in.
	/// </summary>
	public event Action OnUserLoggedIn;

	public static bool isLoggedIn {
		get { return FB.IsLoggedIn; }
	}
	public static string FbAccessToken {
		get { return FB.AccessToken; }
	}

	public static string FbUserId {
		get { return FB.UserId; }
	}

	void Awake ()
	{
		// A second copy destroys its own GameObject and returns before FB.Init, so only the first
		// instance keeps initialising the SDK.
		if (_instance != null && _instance != this) {
			Destroy (this.gameObject);
			return;
		} else {
			_instance = this;
		}
		LogLog.Log ("init BasicFacebookSocial");
		name = typeof(BasicFacebookSocial).Name;
		DontDestroyOnLoad (gameObject);
		FB.Init (fbOnInit, fbOnHideUnity);
	}

	void fbOnInit ()
	{
		LogLog.Log ("FB init done");
		// The event and its tracking fire only if a handler is already subscribed; a restored
		// session with no subscriber raises nothing.
		if (FB.IsLoggedIn && OnUserLoggedIn != null) {
			OnUserLoggedIn ();
			Tracking.TrackEvent ("social_fb_logged_in");
		}
	}

	void fbOnHideUnity (bool flag)
	{ 
		LogLog.Log ("FB Hide flag: " + flag);
	}
	
	public void ShareGame ()
	{
		// Kept as a closure so the same post code runs either directly or inside the login
		// callback below.
		Action shareAction = delegate {
			string link = GameSettings.FacebookGameShareURL;

			string caption = Loc.Str ("FB_GAME_SHARE_TITLE_2");

			FacebookDelegate callback = delegate(FBResult SResult) {
				LogLog.Log ("result of share = " + SResult.Text);
				// A null or empty Error counts as success; any other text is tracked as a failure.
				if (SResult.Error == null || SResult.Error.Equals (string.Empty))
				{
					Tracking.TrackEvent ("fb_game_share_success");
				}
				else
				{
					Tracking.TrackEvent ("fb_game_share_fail");
				}
			};

			FB.Feed (
				toId: "",
				link: link,              
				linkName: Loc.Str ("FB_GAME_SHARE_TITLE"),
				linkCaption: Loc.Str ("FB_GAME_SHARE_TITLE_3"),
				linkDescription: caption,
				picture: GameSettings.FacebookGameSharePicture,
				mediaSource: "",
				actionName: "",
				actionLink: "",
				reference: "share_game",
				properties: null,
				callback: callback);
		};

		// When logged out, the post is sent only if login succeeds; otherwise just an error is
		// logged, and no share event is tracked.
		if (!FB.IsLoggedIn) {
			Authenitcate (delegate(bool state) {
				if (state) {
					shareAction ();
				}
				else {
					LogLog.Error ("Unable to feed because auth error");
				}
			});
		}
		else {
			shareAction ();
		}
	}

	public void ShareCertificate (int certId)
	{
		string pictureUrl = string.Format (GameSettings.ShareCertPrefix, certId);

		Action shareAction = delegate {
			string link = GameSettings.FacebookGameShareURL;

			// Joins the localized CERTIFICATE word with the ACHT_ and ACHD_ entries for certId,
			// with newlines turned into spaces, then inserts the result into the FB_CERT_TITLE_2
			// format. For example, certId 3 reads ACHT_3 and ACHD_3.
			string caption = string.Format (Loc.Str ("FB_CERT_TITLE_2"), 
			                              Loc.Str ("CERTIFICATE")
			                              + " " + Loc.Str ("ACHT_" + certId).Replace ("\n", " ")
			                              + " " + Loc.Str ("ACHD_" + certId).Replace ("\n", " "));

			FacebookDelegate callback = delegate(FBResult SResult) {
				LogLog.Log ("result of share = " + SResult.Text);
				if (SResult.Error == null || SResult.Error.Equals (string.Empty))
				{
					Tracking.TrackEvent ("fb_cert_success");
				}
				else
				{
					Tracking.TrackEvent ("fb_cert_fail");
				}
			};

			FB.Feed (
				toId: "",
				link: link,
				linkName: Loc.Str ("FB_CERT_TITLE"),
				linkCaption: Loc.Str ("FB_CERT_TITLE_3"),
				linkDescription: caption,
				picture: pictureUrl,
				mediaSource: "",
				actionName: "",
				actionLink: "",
				reference: "post_cert",
				properties: null,
				callback: callback);
		};

		if (!FB.IsLoggedIn) {
			Authenitcate (delegate(bool state) {
				if (state) {
					shareAction ();
				}
				else {
					LogLog.Error ("Unable to feed because auth error");
				}
			});
		}
		else {
			shareAction ();
		}
	}

	public void ShareWinGame (int totalScore)
	{
		Action shareAction = delegate {
			string link = GameSettings.FacebookGameShareURL;

			string caption = string.Format (Loc.Str ("FB_SHARE_RESULT_TITLE_4"), totalScore);

			FacebookDelegate callback = delegate(FBResult SResult) {
				LogLog.Log ("result of share = " + SResult.Text);
				if (SResult.Error == null || SResult.Error.Equals (string.Empty))
				{
					Tracking.TrackEvent ("fb_score_success");
				}
				else
				{
					Tracking.TrackEvent ("fb_score_fail");
				}
			};

			FB.Feed (
				toId: "",
				link: link,                
				linkName: Loc.Str ("FB_SHARE_RESULT_TITLE_5"),
				linkCaption: Loc.Str ("FB_SHARE_RESULT_TITLE_3"),
				linkDescription: caption,
				picture: GameSettings.FacebookGameSharePicture,
				mediaSource: "",
				actionName: "",
				actionLink:  "",
				reference: "post_score",
				properties: null,
				callback: callback);
		};

		if (!FB.IsLoggedIn) {
			Authenitcate (delegate(bool state) {
				if (state) {
					shareAction ();
				}
				else {
					LogLog.Error ("Unable to feed because auth error");
				}
			});
		}
		else {
			shareAction ();
		}
	}

	public void ShareResult (string word, int wordsCount, int scoreLevel, int totalScore)
	{
		Action shareAction = delegate {
			string link = GameSettings.FacebookGameShareURL;

			// Values are passed as word, scoreLevel, wordsCount, totalScore, so the localized
			// format's {0}..{3} must follow that order, not the parameter order.
			string caption = string.Format (Loc.Str ("FB_SHARE_RESULT_TITLE_2"), word, scoreLevel, wordsCount, totalScore);

			FacebookDelegate callback = delegate(FBResult SResult) {
				LogLog.Log ("result of share = " + SResult.Text);
				if (SResult.Error == null || SResult.Error.Equals (string.Empty))
				{
					Tracking.TrackEvent ("fb_score_success");
				}
				else
				{
					Tracking.TrackEvent ("fb_score_fail");
				}
			};

			FB.Feed (
				toId: "",
				link: link,                
				linkName: Loc.Str ("FB_SHARE_RESULT_TITLE"),
				linkCaption: Loc.Str ("FB_SHARE_RESULT_TITLE_3"),
				linkDescription: caption,
				picture: GameSettings.FacebookGameSharePicture,
				mediaSource: "",
				actionName: "",
				actionLink: "",
				reference: "post_score",
				properties: null,
				callback: callback);
		};

		if (!FB.IsLoggedIn) {
			Authenitcate (delegate(bool state) {
				if (state) {
					shareAction ();
				}
				else {
					LogLog.Error ("Unable to feed because auth error");
				}
			});
		}
		else {
			shareAction ();
		}
	}

	public void Logout ()
	{
		FB.Logout ();
	}

	/// <summary>
	/// Requests public_profile, email and user_friends. If already logged in, the callback gets
	/// true at once without calling FB.Login.
	/// </summary>
	public void Authenitcate (Action<bool> callback = null)
	{
		LogLog.Log ("Call FB auth");
		if (!FB.IsLoggedIn) {
			FB.Login ("public_profile,email,user_friends", delegate (FBResult SResult) {
				// Because && binds tighter than ||, this fails when error text is present, or the
				// token is empty, or the user id is empty. A result with no credentials is
				// therefore still treated as a failure.
				if (SResult.Error != null && !SResult.Error.Equals (string.Empty) ||
				    FB.AccessToken == null || FB.AccessToken == string.Empty ||
				    FB.UserId == null || FB.UserId == string.Empty) {
					LogLog.Error ("Error logging in: " + SResult.Error);
					Tracking.TrackEvent ("game_menu_fb_logged_fail");
					if (callback != null)
						callback (false);
				}
				else {
					LogLog.Log ("Logged in, no errors found");
					Tracking.TrackEvent ("game_menu_fb_logged");
					// Subscribers are told of the login before the caller's callback, so a pending
					// Share closure runs after them.
					if (OnUserLoggedIn != null)
						OnUserLoggedIn ();
					if (callback != null)
						callback (true);
				}
			});
		}
		else {
			if (callback != null)
				callback (true);
		}
	}
}
