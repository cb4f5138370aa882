// Stand-in for Unity Standard Assets' ScreenOverlay image effect (UnityStandardAssets.ImageEffects): keeps its fields, draws nothing.
namespace UnityStandardAssets.ImageEffects
{
    public class ScreenOverlay : UnityEngine.MonoBehaviour
    {
        public float intensity = 1f;
    }
}
