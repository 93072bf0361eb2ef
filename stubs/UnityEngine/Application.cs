// Stand-in for UnityEngine.Application: the data folder and the system language, both settable by the host.
using System;
using System.IO;

namespace UnityEngine;

public static class Application
{
    static string _persistentDataPath;

    // The host may set it (the tests give each test a folder); else ~/.local/share/Raytrace. Created on get.
    public static string persistentDataPath
    {
        get
        {
            string path = _persistentDataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Raytrace");
            Directory.CreateDirectory(path);
            return path;
        }
        set => _persistentDataPath = value;
    }

    public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
}
