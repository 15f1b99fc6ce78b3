using System;
using UnityEngine;

/// <summary>
/// Singleton that raycasts touches through one camera and raises events carrying the hit object and
/// its world position.
/// </summary>
public class TouchInputManager : BridaFen.Common.Singleton.Singleton < TouchInputManager >
    {
    #region Events
    /// <summary>
    /// Raised only when a touch begins over a collider. A touch over empty space records its start
    /// point but raises nothing.
    /// </summary>
    public event Action < GameObject , Vector2 > onFirstTouch;
    public event Action < GameObject , Vector2 > onMove;
    public event Action < GameObject , Vector2 > onTouchEnd;
    #endregion

    private Vector2[ ] _firstTouchPos;
    private Vector2[ ] _currentTouchPos;
    private GameObject[ ] _objectTouched;

    private Camera _camera; // The Camera where the touch will be captured
    private Vector2 _cameraZero;
    private int _maxNumberOfTouches = 1;
    private bool _isTouchEnabled = true;

    private void Awake ( )
    {
    // Array sizes are set here; raising MaxTouchLimit after Awake grows the arrays to match.
    _firstTouchPos = new Vector2[ _maxNumberOfTouches ];
    _currentTouchPos = new Vector2[ _maxNumberOfTouches ];
    _objectTouched = new GameObject[ _maxNumberOfTouches ];
    // Pausing deactivates this object, which stops Update and so drops all touch events until
    // unpause.
    BBFrontend.instance.hud.pauseController.Subscribe(onGamePause);
    }

    private void onGamePause ( bool pause )
    {
    gameObject.SetActive(!pause);
    }

    private void Update ( )
    {
    if (!_isTouchEnabled)
        {
        return;
        }

    if (!isTouched())
        {
        return;
        }

    // Nothing is processed until CurrentCamera is assigned.
    if (_camera == null) // Make sure we have a camera
        {
        return;
        }
    int touchsToProcess; // New variable to temporary store the number of touches: if we process more touches than the maximum number we get an exception
    // The count is capped so that the index never passes the arrays sized in Awake.
    touchsToProcess = Input.touchCount > _maxNumberOfTouches ? _maxNumberOfTouches : Input.touchCount; // We only will process the maximum number of touch, the others will be ignored

    for ( int i = 0 ; i < touchsToProcess ; i++ ) // Main loop to proccess all the touches
        {
        SetTouchAction(Input.GetTouch(i) , i);
        } // And for (i) end

    } // Update end

    //	Check if the screen has been touched
    //
    public bool isTouched ( )
    {
    if (Input.touchCount > 0)
        {
        return true;
        } else
        return false;
    } // isTouched end

    private void SetTouchAction ( Touch touch , int index )
    {
    // Stationary is routed to the move handler, so onMove keeps firing while a finger rests.
    switch ( touch.phase )
        {
        case TouchPhase.Began :
            onTouchBegan(touch , index);
            break;
        case TouchPhase.Canceled :
            onTouchCanceled(touch , index);
            break;
        case TouchPhase.Ended :
            onTouchEnded(touch , index);
            break;
        case TouchPhase.Moved :
            onTouchMoved(touch , index);
            break;
        case TouchPhase.Stationary :
            onTouchStationary(touch , index);
            break;
        }
    } // SetTouchAction end =========================================================

    // Action to process when a finger starts touching the screen
    private void onTouchBegan ( Touch touch , int index )
        {
        // The start point is saved even when the raycast misses, so swipe distance still works
        // over empty space.
        _firstTouchPos[ index ] = touch.position; // Save the position of the first touch
        RaycastHit hit;
        Ray ray = _camera.ScreenPointToRay(touch.position);
        if (Physics.Raycast(ray, out hit))
            {
            _objectTouched[ index ] = hit.collider.gameObject;
            if (onFirstTouch != null)
            onFirstTouch(_objectTouched[ index ] , _camera.ScreenToWorldPoint(touch.position));
            }
        } // onTouchBegan end

    // Action to process when the finger moves in the screen
    private void onTouchMoved ( Touch touch , int index )
        {
        // This check passes for every slot within the arrays.
        if (index < _currentTouchPos.Length)
            {
            _currentTouchPos[ index ] = touch.position;
            if (onMove != null)
                {
                RaycastHit hit;
                Ray ray = _camera.ScreenPointToRay(touch.position);
                if (Physics.Raycast(ray, out hit))
                    {
                    // onMove fires only while the finger is over a collider, but the current
                    // position is stored either way.
                    onMove(hit.collider.gameObject , _camera.ScreenToWorldPoint(touch.position));
                    }
                }
            }
        } // onTouchMoved end

    // Action to process when you remove the finger from the screen
    private void onTouchEnded ( Touch touch , int index )
        {
        // The array itself is checked, not the slot. The slot is cleared before the event, so
        // listeners see GetTouchedObject return null.
        if (_objectTouched != null)
            {
            _objectTouched[ index ] = null;
            if (onTouchEnd != null)
                {
                RaycastHit hit;
                Ray ray = _camera.ScreenPointToRay(touch.position);
                if (Physics.Raycast(ray, out hit))
                    {
                    onTouchEnd(hit.collider.gameObject , _camera.ScreenToWorldPoint(touch.position));
                    }
                }
            }
        } // onTouchEnded end

    /// <summary>
    /// A cancelled touch is handled exactly like a lifted finger.
    /// </summary>
    private void onTouchCanceled ( Touch touch , int index )
    {
    onTouchEnded(touch , index);
    }

    // Action to process when the finger remain in the same position
    private void onTouchStationary ( Touch touch , int index )
    {
    onTouchMoved(touch , index);
    }

    // Camera used to capture the touch
    public Camera CurrentCamera
        {
        get { return _camera; }
        set { _camera = value; }
        }

    /// <summary>
    /// Read when the arrays are built in Awake and each frame in Update. Raising it after Awake
    /// grows the arrays.
    /// </summary>
    public int MaxTouchLimit
        {
        get { return _maxNumberOfTouches; }
        set
            {
            _maxNumberOfTouches = value;
            if (_firstTouchPos != null && value > _firstTouchPos.Length)
                {
                Array.Resize(ref _firstTouchPos , value);
                Array.Resize(ref _currentTouchPos , value);
                Array.Resize(ref _objectTouched , value);
                }
            }
        }

    public bool TouchEnabled
        {
        get { return _isTouchEnabled; }
        set { _isTouchEnabled = value; }
        }

    /// <summary>
    /// Angle in degrees from 0 to under 360, counter-clockwise from the positive x axis. For
    /// example, (1,1) gives 45 and (0,-1) gives 270.
    /// </summary>
    private float CalculateVector2Angle ( Vector2 initPoint , Vector2 endPoint )
    {
    var vector = endPoint - initPoint; // Get the vector
    var val = Mathf.Atan2(vector.y , vector.x); // Process the vector to a value
    var result = val * Mathf.Rad2Deg; // Convert Radians to Degrees
    if (result < 0.0f)
        {
        result += 360;
        }
    return result;
    }

    private float CalculateVector2Distance ( Vector2 initPos , Vector2 endPos )
    {
    return Vector2.Distance(initPos , endPos);
    }

    //Just Check if the user is touching an object
    public bool IsTouchingAnObject ( )
    {
    // True only when at least one touch slot holds an object.
    if (_objectTouched != null && Array.Exists(_objectTouched , o => o != null)) // If there is at least 1 object
        {
        return true;
        } else
        return false;
    }

    //Get the Distance of the First Swipe Movement
    public float GetSwipeDistance ( )
    {
    // Measured in screen pixels from touch start to the last move or stationary position.
    return CalculateVector2Distance(_firstTouchPos[ 0 ] , _currentTouchPos[ 0 ]);
    }

    //Get the Angle of the First Swipe Movement
    public float GetSwipeAngle ( )
    {
    return CalculateVector2Angle(_firstTouchPos[ 0 ] , _currentTouchPos[ 0 ]);
    }

    //Get the First Touch Object
    public GameObject GetTouchedObject ( )
    {
    return _objectTouched[ 0 ];
    }

    //Get the First Touch Position
    public Vector2 GetTouchPosition ( )
    {
    // Uses Camera.main, not CurrentCamera, so the result differs when they are different cameras.
    return Camera.main.ScreenToWorldPoint(_currentTouchPos[ 0 ]);
    }

    //Get the Distance of the specific Swipe Movement
    public float GetSwipeDistance ( int index )
    {
    // This returns a value only for an index within the arrays, and 0 otherwise.
    if (index < _firstTouchPos.Length)
        {
        return CalculateVector2Distance(_firstTouchPos[ index ] , _currentTouchPos[ index ]);
        } else
        return 0.0f;
    }

    //Get the Angle of specific Swipe Movement
    public float GetSwipeAngle ( int index )
    {
    if (index < _firstTouchPos.Length)
        {
        return CalculateVector2Angle(_firstTouchPos[ index ] , _currentTouchPos[ index ]);
        } else
        return 0.0f;
    }

    //Get the Specified Touch Object
    public GameObject GetTouchedObject ( int index )
    {
    // Like the other indexed getters, the guard passes only for indexes within the arrays.
    if (index < _objectTouched.Length)
        {
        return _objectTouched[ index ];
        } else
        return null;
    }

    //Get the Position of a specific Touch
    public Vector2 GetTouchPosition ( int index )
    {
    if (index < _currentTouchPos.Length)
        {
        return Camera.main.ScreenToWorldPoint(_currentTouchPos[ index ]);
        } else
        return Vector2.zero;
    }
    } // Class end
