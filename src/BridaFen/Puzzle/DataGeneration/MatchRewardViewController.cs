/*
 * Shows a reward popup. Play hides the gold and gems groups, then, for each bundle entry, switches
 * on the matching group, runs its animator clip and particles, and writes "x amount".
 * PlayFlareAnim spawns a flare that travels from this object to target. Awake caches the particle
 * and text components of both groups, so each group must contain them. onAnimationFinish hands the
 * object back to the pool given by SetParentPool, or destroys it when no pool was set.
 */
using System;
using UnityEngine;
using BridaFen.Animations.Player.Base;
using BridaFen.Common.ObjectPool.Sync;
using BridaFen.Puzzle.Controller;
using GameDataModel.Models;
using Object = UnityEngine.Object;

namespace BridaFen.Puzzle.DataGeneration
{
	public class MatchRewardViewController : MonoBehaviour
	{
		[SerializeField] private GameObject _gold;
		[SerializeField] private GameObject _gems;
		[SerializeField] private BaseAnimatorPlayer	_player;
		[SerializeField] private GameObjectInstantiator _flarePrefab;

		private GameObjectSyncPool _pool;
		private ParticleSystem _goldParticles;
		private tk2dTextMesh _goldText;
		private ParticleSystem _gemParticles;
		private tk2dTextMesh _gemText;

		public Transform target;
		public Action reachTargetAction;

		private void Awake()
		{
			_goldParticles = _gold.FindComponent<ParticleSystem> ();
			_goldText = _gold.FindComponent<tk2dTextMesh> ();
			_gemParticles = _gems.FindComponent<ParticleSystem> ();
			_gemText = _gems.FindComponent<tk2dTextMesh> ();
		}

		public void SetParentPool( GameObjectSyncPool pool)
		{
			_pool = pool;
		}

		public void PlayFlareAnim()
		{
			GameObject flare = _flarePrefab.GetInstance ();
			flare.SetActive (true);
			MidWaveRewardFX p = flare.GetComponent<MidWaveRewardFX> ();
			// The flare plays only when the instance has a MidWaveRewardFX and a target is set;
			// reachTargetAction is passed along to it.
			if (p != null && target != null) {
				p.PlayDamage (TextVFXType.MidWaveReward, 0, transform.position, target.position, reachTargetAction, false );
			}
		}

		public void Play( MatchRewardItem item )
		{
			_gold.SetActive ( false );
			_gems.SetActive ( false );
			// A bundle with both gold and gems shows both groups, and entries of any other type
			// leave both hidden.
			for (int i = 0; i < item.Rewards.Count; i++) {
				GameRewardBundleModel rewardItem = item.Rewards[i];
				switch( rewardItem.RewardType)
				{
				case GameDataModel.EnumTypes.BundleRewardType.GOLD:
					playGold( rewardItem );
					break;
				case GameDataModel.EnumTypes.BundleRewardType.GEMS:
					playGem ( rewardItem );
					break;
				}
			}
		}

		private void playGold( GameRewardBundleModel item )
		{
			_gold.SetActive ( true );
			// Animator index 0 is the gold clip, and index 1 in playGem is the gems clip.
			_player.PlayByIndex ( 0, null );
			_goldParticles.Play ();
			_goldText.text = string.Format( "x {0}", item.Amount );
			// A tk2d text mesh needs Commit for the new text to be rebuilt.
			_goldText.Commit ();
		}
		private void playGem( GameRewardBundleModel item )
		{
			_gems.SetActive( true );
			_player.PlayByIndex( 1, null );
			_gemParticles.Play();
			_gemText.text = string.Format( "x {0}", item.Amount );
			_gemText.Commit ();
		}

		private void onAnimationFinish()
		{
			if( _pool != null )
			{
				_pool.ReturnObject( gameObject );
			}
			else
			{
				Destroy (gameObject);
			}
		}
	}
}
