/*
 * Menu button that opens or closes a custom window. It registers with UiInput while enabled,
 * becomes the selection on pointer hover, forwards selection and click events to sibling
 * components by message, and on Use shows or hides the target window.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomWindowButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, EsButton.IButton
{
	public CustomWindowButton.ACTION Action;

	public GameObject CustomWindow;

	private RectTransform m_rectTransform;

	public EsButton.ButtonNavigationFiler NavigationFilter
	{
		get
		{
			return EsButton.ButtonNavigationFiler.Both;
		}
	}

	public RectTransform rectTransform
	{
		get
		{
			// Looked up once, then cached.
			if (this.m_rectTransform == null)
			{
				this.m_rectTransform = base.GetComponent<RectTransform>();
			}
			return this.m_rectTransform;
		}
	}

	private void OnEnable()
	{
		UiInput.Register(this);
	}

	private void OnDisable()
	{
		// Clears the selection first so UiInput is not left pointing at a disabled button.
		if (UiInput.Selected == this)
		{
			UiInput.Selected = null;
		}
		UiInput.Unregister(this);
	}

	public void OnPointerEnter(PointerEventData data)
	{
		// Hover selects only while EsInput.Xmode is false.
		if (!EsInput.Xmode)
		{
			UiInput.Selected = this;
		}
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
		base.SendMessage("OnButtonSelected", SendMessageOptions.DontRequireReceiver);
	}

	public void OnDeselected()
	{
		base.SendMessage("OnButtonDeselected", SendMessageOptions.DontRequireReceiver);
	}

	public void Use()
	{
		AudioManager.Play("Menu_Recipe");
		base.SendMessage("OnButtonClicked", SendMessageOptions.DontRequireReceiver);
		// Open activates the window; Close deactivates it.
		this.CustomWindow.SetActive(this.Action == CustomWindowButton.ACTION.Open);
	}

	public enum ACTION
	{
		Open,
		Close
	}
}
