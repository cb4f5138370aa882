/*
 * On arrival this sets the motor running, cross-fades its animator to "Carry Crate" and tweens
 * layer 1's weight up to 1 over 1.5 seconds. Departure stops running and tweens the weight back to
 * 0.
 */
using UnityEngine;

public class BirdPlayDestination : MonoBehaviour
{
    void OnArrive(NpcMotor motor)
    {
        motor.Running = true;
        
        motor.animator.CrossFade("Carry Crate", .01f);

        // Each tween starts from the layer's current weight, so a departure during the fade
        // continues from the weight already reached.
        TweenManager.Tween("BirdFlap", motor, f => motor.animator.SetLayerWeight(1, f), motor.animator.GetLayerWeight(1), 1, 1.5f);
    }

    void OnDepart(NpcMotor motor)
    {
        motor.Running = false;
        
        TweenManager.Tween("BirdFlap", motor, f => motor.animator.SetLayerWeight(1, f), motor.animator.GetLayerWeight(1), 0, 1.5f);
    }
}
