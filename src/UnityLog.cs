using System.Diagnostics;

/// <summary>
/// The BaseLog that Log writes through: every message goes to the engine's console. The traced
/// variants add the stack trace of the game code that called Log.
/// </summary>
public class UnityLog : BaseLog
{
    public void DebugNoTrace(string message)
    {
        UnityEngine.Debug.Log(message);
    }

    public void InfoNoTrace(string message)
    {
        UnityEngine.Debug.Log(message);
    }

    public void WarningNoTrace(string message)
    {
        UnityEngine.Debug.LogWarning(message);
    }

    public void ErrorNoTrace(string message)
    {
        UnityEngine.Debug.LogError(message);
    }

    public void Debug(string message)
    {
        UnityEngine.Debug.Log(withTrace(message));
    }

    public void Info(string message)
    {
        UnityEngine.Debug.Log(withTrace(message));
    }

    public void Warning(string message)
    {
        UnityEngine.Debug.LogWarning(withTrace(message));
    }

    public void Error(string message)
    {
        UnityEngine.Debug.LogError(withTrace(message));
    }

    /// <summary>
    /// Adds the game's own frames, from the caller of Log outwards: the frames of Log and of this
    /// class and those of the engine or the host are left out.
    /// </summary>
    private static string withTrace(string message)
    {
        StackFrame[] frames = new StackTrace(false).GetFrames();
        string trace = string.Empty;
        foreach (StackFrame frame in frames)
        {
            System.Reflection.MethodBase method = frame.GetMethod();
            if (method == null || method.DeclaringType == null || method.DeclaringType.Assembly != typeof(Log).Assembly
                || method.DeclaringType == typeof(Log) || method.DeclaringType == typeof(UnityLog))
            {
                continue;
            }
            trace += "  at " + method.DeclaringType + "." + method.Name + "\n";
        }
        return trace.Length == 0 ? message : message + "\n" + trace.TrimEnd('\n');
    }
}
