/*
 * Holds one puzzle drop pattern row: a puzzle piece id, a drop pattern id, an integer probability
 * and a version, each 0 when its key is missing. The navigation properties resolve the ids through
 * GameDataModelController tables on every read, without caching.
 */
using UnityEngine;
using GameDataModel;
using GameDataModel.Metas;
using GameDataModel.JSON;


namespace GameDataModel.Models{
	public class GamePuzzleDropPatternModel : GameBaseModel
	{
		private int _version;
		private int _puzzlePieceId;
		private int _dropPatternId;
		private int _probability;

		public GamePuzzleDropPatternModel (InterfaceJson data) : base (data)
		{
			_version			= data.Contains (MetaPuzzleDropPatternModel.meta_version)			? (data.GetObject (MetaPuzzleDropPatternModel.meta_version)			.GetInt)		: 0;
			_puzzlePieceId 		= data.Contains (MetaPuzzleDropPatternModel.meta_puzzle_piece_id)	? (data.GetObject (MetaPuzzleDropPatternModel.meta_puzzle_piece_id)	.GetInt)		: 0;
			_dropPatternId 		= data.Contains (MetaPuzzleDropPatternModel.meta_drop_pattern_id)	? (data.GetObject (MetaPuzzleDropPatternModel.meta_drop_pattern_id)	.GetInt)		: 0;
			_probability 		= data.Contains (MetaPuzzleDropPatternModel.meta_probability)		? (data.GetObject (MetaPuzzleDropPatternModel.meta_probability)		.GetInt)		: 0;
		}

		public int Version {
			get { return _version; }
		}

		public int PuzzlePieceId {
			get { return _puzzlePieceId; }
		}

		public int DropPatternId {
			get { return _dropPatternId; }
		}

		public int Probability {
			get { return _probability; }
		}

		/// <summary>
		/// Looks the id up in the same PuzzleDropPattern table this type belongs to, so the result
		/// is another row of this model type.
		/// </summary>
		public GamePuzzleDropPatternModel DropPattern {
			get { return GameDataModelController.PuzzleDropPattern.GetModel( _dropPatternId ); }
		}

		public GamePuzzlePieceModel PuzzlePiece {
			get { return GameDataModelController.PuzzlePiece.GetModel( _puzzlePieceId ); }
		}

		/// <summary>
		/// Divides the stored integer by 100 as a float, so a stored 250 yields 2.5 and a missing
		/// value yields 0.
		/// </summary>
		public float ProbabilityPercent {
			get { return _probability / 100.0f; }
		}
	}
}
