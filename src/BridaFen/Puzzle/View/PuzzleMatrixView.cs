/*
 * Lays out the puzzle grid on screen. It computes cell-centre positions for a _width by _height
 * board centred on the local origin, keeps a row-by-column table of piece views, and keeps that
 * table in step with model notifications. Initialize needs the model already set, because
 * createViewMatrix reads the model's size and attachViewToPiece fills the table from every model
 * piece. _piecesModels and _piecesObjects list every registered view. _pieces is rebuilt from each
 * view's current row and column when pieces move or empty cells fill. The highlight methods switch
 * darkening on whole rows, columns or small neighbourhoods of cells.
 */
using UnityEngine;
using System.Collections.Generic;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Movements;
using BridaFen.Puzzle.Model.Notifiers;
using BridaFen.Puzzle.Controller;
using BridaFen.Common.ObjectPool.Sync;

namespace BridaFen.Puzzle.View
{
	public class PuzzleMatrixView : BaseMC<PuzzleMatrixModel> 
	{
		#region SERIALIZED_FIELDS
		/// <summary>
		/// Board size in local units, overwritten by Initialize(width, height, ...).
		/// </summary>
		[SerializeField] private float _width;
		[SerializeField] private float _height;
		/// <summary>
		/// When true, Start calls Initialize with the serialized size.
		/// </summary>
		[SerializeField] private bool _autoInit;
		[SerializeField] private GameObjectInstantiator _pieceDefsPrefab;
		[SerializeField] private GameObjectSyncPool _explosions;
		[SerializeField] private PortalEffectController _portal;
		[SerializeField] private PieceActiveBondController _bondController;
		[SerializeField] private ReactiveBackgroundController _background;
		#endregion SERIALIZED_FIELDS

		#region ATTRIBUTES
		/// <summary>
		/// One definition instance shared by every piece view, the bond controller and the
		/// background.
		/// </summary>
		private PieceViewDefinition _pieceDefs;
		/// <summary>
		/// Views indexed [row, col], allocated once by createViewMatrix.
		/// </summary>
		private PieceActiveView[,] _pieces;
		/// <summary>
		/// Registered piece objects, so Recognize can test membership in constant time.
		/// </summary>
		private HashSet<GameObject> _piecesObjects;
		/// <summary>
		/// Every registered view in registration order. ShowPieces, HidePieces, RefreshView and
		/// RefreshMatrix iterate this list rather than the grid.
		/// </summary>
		private List<PieceActiveView> _piecesModels;

		// optimizations
		private Vector3[,] _positions;
		private	int _rows;
		private int _cols;
		private Vector2 _minBound;
		private Vector2 _maxBound;
		/// <summary>
		/// Bottom-left corner of the board, (-width/2, -height/2), used by CalculatePosition.
		/// </summary>
		private Vector3 _zero;
		private Vector3 _size;

		/// <summary>
		/// Seconds stackOnTop waits before closing the top portals.
		/// </summary>
		[SerializeField] private float _timeToClosePortal = 4f;
		#endregion ATTRIBUTES

		#region MONO
		protected override void Awake ()
		{
			base.Awake ();
			
			// An instantiated prefab supplies the definitions when it can; CheckComponent then
			// runs on whatever was found.
			if( _pieceDefsPrefab.CanInstantiate() )
			{
				this._pieceDefs = this._pieceDefsPrefab.GetInstanceComponent<PieceViewDefinition>();
			}
			
			this._pieceDefs = this.CheckComponent(_pieceDefs);

			this._bondController.PieceDefinitions = this._pieceDefs;
			this._background.PieceDefinition = this._pieceDefs;

			this._explosions = this.CheckComponent(_explosions);

			this._piecesObjects = new HashSet<GameObject>();
			this._piecesModels = new List<PieceActiveView>();
		}

		private void Start()
		{			
			if( _autoInit ) Initialize();
		}		
		#endregion MONO

		#region INITIALIZER
		public void Initialize( bool full = true )
		{			
			Initialize( _width, _height, full );
		}

