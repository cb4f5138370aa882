/*
 * Provides a settings checkbox for the custom UI navigation. It registers with UiInput while
 * enabled, becomes the selection on pointer hover and toggles its Check image when used. The
 * image's active state is the setting itself: GetPref loads it from an int PlayerPrefs key, and
 * ApplyPref writes it back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OptionsCheckbox : MonoBehaviour , IPointerEnterHandler, IPointerExitHandler, EsButton.IButton, IOptionsEntry
{
	public string PlayerPrefKey;
	public Image Check;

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
		// The selection is cleared before unregistering, so UiInput is never left holding a
		// disabled entry.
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
		// The selection is cleared only if this checkbox still holds it, so leaving after another
		// entry took focus keeps that entry selected.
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
		AudioManager.Play("button_click1");
		SendMessage("OnButtonClicked", SendMessageOptions.DontRequireReceiver);

		// Only the visible check changes here; PlayerPrefs is written later by ApplyPref.
		Check.gameObject.SetActive(!Check.gameObject.activeSelf);
	}

	public void GetPref()
	{
		Check.gameObject.SetActive(PlayerPrefs.GetInt(PlayerPrefKey).ToBool());
	}

	public void ApplyPref()
	{
		PlayerPrefs.SetInt(PlayerPrefKey, Check.gameObject.activeSelf.ToInt());
	}
}
