/*
 * Runs battles end to end as NUnit tests: each test builds a battle scene object by object, writes
 * private fields through Boot.Set, then fights whole rounds or runs single commands and skill
 * effects and asserts on hit points, states and server rewards. Game calls that report through a
 * completion callback become blocking steps through Wait, which starts the call, waits with Until
 * for the callback and fails on any exception it was given. SetUp boots the online game through
 * StartTests and hooks level requests so the victory and defeat dialogs are built in code when the
 * game asks for them. TearDown unhooks, resets the engine and stops the game. The scene builders
 * are internal static, and Fight, Shown, Wait and the dungeon event helpers take no fixture state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaFen.Animations.Player;
using BridaFen.Puzzle.Controller;
using BridaFen.Puzzle.Controller.Movement;
using GameDataModel;
using GameDataModel.Models;
using Game.Start;
using NUnit.Framework;
using PredefinedHotween.OneShot;
using UnityEngine;
using static Game.Tests.SessionTests;

namespace Game.Tests
{
    // The battle. BattleController's states take the party of the LocalPlayerController and
    // the wave of the BotPlayerController through targetting and resolving; the commands become skill
    // effects on the units until one side has no unit left, and the end is reported to the server.
    public class BattleTests
    {
        /// <summary>
        /// Each fixture instance has one StartTests, which does the online boot in SetUp and the
        /// shutdown in TearDown.
        /// </summary>
        readonly StartTests game = new StartTests();

        // The game is brought online as the start program brings it; the pictures of the units come
        // from its server stand-in too.
        [SetUp]
        public void StartGame()
        {
            game.BootOnline();
            // When the game requests a level named after the victory or defeat dialog,
            // LoadDialogScene builds that scene in code; any other level name is ignored.
            Application.levelRequested += LoadDialogScene;
        }

        [TearDown]
        public void StopGame()
        {
            // The handler is static and the event is reached through the Application type, so
            // without this line every later SetUp would add another copy, and each dialog would be
            // built once per copy.
            Application.levelRequested -= LoadDialogScene;
            Engine.Reset();
            // The pictures still being downloaded land before the server closes.
            System.Threading.Thread.Sleep(200);
            game.StopGame();
        }

        [Test]
        public void APartyWinsAgainstTheWaveOfItsDungeonEventAndTheServerGrantsTheRewards()
        {
            // DungeonEventBattle first starts dungeon event 1 on the server, which fills the
            // profile's encounter rewards, then builds the battle with that event's wave.
            Battle battle = DungeonEventBattle();
            Wait(cb => battle.Manager.GoToIntro(cb));
            // The gem count is read after the intro, so any change seen later comes from the fight
            // and its end.
            int gems = Profile.gems;

            // The fight stops at the first poll where the gem count has changed, which is taken as
            // the sign that the server granted the victory's rewards.
            Fight(battle, new PuzzleBattleDataModel(Profile, battle.Player, battle.Opponent), () => Profile.gems != gems);

            Assert.That(battle.Controller.state, Is.EqualTo(BattleStateType.Victory));
            Assert.That(battle.Opponent.remainingUnits, Is.Empty);
            // The first win of dungeon event 1 holds its first-clear bundle: 5 gems and item 1011, a power boost.
            Assert.That(Profile.gems, Is.EqualTo(gems + 5));
            Assert.That(Profile.GetItemQuantity("1011"), Is.EqualTo(1));
        }

        [Test]
        public void AnAttackHitsTheClassItBeatsHarderAndTheClassItLosesToSofterAndGrowsWithTheCombo()
        {
            // Character takes id, hp, power and speed. One warrior faces a rogue, a wizard and a
            // ranger, each with 200 hp so that no single hit kills them.
            Battle battle = Ready(new[] { Character(1, 100, 40, 30) }, new[] { Character(4, 200, 20, 10), Character(2, 200, 20, 10), Character(3, 200, 20, 10) });
            UnitController warrior = battle.Player.units[0];

            Execute(battle, BattleCommandFactory.CreateAttackBattleCommand(warrior, Enemy(battle, 0), warrior.model.AttackSkill, 0));
            Execute(battle, BattleCommandFactory.CreateAttackBattleCommand(warrior, Enemy(battle, 1), warrior.model.AttackSkill, 0));
            // The last argument is the combo count: only this third attack carries one, the first
            // two pass 0 and get no bonus.
            Execute(battle, BattleCommandFactory.CreateAttackBattleCommand(warrior, Enemy(battle, 2), warrior.model.AttackSkill, 3));

            // Power 40: a quarter more on the rogue, plain on the wizard, a quarter less on the
            // ranger, here with the 0.2 bonus of a combo of 3: 30 * 1.2 = 36.
            Assert.That(Enemy(battle, 0).model.CurrentHP, Is.EqualTo(150));
            // Wizard: 200 - 40 = 160, no class factor. The rogue above: 40 raised a quarter is 50,
            // so 200 - 50 = 150.
            Assert.That(Enemy(battle, 1).model.CurrentHP, Is.EqualTo(160));
            // Ranger: 200 - 36 = 164.
            Assert.That(Enemy(battle, 2).model.CurrentHP, Is.EqualTo(164));
        }

        [Test]
        public void TheHealingSkillOfTheWizardHealsTheWholeTeamAndSpendsItsCharge()
        {
            // The wizard is listed first, so units[0] is the caster; the warrior comes second and
            // becomes the named target.
            Battle battle = Ready(new[] { Character(2, 100, 40, 30), Character(1, 100, 40, 30) }, new[] { Character(4, 100, 20, 10) });
            UnitController wizard = battle.Player.units[0];
            // Both party members start wounded at 40 of 100, so a heal of about 20 shows in full
            // without reaching the cap.
            foreach (UnitController unit in battle.Player.remainingUnits)
                unit.model.CurrentHP = 40;
            // The charge is filled before the cast; the last assertion checks that the cast
            // empties it again.
            wizard.model.MaxSkill();

            // The command names only the warrior, yet both party members are checked, as the heal
            // reaches the whole team.
            Execute(battle, BattleCommandFactory.CreateSkillBattleCommand(wizard, battle.Player.units[1], wizard.model.MainSkill));

            // Half the wizard's power, 20, rolled within 10% either way.
            foreach (UnitController unit in battle.Player.units.Take(2))
                Assert.That(unit.model.CurrentHP, Is.InRange(58, 62));
            Assert.That(wizard.model.CurrentSkillCharge, Is.EqualTo(0));
        }

        [Test]
        public void TheShieldOfTheGuardianTakesTheHitsUntilItBreaks()
        {
            // A guardian with 40 power against a rogue that hits for 25.
            Battle battle = Ready(new[] { Character(5, 100, 40, 30) }, new[] { Character(4, 100, 25, 10) });
            UnitController guardian = battle.Player.units[0];
            UnitController rogue = Enemy(battle, 0);
            guardian.model.MaxSkill();

            // The guardian casts its skill on itself to raise the shield.
            Execute(battle, BattleCommandFactory.CreateSkillBattleCommand(guardian, guardian, guardian.model.MainSkill));
            // The first hit of 25 is taken by the shield, which holds 36 to 44, leaving 11 to 19
            // in it.
            Execute(battle, BattleCommandFactory.CreateAttackBattleCommand(rogue, guardian, rogue.model.AttackSkill, 0));
            Assert.That(guardian.shielded, Is.True);
            Assert.That(guardian.model.CurrentHP, Is.EqualTo(100));

            // The shield holds the guardian's power, 40 rolled within 10%; the second hit of 25 breaks it,
            // and what the shield doesn't hold of the 50 comes off the guardian.
            Execute(battle, BattleCommandFactory.CreateAttackBattleCommand(rogue, guardian, rogue.model.AttackSkill, 0));
            Assert.That(guardian.shielded, Is.False);
            // The second 25 overflows what is left by 6 to 14, so hp ends between 100 - 14 = 86
            // and 100 - 6 = 94.
            Assert.That(guardian.model.CurrentHP, Is.InRange(86, 94));
        }

        [Test]
        public void APowerBuffRaisesThePowerOfItsTargetByHalfThePowerOfItsCaster()
        {
            // Power: wizard 40, warrior 30, ranger 20. The warrior at units[1] is the target of
            // both buffs.
            Battle battle = Ready(new[] { Character(2, 100, 40, 30), Character(1, 100, 30, 30), Character(3, 100, 20, 30) }, new[] { Character(4, 100, 20, 10) });

            // Skill effect 6 of the game data, the power buff the test names, cast by the wizard:
            // 30 + 40 / 2 = 50.
            Receive(battle.Player.units[1], battle.Player.units[0], 6);

            Assert.That(battle.Player.units[1].model.CurrentPower, Is.EqualTo(50));

            // The weaker buff of another caster is discarded beside it.
            Receive(battle.Player.units[1], battle.Player.units[2], 6);
            // Half the ranger's 20 is 10, which would make 40 at most, so the power stays at 50.
            Assert.That(battle.Player.units[1].model.CurrentPower, Is.EqualTo(50));
        }

        [Test]
        public void TheSkillIconsMachineStartsInTheStateItIsGivenAndPlaysEachTransitionOnce()
        {
            Battle battle = Ready(new[] { Character(1, 100, 40, 30) }, new[] { Character(4, 100, 20, 10) });
            // The skill view of the first party unit, which SkillView built with its four states.
            SkillViewController skill = battle.Player.units[0].GetComponentInChildren<SkillViewController>();

            // The skill counter's enter and exit transitions take half a second each.
            GameObject flip = new GameObject("flip");
            // A single clip 0.5 s long, registered under "flip", gives the player a real length to
            // wait out.
            flip.AddComponent<Animation>().AddClip(new AnimationClip { length = 0.5f }, "flip");
            GenericUnityAnimationPlayer player = flip.AddComponent<GenericUnityAnimationPlayer>();
            player.AddAnimation("flip", false);
            var transitions = new SkillViewState.TransitionAnimator
            {
                animationPlayer = player,
                enterTransitions = new[] { new SkillViewState.EnterTransition { animation = "flip" } },
                exitTransitions = new[] { new SkillViewState.ExitTransition { animation = "flip" } },
            };
            transitions.Initialize();
            // Puts this animator into the counter state. GetComponentsInChildren(true) also finds
            // inactive states, and Single throws unless there is exactly one counter state.
            Boot.Set(skill.GetComponentsInChildren<SkillViewSkillCounterState>(true).Single(), "_transitionAnimator", transitions);
            float start = Time.time;
            Wait(cb => skill.GoToSkillCounter(cb));
            Wait(cb => skill.GoToRarity(cb));
            // Entering the counter and leaving it for rarity plays one enter and one exit, 0.5 s
            // each, about 1 s in all. The bound of 1.5 s fails if either transition plays twice,
            // which would take 2 s.
            Assert.That(Time.time - start, Is.LessThan(1.5f));

            // A machine initialized with a state is in it once initialized.
            GameObject icon = new GameObject("icon");
            // Built inactive so that the machine and its states wake only at SetActive(true),
            // after the states array is set.
            icon.SetActive(false);
            SkillViewStateMachine machine = icon.AddComponent<SkillViewStateMachine>();
            // State puts each state on its own child of the icon and points its controller at the
            // skill view.
            SkillViewHiddenState hidden = State<SkillViewHiddenState>(icon, skill);
            Boot.Set(machine, "_states", new SkillViewState[] { hidden, State<SkillViewRarityState>(icon, skill) });
            icon.SetActive(true);
            // The start state is passed to Initialize, and the check waits until the callback
            // reports.
            Wait(cb => machine.Initialize(hidden, cb));
            Assert.That(machine.state, Is.EqualTo(hidden));
        }

        [Test]
        public void TheStunOfTheRangersSkillKeepsItsTargetFromActingForOneTurn()
        {
            Battle battle = Ready(new[] { Character(3, 100, 40, 30) }, new[] { Character(4, 200, 20, 10) });
            UnitController ranger = battle.Player.units[0];
            UnitController rogue = Enemy(battle, 0);
            ranger.model.MaxSkill();

            // The ranger casts with a full charge on the rogue, whose 200 hp keep it alive to be
            // checked.
            Execute(battle, BattleCommandFactory.CreateSkillBattleCommand(ranger, rogue, ranger.model.MainSkill));
            Assert.That(rogue.stunned, Is.True);
            // The command is only built, never run: while stunned, the rogue's attack reports that
            // it can't execute.
            Assert.That(BattleCommandFactory.CreateAttackBattleCommand(rogue, ranger, rogue.model.AttackSkill, 0).CanExecute(), Is.False);

            // Its turn passes at its action tick; the stun ends with the round.
            Tick(rogue.BeginActionTick);
            Tick(rogue.EndRoundTick);
            Assert.That(rogue.stunned, Is.False);
            // Once the stun has ended, the same attack can execute again.
            Assert.That(BattleCommandFactory.CreateAttackBattleCommand(rogue, ranger, rogue.model.AttackSkill, 0).CanExecute(), Is.True);
        }

        [Test]
        public void TheBotGivesACommandToAUnitWhoseClassLosesToEveryEnemy()
        {
            // The rogue loses to the warrior: its attack scores the class's -2 and 1 for the attack.
            Battle battle = Ready(new[] { Character(1, 100, 40, 30) }, new[] { Character(4, 200, 20, 10) });
            // commands stays null until the bot's callback sets it, which Until waits for.
            IEnumerable<BattleCommand> commands = null;
            // The opponent's bot is asked for commands against the local player; of the callback's
            // arguments only the list of commands is kept.
            battle.Opponent.GetComponent<BattleBotPlayerController>().RequestBattleCommands(battle.Player, 0, (e, c, manual, auto) => commands = c);
            Until(() => commands != null);
            // The single rogue still gets exactly one command, even though its score is -2 + 1 =
            // -1.
            Assert.That(commands.Count(), Is.EqualTo(1));
        }

        [Test]
        public void ACursedUnitTakesHalfAgainAsMuchDamageAndDealsHalf()
        {
            Battle battle = Ready(new[] { Character(1, 100, 40, 30), Character(2, 200, 40, 30) }, new[] { Character(4, 200, 20, 10) });
            UnitController rogue = Enemy(battle, 0);

            // Skill effect 7 of the game data, the curse the test names, is put on the rogue by
            // the warrior.
            Receive(rogue, battle.Player.units[0], 7);
            Execute(battle, BattleCommandFactory.CreateAttackBattleCommand(battle.Player.units[0], rogue, battle.Player.units[0].model.AttackSkill, 0));
            Execute(battle, BattleCommandFactory.CreateAttackBattleCommand(rogue, battle.Player.units[1], rogue.model.AttackSkill, 0));

            // The warrior's 50 on the rogue becomes 75; the rogue's 25 on the wizard becomes 12.5.
            Assert.That(rogue.cursed, Is.True);
            // The warrior's 40 raised a quarter against the rogue is 50, and the curse adds half
            // again: 75, so 200 - 75 = 125.
            Assert.That(rogue.model.CurrentHP, Is.EqualTo(125));
            // The rogue's 20 on the wizard, a class it beats, is 25; cursed, it deals half, 12.5,
            // and 200 - 12.5 = 187.5 ends as 187, the half dropped.
            Assert.That(battle.Player.units[1].model.CurrentHP, Is.EqualTo(187));
        }

        [Test]
        public void AManaDrainEmptiesTheSkillChargeOfItsTarget()
        {
            // The enemy is a wizard, whose charge is filled so that the drain has something to
            // empty.
            Battle battle = Ready(new[] { Character(1, 100, 40, 30) }, new[] { Character(2, 100, 20, 10) });
            UnitController wizard = Enemy(battle, 0);
            wizard.model.MaxSkill();
            Assert.That(wizard.model.IsSkillReady, Is.True);

            // Skill effect 8 of the game data, the mana drain the test names, put on the wizard by
            // the warrior.
            Receive(wizard, battle.Player.units[0], 8);

            Assert.That(wizard.model.CurrentSkillCharge, Is.EqualTo(0));
            Assert.That(wizard.model.IsSkillReady, Is.False);
        }

        [Test]
        public void AFallenPartyEndsTheBattleInDefeatAndGivingUpReportsTheLoss()
        {
            Battle battle = DungeonEventBattle();
            // The gem count before the fight; a loss must leave it as it is.
            int gems = Profile.gems;
            // The party is a wounded wizard; the wave's rogue beats wizards, so its bot always strikes.
            Wait(cb => battle.Player.SetupTeam(new[] { Character(2, 100, 10, 30) }, null, () => cb(null)));
            // The party starts with 20 hp; the recorded states below expect the wizard to fall in
            // the first round.
            battle.Player.units[0].model.CurrentHP = 20;
            Wait(cb => battle.Manager.GoToIntro(cb));
            // Subscribed after the intro, so only the states of the fight itself are recorded, in
            // the order they are entered.
            var states = new List<BattleStateType>();
            var phases = new List<BattleResolvingFlowStateType>();
            battle.States.OnStateChange += (state, data) => states.Add(state.type);
            battle.Flow.OnStateChange += (state, data) => phases.Add(state.type);

            // Fights until the defeat dialog is shown; LoadDialogScene builds it when the game
            // requests its level.
            Fight(battle, new PuzzleBattleDataModel(Profile, battle.Player, battle.Opponent), () => Shown<BBDefeatDialogController>() != null);
            ServerUtilities.PuzzleEndResponse end = null;
            // Giving up reports the loss to the server; the callback hands back the server's
            // response.
            Shown<BBDefeatDialogController>().GiveUp(r => end = r);
            Until(() => end != null);

            // The wizard falls to the rogue in the first round.
            Assert.That(states, Is.EqualTo(new[] { BattleStateType.Targetting, BattleStateType.Resolving, BattleStateType.Defeat }));
            // Within the one round, the resolving flow goes through buff, debuff and battle, then
            // back to idle.
            Assert.That(phases, Is.EqualTo(new[] { BattleResolvingFlowStateType.Buff, BattleResolvingFlowStateType.Debuff, BattleResolvingFlowStateType.Battle, BattleResolvingFlowStateType.Idle }));
            Assert.That(battle.Player.units[0].state.state.type, Is.EqualTo(UnitStateType.Dead));
            Assert.That(end.error, Is.Null);
            // A loss grants nothing: the response holds no rewards and the gem count has not
            // changed.
            Assert.That(end.rewards, Is.Empty);
            Assert.That(Profile.gems, Is.EqualTo(gems));
        }

        // Rounds until done: each time the party is to pick its targets, the player lets the bot pick
        // them. The battle starts as the puzzle battle's Battle state starts it: the players take their
        // battle places, then a battle of the current wave begins.
        internal static void Fight(Battle battle, PuzzleBattleDataModel puzzleBattle, Func<bool> done)
        {
            Wait(cb => battle.Manager.GoToBattle(cb));
            // The battle data is built from the manager's current wave, with the two zero
            // arguments passed as they stand.
            Wait(cb => battle.Controller.GoToTargetting(puzzleBattle.CreateBattle(battle.Manager.waveCurrent, 0, 0), cb));
            Until(() =>
            {
                // The button is clicked only while its object is active in the hierarchy and it is
                // enabled, which is when the party is to pick its targets.
                if (battle.AutoTarget.gameObject.activeInHierarchy && battle.AutoTarget.buttonEnabled)
                    battle.AutoTarget.GetComponent<tk2dUIItem>().SimulateClick();
                // done is checked after each chance to click, so the loop ends at the first poll
                // where it holds.
                return done();
            });
        }

        // The view of type T that is shown, or null.
        internal static T Shown<T>() where T : ViewController
        {
            // Of all objects of type T, the first whose state is Shown; objects in any other state
            // are skipped.
            return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(d => d.state == ViewState.Shown);
        }

        static void Execute(Battle battle, BattleCommand command)
        {
            // Runs the command on the battle's controller and blocks until its callback reports;
            // an exception handed to the callback fails the test.
            Wait(cb => command.Execute(battle.Controller, false, cb));
        }

        // The target receives the skill effect of the game data from the source, as a command sends it.
        static void Receive(UnitController target, UnitController source, int effectId)
        {
            // The effect model comes from the loaded game data, so the ids the tests use, 6, 7 and
            // 8, must exist there.
            GameSkillEffectModel effect = GameDataModelController.SkillEffect.GetModel(effectId);
            // The source's attack skill stands as the skill that carries the effect, both when the
            // effect is made and when the target receives it.
            Wait(cb => target.ReceiveSkill(source, source.model.AttackSkill, new[] { SkillEffectFactory.CreateSkillEffect(effect, source.model.AttackSkill, source, target) }, cb));
        }

        static void Tick(Action<Action> tick)
        {
            // Ticks report with no argument, so the callback is wrapped to pass null and Wait sees
            // success.
            Wait(cb => tick(() => cb(null)));
        }

        static UnitController Enemy(Battle battle, int index)
        {
            return battle.Opponent.units[index];
        }

        // A battle scene whose two sides are set up as the player manager does it, with the party and
        // the wave given.
        static Battle Ready(IList<UserCharacter> party, IList<UserCharacter> wave)
        {
            // BuildBattle has already woken the scene and seated the local player; the two
            // Initialize calls then set up each side.
            Battle battle = BuildBattle();
            PuzzleMatrixController board = battle.Puzzle.Controller;
            // The player is index 0 with the board's player stats and combos, the opponent index 1
            // with the opponent's; both share the board's turn.
            Wait(cb => battle.Player.Initialize(battle.Manager, 0, board.PlayerStats, board.PlayerCombos, board.Turn, party, null, cb));
            Wait(cb => battle.Opponent.Initialize(battle.Manager, 1, board.OpponentPlayerStats, board.OpponentPlayerCombos, board.Turn, wave, null, null, null, cb));
            return battle;
        }

        static UserCharacter Character(int id, int hp, int power, int speed)
        {
            // The same number becomes the character id "c" + id and the argument of
            // SetCharacterDM. The tests treat 1 as warrior, 2 as wizard, 3 as ranger, 4 as rogue
            // and 5 as guardian, all at level 1.
            var character = new UserCharacter { id = "c" + id, hp = hp, power = power, speed = speed, level = 1 };
            character.SetCharacterDM(id.ToString());
            return character;
        }

        #region Session

        // What the map and the encounter's preparation dialog do: the player picks the event point, the
        // server starts its dungeon event, and the profile keeps which encounter it is and what it holds.
        internal static void StartDungeonEvent(string eventPointId, string id)
        {
            Profile.mapLevelState.eventPointId = eventPointId;
            ServerUtilities.PuzzleStartResponse start = null;
            SessionManager.instance.DungeonEventPointStart(id, new List<string>(), r => start = r);
            Until(() => start != null);
            // Waits for the server's reply and fails on any error it reports, so the profile below
            // is only marked once the server has accepted the start.
            Assert.That(start.error, Is.Null);
            Profile.mapLevelState.type = MapLevelState.Type.DungeonEvent;
            Profile.mapLevelState.DungeonEventId = id;
            // Cleared and then filled, so the rewards of an earlier encounter are replaced rather
            // than added to.
            Profile.encounterRewards.Clear();
            Profile.encounterRewards.AddRange(start.rewards);
        }

        // The battle of dungeon event 1 as the puzzle battle scene sets it up.
        internal static Battle DungeonEventBattle()
        {
            StartDungeonEvent("1", "1");
            return DungeonEventBattle("1");
        }

        // The battle of a started dungeon event as the puzzle battle scene sets it up, its wave from the game data.
        internal static Battle DungeonEventBattle(string id)
        {
            Battle battle = BuildBattle();
            // The battle controller is initialized on the scene before the manager, which is then
            // given the waves of the dungeon event's game data and the board's controller.
            Wait(cb => battle.Controller.Initialize(battle.Scene, cb));
            Wait(cb => battle.Manager.Initialize(battle.Scene, WavesController.CreateModel(GameDataModelController.DungeonEvent[id]), battle.Puzzle.Controller, cb));
            return battle;
        }

        internal static void Wait(Action<Action<Exception>> action)
        {
            bool done = false;
            Exception error = null;
            // The callback stores the error and marks the call done; Until then waits for that
            // flag.
            action(e => { error = e; done = true; });
            Until(() => done);
            // The error is checked only after the wait, so a call that never calls back hangs in
            // Until rather than failing here.
            Assert.That(error, Is.Null);
        }

        #endregion

        #region The engine's part: the dialog scenes and the battle scene

        internal static T Child<T>(GameObject parent, string name) where T : Component
        {
            return Boot.Part<T>(parent, name);
        }

        // A state of a machine, on its own object: states show their object only while active.
        static S State<S>(GameObject machine, object controller) where S : MonoBehaviour
        {
            // The state's object is named after its type, and its _controller field points at
            // whatever owns the machine: a view, dialog, unit, player or controller.
            S state = Child<S>(machine, typeof(S).Name);
            Boot.Set(state, "_controller", controller);
            return state;
        }

        // An animation player with no clips: every animation it is asked for ends at once.
        internal static GenericUnityAnimationPlayer Clipless(GameObject go)
        {
            go.AddComponent<Animation>();
            return go.AddComponent<GenericUnityAnimationPlayer>();
        }

        static tk2dTextMesh Text(GameObject parent, string name)
        {
            tk2dTextMesh text = Child<tk2dTextMesh>(parent, name);
            text.gameObject.AddComponent<MeshRenderer>();
            return text;
        }

        // A dialog's scene, built when the game loads it: its root object, named as the scene, holds
        // the dialog's controller with its views and states.
        internal static void LoadDialogScene(string level)
        {
            // Scene names are the dialog types' names, and the root object takes the same name.
            if (level == DialogType.BBVictoryDialog.ToString())
                VictoryDialogScene(level);
            else if (level == DialogType.BBDefeatDialog.ToString())
                DefeatDialogScene(level);
        }

        static void VictoryDialogScene(string name)
        {
            GameObject root = new GameObject(name);
            // Built inactive and woken at the end, so the controller and its states wake with
            // every field already set.
            root.SetActive(false);
            BBVictoryDialogController dialog = root.AddComponent<BBVictoryDialogController>();
            VictoryDialogShieldController shield = Child<VictoryDialogShieldController>(root, "shield");
            VictoryDialogLevelUpController levelUp = Child<VictoryDialogLevelUpController>(root, "levelUp");
            Boot.Set(levelUp, "_levelUpLabel", Text(levelUp.gameObject, "label"));
            Boot.Set(levelUp, "_rewardBundleAnimator", Child<BBRewardBundleAnimator>(levelUp.gameObject, "rewards"));
            VictoryDialogVictoryController victory = Child<VictoryDialogVictoryController>(root, "victory");
            BBButton proceed = Child<BBButton>(victory.gameObject, "continue");
            // The continue button gets a tk2dUIItem, the part that SimulateClick acts on; its
            // target is the victory object and its message "Continue".
            proceed.gameObject.AddComponent<tk2dUIItem>();
            Boot.Set(proceed, "_target", victory.gameObject);
            Boot.Set(proceed, "_clickMessage", "Continue");
            VictoryDialogStateMachine states = Child<VictoryDialogStateMachine>(root, "states");
            VictoryDialogShieldState shieldState = State<VictoryDialogShieldState>(states.gameObject, dialog);
            Boot.Set(shieldState, "_shield", shield);
            VictoryDialogLevelUpState levelUpState = State<VictoryDialogLevelUpState>(states.gameObject, dialog);
            Boot.Set(levelUpState, "_levelUp", levelUp);
            VictoryDialogVictoryState victoryState = State<VictoryDialogVictoryState>(states.gameObject, dialog);
            Boot.Set(victoryState, "_victory", victory);
            Boot.Set(states, "_states", new VictoryDialogState[] { shieldState, levelUpState, victoryState });
            // The dialog holds its parts twice: through its state machine and directly through its
            // own fields.
            Boot.Set(dialog, "_stateMachine", states);
            Boot.Set(dialog, "_shield", shield);
            Boot.Set(dialog, "_levelUp", levelUp);
            Boot.Set(dialog, "_victory", victory);
            root.SetActive(true);
        }

        static void DefeatDialogScene(string name)
        {
            GameObject root = new GameObject(name);
            root.SetActive(false);
            BBDefeatDialogController dialog = root.AddComponent<BBDefeatDialogController>();
            DefeatDialogShieldController shield = Child<DefeatDialogShieldController>(root, "shield");
            DefeatDialogDefeatController defeat = Child<DefeatDialogDefeatController>(root, "defeat");
            Boot.Set(defeat, "_rewardBundle", Child<BBRewardBundleController>(defeat.gameObject, "rewards"));
            Boot.Set(defeat, "_reviveButton", Child<BBCostButton>(defeat.gameObject, "revive"));
            // The noReward object is created on its own, not as a child of the dialog root.
            Boot.Set(defeat, "_noReward", new GameObject("noReward"));
            DefeatDialogStateMachine states = Child<DefeatDialogStateMachine>(root, "states");
            DefeatDialogShieldState shieldState = State<DefeatDialogShieldState>(states.gameObject, dialog);
            Boot.Set(shieldState, "_shield", shield);
            DefeatDialogDefeatState defeatState = State<DefeatDialogDefeatState>(states.gameObject, dialog);
            Boot.Set(defeatState, "_defeat", defeat);
            Boot.Set(states, "_states", new DefeatDialogState[] { shieldState, defeatState });
            Boot.Set(dialog, "_stateMachine", states);
            Boot.Set(dialog, "_shield", shield);
            Boot.Set(dialog, "_defeat", defeat);
            root.SetActive(true);
        }

        // The battle part of the puzzle battle scene: the board with its turns, the player manager with
        // the local player and the bot, three unit slots each, the battle controller with its states,
        // and the HUD's items button. Built inactive and activated once wired, as a scene loads.
        internal sealed class Battle
        {
            public PlayerManager Manager;
            public LocalPlayerController Player;
            public BotPlayerController Opponent;
            public BattleController Controller;
            public BattleStateMachine States;
            public BattleResolvingFlowStateMachine Flow;
            public PuzzleBattleSceneController Scene;
            public BBButton AutoTarget;
            /// <summary>
            /// The board with its model, turn and controller, as PuzzleTests wires it.
            /// </summary>
            public PuzzleTests.Board Puzzle;
        }

        internal static Battle BuildBattle()
        {
            var battle = new Battle();
            GameObject root = new GameObject("PuzzleBattle");
            root.SetActive(false);
            // The one camera of the scene, handed to every unit's damage text.
            Camera camera = Child<Camera>(root, "camera");
            // Prefabs are kept under an inactive object: they don't run, their copies do. The default
            // hit effect is a resource.
            GameObject prefabs = new GameObject("prefabs");
            prefabs.SetActive(false);
            BaseDamageFX hit = Child<BaseDamageFX>(prefabs, "DefaultDamageVFX");
            Boot.Set(hit, "player", Clipless(hit.gameObject));
            // Resources keeps it in a static dictionary under this path, so each test's
            // registration replaces the previous prefab for later loads.
            Resources.Register("BattleFX/DefaultDamageVFX", hit.gameObject);

            // The board and its turns.
            GameObject puzzle = new GameObject("puzzle");
            puzzle.transform.parent = root.transform;
            // WireBoard builds the board under the puzzle object; its turn controller is shared by
            // both players below.
            battle.Puzzle = PuzzleTests.WireBoard(puzzle);
            TurnController turn = battle.Puzzle.Turn;

            // The players.
            battle.Manager = Child<PlayerManager>(root, "players");
            PlayerManagerStateMachine managerStates = Child<PlayerManagerStateMachine>(battle.Manager.gameObject, "states");
            // The manager's two states, intro and battle.
            Boot.Set(managerStates, "_states", new PlayerManagerState[] {
                State<PlayerManagerIntroState>(managerStates.gameObject, battle.Manager),
                State<PlayerManagerBattleState>(managerStates.gameObject, battle.Manager),
            });
            Boot.Set(battle.Manager, "_stateMachine", managerStates);

            battle.Player = Child<LocalPlayerController>(battle.Manager.gameObject, "player");
            // Three unit slots per side, each built by Unit under the player's object.
            Boot.Set(battle.Player, "unitControllers", Enumerable.Range(0, 3).Select(i => Unit(battle.Player.gameObject, "unit" + i, camera, prefabs)).ToList());
            Boot.Set(battle.Player, "_stateMachine", PlayerStates(battle.Player));
            Boot.Set(battle.Player, "_turnController", turn);
            battle.AutoTarget = Child<BBButton>(battle.Player.gameObject, "autoTarget");
            battle.AutoTarget.gameObject.AddComponent<tk2dUIItem>();
            // Clicking the auto-target button sends "AutoTarget" to the player's object; Fight
            // clicks it whenever targets are to be picked.
            Boot.Set(battle.AutoTarget, "_target", battle.Player.gameObject);
            Boot.Set(battle.AutoTarget, "_clickMessage", "AutoTarget");
            Boot.Set(battle.Player, "_autoTarget", battle.AutoTarget);
            Boot.Set(battle.Player, "_inputCatcher", Child<Transform>(battle.Player.gameObject, "inputCatcher").gameObject);
            // The local player's object also gets a bot owned by the player, though unlike the
            // opponent's it isn't written into the player's fields.
            Boot.Set(battle.Player.gameObject.AddComponent<BattleBotPlayerController>(), "_owner", battle.Player);

            battle.Opponent = Child<BotPlayerController>(battle.Manager.gameObject, "opponent");
            Boot.Set(battle.Opponent, "unitControllers", Enumerable.Range(0, 3).Select(i => Unit(battle.Opponent.gameObject, "enemy" + i, camera, prefabs)).ToList());
            Boot.Set(battle.Opponent, "_stateMachine", PlayerStates(battle.Opponent));
            // Only the opponent is given the board's model.
            Boot.Set(battle.Opponent, "puzzleMatrixModel", battle.Puzzle.Model);
            Boot.Set(battle.Opponent, "_turnController", turn);
            BattleBotPlayerController bot = battle.Opponent.gameObject.AddComponent<BattleBotPlayerController>();
            Boot.Set(bot, "_owner", battle.Opponent);
            // The opponent's bot is both added to its object and set as its _battleBotController.
            Boot.Set(battle.Opponent, "_battleBotController", bot);
            Boot.Set(battle.Manager, "_player", battle.Player);
            Boot.Set(battle.Manager, "_opponent", battle.Opponent);

            // The battle controller and its states; the resolving flow runs under the resolving state.
            battle.Controller = Child<BattleController>(root, "battle");
            battle.States = Child<BattleStateMachine>(battle.Controller.gameObject, "states");
            // The resolving state is made first: the flow machine hangs under its object, and the
            // flow's states point back at it.
            BattleResolvingState resolving = State<BattleResolvingState>(battle.States.gameObject, battle.Controller);
            battle.Flow = Child<BattleResolvingFlowStateMachine>(resolving.gameObject, "flow");
            // The flow's states are listed as idle, buff, debuff, battle; the defeat test records
            // them being entered as buff, debuff, battle, idle.
            Boot.Set(battle.Flow, "_states", new BattleResolvingFlowState[] {
                State<BattleResolvingFlowIdleState>(battle.Flow.gameObject, resolving),
                State<BattleResolvingFlowBuffState>(battle.Flow.gameObject, resolving),
                State<BattleResolvingFlowDebuffState>(battle.Flow.gameObject, resolving),
                State<BattleResolvingFlowBattleState>(battle.Flow.gameObject, resolving),
            });
            Boot.Set(resolving, "_resolvingFlow", battle.Flow);
            // Battle states idle, targetting, resolving, victory and defeat.
            Boot.Set(battle.States, "_states", new BattleState[] {
                State<BattleIdleState>(battle.States.gameObject, battle.Controller),
                State<BattleTargettingState>(battle.States.gameObject, battle.Controller),
                resolving,
                State<BattleVictoryState>(battle.States.gameObject, battle.Controller),
                State<BattleDefeatState>(battle.States.gameObject, battle.Controller),
            });
            Boot.Set(battle.Controller, "_stateMachine", battle.States);

            // The HUD's items button, where the rewards units carry fly to.
            BattleHudController hud = Child<BattleHudController>(root, "hud");
            BBButton items = Child<BBButton>(hud.gameObject, "items");
            items.gameObject.AddComponent<tk2dUIItem>();
            // A BouncingScale clip of 0.1 s on the items button.
            items.gameObject.AddComponent<Animation>().AddClip(new AnimationClip { length = 0.1f }, "BouncingScale");
            Boot.Set(hud, "_itemsButton", items);

            // The scene controller only joins the parts here; it stays inactive, so it does not start
            // a scene of its own.
            GameObject scene = new GameObject("scene");
            scene.SetActive(false);
            battle.Scene = scene.AddComponent<PuzzleBattleSceneController>();
            Boot.Set(battle.Scene, "_battleController", battle.Controller);
            Boot.Set(battle.Scene, "_playerManager", battle.Manager);
            Boot.Set(battle.Scene, "_puzzleController", battle.Puzzle.Controller);
            Boot.Set(battle.Scene, "_battleHud", hud);

            // Everything under the root wakes here at once, with its fields already written.
            root.SetActive(true);
            // The local player's seat at the board.
            PuzzleTests.TakeSeat(battle.Puzzle);
            return battle;
        }

        static PlayerStateMachine PlayerStates(BasePlayerController player)
        {
            // Intro and battle states; both players get the same pair.
            PlayerStateMachine states = Child<PlayerStateMachine>(player.gameObject, "states");
            Boot.Set(states, "_states", new PlayerState[] {
                State<PlayerIntroState>(states.gameObject, player),
                State<PlayerBattleState>(states.gameObject, player),
            });
            return states;
        }

        // A unit as its prefab is wired: the controller with its data, notifier, effect and shield
        // managers and states; its view with the skill icon, bars, shakes, effects, texts, bonuses and
        // carried reward; its target marker and highlight. No art.
        static UnitController Unit(GameObject parent, string name, Camera camera, GameObject prefabs)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            // One UnitData serves as the controller's model and as the view's observable data.
            UnitData data = go.AddComponent<UnitData>();
            UnitController unit = go.AddComponent<UnitController>();

            UnitStateMachine states = Child<UnitStateMachine>(go, "states");
            // Unit states intro, puzzle, battle, dead and wave transition; the defeat test expects
            // the fallen wizard to be in Dead.
            Boot.Set(states, "_states", new UnitState[] {
                State<UnitIntroState>(states.gameObject, unit),
                State<UnitPuzzleState>(states.gameObject, unit),
                State<UnitBattleState>(states.gameObject, unit),
                State<UnitDeadState>(states.gameObject, unit),
                State<UnitWaveTransitionState>(states.gameObject, unit),
            });

            UnitViewController view = Child<UnitViewController>(go, "view");
            Boot.Set(view, "observableData", data);
            Boot.Set(view, "spriteLoader", Child<RemoteSpriteLoader>(view.gameObject, "pedestal"));
            Boot.Set(view, "_skillController", SkillView(view.gameObject, data));
            Boot.Set(view, "hpBar", Bar(view.gameObject, "hp"));
            Boot.Set(view, "frameShakeAnimator", Shake(view.gameObject, "frame"));
            Boot.Set(view, "characterShakeAnimator", Shake(view.gameObject, "character"));
            SingleVFXController vfx = Child<SingleVFXController>(view.gameObject, "vfx");
            // The effect controller targets its own transform, both as target and as root.
            Boot.Set(vfx, "target", vfx.transform);
            Boot.Set(vfx, "rootTarget", vfx.transform);
            Boot.Set(view, "vfxController", vfx);
            // Each instantiator makes copies under the view from a prefab kept under the inactive
            // prefabs object; the reward overlay and the shield bar are limited to one instance.
            Boot.Set(view, "rewardOverlay", new GameObjectInstantiator { prefab = RewardOverlay(prefabs), parent = view.transform, oneInstance = true });
            Boot.Set(view, "shieldBar", new GameObjectInstantiator { prefab = Bar(prefabs, "shieldBar").gameObject, parent = view.transform, oneInstance = true });
            MidWaveRewardFX flare = Child<MidWaveRewardFX>(prefabs, "flare");
            Boot.Set(flare, "movementParams", new TweenParamsContainer { duration = 0.1f });
            Boot.Set(view, "midWaveFlarePrefab", new GameObjectInstantiator { prefab = flare.gameObject, parent = view.transform });
            TextVFXController damage = Child<TextVFXController>(view.gameObject, "damage");
            Boot.Set(damage, "myCamera", camera);
            Boot.Set(damage, "finalPosition", damage.transform);
            // Damage texts end at their own position and are seen through the scene's one camera.
            Boot.Set(damage, "defs", Child<TextVFXDefinitions>(view.gameObject, "texts"));
            Boot.Set(view, "_damageFXController", damage);
            Boot.Set(view, "_damageBonus", Bonus(view.gameObject, "damageBonus"));
            Boot.Set(view, "_speedBonus", Bonus(view.gameObject, "speedBonus"));
            Boot.Set(view, "_powerBonus", Bonus(view.gameObject, "powerBonus"));
            Boot.Set(view, "_healthBonus", Bonus(view.gameObject, "healthBonus"));
            Boot.Set(view, "_skillEffectManagerView", Child<UnitSkillEffectManagerView>(view.gameObject, "effects"));

            Boot.Set(unit, "_model", data);
            Boot.Set(unit, "_view", view);
            // The notifier, the effect manager and the shield manager sit on the unit's own
            // object.
            Boot.Set(unit, "_notifier", go.AddComponent<UnitCBC>());
            Boot.Set(unit, "_stateMachine", states);
            Boot.Set(unit, "_effectManager", go.AddComponent<UnitSkillEffectManager>());
            Boot.Set(unit, "_shieldManager", go.AddComponent<UnitShieldManager>());

            GameObject target = new GameObject("target");
            target.transform.parent = go.transform;
            target.AddComponent<BoxCollider>();
            // The target child carries a BoxCollider and an InputHandlerComponent, with a marker
            // renderer under it.
            target.AddComponent<InputHandlerComponent>();
            Child<MeshRenderer>(target, "marker");
            UnitTargetAnimationController targetAnimation = Child<UnitTargetAnimationController>(prefabs, "targetAnimation");
            Boot.Set(targetAnimation, "_animationPlayer", Clipless(targetAnimation.gameObject));
            Boot.Set(target.AddComponent<UnitTargetController>(), "targetAnimationGameObject", new GameObjectInstantiator { prefab = targetAnimation.gameObject, parent = target.transform, oneInstance = true });
            UnitHighlightController highlight = Child<UnitHighlightController>(go, "highlight");
            // Each highlight layer gets its own clipless player on a child named after its field.
            foreach (string layer in new[] { "_bgAnimPlayer", "_rimAnimPlayer", "_skillFrameAnimPlayer", "_healthFrameAnimPlayer" })
                Boot.Set(highlight, layer, Clipless(Child<Transform>(highlight.gameObject, layer).gameObject));
            return unit;
        }

        static SkillViewController SkillView(GameObject parent, UnitData data)
        {
            SkillViewController skill = Child<SkillViewController>(parent, "skill");
            Boot.Set(skill, "_unitModel", data);
            Boot.Set(skill, "_frame", Child<tk2dSprite>(skill.gameObject, "frame"));
            Boot.Set(skill, "_rarityIcon", Child<tk2dSprite>(skill.gameObject, "rarity"));
            Boot.Set(skill, "_skillCounterBackground", Child<tk2dSprite>(skill.gameObject, "counter"));
            Boot.Set(skill, "_readyIcon", Child<SkillViewReadyIconController>(skill.gameObject, "ready"));
            SkillViewStateMachine states = Child<SkillViewStateMachine>(skill.gameObject, "states");
            // The counter state is made before the list so it can be given its value text; the
            // states are listed as hidden, rarity, counter and skill ready.
            SkillViewSkillCounterState counter = State<SkillViewSkillCounterState>(states.gameObject, skill);
            Boot.Set(counter, "_skillCounterValue", Child<tk2dTextMesh>(counter.gameObject, "value"));
            Boot.Set(states, "_states", new SkillViewState[] {
                State<SkillViewHiddenState>(states.gameObject, skill),
                State<SkillViewRarityState>(states.gameObject, skill),
                counter,
                State<SkillViewSkillReadyState>(states.gameObject, skill),
            });
            Boot.Set(skill, "_stateMachine", states);
            return skill;
        }

        static SimpleUIBar Bar(GameObject parent, string name)
        {
            SimpleUIBar bar = Child<SimpleUIBar>(parent, name);
            Basetk2dSpriteController fill = Child<Basetk2dSpriteController>(bar.gameObject, "fill");
            // The fill is a sliced sprite whose width has a Max of 100 and whose height has a Max
            // of 10.
            Boot.Set(fill, "sprite", fill.gameObject.AddComponent<tk2dSlicedSprite>());
            Boot.Set(fill, "width", new FloatMMCV { Max = 100 });
            Boot.Set(fill, "height", new FloatMMCV { Max = 10 });
            Boot.Set(bar, "mainController", fill);
            return bar;
        }

        static ShakeHotweenAnimation Shake(GameObject parent, string name)
        {
            ShakeHotweenAnimation shake = Child<ShakeHotweenAnimation>(parent, name);
            // One loop of a 0.1 s shake.
            shake.Loops = 1;
            shake.tweenParams = new TweenParamsContainer { duration = 0.1f };
            return shake;
        }

        static UnitBonusController Bonus(GameObject parent, string name)
        {
            UnitBonusController bonus = Child<UnitBonusController>(parent, name);
            // The ghost text also gets its own clipless animator.
            tk2dTextMesh ghost = Text(bonus.gameObject, "ghost");
            Boot.Set(bonus, "_value", Text(bonus.gameObject, "value"));
            Boot.Set(bonus, "_ghostValue", ghost);
            Boot.Set(bonus, "_ghostAnimator", Clipless(ghost.gameObject));
            // Bonus values are formatted into "+{0}" or "-{0}".
            Boot.Set(bonus, "_positiveLocalization", "+{0}");
            Boot.Set(bonus, "_negativeLocalization", "-{0}");
            return bonus;
        }

        // The overlay that shows the reward a unit carries.
        static GameObject RewardOverlay(GameObject prefabs)
        {
            BBRewardController reward = Child<BBRewardController>(prefabs, "reward");
            Boot.Set(reward, "_icon", Child<tk2dSprite>(reward.gameObject, "icon"));
            tk2dRewardAnimator animator = reward.gameObject.AddComponent<tk2dRewardAnimator>();
            Boot.Set(animator, "sprite", Child<tk2dSprite>(reward.gameObject, "sprite"));
            Boot.Set(animator, "sprite2", Child<tk2dSprite>(reward.gameObject, "sprite2"));
            // The reward animator's two sprites and its two tweens of 0.1 s each.
            Boot.Set(animator, "startParam", new TweenParamsContainer { duration = 0.1f });
            Boot.Set(animator, "middleParam", new TweenParamsContainer { duration = 0.1f });
            return reward.gameObject;
        }

        #endregion
    }
}
