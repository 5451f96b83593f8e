// The host's part (what Unity does for the project): registers and builds the scenes, runs the
// frame loop and feeds input from a script. Engine scene files are not written; the scene
// builders create the objects the code finds, with the values a scene would hold.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            if (args.Length == 0 || (args[0] != "main" && args[0] != "lite"))
            {
                Console.WriteLine("usage: example main|lite [--menu MenuType] [--frames N] [--script FILE] [--trace-gui] [--url URL] [--extras NAME] [--menu-version I|II|III] [--area-gizmo rectangle|custom|outline] [--view-mode Orbit|FPP|Animation]");
                return 2;
            }
            int frames = 60;
            string script = null, menu = "Pelsavik";
            var menuVersion = GuiBehaviour.MenuVersion.I;
            for (int i = 1; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--frames": frames = int.Parse(args[++i]); break;
                    case "--script": script = args[++i]; break;
                    case "--menu": menu = args[++i]; break;
                    case "--menu-version": menuVersion = (GuiBehaviour.MenuVersion)Enum.Parse(typeof(GuiBehaviour.MenuVersion), args[++i], true); break;   // the Pelsavik top menu's layout (I, II, III)
                    case "--trace-gui": GUIScript.Trace = true; break;
                    case "--url": Application.absoluteURL = args[++i]; break;   // the web page's address (?id=N&cid=N)
                    case "--extras": MainExtras.Options.Add(args[++i]); break;   // scene extras of one client's scene (example/MainExtras.cs)
                    case "--view-mode": LiteScene.StartingViewMode = (MainCameraLite.ViewMode)Enum.Parse(typeof(MainCameraLite.ViewMode), args[++i], true); break;   // lite: the view the flat opens in (Orbit, FPP, Animation)
                    case "--area-gizmo": MainEditors.GizmoMode = (AreaGizmo.Mode)Enum.Parse(typeof(AreaGizmo.Mode), args[++i], true); break;   // the client's gizmo prefab mode (rectangle, custom, outline)
                }
            }
            Start(args[0], menu, menuVersion);
            if (script != null) new ScriptRunner().Run(File.ReadAllLines(script));
            else Host.Run(frames);
            return 0;
        }

        /// <summary>Registers the program's scenes and loads scene 0, as the player does at start.</summary>
        public static void Start(string program, string menu = "Pelsavik", GuiBehaviour.MenuVersion menuVersion = GuiBehaviour.MenuVersion.I)
        {
            MainScene.MenuVersion = menuVersion;
            Engine.NewRun();
            Scenes.Register(program, menu);
            Engine.LoadScene(program == "lite" ? LiteScene.Name : MainScene.Name, UnityEngine.SceneManagement.LoadSceneMode.Single);
        }
    }

    public static class Host
    {
        /// <summary>Runs N frames; stops early when the program quits.</summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Step();
        }

        public static void Press(IEnumerable<KeyCode> keys, int frames)
        {
            foreach (KeyCode k in keys) Input.HostKey(k, true);
            Run(Math.Max(1, frames));
            foreach (KeyCode k in keys) Input.HostKey(k, false);
            Run(1);
        }

        /// <summary>Presses a mouse button at one screen point, moves to another over the frames, releases.</summary>
        public static void Drag(Vector3 from, Vector3 to, int frames, int button = 0)
        {
            Input.HostMouse(from);
            Run(1);
            Input.HostKey(KeyCode.Mouse0 + button, true);
            Run(1);
            for (int i = 1; i <= frames; i++) { Input.HostMouse(Vector3.Lerp(from, to, (float)i / frames)); Run(1); }
            Run(1);   // held still a moment before the release
            Input.HostKey(KeyCode.Mouse0 + button, false);
            Run(1);
        }

        /// <summary>The screen point of an object's bounds centre, through the main camera.</summary>
        public static Vector3 ScreenPointOf(GameObject go)
        {
            Renderer r = go.GetComponentInChildren<Renderer>();
            Collider c = go.GetComponentInChildren<Collider>();
            Vector3 centre = r != null ? r.bounds.center : c != null ? c.bounds.center : go.transform.position;
            return Camera.main.WorldToScreenPoint(centre);
        }

        public static string Dump(GameObject go)
        {
            var lines = new List<string> { "[print] " + Path(go.transform) + (go.activeInHierarchy ? "" : " (inactive)") };
            foreach (Component c in go.GetComponents<Component>())
            {
                lines.Add("  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : "") + (c is Transform tr ? " position = " + tr.position + " rotation = " + tr.eulerAngles + " scale = " + tr.localScale : ""));
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (f.DeclaringType.Namespace != null && f.DeclaringType.Namespace.StartsWith("UnityEngine")) continue;
                    lines.Add("    " + f.Name + " = " + Show(f.GetValue(c)));
                }
            }
            return string.Join("\n", lines);
        }

        static string Show(object v)
        {
            if (v == null) return "null";
            if (v is UnityEngine.Object o) return o ? o.name : "null";
            if (v is string s) return "\"" + s + "\"";
            if (v is System.Collections.IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Take(12).Select(Show)) + "]";
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        public static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
    }

    /// <summary>Reads the host's script, one command a line ('#' comments).</summary>
    public class ScriptRunner
    {
        public void Run(IEnumerable<string> lines)
        {
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (Engine.QuitRequested) break;
                Console.WriteLine("> " + line);
                Execute(line);
            }
        }

        public void Execute(string line)
        {
            string[] p = line.Split(new[] { ' ' }, 2);
            string rest = p.Length > 1 ? p[1] : "";
            string[] w = rest.Split(' ');
            switch (p[0])
            {
                case "frames": Host.Run(int.Parse(rest)); break;
                case "click": GUIScript.Click(rest); Host.Run(2); break;
                case "type":
                    string[] t = rest.Split(new[] { ' ' }, 2);
                    GUIScript.Type(int.Parse(t[0]), t.Length > 1 ? t[1] : ""); Host.Run(1); break;
                case "key":
                    Host.Press(w[0].Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)), w.Length > 1 ? int.Parse(w[1]) : 1);
                    break;
                case "axis":
                    Input.HostAxis(w[0].Replace('_', ' '), float.Parse(w[1], CultureInfo.InvariantCulture));
                    Host.Run(w.Length > 2 ? int.Parse(w[2]) : 1);
                    Input.HostAxis(w[0].Replace('_', ' '), 0f);
                    break;
                case "mouse":
                    Input.HostMouse(new Vector3(float.Parse(w[0], CultureInfo.InvariantCulture), float.Parse(w[1], CultureInfo.InvariantCulture), 0f));
                    if (w.Length > 2) Host.Press(new[] { KeyCode.Mouse0 + int.Parse(w[2]) }, 1); else Host.Run(1);
                    break;
                case "drag":   // drag X1 Y1 X2 Y2 [FRAMES] [BUTTON]: press at the first point, move to the second over FRAMES, release
                    Vector3 d0 = new Vector3(float.Parse(w[0], CultureInfo.InvariantCulture), float.Parse(w[1], CultureInfo.InvariantCulture), 0f);
                    Vector3 d1 = new Vector3(float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture), 0f);
                    Host.Drag(d0, d1, w.Length > 4 ? int.Parse(w[4]) : 10, w.Length > 5 ? int.Parse(w[5]) : 0);
                    break;
                case "point":   // point PATH [BUTTON]: the path may hold spaces; only a last word that is a number is the button
                    int button = 0;
                    bool press = w.Length > 1 && int.TryParse(w[w.Length - 1], out button);
                    GameObject target = Find(press ? rest.Substring(0, rest.LastIndexOf(' ')) : rest);
                    if (target == null) break;
                    Input.HostMouse(Host.ScreenPointOf(target));
                    if (press) Host.Press(new[] { KeyCode.Mouse0 + button }, 1); else Host.Run(1);
                    break;
                case "send":
                    string[] s = rest.Split(new[] { ' ' }, 3);
                    GameObject receiver = Find(s[0]);
                    if (receiver != null) receiver.SendMessage(s[1], s.Length > 2 ? s[2] : null);
                    Host.Run(1);
                    break;
                case "uiclick":
                    GameObject b = Find(rest);
                    if (b != null) b.GetComponent<UnityEngine.UI.Button>().Press();
                    Host.Run(1);
                    break;
                case "gui":   // the GUI controls (caption and rect) of the next frame's passes
                    bool traced = GUIScript.Trace;
                    GUIScript.Trace = true; Host.Run(1); GUIScript.Trace = traced;
                    break;
                case "print":
                    GameObject o = Find(rest);
                    if (o != null) Console.WriteLine(Host.Dump(o));
                    break;
                default: Console.WriteLine("[script] unknown command: " + line); break;
            }
        }

        static GameObject Find(string path)
        {
            GameObject go = GameObject.Find(path) ?? Engine.AllObjects<Transform>().Select(t => t.gameObject).FirstOrDefault(g => Host.Path(g.transform) == path);
            if (go == null) Console.WriteLine("[script] no object " + path);
            return go;
        }
    }
}
