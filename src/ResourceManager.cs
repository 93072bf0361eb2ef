/*
 * Loads prefabs and ScriptableObject assets from Resources by path and caches each result in a
 * dictionary keyed by the exact path, so later lookups skip the load. Accessors on ObjectsRoot and
 * UiRoot, along with the static asset properties, name the paths and call the generic loaders.
 */
using System;
using System.Collections.Generic;
using RayTrace.GUI;
using UnityEngine;

public static class ResourceManager
{
    private static readonly Dictionary<string, UnityEngine.Object> Prefabs = new Dictionary<string, UnityEngine.Object>(StringComparer.Ordinal);
    private static readonly Dictionary<string, ScriptableObject> Scriptables = new Dictionary<string, ScriptableObject>(StringComparer.Ordinal);

    public class ObjectsRoot
    {
        public RayDestroyFx LaserDestroy { get { return Prefab<RayDestroyFx>("Fx/LaserDestroy"); } }
        public DeintersectorFx2 DeintersectorFx { get { return Prefab<DeintersectorFx2>("Fx/LaserDeintersect"); } }
        public Transform Laser { get { return Prefab<Transform>("Objects/LaserNew"); } }
        
        readonly string[] _paths =
        {
            "Objects/Mirror",
            "Objects/Deintersector"
        };

        /// <summary>
        /// The enum's integer value indexes _paths, so its order must match the array, and values
        /// outside it throw.
        /// </summary>
        public GridElement UserElement(EffectorTypeEnum e)
        {
            int index = (int)e;
            return Prefab<GridElement>(_paths[index]);
        }
    }

    public class UiRoot
    {
        public GameObject RateUs { get { return Prefab<GameObject>("UI/Popups/RateUs"); } }
        public Transform UiMirror { get { return Prefab<Transform>("UI/UiMirror"); } }
        public DraggingView DragView { get { return Prefab<DraggingView>("UI/DragView"); } }
        public QuitWindow QuitWindow { get { return Prefab<QuitWindow>("UI/Popups/QuitWindow"); } }
    }

    public static ObjectsRoot Objects = new ObjectsRoot();
    public static UiRoot UI = new UiRoot();

    public static Toolbox Toolbox { get { return Scriptable<Toolbox>("Toolbox"); } }
    public static StaticLevelData StaticLevelData { get { return Scriptable<StaticLevelData>("StaticLevelData"); } }
    public static RaySettings RayRecipes { get { return Scriptable<RaySettings>("RayRecipes"); } }

    public static T Scriptable<T>(string path, HideFlags h = HideFlags.None) where T : ScriptableObject
    {
        ScriptableObject res;

        if (Scriptables.TryGetValue(path, out res))
        {
            return (T)res;
        }

        // Stored before hideFlags is set, and the flags passed in apply only on the first load of
        // a path; later calls return the cached asset unchanged.
        T loaded = (T)(Scriptables[path] = Resources.Load<T>(path));
        loaded.hideFlags = h;
        return loaded;
    }

    public static T Prefab<T>(string path) where T : UnityEngine.Object
    {
        UnityEngine.Object res;

        if (Prefabs.TryGetValue(path, out res))
        {
            return (T)res;
        }

        // A path that loads nothing is cached as null and returned as null on later calls without
        // another load.
        T loaded = Resources.Load<T>(path);
        return (T)(Prefabs[path] = loaded);
    }
}
