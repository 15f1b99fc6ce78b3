/*
 * Stores the bests JSON in a local file through FileStorage. It offers a direct load and a
 * callback load queued on WorkQueue.
 */
using System;

using BridaFen.Storage;
using LitJson;

namespace GameStats.Persistent
{
    public class FilePersistentStats : BasePersistentStats
    {
        private string filename = "stat_data.json";

        public override void Save(string json)
        {
            FileStorage.WriteAutoFile(filename, json);
        }

        public override string Load()
        {
            if (FileStorage.CheckAutoFile(filename))
            {
                return FileStorage.ReadAutoString(filename);
            }

            // null means there is no file, and loadStats then moves on to the next store.
            return null;
        }

        public override void Load(Action<string> callback)
        {
            // The callback gets the file contents, or null when the file is missing. A null
            // callback is allowed.
            WorkQueue.Do(() => {
                if (FileStorage.CheckAutoFile(filename))
                {
                    var json = FileStorage.ReadAutoString(filename);
                    if (callback != null) {
                        callback(json);
                    }
                }
                else if (callback != null)
                {
                    callback(null);
                }
            });
        }
    }
}
