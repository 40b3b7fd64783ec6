/// <summary>
/// Holds the string keys for the two supported interface languages.
/// </summary>
public class LANGUAGE
{
    public static string RUSSIAN = "russian";
	public static string ENGLISH = "english";
}
