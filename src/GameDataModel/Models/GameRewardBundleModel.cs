/*
 * Holds one reward bundle entry: a bundle id, a type code, an object id, an amount, a float
 * probability, a display order and a version, each 0 when its key is absent. The type code decides
 * how the object id is read. Item and Character resolve it through the matching
 * GameDataModelController table only when RewardType names that kind, and return null otherwise.
 */
using UnityEngine;
using GameDataModel;
using GameDataModel.Metas;
using GameDataModel.JSON;
using GameDataModel.EnumTypes;

namespace GameDataModel.Models
{
	public class GameRewardBundleModel : GameBaseModel
	{
		private float _probability;
		private int _displayOrder;
		private int _objectId;
		private int _amount;
		private int _version;
		private int _bundleId;
		private int _type;

		public GameRewardBundleModel( InterfaceJson data ) : base( data )
		{
			_probability	= data.Contains( MetaRewardBundleModel.meta_probability	) ? ( data.GetObject( MetaRewardBundleModel.meta_probability	).GetFloat )	: 0;
			_displayOrder	= data.Contains( MetaRewardBundleModel.meta_display_order	) ? ( data.GetObject( MetaRewardBundleModel.meta_display_order	).GetInt )		: 0;
			_objectId		= data.Contains( MetaRewardBundleModel.meta_object_id		) ? ( data.GetObject( MetaRewardBundleModel.meta_object_id		).GetInt )		: 0;
			_amount			= data.Contains( MetaRewardBundleModel.meta_amount		) ? ( data.GetObject( MetaRewardBundleModel.meta_amount		).GetInt )		: 0;
			_version		= data.Contains( MetaRewardBundleModel.meta_version		) ? ( data.GetObject( MetaRewardBundleModel.meta_version		).GetInt )		: 0;
			_bundleId		= data.Contains( MetaRewardBundleModel.meta_bundle_id		) ? ( data.GetObject( MetaRewardBundleModel.meta_bundle_id		).GetInt )		: 0;
			_type			= data.Contains( MetaRewardBundleModel.meta_type			) ? ( data.GetObject( MetaRewardBundleModel.meta_type			).GetInt )		: 0;
		}

		public float Probability {
			get { return _probability; }
		}

		public int DisplayOrder {
			get { return _displayOrder; }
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

		public int BundleId {
			get { return _bundleId; }
		}

		public int Type {
			get { return _type; }
		}

		/// <summary>
		/// Unchecked cast of the stored code; both lookups below compare against it.
		/// </summary>
		public BundleRewardType RewardType {
			get { return (BundleRewardType)_type; }
		}

		/// <summary>
		/// Example: type ITEM with object id 42 returns Item table entry 42 while Character returns
		/// null, and any other type makes both null. The lookup is repeated on every read.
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
