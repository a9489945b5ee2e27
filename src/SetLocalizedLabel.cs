/*
 * Keeps a UI Text showing the localized string for localizedKey, filling it at Start and again on
 * every language change.
 */
using UnityEngine;
using UnityEngine.UI;

using SmartLocalization;

[AddComponentMenu("SmartLocalization/SetLocalizedUILabel")]
public class SetLocalizedLabel : MonoBehaviour
{
		private Text uiLabel;

		public string localizedKey = "INSERT_KEY_HERE";
	
		void Awake ()
		{
				uiLabel = GetComponent<Text> (); 
		}

		void Start ()
		{
				//Register the language change in the language manager.
				LanguageManager languageManager = LanguageManager.Instance;
				// Subscribing in Start, after Awake has cached the Text, lets the handler write to
				// uiLabel. OnDestroy removes the handler so a destroyed label is not called.
				languageManager.OnChangeLanguage += OnChangeLanguage;
		
				OnChangeLanguage( languageManager );
		}
	
		void OnDestroy ()
		{
				// The check avoids touching the manager during shutdown when it is already gone.
				if (LanguageManager.HasInstance) {
						LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
				}
		}
	
		//Change the text when the language are changed.
		public void OnChangeLanguage (LanguageManager thisLanguageManager)
		{
				uiLabel.text = LanguageManager.Instance.GetTextValue (localizedKey);
		}
}
