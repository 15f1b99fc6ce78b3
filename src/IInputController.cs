/// <summary>
/// Declares a single switch that turns input on or off.
/// </summary>
public interface IInputController
    {
    void SetInputEnabled( bool enabled );
    }
