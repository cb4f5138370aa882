/*
 * In edit mode and at runtime, binds OcclusionTexture to the global shader texture
 * _GlobalOcclusion whenever the global binding differs from it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GlobalOcclusionMap : MonoBehaviour {

    public Texture OcclusionTexture;

    int cachedShaderID;

    void Awake () 
	{
        cachedShaderID = Shader.PropertyToID("_GlobalOcclusion");
    }
	void Update() 
	{
        if(Shader.GetGlobalTexture(cachedShaderID) != OcclusionTexture)
        {
            Shader.SetGlobalTexture(cachedShaderID, OcclusionTexture);
        }
	}
}
