/*
 * Runs a tappable boost slot that shows one boost item and fades its sprites in and out.
 * DisplayBoost and HideBoost switch the slot's collider and icon renderer and set or clear
 * boostModel. The SetUI methods add or drop the model and start alpha tweens on the icon and
 * selection sprites. The highlighted setter starts a tween only when the value actually changes.
 * Click forwards the tap to any OnClick subscribers, and subclasses can override it.
 */
using System;
using UnityEngine;

using Holoville.HOTween;
using GameDataModel;
using GameDataModel.Models;

[RequireComponent(typeof(BoxCollider))]
public abstract class BBBaseBoostSlot : MonoBehaviour
{   
    /// <summary>
    /// Set and read only by outside code; nothing in this class changes its behaviour based on it.
    /// </summary>
    public enum State
    {
        UnSelected,
        Selected,
        NotAvailable
    }
        
    /// <summary>
    /// Protected so subclasses can reach the base sprite; this class itself never uses it.
    /// </summary>
    [SerializeField] protected tk2dSlicedSprite _baseSprite;
    /// <summary>
    /// Optional: both selection fade methods skip the tween when it is null.
    /// </summary>
    [SerializeField] tk2dSlicedSprite _selectedSprite;

    [SerializeField] BBBoostDisplay _boostDisplay;

    bool _highlighted;

    /// <summary>
    /// Raised by Click with this slot as the argument, so one handler can serve many slots.
    /// </summary>
    public event Action<BBBaseBoostSlot> OnClick;    

    /// <summary>
    /// Set by DisplayBoost and SetUIFadeIn, and cleared to null by HideBoost and SetUIFadeOut, so
    /// null means no boost is shown.
    /// </summary>
    public GameItemModel boostModel
    {
        get; protected set;
    }

    public State state
    {
        get; set;
    }

    public bool highlighted
    {
        get
        {
            return _highlighted;
        }

        set
        {
            // Setting the same value again is a no-op, so repeated assignments do not restart the
            // 0.3-second tween.
            if (_highlighted != value)
            {
                _highlighted = value;
                if (_highlighted)
                {
                    FadeInSelectedSprite();
                }
                else
                {
                    FadeOutSelectedSprite();
                }
            }
        }
    }

    public virtual void Click()
    {
        // Checked because raising an event with no subscribers would throw a
        // NullReferenceException.
        if (OnClick != null)
        {
            OnClick(this);
        }
    }

    public void SetUIFadeIn(ViewController controller, GameItemModel item)
    {
        // Sets the icon and enables the collider before the fades start, so the slot can be tapped
        // while fading in.
        DisplayBoost(controller, item);
        FadeInBoostSprite();
        FadeInSelectedSprite();
    }

    public void SetUIFadeOut()
    {
        // Only the model is cleared here; the collider and renderer stay as they are, unlike
        // HideBoost, which also switches them off.
        boostModel = null;

        FadeOutBoostSprite();
        FadeOutSelectedSprite();
    }

    public void DisplayBoost(ViewController view, GameItemModel item)
    {
        // With the collider on, the slot can receive taps; HideBoost turns it off again.
        collider.enabled = true;

        view.SetRendererEnabled(_boostDisplay.renderer, true);

        boostModel = item;
        _boostDisplay.SetIcon(item);
    }
    
    public void HideBoost(ViewController view)
    {
        collider.enabled = false;

        view.SetRendererEnabled(_boostDisplay.renderer, false);

        boostModel = null;
    }

    public void FadeInSelectedSprite()
    {
        if (_selectedSprite != null)
        {
            FadeIn(_selectedSprite);
        }
    }
    
    public void FadeOutSelectedSprite()
    {
        if (_selectedSprite != null)
        {
            FadeOut(_selectedSprite);
        }
    }

    protected void FadeInBoostSprite()
    {
        FadeIn(_boostDisplay.boostSprite);
    }

    protected void FadeOutBoostSprite()
    {
        FadeOut(_boostDisplay.boostSprite);
    }

    private void FadeIn(tk2dBaseSprite sprite)
    {
        TweenParms parms = new TweenParms();
        // HOTween sets the "color" property by name, so the sprite must expose a color member; the
        // target keeps the current color with only the alpha set to 1.
        parms.NewProp("color", sprite.color.NewAlpha(1.0f));
        // The fade lasts 0.3 seconds and runs asynchronously; the method returns before the sprite
        // is fully visible.
        HOTween.To(sprite, 0.3f, parms);
    }

    private void FadeOut(tk2dBaseSprite sprite)
    {
        TweenParms parms = new TweenParms();
        parms.NewProp("color", sprite.color.NewAlpha(0.0f));
        HOTween.To(sprite, 0.3f, parms);
    }
}
