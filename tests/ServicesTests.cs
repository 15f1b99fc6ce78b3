/*
 * End-to-end tests for the services that sit next to play: battle puzzle stats saved to file and
 * server and restored at login, a login that survives a corrupt stats file, the analytics queue
 * holding events until the LCD controller exists, the stamina notification being scheduled and
 * cancelled, and asset bundles and remote textures being cached. Every test gets a freshly started
 * server session in SetUp, and TearDown stops that same session, so no server state carries over
 * between tests. The tests drive the engine through helpers from the other test classes and wait
 * on conditions rather than fixed delays.
 */
using System;
using System.IO;
using System.Linq;
using Analytics;
using BridaFen.Common.Singleton;
using BridaFen.Storage;
using Game.Start;
using GameDataModel;
using GameStats;
using GameStats.Module;
using GameStats.Persistent;
using GameStats.Sample;
using LCD;
using LitJson;
using NUnit.Framework;
using UnityEngine;

namespace Game.Tests
{
    // The services beside play. Puzzle stats are sampled in a battle of the game brought online
    // as the start program brings it; notifications and the asset downloads run against the game server
    // stand-in, started as the session tests start it; analytics go to the LCD stand-in.
    public class ServicesTests
    {
        /// <summary>
        /// Short aliases so the board rows passed to Lay read as a grid of piece types.
        /// </summary>
        const BBPieceType Z = BBPieceType.TokenWizard;
        const BBPieceType S = BBPieceType.StoneTokenGuardian;

        /// <summary>
        /// Kept across SetUp and TearDown so the server stopped after a test is the one started
        /// before it.
        /// </summary>
        SessionTests session;

        [SetUp]
        public void StartServer()
        {
            session = new SessionTests();
            session.StartServer();
            // Asset and texture downloads go to the session's server, and the bundle name checked
            // in the bundle test is built from AppConfig.Server.
            AppConfig.AssetHost = AppConfig.Server;
        }

        [TearDown]
        public void StopServer()
        {
            session.StopServer();
        }

        [Test]
        public void PuzzleStatsSampledInABattleGoToTheServerAndTheFileAndComeBackAtTheNextLogin()
        {
            // The game as the start program brings it online, on a server stand-in of its own.
            using (Boot boot = new Boot())
            {
                // The battle can only be built once Run has reported that the game came online; a
                // false result ends the test here.
                Assert.That(boot.Run(120f), Is.True);
                BattleTests.Battle battle = BattleTests.DungeonEventBattle();
                // Waits for the intro callback so the puzzle model exists before the board is laid
                // on it.
                BattleTests.Wait(cb => battle.Manager.GoToIntro(cb));

                // The puzzle: one match of three wizards, which charge no unit of the party (a warrior), then
                // the battle, won.
                PuzzleTests.Lay(battle.Puzzle.Model,
                    new[] { Z, Z, S },
                    new[] { S, S, Z });
                PuzzleTests.StartPlayerTurn(battle.Puzzle);
                PuzzleTests.Move(battle.Puzzle, 1, 2, 0, 2);
                // The match and any chain resolve here, before the battle is fought, so the piece
                // sampler has already counted the single match.
                PuzzleTests.EndTurnAndChain(battle.Puzzle);
                bool answered = false;
                // The battle is fought until the client logs the server's match-result response,
                // because that answer is what leads to the stats being saved; |= keeps the flag
                // true once the line has been seen.
                Action<string, LogType> listen = (text, type) => answered |= text.Contains("Got the response from match result");
                Debug.logged += listen;
                try
                {
                    BattleTests.Fight(battle, new PuzzleBattleDataModel(SessionTests.Profile, battle.Player, battle.Opponent), () => answered);
                }
                finally
                {
                    // Unhooked in finally so the listener never outlives the test, even when Fight
                    // throws.
                    Debug.logged -= listen;
                }
                Assert.That(battle.Opponent.remainingUnits, Is.Empty);
                PuzzleStatsModule stats = GamePlayStatsController.PuzzleStats;
                // The sampler must have stopped at the end of the battle, with one match counted
                // for the one move.
                Assert.That(stats.CurrentState, Is.EqualTo(SampleTrackerState.Stopped));
                Assert.That(stats.PieceSampler.TotalMatches, Is.EqualTo(1));
                // The file keeps its values as strings, hence the string casts: three pieces in
                // the one match, and a combo of 1 because no chain followed.
                JsonData saved = JsonMapper.ToObject(new FilePersistentStats().Load());
                Assert.That((string)saved["Puzzle"]["MaxMatchesMade"], Is.EqualTo("3"));
                Assert.That((string)saved["Puzzle"]["MaxCombo"], Is.EqualTo("1"));

                // A new run of the game: the login's profile brings the stats the server kept.
                Engine.Reset();
                // The login runs after the engine reset, so the bests can only come from the
                // profile the server sends, not from memory.
                SessionTests.LogIn();
                // After the login the bests are typed PuzzleKeyData with integer fields, unlike
                // the string values in the file.
                PuzzleKeyData best = (PuzzleKeyData)GamePlayStatsController.instance.Bests["Puzzle"];
                Assert.That(best.MaxMatchesMade, Is.EqualTo(3));
                Assert.That(best.MaxCombo, Is.EqualTo(1));
            }
        }

