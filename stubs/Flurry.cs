// Stand-in for the Flurry analytics agent: sessions, events and errors are recorded, not sent.
using System.Collections.Generic;
using System.Linq;

public class FlurryAgent
{
	static FlurryAgent instance;
	public static FlurryAgent Instance { get { return instance ?? (instance = new FlurryAgent()); } }

	/// <summary>What the game reported, in order: "session start", "event NAME", "error NAME: ...".</summary>
	public List<string> Log = new List<string>();

	public void onStartSession(string apiKey) { Log.Add("session start"); }
	public void onEndSession() { Log.Add("session end"); }

	public void logEvent(string eventName, Dictionary<string, string> parameters, bool timed = false)
	{
		Log.Add((timed ? "timed event " : "event ") + eventName +
			string.Concat(parameters.Select(p => " " + p.Key + "=" + p.Value)));
	}

	public void logEventEndTimed(string eventName) { Log.Add("end timed event " + eventName); }
	public void logError(string errorName, string message) { Log.Add("error " + errorName + ": " + message); }
}
