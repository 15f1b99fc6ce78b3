/*
 * Turns tk2dUIItem down, up and click events into delegate calls and SendMessage calls on a target
 * object, plays a sound for each event and shrinks its layout while pressed. Awake fills in
 * missing layout, UI item and collider references. The first OnEnable subscribes to the UI item
 * events and records default scale, colours and sprite ids, then Refresh applies the current
 * state. The button accepts input only when it is enabled, not crippled and not working. In async
 * mode it stays working until both the async delegate and the "Async" message report completion.
 */
using UnityEngine;
using System;

using System.Collections;

public class BBButton : MonoBehaviour, IInputHandler
{
	[SerializeField]
	protected bool				_async = false;
	[SerializeField]
	protected Transform			_layout;
	[SerializeField]
	protected tk2dUIItem		_uiItem;
	[SerializeField]
	protected Collider			_collider;
	[SerializeField]
	protected tk2dBaseSprite	_sprite;
	[SerializeField]
	protected tk2dTextMesh		_label;
	[SerializeField]
	protected GameObject		_target;

	[SerializeField]
	protected bool		_toggleCollider = true;

	[SerializeField]
	protected SFXClipType		_downSound	 = SFXClipType.ButtonPress;
	[SerializeField]
	protected string			_downMessage = null;
	[SerializeField]
	protected Vector3			_downScale	 = Vector3.one * 0.95f;
	[SerializeField]
	protected SFXClipType		_upSound	 = SFXClipType.None;
	[SerializeField]
	protected string			_upMessage	 = null;
	[SerializeField]
	protected SFXClipType		_clickSound	 = SFXClipType.None;
	[SerializeField]
	protected string			_clickMessage= null;

	[SerializeField]
	protected string			_disabledSprite	= null;

	
	[SerializeField]
	protected Color				_disabledColor = Color.white;
	[SerializeField]
	protected Color				_disableTextColor = Color.white;
	[SerializeField]
	protected bool				_buttonEnabled = true;

	[SerializeField]
	protected BBSpinner			_spinner;
    
	
	/// <summary>
	/// Falls back to the default sprite id when no disabled sprite name is set.
	/// </summary>
	protected int				_disabledSpriteId;
	protected int				_defaultSpriteId;
	protected Vector3			_defaultScale;
	protected Color				_defaultColor;
	protected Color				_defaultTextColor;
	
	public Action<BBButton>		 downAction;
	/// <summary>
	/// Async delegates receive a completion Action and must invoke it; until then the button stays
	/// in the working state.
	/// </summary>
	public Action<BBButton, Action> downAsyncAction;
	public Action<BBButton>		 upAction;
	public Action<BBButton, Action> upAsyncAction;
	public Action<BBButton>		 clickAction;
	public Action<BBButton, Action> clickAsyncAction;

	private bool				 _crippled;
	protected string			 _text;
	protected bool				 _started;
	/// <summary>
	/// True while an async call is pending; it disables input and is cleared on disable, as is
	/// _crippled.
	/// </summary>
	protected bool				 _working;

	
	public bool @async { get { return _async; } set { _async = value; } }
	public Collider inputCollider { get { return _collider; } }
	public GameObject target { get { return _target; } }
	public string message { get { return _upMessage; } }
	public bool buttonEnabled
	{
		get { return _buttonEnabled; }
		set
		{
			if( _buttonEnabled != value )
			{
				_buttonEnabled = value;
				
				Refresh();
			}
		}
	}
	
	public bool crippled
	{
		get { return _crippled; }
		set
		{
			if( _crippled != value )
			{
				_crippled = value;

				Refresh();
			}
		}
	}
	
	public string text
	{
		get { return _text; }
		set
		{
			if( _text != value )
			{
				_text = value;
				Refresh();
			}
		}
	}

	public Vector3 size { get { return _uiItem.gameObject.renderer.bounds.size; } }
	
	#region Unity Interface
	void Awake()
	{
		_started = false;
		_crippled = false;
		_working = false;
		
		if(_layout == null)
			_layout = transform;

		if(_uiItem == null)
			_uiItem = GetComponent<tk2dUIItem>();

		// Whenever a UI item exists its collider replaces any serialized collider.
		if(_uiItem != null)
			_collider = _uiItem.collider;
		
		if(_collider == null)
			_collider = collider;
	}

    protected void OnEnable()
	{
		Initialize();
		Refresh();
	}

	#endregion
	
	private void Initialize()
	{
		// Runs once per instance, so re-enabling only refreshes and never subscribes the event
		// handlers twice.
		if(!_started)
		{
			_defaultScale = _layout.localScale;
			
			if(_uiItem)
			{
				_uiItem.OnDown += OnDown;
				_uiItem.OnUp += OnUp;
				_uiItem.OnClick += OnClick;
			}
			
			if(_label != null)
			{
				_defaultTextColor = _label.color;
			}
			
			if(_sprite != null)
			{
				_defaultSpriteId = _sprite.spriteId;
				_defaultColor = _sprite.color;
				
				_disabledSpriteId = !string.IsNullOrEmpty(_disabledSprite) ? _sprite.GetSpriteIdByName(_disabledSprite) : _defaultSpriteId;
			}
			
			InitializePrimitive();
			
			_started = true;
		}
	}
	
