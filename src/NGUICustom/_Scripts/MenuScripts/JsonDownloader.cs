using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MiniJSON;

/**
 * Fetches the versions, cross-promo and news files of Tweakables' links.
 * Nothing is downloaded: each file is looked up by the link's last path part in `folder`
 * (null: nothing is fetched).
 **/
public class JsonDownloader : MonoBehaviour
{
	private const string JD_CROSS_PROMO_SHOWN_KEY = "crossPromoShown";

	// Local folder standing for the download server; set by the host.
	public static string folder;

	private static JsonDownloader mInst;

	// The cross-promo file: { "id", "title", "content", "validateLink" }.
	public Dictionary<string, object> crossPromoDict;

	private bool shouldShowNewAppVersion;

	private bool shouldShowCrossPromo;

	public static JsonDownloader instance
	{
		get
		{
			if (mInst == null)
			{
				mInst = FindObjectOfType(typeof(JsonDownloader)) as JsonDownloader;
				if (mInst == null)
				{
					GameObject go = new GameObject("JsonDownloader");
					DontDestroyOnLoad(go);
					mInst = go.AddComponent<JsonDownloader>();
				}
			}
			return mInst;
		}
	}

	void Awake()
	{
		if (mInst == null || mInst == this)
		{
			mInst = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void Start()
	{
		StartCoroutine(Download());
	}

	private IEnumerator Download()
	{
		yield return null;
		string versions = Fetch(Tweakables.versionsFileLink);
		if (versions != null)
		{
			// { "version": "1.1" }: the latest version in the store.
			Dictionary<string, object> versionsDict = (Dictionary<string, object>)Json.Deserialize(versions);
			Version latest;
			Version current;
			if (Version.TryParse((string)versionsDict["version"], out latest) &&
			    Version.TryParse(BuildVersion.GetInstance().GetVersionString(false), out current))
			{
				shouldShowNewAppVersion = latest > current;
			}
		}

		yield return null;
		string crossPromo = Fetch(Tweakables.crossPromoFileLink);
		if (crossPromo != null)
		{
			crossPromoDict = (Dictionary<string, object>)Json.Deserialize(crossPromo);
			string id = crossPromoDict.ContainsKey("id") ? (string)crossPromoDict["id"] : string.Empty;
			shouldShowCrossPromo = crossPromoDict.ContainsKey("validateLink") &&
				PlayerPrefs.GetString(JD_CROSS_PROMO_SHOWN_KEY, string.Empty) != id;
		}

		yield return null;
		string news = Fetch(Tweakables.newsFileLink);
		if (news != null)
		{
			Dictionary<string, object> newsDict = (Dictionary<string, object>)Json.Deserialize(news);
			PlayerParameters.getInstance().SetNews(GetLocalizedNews(newsDict));
			// The news follow a change of language.
			ForeignFontManager.instance.LanguageChanged += delegate { PlayerParameters.getInstance().SetNews(GetLocalizedNews(newsDict)); };
		}
	}

	/**
	 * News file: { "<language>": [ "news", ... ] }; the current language's news, else English's,
	 * joined with Tweakables.newsSeparator.
	 **/
	private string GetLocalizedNews(Dictionary<string, object> newsDict)
	{
		string language = Localization.instance.currentLanguage;
		if (language == null || !newsDict.ContainsKey(language))
		{
			language = "English";
		}
		if (!newsDict.ContainsKey(language))
		{
			return string.Empty;
		}

		List<string> newsList = new List<string>();
		foreach (object item in (List<object>)newsDict[language])
		{
			newsList.Add((string)item);
		}
		return string.Join(Tweakables.newsSeparator, newsList.ToArray());
	}

	/**
	 * The content of the file a link names, or null.
	 **/
	private static string Fetch(string link)
	{
		if (folder == null)
		{
			return null;
		}
		string path = Path.Combine(folder, link.Substring(link.LastIndexOf('/') + 1));
		if (!File.Exists(path))
		{
			Debug.Log("JsonDownloader: nothing at " + path);
			return null;
		}
		return File.ReadAllText(path);
	}

	/**
	 * Pop-ups wait for the main menu.
	 **/
	void Update()
	{
		if (!shouldShowNewAppVersion && !shouldShowCrossPromo)
		{
			return;
		}
		MenuManager menuManager = MenuManager.getInstance();
		if (menuManager.menuState != MenuManager.EMenuState.MainMenuScene || menuManager.frontendSceneManager == null)
		{
			return;
		}

		if (Tweakables.useExternalLinks)
		{
			if (shouldShowNewAppVersion)
			{
				menuManager.OpenPopUp(PopUpMainPanel.EPopUpType.NewAppVersion);
			}
			if (shouldShowCrossPromo)
			{
				menuManager.OpenPopUp(PopUpMainPanel.EPopUpType.CrossPromo);
				PlayerPrefs.SetString(JD_CROSS_PROMO_SHOWN_KEY, crossPromoDict.ContainsKey("id") ? (string)crossPromoDict["id"] : string.Empty);
			}
		}
		shouldShowNewAppVersion = false;
		shouldShowCrossPromo = false;
	}
}
