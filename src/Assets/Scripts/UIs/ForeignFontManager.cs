/*
 * Chooses the NGUI font for the current localization language and keeps a single persistent
 * instance. Init decides whether the language needs a custom font and renders a test label to
 * check that its text shows. If not, it falls back to English. It then caches the chosen font and
 * a price font and saves the language to PlayerPrefs. UpdateAfterLanguageChange reruns Init and
 * raises LanguageChanged. UpdateFont arms a frame countdown that Update uses to refill the dynamic
 * font with the text of every label under each UIRoot.
 */
using UnityEngine;

public class ForeignFontManager : MonoBehaviour
{
	private static ForeignFontManager mInst;

	private SystemLanguage usedLanguage = SystemLanguage.English;

	private bool initialized;

	private int updateCounter = -1;

	public UIFont defaultFont;

	private UIFont usedFont;

	private UIFont realMoneyPriceFont;

	public bool ignoreNextLabel;

	public delegate void ForeignFontManagerEvent();

	public event ForeignFontManagerEvent LanguageChanged;

	public static ForeignFontManager instance
	{
		get
		{
			if (mInst == null)
			{
				// Reuses any instance already in the scene; otherwise creates a persistent
				// GameObject carrying one.
				mInst = Object.FindObjectOfType(typeof(ForeignFontManager)) as ForeignFontManager;
				if (mInst == null)
				{
					GameObject gameObject = new GameObject("ForeignFontManager");
					Object.DontDestroyOnLoad(gameObject);
					mInst = gameObject.AddComponent<ForeignFontManager>();
				}
			}
			return mInst;
		}
	}

	private void Awake()
	{
		// The first instance to wake claims the singleton; any later duplicate destroys its whole
		// GameObject.
		if (mInst == null || mInst == this)
		{
			mInst = this;
			Object.DontDestroyOnLoad(base.gameObject);
		}
		else
		{
			Object.Destroy(base.gameObject);
		}
	}

	public void Init()
	{
		if (!initialized)
		{
			string currentLanguage = Localization.instance.currentLanguage;
			if (DoesThisLanguageUseACustomFont(currentLanguage))
			{
				usedLanguage = Helper.GetSystemLanguage(currentLanguage);
				bool canShowLanguage = true;
				Object original = Resources.Load("UIRootLanguageTest");
				GameObject gameObject = (GameObject)Object.Instantiate(original);
				UILabel uILabel = gameObject.GetComponentInChildren<UILabel>();
				uILabel.text = Localization.instance.Get("main_menu_top_fighters");
				Transform parent = uILabel.transform.parent;
				Vector3 size = NGUIMath.CalculateRelativeWidgetBounds(parent).size;
				Vector3 localScale = uILabel.transform.localScale;
				// Zero width, or bounds equal to the label's own scale, are taken to mean the text
				// did not render, so localization is switched to English.
				if (size.x <= 0f || (size.x == localScale.x && size.y == localScale.y))
				{
					Localization.instance.currentLanguage = "English";
					usedLanguage = SystemLanguage.English;
					canShowLanguage = false;
				}
				NGUITools.Destroy(gameObject);
				if (canShowLanguage)
				{
					// UseSpecialFont compares references, so it is true only when usedFont is the
					// same object as realMoneyPriceFont, as when both come from LucidaSans50.
					usedFont = ((GameObject)Resources.Load("LucidaSans50", typeof(GameObject))).GetComponent<UIFont>();
				}
				else if (defaultFont != null)
				{
					usedFont = defaultFont;
				}
				else
				{
					usedFont = ((GameObject)Resources.Load("kim50", typeof(GameObject))).GetComponent<UIFont>();
				}
			}
			else
			{
				if (defaultFont != null)
				{
					usedFont = defaultFont;
				}
				else
				{
					usedFont = ((GameObject)Resources.Load("kim50", typeof(GameObject))).GetComponent<UIFont>();
				}
				usedLanguage = Helper.GetSystemLanguage(currentLanguage);
			}
			realMoneyPriceFont = ((GameObject)Resources.Load("LucidaSans50", typeof(GameObject))).GetComponent<UIFont>();
			initialized = true;
			// Saved after any fallback, so a failed render test stores English.
			PlayerPrefs.SetString("language", Localization.instance.currentLanguage);
		}
	}

