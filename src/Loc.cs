/*
 * Looks up localized text by key, returning the key between !* and *! when no value exists.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class Loc {

	public static string Str(string str) {

		LanguageManager languageManager = LanguageManager.Instance;

		string value = languageManager.GetTextValue (str);

		if (value == null)
			return "!*" + str + "*!";
		return value;
	}

}
