/*
 * Each time the object is enabled, sets a sibling UI Text, TextMeshProUGUI or TextMeshPro
 * component's text from a translation ID, then applies the language's font.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeTextOnEnable : MonoBehaviour
{

	public string LocalizationID;
	public string AppendTextID;
	public bool ScaleFontSmallerForRussian;
	private Text text;
	private TMPro.TextMeshProUGUI textMesh;
	private TMPro.TextMeshPro textMesh3d;

	void Awake()
	{
		text = GetComponent<Text>();
		textMesh = GetComponent<TMPro.TextMeshProUGUI>();
		textMesh3d = GetComponent<TMPro.TextMeshPro>();
	}

	void OnEnable()
	{
		string newText= Localization.GetTranslation(LocalizationID);
		// Placeholders are expanded before the appended text is added, so {newline}, {tab} and
		// name tags inside the AppendTextID translation stay literal.
		newText = newText.Replace("{newline}", System.Environment.NewLine);
		newText = newText.Replace("{tab}", "\t");

		newText = newText.Replace("[player name]", GameManager.SaveName); //< So general beginning dialogue has these overrides

		if (!string.IsNullOrEmpty(PilotQuest.AirBalloonName))
		{
			// The balloon name is itself looked up as a translation ID.
			newText = newText.Replace("[balloon name]", Localization.GetTranslation(PilotQuest.AirBalloonName));
		}
		
		if (!string.IsNullOrEmpty(AppendTextID))
			newText += " " + Localization.GetTranslation(AppendTextID);

		// Only the first component present, in this order, receives the text.
		if (text != null)
			text.text = newText;
		else if (textMesh != null)
			textMesh.text = newText;
		else
			textMesh3d.text = newText;

		Localization.ReplaceFont(text, textMesh, textMesh3d, ScaleFontSmallerForRussian);
	}
}
