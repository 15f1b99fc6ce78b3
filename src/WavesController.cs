/*
 * Tracks the enemy waves of a battle and preloads what each wave needs. A Model adapts one of
 * three data sources to a common wave list: a dungeon event, a daily dungeon or a one-wave arena
 * fight. CreateModel picks the adapter and returns null for null input. Initialize stores the
 * model and the MonoBehaviour used to run coroutines, caches every wave's effects and portraits in
 * parallel, then starts or laps the wave timer and calls back. The current wave starts before the
 * first wave, at -1, and LoadNextWave moves it forward; the deck, bot and background accessors
 * read that index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameDataModel;
using GameDataModel.Models;
using UnityEngine;
using BridaFen.Common.Singleton;

public class WavesController {
    /// <summary>
    /// Gives indexed access to per-wave data, where the index is a zero-based wave number below
    /// waveCount.
    /// </summary>
    public abstract class Model {
        public abstract int waveCount { get; }
        public abstract IList<UserCharacter> GetDeck(int index);
        public abstract GamePuzzleBotModel GetPuzzleBot(int index);
        public abstract GameBattleBotModel GetBattleBot(int index);
        public abstract string GetBackgroundImgId(int index);
    }

    private class DungeonEventModel : WavesController.Model {
        GameDungeonEventModel _model;

        public DungeonEventModel (GameDungeonEventModel model)
        {
            _model = model;
        }

        /// <summary>
        /// Each wave of the event carries its own enemy party, bots and background id.
        /// </summary>
        public override int waveCount { get { return _model.Waves.Count; } }

        public override IList<UserCharacter> GetDeck (int index)
        {
            return _model.Waves[index].EnemyParty.UserCharacters;
        }

        public override GamePuzzleBotModel GetPuzzleBot (int index)
        {
            return _model.Waves[index].PuzzleBot;
        }

        public override GameBattleBotModel GetBattleBot (int index)
        {
            return _model.Waves[index].BattleBot;
        }

        public override string GetBackgroundImgId (int index)
        {
            return _model.Waves[index].BgPrefabId;
        }
    }

    private class DailyDungeonModel : WavesController.Model {
        GameDailyDungeonModel _model;

        public DailyDungeonModel (GameDailyDungeonModel model)
        {
            _model = model;
        }

        public override int waveCount { get { return _model.Enemies.Count; } }

        public override IList<UserCharacter> GetDeck (int index)
        {
            return _model.Enemies[index].UserCharacters;
        }

        public override GamePuzzleBotModel GetPuzzleBot (int index)
        {
            // The daily dungeon stores bot ids, so each bot is looked up in the shared
            // GameDataModelController table by the string form of its id.
            return GameDataModelController.PuzzleBot[_model.Enemies[index].PuzzleBotId.ToString()];
        }

        public override GameBattleBotModel GetBattleBot (int index)
        {
            return GameDataModelController.BattleBot[_model.Enemies[index].BattleBotId.ToString()];
        }

        public override string GetBackgroundImgId (int index)
        {
            // The background comes from the dungeon's enemy party pool, so every wave of a daily
            // dungeon returns the same id.
            var enemyPartyPool = GameDataModelController.EnemyPartyPool[_model.EnemyPartyPoolId];
            return enemyPartyPool.BgPrefabId.ToString();
        }
    }

    private class BattleArenaWaveModel : WavesController.Model {
        BattleArenaLogModel _model;

        public BattleArenaWaveModel (BattleArenaLogModel model)
        {
            _model = model;
        }

        /// <summary>
        /// An arena fight always has exactly one wave.
        /// </summary>
        public override int waveCount { get { return 1; } }

        public override IList<UserCharacter> GetDeck (int index)
        {
            // Any index but 0 yields no deck, while the bot getters ignore the index and return
            // the fight's bots for any value.
            if (index != 0) return null;
            return GameDataModelController.EnemyParty[_model.opponentId].UserCharacters;
        }

        public override GamePuzzleBotModel GetPuzzleBot (int index)
        {
            return GameDataModelController.PuzzleBot[_model.puzzleBotId.Value];
        }

        public override GameBattleBotModel GetBattleBot (int index)
        {
            return GameDataModelController.BattleBot[_model.battleBotId.Value];
        }

        public override string GetBackgroundImgId (int index)
        {
            // The arena background is found through the player's map level state, whose
            // DungeonEventId is parsed as an integer; int.Parse throws FormatException on a
            // non-numeric id.
            var mapLevelStateModel = UserProfileManager.instance.UserProfile.mapLevelState;
            var arenaModel = GameDataModelController.BattleArena[int.Parse(mapLevelStateModel.DungeonEventId)];
            return arenaModel.BgPrefabId.ToString();
        }
    }

    /// <summary>
    /// A null source gives a null model, which the controller then treats as zero waves.
    /// </summary>
    public static Model CreateModel (GameDungeonEventModel model)
    {
        return model != null ? new DungeonEventModel(model) : null;
    }

    public static Model CreateModel (GameDailyDungeonModel model)
    {
        return model != null ? new DailyDungeonModel(model) : null;
    }

    public static Model CreateModel (BattleArenaLogModel model)
    {
        return model != null ? new BattleArenaWaveModel(model) : null;
    }

    private Model _model;
    private MonoBehaviour _context;

    /// <summary>
    /// -1 means no wave is loaded yet. Until LoadNextWave runs, waveCurrent is 0, waveLeftCount
    /// equals waveCount, and the current accessors return null or an empty id.
    /// </summary>
    private int _currentWaveIndex = -1;

    public int waveCount { get { return _model != null ? _model.waveCount : 0; } }
    /// <summary>
    /// Counts the waves after the current one, e.g. 3 waves at index 0 leave 2, and at the last
    /// index 0.
    /// </summary>
    public int waveLeftCount { get { return _model != null ? _model.waveCount - (_currentWaveIndex + 1) : 0; } }

    /// <summary>
    /// One-based number of the current wave, 0 before the first LoadNextWave.
    /// </summary>
    public int waveCurrent { get { return _currentWaveIndex + 1; } }
    public IList<UserCharacter> this[int index] {
        // Out-of-range indices, including -1, return null instead of throwing.
        get { return _model != null && index >= 0 && index < waveCount ? _model.GetDeck(index) : null; } 
    }
    public IList<UserCharacter> currentDeck { get { return this[_currentWaveIndex]; } }

    public GamePuzzleBotModel currentPuzzleBot { get {
            if (_model != null && _currentWaveIndex >= 0 && _currentWaveIndex < waveCount)
                return _model.GetPuzzleBot(_currentWaveIndex);
            return null;
        }
    }

    public GameBattleBotModel currentBattleBot { get {
        if (_model != null && _currentWaveIndex >= 0 && _currentWaveIndex < waveCount)
                return _model.GetBattleBot(_currentWaveIndex);
            return null;
        }
    }

    /// <summary>
    /// Returns string.Empty, not null, when no wave is current.
    /// </summary>
    public string currentBackgroundImgId { get {
            if (_model != null && _currentWaveIndex >= 0 && _currentWaveIndex < waveCount)
                return _model.GetBackgroundImgId(_currentWaveIndex);
            return string.Empty;
        }
    }

    private StopWatch _waveTimer = new StopWatch();

    public StopWatch waveTimer { get { return _waveTimer; } }

    /// <summary>
    /// matchesPerWave returns this same instance, so entries added through it are kept here.
    /// </summary>
    private List<int> _matchesPerWave = new List<int>();

    public IList<int> matchesPerWave { get { return _matchesPerWave; } }

    public void Initialize (MonoBehaviour context, Model model, Action<Exception> callback = null)
    {
        // _model and _context must be set before the coroutine starts, since waveCount reads the
        // model and CacheWave starts its coroutines on the context.
        _model = model;
        _context = context;
        _context.StartCoroutine(InitializeCoroutine(model, callback));
    }

    private IEnumerator InitializeCoroutine (Model model, Action<Exception> callback = null)
    {
        // Every wave is cached at once and counted as it finishes. With a null model waveCount is
        // 0, so the loop and the wait are skipped and the callback runs inside StartCoroutine
        // itself.
        int doneCount = 0;
        for (int i = 0; i < waveCount; i++) {
            CacheWave(i, () => {
                doneCount++;
            });
        }

        while (doneCount < waveCount) yield return null;

        // The first initialization starts the wave timer; a later one records a lap instead.
        if (!waveTimer.IsStarted) {
            waveTimer.Start();
        }
        else {
            waveTimer.Lap();
        }

        // Reports success with a null exception.
        if (callback != null) callback(null);
    }

    /// <summary>
    /// Can be called for any index; an index with no deck calls back without loading anything.
    /// </summary>
    public void CacheWave (int waveIndex, Action callback = null)
    {
        _context.StartCoroutine(CacheWaveCoroutine(waveIndex, callback));
    }

    private IEnumerator CacheWaveCoroutine (int waveIndex, Action callback = null)
    {
        var wave = this[waveIndex];
        if (wave != null)
        {
            // vfxMaxCount counts the VFX loads started. The counters are compared only after the
            // loop has issued every load, so loads that call back at once cannot end the wait
            // early.
            int vfxdoneCount = 0;
            int vfxMaxCount = 0;
            int pedestalDoneCount = 0;
            int faceDoneCount = 0;
            foreach(var character in wave)
            {
                var characterModel = character.characterDM;
                // For each skill, the caster VFX and each effect's apply, reapply, counter,
                // discard and remove VFX are loaded when the name is not empty. For example, a
                // caster VFX plus one effect with apply and remove VFX adds 3 to vfxMaxCount.
                if(characterModel.AttackSkill != null)
                {
                    if(!string.IsNullOrEmpty(characterModel.AttackSkill.CasterVfx))
                    {
                        vfxMaxCount++;
                        VFXFactory.instance.LoadCasterVFX(characterModel.AttackSkill.CasterVfx, () => {
                            vfxdoneCount++;    
                        });
                    }

                    var attackSkillEffects = characterModel.AttackSkill.SkillEffects;
                    for(int i = 0; i < attackSkillEffects.Count; i++)
                    {
                        var singleFX = attackSkillEffects[i];
                        if(!string.IsNullOrEmpty(singleFX.ApplyVfx))
                        {
                            vfxMaxCount++;
                            VFXFactory.instance.LoadTargetVFX(singleFX.ApplyVfx, () => {
                                vfxdoneCount++;    
                            });
                        }

                        if(!string.IsNullOrEmpty(singleFX.ReapplyVfx))
                        {
                            vfxMaxCount++;
                            VFXFactory.instance.LoadTargetVFX(singleFX.ReapplyVfx, () => {
                                vfxdoneCount++;    
                            });
                        }

                        if(!string.IsNullOrEmpty(singleFX.CounterVfx))
                        {
                            vfxMaxCount++;
                            VFXFactory.instance.LoadTargetVFX(singleFX.CounterVfx, () => {
                                vfxdoneCount++;    
                            });
                        }

                        if(!string.IsNullOrEmpty(singleFX.DiscardVfx))
                        {
                            vfxMaxCount++;
                            VFXFactory.instance.LoadTargetVFX(singleFX.DiscardVfx, () => {
                                vfxdoneCount++;    
                            });
                        }

                        if(!string.IsNullOrEmpty(singleFX.RemoveVfx))
                        {
                            vfxMaxCount++;
                            VFXFactory.instance.LoadTargetVFX(singleFX.RemoveVfx, () => {
                                vfxdoneCount++;    
                            });
                        }
                    }
                }

                // The main skill is preloaded the same way as the attack skill.
                if(characterModel.MainSkill != null)
                {
                    if(!string.IsNullOrEmpty(characterModel.MainSkill.CasterVfx))
                    {
                        vfxMaxCount++;
                        VFXFactory.instance.LoadCasterVFX(characterModel.MainSkill.CasterVfx, () => {
                            vfxdoneCount++;    
                        });
                    }

                    var attackSkillEffects = characterModel.MainSkill.SkillEffects;
                    for(int i = 0; i < attackSkillEffects.Count; i++)
                    {
                        var singleFX = attackSkillEffects[i];
                        if(!string.IsNullOrEmpty(singleFX.ApplyVfx))
                        {
                            vfxMaxCount++;
                            VFXFactory.instance.LoadTargetVFX(singleFX.ApplyVfx, () => {
                                vfxdoneCount++;    
                            });
                        }

                        if(!string.IsNullOrEmpty(singleFX.ReapplyVfx))
                        {
                            vfxMaxCount++;
                            VFXFactory.instance.LoadTargetVFX(singleFX.ReapplyVfx, () => {
                                vfxdoneCount++;    
                            });
                        }

                        if(!string.IsNullOrEmpty(singleFX.CounterVfx))
                        {
                            vfxMaxCount++;
                            VFXFactory.instance.LoadTargetVFX(singleFX.CounterVfx, () => {
                                vfxdoneCount++;    
                            });
                        }

                        if(!string.IsNullOrEmpty(singleFX.DiscardVfx))
                        {
                            vfxMaxCount++;
                            VFXFactory.instance.LoadTargetVFX(singleFX.DiscardVfx, () => {
                                vfxdoneCount++;    
                            });
                        }

                        if(!string.IsNullOrEmpty(singleFX.RemoveVfx))
                        {
                            vfxMaxCount++;
                            VFXFactory.instance.LoadTargetVFX(singleFX.RemoveVfx, () => {
                                vfxdoneCount++;    
                            });
                        }
                    }
                }

                // Each character also needs its pedestal and large face sprites cached, with one
                // callback each.
                RemoteTextureCache.CacheThis(RemoteSpriteLoader.GetSpriteURL(characterModel.Id, RemoteSpriteLoader.Type.Pedestal), () => {
                    pedestalDoneCount++;
                });
                RemoteTextureCache.CacheThis(RemoteSpriteLoader.GetSpriteURL(characterModel.Id, RemoteSpriteLoader.Type.FaceBig), () => {
                    faceDoneCount++;
                });
            }

            // Waits with no timeout until every pedestal, face and VFX load has called back. The
            // do form yields at least one frame even for an empty deck.
            do yield return null; while (pedestalDoneCount < wave.Count || faceDoneCount < wave.Count || vfxdoneCount < vfxMaxCount);
        }

        if (callback != null) {
            callback();
        }
    }

    /// <summary>
    /// Once no wave remains, returns false and leaves the index at the last wave. The march sound
    /// plays on every call after the first, including one that finds no next wave. With 3 waves: -1
    /// to 0 is silent, 0 to 1 and 1 to 2 play the sound, then a call returns false with sound.
    /// </summary>
    public bool LoadNextWave ()
    {
        if (_currentWaveIndex >= 0) {
            AudioController.PlaySFX(SFXClipType.NextWaveMarch);
        }

        if (_currentWaveIndex + 1 < waveCount) {
            _currentWaveIndex++;
            return true;
        }

        return false;
    }
};
