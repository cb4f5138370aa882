/*
 * A selectable placeholder that exists only for pad navigation. It joins UiInput's registry while
 * enabled and takes the mouse hover as a selection outside Xmode. While it is selected,
 * PaintingsSelected is true, and select and deselect are forwarded as messages to sibling
 * components. Using it does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class XmodePaintingDummy : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, EsButton.IButton
{
    public EsButton.ButtonNavigationFiler NavigationFilter {
        get { return EsButton.ButtonNavigationFiler.Xmode; }
    }
    
    private RectTransform m_rectTransform;
    public RectTransform rectTransform {
        get {
            if (m_rectTransform == null)
            {
                m_rectTransform = GetComponent<RectTransform>();
            }
            return m_rectTransform;
        }
    }

    public static bool PaintingsSelected = false;
    void OnEnable()
    {
        // Resets the shared flag whenever an instance is enabled.
        PaintingsSelected = false;
        UiInput.Register(this);
    }

    void OnDisable()
    {
        // Clears the selection before leaving the registry, so UiInput never holds an unregistered
        // button.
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
        // Components on this GameObject can react to selection without referencing this class, and
        // a missing receiver is not an error.
        SendMessage("OnButtonSelected", SendMessageOptions.DontRequireReceiver);
        PaintingsSelected = true;
    }

    public void OnDeselected()
    {
        SendMessage("OnButtonDeselected", SendMessageOptions.DontRequireReceiver);
        PaintingsSelected = false;
    }

    void OnDestroy()
    {
        // Clears whatever is selected, not only this instance.
        UiInput.Selected = null;
    }

    public void Use()
    {
    }
}
