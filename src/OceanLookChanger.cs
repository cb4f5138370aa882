/*
 * Blends float properties of a shared ocean material, and optionally its specular colour, from
 * their starting values toward set targets as the player's camera nears this object. Awake records
 * the starting values, Update lerps them by squared distance over squared radius, and OnDestroy
 * writes them back in the editor.
 */
using UnityEngine;

public class OceanLookChanger : MonoBehaviour 
{
	public Material Ocean;
	public float Distance;
	public string[] Properties;
	public float[] PropertyValues;
	float[] InitialValues;

	public bool ModSpecColor;
	public Color SpecColorMod;
	Color initialSpecColor;

	float sqrDist;

	private void Awake()
	{
		sqrDist = Distance * Distance;

		InitialValues = new float[Properties.Length];
		for (int i = 0; i < Properties.Length; i ++)
		{
			InitialValues[i] = Ocean.GetFloat(Properties[i]);
		}
		initialSpecColor = Ocean.GetColor("_SpecularColor");
	}

	void Update () 
	{
		// This is a ratio of squared lengths: 0 at the centre and 1 at the edge. For example, with
		// Distance 10 and the camera 5 away it is 25/100 = 0.25, so each value sits three quarters
		// of the way toward its entry in PropertyValues.
		float distance = (Quarirex.Player.cam.transform.position - transform.position).sqrMagnitude / sqrDist;
		// Outside the radius nothing is written, so the material keeps whatever values it was
		// given last.
		if (distance > 1f) return;

		for (int i = 0; i < Properties.Length; i ++ )
		{
			
			var val = Mathf.Lerp(PropertyValues[i], InitialValues[i], distance);
			Ocean.SetFloat(Properties[i], val);
		}

		if (ModSpecColor)
		{
			var val = Color.Lerp(SpecColorMod, initialSpecColor, distance);
			Ocean.SetColor("_SpecularColor", val);
		}
	}

	private void OnDestroy()
	{
		// In the editor, changes to a material asset outlast play mode, so the recorded values are
		// restored here.
		if (Application.isEditor && Application.isPlaying)
		{
			for (int i = 0; i < Properties.Length; i ++ )
			{
				Ocean.SetFloat(Properties[i], InitialValues[i]);
				Ocean.SetColor("_SpecularColor", initialSpecColor);
			}
		}
	}

	private void OnValidate()
	{
		if (Properties == null && PropertyValues == null) return;

		if (Properties.Length != PropertyValues.Length)
		{
			Debug.LogError("Ocean Look Changer properties and values arrays need to match in length");
		}
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawSphere(transform.position, Distance);
	}
}
