/*
 * Controls one flying reward icon. UpdateModelCoroutine sets the icon and resets the motion state
 * from the model, waits one frame and then calls back. ShowPrimitive puts the view at the spawn
 * point, plays its particle system and runs the base show. It then steers toward the target each
 * frame until the next step would reach it, and snaps onto the target. HidePrimitive stops the
 * particles before the base hide runs. Speed and angle are eased with SmoothDamp, so the path
 * starts off-angle and gradually straightens toward the target.
 */
using UnityEngine;
using System;
using System.Collections;

public class BBRewardParticleController : AbstractViewController<BBRewardParticleController.DataModel> {
	#region Variables

	
	[SerializeField]
	private tk2dBaseSprite _icon;

	[SerializeField]
	private string _defaultSprite;
	[SerializeField]
	private string _defaultItemSprite;
	[SerializeField]
	private string _defaultCharacterSprite;
	
	[SerializeField]
	private string _goldSprite;
	[SerializeField]
	private string _gemSprite;
	[SerializeField]
	private string _xpSprite;
	
	[SerializeField]
	private string _shardASprite;
	[SerializeField]
	private string _shardBSprite;
	[SerializeField]
	private string _shardCSprite;
	
	[SerializeField]
	private string _totemASprite;
	[SerializeField]
	private string _totemBSprite;
	[SerializeField]
	private string _totemCSprite;

	[SerializeField]
	private ParticleSystem _particles;
	
	/// <summary>
	/// The current speed and heading offset in degrees. The two velocity fields are the SmoothDamp
	/// state for each of them.
	/// </summary>
	private float _speed;
	private float _speedVelocity;
	private float _angle;
	private float _angleVelocity;

	#endregion

	#region Static Methods
	
	public static DataModel CreateDataModel(BaseReward reward) {
		return CreateDataModel(reward.type, reward);
	}
	
	public static DataModel CreateDataModel(GameDataModel.EnumTypes.BundleRewardType type, object data = null) {
		return new DataModel {
			type = type,
			data = data
		};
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
		yield return StartCoroutine(UpdateModelCoroutine());
	}

	public void UpdateModel(Action callback = null) {
		StartCoroutine(UpdateModelCoroutine(callback));
	}

	private IEnumerator UpdateModelCoroutine(Action callback = null) {
		if( _icon != null ) {
			Color color = Color.white;
			_icon.SetSprite(GetIconSprite(ref color));
			_icon.color = color;
		}
		
		_speed = model.spawnSpeed;
		// Resetting the damping velocities stops a reused particle from carrying momentum over
		// from its previous flight.
		_speedVelocity = 0.0f;
		_angle = model.spawnAngle;
		_angleVelocity = 0.0f;
		
		if( _particles != null ) {
			// Stopping here keeps the emitter idle until ShowPrimitive plays it at the spawn
			// point.
			_particles.Stop();
		}
		
		// The callback arrives at least one frame after this coroutine starts.
		yield return null;
		
		if( callback != null ) {
			callback();
		}
	}
	
	protected override IEnumerator ShowPrimitive(bool animate) {
		transform.position = model.spawnPoint;

		if( _particles != null ) {
			_particles.Play();
		}

		yield return StartCoroutine(base.ShowPrimitive(animate));
		
		Vector3 delta = model.targetPoint - transform.position;
		
		// The loop ends when this frame's step would reach or pass the target. For example, at
		// speed 500 and a delta time of 0.02 the step is 10, so a remaining distance of 8 ends the
		// loop.
		while( _speed * Time.deltaTime < delta.magnitude ) {
			Quaternion rotation = Quaternion.Euler(0.0f, 0.0f, _angle);
			// The direction to the target is rotated by _angle degrees around z. Damping the angle
			// toward 0 curves the path into a straight approach.
			transform.position += (rotation * delta.normalized) * _speed * Time.deltaTime;

			_speed = Mathf.SmoothDamp(_speed, model.targetSpeed, ref _speedVelocity, model.speedDamping);
			_angle = Mathf.SmoothDampAngle(_angle, 0.0f, ref _angleVelocity, model.angleDamping);

			delta = model.targetPoint - transform.position;

			yield return null;
		}
		
		// Snapping here removes the leftover distance that the final partial step would have
		// covered.
		transform.position = model.targetPoint;
	}

