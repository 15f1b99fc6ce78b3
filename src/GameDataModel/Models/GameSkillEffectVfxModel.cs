/*
 * Holds the timing of one skill effect VFX entry: a duration, a minimum and a maximum delay, and a
 * version, each 0 when its key is absent.
 */
using UnityEngine;
using GameDataModel;
using GameDataModel.Metas;
using GameDataModel.JSON;

namespace GameDataModel.Models{
	public class GameSkillEffectVfxModel : GameBaseModel
	{
		private float _duration;
		private int _version;
		/// <summary>
		/// The constructor reads the two delay bounds separately and does not check that the
		/// minimum is at most the maximum.
		/// </summary>
		private float _minDelay;
		private float _maxDelay;

		public GameSkillEffectVfxModel (InterfaceJson data) : base (data)
		{
			_duration 	= data.Contains (MetaSkillEffectVfxModel.meta_duration) 	? (data.GetObject (MetaSkillEffectVfxModel.meta_duration) 	.GetFloat) 	: 0;
			_version 	= data.Contains (MetaSkillEffectVfxModel.meta_version) 		? (data.GetObject (MetaSkillEffectVfxModel.meta_version) 	.GetInt)	: 0;
			_minDelay 	= data.Contains (MetaSkillEffectVfxModel.meta_min_delay) 	? (data.GetObject (MetaSkillEffectVfxModel.meta_min_delay) 	.GetFloat) 	: 0;
			_maxDelay 	= data.Contains (MetaSkillEffectVfxModel.meta_max_delay) 	? (data.GetObject (MetaSkillEffectVfxModel.meta_max_delay) 	.GetFloat) 	: 0;
		}

		public float Duration {
			get { return _duration; }
		}

		public int Version {
			get { return _version; }
		}

		public float MinDelay {
			get { return _minDelay; }
		}

		public float MaxDelay {
			get { return _maxDelay; }
		}
	}
}
