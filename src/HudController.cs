/*
 * Drives the heads-up display. A stack of layout requests decides which bars, panels, menu buttons
 * and region arrows are shown, and the HUD opens the store, settings, deck, evolution and gacha
 * dialogs. Callers push and pop layouts, either directly or by dialog type through the serialized
 * override table. RefreshLayout then takes the topmost entry that is not None, updates
 * currentLayout (which raises OnLayoutChange) and applies the matching Set...Layout method; those
 * methods all toggle the same serialized widgets. Awake builds the stack and hides everything,
 * while profile-dependent setup waits in Start until the initialization manager reaches
 * OnlineReady.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using BridaFen.Common;
using BridaFen.Common.Singleton;

public class HudController : MonoBehaviour {
	/// <summary>
	/// Explicit values restart the numbering, so PuzzleBattle through MapPopup are 6 to 9 and the
	/// tutorial members after TutorialMapNone are 101 to 104. RefreshLayout treats None as
	/// transparent and skips over it to the entry beneath.
	/// </summary>
	public enum Layout {
		None = 0,
		Hidden,
		Map,
		Dialog = 5,
		PuzzleBattle,
		PuzzleResult,
		Store,
		MapPopup,
		TutorialMapNone = 100,
		TutorialMapGacha,
		TutorialMapEvo,
		TutorialPuzzleResult,
		TutorialDialogs,
	}

	[Serializable]
	class LayoutOverride {
		[SerializeField]
		public DialogType dialog;
		[SerializeField]
		public Layout layout;
	}

	/// <summary>
	/// Raised only from the currentLayout setter and only on a real change. This includes once in
	/// Awake, because the field starts at None and is then set to Hidden.
	/// </summary>
	public event Action<Layout> OnLayoutChange;

	[SerializeField]
	tk2dBaseSprite _barLeft;
	[SerializeField]
	tk2dBaseSprite _barCenter;
	[SerializeField]
	tk2dBaseSprite _barRight;

	[SerializeField]
	BBUILevelProgressController _levelPanel;

	[SerializeField]
	AnimatedValuePanel _goldPanel;
	[SerializeField]
	BBButton _goldStoreButton;

	[SerializeField]
	AnimatedValuePanel _gemsPanel;
	[SerializeField]
	BBButton _gemsStoreButton;

	[SerializeField]
	StaminaPanel _staminaPanel;

	[SerializeField]
	BBButton _settingsButton;

	[SerializeField]
	BBButton _deckButton;

	[SerializeField]
	BBButton _evoButton;

	[SerializeField]
	BBButton _gachaButton;

	[SerializeField]
	BBButton _prevRegionButton;

	[SerializeField]
	BBButton _nextRegionButton;

	[SerializeField]
	GameObject _regionName;

	/// <summary>
	/// Not serialized; Awake creates it as a child component.
	/// </summary>
	GamePauseController _pauseController;

	[SerializeField]
	LayoutOverride[] _overrides;
	/// <summary>
	/// PushLayout(DialogType) falls back to Layout.None for any dialog type missing from this
	/// index.
	/// </summary>
	Dictionary<DialogType, Layout> _overrideIndex;

	public tk2dBaseSprite topBarLeft { get { return _barLeft; } }
	public tk2dBaseSprite topBarCenter { get { return _barCenter; } }
	public tk2dBaseSprite topBarRight { get { return _barRight; } }

	public BBUILevelProgressController levelPanel { get { return _levelPanel; } }

	public AnimatedValuePanel goldPanel { get { return _goldPanel; } }
	public BBButton goldStoreButton { get { return _goldStoreButton; } }

	public AnimatedValuePanel gemsPanel { get { return _gemsPanel; } }
	public BBButton gemsStoreButton { get { return _gemsStoreButton; } }

	public StaminaPanel staminaPanel { get { return _staminaPanel; } }

	public BBButton settingsButton { get { return _settingsButton; } }
	public BBButton deckButton { get { return _deckButton; } }
	public BBButton evoButton { get{ return _evoButton; } }
	public BBButton gachaButton { get { return _gachaButton; } }
	public BBButton prevRegionButton { get { return _prevRegionButton; } }
	public BBButton nextRegionButton { get { return _nextRegionButton; } }
	public GameObject regionName { get { return _regionName; } }

	public GamePauseController pauseController { get { return _pauseController; } }

	/// <summary>
	/// The last node is the top of the stack. ReplaceLayout can also rewrite entries below the top.
	/// </summary>
	LinkedList<Layout> _layoutStack;
	Layout _currentLayout;
	public Layout currentLayout {
		get { return _currentLayout; }
		// The equality guard means that re-applying the same layout raises no event.
		private set {
			if( value != _currentLayout ) {
				_currentLayout = value;
				if( OnLayoutChange != null )
					OnLayoutChange( _currentLayout );
			}
		}
	}
	/// <summary>
	/// Enumerates from the most recent push down to the oldest.
	/// </summary>
	public IEnumerable<Layout> layoutStack { get { return _layoutStack.Reverse().Select (layout => layout); } }

	/// <summary>
	/// Set only in InitializeHud, so UpdateView and SetInitialValues need that to have run first.
	/// </summary>
	UserProfile _userProfile;

	Camera _camera;
	public Camera hudCamera { get{ return _camera; } }

	[SerializeField]
	BBButtonGroupHandler _buttonGroup;
	public BBButtonGroupHandler buttonGroup { get { return _buttonGroup; } }

	void Awake () 
	{
		_layoutStack = new LinkedList <Layout> ();
		// The array length serves only as the initial capacity.
		_overrideIndex = new Dictionary<DialogType, Layout> (_overrides.Length);

		foreach (var o in _overrides)
			_overrideIndex.Add (o.dialog, o.layout);

		// With currentLayout already Hidden, an empty stack resolves to Hidden with no change, so
		// a later RefreshLayout only reapplies widgets when forced.
		currentLayout = Layout.Hidden;
		_pauseController = gameObject.AddComponentAsChild<GamePauseController> ();

		// Assigning currentLayout does not touch any widget, so the hidden state is applied here
		// explicitly.
		SetHiddenLayout ();
	}

	void Start() 
	{
		InitializationManager.instance.ExecuteOnState (
			InitializationManager.State.OnlineReady,

			() => InitializeHud ()
		);
	}

	void InitializeHud()
	{
		// The profile is captured once here. The Open... methods instead fetch
		// UserProfileManager.instance.UserProfile each time they run.
		_userProfile = UserProfileManager.instance.UserProfile;

		_levelPanel.SetLevelProgression (null);

		_staminaPanel.StartTrackingStamina ();

		// Forced because, with nothing pushed yet, the stack still resolves to the Hidden layout
		// set in Awake, and without force no Set...Layout method would run.
		RefreshLayout (true);
		UpdateView ();

		// When the balance request reports back, the panels snap to the profile's gems and gold
		// without animation. The amount passed to the callback is not used.
		IAPManager.instance.GetCurrencyBalance
		(
			amount => SetInitialValues()
		);

		// The gacha screen that the HUD opens shows cards of the offers' pools, grouped and their
		// pictures fetched once, here.
		GachaPrisonController.PreloadAll ();
	}

	void SetInitialValues()
	{
		_gemsPanel.SetCurrentValue (_userProfile.gems);
		_goldPanel.SetCurrentValue (_userProfile.gold);
	}

	public void SetCamera( Camera camera ) {
		// GetComponentsInChildren is called without includeInactive, so only anchors on active
		// objects are rebound.
		tk2dCameraAnchor[] anchors = GetComponentsInChildren<tk2dCameraAnchor> ();
		foreach( tk2dCameraAnchor anchor in anchors ) {
			anchor.AnchorCamera = camera;
		}
		_camera = camera;
	}

	/// <summary>
	/// A dialog with no override pushes None. This keeps one stack entry per dialog, so a later
	/// PopLayout removes the right one, while the visible layout stays whatever lies beneath.
	/// </summary>
	public void PushLayout( DialogType dialog ) {
		Layout layout;
		if (!_overrideIndex.TryGetValue (dialog, out layout)) {
			layout = Layout.None;
		}

		PushLayout (layout);
	}

	/// <summary>
	/// Only the most recent occurrence of original is rewritten, and nothing happens if it is not
	/// on the stack. Pass refresh false to make several edits before one RefreshLayout.
	/// </summary>
	public void ReplaceLayout( Layout original, Layout newLayout, bool refresh = true ) {
		var node = _layoutStack.FindLast (original);
		if (node != null) {
			node.Value = newLayout;
			if( refresh ) {
				RefreshLayout();
			}
		}
	}

	public void PushLayout( Layout layout ) {
		_layoutStack.AddLast (layout);
		RefreshLayout ();
	}

	public void PopLayout() {
		// Popping an empty stack is allowed; the refresh still runs and resolves to Hidden.
		if (_layoutStack.Last != null) {
			_layoutStack.RemoveLast();
		}

		RefreshLayout ();
	}

	public void PopAllLayout() {
		_layoutStack.Clear ();
		RefreshLayout ();
	}

	/// <summary>
	/// Walks down from the top, skipping None entries. Example: with [Map, None, Dialog] it picks
	/// Dialog; after a pop, [Map, None] skips the None and yields Map. An empty or all-None stack
	/// yields Hidden. Widgets are reapplied only when the layout changes or force is set.
	/// </summary>
	void RefreshLayout(bool force = false) {
		var node = _layoutStack.Last;
		while( node != null && node.Value == Layout.None ) {
			node = node.Previous;
		}
		var newLayout = (node != null) ? node.Value : Layout.Hidden;

		var layoutChanged = newLayout != currentLayout && newLayout != Layout.None;
		if( layoutChanged ) {
			currentLayout = newLayout;
		}

		if( layoutChanged || force ) {
			switch( currentLayout ) {
			case Layout.Hidden: SetHiddenLayout(); break;
			case Layout.Map: SetMapLayout(); break;
			case Layout.MapPopup: SetMapPopupLayout(); break;
			case Layout.Dialog: SetDialogLayout(); break;
			case Layout.PuzzleBattle: SetPuzzleBattleLayout(); break;
			case Layout.PuzzleResult: SetPuzzleResultLayout(); break;
			case Layout.Store: SetStoreLayout (); break;
			case Layout.TutorialMapNone: SetMapTutorialLayout (); break;
			case Layout.TutorialMapGacha: SetMapGachaTutorialLayout(); break;
			case Layout.TutorialMapEvo: SetMapEvolutionTutorialLayout(); break;
			case Layout.TutorialPuzzleResult: SetTutorialPuzzleResultLayout (); break;
			case Layout.TutorialDialogs: SetTutorialDialogsLayout (); break;
			// Any value without its own method, such as None, gets the hidden widgets.
			default: SetHiddenLayout(); break;
			}
		}
	}

	/// <summary>
	/// Active panels animate toward the profile's values, while inactive ones are set directly
	/// since nothing would be seen animating. The level panel is refreshed only when active.
	/// </summary>
	public void UpdateView() {
		if (_levelPanel.gameObject.activeSelf){
			_levelPanel.SetLevelProgression (null);
		}

		if (_gemsPanel.gameObject.activeSelf) {
			_gemsPanel.AnimateValuePanel (_userProfile.gems, 0, 500);
		} else {
			_gemsPanel.SetCurrentValue (_userProfile.gems);
		}

		if (_goldPanel.gameObject.activeSelf) {
			_goldPanel.AnimateValuePanel (_userProfile.gold, 0, 500);
		} else {
			_goldPanel.SetCurrentValue (_userProfile.gold);
		}
	}

	void OpenGemStore(){
		OpenGemStoreAsync (null);
	}

	void OpenGemStoreAsync( Action callback ) {
		// Paired with StopHandler, which runs from the store dialog's completion callback or right
		// away on the bank-disabled path.
		_buttonGroup.StartHandler ();

		// If either flag is set, an OK popup carrying the caller's callback is shown instead of
		// the store. StopHandler then runs as soon as that popup is pushed, not when it closes.
		if( (BBPurchaseController.isBankDisabled || BBPurchaseController.isGemBankDisabled) ) {
			HeavySingleton<BBFrontend>.instance.PushFrontendDialog (
				BBPopupDialogController.CreateOkDataModel(
					LocalizationManager.instance.Get("ui_error_message_BankError_Disabled"),
					LocalizationManager.instance.Get("ui_error_title_BankError_Disabled"),
					callback,
					"ui_button_ok"
				)
			);
			_buttonGroup.StopHandler ();
		} else {
			HeavySingleton<BBFrontend>.instance.PushFrontendDialog(
				BBStoreDialogController.CreateDataModel(
					UserProfileManager.instance.UserProfile,
					GameDataModel.EnumTypes.StorePaymentType .GEMS
				),
				c => {
					if( callback != null )
						callback();
					_buttonGroup.StopHandler ();
				}
			);
		}
	}

	void OpenGoldStore(){
		OpenGoldStoreAsync (null);
	}

	void OpenGoldStoreAsync( Action callback ) {
		_buttonGroup.StartHandler ();
		HeavySingleton<BBFrontend>.instance.PushFrontendDialog(
			BBStoreDialogController.CreateDataModel (
				UserProfileManager.instance.UserProfile,
				GameDataModel.EnumTypes .StorePaymentType .GOLD
			),
			c => {
				if (callback != null)
					callback ();

				_buttonGroup.StopHandler ();
			}
		);
	}

	void OpenSettings() {
		OpenSettingsAsync(null);
	}

	void OpenSettingsAsync( Action callback ) {
		_buttonGroup.StartHandler ();
		HeavySingleton<BBFrontend>.instance.PushFrontendDialog(
			UserSettingsOverlay.CreateDataModel( UserProfileManager.instance.UserProfile.userSettings ),
			c => {
				if( callback != null )
					callback();
				_buttonGroup.StopHandler ();
			} 
		);
	}		

	void OpenDeck() {
		OpenDeckAsync(null);
	}

	void OpenDeckAsync( Action callback ) {
		_buttonGroup.StartHandler ();

		UserCharacter character = null;
		var model = BBDeckDialogController.CreateDataModel (UserProfileManager.instance.UserProfile , character );

		HeavySingleton<BBFrontend>.instance.PushFrontendDialog(
			model,
			c => {
				if( callback != null )
					callback();
				_buttonGroup.StopHandler ();
			}
		);
	}

	void OpenEvolution() {
		OpenEvoAsync (null);
	}

	void OpenEvoAsync(Action callback){
		_buttonGroup.StartHandler ();

		var model = BBEvolutionCharacterListController.CreateDataModel( UserProfileManager.instance.UserProfile );
		// When the evolution dialog hides, pending rewards are claimed through the profile
		// manager.
		model.hideAction = () => UserProfileManager.instance.ClaimRewards();

		HeavySingleton<BBFrontend>.instance.PushFrontendDialog(
			model,
			c => {
				if( callback != null )
					callback();
				_buttonGroup.StopHandler ();
			}
		);
	}

	void OpenGacha() {
		OpenGachaAsync(null);
	}

	void OpenGachaAsync(Action callback ) {
		// Unlike the other openers, this one proceeds only if StartHandler returns true. Otherwise
		// nothing is pushed and StopHandler is not called.
		if (_buttonGroup.StartHandler ()) {
			// Keeps only base-gacha offers, highest SortOrder first. For example, SortOrder values
			// 3, 1 and 2 are listed as 3, 2, 1.
			var allGachaOffer = GameDataModel.GameDataModelController.GachaOffer.GetAllModels ()
				.Where (g => g.Type == (int) BBGachaListItem.GachaOfferType.BASE_GACHA)
				.OrderByDescending (g => g.SortOrder)
				.ToList ();

			HeavySingleton<BBFrontend>.instance.PushFrontendDialog(
				BBGachaPrisonScene.CreateDataModel( UserProfileManager.instance.UserProfile, allGachaOffer),
				c => {
					if( callback != null )
						callback();
					_buttonGroup.StopHandler ();
				}
			);
		}
	}

	void showPrevRegionButton( bool active ) {
		_prevRegionButton.gameObject.SetActive( active );
	}

	void showNextRegionButton( bool active ) {
		_nextRegionButton.gameObject.SetActive( active );
	}

	/// <summary>
	/// When active, the label reads the key "metadata_region_name" plus the region number, e.g.
	/// region 3 gives "metadata_region_name3". The previous arrow is hidden at region 1 or below,
	/// and the next arrow at lastUnlockedRegion or above. Example: region 1 of 4 shows only next,
	/// and region 4 of 4 shows only previous. When inactive, both arrows and the name hide and the
	/// label text is left as it was.
	/// </summary>
	void enableRegionArrows( bool active ) {
		UserProfile user = UserProfileManager.instance.UserProfile;

		if( !active ) {
			showPrevRegionButton( active );
			showNextRegionButton( active );
		}

		else {
			int currentRegion = user.currentRegion;
			_regionNameLabel.text = LocalizationManager.instance.Get("metadata_region_name" + currentRegion);

			// show arrows
			if( currentRegion <= 1) {
				showPrevRegionButton(false);
			}
			else{
				showPrevRegionButton(true);
			}
			if( currentRegion >= user.lastUnlockedRegion ) {
				showNextRegionButton(false);
			}
			else {
				showNextRegionButton(true);
			}
		}
		_regionName.gameObject.SetActive(active);
	}

	/// <summary>
	/// Does nothing at region 1. Otherwise it steps the profile back one region, pushes the map
	/// scene and redraws the arrows for the new region.
	/// </summary>
	void PrevRegion() {
		UserProfile user = UserProfileManager.instance.UserProfile;	
		int previousRegion = user.currentRegion - 1;
		if( previousRegion >= 1) {
			user.currentRegion = previousRegion;
			SceneTransitionManager.PushToScene( SceneTransitionManager.Scene.BBMapScene );
			enableRegionArrows(true);
		}
	}

	/// <summary>
	/// Moves forward only while the result stays at or below lastUnlockedRegion; at the last
	/// unlocked region it does nothing.
	/// </summary>
	void NextRegion() {
		UserProfile user = UserProfileManager.instance.UserProfile;	
		int nextRegion = user.currentRegion + 1;
		if( nextRegion <= user.lastUnlockedRegion) {
			user.currentRegion = nextRegion;
			SceneTransitionManager.PushToScene( SceneTransitionManager.Scene.BBMapScene );
			enableRegionArrows(true);
		}
	}

	/// <summary>
	/// Hides every widget group but leaves buttonEnabled flags and grayscale as they were. Layouts
	/// that show a button set those themselves.
	/// </summary>
	void SetHiddenLayout() {
		_barLeft.gameObject.SetActive (false);
		_barCenter.gameObject.SetActive (false);
		_barRight.gameObject.SetActive (false);

		_levelPanel.gameObject.SetActive (false);

		_goldPanel.gameObject.SetActive (false);
		_gemsPanel.gameObject.SetActive (false);
		_staminaPanel.gameObject.SetActive (false);

		_deckButton.gameObject.SetActive (false);
		_evoButton.gameObject.SetActive (false);
		_gachaButton.gameObject.SetActive (false);
		_settingsButton.gameObject.SetActive (false);

		enableRegionArrows( false );
	}

	/// <summary>
	/// Battles show no HUD at all.
	/// </summary>
	void SetPuzzleBattleLayout() {
		SetHiddenLayout();
	}

	/// <summary>
	/// The only layout that shows all four menu buttons and the region arrows. BroadcastMessage
	/// with DontRequireReceiver clears grayscale on any child that handles SetGrayscale and skips
	/// those that don't.
	/// </summary>
	void SetMapLayout() {
		_barLeft.gameObject.SetActive (false);
		_barCenter.gameObject.SetActive (false);
		_barRight.gameObject.SetActive (false);

		_levelPanel.gameObject.SetActive (true);

		_goldPanel.gameObject.SetActive (true);
		_goldStoreButton.buttonEnabled = true;
		
		_gemsPanel.gameObject.SetActive (true);
		_gemsStoreButton.buttonEnabled = true;

		_staminaPanel.gameObject.SetActive (true);

		_deckButton.gameObject.SetActive (true);
		_deckButton.buttonEnabled = true;
		_deckButton.BroadcastMessage ("SetGrayscale", false, SendMessageOptions.DontRequireReceiver);

		_evoButton.gameObject.SetActive (true);
		_evoButton.buttonEnabled = true;
		_evoButton.BroadcastMessage ("SetGrayscale", false, SendMessageOptions.DontRequireReceiver);

		_gachaButton.gameObject.SetActive (true);
		_gachaButton.buttonEnabled = true;
		_gachaButton.BroadcastMessage ("SetGrayscale", false, SendMessageOptions.DontRequireReceiver);

		_settingsButton.gameObject.SetActive (true);
		_settingsButton.buttonEnabled = true;

		enableRegionArrows(true);
	}

	/// <summary>
	/// Keeps the map's level and currency panels with working store buttons, but hides and disables
	/// the menu buttons and arrows. Grayscale is not changed here.
	/// </summary>
	void SetMapPopupLayout() {
		_barLeft.gameObject.SetActive (false);
		_barCenter.gameObject.SetActive (false);
		_barRight.gameObject.SetActive (false);

		_levelPanel.gameObject.SetActive (true);

		_goldPanel.gameObject.SetActive (true);
		_goldStoreButton.buttonEnabled = true;

		_gemsPanel.gameObject.SetActive (true);
		_gemsStoreButton.buttonEnabled = true;

		_staminaPanel.gameObject.SetActive (true);

		_deckButton.gameObject.SetActive (false);
		_deckButton.buttonEnabled = false;

		_evoButton.gameObject.SetActive (false);
		_evoButton.buttonEnabled = false;

		_gachaButton.gameObject.SetActive (false);
		_gachaButton.buttonEnabled = false;

		_settingsButton.gameObject.SetActive (false);
		_settingsButton.buttonEnabled = false;

		enableRegionArrows (false);
	}

	/// <summary>
	/// Only the level panel stays visible. Menu buttons are also set grayscale, which lasts until
	/// the Map or a gacha or evolution tutorial layout clears it.
	/// </summary>
	void SetMapTutorialLayout(){
		_barLeft.gameObject.SetActive (false);
		_barCenter.gameObject.SetActive (false);
		_barRight.gameObject.SetActive (false);

		_levelPanel.gameObject.SetActive (true);

		_staminaPanel.gameObject.SetActive (false);
		_settingsButton.gameObject.SetActive (false);
		_settingsButton.buttonEnabled = false;

		_goldPanel.gameObject.SetActive (false);
		_goldStoreButton.buttonEnabled = false;

		_gemsPanel.gameObject.SetActive (false);
		_gemsStoreButton.buttonEnabled = false;

		_evoButton.gameObject.SetActive (false);
		_evoButton.buttonEnabled = false;
		_evoButton.BroadcastMessage ("SetGrayscale", true, SendMessageOptions.DontRequireReceiver);

		_deckButton.gameObject.SetActive (false);
		_deckButton.buttonEnabled = false;
		_deckButton.BroadcastMessage ("SetGrayscale", true, SendMessageOptions.DontRequireReceiver);

		_gachaButton.gameObject.SetActive (false);
		_gachaButton.buttonEnabled = false;
		_gachaButton.BroadcastMessage ("SetGrayscale", true, SendMessageOptions.DontRequireReceiver);

		enableRegionArrows (false);
	}

	/// <summary>
	/// Same as the plain map tutorial except that the gacha button is shown, enabled and un-grayed.
	/// </summary>
	void SetMapGachaTutorialLayout(){
		_barLeft.gameObject.SetActive (false);
		_barCenter.gameObject.SetActive (false);
		_barRight.gameObject.SetActive (false);

		_levelPanel.gameObject.SetActive (true);

		_staminaPanel.gameObject.SetActive (false);
		_settingsButton.gameObject.SetActive (false);
		_settingsButton.buttonEnabled = false;

		_goldPanel.gameObject.SetActive (false);
		_goldStoreButton.buttonEnabled = false;

		_gemsPanel.gameObject.SetActive (false);
		_gemsStoreButton.buttonEnabled = false;

		_evoButton.gameObject.SetActive (false);
		_evoButton.buttonEnabled = false;
		_evoButton.BroadcastMessage ("SetGrayscale", true, SendMessageOptions.DontRequireReceiver);

		_deckButton.gameObject.SetActive (false);
		_deckButton.buttonEnabled = false;
		_deckButton.BroadcastMessage ("SetGrayscale", true, SendMessageOptions.DontRequireReceiver);

		_gachaButton.gameObject.SetActive (true);
		_gachaButton.buttonEnabled = true;
		_gachaButton.BroadcastMessage ("SetGrayscale", false, SendMessageOptions.DontRequireReceiver);

		enableRegionArrows (false);
	}

	/// <summary>
	/// Shows stamina and the evolution button; the other menu buttons stay hidden and grayed.
	/// </summary>
	void SetMapEvolutionTutorialLayout(){
		_barLeft.gameObject.SetActive (false);
		_barCenter.gameObject.SetActive (false);
		_barRight.gameObject.SetActive (false);

		_levelPanel.gameObject.SetActive (true);

		_staminaPanel.gameObject.SetActive (true);
		_settingsButton.gameObject.SetActive (false);
		_settingsButton.buttonEnabled = false;

		_goldPanel.gameObject.SetActive (false);
		_goldStoreButton.buttonEnabled = false;

		_gemsPanel.gameObject.SetActive (false);
		_gemsStoreButton.buttonEnabled = false;

		_evoButton.gameObject.SetActive (true);
		_evoButton.buttonEnabled = true;
		_evoButton.BroadcastMessage ("SetGrayscale", false, SendMessageOptions.DontRequireReceiver);

		_deckButton.gameObject.SetActive (false);
		_deckButton.buttonEnabled = false;
		_deckButton.BroadcastMessage ("SetGrayscale", true, SendMessageOptions.DontRequireReceiver);

		_gachaButton.gameObject.SetActive (false);
		_gachaButton.buttonEnabled = false;
		_gachaButton.BroadcastMessage ("SetGrayscale", true, SendMessageOptions.DontRequireReceiver);

		enableRegionArrows (false);
	}

	/// <summary>
	/// Gold and gems stay visible but their store buttons are disabled, so currency can be watched
	/// but not bought.
	/// </summary>
	void SetTutorialPuzzleResultLayout() {
		_barLeft.gameObject.SetActive (false);
		_barCenter.gameObject.SetActive (false);
		_barRight.gameObject.SetActive (false);

		_levelPanel.gameObject.SetActive (true);

		_goldStoreButton.buttonEnabled = false;
		_gemsStoreButton.buttonEnabled = false;

		_staminaPanel.gameObject.SetActive (false);

		_deckButton.gameObject.SetActive (false);
		_gachaButton.gameObject.SetActive (false);
		_evoButton.gameObject.SetActive (false);
		_settingsButton.gameObject.SetActive (false);

		_goldPanel.gameObject.SetActive (true);
		_goldStoreButton.buttonEnabled = false;

		_gemsPanel.gameObject.SetActive (true);
		_gemsStoreButton.buttonEnabled = false;

		enableRegionArrows (false);
	}

	/// <summary>
	/// The only non-tutorial layout that shows the top bar sprites. It hides the level panel and
	/// keeps the store buttons usable.
	/// </summary>
	void SetDialogLayout() {
		_barLeft.gameObject.SetActive (true);
		_barCenter.gameObject.SetActive (true);
		_barRight.gameObject.SetActive (true);

		_levelPanel.gameObject.SetActive (false);

		_goldPanel.gameObject.SetActive (true);
		_goldStoreButton.buttonEnabled = true;
		
		_gemsPanel.gameObject.SetActive (true);
		_gemsStoreButton.buttonEnabled = true;

		_staminaPanel.gameObject.SetActive (true);

		_deckButton.gameObject.SetActive (false);
		_evoButton.gameObject.SetActive (false);
		_gachaButton.gameObject.SetActive (false);
		_settingsButton.gameObject.SetActive (false);

		enableRegionArrows( false );
	}

	/// <summary>
	/// Like the map, but the store buttons are disabled and the menu buttons hidden.
	/// </summary>
	void SetPuzzleResultLayout() {
		_barLeft.gameObject.SetActive (false);
		_barCenter.gameObject.SetActive (false);
		_barRight.gameObject.SetActive (false);

		_levelPanel.gameObject.SetActive (true);

		_goldPanel.gameObject.SetActive (true);
		_goldStoreButton.buttonEnabled = false;

		_gemsPanel.gameObject.SetActive (true);
		_gemsStoreButton.buttonEnabled = false;

		_staminaPanel.gameObject.SetActive (true);

		_deckButton.gameObject.SetActive (false);
		_gachaButton.gameObject.SetActive (false);
		_evoButton.gameObject.SetActive (false);
		_settingsButton.gameObject.SetActive (false);

		enableRegionArrows( false );
	}

	/// <summary>
	/// Shows only the top bar sprites; every panel and button is hidden.
	/// </summary>
	void SetTutorialDialogsLayout() {
		_barLeft.gameObject.SetActive (true);
		_barCenter.gameObject.SetActive (true);
		_barRight.gameObject.SetActive (true);

		_levelPanel.gameObject.SetActive (false);

		_goldPanel.gameObject.SetActive (false);
		_goldStoreButton.buttonEnabled = false;

		_gemsPanel.gameObject.SetActive (false);
		_gemsStoreButton.buttonEnabled = false;

		_staminaPanel.gameObject.SetActive (false);

		_deckButton.gameObject.SetActive (false);
		_evoButton.gameObject.SetActive (false);
		_gachaButton.gameObject.SetActive (false);
		_settingsButton.gameObject.SetActive (false);

		enableRegionArrows (false);
	}

	/// <summary>
	/// The top bar sprites and level panel are not touched, so they keep whatever the previous
	/// layout set.
	/// </summary>
	void SetStoreLayout() {
		_goldPanel.gameObject.SetActive (true);
		_goldStoreButton.buttonEnabled = false;

		_gemsPanel.gameObject.SetActive (true);
		_gemsStoreButton.buttonEnabled = false;

		_staminaPanel.gameObject.SetActive (true);

		_deckButton.gameObject.SetActive (false);
		_evoButton.gameObject.SetActive (false);
		_gachaButton.gameObject.SetActive (false);
		_settingsButton.gameObject.SetActive (false);

		enableRegionArrows(false);
	}

	[SerializeField]
	tk2dTextMesh _goldLabel;
	[SerializeField]
	tk2dTextMesh _gemLabel;
	/// <summary>
	/// Written by enableRegionArrows whenever the arrows are enabled.
	/// </summary>
	[SerializeField]
	tk2dTextMesh _regionNameLabel;
}
