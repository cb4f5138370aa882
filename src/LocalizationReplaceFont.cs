/*
 * Each time it is enabled, applies the current language's font to whichever Text or TextMeshPro
 * components share its GameObject, unless a LocalizeTextOnEnable sits on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationReplaceFont : MonoBehaviour {

	private Text text;
	private TMPro.TextMeshProUGUI textMesh;
	private TMPro.TextMeshPro threeDTextMesh;
	private LocalizeTextOnEnable locOnEnable;

	void Awake()
	{
		text = GetComponent<Text>();
		textMesh = GetComponent<TMPro.TextMeshProUGUI>();
		threeDTextMesh = GetComponent<TMPro.TextMeshPro>();
		locOnEnable = GetComponent<LocalizeTextOnEnable>();
	}

	void OnEnable()
	{
		// LocalizeTextOnEnable already replaces the font
		if (locOnEnable != null)
			return;

		Localization.ReplaceFont(text, textMesh, threeDTextMesh);
	}
}
