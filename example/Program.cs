// The start: does the engine's part that Unity's player would. It builds each scene's objects in
// code, with the components and field values their scripts need (art is left blank), and runs
// the frame loop at 60 frames a second until Application.Quit. It prints each scene loaded, the
// GUI text and the UI texts and labels when they change, and reads commands from standard input,
// one a line: a KeyCode name [frames], "type FIELD TEXT", "click TEXT", "wait SECONDS".
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public const string FirstScene = "scence_check";
    public const string LoadingSceneName = "scence_loading";

    public static void Main()
    {
        AddScenes();
        var commands = new ConcurrentQueue<string>();
        // Standard input is read on its own thread so the frame loop never blocks. Being a
        // background thread, it does not keep the process alive after Application.Quit.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Enqueue(line);
        }) { IsBackground = true }.Start();

        Engine.Start(FirstScene);
        var shown = new Dictionary<string, string>();
        var clock = Stopwatch.StartNew();
        int wait = 0;
        for (long frame = 1; !Engine.QuitCalled; frame++)
        {
            // At most one command is taken per frame, and none while a "wait" is counting down.
            if (wait > 0) wait--;
            else if (commands.TryDequeue(out var line)) wait = Command(line);
            Engine.Step();
            Show(shown);
            // Paces against total elapsed time rather than per frame, so a slow frame is made up
            // by shorter sleeps later instead of drifting. At 60 frames a second, frame 3 is due
            // at 50 ms; at 45 ms elapsed it sleeps 5.
            var ahead = (long)(frame * Engine.FrameTime * 1000) - clock.ElapsedMilliseconds;
            if (ahead > 0) Thread.Sleep((int)ahead);
        }
    }

    /// <summary>Carries out one command; returns the frames to wait before the next.</summary>
    static int Command(string line)
    {
        // At most three parts, so the TEXT of "type FIELD TEXT" keeps its spaces.
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return 0;
        var go = words.Length > 1 ? GameObject.Find(words[1]) : null;
        if (words[0] == "type" && go != null && go.GetComponent<InputField>() != null)
            go.GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
        else if (words[0] == "click" && words.Length > 1)
        {
            // Everything after "click " is the target, so a button name or a clicked text may
            // contain spaces. When no object with a Button has that name, the click goes to
            // Engine.Click.
            var text = line.Trim().Substring(6);
            var button = GameObject.Find(text)?.GetComponent<Button>();
            if (button != null) button.onClick.Invoke();
            else Engine.Click(text);
        }
        else if (words[0] == "wait" && words.Length > 1 && float.TryParse(words[1], out var seconds))
            return (int)(seconds / Engine.FrameTime);
        else if (Enum.TryParse<KeyCode>(words[0], out var key))
            Engine.Press(key, words.Length > 1 && int.TryParse(words[1], out var frames) ? frames : 1);
        else
            Console.WriteLine("? " + line);
        return 0;
    }

    static void Show(Dictionary<string, string> shown)
    {
        // Objects of the same name share one entry, and the last one found wins.
        var now = new Dictionary<string, string> { ["GUI"] = string.Join(" | ", Engine.Gui) };
        foreach (var field in UnityEngine.Object.FindObjectsOfType<InputField>()) now[field.name] = field.text;
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>()) now[text.name] = text.text;
        foreach (var label in UnityEngine.Object.FindObjectsOfType<UILabel>()) now[label.name] = label.text;
        foreach (var item in now)
            if (!shown.TryGetValue(item.Key, out var old) || old != item.Value)
                Console.WriteLine("[" + item.Key + "] " + item.Value);
        // Only the latest snapshot is kept, so an entry that vanishes and comes back with the same
        // value is printed again.
        shown.Clear();
        foreach (var item in now) shown[item.Key] = item.Value;
    }

    public static void AddScenes()
    {
        Engine.AddScene(FirstScene, () =>
        {
            // Check first, so that VersionCheck.Awake finds it.
            var go = new GameObject("Check");
            go.AddComponent<Check>();
            go.AddComponent<VersionCheck>();
        });
        Engine.AddScene("scence_register", BuildRegister);
        Engine.AddScene("scence_Nodevice", () => new GameObject("NoDevice").AddComponent<NoDevice>());
        Engine.AddScene("BeachGameWhite", BuildBeachGameWhite);
        Engine.AddScene(LoadingSceneName, () => new GameObject("Loading").AddComponent<LoadingScene>());
    }

    /// <summary>Sets a field as Unity's serializer does, private [SerializeField] ones too.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    static void BuildRegister()
    {
        // Each object is named after the field it fills, so "type input0 TEXT" finds it with
        // GameObject.Find.
        var register = new GameObject("Register").AddComponent<Register>();
        foreach (var field in new[] { "input0", "input1", "input2", "input3", "inputserial" })
            Set(register, field, new GameObject(field).AddComponent<InputField>());
        Set(register, "text", new GameObject("text").AddComponent<Text>());
        // The button objects' names are what "click OK", "click Cancel" and "click Copy" look up.
        new GameObject("OK").AddComponent<Button>().onClick.AddListener(register.RegisterBtn);
        new GameObject("Cancel").AddComponent<Button>().onClick.AddListener(register.Cancle);
        new GameObject("Copy").AddComponent<Button>().onClick.AddListener(register.CopyText);
    }

    /// <summary>The layer of the creatures, which the nets' rays look for.</summary>
    public const int CreatureLayer = 8;

    /// <summary>
    /// The camera looks straight down from 35 units up, so the nets, 29 units from it, move at
    /// height 6 over the creatures at height 5; screen x is world x and screen y is world z.
    /// </summary>
    static void BuildBeachGameWhite()
    {
        var problem = new GameObject("Problem");
        problem.AddComponent<Problem>();
        problem.AddComponent<WindowMod>();

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 35, 0);
        // A 90-degree turn about x points forward (0, 0, 1) at (0, -1, 0), straight down.
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);

        // GetTxtData first: J_PlateManager.Start reads what its Start has read.
        new GameObject("GetTxtData").AddComponent<GetTxtData>();

        // The basin's tag and its 4 by 2 by 5 box mark where a let-go creature scores.
        var basin = new GameObject("PenZi") { tag = "bigPlate" };
        basin.transform.position = new Vector3(4, 5, 9);
        basin.AddComponent<BoxCollider>().size = new Vector3(4, 2, 5);
        basin.AddComponent<J_PangGetFishManager>();

        var box = new GameObject("kuang") { tag = "kuang" };
        box.transform.position = new Vector3(-15, 5, 10);
        box.AddComponent<BoxCollider>().size = new Vector3(3, 4, 3);

        var game = new GameObject("GameManager").AddComponent<J_GameManager>();
        game.ScoreText1 = new GameObject("ScoreText1").AddComponent<UILabel>();

        var sound = new GameObject("SoundManager");
        sound.AddComponent<AudioSource>();
        var sounds = sound.AddComponent<J_SoundManager>();
        sounds.getFishSound = new AudioClip { name = "getFish" };
        sounds.cahtchFishSound = new AudioClip { name = "catchFish" };

        var plate = Engine.Prefab("plate");
        // 1 << 8 is 256, a mask holding only the creature layer.
        plate.AddComponent<J_plate>().m_layer = 1 << CreatureLayer;
        var plates = new GameObject("PlateManager");
        plates.AddComponent<J_PlateManager>().platePrefeb = plate;
        plates.AddComponent<J_UDPReceive>();

        var net = Engine.Prefab("net");
        var texiao = Engine.Prefab("texiao");
        var fish = new GameObject("FishCreate");
        fish.transform.position = new Vector3(-20, 5, -12);
        fish.AddComponent<J_FishCreate>().fishPrefebs = new[]
        {
            Creature<J_haiguiMove>("turtle", net, texiao), Creature<J_lobsterMove>("lobster", net, texiao),
            Creature<J_crafMove>("craf", net, texiao), Creature<J_crafMove>("crafOld", net, texiao),
            Creature<J_FishMove>("Yellowfish", net, texiao), Creature<J_jijuxieMove>("jijuxie_animation", net, texiao),
            Creature<j_LongFishMove>("purplefish", net, texiao), Creature<j_LongFishMove>("sardine", net, texiao),
            Creature<j_LongFishMove>("red_rockfish", net, texiao), Creature<j_LongFishMove>("yellowfin_tuna", net, texiao),
            Creature<j_LongFishMove>("lionfish", net, texiao), Creature<j_LongFishMove>("breed_fish", net, texiao),
        };

        var stars = new GameObject("StartFishCreate");
        stars.transform.position = new Vector3(20, 5, -12);
        stars.AddComponent<AudioSource>();
        var starCreate = stars.AddComponent<J_startFishCreate>();
        starCreate.startFish = new[] { Creature<J_StarfishMove>("Starfish", net, texiao), Creature<J_StarfishMove>("Starfish1", net, texiao) };
        starCreate.velocity = new Vector3(1, 0, 2);

        var shells = new GameObject("SeaShellCreate");
        shells.transform.position = new Vector3(20, 5, 0);
        var shellCreate = shells.AddComponent<J_SeaShellCreate>();
        var shell = Creature<J_SeaShell>("SeaShell", net, texiao);
        // Alpha 0: the shell starts invisible.
        shell.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
        shellCreate.seaShellFish = new[] { shell };
        shellCreate.velocity = new Vector3(1, 0, 2);

        var plantPlate = new GameObject("PlantPlate");
        // At height 6, like the device nets, so it lies over the creatures at height 5.
        plantPlate.transform.position = new Vector3(-25, 6, 14);
        plantPlate.AddComponent<J_plate>().m_layer = 1 << CreatureLayer;
        new GameObject("PlantContol").AddComponent<J_PlantContol>().plate = plantPlate;

        // What drops a carried creature: "ground" by tag, "Plane" by name.
        var ground = new GameObject("ground") { tag = "ground" };
        ground.transform.position = new Vector3(12, 5, 14);
        ground.AddComponent<BoxCollider>().size = new Vector3(4, 4, 4);
        var plane = new GameObject("Plane");
        plane.transform.position = new Vector3(-5, 5, 14);
        plane.AddComponent<BoxCollider>().size = new Vector3(4, 4, 4);
    }

    /// <summary>A blank creature prefab with its script and what the script uses.</summary>
    static GameObject Creature<T>(string name, GameObject net, GameObject texiao) where T : MonoBehaviour
    {
        // A prefab runs no Awake when its components are added; only its clones do.
        var go = Engine.Prefab(name);
        go.layer = CreatureLayer;
        go.AddComponent<Animator>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<Renderer>();
        go.AddComponent<BoxCollider>();
        // Starfish get a SphereCollider; every other creature gets a CapsuleCollider.
        if (typeof(T) == typeof(J_StarfishMove)) go.AddComponent<SphereCollider>();
        else go.AddComponent<CapsuleCollider>();
        var move = go.AddComponent<T>();
        // GetField without flags finds only public instance fields, so a script lacking one of
        // these is left as it is.
        typeof(T).GetField("net")?.SetValue(move, net);
        typeof(T).GetField("texiao")?.SetValue(move, texiao);
        typeof(T).GetField("animator")?.SetValue(move, go.GetComponent<Animator>());
        return go;
    }
}
