/// <summary>
/// The game's log, written to the engine's console.
/// </summary>
public static class Log
{
	public static void Info(string fmt, params object[] args)
	{
		UnityEngine.Debug.Log(string.Format(fmt, args));
	}

	public static void Debug(string fmt, params object[] args)
	{
		UnityEngine.Debug.Log(string.Format(fmt, args));
	}

	public static void Warning(string msg)
	{
		UnityEngine.Debug.LogWarning(msg);
	}

	public static void Error(string msg)
	{
		UnityEngine.Debug.LogError(msg);
	}
}
