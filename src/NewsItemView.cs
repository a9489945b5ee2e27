/*
 * Shows one news item's date and title, and opens its url with Application.OpenURL when the item
 * is clicked or submitted through the UI event system.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NewsItemView : MonoBehaviour, ISubmitHandler, IPointerClickHandler {

	public Text labelDate;
	public Text labelDescription;

	private string actionLink;

	public void SetNewsItem(NewsFeedItem item) {
		labelDate.text = item.dateString;
		labelDescription.text = item.title;
		actionLink = item.url;
	}

	private void executeAction() {
		Application.OpenURL (actionLink);
	}

	public void OnPointerClick (PointerEventData eventData) {
		executeAction ();
	}

	public void OnSubmit (BaseEventData eventData) {
		executeAction ();
	}
}
