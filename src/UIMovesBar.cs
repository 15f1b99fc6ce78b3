/*
 * Shows a move count through a UINumber: Init displays the total, and SetMovesNumber stores and
 * displays later counts.
 */
using UnityEngine;

public class UIMovesBar : MonoBehaviour
{
    [SerializeField]
	private UINumber _uINumber;
	
	[SerializeField]
	private int _moves = 0;
	
	private int _totalMoves;
	
	
	public void Init(int totalMoves, int movesAlert)
	{
		_uINumber.SetNumber(totalMoves);
		SetMovesNumber(totalMoves);
	}
	
	public void SetMovesNumber(int moves)
	{
		_moves = moves;
		_uINumber.SetNumber(_moves);
	}
}
