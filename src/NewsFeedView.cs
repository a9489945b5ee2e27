/*
 * Requests feed items once at Start and, when they arrive, sorts them newest first and
 * instantiates a view prefab under rootList for each, up to maxNewsItems.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class NewsFeedView : MonoBehaviour {

	private static Comparison<NewsFeedItem> mx;

	public GameObject rootList;
	public GameObject newsItemPrefab;
	public NewsFeedExtractor newsFeed;

	public int maxNewsItems = 15;

	// Use this for initialization
	void Start () {
		newsFeed.GetNewsItems (OnNewsItemDelivered);
	}

	private void OnNewsItemDelivered(List<NewsFeedItem> items) {

		if (items != null) {
			int count = maxNewsItems;
			// Returns 1 when a is older than b, so newer items come first; this sorts the caller's
			// list in place.
			items.Sort(delegate(NewsFeedItem a, NewsFeedItem b) {
				if(a.dateTime.Ticks < b.dateTime.Ticks)
					return 1;
				if(a.dateTime.Ticks > b.dateTime.Ticks)
					return -1;
				return 0;
			});

			foreach(NewsFeedItem item in items) {
				addNewsItem(item);

				// Pre-decrement counts the item just added: with 15 the loop stops after the 15th,
				// and 0 or less still adds one item.
				if(--count <= 0)
					break;
			}
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	private void addNewsItem(NewsFeedItem item) {
		GameObject newObject = Instantiate (newsItemPrefab) as GameObject;
		newObject.transform.SetParent (rootList.transform);
		newObject.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		NewsItemView px = newObject.GetComponent<NewsItemView> ();
		px.SetNewsItem (item);
	}
}
