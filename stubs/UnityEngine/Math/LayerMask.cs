// Stand-in for UnityEngine.LayerMask: int bit mask; layer names fixed for built-ins, others numbered 8, 9, ... on first use.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };
        static readonly string[] names = new string[32];

        static LayerMask() => ResetState();

        internal static void ResetState()
        {
            System.Array.Clear(names, 0, names.Length);
            builtIn.CopyTo(names, 0);
        }

        /// <summary>The layer's number; an unknown name takes the next free user layer (8..31), -1 when none is left.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (var i = 0; i < names.Length; i++)
                if (names[i] == layerName) return i;
            for (var i = 8; i < names.Length; i++)
                if (names[i] == null) { names[i] = layerName; return i; }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            var mask = 0;
            foreach (var n in layerNames ?? new string[0])
            {
                var layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
