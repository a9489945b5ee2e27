/*
 * Keeps up to MAX_SIZE downloaded avatar textures keyed by url, in insertion order. A url already
 * present is not added again. Once the count goes over the limit, the oldest entry is removed, and
 * reading an entry does not refresh its age.
 */
using UnityEngine;


using System.Collections.Generic;

public class IconsCache  {

	public static int MAX_SIZE = 30;

	private static List<CachedIcon> icons = new List<CachedIcon>();

	public static void addIcon(string url, Texture2D tex) {

		CachedIcon foundItem = icons.Find ((CachedIcon p) => { return p.url == url; });
		if ( foundItem == null ) {
		    icons.Add(new CachedIcon (url, tex));
		}

		if (icons.Count > MAX_SIZE) {
			icons.RemoveAt (0);
		}
	}

	public static Texture2D get(string url) {
		CachedIcon item = icons.Find ((CachedIcon p) => { return p.url == url; });
		if (item != null) {
			return item.icon;
		}
		return null;
	}
}

class CachedIcon {
	public CachedIcon(string aUrl, Texture2D t) {
		url = aUrl;
		icon = t;
	}

	public Texture2D icon;
	public string url;
}
