using UnityEngine;
using System.Collections.Generic;

namespace BridaFen.Common.ObjectPool
{
	/// <summary>
	/// Base abstract class for any ObjectPool. Any pool need to extends this class.
	/// Available methods: <br>
	/// - <code>InitPool</code>: Initiate the pool with the desired amount of elements, this method have to be called if you not set the
	/// pool to be filled on <code>Awake</code> method. <see cref="autoInit"/> <br>
	/// - <code>SetReadyCallback</code>: Set a callback to be called when the pool is ready. <br>
	/// - <code>SetOnGetAction</code>: Set an action to be apply on all the process elements when they are asked. <br>
	/// - <code>SetOnReturnAction</code>: Set an action to be apply on all the process elements when they are returned. <br>
	/// - <code>GetObject</code>: Asks for an object. <br>
	/// - <code>ReturnObject</code>: Returns an used object to be use by others. </br>
	/// - <code>IsFromThisPool</code>: Test if the given object is from this pool
	/// </summary>
	/// <typeparam name='PoolType'>
	/// Pooled type.
	/// </typeparam>
	public abstract class ObjectPool<PoolType> : MonoBehaviour where PoolType : class{
		/// <summary>
		/// The max total of items on the pool
		/// </summary>
		[SerializeField]
		protected int capacity;
		/// <summary>
		/// Set to true if you want to safely call the <code>InitPool</code>on the <code>Awake()</code> method of another MonoBehaviour
		/// on other case the pool will be initiate immediately.
		/// </summary>
		[SerializeField]
		protected bool autoInit;
		/// <summary>
		/// Current index, to handle the search on the pool
		/// </summary>
		protected int currentIndex = 0;
		/// <summary>
		/// The current elements in use.
		/// </summary>
		protected int currentInUse = 0;
		/// <summary>
		/// When set, a pool with every element taken creates one extra element per request instead
		/// of returning null.
		/// </summary>
		[SerializeField]
		protected bool autoIncreasePool = false;
		/// <summary>
		/// Counts elements created after the initial fill, one for each growth step.
		/// </summary>
		protected int currentOverLimit = 0;
		
		/// <summary>
		/// The callback. Called when the pool is ready see: <code>IsReady</code>, <code>myCallback</code>.
		/// </summary>
		protected System.Action myCallback;
		
		//Action to apply any time an element is asked
		private System.Action<PoolType> onGetAction;
		//Action to apply any time an element is returned
		private System.Action<PoolType> onReturnAction;
		
		private bool _ready = false;
		
		
		/// <summary>
		/// An object that is for locking manipulation in the pool list.
		/// </summary>
		protected object myListLock = new object();
		
		/// <summary>
		/// The list pool container, this define the pool capacity.
		/// </summary>
		protected List<ObjectPoolWrap<PoolType>> listPool = new List<ObjectPoolWrap<PoolType>>();
		
		/// <summary>
		/// The reference dictionary, this is to avoid any retrieval that are out of the pool.
		/// </summary>
		protected Dictionary<PoolType, ObjectPoolWrap<PoolType>> refDict = new Dictionary<PoolType, ObjectPoolWrap<PoolType>>();
		
		protected ObjectPool():base(){}
		
		/// <summary>
		/// If <code>autoInit</code> is set to false you need to call InitPool method manually
		/// </summary>
		protected void Awake(){
			// With a capacity of zero the fill is skipped, and the pool stays not ready until
			// InitPool is called with a size.
			if(autoInit && capacity != 0){
				InitPool();
			}
		}
		
		/// <summary>
		/// Initializes the pool, <code>Init</code> and <code>executeFillPool</code> is automatically called on Awake
		/// </summary>
		public void InitPool(){
			InitPool(capacity);
		}
		
		public void InitPool(int max){
			// A ready pool ignores the new size, so the fill runs only once.
			if(!IsReady){
				capacity = max;
				// Reserving the list up front avoids reallocations while the fill adds capacity
				// elements.
				listPool.Capacity = capacity;
				executeFillPool();
			}
			else{
				Debug.LogWarning(">>>ObjectPool<"+typeof(PoolType).Name+">.InitPool:: Pool is already initiated");
			}
		}
		
