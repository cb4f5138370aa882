/*
 * Destroys its GameObject once the particle system, assigned directly or found in Start, is no
 * longer alive.
 */
using UnityEngine;

public class ParticleSystemAutoDestroy : MonoBehaviour {

	public ParticleSystem ps;
	
	public void Start()
	{
		if (ps == null)
			ps = GetComponent<ParticleSystem>();
	}
	
	public void Update()
	{
		if(ps)
		{
			if(!ps.IsAlive())
			{
				Destroy(gameObject);
			}
		}
	}
}
