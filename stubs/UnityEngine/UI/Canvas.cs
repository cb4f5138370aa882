// Stand-in for UnityEngine.Canvas, RectTransformUtility and Font (Unity UI module): a canvas component to enable/disable, screen points of UI positions, a font asset by name.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public sealed class RectTransformUtility
    {
        // Screen-space overlay UI (no camera) has world positions in screen pixels.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }
    }

    public sealed class Font : Object { }
}
