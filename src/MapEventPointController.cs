/*
 * Base for tappable event points on the region map. It holds the event ID, localized name and
 * event point model, and receives its region controller and shared button group through
 * Initialize. It also owns an optional tooltip for short messages. Subclasses override DisplaySelf
 * and OnTouchAsync. The base DisplaySelf only localizes the name from the model, and the base tap
 * just runs the callback.
 */
using System;
using UnityEngine;
using BridaFen.Common.Singleton;
using GameDataModel.Models;

public class MapEventPointController : MapTouchable
{	
    [SerializeField]
    protected string _eventID;

    [SerializeField]
    protected BBSpinner _spinner;

    protected RegionController _regionManager;
    protected BBButtonGroupHandler _buttonGroup;
    protected GameEventPointModel _eventPointModel;
    protected string _eventName;
    protected EventSendMessageCBC _notifier;

    [SerializeField]
    private BBTooltipController _tooltip;
    [SerializeField]
    private GameObject _tooltipPrefab;
    [SerializeField]
    private float _tooltipLifespan = 2.0f;



    protected virtual void Awake()
    {
        // Makes sure a message notifier component exists on this object.
        if(_notifier == null)
        {
            _notifier = gameObject.EnsureComponent<EventSendMessageCBC>();
        }
    }

    /// <summary>
    /// Must run before taps or tooltips, since it supplies the camera and button group that
    /// subclasses use.
    /// </summary>
    public virtual void Initialize(RegionController regionController, BBButtonGroupHandler buttonGroup)
    {
        _regionManager = regionController;
        _buttonGroup = buttonGroup;

        //Tooltip must be instantiated here, rather than in the inspector, otherwise the prefab
        //will fail to be destroyed when its parent Map is destroyed
        BBTooltipController tooltip = _tooltip;
        if(tooltip == null && _tooltipPrefab != null)
        {
            tooltip = ((GameObject) Instantiate(_tooltipPrefab)).GetComponent<BBTooltipController>();
            tooltip.transform.parent = transform;
        }

        if(tooltip != null)
        {
            // Maps the point's world position through the region camera to screen space and back
            // through the frontend camera. It then pushes z out by the frontend camera's far clip
            // plane distance.
            Vector3 position = HeavySingleton<BBFrontend>.instance.camera.ScreenToWorldPoint(_regionManager.regionCamera.WorldToScreenPoint(transform.position));
            position.z = HeavySingleton<BBFrontend>.instance.transform.position.z + HeavySingleton<BBFrontend>.instance.camera.farClipPlane;
            BBTooltipController.DataModel model = BBTooltipController.CreateDataModel(null, position, _tooltipLifespan);
            tooltip.Initialize(model, c =>
            {
                // _tooltip is set only once initialization finishes, so ShowTooltip does nothing
                // until then. The tooltip starts hidden.
                _tooltip = tooltip;
                _tooltip.Hide(null, true);
            });
        }
    }

    protected void ShowTooltip(string message)
    {
        // A message that arrives while the tooltip is already shown is dropped.
        if(_tooltip != null && _tooltip.state == ViewState.Hidden)
        {
            _tooltip.model.message = message;
            _tooltip.Show(null, true);
        }
    }

    /*************
     * Accessors *
     *************/

    public RegionController RegionManager
    {
        get { return _regionManager; }
    }

    public string EventID
    {
        set { _eventID = value; }
        get { return _eventID; }
    }

    public GameEventPointModel EventPointModel
    {
        get { return _eventPointModel; }
        set { _eventPointModel = value; }
    }

    public string EventName
    {
        get { return _eventName; }
    }

    public virtual void DisplaySelf()
    {
        // EventPointModel must be set first.
        _eventName = Singleton<LocalizationManager>.instance.Get(_eventPointModel.KeyName);
    }

    public virtual void DisplayLandmark(String name, DungeonStates state)
    {
        _eventName = Singleton<LocalizationManager>.instance.Get(_eventPointModel.KeyName);
    }

    public virtual void HideSelf()
    {
        // Hides the point and stops it from receiving hits.
        gameObject.collider.enabled = false;
        gameObject.renderer.enabled = false;
    }

    public override void OnTouchAsync(Action callback=null)
    {
        if(callback != null)
        {
            callback();
        }
    }
}
