/*
 * Shared camera enums for easing, follow axes, update timing and movement plane, plus
 * RaycastOrigins, a struct holding four named corner points as Vector3 values.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D.Shakes;
using UnityEngine.Serialization;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum EaseType { EaseInOut, EaseOut, EaseIn, Linear }
    public enum FollowMode { BothAxis, HorizontalAxis, VerticalAxis }
    public enum UpdateType { LateUpdate, FixedUpdate, ManualUpdate }

    public struct RaycastOrigins
    {
        public Vector3 TopRight;
        public Vector3 TopLeft;
        public Vector3 BottomRight;
        public Vector3 BottomLeft;
    }

    public enum MovementAxis
    {
        XY,
        XZ,
        YZ
    }
}
