// Stand-in for UnityEngine.LayerMask (Unity engine): a layer bit mask and the layer-name table (new names get free slots from 8).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        static readonly string[] names = new string[32];
        static readonly object gate = new object();

        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (gate)
            {
                for (int i = 0; i < 32; i++) if (names[i] == layerName) return i;
                // An unknown name is stored in the first free slot from 8 and that slot is
                // returned, unlike Unity, which returns -1 for a layer not defined in the project.
                for (int i = 8; i < 32; i++) if (names[i] == null) { names[i] = layerName; return i; }
                return -1;
            }
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= 32) return "";
            lock (gate) return names[layer] ?? "";
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
