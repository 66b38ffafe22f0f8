// Stand-in for UnityEngine.Sprite and AudioClip: named blank assets the host creates.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public sealed class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }
}
