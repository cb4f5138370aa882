/*
 * Two arrival handlers: the first passes an arrival on to BirdChildJumpingSequence.AliyyahArrived;
 * the second waits Delay scaled seconds and then switches the arriving motor to ApproachPlayer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AliyyahArrivedBirdChildSequenceCaller : MonoBehaviour {
	void OnArrive(NpcMotor motor)
	{
		BirdChildJumpingSequence.AliyyahArrived();
	}
}

public class ApproachPlayerDestination : MonoBehaviour {
	public float Delay;
	void OnArrive(NpcMotor motor)
	{
		StartCoroutine(delay(motor));
	}

	IEnumerator delay (NpcMotor motor)
	{
		float timer = 0;
		while(timer < Delay){
			timer+= Time.deltaTime;
			yield return null;
		}
		motor.Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer;
	}
}