		public void Initialize( float width, float height, bool full = true )
		{
			this._width = width;
			this._height = height;
			            
			createViewMatrix();
			
			// With full false, only the grid is built; views then have to be added through
			// ReplacePiece.
			if( full ) this.myModel.ExecuteOnEveryPiece( attachViewToPiece );
			
			RefreshView();
		}

		protected override void onModelSet ()
		{
			this.myModel.Notifier.Subscribe( this.onModelNotification );
		}

		public void ReplacePiece( PieceActiveView view, int row, int col )
		{
			// Does the same as attachViewToPiece and also hands over the explosion pool.
			// Registration only adds, so a view that was earlier placed in this cell stays in
			// _piecesModels and _piecesObjects.
			view.ParentView = this;
			view.Dictionary = this._pieceDefs;
			view.ExplosionPool = this._explosions;
			this._pieces[row,col] = view;
			this.registerGameobject( view );
		}
		#endregion INITIALIZER

		#region INTERNALS
		private void createViewMatrix()
		{
			// Builds once, and only for a model with rows and cols above 0; any later call leaves
			// every field as it is.
			if( this._pieces == null && this.myModel.Rows > 0 && this.myModel.Cols > 0 )
			{
				this._pieces = new PieceActiveView[ this.myModel.Rows , this.myModel.Cols ];
				this._positions = new Vector3[ this.myModel.Rows , this.myModel.Cols ];
				this._rows = myModel.Rows;
				this._cols  = myModel.Cols;
				this._zero = new Vector3( -this._width/2f, -this._height/2f, 0f );
				// Cell size comes from width/cols and height/rows, matching CalculatePosition's x
				// per column and y per row; e.g. width 6 over 3 cols gives x size 2.
				this._size = new Vector3( this._width/( this._cols * 1f ), this._height/( this._rows * 1f ), 0f );
							
				float min_x = float.MaxValue;
				float max_x = float.MinValue;
				float min_y = float.MaxValue;
				float max_y = float.MinValue;

				for( int i = 0 ; i < this._rows; i++ )
				{
					for( int j = 0 ; j < this._cols; j++ )
					{
						// Bounds are the extreme cell centres, not the board edges: width 6 over 3
						// cols gives x from -2 to 2, not -3 to 3.
						this._positions[i,j] = this.CalculatePosition(i,j);
						
						if( this._positions[i,j].x < min_x ) 
						{
							min_x = this._positions[i,j].x;
						}
						if( max_x < this._positions[i,j].x ) 
						{
							max_x = this._positions[i,j].x;
						}
						
						if( this._positions[i,j].y < min_y ) 
						{
							min_y = this._positions[i,j].y;
						}
						if( max_y < this._positions[i,j].y ) 
						{
							max_y = this._positions[i,j].y;
						}						
					}
				}

				this._minBound = new Vector2( min_x, min_y );
				this._maxBound = new Vector2( max_x, max_y );
			}
		}
		
		private void attachViewToPiece( PieceActiveModel piece, int row, int col )
		{
			// Reuses the view component on the piece's object, or adds one.
			PieceActiveView _view = piece.gameObject.EnsureComponent<PieceActiveView>();
			_view.ParentView = this;
			_view.Dictionary = this._pieceDefs;
			this._pieces[row,col] = _view;
			this.registerGameobject( _view );
		}

		private void registerGameobject( PieceActiveView view )
		{
			// Both collections skip duplicates, so registering the same view twice still leaves
			// one entry in each.
			if( !this._piecesObjects.Contains( view.gameObject ) ) 
			    this._piecesObjects.Add( view.gameObject );
			
			if( !this._piecesModels.Contains( view ) )
				this._piecesModels.Add( view );
		}
		#endregion INTERNALS


