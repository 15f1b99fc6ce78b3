/*
 * Serves the game records of one collection as typed models, loaded lazily by id or all at once,
 * and keeps them in a GameDataModelCache. On Awake it creates the collection's meta definition and
 * registers itself with GameDataModelController, which supplies the JSON documents. Subclasses
 * only say how one JSON entry becomes a model, in makeStandarModel. Once the whole collection is
 * loaded the cache is marked full, and from then on lookups answer from the cache alone.
 */
using UnityEngine;
using System.Collections.Generic;

using GameDataModel.Models;
using GameDataModel.Metas;
using GameDataModel.JSON;

namespace GameDataModel.Modules
{
    public abstract class DataModuleController<GBM, MBD> : MonoBehaviour, DataModuleInterface
        where GBM : GameBaseModel
        where MBD : MetaBaseDefinition, new()
    {
        /// <summary>
        /// This is created in Awake, so members that read model.CollectionName need the component
        /// to have awoken first.
        /// </summary>
        protected MBD model;
        protected GameDataModelCache<GBM> cache = new GameDataModelCache<GBM>();

        protected DataModuleController()
        {
        }

        void Awake()
        {
            model = new MBD();
            model.UseShortKeys(true);
            GameDataModelController.AddDataSupport(model, this);
        }

        public string RepresentingCollection
        {
            get { return model.CollectionName; }
        }

        public GBM this[int id]
        {
            get { return GetModel(id);  }
        }

        public GBM GetModel(int id)
        {
            // Id 0 means no record and returns null without touching the cache. Other ints are
            // looked up by their decimal string, so 42 looks up "42".
            if (0 == id)
            {
                return null;
            }

            return GetModel("" + id);
        }

        public GBM this[string id]
        {
            get
            {
                return GetModel(id);
            }
        }

        public virtual GBM GetModel(string id)
        {
            // A full cache holds the whole collection, so an id it lacks returns null without a
            // document request.
            if (cache.isFull)
            {
                if (cache.ContainsKey(id))
                {
                    return cache[id];
                }
                else
                {
                    return null;
                }
            }

            if (cache.ContainsKey(id))
            {
                return cache[id];
            }

            InterfaceJson jsonData = GameDataModelController.GetDocument(model.CollectionName, id);
            if (null == jsonData)
            {
                return null;
            }

            // A failed build is logged and yields null. Nothing is cached, so the next call tries
            // the document again.
            try
            {
                // The cache indexer only adds ids it does not have yet, so this never replaces an
                // entry.
                cache[id] = makeStandarModel(jsonData);
            }
            catch (System.Exception ex)
            {
                Log.Error(">>>DataModuleController.GetModel:: Error={0}", ex.Message);
                return null;
            }
            return cache[id];
        }

        public bool ExistModel(int id)
        {
            return ExistModel("" + id);
        }

        public bool ExistModel(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }

            if (cache.ContainsKey(id))
            {
                return true;
            }

            if (cache.isFull)
            {
                return false;
            }

            // A true result also preloads the model into the cache. The result reports whether the
            // document exists, even if building its model then fails.
            bool exist = GameDataModelController.ExistDocument(model.CollectionName, id);
            if (exist)
            {
                GetModel(id);
            }

            return exist;
        }

        public List<GBM> GetAllModels()
        {
            // A partly filled cache is discarded and rebuilt so that the list holds every entry in
            // collection order. ClearCache is virtual, so subclass indexes built from the cache
            // are dropped as well.
            if (!cache.isFull)
            {
                ClearCache();
                FillCache();
            }

            // This is the cache's own list, not a copy, so changing it changes the cache.
            return cache.GetAll();
        }

        public int CachedModelsCount { get { return cache.Count; } }

        public virtual void ClearCache()
        {
            cache.Clear();
        }

        public virtual void FillCache()
        {
            // With no collection the cache is not marked full, and later lookups still fetch
            // single documents.
            InterfaceJson jsonData = GameDataModelController.GetCollection(model.CollectionName);
            if (null == jsonData)
            {
                return;
            }

            if (jsonData.IsArray)
            {
                for (int i = 0; i < jsonData.Count; i++)
                {
                    // Entries are keyed by their meta_id value, not by array position or object
                    // key. An exception from makeStandarModel escapes here: the entries before it
                    // stay cached and the cache is not marked full.
                    cache[jsonData.GetObject(i).GetObject(MetaBaseDefinition.meta_id).ToString()] = makeStandarModel(jsonData.GetObject(i));
                }
            }

            if (jsonData.IsObject)
            {
                foreach (string k in jsonData.GetKeys())
                {
                    cache[jsonData.GetObject(k).GetObject(MetaBaseDefinition.meta_id).ToString()] = makeStandarModel(jsonData.GetObject(k));
                }
            }

            cache.MarkAsFull(true);
        }

        /// <summary>
        /// This does the same walk as FillCache, but a failing entry is logged and skipped. The
        /// cache is still marked full, so a skipped id afterwards reads as missing.
        /// </summary>
        public virtual void FillCacheSafe()
        {
            InterfaceJson jsonData = GameDataModelController.GetCollection(model.CollectionName);
            if (null == jsonData)
            {
                return;
            }

            if (jsonData.IsArray)
            {
                for (int i = 0; i < jsonData.Count; i++)
                {
                    try
                    {
                        cache[jsonData.GetObject(i).GetObject(MetaBaseDefinition.meta_id).ToString()] = makeStandarModel(jsonData.GetObject(i));
                    }
                    catch (System.Exception ex)
                    {
                        Log.Error(">>>DataModuleController.FillCacheSafe:: Error={0}", ex.Message);
                    }
                }
            }

            if (jsonData.IsObject)
            {
                foreach (string k in jsonData.GetKeys())
                {
                    try
                    {
                        cache[jsonData.GetObject(k).GetObject(MetaBaseDefinition.meta_id).ToString()] = makeStandarModel(jsonData.GetObject(k));
                    }
                    catch (System.Exception ex)
                    {
                        Log.Error(">>>DataModuleController.FillCacheSafe:: Error={0}", ex.Message);
                    }
                }
            }

            cache.MarkAsFull(true);
        }


        /// <summary>
        /// Builds one model from one JSON entry. GetModel and FillCacheSafe catch exceptions thrown
        /// here.
        /// </summary>
        protected abstract GBM makeStandarModel(InterfaceJson data);
    }
}
