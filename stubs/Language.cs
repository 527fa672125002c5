// Stand-in for the localisation package: Language.Get looks a key up in the current language's table, else returns the key.
using System;
using System.Collections.Generic;
using System.IO;

public enum LanguageCode { ZU, EN, SV, DE, NL, IT, ES }

/// <summary>The keys are English text. The tables hold only each language's own name, so Get
/// returns the key for every other text.</summary>
public static partial class Language
{
    public static readonly Dictionary<LanguageCode, Dictionary<string, string>> Tables =
        new Dictionary<LanguageCode, Dictionary<string, string>>
        {
            { LanguageCode.EN, new Dictionary<string, string> { { "language name", "English" } } },
            { LanguageCode.SV, new Dictionary<string, string> { { "language name", "Svenska" } } },
            { LanguageCode.DE, new Dictionary<string, string> { { "language name", "Deutsch" } } },
            { LanguageCode.NL, new Dictionary<string, string> { { "language name", "Nederlands" } } },
            { LanguageCode.IT, new Dictionary<string, string> { { "language name", "Italiano" } } },
            { LanguageCode.ES, new Dictionary<string, string> { { "language name", "Español" } } },
        };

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

    /// <summary>The chosen language is kept between runs, in language.txt in the save folder.</summary>
    public static void SwitchLanguage(LanguageCode code)
    {
        current = code;
        File.WriteAllText(KeptPath, code.ToString());
    }

    static string KeptPath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "language.txt"); } }

    /// <summary>At the game's start: the kept language, or English.</summary>
    public static void Load()
    {
        if (!File.Exists(KeptPath) || !Enum.TryParse(File.ReadAllText(KeptPath), out current)) current = LanguageCode.EN;
    }
}
