/*
 * Keeps a static registry of selectable UI buttons and one shared selection, and lets gamepad
 * input move that selection and activate it. Buttons call Register and Unregister as they appear
 * and vanish. Each frame, Update turns stick or d-pad input into AttemptNav calls, and the A or
 * Start button into Click. Every selection change and use is sent to PlayRecorder as a position
 * hash, and SelectByPosHash and UseByPosHash find a button again by that hash. SelectionLock and
 * ConsumeClick are static flags that briefly block selection changes and repeated clicks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UiInput : MonoBehaviour
{
    /// <summary>
    /// Raised after the selection changes but before the new button's OnSelected runs.
    /// </summary>
    public static event Action OnSelectionChange;

    public static bool SelectionLock = false;
    private static List<EsButton.IButton> Selectables = new List<EsButton.IButton>();

    private const float SELECT_TOPMOST_DELAY = 0.1f;

    /// <summary>
    /// Backing field for Selected. Writes go through the setter so that deselect and select
    /// callbacks, recording and the change event stay in step.
    /// </summary>
    private static EsButton.IButton m_Selected;
    public static EsButton.IButton Selected {
        get { return m_Selected; }
        set {
            // While locked, every write is ignored, including writes of null.
            if (SelectionLock) return;

            // The old button is deselected before the equality check, so assigning the current
            // button again only returns early.
            if (m_Selected != value && m_Selected != null) {
                m_Selected.OnDeselected();
            }
            if (m_Selected == value) return;

            m_Selected = value;
            if (value != null) PlayRecorder.AddEvent(PlayRecorder.EVENTTYPE.UiSelect, value.rectTransform.position.ToPosHash());
            else PlayRecorder.AddEvent(PlayRecorder.EVENTTYPE.UiSelectNull);

            if (OnSelectionChange != null) OnSelectionChange();
            if (value != null) value.OnSelected();
        }
    }

    public MultiPurposeButton[] RadialButtons;
    public RectTransform RadialCenter;

    public static void ClearRegistry()
    {
        Selectables.Clear();
    }

    public static void Register(EsButton.IButton button)
    {
        Selectables.Add(button);
    }

    public static void Unregister(EsButton.IButton button)
    {
        if (Application.isEditor && !Application.isPlaying) return;
        Selectables.Remove(button);
    }

    public static void LockSelection (float duration)
    {
        Selected = null;
        SelectionLock = true;
        EsInvoke.Invoke(() => {
            SelectionLock = false;
        }, duration);
    }
    /// <summary>
    /// Registry order is registration order, so this picks whichever button registered first.
    /// </summary>
    public static void SelectFirstButton ()
    {
        if (Selectables.Count > 0) Selected = Selectables[0];
    }

    /// <summary>
    /// Compares world-space y. On ties the earlier-registered button wins, because only a strictly
    /// greater y replaces the current pick.
    /// </summary>
    public static void SelectTopMostButton()
    {
        if (Selectables.Count == 0) return;

        EsButton.IButton topMost = Selectables[0];
        float topMostY = topMost.rectTransform.position.y;
        foreach (EsButton.IButton selectable in Selectables)
        {
            if (selectable.rectTransform.position.y > topMostY)
            {
                topMostY = selectable.rectTransform.position.y;
                topMost = selectable;
            }
        }
        Selected = topMost;
    }

    public static void DelayedSelectTopMostButton()
    {
        // Waits 0.1 unscaled-or-scaled seconds as EsInvoke defines, so buttons that register in
        // the same frame are counted.
        EsInvoke.Invoke(SelectTopMostButton, SELECT_TOPMOST_DELAY);
    }

    public static EventSystem eventSystem;

    /// <summary>
    /// Raking is auto-repeat: after the stick has been held for rakeHoldDuration, navigation
    /// repeats every TimeBetweenRakes. For example, holding for 1 second gives one step at press,
    /// then a step about every 0.05 s from 0.5 s on.
    /// </summary>
    private float m_TimeSinceLastRake { get { return Time.unscaledTime - m_TimeOfLastRake; } }
    private float m_TimeOfLastRake = 0;
    private float m_TimeOfAxisDown;
    private float TimeBetweenRakes = 0.05f;
    private float rakeHoldDuration = 0.5f;
    private float timeSinceAxisDown { get { return Time.unscaledTime - m_TimeOfAxisDown; } }
    private void Awake()
    {
        eventSystem = GameObject.FindObjectOfType<EventSystem>();
    }
    
    /// <summary>
    /// Uses Vector3 equality, which Unity treats as approximate, so a match does not need exact
    /// floats. The first match wins.
    /// </summary>
    public static void SelectAtPosition (Vector3 pos)
    {
        for (int i = 0; i < Selectables.Count; i++)
        {
            if (Selectables[i].rectTransform.position == pos)
            {
                Selected = Selectables[i];
                return;
            }
        }
    }

    /// <summary>
    /// Inverse of the hash written by the Selected setter, used to replay a recorded selection. The
    /// first button whose current position hashes the same is chosen.
    /// </summary>
    public static void SelectByPosHash (string posHash)
    {
        for (int i = 0; i < Selectables.Count; i++)
        {
            if (Selectables[i].rectTransform.position.ToPosHash() == posHash)
            {
                Selected = Selectables[i];
                return;
            }
        }
    }

    public static void UseByPosHash(string posHash)
    {
        for (int i = 0; i < Selectables.Count; i++)
        {
            if (Selectables[i].rectTransform.position.ToPosHash() == posHash)
            {
                Selectables[i].Use();
                return;
            }
        }
    }

    Vector3 noZ(Vector3 v)
    {
        v.z = 0;
        return v;
    }

    /// <summary>
    /// Matches only the exact type MultiPurposeButton, not subclasses. Returns null when no
    /// registered button has the id.
    /// </summary>
    public static MultiPurposeButton GetButtonByStringId (string stringId)
    {
        foreach (EsButton.IButton btn in Selectables)
        {
            if (btn.GetType() == typeof(MultiPurposeButton) && ((MultiPurposeButton)btn).stringId == stringId )
            {
                return ((MultiPurposeButton)btn);
            }
        }

        return null;
    }

    private void AttemptNav()
    {
        // With nothing selected there is no origin for a direction, so the first registered button
        // is taken instead. In radial mode this is skipped, because the radial search does not
        // need a current selection.
        if (Selected == null && Selectables.Count > 0 && !DialogueInterpreter.RadialMenuToggle)
        {
            Selected = Selectables[0];
            return;
        }

        // PadMovement keeps vertical input in z. Swapping and flattening brings it into the x-y
        // plane that rect positions use.
        Vector3 flatPad = PadMovement.SwapYandZ().NoZ().normalized;
        EsButton.IButton newSelected = null;

        // Radial mode ignores distance. It picks the radial button whose direction from
        // RadialCenter is closest in angle to the stick, skipping the current one.
        if (DialogueInterpreter.RadialMenuToggle)
        {
            float minRadRadAngle = float.MaxValue;
            for (int i = 0; i < RadialButtons.Length; i++)
            {
                if (RadialButtons[i] == Selected) continue;
                Vector3 dir = RadialButtons[i].rectTransform.position.NoZ() - RadialCenter.position.NoZ();
                float radangle = Vector3.Angle(flatPad, dir.normalized);

                if (radangle < minRadRadAngle )
                {
                    newSelected = RadialButtons[i];
                    minRadRadAngle = radangle;
                }
            }

            // This assigns even when the loop found nothing, which can clear the selection.
            Selected = newSelected;
            return;
        }

        // Closest Dir
        float minDist = float.MaxValue;
        for (int i = 0; i < Selectables.Count; i++)
        {
            if (Selectables[i] == Selected) continue;
            // Buttons meant only for mouse and keyboard cannot be reached by pad navigation while
            // in Xmode.
            if (Selectables[i].NavigationFilter == EsButton.ButtonNavigationFiler.MouseAndKeyboard && EsInput.Xmode) continue;

            Vector3 dirNorm = Selectables[i].rectTransform.position.NoZ() - Selected.rectTransform.position.NoZ();
            float angle = Vector3.Angle(flatPad, dirNorm.normalized);
            // Only buttons within a 110-degree cone around the stick direction are candidates.
            // Among those, the nearest by squared distance wins.
            if (angle > 55) continue;
            float dist = (dirNorm).sqrMagnitude;

            if (dist < minDist)
            {
                minDist = dist;
                newSelected = Selectables[i];
            }
        }

        // If no candidate lies in the cone, the current selection is kept.
        if (newSelected != null)
        {
            Selected = newSelected;
        }
    }

    /// <summary>
    /// When true, Click does nothing. It is set for one frame after each click.
    /// </summary>
    public static bool ConsumeClick = false;

    private void Click()
    {
        if (ConsumeClick) return;

        if (Selected != null)
        {
            PlayRecorder.AddEvent(PlayRecorder.EVENTTYPE.UiUse, Selected.rectTransform.position.ToPosHash());
            Selected.Use();
        }
        else if (EsInput.ConvoMode && DialogueInterpreter.WaitingForConvoClick 
            && DialogueInterpreter.instance.DialogueChoiceList.transform.childCount == 0
            && DialogueInterpreter.instance.genericCoiceList.transform.childCount == 0)
        {
            ConversationManager.Continue(0);
            PlayRecorder.AddEvent(PlayRecorder.EVENTTYPE.ConvoContinue0);
        }

        // Runs even when nothing happened, so a second trigger in the same frame is swallowed.
        ConsumeClickAndRelease();
    }

    public static void ConsumeClickAndRelease ()
    {
        ConsumeClick = true;
        EsInvoke.NextFrame(() => {
            ConsumeClick = false;
        });
    }

    private bool m_isAxisInUse;
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(KeyCode.JoystickButton7))
        {
            Click();
        }

        // A dead zone. A squared magnitude of 0.03 is a stick deflection of about 0.17.
        if (PadMovement.sqrMagnitude > 0.03f)
        {
            // Records when the current push started, so a hold can be told apart from a fresh
            // press.
            if (!m_isAxisInUse)
            {
                m_TimeOfAxisDown = Time.unscaledTime;
            }

            if (!m_isAxisInUse || (timeSinceAxisDown > rakeHoldDuration && m_TimeSinceLastRake > TimeBetweenRakes))
            {
                AttemptNav();

                m_isAxisInUse = true;
                m_TimeOfLastRake = Time.unscaledTime;
            }
        }
        else
        {
            // Releasing the stick re-arms it, so the next push navigates at once.
            m_isAxisInUse = false;
        }
    }

    public static Vector3 PadMovement
    {
        get {
            // The stick and the d-pad are kept separate, and whichever is pushed further wins. On
            // equal magnitudes the d-pad is returned.
            Vector3 lstick = new Vector3(Input.GetAxis("X Horizontal"), 0, Input.GetAxis("X Vertical"));
            Vector3 dpad = new Vector3(Input.GetAxis("DPad Horizontal"), 0, Input.GetAxis("DPad Vertical"));
            if (lstick.sqrMagnitude > dpad.sqrMagnitude) return lstick;
            return dpad;
        }
    }
}
