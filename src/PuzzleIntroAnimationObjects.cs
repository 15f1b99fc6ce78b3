/*
 * Plays a character intro behind a black overlay. Each side's three character models go to sprite
 * loaders, and every pedestal sprite URL is also pushed through RemoteTextureCache, whose
 * callbacks count toward a ready flag. Play hides all sets, then a coroutine waits for that flag,
 * optionally fades the overlay out, and calls PlayNext. Each PlayNext starts the left and right
 * sets at the current index, and once the index passes the last left set it fades the overlay back
 * in and invokes the finish callback.
 */
using UnityEngine;
using Holoville.HOTween;
using BridaFen.Animations.Player.Base;
using BridaFen.Animations.UnityAnimationTools.tk2d;
using System;
using System.Collections;

[System.Serializable]
public class PuzzleIntroAnimationObjectSet
{   
    public RemoteSpriteLoader SpriteLoader;
    public ParticleSystem Particles;
    public BaseAnimatorPlayer CharacterAnimator;
}

public class PuzzleCharacterIntroController : MonoBehaviour
{
    #region Object references
    [SerializeField]
    private bool _fadeBlack = false;

    [SerializeField]
    private tk2dSpriteAlphaController _blackOverlay;

    [SerializeField]
    private TweenParamsContainer _blackOverlayParams;

    [SerializeField]
    private BaseAnimatorPlayer _textPlayer;

    [SerializeField]
    private PuzzleIntroAnimationObjectSet[] _characterSetLeft;

    [SerializeField]
    private PuzzleIntroAnimationObjectSet[] _characterSetRight;
    #endregion

    /// <summary>
    /// Index of the next left/right pair that PlayNext will start.
    /// </summary>
    private int _currentIndex;
    private Action _onFinishCallback;
    /// <summary>
    /// Cache callbacks received versus requests counted; _readyToPlay follows their comparison.
    /// </summary>
    private int _textureCount;
    private int _textureRequested;
    private bool _readyToPlay;

    private GameDataModel.Models.GameCharacterModel[] _charLeftModels;
    private GameDataModel.Models.GameCharacterModel[] _charRightModels;

    #region Monobehavior methods

    void Awake()
    {
        Reset(false);
        _readyToPlay = false;
        _textureRequested = 0;
        _textureCount = 0;
    }
    #endregion

    /// <summary>
    /// Slot i on the left loads character i, so _characterSetLeft may hold at most three sets.
    /// </summary>
    public void SetCharactersLeft(GameDataModel.Models.GameCharacterModel char1, GameDataModel.Models.GameCharacterModel char2, GameDataModel.Models.GameCharacterModel char3)
    {
        if( _charLeftModels == null ) {
            _charLeftModels = new GameDataModel.Models.GameCharacterModel[3];
        }

        _charLeftModels[0] = char1;
        _charLeftModels[1] = char2;
        _charLeftModels[2] = char3;

        // If any requests have already been counted, three are taken back before this side adds
        // one per set.
        if( _textureRequested > 0 ) {
            _textureRequested -= 3;
        }
        
        int i = 0;
        foreach( PuzzleIntroAnimationObjectSet set in _characterSetLeft ) {
            set.SpriteLoader.LoadAsset(SpriteLoader.Type.Pedestal, _charLeftModels[i].Id);
            _textureRequested++;
            RemoteTextureCache.CacheThis( RemoteSpriteLoader.GetSpriteURL( _charLeftModels[i].Id, SpriteLoader.Type.Pedestal ) , OnTextureCached );
            i++;
        }
    }

    public void SetCharactersRight(GameDataModel.Models.GameCharacterModel char1, GameDataModel.Models.GameCharacterModel char2, GameDataModel.Models.GameCharacterModel char3)
    {
        bool rightAlreadySet = _charRightModels != null;
        if( _charRightModels == null ) {
            _charRightModels = new GameDataModel.Models.GameCharacterModel[3];
        }

        _charRightModels[0] = char1;
        _charRightModels[1] = char2;
        _charRightModels[2] = char3;

        // The right side takes back three only when it had been assigned before.
        if( rightAlreadySet && _textureRequested > 0 ) {
            _textureRequested -= 3;
        }
        
        int i = 0;
        foreach( PuzzleIntroAnimationObjectSet set in _characterSetRight ) {
            set.SpriteLoader.LoadAsset(SpriteLoader.Type.Pedestal, _charRightModels[i].Id);
            _textureRequested++;
            RemoteTextureCache.CacheThis( RemoteSpriteLoader.GetSpriteURL( _charRightModels[i].Id, SpriteLoader.Type.Pedestal ) , OnTextureCached );
            i++;
        }
    }

