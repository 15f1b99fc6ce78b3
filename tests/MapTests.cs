using System.Collections.Generic;
using System.Linq;
using Game.Start;
using GameDataModel;
using GameDataModel.Models;
using NUnit.Framework;
using UnityEngine;
using static Game.Tests.BattleTests;
using static Game.Tests.SessionTests;

namespace Game.Tests
{
    // Job 6: the map. From the start, the map scene's objects are built as the scene holds them; a
    // tap on an event point opens its encounters' preparation dialog, whose Fight starts the dungeon
    // event on the server and pushes the battle; the won battle's victory dialog goes back to the map.
    public class MapTests
    {
        readonly StartTests game = new StartTests();
        readonly List<string> levels = new List<string>();

        [SetUp]
        public void StartGame()
        {
            game.BootOnline();
            levels.Clear();
            Application.levelRequested += levels.Add;
            Application.levelRequested += LoadDialogScene;
            Application.levelRequested += PreparationDialogScene;
        }

        [TearDown]
        public void StopGame()
        {
            Application.levelRequested -= levels.Add;
            Application.levelRequested -= LoadDialogScene;
            Application.levelRequested -= PreparationDialogScene;
            Engine.Reset();
            System.Threading.Thread.Sleep(200);
            game.StopGame();
        }

        [Test]
        public void ATapOnTheFirstEventPointLeadsThroughItsPreparationDialogToTheBattleAndAWinBackToTheMapWithTheNextEventOpen()
        {
            Dictionary<string, DungeonController> points = MapScene();
            Until(() => BBFrontend.instance.hud.currentLayout == HudController.Layout.Map);
            int stamina = Profile.LocalStaminaCount;

            points["1"].OnTouchAsync();
            BBMultipleEncounterPreparationDialogController dialog = null;
            Until(() => (dialog = Shown<BBMultipleEncounterPreparationDialogController>()) != null);
            dialog.transform.Find("fight").GetComponent<tk2dUIItem>().SimulateClick();
            Until(() => levels.Contains("BBPuzzleBattle"));
            Assert.That(Profile.LocalStaminaCount, Is.EqualTo(stamina - 1));

            // The battle scene, once the map is gone, shows itself when set up; its victory dialog,
            // continued, goes back to the map.
            Battle battle = DungeonEventBattle(Profile.mapLevelState.DungeonEventId);
            SceneTransitionManager.readyToTransitionIn = true;
            Wait(cb => battle.Manager.GoToIntro(cb));
            VictoryDialogVictoryController victory = null;
            Fight(battle, new PuzzleBattleDataModel(Profile, battle.Player, battle.Opponent), () => (victory = Shown<VictoryDialogVictoryController>()) != null);
            victory.transform.Find("continue").GetComponent<tk2dUIItem>().SimulateClick();
            Until(() => levels.Last() == "BBMapScene");

            // Back on the map, the event point's dialog opens again on the event the win opened.
            MapScene();
            Until(() => (dialog = Shown<BBMultipleEncounterPreparationDialogController>()) != null);
            Assert.That(dialog.model.encounters.Select(e => ((GameDungeonEventModel)e.data).Id + ":" + e.timesCompleted), Is.EqualTo(new[] { "2:0", "1:1" }));
            Assert.That(((GameDungeonEventModel)dialog.model.selectedEncounter.data).Id, Is.EqualTo("2"));
            Assert.That(dialog.transform.Find("fight").GetComponent<BBCostButton>().buttonEnabled, Is.True);
            Assert.That(Profile.LocalStaminaCount, Is.EqualTo(stamina - 1));
        }

        [Test]
        public void ALevel5TapOnTheDailyDungeonPointListsTodaysDailyDungeonWhoseFightPushesTheBattle()
        {
            // A player at level 5, where the daily dungeon point unlocks.
            DailyDungeonController point = null;
            Profile.stats.level = 5;
            MapScene(events => point = DailyDungeonPoint(events));
            Until(() => BBFrontend.instance.hud.currentLayout == HudController.Layout.Map);
            int stamina = Profile.LocalStaminaCount;

            // Today's daily dungeon: the data's day 1 is Sunday.
            point.OnTouchAsync();
            BBMultipleEncounterPreparationDialogController dialog = null;
            Until(() => (dialog = Shown<BBMultipleEncounterPreparationDialogController>()) != null);
            Assert.That(dialog.model.encounters.Select(e => ((GameDailyDungeonModel)e.data).Day), Is.EqualTo(new[] { (int)System.DateTime.UtcNow.DayOfWeek + 1 }));
            var today = (GameDailyDungeonModel)dialog.model.selectedEncounter.data;
            dialog.transform.Find("fight").GetComponent<tk2dUIItem>().SimulateClick();
            Until(() => levels.Contains("BBPuzzleBattle"));
            Assert.That(Profile.LocalStaminaCount, Is.EqualTo(stamina - today.StaminaCost));
            Assert.That(Profile.mapLevelState.type, Is.EqualTo(MapLevelState.Type.DailyDungeon));
            Assert.That(Profile.mapLevelState.DungeonEventId, Is.EqualTo(today.Id));
        }

