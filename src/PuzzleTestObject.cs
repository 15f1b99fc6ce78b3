/*
 * Builds an 8 by 8 grid of piece types, either random or from a fixed table. Values above
 * _maxNormalType mark cells that MovesExist treats as moves. GeneratePuzzle counts those cells
 * and, if there are none, plants two of them through CreatePossibleMoves.
 */
using System;

using UnityEngine;

public class PuzzleTestObject
{
	private const int _puzzleLength = 8;
	private const int _maxNormalType = 6;
	
	private int[,] _piecesMatrix;
	
	public PuzzleTestObject()
	{
	}
	
	public class PuzzlePiece {
		public int type;
		public int col;
		public int row;
	}
	
	public int[,] PiecesMatrix {
		get {
			return _piecesMatrix;
		}
	}
	
	public void GeneratePuzzle(bool test = false)
	{
		int numPossibleMoves = 0;
		
		_piecesMatrix = new int[_puzzleLength, _puzzleLength];
		
		for(int row = 0; row < _puzzleLength; row++) {
			for(int col = 0; col < _puzzleLength; col++)
			{
				if(!test)
				{
					_piecesMatrix[row, col] = CreatePiece(row, col);
				} else {
					_piecesMatrix[row, col] = CreatePiece(row, col, TestPuzzleTypeMatrix(row, col));
				}
				
				if(_piecesMatrix[row, col] > _maxNormalType) {
					numPossibleMoves++;
				}
			}
		}
		
		bool _isTestRun = false;
		
		// MovesExist returns true whenever the count is at least one, so this branch runs only on
		// a board with no value above 6.
		if(!_isTestRun && numPossibleMoves <= 1 && !MovesExist())
		{
			Debug.Log("No possible matches, starting over with new board");
			CreatePossibleMoves();
		}
	}
	
	private int TestPuzzleTypeMatrix(int col, int row) {
		// The first row written goes to index 7 and the last to index 0, so the table lists rows
		// from the highest index down.
		int[][] matrix = new int[_puzzleLength][];
		int i = 7;
		matrix[i--] = new int[] { 0, 1, 3, 0, 3, 2, 3, 0 };
		matrix[i--] = new int[] { 3, 4, 1, 2, 5, 4, 5, 1 };
		matrix[i--] = new int[] { 2, 5, 3, 0, 3, 6, 0, 3 };
		matrix[i--] = new int[] { 1, 0, 1, 5, 4, 2, 3, 6 };
		matrix[i--] = new int[] { 5, 5, 4, 0, 6, 3, 5, 4 };
		matrix[i--] = new int[] { 1, 2, 1, 3, 1, 4, 6, 2 };
		matrix[i--] = new int[] { 4, 6, 0, 2, 4, 2, 5, 1 };
		matrix[i--] = new int[] { 1, 5, 6, 4, 3, 6, 3, 6 };
		
		return matrix[row][col];
	}
	
	private void CreatePossibleMoves() {
		// Unity's integer Range excludes its upper bound, so rows and columns are picked from 0 to
		// 6; both picks may land on the same cell.
		int row = UnityEngine.Random.Range(0, 7);
		int col = UnityEngine.Random.Range(0, 7);
		
		_piecesMatrix[row, col] = 10;
		
		row = UnityEngine.Random.Range(0, 7);
		col = UnityEngine.Random.Range(0, 7);
		
		_piecesMatrix[row, col] = 10;
	}
	
	private int CreatePiece(int col, int row) {
		// Returns a value from 0 to 10, where 7 to 10 count as moves; row and col are not used.
		return UnityEngine.Random.Range(0, 11);
	}
	
	private int CreatePiece(int col, int row, int type) {
		return type;
	}
	
	public bool MovesExist() {
		for(int i = 0; i < _puzzleLength; i++) {
			for(int j = 0; j < _puzzleLength; j++) {
				if(_piecesMatrix[i, j] > _maxNormalType)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Logs one line for each second index, from 7 down to 0; the first line also carries the
	/// header.
	/// </summary>
	private void DisplayMatrix() {
		string matrix = "Matrix: \n";
		for(int i = _puzzleLength - 1; i >= 0; i--) {
			for(int j = 0; j < _puzzleLength; j++) {
				matrix += " " + _piecesMatrix[j, i];
			}
			Debug.Log(matrix);
			matrix = string.Empty;
		}
	}
}
