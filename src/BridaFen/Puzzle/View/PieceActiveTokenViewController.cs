/*
 * Shows a puzzle piece's type as an optional animation plus one of two static sprites: an
 * on-colour sprite when the local unit classes include the class mapped from the piece type, and
 * an off-colour sprite otherwise. Model notifications drive onReset and onChangedType.
 * onChangedType looks the type up in the shared PieceViewDefinition and switches the three child
 * objects on or off. A second subscription, to the local unit classes, cross-fades between the two
 * sprites when that set changes, reusing the definition cached by the last onChangedType. Only the
 * on-colour sprite is ever tweened; the off-colour one is just shown or hidden at the ends of the
 * fade.
 */
using UnityEngine;
using Holoville.HOTween;
using BridaFen.Animations.Player.Base;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Notifiers;

namespace BridaFen.Puzzle.View
{
	public class PieceActiveTokenViewController : BaseModelView<PieceActiveModel> 
	{
		[SerializeField] private tk2dSprite _onColorstaticImage;
		[SerializeField] private tk2dSprite _offColorStaticImage;
		[SerializeField] private BaseAnimatorPlayer _animationPayer;
		[SerializeField] protected TweenParamsContainer _tweenParams;

		/// <summary>
		/// Type-to-visuals lookup, set from outside through Dictionary; while it is null every
		/// visual stays hidden.
		/// </summary>
		private PieceViewDefinition _refDictionary;
		/// <summary>
		/// Last definition applied by onChangedType; onChangeOnOffColor does nothing until it is
		/// set.
		/// </summary>
		private PieceDefinition _currentDefinition;

		#region MONO
		protected  override void Start ()
		{
			base.Start ();

			this._onColorstaticImage = this.CheckComponent(this._onColorstaticImage);
			this._offColorStaticImage = this.CheckComponent(this._offColorStaticImage);
			this._animationPayer = this.CheckComponent(this._animationPayer);
			
			// Removed again in OnDestroy, but only when the global controller still exists at that
			// point.
			TemporaryGlobalController.LocalUnitClasses.Subscribe (onChangeOnOffColor);
			
			// Starts with all three visuals hidden until a model notification or Show picks what
			// to display.
			this.onReset();
		}

		private void OnDestroy()
		{
			if( TemporaryGlobalController.ExistLocalUnitClassesController )
				TemporaryGlobalController.LocalUnitClasses.Unsubscribe(onChangeOnOffColor);

		}

		public override void SetModel (PieceActiveModel model)
		{
			base.SetModel (model);
			// After this the token redraws on model notifications as well as on Show and
			// UpdateView.
			myModel.Notifier.Subscribe (this.onNotified);			
		}

		public override void Show (System.Action callback)
		{			
			base.Show (callback);
			// onChangedType returns early while _isVisible is false, so the visuals are chosen
			// here, after the base Show has run.
			this.UpdateView();
		}
		#endregion

		#region PUBLIC_METHODS
		public PieceViewDefinition Dictionary
		{
			get{ return this._refDictionary;}
			set{ this._refDictionary = value;}
		}

		public override void UpdateView ()
		{
			if( this.myModel != null ) 
				this.onChangedType();
		}
		#endregion

		#region MODEL_NOTIFICATIONS
		private void onNotified( PieceActiveNotificationObject notification )
		{
			switch( notification.Type )
			{
			case PieceActiveNotificationType.Set: this.UpdateView(); break;
			case PieceActiveNotificationType.Reset: 
				this.onReset(); 				
				break;
			// A type change hides everything first, so no visual from the previous type stays
			// active. It then applies the new type and may play a sound.
			case PieceActiveNotificationType.ChangedType:
				this.onReset();
				this.onChangedType();				
				playSFX();
				break;
			}
		}		
		#endregion

		#region VIEW_MODIFICATIONS
		private void onReset()
		{
			this._onColorstaticImage.gameObject.SetActive(false);
			this._offColorStaticImage.gameObject.SetActive(false);
			this._animationPayer.gameObject.SetActive(false);
		}

