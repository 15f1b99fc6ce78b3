/*
 * Contract for a stats store that saves the bests JSON and loads it back, either directly or
 * through a callback.
 */
using System;

namespace GameStats.Persistent
{
    public abstract class BasePersistentStats
    {
        public abstract void Save(string json);

        public abstract string Load();

        public abstract void Load(Action<string> callback);
    }
}
