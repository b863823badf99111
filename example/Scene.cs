// The Unity host's part, and the program's start: it builds the scene's objects, runs the frames,
// and passes the commands typed on standard input to the handlers, as the scene's buttons would.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scene
{
    /// <summary>
    /// Seconds of game time per frame; Frame also sleeps this long in real time, and wait counts
    /// its seconds in these steps.
    /// </summary>
    public const float FrameTime = 0.02f;

    // Created in this order, so that each Start finds what it needs.
    static readonly Type[] objects =
    {
        typeof(TicketBetController), typeof(TicketViewController), typeof(TicketHistoryController), typeof(ProfileController),
        typeof(MessageListController), typeof(WinResult), typeof(PopUpController), typeof(PopUpInfo), typeof(PopOpVideo),
        typeof(PanelMoreInfo), typeof(PanelSound), typeof(AudioManager), typeof(ShowNumberController), typeof(RunningText),
        typeof(LiveStreaming), typeof(HUDFPS), typeof(DontDestroyObject), typeof(BaseGameGroupController), typeof(LoginRegisterController)
    };

    // The scripts that ask their own object for a CanvasGroup or an Animator.
    static readonly Type[] panels =
    {
        typeof(TicketBetController), typeof(TicketViewController), typeof(TicketHistoryController), typeof(ProfileController),
        typeof(MessageListController), typeof(WinResult), typeof(PopUpController), typeof(PopOpVideo), typeof(PanelMoreInfo)
    };

    // Fields that a script's Start points at its own CanvasGroup.
    static readonly string[] own = { "groupTicketBet", "groupTicketView", "groupTicketHistory" };

    // Objects that sit inside one of their script's panels.
    static readonly Dictionary<string, string> inside = new Dictionary<string, string>
    {
        { "containerTicketItem", "groupTicketPreview" }, { "bigTicket", "groupBigTicket" }
    };

    // Array fields as large as the code indexes them; the others get two.
    static readonly Dictionary<string, int> sizes = new Dictionary<string, int>
    {
        { "txtNumberChoose", 7 }, { "imgNumber", 11 }, { "sprNumber", 10 }, { "button", 3 }, { "avatarSprite", 4 }, { "btnAvatarSelect", 4 }
    };

    /// <summary>
    /// Array fields whose elements are looked up by name, as PlaySFX matches clip names; each gets
    /// one element per name, in this order, and this length takes the place of sizes.
    /// </summary>
    static readonly Dictionary<string, string[]> names = new Dictionary<string, string[]>
    {
        { "sprTekan", new[] { "tiket", "tiket ditekan" } }, { "sfxClips", new[] { "bet click", "menu tansisi", "selection" } }
    };

    public static void Build()
    {
        Application.loadedLevelName = "MainMenu";
        Engine.loadScene = Build;
        List<Component> made = new List<Component>();
        GameObject go = null;
        foreach (Type type in objects)
        {
            // LoginRegisterController gets no object of its own and joins the one made for
            // BaseGameGroupController just before it, whose script its Start fetches; it must stay
            // right after that type in objects, and placed first it would meet a null go.
            if (type != typeof(LoginRegisterController))
            {
                go = new GameObject(type.Name);
                if (panels.Contains(type))
                {
                    go.AddComponent<CanvasGroup>();
                    go.AddComponent<Animator>();
                }
            }
            made.Add(go.AddComponent(type));
        }
        // Every script exists before any is filled, and every engine field is filled before
        // linking starts, so Link can find each script and ParentOf finds each panel.
        foreach (Component c in made) Fill(c);
        // Added before Link, so a field of this type links to this component rather than to a
        // newly built object.
        Object.FindObjectOfType<LiveStreaming>()._ctrlLive.gameObject.AddComponent<YoutubeEasyMovieTexture>();
        foreach (Component c in made) Link(c);

        Object.FindObjectOfType<ShowNumberController>().transform.parent = Object.FindObjectOfType<BaseGameGroupController>().groupNumberShow.transform;
        Object.FindObjectOfType<RunningText>().runningText.text = "DENMARK LIVE LOTTERY";
        UIModule.GroupSetter(Object.FindObjectOfType<PopUpInfo>().group, false);
        // The music source plays on awake.
        AudioManager audio = Object.FindObjectOfType<AudioManager>();
        audio.bgmSource.clip = new AudioClip { name = "music" };
        audio.bgmSource.Play();
    }

    // Gives every public engine field of a script a child object named after it.
    static void Fill(Component c)
    {
        // Only public instance fields that are still null are filled, and only those whose type or
        // element type comes from the engine's assembly; the program's own scripts are left to
        // Link, and a second call changes nothing.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            if (f.GetValue(c) != null || !typeof(Object).IsAssignableFrom(type) || type.Assembly != typeof(Object).Assembly) continue;
            if (!f.FieldType.IsArray)
            {
                // The fields in own take the CanvasGroup that Build added to panel objects; any
                // other field gets a new child under ParentOf.
                f.SetValue(c, own.Contains(f.Name) ? c.GetComponent<CanvasGroup>() : Make(type, f.Name, ParentOf(c, f.Name)));
                continue;
            }
            string[] labels;
            // For example, imgNumber gives 11 elements named imgNumber0 to imgNumber10, sfxClips
            // three clips named from its list, and any other array two elements. A failed
            // TryGetValue leaves labels null, which the loop below relies on.
            int size = names.TryGetValue(f.Name, out labels) ? labels.Length : sizes.ContainsKey(f.Name) ? sizes[f.Name] : 2;
            Array array = Array.CreateInstance(type, size);
            for (int i = 0; i < size; i++) array.SetValue(Make(type, labels != null ? labels[i] : f.Name + i, c.transform), i);
            f.SetValue(c, array);
        }
    }

    static Object Make(Type type, string name, Transform parent)
    {
        if (type == typeof(Sprite) || type == typeof(AudioClip))
        {
            Object asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        if (type == typeof(GameObject)) return go;
        if (type == typeof(RectTransform) || type == typeof(Transform)) return go.transform;
        Component made = go.AddComponent(type);
        if (type == typeof(CanvasGroup)) go.AddComponent<Animator>();
        // A Button or Image field gets both components, a blank sprite and a child Text, so either
        // kind is clickable and labelled; the child Text ends the recursion, since Text is neither
        // type.
        if (type == typeof(Image) || type == typeof(Button))
        {
            // Missing art is a blank sprite named after its object.
            Image image = go.GetComponent<Image>() ?? go.AddComponent<Image>();
            image.sprite = new Sprite { name = name };
            if (go.GetComponent<Button>() == null) go.AddComponent<Button>();
            Make(typeof(Text), "Text", go.transform);
        }
        return made;
    }

    // Points a script's fields at the scene's scripts; a row prefab is built and kept out of the scene.
    static void Link(Component c)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Only null fields whose type is a MonoBehaviour from outside the engine assembly are
            // linked.
            if (f.GetValue(c) != null || !typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) || f.FieldType.Assembly == typeof(Object).Assembly) continue;
            // Takes the first component, in Engine.objects order, of the field's type or of a type
            // derived from it.
            Component found = Components.FirstOrDefault(f.FieldType.IsInstanceOfType);
            // With no match, or for a prefab field, a new object with an Image is built, and its
            // script is filled and linked in turn so that its own fields are ready too.
            if (found == null || f.Name.StartsWith("prefab"))
            {
                GameObject go = new GameObject(f.Name);
                go.transform.parent = ParentOf(c, f.Name);
                go.AddComponent<Image>().sprite = new Sprite { name = f.Name };
                found = go.AddComponent(f.FieldType);
                Fill(found);
                Link(found);
                if (f.Name.StartsWith("prefab"))
                {
                    go.transform.parent = null;
                    Engine.MakePrefab(go);
                }
            }
            f.SetValue(c, found);
        }
    }

    static Transform ParentOf(Component c, string field)
    {
        string panel;
        // The panel field must already hold its object; if Fill reaches containerTicketItem before
        // groupTicketPreview, the cast of null throws.
        return inside.TryGetValue(field, out panel) ? ((Component)c.GetType().GetField(panel).GetValue(c)).transform : c.transform;
    }

    public static void Frame()
    {
        Engine.Frame(FrameTime);
        // Each frame thus takes at least 20 ms of real time as well as of game time.
        Thread.Sleep((int)(FrameTime * 1000));
    }

    public static void RunUntilIdle()
    {
        Engine.quietFrames = 0;
        do Frame(); while (!Engine.Idle);
    }

    static IEnumerable<Component> Components { get { return Engine.objects.SelectMany(go => go.GetComponents<Component>()); } }

    // Finds a script by its type name, "Type#n" for the n-th of several.
    static Component Script(string name)
    {
        // The number after # counts from zero among components whose type name matches exactly, so
        // "PopUpController#1" is the second; a missing one throws, which Run reports.
        string[] parts = name.Split('#');
        return Components.Where(c => c.GetType().Name == parts[0])
            .ElementAt(parts.Length > 1 ? int.Parse(parts[1]) : 0);
    }

    static object Argument(string text, Type type)
    {
        if (typeof(Object).IsAssignableFrom(type))
            return Engine.objects.First(go => go.name == text).GetComponents<Component>().First(type.IsInstanceOfType);
        // Converts with the invariant culture, so "0.5" reads as a half whatever the system
        // locale.
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    // One command: "Script.Method [argument]", "type Script.field text", "key Escape", "click",
    // "wait N", "show" or "quit".
    public static void Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string rest = words.Length > 1 ? words[1] : string.Empty;
        try
        {
            switch (words[0])
            {
                case "": break;
                case "type":
                    string[] target = rest.Split(new[] { ' ' }, 2);
                    string[] field = target[0].Split('.');
                    Component script = Script(field[0]);
                    ((InputField)script.GetType().GetField(field[1]).GetValue(script)).text = target.Length > 1 ? target[1] : string.Empty;
                    break;
                case "key": Input.keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), rest)); Frame(); break;
                case "click": Input.mouseButtons.Add(0); Frame(); break;
                case "wait":
                    // 0.02f widened to double is slightly under 0.02, so "wait 1" runs 51 frames,
                    // not 50.
                    for (double t = 0; t < double.Parse(rest, CultureInfo.InvariantCulture); t += FrameTime) Frame();
                    break;
                case "show": Show(); break;
                case "quit": Application.Quit(); break;
                default:
                    string[] call = words[0].Split('.');
                    Component handler = Script(call[0]);
                    MethodInfo method = handler.GetType().GetMethod(call[1]);
                    ParameterInfo[] ps = method.GetParameters();
                    // A method with one parameter takes the whole rest, spaces and all; otherwise
                    // the rest splits on spaces, and parameters left without an argument take
                    // their declared default values.
                    string[] args = ps.Length == 1 ? new[] { rest } : rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    method.Invoke(handler, ps.Select((p, i) => i < args.Length ? Argument(args[i], p.ParameterType) : p.DefaultValue).ToArray());
                    break;
            }
        }
        catch (Exception e)
        {
            // A failure is printed and the loop goes on; a failure inside an invoked method
            // arrives wrapped, hence the inner exception's message.
            Console.WriteLine("Error in '" + line + "': " + (e.InnerException ?? e).Message);
        }
    }

    // Runs a command, then the frames until the replies have arrived.
    public static void Do(string line)
    {
        Run(line);
        RunUntilIdle();
    }

    // Prints each visible panel, and each other top object with texts, with the texts inside it.
    static void Show()
    {
        foreach (GameObject go in Engine.objects.Where(go => go.activeSelf))
        {
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            List<Text> texts = Texts(go.transform).ToList();
            // An object without a CanvasGroup is printed only when it is top-level and holds
            // texts; one with a CanvasGroup is printed whenever its alpha is above zero, even when
            // nested.
            if (group == null ? go.transform.parent != null || texts.Count == 0 : group.alpha <= 0) continue;
            Console.WriteLine("[" + (go.transform.parent == null ? "" : go.transform.parent.gameObject.name + "/") + go.name + "]");
            foreach (Text t in texts) Console.WriteLine("  " + t.gameObject.name + ": " + t.text);
        }
    }

    static IEnumerable<Text> Texts(Transform t)
    {
        // Stops at any child with its own CanvasGroup, which Show prints as a panel of its own.
        return t.gameObject.GetComponents<Text>().Where(x => x.text.Length > 0)
            .Concat(t.Cast<Transform>().Where(c => c.GetComponent<CanvasGroup>() == null).SelectMany(Texts));
    }

    static void Main(string[] args)
    {
        // --server takes the next argument as the host; given last, with no value after it, it
        // throws before anything is built.
        int server = Array.IndexOf(args, "--server");
        if (server >= 0) NetworkMod.ServerHost = args[server + 1];
        Build();
        RunUntilIdle();
        // Standard input is read on a background thread, so frames keep running while no line has
        // come and the reader does not hold the process open.
        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        // Each pass runs one queued command with its frames, or quits once input has ended and
        // every line has been taken, or else runs a single frame.
        while (!Engine.quitting)
        {
            string line;
            if (lines.TryTake(out line)) Do(line);
            else if (lines.IsCompleted) Application.Quit();
            else Frame();
        }
        // Quitting logs out of the node: let that request go out.
        RunUntilIdle();
    }
}
