// Stand-in for Unity's Collider (no physics on .NET: settings are stored).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        // No shapes are kept, so the collider counts as a point at its transform.
        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            return transform.position;
        }
    }
}
