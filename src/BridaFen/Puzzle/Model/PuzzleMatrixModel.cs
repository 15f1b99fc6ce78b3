using System;
using System.Collections.Generic;

using UnityEngine;
using BridaFen.Puzzle.Model.Matches;
using BridaFen.Puzzle.Model.Movements;
using BridaFen.Puzzle.Model.Movements.Logic;
using BridaFen.Puzzle.Model.Movements.Rules;
using BridaFen.Puzzle.Model.Notifiers;
using BridaFen.Puzzle.Model.PostMatchProcessor;

namespace BridaFen.Puzzle.Model
{
	/// <summary>
	/// The board: a grid of pieces filled from the drop set, moved by the game mode's movement
	/// logic, scanned for matches, resolved and refilled from the top. Row 0 is the bottom row,
	/// so pieces drop towards it. Every step is announced on Notifier.
	/// </summary>
	public class PuzzleMatrixModel : MonoBehaviour, IPuzzleMoveControl
	{
		private const int _matchPoolSize = 10;
		// Tries for one cell to avoid a run, and new boards tried before one without a move is kept.
		private const int _maxCellTries = 20;
		private const int _maxBoardTries = 100;

		// Read before Initialize by players that size themselves on the board.
		[SerializeField] private int _rows = 6;
		[SerializeField] private int _cols = 6;
		[SerializeField] private PuzzleEventNotifier _notifier = null;

		private PieceActiveModel[,] _pieces;
		private PieceActiveModel[,] _temporaryPieces;
		private bool _useTemporary;

		private Queue<MoveRequest> _moves;
		private List<PieceDropModel> _dropTypes;

		private PuzzleMatrixModelMoveType _moveType = PuzzleMatrixModelMoveType.FreeSlide;
		private List<BaseMovementLogic> _movementLogic;

		private MatchItemSyncPool _matchPool;
		private ComplexCoupledMatch _matchProcessor;
		private ScrollGenerator _scrollGenerator;

		//========================================================================
		// Unity Functions
		//========================================================================
		/// <summary>
		/// Until a drop pattern is set, the five token kinds drop with equal odds.
		/// </summary>
		void Awake()
		{
			_notifier = this.CheckComponent( _notifier );
			_notifier.SetObserbable( this );

			_moves = new Queue<MoveRequest>();
			_dropTypes = new List<PieceDropModel>();
			AddDropType( new PieceDropModel( BBPieceType.TokenWarrior, 20f ) );
			AddDropType( new PieceDropModel( BBPieceType.TokenWizard, 20f ) );
			AddDropType( new PieceDropModel( BBPieceType.TokenRanger, 20f ) );
			AddDropType( new PieceDropModel( BBPieceType.TokenRogue, 20f ) );
			AddDropType( new PieceDropModel( BBPieceType.TokenGuardian, 20f ) );
		}

		//========================================================================
		// Setup
		//========================================================================
		/// <summary>
		/// Builds an empty grid. With createPieces the board makes its own pieces as children, as a
		/// scratch copy needs; otherwise every cell waits for ReplacePiece.
		/// </summary>
		public void Initialize( int rows, int cols, bool createPieces )
		{
			_rows = rows;
			_cols = cols;
			_pieces = new PieceActiveModel[rows, cols];
			_temporaryPieces = new PieceActiveModel[rows, cols];
			_useTemporary = false;
			_moves.Clear();

			_matchPool = this.CheckComponent( _matchPool );
			_matchPool.AutoIncreasePool = true;
			if( !_matchPool.IsReady ) _matchPool.InitPool( _matchPoolSize );

			// Same order as PuzzleMatrixModelMoveType, which indexes this list.
			_movementLogic = new List<BaseMovementLogic>();
			_movementLogic.Add( new SlideMovementLogic( new InsideBoardRule( rows, cols ), new StraightLineRule() ) );
			_movementLogic.Add( new SlideMovementLogic( new InsideBoardRule( rows, cols ), new StraightLineRule(), new SingleStepRule( rows, cols, true ) ) );
			_movementLogic.Add( new SwapMovementLogic( new InsideBoardRule( rows, cols ), new SingleStepRule( rows, cols, false ) ) );
			_movementLogic.Add( new SwapMovementLogic( new InsideBoardRule( rows, cols ) ) );

			_matchProcessor = new ComplexCoupledMatch();
			_matchProcessor.SetMatrixReference( _pieces );
			_matchProcessor.SetMatchItemPool( _matchPool );

			_scrollGenerator = new ScrollGenerator();
			_scrollGenerator.SetMatrixReference( _pieces );

			_notifier.RaiseEvent( PuzzleNotificationType.Empty );

			if( createPieces )
			{
				for( int r = 0; r < rows; r++ )
				{
					for( int c = 0; c < cols; c++ )
					{
						ReplacePiece( gameObject.AddComponentAsChild<PieceActiveModel>(), r, c );
					}
				}
			}
		}