    /// <summary>
    /// Alpha 1 makes the overlay fully opaque; deactivate also hides every animator and particle
    /// object, so Play starts from an empty stage.
    /// </summary>
    public void Reset(bool deactivate)
    {
        _currentIndex   = 0;
        _blackOverlay.currentAlpha = 1.0f;
        if( deactivate ) {
            for( int i = 0; i < _characterSetLeft.Length; i++ ) {
                _characterSetLeft[i].CharacterAnimator.gameObject.SetActive(false);
                _characterSetLeft[i].Particles.gameObject.SetActive(false);
            }
            for( int i = 0; i < _characterSetRight.Length; i++ ) {
                _characterSetRight[i].CharacterAnimator.gameObject.SetActive(false);
                _characterSetRight[i].Particles.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Re-evaluated on each callback: ready once callbacks reach the requested count, for example
    /// on the sixth of six.
    /// </summary>
    void OnTextureCached()
    {
        _textureCount++;
        if( _textureCount >= _textureRequested ) {
            _readyToPlay = true;
        }
        else {
            _readyToPlay = false;
        }
    }

    public void SetOnFinishCallback(Action action)
    {
        _onFinishCallback = action;
    }
    
    public void Play()
    {
        Reset(true);
        StartCoroutine(WaitToPlay());
    }
    
    /// <summary>
    /// Polls at CommonWaitForSeconds.waitPointOne intervals until the textures are cached, then
    /// waits once more before the fade.
    /// </summary>
    IEnumerator WaitToPlay()
    {
        while(!_readyToPlay) {
            yield return CommonWaitForSeconds.waitPointOne;
        }
        yield return CommonWaitForSeconds.waitZero;
        if( _fadeBlack ) {
            TweenParms p = new TweenParms();
            TweenParamsContainer.ApplyTo(p, _blackOverlayParams);
            p.Prop("currentAlpha", 0);
            p.OnComplete(PlayNext);
            // Fades the overlay to transparent with the serialized tween settings and starts the
            // first pair only when the fade completes.
            HOTween.To ( _blackOverlay, _blackOverlayParams.duration, p );
        }
        else {
            PlayNext();
        }
    }
    
    void PlayNext()
    {
        // True once _currentIndex has moved past the last left set, for example index 3 with three
        // sets.
        if( _characterSetLeft.Length < _currentIndex + 1 ) {
            playFinish();
        }
        else {
            // The text animation starts with the first pair only.
            if( _currentIndex == 0 ) {
                _textPlayer.PlayFirst();
            }
            playIntroLeft ();
            playIntroRight ();
            _currentIndex++;
        }
    }
    
    void playIntroLeft()
    {
        PuzzleIntroAnimationObjectSet set = _characterSetLeft[_currentIndex];
        set.CharacterAnimator.gameObject.SetActive(true);
        set.CharacterAnimator.PlayFirst();
        set.Particles.gameObject.SetActive(true);
        set.CharacterAnimator.transform.Zero();
    }
    
    void playIntroRight()
    {
        // Uses the same index as the left side, so the right array must be at least as long as the
        // left.
        PuzzleIntroAnimationObjectSet set = _characterSetRight[_currentIndex];
        set.CharacterAnimator.gameObject.SetActive(true);
        set.CharacterAnimator.PlayFirst();
        set.Particles.gameObject.SetActive(true);
        set.CharacterAnimator.transform.Zero();
    }
    
    /// <summary>
    /// Mirror of the opening fade: back to opaque, then the finish callback.
    /// </summary>
    void playFinish()
    {
        TweenParms p = new TweenParms();
        TweenParamsContainer.ApplyTo(p, _blackOverlayParams);
        p.Prop("currentAlpha", 1);
        p.OnComplete(onAnimationFinish);
        HOTween.To ( _blackOverlay, _blackOverlayParams.duration, p );
    }

    void onAnimationFinish()
    {
        if ( _onFinishCallback != null ){
            _onFinishCallback();
        }
    }
}
