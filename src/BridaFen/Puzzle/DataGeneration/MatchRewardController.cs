/*
 * Listens to the puzzle model and, for each resolved match that is not a scroll match and whose
 * piece count has a configured reward bundle, builds a MatchRewardItem, shows it on a pooled view
 * and records it. It then raises one gold or gems event per bundle entry. Awake binds the notifier
 * to this controller. ListenModel(true) must be called before any match arrives, and Pool must be
 * set for any animation to appear. Rewards and RewardsMatchCount grow together, so index i of one
 * belongs with index i of the other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BridaFen.Common.ObjectPool.Sync;
using BridaFen.Puzzle.Controller;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Matches;
using BridaFen.Puzzle.Model.Movements;
using BridaFen.Puzzle.Model.Notifiers;
using GameDataModel;
using Object = UnityEngine.Object;

namespace BridaFen.Puzzle.DataGeneration
{
	public class MatchRewardController : BaseMC<PuzzleMatrixModel>
	{
		[SerializeField] private MatchRewardControllerEventNotifier _notifier;
		private GameObjectSyncPool _matchRewardPool;

		private bool _listenModel;



		private List< MatchRewardItem> _rewards = new List<MatchRewardItem>();
		private List< int> _rewardsMatchCount = new List<int>();

		#region construction
		
		protected override void Awake()
		{
			base.Awake();
			_notifier = this.CheckComponent( _notifier );
			// Without this binding, every RaiseEvent on the notifier would return early with a
			// warning.
			_notifier.SetObserbable(this);
		}
		
		#endregion construction

		#region custom methods
		
		/// <summary>
		/// The flag stops a repeated true from subscribing twice and stops false from unsubscribing
		/// a callback that was never added.
		/// </summary>
		public void ListenModel( bool listen )
		{
			if( listen ) {
					if (!_listenModel) {
						myModel.Notifier.Subscribe (onPuzzleNotify);
					}
			} else if( _listenModel ) {
					myModel.Notifier.Unsubscribe( onPuzzleNotify );
			}
			_listenModel = listen;
		}
		#endregion custom methods

		#region callbacks
		private void	onPuzzleNotify( PuzzleNotificationObject notification )
		{
			switch( notification.Type )
			{
				case PuzzleNotificationType.ResolvedItem:
					onResolvedItem( notification.Match);
					break;
			}
		}
		private void onResolvedItem( MatchItem item )
		{
			// MatchHasReward checks the pattern table before the constructor indexes it directly.
			if ((item.MatchedType != MatchType.Scroll) && MatchRewardItem.MatchHasReward (item.PieceCount)) {
				MatchRewardItem reward = new MatchRewardItem (item.PieceCount);

				playAnimation (reward, item);
			
				_rewards.Add ( reward );
				_rewardsMatchCount.Add ( item.PieceCount );

				// One event is raised per bundle entry, so a bundle holding both gold and gems
				// raises two events, each carrying the same reward item.
				for( int i = 0; i < reward.Rewards.Count; i++)
				{
					switch( reward.Rewards[i].RewardType)
					{
					case GameDataModel.EnumTypes.BundleRewardType.GOLD:
						_notifier.RaiseEvent( MatchRewardNotificationType.GeneratedGold, reward);
						break;
					case GameDataModel.EnumTypes.BundleRewardType.GEMS:
						_notifier.RaiseEvent( MatchRewardNotificationType.GeneratedGems, reward);
						break;
					// Any other reward type is still recorded and animated, but it raises no
					// event.
					default:
						Log.WarningNoTrace( ">>>MatchRewardController.onResolvedItem:: Reward Type not Supported");
						break;
					}
				}
			}
		}
		#endregion callbacks
		
		#region properties
		public bool isListening { get{ return _listenModel; } }
		public List< MatchRewardItem> Rewards { get { return _rewards; } }
		public List< int> RewardsMatchCount { get { return _rewardsMatchCount; } }
		public GameObjectSyncPool Pool { get { return _matchRewardPool; } set { _matchRewardPool = value; } }
		public MatchRewardControllerEventNotifier Notifier { get{ return _notifier; } }
		#endregion properties
		
		#region helpers
		private void playAnimation( MatchRewardItem rewardItem, MatchItem matchItem )
		{	
			// With no pool set, no view is shown, but the reward is still stored and its events
			// are still raised.
			if( _matchRewardPool != null )
			{
				MatchRewardViewController mrViewController = _matchRewardPool.GetObject().FindComponent<MatchRewardViewController>();
				mrViewController.SetParentPool ( _matchRewardPool );
				// The view is placed at the match's center in local coordinates.
				mrViewController.transform.localPosition = matchItem.Center;
				mrViewController.Play ( rewardItem );
				mrViewController.PlayFlareAnim ();

			}
		}
		#endregion helpers
	}
}
