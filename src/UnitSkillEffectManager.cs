/*
 * Per-unit MonoBehaviour that owns the unit's skill effects in a linked list and runs every change
 * as a coroutine, signalling completion through callbacks and events. Each step starts an effect's
 * animated lifecycle call, then yields one frame at a time until that call reports back. A new
 * effect either plays its counter visual, or it first refreshes and removes equal effects, then is
 * discarded if a remaining same-type effect ranks at or above it, and is otherwise appended and
 * applied.
 */
using System;
using LinqTools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GameDataModel.EnumTypes;

public class UnitSkillEffectManager : MonoBehaviour {
    /// <summary>
    /// This is a busy flag, not a thread lock. The coroutines that append, remove or clear wait a
    /// frame at a time until it is false, then set it around their list change.
    /// </summary>
    private bool _lock;
    private LinkedList<SkillEffect> _effects = new LinkedList<SkillEffect>();


    public event Action<SkillEffect> OnSkillEffectAdded;
    public event Action<SkillEffect> OnSkillEffectRefreshed;
    public event Action<SkillEffect> OnSkillEffectRemoved;


    public IEnumerable<SkillEffect> effects { get { return _effects; } }


    public void Initialize(UnitController unit) {
        _effects.Clear();
    }


    public int ActiveCount() {
        return _effects.Count(e => !e.expired);
    }
    public int ActiveCount<T>() where T : SkillEffect {
        return _effects.Count(e => !e.expired && e is T);
    }
    public int ActiveCount(SkillEffectType type) {
        return _effects.Count(e => !e.expired && e.model != null && e.model.Type == type);
    }


    public void Add(SkillEffect item, Action callback = null) {
        StartCoroutine(AddCoroutine(item, callback));
    }
    private IEnumerator AddCoroutine(SkillEffect item, Action callback = null) {
        // Refresh counters
        HashSet<SkillEffect> effectsToRemove = new HashSet<SkillEffect>();
        int counterCount = 0;
        foreach (var effect in _effects.Where(e => item.IsCounter(e))) {
            if (effect.expired) {
                effectsToRemove.Add(effect);
            }
            counterCount++;
        }
        // If any stored effect is countered by the new item, the whole add takes the counter path:
        // the item only plays its counter visual and is never appended.
        if (counterCount > 0) {
            yield return StartCoroutine(CounterEffectCoroutine(item));
        } else {
            // Refresh equivalent skill counts; always keep better/stronger/newer
            foreach (var effect in _effects.Where(e => e.Equals(item)).ToList()) {
                if (item.CompareTo(effect) >= 0) {
                    effectsToRemove.Add(effect);
                    yield return StartCoroutine(ReapplySkillEffectCoroutine(effect, item));
                }
            }

            bool removedDone = false;
            // The do-while waits at least one frame, even if the removal finished at once.
            RemoveAll(effectsToRemove.Contains, new Action<int>(removed => { removedDone = true; }));
            do {
                yield return null;
            } while (!removedDone);

            // If a same-type effect remaining in the list ranks at or above the new item, the
            // discard visual plays and the item is not applied.
            bool discarded = false;
            foreach (var equivEffect in _effects.Where(e => item.IsEquivalent(e))) {
                // Example with shields: a new shield of capacity 300 against a remaining shield at
                // 450 health compares -1 and is discarded. Against a shield at 100 health it
                // compares 1, the loop moves on, and the new shield is applied.
                if (item.CompareTo(equivEffect) <= 0) {
                    yield return StartCoroutine(DiscardSkillEffectCoroutine(item));
                    discarded = true;
                    break;
                }
            }

            if (!discarded) {
                yield return StartCoroutine(ApplySkillEffectCoroutine(item));
            }
        }

        if (callback != null) {
            callback();
        }
    }
    private IEnumerator ApplySkillEffectCoroutine(SkillEffect item) {
        // Waiting here keeps the append from running while a clear or removal holds the lock and
        // is enumerating or changing the list.
        while (_lock) {
            yield return null;
        }
        _lock = true;
        _effects.AddLast(item);
        _lock = false;

        if (OnSkillEffectAdded != null) {
            OnSkillEffectAdded(item);
        }

        // Apply
        bool applyDone = false;
        item.Apply(this, () => { applyDone = true; });
        do {
            yield return null;
        } while (!applyDone);

        // Remove if expired
        if (item.expired) {
            bool removedDone = false;
            Remove(item, new Action<bool>(removed => { removedDone = true; }));
            do {
                yield return null;
            } while (!removedDone);
        }
    }
    private IEnumerator ReapplySkillEffectCoroutine(SkillEffect previous, SkillEffect item) {
        while (_lock) {
            yield return null;
        }

        // The refresh event carries the new item, while the stored previous effect is the one that
        // receives the new values.
        if (OnSkillEffectRefreshed != null) {
            OnSkillEffectRefreshed(item);
        }

        // Reapply
        bool reapplyDone = false;
        previous.Reapply(this, item, () => { reapplyDone = true; });
        do {
            yield return null;
        } while (!reapplyDone);

        // Remove if expired
        if (previous.expired) {
            bool removedDone = false;
            Remove(previous, new Action<bool>(removed => { removedDone = true; }));
            do {
                yield return null;
            } while (!removedDone);
        }
    }
    private IEnumerator CounterEffectCoroutine(SkillEffect item) {
        // Call counter
        bool done = false;
        item.Counter(this, () => { done = true; });
        do {
            yield return null;
        } while (!done);
    }
    private IEnumerator DiscardSkillEffectCoroutine(SkillEffect item) {
        // Call discard
        bool done = false;
        item.Discard(this, () => { done = true; });
        do {
            yield return null;
        } while (!done);
    }


