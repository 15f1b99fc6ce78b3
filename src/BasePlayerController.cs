/*
 * Drives one side of a puzzle battle. Initialize stores the shared managers, then a coroutine
 * waits for every UnitController to report ready, subscribes to piece and combo notifications,
 * runs the InitializePrimitive hook, binds user characters to controllers, applies boosts, and
 * finally starts the state machine. Cleared pieces become skill charge through
 * OnPieceStatsNotification. It parks pending amounts in _queuedCharges while each skill effect is
 * in flight and applies them when the effect lands. Subscribers to the notifier hear about state
 * changes through ProcessDeltas unless Paused, and the GoTo methods rely on the serialized
 * _stateMachine.
 */
using GameDataModel;
using EnumTypes = GameDataModel.EnumTypes;
using GameDataModel.Models;
using UnityEngine;
using BridaFen.Puzzle.DataGeneration;
using BridaFen.Puzzle.Controller.Movement;
using System.Collections.Generic;
using System;
using System.Collections;
using LinqTools;

public class BasePlayerEventCBC : ParamEventCBC<BasePlayerController>
{}

public class BasePlayerController : MonoBehaviour
{
    #region Object references

    /// <summary>
    /// List position becomes each unit's index and is matched with the same position in the
    /// character list given to SetupTeam.
    /// </summary>
    [SerializeField]
    protected List<UnitController> unitControllers;

    [SerializeField]
    protected PlayerStateMachine _stateMachine;

    [SerializeField]
    protected TextVFXController _skillFXController;

    [SerializeField]
    protected float _showUnitDamageStatPause = 0.2f;

    /// <summary>
    /// Delay between starting one unit's damage-bonus display and the next in
    /// ShowTeamDamageStatBonusCoroutine.
    /// </summary>
    [SerializeField]
    protected float _showUnitDamageStatBonusPause = 0.2f;

    [SerializeField]
    protected float _showUnitSpeedStatPause = 0.2f;

    [SerializeField]
    protected float _showSpeedStatBonusPause = 0.2f;

    #endregion

    /// <summary>
    /// Created in Initialize or on the first Subscribe; Unsubscribe and executeStateChange expect
    /// one of those to have run.
    /// </summary>
    protected BasePlayerEventCBC notifier;
    /// <summary>
    /// Charge promised to a unit by skill effects still in flight. It is added to the unit's
    /// current charge when checking for room, so a unit whose pending effects already fill it drops
    /// out of the next distribution.
    /// </summary>
    private Dictionary<UnitController, int> _queuedCharges;
    protected bool _paused = false;

    #region Accessors
    public PlayerManager playerManager { get; private set; }
    public int index { get; private set; }

    public bool Local {
        get { return playerManager != null && playerManager.player == this; }
    }

    /// <summary>
    /// Whichever manager slot this controller is not in: the player slot gets the manager's
    /// opponent, and any other controller gets the player slot. Null without a manager.
    /// </summary>
    public BasePlayerController opponent
    {
        get {
            if (playerManager == null) return null;
            return (playerManager.player == this) ? playerManager.opponent : playerManager.player;
        }
    }

    public IList<UnitController> units { get { return unitControllers; } }
    public int unitCount { get { return unitControllers.Count; } }

    public PieceStats pieceStats { get; private set; }
    public ComboController comboController { get; private set; }
    public TurnController turnController { get; private set; }

    public List<UnitController> teamUnits { get { return unitControllers; } }

    /// <summary>
    /// Lazy: it re-filters on every enumeration, so a unit killed between uses drops out; callers
    /// needing a stable count take a ToList copy.
    /// </summary>
    public IEnumerable<UnitController> remainingUnits {
        get { return unitControllers.Where((UnitController u) => u.model.CurrentHP > 0); }
    }
    #endregion

    #region Initialization

    /// <summary>
    /// Returns immediately; the callback fires later from InitializeCoroutine with null on success
    /// or the exception from the step that failed.
    /// </summary>
    public void Initialize(PlayerManager playerManager, int index, PieceStats pieceStats, ComboController comboController, TurnController turnController,
                           IList<UserCharacter> units, IEnumerable<GameItemModel> boosts = null, Action<System.Exception> callback = null)
    {
        this.playerManager = playerManager;
        this.index = index;
        this.pieceStats = pieceStats;
        this.comboController = comboController;
        this.turnController = turnController;

        notifier = gameObject.EnsureComponentAsChild<BasePlayerEventCBC>();

        _queuedCharges = new Dictionary<UnitController, int>();

        StartCoroutine(InitializeCoroutine(units, boosts, callback));
    }

