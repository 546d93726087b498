/// <summary>
/// Settings of this build. The server address and the database path are set by the host.
/// </summary>
public static class AppConfig
{
	public static int minDataModelVersion = 1;
	public static bool bypassTutorial = false;
	public static string premiumCurrency = "premium";
	public static string serverUrl = "http://localhost:8080/";
	public static string dataModelPath = "datamodel.db";
}
