/*
 * Base component for a stat module. It owns a set of named sample trackers, runs them through a
 * sampling session, and turns their results into typed key data for GamePlayStatsController. On
 * Awake it registers with the controller, lets the subclass add its trackers, and then creates the
 * current key data. The InterfaceStatModule members forward to typed methods, and the result of
 * getBests is kept as CurrentBest.
 */
using UnityEngine;
using System.Collections.Generic;
using GameStats.Sample;

namespace GameStats.Module
{
    public abstract class BaseStatModule<KDT> : MonoBehaviour, InterfaceStatModule where KDT : BaseKeyData, new()
    {
        SampleTrackerState currentState;
        /// <summary>
        /// Trackers keyed by unique name. The names become member keys in GetAllStatsAsJSON.
        /// </summary>
        Dictionary<string, ISampleTracker> samples = new Dictionary<string, ISampleTracker>();

        protected KDT myCurrentKeyData;
        /// <summary>
        /// Null until GetBestsAndSave runs. Loading saved stats does not set it.
        /// </summary>
        KDT currentBest;

        void Awake()
        {
            // Registration comes first. setSamplers runs before setup, so tracker setup cannot use
            // myCurrentKeyData yet.
            GameStats.GamePlayStatsController.RegisterModule(this);

            setSamplers();
            setup();
        }

        // TO BE OVERRIDDEN
        public virtual KDT BuildNewKeyData(LitJson.JsonData data)
        {
            // By default, empty key data is created and then reads its own fields from the JSON.
            KDT keyData = new KDT();
            keyData.SetJSONData(data);

            return keyData;
        }

        // THESE OVERRIDES MUST HAVE IMPLEMENTATION IN OVERRIDING CLASSES
        public abstract KDT GetCurrentKeyData();
        protected abstract string getModuleName();
        protected abstract void setSamplers();
        protected abstract KDT getBests(KDT aData, KDT bData);

        public string ModuleName { get { return getModuleName(); } }
        public BaseKeyData BuildKeyData(LitJson.JsonData json)
        {
            return BuildNewKeyData(json);
        }
        public BaseKeyData GetKeyData()
        {
            return GetCurrentKeyData();
        }
        public BaseKeyData GetBestsAndSave(BaseKeyData aData, BaseKeyData bData)
        {
            // The casts throw InvalidCastException if another module's key data type is passed in.
            CurrentBest = getBests((KDT)aData, (KDT)bData);
            return CurrentBest;
        }

        public BaseKeyData Best
        {
            get
            {
                return currentBest;
            }
        }
        
        protected virtual void setup()
        {
            myCurrentKeyData = new KDT();
        }

        public KDT GetBestsAndSave(KDT aData, KDT bData)
        {
            CurrentBest = getBests(aData, bData);
            return CurrentBest;
        }

        public KDT CurrentBest
        {
            get 
            { 
                return currentBest; 
            }
            set 
            { 
                currentBest = value; 
            }
        }

        // TO CONTAIN MULTIPLE GENERATORS FOR DATA GENERATION
        protected void AddSampleTracker(string name, ISampleTracker tracker)
        {
            // A second tracker with the same name is logged and ignored, and the first one stays.
            if (samples.ContainsKey(name))
            {
                Log.WarningNoTrace(">>>BaseStatModule.AddSampleTracker:: Sample Tracker with Name {0} already exist", name);
                return;
            }

            samples.Add(name, tracker);
        }

        public virtual void ClearSampleGenerators()
        {
            foreach (var key in samples.Keys)
            {
                samples[key].ClearSampleGenerator();
            }
        }

        public void ClearSamples()
        {
            foreach (var key in samples.Keys)
            {
                samples[key].ClearAllData();
            }
        }

        public void StartSample()
        {
            foreach (var key in samples.Keys)
            {
                samples[key].StartSample();
            }

            // The module's state changes even if some trackers refused to start because they had
            // no generator.
            currentState = SampleTrackerState.Sampling;
        }

        public void FinishSample()
        {
            foreach (var key in samples.Keys)
            {
                samples[key].FinishSample();
            }

            currentState = SampleTrackerState.Stopped;
        }

        public SampleTrackerState CurrentState { get { return currentState; } }

        public string GetAllStatsAsJSON()
        {
            StringJSONHelper jsonString = new StringJSONHelper();
            foreach (var name in samples.Keys)
            {
                // Builds one JSON object with one member per tracker, each holding that tracker's
                // stats JSON.
                jsonString.AddKeyObject(name, samples[name].GetStatsAsJSON());
            }

            return jsonString.GetJSON();
        }
    }
}
