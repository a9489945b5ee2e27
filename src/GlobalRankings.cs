/*
 * Drives the leaderboard screen. On each enable, a coroutine waits for Facebook login and for
 * GameLeaderboardSocial to be ready, shows the player's name and picture, then requests the global
 * top list and rebuilds the list rows from it. Rows are instantiated from a prefab under
 * root_list, and their avatars come from IconsCache or a download. WaitForGlobals keeps a second
 * request from starting while one is outstanding.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

using com.shephertz.app42.paas.sdk.csharp.game;
using com.shephertz.app42.paas.sdk.csharp.storage;

public class GlobalRankings : MonoBehaviour {

	public enum Mode {
		FRIENDS,
		WORLD,
		NONE
	};

	public bool WaitForGlobals = false;

	public Text userName;
	public Text userScore;
	public RawImage userIcon;

	public GameObject facebookLoginBtn;
	public GameObject userItemPrefab;

	public Mode currentMode = Mode.NONE;
	public Mode lastMode = Mode.NONE;

	public GameObject waitingObject;
	public Transform root_list;

	public int defaultCount = 20;

	private int pendingRequests;
	private GameData gameData;

	private Game gameWorld;
	public  Game GameWorld { get { return gameWorld; } set { gameWorld = value; } }

	private Game gameFriends;
	public  Game GameFriends { get { return gameFriends; } set { gameFriends = value; } }

	/// <summary>
	/// Rebuilds the list from a Game. Old rows are destroyed first, so a null game leaves the list
	/// empty. Each row shows the absolute score: a stored -1234.7 is cast to -1234 and shown as
	/// 1234. Names are cut to 50 characters, and Anonymous is used when no profile was attached.
	/// </summary>
	public void fillFromApp42Game(Game g) {
		clearChildsInTransform(root_list);

		if (g == null) {
			return;
		}

		IList<Game.Score> scores = g.GetScoreList ();
		int rank = 1;
		foreach(Game.Score score in scores) {
			int scoreVal = Mathf.Abs((int) score.GetValue());
			String thisUserName = "Anonymous";
			String avatarUrl = null;

			if (score.facebookProfile != null) {
				thisUserName = score.facebookProfile.name;
				avatarUrl = score.facebookProfile.picture;

				if (thisUserName.Length > 50) {
					thisUserName = thisUserName.Substring(0, 50);
				}
			}

			// The rank shown is the server's rank for the score, not the loop position.
			createUserItem(thisUserName , String.Format("{0}", score.GetRank()), scoreVal, avatarUrl);
		}
	}

	void Awake() {
		lastMode = GlobalRankings.Mode.NONE;
		waitingObject.SetActive (false);
		pendingRequests = 0;
		gameData = GameData.Instnace;
	}

	Coroutine checkCoroutine;

    void OnEnable() {		
		checkCoroutine = StartCoroutine (checkAndFetchDataFromServer ());
	}

	/// <summary>
	/// Stopping the coroutine here means the next enable starts the login and readiness wait again
	/// from the top.
	/// </summary>
	void OnDisable() {
		if (checkCoroutine != null) {
			StopCoroutine (checkCoroutine);
		}
		pendingRequests = 0;
	}

	/** Will check to see if currently logged into facebook and connecting to server worked */
	IEnumerator checkAndFetchDataFromServer() {
		yield return new WaitForEndOfFrame ();

		userScore.text = String.Format ("{0}", gameData.currentScore);
		userName.text = Loc.Str ("CURRENT_PLAYER");

		// The login button stays visible until Facebook reports a login, which BtnFacebookLogin
		// can start.
		while(!BasicFacebookSocial.isLoggedIn ) {
			yield return new WaitForEndOfFrame ();

			facebookLoginBtn.SetActive(true);
		}
		facebookLoginBtn.SetActive (false);

		waitingObject.SetActive (true);
		// Waits for the account link and the profile fetch, so facebookProfile below is set.
		while(!GameLeaderboardSocial.Instance.IsReady) {	
			yield return new WaitForSeconds(0.25f);
			LogLog.Log("Waiting for ready social service");
		}
		waitingObject.SetActive (false);

		userName.text = GameLeaderboardSocial.Instance.SocialUser.facebookProfile.GetName();
		StartCoroutine (dlAndAssignIcon (GameLeaderboardSocial.Instance.SocialUser.facebookProfile.GetPicture (), userIcon));

		// WaitForGlobals is set before the request and cleared in either callback, so enabling the
		// screen again while a request is pending sends no second one.
		if (!WaitForGlobals) {
			WaitForGlobals = true;
			GameLeaderboardSocial.Instance.app42GetGlobalLeaderBoard (defaultCount,(Game g) => {
				gameWorld = g;
				WaitForGlobals = false;
				fillFromApp42Game(gameWorld);
			}, (Exception e) => {
				// On failure the stored world list is cleared and the error text is shown through
				// the overlay.
				gameWorld = null;
				WaitForGlobals = false;
				UiInfoOverlay.Instance.setMessageAndHide("Unable to get leaderboards:" + e.Message, 5, true);
			});
		}
	}
    
    private bool hasStarted = false;
	void Start() {
		hasStarted = true;
	}

	void UpdateXXX() {
		if (lastMode == Mode.NONE) {
			switch (currentMode) {
				case Mode.WORLD:
					if (gameWorld != null) {
						fillFromApp42Game(gameWorld);
						lastMode = Mode.WORLD;
						waitingObject.SetActive(false);
					}
					else {
						if (WaitForGlobals) {
							waitingObject.SetActive(true);
						}
						else {
							waitingObject.SetActive(false);
						}
					}
					break;
			}
		}
		else {
			
		}
	}

	/// <summary>
	/// The prefab needs children named rank, name, score and ico that carry Text and RawImage
	/// components. The row is parented under root_list with its transform reset.
	/// </summary>
	private void createUserItem(String userName, String userRank, int scoreVal, String pictureUrl) {
		GameObject userObj = Instantiate (userItemPrefab) as GameObject;
		userObj.GetComponent<RectTransform> ().SetParent (root_list);
		userObj.transform.localScale = new Vector3 (1f, 1f, 1f);
		userObj.transform.localPosition = Vector3.zero;
		userObj.transform.localRotation = Quaternion.identity;

		Text rankText = userObj.transform.FindChild ("rank").GetComponent (typeof(Text)) as Text;
		Text nameText = userObj.transform.FindChild ("name").GetComponent (typeof(Text)) as Text;
		Text scoreText = userObj.transform.FindChild ("score").GetComponent (typeof(Text)) as Text;

		RawImage iconRawImage = userObj.transform.FindChild ("ico").GetComponent (typeof(RawImage)) as RawImage;

		nameText.text = userName;
		rankText.text  = userRank;
		scoreText.text = String.Format("{0}", scoreVal);

		StartCoroutine (dlAndAssignIcon (pictureUrl, iconRawImage));
	}

	private void clearChildsInTransform(Transform root) {
		// Destroy takes effect at the end of the frame, so old rows are still children while the
		// new ones are being added.
		foreach (Transform t in root) {
			Destroy(t.gameObject);
		}
	}
    
	/// <summary>
	/// Loads an avatar into a RawImage. A null or empty url leaves the image unchanged, and a
	/// cached texture is used directly. Otherwise the url is downloaded, and only a successful
	/// download with a destination present is cached. A failed download assigns a null texture.
	/// </summary>
	IEnumerator dlAndAssignIcon(String iconUrl, RawImage destTex) {
		if (iconUrl == null || iconUrl == String.Empty) {
			yield break;
		}
		
		Texture2D t = IconsCache.get (iconUrl);
		if (t == null) {
			WWW dl = new WWW (iconUrl);
			
			yield return dl;
			
			if (dl.error == null || dl.error == String.Empty) {
				LogLog.Log("Set profile icon for url:" + iconUrl);
				if (destTex != null) {
					t = dl.texture;
					IconsCache.addIcon(iconUrl, dl.texture);
				}
				else {
					LogLog.Warning("Missing destination texture for url:" + iconUrl);
				}
			}
			else {
				LogLog.Warning("Could not download user profile icon: " + dl.error + "url:" + iconUrl);
			}
		}

		if (destTex != null) {
			destTex.texture = t;
		}
		else {
			LogLog.Warning("Missing destination texture for url:" + iconUrl);
		}
	}

	/* Invoked by facebook login button */
	public void BtnFacebookLogin() {
		BasicFacebookSocial.Instance.Authenitcate(null);
	}
}
