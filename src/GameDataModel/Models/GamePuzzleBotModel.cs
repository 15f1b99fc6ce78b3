/*
 * Holds the puzzle bot's scoring weights and its skill-counter threshold. They come from one
 * InterfaceJson record, which the constructor first passes to the base class and then reads key by
 * key into private fields. Each key name is a MetaPuzzleBotModel constant. Nothing writes the
 * fields after construction, so every getter returns the value fixed at load time.
 */
using UnityEngine;
using GameDataModel;
using GameDataModel.Metas;
using GameDataModel.JSON;
using GameDataModel.Models;


namespace GameDataModel.Models{
	/// <summary>
	/// Read-only weights for the puzzle bot, filled once from one JSON record. Every key is
	/// optional, and a missing key reads as zero rather than failing.
	/// </summary>
	public class GamePuzzleBotModel : GameBaseModel
	{
		/// <summary>
		/// Each assignment in the constructor stands alone, so the order of these fields and of
		/// their assignments has no effect on the result.
		/// </summary>
		private int _match10Weight;
		private int _combo4Weight;
		private float _skillCounterThreshold;
		private int _match7Weight;
		private int _combo5Weight;
		private int _match6Weight;
		private int _match3Weight;
		/// <summary>
		/// A stored 0 and a missing key give the same value here. The same holds for every weight,
		/// so 0 cannot tell absent config apart from an explicit zero.
		/// </summary>
		private int _version;
		private int _combo3Weight;
		private int _match9Weight;
		private int _match8Weight;
		private int _match5Weight;
		private int _offColorWeight;
		private int _match4Weight;
		private int _skillCounterWeight;
		private int _combo2Weight;
		private int _onColorWeight;

