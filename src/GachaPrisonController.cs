/*
 * Groups every gacha pool model by its pool id in a static dictionary, then starts pedestal sprite
 * downloads for up to ten characters per pool. PreloadAll runs the grouping first and passes the
 * download pass as its callback, so the dictionary is full before any download starts. The
 * dictionary is static and never cleared, so calling PreloadAll again adds every model to its list
 * a second time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GachaPrisonController : MonoBehaviour
{
	// Preloading constant
	private const int MAX_CARDS_PER_POOL = 10;

	private static Dictionary<int, List<GameDataModel.Models.GameGachaPoolModel>> _showablePoolCards = new Dictionary<int, List<GameDataModel.Models.GameGachaPoolModel>>();
	public static Dictionary<int, List<GameDataModel.Models.GameGachaPoolModel>> ShowablePoolCards { get { return _showablePoolCards; } }

	public static void PreloadAll()
	{
		CreateGachaPools(() => { DownloadCards(); });
	}

	private static void CreateGachaPools(Action cb = null)
	{
		var poolModels = GameDataModel.GameDataModelController.GachaPool.GetAllModels();

		int totalPools = poolModels.Count;
		for (int i = 0; i < totalPools; i++)
		{
			// Models are kept in the order GetAllModels returns them, which decides which cards
			// fall under the per-pool cap.
			int poolId = poolModels[i].PoolId;

			// Group every model under its pool id
			if (!_showablePoolCards.ContainsKey(poolId))
			{
				_showablePoolCards.Add(poolId, new List<GameDataModel.Models.GameGachaPoolModel>());
			}

			GameDataModel.Models.GameGachaPoolModel model = poolModels[i];

			_showablePoolCards[poolId].Add(model);
		}

		// Callback
		if (cb != null)
		{
			cb.Invoke();
		}
	}

	private static void DownloadCards()
	{
		foreach (var pool in _showablePoolCards.Values)
		{
			int count = pool.Count;
			// Cap example: a pool holding 14 models downloads only the first 10, while a pool of 3
			// downloads all 3.
			if(count > MAX_CARDS_PER_POOL)
			{
				count = MAX_CARDS_PER_POOL;
			}

			for (int j = 0; j < count; j++)
			{
				string characterId = pool[j].CharacterId.ToString();
				// Each URL comes from the character id as text plus the Pedestal sprite type.
				string url = RemoteSpriteLoader.GetSpriteURL(characterId, SpriteLoader.Type.Pedestal);
				
				RemoteTextureCache.DownloadAndSave(url, null);
			}
		}
	}
}
