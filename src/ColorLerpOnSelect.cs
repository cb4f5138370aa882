using Tweener;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tints the button's graphic towards HighlightedColor while the button is selected and back to
/// the colour it had before when deselected, through the OnButtonSelected and OnButtonDeselected
/// messages. The fade runs on unscaled time, so it also works in menus that pause the game.
/// </summary>
public class ColorLerpOnSelect : MonoBehaviour
{
    public Graphic TargetGraphic;
    public Color HighlightedColor = new Color(.75f, .75f, .75f, .9f);
    public float Duration = 0.07f;

    private Color baseColor;
    /// <summary>
    /// True from a select until the fade back has finished, so a quick reselect keeps the
    /// original colour instead of taking a half-faded one as its base.
    /// </summary>
    private bool hasBaseColor;

    private string TweenId
    {
        get { return GetInstanceID() + "ButtonColor"; }
    }

    /// <summary>
    /// Falls back to the Image on this object when no graphic is set in the inspector.
    /// </summary>
    private void OnEnable()
    {
        if (TargetGraphic == null)
        {
            TargetGraphic = GetComponent<Image>();
        }
    }

    private void OnDisable()
    {
        // A button hidden while highlighted comes back in its own colour.
        TweenManager.Remove(TweenId);
        if (hasBaseColor && TargetGraphic != null)
        {
            TargetGraphic.color = baseColor;
        }
        hasBaseColor = false;
    }

    private void OnButtonSelected()
    {
        if (TargetGraphic == null)
        {
            return;
        }
        if (!hasBaseColor)
        {
            baseColor = TargetGraphic.color;
            hasBaseColor = true;
        }
        FadeTo(HighlightedColor, null);
    }

    private void OnButtonDeselected()
    {
        if (TargetGraphic == null || !hasBaseColor)
        {
            return;
        }
        FadeTo(baseColor, () => { hasBaseColor = false; });
    }

    private void FadeTo(Color color, System.Action endAction)
    {
        Graphic graphic = TargetGraphic;
        TweenManager.Add(new Tween(TweenId, this, c => { graphic.color = c; }, graphic.color, color, Duration, Tween.LerpType.Hermite)
        {
            updateType = Tween.UpdateType.unscaled,
            endAction = endAction
        });
    }
}
