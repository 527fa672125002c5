// Stand-in for the Easy Save 2 package: tagged values kept in one text file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// Each tag is one line of save.txt: the tag, a tab, and the value as JSON (numbers in invariant
/// form; a class such as LeaderboardEntry as an object of its public fields, enums as numbers).
/// The file is read on every call and rewritten on every Save and Delete.
/// </summary>
public static partial class ES2
{
    const string FileName = "save.txt";

    static readonly JsonSerializerOptions options = new JsonSerializerOptions
    {
        IncludeFields = true,
        NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
    };

    static string SavePath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, FileName); } }

    static Dictionary<string, string> Read()
    {
        Dictionary<string, string> tags = new Dictionary<string, string>();
        string path = SavePath;
        if (!File.Exists(path)) return tags;
        foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
        {
            int tab = line.IndexOf('\t');
            if (tab > 0) tags[line.Substring(0, tab)] = line.Substring(tab + 1);
        }
        return tags;
    }

    static void Write(Dictionary<string, string> tags)
    {
        string path = SavePath;
        string dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, string> kv in tags)
            sb.Append(kv.Key).Append('\t').Append(kv.Value).Append('\n');
        File.WriteAllText(path, sb.ToString(), Encoding.UTF8);
    }

    public static void Save<T>(T value, string tag)
    {
        Dictionary<string, string> tags = Read();
        tags[tag] = JsonSerializer.Serialize(value, options);
        Write(tags);
    }

    /// <summary>Throws when the tag was never saved; the scripts check Exists first.</summary>
    public static T Load<T>(string tag)
    {
        string json;
        if (!Read().TryGetValue(tag, out json))
            throw new KeyNotFoundException("ES2: no saved value with tag '" + tag + "' in " + SavePath);
        return JsonSerializer.Deserialize<T>(json, options);
    }

    public static bool Exists(string tag)
    {
        return Read().ContainsKey(tag);
    }

    public static void Delete(string tag)
    {
        Dictionary<string, string> tags = Read();
        if (tags.Remove(tag)) Write(tags);
    }
}
