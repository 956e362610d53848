// The host's part: plays the game's scenes as the Unity player would. Boots the engine stand-in, loads the
// start scene, ticks frames in real time and reads typed commands from standard input (see README).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    const float FrameSeconds = 1f / 30f;
    static readonly Stopwatch s_Clock = Stopwatch.StartNew();
    static double s_LastFrame;
    static bool s_Quit;
    static Transform s_Walker; // the object that `move ... SECONDS` walks, from where to where, and when
    static Vector3 s_WalkFrom, s_WalkTo;
    static double s_WalkStart, s_WalkSeconds;
    static GameObject s_Hovered; // the object the pointer is over (`hover`)

    static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        EngineHost.SceneNames = Scenes.Names;
        EngineHost.SceneBuilder = Scenes.Build;
        // Two games against one servers stand-in each keep their own PlayerPrefs and downloads.
        string dataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
        if (!string.IsNullOrEmpty(dataPath))
            Application.persistentDataPath = dataPath;
        EngineHost.QuitRequested += () => s_Quit = true;
        EngineHost.Boot(args.Length > 0 ? args[0] : "GameLand");

        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true };
        reader.Start();

        while (!s_Quit)
        {
            string line;
            if (lines.TryTake(out line, 0))
                Execute(line.Trim());
            else if (lines.IsCompleted)
                break;
            else
                Frame();
        }
        return 0;
    }

    /// <summary>Runs one frame with the real time that has passed, keeping about 30 frames a second.</summary>
    static void Frame()
    {
        double now = s_Clock.Elapsed.TotalSeconds;
        double wait = s_LastFrame + FrameSeconds - now;
        if (wait > 0)
        {
            Thread.Sleep(TimeSpan.FromSeconds(wait));
            now = s_Clock.Elapsed.TotalSeconds;
        }
        float dt = (float)Math.Min(now - s_LastFrame, 0.25);
        s_LastFrame = now;
        if (s_Walker != null)
        {
            double f = Math.Min((now - s_WalkStart) / s_WalkSeconds, 1);
            s_Walker.position = Vector3.Lerp(s_WalkFrom, s_WalkTo, (float)f);
            if (f >= 1)
                s_Walker = null;
        }
        EngineHost.Tick(dt);
    }

    static void Execute(string line)
    {
        line = Regex.Replace(line, @"\s#.*$", ""); // a trailing comment after whitespace
        if (line.Length == 0 || line.StartsWith("#"))
            return;
        string[] p = line.Split(new[] { ' ' }, 2);
        string rest = p.Length > 1 ? p[1].Trim() : "";
        try
        {
            switch (p[0])
            {
                case "click": Click(rest); break;
                case "call": Call(rest); break;
                case "input": Input(rest); break;
                case "touch": Touch(rest); break;
                case "move": Move(rest); break;
                case "hover": Hover(rest); break;
                case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "show": Show(rest); break;
                case "quit": s_Quit = true; break;
                default: Console.WriteLine("? commands: click PATH | call SCRIPT.METHOD [ARGS] | input PATH TEXT | touch X Y PHASE | move PATH X Y Z [SECONDS] | hover PATH | wait SECONDS | show [PATH] | quit"); break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("! " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
        }
        Frame();
    }

    static void Wait(float seconds)
    {
        double end = s_Clock.Elapsed.TotalSeconds + seconds;
        while (!s_Quit && s_Clock.Elapsed.TotalSeconds < end)
            Frame();
    }

    /// <summary>The object at the path; "name#2" is the second child of that name (clones share theirs).</summary>
    static GameObject Require(string path)
    {
        string[] parts = path.Trim('/').Split('/');
        GameObject go = EngineHost.FindExisting(parts[0]);
        for (int i = 1; go != null && i < parts.Length; i++)
        {
            string[] p = parts[i].Split('#');
            int n = p.Length > 1 ? int.Parse(p[1]) : 1;
            Transform next = null;
            foreach (Transform child in go.transform)
                if (child.name == p[0] && --n == 0)
                {
                    next = child;
                    break;
                }
            go = next != null ? next.gameObject : null;
        }
        if (go == null)
            throw new ArgumentException("no object at " + path);
        return go;
    }

    static void Click(string path)
    {
        GameObject go = Require(path);
        if (!go.activeInHierarchy)
            throw new ArgumentException(path + " is not active");
        // A press: pointer down and up (the control's event triggers), then the click.
        PointerEventData pointer = new PointerEventData(null);
        bool pressed = ExecuteEvents.Execute(go, pointer, ExecuteEvents.pointerDownHandler);
        pressed |= ExecuteEvents.Execute(go, pointer, ExecuteEvents.pointerUpHandler);
        Toggle toggle;
        Button button;
        if (go.TryGetComponent(out toggle))
        {
            if (toggle.interactable)
                toggle.isOn = !toggle.isOn;
        }
        else if (go.TryGetComponent(out button))
        {
            if (button.interactable)
                button.onClick.Invoke();
        }
        else if (!pressed)
            throw new ArgumentException("no Button or Toggle at " + path);
    }

    static void Input(string rest)
    {
        string[] p = rest.Split(new[] { ' ' }, 2);
        InputField field;
        Slider slider;
        Dropdown dropdown;
        if (Require(p[0]).TryGetComponent(out slider))
        {
            slider.value = float.Parse(p[1], CultureInfo.InvariantCulture);
            return;
        }
        if (Require(p[0]).TryGetComponent(out dropdown))
        {
            dropdown.value = int.Parse(p[1]); // a player's choice: its value-changed event follows
            return;
        }
        if (!Require(p[0]).TryGetComponent(out field))
            throw new ArgumentException("no InputField, Slider or Dropdown at " + p[0]);
        field.text = p.Length > 1 ? p[1] : "";
        field.onEndEdit.Invoke(field.text);
    }

    /// <summary>Puts one finger (id 0) on the screen at X Y in the phase (Began, Moved, Stationary, Ended) for the frames
    /// to come; "touch none" lifts it.</summary>
    static void Touch(string rest)
    {
        string[] p = rest.Split(' ');
        if (p[0] == "none")
        {
            UnityEngine.Input.SetTouches();
            return;
        }
        UnityEngine.Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture)), phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), p[2]) });
    }

    /// <summary>Puts the object at the path at X Y Z (the player's stick moves the local player; its triggers follow); with
    /// SECONDS it walks there frame by frame in that time, while the next commands run.</summary>
    static void Move(string rest)
    {
        string[] p = rest.Split(' ');
        Transform t = Require(p[0]).transform;
        Vector3 to = new Vector3(float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture), float.Parse(p[3], CultureInfo.InvariantCulture));
        if (p.Length < 5)
        {
            if (s_Walker == t)
                s_Walker = null; // a new move of the walking object ends its walk
            t.position = to;
            return;
        }
        s_Walker = t;
        s_WalkFrom = t.position;
        s_WalkTo = to;
        s_WalkStart = s_Clock.Elapsed.TotalSeconds;
        s_WalkSeconds = float.Parse(p[4], CultureInfo.InvariantCulture);
    }

    /// <summary>Holds the pointer over the object at the path (pointer enter), or takes it away with "none" (pointer exit
    /// from the one it was over).</summary>
    static void Hover(string path)
    {
        PointerEventData pointer = new PointerEventData(null);
        if (s_Hovered != null)
            ExecuteEvents.Execute(s_Hovered, pointer, ExecuteEvents.pointerExitHandler);
        s_Hovered = path == "none" ? null : Require(path);
        if (s_Hovered != null)
            ExecuteEvents.Execute(s_Hovered, pointer, ExecuteEvents.pointerEnterHandler);
    }

    /// <summary>Calls a public method of a script in the loaded scenes, as a button wired in a scene does.</summary>
    static void Call(string rest)
    {
        string[] p = rest.Split(new[] { ' ' }, 2);
        int dot = p[0].LastIndexOf('.');
        string script = p[0].Substring(0, dot), method = p[0].Substring(dot + 1);
        string[] args = p.Length > 1 ? p[1].Split(' ') : new string[0];
        foreach (MonoBehaviour mb in EngineHost.Behaviours())
        {
            if (mb.GetType().Name != script)
                continue;
            foreach (MethodInfo mi in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                ParameterInfo[] ps = mi.GetParameters();
                if (mi.Name != method || ps.Length != args.Length)
                    continue;
                object[] values = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                {
                    Type t = ps[i].ParameterType;
                    values[i] = t == typeof(GameObject) ? Require(args[i]) : t.IsEnum ? Enum.Parse(t, args[i]) : Convert.ChangeType(args[i], t, CultureInfo.InvariantCulture);
                }
                object result = mi.Invoke(mb, values);
                if (result is System.Collections.IEnumerator routine)
                    mb.StartCoroutine(routine);
                else if (mi.ReturnType != typeof(void))
                    Console.WriteLine("= " + result);
                return;
            }
            throw new ArgumentException(script + " has no public method " + method + " with " + args.Length + " arguments");
        }
        throw new ArgumentException("no script " + script + " in the loaded scenes");
    }

    /// <summary>Prints the active objects under the path (all roots when none) with their texts and values.</summary>
    static void Show(string path)
    {
        if (path.Length > 0)
            Print(Require(path), 0);
        else
            foreach (GameObject root in EngineHost.RootObjects())
                Print(root, 0);
    }

    static void Print(GameObject go, int depth)
    {
        if (!go.activeInHierarchy)
            return;
        StringBuilder sb = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
        Text text;
        InputField field;
        Toggle toggle;
        Slider slider;
        Image image;
        if (go.TryGetComponent(out text))
            sb.Append(" \"").Append(text.text).Append('"');
        if (go.TryGetComponent(out field))
            sb.Append(" [input \"").Append(field.text).Append("\"]");
        if (go.TryGetComponent(out slider))
            sb.Append(" [slider ").Append(slider.value.ToString(CultureInfo.InvariantCulture)).Append(']');
        if (go.TryGetComponent(out Camera camera))
            sb.Append(" [camera field of view ").Append(camera.fieldOfView.ToString(CultureInfo.InvariantCulture)).Append(']');
        if (go.TryGetComponent(out Dropdown dropdown) && dropdown.value < dropdown.options.Count)
            sb.Append(" [dropdown ").Append(dropdown.value).Append(" \"").Append(dropdown.options[dropdown.value].text).Append("\"]");
        if (go.TryGetComponent(out toggle))
            sb.Append(toggle.isOn ? " [on]" : " [off]");
        else if (go.TryGetComponent(out Button _))
            sb.Append(" [button]");
        if (go.TryGetComponent(out image) && image.overrideSprite != null)
            sb.Append(" <").Append(image.overrideSprite.name).Append('>');
        foreach (AudioSource audio in go.GetComponents<AudioSource>())
            if (audio.clip != null)
                sb.Append(" [audio ").Append(audio.clip.name).Append(' ').Append(audio.volume.ToString(CultureInfo.InvariantCulture)).Append(audio.isPlaying ? " playing]" : " paused]");
        Console.WriteLine(sb.ToString());
        foreach (Transform child in go.transform)
            Print(child.gameObject, depth + 1);
    }
}
