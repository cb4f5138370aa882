/*
 * Button for one of mom's commission memories in the painting menu. On enabling it takes one of
 * three states. If a given painting already hangs at MomHangSpot, it is colored and clickable. If
 * none hangs there but the commission has qualifying paintings, it is gray, flashing and
 * clickable. Otherwise it is gray, not clickable and not registered with UiInput. Use takes down
 * any hanging painting, then reopens the painting menu in mom-offering mode with the commission's
 * qualifying paintings and records the hang spot.
 */
using Quarirex;
using EsButton;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PaintingMenuMomMemoryButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, EsButton.IButton
{
    public string CommissionId;
    public Image Icon;
    private Image myImage;

    public Sprite ColorSprite;
    public Sprite GraySprite;

    public string MomHangSpot;
    private Painting myPainting; //The memory of mom's commission that is hanging on a wall (non-customer wall)

    /// <summary>
    /// Hang spot of the last button used; starts null and outlives the button being disabled.
    /// </summary>
    public static string lastMomHangSpotClicked = null;
    RectTransform m_rectTransform;
    public RectTransform rectTransform { get { if (m_rectTransform == null) { m_rectTransform = GetComponent<RectTransform>(); } return m_rectTransform; } }
    public ButtonNavigationFiler NavigationFilter { get { return ButtonNavigationFiler.Both; } }


    void OnEnable()
    {
        myImage = GetComponent<Image>();
        var flash = GetComponent<Flash>();

        // Initialize runs before any commission lookup in this method.
        PaintingCommissions.instance.Initialize();
        myPainting = GetMomsPainting();
        if (myPainting != null)
        {
            UiInput.Register(this);
            // raycastTarget doubles as the clickable flag that OnPointerEnter checks.
            myImage.raycastTarget = true;
            flash.enabled = false;
            myImage.color = Color.white;
            myImage.sprite = ColorSprite;
        }
        else if (PaintingCommissions.GetCommission(CommissionId).GetQualifyingPaintings().Count > 0)
        {
            myImage.raycastTarget = true;
            UiInput.Register(this);
            flash.enabled = true;
            myImage.sprite = GraySprite;
        }
        else
        {
            myImage.raycastTarget = false;
            flash.enabled = false;
            myImage.sprite = GraySprite;
        }
    }

    void OnDisable()
    {
        if (UiInput.Selected == this) { UiInput.Selected = null; }
        UiInput.Unregister(this);
    }


    // ------------------------------------------------------------------------
    // private methods
    // ------------------------------------------------------------------------

    Painting GetMomsPainting()
    {
        foreach (Painting painting in PaintingManager.Paintings)
        {
            // Only paintings marked as given count; the first one hanging at MomHangSpot is
            // returned, or null if there is none.
            if (painting.wasGiven == false) { continue; }

            if (painting.HangSpot == MomHangSpot)
            {
                return painting;
            }
        }

        return null;
    }

    // ------------------------------------------------------------------------
    // OnPointer methods
    // ------------------------------------------------------------------------

    public void OnPointerEnter(PointerEventData data)
    {
        // Hover is ignored in the non-clickable state.
        if (myImage.raycastTarget == false) { return; }
        UiInput.Selected = this;
    }

    public void OnPointerExit(PointerEventData data)
    {
        if (UiInput.Selected == this) { UiInput.Selected = null; }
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
        if (myPainting != null)
        {
            // Releases the hanging painting before the offerings list is built below.
            myPainting.wasGiven = false;
            myPainting.HangSpot = null;
        }

        AudioManager.Play("button_click1");
        SendMessage("OnButtonClicked", SendMessageOptions.DontRequireReceiver);

        PaintingManager.Close(true, true);

        PaintingManager.Offerings = PaintingCommissions.GetCommission(CommissionId).GetQualifyingPaintings();
        PaintingManager.Open(PaintingManager.MenuType.MomOffering);
        lastMomHangSpotClicked = MomHangSpot;
    }
}
