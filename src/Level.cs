/*
 * Sets up and runs one loaded level. Init resets time scale and screen sleep, makes this the
 * current level so Level.Instance resolves, builds a fresh Grid and RayManager, and starts the
 * intro animation through the scene's ObjectEnabler. Awake calls Init only when a GameCore exists.
 * Rays advance in FixedUpdate unless paused, and EndLevel records progress, raises OnLevelPassed
 * and shows the level-end menu.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

public class Level : MonoBehaviour
{
    public Grid Grid;

    [NonSerialized]
    public LevelSettings Settings;

    [HideInInspector]
    public GameInput GameInput;

    [HideInInspector]
    public MirrorsManager MirrorsManager;

    public RayManager RayManager;

    public GuiManager RootGui => GameCore.Instance.GuiManager;

    public bool PerLevelMode => GameCore.PerLevelMode;

    /// <summary>
    /// Time is slowed to 0.001 rather than stopped, and FixedUpdate also skips ray ticks while the
    /// flag is set.
    /// </summary>
    public bool PauseAndBlur
    {
        set
        {
            _paused = value;
            Time.timeScale = value ? .001f : 1f;
            GameInput.CameraStuff.Blur = value;
        }
    }

    public void Init()
    {
        Time.timeScale = 1f;
        RootGui.GameMenu.SetActive(true);
        Settings = RayTrace.GUI.Toolbox.Instance.LevelSettings;
        Screen.sleepTimeout = Settings.ScreenSleepsAfterSeconds;

        GameCore.Instance.GuiManager.Init();

        // Must come before anything that uses Level.Instance, which reads this field.
        GameCore.Instance.CurrentLevel = this;
        
        Grid = new Grid();

        RayManager = new RayManager();
        RayManager.Init();

        MirrorsManager = FindObjectOfType<MirrorsManager>();

        InOut = true;

        // The game menu is enabled at the top of Init and then hidden here for tutorial levels.
        GameCore.Instance.GuiManager.GameMenu.SetActive(!IsTutorial);

    }

    void OnDrawGizmos()
    {
        if (Grid == null) return;

        foreach (var v in Grid.Tiles)
        {
            v.Value.Draw();
        }
    }

    bool _paused;

    [FormerlySerializedAs("IsTutor")]
    public bool IsTutorial;

    public bool InOut
    {
        set
        {
            var enabler = FindObjectOfType<ObjectEnabler>();
            if (!enabler)
            {
                Debug.Log("No enabler found");
                return;
            }
            enabler.InOut = value;
        }
    }
    
	public static Level Instance => GameCore.Instance.CurrentLevel;

    /// <summary>
    /// Only free tiles, those with a floor slot and no occupants, accept a mirror; the placed
    /// element's GameObject is added to the tile directly.
    /// </summary>
    public void PlaceMirror(Vector3 worldPos)
    {
        var tile = Grid.Tiles[worldPos];
        if (tile.State != Tile.StateEnum.Free)
            return;

        var el = MirrorsManager.PlaceUserElement(tile.Pos);
        if (!el)
            return;

        tile.Values.Add(el.gameObject);
    }

    void Awake()
    {
        if (!GameCore.Instance)
            return;
        
        Init();
    }

    void Start()
    {
        GameInput = gameObject.GetOrAddComponent<GameInput>().Init();

        // Passes the first root object of this scene that carries a LevelHint, or null when none
        // does.
        GameCore.Instance.GuiManager.HintPanel.Init(gameObject.scene.GetRootGameObjects().Select(g => g.GetComponent<LevelHint>()).FirstOrDefault(h => h));
    }
    
    void FixedUpdate()
    {
        if (_paused)
            return;
        
        RayManager.Tick();
    }

    public void LoadNext(float delay)
    {
        StartCoroutine(Extensions.DelayedAction(delay, () => { GameCore.Instance.LevelLoader.LoadNext(); }));
    }

    public void EndLevel()
    {
        // In per-level mode no progress is saved, but OnLevelPassed still fires.
        if (!GameCore.PerLevelMode)
            GameCore.Instance.PlayerState.PassCurrentLevel();

        GameCore.Instance.OnLevelPassed.Invoke();

        GameCore.Instance.GuiManager.SetMenuState(GuiManager.StateEnum.LevelEnd);
    }
}
