/*
 * Registers every scene of the build with SceneManager.AddScene, each under its build index with a
 * builder that creates the scene's objects and wires their fields, buttons and events in code.
 * Main, at index 0, builds GameCore with its LevelLoader, the camera rig and the canvas UI that
 * GuiManager drives. Intro offers a Play button. The tutorial and every level from StaticLevelData
 * share BuildLevel and differ only in the tutorial flag. Host.Child, Host.Button and Host.Text
 * make named children and controls, and Host.Set takes JSON keyed by field names, with Host.Ref
 * giving the value for an object reference.
 */
using System.Linq;
using RayTrace.GUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scenes, as the editor would hold them: each builder makes a scene's objects and fills their fields.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Number of level slots built in the choose-levels panel; GuiManager fills slots in level
    /// order and hides the rest, so levels past the sixth get no slot.
    /// </summary>
    public const int LevelSlotCount = 6;

    /// <summary>
    /// Adds every scene of the build, and turns the starters on once a scene has loaded, as their animation does.
    /// </summary>
    public static void Add()
    {
        SceneManager.AddScene(0, "Main", BuildMain);
        SceneManager.AddScene(1, "Intro", BuildIntro);
        SceneManager.AddScene(2, "Tutorial", () => BuildLevel(true));
        // Each level of every group is registered at its own BuildIndex with the same non-tutorial
        // builder, so every level scene is built alike.
        var levels = ResourceManager.StaticLevelData.LevelGroups.SelectMany(g => g.Levels);
        foreach (var level in levels)
        {
            SceneManager.AddScene(level.BuildIndex, level.PathId, () => BuildLevel(false));
        }
        // Runs for every scene loaded after Add. Starters on inactive objects are missed, because
        // GetComponentsInChildren is called without includeInactive.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            foreach (var starter in scene.GetRootGameObjects().SelectMany(g => g.GetComponentsInChildren<RayStarter>()))
            {
                starter.On = true;
            }
        };
    }

    public static void BuildMain()
    {
        // First, so that it keeps what the others log as they wake.
        new GameObject("RaytraceLogger").AddComponent<RaytraceLogger>();
        var core = new GameObject("GameCore");
        var gameCore = core.AddComponent<GameCore>();
        var loader = core.AddComponent<LevelLoader>();
        gameCore.SocialCallback = core.AddComponent<SocialCallback>();
        var eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
        // Fills GameCore's _eventSystem field with the EventSystem just made; the text is a JSON
        // object whose value comes from Host.Ref.
        Host.Set(gameCore, "{\"_eventSystem\":" + Host.Ref(eventSystem) + "}");

        // The MainCamera tag lets main-camera lookups such as Camera.main find this object.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 10, -10);
        // Looks back at the origin: forward becomes -(0, 10, -10) = (0, -10, 10), pitched 45
        // degrees down toward +z.
        camera.transform.forward = -camera.transform.position;
        var stuff = camera.AddComponent<CameraStuff>();
        stuff.GameCamera = camera.AddComponent<Camera>();
        stuff.Raycaster = camera.AddComponent<PhysicsRaycaster>();
        // The two projector cameras are children of the main camera, so they move with it.
        stuff.LightProjector = Host.Child(camera, "LightProjector").AddComponent<Camera>();
        stuff.ShadowProjector = Host.Child(camera, "ShadowProjector").AddComponent<Camera>();
        var listener = camera.AddComponent<AudioListener>();

        var canvas = new GameObject("Canvas");
        var gui = gameCore.GuiManager = canvas.AddComponent<GuiManager>();
        // The game menu and the state panels stay hidden until a level loads.
        gui.GameMenu = Host.Child(canvas, "GameMenu");
        gui.GameMenu.SetActive(false);
        Host.Button(gui.GameMenu, "Restart", loader.Restart);
        // Levels switches the GUI to the ChooseLevels state, which also refills the level slots.
        Host.Button(gui.GameMenu, "Levels", () => gui.SetMenuState(GuiManager.StateEnum.ChooseLevels));

        var blur = Host.Child(canvas, "Blur");
        gui.BlurEffect = blur.AddComponent<BlurEffect>();
        gui.BlurEffect.Animator = blur.AddComponent<Animator>();
        gui.BlurEffect.Animator.States = new[] { "OUT", "IN" };

        gui.Mirrors = Host.Child(canvas, "Mirrors");
        // EffectorCountView.Init puts each toolbar toggle into this ToggleGroup.
        gui.Mirrors.AddComponent<ToggleGroup>();

        // Under the game's state panel, so the hint timer restarts its countdown on each level.
        var gamePanel = Host.Child(canvas, "GamePanel");
        var hintPanel = Host.Child(gamePanel, "HintPanel");
        hintPanel.SetActive(false);
        gui.HintPanel = hintPanel.AddComponent<HintPanel>();
        // HintTimer sits on the same hidden HintPanel object and gets the two hint buttons, the
        // countdown image, and the timer root with its text.
        var timer = gui.HintPanel.HintTimer = hintPanel.AddComponent<HintTimer>();
        timer.HintBtn0 = Host.Button(hintPanel, "ShowHint", gui.HintPanel.ShowHint);
        timer.HintBtn1 = Host.Button(hintPanel, "NextHint", gui.HintPanel.NextHint);
        timer.CountdownTimer = Host.Child(hintPanel, "Countdown").AddComponent<Image>();
        timer.Root = Host.Child(hintPanel, "Timer");
        timer._timerText = Host.Text(timer.Root, "Text");

        gui.BoxUnlocked = Popup<BoxUnlockedPopup>(canvas, "BoxUnlocked");
        gui.BoxUnlocked.BoxNumber = Host.Text(gui.BoxUnlocked.gameObject, "BoxNumber");
        // LevelLoader, not GuiManager, owns this popup; its LevelsLeft text is wired next.
        loader.NextBoxLockedPopup = Popup<CheatNextBoxPopup>(canvas, "NextBoxLocked");
        loader.NextBoxLockedPopup.LevelsLeft = Host.Text(loader.NextBoxLockedPopup.gameObject, "LevelsLeft");

        var levelEnd = Host.Child(canvas, "LevelEndPanel");
        Host.Button(levelEnd, "Next", loader.Next);
        var chooseLevels = Host.Child(canvas, "ChooseLevelsPanel");
        // The order must match StateEnum, since GuiManager.State shows the panel whose index
        // equals the value. ChooseLevels is 2, so it shows chooseLevels and hides the other two.
        gui.StatePanels = new[] { gamePanel, levelEnd, chooseLevels };
        // All state panels start hidden; GuiManager.Init later shows the Game panel.
        foreach (var panel in gui.StatePanels)
        {
            panel.SetActive(false);
        }
        // Makes slots Slot0 to Slot5 under the choose-levels panel.
        gui.LevelSlots = Enumerable.Range(0, LevelSlotCount).Select(i => LevelSlot(chooseLevels, i)).ToArray();

        var tracker = new GameObject("ProgressTracker").AddComponent<ProgressTracker>();
        // CheckConditions runs each time the LevelsPassed counter raises OnCountReached.
        tracker.LevelsPassed.OnCountReached.AddListener(tracker.CheckConditions);

        var sound = new GameObject("Sound").AddComponent<SoundCallback>();
        sound.Toggle = Host.Child(sound.gameObject, "Toggle").AddComponent<Toggle>();
        // The sound toggle works on the same AudioListener that sits on the main camera.
        sound.AudioListener = listener;
    }

    /// <summary>
    /// A hidden window with its Close button.
    /// </summary>
    static T Popup<T>(GameObject canvas, string name) where T : WindowBase
    {
        // The window object is deactivated before the component goes on it, and its Close child
        // button calls that component's Close.
        var go = Host.Child(canvas, name);
        go.SetActive(false);
        var popup = go.AddComponent<T>();
        Host.Button(go, "Close", popup.Close);
        return popup;
    }

    static LevelSlotView LevelSlot(GameObject parent, int index)
    {
        var go = Host.Child(parent, "Slot" + index);
        var slot = go.AddComponent<LevelSlotView>();
        slot.Texts = new[] { Host.Text(go, "Number") };
        var current = Host.Child(go, "Current");
        var complete = Host.Child(go, "Complete");
        // The slot's bool events switch its Current and Complete markers on and off directly
        // through SetActive; a click on the slot calls Load.
        slot.CurrentLevel.AddListener(current.SetActive);
        slot.LevelComplete.AddListener(complete.SetActive);
        go.AddComponent<Button>().onClick.AddListener(slot.Load);
        return slot;
    }

    public static void BuildIntro()
    {
        var intro = new GameObject("Intro");
        intro.AddComponent<SceneCallback>();
        // GameCore.Instance is read only when Play is clicked, so the GameCore built by the Main
        // builder is the one asked to load the current level.
        var play = Host.Button(intro, "Play", () => GameCore.Instance.LevelLoader.LoadCurrent());
        var label = Host.Text(play.gameObject, "Text");
        label.text = "Play";
        // The label's text is set to Play, and the localisation component gets its _localeText
        // through JSON.
        Host.Set(label.gameObject.AddComponent<SimpleTextLocalisation>(), "{\"_localeText\":\"Играть\"}");
    }

    /// <summary>
    /// A 5x5 board round the origin, a red starter at (-3, 0.5, 0) facing +x, a red receiver on (0, 0.5, 2): a mirror
    /// on (0, 0) solves it. The toolbar offers one mirror and one deintersector. A Pause toggle, and a Skip button in the
    /// tutorial or a ForceNext one in the levels.
    /// </summary>
    public static void BuildLevel(bool tutorial)
    {
        var level = new GameObject("Level");
        var levelComponent = level.AddComponent<Level>();
        levelComponent.IsTutorial = tutorial;
        level.AddComponent<SceneCallback>();
        level.AddComponent<ObjectEnabler>();
        level.AddComponent<EnableCameraDrag>();
        // The Pause toggle's state is written straight into Level.PauseAndBlur on every change.
        Host.Child(level, "Pause").AddComponent<Toggle>().onValueChanged.AddListener(on => levelComponent.PauseAndBlur = on);
        var callback = level.AddComponent<LevelEndCallback>();
        // The tutorial gets a Skip button and other levels a ForceNext button; both call the
        // LevelEndCallback on the same object.
        if (tutorial)
        {
            Host.Button(level, "Skip", callback.SkipTutorial);
        }
        else
        {
            Host.Button(level, "ForceNext", callback.ForceNext);
        }

        var manager = new GameObject("MirrorsManager").AddComponent<MirrorsManager>();
        // Two effector entries, Type 0 and Type 1, each with a _count of 1, set through JSON on
        // the manager's Effectors list.
        Host.Set(manager, "{\"Effectors\":[{\"Type\":0,\"_count\":1},{\"Type\":1,\"_count\":1}]}");

        // x and z each run from -2 to 2, giving 25 FloorSlots one unit apart and centred on the
        // origin.
        for (int x = -2; x <= 2; x++)
        {
            for (int z = -2; z <= 2; z++)
            {
                var slot = new GameObject("FloorSlot");
                slot.transform.position = new Vector3(x, 0, z);
                slot.AddComponent<FloorSlot>();
            }
        }

        Receiver(new Vector3(0, 0.5f, 2), RayColor.Red);
        // At x = -3 the starter stands one unit off the board's edge, and facing +x its ray runs
        // along z = 0 across the board.
        Starter(new Vector3(-3, 0.5f, 0), Vector3.right, RayColor.Red);

        var hint = new GameObject("LevelHint");
        hint.AddComponent<Animator>().States = new[] { "IN", "OUT", "Switch" };
        hint.AddComponent<TimerInvoker>();
        hint.AddComponent<LevelHint>();
        Host.Child(hint, "Hint1");
        Host.Child(hint, "Hint2");
    }

    public static Receiver Receiver(Vector3 position, RayColor color)
    {
        // Receivers go on the RayEffectors layer and carry a BoxCollider.
        var go = new GameObject("Receiver") { layer = LayerMask.NameToLayer("RayEffectors") };
        go.transform.position = position;
        go.AddComponent<BoxCollider>();
        var view = Host.Child(go, "View");
        Host.Child(view, "ReceiveFXWhite").AddComponent<ParticleSystem>();
        // The wrong-colour effect child starts hidden, while the white receive particles are
        // active from the start.
        Host.Child(view, "WrongColorFX").SetActive(false);
        var renderer = view.AddComponent<MeshRenderer>();
        var receiver = go.AddComponent<Receiver>();
        receiver.RayColor = color;
        // The Receiver's private _renderer is the MeshRenderer on the View child, not one on the
        // receiver's own object.
        Host.Set(receiver, "{\"_renderer\":" + Host.Ref(renderer) + "}");
        return receiver;
    }

    public static RayStarter Starter(Vector3 position, Vector3 direction, RayColor color)
    {
        var go = new GameObject("RayStarter");
        go.transform.position = position;
        go.transform.forward = direction;
        var starter = go.AddComponent<RayStarter>();
        starter.Color = color;
        return starter;
    }
}