    /// <summary>
    /// The callback receives the number of matching effects that were still in the list when their
    /// removal reached it. For example, three matches with one already taken out by another
    /// coroutine report 2.
    /// </summary>
    public void RemoveAll(Func<SkillEffect, bool> predicate, Action<int> callback = null) {
        StartCoroutine(RemoveAllCoroutine(predicate, callback));
    }
    private IEnumerator RemoveAllCoroutine(Func<SkillEffect, bool> predicate, Action<int> callback) {
        int removedCount = 0;
        int actuallyRemoved = 0;
        var toRemove = _effects.Where(predicate).ToList();
        foreach (var effect in toRemove) {
            // Removals start one per frame and then run side by side; the two counters track how
            // many have finished and how many actually found their entry.
            Remove(effect, removed => {
                if (removed) { actuallyRemoved++; }
                removedCount++;
            });
            yield return null;
        }
        int toRemoveCount = toRemove.Count();
        do {
            yield return null;
        } while (removedCount < toRemoveCount);
        if (callback != null) {
            callback(actuallyRemoved);
        }
    }
    public void Remove(SkillEffect item, Action<bool> callback = null) {
        StartCoroutine(RemoveCoroutine(item, callback));
    }
    private IEnumerator RemoveCoroutine(SkillEffect item, Action<bool> callback) {
        bool done = false;
        // The effect's own teardown and visual run first, and only afterwards does the entry leave
        // the list under the lock. OnSkillEffectRemoved then fires a second time, after the one
        // raised inside RemoveEffect, even when the entry was already gone and removed is false.
        RemoveEffect(item, () => { done = true; });

        while (!done || _lock) {
            yield return null;
        }

        _lock = true;
        bool removed = _effects.Remove(item);
        if (OnSkillEffectRemoved != null) {
            OnSkillEffectRemoved(item);
        }
        if (callback != null) {
            callback(removed);
        }
        _lock = false;
    }

    public void Clear(Action callback = null) {
        StartCoroutine(ClearCoroutine(callback));
    }
    private IEnumerator ClearCoroutine(Action callback) {
        while (_lock) {
            yield return null;
        }
        // The lock is held for the whole clear, so appends and removals wait, and _effects.Count
        // stays equal to the number of teardowns started.
        _lock = true;

        int effectRemovedCount = 0;
        foreach (var effect in _effects) {
            RemoveEffect(effect, () => { effectRemovedCount++; });
            yield return null;
        }
        while (effectRemovedCount < _effects.Count) {
            yield return null;
        }

        _effects.Clear();

        if (callback != null) {
            callback();
        }

        _lock = false;
    }

