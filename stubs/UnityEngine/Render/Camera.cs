// Stand-in for UnityEngine.Camera, Light, ReflectionProbe, QualitySettings, ScreenCapture, TextMesh and UnityEngine.Rendering.SphericalHarmonicsL2 (Unity engine): state and a plain perspective projection, nothing drawn.

namespace UnityEngine.Rendering
{
    // Fields, not an array, so that a copy of the struct is a copy of its values.
    public struct SphericalHarmonicsL2
    {
        float shr0, shr1, shr2, shr3, shr4, shr5, shr6, shr7, shr8;
        float shg0, shg1, shg2, shg3, shg4, shg5, shg6, shg7, shg8;
        float shb0, shb1, shb2, shb3, shb4, shb5, shb6, shb7, shb8;

        public float this[int rgb, int coefficient]
        {
            get
            {
                switch (rgb * 9 + coefficient)
                {
                    case 0: return shr0; case 1: return shr1; case 2: return shr2; case 3: return shr3; case 4: return shr4; case 5: return shr5; case 6: return shr6; case 7: return shr7; case 8: return shr8;
                    case 9: return shg0; case 10: return shg1; case 11: return shg2; case 12: return shg3; case 13: return shg4; case 14: return shg5; case 15: return shg6; case 16: return shg7; case 17: return shg8;
                    case 18: return shb0; case 19: return shb1; case 20: return shb2; case 21: return shb3; case 22: return shb4; case 23: return shb5; case 24: return shb6; case 25: return shb7; case 26: return shb8;
                    default: throw new System.IndexOutOfRangeException();
                }
            }
            set
            {
                switch (rgb * 9 + coefficient)
                {
                    case 0: shr0 = value; break; case 1: shr1 = value; break; case 2: shr2 = value; break; case 3: shr3 = value; break; case 4: shr4 = value; break; case 5: shr5 = value; break; case 6: shr6 = value; break; case 7: shr7 = value; break; case 8: shr8 = value; break;
                    case 9: shg0 = value; break; case 10: shg1 = value; break; case 11: shg2 = value; break; case 12: shg3 = value; break; case 13: shg4 = value; break; case 14: shg5 = value; break; case 15: shg6 = value; break; case 16: shg7 = value; break; case 17: shg8 = value; break;
                    case 18: shb0 = value; break; case 19: shb1 = value; break; case 20: shb2 = value; break; case 21: shb3 = value; break; case 22: shb4 = value; break; case 23: shb5 = value; break; case 24: shb6 = value; break; case 25: shb7 = value; break; case 26: shb8 = value; break;
                    default: throw new System.IndexOutOfRangeException();
                }
            }
        }
    }
}

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        /// <summary>
        /// This is always the full screen size, because there is no viewport rect, whereas Unity
        /// scales it by the camera's rect.
        /// </summary>
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        // The first enabled, active camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var t = transform;
            var p = Quaternion.Inverse(t.rotation) * (position - t.position);
            float z = Mathf.Abs(p.z) < 1e-6f ? 1e-6f : p.z;
            float h = z * TanHalf;
            return new Vector3(p.x / (h * aspect) * 0.5f + 0.5f, p.y / h * 0.5f + 0.5f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float x = (pixelWidth > 0 ? pos.x / pixelWidth : 0.5f) * 2f - 1f, y = (pixelHeight > 0 ? pos.y / pixelHeight : 0.5f) * 2f - 1f;
            var dir = transform.rotation * new Vector3(x * TanHalf * aspect, y * TanHalf, 1f);
            return new Ray(transform.position + dir * nearClipPlane, dir.normalized);
        }

        /// <summary>
        /// Reports success for any non-null cubemap but renders nothing into it, unlike Unity,
        /// which renders the six faces.
        /// </summary>
        public bool RenderToCubemap(Cubemap cubemap) { return cubemap != null; }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    public sealed class ReflectionProbe : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public static class QualitySettings
    {
        // The chosen level is kept between launches, in the stand-in's PlayerPrefs; the highest until one is chosen.
        const string Key = "UnityGraphicsQuality";
        /// <summary>
        /// A fixed list of five levels, whereas Unity reads the level names from the project's
        /// quality settings.
        /// </summary>
        public static string[] names { get { return new[] { "Lowest", "Low", "Medium", "High", "Highest" }; } }
        public static int GetQualityLevel() { return PlayerPrefs.GetInt(Key, names.Length - 1); }
        /// <summary>
        /// Only stores the index, and applyExpensiveChanges is ignored: vSyncCount, lodBias and
        /// shadowDistance keep their values, whereas in Unity switching level loads that level's
        /// settings.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { PlayerPrefs.SetInt(Key, Mathf.Clamp(index, 0, names.Length - 1)); }
        public static int vSyncCount { get; set; } = 1;
        public static float lodBias { get; set; } = 2f;
        public static float shadowDistance { get; set; } = 150f;
    }

    public static class ScreenCapture
    {
        // Nothing is rendered, so there is no screen to write out.
        public static void CaptureScreenshot(string filename, int superSize = 1) { }
    }
}
