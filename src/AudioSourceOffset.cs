/*
 * Starts the attached AudioSource at a random point in its clip, so copies don't play in step.
 */
using UnityEngine;

public class AudioSourceOffset : MonoBehaviour
{
	private void Start()
	{
		AudioSource component = GetComponent<AudioSource>();
		component.time = Random.Range(0f, component.clip.length);
		component.Play();
	}
}
