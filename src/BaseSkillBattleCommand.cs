/*
 * Runs one unit's skill as a battle command. It first checks that the caster can act, then a
 * subclass coroutine chains the casting, movement and effect-delivery helpers defined here.
 * Triggering splits the skill's effects into three groups (main target, destination side, source
 * side). Each group becomes a map from unit to freshly made effect instances, built through
 * FetchTargets and SkillEffectFactory. The caster then moves, the effects are sent, and the
 * command waits for every reply. Each step wraps a callback-based UnitController call in a
 * coroutine on context that polls a done flag each frame and reports one Exception, or null, to
 * its caller.
 */
using GameDataModel;
using GameDataModel.EnumTypes;
using static GameDataModel.GameDataModelController;
using GameDataModel.Models;
using LinqTools;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Subclasses supply ExecutePrimitiveCoroutine, the only abstract member. The protected cast,
/// trigger, reach, retreat and receive helpers are the pieces it can chain.
/// </summary>
public abstract class BaseSkillBattleCommand : BattleCommand
{
    /// <summary>
    /// The skill being run. Its reach side and reach type decide which player is primary or
    /// secondary, how targets are fetched, and whether triggering takes the melee or the range
    /// path.
    /// </summary>
    private GameSkillModel _skill;

    /// <summary>
    /// Passed unchanged to every SkillEffectFactory call, and 0 when the constructor is not given
    /// one.
    /// </summary>
    private float _bonusFactor;
    /// <summary>
    /// Stays at the float default of 0 unless the skill is the caster's main skill. In that case
    /// one value is drawn in the constructor and shared by every effect instance this command
    /// creates.
    /// </summary>
    private float _randomFactor;

    protected BaseSkillBattleCommand(UInt32 id, UnitController source, UnitController destination,
        GameSkillModel skill, Single bonusFactor = 0)
        : base(id, source, destination)
    {
        _skill = skill;
        _bonusFactor = bonusFactor;

        // Only the main skill gets a random roll. For any other skill, effects are created with a
        // random factor of 0.
        if (skill == source.model.MainSkill)
        {
            // Generate only once per command, the same number for both execute and trigger actions
            _randomFactor = UnityEngine.Random.Range(-Constant.DamageRangeFactor, Constant.DamageRangeFactor);
        }
    }

    /// <summary>
    /// The command's phase is read from the skill data, so commands running different skills can
    /// fall into different phases.
    /// </summary>
    public override BattleCommandPhaseType phase
    {
        get { return _skill.SkillPhase; }
    }

    protected float bonusFactor
    {
        get { return _bonusFactor; }
    }

    protected float randomFactor
    {
        get { return _randomFactor; }
    }

    public GameSkillModel skill
    {
        get { return this._skill; }
    }

