/*
 * Keeps an icon hovering over an Interactive. Each frame it faces the main camera's direction,
 * sits at the Interactive's icon point plus its height offset, and eases its scale and color
 * toward TargetSize and TargetColor. Once the color's alpha falls below 0.02, it tells the
 * Interactive the player left and destroys itself.
 */
using UnityEngine;
using Quarirex;

public class ItemIconBillboard : MonoBehaviour {
	[System.NonSerialized] public Interactive MyInteractive;
	[System.NonSerialized] public Color TargetColor;
	[System.NonSerialized] public float TargetSize;
	Material _mat;  
	private float speed = 11f;


	public void SetTexture(Texture tex) {
		if (tex == null) {
			return;
		}

		_mat.mainTexture = tex;
	} 

	void Awake () {
		// Renderer.material gives this object its own material instance, which OnDestroy then
		// destroys.
		_mat = GetComponentInChildren<Renderer>().material;

	}

	void OnDestroy () {
		if (_mat != null) {
			Destroy(_mat);
		}
	}

	void Update () {
		// Turn to face camera
		transform.forward = Camera.main.transform.forward;

		// Properly position
		Vector3 targetPos = MyInteractive.transform.TransformPoint(MyInteractive.IconPosition);	
		transform.position = targetPos + Vector3.up * MyInteractive.GlobalHeightOffset;


		// Lerp size
		Vector3 TargetSize3 = new Vector3(TargetSize, TargetSize, TargetSize);
		transform.localScale = Vector3.Lerp(transform.localScale, TargetSize3, Time.deltaTime * speed);

		float dist = (Player.position - transform.position).sqrMagnitude;
		if (dist == 0) {
			dist = 0.001f; 
		}

		// Lerp color
		Color targetColor = TargetColor;
		if (MyInteractive.InvisibleIcon) {
			targetColor = Color.clear;
		}

		// With speed 11 at 60 fps, each frame closes about 18% of the remaining gap.
		_mat.color = Color.Lerp(_mat.color, targetColor, Time.deltaTime * speed); 

		if (_mat.color.a < 0.02f) {
			MyInteractive.OnPlayerExit();
			Destroy(gameObject); 
		}


	}

	void OnPaint () {
		_mat.color = Color.clear;
	}


}
