// Stand-in for the App42 cloud backend (com.shephertz.app42.paas.sdk.csharp): an in-memory backend
// for the process that calls back at once. It links Facebook users of the Facebook stand-in, keeps
// scores, JSON documents and an ad catalogue whose items the host adds. A request it cannot answer
// calls OnException.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using com.shephertz.app42.paas.sdk.csharp.game;
using com.shephertz.app42.paas.sdk.csharp.shopping;
using com.shephertz.app42.paas.sdk.csharp.social;
using com.shephertz.app42.paas.sdk.csharp.storage;

namespace com.shephertz.app42.paas.sdk.csharp
{
	public interface App42CallBack
	{
		void OnSuccess(object response);
		void OnException(Exception ex);
	}

	public class App42Exception : Exception
	{
		public App42Exception(string message) : base(message) { }
	}

	public static class App42Log
	{
		/// <summary>
		/// Ignores the flag; in the App42 SDK this switches the SDK's debug logging on or off.
		/// </summary>
		public static void SetDebug(bool debug) { }
	}

	public class App42Service
	{
		protected string fbAccessToken;
		public void SetFbAccessToken(string token) { fbAccessToken = token; }
	}

	public static class App42API
	{
		/// <summary>
		/// Keeps neither key, so any values work, whereas App42 needs the keys of a registered app
		/// to accept requests.
		/// </summary>
		public static void Initialize(string apiKey, string secretKey) { }
		public static SocialService BuildSocialService() { return new SocialService(); }
		public static ScoreBoardService BuildScoreBoardService() { return new ScoreBoardService(); }
		public static GameService BuildGameService() { return new GameService(); }
		public static ScoreService BuildScoreService() { return new ScoreService(); }
		public static user.UserService BuildUserService() { return new user.UserService(); }
		public static session.SessionService BuildSessionService() { return new session.SessionService(); }
		public static StorageService BuildStorageService() { return new StorageService(); }
		public static CatalogueService BuildCatalogueService() { return new CatalogueService(); }
	}
}

namespace com.shephertz.app42.paas.sdk.csharp.user
{
	public class UserService : App42Service { }
}

namespace com.shephertz.app42.paas.sdk.csharp.session
{
	public class SessionService : App42Service { }
}

namespace com.shephertz.app42.paas.sdk.csharp.social
{
	public class Social
	{
		public class FacebookProfile
		{
			public string id, name, picture;
			public string GetName() { return name; }
			public string GetPicture() { return picture; }
		}

		public string userName, facebookAccessToken;
		public FacebookProfile facebookProfile;
		public string GetUserName() { return userName; }
	}

	public class SocialService : App42Service
	{
		public void LinkUserFacebookAccount(string userName, string accessToken, App42CallBack callBack)
		{
			var user = FB.UserOfToken(accessToken);
			if (user == null) callBack.OnException(new App42Exception("Invalid access token"));
			else callBack.OnSuccess(new Social { userName = userName, facebookAccessToken = accessToken });
		}

		public void GetFacebookProfile(string accessToken, App42CallBack callBack)
		{
			var user = FB.UserOfToken(accessToken);
			if (user == null) callBack.OnException(new App42Exception("Invalid access token"));
			else callBack.OnSuccess(new Social { userName = user.id, facebookAccessToken = accessToken,
				facebookProfile = new Social.FacebookProfile { id = user.id, name = user.name, picture = user.picture } });
		}
	}
}

namespace com.shephertz.app42.paas.sdk.csharp.game
{
	public class Game
	{
		public class Score
		{
			public class FacebookProfile
			{
				public string id, name, picture;
				public FacebookProfile(Score score) { }
			}

			public string userName;
			public double value;
			public int rank;
			public FacebookProfile facebookProfile;
			public string GetUserName() { return userName; }
			public double GetValue() { return value; }
			public int GetRank() { return rank; }
		}

		public List<Score> scoreList = new List<Score>();
		public int totalRecords;
		public IList<Score> GetScoreList() { return scoreList; }
		public int GetTotalRecords() { return totalRecords; }
	}

	public class GameService : App42Service { }
	public class ScoreService : App42Service { }

	public class ScoreBoardService : App42Service
	{
		static List<KeyValuePair<string, Game.Score>> scores = new List<KeyValuePair<string, Game.Score>>();

		public void SaveUserScore(string gameName, string userName, double gameScore, App42CallBack callBack)
		{
			var score = new Game.Score { userName = userName, value = gameScore };
			scores.Add(new KeyValuePair<string, Game.Score>(gameName, score));
			callBack.OnSuccess(new Game { scoreList = { score }, totalRecords = scores.Count(s => s.Key == gameName) });
		}

