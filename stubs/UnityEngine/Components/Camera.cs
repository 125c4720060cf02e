// Stand-in for Unity's Camera and RectTransformUtility (nothing is drawn on .NET; points are projected orthographically
// through the camera's transform onto a fixed 1920x1080 screen).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal const float ScreenWidth = 1920f;
        internal const float ScreenHeight = 1080f;

        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera[] all = FindObjectsOfType<Camera>();
                foreach (Camera c in all)
                {
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return all.Length > 0 ? all[0] : null;
            }
        }

        // x and y run 0..1 across the view (orthographicSize is half its height); z is the distance in front.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * ScreenWidth / ScreenHeight;
            return new Vector3(0.5f + local.x / (2f * halfWidth), 0.5f + local.y / (2f * halfHeight), local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * ScreenWidth, v.y * ScreenHeight, v.z);
        }
    }

    public static class RectTransformUtility
    {
        // With no camera (a screen-space overlay canvas) world positions already are screen positions.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            Vector3 p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }
    }
}
