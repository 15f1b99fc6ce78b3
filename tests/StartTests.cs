using System;
using System.IO;
using GameDataModel;
using GameDataModel.EnumTypes;
using NUnit.Framework;
using UnityEngine;
using Game.Start;

namespace Game.Tests
{
    // Job 1: the start. The splash scene, built as the start program builds it, brings up the frontend,
    // plays the intro of a first launch, logs in to the game server stand-in, updates the metadata and
    // loads the profile; at OnlineReady it pushes the map scene.
    public class StartTests
    {
        string dataPath;

        [SetUp]
        public void MakeDataFolder()
        {
            dataPath = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));
        }

        [TearDown]
        public void RemoveDataFolder()
        {
            Engine.Reset();
            try
            {
                Directory.Delete(dataPath, true);
            }
            catch (IOException)
            {
            }
        }

        [Test]
        public void TheSplashBootsOnlineAndPushesTheMapScene()
        {
            using (Boot boot = new Boot(dataPath))
            {
                Assert.That(boot.Run(120f), Is.True, "no scene pushed in time");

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
}
