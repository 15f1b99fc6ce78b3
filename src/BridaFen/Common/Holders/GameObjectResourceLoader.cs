/*
 * Loads the prefab named by _resourceName from Resources on Awake, instantiates it under this
 * object named as -[name], and caches both; OnDestroy destroys the instance and calls
 * Resources.UnloadUnusedAssets.
 */
using UnityEngine;

namespace BridaFen.Common.Holders
{
    public class GameObjectResourceLoader : MonoBehaviour
    {
        [SerializeField]
        private string _resourceName;

        #region Resource

        private Object _resource;
        private GameObject _clone;

        #endregion

        private void Awake()
        {
            LoadResource();
        }

        private void OnDestroy()
        {
            if (_resource != null)
            {
                Destroy(_clone);

                _resource = null;
                Resources.UnloadUnusedAssets();
            }
        }

        public string ResourceName
        {
            get { return _resourceName; }
            set { _resourceName = value; }
        }

        public GameObject LoadResource()
        {
            // Loads at most once: after a successful load, later calls return the cached instance
            // even if ResourceName changed, and an empty name returns null.
            if (_resource == null && !string.IsNullOrEmpty(_resourceName))
            {
                _resource = Resources.Load(_resourceName);
                _clone = this.InstantiateZero(_resource as GameObject, this.gameObject);
                _clone.name = string.Format("-[{0}]", _resourceName);
            }

            return _clone;
        }

        public T LoadResource<T>() where T : Component
        {
            return LoadResource().FindComponent<T>();
        }
    }
}
