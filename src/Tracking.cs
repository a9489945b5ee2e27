/*
 * Wraps the Flurry agent behind static calls. A static works flag, set by StartTraking and cleared
 * by StopTracking, makes each event method return without logging while no session is open;
 * TrackError and StopTracking call the agent regardless.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tracking
{
	private static string FLURRY_API = "YOUR_FLURRY_API_KEY";
	
	private static Tracking instance;
	public static Tracking Instance {
		get{
			if (instance == null){
				instance = new Tracking();
			}
			return instance;
		}
	}
	
	#region - tracking start/stop methods -
	
	static bool works = false;
	
	public static void StartTraking(){
		// Repeated calls do nothing until StopTracking clears the flag, so only one session is
		// started.
		if (!works){
			FlurryAgent.Instance.onStartSession (FLURRY_API);
			works=true;
			LogLog.Log ("FlurryAgent.Instance.onStartSession(FLURRY_API)");
		}
	}
	
	public static void StopTracking(){
		FlurryAgent.Instance.onEndSession ();
		works=false;
	}
	
	#endregion
	
	
	#region - tracking start/stop events with parameters -
	
	public static void StartTimedEvent(string eventName){
		
		if (!works){
			return;
		}
		
		Dictionary<string,string> flurryParams = new Dictionary<string, string>();
		// The true argument marks the event as timed; FinishTimedEvent with the same name ends it.
		FlurryAgent.Instance.logEvent (eventName, flurryParams, true);
	}
	
	public static void FinishTimedEvent(string eventName){
		
		if (!works){
			return;
		}
		
		FlurryAgent.Instance.logEventEndTimed (eventName);
		
	}
	
	#endregion
	

	public static void TrackGameFinish(bool won, string prefix="game_finish_"){
		if (!works){
			return;
		}
		Dictionary<string,string> flurryParams = new Dictionary<string, string>();
		// With the default prefix a win is logged as game_finish_won and a loss as
		// game_finish_lose.
		FlurryAgent.Instance.logEvent (prefix+(won?"won":"lose"), flurryParams);
	}
	
	public static void TrackEvent(string eventName,Dictionary<string,string> dict = null){
		if (!works){
			return;
		}
		// A null dictionary becomes an empty one before it is passed on.
		if (dict == null){
			dict = new Dictionary<string, string>();
		}
		FlurryAgent.Instance.logEvent (eventName, dict);
	}
	
	public static void TrackEventOneParam(string eventName, string param, string paramVal){
		if (!works){
			return;
		}
		Dictionary<string,string> flurryParams = new Dictionary<string, string>();
		flurryParams.Add (param, paramVal);
		FlurryAgent.Instance.logEvent (eventName, flurryParams);
		
	}
	
	public static void TrackError(string errorName, string errorDesc){		
		FlurryAgent.Instance.logError (errorName, errorDesc);
	}
	
	
}