		/// <summary>
		/// The fill function, implemented by the derived pools.
		/// </summary>
		protected abstract void executeFillPool ();
		
		/// <summary>
		/// Sets the ready callback. This function will be called when the pool is ready <code>IsReady</code>
		/// </summary>
		/// <param name='callback'>
		/// Callback to call
		/// </param>
		public void SetReadyCallback(System.Action callback){
			// Only the first callback is kept. Later calls are ignored.
			if(myCallback == null){
				myCallback = callback;
			}
		}
		
		/// <summary>
		/// Sets the on get action. This function will apply to every pool elements when they are asked from the pool
		/// this is mainly used to apply any required things on the elements.
		/// </summary>
		/// <param name='onGet'>
		/// On get action.
		/// </param>
		public void SetOnGetAction(System.Action<PoolType> onGet){
			onGetAction = onGet;
		}
		
		/// <summary>
		/// Sets the on return action. This function will apply to every pool elements when they are returned to the pool
		/// this is mainly used to apply any required things on the elements.
		/// </summary>
		/// <param name='onReturn'>
		/// On return action.
		/// </param>
		public void SetOnReturnAction(System.Action<PoolType> onReturn){
			onReturnAction = onReturn;
		}
		
		/// <summary>
		/// Gets or sets the capacity (the maximum number of elements the pool can contain).
		/// </summary>
		public int Capacity {
			get {
				return capacity;
			}
			set{
				// Once the pool is ready, capacity changes only through auto growth.
				if(!IsReady){
					capacity = value;
				}
				else{
					Debug.LogWarning(">>>ObjectPool<"+typeof(PoolType).Name+">.SetCapacity:: Capacity already set"); 
				}
			}
		}
		
