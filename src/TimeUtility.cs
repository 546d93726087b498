using System;

/// <summary>
/// Times in milliseconds since the Unix epoch.
/// </summary>
public static class TimeUtility
{
	public const long DayInMilliseconds = 24L * 60 * 60 * 1000;

	public static long UnixTs
	{
		get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
	}
}