		/// <summary>
		/// The piece is cleared and placed in the cell; Full is raised once no cell is empty.
		/// </summary>
		public void ReplacePiece( PieceActiveModel piece, int row, int col )
		{
			piece.Reset();
			piece.SetMaxValues( _rows, _cols );
			piece.SetPosition( row, col );
			_pieces[row, col] = piece;
			_temporaryPieces[row, col] = piece;

			for( int r = 0; r < _rows; r++ )
			{
				for( int c = 0; c < _cols; c++ )
				{
					if( _pieces[r, c] == null ) return;
				}
			}
			_notifier.RaiseEvent( PuzzleNotificationType.Full );
		}

		public void ClearDropTypeSet()
		{
			_dropTypes.Clear();
		}

		public void AddDropType( PieceDropModel drop )
		{
			_dropTypes.Add( drop );
		}

		/// <summary>
		/// Every piece gets a kind from the drop set; matches may come out.
		/// </summary>
		public void Randomize()
		{
			ExecuteOnEveryPiece( ( piece, row, col ) => piece.Type = randomDropType() );
			_notifier.RaiseEvent( PuzzleNotificationType.Ready );
		}

		/// <summary>
		/// Deals boards until one has no match and at least one allowed move that makes a match.
		/// A drop set that cannot give such a board keeps the last one dealt.
		/// </summary>
		public void RandomizeNoMatch()
		{
			BBPieceType[,] types = new BBPieceType[_rows, _cols];
			for( int tries = 0; tries < _maxBoardTries; tries++ )
			{
				dealWithoutRuns( types );
				if( !hasRun( types ) && hasPossibleMove( types ) ) break;
			}

			ExecuteOnEveryPiece( ( piece, row, col ) => piece.Type = types[row, col] );
			_notifier.RaiseEvent( PuzzleNotificationType.Ready );
		}

		/// <summary>
		/// Takes the other board's pieces cell by cell, and its game mode, so moves tried here
		/// behave as they would there. Both boards must be the same size.
		/// </summary>
		public void Copy( PuzzleMatrixModel other )
		{
			ExecuteOnEveryPiece( ( piece, row, col ) => piece.Copy( other._pieces[row, col] ) );
			_moveType = other._moveType;
		}

		public void ChangeRandomPiece( BBPieceType type )
		{
			_pieces[ UnityEngine.Random.Range( 0, _rows ), UnityEngine.Random.Range( 0, _cols ) ].Type = type;
		}

		public void ExecuteOnEveryPiece( Action<PieceActiveModel, int, int> action )
		{
			for( int r = 0; r < _rows; r++ )
			{
				for( int c = 0; c < _cols; c++ )
				{
					action( _pieces[r, c], r, c );
				}
			}
		}

		//========================================================================
		// Game modes
		//========================================================================
		public void UseFreeSlide()
		{
			setMoveType( PuzzleMatrixModelMoveType.FreeSlide );
		}

		public void UseSingleSlide()
		{
			setMoveType( PuzzleMatrixModelMoveType.SingleSlide );
		}

		public void UseSingleSwap()
		{
			setMoveType( PuzzleMatrixModelMoveType.SingleSwap );
		}

