/*
 * Drives the battle heads-up display: it shows the wave counter and both sides' combo values,
 * loads a portrait for each side's strongest character, and turns UI and Escape-key input into
 * pause, items, give-up and team-info dialogs. Initialize must run first, because every other path
 * reads the scene controller it stores. It subscribes to both combo notifiers and waits for both
 * portrait loads before invoking its callback. Show, Hide and Refresh keep the counters current
 * and play the show or hide animation only when visibility actually changes. The
 * _isShowingTeamInfo flag, shared by the team-info handlers and Update, blocks new team-info
 * dialogs while one is tracked as open.
 */
using UnityEngine;
using System;
using System.Collections;

using BridaFen.Common.Singleton;

using LinqTools;

public class BattleHudController : MonoBehaviour {
	[SerializeField]
	private BBButton _itemsButton;
	public BBButton ItemsButton {
		get {
			return _itemsButton;
		}
	}

	[SerializeField]
	private BBButton _pauseButton;
	public BBButton PauseButton {
		get {
			return _pauseButton;
		}
	}

	[SerializeField]
	private tk2dTextMesh _waveTxt;
	[SerializeField]
	private HUDComboController _playerCombo;
	[SerializeField]
	private HUDComboController _opponentCombo;
	
	[SerializeField]
	private PuzzleBattleSceneController _controller;
	
	[SerializeField]
	private BridaFen.Animations.Player.Base.BaseAnimatorPlayer _animationPlayer;
	
	[SerializeField]
	private GameObject _opponentAvatarContainer;
	[SerializeField]
	private tk2dSlicedSprite _opponentAvatarBackground;
	
	[SerializeField]
	private GameObject _playerAvatarContainer;
	[SerializeField]
	private tk2dSlicedSprite _playerAvatarBackground;
	
	[SerializeField]
	private string hideAnimationName;
	[SerializeField]
	private string showAnimationName;
	
	[SerializeField]
	private GameObject _anchor;
	
	/// <summary>
	/// Tracks whether the show animation was the last one played. Initialize resets it to false, so
	/// the first Show always plays the show animation.
	/// </summary>
	private bool _visible;
	
	/// <summary>
	/// Becomes true one yield after a team-info dialog opens and false again 0.25 seconds after it
	/// closes. While it is true, further team-info requests are ignored.
	/// </summary>
	private bool _isShowingTeamInfo;
	
	private BattleStateType battleState {
		get {
			return _controller.battleController.state;
		}
	}
	
	/// <summary>
	/// Clamps to at least 1 so the counter never reads wave 0. With waveCurrent 0 and waveCount 3,
	/// the HUD shows wave 1 of 3.
	/// </summary>
	private int currentWave {
		get { 
			return _controller.playerManager.waveCurrent > 0 ? _controller.playerManager.waveCurrent : 1;
		}
	}
	
	private int totalWaves {
		get {
			return _controller.playerManager.waveCount;
		}
	}
	
	/// <summary>
	/// Uses the same clamp as currentWave: a round of 0 or below is reported as 1.
	/// </summary>
	private int currentPuzzleRound {
		get {
			return _controller.puzzleController.Turn.Round > 0 ? _controller.puzzleController.Turn.Round : 1;
		}
	}
	
	private int currentPlayerCombo {
		get {
			return _controller.playerManager.player.comboController.CurrentCombo;
		}
	}
	
	private int currentOpponentCombo {
		get {
			return _controller.playerManager.opponent.comboController.CurrentCombo;
		}
	}
	
	#region Public Interface
	public void Initialize(PuzzleBattleSceneController controller, Action callback = null) {
		StartCoroutine(InitializeCoroutine(controller, callback));
	}
	
