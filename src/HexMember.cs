/*
 * Lets an object offer renderers for its hex to merge (near, LOD1 and far) and sets shadow casting
 * on its other renderers by quality level, off below level 3.
 */
using UnityEngine;
using UnityEngine.Serialization;

//Hexなどの各オブジェクトにアタッチしてイメポスター化するLod1や遠景作成用のポスターイメポスターを作る
public class HexMember : MonoBehaviour {

	public Renderer CombineNearRenderer;
	[FormerlySerializedAs("ImposterRenderer")]
	public Renderer LOD1;
	public Renderer FarImposterRenderer;

	private Renderer[] CachedChildRenderers;
	private int lastKnownQualityLevel;

	void Awake ()
	{
		CachedChildRenderers = GetComponentsInChildren<Renderer> ();

		SetShadowModeByQualityLevel();

		lastKnownQualityLevel = QualitySettings.GetQualityLevel ();
	}

	void OnEnable () {
		var level = QualitySettings.GetQualityLevel ();
		// Shadows are reapplied only if the quality level changed since the last check; Awake
		// records the level, so the first OnEnable does nothing.
		if (level != lastKnownQualityLevel) {
			SetShadowModeByQualityLevel ();
			lastKnownQualityLevel = level;
		}
	}

	public void SetShadowModeByQualityLevel () {
		for (int i = 0; i<CachedChildRenderers.Length; i++) {
			// LOD1 and far renderers are left alone because Hex sets shadows on the merged objects
			// built from them.
			if (CachedChildRenderers[i] == LOD1 || CachedChildRenderers[i] == FarImposterRenderer)
				continue;
			if (QualitySettings.GetQualityLevel () < 3) {
				CachedChildRenderers[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			} else {
				CachedChildRenderers[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
			}
		}
	}
}