		#region MODEL_NOTIFICATIONS
		private void onModelNotification( PuzzleNotificationObject notification )
		{
			switch( notification.Type )
			{
			// Filling or moving changes the views' rows and columns, so the grid is rebuilt from
			// the views before they redraw.
			case PuzzleNotificationType.FilledEmpty:
			case PuzzleNotificationType.PieceMoved : 
				RefreshMatrix();
				RefreshView();			
				break;			
			case PuzzleNotificationType.Resolved: 
				stackOnTop(); 
				break;
			}
		}	
		#endregion

		#region PUBLIC_METHODS
		public int Count
		{
			get
			{
				// Zero until the grid exists; afterwards always rows * cols, however many views
				// are registered.
				if( this._pieces == null ) return 0;
				return this._rows * this._cols;
			}
		}

		public Vector3 GetPosition( int row, int col )
		{

			// Out-of-range cells log a warning and return Vector3.zero instead of throwing.
			if( row < 0 || this._rows <= row )
			{
				Log.WarningNoTrace(">>>PuzzleMatrixView.GetPosition:: Row is out of range {0} [{1} {2}]",row,0, this._rows);
				return Vector3.zero;
			}
			
			if( col < 0 || this._cols <= col )
			{
				Log.WarningNoTrace(">>>PuzzleMatrixView.GetPosition:: Col is out of range {0} [{1} {2}]",col,0, this._cols);
				return Vector3.zero;
			}
			return this._positions[ row, col ];
		}

		public Vector3 CalculatePosition( int row, int col )
		{
			// Gives the centre of a cell, with rows growing along +y. With width 6 over 3 cols,
			// size.x is 2 and _zero.x is -3, so col 0 gives -3 + 0 + 1 = -2 and col 2 gives -3 + 4
			// + 1 = 2. Indices outside the grid also work, and stackOnTop uses this for rows above
			// the board. Before createViewMatrix, _size and _zero are zero.
			return new Vector3(col * _size.x + _zero.x + (_size.x/2f) , row * _size.y + _zero.y + (_size.y/2f), 0f );
		}

		public PieceActiveView Recognize( GameObject obj )
		{
			// Only objects registered through attachViewToPiece or ReplacePiece are recognised;
			// any other object gives null.
			if( this._piecesObjects.Contains(obj) )
				return obj.FindComponent<PieceActiveView>();
			return null;
		}

		public Vector2 MinBound
		{
			get{ return this._minBound; }
		}

		public Vector2 MaxBound
		{
			get{ return this._maxBound; }
		}

		public Vector3 PieceSize
		{
			get{return this._size; }
		}

		public int Cols
		{
			get{ return this._cols; }
		}

		public int Rows
		{
			get{ return this._rows; }
		}

		public float Width
		{
			get{ return this._width; }
		}

		public float Height
		{
			get{ return this._height; }
		}

		public void ShowPieces()
		{
			for(int i = 0 ; i < this._piecesModels.Count; i++)
			{
				this._piecesModels[i].Show();
			}
		}

		public void HidePieces()
		{
			for(int i = 0 ; i < this._piecesModels.Count; i++)
			{
				this._piecesModels[i].Hide();
			}
		}

		public void RefreshView()
		{
			for(int i = 0 ; i < this._piecesModels.Count; i++)
			{
				this._piecesModels[i].UpdateView();
			}
		}

		/// <summary>
		/// Visits the grid row by row: [0,0], [0,1], and so on. Before the grid exists _rows is 0,
		/// so nothing runs.
		/// </summary>
		public void ExecuteOnEveryPiece( System.Action<PieceActiveView> action )
		{
			for(int i = 0; i < this._rows; i++)
			{
				for(int j = 0; j < this._cols; j++)
				{					
					action(this._pieces[i,j]);					
				}
			}
		}	

