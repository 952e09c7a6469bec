// The program's start: registers the scene and prefab tables, loads the first scene, runs the player loop at 60 frames a
// second of wall clock and runs the commands read from standard input between frames (output on stdout, logs on stderr).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The length of one frame in seconds of wall clock, used both to pace the loop and to turn a
    /// wait's seconds into frames: 0.5 s gives Math.Round(30) = 30 frames.
    /// </summary>
    const double FrameTime = 1.0 / 60.0;
    const string Usage = "usage: dotnet run --project start [-- SCENE]   (settings GAME_DATA_DIR, GAME_SERVER_URL, GAME_CAMERA_IMAGE;\n"
        + "       commands on standard input; SCENE opens that scene first, as the editor opens one)\n"
        + "commands: tree | scene | click NAME | hold NAME SECONDS | drag NAME DX DY [SECONDS] | key KEYCODE SECONDS | type TEXT\n"
        + "          | pad [NAME] (a gamepad by its driver name; none to unplug)\n"        + "          | camera [IMAGE] (the camera's image file; none to unplug)\n"
        + "          | wait SECONDS | quit      NAME: a path A/B/C from a root, or the first active object so named\n"
        + "          (NAME#N: the Nth of them)\n";
    /// <summary>
    /// Filled by the reader thread and emptied by the main loop. CompleteAdding at the end of input
    /// lets IsCompleted become true once every line has been taken.
    /// </summary>
    static readonly BlockingCollection<string> commands = new BlockingCollection<string>();
    static readonly Stopwatch clock = Stopwatch.StartNew();
    /// <summary>
    /// The clock time, in seconds, at which the current frame should end; each frame moves it on by
    /// FrameTime.
    /// </summary>
    static double next;
    /// <summary>
    /// A pending wait: the frame count at which it ends, and the action that finishes its command.
    /// While then is set, no new command is taken.
    /// </summary>
    static int waitEnd;
    static Action then;

    public static int Main(string[] args)
    {
        Scenes.RegisterAll();
        // A first argument that is not a loadable scene prints the usage and exits: code 0 for
        // --help or -h, 2 for anything else.
        if (args.Length > 0 && !Application.CanStreamedLevelBeLoaded(args[0]))
        {
            Console.Write(Usage);
            return args[0] == "--help" || args[0] == "-h" ? 0 : 2;
        }
        // Input is read on its own thread so that a blocking ReadLine never stalls the frames. As
        // a background thread, it does not keep the process alive while it waits for input.
        new Thread(() =>
        {
            for (string line; (line = Console.In.ReadLine()) != null;) commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();
        SceneManager.LoadScene(args.Length > 0 ? args[0] : Scenes.First);
        // Pacing starts after the first scene is loaded, so the load time doesn't count as
        // lateness.
        next = clock.Elapsed.TotalSeconds;
        while (!Player.QuitRequested)
        {
            // A pending wait ends on the first pass at or after its end frame. The action is
            // cleared before it runs, so it runs once.
            if (then != null && Time.frameCount >= waitEnd)
            {
                Action done = then;
                then = null;
                done();
            }
            // Commands run back to back within one frame until one of them starts a wait. Frames
            // that a command steps itself push next on by as many frames, so the loop doesn't
            // sleep short to catch up on them.
            while (then == null && !Player.QuitRequested && commands.TryTake(out string line))
            {
                int frame = Time.frameCount;
                Run(line.Trim());
                next += (Time.frameCount - frame) * FrameTime;
            }
            // The loop ends on quit, or when input has ended and no wait is pending. A wait that
            // is pending when input ends still runs to its end.
            if (Player.QuitRequested || then == null && commands.IsCompleted) break;
            Player.Step();
            next += FrameTime;
            // If the loop is ahead, it sleeps the difference. If it is more than 0.1 s behind,
            // next is reset to now instead of running frames back to back. For example, next 10.0
            // at clock 10.3 gives ahead -0.3 and next 10.3.
            double ahead = next - clock.Elapsed.TotalSeconds;
            if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
            else if (ahead < -0.1) next -= ahead;
        }
        Player.Quit();
        return 0;
    }

    static void Run(string line)
    {
        // Empty entries are dropped, so repeated spaces don't make empty words; a blank line does
        // nothing.
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return;
        // A failing command is logged and answered with "error", and the loop goes on with the
        // next one.
        try
        {
            switch (a[0])
            {
                case "tree": Console.Write(Tree()); break;
                case "scene": Console.WriteLine(SceneManager.GetActiveScene().name); break;
                // A count of 0 makes every word after the command part of the name.
                case "click": Act(a, 0, (go, n) => Console.WriteLine(Pointer.Click(go) ? "ok" : "can't touch " + go.name)); break;
                case "hold":
                    Act(a, 1, (go, n) =>
                    {
                        // The press happens now and the release after n[0] seconds, through Wait;
                        // the line is printed only then.
                        if (Pointer.Down(go)) Wait(n[0], () => Console.WriteLine(Pointer.Up(go) ? "ok" : "released"));
                        else Console.WriteLine("can't touch " + go.name);
                    });
                    break;
                case "drag":
                    // The seconds are optional. With more than four words and a number third from
                    // the end, three numbers are taken; otherwise two, with 0.25 s. "drag Play
                    // Button 10 20" has "Button" third from the end, so it takes two numbers and
                    // the name "Play Button".
                    int count = a.Length > 4 && Number(a[^3], out _) ? 3 : 2;
                    Act(a, count, (go, n) => Console.WriteLine(Pointer.Drag(go, new Vector2(n[0], n[1]), count == 3 ? n[2] : 0.25f) ? "ok" : "can't drag " + go.name));
                    break;
                case "key":
                    // The KeyCode name is parsed ignoring case.
                    if (a.Length != 3 || !Enum.TryParse(a[1], true, out KeyCode key) || !Number(a[2], out float seconds)) Console.WriteLine("usage: key KEYCODE SECONDS");
                    else
                    {
                        Keyboard.Press(key);
                        Wait(seconds, () =>
                        {
                            Keyboard.Release(key);
                            Console.WriteLine("ok");
                        });
                    }
                    break;
                case "type":
                    // The text comes from the raw line after "type", so spaces inside it are kept.
                    // A literal backslash-n becomes a newline.
                    Console.WriteLine(Keyboard.Type(line.Substring(4).TrimStart().Replace("\\n", "\n")) ? "ok" : "no input field has the focus");
                    break;
                case "pad":
                    // The rest of the line, which may be empty, is passed on as the driver name.
                    Keyboard.Joystick(line.Substring(3).Trim());
                    Console.WriteLine("ok");
                    break;
                case "camera":
                    WebCamTexture.imagePath = line.Substring(6).Trim();
                    Console.WriteLine("ok");
                    break;
                case "wait":
                    if (a.Length == 2 && Number(a[1], out float s)) Wait(s, () => Console.WriteLine("ok"));
                    else Console.WriteLine("usage: wait SECONDS");
                    break;
                case "quit":
                    Console.WriteLine("ok");
                    Application.Quit();
                    break;
                // Any other first word prints the whole usage after the error.
                default: Console.Write("unknown command " + a[0] + "\n" + Usage); break;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Console.WriteLine("error " + e.Message);
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under any locale; NumberStyles.Float allows
    /// a sign, a decimal point and an exponent.
    /// </summary>
    static bool Number(string s, out float v) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);

    // The name is the words between the command and its count numbers at the end.
    static void Act(string[] a, int count, Action<GameObject, float[]> act)
    {
        var n = new float[count];
        // At least one name word must come before the count numbers at the end. The numbers are
        // parsed straight into n, and the first one that fails stops the check.
        if (a.Length < 2 + count || Enumerable.Range(0, count).Any(i => !Number(a[a.Length - count + i], out n[i])))
        {
            Console.WriteLine("usage: " + a[0] + " NAME" + (count > 0 ? " and " + count + " numbers" : ""));
            return;
        }
        // The name words are joined by single spaces, so "click Play  Button" looks for "Play
        // Button".
        string name = string.Join(' ', a, 1, a.Length - 1 - count);
        GameObject go = Find(name);
        if (go == null) Console.WriteLine("no object " + name);
        else act(go, n);
    }

    // The loop keeps running for the seconds' frames; then the command ends and the next one runs.
    static void Wait(float seconds, Action done)
    {
        // The seconds are rounded to whole frames: 0.01 s gives 0 frames, and 0.02 s gives 1. The
        // end is checked again only after the loop has stepped, so even a wait of 0 frames spans
        // one Player.Step.
        waitEnd = Time.frameCount + (int)Math.Round(seconds / FrameTime);
        then = done;
    }

    static IEnumerable<GameObject> Roots() => UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject);

    // NAME#N: the Nth of the objects so named (breadth-first, those that a zero scale hides last), or of the paths' matches.
    public static GameObject Find(string name)
    {
        // The '#' must come after the first character and be followed by a positive integer.
        // "Button#2" looks for the second "Button"; "#3" or "A#x" is taken whole as the name, with
        // nth 1.
        int hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int nth) && nth > 0) name = name.Substring(0, hash);
        else nth = 1;
        // OrderBy is stable, so matches keep their search order within each key. An nth beyond the
        // matches gives null.
        return Matches(name).OrderBy(Pointer.ZeroScaled).Skip(nth - 1).FirstOrDefault();
    }

    static IEnumerable<GameObject> Matches(string name)
    {
        if (name.Contains('/'))
        {
            // Slashes at either end are trimmed. The first part matches root names, and the rest
            // goes to Transform.Find as a path below each such root. "/A" gives the root A itself,
            // and only active results are returned.
            string[] p = name.Trim('/').Split('/', 2);
            foreach (Transform found in Roots().Where(r => r.name == p[0]).Select(r => p.Length > 1 ? r.transform.Find(p[1]) : r.transform))
                if (found != null && found.gameObject.activeInHierarchy) yield return found.gameObject;
            yield break;
        }
        // The search is breadth-first over all roots. An inactive object is skipped with its whole
        // subtree, because its children are never queued.
        var queue = new Queue<Transform>(Roots().Select(r => r.transform));
        while (queue.Count > 0)
        {
            Transform t = queue.Dequeue();
            if (!t.gameObject.activeInHierarchy) continue;
            if (t.name == name) yield return t.gameObject;
            foreach (Transform c in t) queue.Enqueue(c);
        }
    }

    static string Tree()
    {
        var sb = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
        // Roots are grouped by the scene they belong to, and each group is printed under its own
        // bracketed header.
        foreach (IGrouping<string, GameObject> scene in Roots().GroupBy(r => r.scene.name))
        {
            sb.Append('[').Append(scene.Key).Append("]\n");
            foreach (GameObject root in scene) Node(sb, root.transform, 1);
        }
        return sb.ToString();
    }

    static void Node(StringBuilder sb, Transform t, int depth)
    {
        // Objects that are inactive or have a zero x or y scale are left out, together with
        // everything under them.
        if (!t.gameObject.activeInHierarchy || t.localScale.x == 0 || t.localScale.y == 0) return;
        sb.Append(' ', depth * 2).Append(t.name);
        foreach (Component c in t.GetComponents<Component>()) sb.Append(Describe(c));
        sb.Append('\n');
        foreach (Transform child in t) Node(sb, child, depth + 1);
    }

    /// <summary>
    /// Up to two decimals, with trailing zeros dropped: 1 gives "1", 0.5 gives "0.5", and 0.333
    /// gives "0.33".
    /// </summary>
    static string F(float v) => v.ToString("0.##", CultureInfo.InvariantCulture);

    static string Quote(string s)
    {
        s = s.Replace("\n", "\\n");
        // Newlines are escaped so that each node stays on one line. Text longer than 60 characters
        // is cut to 57 plus "...", which makes 60.
        return " \"" + (s.Length > 60 ? s.Substring(0, 57) + "..." : s) + "\"";
    }

    // The state a user sees or acts on; the game's own scripts by name ("-" when disabled).
    static string Describe(Component c)
    {
        string off = c is Selectable s && !s.IsInteractable() ? "(off)" : "";
        // The first matching case wins, so the UI types are tested before the MonoBehaviour
        // catch-all. Components from MonoBehaviour's own assembly that no case names add nothing.
        switch (c)
        {
            case TMP_Text x: return Quote(x.text);
            case Text x: return Quote(x.text);
            // The fill is shown only when it is below 1.
            case Image x: return " Image(" + (x.sprite != null ? x.sprite.name + " " : "") + "a=" + F(x.color.a) + (x.fillAmount < 1 ? " fill=" + F(x.fillAmount) : "") + ")";
            case Button _: return " Button" + off;
            case Toggle x: return " Toggle(" + (x.isOn ? "on" : "off") + ")" + off;
            case Slider x: return " Slider(" + F(x.value) + ")" + off;
            case InputFieldBase x: return " Input(" + Quote(x.text).TrimStart() + (x.isFocused ? " focused" : "") + ")" + off;
            case AudioSource x: return " Audio(" + (x.isPlaying && x.clip != null ? x.clip.name + " " : "") + "v=" + F(x.volume) + ")";
            case MonoBehaviour b when b.GetType().Assembly != typeof(MonoBehaviour).Assembly: return " " + (b.enabled ? "" : "-") + b.GetType().Name;
            default: return "";
        }
    }
}
