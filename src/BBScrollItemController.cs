using UnityEngine;
using System.Collections;
using System;




	/**
	 * `BBScrollItemController` is a `Controller` to manage a character item
	 * in a scroll panel. The scroll panel is of the reserve.
	 */
	public class BBScrollItemController : BBBaseScrollItemController {
		/**
		 * The panel showing all the character's information.
		 */
		public BBCharacterInfoPanelController _characterInfoPanel;

		/**
		 * The badge shown when the character is new.
		 */
		[SerializeField]
		private GameObject _newBadge;

		/**
		 * Static build method to encapsulate the creation of an reserve scroll
		 * item data model.
		 *
		 * @see DataModel
		 */
		new public static DataModel CreateDataModel(UserProfile profile, UserCharacter character, Action<BBBaseScrollItemController> clickedAction = null) {
			return new DataModel() {
				profile = profile,
				character = character,
				clickedAction = clickedAction
			};
		}

		/**
		 * `InitializePrimitive` is a `Controller` override to provide a
		 * bootstrapper method during the controller initialization. At this
		 * point, it creates and sets up the character information panel in this
		 * item.
		 *
		 * @see AbstractViewController.InitializePrimitive
		 */
		protected override IEnumerator InitializePrimitive() {
			yield return StartCoroutine(base.InitializePrimitive());
			var characterInfoPanelDone = false;
			// The badge is set before the info panel so it shows even while the panel loads.
			UpdateBadge();
			// Closing either dialog asks parent panels to refresh through their EvolutionDone
			// method, if they have one.
			var hideAction = new System.Action(() => {
				SendMessageUpwards("EvolutionDone", null, SendMessageOptions.DontRequireReceiver);
			});
			_characterInfoPanel.Initialize(
				BBCharacterInfoPanelController.CreateDataModel(
					model.profile,
					model.character,
					permissions: BBCharacterInfoPanelController.DataModel.Permissions.Info | BBCharacterInfoPanelController.DataModel.Permissions.Train| BBCharacterInfoPanelController.DataModel.Permissions.Swap | BBCharacterInfoPanelController.DataModel.Permissions.Evolve,
					infoAction: (c, cb) => OnInfo(c.model.character, hideAction),
					evolveAction: (c, cb) => OnEvolve(c.model.character, hideAction)
				),
				() => {
					AddView(_characterInfoPanel);
					characterInfoPanelDone = true;
				}
			);
			while (!characterInfoPanelDone) {
				yield return null;
			}
			// Waits one more frame before clearing the highlight after the info panel is added.
			yield return null;
			highlighted = false;
		}

		public void Click() {
			if (model != null && model.clickedAction != null) {
				model.clickedAction(this);
			}
		}

		/**
		 * Determines and refresh the state of the new badge.
		 */
		private void UpdateBadge() {
			if (_newBadge != null) {
				_newBadge.SetActive(model.character.isNewCharacter);
			}
		}

		/**
		 * Performs a character evolution request and response, if the
		 * character trained - from the availabiltiy of pointer count <= 0.
		 */
		private void OnEvolve(UserCharacter character, System.Action callback = null) {
			var evolutionModel = BBEvolutionDialogController.CreateDataModel(
				model.profile,
				character
			);
			evolutionModel.hideAction = () => {
				var c = evolutionModel.character;
				// A different character on close means the dialog moved to another character, so
				// the info panel is pointed at it.
				if (c != character) {
					_characterInfoPanel.model.character = c;
					_characterInfoPanel.UpdateModel();
				} else if (evolutionModel.trained) {
					// @NOTE currently assumes that when the response is received the pointer count
					// is decrimented, however, the pointer individual user information may
					// not be updated correctly at the the index - where the pointer is attach to -
					// as the response data may be sent in arbitrary order and the response will
					// contain a user pointer direcctly, update the whole pointer is still correct.
					_characterInfoPanel.UpdateModel(c2 => {
						if (callback != null) {
							callback();
						}
					});
				} else if (callback != null) {
					callback();
				}
				// Parent panels are refreshed on every close, whatever the outcome.
				SendMessageUpwards("EvolutionDone", null, SendMessageOptions.DontRequireReceiver);
			};
			// The new flag is cleared locally at once and the badge refreshed only after the
			// session reply.
			if (model.character.isNewCharacter) {
				model.character.isNewCharacter = false;
				SessionManager.instance.MarkAsOld(model.character.id, r => {
					UpdateBadge();
				});
			}
			BBFrontend.instance.PushFrontendDialog(evolutionModel);
		}

		/**
		 * Performs an information dialog display.
		 *
		 * Evolution already provides information but the information dialog provides a
		 * more complete view, including presenting the pointers.
		 *
		 * @see OnEvolve
		 */
		private void OnInfo(UserCharacter character, System.Action callback) {
			var dm = BBCharacterInfoDialog.CreateDataModel(model.profile, character);
			// Wraps the callback so a null callback is allowed.
			dm.hideAction = () => {
				if (callback != null) {
					callback();
				}
			};
			BBFrontend.instance.PushFrontendDialog(dm);
		}

		#region DataModel
		/**
		 * Structure containing the scroll item domain information.
		 */
		new public class DataModel : BBBaseScrollItemController.DataModel {
		}
		#endregion
	}