		public void RefreshMatrix()
		{
			// Views with a row or column outside the grid are skipped with a warning. The grid is
			// not cleared first, so a cell that no view claims keeps its previous entry.
			for(int i = 0; i < this._piecesModels.Count; i++ )
			{
				int a = this._piecesModels[i].CurrentRow;
				int b = this._piecesModels[i].CurrentColumn;

				if( 0 > a || a >= this._rows )
				{
					Log.WarningNoTrace(">>>PuzzleMatrixView.RefreshMatrix:: Row out of range {0}", a );
					continue;
				}
				
				if( 0 > b || b >= this._cols )
				{
					Log.WarningNoTrace(">>>PuzzleMatrixView.RefreshMatrix:: Column out of range {0}", b );
					continue;
				}

				this._pieces[a,b] = this._piecesModels[i];
			}
		}

		private void stackOnTop()
		{
			// Each grid entry whose view has a negative column is placed above the board in its
			// Movement.LastCol, at rows _rows, _rows + 1, and so on in visiting order; with 6
			// rows, the first two go to rows 6 and 7. stackCount restarts for each grid column j,
			// and the top portal of that last column opens for each piece.
			for( int j = 0; j < this._cols; j++ )
			{
				int stackCount = 0;
				
				for( int i = 0; i < this._rows; i++ )
				{
					PieceActiveView _p = this._pieces[ i,j ];				
					if( _p.CurrentColumn < 0 && _p.CurrentColumn < 0 )
					{					
						_p.transform.localPosition = this.CalculatePosition( this._rows + stackCount, _p.Movement.LastCol );						
						this._portal.OpenPortalTop( _p.Movement.LastCol );
						stackCount++;
					}
				}
			}
			// Cancelling first restarts the timer, so the portals close _timeToClosePortal seconds
			// after the latest resolve.
			this.CancelInvoke("closeTopPortal");
			this.Invoke("closeTopPortal", _timeToClosePortal );
		}

		private void closeTopPortal()
		{
			this._portal.ClosePortals();
		}

		#endregion PUBLIC_METHODS

		#region MATRIX_HIGHLIGHTS
		public void ClearDarkAll()
		{
			for( int i = 0 ; i < this._piecesModels.Count; i++ )
			{
				// Clears AutoDark before turning darkening off on every registered view.
				this._piecesModels[i].MoveHighlight.AutoDark  = false;
				this._piecesModels[i].MoveHighlight.Darklight( false );
			}
			
		}
		
		public void ClearDarkRow( int row )
		{
			if( row < 0 || this._rows <= row  ) 
			{			
				Log.WarningNoTrace(">>>PuzzleMatrixView.ClearDarkRow:: Row is out of range {0} [{1} {2}]", row, 0, this._rows );
				return;
			}
			
			for(int i = 0; i < this._cols ; i++ )
			{
				this._pieces[row,i].MoveHighlight.Darklight( false );
			}
			
		}
		
		public void ClearDarkCol( int col )
		{
			if( col < 0 || this._cols <= col  ) 
			{			
				Log.WarningNoTrace(">>>PuzzleMatrixView.ClearDarkCol:: Column is out of range {0} [{1} {2}]", col, 0, this._cols );
				return;
			}
			
			for(int i = 0; i < this._rows ; i++ )
			{
				this._pieces[i,col].MoveHighlight.Darklight( false );
			}
			
		}
		
		public void ClearDarkVecinity( int row, int col )
		{
			if( row < 0 && this._rows <= row  ) 
			{			
				Log.WarningNoTrace(">>>PuzzleMatrixView.ClearDarkVecinity:: Row is out of range {0} [{1} {2}]", row, 0, this._rows );
				return;
			}			
			if( col < 0 && this._cols <= col  ) 
			{			
				Log.WarningNoTrace(">>>PuzzleMatrixView.ClearDarkVecinity:: Column is out of range {0} [{1} {2}]", col, 0, this._cols );
				return;
			}
			
			// Clears darkening in the 3x3 block around (row, col), skipping cells off the grid; at
			// corner (0,0) only 4 cells are touched.
			int V = 1;
			int a = 0;
			int b = 0;
			
			for( int i = -V; i <= V; i++ )
			{
				for( int j = -V; j <= V; j++ )
				{
					a = row + i;
					b = col + j;
					if( 0 > a || a >= this._rows ) continue;
					if( 0 > b || b >= this._cols ) continue;
					
					this._pieces[a,b].MoveHighlight.Darklight( false );
				}
			}			
		}
		