		public void UseFreeSwap()
		{
			setMoveType( PuzzleMatrixModelMoveType.FreeSwap );
		}

		public PuzzleMatrixModelMoveType MoveType { get { return _moveType; } }

		private void setMoveType( PuzzleMatrixModelMoveType type )
		{
			_moveType = type;
			_notifier.RaiseEvent( PuzzleNotificationType.ChangedGameMode );
		}

		private BaseMovementLogic currentLogic { get { return _movementLogic[ (int)_moveType ]; } }

		//========================================================================
		// Moves
		//========================================================================
		public int Rows { get { return _rows; } }
		public int Cols { get { return _cols; } }

		public bool CanMovePiece( int originRow, int originCol, int targetRow, int targetCol )
		{
			return CanMovePiece( new MoveRequest( originRow, originCol, targetRow, targetCol ) );
		}

		/// <summary>
		/// Asks the game mode's rules; nothing can move before Initialize.
		/// </summary>
		public bool CanMovePiece( MoveRequest req )
		{
			if( _pieces == null ) return false;
			return currentLogic.CanMove( req );
		}

		public bool RequestMovePiece( int originRow, int originCol, int targetRow, int targetCol )
		{
			return RequestMovePiece( new MoveRequest( originRow, originCol, targetRow, targetCol ) );
		}

		/// <summary>
		/// Only an allowed move is queued; a refused one returns false and leaves the queue alone.
		/// </summary>
		public bool RequestMovePiece( MoveRequest req )
		{
			if( !CanMovePiece( req ) ) return false;

			_moves.Enqueue( req );
			return true;
		}

		public int MovesEnqueued { get { return _moves.Count; } }

		/// <summary>
		/// Runs the oldest queued move on the board, then scans and marks its matches. PieceMoved
		/// says whether the board now holds a match. A move the game mode no longer allows is
		/// dropped and returns false.
		/// </summary>
		public bool ExecuteOneMovement()
		{
			if( _moves.Count == 0 ) return false;

			MoveRequest req = _moves.Dequeue();
			if( !currentLogic.CanMove( req ) ) return false;

			_notifier.RaiseEvent( PuzzleNotificationType.MovingPiece, req, false );

			currentLogic.Rearrange( _pieces, req );
			placePieces();

			ScanForMatches();
			ScanForSiblings();
			MarkMatches();

			_notifier.RaiseEvent( PuzzleNotificationType.PieceMoved, req, AnyMatch() );
			return true;
		}

		public int ExecuteAllMovements()
		{
			int executed = 0;
			while( _moves.Count > 0 )
			{
				if( ExecuteOneMovement() ) executed++;
			}
			return executed;
		}

		//========================================================================
		// Temporary state (move preview)
		//========================================================================
		/// <summary>
		/// Scans and siblings work on the temporary board while it is on; moves and fills always
		/// work on the real one.
		/// </summary>
		public void SwitchToTemporary( bool temporary )
		{
			_useTemporary = temporary;
			_matchProcessor.SetMatrixReference( currentPieces );
		}

		/// <summary>
		/// The temporary board starts again as a copy of the real one.
		/// </summary>
		public void SaveTemporaryState()
		{
			ExecuteOnEveryPiece( ( piece, row, col ) =>
			{
				_temporaryPieces[row, col] = piece;
				piece.SetTemporaryPosition( row, col );
			} );
		}

		/// <summary>
		/// Runs the oldest queued move on the temporary board only: the pieces get temporary
		/// positions and their real cells stay as they are.
		/// </summary>
		public bool ExecuteTemporaryOneMovement()
		{
			if( _moves.Count == 0 ) return false;

			MoveRequest req = _moves.Dequeue();
			if( !currentLogic.CanMove( req ) ) return false;

			currentLogic.Rearrange( _temporaryPieces, req );
			for( int r = 0; r < _rows; r++ )
			{
				for( int c = 0; c < _cols; c++ )
				{
					_temporaryPieces[r, c].SetTemporaryPosition( r, c );
				}
			}
			return true;
		}

