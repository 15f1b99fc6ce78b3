/*
 * Routes puzzle touches to IInputHandler components. A touch-down raycasts into the scene and
 * keeps the first handler that accepts it, and moves report whether the touch is still over that
 * handler's collider. Lifting the touch sends an up event and, when it is quick enough and still
 * inside, a click. _lastTarget and _lastDownTime carry state from a touch-down to its touch-up,
 * and the pause controller switches all three actions off while the game is paused.
 */
using UnityEngine;

public class PuzzleGestureController : GestureController {
    [SerializeField]
    private LayerMask _layer;
    private IInputHandler _lastTarget;
    private TKTouch _lastTouch;
    private float _lastDownTime;
    [SerializeField]
    private float _clickTreshold = 0.5f;

    protected override void Start() {
        base.Start();
        BridaFen.Common.Singleton.HeavySingleton<BBFrontend>.instance.hud.pauseController.Subscribe(onGamePause);
    }

    private void onGamePause(bool pause) {
        // While paused, every recognizer action returns false at once.
        _gesturesEnabled = !pause;
    }

    protected override void initGestureRecognition() {
        BBTouchRecognizer recognizer = new BBTouchRecognizer ();

        recognizer.touchBeganAction = delegate (TKTouch t) {
            if(!_gesturesEnabled)
            {
                return false;
            }

            Vector3 screen = Camera.main.ScreenToWorldPoint(t.position);
            Vector3 direction = Camera.main.transform.forward;
            float distance = 100000000f;
            // Casts along the camera's forward direction from the touch's world point, against
            // only the serialized layer mask.
            RaycastHit[] hits = Physics.RaycastAll(screen, direction, distance, _layer);
            // Handlers are tried in the order RaycastAll returns them, which is not sorted by
            // distance; the first whose HandleDown returns true becomes the target.
            foreach(RaycastHit hit in hits)
            {
                IInputHandler inputHandler = hit.transform.gameObject.GetComponent(typeof(IInputHandler)) as IInputHandler;
                if(inputHandler != null)
                {
                    bool handled = inputHandler.HandleDown(hit.point);
                    if(handled)
                    {
                        _lastTarget = inputHandler;
                        _lastDownTime = Time.time;
                        return true;
                    }
                }
            }

            // No handler accepted the touch, so any earlier target is cleared.
            _lastTarget = null;
            _lastDownTime = float.MinValue;
            return false;
        };

        recognizer.touchMovedAction = delegate (TKTouch t) {
            if(!_gesturesEnabled)
            {
                return false;
            }
            Vector3 screen = Camera.main.ScreenToWorldPoint(t.position);

            if(_lastTarget != null)
            {
                // The touch point takes the collider transform's z, so the touch's own depth does
                // not decide the bounds test.
                Vector3 position = screen.NewZ(_lastTarget.inputCollider.transform.position.z);
                return _lastTarget.inputCollider.bounds.Contains(position);
            }

            return false;
        };

        recognizer.touchEndedAction = delegate (TKTouch t) {
            if(!_gesturesEnabled)
            {
                return false;
            }
            Vector3 screen = Camera.main.ScreenToWorldPoint(t.position);

            if(_lastTarget != null)
            {
                Vector3 position = screen.NewZ(_lastTarget.inputCollider.transform.position.z);
                // HandleUp is always sent. HandleClick is called only when the touch ends inside
                // the bounds within the threshold; for example, down at 2.0 s and up at 2.4 s with
                // 0.5 qualifies.
                bool handled = _lastTarget.HandleUp(position);
                handled |= (_lastTarget.inputCollider.bounds.Contains(position) && Time.time-_lastDownTime <= _clickTreshold && _lastTarget.HandleClick(position));
                // Cleared after every touch end, so the next touch must start with a fresh
                // HandleDown.
                _lastTarget = null;
                _lastDownTime = float.MinValue;
                return handled;
            }

            _lastTarget = null;
            _lastDownTime = float.MinValue;
            return false;
        };

        _touchKitManager.addGestureRecognizer(recognizer);
    }
}
