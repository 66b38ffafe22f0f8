// Stand-in for UnityEngine.Input and KeyCode: axes, buttons, keys and mouse position set by the host each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>(), heldThisFrame = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

        public static Vector3 mousePosition { get; private set; }

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButton(string buttonName) => heldThisFrame.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
        public static bool GetKey(KeyCode key) => heldThisFrame.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetKeyUp(KeyCode key) => up.Contains(key.ToString());

        // Host side: the values hold until changed.
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void SetHeld(string nameOrKey, bool isHeld) { if (isHeld) held.Add(nameOrKey); else held.Remove(nameOrKey); }
        public static void SetMousePosition(Vector3 position) => mousePosition = position;
        /// <summary>Host side: releases every axis, button and key (they read as going up next frame).</summary>
        public static void ReleaseAll() { axes.Clear(); held.Clear(); }

        /// <summary>At frame start: keys held now but not last frame went down, the others went up.</summary>
        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            foreach (var k in held) if (!heldThisFrame.Contains(k)) down.Add(k);
            foreach (var k in heldThisFrame) if (!held.Contains(k)) up.Add(k);
            heldThisFrame.Clear();
            heldThisFrame.UnionWith(held);
        }

        internal static void Reset()
        {
            axes.Clear(); held.Clear(); heldThisFrame.Clear(); down.Clear(); up.Clear();
            mousePosition = default;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }
}
