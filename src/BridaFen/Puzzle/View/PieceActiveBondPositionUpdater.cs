/*
 * Keeps a bond highlight centred between its two pieces and hides the highlight when they drift
 * apart. SetModels stores the pair and positions the object at once. Update then repositions it
 * every frame while both models are set. The player is shown only when both pieces lie within
 * _followRadious of this object.
 */
using UnityEngine;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Notifiers;

using BridaFen.Puzzle.View;
using BridaFen.Animations.Player;

using BridaFen.Animations.Player.Base;


namespace BridaFen.Puzzle.View
{
	public class PieceActiveBondPositionUpdater : MonoBehaviour
	{
		[SerializeField]
		private BaseAnimatorPlayer _player;
		
		[SerializeField]
		private float _followRadious;
		
		[SerializeField]
		private Vector3 _offset;
		
		private PieceActiveModel _modelA;
		
		private PieceActiveModel _modelB;

		public float Radious
		{
			get { return _followRadious; }
			set { _followRadious = value; }
		}
		
		/// <summary>
		/// Positions the object immediately so the first visible frame is already at the midpoint.
		/// </summary>
		public void SetModels( PieceActiveModel modalA, PieceActiveModel modelB )
		{
			_modelA = modalA;
			_modelB = modelB;
			
			UpdatePosition();
		}
		
		public void Reset()
		{
			_modelA = null;
			_modelB = null;
		}
		
		/// <summary>
		/// Averages the pieces' world positions, adds the offset, and assigns the result as
		/// localPosition with z 0. Example: A.x 1, B.x 3, offset.x 0.5 gives x 2.5.
		/// </summary>
		private void UpdatePosition()
		{
			float x;
			float y;
			
			x = ( _modelA.transform.position.x + _modelB.transform.position.x ) / 2 + _offset.x;
			y = ( _modelA.transform.position.y + _modelB.transform.position.y ) / 2 + _offset.y;
			
			transform.localPosition = new Vector3(x, y, 0);
		}
		
		private void Update()
		{
			if( _modelA != null 
			 && _modelB != null )
			{
				bool widenA;
				// The distance is measured against the position from the previous UpdatePosition,
				// before this frame's move. Example: radius 1, A 0.8 away and B 1.2 away hides the
				// player.
				widenA = (Vector3.Distance(_modelA.transform.position, transform.position) <= _followRadious);
				
				if( widenA == false )
				{
					_player.gameObject.SetActive(false);
				}
				
				bool widenB;
				widenB = (Vector3.Distance(_modelB.transform.position, transform.position) <= _followRadious);
				
				if( widenB == false )
				{
					_player.gameObject.SetActive(false);
				}
				
				if( widenA && widenB )
				{
					_player.gameObject.SetActive(true);
				}
				
				UpdatePosition();
			}
		}
	}
}
