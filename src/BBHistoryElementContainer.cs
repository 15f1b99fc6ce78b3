/*
 * Collects arena history rows in a tk2d layout container, adding each as a fixed-size layout item.
 */
using UnityEngine;
using BridaFen.Common.Singleton;
public class BBHistoryElementContainer : MonoBehaviour
{

    [SerializeField] tk2dUILayoutContainer _layout;
    public tk2dUILayout layout
    {
        get
        {
            return _layout;
        }
    }

    public void AddItem(BattleArenaElementController item)
    {
        _layout.AddLayout(item.layout, tk2dUILayoutItem.FixedSizeLayoutItem());
        // Zeroes the row's local z after it is reparented, so every row sits in the container's
        // plane.
        item.transform.localPosition = item.transform.localPosition.NewZ(0);
    }
}
