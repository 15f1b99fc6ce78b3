/*
 * Holds one puzzle combo row read from an InterfaceJson record: a damage bonus factor, a speed
 * bonus factor and a version, each 0 when its key is absent. The two keyframe properties turn each
 * factor into a Unity Keyframe whose time is the inherited _int_id, built on first read and then
 * cached.
 */
using UnityEngine;
using GameDataModel;
using GameDataModel.Metas;
using GameDataModel.JSON;


namespace GameDataModel.Models{
	public class GamePuzzleComboModel : GameBaseModel
	{
		private float _damageBonusFactor;
		private int _version;
		private float _speedBonusFactor;
		/// <summary>
		/// Nullable so each keyframe can be built lazily; HasValue false means it has not been
		/// built yet.
		/// </summary>
		private Keyframe? _damageKeyframe;
		private Keyframe? _speedKeyframe;

		public GamePuzzleComboModel (InterfaceJson data) : base (data)
		{
			_damageBonusFactor 	= data.Contains (MetaPuzzleComboModel.meta_damage_bonus_factor)	? (data.GetObject (MetaPuzzleComboModel.meta_damage_bonus_factor).GetFloat)		: 0;
			_version 			= data.Contains (MetaPuzzleComboModel.meta_version)				? (data.GetObject (MetaPuzzleComboModel.meta_version).GetInt)					: 0;
			_speedBonusFactor	= data.Contains (MetaPuzzleComboModel.meta_speed_bonus_factor)	? (data.GetObject (MetaPuzzleComboModel.meta_speed_bonus_factor).GetFloat)		: 0;
		}

		public float DamageBonusFactor {
			get { return _damageBonusFactor; }
		}

		public int Version {
			get { return _version; }
		}

		public float SpeedBonusFactor {
			get { return _speedBonusFactor; }
		}

		public Keyframe DamageKeyframe {
			get
			{
				// Example: with _int_id 3 and a factor of 0.25 this yields a keyframe at time 3
				// with value 0.25. The factors are only set in the constructor, so the cached
				// keyframe stays in step with them.
				if(!_damageKeyframe.HasValue) _damageKeyframe = new Keyframe( _int_id, _damageBonusFactor );
				return _damageKeyframe.Value;
			}
		}

		public Keyframe SpeedKeyframe {
			get
			{
				if(!_speedKeyframe.HasValue) _speedKeyframe = new Keyframe( _int_id, _speedBonusFactor );
				return _speedKeyframe.Value;
			}
		}
	}
}