		private PieceActiveModel[,] currentPieces { get { return _useTemporary ? _temporaryPieces : _pieces; } }

		//========================================================================
		// Matches
		//========================================================================
		/// <summary>
		/// A new scan forgets the last one and unmarks its pieces.
		/// </summary>
		public void ScanForMatches()
		{
			_matchProcessor.ScanForMatches();
			_notifier.RaiseEvent( PuzzleNotificationType.Scanned );
		}

		/// <summary>
		/// Links every piece to its neighbours of the same kind above, below and beside it.
		/// </summary>
		public void ScanForSiblings()
		{
			PieceActiveModel[,] pieces = currentPieces;
			for( int r = 0; r < _rows; r++ )
			{
				for( int c = 0; c < _cols; c++ )
				{
					pieces[r, c].ClearSiblings();
				}
			}

			for( int r = 0; r < _rows; r++ )
			{
				for( int c = 0; c < _cols; c++ )
				{
					PieceActiveModel piece = pieces[r, c];
					if( piece.Type == BBPieceType.None ) continue;

					if( c + 1 < _cols && pieces[r, c + 1].Type == piece.Type )
					{
						piece.AddCloseSibling( pieces[r, c + 1] );
						pieces[r, c + 1].AddCloseSibling( piece );
					}
					if( r + 1 < _rows && pieces[r + 1, c].Type == piece.Type )
					{
						piece.AddCloseSibling( pieces[r + 1, c] );
						pieces[r + 1, c].AddCloseSibling( piece );
					}
				}
			}
			_notifier.RaiseEvent( PuzzleNotificationType.SiblingsScanned );
		}

		public void MarkMatches()
		{
			_matchProcessor.MarkMatches();
			_notifier.RaiseEvent( PuzzleNotificationType.Marked );
		}

		public void MarkCloseToMatch()
		{
			_matchProcessor.MarkCloseToMatch();
		}

		public void ClearCloseToMatch()
		{
			ExecuteOnEveryPiece( ( piece, row, col ) => piece.isCloseToMatch = false );
		}

		/// <summary>
		/// Stays true after the matches are resolved, until the next scan.
		/// </summary>
		public bool AnyMatch()
		{
			return _matchProcessor.AnyMatch();
		}

		public List<MatchItem> MatchesFound { get { return _matchProcessor.MatchList; } }

		public void ClearMatchesMemory()
		{
			_matchProcessor.Clear();
		}

		/// <summary>
		/// Takes the first match found out of the list. Listeners get ResolvedItem while its pieces
		/// still hold their kinds; then the scroll generator may turn it into special pieces, or
		/// else every piece is emptied. Resolved follows the last match of the list.
		/// </summary>
		public void ResolveSingleMatch()
		{
			List<MatchItem> matches = _matchProcessor.MatchList;
			if( matches.Count == 0 ) return;

			MatchItem item = matches[0];
			matches.RemoveAt( 0 );

			_notifier.RaiseEvent( PuzzleNotificationType.ResolvedItem, item );

			if( !_scrollGenerator.ProcessMatch( item ) )
			{
				for( int i = 0; i < item.PieceCount; i++ )
				{
					item[i].Reset();
				}
			}
			_matchPool.ReturnObject( item );

			_notifier.RaiseEvent( PuzzleNotificationType.ResolvedOnce );
			if( matches.Count == 0 )
			{
				_notifier.RaiseEvent( PuzzleNotificationType.Resolved );
			}
		}

		/// <summary>
		/// In each column the pieces left drop to the bottom in their order, and the emptied ones
		/// go on top with new kinds from the drop set.
		/// </summary>
		public void FillEmptySlotsAfterMatches()
		{
			List<PieceActiveModel> emptied = new List<PieceActiveModel>();
			for( int c = 0; c < _cols; c++ )
			{
				emptied.Clear();
				int next = 0;
				for( int r = 0; r < _rows; r++ )
				{
					PieceActiveModel piece = _pieces[r, c];
					if( piece.CurrentRow < 0 )
					{
						emptied.Add( piece );
					}
					else
					{
						_pieces[next++, c] = piece;
					}
				}
				for( int i = 0; i < emptied.Count; i++ )
				{
					emptied[i].Type = randomDropType();
					_pieces[next++, c] = emptied[i];
				}
			}
			placePieces();

			_notifier.RaiseEvent( PuzzleNotificationType.FilledEmpty );
		}

