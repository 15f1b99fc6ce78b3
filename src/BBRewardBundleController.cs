/*
 * Builds a view that lays out one reward view per reward data model, up to a capacity. Static
 * CreateDataModel overloads build that list from a gold rate, from bundle models (expanding pool
 * rewards into their pool entries) or from BaseReward objects. CombineRewards merges rewards that
 * share source, type and object id. Initialization and UpdateModel first clear the current views,
 * then instantiate, lay out and initialize a view per model entry, showing each when the bundle
 * itself is showing. They wait until every view has reported ready before calling back. Public
 * AddReward appends to the model and adds one view.
 */
using GameDataModel.EnumTypes;
using GameDataModel.Models;
using LinqTools;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BBRewardBundleController : AbstractViewController<BBRewardBundleController.DataModel>
{
    [SerializeField] private bool _animateRewards = true;
    [SerializeField] private bool _showPercentage = true;

    [SerializeField] private int _capacity;
    [SerializeField] private tk2dUILayoutContainer _layout;
    [SerializeField] private GameObject _rewardPrefab;
	private LinkedList<BBRewardController> _rewards;
	/// <summary>
	/// Used only to give each instantiated reward object a unique name.
	/// </summary>
	private int sequence = 0;
	
	public static DataModel CreateDataModel(int goldRate = 0)
	{
		// The capacity is 1 when a gold entry will be added, else 0.
		IList<BBRewardController.DataModel> rewards = new List<BBRewardController.DataModel>(goldRate > 0 ? 1 : 0);
		if (goldRate > 0)
			rewards.Add(BBRewardController.CreateDataModel(BundleRewardType.GOLD, 1, goldRate, 1.0f));
		
        return new DataModel {
			rewards = rewards
        };
    }
	
	public static DataModel CreateDataModel(IList<GameRewardBundleModel> rewards, int goldRate = 0)
	{
		// Bundle rewards with DisplayOrder 0 are dropped here, not placed last as in the
		// BaseReward overload.
		var rewardList = rewards != null ? rewards.Where(r => r.DisplayOrder != 0).OrderBy(r => r.DisplayOrder) : null;
		var listResult = new List<BBRewardController.DataModel>((goldRate > 0 ? 1 : 0) + (rewardList != null ? rewardList.Count() : 0));
		
		if (goldRate > 0)
			listResult.Add(BBRewardController.CreateDataModel(BundleRewardType.GOLD, 1, goldRate, 1.0f));
		
		if (rewardList != null)
		{
			foreach(GameRewardBundleModel bundleReward in rewardList)
			{
				// A pool reward is replaced by each entry of its pool that has a nonzero
				// DisplayOrder, in that order, each built together with the parent bundle reward.
				if (bundleReward.RewardType == BundleRewardType.POOL)
				{
					var rewardPoolModels = GameDataModel.GameDataModelController.RewardPool.GetAllModelsByPoolId(bundleReward.ObjectId);
					var rewardPoolOrderedEnumerator = rewardPoolModels.Where(poolReward => poolReward.DisplayOrder != 0).OrderBy(poolReward => poolReward.DisplayOrder);
					
					foreach(GameRewardPoolModel poolReward in rewardPoolOrderedEnumerator)
					{
						listResult.Add(BBRewardController.CreateDataModel(bundleReward, poolReward));
					}
				}
				else
				{
					listResult.Add(BBRewardController.CreateDataModel(bundleReward));
				}
			}
		}

        return new DataModel
		{
			rewards = listResult
        };
    }

    public static DataModel CreateDataModel(IList<BaseReward> rewards)
    {
        // Unlike the bundle overload, zero display orders are kept and sorted after the rest.
        IEnumerable<BaseReward> rewardList = rewards != null ? rewards.OrderBy(r => r.displayOrder != 0 ? r.displayOrder : int.MaxValue) : null;
        var listResult = new List<BBRewardController.DataModel>(rewards != null ? rewardList.Count() : 0);

        if (rewardList != null)
        {
            foreach (BaseReward bundleReward in rewardList)
            {
                listResult.Add(BBRewardController.CreateDataModel(bundleReward));
            }
        }

        return new DataModel
        {
            rewards = listResult
        };
    }

    public new DataModel model
    {
        get
        {
            return base.model;
        }

        set
        {
            base.model = value;
        }
    }

    public bool ShowPercentage
    {
        get
        {
            return _showPercentage;
        }

        set
        {
            _showPercentage = value;
        }
    }

    protected override IEnumerator InitializePrimitive()
    {
        yield return StartCoroutine(base.InitializePrimitive());

        // The list is created only here, so UpdateModel and ClearRewards depend on initialization
        // having run first.
        _rewards = new LinkedList<BBRewardController>();
		yield return StartCoroutine(UpdateModelCoroutine());
    }

    public virtual void UpdateModel(Action<BBRewardBundleController> callback = null)
    {
        StartCoroutine(UpdateModelCoroutine(callback));
    }

    private IEnumerator UpdateModelCoroutine(Action<BBRewardBundleController> callback = null)
    {
        yield return StartCoroutine(ClearRewardsCoroutine());
        // Views beyond _capacity are not created; e.g. capacity 4 with 6 model entries builds 4
        // views.
        int rewardCount = Mathf.Min(_capacity, model.rewards.Count);
        int rewardReadyCount = 0;
        Action<BBRewardController> rewardReadyCallback = (reward) =>
        {
            _rewards.AddLast(reward);
            AddView(reward);
            // While the bundle is showing or shown, a view counts as ready only after this show
            // completes; otherwise it counts at once.
            if ((state & (ViewState.Showing | ViewState.Shown)) > 0)
            {
                reward.Show(() => 
                {
                    rewardReadyCount++;
                }, true);
            }
            else
            {
                rewardReadyCount++;
            }
        };
        for (int i = 0; i < rewardCount; i++)
        {
            AddReward(model.rewards[i], rewardReadyCallback);
        }

        while (rewardReadyCount < rewardCount)
        {
            yield return null;
        }
        if (callback != null)
            callback(this);
    }

    private void ClearRewards(Action<BBRewardBundleController> callback = null)
    {
        StartCoroutine(ClearRewardsCoroutine(callback));
    }

    private IEnumerator ClearRewardsCoroutine(Action<BBRewardBundleController> callback = null)
    {
        int itemRemovedCount = 0;
        Action<BBRewardController> removeAction = (c) =>
        {
            RemoveView(c);
            _layout.RemoveLayout(c.layout);
            Destroy(c.gameObject);

            itemRemovedCount++;
        };

        // Views that are Initialized or Hidden are removed at once; the others are hidden first
        // and removed in the hide callback.
        foreach (BBRewardController controller in _rewards)
        {
            if ((controller.state & (ViewState.Initialized | ViewState.Hidden)) > 0)
            {
                removeAction(controller);
            }
            else
            {
                controller.Hide((c) =>
                {
                    removeAction(c as BBRewardController);
                }, true);
            }
        }

        // Compares against _rewards.Count because the list is cleared only after every view has
        // been removed.
        while (itemRemovedCount < _rewards.Count)
        {
            yield return null;
        }

        _rewards.Clear();
        if (callback != null)
            callback(this);
    }

    private void AddReward(BBRewardController.DataModel reward, Action<BBRewardController> callback = null)
    {
        GameObject rewardObj = Instantiate(_rewardPrefab) as GameObject;
        rewardObj.name = "Reward" + (++sequence);

        BBRewardController controller = rewardObj.GetComponent<BBRewardController>();
        // Each view's layout is added to the container as a fixed-size item, and its local z is
        // reset to 0.
        _layout.AddLayout(controller.layout, tk2dUILayoutItem.FixedSizeLayoutItem());
        controller.transform.localPosition = controller.transform.localPosition.NewZ(0);
        
        controller.ShowPercentage = _showPercentage;
        // The callback fires after initialization, and after a further show when the bundle is
        // visible, animated according to _animateRewards.
        controller.Initialize(reward, () =>
        {
            if ((state & (ViewState.Showing | ViewState.Shown)) > 0)
            {
                controller.Show(() => 
                {
                    if (callback != null)
                        callback(controller);
                }, _animateRewards);
            }
            else 
            {
                if (callback != null)
                    callback(controller);
            }
        });
    }

    public void AddReward(GameRewardBundleModel reward, Action<BBRewardController> callback = null)
    {
        var controllerDataModel = BBRewardController.CreateDataModel(reward);
        // The entry is appended to the model so a later UpdateModel rebuilds it; no capacity check
        // applies on this path.
        model.rewards.Add(controllerDataModel);
        AddReward(controllerDataModel, callback);
    }

    public void AddReward(BaseReward reward, Action<BBRewardController> callback = null)
    {
        var controllerDataModel = BBRewardController.CreateDataModel(reward);
        model.rewards.Add(controllerDataModel);
        AddReward(controllerDataModel, callback);
    }

    public static IList<BaseReward> CombineRewards(IList<BaseReward> rewards) 
    {
        if (rewards == null) return null;

        // Rewards sharing source, type and objectId form one group.
        var grouped = rewards.GroupBy(r => new { r.source, r.type, r.objectId });
        IList<BaseReward> res = new List<BaseReward>(grouped.Count());

        foreach (var g in grouped)
        {
            BaseReward reward = null;
            // A lone reward is passed through as the same object.
            if (g.Count() == 1)
            {
                reward = g.First();
            }
            else
            {
                // Duplicates are folded into a new CombinedReward: each amount is added, and
                // displayOrder takes the first nonzero value in group order. E.g. amounts 5 and 10
                // with orders 0 and 3 give amount 15 and order 3 when the new reward starts at
                // zero.
                reward = g.Aggregate(new CombinedReward { source = g.Key.source, type = g.Key.type, objectId = g.Key.objectId }, (aggregate, next) =>
                {
                    aggregate.amount += next.amount;
                    if (aggregate.displayOrder == 0) aggregate.displayOrder = next.displayOrder;
                    return aggregate;
                });
            }

            res.Add(reward);
        }

        return res;
    }

    public class DataModel : ViewModel
    {
        public IList<BBRewardController.DataModel> rewards;
    }
}
