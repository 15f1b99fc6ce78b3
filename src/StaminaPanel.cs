/*
 * Displays the player's stamina count, a countdown to the next recovery and a clipped bar that
 * shows the fill ratio. Nothing runs until StartTrackingStamina is called. It draws the bar once,
 * subscribes to the profile's stamina change notification and enables the per-frame refresh of the
 * label and timer. The bar itself changes only on notifications, through a HOTween tween of the
 * sprite's clip rectangle, and OnDestroy removes the subscription.
 */
using UnityEngine;
using BridaFen.Common.Singleton;
using GameDataModel;

public class StaminaPanel : MonoBehaviour
{
    [SerializeField] private tk2dTextMesh _staminaTimer;
    [SerializeField] private tk2dTextMesh _staminaLabel;
    [SerializeField] private GameObject _staminaWrap;
    [SerializeField] private tk2dClippedSprite _lvlIndicatorSprite;

    Rect clippingRect;
    Holoville.HOTween.TweenParms tParams = new Holoville.HOTween.TweenParms();

    private long _nextStaminaUpdate = 0;
    private long _delta = 0;
    [SerializeField] private int _minutes = 0;
    [SerializeField] private int _seconds = 0;
    [SerializeField] private int _localStaminaCount = 0;
    [SerializeField] private int _maxStaminaCount = 0;
    private string _timeText;

    private bool init = false;
    private UserProfile observedProfile;

    /// <summary>
    /// Removing the handler before adding it stops repeated calls from subscribing twice.
    /// </summary>
    public void StartTrackingStamina()
    {
        init = true;
        UpdateBarsInit();
        observedProfile = UserProfileManager.instance.UserProfile;
        observedProfile.notifyStaminaChange -= UpdateBars;
        observedProfile.notifyStaminaChange += UpdateBars;
    }

    void Update ()
    {
        if (init)
        {
            UpdateStamina();
        }
    }

    void OnDestroy ()
    {
        if (observedProfile != null)
        {
            observedProfile.notifyStaminaChange -= UpdateBars;
        }
    }

    /// <summary>
    /// While stamina is at or above max, the wrap object is hidden and the timer reads 00:00.
    /// </summary>
    private void UpdateStamina()
    {
        if (UserProfileManager.instance.UserProfile == null || _staminaWrap == null)
        {
            return;
        }

        _localStaminaCount = UserProfileManager.instance.UserProfile.LocalStaminaCount;
        _staminaLabel.text = _localStaminaCount.ToString ();
        _staminaLabel.Commit ();

        _maxStaminaCount = UserProfileManager.instance.UserProfile.stats.maxEnergy;
        if (_localStaminaCount < _maxStaminaCount)
        {
            _staminaWrap.SetActive (true);
            _staminaTimer.gameObject.SetActive (true);

            _nextStaminaUpdate = UserProfileManager.instance.UserProfile.lastStaminaCalculation + 1000;
            _delta = TimeUtility.GetDeltaInSeconds (_nextStaminaUpdate);

            // The target time is pushed forward in steps of StaminaRecoveryTime * 60 * 1000 until
            // the delta is positive, which gives the time left until the next future recovery
            // point. The loop ends only if that step is positive.
            while (_delta <= 0)
            {
                _nextStaminaUpdate += (GameDataModelController.Constant.StaminaRecoveryTime * 60) * 1000;
                _delta = TimeUtility.GetDeltaInSeconds (_nextStaminaUpdate);
            }

            // Delta is treated as seconds; for example, 125 gives 2 minutes and 5 seconds, shown
            // as 02:05.
            _minutes = Mathf.FloorToInt (_delta / 60);
            _seconds = (int) (_delta - (_minutes * 60));
            SetTimerText ();
            _staminaTimer.text = _timeText;
        }
        else
        {
            _staminaWrap.SetActive (false);

            _minutes = 0;
            _seconds = 0;
            SetTimerText ();
            _staminaTimer.text = _timeText;
        }
        
        _staminaTimer.Commit();
    }

    /// <summary>
    /// Minutes and seconds are padded to two digits, but minutes of 100 or more print all their
    /// digits.
    /// </summary>
    private void SetTimerText()
    {
        _timeText = string.Empty;
        if (_minutes < 10) _timeText += "0";
        _timeText += _minutes + ":";

        if(_seconds < 10) _timeText += "0";
        _timeText += _seconds;
    }

    /// <summary>
    /// Example: 3 of 10 gives a clip width of 0.3. The division is in float, so a maxEnergy of 0
    /// yields Infinity or NaN instead of throwing. The full sound plays on every notification that
    /// finds stamina exactly at max.
    /// </summary>
    private void UpdateBars ()
    {
        int staminaCount = UserProfileManager.instance.UserProfile.LocalStaminaCount;
        int maxStamina = UserProfileManager.instance.UserProfile.stats.maxEnergy;
        float staminaPercentage = (float) staminaCount / (float) maxStamina;

        _staminaLabel.text = staminaCount.ToString ();
        _staminaLabel.Commit ();

        AnimateStaminaBar (staminaPercentage);

        if(staminaCount == maxStamina)
            AudioController.PlaySFX(SFXClipType.StaminaFull);
    }

    /// <summary>
    /// Same as UpdateBars but without the full-stamina sound, so the first draw is silent.
    /// </summary>
    private void UpdateBarsInit ()
    {
        int staminaCount = UserProfileManager.instance.UserProfile.LocalStaminaCount;
        int maxStamina = UserProfileManager.instance.UserProfile.stats.maxEnergy;
        float staminaPercentage = (float) staminaCount / (float) maxStamina;

        _staminaLabel.text = staminaCount.ToString ();
        _staminaLabel.Commit ();

        AnimateStaminaBar (staminaPercentage);
    }

    /// <summary>
    /// Tweens the sprite's ClipRect over 0.5 seconds toward a rect whose width is the fill
    /// fraction, reusing one TweenParms instance across calls.
    /// </summary>
    private void AnimateStaminaBar (float percentage)
    {
        clippingRect = new Rect(0f,0f,percentage,1f);
        tParams.NewProp("ClipRect", clippingRect); 
        Holoville.HOTween.HOTween.To(_lvlIndicatorSprite, 0.5f, tParams);
    }
}
