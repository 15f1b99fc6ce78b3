/*
 * Builds a scrollable list from a components prefab and fills it with instances made from data.
 * Awake instantiates that prefab as a child and takes the scrollable area, the
 * ScrollableListContent and an optional ScrollableListMaskController from it. It gives the area
 * and the content the layout axis, then sizes the visible length, the masks and the touch collider
 * from frame. Setting Frame repeats that sizing. SetDataAndPrefab creates one prefab instance per
 * data item, lets its U component load that item, and sends all instances to the content for a
 * single layout pass.
 */
using System.Collections.Generic;
using UnityEngine;


namespace BridaFen.Utils
{
    public class ScrollableListManager<T,U>:MonoBehaviour where U:AutoLoadableComponent<T>
    {
        /// <summary>
        /// Anchored top-left at this transform: the list spans frame.width to the right and
        /// frame.height downwards, and only width and height are read.
        /// </summary>
        [SerializeField]
        protected Rect frame;

        [SerializeField]
        public GameObject scrollableListComponentsPrefab;

        [SerializeField]
        protected tk2dUIScrollableArea area;

        [SerializeField]
        private tk2dUIScrollableArea.Axes listLayout;

        [SerializeField]
        protected ScrollableListContent content;

        [SerializeField]
        private ScrollableListMaskController maskManager;

        [SerializeField]
        private bool masksEnabled;

        [SerializeField]
        protected GameObject prefab;

        [SerializeField]
        protected int visibleItems;

        protected List<T> dataItems;

        [SerializeField]
        public GameObject placeHolder;

        protected GameObject scrollableListComponent;

        public Rect Frame
        {
            get { return frame; }
            // The sizing steps read area, which Awake sets through LoadComponents.
            set 
            {
                frame = value;
                InitializeList();
            }
        }

        /// <summary>
        /// LoadComponents must run first, because the sizing steps read the area, the content and
        /// the mask controller that it finds.
        /// </summary>
        void Awake()
        {
            LoadComponents();
            InitializeList();
        }

        private void InitializeList()
        {
            CalculateVertex();
            SetVisibleArea();
            SetCollider();
        }

        private void LoadComponents()
        {
            // The prefab needs a tk2dUIScrollableArea on its root and a ScrollableListContent on
            // itself or a child. The mask controller may be absent.
            scrollableListComponent = (GameObject)Instantiate(scrollableListComponentsPrefab);
            scrollableListComponent.transform.parent = gameObject.transform;
            scrollableListComponent.transform.localPosition = Vector3.zero;

            area = scrollableListComponent.GetComponent<tk2dUIScrollableArea>();
            area.scrollAxes = listLayout;

            content = scrollableListComponent.GetComponentInChildren<ScrollableListContent>();
            content.contentLayout = listLayout;

            maskManager = scrollableListComponent.GetComponentInChildren<ScrollableListMaskController>();
        }

        private void SetVisibleArea()
        {
            // Any axis other than XAxis uses the frame height as the visible length.
            if (area.scrollAxes == tk2dUIScrollableArea.Axes.XAxis)
            {
                area.VisibleAreaLength = frame.width;
            }
            else
            {
                area.VisibleAreaLength = frame.height;
            }

            if (masksEnabled && maskManager != null)
            {
                maskManager.SetMasks(frame);
            }
        }

        /// <summary>
        /// A BoxCollider must exist on the area's object. Its centre, half a width right and half a
        /// height down, matches the top-left anchored frame, and it is shifted one unit along -z.
        /// </summary>
        private void SetCollider()
        {
            area.gameObject.GetComponent<BoxCollider>().size = new Vector3(frame.width, frame.height, 0f);
            area.gameObject.GetComponent<BoxCollider>().center = new Vector3(frame.width / 2, -frame.height / 2, -1.0f);
        
        }

        /// <summary>
        /// Despite its name, center holds the world position of the transform, and that position
        /// serves as the top-left corner of the frame.
        /// </summary>
        private Vector3 center;
        private Vector2 v1, v2, v3, v4;

        /// <summary>
        /// Corners go clockwise from the top-left: v1 top-left, v2 top-right, v3 bottom-right, v4
        /// bottom-left. Example: position (10, 20) with a 100 by 50 frame gives v3 = (110, -30).
        /// The Vector3 values are stored in Vector2 fields, so z is dropped.
        /// </summary>
        private void CalculateVertex()
        {
            center = gameObject.transform.position;
            v1 = new Vector3(center.x, center.y, center.z);
            v2 = new Vector3(center.x + frame.width, center.y, center.z);
            v3 = new Vector3(center.x + frame.width, center.y - frame.height, center.z);
            v4 = new Vector3(center.x, center.y - frame.height, center.z);
        }

        /// <summary>
        /// Corners are recomputed on every draw so the red outline follows the object in the
        /// editor, and it is drawn at z 0.
        /// </summary>
        void OnDrawGizmos()
        {
            CalculateVertex();

            Gizmos.color = Color.red;
            Gizmos.DrawLine(new Vector3(v1.x, v1.y, 0f), new Vector3(v2.x, v2.y, 0f));
            Gizmos.DrawLine(new Vector3(v2.x, v2.y, 0f), new Vector3(v3.x, v3.y, 0f));
            Gizmos.DrawLine(new Vector3(v3.x, v3.y, 0f), new Vector3(v4.x, v4.y, 0f));
            Gizmos.DrawLine(new Vector3(v4.x, v4.y, 0f), new Vector3(v1.x, v1.y, 0f));
        }

        public void PushElement(GameObject item)
        {
            content.PushElement(item);
        }

        public void PushFillingElement(List<GameObject> items, ScrollableListContent.Filling type)
        {
            content.PushFillingElement(items, type);
        }

        /// <summary>
        /// New instances are appended after any items already in the content, so call ClearList
        /// first to replace the list. Each prefab instance needs a U component, and dataItems keeps
        /// a reference to the passed list.
        /// </summary>
        public void SetDataAndPrefab(List<T> data, GameObject target)
        {
            dataItems = data;
            prefab = target;
            
            List<GameObject> items = new List<GameObject>();

            foreach (T item in dataItems)
            {
                GameObject obj = (GameObject)Instantiate(prefab);
                obj.GetComponent<U>().LoadData(item);
                items.Add(obj);
            }

            content.PushElementsInBatch(items);
        }

        public void ClearList()
        {
            content.ClearList();
        }
    }
}
