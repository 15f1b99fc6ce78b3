/*
 * Fills up to three pedestal sprite loaders with random, distinct characters from a gacha pool,
 * then starts a fade once the requested images report back. LoadCharactersFromPool starts a
 * coroutine that first waits for getGachaParty to fill _selectedCharacters and signal through its
 * callback. It then starts one reload per assigned card slot that has a character. It waits until
 * the shared _loadedCards counter reaches that expected count before calling
 * _fader.StartAnimation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameDataModel;
using GameDataModel.Models;
using GameDataModel.EnumTypes;
using BridaFen.Common;
using LinqTools;

public class GachaDoorPedestalsLoader : MonoBehaviour
{
    const int CARDS_PER_GACHA = 3;

    [SerializeField]
    private Fader _fader;
    [SerializeField]
    private RemoteSpriteLoader _card1;
    [SerializeField]
    private RemoteSpriteLoader _card2;
    [SerializeField]
    private RemoteSpriteLoader _card3;
    private List<string>  _selectedCharacters;

    /// <summary>
    /// Incremented by each reload callback; the coroutine compares it with the expected number of
    /// loads.
    /// </summary>
    private int _loadedCards = 0;

    public void LoadCharactersFromPool(int poolID)
    {
        StartCoroutine(loadCharacters(poolID));
    }

    private IEnumerator<object> loadCharacters(int poolID)
    {
        bool done = false;
        getGachaParty(poolID, CARDS_PER_GACHA, (c) => { done = true; });
        while (!done) yield return null;

        // Only slots that are assigned and have a character count. With a pool of 2, the expected
        // count is 2 and _card3 is left unchanged.
        int expected = 0;
        if (_card1 != null && _selectedCharacters.Count > 0)
        {
            expected++;
            loadCharacter(_card1, _selectedCharacters[0]);
        }
        if (_card2 != null && _selectedCharacters.Count > 1)
        {
            expected++;
            loadCharacter(_card2, _selectedCharacters[1]);
        }
        if (_card3 != null && _selectedCharacters.Count > 2)
        {
            expected++;
            loadCharacter(_card3, _selectedCharacters[2]);
        }

        while (_loadedCards < expected) yield return null;

        _fader.StartAnimation();
    }

    private void getGachaParty(int poolID, int charactersNumber, System.Action<GachaDoorPedestalsLoader> callback)
    {
        if (!GachaPrisonController.ShowablePoolCards.ContainsKey(poolID))
        {
            Debug.LogError("GachaDoorPedestalsLoader ERROR: the   "+poolID+" doesn't exists");
            return;
        }
        List<GameGachaPoolModel> chars = GachaPrisonController.ShowablePoolCards[poolID];

        _selectedCharacters = new List<string>();
        
        System.Random rand = new System.Random();

        int partySize = charactersNumber;
        int rangeMin = 0;
        int rangeMax = chars.Count;

        //this set is guaranteed to be unique and will contian partySize elements (unless the pool contains less cards
        var set = Enumerable.Range(0, int.MaxValue).Select(i => rand.Next(rangeMin, rangeMax)).Distinct().Take(Math.Min(partySize, rangeMax - rangeMin)).ToList();

        //get a random character from every pedestal configuration.
        for (int i = 0; i < set.Count; i++)
        {
            string characterID = chars[set[i]].CharacterId.ToString();
            _selectedCharacters.Add(characterID);
        }

        if (callback != null)
        {
            callback(this);
        }
    }

    private void loadCharacter(RemoteSpriteLoader portrait, string id)
    {
        portrait.id = id;
        // The counter rises on every reload callback, whatever value it receives.
        portrait.Reload((s) =>
        {
            ++_loadedCards;
        });
    }
}
