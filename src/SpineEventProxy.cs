/*
 * Forwards Spine animation events to a target GameObject as Unity messages. Awake builds a lookup
 * from event name to binding, and OnEnable and OnDisable hook and unhook the animation state's
 * Event. Each event found in the lookup is sent as that binding's message, carrying the Spine
 * event as the argument if sendData is set, to the target alone or broadcast down its hierarchy.
 * Events with no binding, or arriving when no target is assigned, are ignored.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Spine/EventProxy")]
public class SpineEventProxy : MonoBehaviour {
	
    [SerializeField]
    private SkeletonAnimation _animation;

    [SerializeField]
    private GameObject _target;

    [SerializeField]
    private EventBinding[] _bindings;

    private System.Collections.Generic.Dictionary<string, EventBinding> _bindingCache;

    private void Awake()
    {
        _bindingCache = new System.Collections.Generic.Dictionary<string, EventBinding>(_bindings.Length);
        foreach (var binding in _bindings)
        {
            // Dictionary.Add throws on a repeated eventName, so each event name may appear in only
            // one binding.
            _bindingCache.Add(binding.eventName, binding);
        }
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled proxy forwards nothing and does not
        // stay hooked to the state.
        _animation.state.Event += OnEvent;
    }

    private void OnDisable()
    {
        _animation.state.Event -= OnEvent;
    }

    public void OnEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (_target == null)
        {
            return;
        }
        EventBinding binding;
        if(!_bindingCache.TryGetValue(e.Data.Name, out binding))
        {
            return;
        }

        if (binding.broadcast)
        {
            if (binding.sendData)
            {
                // BroadcastMessage calls the method on the target and all its descendants;
                // DontRequireReceiver avoids errors when none of them has it.
                _target.BroadcastMessage(binding.message, e, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                _target.BroadcastMessage(binding.message, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            if (binding.sendData)
            {
                _target.SendMessage(binding.message, e, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                _target.SendMessage(binding.message, SendMessageOptions.DontRequireReceiver);
            }
        }
        
    }

    [System.Serializable]
    private class EventBinding
    {
        [SerializeField]
        public string eventName;

        [SerializeField]
        public string message;

        [SerializeField]
        public bool sendData;

        [SerializeField]
        public bool broadcast;
    }
}
