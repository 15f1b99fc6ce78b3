/*
 * Holds the size of the rectangle that a list item occupies, which ScrollableListContent reads for
 * layout, and draws that rectangle as a blue editor gizmo.
 */
using UnityEngine;

namespace BridaFen.Utils
{
    public class ScrollableListItem : MonoBehaviour
    {
        [SerializeField]
        private Rect frame;

        public Rect Frame
        {
            get { return frame; }
            set { frame = value; }
        }

        /// <summary>
        /// If either dimension is zero, both are taken from the world-space bounds of the first
        /// MeshRenderer found on this object or its children. Only width and height are set; x and
        /// y keep their serialized values.
        /// </summary>
        void Awake()
        {
            if (frame.width == 0 || frame.height == 0)
            {
                MeshRenderer item = GetComponentInChildren<MeshRenderer>();
                float width = item.bounds.max.x - item.bounds.min.x;
                float height = item.bounds.max.y - item.bounds.min.y;
                frame.width = width;
                frame.height = height;
            }
        }

        /// <summary>
        /// Corners are computed around the world position, so the gizmo treats the transform as the
        /// centre of the rectangle.
        /// </summary>
        void OnDrawGizmos()
        {
            Vector3 point = gameObject.transform.position;
            float depth = point.z;

            Vector2 a = new Vector2(point.x - frame.width / 2, point.y - frame.height / 2);
            Vector2 b = new Vector2(point.x + frame.width / 2, point.y + frame.height / 2);
            Vector2 c = new Vector2(point.x - frame.width / 2, point.y + frame.height / 2);
            Vector2 d = new Vector2(point.x + frame.width / 2, point.y - frame.height / 2);

            Gizmos.color = Color.blue;
            Gizmos.DrawLine(new Vector3(a.x, a.y, depth), new Vector3(d.x, d.y, depth));
            Gizmos.DrawLine(new Vector3(d.x, d.y, depth), new Vector3(b.x, b.y, depth));
            Gizmos.DrawLine(new Vector3(b.x, b.y, depth), new Vector3(c.x, c.y, depth));
            Gizmos.DrawLine(new Vector3(c.x, c.y, depth), new Vector3(a.x, a.y, depth));
        }
    }
}
