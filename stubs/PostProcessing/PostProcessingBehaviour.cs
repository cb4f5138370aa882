// Stand-in for Unity's Post-Processing Stack v1 (UnityEngine.PostProcessing): the camera behaviour and its profile keep their settings; nothing is rendered.
using System;

namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;

        void Awake()
        {
            // A camera built without a profile asset gets a default one, so callers find the models.
            if (profile == null) profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
        }
    }

    public class PostProcessingProfile : ScriptableObject
    {
        /// <summary>
        /// Each new model here starts with every setting at zero, for example bloom and vignette
        /// intensity; the stack's models start from their default settings.
        /// </summary>
        public AntialiasingModel antialiasing = new AntialiasingModel();
        public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
        public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
        public BloomModel bloom = new BloomModel();
        public ChromaticAberrationModel chromaticAberration = new ChromaticAberrationModel();
        public ColorGradingModel colorGrading = new ColorGradingModel();
        public UserLutModel userLut = new UserLutModel();
        public VignetteModel vignette = new VignetteModel();
    }

    [Serializable]
    public abstract class PostProcessingModel
    {
        [SerializeField] bool m_Enabled;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    [Serializable]
    public class AntialiasingModel : PostProcessingModel
    {
    }

    [Serializable]
    public class AmbientOcclusionModel : PostProcessingModel
    {
    }

    [Serializable]
    public class DepthOfFieldModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
            public float focusDistance;
            public float aperture;
        }

        [SerializeField] Settings m_Settings;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }

    [Serializable]
    public class BloomModel : PostProcessingModel
    {
        [Serializable]
        public struct BloomSettings
        {
            public float intensity;
        }

        [Serializable]
        public struct LensDirtSettings
        {
            public Texture texture;
            public float intensity;
        }

        [Serializable]
        public struct Settings
        {
            public BloomSettings bloom;
            public LensDirtSettings lensDirt;
        }

        [SerializeField] Settings m_Settings;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }

    [Serializable]
    public class ChromaticAberrationModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
            public float intensity;
        }

        [SerializeField] Settings m_Settings;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }

    [Serializable]
    public class ColorGradingModel : PostProcessingModel
    {
        [Serializable]
        public struct BasicSettings
        {
            public float postExposure;
        }

        [Serializable]
        public struct Settings
        {
            public BasicSettings basic;
        }

        [SerializeField] Settings m_Settings;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }

    [Serializable]
    public class UserLutModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
            public Texture2D lut;
            public float contribution;
        }

        [SerializeField] Settings m_Settings;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }

    [Serializable]
    public class VignetteModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
            public Color color;
            public float intensity;
        }

        [SerializeField] Settings m_Settings;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }

    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            // This stub always calls Object.Destroy, while the stack's version uses
            // DestroyImmediate in the editor when not playing.
            if (obj != null) Object.Destroy(obj);
        }
    }
}

namespace UnityEngine.PostProcessing.Examples
{
    // The stack's examples namespace, named by a using line in the game (TeaController); none of its types is used.
    internal static class ExamplesNamespace
    {
    }
}
