// Does Unity's part for the game, and no more: builds the scene in code as the game's scene holds it, runs the
// player loop, and turns typed commands (one a line on standard input) into the player's mouse, keys and button clicks.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Each stat name yields names by rule: "Speed" gives the GameStatus fields speedValueText and
    /// speedCostText, the text objects SpeedValue and SpeedCost, and the buttons UpgradeGenSpeed
    /// and UpgradeSpeed.
    /// </summary>
    static readonly string[] statNames = { "Strength", "Speed", "Luck" };

    /// <summary>
    /// Reads one command a line until end of input gives null or Engine.quit is set, as
    /// Application.Quit does; quit is tested before each read, so no line after a quit is read.
    /// </summary>
    public static void Main()
    {
        Build();
        Console.WriteLine("Commands: wait SECONDS, click X Y, drag X1 Y1 X2 Y2, press BUTTON, key NAME, show");
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    public static void Build()
    {
        Engine.Reset();
        GameObject camera = Make("Main Camera", null);
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        ChangeArea changeArea = camera.AddComponent<ChangeArea>();
        Engine.Set(changeArea, "nextButton", MakeButton("NextPage", changeArea, null));
        Engine.Set(changeArea, "prevButton", MakeButton("PreviousPage", changeArea, null));

        GameStatus gameStatus = Make("GameStatus", null).AddComponent<GameStatus>();
        // Eleven slots, one for each generation, the same count as the info panels and sprite sets
        // built below; their null elements are left for Engine.Load's Fill pass, which runs after
        // every Set here.
        Engine.Set(gameStatus, "generationStats", new GameStatus.array[11]);
        Engine.Set(gameStatus, "genSpriteIndex", new int[11]);
        Engine.Set(gameStatus, "currencyText", MakeText("Currency", null));

        UpgradesUI upgradesUI = Make("UpgradesPanel", null).AddComponent<UpgradesUI>();
        Transform panel = upgradesUI.transform;
        // Parented to no object, so hiding the panel's GameObject leaves this button active in the
        // hierarchy.
        MakeButton("ToggleUpgrades", upgradesUI, null);
        foreach (string stat in statNames)
        {
            Engine.Set(gameStatus, stat.ToLower() + "ValueText", MakeText(stat + "Value", panel));
            Engine.Set(gameStatus, stat.ToLower() + "CostText", MakeText(stat + "Cost", panel));
            MakeButton("UpgradeGen" + stat, gameStatus, panel);
        }

        BeingSpawner spawner = Make("BeingSpawner", null).AddComponent<BeingSpawner>();
        Engine.Set(spawner, "spawnDetailText", MakeText("SpawnDetail", panel));
        Engine.Set(spawner, "spawnUpgradeText", MakeText("SpawnUpgradeCost", panel));
        MakeButton("UpgradeSpawnSpeed", spawner, panel);
        Engine.Set(spawner, "spawnDeployer", MakePrefabs());

        GenInfoUI genInfoUI = Make("GenInfo", null).AddComponent<GenInfoUI>();
        Engine.Set(genInfoUI, "genInfoCanvas", genInfoUI.gameObject.AddComponent<Canvas>());
        MakeButton("ToggleGenInfo", genInfoUI, null);
        GenInfoPanel[] panels = new GenInfoPanel[11];
        for (int g = 0; g < panels.Length; g++)
        {
            panels[g] = Make("GenInfoPanel" + g, genInfoUI.transform).AddComponent<GenInfoPanel>();
            foreach (string field in new[] { "GenNumber", "strengthValue", "speedValue", "luckValue" })
            {
                // Panel 3, for example, gets text objects named GenInfoPanel3.GenNumber,
                // GenInfoPanel3.strengthValue and so on, each assigned to the panel's field named
                // by the suffix.
                Engine.Set(panels[g], field, MakeText("GenInfoPanel" + g + "." + field, panels[g].transform));
            }
            // Hidden before Load, so SetActive wakes nothing now and Load skips the panel too; it
            // gets its Awake only once it is set active.
            panels[g].gameObject.SetActive(false);
        }
        Engine.Set(genInfoUI, "genInfoPanel", panels);

        Upgrade upgrade = Make("Upgrade", null).AddComponent<Upgrade>();
        Canvas canvas = Make("UpgradeCanvas", null).AddComponent<Canvas>();
        Engine.Set(upgrade, "canvas", canvas);
        foreach (string stat in statNames)
        {
            MakeButton("Upgrade" + stat, upgrade, canvas.transform);
        }

        Make("SceneLoader", null).AddComponent<SceneLoader>();
        Make("SaveSystem", null).AddComponent<SaveSystem>();
        // Runs only after every object is made and wired, so Fill and Awake see every reference
        // set above.
        Engine.Load();
        // The first frame runs before the player's first input.
        Engine.Frame();
    }

    // The prefabs, outside the scene: the currency drop, the being, and the deployer that hatches it.
    static BeingDeployment MakePrefabs()
    {
        GameObject drop = new GameObject("CurrencyDrop", false);
        drop.AddComponent<CurrencyDrop>();
        drop.AddComponent<Animator>();

        GameObject being = new GameObject("Being", false);
        Evolver evolver = being.AddComponent<Evolver>();
        being.AddComponent<SpriteRenderer>();
        being.AddComponent<Animator>();
        being.AddComponent<Collider2D>();
        Engine.Set(evolver, "currencyDrop", drop);
        // Blank placeholder sprites, each named by its generation and index.
        evolver.generationSpritesArray = Enumerable.Range(0, 11).Select(g => new Evolver.array
        {
            sprites = Enumerable.Range(0, 7).Select(i => new Sprite { name = "Gen" + g + "_" + i }).ToArray()
        }).ToArray();

        GameObject deployer = new GameObject("Deployer", false);
        BeingDeployment deployment = deployer.AddComponent<BeingDeployment>();
        deployer.AddComponent<Collider2D>();
        Engine.Set(deployment, "being", evolver);
        return deployment;
    }

    static GameObject Make(string name, Transform parent)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        return g;
    }

    static Text MakeText(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<Text>();
    }

    // A button is named after its handler, and wired to it as Unity's persistent listeners are.
    static Button MakeButton(string handler, MonoBehaviour target, Transform parent)
    {
        Button button = Make(handler, parent).AddComponent<Button>();
        // Binds the target's parameterless void instance method of exactly that name; when there
        // is none, CreateDelegate throws and Build stops there.
        button.onClick += (Action)Delegate.CreateDelegate(typeof(Action), target, handler);
        return button;
    }

    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Numbers are read in the invariant culture, so "2.5" parses under any locale; a word that
        // is not a number becomes NaN.
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
        // The key joins the first word with the count of numbers after it, or with "word" if any
        // failed: "click 10 2.5" gives "click 2", "press NextPage" gives "press word", "show"
        // gives "show 0", and an empty line gives " word", which falls to default.
        string verb = words.Length > 0 && !numbers.Any(float.IsNaN) ? words[0] + " " + numbers.Length : words.FirstOrDefault() + " word";
        // Only a two-word line looks up an object, by exact name in scene order, inactive objects
        // included.
        GameObject named = words.Length == 2 ? Engine.scene.FirstOrDefault(g => g.name == words[1]) : null;
        switch (verb)
        {
            case "wait 1":
                // Frames last 1/64 second, so "wait 1" runs 64 frames and a wait under half a
                // frame runs none.
                Engine.Run(numbers[0]);
                break;
            case "click 2":
                Input.mousePosition = new Vector3(numbers[0], numbers[1], 0);
                // Two frames: the held one sends OnMouseDown to the collider under the point, the
                // released one sends OnMouseUp to that same collider.
                Engine.mouseHeld = true;
                Engine.Frame();
                Engine.mouseHeld = false;
                Engine.Frame();
                break;
            case "drag 4":
                Drag(numbers[0], numbers[1], numbers[2], numbers[3]);
                break;
            case "press word" when named && named.GetComponent<Button>():
                if (!named.GetComponent<Button>().Click())
                {
                    Console.WriteLine(words[1] + " is not interactable now");
                }
                break;
            // Enum.TryParse matches the name case-sensitively; the key stays in Engine.keys for
            // this one frame only, since Frame clears the set at its end.
            case "key word" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                Engine.keys.Add(key);
                Engine.Frame();
                break;
            case "show 0":
                Show();
                break;
            default:
                Console.WriteLine("Not understood: " + line);
                break;
        }
    }

    // Presses the mouse at the first world point, moves it to the second over a few frames, and releases it.
    static void Drag(float x1, float y1, float x2, float y2)
    {
        Engine.mouseHeld = true;
        // Nine frames at steps of an eighth of the way: "drag 0 0 4 0" holds at x 0 (OnMouseDown),
        // then 0.5, 1 and so on up to 4 (OnMouseDrag each), and the release frame after the loop
        // sends OnMouseUp.
        for (int i = 0; i <= 8; i++)
        {
            Input.mousePosition = new Vector3(x1 + (x2 - x1) * i / 8, y1 + (y2 - y1) * i / 8, 0);
            Engine.Frame();
        }
        Engine.mouseHeld = false;
        Engine.Frame();
    }

    static void Show()
    {
        // One line per active object in scene order: name and world position, then sprite name and
        // color, text in quotes, and button state; a null sprite prints an empty name.
        foreach (GameObject g in Engine.scene.Where(g => g.activeInHierarchy))
        {
            string line = g.name + " " + g.transform.position;
            SpriteRenderer renderer = g.GetComponent<SpriteRenderer>();
            Text text = g.GetComponent<Text>();
            Button button = g.GetComponent<Button>();
            line += renderer ? " sprite " + renderer.sprite?.name + " " + renderer.color : "";
            line += text ? " \"" + text.text + "\"" : "";
            line += button ? (button.interactable ? " interactable" : " not interactable") : "";
            Console.WriteLine(line);
        }
    }
}
