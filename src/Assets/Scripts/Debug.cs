/// <summary>
/// Logging methods with empty bodies, so every call to them does nothing.
/// </summary>
public static class Debug
{
    public static void Log(object str) {
    }

    public static void LogWarning(object str) {
    }

    public static void LogError(object str) {
    }
}
