/// <summary>
/// Holds the "android" and "ios" platform names as shared static strings.
/// </summary>
public class PLATFORM
{
    public static string ANDROID = "android";
    public static string IOS = "ios";
}