        // The preparation dialog's scene: the deck with its item prefab, the encounter list with its
        // item prefab, the selected encounter's info beside one slot per boost, and the Fight button.
        static void PreparationDialogScene(string level)
        {
            if (level != DialogType.BBMultipleEncounterPreparationDialog.ToString())
                return;
            GameObject root = new GameObject(level);
            root.SetActive(false);
            var dialog = root.AddComponent<BBMultipleEncounterPreparationDialogController>();
            var prefabs = new GameObject("prefabs");
            prefabs.SetActive(false);
            Boot.Set(dialog, "_buttonGroup", root.AddComponent<BBButtonGroupHandler>());

            var deck = Child<BBDeckPanelController>(root, "deck");
            Boot.Set(deck, "_layout", deck.gameObject.AddComponent<tk2dUILayoutContainerSizer>());
            var deckItem = Child<BBDeckItemController>(prefabs, "deckItem");
            Boot.Set(deckItem, "_layout", deckItem.gameObject.AddComponent<tk2dUILayout>());
            var portrait = Child<BBCharacterPortraitController>(deckItem.gameObject, "portrait");
            Boot.Set(portrait, "_portrait", Child<RemoteSpriteLoader>(portrait.gameObject, "picture"));
            Boot.Set(deckItem, "_portrait", portrait);
            Boot.Set(deck, "_deckItemPrefab", deckItem.gameObject);
            Boot.Set(dialog, "_userDeckPanel", deck);

            var encounters = Child<BBEncounterPanelController>(root, "encounters");
            var scroll = encounters.gameObject.AddComponent<tk2dUIScrollableArea>();
            scroll.ContentLayoutContainer = Child<tk2dUILayoutContainerSizer>(encounters.gameObject, "container");
            Boot.Set(encounters, "_layout", scroll);
            Boot.Set(encounters, "_encounterContainer", scroll.ContentLayoutContainer.gameObject);
            Boot.Set(encounters, "_hackEncounterSize", 100f);
            Boot.Set(encounters, "_encounterPrefab", EncounterInfo(prefabs).gameObject);
            Boot.Set(dialog, "_encounterPanel", encounters);
            Boot.Set(dialog, "_encountersTitle", Child<tk2dTextMesh>(root, "title"));

            var encounterAndBoosts = Child<BBEncounterAndBoostPanelController>(root, "encounterAndBoosts");
            Boot.Set(encounterAndBoosts, "_encounterInfoController", EncounterInfo(encounterAndBoosts.gameObject));
            var boosts = Child<BBNewBoostsSelectorController>(encounterAndBoosts.gameObject, "boosts");
            Boot.Set(boosts, "_selectionSlots", GameDataModelController.Item.GetAllModelsByType(GameDataModel.EnumTypes.ItemType.BOOST).Select(b =>
            {
                var slot = Child<BBSelectorBoostSlot>(boosts.gameObject, "slot" + b.Id);
                slot.gameObject.AddComponent<BoxCollider>();
                var display = Child<BBBoostDisplay>(slot.gameObject, "display");
                display.gameObject.AddComponent<MeshRenderer>();
                Boot.Set(display, "sprite", display.GetComponent<tk2dSprite>());
                Boot.Set(slot, "_boostDisplay", display);
                return slot;
            }).ToArray());
            Boot.Set(encounterAndBoosts, "_newBoostSelectorPanel", boosts);
            Boot.Set(dialog, "_encounterAndBoostPanel", encounterAndBoosts);

            var fight = Child<BBCostButton>(root, "fight");
            fight.gameObject.AddComponent<tk2dUIItem>();
            Boot.Set(fight, "_target", root);
            Boot.Set(fight, "_clickMessage", "Fight");
            Boot.Set(dialog, "_fightButton", fight);
            root.SetActive(true);
        }

