/// <summary>
/// Implemented by objects that hold a callback to run later.
/// </summary>
public interface BaseCBC
    {
    /// <summary>
    /// Execute callback
    /// </summary>
    void ExecuteCallback();
    }

/// <summary>
/// Same as BaseCBC, but the callback takes one argument.
/// </summary>
public interface BaseCBC<T>
    {
    /// <summary>
    /// Execute callback with param
    /// </summary>
    void ExecuteCallback( T param );
    }
