/*
 * Adds UILabel helpers. Each one first switches the label to the current language's font from
 * LanguageManager, then sets its text to the localized value for a key, optionally passed through
 * String.Format with the given arguments.
 */
using System;

public static class ExtensionMethods
{
	public static void SetLocalizedText(this UILabel label, string key)
	{
	    label.SetLocalizationFont();
        label.text = LanguageManager.Instance.getValue(key);
	}
	
	public static void SetLocalizedText(this UILabel label, string key, params object[] pars){
        label.SetLocalizationFont();
        label.text =String.Format(LanguageManager.Instance.getValue(key),pars);
	}
	
	public static void SetLocalizationFont(this UILabel label){
		
		UIFont font = LanguageManager.Instance.GetFont();
		if(label.font != font)
		{
			label.font = font;
		}
		
	}
	
}
