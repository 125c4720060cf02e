// Stand-in for the Unity namespaces src imports without using any of their types (UnityEngine.AI, UnityEngine.Networking,
// UnityEngine.Serialization).
namespace UnityEngine.AI
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Networking
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Serialization
{
    internal static class NamespaceMarker
    {
    }
}