		/// <summary>Each user's best score, highest first, ranked from 1.</summary>
		public void GetTopNRankers(string gameName, int max, App42CallBack callBack)
		{
			var best = scores.Where(s => s.Key == gameName).Select(s => s.Value).GroupBy(s => s.userName)
				.Select(g => g.OrderByDescending(s => s.value).First()).OrderByDescending(s => s.value).Take(max).ToList();
			if (best.Count == 0) {
				callBack.OnException(new App42Exception("No scores found for game " + gameName));
				return;
			}
			var game = new Game { totalRecords = best.Count };
			for (int i = 0; i < best.Count; i++)
				game.scoreList.Add(new Game.Score { userName = best[i].userName, value = best[i].value, rank = i + 1 });
			callBack.OnSuccess(game);
		}
	}
}

namespace com.shephertz.app42.paas.sdk.csharp.storage
{
	public enum Operator { INLIST }

	public class Query
	{
		internal string key;
		internal List<string> values;
	}

	public static class QueryBuilder
	{
		public static Query Build(string key, List<string> values, Operator op)
		{
			// The operator is not stored: every query matches documents whose field value is in
			// the list, as INLIST, the one operator this enum has, while App42's QueryBuilder also
			// supports other comparisons.
			return new Query { key = key, values = values };
		}
	}

	public class Storage
	{
		public class JSONDocument
		{
			internal string json;
			public string GetJsonDoc() { return json; }
		}

		List<JSONDocument> docs = new List<JSONDocument>();
		public Storage(IEnumerable<string> json) { docs = json.Select(j => new JSONDocument { json = j }).ToList(); }
		public IList<JSONDocument> GetJsonDocList() { return docs; }
	}

	public class StorageService : App42Service
	{
		static Dictionary<string, List<string>> collections = new Dictionary<string, List<string>>();

		static List<string> Collection(string db, string collection)
		{
			List<string> docs;
			if (!collections.TryGetValue(db + "/" + collection, out docs)) collections[db + "/" + collection] = docs = new List<string>();
			return docs;
		}

		static string Field(string json, string key)
		{
			JsonElement v;
			return JsonDocument.Parse(json).RootElement.TryGetProperty(key, out v) ? v.ToString() : null;
		}

		public void SaveOrUpdateDocumentByKeyValue(string dbName, string collectionName, string key, string value,
			Dictionary<string, object> json, App42CallBack callBack)
		{
			var docs = Collection(dbName, collectionName);
			string doc = JsonSerializer.Serialize(json);
			docs.RemoveAll(d => Field(d, key) == value);
			docs.Add(doc);
			callBack.OnSuccess(new Storage(new[] { doc }));
		}

		public void FindDocumentsByQuery(string dbName, string collectionName, Query query, App42CallBack callBack)
		{
			var found = Collection(dbName, collectionName).Where(d => query.values.Contains(Field(d, query.key))).ToList();
			if (found.Count == 0) callBack.OnException(new App42Exception("No documents found"));
			else callBack.OnSuccess(new Storage(found));
		}
	}
}

namespace com.shephertz.app42.paas.sdk.csharp.shopping
{
	public class Catalogue
	{
		public class Category
		{
			public class Item
			{
				public string itemId, name, url;
				public double price;
				public override string ToString() { return itemId + " " + name + " " + price + " " + url; }
			}

			public IList<Item> itemList = new List<Item>();
		}

		public IList<Category> categoryList = new List<Category>();
	}

	public class CatalogueService : App42Service
	{
		static Dictionary<string, List<Catalogue.Category.Item>> categories = new Dictionary<string, List<Catalogue.Category.Item>>();

		/// <summary>Host: adds an item to a category of a catalogue.</summary>
		public static void AddItem(string catalogueName, string categoryName, Catalogue.Category.Item item)
		{
			List<Catalogue.Category.Item> items;
			if (!categories.TryGetValue(catalogueName + "/" + categoryName, out items))
				categories[catalogueName + "/" + categoryName] = items = new List<Catalogue.Category.Item>();
			items.Add(item);
		}

		void Answer(string catalogueName, string categoryName, Func<Catalogue.Category.Item, bool> which, App42CallBack callBack)
		{
			List<Catalogue.Category.Item> items;
			var found = categories.TryGetValue(catalogueName + "/" + categoryName, out items) ? items.Where(which).ToList() : null;
			if (found == null || found.Count == 0) {
				callBack.OnException(new App42Exception("No items in " + catalogueName + "/" + categoryName));
				return;
			}
			var category = new Catalogue.Category { itemList = found };
			callBack.OnSuccess(new Catalogue { categoryList = { category } });
		}

		public void GetItemsByCategory(string catalogueName, string categoryName, App42CallBack callBack)
		{
			Answer(catalogueName, categoryName, i => true, callBack);
		}

		public void GetItemById(string catalogueName, string categoryName, string itemId, App42CallBack callBack)
		{
			Answer(catalogueName, categoryName, i => i.itemId == itemId, callBack);
		}
	}
}
