// Stand-in for UnityEngine.Input and KeyCode: axes, buttons, keys and mouse position set by the host each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>(), heldThisFrame = new HashSet<string>(), down = new HashSet<string>();

        public static Vector3 mousePosition { get; private set; }

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static bool GetButton(string buttonName) => heldThisFrame.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());

        // Host side: the values hold until changed.
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void SetHeld(string nameOrKey, bool isHeld) { if (isHeld) held.Add(nameOrKey); else held.Remove(nameOrKey); }
        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        /// <summary>At frame start: keys held now but not last frame went down.</summary>
        internal static void BeginFrame()
        {
            down.Clear();
            foreach (var k in held) if (!heldThisFrame.Contains(k)) down.Add(k);
            heldThisFrame.Clear();
            heldThisFrame.UnionWith(held);
        }

        internal static void Reset()
        {
            axes.Clear(); held.Clear(); heldThisFrame.Clear(); down.Clear();
            mousePosition = default;
        }
    }

    public enum KeyCode
    {
        Tab = 9, Escape = 27,
        I = 105,
        F11 = 292, F12
    }
}
