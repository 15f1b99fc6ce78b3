/*
 * Places pooled portal effect objects around the edges of the puzzle matrix view, computing
 * positions from the view's CalculatePosition and PieceSize. Each Open method takes objects from
 * the pool, parents them to this transform and records them in _portals. ClosePortals returns
 * every recorded object to the pool and forgets them, so portals stay out until it is called.
 */
using UnityEngine;
using System.Collections.Generic;

using BridaFen.Puzzle.View;
using BridaFen.Puzzle.Model;

using BridaFen.Common;
using BridaFen.Common.ObjectPool.Sync;

namespace BridaFen.Puzzle.Controller
{
	public class PortalEffectController : BaseVC<PuzzleMatrixView>
	{

#region Data

		[SerializeField] private GameObjectSyncPool _portalPool;

		// temporarily store game object to remove from holder
		private List<GameObject> _portals;
		/// <summary>
		/// Columns that already have a top portal, so OpenPortalTop skips duplicates; the
		/// horizontal and vertical openers do not consult or fill this set.
		/// </summary>
		private HashSet<int> _uniPositionPortals;

#endregion

#region Overrides

		protected override void Awake()
		{
			base.Awake();

			_portals = new List<GameObject>();
			_uniPositionPortals = new HashSet<int>();

			_portalPool = this.CheckComponent<GameObjectSyncPool>(_portalPool);
			_portalPool.AutoIncreasePool = true;
			_portalPool.InitPool();
		}

#endregion

#region Public
	
		public void OpenPortalTop(int col)
		{
			// do not double up
			if (_uniPositionPortals.Contains(col))
			{
				return;
			}

			// Position one past the last row, lowered by half a piece height so the portal sits on
			// the board's top edge; e.g. PieceSize.y 64 gives an offset of 32.
			Vector3 heightOffset = new Vector3(0, myView.PieceSize.y * 0.5f, 0);

			Vector3 pos = myView.CalculatePosition(myView.Rows, col);
			pos -= heightOffset;

			GameObject portalObj = _portalPool.GetObject();
			portalObj.transform.parent = transform;
			portalObj.transform.localPosition = pos;
			// Rotate is relative to the object's current rotation, so this angle only comes out as
			// -90 degrees when the pooled object arrives unrotated.
			portalObj.transform.Rotate(0, 0, -90);
			_portals.Add(portalObj);

			_uniPositionPortals.Add(col);
		}

		public void OpenPortalHorizontal(int row)
		{
			Vector3 widthOffset = new Vector3(myView.PieceSize.x * 0.5f, 0, 0);

			// Column -1 and column Cols are one cell outside each side; the half-width offsets
			// pull both positions inward to the board edges.
			Vector3 pos1 = myView.CalculatePosition(row, -1);
			pos1 += widthOffset;

			Vector3 pos2 = myView.CalculatePosition(row, myView.Cols);
			pos2 -= widthOffset;

			GameObject portalLeft = _portalPool.GetObject();
			portalLeft.transform.parent = transform;
			portalLeft.transform.localPosition = pos1;
			_portals.Add(portalLeft);

			GameObject portalRight = _portalPool.GetObject();
			portalRight.transform.parent = transform;
			portalRight.transform.localPosition = pos2;
			// The right portal is turned 180 degrees so that it mirrors the left one.
			portalRight.transform.Rotate(0, 0, 180);
			_portals.Add(portalRight);
		}

		public void OpenPortalVertical(int col)
		{
			Vector3 heightOffset = new Vector3(0, myView.PieceSize.y * 0.5f, 0);

			Vector3 pos1 = myView.CalculatePosition(myView.Rows, col);
			pos1 -= heightOffset;

			Vector3 pos2 = myView.CalculatePosition(-1, col);
			pos2 += heightOffset;

			GameObject portalTop = _portalPool.GetObject();
			portalTop.transform.parent = transform;
			portalTop.transform.localPosition = pos1;
			portalTop.transform.Rotate(0, 0, -90);
			_portals.Add(portalTop);

			GameObject portalBottom = _portalPool.GetObject();
			portalBottom.transform.parent = transform;
			portalBottom.transform.localPosition = pos2;
			portalBottom.transform.Rotate(0, 0, 90);
			_portals.Add(portalBottom);
		}

		public void ClosePortals()
		{
			for (int i = 0; i < _portals.Count; ++i)
			{
				_portals[i].transform.Zero();
				_portalPool.ReturnObject(_portals[i]);
			}
			_portals.Clear();
			// Clearing the column set lets OpenPortalTop place top portals again afterwards.
			_uniPositionPortals.Clear();
		}

#endregion

	}
}
