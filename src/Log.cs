using System;
using BridaFen.Common.Logger;

/// <summary>
/// The game's logger. Each call formats its message with the arguments and hands it to the
/// BaseLog implementation, then to the LogEventQueue of its level (dropped there while nobody
/// listens).
/// </summary>
public static class Log
{
    public enum Level
    {
        Debug,
        Info,
        Warning,
        Error
    }

    private static BaseLog logger = new UnityLog();

    public static void Debug(string format, params object[] args)
    {
        string message = formatMessage(format, args);
        logger.Debug(message);
        LogEventQueue.Enqueue(message, Level.Debug);
    }

    public static void Info(string format, params object[] args)
    {
        string message = formatMessage(format, args);
        logger.Info(message);
        LogEventQueue.Enqueue(message, Level.Info);
    }

    public static void Warning(string format, params object[] args)
    {
        string message = formatMessage(format, args);
        logger.Warning(message);
        LogEventQueue.Enqueue(message, Level.Warning);
    }

    public static void Error(string format, params object[] args)
    {
        string message = formatMessage(format, args);
        logger.Error(message);
        LogEventQueue.Enqueue(message, Level.Error);
    }

    public static void DebugNoTrace(string format, params object[] args)
    {
        string message = formatMessage(format, args);
        logger.DebugNoTrace(message);
        LogEventQueue.Enqueue(message, Level.Debug);
    }

    public static void InfoNoTrace(string format, params object[] args)
    {
        string message = formatMessage(format, args);
        logger.InfoNoTrace(message);
        LogEventQueue.Enqueue(message, Level.Info);
    }

    public static void WarningNoTrace(string format, params object[] args)
    {
        string message = formatMessage(format, args);
        logger.WarningNoTrace(message);
        LogEventQueue.Enqueue(message, Level.Warning);
    }

    public static void ErrorNoTrace(string format, params object[] args)
    {
        string message = formatMessage(format, args);
        logger.ErrorNoTrace(message);
        LogEventQueue.Enqueue(message, Level.Error);
    }

    /// <summary>
    /// A message without arguments is taken as it is, so braces in it need no escaping.
    /// </summary>
    private static string formatMessage(string format, object[] args)
    {
        if (args == null || args.Length == 0)
        {
            return format;
        }
        return string.Format(format, args);
    }
}
