// Does the engine's part on the stand-in in stubs/: builds the Menu, MainGame and Result scenes
// from the game's scripts with inspector-like values (art and sound are blank placeholders),
// reads commands from standard input and prints one line of what the screen would show after each.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// Registers the builders and queues the Menu. The first "frames 2" runs one frame that ends by
    /// building the Menu, because a queued load is applied at a frame's end. It then runs a second
    /// frame in which the Menu's scripts get Start and Update, so the first printed line shows a
    /// running menu.
    /// </summary>
    public static void Main()
    {
        registerScenes();
        SceneManager.LoadScene("Menu");
        System.Console.WriteLine(command("frames 2"));
        string line;
        // Reads until standard input ends; every line, understood or not, gives exactly one
        // printed line.
        while ((line = System.Console.ReadLine()) != null)
            System.Console.WriteLine(command(line));
    }

    /// <summary>
    /// Public so the tests can register the same scenes; the indexer replaces any earlier entry, so
    /// calling it again is harmless, and a builder runs only when its scene is loaded.
    /// </summary>
    public static void registerScenes()
    {
        SceneManager.sceneBuilders["Menu"] = buildMenu;
        SceneManager.sceneBuilders["MainGame"] = buildMainGame;
        SceneManager.sceneBuilders["Result"] = buildResult;
    }

    /// <summary>
    /// Builders run while Awake is held back, so every field assigned below is in place before any
    /// Awake of these scripts runs once the builder returns.
    /// </summary>
    static void buildMenu()
    {
        MainMenuController menu = fader("Menu").AddComponent<MainMenuController>();
        menu.toggleAudioObject = new GameObject("AudioToggle");
        // The audio toggle keeps Toggle's starting value of on; its listener ignores the new value
        // and calls toggleAudio on every change of isOn, including those the "audio" command
        // makes.
        menu.toggleAudioObject.AddComponent<Toggle>().onValueChanged.AddListener(isOn => menu.toggleAudio());
        menu.toggleControlObject = new GameObject("ControlToggle");
        // Set to off before any listener is attached, so this change runs nothing.
        menu.toggleControlObject.AddComponent<Toggle>().isOn = false;
        text("Title", new Color(0.5f, 0.4f, 0.1f)).AddComponent<ColorGlower>().maxGlow = 0.3f;
        new GameObject("Logo").AddComponent<Giggle>().maxMovePos = 0.5f;
    }

    static void buildMainGame()
    {
        // Tagged "water" for the game's scripts; the "water" command and screen find it by the
        // name Wave instead.
        GameObject wave = new GameObject("Wave") { tag = "water" };
        wave.transform.position = new Vector2(0, -2.5f);
        // This Collider2D is what the "water" command passes to OnTriggerStay2D.
        wave.AddComponent<Collider2D>();
        wave.AddComponent<BuoyancyEffector2D>();
        WaveController waveController = wave.AddComponent<WaveController>();
        waveController.moveHeight = 1;
        waveController.waveTime = 4;
        waveController.variation = 4;
        // Created at the origin and then parented; SetParent keeps the world position, so its
        // localPosition becomes (0, 2.5) and it then moves with the wave. The fish test expects
        // spawned fish under this child.
        new GameObject("waveSprite").transform.parent = wave.transform;

        GameObject coconutSpawner = new GameObject("CoconutSpawner");
        coconutSpawner.transform.position = new Vector2(-6, 4);
        // The "coconut" tag is what screen counts and what "hit coconut" looks for.
        coconutSpawner.AddComponent<CoconutSpawner>().CoconutItem = prefab<Rigidbody2D>("Coconut", "coconut");
        coconutSpawner.GetComponent<CoconutSpawner>().selfDestroyTime = 3;

        // The GameController has to share this object, because its fade coroutine gets the
        // SceneFader through its own GetComponent.
        GameObject gameController = fader("GameController");
        GameObject playerObject = new GameObject("Player");
        playerObject.transform.position = new Vector2(-6, -2);
        playerObject.AddComponent<Rigidbody2D>();
        playerObject.AddComponent<AudioSource>();
        PlayerController player = playerObject.AddComponent<PlayerController>();
        player.gameController = gameController;
        player.coconutSpawner = coconutSpawner;
        player.playerInventory = new GameObject("Inventory");
        player.minX = -5.5f;
        player.moveSpeed = 0.1f;
        // The player stands 0.5 above the wave at its top and at least 0.75 at its bottom.
        player.drunkTreshold = 0.7f;
        player.coconutSpawnDelay = 2;
        player.runningSound = new AudioClip { length = 1 };
        player.drunkSound = new AudioClip { length = 1 };
        // GameController's Start turns on the player's input, so the player ignores keys and
        // touches until the first frame after the load.
        gameController.AddComponent<GameController>().player = playerObject;

        // Items carry the floatingObject tag, which screen counts and "hit floatingObject"
        // searches; the three weights pair with Bottle, Can and Shell in that order.
        spawner("ItemSpawner", new Vector2(12, -2.5f), 3, new float[] { 0.5f, 0.3f, 0.2f },
            prefab<Rigidbody2D>("Bottle", "floatingObject"), prefab<Rigidbody2D>("Can", "floatingObject"), prefab<Rigidbody2D>("Shell", "floatingObject"));
        // Fish and clouds keep the Untagged default, so screen counts them by component type.
        spawner("FishSpawner", new Vector2(12, -5), 2, new float[] { 1 }, prefab<FishProperty>("Fish"));
        spawner("CloudSpawner", new Vector2(12, 4), 8, new float[] { 1 }, prefab<CloudProperty>("Cloud"));
    }

    static void buildResult()
    {
        ResultController result = new GameObject("Result").AddComponent<ResultController>();
        result.lastScoreText = text("LastScore", new Color(1, 1, 1));
        result.highScoreText = text("HighScore", new Color(1, 1, 1));
        result.newRecordText = text("NewRecord", new Color(0.6f, 0.2f, 0.2f));
        result.maxGlow = 0.4f;
        // The Result scene's play button: a MainMenuController with no toggles assigned, found by
        // the "play" command.
        fader("PlayAgain").AddComponent<MainMenuController>();
    }

    // An object with a SceneFader and its full-screen overlay, clear at first.
    static GameObject fader(string name)
    {
        // Each scene builds exactly one fader, so screen's lookup of "Overlay" by name finds that
        // scene's overlay.
        GameObject overlay = new GameObject("Overlay");
        overlay.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        GameObject faderObject = new GameObject(name);
        faderObject.AddComponent<SceneFader>().fadeOverlay = overlay;
        // With one second and frames of 1/60 s, the alpha moves by 1/60 a frame: a full fade takes
        // 60 frames, and after 30 it is about 0.5.
        faderObject.GetComponent<SceneFader>().fadeTime = 1;
        return faderObject;
    }

    static GameObject text(string name, Color color)
    {
        GameObject textObject = new GameObject(name);
        textObject.AddComponent<Text>().color = color;
        return textObject;
    }

    // A template that spawners copy; it is removed once it leaves the screen.
    static GameObject prefab<T>(string name, string tag = "Untagged") where T : Component, new()
    {
        // Built with the prefab flag, so the template is outside the scene: its scripts never
        // Start or Update and Find does not return it; Instantiate copies it, tag included, into
        // the scene.
        GameObject template = new GameObject(name, true) { tag = tag };
        template.AddComponent<T>();
        template.AddComponent<SelfDelete>();
        return template;
    }

    static void spawner(string name, Vector2 position, float spawnTime, float[] weights, params GameObject[] items)
    {
        GameObject spawnerObject = new GameObject(name);
        spawnerObject.transform.position = position;
        ObjectSpawner objectSpawner = spawnerObject.AddComponent<ObjectSpawner>();
        objectSpawner.spawnList = items;
        objectSpawner.probabilityList = weights;
        objectSpawner.spawnTime = spawnTime;
        // Every spawner gets the same randomDelay of 2.
        objectSpawner.randomDelay = 2;
    }

    // Runs one command and returns the screen line, or a line saying what was not understood.
    public static string command(string line)
    {
        // Empty pieces are dropped, so runs of spaces are allowed; a blank line leaves no words,
        // FirstOrDefault gives null and the default branch answers "unknown command".
        string[] words = line.Split(' ').Where(word => word != "").ToArray();
        GameObject player = GameObject.Find("Player");
        switch (words.FirstOrDefault())
        {
            case "frames":
            case "space":
            case "touch":
                if (words.Length < 2 || !int.TryParse(words[1], out int frames))
                    return "say how many frames: " + line;
                // The key is held for all the requested frames and released after them, so "space
                // 10" is ten frames of holding; a count of zero or less runs no frame but still
                // prints the screen.
                if (words[0] == "space")
                    Input.keysHeld.Add("space");
                // "touch" means one finger down for the whole run; "frames" and "space" run with
                // none.
                Input.touchCount = words[0] == "touch" ? 1 : 0;
                for (int i = 0; i < frames; i++)
                    Engine.Frame();
                Input.keysHeld.Clear();
                Input.touchCount = 0;
                break;
            case "audio":
            case "control":
                // The toggles exist only in the Menu, so in the other scenes this gives the "no
                // ... toggle here" answer.
                GameObject toggle = GameObject.Find(words[0] == "audio" ? "AudioToggle" : "ControlToggle");
                if (toggle == null)
                    return "no " + words[0] + " toggle here";
                // Going through the isOn setter runs the toggle's listeners; only the audio toggle
                // has one.
                toggle.GetComponent<Toggle>().isOn = !toggle.GetComponent<Toggle>().isOn;
                break;
            case "play":
                // Menu and Result each build one MainMenuController, so the first found is that
                // scene's button.
                MainMenuController menu = Object.FindObjectsOfType<MainMenuController>().FirstOrDefault();
                if (menu == null)
                    return "no play button here";
                menu.gotoGame();
                break;
            case "hit":
                // Takes the first object in scene order with the given tag; a missing tag word or
                // no such object gives the "nothing to hit" answer.
                GameObject target = words.Length > 1 ? GameObject.FindGameObjectsWithTag(words[1]).FirstOrDefault() : null;
                if (player == null || target == null)
                    return "nothing to hit: " + line;
                // One physics step: the contact stands in for the physics engine.
                Engine.Frame(() => player.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = target }));
                break;
            case "water":
                GameObject wave = GameObject.Find("Wave");
                if (player == null || wave == null)
                    return "no water here";
                // The contact is delivered in the physics slot of one frame, after Start and
                // before Update, like the collision above.
                Engine.Frame(() => player.SendMessage("OnTriggerStay2D", wave.GetComponent<Collider2D>()));
                break;
            default:
                return "unknown command: " + line;
        }
        return screen();
    }

    public static string screen()
    {
        // fade= is the overlay's alpha with two decimals: 0 is clear, 1 is black.
        string scene = SceneManager.GetActiveScene().name;
        string line = $"{scene} fade={GameObject.Find("Overlay").GetComponent<Image>().color.a:0.00}";
        if (scene == "Menu")
            return line + $" audio={onOff("AudioToggle")} control={onOff("ControlToggle")} volume={AudioListener.volume}"
                + $" title={colour("Title")} logoY={GameObject.Find("Logo").transform.position.y:0.00}";
        // Find skips objects that are inactive or removed, and either case prints record=hidden.
        if (scene == "Result")
            return line + $" last={GameObject.Find("LastScore").GetComponent<Text>().text} high={GameObject.Find("HighScore").GetComponent<Text>().text}"
                + $" record={(GameObject.Find("NewRecord") != null ? "shown " + colour("NewRecord") : "hidden")}";
        // Any other scene is read as MainGame: facing comes from the sign of localScale.x,
        // carrying is whether Inventory has a child, and tilt is the z Euler angle.
        Transform player = GameObject.Find("Player").transform;
        Transform wave = GameObject.Find("Wave").transform;
        return line + $" x={player.position.x:0.00} y={player.position.y:0.00} facing={(player.localScale.x > 0 ? "right" : "left")}"
            + $" tilt={player.rotation.eulerAngles.z} carrying={GameObject.Find("Inventory").transform.childCount > 0}"
            + $" gameOver={player.GetComponent<PlayerController>().isGameOver()} items={GameObject.FindGameObjectsWithTag("floatingObject").Length}"
            + $" coconuts={GameObject.FindGameObjectsWithTag("coconut").Length} fish={Object.FindObjectsOfType<FishProperty>().Length}"
            + $" clouds={Object.FindObjectsOfType<CloudProperty>().Length} waveY={wave.position.y:0.00} flowAngle={wave.GetComponent<BuoyancyEffector2D>().flowAngle}";
    }

    static string onOff(string toggle) => GameObject.Find(toggle).GetComponent<Toggle>().isOn ? "on" : "off";

    static string colour(string name)
    {
        Color color = GameObject.Find(name).GetComponent<Text>().color;
        // Alpha is left out; the texts built here are opaque.
        return $"({color.r:0.00},{color.g:0.00},{color.b:0.00})";
    }
}
