/// <summary>
/// Declares logging at four levels, each in a plain form and a NoTrace form, all taking one message
/// string.
/// </summary>
public interface BaseLog
    {
    void DebugNoTrace( string message );
    void InfoNoTrace( string message );
    void WarningNoTrace( string message );
    void ErrorNoTrace( string message );
    void Debug( string message );
    void Info( string message );
    void Warning( string message );
    void Error( string message );
    }
