/*
 * Builds the headless scene's root objects, hands them to a new ApplicationEntryPoint and drives
 * StandIn's simulated player loop from typed commands. Start resets the engine, builds the scene,
 * runs three simulated seconds and returns the drained log. Run turns one command into a StandIn
 * input call, then runs frames for CommandSeconds, for the number given to wait, or for none with
 * show. It returns the log followed by any shown screen. Output drains the log, so each call
 * returns only what was logged since the call before it.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;

/// <summary>
/// Does Unity's part: builds the scene's root objects as the game's scene holds them, runs the
/// player loop and turns typed commands into input.
/// </summary>
public static class Host
{
    /// <summary>Simulated seconds run after each command.</summary>
    public const float CommandSeconds = 1f;

    /// <summary>
    /// Set at the end of BuildScene, once every field of the entry point has been filled.
    /// </summary>
    public static ApplicationEntryPoint EntryPoint { get; private set; }

    /// <summary>
    /// Clears the engine, builds the scene and runs it until the start-up has had time to finish.
    /// Returns what the game logged.
    /// </summary>
    public static string Start()
    {
        StandIn.Reset();
        BuildScene();
        // Start-up gets three simulated seconds, three times the one second that follows each
        // command.
        StandIn.Run(3f);
        // Nothing is shown here, so the result is just the log drained so far.
        return Output(string.Empty);
    }

    public static void BuildScene()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // The camera sits over the canvases' centre (540, 960), 10 units in front of them along z.
        camera.transform.position = new Vector3(540f, 960f, -10f);

        new GameObject("EventSystem").AddComponent<EventSystem>();

        GameObject screens = Canvas("ScreenCanvas");
        GameObject hud = Canvas("HUDCanvas");
        GameObject windows = Canvas("WindowCanvas");
        GameObject transitions = Canvas("TransitionCanvas");

        GameObject sticker = new GameObject("Sticker");
        sticker.transform.position = new Vector3(540f, 1100f, 0f);
        sticker.AddComponent<SpriteRenderer>();
        sticker.AddComponent<Animator>();
        TintedSprite tintedSprite = sticker.AddComponent<TintedSprite>();
        // The sticker is built inactive, and only its TintedSprite component is passed on to the
        // entry point.
        sticker.SetActive(false);

        GameObject canvasCollider = new GameObject("CanvasCollider");
        canvasCollider.tag = "Canvas";
        canvasCollider.transform.position = new Vector3(540f, 1100f, 10f);
        // The collider tagged "Canvas" lies under the sticker at (540, 1100), 10 units deeper, and
        // covers 900 by 900.
        canvasCollider.AddComponent<BoxCollider>().size = new Vector3(900f, 900f, 1f);

        GameObject gestures = new GameObject("Gestures");
        GestureComponent gestureComponent = gestures.AddComponent<GestureComponent>();
        // While the object is inactive, Unity does not call GestureComponent's Update, so no
        // swipes are raised.
        gestures.SetActive(false);

        ParticleGun paintGun = Prefab("Scene/ParticleGun", null).GetComponent<ParticleGun>();
        // The ParticleGun copy has no parent, while the debug console goes under the window
        // canvas.
        GameObject console = Prefab("Scene/DebugConsole", windows.transform);

        GameObject music = new GameObject("Music");
        MusicAudioSource musicSource = music.AddComponent<MusicAudioSource>();
        // The RequireComponent attribute on MusicAudioSource makes AddComponent add an
        // AudioLowPassFilter too; it is found here and switched off.
        music.GetComponent<AudioLowPassFilter>().enabled = false;
        GameObject sfx = new GameObject("SFX");
        SFXAudioSource sfxSource = sfx.AddComponent<SFXAudioSource>();

        GameObject plugins = new GameObject("Plugins");
        PluginContainer pluginContainer = plugins.AddComponent<PluginContainer>();
        pluginContainer.argo = plugins.AddComponent<Argo>();
        pluginContainer.fbObj = plugins.AddComponent<FacebookObject>();
        plugins.AddComponent<FirebaseManager>();

        new GameObject("WebAssetLoader").AddComponent<WebAssetLoader>();

        GameObject app = new GameObject("Application");
        ApplicationEntryPoint entryPoint = app.AddComponent<ApplicationEntryPoint>();
        entryPoint.screenParent = screens;
        entryPoint.screenViewsPath = "Screens";
        entryPoint.windowParent = windows;
        entryPoint.windowViewsPath = "Windows";
        entryPoint.HUDParent = hud;
        entryPoint.HUDViewsPath = "HUD";
        entryPoint.transitionParent = transitions;
        entryPoint.transitionViewsPath = "Transitions";
        entryPoint.particleGun = paintGun;
        entryPoint.silhouwhatSprite = tintedSprite;
        entryPoint.gestureComponent = gestureComponent;
        entryPoint.console = console;
        entryPoint.mixer = new AudioMixer();
        entryPoint.musicSource = musicSource;
        entryPoint.sfxSource = sfxSource;
        entryPoint.pluginContainer = pluginContainer;
        EntryPoint = entryPoint;
    }

    /// <summary>
    /// Runs one command, then frames for a short simulated while, and returns what the game logged
    /// (and, for show, the screen).
    /// </summary>
    public static string Run(string line)
    {
        // Splitting on spaces and dropping empty entries turns "  tap   Button " into ["tap",
        // "Button"].
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            // A blank line runs no frames and logs nothing.
            return string.Empty;
        }

        string shown = string.Empty;
        float seconds = CommandSeconds;
        switch (words[0])
        {
            case "tap":
            case "down":
                // Tap and down need an object name; a missing name or an unknown object returns a
                // message before any frames run.
                GameObject target = words.Length > 1 ? StandIn.Find(words[1]) : null;
                if (target == null)
                {
                    return "no such object: " + (words.Length > 1 ? words[1] : string.Empty) + "\n";
                }
                if (words[0] == "tap") StandIn.Tap(target); else StandIn.Down(target);
                break;
            case "move":
                // A missing coordinate counts as 0, so "move 10" moves to (10, 0).
                StandIn.Move(Number(words, 1), Number(words, 2));
                break;
            case "up":
                StandIn.Up();
                break;
            case "click":
                StandIn.Click(Number(words, 1), Number(words, 2));
                break;
            case "swipe":
                string direction = words.Length > 1 ? words[1] : string.Empty;
                // Each direction moves 400 units along one axis, so "swipe up" gives (0, 400) and
                // an unknown direction gives (0, 0).
                float dx = direction == "left" ? -400f : direction == "right" ? 400f : 0f;
                float dy = direction == "down" ? -400f : direction == "up" ? 400f : 0f;
                StandIn.Swipe(dx, dy);
                break;
            case "key":
                // Escape is the only mapped key; any other key is ignored, but frames still run.
                if (words.Length > 1 && words[1] == "escape")
                {
                    StandIn.Key(KeyCode.Escape);
                }
                break;
            case "wait":
                // A wait without a number runs zero seconds.
                seconds = Number(words, 1);
                break;
            case "show":
                // Show runs no frames, and its screen is appended after the log.
                seconds = 0f;
                shown = StandIn.Show();
                break;
            case "quit":
                StandIn.Quit();
                // Quit returns at once, without running the usual frames.
                return Output(string.Empty);
            default:
                // An unknown command returns before any frames run.
                return "unknown command: " + words[0] + "\n";
        }

        StandIn.Run(seconds);
        return Output(shown);
    }

    private static string Output(string shown)
    {
        // The log is drained so that the next call does not return the same lines again.
        string log = StandIn.DrainLog();
        return log + shown;
    }

    private static float Number(string[] words, int index)
    {
        // The invariant culture makes "0.5" parse the same in any locale; text that is not a
        // number makes float.Parse throw a FormatException.
        return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : 0f;
    }

    private static GameObject Canvas(string name)
    {
        GameObject canvas = new GameObject(name);
        canvas.AddComponent<Canvas>();
        canvas.transform.position = new Vector3(540f, 960f, 0f);
        return canvas;
    }

    private static GameObject Prefab(string path, Transform parent)
    {
        GameObject copy = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path), parent);
        // Instantiate appends "(Clone)" to the name, so it is removed and the copy keeps the
        // prefab's own name, such as "DebugConsole".
        copy.name = copy.name.Replace("(Clone)", string.Empty);
        return copy;
    }
}
