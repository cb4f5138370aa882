/*
 * Mouse-and-keyboard scroll arrow for the painting menu. Hovering selects it and raises
 * EsInput.overPaintingScrollButton, leaving lowers the flag, and using it plays a click and calls
 * PaintingManager.Scroll with the inspector-set Direction.
 */
using Quarirex;
using EsButton;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;

public class PaintingMenuScrollButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, EsButton.IButton
{
    /// <summary>
    /// Passed to PaintingManager.Scroll unchanged.
    /// </summary>
    public int Direction;

    RectTransform m_rectTransform;
    public RectTransform rectTransform { get { if (m_rectTransform == null) { m_rectTransform = GetComponent<RectTransform>(); } return m_rectTransform; } }
    public ButtonNavigationFiler NavigationFilter { get { return ButtonNavigationFiler.MouseAndKeyboard; } }


    void OnEnable()
    {
        UiInput.Register(this);
    }

    void OnDisable()
    {
        if (UiInput.Selected == this) { UiInput.Selected = null; }
        UiInput.Unregister(this);
    }

    public void OnPointerEnter(PointerEventData data)
    {
        UiInput.Selected = this;
        // Set together with the selection and cleared on pointer exit.
        EsInput.overPaintingScrollButton = true;
    }

    public void OnPointerExit(PointerEventData data)
    {
        if (UiInput.Selected == this) { UiInput.Selected = null; }
        EsInput.overPaintingScrollButton = false;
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

        PaintingManager.Scroll(Direction);
    }
}
