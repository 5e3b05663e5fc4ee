// Stand-in for NGUI's Localization: a kept singleton that reads one key=value text file per language
// from Resources/Languages; a missing key reads as the key itself.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInstance;

	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;
				if (mInstance == null)
				{
					GameObject go = new GameObject("_Localization");
					Object.DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	string mLanguage;
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	// Every language file found in Resources/Languages.
	public TextAsset[] languages
	{
		get
		{
			List<TextAsset> list = new List<TextAsset>();
			foreach (Object obj in Resources.LoadAll("Languages", typeof(TextAsset)))
			{
				TextAsset asset = obj as TextAsset;
				if (asset != null)
				{
					list.Add(asset);
				}
			}
			return list.ToArray();
		}
	}

	// The loaded language; at first the PlayerPrefs "language", else English.
	public string currentLanguage
	{
		get
		{
			if (mLanguage == null)
			{
				currentLanguage = PlayerPrefs.GetString("language", "English");
			}
			return mLanguage;
		}
		set
		{
			if (string.IsNullOrEmpty(value) || value == mLanguage)
			{
				return;
			}
			TextAsset asset = Resources.Load("Languages/" + value, typeof(TextAsset)) as TextAsset;
			if (asset == null)
			{
				Debug.LogWarning("Localization: no language file Languages/" + value);
				return;
			}
			mDictionary = Parse(asset.text);
			mLanguage = value;
		}
	}

	public string Get(string key)
	{
		if (mLanguage == null)
		{
			string unused = currentLanguage;
		}
		string val;
		if (key != null && mDictionary.TryGetValue(key, out val))
		{
			return val;
		}
		return key;
	}

	// One "key = value" pair a line; blank lines and "//" comments skipped; "\n" in a value is a new line.
	static Dictionary<string, string> Parse(string text)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		foreach (string rawLine in text.Split('\n'))
		{
			string line = rawLine.TrimEnd('\r');
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("//"))
			{
				continue;
			}
			int eq = line.IndexOf('=');
			if (eq <= 0)
			{
				continue;
			}
			string key = line.Substring(0, eq).Trim();
			string val = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			dict[key] = val;
		}
		return dict;
	}
}