	protected override IEnumerator HidePrimitive(bool animate) {
		if( _particles != null ) {
			_particles.Stop();
		}
		return base.HidePrimitive(animate);
	}
	/// <summary>
	/// Works like the reward icon lookup, except that it falls back to _defaultSprite when nothing
	/// matches instead of returning null.
	/// </summary>
	private string GetIconSprite(ref Color color) {
		string result = null;

		color = Color.white;
		switch(model.type) {
			case GameDataModel.EnumTypes.BundleRewardType.ITEM:
				string objectId = null;
				if (model.data is BaseReward)
                {
                    objectId = (model.data as BaseReward).objectId.ToString();
                }
                else if (model.data is GameDataModel.Models.GameRewardBundleModel)
                {
                    objectId = (model.data as GameDataModel.Models.GameRewardBundleModel).ObjectId.ToString();
                }
                else if (model.data is GameDataModel.Models.GameRewardPoolModel)
                {
                    objectId = (model.data as GameDataModel.Models.GameRewardPoolModel).ObjectId.ToString();
                }
				
				if( objectId != null ) {
					result = GetItemSprite(GameDataModel.GameDataModelController.Item[objectId], ref color);
				}
				break;
			case GameDataModel.EnumTypes.BundleRewardType.CHARACTER:
				if( result == null ) {
					result = _defaultCharacterSprite;
				}
				break;
			case GameDataModel.EnumTypes.BundleRewardType.GOLD:
				result = _goldSprite;
				break;
			case GameDataModel.EnumTypes.BundleRewardType.GEMS:
				result = _gemSprite;
				break;
			case GameDataModel.EnumTypes.BundleRewardType.XP:	
				result = _xpSprite;
				break;
		}
		if( result == null ) {
			result = _defaultSprite;
		}
		return result;
	}
	
	/// <summary>
	/// Only shard and totem items get specific sprites here. Other items return null, which makes
	/// GetIconSprite use the default sprite.
	/// </summary>
	public string GetItemSprite(GameDataModel.Models.GameItemModel item, ref Color color) {
		if (item.ItemCategory == GameDataModel.EnumTypes.ItemType.SHARD_A ||
			item.ItemCategory == GameDataModel.EnumTypes.ItemType.SHARD_B ||
			item.ItemCategory == GameDataModel.EnumTypes.ItemType.SHARD_C)
		{
			color = UnitConstants.GetClassColor(UnitConstants.ConvertShardTypeToUnitClass(item.ItemSubCategory));			
			return GetRequirementSprite(item.ItemCategory);
		} else if (item.ItemSubCategory == GameDataModel.EnumTypes.ItemSubType.TOTEM) {
			color = Color.white;
			return GetRequirementSprite(item.ItemCategory);
		}
		
		return null;
	}
	
	public string GetRequirementSprite(GameDataModel.EnumTypes.ItemType itemType) {
		switch(itemType) {
			case GameDataModel.EnumTypes.ItemType.SHARD_A:	return _shardASprite;
			case GameDataModel.EnumTypes.ItemType.SHARD_B:	return _shardBSprite;	
			case GameDataModel.EnumTypes.ItemType.SHARD_C:	return _shardCSprite;
			
			case GameDataModel.EnumTypes.ItemType.TOTEM_A:	return _totemASprite;
			case GameDataModel.EnumTypes.ItemType.TOTEM_B:	return _totemBSprite;
			case GameDataModel.EnumTypes.ItemType.TOTEM_C:	return _totemCSprite;			
			default:										return null;		 
		}
	}
	#endregion

	#region Inner Types

	public class DataModel : ViewModel {
		public object data;
		public GameDataModel.EnumTypes.BundleRewardType type;
		public Vector3 spawnPoint;
		public Vector3 targetPoint;
		public float spawnSpeed;
		public float targetSpeed;
		public float speedDamping;
		public float spawnAngle;
		public float targetAngle;
		public float angleDamping;
	}
	#endregion
}
