/*
 * Runs a view through initialize, show and hide transitions as coroutines. Each one first waits
 * while another transition is running, skips its work when the view is already in the target
 * state, and calls the callback either way. Initialize collects the renderers and buttons below
 * the view, records their enabled flags and turns them all off. Show restores the renderers first
 * and the buttons only after its own animation and every child view have finished, and Hide
 * reverses that order. Subclasses hook in through the three Primitive coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BridaFen.Common.Singleton;

public abstract class AbstractViewController<M> : ViewController where M : ViewModel {
    [SerializeField]
    private string _showAnimation;

    [SerializeField]
    private string _hideAnimation;

    /// <summary>
    /// Child views that transition together with this one, in insertion order; this is null until
    /// Initialize runs, so AddView and RemoveView need Initialize first.
    /// </summary>
    private LinkedList<ViewController> _views;
    private ICollection<Renderer> _renderers;
    private ICollection<BBButton> _buttons;
    /// <summary>
    /// The wanted enabled flag for each renderer or button while they are forced off; the Activate
    /// methods read it back, so every renderer or button in the collections needs an entry here.
    /// </summary>
    private IDictionary<object, bool> _enabledCache;

    protected AbstractViewController() { }

    protected string showAnimation {
        get { return _showAnimation; }
        set { _showAnimation = value; }
    }

    protected string hideAnimation {
        get { return _hideAnimation; }
        set { _hideAnimation = value; }
    }

    protected IEnumerable<Renderer> renderers {
        get { return _renderers; }
    }

    protected IEnumerable<BBButton> buttons {
        get { return _buttons; }
    }

    public M model {
        // Returns null when the stored model isn't of type M.
        get { return base.model as M; }
        protected set { base.model = value; }
    }

    protected override void Awake() {
        base.Awake();
    }

    /// <summary>
    /// Adapts the base signature: the model is cast with as, so a model of another type reaches the
    /// typed overload as null, and the parameterless callback is wrapped.
    /// </summary>
    public override void Initialize(ViewModel model, System.Action callback = null) {
        Initialize((model as M), delegate(AbstractViewController<M> c) {
            if (callback != null)
                callback();
        });
    }

    public void Initialize(M model, System.Action<AbstractViewController<M>> callback) {
        if (verbose)
            Debug.Log(string.Format("{0}.{1} Initialize(model={2}, callback={3})", name, this.GetType().Name, model, callback));

        // Calling Initialize again rebuilds the child list, so views added earlier are dropped.
        _views = new LinkedList<ViewController>();
        _renderers = this.FetchViewComponents<Renderer>(true);
        _buttons = this.FetchViewComponents<BBButton>(true);
        // Records each current flag before everything is switched off below; for example, a
        // renderer disabled in the prefab stays disabled after Show.
        _enabledCache = new Dictionary<object, bool>(_renderers.Count + _buttons.Count);
        foreach (Renderer r in _renderers) {
            _enabledCache[r] = r.enabled;
        }
        foreach (BBButton b in _buttons) {
            _enabledCache[b] = b.buttonEnabled;
        }

        this.model = model;
        // Runs synchronously, so the view is already invisible before the coroutine's first frame.
        DesactivateRenderers();
        DesactivateButtons();
        StartCoroutine(InitializeCoroutine(callback));
    }

    IEnumerator InitializeCoroutine(System.Action<AbstractViewController<M>> callback) {
        // Polls once per frame until the running transition ends, so a call made mid-transition
        // waits instead of overlapping it.
        if (transitioning) {
            if (verbose)
                Debug.LogWarning(string.Format("{0}.{1} Initialize queued: in transition state {2}!", name, this.GetType().Name, state), gameObject);
            do
                yield return null;
            while (transitioning);
        }

        // An already initialized view skips InitializePrimitive but still gets the callback.
        if (state != ViewState.Initialized) {
            state = ViewState.Initializing;
            yield return StartCoroutine(InitializePrimitive());
            state = ViewState.Initialized;
        }

        if (callback != null)
            callback(this);
    }

    /// <summary>
    /// Subclass hook for preparing content; the base only waits one frame.
    /// </summary>
    protected virtual IEnumerator InitializePrimitive() {
        yield return null;
    }

    /// <summary>
    /// Sealed, so subclasses can change showing only through ShowPrimitive.
    /// </summary>
    public sealed override void Show(System.Action callback = null, bool animate = true) {
        Show(delegate(AbstractViewController<M> c) {
            if (callback != null)
                callback();
        }, animate);
    }

    public void Show(System.Action<AbstractViewController<M>> callback, bool animate = true) {
        if (verbose)
            Debug.Log(string.Format("{0}.{1} Show(callback={2})", name, this.GetType().Name, callback));

        StartCoroutine(ShowCoroutine(callback, animate));
    }

    IEnumerator ShowCoroutine(System.Action<AbstractViewController<M>> callback, bool animate) {
        if (transitioning) {
            if (verbose)
                Debug.LogWarning(string.Format("{0}.{1} Show queued: in transition state {2}!", name, this.GetType().Name, state), gameObject);
            do
                yield return null;
            while (transitioning);
        }

        if (state != ViewState.Shown) {
            state = ViewState.Showing;
            // Renderers come on before the animation so it is visible; buttons stay off until the
            // end, so nothing is clickable mid-transition.
            ActivateRenderers();
            int viewReadyCount = 0;
            // Children start showing in parallel, animated only when both animate and
            // animateChildren are set, and each child's callback bumps the counter.
            foreach (ViewController view in _views) {
                view.Show(delegate() {
                    ++viewReadyCount;
                }, animate && animateChildren);
            }
            yield return StartCoroutine(ShowPrimitive(animate));
            // Waits for every child: with three children the loop ends only after all three
            // callbacks have fired, even if this view's animation finished earlier.
            while (viewReadyCount < _views.Count)
                yield return null;
            ActivateButtons();
            state = ViewState.Shown;
        }

        if (callback != null)
            callback(this);
    }

    protected virtual IEnumerator ShowPrimitive(bool animate) {
        // Plays only when animating, an Animation component exists and a clip name is set. With
        // playAutomatically set, no clip is started here and it only waits if something is already
        // playing.
        if (animate && animation != null && !string.IsNullOrEmpty(_showAnimation)) {
            if (!animation.playAutomatically || animation.isPlaying) {
                if (!animation.playAutomatically)
                    animation.Play(_showAnimation);
                do
                    yield return null;
                while (animation.isPlaying);
            }
        }
        // The extra frame means the coroutine always yields at least once.
        yield return null;
    }

    public override void Hide(System.Action callback = null, bool animate = true) {
        Hide(delegate(AbstractViewController<M> c) {
            if (callback != null)
                callback();
        }, animate);
    }

    public void Hide(System.Action<AbstractViewController<M>> callback, bool animate = true) {
        if (verbose)
            Debug.Log(string.Format("{0}.{1} Hide(callback={2})", name, this.GetType().Name, callback));

        StartCoroutine(HideCoroutine(callback, animate));
    }

    IEnumerator HideCoroutine(System.Action<AbstractViewController<M>> callback, bool animate) {
        if (transitioning) {
            if (verbose)
                Debug.LogWarning(string.Format("{0}.{1} Hide queued: in transition state {2}!", name, this.GetType().Name, state), gameObject);
            do
                yield return null;
            while (transitioning);
        }

        if (state != ViewState.Hidden) {
            state = ViewState.Hiding;
            // Buttons go off first so nothing is clickable during the hide.
            DesactivateButtons();
            int viewReadyCount = 0;
            // Animated children hide alongside this view's animation. Otherwise they are hidden
            // without animation only after HidePrimitive finishes, so they stay visible during the
            // parent's hide.
            if (animate && animateChildren) {
                foreach (ViewController view in _views) {
                    view.Hide(delegate() {
                        ++viewReadyCount;
                    }, true);
                }
            }
            yield return StartCoroutine(HidePrimitive(animate));
            if (!animate || !animateChildren) {
                foreach (ViewController view in _views) {
                    view.Hide(delegate() {
                        ++viewReadyCount;
                    }, false);
                }
            }
            while (viewReadyCount < _views.Count)
                yield return null;
            // Renderers go off only after all children report hidden; their recorded flags in the
            // cache are kept for the next Show.
            DesactivateRenderers();
            state = ViewState.Hidden;
        }

        if (callback != null)
            callback(this);
    }

    protected virtual IEnumerator HidePrimitive(bool animate) {
        // A clip still running, such as the show animation, is stopped before the hide clip plays;
        // with no clip name or no animate it ends without yielding.
        if (animation) {
            if (animation.isPlaying)
                animation.Stop();
            if (animate && !string.IsNullOrEmpty(_hideAnimation)) {
                animation.Play(_hideAnimation);
                do
                    yield return null;
                while (animation.isPlaying);
            }
        }
    }

    public override void AddView(ViewController view) {
        _views.AddLast(view);
    }

    public override bool RemoveView(ViewController view) {
        return _views.Remove(view);
    }

    /// <summary>
    /// The renderer is registered with its current flag but not switched off here, so one added
    /// while hidden keeps its state until the next Show or Hide.
    /// </summary>
    public override void AddRenderer(Renderer renderer) {
        _renderers.Add(renderer);
        _enabledCache[renderer] = renderer.enabled;
    }

    public override bool RemoveRenderer(Renderer renderer) {
        if (_renderers.Remove(renderer)) {
            _enabledCache.Remove(renderer);
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// While showing or shown the change applies at once; otherwise it is only recorded and takes
    /// effect at the next Show.
    /// </summary>
    public override void SetRendererEnabled(Renderer renderer, bool enabled) {
        if (state == ViewState.Showing || state == ViewState.Shown)
            renderer.enabled = enabled;
        _enabledCache[renderer] = enabled;
    }

    protected virtual void ActivateRenderers() {
        foreach (Renderer r in _renderers) {
            // Destroyed renderers compare equal to null in Unity and are skipped.
            if (r != null)
                r.enabled = _enabledCache[r];
        }
    }

    protected virtual void DesactivateRenderers() {
        foreach (Renderer r in _renderers) {
            if (r != null)
                r.enabled = false;
        }
    }

    public override void AddButton(BBButton button) {
        _buttons.Add(button);
        _enabledCache[button] = button.buttonEnabled;
    }

    public override bool RemoveButton(BBButton button) {
        if (_buttons.Remove(button)) {
            _enabledCache.Remove(button);
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Buttons change at once only when fully Shown, because during Showing they are held off until
    /// ActivateButtons runs.
    /// </summary>
    public override void SetButtonEnabled(BBButton button, bool enabled) {
        if (state == ViewState.Shown)
            button.buttonEnabled = enabled;
        _enabledCache[button] = enabled;
    }

    protected virtual void ActivateButtons() {
        foreach (BBButton b in _buttons) {
            if (b != null)
                b.buttonEnabled = _enabledCache[b];
        }
    }

    protected virtual void DesactivateButtons() {
        foreach (BBButton b in _buttons) {
            if (b != null)
                b.buttonEnabled = false;
        }
    }

    /// <summary>
    /// Parents the new view to this controller's transform.
    /// </summary>
    protected V CreateView<V>(GameObject prefab,
        Vector3? localPosition = null, Vector3? localScale = null, Quaternion? localRotation = null
    ) where V : ViewController {
        return CreateView<V>(prefab, transform, localPosition, localScale, localRotation);
    }

    /// <summary>
    /// Returns null when the prefab is null or its root has no V component, and destroys the
    /// instance in that second case. The created view isn't added to the child list here.
    /// </summary>
    protected V CreateView<V>(GameObject prefab, Transform parent,
        Vector3? localPosition, Vector3? localScale, Quaternion? localRotation
    ) where V : ViewController {
        if (prefab == null) {
            return null;
        }

        var instance = GameObject.Instantiate(prefab) as GameObject;
        var view = instance.GetComponent<V>();
        if (view == null) {
            Debug.LogError(string.Format("Unable to create view since no controller of type {0} can be found at the root!", typeof(V)));
            Destroy(instance);
            return null;
        }

        if (parent != null)
            instance.transform.parent = parent;
        // Missing values default to zero position, unit scale and identity rotation, and they are
        // applied after parenting so they are relative to the parent.
        instance.transform.localPosition = localPosition ?? Vector3.zero;
        instance.transform.localScale = localScale ?? Vector3.one;
        instance.transform.localRotation = localRotation ?? Quaternion.identity;

        return view;
    }
}
