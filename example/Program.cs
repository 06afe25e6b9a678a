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

    public static void Main(string[] args)
    {
        AddScenes();
        var commands = new ConcurrentQueue<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Enqueue(line);
        }) { IsBackground = true }.Start();

        Engine.Start(args.Length > 0 ? args[0] : FirstScene);
        var shown = new Dictionary<string, string>();
        var clock = Stopwatch.StartNew();
        int wait = 0;
        for (long frame = 1; !Engine.QuitCalled; frame++)
        {
            if (wait > 0) wait--;
            else if (commands.TryDequeue(out var line)) wait = Command(line);
            Engine.Step();
            Show(shown);
            var ahead = (long)(frame * Engine.FrameTime * 1000) - clock.ElapsedMilliseconds;
            if (ahead > 0) Thread.Sleep((int)ahead);
        }
    }

    /// <summary>Carries out one command; returns the frames to wait before the next.</summary>
    static int Command(string line)
    {
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return 0;
        var go = words.Length > 1 ? GameObject.Find(words[1]) : null;
        if (words[0] == "type" && go != null && go.GetComponent<InputField>() != null)
            go.GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
        else if (words[0] == "click")
        {
            var text = line.Trim().Substring(6);
            var button = GameObject.Find(text)?.GetComponent<Button>();
            if (button != null) button.onClick.Invoke();
            else Engine.Click(text);
        }
        else if (words[0] == "wait" && float.TryParse(words[1], out var seconds))
            return (int)(seconds / Engine.FrameTime);
        else if (Enum.TryParse<KeyCode>(words[0], out var key))
            Engine.Press(key, words.Length > 1 && int.TryParse(words[1], out var frames) ? frames : 1);
        else
            Console.WriteLine("? " + line);
        return 0;
    }

    static void Show(Dictionary<string, string> shown)
    {
        var now = new Dictionary<string, string> { ["GUI"] = string.Join(" | ", Engine.Gui) };
        foreach (var field in UnityEngine.Object.FindObjectsOfType<InputField>()) now[field.name] = field.text;
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>()) now[text.name] = text.text;
        foreach (var label in UnityEngine.Object.FindObjectsOfType<UILabel>()) now[label.name] = label.text;
        foreach (var item in now)
            if (!shown.TryGetValue(item.Key, out var old) || old != item.Value)
                Console.WriteLine("[" + item.Key + "] " + item.Value);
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
        var register = new GameObject("Register").AddComponent<Register>();
        foreach (var field in new[] { "input0", "input1", "input2", "input3", "inputserial" })
            Set(register, field, new GameObject(field).AddComponent<InputField>());
        Set(register, "text", new GameObject("text").AddComponent<Text>());
        new GameObject("OK").AddComponent<Button>().onClick.AddListener(register.RegisterBtn);
        new GameObject("Cancel").AddComponent<Button>().onClick.AddListener(register.Cancle);
        new GameObject("Copy").AddComponent<Button>().onClick.AddListener(register.CopyText);
    }

    static void BuildBeachGameWhite()
    {
        var problem = new GameObject("Problem");
        problem.AddComponent<Problem>();
        problem.AddComponent<WindowMod>();
        new GameObject("ScoreText1").AddComponent<UILabel>();
    }
}
