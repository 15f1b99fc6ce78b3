/*
 * Buffers log messages and exception events so subscribers receive them from Update instead of at
 * the moment they are logged. Static entry points check a flag set in Awake, then forward to the
 * singleton instance. That instance keeps one LogSafeQueue of strings per log level and one queue
 * of exceptions. A level gets a queue only once something subscribes to it, and each LogSafeQueue
 * drops items while it has no handler, so only messages logged after a subscription are delivered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace BridaFen.Common.Logger
{
    using Singleton;

    public class LogEventQueue : LightSingleton<LogEventQueue>
    {
        /// <summary>
        /// Static so the guards can run before any instance exists; until Awake sets it, every
        /// static call returns without doing anything.
        /// </summary>
        private static bool isApplicationRunning = false;

        /// <summary>
        /// Has entries only for levels that have had a subscriber; doEnqueue discards messages for
        /// any other level.
        /// </summary>
        private Dictionary<Log.Level, LogSafeQueue<string>> _eventDictionary;
        private LogSafeQueue<Exception> _exceptionEvent;

        private void Awake()
        {
            isApplicationRunning = true;
            _eventDictionary = new Dictionary<Log.Level, LogSafeQueue<string>>();
            _exceptionEvent = new LogSafeQueue<Exception>();
        }

        public static void Enqueue(string message, Log.Level level)
        {
            if (!isApplicationRunning)
            {
                return;
            }
            instance.doEnqueue(message, level);
        }

        /// <summary>
        /// The text is wrapped in a new Exception that is queued, not thrown, so subscribers get it
        /// without a stack trace.
        /// </summary>
        public static void EnqueueException(string message)
        {
            if (!isApplicationRunning)
            {
                return;
            }
            instance.doEnqueueException(message);
        }

        public static void Subscribe(Action<Exception> action)
        {
            if (!isApplicationRunning)
            {
                return;
            }
            instance.doSubscribe(action);
        }

        public static void UnSubscribe(Action<Exception> action)
        {
            if (!isApplicationRunning)
            {
                return;
            }
            instance.doUnSubscribe(action);
        }

        public static void Subscribe(Action<string> action, Log.Level level)
        {
            if (!isApplicationRunning)
            {
                return;
            }
            instance.doSubscribe(action, level);
        }

        public static void UnSubscribe(Action<string> action, Log.Level level)
        {
            if (!isApplicationRunning)
            {
                return;
            }
            instance.doUnSubscribe(action, level);
        }

        /// <summary>
        /// Handlers run on the thread driving Update, whatever thread queued the item.
        /// </summary>
        private void Update()
        {
            foreach (Log.Level level in _eventDictionary.Keys)
            {
                _eventDictionary[level].TriggerEvent();
            }
            _exceptionEvent.TriggerEvent();
        }

        private void doEnqueue(string message, Log.Level level)
        {
            if (!_eventDictionary.ContainsKey(level))
            {
                return;
            }
            _eventDictionary[level].Enqueue(message);
        }

        private void doEnqueueException(string message)
        {
            _exceptionEvent.Enqueue(new Exception(message));
        }

        private void doSubscribe(Action<Exception> action)
        {
            _exceptionEvent.Subscribe(action);
        }

        private void doUnSubscribe(Action<Exception> action)
        {
            _exceptionEvent.UnSubscribe(action);
        }

        /// <summary>
        /// Creates the level's queue on first subscription; later unsubscribes leave the entry, and
        /// the empty LogSafeQueue then discards messages itself.
        /// </summary>
        private void doSubscribe(Action<string> action, Log.Level level)
        {
            if (!_eventDictionary.ContainsKey(level))
            {
                _eventDictionary.Add(level, new LogSafeQueue<string>());
            }
            _eventDictionary[level].Subscribe(action);
        }

        private void doUnSubscribe(Action<string> action, Log.Level level)
        {
            if (!_eventDictionary.ContainsKey(level))
            {
                return;
            }
            _eventDictionary[level].UnSubscribe(action);
        }
    }

    public class LogSafeQueue<LogType>
    {
        private event Action<LogType> _onEvent;

        private Queue<LogType> _queue;
        private object _lockObject;

        public LogSafeQueue()
        {
            _queue = new Queue<LogType>();
            _lockObject = new object();
        }

        /// <summary>
        /// Drops the item when no handler is attached, so nothing piles up while nobody listens.
        /// </summary>
        public void Enqueue(LogType message)
        {
            if (_onEvent == null)
            {
                return;
            }
            lock (_lockObject)
            {
                _queue.Enqueue(message);
            }
        }

        public void Subscribe(Action<LogType> action)
        {
            _onEvent += action;
        }

        public void UnSubscribe(Action<LogType> action)
        {
            _onEvent -= action;
        }

        /// <summary>
        /// The handler check comes before the lock, so items queued while handlers existed stay
        /// queued if every handler leaves, and are delivered once one subscribes again.
        /// </summary>
        public void TriggerEvent()
        {
            if (_onEvent == null)
            {
                return;
            }
            // Handlers run while the lock is held, so an Enqueue on another thread waits until the
            // drain ends; an Enqueue from inside a handler on this thread re-enters the lock, and
            // this same loop delivers its item.
            lock (_lockObject)
            {
                if (_queue.Count > 0)
                {
                    while (_queue.Count > 0)
                    {
                        _onEvent.Invoke(_queue.Dequeue());
                    }
                }
            }
        }
    }
}
