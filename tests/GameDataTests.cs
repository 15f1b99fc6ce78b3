/*
 * Tests of the game data controller, run against a stepped engine and a new temporary persistent
 * data path for each test. Tests either load the bundled bootstrap through LoadMetadataByFrames or
 * pass server data straight to SetMetadata. Logged collects messages of one log type raised while
 * an action runs, so lookups can be checked for their warnings and errors. The odd-record data,
 * built from the bootstrap, drives the tests on id zero, full-cache misses and records that fail
 * to build. SetUp and TearDown both reset the engine, so loaded state does not carry over between
 * tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GameDataModel;
using GameDataModel.EnumTypes;
using GameDataModel.Models;
using NUnit.Framework;
using UnityEngine;

namespace Game.Tests
{
    // The game data. GameDataModelController and its modules load the shipped bootstrap data
    // on the frame loop and answer from it; server data is saved and read back on the next start.
    public class GameDataTests
    {
        // Server data in which one character record has id 0 and one cannot be built (it has no id);
        // the other collections are the bootstrap's.
        static string DataWithOddRecords
        {
            get
            {
                // The bootstrap is parsed again on every get, so each caller gets its own copy.
                // Only the character collection is replaced: "0" has id 0, "7" has only an id, and
                // "9" has no id.
                JsonObject data = JsonNode.Parse(BootstrapText).AsObject();
                data["character"] = JsonNode.Parse("{\"data\": {\"0\": {\"id\": 0, \"kn\": \"char_zero\"}, \"7\": {\"id\": 7}, \"9\": {\"kn\": \"char_nine\"}}}");
                return data.ToJsonString();
            }
        }

        /// <summary>
        /// Set as the persistent data path, so data saved by one test is never read back by
        /// another.
        /// </summary>
        string dataPath;

        [SetUp]
        public void ResetEngine()
        {
            Engine.Reset();
            // The "N" format gives 32 hex digits with no hyphens, making a unique folder name per
            // test.
            dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = dataPath;
        }

        [TearDown]
        public void RemoveSavedData()
        {
            Engine.Reset();
            try
            {
                // The delete is recursive. DirectoryNotFoundException derives from IOException, so
                // a test that never saved anything still tears down without failing.
                Directory.Delete(dataPath, true);
            }
            catch (IOException)
            {
            }
        }

        static string BootstrapText
        {
            // The file is read from disk on every get, so each test starts from the shipped text.
            get { return File.ReadAllText(Path.Combine(Application.streamingAssetsPath, GameDataModelController.DEFAULT_FILE_PATH)); }
        }

        // What the game does at start: saved data if any, else the bundled default, loaded by frames.
        internal static void LoadMetadataByFrames()
        {
            GameDataModelController.LoadMetadata();
            // The engine is stepped until the cache state reaches Full. The test fails if
            // StepUntil gives up at its 5f limit.
            Assert.That(Engine.StepUntil(() => GameDataModelController.CurrentCacheState == GameDataModelControllerCacheState.Full, 5f), Is.True);
        }

        internal static List<string> Logged(LogType type, Action action)
        {
            var logged = new List<string>();
            // Only messages of exactly the requested type are kept.
            Action<string, LogType> record = (text, t) => { if (t == type) logged.Add(text); };
            Debug.logged += record;
            try
            {
                action();
            }
            finally
            {
                // The handler is removed in finally, so an assertion failing inside the action
                // cannot leave it attached for later tests.
                Debug.logged -= record;
            }
            return logged;
        }

        [Test]
        public void BootstrapDataLoadsByFramesAndTheModulesAnswer()
        {
            LoadMetadataByFrames();
            Assert.That(GameDataModelController.CurrentDataState, Is.EqualTo(GameDataModelControllerDataState.Assigned));

            GameCharacterModel wizard = GameDataModelController.Character.GetModel(2);
            Assert.That(wizard.UnitClass, Is.EqualTo(UnitConstants.UnitClass.Wizard));
            Assert.That(wizard.AttackSkill.Id, Is.EqualTo("2"));
            Assert.That(wizard.MainSkill.SkillEffects.Select(e => e.Type), Is.EqualTo(new[] { SkillEffectType.Heal }));
            Assert.That(wizard.AdjustedHP(3), Is.EqualTo(200));

            GameRegionModel region = GameDataModelController.Region.GetModel(1);
            Assert.That(GameDataModelController.Zone.GetAllModelsByRegion(region.Id).Select(z => z.Id), Is.EqualTo(new[] { "1", "2" }));
            Assert.That(region.Dungeons.Select(d => d.intId), Is.EqualTo(new[] { 1, 2 }));
            Assert.That(GameDataModelController.Dungeon.GetModel(2).PrevDungeonID, Is.EqualTo(1));
            // A lookup by zone loads the records first, also once the caches were cleared.
            GameDataModelController.ClearAllCaches();
            Assert.That(GameDataModelController.EventPoint.GetAllModelsByZone("1").Select(p => p.Id), Is.EqualTo(new[] { "1", "2", "4" }));

            Assert.That(GameDataModelController.Item.GetModel(GameDataModelController.Constant.GachaKey).ItemCategory, Is.EqualTo(ItemType.GACHA_KEY));
            Assert.That(GameDataModelController.Constant.StaminaRecoveryTime, Is.EqualTo(5));
            Assert.That(GameDataModelController.Constant.LastSkillEffectPause, Is.EqualTo(0.5f));

            GameErrorsModel error = GameDataModelController.Errors.GetModel((int)ErrorId.NetworkError);
            Assert.That(error.ErrorType, Is.EqualTo(ErrorType.NetworkError));
            Assert.That(error.Message, Is.EqualTo("Could not reach the server."));

            Assert.That(wizard.Name, Is.EqualTo("Young Wizard"));
            // The name is looked up in the current language each time it is read, not fixed when
            // the data was loaded.
            LocalizationManager.instance.CurrentLanguage = LocalizationManager.Language.Spanish;
            Assert.That(wizard.Name, Is.EqualTo("Mago joven"));
        }

        [Test]
        public void ServerDataIsSavedAndReadBackOnTheNextStart()
        {
            // The version and the stamina recovery value are both changed, from "1" to "2" and
            // from "5" to "7". This way the later reads can only match if the saved file was used
            // rather than the bootstrap.
            string serverData = BootstrapText
                .Replace("\"version\": \"1\"", "\"version\": \"2\"")
                .Replace("{\"id\": \"stamina_recovery_time\", \"v\": 1, \"t\": 1, \"vl\": \"5\"}", "{\"id\": \"stamina_recovery_time\", \"v\": 1, \"t\": 1, \"vl\": \"7\"}");
            LoadMetadataByFrames();

            // Server data that lacks a collection the game reads is refused.
            Assert.That(GameDataModelController.SetMetadata(serverData.Replace("\"skill\":", "\"skills\":")), Is.False);
            Assert.That(GameDataModelController.SetMetadata(serverData), Is.True);
            GameDataModelController.SaveData();
            // A marker job is queued after the save, and the engine is stepped until it runs, so
            // the save queued before it has had its turn.
            bool written = false;
            WorkQueue.Do(() => written = true);
            Assert.That(Engine.StepUntil(() => written, 5f), Is.True);
            // The checksum is the one for the text that was accepted, not for the bootstrap.
            Assert.That(GameDataModelController.SHA1Sum, Is.EqualTo(HashUtility.SHA1Sum(serverData)));

            // Resetting and loading again acts as the next start, with the same persistent data
            // path.
            Engine.Reset();
            LoadMetadataByFrames();

            Assert.That(GameDataModelController.Version, Is.EqualTo("2"));
            Assert.That(GameDataModelController.Constant.StaminaRecoveryTime, Is.EqualTo(7));
            Assert.That(GameDataModelController.Character.CachedModelsCount, Is.EqualTo(5));
        }

        [Test]
        public void AMissingRecordIsLookedUpEachTimeAndNotCached()
        {
            LoadMetadataByFrames();
            GameDataModelController.ClearAllCaches();

            // The caches were cleared first, so this miss reaches the lookup rather than a full
            // cache. It returns null and logs a warning.
            List<string> warnings = Logged(LogType.Warning, () => Assert.That(GameDataModelController.Character.GetModel(99), Is.Null));

            Assert.That(warnings, Has.Some.Contains("Document with ID [99] could not be found"));
            Assert.That(GameDataModelController.Character.GetModel(1).KeyName, Is.EqualTo("char_1_name"));
            // Only the successful lookup for 1 is cached; the miss for 99 added nothing.
            Assert.That(GameDataModelController.Character.CachedModelsCount, Is.EqualTo(1));
        }

        [Test]
        public void IdZeroIsNoRecord()
        {
            // No bootstrap load is done here; the odd data is set directly.
            Assert.That(GameDataModelController.SetMetadata(DataWithOddRecords), Is.True);

            Assert.That(GameDataModelController.Character.GetModel("0").KeyName, Is.EqualTo("char_zero"));
            // The string key "0" finds the record, but the integer 0 yields null.
            Assert.That(GameDataModelController.Character.GetModel(0), Is.Null);
        }

        [Test]
        public void AFullCacheMissIsFinal()
        {
            Assert.That(GameDataModelController.SetMetadata(DataWithOddRecords), Is.True);
            Assert.That(GameDataModelController.CurrentCacheState, Is.EqualTo(GameDataModelControllerCacheState.Full));

            // The raw document is present, yet no model was built for it because it has no id.
            Assert.That(GameDataModelController.ExistDocument("character", "9"), Is.True);
            Assert.That(GameDataModelController.Character.ExistModel(9), Is.False);
            // With the cache Full, the miss returns null and logs no error.
            List<string> errors = Logged(LogType.Error, () => Assert.That(GameDataModelController.Character.GetModel(9), Is.Null));
            Assert.That(errors, Is.Empty);
        }

        [Test]
        public void ARecordThatFailsToBuildIsSkippedAndReportedAsNull()
        {
            // Filling the cache logs an error for record "9". The other two records, "0" and "7",
            // are cached.
            List<string> fillErrors = Logged(LogType.Error, () => GameDataModelController.SetMetadata(DataWithOddRecords));
            Assert.That(fillErrors, Has.Some.Contains("FillCacheSafe"));
            Assert.That(GameDataModelController.Character.CachedModelsCount, Is.EqualTo(2));

            GameDataModelController.ClearAllCaches();
            // The lookup is run twice to show that the failure is not remembered: each call tries
            // the build again and logs again.
            for (int i = 0; i < 2; i++)
            {
                List<string> errors = Logged(LogType.Error, () => Assert.That(GameDataModelController.Character.GetModel(9), Is.Null));
                Assert.That(errors, Has.Some.Contains("DataModuleController.GetModel"));
            }
            // After the caches were cleared, the failed lookups left nothing cached.
            Assert.That(GameDataModelController.Character.CachedModelsCount, Is.EqualTo(0));
        }
    }
}
