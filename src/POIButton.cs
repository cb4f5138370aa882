/*
 * Map button for one point of interest. Hovering or pad navigation makes it the UiInput selection,
 * and selecting it reveals the point's text and drop and grows its icon. It is registered with
 * UiInput only while enabled. Use does nothing unless the inventory holds at least one
 * MountainwortTea; if it does, it closes the map, stores the point's spawn in a static field and
 * opens the map's fast-travel window.
 */
using Quarirex;
using EsButton;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;

public class POIButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, EsButton.IButton
{
    /// <summary>
    /// Assigned at runtime and not serialized; every selection and use handler below dereferences
    /// it.
    /// </summary>
    [System.NonSerialized] public MapPOIs.POI poi;
    public static Transform lastFastTravelSpawnClicked;

    /// <summary>
    /// Icon tween length in seconds, and the scale reached while selected.
    /// </summary>
    float Duration = 0.07f;
    float ScaleFactor = 2f;

    RectTransform m_rectTransform;
    /// <summary>
    /// Looked up once on first access and cached.
    /// </summary>
    public RectTransform rectTransform { get { if (m_rectTransform == null) { m_rectTransform = GetComponent<RectTransform>(); } return m_rectTransform; } }
    public ButtonNavigationFiler NavigationFilter { get { return ButtonNavigationFiler.Both; } }


    void OnEnable()
    {
        UiInput.Register(this);
    }

    void OnDisable()
    {
        // Clears the selection first if it points here, so UiInput is not left holding a disabled
        // button.
        if (UiInput.Selected == this) { UiInput.Selected = null; }
        UiInput.Unregister(this);
    }


    // ------------------------------------------------------------------------
    // OnPointer methods
    // ------------------------------------------------------------------------

    public void OnPointerEnter(PointerEventData data)
    {
        UiInput.Selected = this;
    }

    public void OnPointerExit(PointerEventData data)
    {
        if (UiInput.Selected == this) { UiInput.Selected = null; }
    }

    public void OnSelected()
    {
        SendMessage("OnButtonSelected", SendMessageOptions.DontRequireReceiver);
        AudioManager.Play("Tick2");

        poi.Text.gameObject.SetActive(true);
        poi.Drop.gameObject.SetActive(true);
        // Grows the icon from 1 to 2 times its size over 0.07 s; OnDeselected shrinks it back
        // under the same tween key.
        TweenManager.Tween(GetInstanceID() + "butSize", this, v3 => { poi.iconObject.transform.localScale = v3; }, Vector3.one, Vector3.one * ScaleFactor, Duration);
    }

    public void OnDeselected()
    {
        SendMessage("OnButtonDeselected", SendMessageOptions.DontRequireReceiver);
        poi.Text.gameObject.SetActive(false);
        poi.Drop.gameObject.SetActive(false);
        TweenManager.Tween(GetInstanceID() + "butSize", poi.iconObject.transform, v3 => { poi.iconObject.transform.localScale = v3; }, Vector3.one * ScaleFactor, Vector3.one, Duration);
    }

    public void Use()
    {
        if (Inventory.GetItem("MountainwortTea").amount > 0)
        {
            AudioManager.Play("button_click1");
            SendMessage("OnButtonClicked", SendMessageOptions.DontRequireReceiver);

            Map.CloseMap();
            // Static, so it stays set after the map has closed.
            lastFastTravelSpawnClicked = poi.Spawn;
            DialogueInterpreter.OpenCustomWindow(Map.instance.FastTravelUI, null);
        }
    }
}
