/*
 * Scrolls the sky's cloud textures by shifting one offset every frame and writing it to two shader
 * properties.
 */
using UnityEngine;

public class CloudPanner : MonoBehaviour
{
	private Material _mat;

	private int zenithClouds;

	private int horizonClouds;

	private float speed = -0.0008f;

	private float offset = 0.94f;

	private void Awake()
	{
		zenithClouds = Shader.PropertyToID("uv_ZenithClouds");
		horizonClouds = Shader.PropertyToID("uv2_HorizonClouds");
		_mat = base.GetComponent<MeshRenderer>().sharedMaterial;
	}

	public void SetOffset(float newOffset)
	{
		offset = newOffset;
	}

	private void Update()
	{
		// The offset falls by 0.0008 per second; the shared material is changed, so every renderer
		// using it scrolls too.
		offset += Time.deltaTime * speed;
		_mat.SetFloat(zenithClouds, offset);
		_mat.SetFloat(horizonClouds, offset);
	}
}
