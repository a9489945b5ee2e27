// Stand-in for the Facebook SDK, a sign-in service: Login signs in the local user that the host sets
// (refused when none is set); Feed records the post. Nothing leaves the machine.
using System.Collections.Generic;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isGameShown);

namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static string Serialize(object obj) { return System.Text.Json.JsonSerializer.Serialize(obj); }
	}
}

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }
	public FBResult(string text, string error) { Text = text; Error = error; }
}

/// <summary>A Facebook account: id, name, picture URL and its access token.</summary>
public class FBUser
{
	public string id, name, picture, token;
}

public static class FB
{
	/// <summary>Host: the account that Login signs in; null refuses the login.</summary>
	public static FBUser LocalUser;
	/// <summary>The posts made through Feed, each as its named fields.</summary>
	public static List<Dictionary<string, string>> Posts = new List<Dictionary<string, string>>();
	static FBUser current;

	public static bool IsLoggedIn { get { return current != null; } }
	public static string AccessToken { get { return current == null ? "" : current.token; } }
	public static string UserId { get { return current == null ? "" : current.id; } }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null) { onInitComplete(); }

	public static void Login(string scope, Facebook.FacebookDelegate callback)
	{
		current = LocalUser;
		callback(current == null ? new FBResult("", "Login refused")
			: new FBResult(Facebook.MiniJSON.Json.Serialize(new Dictionary<string, string> { { "user_id", current.id }, { "access_token", current.token } }), null));
	}

	public static void Logout() { current = null; }

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "",
		string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "",
		string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null,
		Facebook.FacebookDelegate callback = null)
	{
		if (current == null) {
			if (callback != null) callback(new FBResult("", "Not logged in"));
			return;
		}
		Posts.Add(new Dictionary<string, string> { { "from", current.id }, { "link", link }, { "linkName", linkName },
			{ "linkCaption", linkCaption }, { "linkDescription", linkDescription }, { "picture", picture }, { "reference", reference } });
		if (callback != null) callback(new FBResult(Facebook.MiniJSON.Json.Serialize(new Dictionary<string, string> { { "id", current.id + "_" + Posts.Count } }), null));
	}

	/// <summary>The account that holds this token, for the backend stand-in.</summary>
	public static FBUser UserOfToken(string token)
	{
		return LocalUser != null && LocalUser.token == token ? LocalUser : null;
	}
}
