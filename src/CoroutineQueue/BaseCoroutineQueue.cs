using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 168
// ReSharper disable once CheckNamespace
namespace CoroutineQueue {
	
	/// <summary>Sometimes there is a need for message queue, to process some general corutine functions
	/// for example sending messages to analytics
	/// This would be the base class for a queue ,with the following characteristics
	/// 	- each message must be processed
	/// 	- a queued message must take as long as needed, should not have timeouts
	///		- each queue is responsible to handle a single type of a message
	/// 	- messages should be processed consecutivly after eachother no matter which calls are made 
	/// 
	/// Children inheriting this BaseCoroutineQueue will have the follow characteristics
	/// 	- will process each message with a processing action or coroutine have a reliable loop, that will wait for
	///		  another message if nothing is to process 
	///	 	- it will wait for the last Message to get processed
	/// 	- every Inheriting MonoBehaviours need to be independent 
	///
	///</summary>	
	public abstract class BaseCoroutineQueue<T> : MonoBehaviour {

		public delegate IEnumerator ProcessCoroutine(T data);

		/// <value>
		/// Processing and timing setup
		/// example: ProcessAction<T> = object => object.SomeMethod();
		/// example: ProcessCoroutine<T> = object => yield return StartCoroutine(object.SomeMethod())
		/// example: WaitTime	= Time to wait between setting new objects to processing
		/// example: DelayTime	= Time to wait before sending a message to processing
		/// </value>
		private CoroutineQueueState		currentState;
		private Queue<CoroutineQueueItem<T>> myQueue = new Queue<CoroutineQueueItem<T>>();

		private long loopsCount				   = 0;
		private WaitForSeconds myDelayTime;
		private WaitForSeconds myWaitTime;
		private WaitForSeconds mySleepTime;

		private bool keepAlive = false;
		
		//ways to handle Process Calls also EventAction
		private Action<T> processDataAction;
		private ProcessCoroutine processDataCoroutine;
		private event Action<T> processDataEvent;
		
		private int requestsNumber = 0;
		private Dictionary<int,object> requestDictionary = new Dictionary<int, object>();
		
#region Unity Methods
		/// <summary>
		/// Runs inside AddComponent, so Set calls made afterwards override these. A null delay time
		/// means no delay.
		/// </summary>
		private void Awake() {
			if (this.myWaitTime == null)	{ this.myWaitTime  = CommonWaitForSeconds.waitZero; }
			if (this.mySleepTime == null)	{ this.mySleepTime = CommonWaitForSeconds.waitZero; }
		}
#endregion		
		
#region Settings Methods
		public void KeepLoopAlive(bool alive) {
			this.keepAlive = alive;
		}
		
		public void SetDelayTime(float time) {
			this.myDelayTime = new WaitForSeconds(time);
		}

		public void SetWaitTime(float time) {
			this.myWaitTime = new WaitForSeconds(time);
		}

		public void SetSleepTime(float time) {
			this.mySleepTime = new WaitForSeconds(time);
		}

		public void SetProcessAction(Action<T> processAction) {
			this.processDataAction = processAction;
		}
		
		public void Subscribe(Action<T> eventAction) {
			this.processDataEvent += eventAction;
		}
		
		public void Unsubscribe(Action<T> eventAction) {
			this.processDataEvent -= eventAction;
		}
		
		public void SetProcessCoroutine(ProcessCoroutine coroutine) {
			this.processDataCoroutine = coroutine;
		}
#endregion

#region Public Method

		public CoroutineQueueState CurrentState { get { return currentState; } }
		public int QueueCount { get { return myQueue.Count; } }
		public long LoopsCount { get { return loopsCount; } }

		/// <summary>
		/// Request numbers start at 1 and rise by one per call. Enqueuing also restarts a sleeping
		/// loop.
		/// </summary>
		public int Enqueue(T data) {
			requestsNumber++;
			
			CoroutineQueueItem<T> item = new CoroutineQueueItem<T>();
			item.Data = data;
			item.Canceled = false;
			item.RequestNumber = requestsNumber;
			
			requestDictionary.Add(requestsNumber,item);
			myQueue.Enqueue(item);
			
			StartQueueLoop ();
			
			return requestsNumber;
		}
		
