// Stand-in for the EventSystem and its pointer input module: the host clicks and hovers objects by hand.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class PointerInput
    {
        // The object under the pointer and the selected object (EventSystem.currentSelectedGameObject).
        public static GameObject Hovered { get; private set; }
        public static GameObject Selected { get; internal set; }

        // Pointer over go (entering it and its parents), then down and click as the engine sends them:
        // each goes to the first object from go up its parents that handles it. Clicking away from the
        // selected object deselects it; Selectable.OnPointerDown selects its own object.
        public static void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return;
            if (Hovered != go) Hover(go);
            var data = new PointerEventData { pressPosition = Input.mousePosition };

            if (Target<Selectable>(go) != Selected) Selected = null;
            GameObject press = Target<IPointerDownHandler>(go);
            Send<IPointerDownHandler>(press, h => h.OnPointerDown(data));
            if (press == null) press = Target<IPointerClickHandler>(go);
            if (press != null && Target<IPointerClickHandler>(go) == press)
                Send<IPointerClickHandler>(press, h => h.OnPointerClick(data));
        }

        // Moves the pointer onto go (null = off everything): exit for the objects left, enter for the new ones.
        public static void Hover(GameObject go)
        {
            List<GameObject> before = Chain(Hovered), after = Chain(go);
            Hovered = go;
            var data = new PointerEventData();
            foreach (var o in before)
                if (!after.Contains(o)) Send<IPointerExitHandler>(o, h => h.OnPointerExit(data));
            foreach (var o in after)
                if (!before.Contains(o)) Send<IPointerEnterHandler>(o, h => h.OnPointerEnter(data));
        }

        internal static void ResetState()
        {
            Hovered = null;
            Selected = null;
        }

        // go and its parents, while active.
        static List<GameObject> Chain(GameObject go)
        {
            var chain = new List<GameObject>();
            if (go == null || !go.activeInHierarchy) return chain;
            for (Transform t = go.transform; t != null; t = t.parent) chain.Add(t.gameObject);
            return chain;
        }

        // Enabled components of an active object that handle T.
        static List<T> Handlers<T>(GameObject go)
        {
            var list = new List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (T c in go.GetComponents<T>())
                if (!(c is Behaviour b) || b.enabled) list.Add(c);
            return list;
        }

        static GameObject Target<T>(GameObject go)
        {
            foreach (var o in Chain(go))
                if (Handlers<T>(o).Count > 0) return o;
            return null;
        }

        static void Send<T>(GameObject go, Action<T> call)
        {
            foreach (T h in Handlers<T>(go)) call(h);
        }
    }
}
