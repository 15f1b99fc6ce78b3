/*
 * Tracks a current value against a maximum for a UI bar. After each change it can clamp the value,
 * then redraws through the subclass's updateView, then checks for the empty and full states. Three
 * CallbackManager fields tell listeners about redraws, reaching the minimum and reaching the
 * maximum. Their public getters create them through AddComponentAsChild on first access, while the
 * internal checks fire only the ones that already exist. checkIsDecreasing runs before each write,
 * so isDecreasing reflects the latest change.
 */
using UnityEngine;

public abstract class BaseUIBar : MonoBehaviour {
    [SerializeField]
    protected float                 maxValue;

    [SerializeField]
    protected float                 _currentValue;

    /// <summary>
    /// When true, doAfterChanges clamps the current value into 0..maxValue before redrawing.
    /// </summary>
    [SerializeField]
    protected bool                  checkValues = false;

    [SerializeField]
    private CallbackManager         _updateCallback;

    [SerializeField]
    private CallbackManager         _maxCallback;

    [SerializeField]
    private CallbackManager         _minCallback;

    /// <summary>
    /// Set by checkIsDecreasing; true only when the most recent update lowered the value.
    /// </summary>
    private bool                    decreased = false;
    protected float                 previousCurrentValue = 0;

    public abstract Color CurrentColor{get; set;}
    protected float currentValue{
        get {
            return _currentValue;
        }

        set {
            // Every assignment overwrites previousCurrentValue, including the clamping writes in
            // doCheckValues.
            previousCurrentValue = _currentValue;
            _currentValue = value;
        }
    }

    /// <summary>
    /// A zero max is replaced by 1 so GetPercentage does not divide by zero; SetValues and
    /// UpdateMaxValue apply the same rule.
    /// </summary>
    protected virtual void Awake(){        
        if(maxValue == 0)
            maxValue = 1;
        executeUpdateView();
    }

	public void SetValues(float currentValue, float maxValue){
		this.maxValue = maxValue;
        if(this.maxValue == 0)
            this.maxValue = 1;
		// Must run before the assignment, because it compares against the value still stored.
		checkIsDecreasing(currentValue);
		this.currentValue = currentValue;
		doAfterChanges();
	}

    public void UpdateCurrentValue(float currentValue){
        // Equal values return early, so no callbacks fire for an update that changes nothing.
        if(this.currentValue != currentValue){
			checkIsDecreasing(currentValue);
            this.currentValue = currentValue;
            doAfterChanges();
        }
    }

    public void UpdateMaxValue(float maxValue){
        this.maxValue = maxValue;
        if(this.maxValue == 0)
            this.maxValue = 1;
        doAfterChanges();
    }

    /// <summary>
    /// Order matters: clamping comes before the redraw so the view shows the clamped value, and the
    /// min and max checks run after updateCallback listeners have been notified.
    /// </summary>
    protected virtual void doAfterChanges(){
        if(checkValues){
            doCheckValues();
        }
        
        executeUpdateView();
        
        checkMin();
        checkMax();
    }

    public float GetPercentage(){
        // Gives a fraction of max, e.g. 30 of 120 gives 0.25; values outside 0..max are not
        // clamped here.
        return (currentValue / maxValue);
    }

	protected void checkIsDecreasing(float newCurrentValue){
		if(currentValue > newCurrentValue)
			decreased = true;
		else
			decreased = false;
	}
	
	public bool isDecreasing{
		get{
			return decreased;
		}
	}

    public CallbackManager maxCallback{
        get{
            if(_maxCallback == null){
                // Subscribing through this getter creates the manager if it is missing, which is
                // what lets checkMax fire it later.
                _maxCallback = gameObject.AddComponentAsChild<CallbackManager>();
            }
            return _maxCallback;
        }
    }

    public bool IsMaxReached(){
		return (currentValue >= maxValue) && (maxValue != 0);
	}

    [ContextMenu("Check Max")]
	protected void checkMax(){
		// checkMax runs after every change, so while the value stays at or above max the max
		// callbacks fire again on each update.
		if(IsMaxReached()){
			// The field is read directly rather than through the getter, so a check never creates
			// a CallbackManager that nobody listens to.
			if(_maxCallback != null){
				_maxCallback.ExecuteCallback();
				_maxCallback.RaiseEvent();
			}
			onMaxReached();
		}
	}

    public CallbackManager updateCallback{
        get{
            if(_updateCallback == null){
                _updateCallback = gameObject.AddComponentAsChild<CallbackManager>();
            }
            return _updateCallback;
        }
    }

    public CallbackManager minCallback{
        get{
            if(_minCallback == null){
                _minCallback = gameObject.AddComponentAsChild<CallbackManager>();
            }
            return _minCallback;
        }
    }

    public virtual bool IsMinReached(){
        // The minimum is fixed at zero rather than taken from a field; subclasses may override
        // this test.
        return (currentValue <= 0) && (maxValue != 0);
    }

    [ContextMenu("Check Min")]
    protected void checkMin(){
        if(IsMinReached()){
            if(_minCallback != null){
				_minCallback.ExecuteCallback();
				_minCallback.RaiseEvent();
			}
            onMinReached();
        }
    }

    protected void doCheckValues(){
        // A negative max becomes 1, then current is clamped, e.g. 150 with max 100 becomes 100 and
        // -5 becomes 0.
        if(maxValue < 0) maxValue = 1;
        if(currentValue < 0) currentValue = 0;
        if(currentValue > maxValue) currentValue = maxValue;
    }

    [ContextMenu("Update View")]
    protected void executeUpdateView(){
        updateView();
        if(_updateCallback != null){
            _updateCallback.ExecuteCallback();
            _updateCallback.RaiseEvent();
        }
    }

    protected virtual void onMaxReached(){}
    protected virtual void onMinReached(){}
    protected abstract void updateView();

}
