/*
 * Stops this AudioSource while the player is more than 3 units below it and plays it again
 * otherwise.
 */
using UnityEngine;

public class UndergroundAudioSourceStopper : MonoBehaviour {

  AudioSource source;

	void Start () {
    source = GetComponent<AudioSource>();
	}

	void Update () {
    if(IsPlayerBeneath() && source.isPlaying) {
      source.Stop();
    } else if(!IsPlayerBeneath() && !source.isPlaying) {
      source.Play();
    }
	}

  bool IsPlayerBeneath() {
    return (Quarirex.Player.position.y - transform.position.y) < -3f;
  }
}
