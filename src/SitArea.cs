/*
 * Lets the player sit when they are within Dist of this point. While the player is inside the area
 * and not sitting, it shows a sit prompt at most once every five seconds. Left Ctrl or the left
 * stick button toggles sitting, and several other keys and buttons also stand the player up.
 * Sitting sets the static SmoothMouseLook.Sitting flag and blocks movement. It can pull the player
 * onto the seat, turn the head toward a look target, and grant inspiration once per seat position,
 * remembered by a token.
 */
using UnityEngine;
using Quarirex;
using System.Collections;
using InControl;

public class SitArea : MonoBehaviour {

    public bool Inspire;

    private bool m_isWithin;

    /// <summary>
    /// Leaving the area hides the tutorial button; the setter skips unchanged values, so this runs
    /// once per exit.
    /// </summary>
    bool isWithin
    {
        get { return m_isWithin; }
        set
        {
            if (value == m_isWithin) return;
            if(!value) { DialogueInterpreter.FinishShowTutorialButton(false); }
            m_isWithin = value;
        }
    }

    public bool MagnetSit = true;
    public Vector3 MagnetSitLookTarg = new Vector3(0, 1.5f, 2);
    public float Dist = .5f;

    /// <summary>
    /// Starts high so the first prompt can show at once.
    /// </summary>
    float timeSinceLastTut = 1000;

    private void Update()
    {
        isWithin = Vector3.Distance(Player.position, transform.position) < Dist;

        timeSinceLastTut += Time.deltaTime;
        if (isWithin && !SmoothMouseLook.Sitting && timeSinceLastTut > 5)
        {

            if(EsInput.Xmode)
                DialogueInterpreter.ShowTutorialButtonLocalized("Sit", "xboxControllerLeftThumbstick");
            else
                DialogueInterpreter.ShowTutorialButtonLocalized("Sit", "CtrlButton");
            timeSinceLastTut = 0;

        }

        if (isWithin)
        {
            if(SmoothMouseLook.Sitting)
            {
                // Only these exit keys reset the head's local height to 1.75 and clear crouch; the
                // Ctrl toggle below does neither.
                if (Input.GetKeyDown(KeyCode.Tab) || Input.GetKeyDown(KeyCode.Escape) || InputManager.ActiveDevice.Action2.WasPressed || InputManager.ActiveDevice.Command.WasPressed || InputManager.ActiveDevice.Action3.WasPressed || Input.GetKeyDown(KeyCode.P))
                {
                    Unsit();
                    Player.mouseLook.transform.localPosition = new Vector3(0, 1.75f, 0);
                    Player.mouseLook.Crouched = false;
                }
            }

            if(Input.GetKeyDown(KeyCode.LeftControl) || InputManager.ActiveDevice.LeftStickButton.WasPressed)
            {
                if (SmoothMouseLook.Sitting)
                {
                    Unsit();
                }
                else
                {
                    Sit();
                }
            }
        }
    }

    void Sit()
    {
        Player.mouseLook.Crouched = false;

        SmoothMouseLook.Sitting = true;
        Player.motor.canControl = false;

        if (MagnetSit)
        {
            StartCoroutine(MagnetCo());
            StartCoroutine(LookAtTarg(transform.TransformPoint(MagnetSitLookTarg), 2));
        }

        // The position hash keys the token, so each seat grants inspiration only while its token
        // is unset, and seats at the same position share one token.
        string hash = transform.position.ToPosHash();
        if (Inspire && !Tokens.GetBool(hash))
        {
            Inspiration.AddInspiration(.2f);
            Tokens.SetBool(hash, true);
        }
    }

    void Unsit()
    {
        timeSinceLastTut = 0;
        Player.motor.canControl = true;
        SmoothMouseLook.Sitting = false;
    }

    /// <summary>
    /// Eases the player toward a point 0.2 above the seat. The lerp step grows with the elapsed
    /// timer, so the pull starts slow and speeds up. It stops within 0.05 of the point, after 2
    /// seconds, or once the player stands.
    /// </summary>
    IEnumerator MagnetCo()
    {
        float timer = 0;
        Vector3 targ = transform.position + Vector3.up * .2f;

        while (Vector3.Distance(Player.position, targ) > .05f && SmoothMouseLook.Sitting)
        {
            Player.position = Vector3.Lerp(Player.position, targ, Time.deltaTime * timer * 2.5f);
            timer += Time.deltaTime;

            if (timer > 2) { break; }
            yield return null;
        }

    }

    /// <summary>
    /// Turns a temporary transform from the head's rotation toward targetPos and copies its angles
    /// into the mouse look, with mouse input disabled meanwhile. Each slerp step is the HumpHermite
    /// speed times a hundredth of the remaining angle times deltaTime, so large gaps close faster.
    /// It ends after duration or on standing, then re-enables input and destroys the helper.
    /// </summary>
    IEnumerator LookAtTarg(Vector3 targetPos, float duration)
    {
        float timer = 0;

        Transform leader = new GameObject("Head Guider").transform;
        leader.position = Player.headTrans.position;
        leader.rotation = Player.headTrans.rotation;

        Player.mouseLook.DisableMouseInput = true;
        
        while (timer < duration && SmoothMouseLook.Sitting)
        {
            timer += Time.deltaTime;
            
            Quaternion targetRot = Quaternion.LookRotation(targetPos - leader.position);
            
            float speed = Mathfx.HumpHermite(0, 2, timer / duration);
            float angle = Quaternion.Angle(leader.rotation, targetRot) * .01f;
            
            leader.rotation = Quaternion.Slerp(leader.rotation, targetRot, speed * angle * Time.deltaTime);
            
            Player.mouseLook.SetFacing(leader.eulerAngles.x, leader.eulerAngles.y);
            
            yield return null;
        }

        Player.mouseLook.DisableMouseInput = false;
        Destroy(leader.gameObject);
    }

    /// <summary>
    /// Draws the sit radius and, in green, the look target.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.DrawSphere(transform.position, Dist);
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.TransformPoint(MagnetSitLookTarg), .2f);
    }
}
