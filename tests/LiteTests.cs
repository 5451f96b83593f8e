// The lite program's jobs, run from the start through its uGUI and input as the example joins the classes.
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Harness;

[Collection("engine")]
public class LiteTests : IDisposable
{
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    public LiteTests() { Console.SetOut(log); }

    // Nothing the code does on these paths may throw (the stand-in logs exceptions and goes on).
    public void Dispose()
    {
        Console.SetOut(console);
        Engine.QuitRequested = false;
        Assert.DoesNotContain("Exception:", log.ToString());
    }

    // A fresh run of scene 0 with the flat picker shown.
    static void Start(MainCameraLite.ViewMode view = MainCameraLite.ViewMode.FPP)
    {
        Engine.QuitRequested = false;
        PlayerPrefs.DeleteKey("StartingFlat");
        LiteScene.StartingViewMode = view;
        Program.Start("lite");
        Host.Run(10);
    }

    static void Run(string line) { new ScriptRunner().Execute(line); }

    static void PickFlatA() { Run("uiclick Canvas/PickFlat/FlatButton0"); Host.Run(90); }

    static float Alpha(string path) { return Find(path).GetComponent<CanvasGroup>().alpha; }

    static Button[] Options(string content) { return Find(content).GetComponentsInChildren<Button>().ToArray(); }

    [Fact]
    public void L1_PickingAFlatLoadsItAndReadiesTheUi()
    {
        Start();
        Assert.True(Find("Canvas/PickFlat").activeInHierarchy);
        Assert.Equal(1f, Alpha("Canvas/PickFlat"));

        Run("uiclick Canvas/PickFlat/FlatButton0");
        Transform bar = Find("Canvas/LoadingScreen/LoadingBarBackground/LoadingBar").transform;
        Assert.Equal(0f, bar.localScale.x);
        Host.Run(10);
        Assert.Equal(7, FlatDatabase.Get.TotalColorOptionsCount);
        Assert.Equal(1f, bar.localScale.x);
        Host.Run(80);

        GameObject flat = FlatDatabase.Get.GetFlat(0, 0);
        Assert.Equal("FlatA", flat.name);
        Assert.True(flat.activeInHierarchy);
        Assert.True(MainCameraLite.Get.CameraEnabled);
        Assert.Equal((int)MainCameraLite.ViewMode.FPP, MainCameraLite.Get.ActiveViewMode);
        Assert.Equal(new Vector3(0f, 1.8f, -1f), MainCameraLite.Get.transform.position, new Near()); // on the floor
        Assert.False(Find("Canvas/mainBackground").activeSelf);
        Assert.False(Find("Canvas/PickFlat").activeSelf);
        Assert.False(Find("Canvas/LoadingScreen").activeSelf);
        Assert.Equal(0f, Alpha("Canvas/ProgramName"));
        Assert.Equal(1f, Alpha("Canvas/buttons"));
        Assert.Equal(1f, Alpha("Canvas/ControllsInfo"));
        Assert.Equal("lite_flat_icon_B", Find("Canvas/buttons/NewFlatButton1").GetComponent<Image>().sprite.name);
    }

