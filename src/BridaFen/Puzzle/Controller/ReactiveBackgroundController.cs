/*
 * Flashes the background sprite when the puzzle model resolves a match item. The sprite is reset
 * to the configured base colour, then tweened with HOTween toward the matched piece type's
 * representative colour from the PieceViewDefinition. The model notifier is subscribed in
 * onModelSet, and animation is skipped with a warning when no definition, or no entry for the
 * piece type, is set.
 */
using BridaFen.Common;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Notifiers;
using BridaFen.Puzzle.View;
using Holoville.HOTween;
using UnityEngine;

using BridaFen.Puzzle.Model.Matches;

namespace BridaFen.Puzzle.Controller
{
	public class ReactiveBackgroundController : BaseMC<PuzzleMatrixModel>
	{

#region Data

		[SerializeField] private Color _originalColor;
		[SerializeField] private tk2dSprite _background;
		[SerializeField] private TweenParamsContainer _param;
		
		private PieceViewDefinition _definition;

#endregion
	
		/// <summary>
		/// HOTween animates this property by its name string in doAnimate, so renaming it breaks
		/// the tween.
		/// </summary>
		public Color SpriteColor
		{
			get { return _background.color; }
			set { _background.color = value; }
		}

		public PieceViewDefinition PieceDefinition
		{
			get { return _definition; }
			set { _definition = value; }
		}

		protected override void onModelSet()
		{
			myModel.Notifier.Subscribe(onNotify);
		}

		private void onNotify(PuzzleNotificationObject notification)
		{
			 switch (notification.Type)
			 {
				 case PuzzleNotificationType.ResolvedItem:
					 doAnimate(notification.Match);
				 break;
			 }
		}
 
		private void doAnimate(MatchItem item)
		{
			if (_definition == null)
			{
				Log.WarningNoTrace(">>>ReactiveBackgroundController.playBondAnimation:: No piece definition set");
				return;
			}
			
			if (!_definition.ContainsKey(item.PieceType))
			{
				Log.WarningNoTrace(">>>ReactiveBackgroundController.playBondAnimation:: No piece definition found for [{0}]", item.PieceType);
				return;
			}

			PieceDefinition piece = _definition[item.PieceType];
			
			// Resetting to the base colour first makes every match restart the tween from the same
			// colour.
			SpriteColor = _originalColor;
			
			TweenParms parms = new TweenParms();
			TweenParamsContainer.ApplyTo(parms, _param);
			parms.Prop("SpriteColor", piece.RepresentativeColor);
			HOTween.To(this, _param.duration, parms);
		}
	}
}
