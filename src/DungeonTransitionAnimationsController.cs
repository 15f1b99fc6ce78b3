/*
 * Plays the effect shown when a dungeon marker changes state. The locked-to-in-progress container
 * is keyed IN_PROGRESS, and the in-progress-to-completed container is keyed COMPLETED. Other
 * states have no entry, so passing them to DisplayAnimationToState throws a KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BridaFen.Animations.Player.Base;

public class DungeonTransitionAnimationsController : MonoBehaviour
{
    [SerializeField]
    private GameObject _lockedToInProgressContainer;
    [SerializeField]
    private GameObject _inProgressToCompletedContainer;

    private Dictionary<DungeonStates, GameObject> _landmarkTransitionContainers;

    private void Awake()
    {
        initDictionary();
        DisableAll();
    }

    private void initDictionary()
    {
        _landmarkTransitionContainers = new Dictionary<DungeonStates, GameObject>();
        _landmarkTransitionContainers.Add(DungeonStates.IN_PROGRESS, _lockedToInProgressContainer);
        _landmarkTransitionContainers.Add(DungeonStates.COMPLETED, _inProgressToCompletedContainer);
    }

    public void DisableAll()
    {
        foreach (GameObject landmarkTransition in _landmarkTransitionContainers.Values)
        {
            landmarkTransition.SetActive(false);
        }

    }

    /// <summary>
    /// Finds the animator player under the container, sets cb as its completion action and plays
    /// its first animation. If any of that throws, the error is logged and cb is not called.
    /// </summary>
    public void DisplayAnimationToState(DungeonStates state, Action cb)
    {
        DisableAll();
        _landmarkTransitionContainers[state].SetActive(true);

        if (state == DungeonStates.COMPLETED)
        {
            // The zone-unlock sound plays only for the completion transition.
            AudioController.PlaySFX(SFXClipType.ZoneUnlock);
        }

        try
        {
            BaseAnimatorPlayer baseAnimator = _landmarkTransitionContainers[state].GetComponentInChildren<BaseAnimatorPlayer>();
            baseAnimator.SetOnCompleteAction(cb);
            baseAnimator.PlayFirst(null);
        }
        catch (Exception e)
        {
            Debug.LogError(" The animation for " + transform.parent.parent.name + " in "
                + _landmarkTransitionContainers[state].name + " doesn't have a SpineAnimationPlayer : " + e);
        }

    }

    /// <summary>
    /// Works like the overload above, but only activates the container: no animator player is
    /// started and no callback is run.
    /// </summary>
    public void DisplayAnimationToState(DungeonStates state)
    {
        DisableAll();
        _landmarkTransitionContainers[state].SetActive(true);

        if (state == DungeonStates.COMPLETED)
        {
            AudioController.PlaySFX(SFXClipType.ZoneUnlock);
        }
    }
}
