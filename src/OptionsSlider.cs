/*
 * Provides a settings slider that joins UiInput navigation like the checkbox and maps its value to
 * one kind of setting chosen by textFill. GetPref sets the range and value from PlayerPrefs, the
 * quality level, the language list or the screen resolutions, then FillText labels the value.
 * ApplyPref writes the value back to PlayerPrefs or applies it to quality, language or resolution.
 * Use does nothing, because the value changes by dragging or by the options menu's gamepad
 * stepping.
 */
using UnityEngine;
using EsButton;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class OptionsSlider : MonoBehaviour , IPointerEnterHandler, IPointerExitHandler, EsButton.IButton, IOptionsEntry
{
	public string PlayerPrefKey;
	public Slider slider;
	public Text ValueText;

	public TextFillType textFill;
	public enum TextFillType 
	{
		Default,
		GraphicsQuality,
		Language,
		AA,
		Resolution
	} 
	/// <summary>
	/// These labels are indexed by the slider value, which must stay within their lengths (0–4 and
	/// 0–2); this code sets no maxValue for these two types.
	/// </summary>
	string[] GraphicsQualityStrings = new string[]{"Lowest", "Low", "Medium", "High", "Highest"};
	string[] AntialiasingStrings = new string[]{"None", "SMAA", "TAA"};

	RectTransform m_rectTransform;
	public RectTransform rectTransform
	{
		get
		{
			if (m_rectTransform == null)
			{
				m_rectTransform = GetComponent<RectTransform>();
			}
			return m_rectTransform;
		}
	}

    public EsButton.ButtonNavigationFiler NavigationFilter
	{
		get {return EsButton.ButtonNavigationFiler.Both;}
	}


	void OnEnable()
	{
		UiInput.Register(this);
	}

	void OnDisable()
	{
		if (UiInput.Selected == this)
		{
			UiInput.Selected = null;
		}

		UiInput.Unregister(this);
	}

	public void OnPointerEnter(PointerEventData data)
	{
		UiInput.Selected = this;
	}

	public void OnPointerExit(PointerEventData data)
	{
		if (UiInput.Selected == this)
		{
			UiInput.Selected = null;
		}
	}

	public void OnSelected()
	{
		SendMessage("OnButtonSelected", SendMessageOptions.DontRequireReceiver);
	}

	public void OnDeselected()
	{
		SendMessage("OnButtonDeselected", SendMessageOptions.DontRequireReceiver);
	}

    public void Use()
    {
        return;
    }

	public void FillText()
	{
        // The plain number is written first; each special type then replaces it with a label.
        ValueText.text = slider.value.ToString();
		if (textFill == TextFillType.GraphicsQuality)
        {
            var index = (int)slider.value;
            ValueText.text = GraphicsQualityStrings[index];
        }
        if (textFill == TextFillType.Language)
        {
            var langKey = Localization.GetLanguageAtIndex((int)slider.value);
            var langTrans = Localization.GetTranslation(langKey);
            // Shows the language key itself when its translation comes back null.
            ValueText.text = langTrans ?? langKey;
        }
        if (textFill == TextFillType.AA)
        {
            var index = (int)slider.value;
            ValueText.text = AntialiasingStrings[index];
        }
        if (textFill == TextFillType.Resolution)
        {
            var res = GetUniqueResolutions()[(int)slider.value];
            ValueText.text = res.width + " x " + res.height;
        }
    }

	public void GetPref()
	{
		if (PlayerPrefKey == "FoV")
		{
			// FoV is shown at 4/3 of its stored value and stored at 0.75 of the shown one. For
			// example, a stored 60 shows as 80, and applying 80 stores (int)(80 × 0.75) = 60; the
			// cast truncates, so 81 also stores 60.
			slider.value = PlayerPrefs.GetInt(PlayerPrefKey) * 1.3333334f;
		}
		else if (textFill == TextFillType.Default || textFill == TextFillType.AA)
		{
			slider.value = PlayerPrefs.GetInt(PlayerPrefKey);
		}
		if (textFill == TextFillType.GraphicsQuality)
		{
			// Reads the live quality level, not PlayerPrefs.
			slider.value = QualitySettings.GetQualityLevel();
		}
		if (textFill == TextFillType.Language)
		{
            // maxValue is set before value so the new value isn't clamped to the old maximum.
            slider.maxValue = Localization.GetLanguages().Length - 1;
			slider.value = Localization.GetIndexOfCurrentLanguage();
		}
        if (textFill == TextFillType.Resolution)
        {
            slider.maxValue = GetUniqueResolutions().Count - 1;
            slider.value = GetResolutionIndex();
        }
        FillText();
    }

	public void ApplyPref()
	{
		if (textFill == TextFillType.Default && PlayerPrefKey == "FoV")
		{
			PlayerPrefs.SetInt(PlayerPrefKey, (int)(slider.value * 0.75f));
		}
		else if (textFill == TextFillType.Default || textFill == TextFillType.AA)
		{
			PlayerPrefs.SetInt(PlayerPrefKey, (int)slider.value);
		}
		if (textFill == TextFillType.GraphicsQuality)
		{
			// The second argument also applies the level's expensive changes. Hex objects in the
			// scene then refresh their shadow modes for the new level, and each Hex is flagged for
			// an update on its next check.
			QualitySettings.SetQualityLevel((int)slider.value, true);

			foreach (var item in FindObjectsOfType<HexMember>())
			{
				item.SetShadowModeByQualityLevel();
			}

			foreach (var item in FindObjectsOfType<Hex>())
			{
				item.SetShadowModeByQualityLevel();
				item.ForceUpdateNextCheck = true;
			}
		}
		if (textFill == TextFillType.Language)
		{
			// Compared before SetString overwrites the stored key, so ManualLanguage is set only
			// when the chosen language actually differs.
			if (PlayerPrefs.GetString(PlayerPrefKey) != Localization.GetLanguageAtIndex((int)slider.value))
			{
				PlayerPrefs.SetInt("ManualLanguage", 1);
			}
			PlayerPrefs.SetString(PlayerPrefKey, Localization.GetLanguageAtIndex((int)slider.value));
		}
		if (textFill == TextFillType.Resolution)
		{
			var res = GetUniqueResolutions()[(int)slider.value];
			// Always full screen, at the refresh rate of the first listed entry with that size.
			Screen.SetResolution(res.width, res.height, true, res.refreshRate);
		}
	}

	List<Resolution> GetUniqueResolutions()
	{
		// Keeps the first entry for each width and height in Screen.resolutions order; for
		// example, 1920×1080 at two refresh rates keeps only the one listed first. GetPref,
		// FillText and ApplyPref each rebuild this list, so their indices agree while the
		// resolution list stays unchanged.
		var list = new List<Resolution>();
		foreach (var res in Screen.resolutions)
		{
			var goAhead = true;
			foreach (var item in list)
			{
				if (res.width == item.width && res.height == item.height) 
				{
					goAhead = false;
					break;
				}
			}
			if (goAhead) list.Add(res);
		}

		return list;
	}

	int GetResolutionIndex()
	{
		var list = GetUniqueResolutions();
		
		for (int i = 0; i < list.Count; i ++)
		{
			if (list[i].width == Screen.currentResolution.width &&
			    list[i].height == Screen.currentResolution.height)
			{
				return i;
			}
		}

		// Returned when no listed size matches the current resolution.
		return -1;
	}
}
