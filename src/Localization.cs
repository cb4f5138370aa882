/*
 * Loads a tab-separated translation table into a static dictionary keyed by string ID, and serves
 * text lookups and per-language font swaps to the rest of the scene. Each entry holds one text per
 * language column. Awake first writes the "Language" player preference and then builds the
 * dictionary. Lookups therefore depend on Awake having run, except in the editor outside play
 * mode, where GetTranslation rebuilds the table on every call. The row whose ID is "ID" acts as
 * the header: its texts are language names, and the current language's position in that row
 * selects the column for every lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using Steamworks;
using System.IO;
using System.Linq;
using UnityEngine.UI;

public class Localization : MonoBehaviour
{
	public TextAsset UniqueCharacterReference;
	public Font EnglishFont;
	public Font GermanFont;
	public Font ChineseFont;
	public Font RussianFont;
	public TMPro.TMP_FontAsset EnglishTextMeshFont;
	public TMPro.TMP_FontAsset GermanTextMeshFont;
	public TMPro.TMP_FontAsset ChineseTextMeshFont;
	public TMPro.TMP_FontAsset RussianTextMeshFont;

	public TextAsset LocalizationTableA;
	public TextAsset LocalizationTableB;
	public TextAsset MasterLocalizationTable;
	public List<Translation> ImportedTranslations;
	/// <summary>
	/// Shared by every static lookup and replaced wholesale on each rebuild. Values are the row's
	/// cells after the ID column, or, for the asset table, after the ID and the column next to it.
	/// </summary>
	public static Dictionary<string, string[]> TranslationDictionary;

	private static Localization m_instance;
	/// <summary>
	/// Finds the component lazily with FindObjectOfType and caches it. If none exists, it logs an
	/// error and returns null.
	/// </summary>
	public static Localization instance
	{
		get
		{
			// find single instance in scene
			if (m_instance == null)
				m_instance = FindObjectOfType<Localization>();

			// throw error if localization component does not exist
			if (m_instance == null)
				Debug.LogError("You need to put a Localization component in your scene");

			return m_instance;
		}
	}

	/// <summary>
	/// Serializable so Unity can store ImportedTranslations on the component. That list becomes the
	/// table when no file or asset yields any line containing a tab.
	/// </summary>
	[System.Serializable]
	public class Translation
	{
		public string ID;
		public string[] texts;

		public Translation(string ID, string[] texts)
		{
			this.ID = ID;
			this.texts = texts;
		}
	}

	void Awake()
	{
		// set new default language to main computer language
		if (SteamManager.Initialized)
		{
			// Matches substrings of the Steam language name, so any variant containing "chinese"
			// maps to Chinese, and unlisted languages fall to English. While Steam is initialized,
			// this replaces any saved choice on every launch.
			string loc = SteamApps.GetCurrentGameLanguage();
			if (loc.Contains("chinese"))
				PlayerPrefs.SetString("Language", "Chinese");
			else if (loc.Contains("german"))
				PlayerPrefs.SetString("Language", "German");
			else if (loc.Contains("french"))
				PlayerPrefs.SetString("Language", "French");
			else if (loc.Contains("russian"))
				PlayerPrefs.SetString("Language", "Russian");
			else
				PlayerPrefs.SetString("Language", "English");
		}
		else if (!PlayerPrefs.HasKey("Language"))
			PlayerPrefs.SetString("Language", "English");
		GenerateTranslationDictionary();
	}

	private void GenerateTranslationDictionary()
	{
		TranslationDictionary = new Dictionary<string, string[]>();

		string txtPathA = Application.dataPath + "/LocalizationTable.txt";
		string tsvPathA = Application.dataPath + "/LocalizationTable.tsv";

		// OSX marks text that came from the asset, whose rows are read with a different column
		// layout below.
		bool OSX = false;
		string tsv = string.Empty;
		//If a localization table is found in the data folder use it, if not use the master table asset
		if (System.IO.File.Exists(txtPathA))
			tsv = System.IO.File.ReadAllText(txtPathA);

		else if (System.IO.File.Exists(tsvPathA))
			tsv = System.IO.File.ReadAllText(tsvPathA);
		else if (MasterLocalizationTable != null)
		{
			tsv = MasterLocalizationTable.text;
			OSX = true;
		}

		//Generate Dictionary
		List<Translation> translations = new List<Translation>();
		List<int> lineNumbers = new List<int>();

		int line = 0;
		// Splits on CRLF or LF. Lines without a tab, blank ones included, are skipped but still
		// counted, so error messages cite the real source line.
		foreach (string l in tsv.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None))
		{
			line++;
			if (l.Contains("\t") == false)
            {
				continue;
            }
			string[] kvp = l.Split('\t');
			lineNumbers.Add(line);
			if (OSX)
			{
				// Asset rows drop the column after the ID and keep at most five texts. For
				// example, cells ID, x, a, b, c, d, e, f give texts a through e. File rows keep
				// every cell after the ID.
				translations.Add(new Translation(kvp[0], kvp.Skip(2).Take(5).ToArray()));

			}
			else
			{
				translations.Add(new Translation(kvp[0], kvp.Skip(1).ToArray()));
			}
		}

		// If no line had a tab, the inspector-set ImportedTranslations list is used instead.
		if (translations.Count == 0)
			translations = ImportedTranslations;

		int index = 0;
		foreach (Translation t in translations)
		{
			// File rows report their recorded line number. Imported entries have no recorded line,
			// so their one-based list position is used.
			int tLine = index < lineNumbers.Count ? lineNumbers[index] : index + 1;
			index++;
			// The first occurrence of an ID wins; later duplicates are logged and dropped.
			if (TranslationDictionary.ContainsKey(t.ID))
				Debug.LogError("Line " + tLine + ": " + t.ID + " is a duplicate ID");
			else
			{
				TranslationDictionary.Add(t.ID, t.texts);
			}
		}
	}

	/// <summary>
	/// Uses the same row parsing as the file path, without line tracking or the asset column
	/// layout. Text with no tab lines yields an empty table.
	/// </summary>
	public static Dictionary<string, string[]> TSVToDictionary(string tsv)
	{
		Dictionary<string, string[]> table = new Dictionary<string, string[]>();
		foreach (string l in tsv.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None))
		{
			if (l.Contains("\t") == false) continue;
			string[] kvp = l.Split('\t');
			if (table.ContainsKey(kvp[0]))
				Debug.LogError(kvp[0] + " is a duplicate ID");
			else
			{
				table.Add(kvp[0], kvp.Skip(1).ToArray());
			}
		}
		return table;
	}

	/// <summary>
	/// Reads ExtraStrings.txt from the data folder's Localization directory into the scene
	/// instance's ImportedTranslations. Those entries only take effect when
	/// GenerateTranslationDictionary finds no rows of its own. File.ReadAllText throws if the file
	/// is absent.
	/// </summary>
	public static void ImportTranslations()
    {
		List<Translation> translations = new List<Translation>();

		string assetsDataPath = Application.dataPath + "/Localization/";

		string fullTsvPath = File.ReadAllText(assetsDataPath + "/ExtraStrings.txt");
		foreach (string l in fullTsvPath.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None))
		{
			if (l.Contains("\t") == false) continue;
			string[] kvp = l.Split('\t');

			translations.Add(new Translation(kvp[0], kvp.Skip(1).ToArray()));
		}
		instance.ImportedTranslations = translations;
	}

	public static string GetTranslation(string id)
	{
		// In the editor outside play mode, Awake has not built the table, so it is rebuilt here.
		if(Application.isEditor && !Application.isPlaying)
		{
			instance.GenerateTranslationDictionary();
		}
		if (!TranslationDictionary.ContainsKey(id))
		{
			Debug.LogError(id + " contains no translation key.");
			return "NO TKEY";
		}
		// Falls back to the first text column when the current language's cell is null or empty.
		// For example, a German cell left blank shows the first column's text.
		int index = GetIndexOfCurrentLanguage();
		string text = TranslationDictionary[id][index];
		if (string.IsNullOrEmpty(text))
		{
			return TranslationDictionary[id][0];
		}
		return text;
	}
	public static string GetCurrentLanguage()
	{
		return PlayerPrefs.GetString("Language");
	}

	public static string[] GetLanguages()
	{
		return TranslationDictionary["ID"];
	}
	
	/// <summary>
	/// Looks up the current language name in the "ID" header row. For example, a header of English,
	/// German, French gives index 1 for German. A name missing from the header gives -1.
	/// </summary>
	public static int GetIndexOfCurrentLanguage()
	{
		if (Application.isEditor && !Application.isPlaying) // Since we declare ID as the master language we need to zero out pref in editor
			PlayerPrefs.SetString("Language", "English");
		
		if(TranslationDictionary["ID"] == null)
			Debug.Log("TIS NULL");
		return System.Array.IndexOf(TranslationDictionary["ID"], PlayerPrefs.GetString("Language"));
	}

	public static string GetLanguageAtIndex(int index)
	{
		return TranslationDictionary["ID"][index];
	}

	/// <summary>
	/// Only English restores the English font, and only on text whose current font name contains
	/// "Phil". Russian UI Text keeps a "Phil" font. The 0.9 shrink is made only when the Russian font
	/// is first set, so repeated calls keep the size.
	/// </summary>
	public static void ReplaceFont(Text text, TMPro.TextMeshProUGUI textMesh, TMPro.TextMeshPro threeDTextMesh = null, bool scaleFontSmallerForRussian = false)
	{
		string lang = GetCurrentLanguage();

		// Each target is handled on its own, so any mix of null arguments is accepted. A language
		// with no branch leaves the font unchanged.
		if (text != null)
		{
			if (instance.EnglishFont != null && lang == "English")
			{
				if (text.font.name.Contains("Phil"))
					text.font = instance.EnglishFont;
			}

			else if (lang == "Chinese")
				text.font = instance.ChineseFont;
			
			else if (lang == "German" || lang == "French")
				text.font = instance.GermanFont;

			else if (lang == "Russian" && !text.font.name.Contains("Phil"))
			{
				// Comparing against the Russian font keeps the shrink to the first swap. For
				// example, size 30 becomes 27.
				if (scaleFontSmallerForRussian && text.font != instance.RussianFont)
					text.fontSize = Mathf.RoundToInt(text.fontSize * 0.9f);

				text.font = instance.RussianFont;
			}
		}

		if (textMesh != null)
		{
			// The TextMeshPro branches mirror the UI Text ones, except that Russian is applied
			// whatever the current font's name.
			if (instance.EnglishTextMeshFont != null && lang == "English")
			{
				if (textMesh.font.name.Contains("Phil"))
					textMesh.font = instance.EnglishTextMeshFont;
			}

			else if (lang == "Chinese")
				textMesh.font = instance.ChineseTextMeshFont;

			else if (lang == "German" || lang == "French")
				textMesh.font = instance.GermanTextMeshFont;

			else if (lang == "Russian")
			{
				if (scaleFontSmallerForRussian && textMesh.font != instance.RussianTextMeshFont)
					textMesh.fontSize = Mathf.RoundToInt(textMesh.fontSize * 0.9f);

				textMesh.font = instance.RussianTextMeshFont;
			}
		}

		if (threeDTextMesh != null)
		{
			if (instance.EnglishTextMeshFont != null && lang == "English")
			{
				if (threeDTextMesh.font.name.Contains("Phil"))
					threeDTextMesh.font = instance.EnglishTextMeshFont;
			}

			else if (lang == "Chinese")
				threeDTextMesh.font = instance.ChineseTextMeshFont;

			else if (lang == "German" || lang == "French")
				threeDTextMesh.font = instance.GermanTextMeshFont;

			else if (lang == "Russian")
			{
				if (scaleFontSmallerForRussian && threeDTextMesh.font != instance.RussianTextMeshFont)
					threeDTextMesh.fontSize = Mathf.RoundToInt(threeDTextMesh.fontSize * 0.9f);

				threeDTextMesh.font = instance.RussianTextMeshFont;
			}
		}
	}
}
