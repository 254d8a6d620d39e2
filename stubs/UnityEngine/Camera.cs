// Stand-in for the Unity engine (UnityEngine): an orthographic Camera with its screen/viewport/world conversions,
// Screen (a 1280x768 display), SleepTimeout and GeometryUtility's frustum tests.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// These clip distances are fixed at Unity's defaults, and there is no nearClipPlane or
        /// farClipPlane setting to change them.
        /// </summary>
        internal const float Near = 0.3f, Far = 1000f;
        public float orthographicSize = 5f;

        // The first enabled camera tagged MainCamera, else the first one.
        public static Camera main
        {
            get
            {
                Object[] All = FindObjectsOfType(typeof(Camera));
                foreach (Object C in All) if (((Camera)C).CompareTag("MainCamera")) return (Camera)C;
                // With no camera tagged MainCamera this still returns the first camera, where
                // Unity returns null.
                return All.Length > 0 ? (Camera)All[0] : null;
            }
        }

        /// <summary>
        /// Always the full screen here, while Unity's pixel size follows the camera's viewport
        /// rectangle.
        /// </summary>
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return pixelWidth / (float)pixelHeight; } }

        // Viewport (0..1, z = distance along the view) to world, through the camera's own axes.
        public Vector3 ViewportToWorldPoint(Vector3 P)
        {
            Transform T = transform;
            return T.position + T.right * ((P.x - 0.5f) * 2f * orthographicSize * aspect) + T.up * ((P.y - 0.5f) * 2f * orthographicSize) + T.forward * P.z;
        }
        public Vector3 WorldToViewportPoint(Vector3 P)
        {
            Transform T = transform;
            Vector3 D = P - T.position;
            return new Vector3(Vector3.Dot(D, T.right) / (2f * orthographicSize * aspect) + 0.5f, Vector3.Dot(D, T.up) / (2f * orthographicSize) + 0.5f, Vector3.Dot(D, T.forward));
        }
        public Vector3 ScreenToViewportPoint(Vector3 P) { return new Vector3(P.x / pixelWidth, P.y / pixelHeight, P.z); }
        public Vector3 ViewportToScreenPoint(Vector3 P) { return new Vector3(P.x * pixelWidth, P.y * pixelHeight, P.z); }
        public Vector3 ScreenToWorldPoint(Vector3 P) { return ViewportToWorldPoint(ScreenToViewportPoint(P)); }
        public Vector3 WorldToScreenPoint(Vector3 P) { return ViewportToScreenPoint(WorldToViewportPoint(P)); }
        public Ray ScreenPointToRay(Vector3 P) { return new Ray(ScreenToWorldPoint(new Vector3(P.x, P.y, Near)), transform.forward); }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 768; } }
        /// <summary>
        /// A fixed 160 here, where Unity reports the device's value, which is 0 when it cannot be
        /// found.
        /// </summary>
        public static float dpi { get { return 160f; } }
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class GeometryUtility
    {
        // Left, right, bottom, top, near, far; normals point inwards.
        public static Plane[] CalculateFrustumPlanes(Camera Cam)
        {
            Transform T = Cam.transform;
            Vector3 P = T.position, R = T.right, U = T.up, F = T.forward;
            float H = Cam.orthographicSize, W = H * Cam.aspect;
            return new Plane[] { new Plane(R, P - R * W), new Plane(-R, P + R * W), new Plane(U, P - U * H), new Plane(-U, P + U * H),
                new Plane(F, P + F * Camera.Near), new Plane(-F, P + F * Camera.Far) };
        }

        public static bool TestPlanesAABB(Plane[] Planes, Bounds B)
        {
            Vector3 E = B.extents;
            foreach (Plane Side in Planes)
            {
                Vector3 N = Side.normal;
                if (Side.GetDistanceToPoint(B.center) + E.x * Mathf.Abs(N.x) + E.y * Mathf.Abs(N.y) + E.z * Mathf.Abs(N.z) < 0f) return false;
            }
            return true;
        }
    }
}
