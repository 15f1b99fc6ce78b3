using System;
using System.Collections.Generic;
using System.Linq;
using Billing;
using Game.Start;
using GameDataModel;
using GameDataModel.EnumTypes;
using GameDataModel.Models;
using LitJson;
using NUnit.Framework;
using Tutorial;
using UnityEngine;
using static Game.Tests.SessionTests;

namespace Game.Tests
{
    // The screens' rules, on the game as the start program brings it online (server stand-in,
    // login, metadata, profile). The screens' own objects are built here as their scenes would hold
    // them, since no scene can be loaded.
    public class ScreenTests
    {
        readonly StartTests game = new StartTests();

        [SetUp]
        public void StartGame()
        {
            game.BootOnline();
        }

        [TearDown]
        public void StopGame()
        {
            game.StopGame();
            Bank.catalog.Clear();
            TimeUtility.SetServerTime(TimeUtility.DeviceTs);
        }

        [Test]
        public void TheProfileHoldsTheLoginAnswersCharactersDeckCurrenciesAndStamina()
        {
            UserCharacter starter = Profile.characterInventory.Values.Single();
            Assert.That(starter.characterDM.Id, Is.EqualTo("1"));
            Assert.That(starter.level, Is.EqualTo(1));
            Assert.That(Profile.characterTeam.Values, Is.EqualTo(new[] { starter }));
            Assert.That(Profile.gold, Is.EqualTo(500));
            Assert.That(Profile.gems, Is.EqualTo(20));
            // A new player starts with full stamina: level 1 holds 10.
            Assert.That(Profile.stats.maxEnergy, Is.EqualTo(10));
            Assert.That(Profile.LocalStaminaCount, Is.EqualTo(10));
        }

        [Test]
        public void TheStoreRefusesAGemPackTheBillingLeavesUnpaid()
        {
            Bank.catalog.Add(new ItemData { sku = "1", price = 0.99, value = 100, displayPrice = "0.99" });

            // The gem store lists the billing's packs, styled from the game data.
            IList<ItemData> listed = null;
            IAPManager.instance.GetStoreItemList(items => listed = items);
            BBStoreItemController.DataModel pack = BBStoreItemController.CreateDataModel(listed.Single());
            Assert.That(pack.currency, Is.EqualTo(CurrencyType.MONEY));
            Assert.That(pack.itemQuantity, Is.EqualTo(100));
            Assert.That(BBPurchaseController.isGemBankDisabled, Is.False);

            // Buying it, as the store dialog does for a money pack.
            bool? bought = null;
            IAPManager.instance.PurchaseASC((ItemData)pack.data, ok => bought = ok);
            Until(() => bought != null);

            Assert.That(bought, Is.False);
            Assert.That(Bank.balance, Is.EqualTo(0));
            Assert.That(Profile.gems, Is.EqualTo(20));
        }

        [Test]
        public void AGachaPullPaidInGoldBringsTheDrawnCharacterIntoTheProfileBeforeTheScreenSeesIt()
        {
            bool drawnInProfile = false;
            string drawn = null;
            // As the gacha screen buys the left side of offer 1 in gold, without the confirm dialog.
            var purchase = new BBPurchaseModel(100, json =>
            {
                drawn = (string)json["updated"]["character_inventory"][0]["_id"];
                drawnInProfile = Profile.characterInventory.ContainsKey(drawn);
            }, null, CurrencyType.GOLD, BBPurchaseModel.PurchaseType.GACHA, gachaID: 1);
            BBFrontend.instance.ShowPurchaseConfirmDialog(purchase, "", null, false);
            Until(() => drawn != null);

            Assert.That(drawnInProfile, Is.True);
            Assert.That(Profile.gold, Is.EqualTo(400));
            Assert.That(Profile.characterInventory.Count, Is.EqualTo(2));
        }

