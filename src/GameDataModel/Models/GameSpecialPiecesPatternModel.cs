/*
 * Loads a special-pieces pattern record: two raw JSON-text lists of puzzle piece ids, one for
 * on-color and one for off-color, plus a reward bundle id and version. OnColorPiece and
 * OffColorPiece each parse their text on first read and resolve ids through
 * GameDataModelController.PuzzlePiece. Ids with no model are skipped after a warning, and each
 * list is then cached in its own field. RewardBundle does not cache and queries the controller on
 * every read.
 */
using System.Collections.Generic;
using GameDataModel.JSON;
using GameDataModel.Metas;
using LitJson;

namespace GameDataModel.Models
{
	public class GameSpecialPiecesPatternModel : GameBaseModel
	{
		public GameSpecialPiecesPatternModel(InterfaceJson data) : base(data)
		{
			_offColorGeneration = data.Contains(MetaSpecialPiecesPatternModel.meta_off_color_generation) ? data.GetObject(MetaSpecialPiecesPatternModel.meta_off_color_generation).GetString : string.Empty;
			_rewardBundleId = data.Contains(MetaSpecialPiecesPatternModel.meta_reward_bundle_id) ? data.GetObject(MetaSpecialPiecesPatternModel.meta_reward_bundle_id).GetInt : 0;
			_onColorGeneration = data.Contains(MetaSpecialPiecesPatternModel.meta_on_color_generation) ? data.GetObject(MetaSpecialPiecesPatternModel.meta_on_color_generation).GetString : string.Empty;
			_version = data.Contains(MetaSpecialPiecesPatternModel.meta_version) ? data.GetObject(MetaSpecialPiecesPatternModel.meta_version).GetInt : 0;
		}

		private string _offColorGeneration;
		public string OffColorGeneration { get { return _offColorGeneration; } }

		private int _rewardBundleId;
		public int RewardBundleId { get { return _rewardBundleId; } }

		private string _onColorGeneration;
		public string OnColorGeneration { get { return _onColorGeneration; } }

		private int _version;
		public int Version { get { return _version; } }

		private List<GamePuzzlePieceModel> _onColorPieces;
		public List<GamePuzzlePieceModel> OnColorPiece
		{
			get
			{
				if (_onColorPieces == null)
				{
					_onColorPieces = new List<GamePuzzlePieceModel>();
					// An empty or absent field is parsed as an empty array, so the list stays
					// empty instead of failing to parse.
					var pieces = JsonMapper.ToObject(string.IsNullOrEmpty(_onColorGeneration) ? "[]" : _onColorGeneration);
					for (int i = 0; i < pieces.Count; ++i)
					{
						var pieceId = (int)pieces[i];

						// The existence check runs before GetModel so unknown ids are dropped; for
						// example "[4,99]" with no piece 99 gives a one-element list holding piece
						// 4.
						if (!GameDataModelController.PuzzlePiece.ExistModel(pieceId))
						{
							Log.WarningNoTrace(">>>GameSpecialPiecesPatternModel.OnColorPiece:: Piece model does not Exist [{0}]", pieceId);
							continue;
						}
						_onColorPieces.Add(GameDataModelController.PuzzlePiece.GetModel(pieceId));
					}
				}
				return _onColorPieces;
			}
		}

		private List<GamePuzzlePieceModel> _offColorPieces;
		public List<GamePuzzlePieceModel> OffColorPiece
		{
			get
			{
				// This follows the same steps as OnColorPiece but on the off-color text, with a
				// separate cache, so reading one list never builds the other.
				if (_offColorPieces == null)
				{
					_offColorPieces = new List<GamePuzzlePieceModel>();
					var pieces = JsonMapper.ToObject(string.IsNullOrEmpty(_offColorGeneration) ? "[]" : _offColorGeneration);
					for (int i = 0; i < pieces.Count; ++i)
					{
						var pieceId = (int)pieces[i];

						if (!GameDataModelController.PuzzlePiece.ExistModel(pieceId))
						{
							Log.WarningNoTrace(">>>GameSpecialPiecesPatternModel.OnColorPiece:: Piece model does not Exist [{0}]", pieceId);
							continue;
						}
						_offColorPieces.Add(GameDataModelController.PuzzlePiece.GetModel(pieceId));
					}
				}
				return _offColorPieces;
			}
		}

		/// <summary>
		/// This is recomputed on every access from the stored bundle id, which is 0 when the key is
		/// absent.
		/// </summary>
		public List<GameRewardBundleModel> RewardBundle { get { return GameDataModelController.RewardBundle.GetAllModelsByBundleId(_rewardBundleId); } }
	}
}
