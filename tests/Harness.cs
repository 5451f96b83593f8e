// The steps the test classes share (`using static Harness;`): a fresh start of the main program, the
// GUI's clicks and typing, the mouse, what the code printed or drew, and the back ends in-process.
// Mouse points are screen points (origin bottom left) unless the helper's name says "InWorld".
using System;
using System.IO;
using System.Linq;
using BackEnd;
using Example;
using UnityEngine;
using Xunit;

static class Harness
{
    /// <summary>The test run's player prefs: a new folder, empty at start (not the user's saved prefs), removed at the end.</summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void OwnPrefs()
    {
        string dir = Path.Combine(Path.GetTempPath(), "test-prefs-" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = dir;
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (Directory.Exists(dir)) Directory.Delete(dir, true); };
    }

    /// <summary>A fresh run of the main program, up to the flat selection screen (or the page URL's flat).</summary>
    public static void Launch(string menu = "Pelsavik", GuiBehaviour.MenuVersion version = GuiBehaviour.MenuVersion.I)
    {
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        Texts.Reset();  // a new player run starts with no texts
        Example.Program.Start("main", menu, version);
        Host.Run(10);
    }

    /// <summary>The selection screen's first entry (unless the page URL chose the flat), English at the language choice.</summary>
    public static void Enter(bool pickFlat = true)
    {
        if (pickFlat) Click("Houses A and B", 5);
        Click("Choose language", 40);
    }

    public static void Start(string menu = "Pelsavik", GuiBehaviour.MenuVersion version = GuiBehaviour.MenuVersion.I, bool pickFlat = true)
    {
        Launch(menu, version);
        Enter(pickFlat);
    }

    public static void Click(string caption, int frames = 3) { GUIScript.Click(caption); Host.Run(frames); }

    public static void Type(int field, string text, int frames = 1) { GUIScript.Type(field, text); Host.Run(frames); }

    /// <summary>The mouse moved to a screen point (pressed there if asked), then the frames run.</summary>
    public static void Mouse(Vector3 screen, bool press = false, int frames = 2)
    {
        Input.HostMouse(screen);
        if (press) Host.Press(new[] { KeyCode.Mouse0 }, 1);
        Host.Run(frames);
    }

    public static void Mouse(float x, float y, bool press = false, int frames = 2) { Mouse(new Vector3(x, y, 0f), press, frames); }

    /// <summary>The mouse rests on a screen point for `rest` frames, then a click there and the frames.</summary>
    public static void ClickAt(Vector3 screen, int frames = 3, int rest = 1)
    {
        Input.HostMouse(screen); Host.Run(rest);
        Host.Press(new[] { KeyCode.Mouse0 }, 1); Host.Run(frames);
    }

    public static void ClickAt(float x, float y, int frames = 3, int rest = 1) { ClickAt(new Vector3(x, y, 0f), frames, rest); }

    /// <summary>A click at a world point (its screen point through the main camera).</summary>
    public static void ClickInWorld(Vector3 world, int frames = 3, int rest = 1) { ClickAt(Camera.main.WorldToScreenPoint(world), frames, rest); }

    /// <summary>A click on an object's bounds centre.</summary>
    public static void ClickOn(GameObject go, int frames = 3) { ClickAt(Host.ScreenPointOf(go), frames); }

    public static void ClickOn(string path, int frames = 3) { ClickOn(GameObject.Find(path), frames); }

    /// <summary>A drag with the left button from one world point to another (their screen points).</summary>
    public static void DragInWorld(Vector3 from, Vector3 to, int frames = 10) { Host.Drag(Camera.main.WorldToScreenPoint(from), Camera.main.WorldToScreenPoint(to), frames); }

    /// <summary>The left button held on a screen point while the mouse moves right (the Mouse X axis at 1).</summary>
    public static void HoldSlidingRight(Vector3 screen, int frames, int rest = 1)
    {
        Input.HostMouse(screen); Host.Run(rest);
        Input.HostKey(KeyCode.Mouse0, true);
        Input.HostAxis("Mouse X", 1f);
        Host.Run(frames);
        Input.HostAxis("Mouse X", 0f);
        Input.HostKey(KeyCode.Mouse0, false);
        Host.Run(2);
    }

    /// <summary>Frames until the condition holds, at most the given number.</summary>
    public static void StepUntil(Func<bool> done, int frames = 300)
    {
        for (int i = 0; i < frames && !done(); i++) Engine.Step();
    }

    /// <summary>Any object by its path, inactive ones too.</summary>
    public static GameObject Find(string path) { return Engine.AllObjects<Transform>().First(t => Host.Path(t) == path).gameObject; }

    public static void Near(Vector3 expected, Vector3 actual, float eps = 0.01f) { Assert.True(Vector3.Distance(expected, actual) < eps, expected + " != " + actual); }

    /// <summary>What the code printed (the page's calls among it) while running the action.</summary>
    public static string Printed(Action run)
    {
        TextWriter was = Console.Out;
        var w = new StringWriter();
        Console.SetOut(w);
        try { run(); } finally { Console.SetOut(was); }
        return w.ToString();
    }

    /// <summary>The controls drawn in a frame (the host's GUI trace).</summary>
    public static string Drawn()
    {
        GUIScript.Trace = true;
        try { return Printed(() => Host.Run(1)); } finally { GUIScript.Trace = false; }
    }

    /// <summary>The back ends (stubs/Server) in-process on a free port, over a new temp data folder holding
    /// the sample catalogue and the given folders of example/ copied over it; WWW_SERVER points at them.</summary>
    public sealed class BackEnds : IDisposable
    {
        public readonly BackEndServer Server = new BackEndServer { Log = false };
        public readonly string Dir;

        public BackEnds(string prefix, params string[] exampleFolders)
        {
            Dir = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(AppContext.BaseDirectory, "data"), Dir);
            foreach (string folder in exampleFolders)
                Copy(Path.Combine(Path.GetDirectoryName(Application.dataPath), "example", folder), Dir);
            Server.Start(0, Dir);
            Environment.SetEnvironmentVariable("WWW_SERVER", Server.BaseUrl);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("WWW_SERVER", null);
            Server.Stop();
            Directory.Delete(Dir, true);
        }

        internal static void Copy(string from, string to)
        {
            foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string dst = Path.Combine(to, Path.GetRelativePath(from, f));
                Directory.CreateDirectory(Path.GetDirectoryName(dst));
                File.Copy(f, dst, true);
            }
        }
    }
}
