// Stand-in for Unity's UI layout and effect types (ScrollRect, LayoutRebuilder, Shadow, Outline): stored values, no layout.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        // Stored as set; with no layout there is no content size to derive it from.
        public float verticalNormalizedPosition { get; set; }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
    }

    public class Shadow : BaseMeshEffect
    {
    }

    public class Outline : Shadow
    {
    }
}
