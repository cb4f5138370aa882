// Building blocks for the host's scene builders: objects, components, and the references a scene
// file would hold in the components' serialized fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// What the scene's UI buttons hold beside the game's button scripts: a click from the
    /// EventSystem uses the button (the onClick call the scene wires in the editor).
    /// </summary>
    public class ClickUse : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
    {
        public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            var button = GetComponent<EsButton.IButton>();
            if (button is Behaviour b && b.isActiveAndEnabled) button.Use();
        }
    }

    /// <summary>
    /// An InputField's value-changed call, wired by method name as the scene holds it, so that a
    /// copy made from a prefab calls its own receiver.
    /// </summary>
    public class ValueChangedCall : MonoBehaviour
    {
        public string Method;
        void Awake() => GetComponent<UnityEngine.UI.InputField>().onValueChanged.AddListener(_ => SendMessageUpwards(Method));
    }

    public static class SceneKit
    {
        public static GameObject Obj(string name, Transform parent = null, bool ui = false, bool active = true)
        {
            var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(string name, Transform parent = null, bool ui = false) where T : Component
            => Obj(name, parent, ui).AddComponent<T>();

        public static GameObject Asset(GameObject go) => EngineLoop.MakeAsset(go);

        static GameObject interactIcon;

        /// <summary>The icon every interactive shows when the player is near: a billboard over a quad, built once a scene.</summary>
        public static GameObject InteractIcon()
        {
            if (interactIcon != null) return interactIcon;
            var icon = Obj("InteractIcon");
            icon.AddComponent<ItemIconBillboard>();
            Add<MeshRenderer>("Quad", icon.transform);
            return interactIcon = Asset(icon);
        }

        static bool IsUi(Type t) => t.Namespace == "UnityEngine.UI" || t.Namespace == "TMPro" || t == typeof(RectTransform);

        /// <summary>
        /// Fills the null object references of a component's serialized fields, as the scene file
        /// would: a scene object of a game type of the field's name (see Make), else, when the scene
        /// holds none of that type, a new child holding it. GameObject fields get an inactive child
        /// (a panel the code opens).
        /// </summary>
        public static void Fill(Component c, int depth = 1)
        {
            var type = c.GetType();
            bool ui = c.transform is RectTransform;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.GetCustomAttribute<HideInInspector>() != null) continue;
                    var ft = f.FieldType;
                    if (!typeof(UnityEngine.Object).IsAssignableFrom(ft))
                    {
                        if (f.GetValue(c) == null) f.SetValue(c, Default(ft, 0));
                        continue;
                    }
                    if (f.GetValue(c) as UnityEngine.Object != null) continue;
                    object value = Make(ft, f.Name, c.transform, ui, depth);
                    if (value != null) f.SetValue(c, value);
                }
            }
        }

        /// <summary>What a scene file holds for an unset serialized value: "", empty lists, new data objects.</summary>
        static object Default(Type ft, int depth)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
            if (depth > 5 || ft.IsAbstract || ft.IsInterface || typeof(Delegate).IsAssignableFrom(ft) || !ft.IsSerializable
                || ft.GetConstructor(Type.EmptyTypes) == null) return null;
            var o = Activator.CreateInstance(ft);
            foreach (var f in ft.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (!f.IsInitOnly && !f.IsNotSerialized && !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && f.GetValue(o) == null)
                    f.SetValue(o, Default(f.FieldType, depth + 1));
            return o;
        }

        static object Make(Type ft, string name, Transform parent, bool ui, int depth)
        {
            if (ft == typeof(GameObject)) return Obj(name, parent, ui, false);
            if (ft == typeof(Transform)) return Obj(name, parent, ui).transform;
            if (ft == typeof(RectTransform)) return Obj(name, parent, true).transform;
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (ft.IsAbstract) return null;
                bool game = ft.Assembly != typeof(GameObject).Assembly;
                if (game)
                {
                    // One that bears the field's name, or any when the field is named after its type
                    // (player, daycycler); with only others of the type in the scene the field stays empty.
                    var all = UnityEngine.Object.FindObjectsOfType(ft, true);
                    var existing = all.FirstOrDefault(o => string.Equals(o.name, name, StringComparison.OrdinalIgnoreCase))
                        ?? (string.Equals(ft.Name, name, StringComparison.OrdinalIgnoreCase) ? all.FirstOrDefault() : null);
                    if (existing != null || all.Length > 0) return existing;
                }
                var go = Obj(name, parent, ui || IsUi(ft));
                var comp = go.GetComponent(ft) ?? go.AddComponent(ft);
                if (game && depth > 0) Fill(comp, depth - 1);
                return comp;
            }
            if (ft.IsAbstract) return null;
            // Assets (materials, textures, clips, profiles ...): a blank one.
            if (ft == typeof(ScriptableObject) || ft.IsSubclassOf(typeof(ScriptableObject))) return ScriptableObject.CreateInstance(ft);
            var ctor = ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor == null) return null;
            var asset = (UnityEngine.Object)ctor.Invoke(null);
            asset.name = name;
            return asset;
        }

        /// <summary>Fills every game component under a root (see Fill).</summary>
        public static void FillAll(GameObject root, int depth = 1)
        {
            foreach (var button in root.GetComponentsInChildren<EsButton.IButton>(true))
                if (((Component)button).GetComponent<ClickUse>() == null) ((Component)button).gameObject.AddComponent<ClickUse>();
            foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(true).ToList())
                if (mb.GetType().Assembly != typeof(GameObject).Assembly) Fill(mb, depth);
        }
    }
}
