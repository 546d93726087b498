using System;

public static class ParseUtility
{
	/// <summary>
	/// The enum value named by the text, or null when it names none.
	/// </summary>
	public static Enum ParseEnum(Type type, string value)
	{
		object result;
		return Enum.TryParse(type, value, out result) ? (Enum)result : null;
	}

	public static T ParseEnumEx<T>(string value, string context)
	{
		Enum result = ParseEnum(typeof(T), value);
		if (result == null)
		{
			throw new Exception(context + ": '" + value + "' is not a " + typeof(T).Name);
		}
		return (T)(object)result;
	}
}
