/*
 * Singleton that keeps the best gameplay stats for each stat module and moves them between the
 * modules and storage. Stat modules register themselves here. loadStats reads saved bests from the
 * first store that returns data, gatherBests merges each module's session data into the stored
 * bests, and saveStats writes the merged bests to every store. bests is the shared state, keyed by
 * module name.
 */
using System.Collections.Generic;
using System.Linq;
using BridaFen.Common.Singleton;

using GameStats.Sample;
using GameStats.Module;
using GameStats.Persistent;


namespace GameStats
{
    public class GamePlayStatsController : Singleton<GamePlayStatsController>
    {
        PuzzleStatsModule puzzleStats;

        List<BasePersistentStats> persistentModules = new List<BasePersistentStats>();
        List<InterfaceStatModule> sampleModules = new List<InterfaceStatModule>();

        /// <summary>
        /// Best key data for each module name. loadStats fills it from storage and gatherBests
        /// updates it.
        /// </summary>
        Dictionary<string, BaseKeyData> bests = new Dictionary<string, BaseKeyData>();

        void Awake()
        {
            addSampleModules();

            // The order sets priority: the server copy is used when it yields data, and the file
            // is the fallback.
            persistentModules.Add(new ServerPersistentStats());
            persistentModules.Add(new FilePersistentStats());
        }

        public static void RegisterModule(InterfaceStatModule module)
        {
            instance.sampleModules.Add(module);
        }

        public static void LoadSavedStats()
        {
            Log.DebugNoTrace(">>>GamePlayStatsController.LoadSavedStats::");
            instance.loadStats();
        }

        void loadStats()
        {
            LitJson.JsonData theJsonData = null;
            // Every store's Load is called, but only the first non-empty string is parsed.
            for (var i = 0; i < persistentModules.Count; i++)
            {
                string jsonString = persistentModules[i].Load();
                if (string.IsNullOrEmpty(jsonString))
                {
                    continue;
                }

                if (theJsonData == null)
                {
                    theJsonData = LitJson.JsonMapper.ToObject(jsonString);
                }
            }

            if (theJsonData == null)
            {
                Log.DebugNoTrace(">>>GamePlayStatsController.loadStats:: No data to load");
                return;
            }

            // Bests are replaced only when data was found. A module missing from the saved JSON
            // gets no entry until gatherBests adds one.
            bests.Clear();
            for (int i = 0; i < sampleModules.Count; i++)
            {
                if (theJsonData.Contains(sampleModules[i].ModuleName))
                {
                    bests.Add(sampleModules[i].ModuleName, sampleModules[i].BuildKeyData(theJsonData[sampleModules[i].ModuleName])); 
                }
            }
        }

        public Dictionary<string, BaseKeyData> Bests { get { return bests; } }

        public static void SaveStats()
        {
            Log.DebugNoTrace(">>>GamePlayStatsController.SaveStats::");
            instance.saveStats();
        }

        public static void GatherBests()
        {
            Log.DebugNoTrace(">>>GamePlayStatsController.GatherBests::");
            instance.gatherBests();
        }
           
        void saveStats()
        {
            // Gathering first sets each module's Best, which the JSON below reads. Before any
            // gathering, Best is null.
            gatherBests();

            StringJSONHelper jsonHelper = new StringJSONHelper();
            for (var i = 0; i < sampleModules.Count; i++)
            {
                jsonHelper.AddKeyObject(sampleModules[i].ModuleName, sampleModules[i].Best.GetDataAsJSON());
            }

            for (var i = 0; i < persistentModules.Count; i++)
            {
                // The same JSON string goes to every store.
                persistentModules[i].Save(jsonHelper.GetJSON());
            }
        }

        void gatherBests()
        {
            for (int i = 0; i < sampleModules.Count; i++)
            {
                string key = sampleModules[i].ModuleName;
                BaseKeyData data = sampleModules[i].GetKeyData();

                if (!bests.ContainsKey(key))
                {
                    // With no stored best, the current data is compared with itself and so becomes
                    // the first best.
                    bests.Add(key, data);
                }
                // The merged result is stored here, and the module also keeps it as its
                // CurrentBest.
                bests[key] = sampleModules[i].GetBestsAndSave(data, bests[key]);
            }
        }

        void addSampleModules()
        {
            // The puzzle module adds itself to sampleModules from its own Awake, through
            // RegisterModule.
            puzzleStats = gameObject.AddComponentAsChild<PuzzleStatsModule>();
        }

        public static PuzzleStatsModule PuzzleStats { get { return instance.puzzleStats; } }
    }
}
