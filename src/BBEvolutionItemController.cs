using UnityEngine;
using System.Collections;
using System;



	/**
	 * `BBEvolutionItemController` is a `Controller` to manage a character item
	 * in an evolution scroll panel. The computation to determine when a
	 * character is evolvable is handle by the parent controller that contains
	 * this item.
	 */
	public class BBEvolutionItemController : BBBaseItemController {

		/**
		 * The 3d cell representation of the character that the user is
		 * interacting for the purpose of evolving.
		 */
		[SerializeField]
		private BBCharacterPortraitController _portrait;

		/**
		 * Static build method to encapsulate the creation of an evolution
		 * scroll item data model.
		 *
		 * @see DataModel
		 */
		new public static DataModel CreateDataModel(UserProfile profile, UserCharacter character, Action<BBEvolutionItemController> clickedAction = null) {
			return new DataModel() {
				profile = profile,
				character = character,
				clickedAction = clickedAction
			};
		}

		/**
		 * Convenient shortcut for the `model` of this controller.
		 */
		new public DataModel model {
			get {
				return base.model as DataModel;
			}
		}

		/**
		 * Setter and getter to change the higlighting of the scroll item.
		 */
		public bool highlighted {
			get {
				return _portrait.highlighted;
			}
			set {
				_portrait.highlighted = value;
			}
		}


		/**
		 * `InitializePrimitive` is a `Controller` override to provide a
		 * bootstrapper method during the controller initialization. At this
		 * point, it creates and sets up the character portrait in this item.
		 *
		 * @see AbstractViewController.InitializePrimitive
		 */
		protected override IEnumerator InitializePrimitive() {
			yield return StartCoroutine(base.InitializePrimitive());
			var portraitDone = false;
			// The portrait is added as a child view only once its own initialization completes.
			_portrait.Initialize(
				BBCharacterPortraitController.CreateDataModel(model.profile),
				() => {
					AddView(_portrait);
					portraitDone = true;
				}
			);
			while (!portraitDone) {
				yield return null;
			}
			var done = false;
			UpdateModel(c => {
				done = true;
			});
			while (!done) {
				yield return null;
			}
			// The item always starts unhighlighted, whatever state the portrait had.
			highlighted = false;
		}

		/**
		 * `UpdateModel` responds to model update request. This method updates
		 * the portrait with the controller's data model.
		 */
		public void UpdateModel(Action<BBEvolutionItemController> callback = null) {
			// The portrait reads the character from its own model, so it is copied across on every
			// update.
			_portrait.model.character = model.character;
			_portrait.UpdateModel(c => {
				if (callback != null) {
					callback(this);
				}
			});
		}

		#region DataModel
		/**
		 * Structure containing the evolution scroll item domain information.
		 *
		 * @see ViewModel
		 */
		new public class DataModel : BBBaseItemController.DataModel {
			/**
			 * The user profile.
			 */
			public UserProfile profile = null;

			/**
			 * The character shown by the item.
			 */
			public UserCharacter character = null;

			/**
			 * Action performed when the item is clicked.
			 */
			public Action<BBEvolutionItemController> clickedAction = null;
		}
		#endregion
	}
