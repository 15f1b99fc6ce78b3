/*
 * Loads game data and then drives the puzzle controller through initialize, show and start for
 * testing, according to inspector flags. Awake resolves the controller and clears the turn-switch
 * delay, Start launches the metadata coroutine, and that coroutine calls Initialize, whose
 * callback then shows and starts the board. OnGUI adds an optional debug panel that switches
 * movement modes, spawns special pieces and toggles unit-class flags.
 */
using BridaFen.Puzzle.Model;
using BridaFen.Common.Singleton;
using System.Collections;
using UnityEngine;
using BridaFen.Puzzle.Controller.Movement;

namespace BridaFen.Puzzle.Controller
{
    /// <summary>
    /// Test harness that loads game data, then optionally initializes, shows and starts the board,
    /// with a debug panel for modes and pieces.
    /// </summary>
    public class PuzzleMatrixControllerAutoStart : MonoBehaviour
    {
        /// <summary>
        /// When true, loadMetadata neither creates the InitializationManager nor waits for data; it
        /// waits a single frame and goes straight on.
        /// </summary>
        [SerializeField] private bool _offline = false; // Mode for Audio Scene

        /// <summary>
        /// Gates the whole automatic chain, because _autoShow and _autoStart are only read in
        /// onInitReady, which runs only as the callback of the Initialize call made here.
        /// </summary>
        [SerializeField] private bool _autoInit = false;
        [SerializeField] private bool _autoShow = false;
        [SerializeField] private bool _autoStart = false;

        /// <summary>
        /// May be left empty, because Awake falls back to a scene search; if none is found, the
        /// read of Turn in Awake throws.
        /// </summary>
        [SerializeField] private PuzzleMatrixController _controller = null;
        /// <summary>
        /// Read only by the piece-generation buttons and never looked up automatically, so it must
        /// be assigned before those buttons are used.
        /// </summary>
        [SerializeField] private PuzzleMatrixModel _model = null;
        /// <summary>
        /// Passed unchanged to Initialize; a null here makes SetupGame log and keep the
        /// controller's defaults.
        /// </summary>
        [SerializeField] private PuzzleMatrixSetupObject _setup = null;

        [SerializeField] private bool _disableMask = false;
        /// <summary>
        /// Must be assigned whenever _disableMask is set, since both Start and Update read it
        /// without a null check.
        /// </summary>
        [SerializeField] private GameObject _mask = null;

        [SerializeField] private bool _drawGUI = false;

        private TurnController _turnController = null;

        /// <summary>
        /// Pixel width and height applied to every debug button in the panel.
        /// </summary>
        public float _width;
        public float _height;

        /// <summary>
        /// These flags persist across frames, and each top button flips one of them to expand or
        /// collapse its column.
        /// </summary>
        private bool showGameModes = false;
        private bool showPieceWork = false;
        private bool showOnOffColor = false;

        private void Awake()
        {
            // Front-end init must come before any controller use. Falls back to searching the
            // scene when no controller is assigned.
            HeavySingleton<BBFrontend>.instance.Initialize(null);

            if (_controller == null)
            {
                Log.WarningNoTrace(">>>PuzzleMatrixControllerAutoStart.Awake:: Could not find PuzzleMatrixController. Searching for one in the Scene");
                _controller = FindObjectOfType<PuzzleMatrixController>();
            }
            _turnController = _controller.Turn;
            // Removes the pause between turns for this harness.
            _turnController.TimeToSwitch = 0f;
            return;
        }

        private void Start()
        {
            // Hides the mask once at startup; Update keeps it hidden afterwards.
            if (_disableMask)
                _mask.gameObject.SetActive(false);
            StartCoroutine(loadMetadata());
        }

