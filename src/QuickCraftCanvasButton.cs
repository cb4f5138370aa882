/*
 * Quick-craft button in the painting menu that turns materials into a canvas. Selecting it hides
 * the commissions menu button, tells PaintingManager the pointer is over it, shows whether a
 * canvas can be built and widens the materials and canvas-count panels. Deselecting reverses this,
 * restoring the commissions button only while the NewJob token is set. Using it attempts the craft
 * and, on success, reopens the menu in view mode.
 */
using Quarirex;
using EsButton;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class QuickCraftCanvasButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, EsButton.IButton
{
    public Sprite CraftSprite;
    public Sprite InvertedCraftSprite;
    public Sprite NoBuildSprite;
    public Image CraftImage;
    public Image CommissionsMenuButton;

    public RectTransform MaterialsRect;
    public RectTransform CanvasCountRect;
    RectTransform m_rectTransform;
    public RectTransform rectTransform { get { if (m_rectTransform == null) { m_rectTransform = GetComponent<RectTransform>(); } return m_rectTransform; } }

    public ButtonNavigationFiler NavigationFilter { get { return ButtonNavigationFiler.Both; } }

    float MaterialsTweenDur = 0.16f;
    /// <summary>
    /// Materials panel size while collapsed and while expanded; only x changes, from 0 to 220.
    /// </summary>
    Vector2 start = new Vector2(+000, 60);
    Vector2 end = new Vector2(+220, 60);

    /// <summary>
    /// The same for the canvas-count panel, from 0 to 160 wide.
    /// </summary>
    Vector2 Cstart = new Vector2(+000, 70);
    Vector2 Cend = new Vector2(+160, 70);


    void OnEnable()
    {
        UiInput.Register(this);
        // && binds tighter than ||, so the button shows either when has_commissions is set in View
        // mode, or in PickCanvas mode regardless of the token.
        CommissionsMenuButton.gameObject.SetActive(
            Tokens.GetBool("has_commissions") && PaintingManager.instance.CurrentMenuType == PaintingManager.MenuType.View || PaintingManager.instance.CurrentMenuType == PaintingManager.MenuType.PickCanvas
        );
    }

    void OnDisable()
    {
        // Cleared here as well as in OnDeselected, so the flag does not stay set once the button
        // is disabled.
        PaintingManager.OverQuickCraftButton = false;
        if (UiInput.Selected == this) { UiInput.Selected = null; }
        UiInput.Unregister(this);
    }

    public void OnPointerEnter(PointerEventData data)
    {
        // In pad mode, hovering does not change the selection.
        if (!EsInput.Xmode)
        {
            UiInput.Selected = this;
        }
    }

    public void OnPointerExit(PointerEventData data)
    {
        if (UiInput.Selected == this) { UiInput.Selected = null; }
    }

    public void OnSelected()
    {
        CommissionsMenuButton.gameObject.SetActive(false);
        PaintingManager.OverQuickCraftButton = true;
        // No canvas or painting counts as under the cursor while this button is selected.
        PaintingManager.CanvasUnderCursor = null;
        PaintingManager.PaintingUnderCursor = null;

        // Inverted sprite when the Canvas recipe's ingredients are on hand, otherwise the no-build
        // sprite.
        CraftImage.sprite = Inventory.HasIngredients("Canvas") ? InvertedCraftSprite : NoBuildSprite;

        // Tweens start from the current size, so a selection during the collapse continues from
        // where the panel is.
        TweenManager.Tween("paint mats", MaterialsRect, v2 => { MaterialsRect.sizeDelta = v2; }, MaterialsRect.sizeDelta, end, MaterialsTweenDur);
        TweenManager.Tween("paint canv count", CanvasCountRect, v2 => { CanvasCountRect.sizeDelta = v2; }, CanvasCountRect.sizeDelta, Cend, MaterialsTweenDur);

        SendMessage("OnButtonSelected", SendMessageOptions.DontRequireReceiver);
    }

    public void OnDeselected()
    {
        if (Tokens.GetBool("NewJob"))
        {
            CommissionsMenuButton.gameObject.SetActive(true);
        }

        PaintingManager.OverQuickCraftButton = false;
        CraftImage.sprite = CraftSprite;

        TweenManager.Tween("paint mats", MaterialsRect, v2 => { MaterialsRect.sizeDelta = v2; }, MaterialsRect.sizeDelta, start, MaterialsTweenDur);
        TweenManager.Tween("paint canv count", CanvasCountRect, v2 => { CanvasCountRect.sizeDelta = v2; }, CanvasCountRect.sizeDelta, Cstart, MaterialsTweenDur);

        SendMessage("OnButtonDeselected", SendMessageOptions.DontRequireReceiver);
    }

    public void Use()
    {
        SendMessage("OnButtonClicked", SendMessageOptions.DontRequireReceiver);

        // A failed craft plays a snap and leaves the menu as it is.
        if (!Inventory.AttemptCraft("Canvas"))
        {
            AudioManager.Play("String_Snap");
            return;
        }

        // On success the menu is closed and reopened in View mode.
        PaintingManager.Close(true, false);
        PaintingManager.Open(PaintingManager.MenuType.View);
    }

    void Update()
    {
        // Checked every frame while enabled, whether or not this button is selected; pushing left
        // with NewJob set shows the commissions button and moves the selection onto it.
        if (InputManager.ActiveDevice.LeftStick.Left.WasPressed && Tokens.GetBool("NewJob"))
        {
            CommissionsMenuButton.gameObject.SetActive(true);
            UiInput.Selected = CommissionsMenuButton.GetComponent<MultiPurposeButton>();
        }
    }
}
