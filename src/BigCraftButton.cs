/*
 * The big craft button of the inventory screen. Use opens the crafting box (Expanded) or, when it
 * is open, closes it again. It is selectable through UiInput like the other menu buttons and
 * counts as a schematic button for selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BigCraftButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, EsButton.IButton
{
	public GameObject Expanded;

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
		if (UiInput.Selected == this)
		{
			UiInput.Selected = null;
		}
		UiInput.Unregister(this);
	}

	public void OnPointerEnter(PointerEventData data)
	{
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
		if (this.Expanded != null)
		{
			this.Expanded.SetActive(!this.Expanded.activeSelf);
		}
	}
}
