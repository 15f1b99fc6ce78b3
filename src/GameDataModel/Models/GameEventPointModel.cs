/*
 * Describes a map event point read from JSON: whether it is enabled, which zone it belongs to, an
 * image id, a version and a type number. Missing keys become false or 0. Zone resolves the zone id
 * through GameDataModelController on each read. EventType casts the stored type number straight to
 * BattleType.
 */
using System;
using GameDataModel.JSON;
using GameDataModel.Metas;
using GameDataModel.EnumTypes;

namespace GameDataModel.Models
{
	public class GameEventPointModel : GameBaseLocalizationModel
	{
		private bool _isEnabled;
		private int _zoneId;
		private int _imgId;
		private int _version;
		private int _type;

		public GameEventPointModel( InterfaceJson data ) : base( data )
		{
			// This is the only boolean in the record. A missing key means the point is not
			// enabled.
			_isEnabled = data.Contains( MetaEventPointModel.meta_is_enabled ) ? data.GetObject( MetaEventPointModel.meta_is_enabled ).GetBoolean : false;
			_zoneId = data.Contains( MetaEventPointModel.meta_zone_id ) ? data.GetObject( MetaEventPointModel.meta_zone_id ).GetInt : 0;
			_imgId = data.Contains( MetaEventPointModel.meta_img_id ) ? data.GetObject( MetaEventPointModel.meta_img_id ).GetInt : 0;
			_version = data.Contains( MetaEventPointModel.meta_version ) ? data.GetObject( MetaEventPointModel.meta_version ).GetInt : 0;
			_type = data.Contains( MetaEventPointModel.meta_type ) ? data.GetObject( MetaEventPointModel.meta_type ).GetInt : 0;
		}
		
		public bool IsEnabled { get { return _isEnabled; } }
		public int ZoneId { get { return _zoneId; } }
		public int ImgId { get { return _imgId; } }
		public int Version { get { return _version; } }
		public int Type { get { return _type; } }

		/// <summary>
		/// No caching: each read asks the controller for the zone. A zone id of 0 from a missing
		/// key is passed on unchanged.
		/// </summary>
		public GameZoneModel Zone { get { return GameDataModelController.Zone.GetModel( _zoneId ); } }
		/// <summary>
		/// An unchecked cast. Whatever number the data holds becomes a BattleType value, and a
		/// missing type gives the member that equals 0.
		/// </summary>
		public BattleType EventType { get { return ( BattleType ) _type; } }
	}
}
