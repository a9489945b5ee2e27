/*
 * Keeps settings, progress and achievement records in one object stored as JSON under one
 * PlayerPrefs key. Instnace builds the shared copy on first use through load, which returns
 * freshly deserialized data or, for missing, blank or unreadable data, resets and saves this
 * default object. The reset and update methods each end with save, rewriting the whole string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameData
{
	public static string DATA_FILE = "data_block_001";
	
	public int save_version;
	public int sfxEnabled;
	public int musicEnabled;
	public  int gamesPlayed;
	public int currentScore;
	
	public List<int> wordsUnlocked;
	public List<GAchievement> achievementsData;
	public bool tutorialComplited;
	
	protected static GameData instance;
	public static GameData Instnace {
		get{
			if (instance==null){
				instance = new GameData();
				// load may return a different object than the one it was called on, so its result
				// replaces instance.
				instance = instance.load ();
			}
			return instance;
		}
	}
		
	public GameData(){
		gamesPlayed = 0;
		currentScore = 0;
		wordsUnlocked = new List<int>();
		achievementsData = new List<GAchievement>();
	}
	
	public void save(){
		DateTime t = DateTime.UtcNow;
		
		string s = Newtonsoft.Json.JsonConvert.SerializeObject (this);
		if (s.Length<500){
			LogLog.Log ("Save gamedata as:"+s);	
		} else {
			LogLog.Log ("Save is too long to display");	
		}
		LogLog.Log ("Saved: "+s.Length+" characters");
		PlayerPrefs.SetString (DATA_FILE, s);
		PlayerPrefs.Save ();
		
		DateTime t1 =  DateTime.UtcNow;
		// Length*2 counts two bytes per UTF-16 character, so a 300-character string is logged as
		// 600 bytes.
		LogLog.Log ("Saving took:"+(t1-t).TotalMilliseconds +" size="+s.Length*2+" bytes");
		
	}
	
	public GameData load(){
		DateTime t = DateTime.UtcNow;
		
		string s = PlayerPrefs.GetString(DATA_FILE,null);
		if (s!=null && s.Length<600){
			LogLog.Log ("Load game data:"+s);	
		} else {
			LogLog.Log ("Load is too long");	
		}
		if (s==null || s.Trim ()==string.Empty){
			reset ();
			return this;
		}
		
		GameData gd;
		try {
			gd = Newtonsoft.Json.JsonConvert.DeserializeObject<GameData>(s);
			// Mute flags are applied only from successfully loaded data; a value of 0 means muted.
			MasterAudio.MixerMuted = gd.sfxEnabled==0;
			MasterAudio.PlaylistsMuted = gd.musicEnabled==0;
		} catch (System.Exception e){
			Debug.LogError("Load error: "+e);
			reset ();
			return this;
		}
		
		DateTime t1 =  DateTime.UtcNow;
		LogLog.Log ("Loading took:"+(t1-t).TotalMilliseconds +" size="+s.Length*2+" bytes");
		return gd;
	}// load!
	
	
	
	
	
	public void reset(){
		// Only the sound flags and unlocked words are set here; other fields keep the
		// constructor's values.
		sfxEnabled=1;
		musicEnabled=1;
		wordsUnlocked = new List<int>();
		save ();
	}
	
	public void ResetProgress(){
		wordsUnlocked = new List<int>();
		currentScore = 0;
		gamesPlayed = 0;
		achievementsData.Clear ();
		tutorialComplited=false;
		save ();
	}
	
	/// <summary>
	/// Keeps one entry per achievement id: the live achievement replaces a copy loaded for its id.
	/// </summary>
	public void UpdateAchievementAndSave(GAchievement ga){
		int idx = achievementsData.FindIndex (p => p.id == ga.id);
		if (idx < 0){
			achievementsData.Add (ga);
		} else {
			achievementsData[idx] = ga;
		}
		save ();
	}
	
	
	public GAchievement GetAchievementById(int id){
		// Find returns null when no achievement has this id.
		GAchievement a = achievementsData.Find (p => p.id == id);
		return a;
	}
	
}
