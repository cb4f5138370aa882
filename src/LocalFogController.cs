/*
 * Fades a fog volume in while the player's camera is inside any of BoxTriggers and out when it
 * leaves, tweening Visibility over 5 seconds. The fog object is activated on entry and deactivated
 * once visibility climbs back above 4900.
 */
using UnityEngine;

public class LocalFogController : MonoBehaviour {

	public BoxCollider[] BoxTriggers;
	public FogVolume Fog;
	public float Visibility;
	float InfiniteVisibility = 5000;
	bool m_isWithin = false;

	bool isWithin {
		get {
			return m_isWithin;
		}
		set {
			if (value == m_isWithin) { return; }

			if (value == true) {
				// The tween starts from no higher than 4890, which is under the 4900 deactivation
				// threshold checked in Update.
				TweenManager.Tween("local fog", this, f => Fog.Visibility = f, Mathf.Min(Fog.Visibility, InfiniteVisibility - 110), Visibility, 5f );
			} else {
				TweenManager.Tween("local fog", this, f => Fog.Visibility = f, Fog.Visibility, InfiniteVisibility, 5f );
			}

			m_isWithin = value;
		}
	}

	void Start () {
		Fog.Visibility = InfiniteVisibility;
	}

	void Update () {
		bool within = false;
		for (int i = 0; i < BoxTriggers.Length; i++) {
			if (BoxTriggers[i].IsPointInBox(Quarirex.Player.camTrans.position)) {
				within = true;
				break;
			}
		}
		isWithin = within;

		if (isWithin && !Fog.gameObject.activeSelf) {
			Fog.Visibility = InfiniteVisibility - 110;
			Fog.gameObject.SetActive(true);
		}

		if (!Fog.gameObject.activeSelf) { return; }

		// The fade-out tweens toward 5000, so the fog is switched off as visibility nears that end
		// value rather than after reaching it.
		if (Fog.Visibility > InfiniteVisibility - 100) {
			Fog.gameObject.SetActive(false);
		}
	}



}
