/*
 * Static extension helpers for Unity code: settings values become decibel levels, textures are
 * shrunk and blurred, transforms are found by name or scene, and meshes, objects and renderers are
 * changed in bulk. Other helpers do visibility checks against a camera, closest-object searches,
 * Euler angle wrapping, number remapping, matrix decomposition, and conversion between saved
 * `BoolEntry` lists and dictionaries. Each method stands alone and shares no state with the
 * others. Several methods build on each other: `GetClosest` uses `NoY`, `isPointSphereInView` uses
 * `isPointInView`, and the int `ToAudioLevel` forwards to the float one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using UnityEngine.Rendering;
using Quarirex;
using Quarirex.SaveLoad;

public static class ExtensionMethods
{
    public static bool ToBool(this string s)
    {
        // Only the text "0" (ignoring surrounding whitespace) is false, so any other text, such as
        // "false" or "", counts as true.
        return s.Trim() != "0";
    }

    public static float ToAudioLevel(this int x)
    {
        // Treats the int as a percentage, so 50 becomes 0.5 and then about -6.02 dB, and 100
        // becomes 0 dB.
        return (x / 100f).ToAudioLevel();
    }

    public static float ToAudioLevel(this float x)
    {
        // Converts a linear gain to decibels as 20·log10(x). Zero would give negative infinity, so
        // it is replaced by the floor value -144.
        return x != 0 ? 20f * Mathf.Log10(x) : -144f;
    }

    public static int ToInt(this bool b) { return b ? 1 : 0; }

    public static int ZeroOneFlip(this int x)
    {
        // Any nonzero input, including negatives, gives 0, and only 0 gives 1.
        return x == 0 ? 1 : 0;
    }

    public static Texture2D BlurredCopy(this Texture2D source, int width, int height)
    {
        // Shrinks the source by an integer step in each axis and then runs two smoothing passes.
        Texture2D blurredTex = new Texture2D(width, height);
        if (source.width < width || source.height < height)
        {
            Debug.LogError(
                "BlurInto is not meant to blur into a larger texture.");
            return null;
        }

        // Integer division truncates, so a 1000-wide source into 300 gives a step of 3 and the
        // rightmost 100 columns are never sampled.
        int pixelsPerWidth = source.width / width;
        int pixelsPerHeight = source.height / height;
        for (int x = 0; x < blurredTex.width; x++)
        {
            for (int y = 0; y < blurredTex.height; y++)
            {
                int baseX = x * pixelsPerWidth;
                int baseY = y * pixelsPerHeight;

                Color c = source.GetPixel(baseX, baseY);
                // Each of the eight lerps halves the weight of what came before, so the last
                // neighbour (-1,-1) ends with 1/2 of the result, the one before it 1/4, and so on
                // down to 1/256 each for the centre pixel and (+1,0).
                c = Color.Lerp(c, source.GetPixel(baseX + 1, baseY), 0.5f);
                c = Color.Lerp(c, source.GetPixel(baseX - 1, baseY), 0.5f);
                c = Color.Lerp(c, source.GetPixel(baseX, baseY + 1), 0.5f);
                c = Color.Lerp(c, source.GetPixel(baseX, baseY - 1), 0.5f);
                c = Color.Lerp(c, source.GetPixel(baseX + 1, baseY + 1), 0.5f);
                c = Color.Lerp(c, source.GetPixel(baseX - 1, baseY + 1), 0.5f);
                c = Color.Lerp(c, source.GetPixel(baseX + 1, baseY - 1), 0.5f);
                c = Color.Lerp(c, source.GetPixel(baseX - 1, baseY - 1), 0.5f);
                blurredTex.SetPixel(x, y, c);
            }
        }
        // `Apply` uploads the first pass to the GPU copy before the second pass smooths the
        // downsized texture in place with the same neighbour weighting.
        blurredTex.Apply();
        for (int x = 0; x < blurredTex.width; x++)
        {
            for (int y = 0; y < blurredTex.height; y++)
            {
                Color c = blurredTex.GetPixel(x, y);
                c = Color.Lerp(c, blurredTex.GetPixel(x + 1, y), 0.5f);
                c = Color.Lerp(c, blurredTex.GetPixel(x - 1, y), 0.5f);
                c = Color.Lerp(c, blurredTex.GetPixel(x, y + 1), 0.5f);
                c = Color.Lerp(c, blurredTex.GetPixel(x, y - 1), 0.5f);
                c = Color.Lerp(c, blurredTex.GetPixel(x + 1, y + 1), 0.5f);
                c = Color.Lerp(c, blurredTex.GetPixel(x - 1, y + 1), 0.5f);
                c = Color.Lerp(c, blurredTex.GetPixel(x + 1, y - 1), 0.5f);
                c = Color.Lerp(c, blurredTex.GetPixel(x - 1, y - 1), 0.5f);
                blurredTex.SetPixel(x, y, c);
            }
        }
        blurredTex.Apply();
        return blurredTex;
    }

    public static SphericalHarmonicsL2 Blend(this SphericalHarmonicsL2 probe, SphericalHarmonicsL2 to, float factor)
    {
        // An L2 probe holds 3 colour channels of 9 coefficients each, and every one is lerped
        // independently. Since the struct is passed by value, the caller's `probe` is left
        // unchanged and only the return value is blended.
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                probe[i, j] = Mathf.Lerp(probe[i, j], to[i, j], factor);
            }
        }
        return probe;
    }

    public static bool ToBool(this int x)
    {
        // Only positive values are true, and negatives count as false.
        return x > 0;
    }

    public static string TypeWrite(this string s, int upToLetter)
    {
        // The later index is inserted first so that `upToLetter-4` still points into the original
        // text. For "Hello world" with 6, the result is "He<color=#ffffff15>llo
        // </color><color=#ffffff00>world</color>", which shades the last four shown letters and
        // gives the rest zero alpha.
        s = s.Insert(upToLetter, "</color><color=#ffffff00>");
        s = s.Insert(Math.Max(0, upToLetter-4), "<color=#ffffff15>");
        s += "</color>";
        return s;
    }

    public static Transform FindAll(this Transform t, string name, bool contains = false)
    {
        // The parameterless `GetComponentsInChildren` includes `t` itself but skips inactive
        // objects. For each element an exact name match is tried before a substring match, so the
        // first element in hierarchy order that passes either test is returned.
        Transform[] all = t.GetComponentsInChildren<Transform>();
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i].name == name) return all[i];
            if (contains && all[i].name.Contains(name)) return all[i];
        }
        return null;
    }

    public static Transform FindContains(this Transform t, string name)
    {
        // Searches only direct children, not deeper descendants, and returns the first whose name
        // contains the text.
        for (int i = 0; i < t.childCount; i++)
        {
            Transform r = t.GetChild(i);
            if (r.name.Contains(name)) return r;
        }
        return null;
    }

    public static Transform FindWithinScene(string name, string scene)
    {
        List<Transform> sceneTransforms = new List<Transform>();
        // `FindObjectsOfType` returns only active objects, so inactive ones in the scene are never
        // found. The first name match among them wins.
        Transform[] allT = UnityEngine.Object.FindObjectsOfType<Transform>();
        foreach (var t in allT)
        {
            if (t.gameObject.scene.name == scene)
            {
                sceneTransforms.Add(t);
            }
        }

        foreach (var t in sceneTransforms)
        {
            if(t.name == name)
            {
                return t;
            }
        }

        return null;
    }

    public static int getActiveChildCount(this Transform transform)
    {
        var accum = 0;
        foreach (Transform child in transform)
        {
            // Uses `activeSelf`, so a child counts even if it is hidden by an inactive ancestor.
            if (child.gameObject.activeSelf)
            {
                accum++;
            }
        }

        return accum;
    }

    public static void MovePivot(this MeshFilter mf, Vector3 pos)
    {
        // Vertices move by `-diff` and the transform moves by `+diff`, so the pivot lands at `pos`
        // while the geometry stays in place. The shared mesh is edited, so every `MeshFilter`
        // using it sees the shifted vertices.
        Vector3 diff = pos - mf.transform.position;
        Vector3[] vertices = mf.sharedMesh.vertices;
        for (int v = 0; v < vertices.Length; ++v)
            vertices[v] -= diff;
        mf.sharedMesh.vertices = vertices;
        mf.sharedMesh.RecalculateBounds();
        mf.transform.position += diff;
    }

    public static void DestroyMultiple(this IEnumerable<GameObject> toDie)
    {
        foreach (var obj in toDie)
        {
            // `DestroyImmediate` removes each object at once rather than at the end of the frame.
            UnityEngine.Object.DestroyImmediate(obj);
        }

    }

    public static void DestroyMultiple<T>(this IEnumerable<T> toDie) where T : Component
    {
        foreach (var obj in toDie)
        {
            // Destroys the whole GameObject that owns each component, not just the component.
            UnityEngine.Object.DestroyImmediate(obj.gameObject);
        }
    }

    public static void AddRange(this List<int> list, int a, int b, int c)
    {
        list.AddRange(new[] { a, b, c });
    }


    // Fixes euler angles to a range of -180 - 180 degrees from a less standard representaiton
    public static float reasonableEuler(this float angle)
    {
        // Recurses until the angle lies in [-180, 180]. For example, 270 becomes -90, 540 becomes
        // 180 and -540 becomes -180.
        if (angle > 180) return (angle - 360).reasonableEuler();
        else if (angle < -180) return (angle + 360).reasonableEuler();
        return angle;
    }

    // Fixes euler angles to a range of -180 - 180 degrees from a less standard representaiton
    public static Vector3 reasonableEuler(this Vector3 eulerRot)
    {
        return new Vector3(eulerRot.x.reasonableEuler(),
            eulerRot.y.reasonableEuler(),
            eulerRot.z.reasonableEuler());
    }

    public static void SetEnabled(this Renderer[] renderers, bool value)
    {
        for (var i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = value;
        }
    }

    public static void SetAllActive(this GameObject[] gameObjects, bool value)
    {
        for (var i = 0; i < gameObjects.Length; i++)
        {
            // Only do this for game objects that are actually assigned.
            if (gameObjects[i] != null)
                gameObjects[i].SetActive(value);
        }
    }

    public static T GetClosest<T>(this Vector3 pos, IEnumerable<T> objects, bool noY = false) where T : MonoBehaviour
    {
        // Squared distances keep the same ordering as real distances without a square root. An
        // empty sequence returns null, and on a tie the earlier object is kept.
        float dist = Mathf.Infinity;
        T curBest = null;
        foreach (var o in objects)
        {
            float newDist;
            if (noY)
                newDist = Vector3.SqrMagnitude(o.transform.position.NoY() - pos.NoY());
            else
                newDist = Vector3.SqrMagnitude(o.transform.position - pos);

            if (newDist < dist)
            {
                curBest = o;
                dist = newDist;
            }
        }
        return curBest;
    }

    // This overload is GetClosest, but specifically for transforms.
    public static Transform GetClosest(this Vector3 pos, IEnumerable<Transform> transforms, bool noY = false)
    {
        float dist = Mathf.Infinity;
        Transform curBest = null;
        foreach (var o in transforms)
        {
            float newDist;

            if (noY)
                newDist = Vector3.SqrMagnitude(o.transform.position.NoY() - pos.NoY());
            else
                newDist = Vector3.SqrMagnitude(o.transform.position - pos);

            // Uses the same strict comparison as the generic overload, so the first of equally
            // distant transforms wins.
            if (newDist < dist)
            {
                curBest = o;
                dist = newDist;
            }
        }
        return curBest;
    }

    public static bool Contains(this string[] arr, string str)
    {
        for (var i = 0; i < arr.Length; i++)
        {
            // Uses ordinal string equality, so case and whitespace must match exactly.
            if (str == arr[i]) return true;
        }

        return false;
    }

    public static float GetWorldHighestY(this RectTransform rectTrans)
    {
        var v = new Vector3[4];
        // `GetWorldCorners` fills the four corners in world space, and the highest y is taken from
        // all of them so that a rotated rect still gives its true top.
        rectTrans.GetWorldCorners(v);
        return Mathf.Max(v[0].y, v[1].y, v[2].y, v[3].y);
    }
    public static float GetWorldLowestY(this RectTransform rectTrans)
    {
        var v = new Vector3[4];
        rectTrans.GetWorldCorners(v);
        return Mathf.Min(v[0].y, v[1].y, v[2].y, v[3].y);
    }

    public static Vector3[] GetCorners(this Bounds bounds, bool addCenter = true)
    {
        Vector3[] arr;
        if (addCenter)
            arr = new Vector3[9];
        else
            arr = new Vector3[8];
        // Index 0 is min and 1 is max. Indices 2–7 mix their components to form the other six box
        // corners, and index 8 holds the centre when requested.
        arr[0] = bounds.min;
        arr[1] = bounds.max;
        arr[2] = new Vector3(arr[0].x, arr[0].y, arr[1].z);
        arr[3] = new Vector3(arr[0].x, arr[1].y, arr[0].z);
        arr[4] = new Vector3(arr[1].x, arr[0].y, arr[0].z);
        arr[5] = new Vector3(arr[0].x, arr[1].y, arr[1].z);
        arr[6] = new Vector3(arr[1].x, arr[0].y, arr[1].z);
        arr[7] = new Vector3(arr[1].x, arr[1].y, arr[0].z);
        if (addCenter)
            arr[8] = bounds.center;
        return arr;
    }

    public static bool isSchematicButton(this EsButton.IButton button)
    {
        if (button == null)
        {
            return false;
        }
        // Exact type comparison, so subclasses of these button types are not matched.
        if (button.GetType() == typeof(MultiPurposeButton))
        {
            return ((button as MultiPurposeButton).purpose == MultiPurposeButton.Purpose.Schematic);
        }
        else if (button.GetType() == typeof(BigCraftButton))
        {
            return true;
        }
        return false;
    }

    public static void CopyValuesFrom(this Component self, Component from)
    {
        System.Type type = from.GetType();
        // Copies every public field of `from`'s runtime type, so `self` must be of that type or
        // derive from it or `SetValue` throws. Properties and non-public fields are not copied.
        System.Reflection.FieldInfo[] fields = type.GetFields();
        foreach (var field in fields)
        {
            field.SetValue(self, field.GetValue(from));
        }
    }

    public static Vector3 ClosestPointOnLine(this Vector3 point, Vector3 a, Vector3 b)
    {
        // Using perpindicular from point to line
        Vector3 AP = point - a;       //Vector from A to P   
        Vector3 AB = (b - a).normalized;       //Vector from A to B  

        // `dot` is how far along AB the point projects, measured from `a`, and it is clamped to
        // the segment [0, lineDist]. With a=(0,0,0), b=(10,0,0) and point (3,5,0), dot is 3 and
        // the result is (3,0,0). A point at (-2,1,0) gives -2 and returns `a`.
        float lineDist = Vector3.Distance(a, b);

        float dot = Vector3.Dot(AB, AP);

        // Check for end points
        if (dot <= 0)
        {
            return a;
        }
        else if (dot >= lineDist)
        {
            return b;
        }
        else
        {
            // Get the closest point
            Vector3 proj = AB * dot;
            return a + proj;
        }
    }
    
    public static Dictionary<string, bool> ToDictionary(this List<BoolEntry> list)
    {
        Dictionary<string, bool> dict = new Dictionary<string, bool>();

        foreach (var entry in list)
        {
            // `Add` throws if the list holds the same key twice.
            dict.Add(entry.Key, entry.Value);
        }

        return dict;
    }

    public static List<BoolEntry> ToBoolKeys(this Dictionary<string, bool> dict)
    {
        List<BoolEntry> list = new List<BoolEntry>();

        foreach (var entry in dict)
        {
            // Reverses `ToDictionary`, giving one entry per key in the dictionary's enumeration
            // order.
            list.Add(new BoolEntry(entry.Key, entry.Value));
        }

        return list;
    }

    public static string ToPosHash(this Vector3 pos)
    {
        // Each axis becomes two decimals joined with no separator, so (1.234, -5, 0.1) gives
        // "1.23-5.000.10". `ToString` uses the current culture's decimal mark.
        string x = Math.Round(pos.x, 2).ToString("0.00");
        string y = Math.Round(pos.y, 2).ToString("0.00");
        string z = Math.Round(pos.z, 2).ToString("0.00");
        return x + y + z;
    }

    public static bool IsPointInBox(this BoxCollider boxCol, Vector3 point)
    {
        Vector3 boxCenter = boxCol.bounds.center;
        // Casts from the point toward the box centre. A ray that starts inside a collider does not
        // report a hit on it, so a miss means the point is inside and a hit means it is outside.
        var ray = new Ray(point, (boxCenter - point).normalized);
        if (boxCol.Raycast(ray, out var info, 2000f)) {
            return false; } else { return true; }
    }

    public static Vector3 SpecialWorldToScreenPoint(this Camera cam, Vector3 point)
    {
        // The returned z is the depth in front of the camera, and a non-positive value means the
        // point is behind it.
        var result = cam.WorldToScreenPoint(point);

        // respect if the icon is behind us and don't show it
        if (result.z > 0f)
        {
            return result;
        }
        else
        {
            // Pushes the point far off screen but keeps the depth, so callers can still tell it
            // was behind.
            return new Vector3(-1000f, -1000f, result.z);
        }
    }

    public static bool isPointInView(this Camera cam, Vector3 point)
    {
        // Viewport x and y run 0–1 across the screen, and a negative z means the point is behind
        // the camera.
        var transPos = cam.WorldToViewportPoint(point);

        if (transPos.x < 0 || transPos.x > 1)
        {
            return false;
        }
        if (transPos.y < 0 || transPos.y > 1)
        {
            return false;
        }
        if (transPos.z < 0)
        {
            return false;
        }
        
        return true;
    }

    public static bool isPointSphereInView(this Camera cam, Vector3 point, float radius, float maxDist)
    {
        var camT = cam.transform;
        // Points beyond `maxDist` are rejected before any raycast is made.
        if (Vector3.Distance(camT.position, point) > maxDist)
        {
            return false;
        }

        // Three samples on the sphere, offset along the camera's up and right axes. The two lower
        // samples are raised by a quarter radius along world up rather than lowered.
        Vector3[] extremes = new Vector3[3] {
            point + camT.up * radius,                                    // This is top.
            point + (camT.right * -radius) + (Vector3.up * (radius * 0.25f)), // This is bottom left.
            point + (camT.right * radius) + (Vector3.up * (radius * 0.25f)),  // This is bottom right.
        };

        // The inverted mask lets the rays pass through the "Roads" layer, and triggers are
        // ignored, so only solid non-road geometry can block the view.
        LayerMask mask = 1 << LayerMask.NameToLayer("Roads");
        foreach(var extreme in extremes)
        {
            if(Physics.Raycast(extreme, camT.position - extreme, out var hit, maxDist, ~mask, QueryTriggerInteraction.Ignore))
            {
                // The sphere counts as visible when a sample's ray first hits a collider named
                // "Player" and that sample also lies inside `Player.cam`'s view.
                if (hit.collider.name == "Player" && isPointInView(Player.cam, extreme))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public static Vector2 ToVector2XZ(this Vector3 v)
    {
        return new Vector2(v.x, v.z);
    }

    public static Vector3 NoY(this Vector3 v)
    {
        return new Vector3(v.x, 0, v.z);
    }

    public static Vector3 NoX(this Vector3 v)
    {
        return new Vector3(0, v.y, v.z);
    }

    public static Vector3 NoZ(this Vector3 v)
    {
        return new Vector3(v.x, v.y, 0);
    }

    public static Vector3 SwapYandZ(this Vector3 v)
    {
        return new Vector3(v.x, v.z, v.y);
    }

    public static float Remap(this float value, float from1, float to1, float from2, float to2)
    {
        // Linear map from [from1, to1] to [from2, to2], with no clamping. For example, 5 in 0..10
        // mapped to 100..200 gives 150, and 15 gives 250.
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

    public static float RemapClamped(this float value, float from1, float to1, float from2, float to2)
    {
        float v = (value - from1) / (to1 - from1) * (to2 - from2) + from2;
        // Min and Max let the clamp work when the output range is reversed, such as 1..0.
        return Mathf.Clamp(v, Mathf.Min(from2, to2), Mathf.Max(from2, to2));
    }

    public static float RemapToZeroOneHermit(this float value, float from, float to)
    {
        float v = ((value - from) / (to - from));
        v = Mathfx.Hermite(0, 1, Mathf.Clamp01(v));
        // The returned value is the Hermite-eased position of `value` between `from` and `to`,
        // clamped to 0–1. For example, 15 between 10 and 20 gives 0.5.
        return Mathf.Clamp01(v);
    }

    public static bool Between(this float x, float a, float b)
    {
        // Both ends are excluded, so x equal to a or b returns false.
        return x > a && x < b;
    }

    public static Quaternion ExtractRotation(this Matrix4x4 matrix)
    {
        Vector3 forward;
        // The third column is the local z axis and the second is the local y axis. `LookRotation`
        // builds the rotation from these two directions, so their lengths have no effect.
        forward.x = matrix.m02;
        forward.y = matrix.m12;
        forward.z = matrix.m22;

        Vector3 upwards;
        upwards.x = matrix.m01;
        upwards.y = matrix.m11;
        upwards.z = matrix.m21;

        return Quaternion.LookRotation(forward, upwards);
    }

    public static Vector3 ExtractPosition(this Matrix4x4 matrix)
    {
        Vector3 position;
        // The translation sits in the fourth column.
        position.x = matrix.m03;
        position.y = matrix.m13;
        position.z = matrix.m23;
        return position;
    }

    public static Vector3 ExtractScale(this Matrix4x4 matrix)
    {
        Vector3 scale;
        // Each scale axis is the length of the matching column, which holds that local axis
        // multiplied by its scale.
        scale.x = new Vector4(matrix.m00, matrix.m10, matrix.m20, matrix.m30).magnitude;
        scale.y = new Vector4(matrix.m01, matrix.m11, matrix.m21, matrix.m31).magnitude;
        scale.z = new Vector4(matrix.m02, matrix.m12, matrix.m22, matrix.m32).magnitude;
        return scale;
    }
}
