/*
 * Plays combo effects on four animator layers together with a character scale tween. A combo count
 * is halved and rounded down into a level, and the level picks which layers show and which clip
 * each one plays. When a combo is active, Reset flashes, tweens the character scale again and
 * hides the layers once that tween ends.
 */
using UnityEngine;
using BridaFen.Animations.Player.Base;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class UnitComboBonusAnimationController : MonoBehaviour
{
	[SerializeField]BaseAnimatorPlayer _foregroundLightning;
	[SerializeField]BaseAnimatorPlayer _foreground;
	[SerializeField]BaseAnimatorPlayer _background;
	[SerializeField]BaseAnimatorPlayer _flash;
	
	[SerializeField]Vector3 _characterScale;
	[SerializeField]TweenParamsContainer _characterParams;

	GameObject _character;	
	Tweener _tween;
	
	int currentCombo;
	
	public void SetCharacterContainer(GameObject container) {
		_character = container;
	}
	
	public void Reset() {
		if (this.currentCombo > 0) {
			this.currentCombo = 0;
			this._flash.PlayFirst();
			this.playCharacterCombo(true);
		}
	}
	
	void hideAnimations() {
		this._foregroundLightning.gameObject.SetActive(false);
		this._foreground.gameObject.SetActive(false);
		this._background.gameObject.SetActive(false);
	}
	
	public void PlayComboFX(int combo, float delay) {
		this.currentCombo = combo;
		// Invoke calls doPlayComboFX by name after delay seconds. The combo is stored now, so a
		// later PlayComboFX or Reset within the delay changes what plays.
		this.Invoke("doPlayComboFX", delay);
	}
	
	public void PlayComboFX(int combo) {
		this.currentCombo = combo;
		this.doPlayComboFX();
	}		
	
	void doPlayComboFX() {
		// The level is half the combo rounded down. Combo 7 gives level 3; combo 1 gives level 0,
		// which hides the background, foreground and lightning layers.
		int iCombo = Mathf.FloorToInt(this.currentCombo * 0.5f);
		playPulse(iCombo);
		playBackground(iCombo);
		playForeground(iCombo);
		playLightning(iCombo);
	}
	
	public Vector3 CharacterScale {
		get { return this._character.transform.localScale; }
		set { this._character.transform.localScale = value; }
	}	
	
	void playCharacterCombo(bool hide) {
		if (this._character != null) {
			// An unfinished tween is completed and killed first, so its end state applies and two
			// tweens do not both drive CharacterScale.
			if (this._tween != null && !this._tween.isComplete) {
				this._tween.Complete();
				this._tween.Kill();
				this._tween = null;
			}
			
			TweenParms tweenParms = new TweenParms();
			TweenParamsContainer.ApplyTo(tweenParms, this._characterParams);
			
			// HOTween drives this component's CharacterScale property, which resizes the character
			// container toward the serialized scale.
			tweenParms.Prop("CharacterScale", this._characterScale);
			
			if (hide) {
				tweenParms.OnComplete(hideAnimations);
			}
			
			this._tween = HOTween.To(this, this._characterParams.duration, tweenParms);
		}
	}

	void playPulse(int combo) {
		if (combo >= 1) {
			this._flash.PlayFirst();
			this.playCharacterCombo(false);
		}
	}
	
	void playBackground(int combo) {
		if (combo <= 0) {
			this._background.gameObject.SetActive(false);
		} else {
			this._background.gameObject.SetActive(true);
			
			if (combo == 1) {
				this._background.PlayFirst();
			} else if (1 < combo && combo < 6) {
				// Levels 2 to 5 play indices 1 to 4, and level 6 and above play index 5.
				this._background.PlayByIndex(combo - 1);
			} else if (combo >= 6) {
				this._background.PlayByIndex(5);
			}
		}		
	}
	
	void playForeground(int combo) {
		if (combo >= 3) {
			this._foreground.gameObject.SetActive(true);
			
			// Levels 3 and 4 use the first clip, and level 5 and above use the last.
			if (combo == 3 || combo == 4) {
				this._foreground.PlayFirst();
			} else if (combo >= 5) {
				this._foreground.PlayLast();
			}
		} else {
			this._foreground.gameObject.SetActive(false);
		}
		
	}
	void playLightning(int combo) {
		if (combo < 5) {
			this._foregroundLightning.gameObject.SetActive(false);
		} else {
			this._foregroundLightning.gameObject.SetActive(true);
			
			if (combo == 5) {
				this._foregroundLightning.PlayFirst();
			} else if (combo >= 6) {
				this._foregroundLightning.PlayLast();
			}
		}
	}
}