		/// <summary>
		/// The base constructor gets the same record before any field here is read.
		/// </summary>
		public GamePuzzleBotModel (InterfaceJson data) : base (data)
		{
			// Each field follows the same pattern: check the key first, then read it, so absent
			// config gives 0 instead of an error. Weights for match sizes 3 to 10 and combo sizes
			// 2 to 5 each have their own key.
			_match10Weight 			= data.Contains (MetaPuzzleBotModel.meta_match_10_weight)			? (data.GetObject (MetaPuzzleBotModel.meta_match_10_weight)			.GetInt)			: 0;
			_combo4Weight 			= data.Contains (MetaPuzzleBotModel.meta_combo_4_weight)			? (data.GetObject (MetaPuzzleBotModel.meta_combo_4_weight)			.GetInt)			: 0;
			// This is the only float in the record. A missing threshold becomes 0.0.
			_skillCounterThreshold 	= data.Contains (MetaPuzzleBotModel.meta_skill_counter_threshold)	? (data.GetObject (MetaPuzzleBotModel.meta_skill_counter_threshold)	.GetFloat)			: 0;
			// The match weights are assigned out of size order (10, 7, 6, 3, 9, 8, 5, 4). Each
			// size still reads only its own key, so adding a size means one new field, one
			// assignment and one getter.
			_match7Weight 			= data.Contains (MetaPuzzleBotModel.meta_match_7_weight)			? (data.GetObject (MetaPuzzleBotModel.meta_match_7_weight)			.GetInt)			: 0;
			_combo5Weight 			= data.Contains (MetaPuzzleBotModel.meta_combo_5_weight)			? (data.GetObject (MetaPuzzleBotModel.meta_combo_5_weight)			.GetInt)			: 0;
			_match6Weight 			= data.Contains (MetaPuzzleBotModel.meta_match_6_weight)			? (data.GetObject (MetaPuzzleBotModel.meta_match_6_weight)			.GetInt)			: 0;
			_match3Weight 			= data.Contains (MetaPuzzleBotModel.meta_match_3_weight)			? (data.GetObject (MetaPuzzleBotModel.meta_match_3_weight)			.GetInt)			: 0;
			// The version is read like the weights, with 0 for a missing key. No member of this
			// class compares or checks it.
			_version 				= data.Contains (MetaPuzzleBotModel.meta_version)					? (data.GetObject (MetaPuzzleBotModel.meta_version)					.GetInt)			: 0;
			_combo3Weight 			= data.Contains (MetaPuzzleBotModel.meta_combo_3_weight)			? (data.GetObject (MetaPuzzleBotModel.meta_combo_3_weight)			.GetInt)			: 0;
			_match9Weight 			= data.Contains (MetaPuzzleBotModel.meta_match_9_weight)			? (data.GetObject (MetaPuzzleBotModel.meta_match_9_weight)			.GetInt)			: 0;
			_match8Weight 			= data.Contains (MetaPuzzleBotModel.meta_match_8_weight)			? (data.GetObject (MetaPuzzleBotModel.meta_match_8_weight)			.GetInt)			: 0;
			_match5Weight 			= data.Contains (MetaPuzzleBotModel.meta_match_5_weight)			? (data.GetObject (MetaPuzzleBotModel.meta_match_5_weight)			.GetInt)			: 0;
			// The off-colour and on-colour weights are separate keys. One can be zero while the
			// other is set.
			_offColorWeight 		= data.Contains (MetaPuzzleBotModel.meta_off_color_weight)			? (data.GetObject (MetaPuzzleBotModel.meta_off_color_weight)		.GetInt)			: 0;
			_match4Weight 			= data.Contains (MetaPuzzleBotModel.meta_match_4_weight)			? (data.GetObject (MetaPuzzleBotModel.meta_match_4_weight)			.GetInt)			: 0;
			// This integer weight pairs with the float threshold read earlier, but they come from
			// separate keys, so either one can be present without the other.
			_skillCounterWeight 	= data.Contains (MetaPuzzleBotModel.meta_skill_counter_weight)		? (data.GetObject (MetaPuzzleBotModel.meta_skill_counter_weight)	.GetInt)			: 0;
			_combo2Weight 			= data.Contains (MetaPuzzleBotModel.meta_combo_2_weight)			? (data.GetObject (MetaPuzzleBotModel.meta_combo_2_weight)			.GetInt)			: 0;
			_onColorWeight 			= data.Contains (MetaPuzzleBotModel.meta_on_color_weight)			? (data.GetObject (MetaPuzzleBotModel.meta_on_color_weight)			.GetInt)			: 0;
		}

		/// <summary>
		/// The properties only return their fields. There are no setters, so a caller cannot change
		/// a weight after loading.
		/// </summary>
		public int Match10Weight {
			get { return _match10Weight; }
		}

		public int Combo4Weight {
			get { return _combo4Weight; }
		}

		/// <summary>
		/// This is the only float getter. Comparing it with an int value converts the int to float.
		/// </summary>
		public float SkillCounterThreshold {
			get { return _skillCounterThreshold; }
		}

		public int Match7Weight {
			get { return _match7Weight; }
		}

		public int Combo5Weight {
			get { return _combo5Weight; }
		}

		public int Match6Weight {
			get { return _match6Weight; }
		}

		public int Match3Weight {
			get { return _match3Weight; }
		}

		public int Version {
			get { return _version; }
		}

		public int Combo3Weight {
			get { return _combo3Weight; }
		}

		public int Match9Weight {
			get { return _match9Weight; }
		}

		public int Match8Weight {
			get { return _match8Weight; }
		}

		public int Match5Weight {
			get { return _match5Weight; }
		}

		public int OffColorWeight {
			get { return _offColorWeight; }
		}

		public int Match4Weight {
			get { return _match4Weight; }
		}

		public int SkillCounterWeight {
			get { return _skillCounterWeight; }
		}

		public int Combo2Weight {
			get { return _combo2Weight; }
		}

		/// <summary>
		/// Nothing here combines the on-colour and off-colour values. Any comparison or sum of them
		/// is done by the caller.
		/// </summary>
		public int OnColorWeight {
			get { return _onColorWeight; }
		}
	}
}
