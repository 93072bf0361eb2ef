/*
 * Holds tunable game settings as a ScriptableObject asset and exposes one instance, loaded through
 * ResourceManager on first access.
 */
using UnityEngine;

namespace RayTrace.GUI
{
    [CreateAssetMenu]
    public class Toolbox : ScriptableObject
    {
        public SystemLanguage DebugLanguage;

        private static Toolbox _instance;

        public bool DebugEndPoints;
        public LevelSettings LevelSettings;
        public int HintTimeoutSeconds;
        public float DelayToNext = 0.03f;
        public float StrictBoundsDelta = 2.0f;
        public Vector2 ZoomMinMax = new Vector2(5, 20);
        public Vector2 ZoomElasticDelta = new Vector2(5, 5);
        public int EditorWindowDpi = 120;
        public int EditorWindowPixelDragThreshold = 15;
        public float MainMenuInactiveTime = 5;

        public static Toolbox Instance
        {
            get
            {
                // Unity's object test also treats a destroyed asset as missing, so it is fetched
                // again through ResourceManager's cache.
                if (!_instance)
                {
                    return _instance = ResourceManager.Toolbox;
                }

                return _instance;
            }
        }
    }
}
