/*
 * Loads display strings for the device language from an XML resource under Xml/String into a list
 * keyed by string id. Korean and Japanese get their own files and every other language falls back
 * to English. Each ID element starts a record, and a following Text element sets that record's
 * text.
 */
using System;
using System.Xml;
using UnityEngine;
using System.IO;

public class StringTable
{
	public Evdanix.ListEx<string, StringData> list = new Evdanix.ListEx<string, StringData>();


	public bool Init()
	{
		string language;
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Korean	: language = "Korean";		break;
			case SystemLanguage.Japanese: language = "Japanese";	break;
			default						: language = "English";		break;
		}


		string text = string.Empty;

		TextAsset textAsset = Resources.Load(string.Format("Xml/String/{0}", language)) as TextAsset;
		if( textAsset == null )
		{
			return false;
		}

		text = textAsset.text;
		
		this.list.Clear();

		StringData stringData = null;

		XmlTextReader xmlTextReader = new XmlTextReader(new StringReader(text));
		while( xmlTextReader.Read() )
		{
			switch( xmlTextReader.Name )
			{
				case "ID":		stringData = new StringData();
								stringData.stringId = xmlTextReader.ReadString();

								this.list.Add(stringData.stringId, stringData);
								break;

				// A literal backslash-n becomes a newline and double brackets become angle
				// brackets, so "[[b]]Hi[[/b]]\nBye" yields "<b>Hi</b>", a line break, then "Bye".
				case "Text":	stringData.text = xmlTextReader.ReadString().Replace("\\n", "\n").Replace("[[", "<").Replace("]]", ">");
								break;
			}
		}

		return true;
	}


	public class StringData
	{
		public string stringId { get; internal set; }
		public string text { get; internal set; }
	}
}
