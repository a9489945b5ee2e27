/*
 * Connects the game to App42 services through one persistent Unity object. It builds the service
 * clients once at startup, links the logged-in Facebook account, and provides score submission,
 * leaderboard fetching and ad catalogue lookups. Linking runs as a chain of callbacks: first the
 * account link, then the profile fetch, then a storage document keyed by the Facebook id that
 * holds the player's name, picture and progress. The leaderboard fetch later reads those documents
 * back to attach names and pictures to ranked scores. Other scripts poll IsReady before reading
 * SocialUser.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Newtonsoft.Json;

using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.user;
using com.shephertz.app42.paas.sdk.csharp.game;
using com.shephertz.app42.paas.sdk.csharp.social;
using com.shephertz.app42.paas.sdk.csharp.session;
using com.shephertz.app42.paas.sdk.csharp.storage;
using com.shephertz.app42.paas.sdk.csharp.shopping;

public class GameLeaderboardSocial : MonoBehaviour {

	/// <summary>
	/// The single shared instance. Either the Instance getter or the first Awake sets it, and Awake
	/// uses it to destroy later copies.
	/// </summary>
	private static GameLeaderboardSocial _instance;

	/// <summary>
	/// Creates a named GameObject with this component when none exists. AddComponent runs Awake at
	/// once, which also assigns _instance and starts App42 initialisation.
	/// </summary>
	public static GameLeaderboardSocial Instance {	
		get {
		    if (_instance == null) {
		        GameObject go = new GameObject (typeof(GameLeaderboardSocial).Name);
	            _instance = go.AddComponent (typeof(GameLeaderboardSocial)) as GameLeaderboardSocial;
		    }
		    return _instance;	
		}
	}

	private SocialService socService;				// service for social / facebook linkage
	private Social socialUser;						// current facebook user

	private ScoreBoardService scoreBoardService;	// service for score boards / leadboards
	private GameService gameService;				// service for game score related stuff
	private ScoreService scoreService;

	private UserService userService;				// user service
	private SessionService sessionService; 			// session service

	private StorageService storageService;			// storage service
	private CatalogueService catalogueService;		// catalogue service, used for ads

	/// <summary>
	/// Reads false from the moment fbUserAuthenticated clears socialUser until a callback stores a
	/// user whose facebookProfile is set.
	/// </summary>
	public bool IsReady { get { return socialUser != null && socialUser.facebookProfile != null; } }
	public Social SocialUser { get { return socialUser; } }

	/// <summary>
	/// Installed as the process-wide certificate callback in Awake. A server certificate is
	/// accepted only when no SSL policy errors of any kind were reported.
	/// </summary>
	public static bool Validator(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors) {
		return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
	}

	void Awake() {
		// A second copy is destroyed before it can rebuild the services or subscribe to the login
		// event again.
		if (_instance != null && _instance != this) {
			Destroy(gameObject);
			return;
		}
		if (_instance == null) {
			_instance = this;
		}
		this.name = typeof(GameLeaderboardSocial).Name;
		DontDestroyOnLoad(gameObject);

		// These ServicePointManager settings are process-wide and apply to every connection made
		// through System.Net, not only to App42 requests.
		System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback (Validator);

		LogLog.Log ("Raising connection limit to 10");
		System.Net.ServicePointManager.DefaultConnectionLimit = 100;
		System.Net.ServicePointManager.MaxServicePoints = 200;

		// Cleared before initialisation so IsReady stays false until the profile callback assigns
		// a user with a profile.
		socialUser = null;
		initApp42 ();
	}

	private void initApp42() {
		LogLog.Log ("INit GameLeaderboardSocial");
		App42API.Initialize (GameSettings.App42ClientApiKey, GameSettings.App42ClientSecretKey);
		App42Log.SetDebug (GameSettings.App42EnableDebugLog);

		socService = App42API.BuildSocialService ();

		scoreBoardService = App42API.BuildScoreBoardService ();
		gameService = App42API.BuildGameService ();
		scoreService = App42API.BuildScoreService ();

		userService = App42API.BuildUserService ();
		sessionService = App42API.BuildSessionService ();

		storageService = App42API.BuildStorageService ();
	    catalogueService = App42API.BuildCatalogueService ();

		LogLog.Log ("Storage service != null : " + (storageService != null));

		// When Facebook login has already happened, linking starts now. Otherwise it runs from the
		// OnUserLoggedIn event.
		if (BasicFacebookSocial.isLoggedIn) {
            fbUserAuthenticated ();
		}
		else {
			BasicFacebookSocial.Instance.OnUserLoggedIn += fbUserAuthenticated;
		}
	}

	public bool isConnectedToInternet() {
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

    /* I need to authenticate the facebook user to app42 */
	public void fbUserAuthenticated() {
		// Cleared first so IsReady reads false during the whole relink.
		socialUser = null;

		LogLog.Log ("Authorizing with fbuserid:" + BasicFacebookSocial.FbUserId);
		// Each service carries its own access token, so the social, storage and score board
		// services are each given the token before they are used.
		socService.SetFbAccessToken (BasicFacebookSocial.FbAccessToken);
		socService.LinkUserFacebookAccount (BasicFacebookSocial.FbUserId, BasicFacebookSocial.FbAccessToken, new App42GameCb ((object o) => {
			socialUser = o as Social;
			LogLog.Warning("Linked success: Username=" +socialUser.GetUserName()+ " fbname=" + (socialUser.facebookProfile == null));

			// The profile fetch is nested in the link success callback, so it runs only after a
			// successful link. A link failure ends the chain with socialUser still null.
			socService.GetFacebookProfile(BasicFacebookSocial.FbAccessToken , new App42GameCb ((object s) => {
				socialUser = s as Social;
				LogLog.Log("GetFacebokProfile success: Username=" +socialUser.GetUserName()+ " fbname=" + socialUser.facebookProfile.name + " token match=" + (BasicFacebookSocial.FbAccessToken == socialUser.facebookAccessToken));

				storageService.SetFbAccessToken(BasicFacebookSocial.FbAccessToken);

				// Key and value are also passed to SaveOrUpdateDocumentByKeyValue as the pair it
				// matches documents on.
				String key = "fb";
	            String fbVal = socialUser.facebookProfile.id;

				Dictionary<String, System.Object> jsonDoc = new Dictionary<String, System.Object>() ;
				// updateGameWithUserProfiles needs these three fields (fb, name and picture) to
				// attach a profile to a leaderboard score.
				jsonDoc.Add (key, socialUser.facebookProfile.id);
				jsonDoc.Add ("name", socialUser.facebookProfile.name); 
				jsonDoc.Add ("picture", socialUser.facebookProfile.picture); 
				// UTC timestamp in ISO 8601 form, with milliseconds and a literal Z suffix.
				jsonDoc.Add ("last_update", String.Format ("{0:yyyy-MM-dd'T'HH:mm:ss.fff'Z'}", DateTime.UtcNow));
				jsonDoc.Add ("total_unlocked", GameData.Instnace.wordsUnlocked.Count);
			    jsonDoc.Add ("total_score", GameData.Instnace.currentScore);
				jsonDoc.Add ("device_id", SystemInfo.deviceUniqueIdentifier);
			    LogLog.Log("Save data to server....");

				storageService.SaveOrUpdateDocumentByKeyValue ( GameSettings.App42GameScoreDbName, 
		                                            GameSettings.App42UsersCollection, 
		                                            key, fbVal, jsonDoc, new App42GameCb((object a) => {
						LogLog.Warning("User info (" + fbVal + ") saved successfully");    
					}, (Exception b) => {
						LogLog.Error("*UUERROR* Unable to save facebook user info for id:" + fbVal + " reason:" + b);
					}));

			}, (Exception e) => {
				LogLog.Error("Unable to obtain facebook profile for userid:" + BasicFacebookSocial.FbUserId + " reason:" + e.Message);
				// A failed profile fetch logs the player out of Facebook. socialUser keeps the
				// object from the link step.
				FB.Logout();
			}));

		}, (Exception e) => {
			LogLog.Error("Unable to link facebook user:" + e.Message);
		}));
	}

	/// <summary>
	/// Saves a score under the Facebook user id as the App42 user name. It returns without a
	/// request when Facebook is logged out or the device has no network.
	/// </summary>
	public void app42SubmitScores(int scores) {
		LogLog.Log ("submit scores enter");

		if (!FB.IsLoggedIn || !isConnectedToInternet ()) {
			return;
		}

		LogLog.Log ("Is about to send");
		scoreBoardService.SetFbAccessToken (BasicFacebookSocial.FbAccessToken);
		// The int score is widened to double for the App42 call, and the result is only logged.
		scoreBoardService.SaveUserScore (GameSettings.App42GameName, BasicFacebookSocial.FbUserId, (double)scores, new App42GameCb ((object o) => {
			Game gm = o as Game;
			LogLog.Log ("Success submited scores: total record = " + gm.GetTotalRecords());
		}, (Exception e) => {
			LogLog.Error("Unable to submit score: " + e.Message);
		}));
    }

	/// <summary>
	/// Fetches the top count scores, then looks up stored profiles for those user ids and merges
	/// names and pictures into the same Game before passing it to successCb. When Facebook is
	/// logged out or the device is offline, it returns at once and neither callback runs.
	/// </summary>
	public void app42GetGlobalLeaderBoard(int count, Action<Game> successCb = null, Action<Exception> errorCb = null) {
		if (!FB.IsLoggedIn || !isConnectedToInternet ()) {
			return;
		}

        scoreBoardService.SetFbAccessToken (BasicFacebookSocial.FbAccessToken);

		scoreBoardService.GetTopNRankers(GameSettings.App42GameName, count, new App42GameCb ((object o) => {
			Game game = o as Game;

			LogLog.Log ("Success retrieved global rankers");
			List<string> userIds = new List<string>();

			for (int i = 0; i < game.GetScoreList().Count; i++) {
				Game.Score score = game.GetScoreList()[i];
				// Score user names are Facebook ids, because app42SubmitScores saves them that
				// way, so they match the fb field of the stored documents.
				userIds.Add(score.GetUserName());
				LogLog.Log(String.Format("#{0}: user:{1}/{2} score:{3}", i, score.userName, "nulled", "nulled"));
			}

		    LogLog.Log("Lets check and fetch profiles via ids");

		    storageService.SetFbAccessToken(BasicFacebookSocial.FbAccessToken);
		    // The INLIST query matches every document whose fb value is among the collected ids.
		    // For example, ids a and b with a stored document for b only return one document, and
		    // a's score gets no profile.
		    Query q = QueryBuilder.Build ("fb", userIds, Operator.INLIST);
			storageService.FindDocumentsByQuery ( GameSettings.App42GameScoreDbName, 
                                                          GameSettings.App42UsersCollection,
                                                          q, new App42GameCb( (object sr) => {
				Storage storage = sr as Storage;
				updateGameWithUserProfiles(game, storage);

				if (successCb != null) {
			        successCb (game);
			    }

			}, (Exception se) => {
				// A failed profile lookup still delivers the leaderboard, just without names or
				// pictures. errorCb is only used when the ranking fetch itself fails.
				if (successCb != null) {
						successCb (game);
					}
			}));

		}, (Exception e) => {
			Debug.LogWarning("Error getting leaderbaord: " + e.Message);
			if (errorCb != null) {
				errorCb(e);
			}
		}));
    }

	/// <summary>
	/// Looks up one item in the fixed Ad category and passes the first item of the first returned
	/// category to itemCb. itemCb is not called when the result is null or empty, or when the
	/// request fails.
	/// </summary>
	public void app42GetCatalogueItem(String itemId, Action<Catalogue.Category.Item> itemCb) {
		LogLog.Log ("get catalogue item: " + itemId);
		catalogueService.GetItemById ("Ad", "General ads", itemId, new App42GameCb (delegate(object o) {
			Catalogue items = o as Catalogue;

			if (items != null) {
				if (items.categoryList.Count <= 0) {
					LogLog.Error("No category exists for ads");
					return;
				}

				if (items.categoryList[0].itemList.Count <= 0) {
					LogLog.Error("No items exists in category");
					return;
				}

				Catalogue.Category.Item itm =   items.categoryList[0].itemList[0];
				itemCb(itm);
			}

		 }, (Exception e) => {
			LogLog.Error("error getting catalogue item:" + e.Message);
		 }));
	}

	/// <summary>
	/// The same lookup as app42GetCatalogueItem, but for every item in the category. itemCb
	/// receives the first category's itemList and is skipped on the same empty or failed results.
	/// </summary>
	public void app42GetCatalogueItemList(Action<IList<Catalogue.Category.Item>> itemCb) {
		LogLog.Log ("get catalogue items!");
		catalogueService.GetItemsByCategory("Ad", "General ads", new App42GameCb( delegate(object o) {
			Catalogue items = o as Catalogue;

			if (items != null) {
				if (items.categoryList.Count <= 0) {
					LogLog.Error("No category exists for ads");
					return;
				}

				if (items.categoryList[0].itemList.Count <= 0) {
					LogLog.Error("No items exists in category");
					return;
				}

				IList<Catalogue.Category.Item> itm = items.categoryList[0].itemList;
				itemCb(itm);
			}

            }, (Exception e) => {
                   LogLog.Error("error getting catalogue item:" + e.Message);
               }));
    }

	/// <summary>
	/// Attaches profiles in place. Each stored document is parsed as a JSON object. When it has fb,
	/// name and picture, every score whose user name equals fb gets that name and picture. The work
	/// grows with documents times scores.
	/// </summary>
	private void updateGameWithUserProfiles(Game g, Storage profiles) {

		LogLog.Log ("Update game with user profiles");
		foreach (Storage.JSONDocument jsonDoc in profiles.GetJsonDocList()) {

			try { 
				var jsonDocString = jsonDoc.GetJsonDoc();
				var myDeserializedObjList = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonDocString);

				if (myDeserializedObjList.ContainsKey("name") && 
					myDeserializedObjList.ContainsKey("picture") &&
					myDeserializedObjList.ContainsKey("fb")) {

					String thisFbId = myDeserializedObjList["fb"].ToString();
					String thisFbName = myDeserializedObjList["name"].ToString();
					String thisPictureUrl = myDeserializedObjList["picture"].ToString();

					LogLog.Log("look for name:" + thisFbName);

					foreach (Game.Score sc in g.GetScoreList()) {
						if (sc.GetUserName() == thisFbId) {
							// A score still lacking a profile gets a new one bound to it, so the
							// row builder then shows the stored name instead of Anonymous.
							if (sc.facebookProfile == null) {
							    sc.facebookProfile = new Game.Score.FacebookProfile(sc);
							}
							sc.facebookProfile.id = sc.GetUserName();
							sc.facebookProfile.name = thisFbName;
							sc.facebookProfile.picture = thisPictureUrl;
							LogLog.Log("set name=" + thisFbName + " and pic=" + thisPictureUrl);
						}
					}
				}

			} catch (Exception e) {
				// A document that fails to parse or convert is logged and skipped, and the
				// remaining documents are still merged.
				LogLog.Error("Unable to parse json:" + e.Message);
			}
		}
	}

}