    IEnumerator InitializeCoroutine(IList<UserCharacter> units, IEnumerable<GameItemModel> boosts, Action<System.Exception> callback)
    {
        // Counts callbacks rather than successes, so the wait ends even when units fail; with
        // several failures only the last error is reported.
        int unitReadyCount = 0;
        System.Exception unitError = null;
        for (int i = 0; i < unitControllers.Count; i++) {
            UnitController unit = unitControllers[i];
            unit.Initialize(this, i, (System.Exception e) => {
                if (e != null) unitError = e;
                unitReadyCount++;
            });
        }

        // Polls once per frame; a unit whose callback never fires keeps this coroutine waiting.
        while (unitReadyCount < unitControllers.Count) {
            yield return null;
        }

        // Stopping here skips the subscriptions, so a player whose units failed never receives
        // piece or combo notifications.
        if (unitError != null) {
            if (callback != null) callback(unitError);
            yield break;
        }

        pieceStats.Subscribe(OnPieceStatsNotification);
        comboController.Notifier.Subscribe(OnComboNotification);

        // The subclass hook runs between subscription and team setup; an error from it skips both
        // setup and the state machine.
        InitializePrimitive((System.Exception e) => {
            if (e != null) {
                if (callback != null) callback(e);
                return;
            }

            SetupTeam(units, boosts, () => {
                if (_stateMachine != null) {
                    _stateMachine.Initialize(callback);
                }
                else {
                    if (callback != null) callback(null);
                }
            });
        });
    }

	/// <summary>
	/// Default hook succeeds at once; an override must invoke the callback or initialization never
	/// finishes.
	/// </summary>
	protected virtual void InitializePrimitive(Action<System.Exception> callback)
	{
		if (callback != null) callback(null);
	}

	public virtual void SetupTeam(IList<UserCharacter> units, IEnumerable<GameItemModel> boosts = null, Action callback = null)
	{
	    StartCoroutine(SetupTeamCoroutine(units, boosts, callback));
	}

    IEnumerator SetupTeamCoroutine(IList<UserCharacter> units, IEnumerable<GameItemModel> boosts = null, Action callback = null)
    {
        int unitReadyCount = 0;
        int unitCount = 0;
        // Pairs by position up to the shorter list: with four controllers and three characters,
        // the fourth keeps its current model and gets no _queuedCharges entry.
        for (int i = 0; i < unitControllers.Count && i < units.Count; i++) {
            UnitController controller = unitControllers[i];
            UserCharacter unit = units[i];
            unitCount++;
            SetupTeamUnit(unit, controller, (UnitController u) => {
                unitReadyCount++;
            });
        }

        // The do-while waits at least one frame, even when every unit finished synchronously or
        // none were paired.
        do {
            yield return null;
        } while (unitReadyCount < unitCount);

        LoadBoosts(boosts);

        if (callback != null) callback();
    }

    /// <summary>
    /// Default binding is synchronous; an override may finish later but must call back for
    /// SetupTeamCoroutine to advance.
    /// </summary>
    protected virtual void SetupTeamUnit(UserCharacter unit, UnitController controller, Action<UnitController> callback)
    {
        controller.model.SetDataModel(unit);
        // OnPieceStatsNotification indexes this dictionary for every living unit that has a main
        // skill.
        _queuedCharges[controller] = 0;
        if (callback != null) callback(controller);
    }

