/*
 * Two xUnit tests: one checks that startup caps the frame rate, loads the main menu page and logs
 * a session start that quitting ends; the other checks that a news item strips tags from every
 * field.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartCapsFrameRateTracksAndLoadsMenuAndQuitEndsTracking()
	{
		Host.Start();
		Assert.Equal(60, Application.targetFrameRate);
		Assert.NotNull(GameObject.Find("page_main_menu"));
		Assert.Equal("session start", FlurryAgent.Instance.Log[0]);
		Engine.Quit();
		Assert.Equal("session end", FlurryAgent.Instance.Log.Last());
	}

	[Fact]
	public void NewsItemLosesTagsAndAnUnparsableDateSortsOldest()
	{
		var item = new NewsFeedItem("<b>New</b> words", "<p>More\n<i>words</i></p>", "<a>https://x.example/1</a>", "<span>soon</span>");
		Assert.Equal("New words", item.title);
		// Only tags are removed, so the newline inside the description survives.
		Assert.Equal("More\nwords", item.description);
		Assert.Equal("https://x.example/1", item.url);
		Assert.Equal("soon", item.dateString);
		// "soon" is not a date, so dateTime falls back to DateTime.MinValue, which sorts before
		// any real date.
		Assert.Equal(DateTime.MinValue, item.dateTime);
	}
}
