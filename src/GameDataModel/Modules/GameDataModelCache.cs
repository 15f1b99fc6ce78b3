/*
 * Holds loaded models twice: by string id for lookup, and in insertion order for listing. It also
 * keeps a flag the owner sets once the whole collection is loaded.
 */
using System.Collections.Generic;
using GameDataModel.Models;

namespace GameDataModel.Modules
{
    public class GameDataModelCache<T>
        where T : GameBaseModel
    {
        private bool _isFull;
        /// <summary>
        /// Add and Clear keep dict and all in step, so each id appears only once in the list.
        /// </summary>
        private Dictionary<string, T> dict = new Dictionary<string,T>();
        private List<T> all = new List<T>();

        public GameDataModelCache()
        {
        }

        public int Count { get { return dict.Count; } }

        public bool ContainsKey(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                Log.Warning(">>>GameDataModelCache.ContainsKey:: ID is null or empty");
                return false;
            } 
            return dict.ContainsKey(id);
        }

        public void Add(string id, T model)
        {
            // The first model stored under an id wins, and later adds for that id are ignored.
            if (!dict.ContainsKey(id))
            {
                dict.Add(id, model);
                all.Add(model);
            }
        }

        public T this[string id]
        {
            // An unknown id throws KeyNotFoundException, so callers test ContainsKey first.
            get { return dict[id]; }
            set { Add(id, value); }
        }

        public T this[int id]
        {
            get { return this["" + id]; }
        }

        public List<T> GetAll()
        {
            return all;
        }

        public void MarkAsFull(bool full)
        {
            _isFull = full;
        }

        public bool isFull
        {
            get { return _isFull; }
        }

        public bool isEmpty
        {
            get { return all.Count == 0; }
        }

        public void Clear()
        {
            dict.Clear();
            all.Clear();
            // The full flag is dropped as well, because the cache no longer holds the collection.
            _isFull = false;
        }
    }
}