		public void ClearDarkLinealVecinity( int row, int col )
		{
			if( row < 0 || this._rows <= row  ) 
			{			
				Log.WarningNoTrace(">>>PuzzleMatrixView.ClearDarkVecinity:: Row is out of range {0} [{1} {2}]", row, 0, this._rows );
				return;
			}			
			if( col < 0 || this._cols <= col  ) 
			{			
				Log.WarningNoTrace(">>>PuzzleMatrixView.ClearDarkVecinity:: Column is out of range {0} [{1} {2}]", col, 0, this._cols );
				return;
			}
			
			// Clears darkening on a cross: the cell, the cells above and below it, and those to
			// its left and right, clipped to the grid. At (0,0) that is (0,0), (1,0) and (0,1).
			int V = 1;			
			
			for( int i = -V; i <= V; i++ )
			{
				int a = row + i;
				if( 0 > a || a >= this._rows ) continue;
				this._pieces[a,col].MoveHighlight.Darklight( false );
			}
			
			for( int i = -V; i <= V; i++ )
			{
				for( int j = -V; j <= V; j++ )
				{
					int b = col + j;
					if( 0 > b || b >= this._cols ) continue;
					
					this._pieces[row,b].MoveHighlight.Darklight( false );
				}
			}			
		}
		
		
		public void AutoDarkAll( bool on )
		{
			for( int i = 0 ; i < this._piecesModels.Count; i++ )
			{
				this._piecesModels[i].MoveHighlight.AutoDark = on;
			}			
		}
		
		public void AutoDarkVecinity( int row, int col, bool on )
		{
			if( row < 0 && this._rows <= row  ) 
			{			
				Log.WarningNoTrace(">>>PuzzleMatrixView.AutoDarkVecinity:: Row is out of range {0} [{1} {2}]", row, 0, this._rows );
				return;
			}			
			if( col < 0 && this._cols <= col  ) 
			{			
				Log.WarningNoTrace(">>>PuzzleMatrixView.AutoDarkVecinity:: Column is out of range {0} [{1} {2}]", col, 0, this._cols );
				return;
			}
			
			// Sets AutoDark in the 3x3 block around (row, col), clipped to the grid in the same
			// way as ClearDarkVecinity.
			int V = 1;
			int a = 0;
			int b = 0;
			
			for( int i = -V; i <= V; i++ )
			{
				for( int j = -V; j <= V; j++ )
				{
					a = row + i;
					b = col + j;
					if( 0 > a || a >= this._rows ) continue;
					if( 0 > b || b >= this._cols ) continue;
					
					this._pieces[a,b].MoveHighlight.AutoDark = on;
				}
			}
		}
		
		public void AutoDarkRow( int row, bool on )
		{
			// An out-of-range row only logs; otherwise AutoDark is set on every cell of that row.
			if( row < 0 || this._rows <= row  ) 
			{			
				Log.WarningNoTrace(">>>PuzzleMatrixView.AutoDarkRow:: Row is out of range {0} [{1} {2}]", row, 0, this._rows );
				return;
			}
			
			for(int i = 0; i < this._cols ; i++ )
			{
				this._pieces[row,i].MoveHighlight.AutoDark = on;
			}
		}
		
		public void AutoDarkCol( int col, bool on )
		{
			// An out-of-range column only logs; otherwise AutoDark is set on every cell of that
			// column.
			if( col < 0 || this._cols <= col  ) 
			{			
				Log.WarningNoTrace(">>>PuzzleMatrixView.AutoDarkCol:: Column is out of range {0} [{1} {2}]", col, 0, this._cols );
				return;
			}
			
			for(int i = 0; i < this._rows ; i++ )
			{
				this._pieces[i,col].MoveHighlight.AutoDark = on;
			}
		}
		#endregion

	}
}
