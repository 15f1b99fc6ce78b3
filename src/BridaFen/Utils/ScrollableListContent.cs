/*
 * Lays out child GameObjects end to end along one axis inside a tk2d scrollable area and reports
 * their total extent as the area's content length. Pushing one item or a batch parents the objects
 * here, names them from a running counter, then lays out every item again. Filling objects are
 * kept in separate per-side lists and are placed only during a later layout pass: the left list
 * before the first item, the right list after the last. ClearList destroys all three lists'
 * objects and resets the counter.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BridaFen.Utils
{
    public class ScrollableListContent : MonoBehaviour
    {
        /// <summary>
        /// Placement cursor for the latest layout pass; OrganizeContent resets it to zero at the
        /// start of every call.
        /// </summary>
        [SerializeField] private Vector3 position;

        [SerializeField] private tk2dUIScrollableArea scrollableArea;

        public tk2dUIScrollableArea.Axes contentLayout;

        /// <summary>
        /// Total extent of all content items along the layout axis from the latest layout pass;
        /// right filling also starts at this distance.
        /// </summary>
        [SerializeField] private float length;

        /// <summary>
        /// Running counter used only in item names; it starts at 1 and ClearList resets it.
        /// </summary>
        [SerializeField]
        private int index = 1;

        [SerializeField] private bool hasFilling;

        /// <summary>
        /// When true, layout leaves the scrollable area's ContentLength untouched.
        /// </summary>
        [SerializeField] public bool fixedLength;

        /// <summary>
        /// Layout order follows the insertion order of this list.
        /// </summary>
        private List<GameObject> contentObjects = new List<GameObject>();
        private List<GameObject> leftFillingObjects = new List<GameObject>();
        private List<GameObject> rightFillingObjects = new List<GameObject>();

        /// <summary>
        /// Every item is placed again from scratch, so each push costs a full pass. Each item's
        /// top-left corner goes at the cursor, with its centre half a width right and half a height
        /// down, and then the cursor moves by the item's width or height. Example on XAxis with
        /// widths 100 and 50: the centres land at x 50 and 125, and length ends at 150.
        /// </summary>
        private void OrganizeContent() 
        {
            position = Vector3.zero;
            length = 0;            
            
            foreach(GameObject item in contentObjects)
            {
                Transform itemTransform = item.transform;
                ScrollableListItem itemComponent = itemTransform.GetComponent<ScrollableListItem>();
                // Frame needs a size here, set either in the inspector or by
                // ScrollableListItem.Awake from a MeshRenderer.
                float width = itemComponent.Frame.width;
                float height = itemComponent.Frame.height;
                Vector3 itemPosition = new Vector3(width / 2f, -height / 2f, 0f);

                itemTransform.localPosition = position + itemPosition;

                if (contentLayout == tk2dUIScrollableArea.Axes.XAxis)
                {
                    position += new Vector3(width, 0f, 0f);
                    length +=width;
                }
                else if (contentLayout == tk2dUIScrollableArea.Axes.YAxis)
                {
                    position += new Vector3(0f, -height, 0f);
                    length += height;
                }
            }

            // With a layout other than XAxis or YAxis, every item stays at its half-size offset
            // from the origin and ContentLength is not set.
            if(contentLayout == tk2dUIScrollableArea.Axes.XAxis && fixedLength == false)
            {
                scrollableArea.ContentLength = length;
            }
            else if(contentLayout == tk2dUIScrollableArea.Axes.YAxis && fixedLength == false)
            {
                scrollableArea.ContentLength = Mathf.Abs(length);
            }

            // Filling is positioned only here, so filling pushed after the latest content push
            // stays at the origin until the next layout.
            if(hasFilling)
                OrganizeFilling();
        }

        public void PushElement(GameObject item)
        {
            // The component must exist so that layout can read its Frame.
            item.EnsureComponent<ScrollableListItem>();
            item.transform.parent = gameObject.transform;
            item.name = string.Format("{0}-item", index);
            contentObjects.Add(item);
            index++;

            OrganizeContent();
        }

        public void PushElementsInBatch(List<GameObject> items)
        {
            foreach(GameObject item in items)
            {
                item.EnsureComponent<ScrollableListItem>();
                item.transform.parent = gameObject.transform;
                item.name = string.Format("2.{0}-item", index);
                contentObjects.Add(item);
                index++;
            }

            OrganizeContent();
        }

        /// <summary>
        /// Replaces the filling list for the given side without running a layout. Each item is
        /// reset to the local origin until OrganizeFilling places it.
        /// </summary>
        public void PushFillingElement(List<GameObject> items, Filling type)
        {
            int index = 1;
            hasFilling = true;

            if (type == Filling.left)
                leftFillingObjects.Clear();
            else if(type == Filling.right)
                rightFillingObjects.Clear();

            foreach (GameObject item in items)
            {
                item.EnsureComponent<ScrollableListItem>();
                item.transform.parent = gameObject.transform;
                item.name = string.Format("1.{0}-filling", index);
                item.transform.localPosition = Vector3.zero;

                if (type == Filling.left)
                    leftFillingObjects.Add(item);
                else if (type == Filling.right)
                    rightFillingObjects.Add(item);
            }
        }

        /// <summary>
        /// Left filling grows backwards from the content start: the cursor moves back by an item's
        /// size before that item is placed, so the first item touches the content edge. Example on
        /// XAxis with two left items of width 80: their centres land at x -40 and -120. On YAxis
        /// these items stack upwards above y 0.
        /// </summary>
        private void OrganizeFilling()
        {
            Vector3 fillingPosition = new Vector3(0f, 0f, 0f);

            foreach (GameObject item in leftFillingObjects)
            {
                ScrollableListItem component = item.GetComponent<ScrollableListItem>();
                float width = component.Frame.width;
                float height = component.Frame.height;
                Vector3 itemPosition = new Vector3(width / 2f, -height / 2f, 0f);

                if (contentLayout == tk2dUIScrollableArea.Axes.XAxis)
                {
                    fillingPosition -= new Vector3(width, 0f, 0f);
                }
                else if (contentLayout == tk2dUIScrollableArea.Axes.YAxis)
                {
                    fillingPosition += new Vector3(0f, height, 0f);
                }

                item.transform.localPosition = fillingPosition + itemPosition;
            }

            // Right or bottom filling begins where the content ends and is stacked past the last item.
            fillingPosition = contentLayout == tk2dUIScrollableArea.Axes.YAxis
                ? new Vector3(0f, -length, 0f)
                : new Vector3(length, 0f, 0f);

            foreach (GameObject item in rightFillingObjects)
            {
                ScrollableListItem component = item.GetComponent<ScrollableListItem>();
                float width = component.Frame.width;
                float height = component.Frame.height;
                Vector3 itemPosition = new Vector3(width / 2f, -height / 2f, 0f);
                item.transform.localPosition = fillingPosition + itemPosition;

                if (contentLayout == tk2dUIScrollableArea.Axes.XAxis)
                {
                    fillingPosition += new Vector3(width, 0f, 0f);
                }
                else if (contentLayout == tk2dUIScrollableArea.Axes.YAxis)
                {
                    fillingPosition += new Vector3(0f, -height, 0f);
                }
            }
        }

        /// <summary>
        /// Content objects are deactivated before Destroy because Destroy takes effect only at the
        /// end of the frame. hasFilling stays set and ContentLength is not recalculated here.
        /// </summary>
        public void ClearList()
        {
            index = 1;

            foreach (GameObject item in contentObjects)
            {
                item.SetActive(false);
                Destroy(item);
            }

            contentObjects.Clear();

            foreach (GameObject item in leftFillingObjects)
            {
                Destroy(item);
            }
            leftFillingObjects.Clear();

            foreach (GameObject item in rightFillingObjects)
            {
                Destroy(item);
            }
            rightFillingObjects.Clear();
        }

        public enum Filling
        {
            left,
            right,
            top,
            bottom
        };
    }
}