        [Test]
        public void ACorruptStatsFileDoesNotStopTheLoginWhileTheServerHoldsTheStats()
        {
            // Truncated JSON under the stats file's name; the login must still produce a profile
            // and must take no bests from this file.
            FileStorage.WriteAutoFile("stat_data.json", "{\"Puzzle\":{\"MaxCombo\":");

            SessionTests.LogIn();

            Assert.That(SessionTests.Profile, Is.Not.Null);
            Assert.That(GamePlayStatsController.instance.Bests, Is.Empty);
        }

        [Test]
        public void AnalyticsEventsWaitInTheQueueUntilLCDHasAToken()
        {
            // Clears reportedEvents so the counts below start from zero.
            LCDSDK.Reset();
            StringJSONHelper payload = new StringJSONHelper();
            payload.AddKeyValue("battle_id", "b1");
            // One event carries a payload and one has none; the second is reported with "{}", the
            // third argument.
            AnalyticsController.AddEventToQueue("BATTLEEND", payload, "{}");
            AnalyticsController.AddEventToQueue("GACHA", null, "{}");

            // The condition is never true, so this only lets three seconds of engine time pass in
            // 0.1 steps; nothing may be reported while no LCDController exists.
            Engine.StepUntil(() => false, 3f, 0.1f);
            Assert.That(LCDSDK.reportedEvents, Is.Empty);

            Singleton<LCDController>.Instantiate();
            SessionTests.Until(() => LCDSDK.reportedEvents.Count == 2);
            // The queue is flushed in the order the events were added, each under the GAME
            // category.
            Assert.That(LCDSDK.reportedEvents.Select(e => e.eventId), Is.EqualTo(new[] { "BATTLEEND", "GACHA" }));
            Assert.That(LCDSDK.reportedEvents.Select(e => e.category), Has.All.EqualTo("GAME"));
            Assert.That((string)JsonMapper.ToObject(LCDSDK.reportedEvents[0].payload)["battle_id"], Is.EqualTo("b1"));
            Assert.That(LCDSDK.reportedEvents[1].payload, Is.EqualTo("{}"));
        }

        [Test]
        public void SpendingStaminaSchedulesTheFullStaminaNotificationAndCancellingRemovesIt()
        {
            // scheduledNotifications is static, so it is cleared before the login to keep earlier
            // tests' entries out.
            EtceteraAndroid.scheduledNotifications.Clear();
            SessionTests.LogIn();

            ServerUtilities.PuzzleStartResponse start = null;
            // Starting a dungeon event point with an empty list is what spends stamina here.
            SessionManager.instance.DungeonEventPointStart("1", new System.Collections.Generic.List<string>(), r => start = r);
            SessionTests.Until(() => start != null);
            // The profile schedules only once the server's stamp of the spend is past on its clock; an
            // answer within the same millisecond is scheduled at the next count of the stamina.
            if (LocalNotificationManager.instance.Notifications.Count == 0)
            {
                System.Threading.Thread.Sleep(2);
                UserProfile profile = UserProfileManager.instance.UserProfile;
                // After the 2 ms sleep the clock is past the server's stamp, and assigning the
                // count to itself runs the scheduling again.
                profile.LocalStaminaCount = profile.LocalStaminaCount;
            }

            // Single fails on zero or on several entries, so exactly one notification must exist.
            LocalNotificationObject note = LocalNotificationManager.instance.Notifications.Values.Single();
            Assert.That(note.NotificationType, Is.EqualTo(LocalNotificationObject.Type.Stamina));
            Assert.That(note.SecondsFromNow, Is.GreaterThan(0));
            // The Android side must hold this notification's id and no other.
            Assert.That(EtceteraAndroid.scheduledNotifications.Keys, Is.EqualTo(new[] { note.Id }));

            // Cancelling must empty both the manager's dictionary and the Android list.
            LocalNotificationManager.CancelAllNotifications();

            Assert.That(LocalNotificationManager.instance.Notifications, Is.Empty);
            Assert.That(EtceteraAndroid.scheduledNotifications, Is.Empty);
        }

