using System;
using System.Collections.Generic;
using System.Linq;
using GameDataModel;
using GameDataModel.EnumTypes;
using LitJson;
using NUnit.Framework;
using UnityEngine;

namespace Game.Tests
{
    // SessionManager logs in through the OAuth steps and sends its requests to the game server
    // stand-in, started here on a free port; each answer comes back parsed, a game error as GameError.
    public class SessionTests
    {
        readonly GameDataTests data = new GameDataTests();
        GameServer.Server server;

        [SetUp]
        public void StartServer()
        {
            data.ResetEngine();
            server = new GameServer.Server().Start();
            AppConfig.Server = server.Url;
        }

        [TearDown]
        public void StopServer()
        {
            Engine.Reset();
            server.Dispose();
            data.RemoveSavedData();
        }

        internal static UserProfile Profile
        {
            get { return UserProfileManager.instance.UserProfile; }
        }

        internal static void Until(Func<bool> done)
        {
            Assert.That(Engine.StepUntil(done, 120f, 0.02f), Is.True, "no answer in time");
        }

        // The login, then the metadata update, after which the profile of the login answer is taken.
        internal static void LogIn()
        {
            bool connected = false, updated = false;
            SessionManager.instance.Init(() => connected = true);
            Until(() => connected);
            GameDataModelController.UpdateMetadata(() => updated = true);
            Until(() => updated && Profile != null);
        }

        [Test]
        public void ABattleStartSpendsStaminaAndItsWonEndGrantsTheRewardsItHeld()
        {
            LogIn();
            int stamina = Profile.LocalStaminaCount;
            int gems = Profile.gems, gold = Profile.gold;

            ServerUtilities.PuzzleStartResponse start = null;
            // Two boosts the player doesn't own: each is paid at its store price, 100 gold.
            SessionManager.instance.DungeonEventPointStart("1", new List<string> { "1011", "1021" }, r => start = r);
            Until(() => start != null && Profile.LocalStaminaCount != stamina);
            Assert.That(start.error, Is.Null);
            Assert.That(Profile.LocalStaminaCount, Is.EqualTo(stamina - 1));
            Assert.That(Profile.gold, Is.EqualTo(gold - 200));
            // The first win of dungeon event 1 holds its first-clear bundle: 5 gems and item 1011, a power boost.
            Assert.That(start.rewards.Select(r => r.type), Is.EquivalentTo(new[] { BundleRewardType.GEMS, BundleRewardType.ITEM }));

            ServerUtilities.PuzzleEndResponse end = null;
            SessionManager.instance.SendDungeonMatchResult(true, new List<int>(), string.Empty, r => end = r);
            Until(() => end != null && Profile.gems != gems);
            Assert.That(end.error, Is.Null);
            Assert.That(end.rewards.Count, Is.EqualTo(2));
            Assert.That(Profile.gems, Is.EqualTo(gems + 5));
            Assert.That(Profile.GetItemQuantity("1011"), Is.EqualTo(1));
        }

        [Test]
        public void TheDailyRewardGivesTodaysRewardsToClaimAndShowsTomorrows()
        {
            LogIn();

            JsonData answer = null;
            SessionManager.instance.DailyReward((r, json) => answer = json);
            Until(() => answer != null && Profile.userReward.Count > 0);
            JsonData result = answer["result"];
            Assert.That((int)result["updated"]["daily_reward"]["count"], Is.EqualTo(1));
            // Daily reward 1 is bundle 1: 100 gold and 10 xp, to be claimed.
            Assert.That(Profile.userReward.Values.Select(r => r.type), Is.EquivalentTo(new[] { BundleRewardType.GOLD, BundleRewardType.XP }));
            Assert.That(Profile.userReward.Values.All(r => r.source == BundleRewardSource.DAILY_REWARD), Is.True);
            Assert.That(result["updated"]["daily_reward"]["next"].Count, Is.EqualTo(2));
        }

        [Test]
        public void AnErrorAnswerBecomesAGameErrorWithTheTextOfItsErrorRecord()
        {
            LogIn();
            int gems = Profile.gems;

            RestResponse response = null;
            // Offer 2, right side: ten characters, more than a level 1 reserve holds beside the first one.
            SessionManager.instance.PurchaseGacha(2, 1, false, (r, json) => response = r);
            Until(() => response != null);
            ServerUtilities.GameError error = response.Error as ServerUtilities.GameError;
            Assert.That(error, Is.Not.Null);
            Assert.That(error.id, Is.EqualTo(ErrorId.NotEnoughReserveSpace));
            Assert.That(error.title, Is.EqualTo("Reserve Full"));
            Assert.That(Profile.gems, Is.EqualTo(gems));
        }
    }
}