		/// <summary>
		/// Works only while the item is still queued. The entry is dropped when the loop dequeues
		/// it, and 0 is never issued.
		/// </summary>
		public bool CancelRequest(int queueNumber) {
			
			if (queueNumber < 0) {
				Log.InfoNoTrace(">>>BaseCoroutineQueue<{0}>.CancelRequest:: Incorrect Request Number [{1}]", 
					            typeof(T).Name, queueNumber);
				return false;
			}
		
			if (requestDictionary.ContainsKey(queueNumber) == false) {
				Log.InfoNoTrace(">>>BaseCoroutineQueue<{0}>.CancelRequest:: Could not found request number [{1}]", 
					            typeof(T).Name, queueNumber);
				return false;
			}
			
			var queueItem = (CoroutineQueueItem<T>)requestDictionary[queueNumber];
			queueItem.Canceled = true;
			
			return true;
		}
		
		
		public void StartQueueLoop() {
			// A subscribed event alone is not enough to start the loop.
			if (processDataAction == null && processDataCoroutine == null) {
				Log.Warning (">>>BaseCoroutineQueue<{0}>.StartQueueLoop:: ProcessAction or ProcessCoroutine is not Set, Could not start Processing Loop.",
					typeof(T).Name);
				return;
			}
			
			// Only starts from Sleeping. The new loop leaves Sleeping before its first yield, so
			// calls in the same frame don't start a second loop.
			if (currentState == CoroutineQueueState.Sleeping) {
				StartCoroutine(this.coroutineLoop());
			}
		}
#endregion
		
#region CoroutineLoop
		
		private IEnumerator coroutineLoop() {
			this.currentState = CoroutineQueueState.Waiting;
			yield return CommonWaitForSeconds.waitZero;
			
			//heavy coroutine, check the loop there is alot if's in a queue, 
			//but each queue will be used like a singleton so there should be only one instace per queue type
			//loop will keep runnng till to a queue has ended and has a keepAlive value of false
			while (this.currentState == CoroutineQueueState.Waiting || this.currentState == CoroutineQueueState.Working  || this.keepAlive == true)	{
				this.loopsCount++;
				//check till queue is empty
				while (this.myQueue.Count > 0) {
					
					this.currentState = CoroutineQueueState.Working;
					this.loopsCount++;
					
					//get wrappedData and remove from dictionary call
					var wrapedData = this.myQueue.Dequeue ();
					// Once dequeued, the item can no longer be canceled.
					requestDictionary.Remove(wrapedData.RequestNumber);
					
					// check if data was canceld - if skip it
					if (wrapedData.Canceled) {
						// Canceled items skip both the delay and the wait time.
						continue;
					}
					
					if (this.myDelayTime != null) { 
						yield return this.myDelayTime; 
					}
					
					// All set handlers run for each item, in order: action, awaited coroutine,
					// event.
					if (this.processDataAction != null) { 
						this.processDataAction (wrapedData.Data); 
					}
					if (this.processDataCoroutine != null) {
						// Waits until the coroutine finishes, so items are processed strictly one
						// after another.
						yield return StartCoroutine (this.processDataCoroutine (wrapedData.Data));
					}
					if (this.processDataEvent != null) {
						this.processDataEvent(wrapedData.Data);
					}
					
					// Also applies after the last item, before the loop goes back to waiting.
					yield return this.myWaitTime; 
					
				}
				
				this.currentState = CoroutineQueueState.Waiting;
				yield return this.mySleepTime;
				if (this.myQueue.Count > 0) { continue; }
				// sleep to see if anything was put in a queue
				yield return this.mySleepTime;
				if (this.myQueue.Count > 0) { continue; }
				// sleep again before exit of a loop
				yield return this.mySleepTime;
				// keepAlive is checked only after the third sleep, so an idle loop polls once
				// every three sleeps.
				if (this.myQueue.Count > 0 || this.keepAlive) { continue; }
				
				break;
			}
			
			// Lets the next StartQueueLoop start a fresh loop.
			this.currentState = CoroutineQueueState.Sleeping;
		}	
#endregion
	}
}
