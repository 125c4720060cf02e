// Stand-in for Unity UI Extensions' UI_ScrollRectOcclusion (hides scroll items outside the viewport).
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    // With no screen to measure, every item counts as inside the viewport, so nothing is hidden.
    public class UI_ScrollRectOcclusion : MonoBehaviour
    {
        public void Init()
        {
        }

        public void OnScroll(Vector2 position)
        {
        }
    }
}