	/// <summary>
	/// Stores the controller before anything else, because the combo getters and
	/// RefreshOpponentPortrait read through it.
	/// </summary>
	private IEnumerator InitializeCoroutine(PuzzleBattleSceneController controller, Action callback) {
		_controller = controller;
		_visible = false;
		
		// Only CurrentComboChanged notifications update the ghost value; other notification types
		// are ignored.
		_controller.playerManager.player.comboController.Notifier.Subscribe(comboObj => {
			if (comboObj.Type == BridaFen.Puzzle.DataGeneration.ComboNotificationType.CurrentComboChanged) {
				_playerCombo.SetGhostValue(currentPlayerCombo);
			}
		});
		
		_controller.playerManager.opponent.comboController.Notifier.Subscribe(comboObj => {
			if (comboObj.Type == BridaFen.Puzzle.DataGeneration.ComboNotificationType.CurrentComboChanged) {
				_opponentCombo.SetGhostValue(currentOpponentCombo);
			}
		});
		
		_isShowingTeamInfo = false;
		
		// Each portrait refresh also invokes its callback on its early-return and failed-reload
		// paths, so the count can reach 2 even when no sprite loads.
		int portraitsLoaded = 0;
		RefreshOpponentPortrait(() => {
			++portraitsLoaded;
		});
		RefreshPlayerPortrait(() => {
			++portraitsLoaded;
		});
		
		// The do-while yields at least one frame even if both portraits finished synchronously. If
		// a loader never calls back, the coroutine waits forever and callback never runs.
		do {
			yield return null;
		} while (portraitsLoaded < 2);
		
		if (callback != null) {
			callback();
		}
	}
	
	/// <summary>
	/// Refresh runs on every call, but the show animation plays only when the HUD is hidden, so
	/// repeated Show calls just update the numbers.
	/// </summary>
	public void Show() {
		Refresh();
		if (!_visible) {
			_animationPlayer.PlayByName(showAnimationName, null);
			_visible = true;
		}
	}
	
	public void Hide() {
		if (_visible) {
			_animationPlayer.PlayByName(hideAnimationName, null);
			_visible = false;
		}
	}

	/// <summary>
	/// The wave text comes from the localized ui_wave_counter string, formatted with the clamped
	/// current wave and the total. The combo displays go through SetGhostValue, the same call the
	/// combo subscriptions use.
	/// </summary>
	public void Refresh() {
		_waveTxt.text = BridaFen.Common.Singleton.Singleton<LocalizationManager>.instance.Get(
			"ui_wave_counter",
			currentWave,
			totalWaves
		);
		_playerCombo.SetGhostValue(currentPlayerCombo);
		_opponentCombo.SetGhostValue(currentOpponentCombo);
	}
	
	public void RefreshPlayerPortrait(Action callback = null) {
		UserProfile userProfile = BridaFen.Common.Singleton.Singleton<UserProfileManager>.instance.UserProfile;
		
		// Picks the highest-power character in the user's team; with an empty team, FirstOrDefault
		// gives null.
		UserCharacter userCharacter =
			userProfile
				.characterTeam
				.Values
				.OrderByDescending(c => c.power)
				.FirstOrDefault()
		;

		// With no character there is nothing to load, but the callback still fires so
		// InitializeCoroutine's counter advances.
		if (userCharacter == null) {
			if (callback != null) {
				callback();
			}
			return;
		}
		
		RemoteSpriteLoader sprLoader = _playerAvatarContainer.GetComponent<RemoteSpriteLoader>();
		sprLoader.id = userCharacter.characterDM.Id;
		
		_playerAvatarBackground.color = UnitConstants.GetClassColor(userCharacter.characterDM.UnitClass);
		
		// When Reload returns false, the callback is invoked here directly. When it returns true,
		// completion is left to the callback passed to the loader.
		if (!sprLoader.Reload(spr => {
			if (callback != null) {
				callback();
			}
		})) {
			if (callback != null) {
				callback();
			}
		}
	}
	
	public void RefreshOpponentPortrait(Action callback = null) {
		// A null current deck counts as having no opponent character and takes the same
		// early-callback path as an empty deck.
		UserCharacter userCharacter = (_controller.playerManager.wavesController.currentDeck != null) ?
			_controller.playerManager.wavesController.currentDeck
				.OrderByDescending(c => c.power)
				.FirstOrDefault()
			: null
		;
		
		if (userCharacter == null) {
			if (callback != null) {
				callback();
			}
			return;
		}
		
		RemoteSpriteLoader sprLoader = _opponentAvatarContainer.GetComponent<RemoteSpriteLoader>();
		sprLoader.id = userCharacter.characterDM.Id;
		
		_opponentAvatarBackground.color = UnitConstants.GetClassColor(userCharacter.characterDM.UnitClass);
		
		if (!sprLoader.Reload(spr => {
			if (callback != null) {
				callback();
			}
		})) {
			if (callback != null) {
				callback();
			}
		}
	}
	
	public void ActivateItemsButton() {
		StartCoroutine(ActiveItemsButtonCoroutine());
	}
	
