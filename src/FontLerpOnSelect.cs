/*
 * Grows a UI element to SizeRatio times its scale at enable time while selected, and eases it back
 * otherwise. Unscaled time keeps it animating while the game is paused.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontLerpOnSelect : MonoBehaviour
{
    private RectTransform _rectTrans;
    private Vector3 initialSize;

    public float SizeRatio = 1.4f;
    public float Speed = 3;

    private bool _isSelected;

    void OnEnable()
    {
        _rectTrans = GetComponent<RectTransform>();
        initialSize = _rectTrans.localScale;
    }

    void OnDisable()
    {
        // Restoring the rest scale here matters because OnEnable re-reads localScale as the new
        // rest size.
        _rectTrans.localScale = initialSize;
        _isSelected = false;
    }

    void OnButtonSelected()
    {
        _isSelected = true;
    }

    void OnButtonDeselected()
    {
        _isSelected = false;
    }

    void Update()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;

        }

        var curr = this._rectTrans.localScale;
        if (_isSelected)
        {
            // Each frame closes a fraction of the remaining gap equal to unscaledDeltaTime times
            // Speed, which is about 5% at 60 fps with Speed 3.
            _rectTrans.localScale = Vector3.Lerp(curr, this.initialSize * this.SizeRatio, Time.unscaledDeltaTime * Speed);
        }
        else
        {
            _rectTrans.localScale = Vector3.Lerp(curr, this.initialSize, Time.unscaledDeltaTime * Speed);
        }
    }
}
