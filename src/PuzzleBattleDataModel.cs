/*
 * Holds one puzzle-battle session: the player's profile, both player controllers, the puzzle
 * setup, a round limit, a continue count and an ordered history of battles. CreateBattle appends
 * each new battle at the end, and currentBattle reads that last entry.
 */
using System.Collections.Generic;
using LinqTools;
using DM = GameDataModel.Models;
using BridaFen.Puzzle.Controller;

public class PuzzleBattleDataModel
{
    private LinkedList<BattleDataModel> _battles;

    public UserProfile playerProfile
    {
        get;
        private set;
    }

    public LocalPlayerController player
    {
        get;
        private set;
    }

    public BasePlayerController opponent
    {
        get;
        private set;
    }

    public IEnumerable<BattleDataModel> battles
    {
        get
        {
            return _battles;
        }
    }

    public BattleDataModel currentBattle
    {
        get
        {
            // Null until the first CreateBattle; after two calls it is the second battle created.
            return _battles.Count > 0 ? _battles.Last.Value : null;
        }
    }

    public PuzzleMatrixSetupObject puzzleConfig
    {
        get;
        private set;
    }

    public int maxBattleRoundCount
    {
        get;
        private set;
    }

    public int continueCount
    {
        get;
        set;
    }

    public PuzzleBattleDataModel(UserProfile playerProfile, LocalPlayerController player, BasePlayerController opponent, PuzzleMatrixSetupObject puzzleConfig = null, int maxBattleRoundCount = 0)
    {
        this.playerProfile = playerProfile;
        
        this.player = player;
        
        this.opponent = opponent;
        
        this.puzzleConfig = puzzleConfig;
        
        this.maxBattleRoundCount = maxBattleRoundCount;

        // continueCount is the only property callers can change after construction, and it starts
        // at zero.
        continueCount = 0;

        _battles = new LinkedList<BattleDataModel>();
    }
    
    public BattleDataModel CreateBattle(int waveId, int playerComboCount, int opponentComboCount)
    {
        // AddLast returns the new node, whose Value is the battle just created. The model passes
        // itself as the battle's first argument.
        return _battles.AddLast(new BattleDataModel(this, waveId, playerComboCount, opponentComboCount)).Value;
    }
}
