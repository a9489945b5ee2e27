using System.Text.RegularExpressions;

/// <summary>
/// Removes HTML tags from text, e.g. "<b>New</b> words" becomes "New words".
/// </summary>
public class HtmlRemoval {

	static Regex htmlRegex = new Regex ("<.*?>", RegexOptions.Compiled | RegexOptions.Singleline);

	public static string StripTagsRegexCompiled (string source) {
		return htmlRegex.Replace (source, string.Empty);
	}
}
