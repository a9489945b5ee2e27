using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using BestHTTP;


public class CustomAdsManager : MonoBehaviour {
	
	private GameLeaderboardSocial social;
	public RawImage rawImage;
	string currentAdUri;
	
	public List<string> itemID;
	// The ids of our ads in the shoppingdemostore catalogue 
	public List<float> itemPrice;
	// The prices of our ads in the shoppingdemostore catalogue.
	public float timeLeft;
	// Counter to decide when we move to the next ad.
	public int currentAD;
	// Number to identify the currentAD, from within itemID[numbers]
	bool ready = false;
	
	void Start () {
		ready = false;
		rawImage.gameObject.SetActive (false);
		social = GameLeaderboardSocial.Instance;
		
		Debug.Log ("Ok - 1");
		social.app42GetCatalogueItemList ((IList<com.shephertz.app42.paas.sdk.csharp.shopping.Catalogue.Category.Item> items) => {
			Debug.Log ("Ok - 2");
			HTTPRequest request = new HTTPRequest(new System.Uri(items[0].url), (req, resp) =>
			                                      {
				if (resp != null && resp.Data != null){
					for (int i=0;i<items.Count;i++){
						itemID.Add (items[i].itemId);
						float price = System.Convert.ToSingle (items[i].price);
						itemPrice.Add (price);
						Debug.Log ("Add - "+items[i].itemId);
					}
					
					currentAD = 0;
					ready = true;
				}else {
					
				}
			});
			
			request.Send ();
		});
		
		Debug.Log ("Ok - 4");
	
	}

	void Update () {
		if (itemID.Count > 0) {
			
			// If ready, start working on the next ad
			if (ready){
				ready=false;
				
				// If we have reached the last ad, then wrap round
				if (currentAD == itemID.Count){
					currentAD=0;
				}
				
				// Set the material to the value of interest
				SetAd (itemID[currentAD]);
				
				// Calculate the display time based on the price of the item
				timeLeft = itemPrice[currentAD];
	
				// Set the next ad to be the ad after this one.
				currentAD ++;
				
			} else {
				// Count down from current timestamp
				timeLeft -= Time.deltaTime;
				// Swap over the material when the countdown has finished
				if (timeLeft < 0){
					ready = true;
				}
			}
		}
		
	}
	
	public void SetAd (string ids) {
		social.app42GetCatalogueItem (ids, (com.shephertz.app42.paas.sdk.csharp.shopping.Catalogue.Category.Item i)=>{
			LogLog.Log ("Got item: "+i);
			HTTPRequest request = new HTTPRequest(new System.Uri(i.url), (req, resp) =>
			                                      {
				if (resp != null && resp.Data != null){
					Texture2D tex = new Texture2D(0, 0, TextureFormat.RGBA32, false);
					currentAdUri = i.name;
					tex.LoadImage (resp.Data);
					LogLog.Log ("Got texture size: "+tex.width+"x"+tex.height);
					// The ad shown before is replaced, so its texture is released.
					if (rawImage.texture != null) Destroy (rawImage.texture);
					rawImage.texture = tex;
					rawImage.gameObject.SetActive (true);
					RectTransform rt = rawImage.GetComponent<RectTransform> ();
					rt.sizeDelta = new Vector2(tex.width, tex.height);
					
				}else {
					currentAdUri = null;
				}
			});
			request.Send ();
		});
	}
	
	public void btnAdClick(){
		if (rawImage.gameObject.activeSelf){
			if (currentAdUri!=null){
				if (currentAdUri.ToLower().StartsWith("http")){
					Application.OpenURL (currentAdUri);
				}
			}
		}
	}
	
}
