/*
 * Both public methods play the clip named AudioClipId through AudioManager at this object's
 * current position.
 */
using UnityEngine;

public class AudioFromAnimation : MonoBehaviour
{
	public string AudioClipId;

	public void Play()
	{
		AudioManager.Play(AudioClipId, base.transform.position);
	}

	public void SpecialPlay()
	{
		AudioManager.Play(AudioClipId, base.transform.position);
	}
}
