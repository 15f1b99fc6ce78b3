/*
 * Places two tk2dUIMask objects just outside the list frame along the scroll axis, so content
 * scrolled past either edge is hidden. SetMasks stores the frame, gives each mask a fixed depth
 * along the axis and the frame's size across it, rebuilds the mask, then places it flush against a
 * frame edge.
 */
using UnityEngine;

namespace BridaFen.Utils
{
    public class ScrollableListMaskController:MonoBehaviour
    {
        [SerializeField]
        private tk2dUIScrollableArea area;

        [SerializeField]
        private Rect frame;

        /// <summary>
        /// Only the first two entries are used: index 0 before the start of the frame and index 1
        /// after its end.
        /// </summary>
        [SerializeField]
        private GameObject[] mask = new GameObject[2];

        private void DisableMasks()
        {
            mask[0].SetActive(false);
            mask[1].SetActive(false);
        }

        private void EnableMask()
        {
            mask[0].SetActive(true);
            mask[1].SetActive(true);
        }

        public void SetMasks(Rect frame)
        {
            this.frame = frame;
            SetMasks();
        }

        /// <summary>
        /// Size is assigned before Build, and the position uses that size. Example on XAxis with a
        /// 500 by 200 frame: each mask is 600 by 200, mask 0 is centred at (-300, -100) and covers
        /// x -600 to 0, and mask 1 is centred at (800, -100) and covers x 500 to 1100. On YAxis,
        /// mask 0 sits above y 0 and mask 1 below -frame.height. Any other axis changes nothing.
        /// </summary>
        private void SetMasks()
        {
            tk2dUIMask maskComponent;

            if (area.scrollAxes == tk2dUIScrollableArea.Axes.XAxis)
            {
                maskComponent = mask[0].GetComponent<tk2dUIMask>();
                maskComponent.size = new Vector3(600f, frame.height, 0f);
                maskComponent.Build();
                
                mask[0].transform.localPosition = new Vector3(-(maskComponent.size.x/2), -frame.height / 2, 0f);

                maskComponent = mask[1].GetComponent<tk2dUIMask>() ;
                maskComponent.size = new Vector3(600f, frame.height, 0f);
                maskComponent.Build();

                mask[1].transform.localPosition = new Vector3(frame.width + (maskComponent.size.x/2), -frame.height / 2, 0f);
            }
            else if (area.scrollAxes == tk2dUIScrollableArea.Axes.YAxis)
            {
                maskComponent = mask[0].GetComponent<tk2dUIMask>();
                maskComponent.size = new Vector3(frame.width, 400f, 0f);
                maskComponent.Build();

                mask[0].transform.localPosition = new Vector3(maskComponent.size.x/2, maskComponent.size.y/2, 0f);

                maskComponent = mask[1].GetComponent<tk2dUIMask>();
                maskComponent.size = new Vector3(frame.width, 400f, 0f);
                maskComponent.Build();

                mask[1].transform.localPosition = new Vector3(maskComponent.size.x / 2, -frame.height - (maskComponent.size.y / 2), 0f);
            }
        }
    }
}
