/*
 * Every frame, in the editor too, publishes the attached enabled light's forward direction as
 * _PlanetLightDirection and in PlanetLightDir.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PassPlanetLightDirectionToShaders : MonoBehaviour 
{
	private Light myLight;
	public static Vector3 PlanetLightDir = Vector3.one;
	private float Intensity;
	void OnEnable () {
		myLight = GetComponent<Light>();
	}
	void Update () {
		if (!myLight.enabled)
			return;
		PlanetLightDir = transform.forward;
		Vector3 FinalDir = myLight.transform.forward;
		Shader.SetGlobalVector ("_PlanetLightDirection", new Vector3(FinalDir.x, FinalDir.y, FinalDir.z));
	}
}
