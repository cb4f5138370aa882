/*
 * Plays "Skittle" on hits whose squared relative speed is above 2 and "SkittleSmall" between 0.5
 * and 2; softer hits are silent.
 */
using UnityEngine;

public class SkittleSound : MonoBehaviour {
    
    void OnCollisionEnter (Collision col) {
		if(col.relativeVelocity.sqrMagnitude > 2)
        {
            AudioManager.Play("Skittle", transform.position);
        }
        else if(col.relativeVelocity.sqrMagnitude > .5f)
        {
            AudioManager.Play("SkittleSmall", transform.position);
        }
	}

}
