// Runs the game without the engine: does the engine's part that the scene files would, building the
// three scenes in code with the inspector values that the scripts look up, and stands in for the
// player's screen, mouse, keys and phone with commands read from standard input, one a line.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Each scene method builds, with Make, the objects that a scene file would hold and then sets the
/// fields their scripts read. Do turns one input line into engine input and, for most commands, one
/// frame.
/// </summary>
public static class Program {
    static readonly Font bigFont = new Font("bigFont"), smallFont = new Font("smallFont");

    /// <summary>
    /// Launch runs before the first line is read. The loop checks Engine.quit before each read, so
    /// once a frame calls Application.Quit no further line is run.
    /// </summary>
    public static void Main() {
        Launch();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) Do(line);
    }

    /// <summary>Registers the scenes, creates the KongregateAPI object and loads Menu at 800x480.</summary>
    public static void Launch() {
        // Reset comes first so that a repeated Launch starts with no objects, coroutines or axes
        // left from an earlier run; the scene entries below are simply overwritten.
        Engine.Reset();
        Engine.scenes["Menu"] = MenuScene;
        Engine.scenes["RandomLevel"] = RandomLevelScene;
        Engine.scenes["Calibrate"] = CalibrateScene;
        Screen.SetResolution(800, 480, false);
        // Engine.Load destroys every object whose root is not marked to keep, so this object
        // outlives scene changes only if its own code marks it.
        new GameObject("KongregateAPI").AddComponent(typeof(Kongregate));
        // Going through Do runs one frame after the load, so Start and the first Update and OnGUI
        // have run before the first command is read.
        Do("load Menu");
    }

    public static void Do(string line) {
        // The line is split on single spaces. Two spaces in a row give an empty token that fails
        // to parse, and a missing token throws an index error; the catch prints either one and the
        // loop goes on.
        var a = line.Split(' ');
        try {
            switch (a[0]) {
                case "screen": Screen.SetResolution(int.Parse(a[1]), int.Parse(a[2]), Screen.fullScreen); break;
                // Loads at once rather than at the end of a frame, then runs one frame so that the
                // new scene's Start methods run.
                case "load": Engine.Load(a[1]); Engine.Frame(); break;
                case "frames": for (int i = int.Parse(a[1]); i > 0 && !Engine.quit; i--) Engine.Frame(); break;
                // Only moves the pointer and runs no frame; the position stays until the next
                // mouse or click line.
                case "mouse": Engine.mouse = new Vector3(Number(a[1]), Number(a[2]), 0); break;
                // Engine.Frame clears click at its end, so the button reads as down for exactly
                // this frame. For example, "click 400 240" presses the centre of the default
                // 800x480 screen.
                case "click": Engine.mouse = new Vector3(Number(a[1]), Number(a[2]), 0); Engine.click = true; Engine.Frame(); break;
                // Enum.Parse is case-sensitive here, so "key Escape" works and "key escape" is
                // reported as an error.
                case "key": Engine.key = Enum.Parse<KeyCode>(a[1]); Engine.Frame(); break;
                case "touch":
                    Engine.touches = new[] { new Touch { position = new Vector2(Number(a[1]), Number(a[2])), phase = Enum.Parse<TouchPhase>(a[3]) } };
                    Engine.Frame();
                    break;
                case "axis": Engine.axes[a[1]] = Number(a[2]); break;
                case "tilt": Engine.tilt = new Vector3(Number(a[1]), Number(a[2]), 0); break;
                // Substring keeps everything after "type ", spaces included, which Split would
                // have broken apart; a bare "type" throws and is reported.
                case "type": Engine.typed = line.Substring(5); Engine.Frame(); break;
                // GameObject.Find skips inactive objects, so naming one gives a null reference
                // that the catch reports. The optional argument is one word, passed as a string.
                case "message": GameObject.Find(a[1]).SendMessage(a[2], a.Length > 3 ? a[3] : null); break;
                case "show": Show(); break;
                // List.Find, unlike GameObject.Find, also finds inactive objects. The name is
                // everything after "where ", so "where Main Camera" works.
                case "where": Where(Engine.objects.Find(g => g.name == line.Substring(6))); break;
                case "prefs":
                    // Save writes only when something has changed, so calling it first flushes
                    // pending changes before the file is printed.
                    PlayerPrefs.Save();
                    if (File.Exists(PlayerPrefs.path)) Console.Write(File.ReadAllText(PlayerPrefs.path));
                    break;
                default: Console.WriteLine("unknown command: " + line); break;
            }
        } catch (Exception e) {
            Console.WriteLine($"cannot do '{line}': {e.Message}");
        }
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Engine.drawn holds only the last frame's OnGUI output, because each frame clears it before
    /// the OnGUI calls. Disabled components and inactive objects are left out.
    /// </summary>
    static void Show() {
        Console.WriteLine($"Screen {Screen.width}x{Screen.height} fullScreen {Screen.fullScreen}");
        Engine.drawn.ForEach(Console.WriteLine);
        foreach (var g in Engine.objects) {
            if (!g.activeInHierarchy) continue;
            var text = g.GetComponent<GUIText>();
            var texture = g.GetComponent<GUITexture>();
            if (text != null && text.enabled) Console.WriteLine($"GUIText {g.name} \"{text.text}\" offset {text.pixelOffset} font {text.font?.name}");
            if (texture != null && texture.enabled) Console.WriteLine($"GUITexture {g.name} {texture.texture?.name} {texture.GetScreenRect()}");
        }
    }

    static void Where(GameObject g) {
        // Prints "none" for an object without a Renderer. The pixel part is empty when no active
        // object tagged MainCamera has a Camera.
        var colour = g.GetComponent<Renderer>()?.material.color.ToString() ?? "none";
        Console.WriteLine($"{g.name} position {g.transform.position} angles {g.transform.eulerAngles} colour {colour}"
            + $" active {g.activeInHierarchy} pixel {Camera.main?.WorldToScreenPoint(g.transform.position)}");
    }

    /// <summary>
    /// The parent is set before localPosition, so x, y and z are relative to the parent.
    /// AddComponent wakes the object each time, so each component's Awake runs as it is added. That
    /// happens before later components exist and before the caller sets its fields, which the
    /// script first sees in Start.
    /// </summary>
    static GameObject Make(string name, string tag, float x, float y, float z, GameObject parent, params Type[] components) {
        var g = new GameObject(name) { tag = tag };
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y, z);
        foreach (var type in components) g.AddComponent(type);
        return g;
    }

    static GameObject Scaled(GameObject g, float x, float y, float z) {
        g.transform.localScale = new Vector3(x, y, z);
        return g;
    }

    /// <summary>
    /// Gives a 3 by 1 by 0.2 collider box, which is what mouse rays hit, plus a Renderer, tagged
    /// Button.
    /// </summary>
    static void Button(string name, float x, float y, float z, GameObject parent) =>
        Scaled(Make(name, "Button", x, y, z, parent, typeof(Collider), typeof(Renderer)), 3, 1, 0.2f);

    /// <summary>A flat piece across the tube's axis.</summary>
    static void Piece(string name, string tag, float x, GameObject parent) =>
        Scaled(Make(name, tag, x, 0, 0, parent, typeof(Collider)), 2, 2, 0.5f);

    /// <summary>
    /// Builds an obstacle under the tube at depth z, with one piece tagged Dead at its centre.
    /// rotateSpeed is set after ObstacleManager's Awake has already run.
    /// </summary>
    static GameObject Obstacle(string name, float z, GameObject tube) {
        var obstacle = Make(name, "Untagged", 0, 0, z, tube, typeof(ObstacleManager));
        obstacle.GetComponent<ObstacleManager>().rotateSpeed = 50;
        Piece("Dead", "Dead", 0, obstacle);
        return obstacle;
    }

    /// <summary>A GUIText or GUITexture placed by pixels from the centre of the screen.</summary>
    static GameObject Hud(string name, string tag, Type type) =>
        Scaled(Make(name, tag, 0.5f, 0.5f, 0, null, type), 0, 0, 1);

    static void MenuScene() {
        Make("Main Camera", "MainCamera", 0, 0, -20, null, typeof(Camera), typeof(AudioSource));
        // A template: its AudioSource woke while playOnAwake was still false, and once inactive it
        // is neither found nor woken again. A clone made by Instantiate is active and freshly
        // woken, so the clone's AudioSource plays.
        var music = Make("Music", "Music", 0, 0, 0, null, typeof(AudioSource), typeof(DontDestroyOnLoad));
        music.GetComponent<AudioSource>().playOnAwake = true;
        music.SetActive(false);
        // One object carries all three screens. Options and HighScore start disabled, so only Menu
        // updates and draws until they are enabled.
        var menuObject = Make("Menu", "Untagged", 0, 0, -10, null, typeof(Menu), typeof(Options), typeof(HighScore), typeof(AudioSource));
        var menu = menuObject.GetComponent<Menu>();
        menu.direction = "Fram";
        menu.musicPrefab = music.transform;
        var options = menuObject.GetComponent<Options>();
        options.enabled = false;
        options.guiStyle = new GUIStyle();
        options.bigFont = bigFont;
        options.smallFont = smallFont;
        options.leSkin = new GUISkin();
        options.musicPrefab = music.transform;
        var scores = menuObject.GetComponent<HighScore>();
        scores.enabled = false;
        scores.leSkin = new GUISkin();
        scores.bigFont = bigFont;
        scores.smallFont = smallFont;
        scores.guiStyle = new GUIStyle();
        // The board behind the buttons, so a ray off them still hits something.
        Scaled(Make("Board", "Untagged", 0, 0, 0, menuObject, typeof(Collider)), 18, 10, 1);
        // The front buttons at local z -1 lie between the camera at -20 and the board, so a camera
        // ray meets them first. The buttons at z 1 lie behind the board.
        Button("Play", 0, 2.5f, -1, menuObject);
        Button("Options", 0, 1, -1, menuObject);
        Button("Scores", 0, -0.5f, -1, menuObject);
        Button("Back2", -6, -3.5f, -1, menuObject);
        // The back face, seen once the menu has turned to 180.
        Button("Back", 5, -3.5f, 1, menuObject);
        Button("Reset", 0, -3.5f, 1, menuObject);
        Button("Calibrate", -5, -3.5f, 1, menuObject);
    }

    static void RandomLevelScene() {
        var managerObject = Make("GameManager", "Untagged", 0, 0, 0, null, typeof(GameManager), typeof(GameEnd));
        var manager = managerObject.GetComponent<GameManager>();
        manager.smallFont = smallFont;
        manager.bigFont = bigFont;
        manager.backgroundImage = new Texture2D("backgroundImage");
        manager.pause = new Texture2D("pause");
        manager.pressedPause = new Texture2D("pressedPause");
        manager.play = new Texture2D("play");
        manager.play2 = new Texture2D("play2");
        manager.replay = new Texture2D("replay");
        manager.replay2 = new Texture2D("replay2");
        manager.menu = new Texture2D("menu");
        manager.menu2 = new Texture2D("menu2");
        var end = managerObject.GetComponent<GameEnd>();
        end.enabled = false;
        end.superSkin = new GUISkin();
        end.smallFont = smallFont;
        end.bigFont = bigFont;
        Make("MenuCam", "MenuCam", 0, 0, 0, null, typeof(AudioSource));
        Hud("ScoreBackground", "Untagged", typeof(GUITexture)).GetComponent<GUITexture>().texture = new Texture2D("scoreBackground");
        Hud("PauseGUI", "Untagged", typeof(GUITexture)).GetComponent<GUITexture>().texture = manager.pause;
        Hud("Score", "Score", typeof(GUIText));
        // Physics tests only colliders on objects with a Rigidbody against the rest, so collisions
        // are found from the player's side. Its camera is a child at local z -3 and moves with it.
        var player = Make("Player", "Player", 0, 0, -5, null, typeof(PlaneManager), typeof(Rigidbody), typeof(Collider));
        Make("Main Camera", "MainCamera", 0, 0, -3, player, typeof(Camera));
        Make("Explosion", "Explosion", 0, 0, 0, null, typeof(ParticleEmitter), typeof(AudioSource), typeof(Destroy));
        // The pool of spare pieces, far above the tube.
        var pool = Make("ObstacleList", "Untagged", 0, 50, 0, null);
        for (int i = 0; i < 3; i++) Piece("Piece" + i, "Waiting", i * 5, pool);
        // Has no parent and is made inactive, so neither it nor its Dead piece updates or
        // collides. The tube holds it in obstacleList, and the two live obstacles start at z 0 and
        // 15.
        var prefab = Obstacle("Obstacle", 0, null);
        prefab.SetActive(false);
        var tubeObject = Make("Tube", "Untagged", 0, 0, 0, null, typeof(TubeManager));
        var tube = tubeObject.GetComponent<TubeManager>();
        tube.startSpeed = 5;
        tube.obstacleList = new[] { prefab.transform };
        tube.InstantiatedObstacles2 = new[] { Obstacle("1", 0, tubeObject), Obstacle("2", 15, tubeObject) };
    }

    static void CalibrateScene() {
        var manager = Make("CalibrateManager", "Untagged", 0, 0, 0, null, typeof(CalibrateManager)).GetComponent<CalibrateManager>();
        manager.leSkin = new GUISkin();
        manager.bigFont = bigFont;
        manager.smallFont = smallFont;
        manager.guiStyle = new GUIStyle();
        Make("Main Camera", "MainCamera", 0, 0, -20, null, typeof(Camera), typeof(AudioSource));
        // Has a Rigidbody but no Collider, so physics moves it by its velocity and never reports a
        // collision for it.
        var ball = Make("Player", "Player", 0, 0, 0, null, typeof(PlaneCaliManager), typeof(Rigidbody));
        // Only the camera built above is tagged MainCamera, so Camera.main and the where command
        // use it rather than these two.
        Make("Ball Camera", "Untagged", 0, 0, -10, ball, typeof(Camera));
        Make("Play Camera", "Untagged", 0, 0, -10, null, typeof(Camera), typeof(PlayCamera));
        Button("Set", -4, -3.5f, 0, null);
        Button("Back", 4, -3.5f, 0, null);
    }
}