        [Test]
        public void AnAssetBundleIsDownloadedOnceAndThenServedFromTheCache()
        {
            // The metadata has to be loaded before the "regions" entry can be read from
            // GameDataModelController.AssetBundle.
            GameDataTests.LoadMetadataByFrames();
            var model = GameDataModelController.AssetBundle["regions"];

            Exception error = null;
            AssetBundleManager.IAssetBundleReference first = null;
            AssetBundleManager.instance.LoadAssetBundle(model, (e, r) => { error = e; first = r; });
            SessionTests.Until(() => first != null);
            Assert.That(error, Is.Null);
            Assert.That(first.id, Is.EqualTo("regions"));
            Assert.That(first.assetBundle.name, Is.EqualTo(AppConfig.Server + "/DownloadContent/common/regions.unity3d"));

            // Loaded already: the answer comes at once, with the same bundle.
            AssetBundleManager.IAssetBundleReference second = null;
            // There is no wait here, so the callback must run inside the call; otherwise second
            // would still be null.
            AssetBundleManager.instance.LoadAssetBundle(model, (e, r) => second = r);
            Assert.That(second, Is.SameAs(first));
            Assert.That(second.assetBundle, Is.SameAs(first.assetBundle));
        }

        [Test]
        public void AFailedAssetBundleDownloadIsReportedOnceAndThenCachedEmpty()
        {
            // A path the server does not serve, so the download fails with 404.
            string url = AppConfig.AssetHost + "/DownloadContent/common/missing.unity3d";

            Exception error = null;
            bool answered = false;
            AssetBundleManager.instance.LoadAssetBundle(url, 1, 0, (e, r) => { error = e; answered = true; });
            SessionTests.Until(() => answered);
            Assert.That(error, Is.Not.Null);
            Assert.That(error.Message, Does.Contain("404"));

            // again starts non-null, so the null assertion below proves that the callback ran
            // inside the call and passed no error.
            Exception again = new Exception();
            AssetBundleManager.IAssetBundleReference reference = null;
            AssetBundleManager.instance.LoadAssetBundle(url, 1, 0, (e, r) => { again = e; reference = r; });
            Assert.That(again, Is.Null);
            // The failure is cached as a reference whose bundle is null, so it is not downloaded
            // or reported a second time.
            Assert.That(reference.assetBundle, Is.Null);
        }

        [Test]
        public void ARemoteTextureIsFetchedOnceAndItsSpriteServedFromTheCache()
        {
            string url = RemoteSpriteLoader.GetSpriteURL("1", SpriteLoader.Type.Face);
            SpriteRemoteTexture left = new GameObject("left").AddComponent<SpriteRemoteTexture>();
            SpriteRemoteTexture right = new GameObject("right").AddComponent<SpriteRemoteTexture>();

            // Both components ask for the same URL before either one finishes, so they must share
            // one fetch.
            Assert.That(left.LoadImage(url), Is.True);
            Assert.That(right.LoadImage(url), Is.True);
            SessionTests.Until(() => left.sprite != null && right.sprite != null);

            Assert.That(right.sprite.sprite, Is.SameAs(left.sprite.sprite));
            Assert.That(left.OriginalSize, Is.EqualTo(new Vector2(128, 128)));
            SpriteRemoteTextureCacheItem item = SpriteRemoteTextureCache.instance.Cache.Values.Single();
            // One cache item for the URL, with a user count of 2, one for each component.
            Assert.That(item.UserCount, Is.EqualTo(2));
            // The texture is also written to disk under remote_textures, named by the SHA1 sum of
            // the URL.
            Assert.That(File.Exists(Path.Combine(Application.persistentDataPath, "remote_textures", HashUtility.SHA1Sum(url))), Is.True);
        }
    }
}