		private void onChangedType()
		{
			if( !this._isVisible ) return;

			// With no dictionary or an unknown type, all visuals are hidden and _currentDefinition
			// keeps its previous value.
			if( this._refDictionary == null || !this._refDictionary.ContainsKey(this.myModel.Type) )
			{
				this._onColorstaticImage.gameObject.SetActive(false);
				this._offColorStaticImage.gameObject.SetActive(false);
				this._animationPayer.gameObject.SetActive(false);
				
				return;
			} 

			this._currentDefinition = this._refDictionary[ this.myModel.Type ];			

			if( !string.IsNullOrEmpty( this._currentDefinition.AnimationName ) )
			{
				this._animationPayer.gameObject.SetActive(true);
				this._animationPayer.PlayByName( this._currentDefinition.AnimationName );
			}
			else
			{
				this._animationPayer.gameObject.SetActive(false);
			}

			if( !string.IsNullOrEmpty( this._currentDefinition.StaticImage ) )
			{
				// The sprite choice depends on whether the local unit classes hold the class
				// converted from this piece type.
				if( TemporaryGlobalController.LocalUnitClasses.HasClass( UnitConstants.ConvertPieceTypeToUnitClass( myModel.Type ) ) )
				{

					this._onColorstaticImage.gameObject.SetActive(true);
						
					this._offColorStaticImage.gameObject.SetActive(false);

					// Alpha is forced back to 1 because an earlier fade from onChangeOnOffColor
					// may have left this sprite transparent.
					this._onColorstaticImage.color = this._onColorstaticImage.color.NewAlpha(1.0f);
					this._onColorstaticImage.SetSprite( this._currentDefinition.StaticImage );
				}
				else
				{
					this._onColorstaticImage.gameObject.SetActive(false);

					this._offColorStaticImage.gameObject.SetActive(true);

					this._offColorStaticImage.color = this._offColorStaticImage.color.NewAlpha(1.0f);
					this._offColorStaticImage.SetSprite( this._currentDefinition.OffStaticImage );
				}


			}
			else 
			{
				this._onColorstaticImage.gameObject.SetActive(false);
				this._offColorStaticImage.gameObject.SetActive(false);
			}
		}


	
		private void playSFX()
		{
			// Only scroll pieces already on the board, at row 0 or above, play the spawn sound; a
			// scroll piece at row -1 stays silent.
			if( BBPieceTypeHandler.IsScrollPiece( myModel.Type ) && myModel.CurrentRow >= 0 ) AudioController.PlaySFX( SFXClipType.SpecialPieceSpawn );
		}
		#endregion

		#region PIECE_ON_OFF_COLOR

		private void onChangeOnOffColor()
		{
			// Nothing happens until onChangedType has applied a definition at least once.
			if( this._currentDefinition == null ) return;

			if( !string.IsNullOrEmpty( this._currentDefinition.StaticImage ) )
			{
				if( TemporaryGlobalController.LocalUnitClasses.HasClass( UnitConstants.ConvertPieceTypeToUnitClass( myModel.Type ) ) )
				{
					// The activeSelf checks skip the fade when the wanted sprite is already
					// showing, so repeated notifications do not restart it.
					if( !this._onColorstaticImage.gameObject.activeSelf )
					{
						this._onColorstaticImage.gameObject.SetActive(true);
						
						// Starts fully transparent so fadeOnColor(true) can bring it in over the
						// off-colour sprite; the fade's completion then hides the off-colour
						// sprite.
						this._onColorstaticImage.color = this._onColorstaticImage.color.NewAlpha(0.0f);
						this._onColorstaticImage.SetSprite( this._currentDefinition.StaticImage );
						
						fadeOnColor(true);
					}
				}
				else
				{
					if( !this._offColorStaticImage.gameObject.activeSelf )
					{
						// The off-colour sprite appears at full alpha at once, while the on-colour
						// sprite fades to 0 and onOnColorFadeOut then deactivates it.
						this._offColorStaticImage.gameObject.SetActive(true);
						
						this._offColorStaticImage.color = this._offColorStaticImage.color.NewAlpha(1.0f);
						this._offColorStaticImage.SetSprite( this._currentDefinition.OffStaticImage );
						
						fadeOnColor(false);										
					}
				}
			}
		}

		private void fadeOnColor( bool fadeIn )
		{
			// Both branches tween the on-colour sprite's "color" property, which HOTween finds by
			// name. Only the target alpha and the completion callback differ, and the duration
			// always comes from _tweenParams.duration.
			TweenParms _color			 = new TweenParms();
			TweenParamsContainer.ApplyTo(_color,_tweenParams);			
			
			if( fadeIn ) 
			{
				_color.Prop( "color", this._onColorstaticImage.color.NewAlpha(1.0f) );
				_color.OnComplete( this.onOnColorFadeIn );
			}
			else
			{
				_color.Prop( "color", this._onColorstaticImage.color.NewAlpha(0.0f) );
				_color.OnComplete( this.onOnColorFadeOut );
			}

			HOTween.To(this._onColorstaticImage, _tweenParams.duration, _color);		
		}

		private void onOnColorFadeOut()
		{
			this._onColorstaticImage.gameObject.SetActive( false );
		}

		private void onOnColorFadeIn()
		{
			this._offColorStaticImage.gameObject.SetActive( false );
		}

		#endregion PIECE_ON_OFF_COLOR

	}

}
