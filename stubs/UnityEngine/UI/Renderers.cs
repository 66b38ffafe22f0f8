// Stand-in for UnityEngine.Renderer, SpriteRenderer, SpriteMask, SortingLayer and Light: plain state, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        int layerId;
        string layerName = "Default";

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public int sortingLayerID
        {
            get => layerId;
            set { layerId = value; layerName = SortingLayer.IDToName(value); }
        }

        public string sortingLayerName
        {
            get => layerName;
            set { layerName = value; layerId = SortingLayer.NameToID(value); }
        }
    }

    public enum SpriteMaskInteraction { None, VisibleInsideMask }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
    }

    public sealed class SpriteMask : Renderer { }

    // Sorting layer ids are stable per name: "Default" is 0, other names get 1, 2, ... in order of first use.
    public struct SortingLayer
    {
        static readonly List<string> names = new List<string> { "Default" };

        public static int NameToID(string name)
        {
            int id = names.IndexOf(name);
            // An unknown name becomes a new layer in this stub. In Unity, sorting layers come only
            // from the project settings, and a lookup never creates one.
            if (id < 0) { names.Add(name); id = names.Count - 1; }
            return id;
        }

        public static string IDToName(int id) => id >= 0 && id < names.Count ? names[id] : "";
    }

    public sealed class Light : Behaviour { }
}
