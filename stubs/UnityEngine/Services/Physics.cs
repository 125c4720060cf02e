// Stand-in for Unity's Physics, RaycastHit, LayerMask and Gizmos (engine not available on .NET): there is no physics
// world, so a line cast hits nothing; gizmos draw nothing.
using System;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public static class Physics
    {
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public struct LayerMask
    {
        // Unity's built-in layers; the project's own layers (project settings, absent) are named by SetLayerName.
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI",
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null, null };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }

        // Project data: the start names the project's layers (8 to 31).
        public static void SetLayerName(int layer, string layerName)
        {
            names[layer] = layerName;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
