/*
 * Keeps one persistent object that owns the level loader, player state, social manager and GUI
 * references, reachable through the static Instance. Awake resolves the singleton first. It then
 * wires the level-passed listeners, starts the intro unless a single level is being run, creates
 * player and social state, and scales the touch drag threshold to screen density. Every frame it
 * lets the social manager run actions it postponed. PlayerPrefsHelper stores flags as 0/1 ints,
 * and ids as strings, in PlayerPrefs.
 */
using System;
using RayTrace;
using RayTrace.GUI;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[DisallowMultipleComponent]
public class GameCore : MonoBehaviour
{
    public static class PlayerPrefsHelper
    {
        /// <summary>
        /// Bool flags read false when their key was never written, since GetInt then returns 0.
        /// </summary>
        public static bool LoginDisabled
        {
            get => PlayerPrefs.GetInt("LoginDisabled") == 1;
            set => PlayerPrefs.SetInt("LoginDisabled", value ? 1 : 0);
        }

        public static bool SoundOff
        {
            get => PlayerPrefs.GetInt("SoundOff") == 1;
            set => PlayerPrefs.SetInt("SoundOff", value ? 1 : 0);
        }

        public static string LastLevelId
        {
            get => PlayerPrefs.GetString("LastLevelId");
            set => PlayerPrefs.SetString("LastLevelId", value);
        }

        public static string LastHintLevel
        {
            get => PlayerPrefs.GetString("LastHintLevel");
            set => PlayerPrefs.SetString("LastHintLevel", value);
        }

        public static bool DontAskToRate
        {
            get => PlayerPrefs.GetInt("AlreadyRated") == 1;
            set => PlayerPrefs.SetInt("AlreadyRated", value ? 1 : 0);
        }
    }

    [SerializeField] EventSystem _eventSystem;

    public static GameCore Instance { get; private set; }

    public GuiManager GuiManager;
    public SocialManager SocialManager;
    public SocialCallback SocialCallback;

    [NonSerialized]
    public LevelLoader LevelLoader;
    [NonSerialized]
    public Level CurrentLevel;
    [NonSerialized]
    public PlayerState PlayerState;
    public bool Authenticated => Instance.SocialManager.Authenticated;

    /// <summary>
    /// Static, so it can be set before any GameCore exists; when true, Awake skips the intro and
    /// Level.EndLevel skips recording progress.
    /// </summary>
    public static bool PerLevelMode;

    public UnityEvent OnLevelPassed = new UnityEvent();

    [SerializeField]
    RepeatedEvent _saveToCloud = new RepeatedEvent();

    public UnityEvent OnNewHintUsed = new UnityEvent();

	private void Awake()
    {
        InitSingleton();
        // A duplicate goes with its GameObject and does nothing more.
        if (Instance != this)
        {
            enabled = false;
            return;
        }
        
        LevelLoader = GetComponent<LevelLoader>();

        // On every pass these run in this order: the cloud-save counter first, then analytics.
        OnLevelPassed.AddListener(_saveToCloud.Inc);
        OnLevelPassed.AddListener(TrackLevelPassed);

        if (!PerLevelMode)
            LevelLoader.LoadIntro();

        PlayerState = new PlayerState();
        // Replaces whatever SocialManager was assigned in the inspector.
        SocialManager = new SocialManager();

        StaticLevelData.Instance.ValidateLastLevel();

        AdjustDpi();
    }

    void Update()
    {
        SocialManager.ExecutePostponedActions();
    }

    /// <summary>
    /// Lets code that is not a MonoBehaviour run a coroutine on this object, for as long as this
    /// object stays active.
    /// </summary>
    public void Schedule(System.Collections.IEnumerator coroutine)
    {
        StartCoroutine(coroutine);
    }

    void TrackLevelPassed()
    {
        // Uses the level's serialized name when a LevelScene is loaded, otherwise the name of the
        // scene that holds CurrentScene.
        var level = LevelLoader.CurrentLevel != null ? LevelLoader.CurrentLevel.SerializedName : LevelLoader.CurrentScene.gameObject.scene.name;

        Analytics.CustomEvent(AnalyticsHelper.LevelPassed, new System.Collections.Generic.Dictionary<string, object>
        {
            { "Level", level }
        });
    }

    void AdjustDpi()
    {
        var config = RayTrace.GUI.Toolbox.Instance;
        // Screen.dpi is 0 when unknown, so below 1 the base threshold is kept. Otherwise the
        // threshold scales with density and rounds up: 320 dpi against a 160 reference with
        // threshold 5 gives 10 pixels.
        _eventSystem.pixelDragThreshold = Screen.dpi < 1f ? config.EditorWindowPixelDragThreshold: Mathf.CeilToInt(Screen.dpi / config.EditorWindowDpi * config.EditorWindowPixelDragThreshold);
    }

    void InitSingleton()
    {
        // The first GameCore wins; any later copy destroys its whole GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }
}
