/*
 * Saves the bests JSON through the session server and reads it back from the puzzle stats held in
 * the user profile.
 */
using System;

using BridaFen.Common.Singleton;

namespace GameStats.Persistent
{
    public class ServerPersistentStats : BasePersistentStats
    {
        public override void Save(string jsonString)
        {
            Log.InfoNoTrace(">>>ServerPersistentStats.Save:: " + jsonString);
            // The response is only logged, so the result of the save does not reach the caller.
            SessionManager.instance.SaveUserStats(jsonString, (RestResponse resp) => { Log.Info("Got the response from match result"); });
        }

        public override string Load() // Load data internal from client
        {
            Log.InfoNoTrace(">>>ServerPersistentStats.Load:: " + UserProfileManager.instance.UserProfile.puzzleStats.ToJson());
            // Reads the profile already on the client, so no request is made here.
            return UserProfileManager.instance.UserProfile.puzzleStats.ToJson();
        }

        public override void Load(Action<string> callback)
        {
            Log.InfoNoTrace(">>>ServerPersistentStats.Load:: Retreive Data from Profile 'puzzle_stats'");
            if (callback != null)
            {
                // The callback always receives an empty string.
                callback(string.Empty);
            }
        }
    }
}
