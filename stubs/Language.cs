// Stand-in for the localisation package: Language.Get looks a key up in the current language's table, else returns the key.
using System.Collections.Generic;

public enum LanguageCode { ZU, EN, SV, DE, NL, IT, ES }

/// <summary>The keys are English text. No tables ship, so Get returns the key until a table is added.</summary>
public static partial class Language
{
    public static readonly Dictionary<LanguageCode, Dictionary<string, string>> Tables =
        new Dictionary<LanguageCode, Dictionary<string, string>>();

    static LanguageCode current = LanguageCode.EN;

    public static string Get(string key)
    {
        Dictionary<string, string> table;
        string text;
        if (key != null && Tables.TryGetValue(current, out table) && table.TryGetValue(key, out text))
            return text;
        return key;
    }

    public static LanguageCode CurrentLanguage() { return current; }

    public static void SwitchLanguage(LanguageCode code) { current = code; }
}