		public PuzzleEventNotifier Notifier { get { return _notifier; } }

		//========================================================================
		// Internals
		//========================================================================
		/// <summary>
		/// Tells every piece of the real board its cell, and makes the temporary board the same.
		/// </summary>
		private void placePieces()
		{
			ExecuteOnEveryPiece( ( piece, row, col ) => piece.SetPosition( row, col ) );
			SaveTemporaryState();
		}

		/// <summary>
		/// Picks by the drop odds, e.g. 30 and 10 give the first kind three times in four. An empty
		/// set gives None.
		/// </summary>
		private BBPieceType randomDropType()
		{
			if( _dropTypes.Count == 0 ) return BBPieceType.None;

			float total = 0f;
			for( int i = 0; i < _dropTypes.Count; i++ )
			{
				total += _dropTypes[i].Probability;
			}

			float pick = UnityEngine.Random.Range( 0f, total );
			for( int i = 0; i < _dropTypes.Count; i++ )
			{
				pick -= _dropTypes[i].Probability;
				if( pick < 0f ) return _dropTypes[i].Type;
			}
			return _dropTypes[ _dropTypes.Count - 1 ].Type;
		}

		/// <summary>
		/// Fills from the bottom-left, redrawing a cell that would close a run.
		/// </summary>
		private void dealWithoutRuns( BBPieceType[,] types )
		{
			for( int r = 0; r < _rows; r++ )
			{
				for( int c = 0; c < _cols; c++ )
				{
					types[r, c] = randomDropType();
					for( int tries = 0; tries < _maxCellTries && closesRun( types, r, c ); tries++ )
					{
						types[r, c] = randomDropType();
					}
				}
			}
		}

		/// <summary>
		/// Whether the cell and the two cells left of it or below it are three matchable pieces of
		/// one kind, the shortest match there is.
		/// </summary>
		private static bool closesRun( BBPieceType[,] types, int r, int c )
		{
			BBPieceType type = types[r, c];
			if( !isMatchable( type ) ) return false;
			if( c >= 2 && types[r, c - 1] == type && types[r, c - 2] == type ) return true;
			if( r >= 2 && types[r - 1, c] == type && types[r - 2, c] == type ) return true;
			return false;
		}

		/// <summary>
		/// Looks for a cell that closes a run; every run has one, its last cell.
		/// </summary>
		private static bool hasRun( BBPieceType[,] types )
		{
			for( int r = 0; r < types.GetLength( 0 ); r++ )
			{
				for( int c = 0; c < types.GetLength( 1 ); c++ )
				{
					if( closesRun( types, r, c ) ) return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Tries every move the game mode allows on a copy of the kinds.
		/// </summary>
		private bool hasPossibleMove( BBPieceType[,] types )
		{
			BBPieceType[,] trial = new BBPieceType[_rows, _cols];
			MoveRequest req = new MoveRequest();
			for( int cell = 0; cell < _rows * _cols; cell++ )
			{
				for( int target = 0; target < _rows * _cols; target++ )
				{
					if( cell == target ) continue;

					req.OriginRow = cell / _cols;
					req.OriginCol = cell % _cols;
					req.TargetRow = target / _cols;
					req.TargetCol = target % _cols;
					if( !currentLogic.CanMove( req ) ) continue;

					Array.Copy( types, trial, types.Length );
					currentLogic.Rearrange( trial, req );
					if( hasRun( trial ) ) return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Empty cells, scrolls and stone tokens never take part in a match.
		/// </summary>
		private static bool isMatchable( BBPieceType type )
		{
			return type != BBPieceType.None
				&& !BBPieceTypeHandler.IsScrollPiece( type )
				&& !BBPieceTypeHandler.IsStoneTokenPiece( type );
		}
	}
}
