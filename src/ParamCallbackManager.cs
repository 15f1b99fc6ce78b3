using UnityEngine;

/// <summary>
/// CallbackManager's counterpart for callbacks and events with one argument, over the closed
/// ParamActionCBC and ParamEventCBC types that a subclass names.
/// </summary>
public class ParamCallbackManager<T, ActionType, EventType> : MonoBehaviour
    where ActionType : ParamActionCBC<T>
    where EventType : ParamEventCBC<T>
{
}
