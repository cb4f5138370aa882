/*
 * Registers this settings category button with UiInput while it is enabled and makes it the
 * selected button when the pointer hovers over it. Selection is cleared on pointer exit or
 * disable, but only while this button is still the selected one. Selection changes and activation
 * go out as SendMessage calls to other components on the same GameObject. Use plays a click sound,
 * engages this category through OptionsMenu, then sends the deselect and click messages.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EsButton;

public class SettingsCategoryButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IButton
{
    public GameObject MyPanel, EngagedGraphic, text, EngagedText;

    private RectTransform m_rectTransform;


    public ButtonNavigationFiler NavigationFilter => ButtonNavigationFiler.Both;


    /// <summary>
    /// Looks up the RectTransform on first access and caches it for later calls.
    /// </summary>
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

    private void OnEnable()
    {
        UiInput.Register(this);
    }

    private void OnDisable()
    {
        // Clears the selection only if it still points here, so a button that took the selection
        // since then keeps it.
        if (UiInput.Selected == (IButton)this)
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
        if (UiInput.Selected == (IButton)this)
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
        OptionsMenu.EngageCategory(this);
        // Shrinks the button back before the click message is sent, since engaging the category
        // moves attention away from it.
        OnDeselected();
        SendMessage("OnButtonClicked", SendMessageOptions.DontRequireReceiver);
    }
}
