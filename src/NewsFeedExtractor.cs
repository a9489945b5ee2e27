/*
 * Downloads an XML news feed with BestHTTP, turns each item element into a NewsFeedItem and passes
 * the list to a caller's callback. Items sit in a static list, so once a download has filled it,
 * GetNewsItems answers at once without a request; Awake resets the list. The request callback
 * clears the downloading flag, rebuilds the list, then calls the caller's callback even if parsing
 * failed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

using BestHTTP;

public class NewsFeedExtractor : MonoBehaviour {

	public static string TBD_FEED_URL = "http://www.newsfeed.example/feed/news.xml&t1=";

	protected static List<NewsFeedItem> items = new List<NewsFeedItem>();

	private bool _downloadNow;

	public bool IsDownloading {
		get {
			return _downloadNow;
		}
	}

	public void GetNewsItems(Action<List<NewsFeedItem>> onFinish) {
		if (items != null && items.Count > 0) {
			onFinish(items);
			return;
		}
		fetchLatestNews(onFinish);
	}

	void Awake() {
		items = new List<NewsFeedItem>();
	}

	void OnEnable() {
	}

	private void fetchLatestNews(Action<List<NewsFeedItem>> finishCallback = null) {
		StartCoroutine(doHttpRequest(finishCallback));
	}

	IEnumerator doHttpRequest(Action<List<NewsFeedItem>> finishCallback = null) {
		_downloadNow = true;

		HTTPRequest request = new HTTPRequest(new Uri(TBD_FEED_URL), (HTTPRequest req, HTTPResponse resp) => {
			_downloadNow = false;
			Debug.LogWarning("Download completed... lets process it");
			OnRequestFinished(req, resp);
			if (finishCallback != null)
				finishCallback(items);
		});

		request.Send();
		yield return StartCoroutine(request);
	}

	private void OnRequestFinished(HTTPRequest request, HTTPResponse response) {
		LogLog.Log("Request Finished! Text received: ");
		// The list is replaced before parsing, so a failed parse leaves it empty or partly filled
		// rather than keeping older items.
		items = new List<NewsFeedItem>();
		try {
			processXml(response.DataAsText);
		} catch (Exception e) {
			Debug.LogError("Error processing xml news feed: " + e.Message);
		}
	}

	private void processXml(string data) {
		LogLog.Log("Process xml data: ");
		XmlDocument doc = new XmlDocument();
		// With no resolver the parser does not fetch external DTDs or entities.
		doc.XmlResolver = null;
		doc.LoadXml(data);

		XmlNodeList nodes = doc.SelectNodes("//item");
		foreach (XmlNode node in nodes) {
			// Each item needs title, description, link and pubDate children; a missing one makes
			// SelectSingleNode return null, and the exception is caught in OnRequestFinished,
			// keeping the items added before it.
			string title = node.SelectSingleNode("title").InnerText;
			string descr = node.SelectSingleNode("description").InnerText;
			string link = node.SelectSingleNode("link").InnerText;
			string pubDate = node.SelectSingleNode("pubDate").InnerText;

			NewsFeedItem item = new NewsFeedItem(title, descr, link, pubDate);
			items.Add(item);
		}
		LogLog.Log("Done");
	}
}
