using GameDataModel;
using GameDataModel.EnumTypes;
using NUnit.Framework;
using UnityEngine;
using Game.Start;

namespace Game.Tests
{
    // The start. The splash scene, built as the start program builds it, brings up the frontend,
    // plays the intro of a first launch, logs in to the game server stand-in, updates the metadata and
    // loads the profile; at OnlineReady it pushes the map scene.
    public class StartTests
    {
        readonly GameDataTests data = new GameDataTests();
        internal Boot boot;

        // The start program's boot, in a fresh data folder, run until the game pushes its next scene.
        [SetUp]
        public void BootOnline()
        {
            data.ResetEngine();
            boot = new Boot();
            Assert.That(boot.Run(120f), Is.True, "no scene pushed in time");
        }

        [TearDown]
        public void StopGame()
        {
            boot.Dispose();
            data.RemoveSavedData();
        }

        [Test]
        public void TheSplashBootsOnlineAndPushesTheMapScene()
        {
            Assert.That(boot.RequestedLevel, Is.EqualTo("BBMapScene"));
            Assert.That(SceneTransitionManager.CurrentSceneDM._scene, Is.EqualTo(SceneTransitionManager.Scene.BBMapScene));
            Assert.That(InitializationManager.instance.CurrentState, Is.EqualTo(InitializationManager.State.OnlineReady));
            Assert.That(BBFrontend.instance.initialized, Is.True);
            // A fresh data folder is a first launch: the intro played and is remembered.
            Assert.That(InitializationManager.FirstPlay, Is.True);
            Assert.That(PlayerPrefs.HasKey("IntroMoviePlayed"), Is.True);
            Assert.That(SessionManager.instance.CurrentConnectionState, Is.EqualTo(SessionManager.ConnectedState.Connected));
            Assert.That(GameDataModelController.CurrentDataState, Is.EqualTo(GameDataModelControllerDataState.UpToDate));
            Assert.That(UserProfileManager.instance.UserProfile, Is.Not.Null);

            // Once online, an action asked for at OnlineReady runs at once.
            bool ran = false;
            InitializationManager.instance.ExecuteOnState(InitializationManager.State.OnlineReady, () => ran = true);
            Assert.That(ran, Is.True);
        }
    }
}
