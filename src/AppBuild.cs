/// <summary>
/// Holds build identification strings as static fields readable from anywhere.
/// </summary>
public static class AppBuild {
    public static string hash = "6b02aea";
    public static string date = "10-11-12";
}
