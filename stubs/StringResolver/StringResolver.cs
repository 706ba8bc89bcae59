// Stand-in for the string-hiding runtime the programs were built with (global StringResolver and
// LocalizedResources). Plain: it decodes nothing and returns empty strings.

/// <summary>
/// Looks up a hidden string by its number.
/// </summary>
public static class StringResolver
{
    public static string Lookup(int id)
    {
        return string.Empty;
    }
}

/// <summary>
/// Hidden, localized resource strings.
/// </summary>
public static class LocalizedResources
{
    public static string WelcomeNetFile()
    {
        return string.Empty;
    }
}
