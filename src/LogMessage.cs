using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// One message kept by RaytraceLogger.
/// </summary>
public class LogMessage
{
    public LogType LogType;
    public string Message;

    public LogMessage(LogType logType, Object context, string format, object[] args)
    {
        LogType = logType;
        Message = string.Format(format, args);
    }
}
