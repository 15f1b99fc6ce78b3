/*
 * Parents a set of GameObjects under this one while remembering each one's previous parent, keeps
 * them in an ordered list, and can spawn a matching list of clones offset by a fixed delta.
 * HoldThis records the parent in _childs and the order in _childsList, and ReturnAll restores
 * both. CloneAll fills _cloneList from the pool when one is set, otherwise by instantiating each
 * original, and DestroyClones empties it the same way. MovePositions rotates both lists in step
 * and swaps the local positions of the pair that wrapped around.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BridaFen.Common.ObjectPool.Sync;

namespace BridaFen.Common.Holders
{
	public class GameObjectHolder:MonoBehaviour
	{
		#region Members

		/// <summary>
		/// Maps each held object to the parent it had before HoldThis; the value is null for an
		/// object that was at the scene root.
		/// </summary>
		private Dictionary<GameObject, Transform> _childs;
		/// <summary>
		/// Holds the same objects as the _childs keys, in hold order; this order is what
		/// ShiftOriginal rotates and GetOriginal reads.
		/// </summary>
		private List<GameObject> _childsList;
		private List<GameObject> _cloneList;
		private GameObjectSyncPool _objectPool;

		/// <summary>
		/// Scratch buffer shared by ShiftOriginal and ShiftClone and cleared at the start of each,
		/// so those two calls must not overlap.
		/// </summary>
		private Queue<GameObject> _shiftQueue;

		#endregion

		#region Initialize

		private void Awake()
		{
			_childs = new Dictionary<GameObject, Transform>();
			_childsList = new List<GameObject>();
			_cloneList = new List<GameObject>();
			_shiftQueue = new Queue<GameObject>();
		}

		#endregion

		#region Methods

		public void ResetTransform()
		{
			this.transform.Zero();
		}
		
		#endregion

		#region Capture/Release

		public void SwapPosition(GameObject original, GameObject target)
		{
			Vector3 tmpPos;

			tmpPos = original.transform.localPosition;
			original.transform.localPosition = target.transform.localPosition;
			target.transform.localPosition = tmpPos;
		}

		public void MovePositions(int positions)
		{
			// Both lists need at least one item, since every step reads one element from each.
			if (positions == 0) return;
			if (_childsList.Count <= 0) return;
			if (_cloneList.Count <= 0) return;

			// With three items, shifting by 1 moves indexes 0,1,2 to 1,2,0, so the former last
			// item lands at index 0; its local position is then swapped with the clone that
			// likewise wrapped to index 0.
			if (positions > 0)
			{
				for (var i = 0; i < positions; i++)
				{
					ShiftOriginal(1);
					ShiftClone(1);

					SwapPosition(GetOriginal(0), GetClone(0));
				}
			}

			// Negative steps shift left, so the former first item lands at the last index and is
			// swapped with the last clone.
			if (positions < 0)
			{
				for (int i = 0, count = Mathf.Abs(positions); i < count; i++)
				{
					ShiftOriginal(-1);
					ShiftClone(-1);

					SwapPosition(GetOriginal(OriginalCount - 1), GetClone(CloneCount - 1));
				}
			}
		}

		public void HoldThis(GameObject obj)
		{
			// A repeated HoldThis is ignored, so the recorded parent is not overwritten with this
			// holder.
			if (_childs.ContainsKey(obj))
			{
				Log.WarningNoTrace(">>>GameObjectHolder.HoldThis:: GameObject already registered");
				return;
			}

			var currentParent = obj.transform.parent;
			_childs.Add(obj, currentParent);
			_childsList.Add(obj);

			// Assigning transform.parent keeps the world position, so the local coordinates change
			// to match the new parent.
			obj.transform.parent = this.transform;
		}

		public void ReturnAll()
		{
			for (var i = 0; i < _childsList.Count; i++)
			{
				var obj = _childsList[i];
				// Restores the parent captured in HoldThis; clones in _cloneList are left in
				// place.
				var parent = _childs[obj];

				obj.transform.parent = parent;
			}

			_childs.Clear();
			_childsList.Clear();
		}

		#endregion

		#region Collection

		#region Original

		/// <summary>
		/// _childs and _childsList are only added to and cleared together, so this equals the list
		/// length.
		/// </summary>
		public int OriginalCount
		{
			get { return _childs.Count; }
		}

		public GameObject GetOriginal(int index)
		{
			return _childsList[index];
		}

		public void ShiftOriginal(int diff)
		{
			_shiftQueue.Clear();

			for (var i = 0; i < _childsList.Count; i++)
			{
				_shiftQueue.Enqueue(_childsList[i]);
			}

			for (var i = 0; i < _childsList.Count; i++)
			{
				// Moves the item at i to (Count + diff + i) % Count; with Count 4 and diff -1,
				// index 0 goes to 3 and index 1 to 0. An empty list skips the loop, so there is no
				// modulus by zero, and diff must be at least -Count to keep the index
				// non-negative.
				var newIndex = ((_childsList.Count + diff) + i) % _childsList.Count;

				_childsList[newIndex] = _shiftQueue.Dequeue();
			}
		}

		#endregion

		#region Clone

		public int CloneCount
		{
			get { return _cloneList.Count; }
		}

		public GameObject GetClone(int index)
		{
			return _cloneList[index];
		}

		/// <summary>
		/// Same rotation as ShiftOriginal, applied to the clone list.
		/// </summary>
		public void ShiftClone(int diff)
		{
			_shiftQueue.Clear();

			for (var i = 0; i < _cloneList.Count; i++)
			{
				_shiftQueue.Enqueue(_cloneList[i]);
			}

			for (var i = 0; i < _cloneList.Count; i++)
			{
				var newIndex = ((_cloneList.Count + diff) + i) % _cloneList.Count;

				_cloneList[newIndex] = _shiftQueue.Dequeue();
			}
		}

		#endregion

		#endregion

		#region Cloning

		public GameObjectSyncPool Pool
		{
			get { return _objectPool; }
			set { _objectPool = value; }
		}

		public void CloneAll(Vector3 delta, Action<GameObject, GameObject> cloneAction)
		{
			for (var i = 0; i < _childsList.Count; i++)
			{
				GameObject newClone;

				// The pool path does not build the object from _childsList[i]; cloneAction
				// receives the original and the new clone so callers can configure it.
				if (_objectPool != null)
				{
					newClone = _objectPool.GetObject();
				}
				else
				{
					newClone = (GameObject) GameObject.Instantiate(_childsList[i]);
				}

				newClone.transform.parent = this.transform;
				newClone.transform.localPosition = _childsList[i].transform.localPosition + delta;

				if(cloneAction != null) cloneAction(_childsList[i], newClone);

				// Clones are appended, so a second CloneAll without DestroyClones adds another set
				// and the clone indexes stop lining up with the originals.
				_cloneList.Add(newClone);
			}
		}

		public void ExecuteOnEveryClone(Action<GameObject, int> action)
		{
			if(action != null)
			{
				for (var i = 0; i < _cloneList.Count; i++)
				{
					action(_cloneList[i], i);
				}
			}
		}

		public void DestroyClones()
		{
			for (var i = 0; i < _cloneList.Count; i++)
			{
				if (_objectPool != null)
				{
					// Pooled clones have their transform passed through Zero before they go back;
					// destroyed clones skip this.
					_cloneList[i].transform.Zero();
					_objectPool.ReturnObject(_cloneList[i]);
				}
				else
				{
					GameObject.Destroy(_cloneList[i]);
				}
			}

			_cloneList.Clear();
		}
		#endregion
	}
}
