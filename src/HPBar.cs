/*
 * Drives an HP bar in two stages. The main bar and the number update at once through the base
 * view, while the damage sprite catches up after damageDelay through a SimpleTimer that is added
 * lazily.
 */
using UnityEngine;

public class HPBar : SimpleUIBar
{
    [SerializeField]
    protected float damageDelay = 0.5f;
    [SerializeField]
    protected Basetk2dSpriteController damageSprite;
    [SerializeField]
    protected BaseUINumber HPValue;
    [SerializeField]
    private CallbackManager _lastStandCallback;
    protected SimpleTimer timer;

    protected override void updateView()
    {
        base.updateView();
        startTimer();
        if (HPValue != null)
        {
            HPValue.SetValue(currentValue);
        }
    }

    private void startTimer()
    {
        if (timer == null)
        {
            timer = gameObject.AddComponent<SimpleTimer>();
        }
        // A running timer is not restarted, so several hits within one delay window trigger a
        // single catch-up. That catch-up reads currentValue when it fires, not the value at the
        // first hit.
        if (timer.IsRunning())
        {
            return;
        }
        if (!timer.IsSet)
        {
            timer.SetTimer(damageDelay, updateDelayed);
        }
        timer.RestartTimer();
    }

    private void updateDelayed()
    {
        damageSprite.SetValuesPercent(currentValue / maxValue, currentValue / maxValue);
    }
}