    /// <summary>
    /// For a Team-reach skill the caster's player is primary; for an Enemy-reach skill the
    /// destination's player is. Any other reach side gives null. The melee trigger reads this to
    /// decide when killing blows are checked.
    /// </summary>
    public BasePlayerController primaryPlayer
    {
        get
        {
            if (_skill.SkillReachTargetSide == TargetSideType.Team)
            {
                return source.player;
            }
            else if (_skill.SkillReachTargetSide == TargetSideType.Enemy)
            {
                return destination.player;
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Mirror of primaryPlayer: the other of the two players, or null for reach sides other than
    /// Team and Enemy.
    /// </summary>
    public BasePlayerController secondaryPlayer
    {
        get
        {
            if (_skill.SkillReachTargetSide == TargetSideType.Team)
            {
                return destination.player;
            }
            else if (_skill.SkillReachTargetSide == TargetSideType.Enemy)
            {
                return source.player;
            }
            else
            {
                return null;
            }
        }
    }

    public override Boolean CanExecute()
    {
        // The && chain stops at the first failure, so base.CanExecute is only consulted when the
        // caster is alive, not stunned and able to cast this skill.
        return source.model.CurrentHP > 0 && !source.stunned && source.CanCast(skill) && base.CanExecute();
    }

    protected override void ExecutePrimitive(Action<Exception> callback)
    {
        // CanCast is checked again at run time. If the caster can no longer cast, the command ends
        // with a null error (success), and no coroutine is started.
        if (!source.CanCast(_skill))
        {
            callback(null);
            return;
        }

        context.StartCoroutine(ExecutePrimitiveCoroutine(callback));
    }

    /// <summary>
    /// Started on context once CanCast passes. Completion is reported only through callback, since
    /// ExecutePrimitive does not call it on this path.
    /// </summary>
    protected abstract IEnumerator ExecutePrimitiveCoroutine(Action<Exception> callback);

    /// <summary>
    /// Resolves the units one skill effect lands on. It returns an empty list on an invalid target
    /// configuration, or when the effect's side has no remaining units. The two ref parameters
    /// persist across calls from ExpandUnitEffects: the first One-type effect on a side picks a
    /// unit, and later One-type effects on that side reuse it. This way every single-target effect
    /// in a group hits the same unit.
    /// </summary>
    protected IList<UnitController> FetchTargets(GameSkillEffectModel skillEffect,
        ref UnitController playerPrimaryTarget, ref UnitController opponentPrimaryTarget)
    {
        var targets = new List<UnitController>();

        // Reject invalid combinations on the skill and on the skill effect
        if (_skill.SkillReachTargetSide == TargetSideType.Enemy)
        {
            // An Enemy-reach skill may not name the caster or exclude the caster or target. Such
            // data is logged, and every effect of that skill then gets no targets.
            if (_skill.SkillReachTargetType == TargetType.Self ||
                _skill.SkillReachTargetType == TargetType.AllButTarget ||
                _skill.SkillReachTargetType == TargetType.OneButCaster ||
                _skill.SkillReachTargetType == TargetType.AllButTarget ||
                _skill.SkillReachTargetType == TargetType.AllButCaster)
            {
                Log.Error("Invalid target type/side combination on skill {0}!", _skill.Id);
                return targets;
            }
        }
        // The same rule applies to the effect itself: an effect aimed at the enemy side cannot use
        // Self, OneButCaster or AllButCaster.
        if (skillEffect.SkillTargetSide == TargetSideType.Enemy)
        {
            if (skillEffect.SkillTargetType == TargetType.Self ||
                skillEffect.SkillTargetType == TargetType.OneButCaster ||
                skillEffect.SkillTargetType == TargetType.AllButCaster)
            {
                Log.Error("Invalid target type/side combination on skill effect {0}!", skillEffect.Id);
                return targets;
            }
        }

        // Pick one only on team or enemy
        BasePlayerController targetPlayer = null;
        // The effect's side, not the skill's, picks which player supplies candidates: Enemy means
        // the caster's opponent, Team the caster's own player.
        if (skillEffect.SkillTargetSide == TargetSideType.Enemy)
        {
            targetPlayer = source.player.opponent;
        }
        else if (skillEffect.SkillTargetSide == TargetSideType.Team)
        {
            targetPlayer = source.player;
        }
        else
        {
            Log.Error("Unsupported target side: {0}", skillEffect.SkillTargetSide);
            return targets;
        }

        // Snapshot of the candidate player's remaining units. When it is empty nothing is
        // targeted, even for Self, which otherwise does not use this list.
        var remainingUnits = targetPlayer.remainingUnits.ToList();
        if (remainingUnits.Count > 0)
        {
            switch (skillEffect.SkillTargetType)
            {
                case TargetType.Self:
                    targets.Add(source);
                    break;
                case TargetType.One:
                    // Single-target effects are honoured only when the effect's side matches the
                    // skill's reach side. Otherwise an error is logged and no target is added.
                    if (skillEffect.SkillTargetSide == TargetSideType.Team &&
                        _skill.SkillReachTargetSide == skillEffect.SkillTargetSide)
                    {
                        // An already chosen primary is reused only while alive. If it has died
                        // since, this effect gets no target rather than a new pick.
                        if (playerPrimaryTarget != null)
                        {
                            if (playerPrimaryTarget.model.CurrentHP > 0)
                            {
                                targets.Add(playerPrimaryTarget);
                            }
                        }
                        else if (destination.model.CurrentHP > 0)
                        {
                            // The command's destination is the first choice when alive, and it
                            // becomes the remembered primary for the following effects.
                            playerPrimaryTarget = destination;
                            targets.Add(destination);
                        }
                        else
                        {
                            // Get random number to pick one in all the targets
                            var index = UnityEngine.Random.Range(0, remainingUnits.Count());
                            // The destination is dead, so a random remaining unit stands in for
                            // it. Random.Range with int bounds excludes the maximum, so with 3
                            // remaining units the index is 0, 1 or 2.
                            playerPrimaryTarget = remainingUnits[index];
                            targets.Add(remainingUnits[index]);
                        }
                    }
                    else if (skillEffect.SkillTargetSide == TargetSideType.Enemy &&
                             _skill.SkillReachTargetSide == skillEffect.SkillTargetSide)
                    {
                        // Enemy-side counterpart of the branch above. It tracks
                        // opponentPrimaryTarget separately, so one group can hold an ally primary
                        // and an enemy primary at once.
                        if (opponentPrimaryTarget != null)
                        {
                            if (opponentPrimaryTarget.model.CurrentHP > 0)
                            {
                                targets.Add(opponentPrimaryTarget);
                            }
                        }
                        else if (destination.model.CurrentHP > 0)
                        {
                            opponentPrimaryTarget = destination;
                            targets.Add(destination);
                        }
                        else
                        {
                            var index = UnityEngine.Random.Range(0, remainingUnits.Count());
                            opponentPrimaryTarget = remainingUnits[index];
                            targets.Add(remainingUnits[index]);
                        }
                    }
                    else
                    {
                        Log.Error("Invalid target type/side combination on skill {0} effect {1}!", _skill.Id,
                            skillEffect.Id);
                    }
                    break;
                // Takes every unit in the snapshot, with no hit-point check made here.
                case TargetType.All:
                    foreach (var unit in remainingUnits)
                    {
                        targets.Add(unit);
                    }
                    break;
                case TargetType.OneButCaster:
                    // Only targets an ally other than the caster
                    if (skillEffect.SkillTargetSide == TargetSideType.Team &&
                        _skill.SkillReachTargetType == skillEffect.SkillTargetType &&
                        source.player == destination.player)
                    {
                        if (source != destination && skillEffect.SkillTargetSide == TargetSideType.Team)
                        {
                            playerPrimaryTarget = destination;
                            targets.Add(destination);
                        }
                        else if (source != destination && skillEffect.SkillTargetSide == TargetSideType.Enemy)
                        {
                            opponentPrimaryTarget = destination;
                            targets.Add(destination);
                        }
                        else
                        {
                            Log.Error("Source cannot be destination on one but caster skill effects!");
                        }
                    }
                    else
                    {
                        Log.Error("Invalid target type/side combination on skill {0} effect {1}!", _skill.Id,
                            skillEffect.Id);
                    }
                    break;
                // Every unit in the snapshot except the command's destination. If the destination
                // belongs to the other player, all of them are taken.
                case TargetType.AllButTarget:
                    foreach (var unit in remainingUnits)
                    {
                        if (unit != destination)
                        {
                            targets.Add(unit);
                        }
                    }
                    break;
                case TargetType.AllButCaster:
                    // Valid only on the Team side. It walks source.player.remainingUnits directly
                    // instead of the snapshot and skips the caster, so a caster with no allies
                    // left yields an empty list.
                    if (skillEffect.SkillTargetSide == TargetSideType.Team)
                    {
                        foreach (var unit in source.player.remainingUnits)
                        {
                            if (unit != source)
                            {
                                targets.Add(unit);
                            }
                        }
                    }
                    else
                    {
                        Log.Error("Invalid target type/side combination on skill {0} effect {1}!", _skill.Id,
                            skillEffect.Id);
                    }
                    break;
                // Unknown target types are logged and contribute no units.
                default:
                    Log.Error("Unsupported skill target type: {0}", skillEffect.SkillTargetType);
                    break;
            }
        }

        return targets;
    }

    /// <summary>
    /// Returns at once; the outcome is only seen through callback. The coroutine form below is what
    /// a caller can yield on to wait.
    /// </summary>
    protected void CastSkill(Action<Exception> callback)
    {
        context.StartCoroutine(CastSkillCoroutine(callback));
    }

    /// <summary>
    /// Turns UnitController.CastSkill's callback into a coroutine. The flag is polled once per
    /// frame, so a caller doing yield return on this coroutine resumes only after the cast has
    /// reported. The error is logged here and also passed on; callback may be null.
    /// </summary>
    protected IEnumerator CastSkillCoroutine(Action<Exception> callback)
    {
        if (verbose)
        {
            Log.Info("Player {0} unit {1} start casting skill {2}...", source.player.index, source.index, _skill.Id);
        }

        Exception error = null;
        Boolean done = false;

        source.CastSkill(_skill, (e) =>
        {
            error = e;
            done = true;
        });

        while (!done)
        {
            yield return null;
        }

        if (error != null)
        {
            Log.Error("Player {0} unit {1} an error occured while casting skill {2}: {3}", source.player.index,
                source.index, _skill.Id, error);
        }
        else
        {
            if (verbose)
            {
                Log.Info("Player {0} unit {1} done casting skill {2}.", source.player.index, source.index, _skill.Id);
            }
        }

        if (callback != null)
        {
            callback(error);
        }
    }

    protected void TriggerSkill(Action<Exception> callback)
    {
        context.StartCoroutine(TriggerSkillCoroutine(callback));
    }

    protected IEnumerator TriggerSkillCoroutine(Action<Exception> callback)
    {
        // Unity resumes this coroutine only after the nested one finishes, and the melee or range
        // coroutine calls callback itself. Any other reach type reports an Exception to callback
        // without moving the caster.
        switch (_skill.SkillReachType)
        {
            case SkillReachType.Melee:
                yield return context.StartCoroutine(TriggerMeleeSkillCoroutine(callback));
                break;
            case SkillReachType.Range:
                yield return context.StartCoroutine(TriggerRangeSkillCoroutine(callback));
                break;
            default:
                if (callback != null)
                {
                    callback(new Exception("Unsupported reach type: " + _skill.SkillReachType));
                }
                break;
        }
    }

    /// <summary>
    /// Sorts effects by comparing them with the skill's own reach. Target effects match both reach
    /// side and reach type; destination-side effects match the side but not the type; source-side
    /// effects are the rest. Example: a skill reaching Enemy/One with effects A (Enemy, One), B
    /// (Enemy, All) and C (Team, Self) gives target {A}, destination side {B} and source side {C}.
    /// </summary>
    private void ExpandSkill(out IEnumerable<GameSkillEffectModel> targetEffects,
        out IEnumerable<GameSkillEffectModel> destinationSideEffects,
        out IEnumerable<GameSkillEffectModel> sourceSideEffects)
    {
        // Split the skill effects into target, destination side and source side effects
        targetEffects = _skill.SkillEffects.Where(e =>
            e.SkillTargetSide == _skill.SkillReachTargetSide && e.SkillTargetType == _skill.SkillReachTargetType);
        destinationSideEffects = _skill.SkillEffects.Except(targetEffects).Where(e =>
            e.SkillTargetSide == _skill.SkillReachTargetSide);
        sourceSideEffects = _skill.SkillEffects.Except(targetEffects.Concat(destinationSideEffects));
    }

    /// <summary>
    /// Builds, for one group of effects, a map from each targeted unit to fresh SkillEffect
    /// instances made for that unit. Primary-target tracking restarts from null on every call, so
    /// FetchTargets' same-unit rule holds within one group but not across the three groups.
    /// </summary>
    private IDictionary<UnitController, ICollection<SkillEffect>> ExpandUnitEffects(
        IEnumerable<GameSkillEffectModel> skillEffects)
    {
        var unitEffects = new Dictionary<UnitController, ICollection<SkillEffect>>();

        UnitController playerPrimaryTarget = null;
        UnitController opponentPrimaryTarget = null;

        // Build the matrix of skill => units
        foreach (var effect in skillEffects)
        {
            var targets = FetchTargets(effect, ref playerPrimaryTarget, ref opponentPrimaryTarget);

            foreach (var target in targets)
            {
                ICollection<SkillEffect> effects = null;
                // A unit hit by several effects collects them all in one list, in effect order, so
                // it receives them together in a single ReceiveSkill call.
                if (!unitEffects.TryGetValue(target, out effects))
                {
                    effects = new LinkedList<SkillEffect>();
                    unitEffects[target] = effects;
                }

                // Create a new instance of effects for each unit
                var sfx = SkillEffectFactory.CreateSkillEffect(effect, _skill, source, target, _bonusFactor,
                    _randomFactor);
                // A null factory result is skipped, but the unit's entry already exists. The unit
                // therefore still counts as a target and can be sent an empty collection.
                if (sfx != null)
                {
                    effects.Add(sfx);
                }
            }
        }

        return unitEffects;
    }

    protected void TriggerMeleeSkill(Action<Exception> callback)
    {
        context.StartCoroutine(TriggerMeleeSkillCoroutine(callback));
    }

    /// <summary>
    /// Melee order: walk to each main target in turn and hit it on arrival, then start retreating
    /// from the last one. During the retreat, wait for all hit replies and send destination-side
    /// effects. Once the caster is back, send source-side effects. Finally wait for every reply and
    /// report a single error.
    /// </summary>
    protected IEnumerator TriggerMeleeSkillCoroutine(Action<Exception> callback)
    {
        if (verbose)
        {
            Log.Info("Player {0} unit {1} start triggering melee skill {2}...", source.player.index, source.index,
                _skill.Id);
        }

        Exception error = null;

        IEnumerable<GameSkillEffectModel> targetEffects;
        IEnumerable<GameSkillEffectModel> destinationSideEffects;
        IEnumerable<GameSkillEffectModel> sourceSideEffects;

        ExpandSkill(out targetEffects, out destinationSideEffects, out sourceSideEffects);

        var unitTargetEffects = ExpandUnitEffects(targetEffects);

        // For each target, reach, apply effects and retreat
        int unitTargetEffectSentCount = 0;
        // Issued counts main-target deliveries handed out and sent counts their replies; the code
        // after the loop waits until the two match.
        int unitTargetEffectIssuedCount = 0;
        // Also records whether any target was reached, which decides whether a retreat happens at
        // all.
        UnitController previousTarget = null;
        foreach (var unitEffects in unitTargetEffects)
        {
            var target = unitEffects.Key;
            var effects = unitEffects.Value;

            // One skill can have possibly multiple skill effects but one target
            // First source reach the first target
            if (previousTarget == null)
            {
                // The first hop starts from the caster's own position. Later hops use the two-unit
                // overload to move from the last target to the next.
                yield return context.StartCoroutine(MeleeReachTargetCoroutine(target, (e) => { error = e; }));
            }
            else
            {
                // Move the unit from the previous target to the next one
                yield return context.StartCoroutine(
                    MeleeReachTargetCoroutine(previousTarget, target, (e) => { error = e; }));
            }

            // A failed move stops visiting. The retreat still runs from the last target actually
            // reached, or is skipped if none was reached.
            if (error != null)
            {
                break;
            }

            previousTarget = target;

            // Last unit or local player must send killing blow
            if (primaryPlayer.remainingUnits.Count() == 1 || primaryPlayer.Local)
            {
                // On a predicted kill, the coroutine waits for the killing blow to finish before
                // moving on. It counts that blow as both issued and sent, and continue skips the
                // ordinary send.
                if (target.CheckKill(effects))
                {
                    // Send a killing blow
                    yield return context.StartCoroutine(
                        ReceiveKillingBlowCoroutine(target, effects, (e) => { error = e; }));

                    ++unitTargetEffectSentCount;
                    ++unitTargetEffectIssuedCount;

                    if (error != null)
                    {
                        break;
                    }
                    continue;
                }
            }

            {
                // Send skill effect
                ++unitTargetEffectIssuedCount;
                // Ordinary hits are not awaited: the caster moves on while the reply is pending,
                // and the reply only raises the sent count. Example: three targets with no kills
                // leave issued at 3, while sent climbs from 0 to 3 as replies arrive.
                ReceiveSkill(target, effects, (e) =>
                {
                    if (e != null)
                    {
                        error = e;
                    }
                    ++unitTargetEffectSentCount;
                });
            }

            // Only a failure already reported by a reply stops the loop. A later failure is still
            // caught in error and surfaces at the end.
            if (error != null)
            {
                break;
            }
        }

        bool retreatDone = false;
        // Make the unit retreat only if we have hit someone
        if (previousTarget != null)
        {
            // The retreat is started without waiting. Main-target replies and destination-side
            // effects overlap with the walk back, and retreatDone is checked later.
            MeleeRetreat(previousTarget, (e) =>
            {
                if (e != null)
                {
                    error = e;
                }
                retreatDone = true;
            });
        }
        else
        {
            retreatDone = true;
        }

        // Wait for all units to have send response
        while (unitTargetEffectSentCount < unitTargetEffectIssuedCount)
        {
            yield return null;
        }

        // Built only after every main-target reply has arrived, so FetchTargets sees hit points
        // and remaining units as they stand after the main hits.
        var destinationUnitSideEffects = ExpandUnitEffects(destinationSideEffects);

        // Send destination side effects while fetching back
        int destinationUnitSideEffectSentCount = 0;
        foreach (var unitEffects in destinationUnitSideEffects)
        {
            var target = unitEffects.Key;
            var effects = unitEffects.Value;

            ReceiveSkill(target, effects, (e) =>
            {
                if (e != null)
                {
                    error = e;
                }
                ++destinationUnitSideEffectSentCount;
            });
        }

        // Source-side effects wait until the caster has finished retreating.
        while (!retreatDone)
        {
            yield return null;
        }

        // Prepared after the retreat, so targeting on this group also sees the state left by all
        // earlier hits.
        var sourceUnitSideEffects = ExpandUnitEffects(sourceSideEffects);

        // Local effects on source happen after coming back
        int sourceUnitSideEffectSentCount = 0;
        foreach (var unitEffects in sourceUnitSideEffects)
        {
            var target = unitEffects.Key;
            var effects = unitEffects.Value;

            ReceiveSkill(target, effects, (e) =>
            {
                if (e != null)
                {
                    error = e;
                }
                ++sourceUnitSideEffectSentCount;
            });
        }

        // Waits for replies from both side groups. The targets are map sizes, so an empty group
        // needs no reply.
        while (destinationUnitSideEffectSentCount < destinationUnitSideEffects.Count ||
               sourceUnitSideEffectSentCount < sourceUnitSideEffects.Count)
        {
            yield return null;
        }

        // All replies share one error variable, so only the last failure reported is logged and
        // passed to callback.
        if (error != null)
        {
            Log.Error("Player {0} unit {1} an error occured while triggering melee skill {2}: {3}",
                source.player.index, source.index, _skill.Id, error);
        }
        else
        {
            if (verbose)
            {
                Log.Info("Player {0} unit {1} done triggering melee skill {2}.", source.player.index, source.index,
                    _skill.Id);
            }
        }

        if (callback != null)
        {
            callback(error);
        }
    }

    protected void TriggerRangeSkill(Action<Exception> callback)
    {
        context.StartCoroutine(TriggerRangeSkillCoroutine(callback));
    }

    /// <summary>
    /// Range order: reach the first main target once, send every main-target effect together and
    /// wait for all replies, then send destination-side effects. Next, retreat from the first
    /// target, wait for the destination-side replies, and finally send and wait for source-side
    /// effects.
    /// </summary>
    protected IEnumerator TriggerRangeSkillCoroutine(Action<Exception> callback)
    {
        if (verbose)
        {
            Log.Info("Player {0} unit {1} start trigering range skill {2}...", source.player.index, source.index,
                _skill.Id);
        }

        Exception error = null;

        IEnumerable<GameSkillEffectModel> targetEffects;
        IEnumerable<GameSkillEffectModel> destinationSideEffects;
        IEnumerable<GameSkillEffectModel> sourceSideEffects;

        ExpandSkill(out targetEffects, out destinationSideEffects, out sourceSideEffects);

        var unitTargetEffects = ExpandUnitEffects(targetEffects);

        // The first key of the map is the aim point. With no main targets the caster neither
        // reaches nor retreats, yet the side effects are still sent.
        UnitController firstTarget = unitTargetEffects.Count > 0 ? unitTargetEffects.First().Key : null;

        if (firstTarget != null)
        {
            // Once reached the first target, fire at the others
            yield return context.StartCoroutine(RangeReachTargetCoroutine(firstTarget, (e) => { error = e; }));

            // A failed reach ends the skill at once. Callback gets the error without the
            // end-of-skill log line, and no effect group is sent.
            if (error != null)
            {
                if (callback != null)
                {
                    callback(error);
                }
                yield break;
            }
        }

        // Send to all units no matter
        int unitTargetEffectSentCount = 0;
        // Unlike melee there is no killing-blow path; every main target goes through ReceiveSkill
        // at the same time.
        foreach (var unitEffects in unitTargetEffects)
        {
            var target = unitEffects.Key;
            var effects = unitEffects.Value;

            ReceiveSkill(target, effects, (e) =>
            {
                if (e != null)
                {
                    error = e;
                }
                ++unitTargetEffectSentCount;
            });
        }

        while (unitTargetEffectSentCount < unitTargetEffects.Count)
        {
            yield return null;
        }

        // Built only after all main-target replies are in, so its targeting sees their results.
        var destinationUnitSideEffects = ExpandUnitEffects(destinationSideEffects);

        // Also send to all units the destination side effects
        int destinationUnitSideEffectSentCount = 0;
        foreach (var unitEffects in destinationUnitSideEffects)
        {
            var target = unitEffects.Key;
            var effects = unitEffects.Value;

            ReceiveSkill(target, effects, (e) =>
            {
                if (e != null)
                {
                    error = e;
                }
                ++destinationUnitSideEffectSentCount;
            });
        }

        // Fetch back towards the first unit
        if (firstTarget != null)
        {
            // Here the retreat is awaited, so destination-side replies overlap only with the walk
            // back.
            yield return
                context.StartCoroutine(RangeRetreatCoroutine(firstTarget, (e) =>
                {
                    if (e != null)
                    {
                        error = e;
                    }
                }));
        }

        // Wait for back and until enemies have ended their work
        while (destinationUnitSideEffectSentCount < destinationUnitSideEffects.Count)
        {
            yield return null;
        }

        // Prepared and sent only after the caster is back and all destination-side replies have
        // arrived.
        var sourceUnitSideEffects = ExpandUnitEffects(sourceSideEffects);

        // Local source unit side effects happen at the end
        int sourceUnitSideEffectSentCount = 0;
        foreach (var unitEffects in sourceUnitSideEffects)
        {
            var target = unitEffects.Key;
            var effects = unitEffects.Value;

            ReceiveSkill(target, effects, (e) =>
            {
                if (e != null)
                {
                    error = e;
                }
                ++sourceUnitSideEffectSentCount;
            });
        }

        while (sourceUnitSideEffectSentCount < sourceUnitSideEffects.Count)
        {
            yield return null;
        }

        // As in melee, the last failure reported wins.
        if (error != null)
        {
            Log.Error("Player {0} unit {1} an error occured while trigerring range skill {2}: {3}",
                source.player.index, source.index, _skill.Id, error);
        }
        else
        {
            if (verbose)
            {
                Log.Info("Player {0} unit {1} done trigerring range skill {2}.", source.player.index, source.index,
                    _skill.Id);
            }
        }

        if (callback != null)
        {
            callback(error);
        }
    }

    /// <summary>
    /// Starts the single-target reach without waiting. The melee trigger uses the coroutine form so
    /// it can yield until arrival.
    /// </summary>
    private void MeleeReachTarget(UnitController target, Action<Exception> callback)
    {
        context.StartCoroutine(MeleeReachTargetCoroutine(target, callback));
    }

    /// <summary>
    /// Wraps source.MeleeReachTarget in a coroutine that resumes once per frame until the unit
    /// reports, then logs and forwards the error.
    /// </summary>
    private IEnumerator MeleeReachTargetCoroutine(UnitController target, Action<Exception> callback)
    {
        if (verbose)
        {
            Log.Info("Player {0} unit {1} start melee reaching target player {2} unit {3}...",
                source.player.index, source.index, target.player.index, target.index);
        }

        Exception error = null;
        Boolean done = false;

        source.MeleeReachTarget(_skill, target, (e) =>
        {
            error = e;
            done = true;
        });

        while (!done)
        {
            yield return null;
        }

        if (error != null)
        {
            Log.Error("Player {0} unit {1} an error occured while melee reaching " +
                      "target player {2} unit {3}: {4}", source.player.index, source.index,
                target.player.index, target.index, error);
        }
        else
        {
            if (verbose)
            {
                Log.Info("Player {0} unit {1} done melee reaching target player {2} unit {3}.",
                    source.player.index, source.index, target.player.index, target.index);
            }
        }

        if (callback != null)
        {
            callback(error);
        }
    }

    private void MeleeReachTarget(UnitController from, UnitController to, Action<Exception> callback)
    {
        context.StartCoroutine(MeleeReachTargetCoroutine(from, to, callback));
    }

    /// <summary>
    /// Two-unit form: moves the caster from one target to another. The melee loop uses it for every
    /// hop after the first.
    /// </summary>
    private IEnumerator MeleeReachTargetCoroutine(UnitController from, UnitController to, Action<Exception> callback)
    {
        if (verbose)
        {
            Log.Info(
                "Player {0} unit {1} start melee reaching target from player {2} unit {3} to player {4} unit {5}...",
                source.player.index, source.index, from.player.index, from.index, to.player.index, to.index);
        }

        Exception error = null;
        Boolean done = false;

        source.MeleeReachTarget(_skill, from, to, (e) =>
        {
            error = e;
            done = true;
        });

        while (!done)
        {
            yield return null;
        }

        if (error != null)
        {
            Log.Error("Player {0} unit {1} an error occured while melee reaching " +
                      "from player {2} unit {3} to player {4} unit {5}: {6}",
                source.player.index, source.index, from.player.index, from.index, to.player.index, to.index, error);
        }
        else
        {
            if (verbose)
            {
                Log.Info("Player {0} unit {1} done melee reaching from player {2} unit {3} to player {4} unit {5}.",
                    source.player.index, source.index, from.player.index, from.index, to.player.index, to.index);
            }
        }

        if (callback != null)
        {
            callback(error);
        }
    }

    protected void MeleeRetreat(UnitController target, Action<Exception> callback)
    {
        context.StartCoroutine(MeleeRetreatCoroutine(target, callback));
    }

    /// <summary>
    /// Wraps source.RetreatMelee in the same polling pattern. The melee trigger calls the
    /// non-waiting form and watches its callback instead.
    /// </summary>
    private IEnumerator MeleeRetreatCoroutine(UnitController target, Action<Exception> callback)
    {
        if (verbose)
        {
            Log.Info("Player {0} unit {1} start retreating from player {2} unit {3}...",
                source.player.index, source.index, target.player.index, target.index);
        }

        Exception error = null;
        Boolean done = false;

        source.RetreatMelee(_skill, target, (e) =>
        {
            error = e;
            done = true;
        });

        while (!done)
        {
            yield return null;
        }

        if (error != null)
        {
            Log.Error("Player {0} unit {1} an error occured while melee retreating " +
                      "from player {2} unit {3}: {4}", source.player.index, source.index,
                target.player.index, target.index, error);
        }
        else
        {
            if (verbose)
            {
                Log.Info("Player {0} unit {1} done melee retreating " +
                         "from player {2} unit {3}.", source.player.index, source.index,
                    target.player.index, target.index);
            }
        }

        if (callback != null)
        {
            callback(error);
        }
    }

    private void RangeReachTarget(UnitController target, Action<Exception> callback)
    {
        context.StartCoroutine(RangeReachTargetCoroutine(target, callback));
    }

    /// <summary>
    /// Wraps source.RangeReachTarget. The range trigger waits on it and aborts the whole skill on
    /// error.
    /// </summary>
    private IEnumerator RangeReachTargetCoroutine(UnitController target, Action<Exception> callback)
    {
        if (verbose)
        {
            Log.Info("Player {0} unit {1} start range reaching target player {2} unit {3}...",
                source.player.index, source.index, target.player.index, target.index);
        }

        Exception error = null;
        Boolean done = false;

        source.RangeReachTarget(_skill, target, (e) =>
        {
            error = e;
            done = true;
        });

        while (!done)
        {
            yield return null;
        }

        if (error != null)
        {
            Log.Error("Player {0} unit {1} an error occured while range reaching " +
                      "target player {2} unit {3}: {4}", source.player.index, source.index,
                target.player.index, target.index, error);
        }
        else
        {
            if (verbose)
            {
                Log.Info("Player {0} unit {1} done range reaching target player {2} unit {3}.",
                    source.player.index, source.index, target.player.index, target.index);
            }
        }

        if (callback != null)
        {
            callback(error);
        }
    }

    protected void RangeRetreat(UnitController target, Action<Exception> callback)
    {
        context.StartCoroutine(RangeRetreatCoroutine(target, callback));
    }

    /// <summary>
    /// Wraps source.RetreatRange. The range trigger waits on it after sending destination-side
    /// effects.
    /// </summary>
    private IEnumerator RangeRetreatCoroutine(UnitController target, Action<Exception> callback)
    {
        if (verbose)
        {
            Log.Info("Player {0} unit {1} start range retreating from player {2} unit {3}...",
                source.player.index, source.index, target.player.index, target.index);
        }

        Exception error = null;
        Boolean done = false;

        source.RetreatRange(_skill, target, (e) =>
        {
            error = e;
            done = true;
        });

        while (!done)
        {
            yield return null;
        }

        if (error != null)
        {
            Log.Error("Player {0} unit {1} an error occured while range retreating " +
                      "from player {2} unit {3}: {4}", source.player.index, source.index,
                target.player.index, target.index, error);
        }
        else
        {
            if (verbose)
            {
                Log.Info("Player {0} unit {1} done range retreating from player {2} unit {3}.",
                    source.player.index, source.index, target.player.index, target.index);
            }
        }

        if (callback != null)
        {
            callback(error);
        }
    }

    /// <summary>
    /// Starts delivery without waiting. The trigger coroutines count replies in their callbacks to
    /// learn when all have arrived.
    /// </summary>
    protected void ReceiveSkill(UnitController target, IEnumerable<SkillEffect> effects, Action<Exception> callback)
    {
        context.StartCoroutine(ReceiveSkillCoroutine(target, effects, callback));
    }

    /// <summary>
    /// Asks the target to apply the effects from this caster and skill. Unlike the movement
    /// wrappers, it logs nothing and leaves reporting to the trigger coroutine.
    /// </summary>
    protected IEnumerator ReceiveSkillCoroutine(UnitController target, IEnumerable<SkillEffect> effects,
        Action<Exception> callback)
    {
        Exception error = null;
        Boolean done = false;

        target.ReceiveSkill(source, _skill, effects, (e) =>
        {
            error = e;
            done = true;
        });

        while (!done)
        {
            yield return null;
        }

        if (callback != null)
        {
            callback(error);
        }
    }

    protected void ReceiveKillingBlow(UnitController target, IEnumerable<SkillEffect> effects, Action<Exception> callback)
    {
        context.StartCoroutine(ReceiveKillingBlowCoroutine(target, effects, callback));
    }

    /// <summary>
    /// Same pattern for a hit that CheckKill judged lethal, routed to the target's
    /// ReceiveKillingBlow instead of ReceiveSkill.
    /// </summary>
    protected IEnumerator ReceiveKillingBlowCoroutine(UnitController target, IEnumerable<SkillEffect> effects, Action<Exception> callback)
    {
        Exception error = null;
        Boolean done = false;

        target.ReceiveKillingBlow(source, _skill, effects, (e) =>
        {
            error = e;
            done = true;
        });

        while (!done)
        {
            yield return null;
        }

        if (callback != null)
        {
            callback(error);
        }
    }
}
