// Stand-in for Unity's RectTransform (engine not available on .NET): stored fields, no layout engine.
// anchoredPosition maps onto localPosition x,y, and rect is the parent's rect spread by the anchors plus sizeDelta.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        Vector2 pivotValue = new Vector2(0.5f, 0.5f);
        Vector2 sizeDeltaValue = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        /// <summary>
        /// Unlike Unity, where localPosition also includes where the anchors sit inside the parent
        /// rect, here the anchors never shift localPosition, so changing anchorMin or anchorMax
        /// leaves the object where it was.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        public Vector2 anchorMin
        {
            get { return anchorMinValue; }
            set { anchorMinValue = value; }
        }

        public Vector2 anchorMax
        {
            get { return anchorMaxValue; }
            set { anchorMaxValue = value; }
        }

        public Vector2 pivot
        {
            get { return pivotValue; }
            set { pivotValue = value; }
        }

        public Vector2 sizeDelta
        {
            get { return sizeDeltaValue; }
            set { sizeDeltaValue = value; }
        }

        // The corner opposite offsetMin moves; offsetMin (anchoredPosition - sizeDelta * pivot) stays put.
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDeltaValue, Vector2.one - pivotValue); }
            set
            {
                Vector2 change = value - offsetMax;
                sizeDeltaValue += change;
                anchoredPosition += Vector2.Scale(change, pivotValue);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDeltaValue;
                if (parentTransform is RectTransform p)
                {
                    Rect parentRect = p.rect;
                    size.x += parentRect.width * (anchorMaxValue.x - anchorMinValue.x);
                    size.y += parentRect.height * (anchorMaxValue.y - anchorMinValue.y);
                }
                return new Rect(-pivotValue.x * size.x, -pivotValue.y * size.y, size.x, size.y);
            }
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform r)
            {
                anchorMinValue = r.anchorMinValue;
                anchorMaxValue = r.anchorMaxValue;
                pivotValue = r.pivotValue;
                sizeDeltaValue = r.sizeDeltaValue;
            }
        }
    }
}