	protected virtual void InitializePrimitive()
	{
	}
	
	protected void OnDisable()
	{
		_crippled = false;
		_working = false;
	}
	
	/// <summary>
	/// Before the first enable this does nothing, so setters only store their value and OnEnable
	/// applies it later.
	/// </summary>
	protected void Refresh()
	{
		if(_started)
			RefreshPrimitive();
	}
	
	protected virtual void RefreshPrimitive()
	{
		bool enabled = !_working && !_crippled && _buttonEnabled;

		if(_uiItem != null)
		{
			_uiItem.enabled = enabled;
		}		

		// With _toggleCollider off, the collider stays active even while the button is disabled.
		if(_collider != null && _toggleCollider)
		{
			_collider.enabled = enabled;
		}
		
		if(_label != null)
		{
			_label.color = enabled ? _defaultTextColor : _disableTextColor;

			if(_text != null) _label.text = _text;
		}
		
		if(_sprite != null)
		{
			_sprite.SetSprite(enabled ? _defaultSpriteId : _disabledSpriteId);
			_sprite.color = enabled ? _defaultColor : _disabledColor;
		}
	}
	
	/// <summary>
	/// The synchronous path sends to the _target field and the asynchronous path to the target
	/// argument; every caller here passes _target.
	/// </summary>
	protected void Call(GameObject target, string message, Action<BBButton> action = null, Action<BBButton, Action> asyncAction = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
	{
		if(_async)
		{
			AsyncCall(target, message, asyncAction, options);
		}
		else
		{
			if(action != null) action(this);
			
			if(_target != null && !string.IsNullOrEmpty(message)) _target.SendMessage(message, options);
		}
	}
	
	protected void AsyncCall(GameObject target, string message, Action<BBButton, Action> action, SendMessageOptions options)
	{
		_working = true;
		if(_spinner != null)
		{
			_spinner.StartSpinning(AsyncCallCoroutine(target, message, action, options,
				                       b => {
										   _working = false;
					                       Refresh();
				                       }));
		}
		else
		{
			StartCoroutine(AsyncCallCoroutine(target, message, action, options,
				                  b => {
					_working = false;
					Refresh();
				}));
		}
		
		// If both parts finish at once, the callback has already cleared _working, so this Refresh
		// shows the enabled state.
		Refresh();
	}
	
	protected IEnumerator AsyncCallCoroutine(GameObject target, string message, Action<BBButton, Action> action, SendMessageOptions options, Action<BBButton> callback)
	{
		bool actionDone = false;


		if(action != null) 
		{
			action(this, () => actionDone = true);
		}
		else
		{
			actionDone = true;
		}
		
		bool messageDone = false;
		
		if(target != null && !string.IsNullOrEmpty(message)) 
		{
			Action coroutineCallback = () => messageDone = true;
			
			// The receiver needs a method named message plus "Async" that takes an Action and
			// calls it when done; for example, message "Train" reaches TrainAsync(Action).
			target.SendMessage(message + "Async", coroutineCallback, options);
		}
		else messageDone = true;
		
		
		while(!(actionDone && messageDone))
		{
			yield return null;
		}
		
		// A press released while the call was running could not restore its scale, so it is
		// restored here.
		_layout.localScale = _defaultScale;
		if(callback != null) callback(this);
	}
	
	protected virtual void OnDown()
	{
		// The same guard as the Handle methods, because tk2d events reach these handlers directly.
		if(_buttonEnabled && !_crippled && !_working)
		{
			Call(_target, _downMessage, downAction, downAsyncAction, SendMessageOptions.RequireReceiver);
			
			// The scale is set after Call, so in async mode the matching up event is ignored while
			// working.
			_layout.localScale = _downScale;
			AudioController.PlaySFX(_downSound);
		}
	}
	
	protected virtual void OnUp()
	{
		if(_buttonEnabled  && !_crippled && !_working)
		{
			Call(_target, _upMessage, upAction, upAsyncAction, SendMessageOptions.RequireReceiver);
			
			_layout.localScale = _defaultScale;
			AudioController.PlaySFX(_upSound);
		}
	}
	
	protected virtual void OnClick()
	{
		if(_buttonEnabled && !_crippled && !_working)
		{
			Call(_target, _clickMessage, clickAction, clickAsyncAction, SendMessageOptions.RequireReceiver);
			
			AudioController.PlaySFX(_clickSound);
		}
	}
	
	/// <summary>
	/// Lets code press the button without touch, as the back key does through HandleClick; the
	/// position is ignored and false means the press was refused.
	/// </summary>
	public bool HandleDown(Vector3 position)
	{
		if(!_buttonEnabled || _crippled || _working) return false;
		
		OnDown();
		return true;
	}
	
	public bool HandleClick(Vector3 position)
	{
		if(!_buttonEnabled || _crippled || _working) return false;
		
		OnClick();
		return true;
	}
	
	public bool HandleUp(Vector3 position)
	{
		if(!_buttonEnabled || _crippled || _working) return false;
		
		OnUp();
		return true;
	}
}
