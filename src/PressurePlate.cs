/*
 * Checks each frame whether the player is inside Trigger and turns changes into Enter or Exit
 * calls through the Pressed setter. Enter runs the gate-opening sequence when the light-puzzle
 * token is set, and otherwise only plays the pressed animation and sound.
 */
using UnityEngine;

public class PressurePlate : MonoBehaviour
{
    public Animator anim;
    public BoxCollider Trigger;

    private bool m_pressed;
    private bool Pressed {
        set {
            // Acts only on a change, so Enter and Exit fire once per step on or off rather than
            // every frame.
            if (m_pressed == value) return;

            if (value)
                Enter();
            else
                Exit();

            m_pressed = value;
        }
    }

    private void Update()
    {
        Pressed = Trigger.IsPointInBox(Quarirex.Player.position);
    }
    
    private void Enter()
    {
        if (Tokens.GetBool("light puzzle solved")) {
            // mudroot entrance has opened! Open the gate (animate the gate)
            // and warp the player onto the plate.
            anim.SetBool("Open", true);
            AudioManager.Play("PressurePlateOpen", transform.position);
            EsEvents.InvokeEvent("MudwillowQuest.OnPressurePlate");
            Quarirex.Player.position = transform.position + Vector3.up * 0.2f;
            Quarirex.Player.motor.SetVelocity(Vector3.zero);
            Quarirex.Player.charController.Move(Vector3.zero);
            Quarirex.Player.mouseLook.SetFacing(25, -160, true);
            Quarirex.Player.mouseLook.Settle();
            EsInput.PlayerLock = true;
        }
        else {
            anim.SetBool("Pressed", true);
            AudioManager.Play("PressurePlateOn", transform.position);
        }
    }
    
    /// <summary>
    /// Runs on every step off, whichever branch Enter took.
    /// </summary>
    private void Exit()
    {
        anim.SetBool("Pressed", false);
        AudioManager.Play("PressurePlateOff", transform.position);
    }
}
