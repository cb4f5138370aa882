/*
 * Pushes inspector-set colours to shaders every frame, in edit mode as well as play mode. The
 * ambient colour goes to a global shader property each frame. The horizon, zenith and cloud-shadow
 * colours reach the skybox material only while UpdateSkybox is set, using property IDs cached in
 * Awake.
 */
using UnityEngine;

namespace Quarirex
{
    [ExecuteInEditMode]
    public class SimpleDaySettings : MonoBehaviour
    {
        public Material SkyboxMat;
        public bool UpdateSkybox;

        public Color AmbientColor;
        public Color CloudShadowColor;
        public Color HorizonColor;
        public Color ZenithColor;

        /// <summary>
        /// Looked up once in Awake so Update avoids string lookups each frame.
        /// </summary>
        private int _HorizonColorId;
        private int _ZenithColorId;
        private int _ShadowColorId;

        void Awake()
        {
            _HorizonColorId = Shader.PropertyToID("_HorizonColor");
            _ZenithColorId = Shader.PropertyToID("_ZenithColor");
            _ShadowColorId = Shader.PropertyToID("_CloudShadowColor");
        }

        void Update()
        {
            Shader.SetGlobalColor("GlobalAmbientColor", AmbientColor);
            
            if(UpdateSkybox)
            {
                SkyboxMat.SetColor(_HorizonColorId, HorizonColor);
                SkyboxMat.SetColor(_ZenithColorId, ZenithColor);
                SkyboxMat.SetColor(_ShadowColorId, CloudShadowColor);
            }
        }
    }
}
