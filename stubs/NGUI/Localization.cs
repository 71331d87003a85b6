// Stand-in for NGUI's Localization: reads Resources/Localization.txt (CSV: KEY,<language>,...; one row per key), keeps the
// language in PlayerPrefs "Language" (default "English"); Get returns the key itself when no translation is found.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string mLanguage;
	static string[] mHeader;
	static Dictionary<string, string[]> mDictionary;

	public static string language
	{
		get
		{
			if (string.IsNullOrEmpty(mLanguage)) mLanguage = PlayerPrefs.GetString("Language", "English");
			return mLanguage;
		}
		set
		{
			mLanguage = value;
			PlayerPrefs.SetString("Language", value);
		}
	}

	public static string Get(string key)
	{
		if (mDictionary == null) Load();
		int index = System.Array.IndexOf(mHeader, language) - 1;
		string[] vals;
		if (index >= 0 && mDictionary.TryGetValue(key, out vals) && index < vals.Length) return vals[index];
		return key;
	}

	static void Load()
	{
		mDictionary = new Dictionary<string, string[]>();
		var rows = ReadCSV(Resources.Load<TextAsset>("Localization").text);
		mHeader = rows[0].ToArray();
		for (int i = 1; i < rows.Count; i++)
			if (rows[i][0] != "") mDictionary[rows[i][0]] = rows[i].GetRange(1, rows[i].Count - 1).ToArray();
	}

	static List<List<string>> ReadCSV(string text)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var sb = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') sb.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') sb.Append(text[++i]);
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',' || c == '\n')
			{
				row.Add(sb.ToString());
				sb.Clear();
				if (c == '\n')
				{
					rows.Add(row);
					row = new List<string>();
				}
			}
			else if (c != '\r') sb.Append(c);
		}
		row.Add(sb.ToString());
		rows.Add(row);
		return rows;
	}
}