	/// <summary>
	/// Plays BouncingScale at 1.5x speed and polls each frame until it stops, so the button is
	/// enabled only after the bounce ends.
	/// </summary>
	private IEnumerator ActiveItemsButtonCoroutine() {
		_itemsButton.gameObject.animation["BouncingScale"].speed = 1.5f;
		_itemsButton.gameObject.animation.Play("BouncingScale");
		
		do {
			yield return null;
		} while (_itemsButton.gameObject.animation.IsPlaying("BouncingScale"));
		
		// Enabling the button and clearing grayscale happen only if it was disabled. The broadcast
		// tolerates children that have no SetGrayscale handler.
		if (!_itemsButton.buttonEnabled) {
			_itemsButton.buttonEnabled = true;
			_itemsButton.BroadcastMessage("SetGrayscale", false, SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion
	
	#region Behaviours
	private void Update() {
		// Escape is handled only while frontend input is enabled. With no dialog open it opens the
		// pause menu; otherwise it closes the top dialog.
		if (Input.GetKeyUp(KeyCode.Escape) && BridaFen.Common.Singleton.HeavySingleton<BBFrontend>.instance.inputManager.InputEnabled) {
			AudioController.PlaySFX(SFXClipType.ButtonPress);
			if (!HeavySingleton<DialogManager>.instance.dialogStack.Any()) {
				PauseMenu();
			}
			else {
				// If a team-info dialog was showing, the game is unpaused after the pop and the
				// flag is cleared 0.25 seconds later, matching that dialog's own Ok action.
				HeavySingleton<DialogManager>.instance.PopDialog(c => {
					if (_isShowingTeamInfo) {
						HeavySingleton<BBFrontend>.instance.hud.pauseController.Unpause();
						StartCoroutine(ChangeShowingTeamInfoStateCoroutine(0.25f, false));
					}
				});
			}
		}
	}
	#endregion
	
	/// <summary>
	/// Pauses the game, then pushes the pause overlay, whose hideAction unpauses when the overlay
	/// hides. Give up stacks a confirmation dialog built from the revive item and the player's
	/// pending rewards.
	/// </summary>
	private void PauseMenu() {
		Action continueAction = () => {
			HeavySingleton<BBFrontend>.instance.PopDialog (null);
		};
		Action giveUpAction = () => {
			GameDataModel.Models.GameItemModel item = GameDataModel.GameDataModelController.Item [GameDataModel.GameDataModelController.Constant.ReviveItem];
			string messageKey = BridaFen.Common.Singleton.Singleton<LocalizationManager>.instance.Get ("ui_are_you_sure");

			Action okAction = null;
			Action cancelAction = () => {
				
			};

			// Confirming give-up clears VFX and re-enables the pause button. It then pops a
			// dialog, and once that pop completes it restores time scale to 1, pops another dialog
			// and moves to the map scene.
			okAction = () => {
				VFXFactory.ClearUsedVFX ();
				_pauseButton.buttonEnabled = true;
				HeavySingleton<BBFrontend>.instance.PopDialog(c => {
					Time.timeScale = 1.0f;
					HeavySingleton<BBFrontend>.instance.PopDialog (null);
					SceneTransitionManager.PushToScene( SceneTransitionManager.Scene.BBMapScene);
				});
			};
			
			DialogController.DataModel confirm = BBItemUseOverlay.CreateDataModel (item, messageKey, _controller.playerManager.player.pendingRewards, okAction, cancelAction, "ui_button_use_item", "ui_button_cancel");
			HeavySingleton<BBFrontend>.instance.PushFrontendDialog (confirm, null);
		};
		
		HeavySingleton<BBFrontend>.instance.hud.pauseController.Pause();
		DialogController.DataModel dial = BBPauseOverlay.CreateDataModel(BridaFen.Common.Singleton.Singleton<UserProfileManager>.instance.UserProfile.userSettings, continueAction, giveUpAction);
		
		dial.hideAction = () => {
			HeavySingleton<BBFrontend>.instance.hud.pauseController.Unpause();
		};

		HeavySingleton<BBFrontend>.instance.PushFrontendDialog(dial, null);
	}
	
	/// <summary>
	/// Does nothing while the game is already paused, so a second request cannot stack another
	/// items dialog. The dungeon comes from the profile's current dungeon event id, and the
	/// dialog's hideAction unpauses.
	/// </summary>
	private void OpenItems() {
		if (!HeavySingleton<BBFrontend>.instance.hud.pauseController.IsPaused) {
			HeavySingleton<BBFrontend>.instance.hud.pauseController.Pause();
			
			UserProfile userProfile = BridaFen.Common.Singleton.Singleton<UserProfileManager>.instance.UserProfile;
			
			string dungeonId = userProfile.mapLevelState.DungeonEventId;
			GameDataModel.Models.GameDungeonEventModel dungeon = GameDataModel.GameDataModelController.DungeonEvent[dungeonId];
			
			
			var dial = BBItemsDialogController.CreateDataModel(_controller.playerManager.player.pendingRewards, GameDataModel.EnumTypes.BattleType.DUNGEON, dungeon.DungeonIdString);
			
			dial.hideAction = () => {
				HeavySingleton<BBFrontend>.instance.hud.pauseController.Unpause();
			};
			
			HeavySingleton<BBFrontend>.instance.PushFrontendDialog(dial, null);
		}
	}
	
	private void onUserTeamInfo() {
		onUserTeamInfoAsync(null);
	}
	
	/// <summary>
	/// Opens the player's team-info dialog only outside Resolving, Victory and Defeat, and only
	/// when none is tracked as open. Ok pops the dialog, unpauses and clears the flag after 0.25
	/// seconds; the Pause action pauses the game.
	/// </summary>
	private void onUserTeamInfoAsync(Action callback) {
		if (!CheckDenyShowingTeamInfo() && !_isShowingTeamInfo) {
			StartCoroutine(ChangeShowingTeamInfoStateCoroutine(0f, true));
			
			UserProfile user = BridaFen.Common.Singleton.Singleton<UserProfileManager>.instance.UserProfile;
			
			DialogController.DataModel dial = BBPuzzleCharacterInfoDialog.CreateDataModel(
				user,
				_controller.playerManager.player,
				currentPlayerCombo,
				() => { // Ok
					HeavySingleton<BBFrontend>.instance.PopDialog(c => {
						HeavySingleton<BBFrontend>.instance.hud.pauseController.Unpause();
						StartCoroutine(ChangeShowingTeamInfoStateCoroutine(0.25f, false));
					});
				},
				() => { // Pause
					HeavySingleton<BBFrontend>.instance.hud.pauseController.Pause();
				}
			);
			
			HeavySingleton<BBFrontend>.instance.PushFrontendDialog(dial, c => {
				if (callback != null) {
					callback();
				}
			});
		}
		else if (callback != null) {
			// A refused request still invokes the callback immediately, so callers are not left
			// waiting.
			callback();
		}
	}
	
	private void onEnemyTeamInfo() {
		onEnemyTeamInfoAsync(null);
	}
	
	/// <summary>
	/// Works like onUserTeamInfoAsync, but for the opponent's team and combo.
	/// </summary>
	private void onEnemyTeamInfoAsync(Action callback) {
		if (!CheckDenyShowingTeamInfo() && !_isShowingTeamInfo) {
			StartCoroutine(ChangeShowingTeamInfoStateCoroutine(0f, true));
			
			UserProfile user = BridaFen.Common.Singleton.Singleton<UserProfileManager>.instance.UserProfile;
			
			DialogController.DataModel dial = BBPuzzleCharacterInfoDialog.CreateDataModel(
				user,
				_controller.playerManager.opponent,
				currentOpponentCombo,
				() => { // Ok
					HeavySingleton<BBFrontend>.instance.PopDialog(c => {
						HeavySingleton<BBFrontend>.instance.hud.pauseController.Unpause();
						StartCoroutine(ChangeShowingTeamInfoStateCoroutine(0.25f, false));
					});
				},
				() => { // Pause
					HeavySingleton<BBFrontend>.instance.hud.pauseController.Pause();
				}
			);
			
			HeavySingleton<BBFrontend>.instance.PushFrontendDialog(dial, c => {
				if (callback != null) {
					callback();
				}
			});
		}
		else if (callback != null) {
			callback();
		}
	}
	
	/// <summary>
	/// The flag changes only after the wait, even with a delay of 0, so it is never updated in the
	/// same call that starts the coroutine.
	/// </summary>
	private IEnumerator ChangeShowingTeamInfoStateCoroutine(float delay, bool isShowingTeamInfo) {
		yield return new WaitForSeconds(delay);
		
		_isShowingTeamInfo = isShowingTeamInfo;
	}
	
	/// <summary>
	/// Team info is refused while the battle is Resolving or has ended in Victory or Defeat.
	/// </summary>
	private bool CheckDenyShowingTeamInfo() {
		return battleState == BattleStateType.Resolving ||
		       battleState == BattleStateType.Victory ||
		       battleState == BattleStateType.Defeat;
	}
}
