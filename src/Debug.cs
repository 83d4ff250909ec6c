/// <summary>
/// Debug: to stop logging in release builds.
/// </summary>
static public class Debug
{
    static public void Break ()
    {
        if (IsEnable()) UnityEngine.Debug.Break();
    }

    /// <summary>
    /// Each overload forwards to the UnityEngine.Debug method of the same name with the same
    /// arguments.
    /// </summary>
    static public void Log (object message)
    {
        if (IsEnable()) UnityEngine.Debug.Log(message);
    }

    static public void Log (object message, UnityEngine.Object context)
    {
        if (IsEnable()) UnityEngine.Debug.Log(message, context);
    }

    static public void LogError (object message)
    {
        if (IsEnable()) UnityEngine.Debug.LogError(message);
    }

    static public void LogError (object message, UnityEngine.Object context)
    {
        if (IsEnable()) UnityEngine.Debug.LogError(message, context);
    }

    /// <summary>
    /// Every wrapper checks this first, so nothing reaches Unity's log in a non-debug build.
    /// Because this class shadows UnityEngine.Debug, the wrapped calls use the full name.
    /// </summary>
    static bool IsEnable() { return UnityEngine.Debug.isDebugBuild; }
}
