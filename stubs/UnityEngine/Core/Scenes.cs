// Stand-in for UnityEngine.SceneManagement: the host adds each scene with a builder that makes its objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement;

public enum LoadSceneMode
{
    Single,
    Additive
}

internal class SceneData
{
    internal string Name;
    internal bool Unloading;
    internal AsyncOperation UnloadOp;
}

public struct Scene
{
    readonly SceneData _data;

    internal Scene(SceneData data)
    {
        _data = data;
    }

    public string name => _data?.Name;

    /// <summary>
    /// The scene's root objects, inactive ones too.
    /// </summary>
    public GameObject[] GetRootGameObjects()
    {
        var data = _data;
        return Engine.Live.Where(go => !go.transform.parent && go.OwnScene == data && data != null).ToArray();
    }

    public static bool operator ==(Scene a, Scene b) => a._data == b._data;
    public static bool operator !=(Scene a, Scene b) => a._data != b._data;
    public override bool Equals(object obj) => obj is Scene s && s == this;
    public override int GetHashCode() => _data?.GetHashCode() ?? 0;
}

public static class SceneManager
{
    static readonly Dictionary<int, (string name, Action build)> Builders = new Dictionary<int, (string, Action)>();
    static readonly List<SceneData> Loaded = new List<SceneData>();
    static readonly List<(int index, LoadSceneMode mode, AsyncOperation op)> Loads = new List<(int, LoadSceneMode, AsyncOperation)>();

    internal static SceneData Building;

    internal static SceneData Active => Loaded.FirstOrDefault(s => !s.Unloading);

    public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

    /// <summary>
    /// For the host: the builder makes the scene's objects, as a scene file would hold them.
    /// </summary>
    public static void AddScene(int buildIndex, string name, Action build)
    {
        Builders[buildIndex] = (name, build);
    }

    public static void LoadScene(int buildIndex, LoadSceneMode mode = LoadSceneMode.Single)
    {
        LoadSceneAsync(buildIndex, mode);
    }

    public static AsyncOperation LoadSceneAsync(int buildIndex, LoadSceneMode mode = LoadSceneMode.Single)
    {
        // An index that was never added throws an ArgumentException in this stub, whereas Unity
        // logs an error and gives null.
        if (!Builders.ContainsKey(buildIndex))
        {
            throw new ArgumentException($"Scene with build index {buildIndex} has not been added");
        }
        var op = new AsyncOperation();
        Loads.Add((buildIndex, mode, op));
        return op;
    }

    public static AsyncOperation UnloadSceneAsync(Scene scene)
    {
        var data = Loaded.FirstOrDefault(s => new Scene(s) == scene);
        if (data == null || data.Unloading)
        {
            return null;
        }
        data.Unloading = true;
        return data.UnloadOp = new AsyncOperation();
    }

    /// <summary>
    /// Builds the scenes asked for on an earlier frame; their objects get Awake and OnEnable after the builder
    /// returns, in the order they were made, then sceneLoaded fires.
    /// </summary>
    internal static void ProcessLoads()
    {
        foreach (var load in Loads.ToArray())
        {
            Loads.Remove(load);
            if (load.mode == LoadSceneMode.Single)
            {
                foreach (var old in Loaded.ToArray())
                {
                    Unload(old);
                }
            }
            var (name, build) = Builders[load.index];
            var data = new SceneData { Name = name };
            Loaded.Add(data);
            Building = data;
            try
            {
                Engine.Hold(() =>
                {
                    build();
                    return data;
                });
            }
            finally
            {
                Building = null;
            }
            load.op.isDone = true;
            sceneLoaded?.Invoke(new Scene(data), load.mode);
        }
    }

    internal static void ProcessUnloads()
    {
        foreach (var data in Loaded.Where(s => s.Unloading).ToArray())
        {
            Unload(data);
            data.UnloadOp.isDone = true;
        }
    }

    static void Unload(SceneData data)
    {
        foreach (var root in new Scene(data).GetRootGameObjects())
        {
            Engine.DestroyNow(root);
        }
        Loaded.Remove(data);
    }

    internal static void Clear()
    {
        Builders.Clear();
        Loaded.Clear();
        Loads.Clear();
        Building = null;
        sceneLoaded = null;
    }
}