	public bool DoesThisLanguageUseACustomFont(string languageName)
	{
		if (languageName.Equals("Chinese") || languageName.Equals("Japanese") || languageName.Equals("Korean") || languageName.Equals("Russian"))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Needs Init first: realMoneyPriceFont is null until Init sets it.
	/// </summary>
	public UIFont GetFontForLanguage(string languageName)
	{
		if (DoesThisLanguageUseACustomFont(languageName))
		{
			return realMoneyPriceFont;
		}
		return defaultFont;
	}

	public UIFont GetFont()
	{
		if (initialized)
		{
			return usedFont;
		}
		if (defaultFont != null)
		{
			return defaultFont;
		}
		return ((GameObject)Resources.Load("kim50", typeof(GameObject))).GetComponent<UIFont>();
	}

	public bool UseSpecialFont()
	{
		return usedFont == realMoneyPriceFont;
	}

	public Vector2 GetFontSizeMultiplier()
	{
		if (initialized)
		{
			// After a fallback usedLanguage is English, so the 0.8 scale applies only when a
			// custom-font language actually renders.
			switch (usedLanguage)
			{
			case SystemLanguage.Korean:
				return new Vector2(0.8f, 0.8f);
			case SystemLanguage.Russian:
				return new Vector2(0.8f, 0.8f);
			case SystemLanguage.Chinese:
				return new Vector2(0.8f, 0.8f);
			case SystemLanguage.Japanese:
				return new Vector2(0.8f, 0.8f);
			}
			return new Vector2(1f, 1f);
		}
		return new Vector2(1f, 1f);
	}

	public UIFont GetRealMoneyPriceFont()
	{
		return realMoneyPriceFont;
	}

	public void UpdateAfterLanguageChange()
	{
		// Clearing the flag forces Init to rerun; the event fires afterwards so listeners see the
		// new font.
		initialized = false;
		Init();
		if (this.LanguageChanged != null)
		{
			this.LanguageChanged();
		}
	}

	public void UpdateFont()
	{
		// ignoreNextLabel suppresses exactly one call, then clears itself.
		if (!ignoreNextLabel)
		{
			updateCounter = 15;
		}
		ignoreNextLabel = false;
	}

	private void Update()
	{
		if (!CouldHaveFontBug() || updateCounter <= 0)
		{
			return;
		}
		updateCounter--;
		// From 15, the glyph refresh runs when the counter reaches 10 and again at 0, that is on
		// the 5th and 15th armed frames.
		if (updateCounter != 10 && updateCounter > 0)
		{
			return;
		}
		// Clears cached glyph data before requesting characters so the font is rebuilt from the
		// collected label text.
		usedFont.dynamicFont.characterInfo = null;
		usedFont.MarkAsDirty();
		string text = string.Empty;
		UIRoot[] uiRoots = (UIRoot[])Object.FindObjectsOfType(typeof(UIRoot));
		UILabel[] componentsInChildren;
		foreach (UIRoot uIRoot in uiRoots)
		{
			componentsInChildren = uIRoot.GetComponentsInChildren<UILabel>();
			foreach (UILabel uILabel in componentsInChildren)
			{
				text += uILabel.text;
			}
		}
		// Digits are always requested, even when no label currently contains them.
		text += "0123456789";
		Debug.Log("Update font with characters: " + text);
		usedFont.dynamicFont.RequestCharactersInTexture(text);
	}

	public bool CouldHaveFontBug()
	{
		if (UseSpecialFont())
		{
			return true;
		}
		return false;
	}
}
