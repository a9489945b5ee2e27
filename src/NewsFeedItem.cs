/*
 * Holds one feed entry; the four-argument constructor strips markup from every field and tries to
 * parse the date text.
 */
using System;
using UnityEngine;

public class NewsFeedItem
{
	public string title;
	public string description;
	public string url;
	public string dateString;
	public DateTime dateTime;

	public NewsFeedItem() {
	}

	public NewsFeedItem(string title, string descr, string url, string pubDate) {
		this.title = HtmlRemoval.StripTagsRegexCompiled(title);
		this.description = HtmlRemoval.StripTagsRegexCompiled(descr);
		this.url = HtmlRemoval.StripTagsRegexCompiled(url);
		this.dateString = HtmlRemoval.StripTagsRegexCompiled(pubDate);
		DateTime dateValue;
		// On parse failure dateTime stays default(DateTime), so NewsFeedView's newest-first sort
		// puts such items last.
		if (DateTime.TryParse(dateString, out dateValue)) {
			this.dateTime = dateValue;
		} else {
			Debug.LogError("Parse failed");
		}
	}

	override public String ToString() {
		return string.Format ("item: title:{0} descr:{1} url:{2} date:{3}", title, description, url, dateString);
	}
}
