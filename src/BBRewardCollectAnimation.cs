/*
 * Spawns and flies a variable number of reward particles from this object toward the HUD panel
 * that matches the reward type. The particle count comes from a per-type animation curve evaluated
 * at the reward amount. UpdateModelCoroutine must run first, and InitializePrimitive does this: it
 * builds or reuses the particle views and waits until each one reports ready. ShowPrimitive then
 * launches them all. It reports the first arrival through the model's startCollectingAction and
 * hides each particle as it lands. It finishes once as many particles have hidden as the current
 * quantity.
 */
using UnityEngine;
using System;
using System.Collections;
using BridaFen.Common.Singleton;

public class BBRewardCollectAnimation : AbstractViewController<BBRewardCollectAnimation.DataModel> {
	#region Settings

	/// <summary>
	/// Passed to every particle as its targetAngle.
	/// </summary>
	private const float _targetAngle = 0.0f;

	#endregion

	#region Variables

	// Graphic Info

	[SerializeField]
	private GameObject _rewardParticlePrefab;
	/// <summary>
	/// Holds one controller per live particle. Its length is kept equal to _quantity so that index
	/// i always refers to the i-th spawned view.
	/// </summary>
	private BBRewardParticleController[] _rewardParticles;

	/// <summary>
	/// Each curve maps a reward amount to a particle count, and the result is floored. For example,
	/// if the curve gives 7.8 for an amount, 7 particles are used.
	/// </summary>
	[SerializeField]
	private AnimationCurve _goldQuantityPerAmount;
	[SerializeField]
	private AnimationCurve _gemQuantityPerAmount;
	[SerializeField]
	private AnimationCurve _xpQuantityPerAmount;

	/// <summary>
	/// The particle count from the last update. It is compared against the new count to decide what
	/// to destroy, create or reuse.
	/// </summary>
	private int _quantity;
	/// <summary>
	/// The world position the particles fly to. Without a matching HUD panel it falls back to this
	/// object's own position.
	/// </summary>
	private Vector3 _target;

	[SerializeField]
	private float _minSpawnSpeed;
	[SerializeField]
	private float _maxSpawnSpeed;
	[SerializeField]
	private float _targetSpeed;
	[SerializeField]
	private float _speedDamping;
	[SerializeField]
	private float _minSpawnAngle;
	[SerializeField]
	private float _maxSpawnAngle;
	[SerializeField]
	private float _angleDamping;

	#endregion

	#region Static Methods

	public static DataModel CreateDataModel(
		GameDataModel.EnumTypes.BundleRewardType type = GameDataModel.EnumTypes.BundleRewardType.NONE,
		int amount = 0,
		object data = null
	) {
		return new DataModel {
			type = type,
			amount = amount,
			data = data
		};
	}

	/// <summary>
	/// Keeps the reward itself as data, so particles can later resolve an item icon from its
	/// objectId.
	/// </summary>
	public static DataModel CreateDataModel(BaseReward reward) {
		return CreateDataModel(
			type: reward.type,
			amount: reward.amount,
			data: reward
		);
	}
	/// <summary>
	/// The cast reinterprets the numeric value of storeItem.type as a BundleRewardType.
	/// </summary>
	public static DataModel CreateDataModel(BBStoreItemController.DataModel storeItem) {
		return CreateDataModel(
			type: (GameDataModel.EnumTypes.BundleRewardType)storeItem.type,
			amount: storeItem.itemQuantity,
			data: storeItem
		);
	}

	#endregion

	#region Public Methods

	public new DataModel model {
		get {
			return base.model as DataModel;
		}
	}
	#endregion

	#region Private Methods

	protected override IEnumerator InitializePrimitive() {
		yield return StartCoroutine(base.InitializePrimitive());

		// Starting from an empty array and a count of zero makes the first update treat every
		// particle as new.
		_rewardParticles = new BBRewardParticleController[0];
		_quantity = 0;
		yield return StartCoroutine(UpdateModelCoroutine());
	}

	public void UpdateModel(Action callback = null) {
		StartCoroutine(UpdateModelCoroutine(callback));
	}

