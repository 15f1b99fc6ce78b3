/*
 * Draws a horizontal fill bar with tk2d sliced sprites. The fill width maps a value from 0 to
 * TotalBarValue onto the container width, minus a margin, above a minimum width. SetupBar sizes
 * the fill, shifts it and computes the usable width, and SetValue clamps the value and resizes the
 * fill. SetContainerSize rescales the container and reapplies the current value. Awake runs
 * SetupBar, then SetValue(0), then applies the glow setting.
 */
using UnityEngine;

public class UIBar : MonoBehaviour
{
    [SerializeField]
    private int _barValue;
    [SerializeField]
    private tk2dSlicedSprite _bar;
    [SerializeField]
    private tk2dSlicedSprite _glow;
    [SerializeField]
    private tk2dSlicedSprite _barContainer;
    [SerializeField]
    private bool _enableGlow;
    private float _totalWidth;
    /// <summary>
    /// Starts at -1, so the first SetValue(0) call from Awake is not skipped by the equality check.
    /// </summary>
    private int _lastbarValue = -1;
    private int _totalBarValue = 100;
    /// <summary>
    /// The margin and the minimum width. Delta and Min return these constants, and SetupBar uses
    /// them, so a change here applies in every place.
    /// </summary>
    private const int _delta = 10;
    private const int _min = 20;

    public int TotalBarValue
    {
        get
        {
            return _totalBarValue;
        }
        set
        {
            _totalBarValue = value;
        }
    }

    public int Delta
    {
        get
        {
            return _delta;
        }
    }

    public int Min
    {
        get
        {
            return _min;
        }
    }

    public float BarLength
    {
        get
        {
            return _barContainer.dimensions.x;
        }
    }

    private void Awake()
    {
        SetupBar();
        SetValue(0);
        EnableGlow(_enableGlow);
    }

    public void SetupBar()
    {
        _bar.dimensions = new Vector2(_barContainer.dimensions.x - _delta, _bar.dimensions.y);
        // This shift adds to the current position. SetContainerSize resets the position before
        // calling SetupBar again, so the offsets do not pile up.
        _bar.transform.localPosition = _bar.transform.localPosition + new Vector3(-(_barContainer.dimensions.x - _delta) / 2f, 0f, 0f);
        // For example, a container 200 wide gives a fill of 190 and a usable width of 190 - 20 =
        // 170.
        _totalWidth = _barContainer.dimensions.x - _delta - _min;
    }

    public void EnableGlow(bool enable)
    {
        if (_glow != null)
        {
            _glow.gameObject.SetActive(enable);
        }
    }

    public void SetValue(int barValue)
    {
        if (barValue == _lastbarValue)
        {
            return;
        }
        // A value at or below zero hides the fill but still stores 0 and sets the width to _min. A
        // value above the total is clamped to it.
        if (barValue <= 0)
        {
            _bar.gameObject.SetActive(false);
            barValue = 0;
        }
        else if (barValue > _totalBarValue)
        {
            _bar.gameObject.SetActive(true);
            barValue = _totalBarValue;
        }
        else
        {
            _bar.gameObject.SetActive(true);
        }
        _barValue = barValue;
        _lastbarValue = _barValue;
        // With a usable width of 170, _min of 20 and a total of 100, a value of 50 gives 50 * 170
        // / 100 + 20 = 105, and a value of 100 gives 190, the full fill width.
        float barWidth = barValue * _totalWidth / _totalBarValue + _min;
        _bar.dimensions = new Vector2(barWidth, _bar.dimensions.y);
    }

    public void SetBarColor(Color c)
    {
        _bar.color = c;
    }

    public void SetGlowColor(Color c)
    {
        if (_glow != null)
        {
            _glow.color = c;
        }
    }

    public void SetContainerSize(float newSize)
    {
        // newSize multiplies the current width, so repeated calls compound: 200 at 0.5 becomes
        // 100, and a second call makes it 50.
        _barContainer.dimensions = new Vector2(_barContainer.dimensions.x * newSize, _barContainer.dimensions.y);
        _bar.transform.localPosition = new Vector3(0f, 0f, -10f);
        if (_glow != null)
        {
            _glow.dimensions = _barContainer.dimensions;
        }
        int currentValue = _barValue;
        SetupBar();
        // Clearing the last value forces SetValue to resize the fill even though the value itself
        // has not changed.
        _lastbarValue = -1;
        SetValue(currentValue);
    }
}