    /// <summary>
    /// Each boost applies to every controller. MAX_SKILL needs no boost model; POWER, HEALTH and
    /// SPEED scale by 1 + Perc, so Perc 0.25 gives 1.25, and are skipped when the lookup returns
    /// null. Other subcategories are ignored.
    /// </summary>
    protected virtual void LoadBoosts(IEnumerable<GameItemModel> boosts)
    {
        if (boosts == null) return;

        foreach (GameItemModel item in boosts) {
            GameBoostModel effect = GameDataModelController.Boost.GetModel(item.intId);
            switch (item.ItemSubCategory) {
                case EnumTypes.ItemSubType.MAX_SKILL:
                    foreach (UnitController unit in units) {
                        unit.model.ReceiveSkillCharge(unit.model.MaxSkillCharge);
                    }
                    break;
                case EnumTypes.ItemSubType.POWER:
                    if (effect != null) {
                        foreach (UnitController unit in units) {
                            unit.model.AddBuff(new UnitDataPackFilters.PowerBoostFilter(1.0f + effect.Perc));
                        }
                    }
                    break;
                case EnumTypes.ItemSubType.HEALTH:
                    if (effect != null) {
                        foreach (UnitController unit in units) {
                            unit.model.PushBuff(new UnitDataPackFilters.HPBoostInputFilter(1.0f + effect.Perc));
                            unit.model.AddBuff(new UnitDataPackFilters.HPBoostOutputFilter(1.0f + effect.Perc));
                        }
                    }
                    break;
                case EnumTypes.ItemSubType.SPEED:
                    if (effect != null) {
                        foreach (UnitController unit in units) {
                            unit.model.AddBuff(new UnitDataPackFilters.SpeedBoostFilter(1.0f + effect.Perc));
                        }
                    }
                    break;
            }
        }
    }

    #endregion

    /// <summary>
    /// Can run before Initialize, because it creates the notifier itself when needed.
    /// </summary>
    public void Subscribe(System.Action<BasePlayerController> onStateChange)
    {
        if (notifier == null) {
            notifier = gameObject.EnsureComponentAsChild<BasePlayerEventCBC>();
        }
        notifier.Subscribe(onStateChange);
    }

    public void Unsubscribe(System.Action<BasePlayerController> onStateChange)
    {
        notifier.Unsubscribe(onStateChange);
    }

    protected virtual void executeStateChange()
    {
        notifier.RaiseEvent(this);
    }

    public virtual bool Paused {
        get { return _paused; }
        set { _paused = value; }
    }

    /// <summary>
    /// While Paused the change is dropped rather than deferred; unpausing does not replay it.
    /// </summary>
    public virtual void ProcessDeltas(PieceStats stat)
    {
        if (Paused) return;

        executeStateChange();
    }

    public bool IsReady {
        get {
            foreach (UnitController unit in unitControllers) {
                if (!unit.state.ready) return false;
            }
            return true;
        }
    }

    public void RestoreHealth()
    {
        foreach (UnitController unit in units) {
            unit.model.Revive();
        }
    }

    public void MaxSkills()
    {
        foreach (UnitController unit in units) {
            unit.model.MaxSkill();
        }
    }

    public void GoToIntro(Action<System.Exception> callback = null)
    {
        _stateMachine.GoTo(PlayerStateType.Intro, callback);
    }

    public void GoToPuzzle(Action<System.Exception> callback = null)
    {
        _stateMachine.GoTo(PlayerStateType.Puzzle, callback);
    }

    public void GoToBattle(Action<System.Exception> callback = null)
    {
        _stateMachine.GoTo(PlayerStateType.Battle, callback);
    }

    public void GoToWaveTransition(Action<System.Exception> callback = null)
    {
        _stateMachine.GoTo(PlayerStateType.WaveTransition, callback);
    }

    /// <summary>
    /// Pairs living units with the opponent's living units in order, and once the opponent runs
    /// out, later attackers keep the last paired target. For example, three attackers against one
    /// survivor give three attacks on it, and against none give no commands. Results are returned
    /// synchronously.
    /// </summary>
    public virtual void RequestBattleCommands(BasePlayerController opponent, int comboCount, Action<System.Exception, IEnumerable<BattleCommand>, int, bool> callback)
    {
        IEnumerator<UnitController> opponentUnitsEnumerator = opponent.remainingUnits.GetEnumerator();
        UnitController opponentUnitController = null;

        List<BattleCommand> commands = new List<BattleCommand>(3);

        foreach (UnitController unit in remainingUnits) {
            if (opponentUnitsEnumerator.MoveNext()) {
                opponentUnitController = opponentUnitsEnumerator.Current;
            }

            if (opponentUnitController != null) {
                commands.Add(BattleCommandFactory.CreateAttackBattleCommand(unit, opponentUnitController, unit.model.AttackSkill, comboCount));
            }
        }

        if (callback != null) callback(null, commands, 0, false);
    }

