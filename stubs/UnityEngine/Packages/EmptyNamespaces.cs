// Stand-in for packages whose namespaces src/ imports without using anything from them.
namespace DG.Tweening { internal static class NamespaceAnchor { } }
namespace MilkShake { internal static class NamespaceAnchor { } }
namespace DialogueEditor { internal static class NamespaceAnchor { } }
namespace Chronos { internal static class NamespaceAnchor { } }
namespace UnityEngine.Rendering { internal static class NamespaceAnchor { } }
namespace UnityEngine.Serialization { internal static class NamespaceAnchor { } }
