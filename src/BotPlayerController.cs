using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BridaFen.Common;
using BridaFen.Puzzle.Controller.Movement;
using BridaFen.Puzzle.DataGeneration;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Matches;
using BridaFen.Puzzle.Model.Movements;
using GameDataModel;
using GameDataModel.Models;
using LinqTools;

public class BotPlayerController : BasePlayerController, ITurnPlayer
{
#region PUBLIC FIELDS
[SerializeField]
private PuzzleMatrixModel puzzleMatrixModel = null;
[SerializeField]
private TurnController _turnController = null;
[SerializeField]
private BattleBotPlayerController _battleBotController = null;
[SerializeField]
private float perMoveDelay = 1.0f;

	// Variables used for tweaking out the new character set
	private List<int> _rewardsPerWave = new List<int>();
	
#endregion PUBLIC FIELDS

#region PRIVATE FIELDS
private int _puzzleSize = 0;
private int _minScore = 0;
private bool _isTurnActive = false;

// AI Difficulty level
private GameDataModel.Models.GamePuzzleBotModel _puzzleBotModel = null;
private GameDataModel.Models.GameBattleBotModel _battleBotModel = null;

// List of rewards and number of rewards per wave
private List<BaseReward> _remainingRewards;

//This will house the control interface for the puzzle model
//The main PuzzleManager is supposed to provide this interface
private PuzzleMatrixModel _puzzleModelCopy = null;

// Container for all valid moves found by _findValidMoves()
private List<BotMove> _validMoves = null;
#endregion PRIVATE FIELDS

#region PROPERTIES FOR ITurnPlayer
public GamePuzzleBotModel CurrentPuzzleBotModel {
	get { return this._puzzleBotModel; }
	set { this._puzzleBotModel = value; }
}

public GameBattleBotModel CurrentBattleBotModel {
	get { return this._battleBotModel; }
	set { this._battleBotModel = value; }
}

private ITurnObject _token = null;
public ITurnObject Token
{
	get { return this._token; }
	set {
		this._token = value;

		if (this._token != null)
		{
			// Each non-null assignment adds a subscription, so assigning the same token twice
			// makes every notification arrive twice.
			this._token.Notifier.Subscribe(_onTokenNotify);
		}
	}
}

private IPuzzleMoveControl _myControls = null;
public IPuzzleMoveControl Controls
{
	get { return this._myControls; }
	set { this._myControls = value; }
}

public TurnController TurnControl
{
	get { return this._turnController; }
	set {
		this._turnController = value;

		if (this._turnController != null)
		{
			// Registers with the controller every time the property is set to a non-null value,
			// and Awake sets it once even when the serialized value is unchanged.
			this._turnController.RegisterPlayer(this, false);
		}
	}
}
#endregion PROPERTIES FOR ITurnPlayer

#region MONOBEHAVIOR
private void Awake()
{
	// The board is treated as square: Rows is used for both the row and the column range.
	this._puzzleSize = this.puzzleMatrixModel.Rows;
    TurnControl = _turnController;

	this._instantiatePuzzleMatrix();
}
#endregion MONOBEHAVIOR

#region HELPER METHODS FOR INITIALIZATION
public void SetDefaultPuzzleBotModel() {
	Log.WarningNoTrace (">>>BotPlayerController.SetDefaultPuzzleBotModel::");
	CurrentPuzzleBotModel = GameDataModel.GameDataModelController.PuzzleBot["1"];
}

public void SetDefaultBattleBotModel() {
	Log.WarningNoTrace (">>>BotPlayerController.SetDefaultBattleBotModel::");
	CurrentBattleBotModel = GameDataModel.GameDataModelController.BattleBot ["1"];
}

public void Initialize(PlayerManager playerManager, int index, PieceStats pieceStats, ComboController comboController,
                           TurnController turnController, IList<UserCharacter> units, GamePuzzleBotModel puzzleBot,
                           GameBattleBotModel battleBot, IEnumerable<GameItemModel> boosts = null, Action<Exception> callback = null)
{
	// A null bot model falls back to the entry keyed "1".
	if (puzzleBot != null) {
		CurrentPuzzleBotModel = puzzleBot;
	} else {
		SetDefaultPuzzleBotModel();
	}

	if (battleBot != null) {
		CurrentBattleBotModel = battleBot;
	} else {
		SetDefaultBattleBotModel();
	}

	Initialize(playerManager, index, pieceStats, comboController, turnController, units, boosts, callback);
}

protected override void InitializePrimitive(Action<Exception> callback)
{
	base.InitializePrimitive(callback);
}

private void _instantiatePuzzleMatrix()
{
	if (this._puzzleModelCopy == null)
	{
		// Create a copy of the puzzleMatrix so we don't actually apply any moves.
		this._puzzleModelCopy = UnityEngine.Object.Instantiate(this.puzzleMatrixModel) as PuzzleMatrixModel;
		// Passing true for the last argument presumably differs from the live board's setup; its
		// effect is decided inside Initialize.
		this._puzzleModelCopy.Initialize(this.puzzleMatrixModel.Rows, this.puzzleMatrixModel.Cols, true);

		// Randomize the board but allow matches to avoid auto-shuffling.
		// This is needed because we never "execute" any of the moves.
		this._puzzleModelCopy.Randomize();

		this._puzzleModelCopy.gameObject.transform.parent = this.puzzleMatrixModel.transform.parent;
		this._puzzleModelCopy.name = "BotPuzzleModel";
	}
}
#endregion

#region Event Handling
private void _onTokenNotify(TurnObjectNotificationObject notification)
{
	// Initializing
	if (this._token.State == TurnState.Active)
	{
		// _isTurnActive guards against starting a second _executeTurn coroutine while one is
		// running, because the token notifies repeatedly while it stays Active.
		if (this._token.MovesRemaining > 0 && this._isTurnActive == false)
		{
			this._isTurnActive = true;

			if (this._token.CanUseTurn())
			{
				this.StartCoroutine(_executeTurn());
			}
		}
	}

	// Done, Do nothing
	if (this._token.State == TurnState.Inactive || this._token.MovesRemaining <= 0)
	{
		if (this._isTurnActive == true)
		{
			this._isTurnActive = false;
		}
		return;
	}

}

public override void SetupTeam(IList<UserCharacter> units, IEnumerable<GameItemModel> boosts, Action callback)
{
	base.SetupTeam(units, boosts, () => {
		SetupRewards();
		if (callback != null)
			callback();
	});
}

public void SetupRewards()
{
	if (UserProfileManager.instance.UserProfile.midWaveRewards.Count() > 0) {
		// Clear all rewards.  Done in a separate loop so a reward for character A that got assigned
		// to character B doesn't stick around incorrectly
		foreach (UnitController unit in units) {
			unit.view.ClearReward();
		}

		// Rewards are not SetupRewards for Wave 1
		if (playerManager.waveCurrent > 0) {

			if(playerManager.waveCurrent == 1) {
				// There will be a fixed # characters per wave (typically 3).  Each wave
				// will get a fixed # of rewards per wave based on the most evenly distribution.
				_remainingRewards = new List<BaseReward>(UserProfileManager.instance.UserProfile.midWaveRewards);
				_rewardsPerWave.Clear();
				Debug.Log("Total rewards: " + _remainingRewards.Count);
				for (int i = 0; i < playerManager.waveCount; i++) {
					_rewardsPerWave.Add (0);	// There are "0" rewards in each wave
				}
				if (_remainingRewards.Count > (playerManager.waveCount * 3)) {
					Debug.LogError ("Too many rewards to use.  Max is 3 per Wave.");
				}

				// HACK:  This guarantees 1 reward per level.  It needs to go away if the Lab
				// produces the correct tweaks to create harder Waves.  The problem is that all
				// players cannot just start on Wave 2, as you're suppose to get the initial
				// tutorial functionality on Wave 2.
				_rewardsPerWave [0]++; // Ensure first wave gets a reward
				
				// One reward was already given to wave 0, so only Count - 1 are spread here. With
				// 7 rewards, 1 goes to wave 0 up front and 6 are placed at random, capped at 3 per
				// wave where a free wave exists.
				for (int i = 0; i < _remainingRewards.Count - 1; i++) {	// -1 b/c of Hack alloc
					int waveNum = UnityEngine.Random.Range (0, playerManager.waveCount);
					int tryCount = _rewardsPerWave.Count;

					// If this wave is full try another until we find one that isn't (i.e. < 3 items)
					while (_rewardsPerWave[waveNum] >= 3 && tryCount-- > 0) {
						waveNum = (waveNum + 1) % _rewardsPerWave.Count;	// Check for wrap around
					}

					// Add the reward to this wave
					_rewardsPerWave[waveNum]++;
				}
			}

			// Waves are 1-based here but _rewardsPerWave is 0-based, so wave 1 reads slot 0. The
			// slot counts are built only on wave 1, so a later wave relies on the list and
			// _remainingRewards kept from that call.
			int rewardMaxes = _rewardsPerWave[playerManager.waveCurrent-1];
			Debug.Log("Rewards this wave: " + rewardMaxes);
			while (rewardMaxes-- > 0) {
				// Grab a random reward and remove it from the source
				int rewardIndex = UnityEngine.Random.Range (0, _remainingRewards.Count);
				BaseReward reward = _remainingRewards [rewardIndex];
				_remainingRewards.RemoveAt(rewardIndex);

				// Assign it to a character for this Wave
				int characterIndex = UnityEngine.Random.Range (0, units.Count);
				int tryCount = units.Count;

				// Probes each character at most once, starting from a random one. If all already
				// hold a reward, the last one probed gets a second reward.
				while (units[characterIndex].view.HasReward && tryCount-- > 0) {
					characterIndex = (characterIndex + 1) % units.Count;	// Wrap around if needed
				}

				// Assign the reward to this character
				units[characterIndex].view.AddReward(reward);

				Debug.Log("REWARD: " + reward.objectId + " to " + characterIndex);
			}
		}
	}
}
#endregion

#region COROUTINES
private IEnumerator _executeTurn()
{
	// Keep evaluating the board after every move so that if
	// the AI removes gems that make a match, it'll reevaluate all moves.
	while (this._token.MovesRemaining > 0 && this._token.State == TurnState.Active)
	{
		// Refreshes the scratch board from the live one before every search, since the previous
		// search left it shifted.
		this._puzzleModelCopy.Copy(this.puzzleMatrixModel);
		yield return this.StartCoroutine(_findValidMoves());

		// Zero valid moves after at least one move means nothing beats the current board, so the
		// bot stops early and keeps its remaining moves unused.
		if (this._validMoves.Count == 0 && this._token.MovesUsed > 0)
		{
			print ("Bot found the best move after " + this._token.MovesUsed + " move(s).");
			break;
		}
		else if (this._validMoves.Count == 0 && this._token.MovesUsed == 0)
		{
			Log.Debug("Bot couldn't find a match, so it passed on its turn");
			break;
		}
		else if (this._token.MovesUsed == 0)
		{
			// In the event that that there are matches in the board and the AI's score
			// threshold has been set to take its first move as making one, introduce some slight
			// turn delay so the player can digest each move that's created.
			yield return new WaitForSeconds(this.perMoveDelay/2.0f);
		}

		_executeBestMove();

		// In situations where the player may forget to look at the old
		// board and see what happened with the match 3, we might want to
		// hold off on each turn execution so the player has a better chance
		// of seeing what happened during each turn.
		yield return new WaitForSeconds(this.perMoveDelay);
	}

	// Consume the turn when done
	this._token.UseTurn();

}

private IEnumerator _findValidMoves()
{
	// Find how well the unmodified board can match
	this._puzzleModelCopy.ScanForMatches();

	BotMove noMove = new BotMove();
	noMove.matches = new List<MatchItem>(this._puzzleModelCopy.MatchesFound);
	// The threshold is one above what the board scores with no move, so a move must beat doing
	// nothing. Only a strictly higher score replaces the list; an equal score is appended.
	this._minScore = this._evaluateScoreForMove(noMove) + 1;

	this._puzzleModelCopy.ClearMatchesMemory();
	this._validMoves = new List<BotMove>();

	// Passing (i, i) walks the diagonal, so every row and every column is shifted exactly once
	// from its diagonal cell.
	for (int i = 0; i < this._puzzleSize; i++)
	{
		yield return this.StartCoroutine(this._findValidMovesForPiece(i, i));
	}
}

private IEnumerator _findValidMovesForPiece(int col, int row)
{
	// Variables that will be used when recording the move
	int originRow = row;
	int originCol = col;
	int shiftedRow = row;
	int shiftedCol = col;
	int newMatchRoundScore = 0;

	SelectDirection[] directionsToSearch = {SelectDirection.Up, SelectDirection.Right};

	foreach (SelectDirection direction in directionsToSearch)
	{
		// Each step moves the current piece one cell with wrap-around and then follows it, so
		// after _puzzleSize steps the whole line has cycled back to where it began. The copy is
		// never reset between moves, so each score is for the cumulative shift.
		for (int i = 0; i < this._puzzleSize; i++)
		{
			if (direction == SelectDirection.Up)
			{
				shiftedRow = (row + 1) % this._puzzleSize;
			}
			else if (direction == SelectDirection.Right)
			{
				shiftedCol = (col + 1) % this._puzzleSize;
			}

			// Move the piece over
			this._puzzleModelCopy.RequestMovePiece(row, col, shiftedRow, shiftedCol);
			this._puzzleModelCopy.ExecuteOneMovement();

			// Scan for matches
			this._puzzleModelCopy.ScanForMatches();


			// Evaluate how much this round scored and save the move and how it matched
			BotMove move = new BotMove();
			move.moveRequest = new MoveRequest(originRow, originCol, shiftedRow, shiftedCol);
			move.matches = new List<MatchItem>(this._puzzleModelCopy.MatchesFound);
			newMatchRoundScore = this._evaluateScoreForMove(move);

			// Check if this move is valid
			if (newMatchRoundScore >= this._minScore)
			{
				if (newMatchRoundScore > this._minScore)
				{
					// Since this is a better score that any other move, clear out all the currently recorded moves
					this._validMoves.Clear();
					this._minScore = newMatchRoundScore;

					this._validMoves.Add(move);
				}
				else
				{
					// A move with the same score as the best one so far is only
					// recorded while the bot still has more than one move left.
					if (this._token.MovesRemaining > 1)
					{
						// Use this move, leave the current score as is.
						this._validMoves.Add(move);
					}
				}
			}
			else
			{
				// Don't use this move
			}

			// Clear the memory of how many matches were found in preparation
			// for the next match round evaluation.
			this._puzzleModelCopy.ClearMatchesMemory();

			// The last piece we've shifted becomes the next piece to move if
			// we will keep searching in that direction.
			row = shiftedRow;
			col = shiftedCol;
		}

		// Yields once per direction so the search is spread over frames instead of running the
		// whole board in one.
		yield return null;
	}// end Traversal direction loop
}
#endregion

#region match evaluation
// Evaluate how well this specific needs for our AI
private int _evaluateScoreForMove(BotMove move)
{
	foreach (MatchItem matchItem in move.matches)
	{
		// Each match is scored against every unit in the team, so a match gets OnColorWeight once
		// per unit of its colour and OffColorWeight once per other unit. With 3 units, 1 matching,
		// a match earns 1 on-colour and 2 off-colour weights.
		foreach (UnitController unitController in this.unitControllers)
		{
			BBPieceType tempBBPieceType = UnitConstants.ConvertUnitClassToBBPieceType(unitController.model.UnitClass);

			// Check color matches
			if (matchItem.PieceType == tempBBPieceType)
			{
				move.colorScore += this._puzzleBotModel.OnColorWeight;

				// If the character's skill charge has reached the threshold but the skill
				// isn't ready yet, give it a higher priority to fuel it.
				if (unitController.model.CurrentSkillCharge >= this._puzzleBotModel.SkillCounterThreshold)
				{
					if (unitController.model.IsSkillReady == false)
					{
						move.skillScore += this._puzzleBotModel.SkillCounterWeight;
					}
				}
			}
			else
			{
				move.colorScore += this._puzzleBotModel.OffColorWeight;
			}
		}

		// Calculate score for match size
		move.matchSizeScore += this._calculateMatchSizeScore(matchItem.PieceCount);
	}

	// Calculate combo scores
	move.comboScore = this._calculateComboScore(move.matches.Count);

	return move.totalScore;
}

private void _executeBestMove()
{
	// Randomize which move we want to execute
	BotMove move = this._validMoves[UnityEngine.Random.Range(0, this._validMoves.Count)];
	this._myControls.RequestMovePiece(move.moveRequest);
	this._myControls.ExecuteOneMovement();
}

private int _calculateMatchSizeScore(int matchSize)
{
	// Sizes under 3 are not matches and score 0; sizes of 10 and up share Match10Weight.
	if (matchSize < 3)
	{
		return 0;
	}
	else if (matchSize == 3)
	{
		return this._puzzleBotModel.Match3Weight;
	}
	else if (matchSize == 4)
	{
		return this._puzzleBotModel.Match4Weight;
	}
	else if (matchSize == 5)
	{
		return this._puzzleBotModel.Match5Weight;
	}
	else if (matchSize == 6)
	{
		return this._puzzleBotModel.Match6Weight;
	}
	else if (matchSize == 7)
	{
		return this._puzzleBotModel.Match7Weight;
	}
	else if (matchSize == 8)
	{
		return this._puzzleBotModel.Match8Weight;
	}
	else if (matchSize == 9)
	{
		return this._puzzleBotModel.Match9Weight;
	}
	else if (matchSize >= 10)
	{
		return this._puzzleBotModel.Match10Weight;
	}
	else
	{
		Log.Error("BotPlayerController::calculateMatchSizeScore() - Invalid match size, returning 0");
		return 0;
	}
}

private int _calculateComboScore(int comboSize)
{
	// A single match gives no combo bonus; 5 or more share Combo5Weight.
	if (comboSize < 2)
	{
		return 0;
	}
	else if (comboSize == 2)
	{
		return this._puzzleBotModel.Combo2Weight;
	}
	else if (comboSize == 3)
	{
		return this._puzzleBotModel.Combo3Weight;
	}
	else if (comboSize == 4)
	{
		return this._puzzleBotModel.Combo4Weight;
	}
	else if (comboSize >= 5)
	{
		return this._puzzleBotModel.Combo5Weight;
	}
	else
	{
		Log.Error("BotPlayerController::calculateComboScore() - Invalid combo size, returning 0");
		return 0;
	}
}
#endregion

#region BattleBot
public override void RequestBattleCommands(BasePlayerController player, int comboCount, Action<Exception, IEnumerable<BattleCommand>, int, bool> callback)
{
	this._battleBotController.RequestBattleCommands(player, comboCount, callback);
}
#endregion


#region MyRegion
private class BotMove
{
	public MoveRequest moveRequest;
	public List<MatchItem> matches;

	public int comboScore;
	public int colorScore;
	public int skillScore;
	public int matchSizeScore;

	public BotMove()
	{
	}

	public int totalScore { get { return comboScore + colorScore + skillScore + matchSizeScore; } }
}
#endregion
}
