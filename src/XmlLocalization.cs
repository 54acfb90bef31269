using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Security;

public class XmlLocalization {
	//Raw XML text of the loaded dictionary
	string localization_xml;
	XmlDocument xmldoc;
	XmlReader xmlread;
	//Hashmap for dictionaries
	Dictionary<string, string> translator;
	public XmlLocalization(){
		Debug.Log ("empty constructor");
	}
	/**
	* Constructor that loads the dictionary from the given XML text
	*/
	public XmlLocalization(string xml_text){
		loadDictionary (xml_text);
		Debug.Log ("loading constructor");
	}
	
	private void parseXml(string xml_text){
		translator = new Dictionary<string, string> ();
	
		Debug.Log ("Start parsing");
		XmlNodeList nodeList = xmldoc.GetElementsByTagName("msg");
		Debug.Log ("Found nodes: "+nodeList.Count);
		foreach (XmlNode node in nodeList) {
			// recorremos los nodos hijos
			string src = string.Empty;
			string tr = string.Empty;
			foreach (XmlNode nodechild in node.ChildNodes) {
				switch (nodechild.Name) {
				case "src":
					src = nodechild.InnerText;
					break;
				case "tr":
					tr = nodechild.InnerText;
					break;
				default:
					break;
				}
			}

			if(src != string.Empty && tr != string.Empty)
			{
				translator[src] = tr;
			}
		}
	}

	public void loadDictionary(string xml_text)
	{
		Debug.Log ("load Dictionary");
		localization_xml = xml_text;
		xmldoc = new XmlDocument ();
		xmldoc.XmlResolver = null;
		xmldoc.LoadXml(xml_text);
		parseXml (xml_text);
	}

	public void saveDictionary(string path)
	{
		StreamWriter writer = new StreamWriter(path, true);
		try
		{
			writer.WriteLine("<localization>");
			foreach (KeyValuePair<string, string> text_pair in translator)
			{
				writer.WriteLine("<msg><src>" + SecurityElement.Escape(text_pair.Key) + "</src><tr>" + SecurityElement.Escape(text_pair.Value) + "</tr></msg>");
			}
			writer.WriteLine("</localization>");
		}
		finally
		{
			writer.Close();
		}
	}

	public string translate(string to_translate)
	{
		//We check if the dictionary is setup and the requested text to be translated is on it
		if(translator != null && translator.ContainsKey(to_translate))
		{
			//We return that translation
			return translator[to_translate];
		}
		//If is not an pair, or is not setup the dictionary yet, then we return the same text
		return to_translate;
	}

	public string getLocalizationFile()
	{
		return localization_xml;
	}
}
