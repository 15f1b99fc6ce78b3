// Stand-in for the Unity engine's camera (UnityEngine.Camera) and view tests (GeometryUtility). Nothing
// is drawn: a camera keeps its settings and maps between screen and world orthographically: the screen
// (Screen.width x Screen.height pixels, narrowed by rect) shows 2 * orthographicSize world units in
// height around the camera's position, looking along its forward axis.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;

        /// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera, else null.</summary>
        public static Camera main
        {
            get
            {
                Camera[] cameras = FindObjectsOfType<Camera>();
                return cameras.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cameras.FirstOrDefault();
            }
        }

        float PixelX { get { return rect.x * Screen.width; } }
        float PixelY { get { return rect.y * Screen.height; } }
        float PixelWidth { get { return rect.width * Screen.width; } }
        float PixelHeight { get { return rect.height * Screen.height; } }

        // World units per pixel.
        float UnitsPerPixel
        {
            get { return PixelHeight <= 0f ? 0f : 2f * orthographicSize / PixelHeight; }
        }

        // x, y in pixels; z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = UnitsPerPixel;
            Vector3 local = new Vector3((position.x - PixelX - PixelWidth / 2f) * unit, (position.y - PixelY - PixelHeight / 2f) * unit, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float unit = UnitsPerPixel;
            if (unit == 0f)
                return new Vector3(PixelX, PixelY, local.z);
            return new Vector3(local.x / unit + PixelX + PixelWidth / 2f, local.y / unit + PixelY + PixelHeight / 2f, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray();
        }

        // World to camera space (its rotation part): camera space looks down -z, as in the engine.
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Quaternion inverse = Quaternion.Inverse(transform.rotation);
                Vector3 x = inverse * Vector3.right, y = inverse * Vector3.up, z = inverse * Vector3.forward;
                return new Matrix4x4
                {
                    m00 = x.x, m01 = y.x, m02 = z.x,
                    m10 = x.y, m11 = y.y, m12 = z.y,
                    m20 = -x.z, m21 = -y.z, m22 = -z.z
                };
            }
        }

        // The six planes of the view box, normals pointing inside.
        internal Plane[] FrustumPlanes()
        {
            Vector3 bottomLeft = ScreenToWorldPoint(new Vector3(PixelX, PixelY, nearClipPlane));
            Vector3 topRight = ScreenToWorldPoint(new Vector3(PixelX + PixelWidth, PixelY + PixelHeight, farClipPlane));
            Vector3 right = transform.right, up = transform.up, forward = transform.forward;
            return new[]
            {
                new Plane(right, bottomLeft),
                new Plane(-right, topRight),
                new Plane(up, bottomLeft),
                new Plane(-up, topRight),
                new Plane(forward, bottomLeft),
                new Plane(-forward, topRight)
            };
        }
    }

    public static class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            return camera.FrustumPlanes();
        }

        // True unless the box lies wholly outside one of the planes.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane p in planes)
            {
                Vector3 n = p.normal, e = bounds.extents;
                float reach = System.Math.Abs(n.x) * e.x + System.Math.Abs(n.y) * e.y + System.Math.Abs(n.z) * e.z;
                if (Vector3.Dot(n, bounds.center) + p.distance + reach < 0f)
                    return false;
            }
            return true;
        }
    }
}
