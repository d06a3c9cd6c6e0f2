using UnityEngine;

/// <summary>
/// Writes every line as "[tag] msg" through the engine's log, at the matching level.
/// </summary>
public class Logger : MonoSingleton<Logger>
{
    protected Logger() { }

    public void Log(string tag, string msg)
    {
        Debug.Log(Format(tag, msg));
    }

    public void LogWarning(string tag, string msg)
    {
        Debug.LogWarning(Format(tag, msg));
    }

    public void LogError(string tag, string msg)
    {
        Debug.LogError(Format(tag, msg));
    }

    private static string Format(string tag, string msg)
    {
        return string.Format("[{0}] {1}", tag, msg);
    }
}
