// Stand-in for UnityEngine.PlayerPrefs: a JSON file playerPrefs.json in Application.persistentDataPath, written at each set.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine;

public static class PlayerPrefs
{
    static string _path;
    static Dictionary<string, object> _prefs;

    // Read again whenever persistentDataPath has changed since the last call.
    static Dictionary<string, object> Prefs
    {
        get
        {
            string path = Path.Combine(Application.persistentDataPath, "playerPrefs.json");
            if (path != _path)
            {
                _path = path;
                _prefs = new Dictionary<string, object>();
                if (File.Exists(path))
                {
                    foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
                    {
                        // Every stored number is read back with GetInt32, so this stub keeps only
                        // ints and strings, where Unity's PlayerPrefs also stores floats.
                        _prefs[kv.Key] = kv.Value.ValueKind == JsonValueKind.Number ? kv.Value.GetInt32() : kv.Value.GetString();
                    }
                }
            }
            return _prefs;
        }
    }

    static void Set(string key, object value)
    {
        Prefs[key] = value;
        File.WriteAllText(_path, JsonSerializer.Serialize(_prefs));
    }

    public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    public static void SetInt(string key, int value) => Set(key, value);
    public static void SetString(string key, string value) => Set(key, value);

    public static void DeleteAll()
    {
        Prefs.Clear();
        File.WriteAllText(_path, "{}");
    }
}