    public void ShowTeamDamageStatBonus(float bonusFactor, Action<System.Exception> callback)
    {
        StartCoroutine(ShowTeamDamageStatBonusCoroutine(bonusFactor, callback));
    }

    /// <summary>
    /// The snapshot keeps the expected callback count fixed even if HP changes while the displays
    /// run.
    /// </summary>
    IEnumerator ShowTeamDamageStatBonusCoroutine(float bonusFactor, Action<System.Exception> callback)
    {
        System.Exception unitError = null;
        int unitReadyCount = 0;
        List<UnitController> remainingUnits = this.remainingUnits.ToList();
        foreach (UnitController unit in remainingUnits)
        {
            unit.ShowDamageStatBonus(bonusFactor, false, (System.Exception e) => {
                if (e != null) unitError = e;
                unitReadyCount++;
            });

            yield return new WaitForSeconds(_showUnitDamageStatBonusPause);
        }

        // Only the last reported error is passed on; null means every unit succeeded.
        while (unitReadyCount < remainingUnits.Count) {
            yield return null;
        }

        if (callback != null) callback(unitError);
    }

    public void ShowTeamSpeedStatBonus(float bonusFactor, Action<System.Exception> callback)
    {
        StartCoroutine(ShowTeamSpeedStatBonusCoroutine(bonusFactor, callback));
    }

    IEnumerator ShowTeamSpeedStatBonusCoroutine(float bonusFactor, Action<System.Exception> callback)
    {
        System.Exception unitError = null;
        int unitReadyCount = 0;
        List<UnitController> remainingUnits = this.remainingUnits.ToList();
        foreach (UnitController unit in remainingUnits)
        {
            // Sound plays only on the local player's side, once per unit.
            if( Local ) AudioController.PlaySFX(SFXClipType.SpecialPieceSpawn);
            // The bonus is shown as an absolute speed: factor 0.5 on speed 40 shows 20.
            unit.ShowSpeedStatBonus(bonusFactor * unit.model.CurrentSpeed, false, (System.Exception e) => {
                if (e != null) unitError = e;
                unitReadyCount++;
            });

            yield return new WaitForSeconds(_showSpeedStatBonusPause);
        }

        while (unitReadyCount < remainingUnits.Count) {
            yield return null;
        }

        if (callback != null) callback(unitError);
    }

    /// <summary>
    /// Synchronous: the callback fires as soon as each living unit has been told to hide.
    /// </summary>
    public void HideTeamBonusStats(Action callback)
    {
        foreach (UnitController unit in remainingUnits)
        {
            unit.HideBonuses();
        }

        if (callback != null) callback();
    }

    #region Notification Handlers

    /// <summary>
    /// Turns cleared pieces into skill charge. Candidates are living units with a main skill whose
    /// charge plus pending charge is below max, and each class draws on a pool equal to the piece
    /// delta for its piece type. Each candidate in turn gets just enough to fill its gap, capped by
    /// the pool; the last candidate takes whatever remains of its class pool. Example: warriors A
    /// (7/10) then B (2/10, last) with pool 5 give A 3 and B 2; with pool 12, A gets 3 and B gets
    /// 9.
    /// </summary>
    protected void OnPieceStatsNotification(PieceStats notification)
    {
        // Lazy query, re-run by Count, Last, the pool lookup and the loop; each pass sees
        // _queuedCharges as it stands then.
        IEnumerable<UnitController> queueNotFull = from u in remainingUnits
                                                   where u.model.MainSkill != null
                                                   && u.model.CurrentSkillCharge + _queuedCharges[u] < u.model.MaxSkillCharge
                                                   select u;
        if (queueNotFull.Count() > 0) {
            UnitController lastUnit = queueNotFull.Last();
            Dictionary<UnitConstants.UnitClass, int> classChargeDelta = (from u in
                                                                            (from qnf in queueNotFull
                                                                             select qnf.model.UnitClass).Distinct()
                                                                         select u).ToDictionary((UnitConstants.UnitClass c) => c,
                                                                          (UnitConstants.UnitClass c) => pieceStats.Delta[UnitConstants.ConvertUnitClassToBBPieceType(c)]);

            // Charge is queued immediately and applied only when the effect completes, so later
            // notifications already count it as taken.
            Action<UnitController, int> activateSkillFX = (UnitController unit, int pieces) => {
                _queuedCharges[unit] += pieces;
                Vector3 piecePos = PiecePosition(unit.model, pieceStats);
                _skillFXController.PlaySkillFX(unit.model, pieces, piecePos, unit.view.skillController.ReadyIcon.transform.position.NewZ(piecePos.z), () => {
                    unit.model.ReceiveSkillCharge(pieces);
                    _queuedCharges[unit] -= pieces;
                });
            };

            foreach (UnitController unit in queueNotFull) {
                int delta = classChargeDelta[unit.model.UnitClass];

                // An exhausted or empty pool skips the unit, even when it is the last one.
                if (delta <= 0) {
                    continue;
                }

                float notFullBy = Mathf.Max(0, unit.model.MaxSkillCharge - (unit.model.CurrentSkillCharge + _queuedCharges[unit]));
                // The gap is floored and clamped to the pool: gap 3.0 with pool 2 gives 2.
                int minimumForNotFullExcess = Mathf.Clamp(Mathf.FloorToInt(notFullBy), 0, delta);

                // This is the last candidate overall, not per class; any pool left in another
                // class is not handed out.
                if (unit == lastUnit) {
                    minimumForNotFullExcess = classChargeDelta[unit.model.UnitClass];
                }

                activateSkillFX(unit, minimumForNotFullExcess);
                classChargeDelta[unit.model.UnitClass] -= minimumForNotFullExcess;
            }
        }
    }

