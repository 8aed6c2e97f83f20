// Stand-in for the trial package's text table: the key is the English text, which it returns.
/// <summary>Texts of the trial panels, looked up by section and English text.</summary>
public sealed class Localization
{
    public static Localization Instance { get; } = new Localization();

    private Localization()
    {
    }

    public string GetString(string section, string text)
    {
        return text;
    }
}