        [Test]
        public void AGemStoreEntryTakesItsGemCostAndGivesWhatItSellsAndTooFewGemsChangeNothing()
        {
            // A battle start takes a stamina point, for the instant stamina to fill.
            ServerUtilities.PuzzleStartResponse start = null;
            SessionManager.instance.DungeonEventPointStart("1", new List<string>(), r => start = r);
            Until(() => start != null && Profile.LocalStaminaCount == 9);
            // As the store dialog, the stamina purchase, the boost slot and the defeat dialog buy an
            // entry, without the confirm dialog.
            Action<GameInGameGemStoreModel> buy = entry =>
            {
                JsonData result = null;
                BBFrontend.instance.ShowPurchaseConfirmDialog(new BBPurchaseModel(entry.GemCost, json => result = json, null, CurrencyType.GEMS, BBPurchaseModel.PurchaseType.STORE, entry.intId), "", null, false);
                Until(() => result != null);
            };

            // The gold store's one pack: 1000 gold for 10 gems. Instant stamina fills it for 5, a
            // continue costs 5.
            buy(GameDataModelController.InGameGemStore.GetAllModels().Single(i => i.StoreCategory == PurchaseType.GOLD));
            Assert.That(new[] { Profile.gems, Profile.gold }, Is.EqualTo(new[] { 10, 1500 }));
            buy(GameDataModelController.InGameGemStore.GetModel(GameDataModelController.Constant.InstantStamina));
            Assert.That(new[] { Profile.gems, Profile.LocalStaminaCount }, Is.EqualTo(new[] { 5, 10 }));
            buy(GameDataModelController.InGameGemStore.GetModel(GameDataModelController.Constant.InstantContinue));
            Assert.That(Profile.gems, Is.EqualTo(0));

            // The fourth slot costs 20 gems: the server refuses it and nothing changes.
            RestResponse refused = null;
            SessionManager.instance.StorePurchase(GameDataModelController.Constant.FourthSlotID, (r, json) => refused = r);
            Until(() => refused != null);
            Assert.That(((ServerUtilities.GameError)refused.Error).id, Is.EqualTo(ErrorId.NotEnoughCurrency_Gems));
            Assert.That(new[] { Profile.gems, Profile.gold, Profile.LocalStaminaCount }, Is.EqualTo(new[] { 0, 1500, 10 }));
        }

        [Test]
        public void AnEvolutionNeedsEveryMaterialOfItsRecipeInFull()
        {
            // The evolution info panel with its requirement prefab, as the evolution screen holds it.
            var prefabs = new GameObject("prefabs");
            prefabs.SetActive(false);
            var requirementPrefab = new GameObject("Requirement");
            requirementPrefab.transform.parent = prefabs.transform;
            var requirement = requirementPrefab.AddComponent<BBEvolutionRequirementController>();
            Boot.Set(requirement, "_name", BattleTests.Child<tk2dTextMesh>(requirementPrefab, "Name"));
            Boot.Set(requirement, "_count", BattleTests.Child<tk2dTextMesh>(requirementPrefab, "Count"));
            var info = new GameObject("EvolutionInfo").AddComponent<BBEvolutionInfoController>();
            Boot.Set(info, "_requirementPrefab", requirementPrefab);

            UserCharacter starter = Profile.characterInventory.Values.Single();
            bool ready = false;
            info.Initialize(BBEvolutionInfoController.CreateDataModel(Profile, starter), () => ready = true);
            Until(() => ready);
            Func<List<BBEvolutionRequirementController.DataModel>> update = () =>
            {
                bool updated = false;
                info.UpdateModel(c => updated = true);
                Until(() => updated);
                return info.requirements.Select(r => r.model).ToList();
            };

            // Recipe 1: two of item 7 (warrior A) and one of item 22 (totem A); a new player has none.
            List<BBEvolutionRequirementController.DataModel> needed = update();
            Assert.That(needed.Select(r => r.item.Id + ":" + r.currentCount + "/" + r.totalRequired), Is.EqualTo(new[] { "7:0/2", "22:0/1" }));
            Assert.That(info.requirements.First().transform.Find("Count").GetComponent<tk2dTextMesh>().text, Is.EqualTo("0/2"));
            Assert.That(needed.Any(r => r.fulfilled), Is.False);

            // The items arrive as the server reports them: deltas in "updated".
            bool parsed = false;
            UserProfileManager.instance.ParseUserProfileUpdatedAndDeleted(JsonMapper.ToObject("{\"updated\":{\"items\":[{\"item_id\":\"7\",\"quantity\":2}]}}"), () => parsed = true);
            Assert.That(parsed, Is.True);
            needed = update();
            Assert.That(needed.Select(r => r.fulfilled), Is.EqualTo(new[] { true, false }));
            Assert.That(starter.IsEvolvable(Profile), Is.False);

            UserProfileManager.instance.ParseUserProfileUpdatedAndDeleted(JsonMapper.ToObject("{\"updated\":{\"items\":[{\"item_id\":\"22\",\"quantity\":1}]}}"), () => { });
            Assert.That(update().All(r => r.fulfilled), Is.True);
            Assert.That(starter.IsEvolvable(Profile), Is.True);
        }

