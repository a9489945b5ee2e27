/*
 * Achievement that completes when a reported count equals the target set at construction;
 * completing saves it, and later calls always return false.
 */
using UnityEngine;

public class AchFirstLetter : GAchievement {
	
	int firstLetterCount;
	
	public AchFirstLetter(int id, Type t, int fsc){
		
		this.id = id;
		this.type = t;
		this.firstLetterCount = fsc;
		
	}
	
	//returns true if achieved
	public bool UpdateFirstLetterCount(int c){
		if (completed) {
			return false;
		}
		if (c==firstLetterCount){
			this.completed = true;
			Save ();
			Debug.LogWarning ("Completed achievement id:"+id+" type:"+this.GetType().Name);
		}
		return completed;
	}
	
	
	
	
}
