/*
 * Scales the target graphic up to ScaleFactor when an OnButtonSelected message arrives and back to
 * one on OnButtonDeselected, either instantly or through TweenManager over Duration seconds. Both
 * tweens and OnDisable use the same key built from the instance ID. OnDisable cancels pending
 * invokes, removes that tween and resets the scale, so the graphic comes back at normal size when
 * re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SizeLerpOnSelect : MonoBehaviour
{
    [SerializeField]
    public Graphic TargetGraphic;
	public bool Instant;

    public float Duration = 0.07f;
    public float ScaleFactor = 1.2f;

    private void OnEnable()
    {
        // Falls back to an Image on the same GameObject when no graphic was assigned.
        if (TargetGraphic == null)
        {
            TargetGraphic = GetComponent<Image>();
        }
    }

	void OnDisable()
	{
        CancelInvoke();
		TweenManager.Remove(GetInstanceID() + "ButtonColor");
        TargetGraphic.rectTransform.localScale = Vector3.one;
	}

    private void OnButtonSelected()
    {
		AudioManager.Play("Tick2");
		// Moving to the last sibling draws this element above its siblings, so the enlarged
		// graphic is not covered by neighbours.
		transform.SetAsLastSibling();
		if(Instant)
		{
			TargetGraphic.rectTransform.localScale = Vector3.one * ScaleFactor;
		}
		else
		{
			TweenManager.Tween(GetInstanceID() + "ButtonColor", this, (Vector3 v3) => TargetGraphic.rectTransform.localScale = v3, Vector3.one, Vector3.one * ScaleFactor, Duration);
		}
    }

    private void OnButtonDeselected()
    {
		if(Instant)
		{
			TargetGraphic.rectTransform.localScale = Vector3.one;
		}
		else
		{
			TweenManager.Tween(GetInstanceID() + "ButtonColor", this, (Vector3 v3) => TargetGraphic.rectTransform.localScale = v3, Vector3.one * ScaleFactor, Vector3.one, Duration);
		}
    }
}
