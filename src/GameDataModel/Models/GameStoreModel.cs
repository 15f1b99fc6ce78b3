/*
 * Describes one store entry: an enabled flag, object id, amount, cost, type code, payment code and
 * version, each defaulting to false or 0 when absent. The type and payment codes are also exposed
 * as StoreObjectType and StorePaymentType casts. Item resolves the object id through
 * GameDataModelController.Item only when the type is ITEM, and it repeats that lookup on every
 * read.
 */
using GameDataModel.EnumTypes;
using GameDataModel.JSON;
using GameDataModel.Metas;

namespace GameDataModel.Models
{
	public class GameStoreModel : GameBaseModel
	{
		public GameStoreModel(InterfaceJson data) : base(data)
		{
			_isEnabled = data.Contains(MetaStoreModel.meta_is_enabled) ? data.GetObject(MetaStoreModel.meta_is_enabled).GetBoolean : false;
			_version = data.Contains(MetaStoreModel.meta_version) ? data.GetObject(MetaStoreModel.meta_version).GetInt : 0;
			// What this id refers to depends on the type code; only the ITEM case is resolved in
			// this class.
			_objectId = data.Contains(MetaStoreModel.meta_object_id) ? data.GetObject(MetaStoreModel.meta_object_id).GetInt : 0;
			_amount = data.Contains(MetaStoreModel.meta_amount) ? data.GetObject(MetaStoreModel.meta_amount).GetInt : 0;
			_cost = data.Contains(MetaStoreModel.meta_cost) ? data.GetObject(MetaStoreModel.meta_cost).GetInt : 0;
			_type = data.Contains(MetaStoreModel.meta_type) ? data.GetObject(MetaStoreModel.meta_type).GetInt : 0;
			_payment = data.Contains(MetaStoreModel.meta_payment) ? data.GetObject(MetaStoreModel.meta_payment).GetInt : 0;
		}

		private bool _isEnabled;
		public bool IsEnabled { get { return _isEnabled; } }

		private int _version;
		public int Version { get { return _version; } }

		private int _objectId;
		public int ObjectId { get { return _objectId; } }

		private int _amount;
		public int Amount { get { return _amount; } }

		private int _cost;
		public int Cost { get { return _cost; } }

		private int _type;
		public int Type { get { return _type; } }

		private int _payment;
		public int Payment { get { return _payment; } }

		public StoreObjectType ObjectType { get { return (StoreObjectType)_type; } }
		public GameItemModel Item
		{
			get
			{
				// For any type other than ITEM this returns null without a lookup, so callers must
				// check for null.
				if (ObjectType != StoreObjectType.ITEM)
					return null;

				return GameDataModelController.Item.GetModel(_objectId);
			}
		}

		public StorePaymentType PaymentOption { get { return (StorePaymentType)_payment; } }
	}
}
