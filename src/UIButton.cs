using UnityEngine;
using System.Collections;
using BridaFen.Common.Singleton;

[RequireComponent(typeof(Animation), typeof(BoxCollider))]
public class UIButton : tk2dButton
{
    //--------------------------------------------------------------------
    // CONSTANTS
    //--------------------------------------------------------------------
    private const float DISTANCE_TO_RELEASE = 50;
    private const float TIME_TO_DISMISS = 1f;
    private const float DEFAULT_TARGET_SCALE=1.1f;
    private const float DEFAULT_SCALE_TIME=0.1f;
    private const float DEFAULT_PRESSED_WAIT_TIME=0;

    //--------------------------------------------------------------------
    // VARIABLES
    //--------------------------------------------------------------------
    
    [SerializeField]
    public tk2dTextMesh _textButton;
    
    [SerializeField]
    public tk2dBaseSprite[] _iconsButton;
    
    [SerializeField]
    private bool _isTouchEnabled=true;

    [SerializeField]
    private bool _useDefaultValues=true;

    public string Id;
    
    private Animation _animation;
    
    private Vector3 _initialTouchPosition;
    private float _timePressed;
    private int _touchId;

    private bool _detected;
    
    private Color _normalTextColor;
    private Color[] _normalIconsColor;
    private Color _grayColor=new Color(0.625f, 0.625f, 0.625f, 1);
    
    //--------------------------------------------------------------------
    // SYSTEM
    //--------------------------------------------------------------------
    
    public virtual void Awake()
    {
        if(_textButton==null)
        {
            _textButton=GetComponentInChildren<tk2dTextMesh>();
        }
        
        if(_iconsButton.Length==0)
        {
            _iconsButton=GetComponentsInChildren<tk2dBaseSprite>();
        }
        
        
        if(_textButton!=null)
            _normalTextColor=_textButton.color;    
        else
            _normalTextColor=new Color(1,1,1,1);
            
        _normalIconsColor=new Color[_iconsButton.Length];
        for(int i=0;i<_normalIconsColor.Length;i++)
        {
            _normalIconsColor[i]=_iconsButton[i].color;
        }
        
	}
	
	public virtual void Start()
	{
	    _animation=GetComponent<Animation>();

        ButtonPressedEvent+=buttonCallback;
	    if (_useDefaultValues)
	    {
            SetDefaultValues();
	    }
	}
	
    public void Update()
    {
        if (!IsVisibleFromCamera()) 
            return;
        
        if (Singleton<ButtonManager>.instance.ButtonPress) 
            return;
            
        if(_isTouchEnabled)
        {
            HandleTouchInput();
            HandleMouseInput();
        }
    }
	
	//--------------------------------------------------------------------
    // INPUT
    //--------------------------------------------------------------------
	
	private void HandleTouchInput()
    {
        #if UNITY_ANDROID || UNITY_IOS
        
        if (Input.touchCount == 1) 
        {
            // someone press the button
            if (Input.GetTouch(0).phase == TouchPhase.Began) 
            {
                bool detectedTouchObject = CheckoutTouchObject(Input.GetTouch(0).position);
                if (detectedTouchObject)
                {
                    _initialTouchPosition = Input.GetTouch(0).position;
                	_touchId = Input.GetTouch(0).fingerId;	
                }
               
            }
            
            // the person release the button
            if (Input.GetTouch(0).phase == TouchPhase.Ended) 
            {
                bool detectedTouchObject = CheckoutTouchObject(Input.GetTouch(0).position);
                bool distanceStatus = CheckDistance(Input.GetTouch(0).position);
                
                if(detectedTouchObject)
                {
	                if (Input.GetTouch(0).fingerId == _touchId)
	                {
		                if (_timePressed <= TIME_TO_DISMISS && distanceStatus)
		                {
		                    StartCoroutine(ProcessButton(_touchId));
		                }
	                }
                }
                
                
                ResetVariables();
            }
            
            _timePressed += Time.deltaTime;
        }
        
        #endif
    }
    
    private void HandleMouseInput()
    {
        #if UNITY_EDITOR || FACEBOOK
        
       	// someone press the button
        if (Input.GetMouseButtonDown(0) && !_detected)
        { 
            bool detectedTouchObject = CheckoutTouchObject(Input.mousePosition);
            if (detectedTouchObject)
            {
                _initialTouchPosition = Input.mousePosition;
                _detected = true;
            }
        }
        
        // the person release the button
        if (Input.GetMouseButtonUp(0))
        {
            bool detectedTouchObject = CheckoutTouchObject(Input.mousePosition);
            bool distanceStatus = CheckDistance(Input.mousePosition);
                
            if(detectedTouchObject)
            {
                if (_timePressed <= TIME_TO_DISMISS && distanceStatus)
                {
                    StartCoroutine(ProcessButton(-1));
                }
            }
            
            ResetVariables();
        }

        if ( _detected ){
            _timePressed += Time.deltaTime;
        }
        #endif
    }
    
    private IEnumerator ProcessButton(int finger)
    {
        Singleton<ButtonManager>.instance.ButtonPress = true;
        Singleton<ButtonManager>.instance.CurrentPressButton = this;
        
        yield return null;
    }
	
	private bool IsVisibleFromCamera()
	{
        Plane[] frustumPlanes = GeometryUtility.CalculateFrustumPlanes(viewCamera);
        return GeometryUtility.TestPlanesAABB(frustumPlanes, gameObject.collider.bounds);
    }
    
    private bool CheckDistance(Vector3 position)
    {
        float distance=Vector2.Distance(_initialTouchPosition, position);
        
        if (distance <= DISTANCE_TO_RELEASE)
        {
            return true;
        }
        
        return false;
    }
    
	private bool CheckoutTouchObject(Vector3 position)
    {
        Ray ray = viewCamera.ScreenPointToRay(position);
        
        RaycastHit _hit;
        if(collider.Raycast(ray,out _hit, 1E+08f))
            if(!Physics.Raycast(ray, _hit.distance-0.01f))
                return true;
                
        return false;
    }
    
    private void ResetVariables()
    {
        _initialTouchPosition = new Vector3();
        _timePressed = 0;
        _touchId = 0;
        _detected=false;
    }
    
    private void buttonCallback(tk2dButton source)
    {
        if(animation!=null)
        {
            _animation.Play();
        }
    }

    private void SetDefaultValues()
    {
        targetScale = DEFAULT_TARGET_SCALE;

        scaleTime = DEFAULT_SCALE_TIME;

        pressedWaitTime = DEFAULT_PRESSED_WAIT_TIME;
    }

    
    public void Enabled(bool enable){
        
        Color normalText=_normalTextColor;
        
        if(!enable)
        {
            normalText=_grayColor;
        }
        
        if(_textButton!=null)
            _textButton.color=normalText;
        
        for(int i=0;i<_normalIconsColor.Length;i++)
        {
            if(enable)
            {
                _iconsButton[i].color=_normalIconsColor[i];
            }else
            {
                _iconsButton[i].color=_grayColor;
            }
        }

    }
    

    public void ChangeTextButton(string text){
        
        if(_textButton == null)
        {
            return;
        }

        _textButton.text = text;
        _textButton.Commit();

    }
    
    
    #region Getters and Setters
    
    public int Alpha 
    {
        set 
        {
        }
    }
    
    #endregion
}
