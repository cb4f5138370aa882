/*
 * Deactivates its own GameObject at start when the language preference is English.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationActivation : MonoBehaviour {

	void Start ()
	{
		if (PlayerPrefs.GetString("Language") == "English")
			gameObject.SetActive(false);
	}
}
