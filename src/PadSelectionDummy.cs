/*
 * Pad-only placeholder that registers with UiInput and, as soon as it is selected, passes the
 * selection on to SelectionTarget's IButton; it has no deselect or use behavior of its own.
 */
using EsButton;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;

public class PadSelectionDummy : MonoBehaviour, IButton
{
    public GameObject SelectionTarget;

    RectTransform m_rectTransform;
    public RectTransform rectTransform { get { if (m_rectTransform == null) { m_rectTransform = GetComponent<RectTransform>(); } return m_rectTransform; } }
    public ButtonNavigationFiler NavigationFilter { get { return ButtonNavigationFiler.Xmode; } }


    void OnEnable()
    {
        UiInput.Register(this);
    }

    void OnDisable()
    {
        if (UiInput.Selected == this) { UiInput.Selected = null; }
        UiInput.Unregister(this);
    }


    // ------------------------------------------------------------------------
    // public methods
    // ------------------------------------------------------------------------


    public void OnSelected()
    {
        // SelectionTarget must carry an IButton component; whatever GetComponent returns becomes
        // the new selection.
        UiInput.Selected = SelectionTarget.GetComponent<IButton>();
    }

    public void OnDeselected()
    {
    }

    public void Use()
    {
    }
}
