using System;
using System.Globalization;
using System.IO;
using System.Linq;
using com.shephertz.app42.paas.sdk.csharp.shopping;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Starts the game as Unity would and plays it from typed lines: an object's name clicks it,
/// "key K" presses a key, "gui LABEL" clicks a debug panel button, "push TEXT" delivers a push
/// notification, "wait N" runs N seconds, "quit" quits. After each line a second and a half of frames
/// run (a page change takes that long) and what the screen shows is printed. The first argument, if any, is the PlayerPrefs file.
/// </summary>
public static class Program
{
	static int urlsShown, postsShown, trackedShown, logShown;

	public static void Main(string[] args)
	{
		if (args.Length > 0) PlayerPrefs.FilePath = args[0];
		Setup();
		Engine.LoadScene("Startup");
		Play(Console.In, Console.Out);
	}

	/// <summary>
	/// Serves the sample files on this machine and points the game's addresses at them; sets the
	/// Facebook account and the ads of the catalogue.
	/// </summary>
	public static void Setup()
	{
		string web = LocalWebServer.Start();
		NewsFeedExtractor.TBD_FEED_URL = web + "news.xml";
		FB.LocalUser = new FBUser { id = "100001", name = "Alex Player", picture = web + "avatar.png", token = "token-100001" };
		CatalogueService.AddItem("Ad", "General ads", new Catalogue.Category.Item { itemId = "ad_1", name = "https://www.newsfeed.example/ads/1", price = 5, url = web + "ad_1.png" });
		CatalogueService.AddItem("Ad", "General ads", new Catalogue.Category.Item { itemId = "ad_2", name = "https://www.newsfeed.example/ads/2", price = 3, url = web + "ad_2.png" });
		Engine.SceneBuilder = Scenes.Build;
	}

	public static void Play(TextReader input, TextWriter output)
	{
		Engine.Run(1);
		Show(output);
		string line;
		while ((line = input.ReadLine()) != null && line.Trim() != "quit") {
			line = line.Trim();
			if (line.StartsWith("key ")) Input.PressKey(line.Substring(4));
			else if (line.StartsWith("gui ")) GUILayout.Click(line.Substring(4));
			else if (line.StartsWith("push ")) GameThrive.Deliver(line.Substring(5), null, true);
			else if (line.StartsWith("wait ")) Engine.Run(float.Parse(line.Substring(5), CultureInfo.InvariantCulture));
			else if (line != "") {
				var go = GameObject.Find(line);
				if (go == null || !Engine.Click(go)) output.WriteLine("nothing to click named " + line);
			}
			Engine.Run(1.5f);
			Show(output);
		}
		Engine.Quit();
		Show(output);
	}

	/// <summary>The texts and clickable objects on screen, the debug panel, and what the services got since the last call.</summary>
	static void Show(TextWriter output)
	{
		output.WriteLine("----");
		var live = Engine.Live.ToList();
		foreach (var go in live) {
			var text = go.GetComponent<Text>();
			if (text != null && text.text != "") output.WriteLine("  " + go.name + ": " + text.text.Replace("\n", " "));
		}
		output.WriteLine("click: " + string.Join(" ", live.Where(g => g.GetComponent<Button>() != null
			? g.GetComponent<Button>().interactable : g.GetComponent<IPointerClickHandler>() != null).Select(g => g.name).Distinct()));
		if (GUILayout.Lines.Count > 0) output.WriteLine("debug panel: " + string.Join(" | ", GUILayout.Lines));
		foreach (var url in Application.OpenedUrls.Skip(urlsShown)) output.WriteLine("opened " + url);
		foreach (var post in FB.Posts.Skip(postsShown)) output.WriteLine("posted " + post["linkName"] + " / " + post["linkDescription"]);
		foreach (var e in FlurryAgent.Instance.Log.Skip(trackedShown)) output.WriteLine("tracked " + e);
		foreach (var e in Debug.Lines.Skip(logShown).Where(l => l.StartsWith("error"))) output.WriteLine(e.Split('\n')[0]);
		urlsShown = Application.OpenedUrls.Count;
		postsShown = FB.Posts.Count;
		trackedShown = FlurryAgent.Instance.Log.Count;
		logShown = Debug.Lines.Count;
	}
}