        static BBEncounterInfoController EncounterInfo(GameObject parent)
        {
            var info = Child<BBEncounterInfoController>(parent, "encounter");
            Boot.Set(info, "_layout", info.gameObject.AddComponent<tk2dUILayout>());
            return info;
        }

        // The map scene of region 1: the region's controller with its camera and map, whose events
        // controller holds a dungeon landmark for each dungeon of the data's first zone, and what
        // more a test puts under it.
        static Dictionary<string, DungeonController> MapScene(System.Action<GameObject> more = null)
        {
            GameObject root = new GameObject("BBMapScene");
            root.SetActive(false);
            RegionController region = root.AddComponent<RegionController>();
            Camera camera = Child<Camera>(root, "camera");
            CameraAnimation cameraAnimation = camera.gameObject.AddComponent<CameraAnimation>();
            Boot.Set(cameraAnimation, "_cameraReference", camera.gameObject.AddComponent<tk2dCamera>());
            Boot.Set(cameraAnimation, "_splitter", Child<tk2dSprite>(root, "splitter"));
            Boot.Set(cameraAnimation, "_animationDuration", 0.1f);
            Boot.Set(region, "_camera", camera);

            RegionBundleController map = Child<RegionBundleController>(root, "map");
            RegionEventsController events = Child<RegionEventsController>(map.gameObject, "events");
            Boot.Set(events, "_buttonGroup", events.gameObject.AddComponent<BBButtonGroupHandler>());
            Boot.Set(map, "_regionEventsController", events);
            Boot.Set(map, "_regionLimitsController", map.gameObject.AddComponent<RegionLimitsController>());
            Boot.Set(map, "_regionCameraMovementController", camera.gameObject.AddComponent<CameraMovementController>());
            Boot.Set(map, "_regionAnimationsController", map.gameObject.AddComponent<MapAnimationsController>());
            Boot.Set(region, "_map", map.gameObject);

            var points = new Dictionary<string, DungeonController>();
            foreach (string id in new[] { "1", "2" })
            {
                DungeonController point = Child<DungeonController>(events.gameObject, "point" + id);
                point.EventID = id;
                DungeonLandmarkController landmark = Child<DungeonLandmarkController>(point.gameObject, "landmark");
                foreach (string state in new[] { "locked", "inProgress", "completed", "updated" })
                {
                    Boot.Set(landmark, "_" + state + "Landmark", new GameObject(state));
                    Boot.Set(landmark, "_" + state + "Text", Child<tk2dTextMesh>(landmark.gameObject, state + "Text"));
                }
                Boot.Set(point, "_landmarkController", landmark);
                DungeonTransitionAnimationsController transitions = Child<DungeonTransitionAnimationsController>(point.gameObject, "transitions");
                Boot.Set(transitions, "_lockedToInProgressContainer", new GameObject("lockedToInProgress"));
                Boot.Set(transitions, "_inProgressToCompletedContainer", new GameObject("inProgressToCompleted"));
                Boot.Set(point, "_transitionAnimationsController", transitions);
                points[id] = point;
            }
            more?.Invoke(events.gameObject);
            root.SetActive(true);
            return points;
        }

        // The daily dungeon landmark on the data's daily dungeon point, with its timer and each
        // state's landmark and name.
        static DailyDungeonController DailyDungeonPoint(GameObject events)
        {
            var point = Child<DailyDungeonController>(events, "dailyDungeon");
            point.EventID = GameDataModelController.EventPoint.GetAllModels().First(e => e.EventType == GameDataModel.EnumTypes.BattleType.DAILY_DUNGEON).Id;
            Boot.Set(point, "_eventRemainingTimeText", Child<tk2dTextMesh>(point.gameObject, "time"));
            var landmark = Child<DailyDungeonLandmarkController>(point.gameObject, "landmark");
            foreach (string state in new[] { "locked", "unlocked", "updated" })
            {
                Boot.Set(landmark, "_" + state + "Landmark", new GameObject(state));
                Boot.Set(landmark, "_" + state + "Text", Child<tk2dTextMesh>(landmark.gameObject, state + "Text"));
            }
            Boot.Set(point, "_landmarkController", landmark);
            return point;
        }
    }
}
