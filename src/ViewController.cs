using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Untyped base of every view: it holds the model and the view state, and declares the calls a
/// parent view makes on its children. AbstractViewController implements them for a model type.
/// </summary>
public abstract class ViewController : MonoBehaviour, IViewController {
	[SerializeField]
	private bool _verbose;

	[SerializeField]
	private bool _animateChildren = true;

	private ViewState _state = ViewState.NonInitialized;

	public ViewModel model { get; protected set; }

	public ViewState state {
		get { return _state; }
		protected set { _state = value; }
	}

	/// <summary>
	/// True while an Initialize, Show or Hide is running; a new one waits for it to end.
	/// </summary>
	public bool transitioning {
		get { return (_state & (ViewState.Initializing | ViewState.Showing | ViewState.Hiding)) != 0; }
	}

	protected bool verbose {
		get { return _verbose; }
	}

	/// <summary>
	/// Whether child views play their own show and hide animations along with this view.
	/// </summary>
	protected bool animateChildren {
		get { return _animateChildren; }
	}

	protected virtual void Awake() {
	}

	public abstract void Initialize(ViewModel model, System.Action callback = null);
	public abstract void Show(System.Action callback = null, bool animate = true);
	public abstract void Hide(System.Action callback = null, bool animate = true);

	public abstract void AddView(ViewController view);
	public abstract bool RemoveView(ViewController view);

	public abstract void AddRenderer(Renderer renderer);
	public abstract bool RemoveRenderer(Renderer renderer);
	public abstract void SetRendererEnabled(Renderer renderer, bool enabled);

	public abstract void AddButton(BBButton button);
	public abstract bool RemoveButton(BBButton button);
	public abstract void SetButtonEnabled(BBButton button, bool enabled);

	/// <summary>
	/// Components of type T under this view that belong to it: those inside a nested view belong
	/// to that view, which shows and hides them itself.
	/// </summary>
	protected ICollection<T> FetchViewComponents<T>(bool includeInactive) where T : Component {
		List<T> found = new List<T>();
		foreach (T component in GetComponentsInChildren<T>(includeInactive)) {
			if (component.GetComponentInParent<ViewController>() == this)
				found.Add(component);
		}
		return found;
	}
}