	public IEnumerator UpdateModelCoroutine(Action callback = null) {
		// Get necesary info to spawn animated items

		int previousQuantity = _quantity;

		switch(model.type) {
			case GameDataModel.EnumTypes.BundleRewardType.GOLD:
				// Only gold checks for a positive amount. A zero or negative gold amount spawns
				// nothing.
				if( 0 < model.amount ) {
					_quantity = Mathf.FloorToInt(_goldQuantityPerAmount.Evaluate((float) model.amount));
					_target = HeavySingleton<BBFrontend>.instance.hud.goldPanel.transform.position;
				}
				else {
					_quantity = 0;
					_target = transform.position;
				}
				break;
			case GameDataModel.EnumTypes.BundleRewardType.GEMS:
				_quantity = Mathf.FloorToInt(_gemQuantityPerAmount.Evaluate((float)model.amount));
				_target = HeavySingleton<BBFrontend>.instance.hud.gemsPanel.transform.position;
				break;
			case GameDataModel.EnumTypes.BundleRewardType.XP:
				_quantity = Mathf.FloorToInt(_xpQuantityPerAmount.Evaluate((float)model.amount));
				_target = HeavySingleton<BBFrontend>.instance.hud.levelPanel.transform.position;
				break;
			default:
				_quantity = 0;
				_target = transform.position;
				break;
		}

		// Incremented by both the Initialize callbacks of new particles and the UpdateModel
		// callbacks of reused ones. The two together add up to exactly _quantity.
		int rewardParticleReadyCount = 0;

		// Update and spawn items

		if( _quantity < previousQuantity ) {
			// Destroy unnecesary items

			for( int i = _quantity ; i < previousQuantity ; ++i ) {
				// Shrinking trims from the end. Going from 10 to 4 destroys indices 4 to 9 and
				// then resizes the array to 4.
				Destroy(_rewardParticles[i].gameObject);
			}
			Array.Resize(ref _rewardParticles, _quantity);
		}
		else if( _quantity > previousQuantity ) {
			// Spawn new items

			Array.Resize(ref _rewardParticles, _quantity);

			// Growing from 3 to 8 resizes the array to 8 and creates particles at indices 3 to 7.
			// Indices 0 to 2 are refreshed by the loop below.
			for( int i = previousQuantity ; i < _quantity ; ++i ) {
				BBRewardParticleController rewardParticle = CreateView<BBRewardParticleController>(_rewardParticlePrefab);
				
				_rewardParticles[i] = rewardParticle;

				BBRewardParticleController.DataModel dataModel = BBRewardParticleController.CreateDataModel(
					type: model.type,
					data: model.data
				);
				dataModel.spawnPoint = transform.position;
				dataModel.targetPoint = _target;
				dataModel.spawnSpeed = UnityEngine.Random.Range(_minSpawnSpeed, _maxSpawnSpeed);
				dataModel.targetSpeed = _targetSpeed;
				dataModel.speedDamping = _speedDamping;
				dataModel.spawnAngle = UnityEngine.Random.Range(_minSpawnAngle, _maxSpawnAngle);
				dataModel.targetAngle = _targetAngle;
				dataModel.angleDamping = _angleDamping;

				rewardParticle.Initialize(dataModel, (c) => {++rewardParticleReadyCount;});
			}
		}
		// Update existing items

		for( int i = 0 ; i < Mathf.Min(previousQuantity, _quantity) ; ++i ) {
			BBRewardParticleController rewardParticle = _rewardParticles[i];
			rewardParticle.model.type = model.type;
			rewardParticle.model.data = model.data;
			rewardParticle.model.spawnPoint = transform.position;
			rewardParticle.model.targetPoint = _target;
			rewardParticle.model.spawnSpeed = UnityEngine.Random.Range(_minSpawnSpeed, _maxSpawnSpeed);
			rewardParticle.model.targetSpeed = _targetSpeed;
			rewardParticle.model.speedDamping = _speedDamping;
			rewardParticle.model.spawnAngle = UnityEngine.Random.Range(_minSpawnAngle, _maxSpawnAngle);
			rewardParticle.model.targetAngle = _targetAngle;
			rewardParticle.model.angleDamping = _angleDamping;

			rewardParticle.UpdateModel(() => {++rewardParticleReadyCount;});
		}

		// Wait until all coins are ok

		while( rewardParticleReadyCount < _quantity ) {
			yield return null;
		}
		
		if( callback != null ) {
			callback();
		}
	}
	
	protected override IEnumerator ShowPrimitive(bool animate) {
		int rewardParticleDoneCount = 0;
		bool firstParticleCollected = false;

		if (_rewardParticles.Length > 0)
		{
			AudioController.PlaySFX(SFXClipType.RewardCollect);
		}

		foreach(BBRewardParticleController rewardParticle in _rewardParticles) {
			// The spawn point is offset 20 units along negative z from this object.
			rewardParticle.model.spawnPoint = transform.position + Vector3.back * 20.0f;
			rewardParticle.Show(
				(c) => {
					// firstParticleCollected is set only when an action exists, so the
					// notification fires at most once per show.
					if( !firstParticleCollected ) {
						// Try to notify result collected

						if( model.startCollectingAction != null ) {
							model.startCollectingAction(this);
							firstParticleCollected = true;
						}
					}
					// Each arriving particle hides right away. The hide callback advances the done
					// counter that the loop below waits on.
					c.Hide(() => {++rewardParticleDoneCount;});
				}
			);
		}
		
		while( rewardParticleDoneCount < _quantity ) {
			yield return null;
		}
	}
	#endregion

	#region Editor Methods
	
	void OnDrawGizmosSelected() {
		if (model == null) return; 

		Gizmos.color = Color.white;
		// Draws 40-unit cubes at this object and at each HUD panel, flattened to this object's z.
		// The red sphere marks the current target.
		Gizmos.DrawWireCube(transform.position, Vector3.one * 40.0f);

		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(
			Vector3.Scale(HeavySingleton<BBFrontend>.instance.hud.goldPanel.transform.position, new Vector3(1.0f, 1f, 0f)) + Vector3.forward * transform.position.z,
			Vector3.one * 40.0f
		);

		Gizmos.color = Color.magenta;
		Gizmos.DrawWireCube(
			Vector3.Scale(HeavySingleton<BBFrontend>.instance.hud.gemsPanel.transform.position, new Vector3(1.0f, 1f, 0f)) + Vector3.forward * transform.position.z,
			Vector3.one * 40.0f
		);
		
		Gizmos.color = Color.blue;
		Gizmos.DrawWireCube(
			Vector3.Scale(HeavySingleton<BBFrontend>.instance.hud.levelPanel.transform.position, new Vector3(1.0f, 1f, 0f)) + Vector3.forward * transform.position.z,
			Vector3.one * 40.0f
		);

		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(_target, 40.0f);
	}

	#endregion

	#region Inner Types

	/// <summary>
	/// startCollectingAction receives this animation when the first particle reaches its target.
	/// </summary>
	public class DataModel : ViewModel {
		public object data;
		public GameDataModel.EnumTypes.BundleRewardType type;
		public int amount;

		public Action<BBRewardCollectAnimation> startCollectingAction;
	}
	#endregion
}
