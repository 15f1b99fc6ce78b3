/*
 * Holds one reward pool entry: a pool id, a type code, an object id, an amount, an integer weight
 * alongside a float probability, a display order and a version, with 0 for any absent key. It uses
 * the same typed-reference scheme as the reward bundle model. The object id means an item or a
 * character depending on RewardType; the matching property resolves it and the other returns null.
 */
using UnityEngine;
using GameDataModel;
using GameDataModel.Metas;
using GameDataModel.JSON;
using GameDataModel.EnumTypes;

namespace GameDataModel.Models
{
	public class GameRewardPoolModel : GameBaseModel
	{
		private float _probability;
		/// <summary>
		/// Read as an integer, unlike the float probability; nothing here combines or checks the
		/// two.
		/// </summary>
		private int _weight;
		private int _displayOrder;
		private int _poolId;
		private int _objectId;
		private int _amount;
		private int _version;
		private int _type;

		public GameRewardPoolModel( InterfaceJson data ) : base( data )
		{
			_probability	= data.Contains( MetaRewardPoolModel.meta_probability	) ? ( data.GetObject( MetaRewardPoolModel.meta_probability	).GetFloat )	: 0;
			_weight			= data.Contains( MetaRewardPoolModel.meta_weight			) ? ( data.GetObject( MetaRewardPoolModel.meta_weight		).GetInt )		: 0;
			_displayOrder	= data.Contains( MetaRewardPoolModel.meta_display_order	) ? ( data.GetObject( MetaRewardPoolModel.meta_display_order	).GetInt )		: 0;
			_poolId			= data.Contains( MetaRewardPoolModel.meta_pool_id			) ? ( data.GetObject( MetaRewardPoolModel.meta_pool_id		).GetInt )		: 0;
			_objectId		= data.Contains( MetaRewardPoolModel.meta_object_id		) ? ( data.GetObject( MetaRewardPoolModel.meta_object_id	).GetInt )		: 0;
			_amount			= data.Contains( MetaRewardPoolModel.meta_amount			) ? ( data.GetObject( MetaRewardPoolModel.meta_amount		).GetInt )		: 0;
			_version		= data.Contains( MetaRewardPoolModel.meta_version			) ? ( data.GetObject( MetaRewardPoolModel.meta_version		).GetInt )		: 0;
			_type			= data.Contains( MetaRewardPoolModel.meta_type			) ? ( data.GetObject( MetaRewardPoolModel.meta_type			).GetInt )		: 0;
		}
		
		public float Probability {
			get { return _probability; }
		}
		
		public int Weight {
			get { return _weight; }
		}
		
		public int DisplayOrder {
			get { return _displayOrder; }
		}

		public int PoolId {
			get { return _poolId; }
		}

		public int ObjectId {
			get { return _objectId; }
		}
		
		public int Amount {
			get { return _amount; }
		}
		
		public int Version {
			get { return _version; }
		}

		public int Type {
			get { return _type; }
		}
		
		/// <summary>
		/// Cast without range checks, so an unknown code matches neither ITEM nor CHARACTER.
		/// </summary>
		public BundleRewardType RewardType {
			get { return (BundleRewardType)_type; }
		}
		
		/// <summary>
		/// Resolves the object id in the Item table only for ITEM rewards. Each read repeats the
		/// lookup rather than caching it.
		/// </summary>
		public GameItemModel Item {
			get {
				if (RewardType == BundleRewardType.ITEM)
				{
					return GameDataModelController.Item.GetModel( _objectId );
				}
				
				return null;
			}
		}
		
		/// <summary>
		/// Same gate for CHARACTER rewards: with type CHARACTER and object id 7 this returns
		/// Character table entry 7, and Item returns null.
		/// </summary>
		public GameCharacterModel Character {
			get {
				if (RewardType == BundleRewardType.CHARACTER)
				{
					return GameDataModelController.Character.GetModel( _objectId );
				}
				
				return null;
			}
		}
	}
}
