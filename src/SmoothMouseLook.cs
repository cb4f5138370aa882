/*
 * Smooths first-person look. Mouse or right-stick input moves a target yaw for the parent (body)
 * and a target pitch for this transform (head), and LateUpdate lerps both toward their targets
 * each frame. Pitch is clamped to min and max. Input is ignored while DisableMouseInput is set or
 * while painting with the left button held. SetFacing lets other code snap or steer the view, and
 * Settle re-reads the targets from the current rotations. The component also eases the head height
 * for crouching and holds the static Sitting flag.
 */
using UnityEngine;
using System.Collections;
using Quarirex;
using InControl;

public class SmoothMouseLook : MonoBehaviour {

    private float TargetPlayerRot;
    private float TargetHeadRot;

    public float xSensitivity = 10;
    public float ySensitivity = 10;

    public float smoothing = 2;

    public float min = -60F;
    public float max = 60F;


    private bool noSmoothThisFrame = false;
    
    [HideInInspector]
    public Transform _transform;
    private Transform _parent;



    /// <summary>
    /// Starts true, so look input stays off until other code clears it.
    /// </summary>
    public bool DisableMouseInput = true;

    private bool m_crouched;
    /// <summary>
    /// A change stops running coroutines and eases the head over half a second to 1.0 when crouched
    /// or 1.75 when standing, or to 1.5 whenever Sitting is set.
    /// </summary>
    public bool Crouched
    {
        get { return m_crouched; }
        set { if (value == m_crouched) return;
            StopAllCoroutines();
            float height = value ? 1.0f : 1.75f;
            height = Sitting ? 1.5f : height;
            StartCoroutine(HeadHeightCo(height, .5f));
            m_crouched = value;
        }
    }

    public float GetTargetHeadRot()
    {
        return TargetHeadRot;
    }
    public float GetTargetPlayerRot()
    {
        return TargetPlayerRot;
    }

    /// <summary>
    /// Static and reset in Awake, so one flag is shared by every instance; SitArea sets and clears
    /// it.
    /// </summary>
    public static bool Sitting = false;
    

    private bool m_isTurning;
    public bool isTurning
    {
        get
        {
            return m_isTurning;
        }
    }

    void Awake()
    {
        _transform = transform;
        _parent = _transform.parent;
        TargetPlayerRot = _parent.transform.localRotation.eulerAngles.y;
        TargetHeadRot = _transform.localRotation.eulerAngles.x;
        Sitting = false;
        
    }

    void OnEnable()
    {
        Settle();
    }

    public void Settle()
    {
        TargetPlayerRot = _parent.transform.localRotation.eulerAngles.y;
        TargetHeadRot = _transform.localRotation.eulerAngles.x;
    }

    /// <summary>
    /// With noSmooth, the transforms first snap to the old targets, then the new targets are
    /// applied at once through force. Without it, LateUpdate reaches the new targets gradually.
    /// </summary>
    public void SetFacing(float headRot, float playerRot, bool noSmooth = true)
    {
        if(noSmooth)
        {
            noSmoothThisFrame = true;
            _parent.localEulerAngles = new Vector3(0, TargetPlayerRot, 0);
            _transform.localEulerAngles = new Vector3(TargetHeadRot, 0, 0);
        } 

        TargetPlayerRot = playerRot;
        TargetHeadRot = headRot;
        
        if (noSmooth)
        {
            UpdateFacing(force: true);
        }
    }

    void LateUpdate()
    {
        UpdateFacing();
    }

    float yInput()
    {
        if (EsInput.PaintMode && Input.GetMouseButton(0)) return 0;

        float delta = 0;

        if (EsInput.Xmode)
        {
            // Stick deflection is scaled by frame time times 50, while the mouse axis is used
            // unscaled.
            delta = InputManager.ActiveDevice.RightStickY * ySensitivity * Time.deltaTime * 50;
        }
        else
        {
            delta = Input.GetAxis("Look Y") * ySensitivity;
        }
        
        if (DisableMouseInput) { return 0; }
        
        return delta;
    }

    float xInput()
    {
        if (EsInput.PaintMode && Input.GetMouseButton(0)) return 0;

        float delta = 0;

        if (EsInput.Xmode)
        {
            delta = InputManager.ActiveDevice.RightStickX * xSensitivity * Time.deltaTime * 50;
        }
        else
        {
            delta = Input.GetAxis("Look X") * xSensitivity;
        }
        
        if (DisableMouseInput) { return 0; }

        return delta;
    }

    private void UpdateFacing(bool force = false)
    {
        float yInput = this.yInput();
        // Pitch is subtracted, so the sign of the vertical input is flipped before clamping.
        TargetHeadRot += -yInput;
        
        TargetHeadRot = TargetHeadRot.reasonableEuler();
        TargetHeadRot = Mathf.Clamp(TargetHeadRot, min, max);

        float xInput = this.xInput();
        TargetPlayerRot += xInput;
        TargetPlayerRot = TargetPlayerRot.reasonableEuler();

        // A pending no-smooth request sets smoothing to 0 for one frame. The lerp factor then
        // divides by zero to infinity, which Quaternion.Lerp clamps to an instant snap.
        float actualSmoothing = smoothing;
        if(noSmoothThisFrame)
        {
            actualSmoothing = 0;
            noSmoothThisFrame = false;
        }

        var prevPrev = _parent.localRotation;
        var headPrev = _transform.localRotation;

        // Skipped when deltaTime is 0 (paused), which also avoids 0/0 when smoothing is zero.
        if (Time.deltaTime != 0)
        {
            // The factor is deltaTime × 10 / smoothing. E.g. at 60 fps with smoothing 2, each
            // frame covers about 0.0167 × 10 / 2 ≈ 8% of the remaining angle.
            _parent.localRotation = Quaternion.Lerp(_parent.localRotation, Quaternion.Euler(0, TargetPlayerRot, 0), Time.deltaTime * 10 / actualSmoothing);
            _transform.localRotation = Quaternion.Lerp(_transform.localRotation, Quaternion.Euler(TargetHeadRot, 0, 0), Time.deltaTime * 10 / actualSmoothing);
        }

        float prevAngle = Quaternion.Angle(prevPrev, _parent.localRotation);
        float headAngle = Quaternion.Angle(headPrev, _transform.localRotation);
        // Turning means the average of the body and head rotation this frame exceeds 0.35 degrees.
        m_isTurning = ((prevAngle + headAngle) / 2) > .35f;

        // force overrides the lerp so SetFacing lands exactly on the targets.
        if (force)
        {
            _parent.localRotation = Quaternion.Euler(0, TargetPlayerRot, 0);
            _transform.localRotation = Quaternion.Euler(TargetHeadRot, 0, 0);
        }
        
    }

    /// <summary>
    /// Moves only the local height along the Hermite curve from where the head started, ending once
    /// the timer passes dur.
    /// </summary>
    IEnumerator HeadHeightCo(float targetHeight, float dur)
    {
        Vector3 targ = new Vector3(transform.localPosition.x, targetHeight, transform.localPosition.z);

        Vector3 initialPos = transform.localPosition;

        float timer = 0;

        while(timer < dur)
        {
            timer += Time.deltaTime;

            transform.localPosition = Mathfx.Hermite(initialPos, targ, timer / dur);

            yield return null;
        }
    }
}
