/// <summary>
/// Implemented by objects that raise an event with no argument.
/// </summary>
public interface BaseECB
    {
    void RaiseEvent();
    }

/// <summary>
/// Same as BaseECB, but the event carries one argument.
/// </summary>
public interface BaseECB<T>
    {
    /// <summary>
    /// Raise event with param
    /// </summary>
    void RaiseEvent( T param );
    }