        [Test]
        public void TheRewardIconsMatchTheirRewardsAndTheSwapPanelShowsACharacterOnceOneIsSet()
        {
            var icon = new GameObject("Reward");
            icon.AddComponent<tk2dSprite>();
            var reward = icon.AddComponent<BBRewardDisplay>();
            reward.SetIcon(BundleRewardType.XP);
            Assert.That(icon.GetComponent<tk2dSprite>().GetCurrentSpriteDef().name, Is.EqualTo("Asset_Map_TapReward_XP"));
            reward.SetIcon(BundleRewardType.POOL);
            Assert.That(icon.GetComponent<tk2dSprite>().GetCurrentSpriteDef().name, Is.EqualTo("Asset_Map_TapReward_Pool"));

            // A swap panel shown with no character shows the instructions; its update with one shows
            // the details.
            var panel = new GameObject("SwapInfo");
            panel.SetActive(false);
            var swap = panel.AddComponent<BBSwapCharacterInfoPanelController>();
            var infos = BattleTests.Child<BBCharacterInfoController>(panel, "Infos");
            var instructions = BattleTests.Child<BBSwapInstructionPanelController>(panel, "Instructions");
            Boot.Set(swap, "_infos", infos);
            Boot.Set(swap, "_instructions", instructions);
            panel.SetActive(true);
            bool ready = false;
            swap.Initialize(BBSwapCharacterInfoPanelController.CreateDataModel(Profile), c => ready = true);
            Until(() => ready);
            swap.Show(null);
            Until(() => instructions.state == ViewState.Shown);

            swap.model.character = Profile.characterInventory.Values.Single();
            swap.UpdateModel();
            Assert.That(Engine.StepUntil(() => infos.state == ViewState.Shown, 5f), Is.True);
            Assert.That(instructions.state, Is.EqualTo(ViewState.Hidden));
        }