    // The data's optional parts: a start-up set without the static objects file, a flat without an
    // orbit point, and three sketch sets (the first two are used).
    [Fact]
    public void L1_AFlatLoadsFromDataWithoutItsOptionalPartsAndWithExtraSketchSets()
    {
        string data = Application.dataPath;
        string dir = Path.Combine(Path.GetTempPath(), "lite-data-" + Guid.NewGuid().ToString("N"));
        BackEnds.Copy(data, dir);
        string startup = Path.Combine(dir, "XMLs", "lite_startup.xml");
        File.WriteAllLines(startup, File.ReadAllLines(startup).Where(l => !l.Contains("STATIC_OBJECTS_INI_NAME")));
        string types = Path.Combine(dir, "XMLs", "lite_flat_types_a.xml");
        string floor = "<FLOOR><SKETCH><ICON>i.png</ICON><IMAGE>s.png</IMAGE><PRINT>p.png</PRINT></SKETCH></FLOOR>";
        File.WriteAllText(types, File.ReadAllText(types).Replace("<ORBIT_POINT_NAME>orbit point</ORBIT_POINT_NAME>", "")
            .Replace("</SETS>", "</SETS><SKETCHES AVAILABLE=\"TRUE\">" + floor + floor + floor + "</SKETCHES>"));
        try
        {
            Application.dataPath = dir;
            Start();
            PickFlatA();
            Assert.Equal("FlatA", FlatDatabase.Get.GetFlat(0, 0).name);
            Assert.Null(FlatDatabase.Get.GetFlatsOrbitPoint(0, 0));
            Assert.True(FlatDatabase.Get.AreFlatSketchesAvailable());
            Assert.True(MainCameraLite.Get.CameraEnabled);
        }
        finally
        {
            Application.dataPath = data;
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void L2_OrbitWalkAndTourMoveTheCamera()
    {
        // Walk (the scene's view): keys, the mouse wheel, and looking round with the right button held.
        Start();
        PickFlatA();
        Assert.Null(GameObject.Find("Canvas/buttons/Tour"));   // the tour buttons only in a scene that starts in the tour
        Transform cam = MainCameraLite.Get.transform;
        Vector3 p = cam.position;
        Run("key W 10");
        Assert.True(cam.position.z > p.z + 0.9f);
        p = cam.position;
        Run("axis Mouse_ScrollWheel -1 10");
        Assert.True(cam.position.z > p.z + 0.3f);
        float yaw = cam.eulerAngles.y;
        Input.HostKey(KeyCode.Mouse1, true);
        Input.HostAxis("Mouse X", 10f);
        Host.Run(3);
        Input.HostAxis("Mouse X", 0f);
        Input.HostKey(KeyCode.Mouse1, false);
        Assert.NotEqual(yaw, cam.eulerAngles.y, 1);

        // Orbit (the view a scene may start in instead): round the orbit point with keys, zoom with the wheel.
        Start(MainCameraLite.ViewMode.Orbit);
        PickFlatA();
        cam = MainCameraLite.Get.transform;
        Vector3 centre = FlatDatabase.Get.GetFlatsOrbitPoint(0, 0).transform.position;
        p = cam.position;
        Run("key A 20");
        Assert.True(Vector3.Distance(p, cam.position) > 0.5f);
        float radius = Vector3.Distance(centre, cam.position);
        Run("axis Mouse_ScrollWheel 1 20");
        Assert.True(Vector3.Distance(centre, cam.position) > radius);

        // Tour: the tour buttons play, pause (also at the point that asks for it), rewind and fast-forward.
        Start(MainCameraLite.ViewMode.Animation);
        PickFlatA();
        cam = MainCameraLite.Get.transform;
        p = cam.position;
        Run("uiclick Canvas/buttons/Tour/Play");
        Host.Run(30);
        Assert.True(Vector3.Distance(p, cam.position) > 0.5f);
        int active = MainCameraLite.Get.ActivePointNr;
        Run("uiclick Canvas/buttons/Tour/Play");          // play again while playing: the tour goes on the same way
        Assert.Equal(active, MainCameraLite.Get.ActivePointNr);
        Run("uiclick Canvas/buttons/Tour/Pause");
        p = cam.position;
        Host.Run(10);
        Assert.Equal(p, cam.position);
        Run("uiclick Canvas/buttons/Tour/FastForward");
        Host.Run(80);
        Assert.True(MainCameraLite.Get.AnimationViewModePaused);
        Assert.Equal(2, MainCameraLite.Get.ActivePointNr);
        Assert.Equal(new Vector3(0f, 1.6f, 2f), cam.parent.position, new Near());
        Run("uiclick Canvas/buttons/Tour/Rewind");
        Host.Run(30);
        Assert.False(MainCameraLite.Get.AnimationViewModePaused);
        Assert.True(cam.parent.position.x > 0.5f);
    }

    [Fact]
    public void L3_ClickingAnElementOffersItsOptionsAndAppliesThem()
    {
        Start();
        PickFlatA();

        // Walls: an outline, the colour-option sets it may take; an option puts its material on and ends the selection.
        Run("point FlatA/walls 0");
        cakeslice.Outline outline = Find("FlatA/walls/mesh").GetComponent<cakeslice.Outline>();
        Assert.True(outline.enabled);
        Assert.Equal(1, outline.color);
        Assert.True(Find("Canvas/editOptionsPanel").activeInHierarchy);
        Assert.False(MainCameraLite.Get.CameraEnabled);
        const string content = "Canvas/editOptionsPanel/ScrollView/Viewport/Content";
        Assert.Equal("PAINTS", Find(content + "/EditOptionsSet(Clone)/SetNameText").GetComponent<Text>().text);
        Button[] paints = Options(content);
        Assert.Equal(3, paints.Length);
        Assert.False(paints[0].interactable);
        paints[1].onClick.Invoke();
        Host.Run(1);
        Assert.StartsWith("lite_paint_grey", Find("FlatA/walls/mesh").GetComponent<Renderer>().sharedMaterial.name);
        Assert.False(Find("Canvas/editOptionsPanel").activeInHierarchy);
        Assert.Equal(0, outline.color);                      // only the hover highlight now
        Assert.True(MainCameraLite.Get.CameraEnabled);

        // Door: the dye set; a dye colours its material.
        Run("point FlatA/door 0");
        Assert.Equal("DOOR COLOURS", Find(content + "/EditOptionsSet(Clone)/SetNameText").GetComponent<Text>().text);
        Button[] dyes = Options(content);
        Assert.Equal(3, dyes.Length);
        dyes[2].onClick.Invoke();
        Host.Run(1);
        Assert.Equal(new Color(40f / 255f, 70f / 255f, 150f / 255f), Find("FlatA/door/mesh").GetComponent<Renderer>().sharedMaterial.color);

        // Skirting, linked to the floor: both panels; tiles on the floor put tiles on the skirting too.
        Run("point FlatA/skirting 0");
        Assert.True(Find("Canvas/linkedEditOptionsPanel").activeInHierarchy);
        Assert.True(Find("FlatA/floor/mesh").GetComponent<cakeslice.Outline>().enabled);
        Assert.Equal("FINISH OF 'FLOOR':", Find("Canvas/linkedEditOptionsPanel/Header1/Text").GetComponent<Text>().text);
        Assert.Equal("FINISH OF 'SKIRTING':", Find("Canvas/linkedEditOptionsPanel/Header2/Text").GetComponent<Text>().text);
        Button[] floorOptions = Options("Canvas/linkedEditOptionsPanel/ScrollView1/Viewport/Content");
        Assert.Equal(4, floorOptions.Length);                 // tiles (2) and wood (2)
        floorOptions[1].onClick.Invoke();                    // grey tiles
        Host.Run(1);
        Assert.StartsWith("lite_tiles_grey", Find("FlatA/floor/mesh").GetComponent<Renderer>().sharedMaterial.name);
        Assert.StartsWith("lite_tiles_beige", Find("FlatA/skirting/mesh").GetComponent<Renderer>().sharedMaterial.name);
        Run("uiclick Canvas/linkedEditOptionsPanel/CloseButton");
        Assert.False(Find("Canvas/linkedEditOptionsPanel").activeInHierarchy);
        Assert.True(MainCameraLite.Get.CameraEnabled);
    }

    [Fact]
    public void L4_DaytimeFullScreenNewFlatHideAndQuit()
    {
        Start();
        PickFlatA();

        // The settings' first daytime set: light, ambient and fog (the code leaves their alpha at 0).
        Light sun = GameObject.FindGameObjectWithTag("MainLight").GetComponent<Light>();
        Assert.Equal(new Vector3(50f, 330f, 0f), sun.transform.eulerAngles, new Near());
        Assert.Equal(1.2f, sun.intensity);
        Assert.Equal(new Color(1f, 244f / 255f, 214f / 255f, 0f), sun.color);
        Assert.Equal(new Color(102f / 255f, 110f / 255f, 128f / 255f, 0f), RenderSettings.ambientLight);
        Assert.True(RenderSettings.fog);
        Assert.Equal(150f, RenderSettings.fogEndDistance);
        Assert.Equal(new Color(191f / 255f, 204f / 255f, 217f / 255f, 0f), RenderSettings.fogColor);
        Assert.Equal("lite_sky_day", Find("Main Camera/Camera").GetComponent<Skybox>().material.name);
        ViewController.Get.SetDaytime(1);                 // the other set, as a scene's starting daytime may be
        Assert.Equal("lite_sky_evening", Find("Main Camera/Camera").GetComponent<Skybox>().material.name);
        ViewController.Get.SetDaytime(0);

        // Full screen toggles, and the button's icon with it.
        Assert.True(Screen.fullScreen);
        Run("uiclick Canvas/buttons/FullScreen/FullScreenButton");
        Assert.False(Screen.fullScreen);
        Assert.Equal("lite_full_screen_on", Find("Canvas/buttons/FullScreen/FullScreenButton").GetComponent<Image>().sprite.name);
        Run("uiclick Canvas/buttons/FullScreen/FullScreenButton");
        Assert.True(Screen.fullScreen);

        // Ctrl+Alt+Shift+H hides the canvas and shows it again.
        Run("key LeftControl+LeftAlt+LeftShift+H");
        Assert.False(Find("Canvas").activeSelf);
        Run("key LeftControl+LeftAlt+LeftShift+H");
        Assert.True(Find("Canvas").activeSelf);

        // A new-flat button: scene 0 again, straight into flat B.
        CanvasController before = CanvasController.Get;
        Run("uiclick Canvas/buttons/NewFlatButton1");
        Host.Run(150);
        Assert.NotSame(before, CanvasController.Get);
        Assert.Equal("FlatB", FlatDatabase.Get.GetFlat(0, 0).name);
        Assert.True(FlatDatabase.Get.GetFlat(0, 0).activeInHierarchy);
        Assert.Null(GameObject.Find("FlatA"));
        Assert.False(Find("Canvas/PickFlat").activeSelf);
        Assert.True(MainCameraLite.Get.CameraEnabled);
        Assert.Equal("lite_flat_icon_A", Find("Canvas/buttons/NewFlatButton1").GetComponent<Image>().sprite.name);

        // Esc quits.
        Run("key Escape");
        Assert.True(Engine.QuitRequested);
    }

    class Near : System.Collections.Generic.IEqualityComparer<Vector3>
    {
        public bool Equals(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.01f; }
        public int GetHashCode(Vector3 v) { return 0; }
    }
}
