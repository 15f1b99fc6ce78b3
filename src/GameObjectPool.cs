/*
 * Fixed-size pool: Init instantiates the prefab _capacity times, parks each instance deactivated
 * under this object and queues it. GetGameObject dequeues and activates one, and Release resets an
 * object and queues it again. The pool never grows, so with a capacity of 3, a fourth
 * GetGameObject before any Release logs an error and returns null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameObjectPool : MonoBehaviour {

	[SerializeField]
	private GameObject _prefab;
	private string _defaultName = "-";

	[SerializeField]
	private int _capacity;
	[SerializeField]
	private bool _manualInit = true;

	private System.Action<GameObject> _resetFunction;
	private bool _init = false;
	private Queue<GameObject> _objectPool = null;
	private GameObject _dequeueGO = null;

	#region API

	public string DefaultName {
		get{
			return _defaultName;
		}
		set{
			_defaultName = value;
		}
	}
		
	public GameObject GetPrefabReference (){
		return _prefab;
	}

	#endregion

	#region Monobehaviour

	void Awake (){

	}

	void Start (){
		if (!_manualInit) {
			Init ();
		}
	}

	void OnDestroy (){
		destroyPool ();
	}

	#endregion


	#region Methods

	/// <summary>
	/// Must run before GetGameObject or Release, since _objectPool stays null until then; a second
	/// call only warns.
	/// </summary>
	public void Init (){
		if (!_init) {
			_objectPool = new Queue<GameObject> (_capacity);
			for (int i = 0; i < _capacity; i++) {
				_objectPool.Enqueue (instantiateObject ());
			}
			_init = true;
		} else {
			Debug.LogWarning (">>>GameObjectPool.Init:: Pool already init");
		}
	}

	public void Init (int capacity){
		_capacity = capacity;
		Init ();
	}

	public void Init (int capacity, GameObject prefab){
		_capacity = capacity;
		_prefab = prefab;
		Init ();
	}

	public GameObject GetGameObject (){
		if (_objectPool.Count == 0) {
			Debug.LogError (">>>GameObjectPool.GetGameObject::Error!: No more objects in this pool... " + DefaultName);
			return null;
		}
		_dequeueGO = _objectPool.Dequeue ();
		_dequeueGO.SetChildrenActiveRecursively (true);
		return _dequeueGO;
	}

	public void Release (GameObject go){
		setDefaultState (go);
		_objectPool.Enqueue (go);
	}

	/// <summary>
	/// Affects only later resets; instances created by an earlier Init were reset without it.
	/// </summary>
	public void SetResetFunction(System.Action<GameObject> resetFunction){
		_resetFunction = resetFunction;
	}

	private GameObject instantiateObject (){
		GameObject tmp = (GameObject)GameObject.Instantiate (_prefab);
		setDefaultState (tmp);
		tmp.transform.Zero ();
		return tmp;
	}

	private void setDefaultState(GameObject go){
		gameObject.transform.SetAsParentOf (go.transform);
		go.name = _defaultName;
		go.SetChildrenActiveRecursively (false);
		if (_resetFunction != null) {
			_resetFunction (go);
		}
	}

	/// <summary>
	/// Destroys only objects currently in the pool; ones handed out and not released are left
	/// alone.
	/// </summary>
	private void destroyPool (){
		if (_objectPool == null) {
			return;
		}
		while (_objectPool.Count > 0) {
			Destroy (_objectPool.Dequeue ());
		}
	}

	#endregion
}