		/// <summary>
		/// Total objects that are actually created.
		/// </summary>
		public int ObjectsCreated{
			get{
				return listPool.Count;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether this pool is ready.
		/// </summary>
		public bool IsReady{
			get{
				return _ready;
			}
			protected set{
				_ready = value;
				// The callback runs on every assignment. The fill methods set IsReady only while
				// it is false, so it fires once per pool.
				if(myCallback != null){
					myCallback();
				}
			}
		}
		
		/// <summary>
		/// The amount of elements currently in use.
		/// </summary>
		public int ElementsUsed{
			get{
				return currentInUse;
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether pool increase itself if needed or not.
		/// </summary>
		public bool AutoIncreasePool{
			get{
				return autoIncreasePool;
			}
			set{
				autoIncreasePool = value;
			}
		}
		
		/// <summary>
		/// The number of increase that has been made by the auto-pool.
		/// </summary>
		public int OverLimitCount{
			get{
				return currentOverLimit;
			}
		}
		
		/// <summary>
		/// Creates a new element to add to the pool
		/// </summary>
		protected abstract PoolType createObject();
		
		
		protected ObjectPoolWrap<PoolType> addElement(bool lockList){
			// Each element is registered in both the list and the lookup dictionary. The
			// dictionary throws on a duplicate key, so createObject must return a distinct object
			// each time.
			ObjectPoolWrap<PoolType> toAdd = new ObjectPoolWrap<PoolType>(createObject());
			// Growth during GetObject asks for the lock. The initial fill adds without it.
			if(lockList){
				lock(myListLock){
					listPool.Add(toAdd);
					refDict.Add(toAdd.ContainedObject, toAdd);
				}
			}
			else{
				listPool.Add(toAdd);
				refDict.Add(toAdd.ContainedObject, toAdd);
			}
			
			return toAdd;
		}
		
		/// <summary>
		/// Gets an available object from the pool.
		/// </summary>
		public PoolType GetObject(){
			if(CheckReady()){
				ObjectPoolWrap<PoolType> toReturn;
				lock(myListLock){
					toReturn = getFirstAvailable();
					if(toReturn == null){
						return null;
					}
					toReturn.InUse = true;
					// currentInUse goes up only on a successful get and down only on an accepted
					// return.
					currentInUse++;
				}
				
				// The subclass hook runs before the user action, so the action sees the element
				// already prepared by the pool type.
				processAskedObject(toReturn.ContainedObject);
				
				if(onGetAction != null){
					onGetAction(toReturn.ContainedObject);
				}

				return toReturn.ContainedObject;
			}
			return null;
		}
		
		/// <summary>
		/// Returns an object to the pool.
		/// </summary>
		/// <param name='data'>
		/// The object to return.
		/// </param>
		public bool ReturnObject(PoolType data){
			if(CheckReady()){
				lock(myListLock){
					// Only objects registered by this pool are accepted. Anything else logs a
					// warning and returns false.
					if(refDict.ContainsKey(data)){
						refDict[data].InUse = false;
						processReturnedObject(data);
						
						if(onReturnAction != null){
							onReturnAction(data);
						}
						
						currentInUse--;

						return true;
					}
				}
				
				Debug.LogWarning(">>>ObjectPool<"+typeof(PoolType).Name+">.ReturnObject:: Element not from this Pool");
				return false;
			}
			return false;
		}
		
		/// <summary>
		/// Test if the specified data is from this pool.
		/// </summary>
		/// <param name='data'>
		/// Data.
		/// </param>
		public bool IsFromThisPool(PoolType data){
			// This is a dictionary lookup, so a null argument throws ArgumentNullException.
			if(refDict.ContainsKey(data)){
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Apply an action to all the pool.
		/// </summary>
		/// <param name='action'>
		/// Action.
		/// </param>
		public void ApplyAllPool(System.Action<PoolType> action){
			for(int i = 0; i < listPool.Count; i++){
				action(listPool[i].ContainedObject);
			}
		}

		/// <summary>
		/// Acts only on elements whose InUse equals inUseObjects: true targets taken elements,
		/// false targets free ones.
		/// </summary>
		public void ApplyAllPool(System.Action<PoolType> action, bool inUseObjects) {
			for(int i = 0; i < listPool.Count; i++){
				if (listPool[i].InUse == inUseObjects) {
					action(listPool[i].ContainedObject);
				}
			}
		}
		
		/// <summary>
		/// Gets the first available element from the pool
		/// </summary>
		protected ObjectPoolWrap<PoolType> getFirstAvailable(){
			lock(myListLock){
				// The search starts one past the last element handed out, so free elements are
				// reused in round-robin order. For example, with capacity 4 and currentIndex 2 it
				// checks 3, 0, 1, 2.
				int checkIdx = currentIndex;
				// At most capacity slots are checked, so a full pool is found after one pass.
				for(int checkedCount = 0; checkedCount < capacity; checkedCount++){
					checkIdx = (checkIdx + 1) % capacity;
					if(!listPool[checkIdx].InUse){
						currentIndex = checkIdx;
						return listPool[checkIdx];
					}
				}
			}
			
			// capacity is raised before the append, so the list count matches capacity again and
			// the modulo scan covers the new element next time.
			if(autoIncreasePool){
				Debug.Log(">>>ObjectPool<"+typeof(PoolType).Name+">.getFirstAvailable:: Increasing capacity since all elements are in Use => "+(capacity+1));
				lock(myListLock){
					capacity++;
					currentOverLimit++;
					return addElement(false);
				}
			}
			else{
				Debug.LogError(">>>ObjectPool<"+typeof(PoolType).Name+">.getFirstAvailable:: No available objects in the pool.");
				return null;
			}
		}
		
		/// <summary>
		/// Checks if the pool is ready.
		/// </summary>
		protected bool CheckReady(){
			// Get and return are refused with a warning until the fill has completed.
			if(!IsReady){
				Debug.LogWarning(">>>ObjectPool<"+typeof(PoolType).Name+">.CheckReady:: Pool is not ready");
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// What to do if an object is asked
		/// </summary>
		protected virtual void processAskedObject(PoolType asked){}
		
		/// <summary>
		/// What to do if an object is returned
		/// </summary>
		protected virtual void processReturnedObject(PoolType returned){}
	}
	
	/// <summary>
	/// Object pool wrap. This class wrap each element to add the <code>InUse</code>bool variable
	/// </summary>
	/// <typeparam name='ObjectType'>
	/// Type to be wrapped
	/// </typeparam>
	public class ObjectPoolWrap<ObjectType> {
		public bool InUse;
		public ObjectType ContainedObject;
		
		public ObjectPoolWrap (ObjectType reference)
		{
			// New wrappers start free.
			this.InUse = false;
			this.ContainedObject = reference;
		}
	}
}
