/*
 * UI flow tests that drive the map from an online boot, with the scenes assembled in code. Every
 * level request is recorded by name, and when it names a preparation dialog (or whatever
 * LoadDialogScene handles) that scene is built on the spot. MapScene builds the map's objects and
 * returns its event points keyed by event id; a test taps one, waits for the dialog, clicks Fight
 * and then waits until the battle level is requested. The battle helpers from BattleTests and the
 * session helpers from SessionTests then fight the battle, and the victory dialog's continue
 * button requests the map again. A new MapScene checks the state the win left behind.
 */
using System;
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
    // The map. From the start, the map scene's objects are built as the scene holds them; a
    // tap on an event point opens its encounters' preparation dialog, whose Fight starts the dungeon
    // event on the server and pushes the battle; the won battle's victory dialog goes back to the map.
    // The arena's point opens the battle against the arena's holder, and a win makes it the player's;
    // the daily dungeon's point opens today's daily dungeon.
    public class MapTests
    {
        /// <summary>
        /// The start tests own the boot and shutdown of the game that these tests run in.
        /// </summary>
        readonly StartTests game = new StartTests();
        /// <summary>
        /// These are the names of all levels requested in the current test, in order, so tests can
        /// wait for a scene by name or check the latest one.
        /// </summary>
        readonly List<string> levels = new List<string>();

        [SetUp]
        public void StartGame()
        {
            game.BootOnline();
            levels.Clear();
            // The recorder is subscribed first, so a level's name is recorded before the scene
            // builders below react to it.
            Application.levelRequested += levels.Add;
            Application.levelRequested += LoadDialogScene;
            Application.levelRequested += PreparationDialogScene;
        }

        [TearDown]
        public void StopGame()
        {
            // All three handlers come off before the engine reset, so no level request from the
            // finished test reaches them.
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
            // The scene's points are kept because later lines tap the first event point by its id.
            var points = MapScene();
            Until(() => BBFrontend.instance.hud.currentLayout == HudController.Layout.Map);
            // This stamina snapshot is the baseline for the cost of the fight and for the check
            // after the win.
            int stamina = Profile.LocalStaminaCount;

            points["1"].OnTouchAsync();
            BBMultipleEncounterPreparationDialogController dialog = null;
            // The assignment inside the condition keeps the dialog found on the frame that ends
            // the wait.
            Until(() => (dialog = Shown<BBMultipleEncounterPreparationDialogController>()) != null);
            dialog.transform.Find("fight").GetComponent<tk2dUIItem>().SimulateClick();
            Until(() => levels.Contains("BBPuzzleBattle"));
            // Fight spent exactly one stamina, and opening the dialog spent none.
            Assert.That(Profile.LocalStaminaCount, Is.EqualTo(stamina - 1));

            // The battle scene, once the map is gone, shows itself when set up; its victory dialog,
            // continued, goes back to the map.
            Battle battle = DungeonEventBattle(Profile.mapLevelState.DungeonEventId);
            SceneTransitionManager.readyToTransitionIn = true;
            Wait(cb => battle.Manager.GoToIntro(cb));
            VictoryDialogVictoryController victory = null;
            Fight(battle, new PuzzleBattleDataModel(Profile, battle.Player, battle.Opponent), () => (victory = Shown<VictoryDialogVictoryController>()) != null);
            victory.transform.Find("continue").GetComponent<tk2dUIItem>().SimulateClick();
            // The last requested level, not merely any one, must be the map, so this waits for the
            // return after the battle.
            Until(() => levels.Last() == "BBMapScene");

            // Back on the map, the event point's dialog opens again on the event the win opened.
            MapScene();
            Until(() => (dialog = Shown<BBMultipleEncounterPreparationDialogController>()) != null);
            // Event 2 is listed first and was never completed. Event 1 was completed once, by the
            // won battle.
            Assert.That(dialog.model.encounters.Select(e => ((GameDungeonEventModel)e.data).Id + ":" + e.timesCompleted), Is.EqualTo(new[] { "2:0", "1:1" }));
            Assert.That(((GameDungeonEventModel)dialog.model.selectedEncounter.data).Id, Is.EqualTo("2"));
            Assert.That(dialog.transform.Find("fight").GetComponent<BBCostButton>().buttonEnabled, Is.True);
            // Stamina is still one below the baseline, because reopening the dialog after the win
            // cost nothing.
            Assert.That(Profile.LocalStaminaCount, Is.EqualTo(stamina - 1));
        }

        [Test]
        public void TheArenaHeldByAnOpponentIsFoughtForFromItsPointAndOwnedOnceWon()
        {
            // A new player at the arena's unlock level holds no arena: its holder's log is past and lost.
            Profile.stats.level = 5;
            // Key "3" is the arena's point, built by ArenaPoint, so the cast holds.
            var arena = (BattleArenaController)MapScene()["3"];
            Until(() => BBFrontend.instance.hud.currentLayout == HudController.Layout.Map);
            Assert.That(arena.DungeonState, Is.EqualTo(BattleArenaStates.NOT_OWNED));
            BattleArenaLogModel holder = Profile.GetLatestBattleArenaLogLost();
            // The holder is opponent "1" with drop pattern, battle bot and puzzle bot 1, and its
            // lost log was not defended.
            Assert.That(new object[] { holder.defended, holder.opponentId, holder.dropPatternId, holder.battleBotId, holder.puzzleBotId }, Is.EqualTo(new object[] { false, "1", 1, 1, 1 }));
            int stamina = Profile.LocalStaminaCount;

            // A touch opens the holder's encounter; Fight spends the arena's stamina and pushes the battle.
            arena.OnTouchAsync();
            BBSingleEncounterPreparationDialogController dialog = null;
            Until(() => (dialog = Shown<BBSingleEncounterPreparationDialogController>()) != null);
            // The dialog shows the enemy party of opponent "1", the holder named in the lost log.
            Assert.That(dialog.model.enemyParty, Is.EqualTo(GameDataModelController.EnemyParty["1"].UserCharacters));
            dialog.transform.Find("fight").GetComponent<tk2dUIItem>().SimulateClick();
            Until(() => levels.Contains("BBPuzzleBattle"));
            // The arena's Fight costs two stamina, against one for the dungeon event above.
            Assert.That(Profile.LocalStaminaCount, Is.EqualTo(stamina - 2));

            // The battle's one wave is the holder's party with the log's bots, as the battle scene loads it.
            Battle battle = BuildBattle();
            SceneTransitionManager.readyToTransitionIn = true;
            Wait(cb => battle.Controller.Initialize(battle.Scene, cb));
            // The waves come from the same lost log, so the battle fights the holder's party with
            // its bots.
            Wait(cb => battle.Manager.Initialize(battle.Scene, WavesController.CreateModel(Profile.GetLatestBattleArenaLogLost()), battle.Puzzle.Controller, cb));
            Assert.That(battle.Manager.waveCount, Is.EqualTo(1));
            // Both bot ids are "1", so their concatenation is "11". A mismatch in either bot would
            // change the string.
            Assert.That(battle.Manager.wavesController.currentPuzzleBot.Id + battle.Manager.wavesController.currentBattleBot.Id, Is.EqualTo("11"));
            Wait(cb => battle.Manager.GoToIntro(cb));
            VictoryDialogVictoryController victory = null;
            Fight(battle, new PuzzleBattleDataModel(Profile, battle.Player, battle.Opponent), () => (victory = Shown<VictoryDialogVictoryController>()) != null);
            victory.transform.Find("continue").GetComponent<tk2dUIItem>().SimulateClick();
            Until(() => levels.Last() == "BBMapScene");

            // Won, the arena is the player's on the map again, its defenses ahead.
            arena = (BattleArenaController)MapScene()["3"];
            // The state changes to OWNED once the rebuilt point has read the win, so this waits
            // for it rather than checking once.
            Until(() => arena.DungeonState == BattleArenaStates.OWNED);
            // At least one arena log now has an availableAt that has not yet happened, meaning
            // defenses still ahead.
            Assert.That(Profile.battleArenaLogs.Values.Any(l => !TimeUtility.CheckIfEventAlreadyHappened(l.availableAt)), Is.True);
        }

        [Test]
        public void ALevel5TapOnTheDailyDungeonPointListsTodaysDailyDungeonWhoseFightPushesTheBattle()
        {
            // A player at level 5, where the daily dungeon point unlocks.
            Profile.stats.level = 5;
            var point = (DailyDungeonController)MapScene()["4"];
            Until(() => BBFrontend.instance.hud.currentLayout == HudController.Layout.Map);
            int stamina = Profile.LocalStaminaCount;

            // Today's daily dungeon: the data's day 1 is Sunday.
            point.OnTouchAsync();
            BBMultipleEncounterPreparationDialogController dialog = null;
            Until(() => (dialog = Shown<BBMultipleEncounterPreparationDialogController>()) != null);
            // DayOfWeek counts Sunday as 0, so adding 1 gives the data's day. A Wednesday, 3,
            // becomes day 4, and only that day's dungeon is listed.
            Assert.That(dialog.model.encounters.Select(e => ((GameDailyDungeonModel)e.data).Day), Is.EqualTo(new[] { (int)DateTime.UtcNow.DayOfWeek + 1 }));
            var today = (GameDailyDungeonModel)dialog.model.selectedEncounter.data;
            dialog.transform.Find("fight").GetComponent<tk2dUIItem>().SimulateClick();
            Until(() => levels.Contains("BBPuzzleBattle"));
            // The stamina spent is the listed dungeon's own cost, read from its model.
            Assert.That(Profile.LocalStaminaCount, Is.EqualTo(stamina - today.StaminaCost));
            // The Fight click leaves the map level state marked as a daily dungeon with today's
            // dungeon as its event.
            Assert.That(Profile.mapLevelState.type, Is.EqualTo(MapLevelState.Type.DailyDungeon));
            Assert.That(Profile.mapLevelState.DungeonEventId, Is.EqualTo(today.Id));
        }

        // The preparation dialog's scene: the deck with its item prefab, the encounter list with its
        // item prefab (for a single encounter, the enemy party with its own), the selected encounter's
        // info beside one slot per boost, and the Fight button.
        static void PreparationDialogScene(string level)
        {
            // This handler runs for every requested level, and only the two preparation dialog
            // names build a scene.
            bool single = level == DialogType.BBSingleEncounterPreparationDialog.ToString();
            if (!single && level != DialogType.BBMultipleEncounterPreparationDialog.ToString())
                return;
            GameObject root = new GameObject(level);
            // The root stays inactive while it is wired. Unity does not run Awake on components of
            // an inactive object, so the dialog first sees its fields once the root is activated
            // at the end.
            root.SetActive(false);
            BBBasePreparationDialogController dialog = single ? root.AddComponent<BBSingleEncounterPreparationDialogController>() : (BBBasePreparationDialogController)root.AddComponent<BBMultipleEncounterPreparationDialogController>();
            var prefabs = new GameObject("prefabs");
            // The prefabs holder stays inactive, so the templates under it never run as live
            // objects.
            prefabs.SetActive(false);
            // Each Boot.Set names a field of the component and the value wired into it.
            Boot.Set(dialog, "_buttonGroup", root.AddComponent<BBButtonGroupHandler>());

            var deck = Child<BBDeckPanelController>(root, "deck");
            Boot.Set(deck, "_layout", deck.gameObject.AddComponent<tk2dUILayoutContainerSizer>());
            // A character's item: its layout and its portrait.
            GameObject Item<T>() where T : Component
            {
                // Each item prefab is named after its component type and gets a layout plus a
                // portrait child holding a picture loader.
                var item = Child<T>(prefabs, typeof(T).Name);
                Boot.Set(item, "_layout", item.gameObject.AddComponent<tk2dUILayout>());
                var portrait = Child<BBCharacterPortraitController>(item.gameObject, "portrait");
                Boot.Set(portrait, "_portrait", Child<RemoteSpriteLoader>(portrait.gameObject, "picture"));
                Boot.Set(item, "_portrait", portrait);
                return item.gameObject;
            }
            Boot.Set(deck, "_deckItemPrefab", Item<BBDeckItemController>());
            Boot.Set(dialog, "_userDeckPanel", deck);

            // A single-encounter dialog shows the enemy party, and a multiple-encounter dialog
            // shows a scrollable encounter list.
            if (single)
            {
                // The arena's holder: its party.
                var enemies = Child<BBPartyController>(root, "enemies");
                Boot.Set(enemies, "_layout", enemies.gameObject.AddComponent<tk2dUILayoutContainerSizer>());
                Boot.Set(enemies, "_deckItemPrefab", Item<BBPartyItemController>());
                Boot.Set(dialog, "_enemyParty", enemies);
            }
            else
            {
                var encounters = Child<BBEncounterPanelController>(root, "encounters");
                var scroll = encounters.gameObject.AddComponent<tk2dUIScrollableArea>();
                // The scroll area's content container is also the parent handed to the panel for
                // its encounters.
                scroll.ContentLayoutContainer = Child<tk2dUILayoutContainerSizer>(encounters.gameObject, "container");
                Boot.Set(encounters, "_layout", scroll);
                Boot.Set(encounters, "_encounterContainer", scroll.ContentLayoutContainer.gameObject);
                Boot.Set(encounters, "_hackEncounterSize", 100f);
                // The encounter prefab goes under the inactive prefabs holder, apart from the
                // selected encounter's info built below.
                Boot.Set(encounters, "_encounterPrefab", EncounterInfo(prefabs).gameObject);
                Boot.Set(dialog, "_encounterPanel", encounters);
            }
            Boot.Set(dialog, "_encountersTitle", Child<tk2dTextMesh>(root, "title"));

            var encounterAndBoosts = Child<BBEncounterAndBoostPanelController>(root, "encounterAndBoosts");
            Boot.Set(encounterAndBoosts, "_encounterInfoController", EncounterInfo(encounterAndBoosts.gameObject));
            var boosts = Child<BBNewBoostsSelectorController>(encounterAndBoosts.gameObject, "boosts");
            // There is one slot per BOOST item in the data, named "slot" plus the item's id. The
            // display's sprite is whatever tk2dSprite its object already carries.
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
            Boot.Set(boosts, "_selectedBoostDetailsContainer", new GameObject("selected"));
            Boot.Set(boosts, "_defaultDetailsContainer", new GameObject("default"));
            Boot.Set(encounterAndBoosts, "_newBoostSelectorPanel", boosts);
            Boot.Set(dialog, "_encounterAndBoostPanel", encounterAndBoosts);

            var fight = Child<BBCostButton>(root, "fight");
            fight.gameObject.AddComponent<tk2dUIItem>();
            // The button targets the dialog root with the message "Fight", and the tests find it
            // under the name "fight".
            Boot.Set(fight, "_target", root);
            Boot.Set(fight, "_clickMessage", "Fight");
            Boot.Set(dialog, "_fightButton", fight);
            // Activation comes last, once every field above is wired.
            root.SetActive(true);
        }

        /// <summary>
        /// This is used both for the list's encounter prefab and for the selected encounter's info,
        /// each time under the given parent.
        /// </summary>
        static BBEncounterInfoController EncounterInfo(GameObject parent)
        {
            var info = Child<BBEncounterInfoController>(parent, "encounter");
            Boot.Set(info, "_layout", info.gameObject.AddComponent<tk2dUILayout>());
            return info;
        }

        // The map scene of region 1: the region's controller with its camera and map, whose events
        // controller holds a dungeon landmark for each event point of the data's first zone, the
        // arena's point and the daily dungeon's.
        static Dictionary<string, MapEventPointController> MapScene()
        {
            GameObject root = new GameObject("BBMapScene");
            // The root is inactive while the map is wired, as with the dialog scene, and is
            // activated before it is returned.
            root.SetActive(false);
            RegionController region = root.AddComponent<RegionController>();
            Camera camera = Child<Camera>(root, "camera");
            CameraAnimation cameraAnimation = camera.gameObject.AddComponent<CameraAnimation>();
            Boot.Set(cameraAnimation, "_cameraReference", camera.gameObject.AddComponent<tk2dCamera>());
            Boot.Set(cameraAnimation, "_splitter", Child<tk2dSprite>(root, "splitter"));
            Boot.Set(cameraAnimation, "_animationDuration", 0.1f);
            Boot.Set(region, "_camera", camera);

            RegionBundleController map = Child<RegionBundleController>(root, "map");
            // The events controller sits under the map, and all event points are created under it.
            RegionEventsController events = Child<RegionEventsController>(map.gameObject, "events");
            Boot.Set(events, "_buttonGroup", events.gameObject.AddComponent<BBButtonGroupHandler>());
            Boot.Set(map, "_regionEventsController", events);
            Boot.Set(map, "_regionLimitsController", map.gameObject.AddComponent<RegionLimitsController>());
            Boot.Set(map, "_regionCameraMovementController", camera.gameObject.AddComponent<CameraMovementController>());
            Boot.Set(map, "_regionAnimationsController", map.gameObject.AddComponent<MapAnimationsController>());
            Boot.Set(region, "_map", map.gameObject);

            // Points are keyed by their event id: "3" is the arena, "4" the daily dungeon, and "1"
            // and "2" are added below.
            var points = new Dictionary<string, MapEventPointController> { ["3"] = ArenaPoint(events.gameObject), ["4"] = DailyDungeonPoint(events.gameObject) };
            foreach (string id in new[] { "1", "2" })
            {
                DungeonController point = Child<DungeonController>(events.gameObject, "point" + id);
                // The event id ties each map point to the data's event point with the same id.
                point.EventID = id;
                DungeonLandmarkController landmark = Child<DungeonLandmarkController>(point.gameObject, "landmark");
                foreach (string state in new[] { "locked", "inProgress", "completed", "updated" })
                {
                    // Field names are built from the state, so "locked" fills "_lockedLandmark"
                    // and "_lockedText". Each state gets its own view and text.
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
            // The map is activated only after all points are wired, so their controllers first run
            // fully set up.
            root.SetActive(true);
            return points;
        }

        // The arena's map point: its landmark with a view and a text for each state, its reward badges
        // and its transitions from won and lost.
        internal static BattleArenaController ArenaPoint(GameObject parent)
        {
            // The arena point is named "point3" with event id "3", matching the key MapScene
            // stores it under.
            var arena = Child<BattleArenaController>(parent, "point3");
            arena.EventID = "3";
            // Each named part is an empty child object of the arena point, used as a view or
            // container.
            Func<string, GameObject> part = name => Child<Transform>(arena.gameObject, name).gameObject;
            var landmark = Child<BattleArenaLandmarkController>(arena.gameObject, "Landmark");
            foreach (string state in new[] { "locked", "notOwned", "owned", "updated" })
            {
                // Unlike the dungeon points, the arena's state texts are children of the arena
                // object, not of its landmark.
                Boot.Set(landmark, "_" + state + "Landmark", part(state));
                Boot.Set(landmark, "_" + state + "Text", Child<tk2dTextMesh>(arena.gameObject, state + "Text"));
            }
            var badges = Child<BattleArenaBadgesController>(arena.gameObject, "Badges");
            Boot.Set(badges, "_ownReward", part("OwnBadge"));
            Boot.Set(badges, "_defenseReward", part("DefenseBadge"));
            var transitions = Child<BattleArenaTransitionAnimationsController>(arena.gameObject, "Transitions");
            // The Won and Lost parts pass through Clipless before they are wired as the two
            // transition containers.
            Boot.Set(transitions, "_notOwnedToOwnedContainer", Clipless(part("Won")).gameObject);
            Boot.Set(transitions, "_ownedToNotOwnedContainer", Clipless(part("Lost")).gameObject);
            Boot.Set(arena, "_landmarkController", landmark);
            Boot.Set(arena, "_badgeController", badges);
            Boot.Set(arena, "_transitionAnimationsController", transitions);
            return arena;
        }

        // The daily dungeon's map point (the data's point 4), with its timer and each
        // state's landmark and name.
        static DailyDungeonController DailyDungeonPoint(GameObject events)
        {
            // The object is named "dailyDungeon", but its event id "4" is what links it to the
            // data.
            var point = Child<DailyDungeonController>(events, "dailyDungeon");
            point.EventID = "4";
            Boot.Set(point, "_eventRemainingTimeText", Child<tk2dTextMesh>(point.gameObject, "time"));
            var landmark = Child<DailyDungeonLandmarkController>(point.gameObject, "landmark");
            // The daily dungeon has three states, with no completed state like the dungeon points.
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
