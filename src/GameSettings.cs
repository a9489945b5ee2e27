/// <summary>
/// Keys, names and addresses of the services the game uses. The keys are placeholders to fill in.
/// </summary>
public class GameSettings {

	// Push notifications
	public static string GameThriveAppId = "YOUR_GAMETHRIVE_APP_ID";
	public static string GameThriveGoogleId = "YOUR_GOOGLE_PROJECT_NUMBER";

	// Words the menu background spells out
	public static string[] BG_BRUTE_WORDS = { "PASSWORD", "QWERTY", "LETMEIN", "DRAGON", "MONKEY" };

	// Facebook shares; {0} in ShareCertPrefix is the certificate id
	public static string FacebookGameShareURL = "http://www.newsfeed.example/game";
	public static string FacebookGameSharePicture = "http://www.newsfeed.example/game/share.png";
	public static string ShareCertPrefix = "http://www.newsfeed.example/game/cert_{0}.png";

	// Cloud backend for the world top list and the ads
	public static string App42ClientApiKey = "YOUR_APP42_API_KEY";
	public static string App42ClientSecretKey = "YOUR_APP42_SECRET_KEY";
	public static bool App42EnableDebugLog = false;
	public static string App42GameScoreDbName = "GAMEDB";
	public static string App42UsersCollection = "users";
	public static string App42GameName = "world_top";
}
