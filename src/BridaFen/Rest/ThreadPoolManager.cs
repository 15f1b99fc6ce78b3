using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace BridaFen.Rest {
	/// <summary>
	/// Runs the network work off the main thread, at most concurrentLimit pieces at a time (high
	/// priority work goes before the waiting rest), and brings results back to the main thread:
	/// RunOnMainThread runs at once when called there, and otherwise queues the action for the next
	/// Update, which runs the queue in order.
	/// </summary>
	public class ThreadPoolManager : MonoBehaviour {
		public int concurrentLimit = 1;

		private int mainThreadId;
		private int running;
		private readonly LinkedList<Action> waiting = new LinkedList<Action>();
		private readonly Queue<Action> mainThreadQueue = new Queue<Action>();
		private readonly object sync = new object();

		void Awake() {
			mainThreadId = Thread.CurrentThread.ManagedThreadId;
		}

		public void Run(Action work, bool highPriority) {
			lock(sync) {
				if(highPriority) {
					waiting.AddFirst(work);
				} else {
					waiting.AddLast(work);
				}
			}
			StartWaiting();
		}

		private void StartWaiting() {
			lock(sync) {
				while(running < concurrentLimit && waiting.Count > 0) {
					Action work = waiting.First.Value;
					waiting.RemoveFirst();
					running++;
					ThreadPool.QueueUserWorkItem((state) => {
						try {
							work();
						} finally {
							lock(sync) {
								running--;
							}
							StartWaiting();
						}
					});
				}
			}
		}

		public void RunOnMainThread(Action action) {
			if(Thread.CurrentThread.ManagedThreadId == mainThreadId) {
				action();
				return;
			}
			lock(sync) {
				mainThreadQueue.Enqueue(action);
			}
		}

		void Update() {
			while(true) {
				Action action;
				lock(sync) {
					if(mainThreadQueue.Count == 0) {
						return;
					}
					action = mainThreadQueue.Dequeue();
				}
				// One failing action is logged and the rest of the queue still runs this frame.
				try {
					action();
				} catch(Exception e) {
					Debug.LogException(e);
				}
			}
		}
	}
}