        private void Update()
        {
            // Re-hides the mask every frame because onShowFinish turns the board mask back on.
            if (_disableMask && _mask.gameObject.activeSelf)
            {
                _mask.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Offline mode skips loading game data. The online path polls each frame until the data
        /// state reaches POPULATED.
        /// </summary>
        private IEnumerator loadMetadata()
        {
            if (_offline)
            {
                yield return CommonWaitForSeconds.waitZero;
            }
            else
            {
                // Creates the initialization singleton before polling, then checks the data state
                // once per frame until it is at least Assigned.
                Singleton<InitializationManager>.Instantiate();
                while (GameDataModel.GameDataModelController.CurrentDataState < GameDataModel.EnumTypes.GameDataModelControllerDataState.Assigned)
                    yield return CommonWaitForSeconds.waitZero;
            }
            // Initialize runs only once data is loaded, so a drop-pattern id in _setup can be
            // resolved against the loaded pattern table.
            if (_autoInit)
                _controller.Initialize(_setup, onInitReady);
        }

        /// <summary>
        /// The exception is ignored, so show and start still run if setup reported an error.
        /// </summary>
        private void onInitReady(System.Exception e)
        {
            // The callback fires while the 0.5 second slide-out queued by the Hide at the end of
            // initialization is still pending, and Show cancels that Invoke, so the board stays
            // visible.
            if (_autoShow)
                _controller.Show();

            // StartGame is called right after Show begins, without waiting for the Shown
            // notification, so the first turn can start while the board is still animating in.
            if (_autoStart)
                _controller.StartGame();
        }

        #region ==> GUI Inspection

        /// <summary>
        /// Unity may call this several times per frame; the horizontal group lays out three button
        /// columns side by side, each expanding below its toggle.
        /// </summary>
        void OnGUI()
        {
            if (!_drawGUI)
                return;

            GUILayout.BeginHorizontal();
            GUILayout.BeginVertical();
            if (GUILayout.Button("Toggle Game Modes", GUILayout.Width(_width), GUILayout.Height(_height)))
                showGameModes = !showGameModes;
            if (showGameModes)
                drawGameModes();
            GUILayout.EndVertical();

            GUILayout.BeginVertical();
            if (GUILayout.Button("Toggle Generate Pieces", GUILayout.Width(_width), GUILayout.Height(_height)))
                showPieceWork = !showPieceWork;
            if (showPieceWork)
                drawPieceWork();
            GUILayout.EndVertical();

            GUILayout.BeginVertical();
            if (GUILayout.Button("Toggle On-Off Pieces", GUILayout.Width(_width), GUILayout.Height(_height)))
                showOnOffColor = !showOnOffColor;
            if (showOnOffColor)
                drawToggleOnColor();
            GUILayout.EndVertical();

            GUILayout.EndHorizontal();
        }

        private void drawGameModes()
        {
            if (GUILayout.Button("Use Free Slide", GUILayout.Width(_width), GUILayout.Height(_height)))
                _controller.FreeSlideMode();

            if (GUILayout.Button("Use Single Slide", GUILayout.Width(_width), GUILayout.Height(_height)))
                _controller.SingleSlideMode();

            if (GUILayout.Button("Use Free Swap", GUILayout.Width(_width), GUILayout.Height(_height)))
                _controller.FreeSwapMode();

            if (GUILayout.Button("Use Single Swap", GUILayout.Width(_width), GUILayout.Height(_height)))
                _controller.SingleSwapMode();
        }

        private void drawPieceWork()
        {
            // The integer Random.Range excludes its upper bound, so the +1 keeps the last listed
            // type selectable. This relies on the enum values between the two bounds being
            // contiguous.
            if (GUILayout.Button("Generate Scroll Piece", GUILayout.Width(_width), GUILayout.Height(_height)))
                _model.ChangeRandomPiece((BBPieceType)Random.Range((int)BBPieceType.ScrollVerticalLineDestroyer, (int)BBPieceType.ScrollPrism + 1));

            if (GUILayout.Button("Generate Stone Piece", GUILayout.Width(_width), GUILayout.Height(_height)))
                _model.ChangeRandomPiece((BBPieceType)Random.Range((int)BBPieceType.StoneTokenWarrior, (int)BBPieceType.StoneTokenRogue + 1));

            if (GUILayout.Button("Generate Gold Piece", GUILayout.Width(_width), GUILayout.Height(_height)))
                _model.ChangeRandomPiece((BBPieceType)Random.Range((int)BBPieceType.GoldTokenWarrior, (int)BBPieceType.GoldTokenRogue + 1));
        }

        private void drawToggleOnColor()
        {
            if (GUILayout.Button("Toggle Warrior Piece", GUILayout.Width(_width), GUILayout.Height(_height)))
            {
                // Each button flips one static class flag and then calls Refresh so the change is
                // applied.
                TemporaryGlobalController.LocalUnitClasses.hasWarrior = !TemporaryGlobalController.LocalUnitClasses.hasWarrior;
                TemporaryGlobalController.LocalUnitClasses.Refresh();
            }
            if (GUILayout.Button("Toggle Guardian Piece", GUILayout.Width(_width), GUILayout.Height(_height)))
            {
                TemporaryGlobalController.LocalUnitClasses.hasGuardian = !TemporaryGlobalController.LocalUnitClasses.hasGuardian;
                TemporaryGlobalController.LocalUnitClasses.Refresh();
            }
            if (GUILayout.Button("Toggle Wizard Piece", GUILayout.Width(_width), GUILayout.Height(_height)))
            {
                TemporaryGlobalController.LocalUnitClasses.hasMage = !TemporaryGlobalController.LocalUnitClasses.hasMage;
                TemporaryGlobalController.LocalUnitClasses.Refresh();
            }
            if (GUILayout.Button("Toggle Ranger Piece", GUILayout.Width(_width), GUILayout.Height(_height)))
            {
                TemporaryGlobalController.LocalUnitClasses.hasRanger = !TemporaryGlobalController.LocalUnitClasses.hasRanger;
                TemporaryGlobalController.LocalUnitClasses.Refresh();
            }
            if (GUILayout.Button("Toggle Rougue Piece", GUILayout.Width(_width), GUILayout.Height(_height)))
            {
                TemporaryGlobalController.LocalUnitClasses.hasRogue = !TemporaryGlobalController.LocalUnitClasses.hasRogue;
                TemporaryGlobalController.LocalUnitClasses.Refresh();
            }
        }
        #endregion
    }
}
