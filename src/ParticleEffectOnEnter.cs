/*
 * Spawns the particle prefab wherever a collider enters this trigger, parented to this object's
 * parent.
 */
using UnityEngine;

public class ParticleEffectOnEnter : MonoBehaviour 
{
	public GameObject ParticlePrefab;

	void OnTriggerEnter (Collider col) {
		Instantiate(ParticlePrefab, col.transform.position, Quaternion.identity, transform.parent);
	}
}
