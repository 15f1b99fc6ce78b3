/*
 * Sets the height of a tiled fury gauge sprite from a fury level and keeps its width.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class UIPuzzleBoard : MonoBehaviour
{
	[SerializeField]
	private tk2dTiledSprite _furyFeedback;
	
	[SerializeField]
	private int _furyLevel = 0;
	
	private Sequence _tweenSeq;
	
	private int _increment = 92;
    private int _maxSize = 546;
    private float _delay = 0.1f;


	#region Awake Start Update		
	public void FuryLevel(int level, bool tween = false)
    {
		tween = false;
        // A negative level becomes 0 and skips the unchanged-level check, so its height is
        // reapplied every time.
        if (level < 0)
        {
            level = 0;
        }
        else
        {
            if (_furyLevel == level)
            {
                return;
            }
            
            if (_tweenSeq != null)
            {
                if (_tweenSeq.IsTweening(_furyFeedback))
                {
                }   
            }
        }

        _furyLevel = level;

        // The height grows by 92 per level and is capped at 546; level 3 gives 276, and level 6
        // gives 552, which is capped to 546.
        int sizeInc = _increment * _furyLevel;
        if (sizeInc > _maxSize)
        {
            sizeInc = _maxSize;
        }

        // The tween path animates the dimensions to the new height over _delay seconds with linear
        // easing through a HOTween sequence; the other path sets the height at once.
        if (tween)
        {
            _tweenSeq = new Sequence();
            _tweenSeq.Append(HOTween.To(_furyFeedback, _delay, new TweenParms().Prop("dimensions", new Vector2(_furyFeedback.dimensions.x, sizeInc)).Ease(EaseType.Linear)));
            _tweenSeq.Play();
        }
        else
        {
            _furyFeedback.dimensions = new Vector2(_furyFeedback.dimensions.x, sizeInc);
        }
    }
	#endregion
}
