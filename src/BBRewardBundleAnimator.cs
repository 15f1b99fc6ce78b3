/*
 * Plays a reward bundle's reveal in two coroutine phases. Setup optionally merges rewards and
 * sorts them by display order, with zero last. It creates a collect animation for gold, gems and
 * positive XP, then waits until every one reports ready; rewards without an animation keep a null
 * slot so indices stay aligned with the sorted rewards. Play then adds each reward to the bundle
 * controller, places each animation at its reward view, and shows the animations one by one with a
 * delay. Setup must finish before Play, which reads the lists Setup builds.
 */
using BridaFen.Common.Singleton;
using GameDataModel.EnumTypes;
using LinqTools;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BBRewardBundleAnimator : MonoBehaviour
{
    [SerializeField] private BBRewardBundleController _rewardBundle;
    [SerializeField] private GameObject _rewardCollectAnimationPrefab;
    [SerializeField] private bool _combine = false;
    private IList<BaseReward> _sortedRewards;
    private IList<BBRewardCollectAnimation> _rewardCollectAnimations;
    private IList<BBRewardCollectAnimation> _sortedRewardCollectAnimations;
    [SerializeField] private float _rewardCollectDelay = 0.3f;

    public IEnumerator Setup(IList<BaseReward> rewards)
    {
        IList<BaseReward> combinedRewards = _combine ? BBRewardBundleController.CombineRewards(rewards) : rewards;
        // A displayOrder of 0 is mapped to int.MaxValue so unordered rewards follow all ordered
        // ones; e.g. orders 0, 2, 1 sort as 1, 2, 0.
        _sortedRewards = combinedRewards != null ? combinedRewards.OrderBy(r => r.displayOrder != 0 ? r.displayOrder : int.MaxValue).ToList() : null;
        if (_sortedRewards != null)
        {
            int rewardCollectAnimationReadyCount = 0;
            _rewardCollectAnimations = new List<BBRewardCollectAnimation>(_sortedRewards.Count);
            for (int i = 0; i < _sortedRewards.Count; i++)
            {
                BaseReward reward = _sortedRewards[i];
                BBRewardCollectAnimation rewardCollectAnimation = null;
                if (reward.type == BundleRewardType.GOLD || reward.type == BundleRewardType.GEMS || (reward.type == BundleRewardType.XP && reward.amount > 0))
                {
                    rewardCollectAnimation = (Instantiate(_rewardCollectAnimationPrefab) as GameObject).GetComponent<BBRewardCollectAnimation>();
                    rewardCollectAnimation.transform.parent = _rewardBundle.transform;
                    rewardCollectAnimation.Initialize(BBRewardCollectAnimation.CreateDataModel(reward), (c) =>
                    {
                        rewardCollectAnimationReadyCount++;
                    });
                }
                else
                {
                    // Rewards without an animation count as ready at once, otherwise the wait
                    // below would never end.
                    rewardCollectAnimationReadyCount++;
                }
                // Null is added as well, keeping this list index-aligned with _sortedRewards for
                // the lookups in Play.
                _rewardCollectAnimations.Add(rewardCollectAnimation);
            }

            while (rewardCollectAnimationReadyCount < _sortedRewards.Count)
            {
                yield return null;
            }

            int tmp = 0;
            // Non-XP keys come from the running counter and XP keys are int.MaxValue minus the
            // remaining count, so XP animations sort after the rest. If keys are taken in list
            // order, gold, XP, gems in a list of 3 get keys 0, int.MaxValue-2 and 2, playing gold,
            // gems, XP.
            _sortedRewardCollectAnimations = _rewardCollectAnimations.Where(r => r != null).OrderBy((BBRewardCollectAnimation r) => 
            {
                return r.model.type == BundleRewardType.XP ? int.MaxValue - (_rewardCollectAnimations.Count - tmp++) : tmp++;
            }).ToList();
        }
    }

    public IEnumerator Play(Action<BaseReward> onRewardCollected = null)
    {
        if (_sortedRewards != null)
        {
            // Wraps the bundle's AddReward so the callback also receives the reward's index, which
            // the closures below need to find the matching animation.
            Action<int, Action<BBRewardController, int>> addReward = (index, callback) =>
            {
                _rewardBundle.AddReward(_sortedRewards[index], r =>
                {
                    if (callback != null)
                        callback (r, index);
                });
            };
            
            int rewardReadyCount = 0;
            for (int i = 0; i < _sortedRewards.Count; i++)
            {
                addReward(i, (r, index) => 
                {
                    // Places the animation on the reward view it collects from and hooks the
                    // caller's per-reward notification to the moment collecting starts.
                    if (_rewardCollectAnimations[index] != null)
                    {
                        _rewardCollectAnimations[index].transform.position = r.transform.position;
                        _rewardCollectAnimations[index].model.startCollectingAction = (a) =>
                        {
                            if (onRewardCollected != null)
                                onRewardCollected(_sortedRewards[index]);
                        };
                    }
                    rewardReadyCount++;
                });
            }

            while (rewardReadyCount < _sortedRewards.Count)
            {
                yield return null;
            }

            int rewardCollectAnimationReadyCount = 0;
            for (int i = 0; i < _sortedRewardCollectAnimations.Count; i++)
            {
                // While paused the delay is skipped, so the remaining animations start in the same
                // frame.
                if (!HeavySingleton<BBFrontend>.instance.hud.pauseController.IsPaused) //Immediately finish if paused
                    yield return new WaitForSeconds(_rewardCollectDelay);
                
                if (_sortedRewardCollectAnimations[i] != null)
                {
                    _sortedRewardCollectAnimations[i].Show(c =>
                    {
                        c.Hide(() => 
                        {
                            rewardCollectAnimationReadyCount++;
                        }, true);
                    }, true);
                }
            }
            
            // Waits for every animation to show and then hide, but stops waiting as soon as the
            // game is paused.
            while (!HeavySingleton<BBFrontend>.instance.hud.pauseController.IsPaused && rewardCollectAnimationReadyCount < _sortedRewardCollectAnimations.Count)
            {
                yield return null;
            }
        }
    }
}
