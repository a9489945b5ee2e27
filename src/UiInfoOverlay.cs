/*
 * Shows one overlay in three modes: a wait wheel, a dialog with a close button, or a message
 * hidden after a delay. Awake keeps the first instance as the shared one; Start hooks the close
 * button and hides the overlay, which hide deactivates only once its animation ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UiInfoOverlay : MonoBehaviour
{
	public GameObject closeBtn;
	public Text mainMessage;
	public GameObject waitWheel;
	
	float timeOnShow = 0;
	public float timeoutForAutoClose = 20;
	bool requestedHide = false;
	
	static UiInfoOverlay _instance;
	
	public static UiInfoOverlay Instance {
		get{
			return _instance;
		}
	}
	
	void Awake () {
		if (_instance != null && _instance != this) {
			Destroy (this.gameObject);
		} else {
			_instance = this;
		}
	}
	
	void Start () {
		
		FeedbackButton fb = closeBtn.GetComponent (typeof(FeedbackButton)) as FeedbackButton;
		fb.onDelayedClick.AddListener (onCloseBtn);
		
		gameObject.SetActive (false);
	}
	
	void Update () {
		if (gameObject.activeSelf) {
			// The timer runs only while the close button is hidden, as in waiting mode; after
			// timeoutForAutoClose seconds (20 by default) hide is requested once, and
			// requestedHide stays set until the hide animation finishes.
			if (!closeBtn.activeSelf) {
				timeOnShow += Time.deltaTime;
				if (timeOnShow > timeoutForAutoClose) {
					if (!requestedHide) {
						requestedHide = true;
						hide ();
					}
				}
			}
		}
	}
	
	void onCloseBtn(){
		hide ();
	}
	
	public void setWaiting(){
		show ();
		
		waitWheel.SetActive (true);
		
		closeBtn.SetActive (false);
		mainMessage.gameObject.SetActive (true);
		mainMessage.text = Loc.Str ("MSG_WAITING");
	}
	public void setDialogMode(string message){
		show ();
		
		waitWheel.SetActive (false);
		
		closeBtn.SetActive (true);
		mainMessage.text = message;
		
	}
	
	public void setMessageAndHide(string message, float timeout = 3f, bool showCloseBtn=false){
		show ();
		
		waitWheel.SetActive (false);
		
		closeBtn.SetActive (showCloseBtn);
		mainMessage.text = message;
		StartCoroutine (hideAfterTime (timeout));
	}
	
	IEnumerator hideAfterTime(float t){
		yield return new WaitForSeconds (t);
		hide ();
	}
	
	public void show(){
		if (gameObject.activeSelf) {
			return;
		}
		
		LogLog.Log ("Show info overlay");
		
		timeOnShow = 0;
		// The object is activated before the coroutine starts, since Unity cannot run coroutines
		// on an inactive object.
		gameObject.SetActive (true);
		StartCoroutine (AnimationExtensions.Play (animation, "overlay_show", false, ()=>{}));
	}
	
	public void hide(){
		if (!gameObject.activeSelf) {
			return;
		}
		
		StartCoroutine (AnimationExtensions.Play (animation, "overlay_hide", false, ()=>{
			gameObject.SetActive (false);
			requestedHide = false;
			
		}));
	}
}
