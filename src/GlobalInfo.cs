/*
 * Holds the app language and one shared XmlLocalization that every translate call uses.
 * setLanguage loads a dictionary text asset from Resources for English or German and passes its
 * text to the translator. Polish, the source language, loads nothing and drops the current
 * dictionary, so translate returns each text as it is.
 */
using UnityEngine;

public static class GlobalInfo
{	
	public enum AppLanguageType {PL=0,EN,DE}
	private static AppLanguageType app_language = AppLanguageType.PL;
	private static XmlLocalization translator = new XmlLocalization();

	public static void setLanguage(AppLanguageType lang) {
		app_language = lang;
		Debug.Log("Picked lang "+getLanguageAsString());
		TextAsset xml_file = null;
		switch (lang) {
		case AppLanguageType.PL:
			translator = new XmlLocalization();
			break;
		case AppLanguageType.EN:
			xml_file = Resources.Load("Languages/english") as TextAsset;
			break;
		case AppLanguageType.DE:
			xml_file = Resources.Load("Languages/deutch") as TextAsset;
			break;
		}
		// If the asset is missing, the language value still changes but the dictionary stays as it
		// was.
		if (xml_file!=null) {
			Debug.Log("setting dictionary: "+xml_file.text);
			setDictionary(xml_file.text);
		}
	}
	public static AppLanguageType getLanguage() {
		return app_language;
	}
	public static string getLanguageAsString() {
		switch (app_language) {
		case AppLanguageType.PL:
			return "pl"; 
		case AppLanguageType.EN:
			return "en";
		case AppLanguageType.DE:
			return "de";
		default:
			return "pl";
		}
	}
	public static string translate(string text) {
		return translator.translate(text);
	}
	public static void setDictionary(string xml) {
		translator.loadDictionary(xml);
	}
	public static void saveDictionary(string path) {
		translator.saveDictionary(path);
	}
}
