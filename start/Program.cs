using System;
using System.Globalization;
using UnityEngine;

namespace Game.Start
{
    // Starts the game against the stand-ins and runs it until it pushes its first scene after the splash
    // (the map): exit code 0 when that is the map scene, 1 when no scene is pushed within the time limit
    // (GAME_START_SECONDS of game time, default 120), 2 when another scene is pushed. What the game logs
    // goes to the console.
    public static class Program
    {
        public static int Main()
        {
            float limit = 120f;
            string setting = Environment.GetEnvironmentVariable("GAME_START_SECONDS");
            if (!string.IsNullOrEmpty(setting))
                limit = float.Parse(setting, CultureInfo.InvariantCulture);

            using (Boot boot = new Boot())
            {
                Console.WriteLine("Start: game server stand-in at " + boot.Server.Url + ", data in " + Application.persistentDataPath);
                if (!boot.Run(limit))
                {
                    Console.WriteLine("Start: no scene was pushed within " + limit + " s");
                    return 1;
                }
                Console.WriteLine("Start: the game pushed the scene " + boot.RequestedLevel);
                return boot.RequestedLevel == SceneTransitionManager.Scene.BBMapScene.ToString() ? 0 : 2;
            }
        }
    }
}
