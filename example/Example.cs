// The host's part: builds the scene in code as the editor would, runs the engine stand-in's
// frames and takes typed commands, one a line, running a frame after each.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DusKaDum;
using FenroNo;
using GreenFunTimer;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// Parses an optional WIDTHxHEIGHT argument, so "1280x720" gives [1280, 720]. The 0.1 s run is
    /// 6 frames at the 1/60 s step, so Start methods have run before the first command. Input is
    /// then read line by line until it ends.
    /// </summary>
    public static void Main(string[] args)
    {
        int[] size = (args.Length > 0 ? args[0] : "1920x1080").Split('x').Select(int.Parse).ToArray();
        Screen.SetResolution(size[0], size[1], false);
        BuildScene();
        EnginePlayer.Run(0.1f);
        for (string line; (line = Console.ReadLine()) != null;) Do(line);
    }

    /// <summary>
    /// For a script, AddComponent already runs Awake, so any field the caller assigns afterwards,
    /// as BuildScene does, is still unset during Awake.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The sample count is seconds times 44100 at 44100 Hz, so the clip's length reads back as the
    /// given seconds: 0.2 gives 8820 samples.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 2, 44100, false);

    /// <summary>
    /// UIManager's button list holds Roulette's own spin button, so enabling game buttons reaches
    /// it. The win glow starts inactive and the cancel-ticket button starts non-interactable, so a
    /// click on it only reports that.
    /// </summary>
    public static void BuildScene()
    {
        SoundManager sound = Add<SoundManager>("SoundManager");
        sound.musicSource = Add<AudioSource>("Music", sound.transform);
        sound.soundSource = Add<AudioSource>("Effects", sound.transform);
        sound.backgroundMusic = Clip("BackgroundMusic", 120);
        sound.m_WheelRotateSound = Clip("WheelRotate", 4);
        sound.m_ButtonClickSound = Clip("ButtonClick", 0.2f);
        sound.m_TimerSound = Clip("Timer", 1);
        sound.m_NoMoreSound = Clip("NoMoreBets", 1.5f);
        sound.m_WinSound = Clip("Win", 2);
        sound.m_LoseSound = Clip("Lose", 2);

        Roulette roulette = Add<Roulette>("Roulette");
        roulette.In = Add<Rigidbody2D>("Wheel", roulette.transform).gameObject;
        roulette.SpinBtton = Add<Button>("SpinButton", roulette.transform);
        roulette.m_WinNumberPreview = Add<TextMeshProUGUI>("WinNumberPreview", roulette.transform);

        UIManager ui = Add<UIManager>("UIManager");
        ui.m_TotalWinAmount = Add<TextMeshProUGUI>("TotalWin", ui.transform);
        ui.m_WinValueGlow = new GameObject("WinGlow");
        ui.m_WinValueGlow.transform.SetParent(ui.transform);
        ui.m_WinValueGlow.SetActive(false);
        ui.infoPanel = Add<InfoPanel>("InfoPanel", ui.transform);
        ui.infoPanel.CancelTicketButton = Add<Button>("CancelTicket", ui.infoPanel.transform);
        ui.infoPanel.CancelTicketButton.interactable = false;
        ui.m_GameButtons = new[] { roulette.SpinBtton };

        Add<BetManager>("BetManager");
        Add<ApiHandler>("ApiHandler").isPrinterEnabled = true;

        SpineWheelController spine = Add<SpineWheelController>("SpineWheel");
        spine.spineAnimation = spine.gameObject.AddComponent<SkeletonGraphic>();
        // There are twenty animations in all: a 3 s one named by each digit and a 0.5 s one named
        // D plus the digit. Any other name makes SetAnimation throw.
        for (int digit = 0; digit <= 9; digit++)
        {
            spine.spineAnimation.animations.Add(new Spine.Animation(digit.ToString(), 3));
            spine.spineAnimation.animations.Add(new Spine.Animation("D" + digit, 0.5f));
        }

        AdvanceDraw advance = Add<AdvanceDraw>("AdvanceDraw");
        advance.advanceDrawPrefab = Add<AdvanceDrawItem>("DrawItem", advance.transform);
        advance.advanceDrawPrefab.m_AdvanceTime = advance.advanceDrawPrefab.gameObject.AddComponent<TextMeshProUGUI>();
        advance.advanceDrawPrefab.m_AdvanceToggle = advance.advanceDrawPrefab.gameObject.AddComponent<Toggle>();
        advance.advanceDrawParent = new GameObject("DrawList").transform;
        advance.advanceDrawParent.SetParent(advance.transform);
        advance.selectCountInput = Add<TMP_InputField>("CountInput", advance.transform);
        advance.selectAllToggle = Add<Toggle>("SelectAll", advance.transform);
        advance.clearAllButton = Add<Button>("ClearButton", advance.transform);

        HistoryResponsive history = Add<HistoryResponsive>("History");
        history.gridLayout = history.gameObject.AddComponent<GridLayoutGroup>();
        history.gridLayout.spacing = new Vector2(5, 10);

        TestClose close = Add<TestClose>("CloseButton");
        close.m_CloseButton = close.gameObject.AddComponent<Button>();
    }

    /// <summary>
    /// Words are split on single spaces: either wait SECONDS, or click, type, toggle, set, call or
    /// show followed by an object's exact name and any arguments. The object is looked up before
    /// the command is checked, so an unknown command on a missing object is reported as an unknown
    /// object. One more frame runs after every command that does not throw, wait included, so wait
    /// 1 runs 61 frames.
    /// </summary>
    public static void Do(string line)
    {
        string[] words = line.Trim().Split(' ');
        // Rejoining with single spaces keeps repeated spaces in typed text, because they split
        // into empty words.
        string rest(int from) => string.Join(" ", words.Skip(from));
        try
        {
            // If the object lacks the component a command needs, GetComponent gives null and the
            // command ends in the catch below; clicking an object without a Button is one such
            // case.
            GameObject go = words.Length > 1 ? GameObject.Find(words[1]) : null;
            if (words[0] == "wait") EnginePlayer.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
            else if (go == null) Console.WriteLine($"Unknown object or command: {line}");
            else if (words[0] == "click" && go.GetComponent<Button>().interactable) go.GetComponent<Button>().onClick.Invoke();
            else if (words[0] == "click") Console.WriteLine(go.name + " is not interactable");
            else if (words[0] == "type") go.GetComponent<TMP_InputField>().text = rest(2);
            else if (words[0] == "toggle") go.GetComponent<Toggle>().isOn = words[2] == "on";
            else if (words[0] == "set") Set(go, words[2], rest(3));
            else if (words[0] == "call") Call(go, words[2], rest(3));
            else if (words[0] == "show") Show(go.transform, "");
            else Console.WriteLine($"Unknown command: {words[0]}");
            EnginePlayer.Frame();
        }
        catch (Exception e)
        {
            // Methods and getters run through reflection wrap their exceptions, so the inner
            // message is shown. No frame runs after an exception.
            Console.WriteLine($"{line}: {(e.InnerException ?? e).Message}");
        }
    }

    /// <summary>
    /// For Unity object types, the text names a field of the same component and that field's
    /// current value is used, so CancelTicketButton on InfoPanel gives its button. Other types go
    /// through ChangeType with the invariant culture, so 0.5 needs a dot in any locale.
    /// </summary>
    static object Convert(string value, Type type, Component component) =>
        typeof(UnityEngine.Object).IsAssignableFrom(type)
            ? component.GetType().GetField(value).GetValue(component)
            : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);

    /// <summary>
    /// The field is set on the first component, in added order with Transform first, that has a
    /// public field of that name. If no component has one, First throws.
    /// </summary>
    static void Set(GameObject go, string field, string value)
    {
        Component component = go.GetComponents<Component>().First(c => c.GetType().GetField(field) != null);
        FieldInfo info = component.GetType().GetField(field);
        info.SetValue(component, Convert(value, info.FieldType, component));
    }

    /// <summary>
    /// Every parameter gets the same text converted to its own type, and a parameterless method
    /// ignores the text. A name with overloads makes GetMethod throw.
    /// </summary>
    static void Call(GameObject go, string method, string arg)
    {
        Component component = go.GetComponents<Component>().First(c => c.GetType().GetMethod(method) != null);
        MethodInfo info = component.GetType().GetMethod(method);
        object[] args = info.GetParameters().Select(p => Convert(arg, p.ParameterType, component)).ToArray();
        object result = info.Invoke(component, args);
        if (info.ReturnType != typeof(void)) Console.WriteLine($"{method}: {Format(result)}");
    }

    /// <summary>
    /// The string case must come before IEnumerable, because a string is enumerable and would
    /// otherwise print character by character. Collections format each item, so a string array of 7
    /// and 12 prints [7, 12].
    /// </summary>
    static string Format(object value) => value switch
    {
        null => "null",
        UnityEngine.Object o => o.name,
        string s => s,
        IEnumerable items => "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]",
        _ => System.Convert.ToString(value, CultureInfo.InvariantCulture),
    };

    // NAME and its children, each component with its public state.
    static void Show(Transform transform, string indent)
    {
        Console.WriteLine(indent + transform.name + (transform.gameObject.activeSelf ? "" : " (inactive)"));
        foreach (Component c in transform.gameObject.GetComponents<Component>())
        {
            const BindingFlags Public = BindingFlags.Public | BindingFlags.Instance;
            // Shows public instance fields, then public properties except those declared on
            // Component or Object, such as gameObject and name. A getter that throws ends Show.
            var state = c.GetType().GetFields(Public).Select(f => (f.Name, Value: f.GetValue(c))).Concat(c.GetType().GetProperties(Public)
                .Where(p => p.DeclaringType != typeof(Component) && p.DeclaringType != typeof(UnityEngine.Object))
                .Select(p => (p.Name, Value: p.GetValue(c))));
            Console.WriteLine($"{indent}  {c.GetType().Name}: {string.Join("  ", state.Select(s => $"{s.Name}={Format(s.Value)}"))}");
        }
        for (int i = 0; i < transform.childCount; i++) Show(transform.GetChild(i), indent + "  ");
    }
}
