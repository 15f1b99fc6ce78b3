/*
 * Keeps a set of open dialogs spread across named layers. Each dialog type's prefab is loaded once
 * by an additive scene load and shared through reference-counted cache items. Initialize must run
 * before any push, because pushing reads the input controller, the layers and the splitters it
 * stores. A push disables input and reserves a depth slot and a root object. It takes a cache
 * reference and registers the dialog before waiting for the prefab, then instantiates, initializes
 * and shows the controller, and re-enables input. A pop removes the dialog, hides it, destroys its
 * root and releases its references; counts that reach zero set DialogDirty so LateUpdate destroys
 * the unused prefabs.
 */
using LinqTools;
using BridaFen.Common.Singleton;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogManager : HeavySingleton<DialogManager>
{
	/// <summary>
	/// Set by DialogCacheItem.RemoveRef when a count drops to zero or below; LateUpdate clears it
	/// after purging.
	/// </summary>
	public static bool DialogDirty = false;

	/// <summary>
	/// Dialogs in push order, including ones whose prefab is still loading; Last is what the
	/// parameterless PopDialog removes, whatever its layer.
	/// </summary>
	private LinkedList<Dialog> _activeDialogs;

	private IDictionary<DialogType, DialogCacheItem> _cache;

	private IDictionary<DialogSplitterType, GameObject> _splitters;

	private IInputController _inputController;

	private GameObject _cacheAnchor;

	public event System.Action<DialogManager, DialogController> OnDialogPushed;
	public event System.Action<DialogManager, DialogController> OnDialogPopped;

	/// <summary>
	/// Sorted by layer index, then by draw priority within the layer, so this order differs from
	/// push order.
	/// </summary>
	public IEnumerable<DialogType> dialogStack
	{
		get { return _activeDialogs
				.OrderBy(dialog => dialog.layer.index)
				.ThenBy(dialog => dialog.drawPriority)
				.Select(dialog => dialog.model.type);
		}
	}

	public IEnumerable<DialogController> activeDialogs
	{
		get { return _activeDialogs
				.OrderBy(dialog => dialog.layer.index)
				.ThenBy(dialog => dialog.drawPriority)
				.Select(dialog => dialog.controller);
		}
	}

	private Dictionary<string, DialogLayer> _layers;

	private DialogLayer _defaultLayer;

	public void Awake()
	{
		_activeDialogs = new LinkedList<Dialog>();
		_cache = new Dictionary<DialogType, DialogCacheItem>();
		// Loaded prefabs are parented here, under the manager, while they stay cached.
		_cacheAnchor = new GameObject("cache");
		_cacheAnchor.transform.parent = transform;
		_cacheAnchor.transform.localPosition = Vector3.zero;
		_cacheAnchor.transform.localScale = Vector3.one;
		_cacheAnchor.transform.localRotation = Quaternion.identity;
	}

	public void LateUpdate()
	{
		if (!DialogDirty)
		{
			return;
		}

		// ToList copies the entries first, because removing from the dictionary while enumerating
		// its values would throw.
		var invalidCache = _cache
			.Values
			.Where(c => c.refCount <= 0)
			.ToList();

		foreach (var c in invalidCache)
		{
			Destroy(c.prefab);
			_cache.Remove(c.type);
		}

		DialogDirty = false;
	}

	/// <summary>
	/// Layer names and splitter keys must be unique, since Dictionary.Add throws on duplicates. The
	/// default is the first layer, replaced by each later layer flagged defaultLayer. For example,
	/// A, B(flagged), C(flagged) gives C.
	/// </summary>
	public void Initialize(IInputController inputController, IEnumerable<DialogLayer> layers, IEnumerable<KeyValuePair<DialogSplitterType, GameObject>> splitters, IEnumerable<DialogType> cache = null)
	{
		_inputController = inputController;

		_layers = new Dictionary<string, DialogLayer>();
		if (layers != null)
		{
			foreach (var layer in layers)
			{
				_layers.Add(layer.name, layer);
				if (_defaultLayer == null || layer.defaultLayer)
				{
					_defaultLayer = layer;
				}
			}
		}

		_splitters = new Dictionary<DialogSplitterType, GameObject>();
		if (splitters != null)
		{
			foreach (var splitter in splitters)
			{
				_splitters.Add(splitter.Key, splitter.Value);
			}
		}

		// Each preloaded type gets one extra reference, so closing dialogs of that type alone
		// never brings its count to zero.
		if (cache != null)
		{
			foreach (var type in cache)
			{
				AddCacheItemRef(type);
			}
		}
	}

	/// <summary>
	/// The first request creates the entry and starts the load, leaving prefab null until it
	/// finishes, so callers must wait on prefab. Each call adds one reference that Dialog.Dispose
	/// releases.
	/// </summary>
	public DialogCacheItem AddCacheItemRef(DialogType type)
	{
		DialogCacheItem cacheItem;
		if (!_cache.TryGetValue(type, out cacheItem))
		{
			cacheItem = new DialogCacheItem(type);
			_cache.Add(type, cacheItem);
			StartCoroutine(LoadDialogCoroutine(type, prefab => { cacheItem.prefab = prefab; }));
		}

		if (cacheItem != null)
		{
			cacheItem.AddRef();
		}

		return cacheItem;
	}

	//MEMO:とりあえずシーン切り替えでプリロード(正直Web/Nativeで読み込み方法切り替えが面倒くさい)
	private IEnumerator LoadDialogCoroutine(DialogType type, System.Action<GameObject> callback)
	{
		// The type name serves both as the scene to load and as the root-level object looked up
		// afterwards.
		var sceneName = type.ToString();

		var result = Application.LoadLevelAdditiveAsync(sceneName);
		yield return result;

		var prefab = GameObject.Find(string.Format("/{0}", sceneName));
		// The template is kept inactive; instances are activated in the private PushDialog.
		prefab.SetActive(false);
		prefab.transform.parent = _cacheAnchor.transform;

		if (callback != null)
		{
			callback(prefab);
		}
	}

	public void PushDialog(DialogController.DataModel model, System.Action<DialogController> callback = null)
	{
		PushDialog(model, _defaultLayer, callback);
	}

	public void PushDialog(DialogController.DataModel model, string layerName, System.Action<DialogController> callback = null)
	{
		// The indexer throws KeyNotFoundException for an unknown layer name.
		var layer = _layers[layerName];
		PushDialog(model, layer, callback);
	}

	public void PushDialog(DialogController.DataModel model, DialogLayer layer, System.Action<DialogController> callback = null)
	{
		StartCoroutine(CreateDialogCoroutine(model, layer, callback));
	}

	private IEnumerator CreateDialogCoroutine(DialogController.DataModel model, DialogLayer layer, System.Action<DialogController> callback)
	{
		_inputController.SetInputEnabled(false);

		var dialogRoot = new GameObject(model.type.ToString());
		dialogRoot.transform.parent = layer.transform;

		// Takes the highest priority among dialogs already in this layer, plus one, or 0 when the
		// layer is empty. For example, existing priorities 0 and 2 give 3.
		var drawPriority = (_activeDialogs
				.Where(d => d.layer == layer)
				.OrderByDescending(d => d.drawPriority)
				.Select(d => (int?)d.drawPriority)
				.FirstOrDefault() ?? -1) + 1;

		// This only logs; the dialog is still created.
		if (drawPriority > layer.capacity)
		{
			Debug.LogError("Dialog being pushed beyound it's layer capacity!");
		}

		// Each priority owns a depthPadding-wide slot counted back from maxDepth, and the root
		// sits at the slot centre. For example, maxDepth 100 and padding 10 give z 95 for priority
		// 0 and 85 for priority 1.
		dialogRoot.transform.localPosition = Vector3.forward * (layer.maxDepth - ((drawPriority + 0.5f) * layer.depthPadding));
		dialogRoot.transform.localScale = Vector3.one;
		dialogRoot.transform.localRotation = Quaternion.identity;

		GameObject splitterPrefab;
		if (_splitters.TryGetValue(model.splitter, out splitterPrefab))
		{
			var splitter = Instantiate(splitterPrefab) as GameObject;
			splitter.transform.parent = dialogRoot.transform;
			// Half a padding from the root puts the splitter at the slot edge nearer maxDepth.
			splitter.transform.localPosition = Vector3.forward * layer.depthPadding * 0.5f;
			splitter.transform.localScale = Vector3.one;
			splitter.transform.localRotation = Quaternion.identity;
		}

		yield return null;

		var cacheItem = AddCacheItemRef(model.type);

		var dialog = new Dialog(model, cacheItem, layer, dialogRoot, drawPriority); // Next(Pop)も考慮してここでリストにぶっこむ
		_activeDialogs.AddLast(dialog);

		while (cacheItem.prefab == null)
		{
			yield return null;
		}

		yield return null;

		// A pop during loading removes the dialog and disposes its references while controller is
		// still null; this check then stops the push.
		if (!_activeDialogs.Contains(dialog))
		{
			yield break;
		}

		PushDialog(dialog, dialog.cacheItem.prefab, model, callback);
	}

	private void PushDialog(Dialog dialog, GameObject prefab, DialogController.DataModel model, System.Action<DialogController> callback)
	{
		// The template is stored inactive, so the instance must be activated.
		var controllerObject = Instantiate(prefab) as GameObject;
		controllerObject.SetActive(true);

		dialog.controller = controllerObject.GetComponent<DialogController>();

		// Each dependency type the controller lists gets its own cache reference, released with
		// the main one in Dialog.Dispose.
		if (dialog.controller.depedencies != null)
		{
			var depedencies = new List<DialogCacheItem>(dialog.controller.depedencies.Count);
			foreach (var type in dialog.controller.depedencies)
			{
				depedencies.Add(AddCacheItemRef(type));
			}
			dialog.depedencies = depedencies;
		}

		PushDialog(dialog, model, callback);
	}

	private void PushDialog(Dialog dialog, DialogController.DataModel model, System.Action<DialogController> callback = null)
	{
		// On completion the controller moves under the root and OnDialogPushed fires. Input comes
		// back only in Show's completion callback, while callback runs as soon as Show returns.
		dialog.controller.Initialize(model, c =>
			{
				dialog.controller.transform.parent = dialog.root.transform;
				dialog.controller.transform.localPosition = Vector3.zero;

				if (OnDialogPushed != null)
				{
					OnDialogPushed(this, dialog.controller);
				}

				c.Show(c2 =>
				{
					if (dialog.controller.model.showAction != null)
					{
						dialog.controller.model.showAction();
					}
					_inputController.SetInputEnabled(true);
				}, true);

				if (callback != null)
				{
					callback(dialog.controller);
				}
			}
		);
	}

	/// <summary>
	/// With no dialogs, the callback receives null.
	/// </summary>
	public void PopDialog(System.Action<DialogController> callback = null)
	{
		if (_activeDialogs.Last != null)
		{
			PopDialog(_activeDialogs.Last.Value, callback);
		}
		else
		{
			if (callback != null)
			{
				callback(null);
			}
		}
	}

	/// <summary>
	/// Matches by reference, so a null argument matches the first dialog still loading.
	/// </summary>
	public void PopDialog(DialogController controller, System.Action<DialogController> callback = null)
	{
		foreach (var dialog in _activeDialogs)
		{
			if (dialog.controller == controller)
			{
				PopDialog(dialog, callback);
				return;
			}
		}

		if (callback != null)
		{
			callback(null);
		}
	}

	public void PopAllDialog(System.Action callback = null)
	{
		// The count is read once, and each pass removes the last dialog. The callback runs after
		// every pop has started, so hide animations may still be running.
		for (var i = _activeDialogs.Count; i > 0; i--)
		{
			PopDialog((System.Action<DialogController>)null); //NullReferenceException エラー回避のためコールバックを呼び出さない
		}

		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Only an exact runtime type matches, and dialogs still loading are skipped.
	/// </summary>
	public bool ExistDialog(System.Type type)
	{
		foreach (var dialog in _activeDialogs)
		{
			if (dialog.controller != null && dialog.controller.GetType() == type)
			{
				return true;
			}
		}
		return false;
	}
	
	public int DialogCount
	{
		get
		{
			return _activeDialogs.Count;
		}
	}

	private void PopDialog(Dialog dialog, System.Action<DialogController> callback = null)
	{
		// Removing first makes a second pop of the same dialog skip teardown.
		if (_activeDialogs.Remove(dialog))
		{
			// The dialog is still loading: tear it down at once and re-enable the input that
			// CreateDialogCoroutine disabled.
			if (dialog.controller == null)
			{
				Destroy(dialog.root);
				dialog.Dispose();
				_inputController.SetInputEnabled(true);
				if (callback != null)
				{
					callback(null);
				}
				return;
			}

			_inputController.SetInputEnabled(false);

			// On completion: hideAction, destroy root, callback, OnDialogPopped, release
			// references, re-enable input.
			dialog.controller.Hide(
				c =>
				{
					if (dialog.controller.model.hideAction != null)
					{
						dialog.controller.model.hideAction();
					}

					Destroy(dialog.root);

					if (callback != null)
					{
						callback(dialog.controller);
					}

					if (OnDialogPopped != null)
					{
						OnDialogPopped(this, dialog.controller);
					}

					dialog.Dispose();
					_inputController.SetInputEnabled(true);
				}, true);
		}
		else
		{
			callback(null);
		}
	}

	/// <summary>
	/// Holds one dialog type's loaded prefab and the number of holders using it.
	/// </summary>
	public class DialogCacheItem
	{
		public DialogCacheItem(DialogType type)
		{
			this.type = type;
			refCount = 0;
			prefab = null;
		}

		public DialogType type
		{
			get;
			private set;
		}

		public int refCount
		{
			get;
			private set;
		}

		public GameObject prefab
		{
			get;
			set;
		}

		public void AddRef()
		{
			refCount++;
		}

		/// <summary>
		/// Reaching zero only marks the cache dirty; a new AddRef before LateUpdate runs keeps the
		/// entry alive.
		/// </summary>
		public void RemoveRef()
		{
			refCount--;
			if (refCount <= 0)
			{
				DialogDirty = true;
			}
		}
	}

	private class Dialog : System.IDisposable
	{
		public Dialog(DialogController.DataModel model, DialogCacheItem cacheItem, DialogLayer layer, GameObject root, int drawPriority)
		{
			this.model = model;
			this.cacheItem = cacheItem;
			this.layer = layer;
			this.root = root;
			this.drawPriority = drawPriority;
		}

		public DialogController.DataModel model
		{
			get;
			private set;
		}

		public DialogCacheItem cacheItem
		{
			get;
			private set;
		}

		public DialogLayer layer
		{
			get;
			private set;
		}

		public GameObject root
		{
			get;
			private set;
		}

		public DialogController controller
		{
			get;
			set;
		}

		public ICollection<DialogCacheItem> depedencies
		{
			get;
			set;
		}

		public int drawPriority
		{
			get;
			private set;
		}

		/// <summary>
		/// Releases every reference taken for this dialog: the main type and any dependencies.
		/// </summary>
		public void Dispose()
		{
			if (depedencies != null)
			{
				foreach (var dependency in depedencies)
				{
					dependency.RemoveRef();
				}
			}

			cacheItem.RemoveRef();
		}
	}
}
