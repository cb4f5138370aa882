/*
 * Interacting toggles the curtain by tweening blend shape 0 over one second, to 100 when opening
 * and to 30 when closing. Each tween starts from the current weight.
 */
using UnityEngine;

using Tweener;

public class Curtain : MonoBehaviour {

	public SkinnedMeshRenderer SkinnedMesh;
	public AudioSource audioSrc;

	/// <summary>
	/// Flips as soon as a tween starts, not when it finishes.
	/// </summary>
	bool Drawn = false;

	void OnInteract() {
		if(Drawn) Close(); else Open();
	}

	void Open() {
		audioSrc.Play();
		Tween newTween = new Tween("curtain", this, f => {SkinnedMesh.SetBlendShapeWeight(0, f);}, SkinnedMesh.GetBlendShapeWeight(0), 100, 1f, Tween.LerpType.Hermite);
		TweenManager.Add(newTween);
		Drawn = true;
	}

	void Close() {
		audioSrc.Play();
		Tween newTween = new Tween("curtain", this, f => {SkinnedMesh.SetBlendShapeWeight(0, f);}, SkinnedMesh.GetBlendShapeWeight(0), 30, 1f, Tween.LerpType.Hermite);
		TweenManager.Add(newTween);
		Drawn = false;
	}
}
