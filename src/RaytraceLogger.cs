/*
 * In debug builds only, installs a single instance as Unity's log handler. It forwards each
 * message and exception to the handler it replaced and also keeps them in public lists. The Only
 * properties filter the kept messages by LogType into a new array on each access. OnDestroy hands
 * logging back when the registered instance goes away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class RaytraceLogger : MonoBehaviour, ILogHandler
{
    private static ILogHandler _defaultLogHandler;

    public List<LogMessage> LogMessages = new List<LogMessage>();
    public List<Exception> Exceptions = new List<Exception>();

    public static RaytraceLogger Instance { get; private set; }

    void Awake()
    {
        // In release builds Instance stays unset and the handler is never replaced.
        if (!Debug.isDebugBuild)
        {
            return;
        }
        if (Instance && Instance != this)
        {
            // A second copy destroys its whole GameObject, so only the first instance stays
            // installed.
            Destroy(gameObject);
            return;
        }
        gameObject.SetActive(true);
        Instance = this;
        _defaultLogHandler = Debug.logger.logHandler;
        Debug.logger.logHandler = this;
        Debug.Log("Raytrace Logger Initialized");
    }

    void OnDestroy()
    {
        // The handler kept in Awake takes over again.
        if (Instance == this)
        {
            Debug.logger.logHandler = _defaultLogHandler;
        }
    }

    public void DebugCall()
    {
        
    }

    public LogMessage[] ErrorsOnly => Filter(LogType.Error);
    public LogMessage[] AssertsOnly => Filter(LogType.Assert);
    public LogMessage[] WarningsOnly => Filter(LogType.Warning);
    public LogMessage[] LogOnly => Filter(LogType.Log);
    public LogMessage[] ExceptionOnly => Filter(LogType.Exception);

    LogMessage[] Filter(LogType type)
    {
        return LogMessages.Where(m => m.LogType == type).ToArray();
    }

    public void LogFormat(LogType logType, Object context, string format, params object[] args)
    {
        // The previous handler runs first, so console output is unchanged by the capture.
        _defaultLogHandler?.LogFormat(logType,context,format,args);
        LogMessages.Add(new LogMessage(logType, context, format, args));
        switch (logType)
        {
            case LogType.Error:
                break;
            case LogType.Assert:
                break;
            case LogType.Warning:
                break;
            case LogType.Log:
                break;
            case LogType.Exception:
                break;
        }
    }

    public void LogException(Exception exception, Object context)
    {
        _defaultLogHandler?.LogException(exception,context);
        Exceptions.Add(exception);
    }
}
