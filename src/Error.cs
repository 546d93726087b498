/// <summary>
/// What went wrong in a database call; null means success.
/// </summary>
public class Error
{
	/// <summary>
	/// NotFound is what AccessBase.GetSingle returns when its query yields no row; each of the
	/// other codes has a factory method below.
	/// </summary>
	public enum Code { Exception, OldVersion, NotConnected, NotFound }

	public Code code;
	public string message;

	public Error(Code code, string message)
	{
		this.code = code;
		this.message = message;
	}

	public static Error OldVersion()
	{
		return new Error(Code.OldVersion, "Database version is below " + AppConfig.minDataModelVersion);
	}

	public static Error NotConnected()
	{
		return new Error(Code.NotConnected, "Database is not connected");
	}

	public static Error Exception(System.Exception e)
	{
		// ToString keeps the exception's type, message and stack trace, not just its Message text.
		return new Error(Code.Exception, e.ToString());
	}
}