    /// <summary>
    /// Runs the effect's Remove lifecycle and raises the removed event, but leaves the list itself
    /// to the caller.
    /// </summary>
    private void RemoveEffect(SkillEffect effect, Action callback = null) {
        // Remove
        effect.Remove(this, () => {
            if (OnSkillEffectRemoved != null) {
                OnSkillEffectRemoved(effect);
            }
            if (callback != null) {
                callback();
            }
        });
    }

    public void ClearExpired(Action callback = null) {
        StartCoroutine(ClearExpiredCoroutine(callback));
    }
    private IEnumerator ClearExpiredCoroutine(Action callback) {
        bool removeDone = false;
        RemoveAll(e => { return e.expired; }, removedCount => { removeDone = true; });
        do {
            yield return null;
        } while (!removeDone);
        if (callback != null) {
            callback();
        }
    }

    private IEnumerator TickCoroutine(Action<SkillEffect, Action<SkillEffect>> tickAction, Action callback) {
        HashSet<SkillEffect> effectsToRemove = new HashSet<SkillEffect>();
        int effectCount = 0;
        // The snapshot guards against effects being added or removed while ticks are yielding.
        // Each tick starts one frame apart and is counted as it reports back.
        var snapshot = new List<SkillEffect>(_effects);
        foreach (var effect in snapshot) {
            tickAction(effect, e => {
                // Expiry is checked after the tick, so an effect that ends on this tick is
                // gathered and removed in a single RemoveAll before the callback runs.
                if (e.expired) {
                    effectsToRemove.Add(e);
                }
            effectCount++;
            });
            yield return null;
        }
        while (effectCount < snapshot.Count) {
            yield return null;
        }
        RemoveAll(effectsToRemove.Contains, removedCount => {
            if (callback != null) {
                callback();
            }
        });
    }

    public void BeginRoundTick(Action callback = null) {
        StartCoroutine(TickCoroutine(BeginRoundTickSkillEffect, callback));
    }
    /// <summary>
    /// Effects that are already expired skip the tick but still report back, so the count in
    /// TickCoroutine still reaches the snapshot size and they are removed with the rest.
    /// </summary>
    private void BeginRoundTickSkillEffect(SkillEffect effect, Action<SkillEffect> callback) {
        if (!effect.expired) {
            effect.BeginRoundTick(() => {
                callback(effect);
            });
        } else {
            callback(effect);
        }
    }
    public void EndRoundTick(Action callback = null) {
        StartCoroutine(TickCoroutine(EndRoundTickSkillEffect, callback));
    }
    private void EndRoundTickSkillEffect(SkillEffect effect, Action<SkillEffect> callback) {
        if (!effect.expired) {
            effect.EndRoundTick(() => {
                callback(effect);
            });
        } else {
            callback(effect);
        }
    }
    public void BeginActionTick(Action callback = null) {
        StartCoroutine(TickCoroutine(BeginActionTickSkillEffect, callback));
    }
    private void BeginActionTickSkillEffect(SkillEffect effect, Action<SkillEffect> callback) {
        if (!effect.expired) {
            effect.BeginActionTick(() => {
                callback(effect);
            });
        } else {
            callback(effect);
        }
    }
    public void EndActionTick(Action callback = null) {
        StartCoroutine(TickCoroutine(EndActionTickSkillEffect, callback));
    }
    /// <summary>
    /// This has the same shape as the other three tick handlers; only the counter raised on the
    /// effect differs.
    /// </summary>
    private void EndActionTickSkillEffect(SkillEffect effect, Action<SkillEffect> callback) {
        if (!effect.expired) {
            effect.EndActionTick(() => {
                callback(effect);
            });
        } else {
            callback(effect);
        }
    }
}
