// Stand-in for UnityEngine.Rendering.PostProcessing (v2): a volume holding a profile, nothing rendered.
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessProfile : ScriptableObject
    {
        public PostProcessProfile(string name) { this.name = name; }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile profile;
    }
}
