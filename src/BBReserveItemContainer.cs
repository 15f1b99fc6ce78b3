using UnityEngine;
using System.Collections;
using System.Collections.Generic;



	/**
	 * `BBReserveItemContainer` is an item of the reserve scroll panel that
	 * contains several `BBDeckItemController`s.
	 */
	public class BBReserveItemContainer : MonoBehaviour {
		/**
		 * The layout that spacing the deck item in the container.
		 */
		[SerializeField]
		private tk2dUILayoutContainer _layout;

		/**
		 * Capacity of this container in terms of number of items.
		 */
		[SerializeField]
		private int _capacity;

		public tk2dUILayout layout {
			get {
				return _layout;
			}
		}

		public ICollection<BBBaseScrollItemController> reserves {
			get;
			private set;
		}

		/// <summary>
		/// Compared with capacity to decide when the reserve panel needs a new container.
		/// </summary>
		public int count {
			get {
				return reserves.Count;
			}
		}

		public int capacity {
			get {
				return _capacity;
			}
		}

		void Awake() {
			// Created in Awake so the list exists before any item is added; the capacity is only a
			// starting size, not a limit.
			reserves = new List<BBBaseScrollItemController>(_capacity);
		}

		/**
		 * Add an item into the available container space.
		 */
		public void AddItem(BBBaseScrollItemController item) {
			_layout.AddLayout(item.layout, tk2dUILayoutItem.FixedSizeLayoutItem());
			// Z is reset to zero so the item sits on the container's plane.
			item.transform.localPosition = item.transform.localPosition.NewZ(0);
			reserves.Add(item);
		}
	}
