/*
 * Keeps one shared set of callbacks to run when OnLowMemory is invoked, counts how often that has
 * happened, and then asks Unity to unload unused assets. The static wrappers drop null actions and
 * pass the rest to the singleton instance. The instance updates both the event and a parallel list
 * of readable labels, which TargetList exposes for inspection.
 */
using System;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using UnityEngine;

namespace BridaFen.Utils.Memory
{
    public class MemoryMonitor : SingletonUnit<MemoryMonitor>
    {
        /// <summary>
        /// Incremented only after the subscribers run, so the log line adds one to show the current
        /// call's count, e.g. 1 on the first warning.
        /// </summary>
        private int _timesTriggered = 0;
        private int _subscribers = 0;
        private List<string> _targetList = null;

        event Action _onLowMemory = null;

        void Awake()
        {
            _targetList = new List<string>();
        }

        public void OnLowMemory()
        {
            Log.Warning(">>>MemoryMonitor.OnLowMemory:: Low Memory Warning. Times Called [{0}]", _timesTriggered + 1);
            if (_onLowMemory != null)
            {
                _onLowMemory();
            }

            ++_timesTriggered;

            // Runs after every subscriber has had a chance to release its references, so those
            // assets can be freed in this same pass.
            Resources.UnloadUnusedAssets();
        }

        public static void SubscribeOnLowMemory(Action action)
        {
            if (action == null)
            {
                return;
            }

            MemoryMonitor.instance.Subscribe(action);
        }
        void Subscribe(Action action)
        {
            _onLowMemory += action;

            ++_subscribers;

            // Labels take the form "-[n] Type.Method", e.g. the third subscription of Reload on a
            // Cache instance gives "-[3] Cache.Reload". A static method has no Target, so the
            // delegate's ToString() takes the type name's place.
            var targetName = action.Target != null ? action.Target.GetType().Name : action.ToString();

            var methodName = action.Method != null ? action.Method.Name : action.ToString();

            _targetList.Add(string.Format("-[{0}] {1}.{2}", _subscribers, targetName, methodName));
        }

        public static void UnsubscribeOnLowMemory(Action action)
        {
            if (action == null)
            {
                return;
            }

            MemoryMonitor.instance.Unsubscribe(action);
        }

        void Unsubscribe(Action action)
        {
            _onLowMemory -= action;

            --_subscribers;

            var targetName = action.Target != null ? action.Target.GetType().Name : action.ToString();

            var methodName = action.Method != null ? action.Method.Name : action.ToString();

            // The label is rebuilt with the count as it was before the decrement. List.Remove
            // drops only the first equal string and does nothing when none matches.
            _targetList.Remove(string.Format("-[{0}] {1}.{2}", _subscribers + 1, targetName, methodName));
        }


        public static int TimesTriggered
        {
            get
            {
                return MemoryMonitor.instance._timesTriggered;
            }
        }

        public static List<string> TargetList
        {
            get
            {
                return MemoryMonitor.instance._targetList;
            }
        }
    }
}
