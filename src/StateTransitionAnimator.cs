/*
 * Plays an animation when a state is entered or left, chosen by the state it comes from or goes
 * to. Initialize indexes the configured transitions by state and keeps any entry with no state as
 * a fallback. PlayEnter and PlayExit look up the state, fall back to that default, and then either
 * hand the callback to the animation player or run it directly.
 */
using System;
using System.Collections.Generic;

using BridaFen.Animations.Player.Base;

using UnityEngine;

[Serializable]
public class StateEnterTransition<T> {
    public string name;
    public T from;
    public string animation;
};

[Serializable]
public class StateExitTransition<T> {
    public string name;
    public T to;
    public string animation;
};

[Serializable]
public class StateTransitionAnimator<T, I, O>
    where I : StateEnterTransition<T>
    where O : StateExitTransition<T>
{
    public BaseAnimatorPlayer animationPlayer;

    public I[] enterTransitions;
    private I _defaultEnterTransition;
    private Dictionary<T, I> _enterTransitionIndex;

    public O[] exitTransitions;
    private O _defaultExitTransition;
    private Dictionary<T, O> _exitTransitionIndex;

    public void Initialize ()
    {
        _enterTransitionIndex = new Dictionary<T, I>();
        foreach (I transition in enterTransitions) {
            // An entry with a null state becomes the default, and the last such entry wins. A
            // state listed twice makes Dictionary.Add throw. For a value-type T the null test
            // never holds.
            if (transition.from == null) _defaultEnterTransition = transition;
            else _enterTransitionIndex.Add(transition.from, transition);
        }

        _exitTransitionIndex = new Dictionary<T, O>();
        foreach (O transition in exitTransitions) {
            if (transition.to == null) _defaultExitTransition = transition;
            else _exitTransitionIndex.Add(transition.to, transition);
        }
    }

    public void PlayEnter (T from, Action callback = null)
    {
        if (animationPlayer != null) {
            I transition;
            // Needs Initialize first, since the lookup uses the index it builds. A null or unknown
            // state falls back to the default.
            if (from == null || !_enterTransitionIndex.TryGetValue(from, out transition)) {
                transition = _defaultEnterTransition;
            }

            if (transition != null) {
                animationPlayer.Play(transition.animation, false, callback);
            }
            else {
                // With no matching or default transition the callback runs at once, so callers
                // continue without an animation.
                if (callback != null) callback();
            }
        }
        else {
            if (callback != null) callback();
        }
    }

    public void PlayExit (T to, Action callback = null)
    {
        if (animationPlayer != null) {
            O transition;
            if (to == null || !_exitTransitionIndex.TryGetValue(to, out transition)) {
                transition = _defaultExitTransition;
            }

            if (transition != null) {
                animationPlayer.Play(transition.animation, false, callback);
            }
            else {
                if (callback != null) callback();
            }
        }
        else {
            if (callback != null) callback();
        }
    }
};