        [Test]
        public void AnAsyncButtonReleasedBeforeItsPressWorkEndsRegainsItsSizeAndChainedOrReplayedFadesShow()
        {
            // An async button whose press starts work that ends after the release.
            var go = new GameObject("Button");
            go.AddComponent<tk2dUIItem>();
            var button = go.AddComponent<BBButton>();
            button.async = true;
            Action pressDone = null;
            button.downAsyncAction = (b, done) => pressDone = done;
            go.GetComponent<tk2dUIItem>().SimulateClick();
            pressDone();
            Engine.Step(0.1f);
            Assert.That(go.transform.localScale, Is.EqualTo(Vector3.one));

            // A fade out whose end fades the sprite back in.
            var sprite = new GameObject("Fade").AddComponent<tk2dSprite>();
            var fade = sprite.gameObject.AddComponent<BBFade>();
            Boot.Set(fade, "_sprite", sprite);
            Boot.Set(fade, "_animation", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
            Boot.Set(fade, "_animationTime", 0.5f);
            fade.FadeOut(() => fade.FadeIn());
            Engine.StepUntil(() => false, 2f);
            Assert.That(sprite.color.a, Is.EqualTo(1f));

            // A text that vanished shows again when it vanishes a second time.
            var text = new GameObject("Vanish").AddComponent<tk2dTextMesh>();
            var vanish = text.gameObject.AddComponent<VanishUpHA>();
            Assert.That(Engine.StepUntil(() => text.color.a == 0f && !vanish.isPlaying, 5f), Is.True);
            vanish.PlayAnimation();
            Engine.StepUntil(() => false, 0.2f);
            Assert.That(text.color.a, Is.GreaterThan(0.5f));
        }

        [Test]
        public void ATutorialStepIsRaisedOnItsUserActionAndFinishedStepsStayFinishedAtTheNextLogin()
        {
            var raised = new List<TutorialStepType>();
            TutorialMainController.Subscribe(raised.Add);
            Assert.That(TutorialMainController.IsTutorialCompleted, Is.False);

            // Entering the map raises the welcome step only; the map module finishes it on its click.
            TutorialMainController.RaiseUserAction(UserActionEventType.UAET_EnterMap);
            Until(() => raised.Count > 0);
            Assert.That(raised, Is.EqualTo(new[] { TutorialStepType.TST_MAP_Welcome }));
            TutorialMainController.SetStepState(TutorialStepType.TST_MAP_Welcome, TutorialStepState.Finished);
            Assert.That(TutorialMainController.IsTutorialCompleted, Is.False);

            // The first won battle raises the next, as its victory state does.
            TutorialMainController.RaiseUserAction(UserActionEventType.UAET_PlayerVictory);
            Until(() => raised.Count > 1);
            Assert.That(raised[1], Is.EqualTo(TutorialStepType.TST_MAP_MoreHeroes));
            TutorialMainController.SetStepState(TutorialStepType.TST_MAP_MoreHeroes, TutorialStepState.Finished);
            Assert.That(TutorialMainController.IsTutorialCompleted, Is.True);
            Assert.That(raised.Last(), Is.EqualTo(TutorialStepType.TST_RESERVED_TutorialFinished));
            // The server's answer to the save is in the profile.
            Until(() => Profile.tutorialSteps.Count == 2);

            // A new run of the game: the login brings back the finished steps and the tutorial stays done.
            Engine.Reset();
            LogIn();
            Assert.That(TutorialMainController.instance.Steps.Values.Select(s => s.State), Has.All.EqualTo(TutorialStepState.Finished));
            Assert.That(TutorialMainController.IsTutorialCompleted, Is.True);
        }

        [Test]
        public void ALocalizedTextIsLookedUpInTheLanguageAndAMissingKeyFallsBackToReadableWords()
        {
            LocalizationManager.instance.CurrentLanguage = LocalizationManager.Language.Spanish;

            Assert.That(LocalizationManager.instance.Get("char_1_name"), Is.EqualTo("Guerrero joven"));
            Assert.That(LocalizationManager.instance.Get("ui_error_deckSize", 7, 5, 2), Is.EqualTo("Tienes 7 héroes pero puedes tener 5. Despide 2."));
            Assert.That(LocalizationManager.instance.Get("ui_dailyBonus_title"), Is.EqualTo("Daily Bonus Title"));
        }

        [Test]
        public void ThePauseOverlaysVolumesPlayAtOnceAndAreStoredOnTheServerOnResume()
        {
            // The login answer's settings are applied: the new player's volumes are 80.
            Assert.That(AudioController.BGMVolume, Is.EqualTo(0.8f).Within(1e-6));

            // The pause overlay as its scene holds it; the music slider carries its live-volume
            // manager.
            var dialog = new GameObject("BBPauseDialog");
            dialog.SetActive(false);
            var pause = dialog.AddComponent<BBPauseOverlay>();
            var music = BattleTests.Child<tk2dUIScrollbar>(dialog, "Music");
            var musicManager = music.gameObject.AddComponent<SliderMusicManager>();
            Boot.Set(musicManager, "_PauseOverlay", pause);
            Boot.Set(pause, "_musicVolumeSlider", music);
            Boot.Set(pause, "_sfxVolumeSlider", BattleTests.Child<tk2dUIScrollbar>(dialog, "Sfx"));
            Boot.Set(pause, "_quitButton", BattleTests.Child<BBButton>(dialog, "Quit"));
            dialog.SetActive(true);

            bool ready = false, resumed = false;
            pause.Initialize(BBPauseOverlay.CreateDataModel(Profile.userSettings, () => resumed = true, null), () => ready = true);
            Until(() => ready);
            Assert.That(music.Value, Is.EqualTo(0.8f).Within(1e-6));

            music.Value = 0.5f;
            Assert.That(AudioController.BGMVolume, Is.EqualTo(0.5f).Within(1e-6));
            Assert.That(Profile.userSettings.musicVolume, Is.EqualTo(50));
            Assert.That(pause.valueUpdated, Is.True);

            // Quit does nothing without a quit action and leaves the buttons to Resume.
            pause.Quit();

            // Resume sends the settings and waits for the server's answer, which carries what it
            // stored back into the profile: the 50 sent, not a change made after sending.
            pause.Resume();
            Profile.userSettings.musicVolume = 0;
            Until(() => resumed);
            Assert.That(Profile.userSettings.musicVolume, Is.EqualTo(50));
            Assert.That(Profile.userSettings.sfxVolume, Is.EqualTo(80));
        }

        [Test]
        public void AWonArenaIsOwnedUntilItsFirstDefenseLostAndEachDefenseHeldLeavesItsRewardToClaim()
        {
            // The arena battle, won as the battle scene reports it.
            RestResponse started = null;
            ServerUtilities.PuzzleEndResponse end = null;
            SessionManager.instance.BattleArenaStart("3", new List<string>(), r => started = r);
            Until(() => started != null);
            SessionManager.instance.SendBattleArenaResult(true, new List<int>(), string.Empty, r => end = r);
            Until(() => end != null && Profile.battleArenaLogs.Count > 0);

            // The arena's map point as the map scene holds it (unlocked from level 1), shown as the
            // region shows its event points.
            var point = new GameObject("map");
            point.SetActive(false);
            var arena = MapTests.ArenaPoint(point);
            GameObject defenseBadge = arena.transform.Find("DefenseBadge").gameObject, lostTransition = arena.transform.Find("Lost").gameObject;
            Boot.Set(arena, "_unlockLevel", 1);
            arena.EventPointModel = GameDataModelController.EventPoint.GetModel(3);
            point.SetActive(true);

            // Lets time pass alike on the server's clock, the game's server time and the frame loop.
            Action<long> pass = ms =>
            {
                game.boot.Server.ClockAhead += ms;
                TimeUtility.SetServerTime(TimeUtility.ServerTs + ms);
                Engine.Step(ms / 1000f);
                Engine.Step(10f);
            };
            List<string> crashes = GameDataTests.Logged(LogType.Exception, () =>
            {
                arena.DisplaySelf();
                pass(0);
                // Owned, its defenses all ahead; the first one (defense record 1) is held.
                Assert.That(arena.DungeonState, Is.EqualTo(BattleArenaStates.OWNED));
                Assert.That(Profile.battleArenaLogs.Values.Any(l => TimeUtility.CheckIfEventAlreadyHappened(l.availableAt)), Is.False);
                Assert.That(defenseBadge.activeSelf, Is.False);

                BattleArenaLogModel first = Profile.battleArenaLogs.Values.OrderBy(l => l.availableAt).First();
                pass(first.availableAt - TimeUtility.ServerTs + 1000);
                Assert.That(arena.DungeonState, Is.EqualTo(BattleArenaStates.OWNED));
                Assert.That(defenseBadge.activeSelf, Is.True);

                // Claiming, as the arena point does on a touch, grants the defense's bundle 2 (5
                // gems and a power boost) beside the ownership gold, and marks it claimed.
                int gems = Profile.gems;
                Dictionary<BundleRewardType, BaseReward> rewards = null;
                SessionManager.instance.ClaimBattleRewards((r, got) => rewards = got);
                Until(() => rewards != null && first.claimed);
                Assert.That(rewards[BundleRewardType.GEMS].source, Is.EqualTo(BundleRewardSource.BATTLE_ARENA_DEFENSE));
                Assert.That(Profile.gems, Is.EqualTo(gems + 5));
                Assert.That(Profile.GetItemQuantity("1011"), Is.EqualTo(1));

                // The defenses end with the first lost (record 3 is never held): then the arena is lost.
                BattleArenaLogModel last = Profile.GetLatestBattleArenaLogLost();
                Assert.That(new object[] { last.defended, last.opponentId }, Is.EqualTo(new object[] { false, "1" }));
                pass(last.availableAt - TimeUtility.ServerTs + 1000);
                Assert.That(arena.DungeonState, Is.EqualTo(BattleArenaStates.NOT_OWNED));
                Assert.That(lostTransition.activeSelf, Is.True);
            });
            Assert.That(crashes, Is.Empty);
        }
    }
}
