// Stand-in for the cloud save service: files in the folder "cloud" under Application.persistentDataPath.
using System.IO;
using UnityEngine;

namespace Cloud;

public static class SavedGames
{
    static string PathOf(string name)
    {
        string dir = Path.Combine(Application.persistentDataPath, "cloud");
        Directory.CreateDirectory(dir);
        return Path.Combine(dir, name);
    }

    public static void Save(string name, byte[] bytes) => File.WriteAllBytes(PathOf(name), bytes);
    public static byte[] Load(string name) => File.Exists(PathOf(name)) ? File.ReadAllBytes(PathOf(name)) : null;
}