    /// <summary>
    /// A combo change notifies the tutorial and updates damage and combo displays only on living
    /// units; a reset refreshes the combo display on every unit, dead ones included.
    /// </summary>
    protected void OnComboNotification(ComboNotificationObject notification)
    {
        switch (notification.Type) {
            case ComboNotificationType.CurrentComboChanged:
                Tutorial.TutorialMainController.RaiseUserAction(Tutorial.UserActionEventType.UAET_PlayerPuzzleCombo);
                foreach (UnitController unit in unitControllers) {
                    if (unit.model.CurrentHP > 0) {
                        unit.ShowDamageStatComboBonus(notification.Controller.CurrentCombo, false);
                        unit.ShowComboBonus(notification.Controller.CurrentCombo);
                    }
                }
                break;
            case ComboNotificationType.CurrentComboReset:
                foreach (UnitController unit in unitControllers) {
                    unit.ShowComboBonus(notification.Controller.CurrentCombo);
                }
                break;
        }
    }

    /// <summary>
    /// Picks where the skill effect starts. For a plain match whose total is a multiple of three
    /// (say 3 or 6), it uses the delta's own position; otherwise it uses the unit's representative
    /// piece nearest that position. For a special match, it uses the representative piece nearest
    /// the first recorded piece of the first special type that has any, falling back to the delta
    /// position.
    /// </summary>
    Vector3 PiecePosition(UnitData unit, PieceStats stat)
    {
        if (stat.Delta.IsPlainMatch) {
            if (stat.Delta.Total % 3 == 0) {
                return stat.Delta.Position;
            }
            else {
                return ClosestToCenter(stat.Delta.Position, stat.Delta.SinglePosition(unit.RepresentativePiece));
            }
        }
        else {
            foreach (BBPieceType type in stat.Delta.SpecialPieceTypes) {
                var listPieceCoords = stat.Delta.SinglePosition(type);
                if ( listPieceCoords != null && listPieceCoords.Count > 0) {
                    return ClosestToCenter(listPieceCoords[0], stat.Delta.SinglePosition(unit.RepresentativePiece));
                }
            }
        }
        return stat.Delta.Position;
    }

    /// <summary>
    /// Returns the list entry nearest center, or center itself when the list is empty; on ties the
    /// earlier entry wins.
    /// </summary>
    Vector3 ClosestToCenter(Vector3 center, List<Vector3> positions)
    {
        Vector3 closest = center;
        float minDist = float.MaxValue;
        float dist = 0;

        for (int i = 0; i < positions.Count; i++) {
            dist = Vector3.Distance(center, positions[i]);
            if (dist < minDist) {
                minDist = dist;
                closest = positions[i];
            }
        }
        return closest;
    }

    #endregion
}
