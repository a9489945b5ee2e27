/*
 * Turns a pointer click or submit into a click trigger, a sound and, 0.1 seconds later, the
 * onDelayedClick listeners. Each press starts its own delayed call, so two quick presses fire the
 * listeners twice.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

using System.Collections;

public class FeedbackButton : MonoBehaviour ,IPointerClickHandler,ISubmitHandler {
	
	public static FeedbackButton Current;
	
	Animator anim = null;
	
	void Awake(){
		anim = GetComponent<Animator>();
	}
	
	
	
	[System.Serializable]
	public class FeedbackClickEvent: UnityEvent{}
	
	[SerializeField]
	private FeedbackClickEvent m_OnDelayedClick = new FeedbackClickEvent();

	
	public FeedbackClickEvent onDelayedClick {
		get{
			return m_OnDelayedClick;
		}
		
		set { m_OnDelayedClick = value; }
	}
		

	public string clickSound = "sfx_click";
	public void ButtonPressed(){
		
		if (anim != null) {
			anim.SetTrigger("click");
		}
		MasterAudio.PlaySoundAndForget (clickSound);
		StartCoroutine (WaitAndLoad(0.1f));
	}
	
	IEnumerator WaitAndLoad(float time) {
		yield return new WaitForSeconds (time);
		// Listeners can read Current to find which button fired; it is cleared right after, so it
		// is null outside that call.
		Current = this;
		if(m_OnDelayedClick!=null) {
			m_OnDelayedClick.Invoke ();
		}
		Current = null;
	}
	
	
	public void OnPointerClick (PointerEventData eventData){
		
		ButtonPressed ();
	}
	
	public void OnSubmit (BaseEventData eventData){
		ButtonPressed ();
	}
	
}
