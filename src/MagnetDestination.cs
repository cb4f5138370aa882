/*
 * Slowly pulls an arrived NPC onto a magnet point and its rotation while the NPC follows its
 * schedule. Update drops the motor once it leaves FollowSchedule behaviour or is more than 3 units
 * from this object. While that NPC is speaking, the wait is reset. Pulling starts only after Delay
 * seconds.
 */
using UnityEngine;

public class MagnetDestination : MonoBehaviour
{
    NpcMotor motor;
    public Transform Magnet;
    float seekToDestSpeed = 1.5f;
    public float Delay;
    float seekToDestTimer;
    Transform motorTrans;

    void OnArrive( NpcMotor m )
    {
        motor = m;
        motorTrans = m.transform;
    }

    void OnDepart( NpcMotor motor )
    {
        seekToDestTimer = 0f;
        this.motor = null;
        motorTrans = null;
    }

    void Update()
    {
        // When motor is null the check short-circuits before the distance is read. OnDepart only
        // resets the timer and references, so calling it every frame with no motor just keeps them
        // cleared.
        if ( motor == null || motor.Behaviour != NpcMotor.BEHAVIOUR.FollowSchedule || Vector3.Distance(motorTrans.position, transform.position) > 3f )
        {
            OnDepart(motor);
            return;
        }
        
        if ( DialogueInterpreter.speakingMotor == motor )
        {
            seekToDestTimer = 0f;
            return;
        }
        
        seekToDestTimer += Time.deltaTime;

        if ( seekToDestTimer < Delay )
        {
            return;
        }
        
        // Falls back to this object's own transform when no Magnet is assigned.
        var magnet = Magnet == null ? transform : Magnet;
        
        var closeEnough = Vector3.Distance(motor.transform.position, magnet.position) < 0.01f;
        var rotationNotAligned = Vector3.Angle(magnet.position - motorTrans.position, motorTrans.forward) < 1f;
                
        if (!closeEnough || !rotationNotAligned)
        {
            // The factor deltaTime*1.5 closes 2.5% of the gap per frame at 60 fps; y is kept so
            // the NPC stays at its own height.
            var newPos = Vector3.Lerp( motorTrans.position, magnet.position, Time.deltaTime * seekToDestSpeed );
            newPos.y = motorTrans.position.y;
            motorTrans.position = newPos;
            motorTrans.rotation = Quaternion.Slerp( motorTrans.rotation, magnet.rotation, Time.deltaTime * seekToDestSpeed );
        }
    }
}
