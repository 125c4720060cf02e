// Stand-in for ProCamera2D's camera component (the part src reads and writes: offsets and movement axis).
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2D : MonoBehaviour
    {
        public MovementAxis Axis;
        public float OffsetX;
        public float OffsetY;
    }
}
