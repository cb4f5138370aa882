/*
 * Every frame, in the editor too, publishes the attached light's forward direction and its colour,
 * with intensity in the fourth component, as global shader values and in SunDir. It skips this
 * while the light is disabled.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PassLightToShaders : MonoBehaviour {
	private Light myLight;
	public static Vector3 SunDir = Vector3.one;
	private float Intensity;

	void OnEnable () {
		myLight = GetComponent<Light>();
	}
	void Update () {
		if (!myLight.enabled)
			return;
		SunDir = transform.forward;
		Vector3 FinalDir = myLight.transform.forward;
		Shader.SetGlobalVector("_SunDirection", new Vector3(FinalDir.x, FinalDir.y, FinalDir.z));
		Shader.SetGlobalVector("_SunColor", new Vector4(myLight.color.r, myLight.color.g, myLight.color.b, myLight.intensity));
	}
}
