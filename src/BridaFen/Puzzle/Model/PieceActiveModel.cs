/*
 * Holds the state of one active puzzle piece on a grid: its type, its committed and temporary
 * cells, the grid bounds, its match flags and a set of nearby sibling pieces. Each setter returns
 * early when the value is unchanged. Otherwise it raises a notification through the attached
 * notifier, so observers only hear about real changes. Awake must run before the sibling methods,
 * Reset or the Type setter, because it creates the sibling set and binds the notifier to this
 * piece.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using BridaFen.Puzzle.Model.Notifiers;

using BridaFen.Puzzle.Model.Matches;
namespace BridaFen.Puzzle.Model
{
	public class PieceActiveModel : MonoBehaviour
	{
		/// <summary>
		/// Can be assigned in the inspector; Awake passes it through CheckComponent and then
		/// registers this piece with it.
		/// </summary>
		[SerializeField]
		private PieceActiveEventNotifier _notifier = null;
		
		public PieceActiveEventNotifier Notifier { get {return _notifier; }}

		protected BBPieceType _type;
		
		/// <summary>
		/// Committed grid cell; Reset sets both to -1, which Copy treats as no position and skips.
		/// </summary>
		protected int _currentRow;
		protected int _currentColumn;
		/// <summary>
		/// Cell the piece is shown at before a move is committed; SetPosition overwrites it with
		/// the committed cell.
		/// </summary>
		protected int _temporaryRow;
		protected int _temporaryCol;
		/// <summary>
		/// Exclusive upper bounds for the boundary checks; both stay 0 until SetMaxValues is
		/// called, so every check fails before then.
		/// </summary>
		protected int _maxRow;
		protected int _maxCol;
		
		protected bool _isMatch;
		protected bool _isCloseToMatch;
		protected MatchType _matchType;
		
		/// <summary>
		/// Created in Awake; before that it is null, which SiblingsCount guards against by
		/// reporting 0.
		/// </summary>
		protected HashSet<PieceActiveModel> _closeSibling = null;
		public HashSet<PieceActiveModel> CloseSiblings { get { return _closeSibling; }}	
		public int SiblingsCount 
		{
			get 
			{
				if ( _closeSibling == null) return 0;
				return _closeSibling.Count;
			}
		}

		//========================================================================
		// Unity Functions
		//========================================================================
		void Awake()
		{
			_notifier = this.CheckComponent( _notifier );
			_closeSibling = new HashSet<PieceActiveModel>();
			_notifier.SetObserbablePiece( this );
		}

		//========================================================================
		// Methods
		//========================================================================
		public void SetPosition( int row, int col )
		{
			// An unchanged cell raises no event; a real move also aligns the temporary cell, so
			// moving to (2,3) leaves TemporaryRow 2 and TemporaryColumn 3.
			if ( _currentRow == row && _currentColumn == col )
				return;

			_currentRow = row;
			_currentColumn = col;

			_temporaryRow = row;
			_temporaryCol = col;
			
			_notifier.RaiseEvent( PieceActiveNotificationType.ChangedPosition );
		}

		/// <summary>
		/// Only the temporary cell changes here; the committed cell is left untouched.
		/// </summary>
		public void SetTemporaryPosition( int row, int col )
		{
			// Quick Check.
			if ( _temporaryRow == row && _temporaryCol == col )
				return;
			
			_temporaryRow = row;
			_temporaryCol = col;

			_notifier.RaiseEvent( PieceActiveNotificationType.ChangedTemporaryPosition );
		}

		/// <summary>
		/// Stores the bounds without raising any event.
		/// </summary>
		public void SetMaxValues( int row, int col )
		{
			_maxRow = row;
			_maxCol = col;
		}
		
		//========================================================================
		// Query
		//========================================================================		
		public void Reset()
		{
			_type = BBPieceType.None;
			// -1 marks the piece as off the board; the temporary cell and the bounds keep their
			// values.
			_currentRow = -1;
			_currentColumn = -1;
			_isMatch = false;
			_isCloseToMatch = false;
			_matchType = MatchType.None;
			
			_closeSibling.Clear();

            // Uses RaiseEventNow, while every other change in this class uses RaiseEvent.
            _notifier.RaiseEventNow(PieceActiveNotificationType.Reset);
		}

		public void Copy( PieceActiveModel model )
		{
			// Reads the source's Type property but writes this piece's field directly, so no
			// ChangedType event is raised and the siblings are not cleared; the single Set event
			// at the end covers the whole copy.
			_type = model.Type;
			_matchType = model._matchType;
			_isMatch = model._isMatch;
			_isCloseToMatch = model._isCloseToMatch;

			// A source at -1, as after Reset, keeps this piece's own row or column; the temporary
			// cell and the bounds are never copied.
			if ( model._currentRow >= 0 )
				_currentRow = model._currentRow;

			if ( model._currentColumn >= 0 )
				_currentColumn = model._currentColumn;
			
			_notifier.RaiseEvent( PieceActiveNotificationType.Set );
		}

		/// <summary>
		/// Half-open range: with _maxRow 8, rows 0 to 7 pass, while 8 and -1 fail.
		/// </summary>
		public bool insideBoundaryRow( int row )
		{
			return ( row >= 0 && row < _maxRow ) ? true : false;
		}

		public bool insideBoundaryCol( int col )
		{
			return ( col >= 0 && col < _maxCol ) ? true : false;
		}
		
		public bool insideBoundary( int row, int col )
		{
			return ( (row >= 0 && row < _maxRow ) && ( col >= 0 && col < _maxCol ) ) ? true : false;
		}

		//========================================================================
		// Sibling
		//========================================================================
		public void AddCloseSibling( PieceActiveModel model )
		{
			// A duplicate is reported with a warning rather than passed to the set.
			if( _closeSibling.Contains( model ) ) 
			{
				Log.WarningNoTrace( ">>>PieceActiveModel.AddCloseSibling:: Model already added as Close Sibling." );
				return;	
			}
			
			_closeSibling.Add(model);
		}
		
		/// <summary>
		/// Linear search over the siblings by committed cell; returns the first sibling found
		/// there, or null.
		/// </summary>
		public PieceActiveModel HasSiblingHere( int row, int col )
		{
			foreach( var model in _closeSibling )
			{
				if ( model._currentRow == row && model._currentColumn == col )
					return model;
			}
			
			return null;
		}
		
		public bool isSibling( PieceActiveModel model )
		{
			return _closeSibling.Contains( model );
		}
		
		public void ClearSiblings()
		{
			_closeSibling.Clear();
		}
		
		public BBPieceType Type 
		{
			get
			{
				return _type;
			}	
			set
			{
				// A new type drops the match flag and all siblings, but only ChangedType is
				// raised, not MarkedAsMatch.
				if ( _type == value ) return;

				_type = value;
				_isMatch = false;
				_closeSibling.Clear();
				_notifier.RaiseEvent( PieceActiveNotificationType.ChangedType );
			}
		}

		public int CurrentRow { get { return _currentRow; }}
		public int CurrentColumn { get { return _currentColumn; }}
		public int TemporaryRow { get { return _temporaryRow; }}
		public int TemporaryColumn { get { return _temporaryCol; }}
		public int MaxRow { get { return _maxRow; }}
		public int MaxColumn { get { return _maxCol; }}
		public bool isMatch 
		{
			get { return _isMatch; }
			set
			{
				if ( _isMatch == value ) return;

				_isMatch = value;
				_notifier.RaiseEvent( PieceActiveNotificationType.MarkedAsMatch );
			}	
		}

		public bool isCloseToMatch
		{
			get { return _isCloseToMatch; }		
			set
			{
				if ( _isCloseToMatch == value ) return;

				_isCloseToMatch = value;	
				_notifier.RaiseEvent( PieceActiveNotificationType.MarkedAsCloseToMatch );
			}	
		}

		public MatchType CurrentMatchType
		{
			get { return _matchType; }	
			set 
			{
				if ( _matchType == value ) return;

				_matchType = value;
				_notifier.RaiseEvent( PieceActiveNotificationType.MarkedMatchType );
			}
		}

		public bool isOnColor
		{
			// Converts the piece type to a unit class and asks TemporaryGlobalController's local
			// unit classes whether they contain it; the answer is computed on every read.
			get { return TemporaryGlobalController.LocalUnitClasses.HasClass(UnitConstants.ConvertPieceTypeToUnitClass(_type)); }	
		}
	}
}
