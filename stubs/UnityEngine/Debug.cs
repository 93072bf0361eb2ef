// Stand-in for UnityEngine.Debug and its logger: messages go through Debug.unityLogger.logHandler to the console.
using System;

namespace UnityEngine;

public enum LogType { Error, Assert, Warning, Log, Exception }

public interface ILogHandler
{
    void LogFormat(LogType logType, Object context, string format, params object[] args);
    void LogException(Exception exception, Object context);
}

public interface ILogger : ILogHandler
{
    ILogHandler logHandler { get; set; }
}

public class Logger : ILogger
{
    public Logger(ILogHandler logHandler) { this.logHandler = logHandler; }

    public ILogHandler logHandler { get; set; }
    /// <summary>
    /// Every message and exception is passed on here, unlike Unity's Logger, which skips them when
    /// logEnabled is false or when filterLogType excludes the type.
    /// </summary>
    public void LogFormat(LogType logType, Object context, string format, params object[] args) => logHandler.LogFormat(logType, context, format, args);
    public void LogException(Exception exception, Object context) => logHandler.LogException(exception, context);
}

public static class Debug
{
    // Writes errors, asserts and exceptions to Console.Error, the rest to Console.Out.
    class ConsoleLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            string text = string.Format(format, args);
            (logType == LogType.Log || logType == LogType.Warning ? Console.Out : Console.Error).WriteLine(logType == LogType.Log ? text : $"{logType}: {text}");
        }

        public void LogException(Exception exception, Object context) => Console.Error.WriteLine(exception);
    }

    internal static readonly ILogHandler ConsoleHandler = new ConsoleLogHandler();
    public static ILogger unityLogger { get; } = new Logger(ConsoleHandler);
    [Obsolete("Use Debug.unityLogger")] public static ILogger logger => unityLogger;
    /// <summary>
    /// This is always true here, unlike Unity, where it is false in a player build made without the
    /// development option.
    /// </summary>
    public static bool isDebugBuild => true;

    public static void Log(object message) => Log(LogType.Log, message, null);
    public static void LogWarning(object message) => Log(LogType.Warning, message, null);
    public static void LogError(object message) => Log(LogType.Error, message, null);
    public static void LogException(Exception exception) => unityLogger.logHandler.LogException(exception, null);

    static void Log(LogType type, object message, Object context) =>
        unityLogger.logHandler.LogFormat(type, context, "{0}", message == null ? "Null" : message.ToString());
}
