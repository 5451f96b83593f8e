// The main program's extra jobs (M18-M21), each run from the start as the example joins them:
// the chat, the MegaGrab screenshot (uploaded to the back ends started in-process), the traffic
// and the talking avatar (host option --extras), the custom furniture creator (cabinet, barn).
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Harness;

/// <summary>
/// These xUnit tests, kept in the "engine" collection, drive the main program's extra jobs through
/// the shared Harness. Each test picks option strings into MainExtras.Options and starts a menu,
/// then steps frames, clicks captions and types into fields. The tests then check scene objects,
/// the labels Drawn reports and the "[page]" calls Printed captures. Engine state lives in statics
/// shared by every test, so Dispose clears the options and the spawn points' car count after each
/// test. Without that reset, one test's extras or cars would carry into the next.
/// </summary>
[Collection("engine")]
public class ExtrasTests : IDisposable
{
    /// <summary>
    /// xUnit calls this after each test on its own instance, so each later Start begins with no
    /// extras and a zero car total.
    /// </summary>
    public void Dispose()
    {
        MainExtras.Options.Clear();
        DynamicCarSpawnPointBehaviour.ms_iTotalCount = 0;
    }

    /// <summary>
    /// This hides Harness.Start for calls in this class, which is why it calls Harness.Start by its
    /// full name. Options are cleared before the extras are added, so calling it twice never adds
    /// the options up. The defaults give the "Pelsavik" menu with no extras.
    /// </summary>
    static void Start(string menu = "Pelsavik", params string[] extras)
    {
        MainExtras.Options.Clear();
        foreach (string e in extras) MainExtras.Options.Add(e);
        Harness.Start(menu);
    }

    [Fact]
    public void M19_ChatStartsNamesSendsReceivesAndRestarts()
    {
        // Printed returns what the page bridge logs while the action runs, so only the calls made
        // by these clicks are checked.
        string page = Printed(() =>
        {
            Start("Normal");
            Type(0, "anna");
            Click("Chat login");
            Type(0, "Is house A free?");
            Click("Chat send");
        });
        // The first login carries no name in its call, unlike the one after the restart below.
        Assert.Contains("[page] StartPrivateUnityChat()", page);
        Assert.Contains("[page] SetNewUserName(anna)", page);
        Assert.Contains("[page] SendUnityMessage(Is house A free?, anna)", page);

        // The message's span holds the sender, h8 holds the time and the text follows the br; each
        // part must come out as its own label.
        GameObject.Find("Chat").SendMessage("OnReceivedMessage", "<span>agent:</span><h8>10:15</h8><br>Yes, it is.");
        string drawn = Drawn();
        Assert.Contains("Label \"agent\"", drawn);
        Assert.Contains("Label \"Yes, it is.\"", drawn);
        Assert.Contains("Label \"10:15\"", drawn);

        // After a restart the old messages are gone and the next login passes the typed name to
        // StartPrivateUnityChat.
        GameObject.Find("Chat").SendMessage("OnRestart");
        drawn = Drawn();
        Assert.Contains("Label \"Chat finished\"", drawn);
        Assert.DoesNotContain("Yes, it is.", drawn);
        page = Printed(() => { Type(0, "anna"); Click("Chat login"); });
        Assert.Contains("[page] StartPrivateUnityChat(anna)", page);
    }

    [Fact]
    public void M18_MegaGrabUploadsAnUpscaledCaptureAndOffersItsLink()
    {
        // The using block keeps the in-process back ends alive only while the upload and the links
        // are checked.
        using (var backEnds = new BackEnds("extras-tests-"))
        {
            Start();
            Click("Mega Grab-Tooltip");
            // Choosing this resolution sets the upscale factor to 2 before the capture is taken.
            Click("2560x1440");
            Assert.Equal(2, MegaGrab.Get.ResUpscale);
            // The extra frames let the capture finish and its upload reach the back ends'
            // directory under files/upload.
            Click("Mega Grab-Take Screenshot", 10);
            string name = MegaGrab.Get.ScreenshotName;
            Assert.True(File.Exists(Path.Combine(backEnds.Dir, "files", "upload", name)), name);
            string page = Printed(() => { Click("Download Photo"); Click("Print Photo"); });
            // The download link is the host's address plus upload/ and the name. Printing gets the
            // relative path only.
            Assert.Contains("[page] DownloadScreenshot(http://www.planner-host.example/upload/" + name + ")", page);
            Assert.Contains("[page] PrintFlatImage(upload/" + name + ")", page);
        }
    }

    [Fact]
    public void M21_TrafficDrivesTheWaypointsWithinTheCarLimit()
    {
        Start("Pelsavik", "traffic");
        Transform spawn = GameObject.Find("House_78_A/car_paths/spawn point").transform;
        Vector3 start = spawn.position;
        int most = 0;
        // Over 300 frames the peak number of cars under the spawn point is kept, not the last
        // count, because cars come and go.
        for (int i = 0; i < 300; i++)
        {
            Engine.Step();
            most = Math.Max(most, spawn.GetComponentsInChildren<DynamicCarBehaviour>().Length);
        }
        Assert.Equal(3, most);   // numberOfCars: the spawn point counts its cars
        // At least one car must have driven more than 20 units from the spawn point, so the cars
        // follow the waypoints rather than standing still.
        Assert.Contains(spawn.GetComponentsInChildren<DynamicCarBehaviour>(), c => (c.transform.position - start).magnitude > 20f);

        // The mirror removes the cars and frees their places: new ones spawn.
        Click("Mirror Off-Tooltip", 2);
        Assert.Empty(spawn.GetComponentsInChildren<DynamicCarBehaviour>());
        // After the mirror clears them, 300 frames are enough for the freed places to fill with
        // new cars.
        Host.Run(300);
        Assert.NotEmpty(spawn.GetComponentsInChildren<DynamicCarBehaviour>());
    }

    [Fact]
    public void M21_AvatarLooksAtItsGazePointTalksAndMovesIntoTheFlat()
    {
        Start("Pelsavik", "avatar");
        GameObject avatar = GameObject.Find("Avatar");
        Transform head = avatar.transform.Find("head");
        // The gaze point is 4 m in front of the avatar and 1.6 m up.
        Vector3 gaze = avatar.transform.position + avatar.transform.forward * 4f + Vector3.up * 1.6f;
        Assert.True(Vector3.Angle(head.up, gaze - head.position) < 1f);   // the head's model turned by 90 degrees

        // Two clicks then 70 frames move the avatar to (1, 0.9, 2). A second pair of clicks then
        // removes it.
        ClickAvatar();
        ClickAvatar();
        Host.Run(70);
        Assert.Equal(new Vector3(1f, 0.9f, 2f), avatar.transform.position);
        ClickAvatar();
        ClickAvatar();
        Host.Run(70);
        // Unity's overloaded == reports a destroyed object as null, so this proves the avatar was
        // destroyed.
        Assert.True(avatar == null);
    }

    /// <summary>
    /// The avatar is looked up again on each call, so the click lands wherever the avatar stands at
    /// that moment.
    /// </summary>
    static void ClickAvatar() { Mouse(Host.ScreenPointOf(GameObject.Find("Avatar")), true, 3); }

    /// <summary>A mouse click at a point measured from the screen's top left (IMGUI's space).</summary>
    static void MouseClick(float x, float y) { Mouse(x, Screen.height - y, true); }

    [Fact]
    public void M20_CabinetIsHungSizedFinishedOpenedPricedAndSaved()
    {
        Start();
        // The creator is switched on by message. The 2 frames let its menu draw before the
        // thumbnail point is clicked.
        GameObject.Find("CustomFurnitureCreator").SendMessage("SetActive", true);
        Host.Run(2);
        MouseClick(300, 145);   // the first thumbnail: the base cabinet
        // Clicking the wall under cabinet_anchor hangs the chosen cabinet there and moves the
        // creator on to its dimensions mode.
        Mouse(Host.ScreenPointOf(GameObject.Find("House_78_A/cabinet_anchor/cabinet_wall")), true, 2);
        CustomFurniture cf = CustomFurnitureCreator.GetInstance().GetCurrent();
        Assert.Equal(CustomFurnitureCreator.Mode.DIMENSIONS, CustomFurnitureCreator.GetInstance().m_iMode);
        // Worked: -4.68 + 0.28 + 0.085 = -4.315, checked to 3 decimals.
        Assert.Equal(-4.68f + 0.28f + 0.085f, cf.transform.position.x, 3);   // off the wall by half its depth, in the room
        Assert.Equal("60", cf.GetDimensionByName("Width").GetStringValue());   // 0.6 m reads 60 cm, not 61

        // The first field is the width in cm: 120 becomes 1.2 m on the dimension.
        Type(0, "120");
        Host.Run(2);
        Assert.Equal(1.2f, cf.GetDimensionByName("Width").GetValue(), 3);
        Bounds side = cf.transform.Find("Body_Left").GetComponent<MeshFilter>().mesh.bounds;
        Assert.Equal(1.2f, side.max.z, 3);   // the Width link dragged the far side's vertices (tool space: z)

        // Each menu button opens a picker. The click at the same screen point chooses from it, and
        // the names asserted below show what was chosen.
        Click("Front material"); MouseClick(505, 145);
        Click("Body material"); MouseClick(505, 145);
        Click("Handles"); MouseClick(300, 145);
        // The 20 frames let the doors finish swinging, so the open phase and the rotation can be
        // checked.
        Click("Open doors", 20);
        Assert.Equal("front_oak", cf.transform.Find("Door_Left/Door_Left_Panel/Door_Left_Mesh").GetComponent<Renderer>().sharedMaterial.name);
        Assert.Equal("body_oak", cf.transform.Find("Body_Top").GetComponent<Renderer>().sharedMaterial.name);
        Assert.NotNull(cf.transform.Find("Door_Left/Door_Left_Panel/Handle_Dummy/Handle_Bar(Clone)"));
        Assert.Equal(FurnitureDoor.OpenPhase.OPEN, cf.GetComponentInChildren<FurnitureDoor>().m_iOpenPhase);
        Vector3 edge = cf.transform.Find("Door_Left").localRotation * Vector3.right;
        // The door's local right axis is compared with the right axis under a 270 degree turn
        // about x. The two must be 90 degrees apart, within 1 degree.
        Assert.Equal(90f, Vector3.Angle(edge, Quaternion.Euler(new Vector3(270f, 0f, 0f)) * Vector3.right), 1);   // swung a quarter turn

        Click("Show parts");
        string drawn = Drawn();
        Assert.Contains("Front 1 pcs.  120cm x 80cm  material: front_oak", drawn);
        Assert.Contains("Body 2 pcs.  120cm x 56cm  material: body_oak", drawn);
        // Worked: 0.896 + 1.344 + 1.92 = 4.16 m2 at 1$ a square metre, shown as 4$.
        Assert.Contains("Label \"4$\"", drawn);   // 2*.8*.56 + 2*1.2*.56 + 2*1.2*.8 m2 at 1$

        Click("Dimensions");
        Assert.DoesNotContain("Exception:", Printed(() => Click("Save")));   // the dimensions menu with no object left
        Assert.Same(GameObject.Find("Flat Editor").transform, cf.transform.parent);
        Assert.False(CustomFurnitureCreator.GetInstance().enabled);   // CustomFurnitureWallPicker switches the creator off
        // The CSV has one header line and one row per piece. The code and quantity are quoted, the
        // sizes are in cm, and each line ends with a newline.
        Assert.Equal("Code,Width,Height,Depth,Qty\n\"B60\",120,80,56,\"1\"\n", CustomFurnitureCreator.GetInstance().GetCSVString());
    }

    [Fact]
    public void M20_BarnIsExportedToObjAndUploaded()
    {
        using (var backEnds = new BackEnds("extras-tests-"))
        {
            string dir = backEnds.Dir;
            Start("Pelsavik", "barn");
            GameObject.Find("CustomFurnitureCreator").SendMessage("SetActive", true);
            Host.Run(2);
            MouseClick(300, 145);
            // The second field takes 250, which raises the barn. The walls' top vertices are
            // checked against this below.
            Type(1, "250");
            Host.Run(2);
            Click("Export to OBJ", 5);
            // Exactly one .obj must land under files/meble/upload, so one click makes one export.
            string[] files = Directory.GetFiles(Path.Combine(dir, "files", "meble", "upload"), "*.obj");
            Assert.Single(files);
            string obj = File.ReadAllText(files[0]);
            Assert.DoesNotContain("g Line", obj);   // the measuring lines are hidden for the export
            // Only the text before the first "g Roof" group is kept, so the vertices checked
            // belong to the walls.
            string[] walls = obj.Split("g Roof")[0].Split('\n');
            // A line "v x y z" splits into "v", x, y and z, so index 2 is the height. The
            // invariant culture parses the decimal point the same way under any system locale.
            Assert.Contains(walls, l => l.StartsWith("v ") && Math.Abs(float.Parse(l.Split(' ')[2], System.Globalization.CultureInfo.InvariantCulture) - 2.4f) < 1e-3f);   // 2.2 m walls raised with the height
            string page = Printed(() => Click("Download now"));
            Assert.Contains("[page] DownloadScreenshot(http://www.homeplanner.example/meble/upload/" + Path.GetFileName(files[0]) + ")", page);
        }
    }

    [Fact]
    public void M18_ThumbnailMakerPhotographsEachRootObjectAlone()
    {
        // This test starts the program itself with the "main" menu, so it sets the single
        // "thumbnails" option by hand instead of calling Start.
        Texts.Reset();
        MainExtras.Options.Clear();
        MainExtras.Options.Add("thumbnails");
        string dir = Path.Combine(Application.dataPath, "Thumbnails");
        string[] names = { "Floor_Oak", "Armchair", "Lamp" };
        // Old images are deleted first, so the existence checks prove that this run wrote them.
        // File.Delete does not throw when a file is missing.
        foreach (string n in names) File.Delete(Path.Combine(dir, n + ".png"));
        try
        {
            Example.Program.Start("main");
            Host.Run(2);
            // The maker exists two frames in, while the other root objects are hidden so that each
            // is photographed alone.
            Assert.False(GameObject.Find("Thumbnail Maker") == null);
            Assert.True(GameObject.Find("Armchair") == null);   // hidden while the floor is taken
            Host.Run(50);
            foreach (string n in names) Assert.True(File.Exists(Path.Combine(dir, n + ".png")), n);
            Assert.False(GameObject.Find("Armchair") == null);   // all shown again
        }
        finally
        {
            // The images are removed even when an assertion fails, so the Thumbnails folder is
            // left as it was found.
            foreach (string n in names) File.Delete(Path.Combine(dir, n + ".png"));
        }
    }

    [Fact]
    public void M18_FlatLightmapperBakesTheWallsAndFloors()
    {
        Start("Pelsavik", "lightmapper");
        // One frame with L held starts the bake, which then runs a slice per frame.
        Host.Press(new[] { KeyCode.L }, 1);
        Host.Run(22);   // 2000 pixels a frame: the wall's sides and the floor's top take most of the ~20 frames
        Assert.False(GameObject.Find("Directional Light").GetComponent<Light>().enabled);   // the sun is in the bake now
        Transform wall = GameObject.Find("House_78_A/house/Wall_Kitchen").transform;
        foreach (string side in new[] { "Left", "Right", "Top" })
            Assert.NotNull(wall.Find(side).GetComponent<Renderer>().material.GetTexture("_Illum"));
        Texture2D right = (Texture2D)wall.Find("Right").GetComponent<Renderer>().material.GetTexture("_Illum");
        // Worked: 4.2 / 2.7 x 64 is about 99.6 pixels, which becomes 128.
        Assert.Equal(128, right.width);   // 64 px per 2.7 m of the wall's 4.2 m length, a power of two
        // Worked: 2.6 / 2.7 x 64 is about 61.6 pixels, which becomes 64.
        Assert.Equal(64, right.height);   // and of its 2.6 m height
        Texture2D floor = (Texture2D)GameObject.Find("House_78_A/house/Floor_Kitchen/surface").GetComponent<Renderer>().material.GetTexture("_Illum");
        // Worked: 4.5 / 2.7 x 64 is about 106.7 pixels, which becomes 128.
        Assert.Equal(128, floor.width);   // the 4.5 m floor
    }

    [Fact]
    public void M21_PerformanceTesterHotKeysAndFpsCounter()
    {
        Start("Pelsavik", "tester");
        GameObject root = GameObject.Find("House_78_A");
        Renderer sofa = root.transform.Find("house/furniture/sofa").GetComponent<Renderer>();
        // Each hot key is held for one frame in turn. After all six, the shader, the GUI, the
        // parts and the mirrors have been switched.
        foreach (KeyCode k in new[] { KeyCode.F1, KeyCode.F2, KeyCode.F3, KeyCode.F4, KeyCode.F5, KeyCode.F6 })
            Host.Press(new[] { k }, 1);
        Assert.Equal("Diffuse", sofa.material.shader.name);
        Assert.True(GameObject.Find("GUI").GetComponent<GuiBehaviour>().hideGUI);
        foreach (string part in new[] { "surroundings", "house/furniture", "garden" })
            Assert.False(root.transform.Find(part).gameObject.activeSelf, part);
        // The true argument also walks inactive children, so mirrors inside the parts just hidden
        // are still found and checked.
        Assert.All(root.GetComponentsInChildren<Transform>(true).Where(t => t.name == "mirror"), t => Assert.False(t.gameObject.activeSelf));
        Host.Press(new[] { KeyCode.F4 }, 1);   // the furnishings come back (the cached reference)
        Assert.True(root.transform.Find("house/furniture").gameObject.activeSelf);

        // The three keys held together show the counter. After 20 frames it reads 30.00.
        Host.Press(new[] { KeyCode.RightShift, KeyCode.RightAlt, KeyCode.F }, 1);
        Host.Run(20);
        Assert.Contains("Label \"FPS - 30.00\"", Drawn());
    }

    /// <summary>
    /// Transform.Find also reaches inactive children, which GameObject.Find does not, so the parts
    /// the overlays hide can still be checked.
    /// </summary>
    static GameObject Flat(string path) { return GameObject.Find("House_78_A").transform.Find(path).gameObject; }

    /// <summary>The client overlays (M21): each scene's overlay draws its menu and acts once.</summary>
    [Theory]
    [InlineData("alledor")]
    [InlineData("weldara")]
    [InlineData("fennotix")]
    [InlineData("embedded")]
    [InlineData("zennetra")]
    public void M21_ClientOverlayDrawsAndActs(string client)
    {
        // The zennetra case also loads torronix and michalowice, because its checks use their tour
        // text and their following camera.
        if (client == "zennetra") Start("Pelsavik", "zennetra", "torronix", "michalowice");
        else Start("Pelsavik", client);
        Mouse(1144f, 16f);   // on the bottom right bar: the hover menus open
        switch (client)
        {
            case "alledor":
                Click("Fireplace Modern");
                Assert.False(Flat("fireplace classic").activeSelf);
                Assert.True(Flat("fireplace modern").activeSelf);
                Assert.Equal(1, MainCameraBehaviour.Get.GetViewModeNr());   // walked to the fireplace view
                // Only the z coordinate is compared with the fireplace view's position, to 3
                // decimals.
                Assert.Equal(Flat("fireplace view").transform.position.z, MainCameraBehaviour.Get.transform.parent.position.z, 3);
                Click("Hide cover");
                Assert.False(Flat("fireplace modern/zabudowa").activeSelf);
                break;
            case "weldara":
                Click("Scheme sewage");
                Assert.True(Flat("sewage scheme").activeSelf);
                Click("sysatra_logo", 5);   // Sysatra's logo starts WeldaRa's tour
                Assert.Equal(2, MainCameraBehaviour.Get.GetViewModeNr());
                Assert.False(Flat("grass").activeSelf);
                Assert.True(Flat("heating scheme").activeSelf);
                // The 100 frames let the tour reach its second point, where it waits.
                Host.Run(100);   // paused at point 2
                Click("ocIcons[9]", 100);
                Assert.Equal(1, MainCameraBehaviour.Get.GetViewModeNr());   // the tour's end walks from the WeldaRa view
                // Scaling by (1, 0, 1) drops the height, so only x and z are compared with (5, 0,
                // -8).
                Assert.Equal(new Vector3(5f, 0f, -8f), Vector3.Scale(MainCameraBehaviour.Get.transform.parent.position, new Vector3(1f, 0f, 1f)));
                Assert.True(Flat("grass").activeSelf);
                Assert.False(Flat("heating scheme").activeSelf);   // the scheme forced on for the tour is hidden again
                break;
            case "fennotix":
                Click("Wall isolation");
                Assert.True(Flat("wall isolation").activeSelf);
                Assert.False(Flat("house/walls").activeSelf);
                Type(0, "20");
                Type(1, "3");
                Click("Calculate");
                Assert.Contains("Label \"750 $\"", Drawn());   // 12.5 $ x 20 m2 x 3 cm
                Click("Wall isolation");
                Assert.True(Flat("house/walls").activeSelf);
                break;
            case "embedded":
                Click("Scheme heating");
                Assert.True(Flat("floor heating").activeSelf);
                Assert.False(Flat("house/floor").activeSelf);
                Click("Scheme heating");
                Assert.True(Flat("house/floor").activeSelf);
                break;
            case "zennetra":
                Click("Sound off");
                // The overlay's sound button starts the zennetra audio source.
                Assert.True(Flat("zennetra").GetComponent<AudioSource>().isPlaying);
                Click("Arrows on");
                Assert.False(Flat("size arrow x").activeSelf);
                Click("Start the tour", 100);   // Torronix: the tour stops at point 2 and shows its text
                string drawn = Drawn();
                Assert.Contains("Label \"The heat pump\"", drawn);
                Click("Next point", 3);
                Assert.False(MainCameraBehaviour.Get.IsAnimationPaused());
                Assert.Equal(MainCameraBehaviour.Get.transform.position, Flat("360 camera").transform.position);   // Michalowice's camera follows
                // A texture offset above 1 shows the arrow material has scrolled over many frames.
                Assert.True(Flat("arrow").GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex").x > 1f);   // its arrows scroll
                break;
        }
    }

    /// <summary>
    /// Walks along the vertical axis for the given frames, then lets the camera settle. Worked:
    /// changing 90 to 60 degrees is 30 degrees, or 60 frames at half a degree each.
    /// </summary>
    static void Walk(float vertical, int frames)
    {
        Input.HostAxis("Vertical", vertical);
        Host.Run(frames);
        // The axis is zeroed before the settling frames, so the camera stops where the walk ended.
        Input.HostAxis("Vertical", 0f);
        Host.Run(60);   // the FOV steps half a degree a frame
    }

    [Fact]
    public void M21_TriggersSwapTheFovAndMapAndTheDoorOpensNearTheCamera()
    {
        Start("Pelsavik", "triggers");
        Click("View Modes");
        Click("View Mode on Foot");
        Camera cam = MainCameraBehaviour.Get.GetComponent<Camera>();
        Transform door = GameObject.Find("House_78_A/front door").transform;
        // A negative axis walks backwards, out through the entrance.
        Walk(-1f, 30);   // out through the entrance, past the door
        Assert.Equal(60f, cam.fieldOfView);
        Assert.Equal(90f, door.localEulerAngles.y, 1);
        Assert.Equal(ExternalDoorBehaviour.DoorStatus.Opened, door.GetComponent<ExternalDoorBehaviour>().doorStatus);
        Walk(1f, 60);    // in again, through the hall
        Assert.Equal(90f, cam.fieldOfView);
        // mapID is a private instance field, so it is read by reflection. After walking back in it
        // must be 2.
        Assert.Equal(2, typeof(GuiBehaviour).GetField("mapID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(GameObject.Find("GUI").GetComponent<GuiBehaviour>()));
        Assert.Equal(0f, door.localEulerAngles.y, 1);   // closed behind
    }

    [Fact]
    public void M21_AmbientSoundsFollowTheHeightAndTheSoundButtonsSwitchThem()
    {
        Start("Pelsavik", "sounds");
        AmbientSounds a = AmbientSounds.Get;
        Assert.True(a.IsPlaying);   // played once the flat is shown
        // The ground volume is checked to one decimal against 1 minus the camera's height over 10.
        Assert.Equal(1f - MainCameraBehaviour.Get.transform.position.y / 10f, a.ground.ambient.volume, 1);   // 4 m: 0.6
        Assert.Equal(0f, a.sky.ambient.volume);
        // Clicking the "Sound On" button mutes everything: ambient playback stops and the listener
        // volume drops to 0.
        Click("Sound On-Tooltip");
        Assert.False(a.IsPlaying);
        Assert.Equal(0f, AudioListener.volume);
        Click("Sound Off-Tooltip");
        Assert.Equal(1f, AudioListener.volume);
        // The audio panel's own button works apart from the listener volume. "Sound off" starts
        // its source and "Sound on" stops it.
        Click("Sound off");   // the audio panel
        Assert.True(GameObject.Find("House_78_A/audio panel").GetComponent<AudioSource>().isPlaying);
        Click("Sound on");
        Assert.False(GameObject.Find("House_78_A/audio panel").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void M21_TemperatureZoneSwapsTheWallsAndShowsTheImage()
    {
        Start("Pelsavik", "temperature");
        Click("View Modes");
        Click("View Mode on Foot");   // the walk view starts in the zone
        Click("Temperatures");
        Assert.False(Flat("house/walls").activeSelf);
        Assert.True(Flat("temperature wall").activeSelf);
        Click("Temperature image");
        // While the temperature image is shown, the zennetra content behaviour is disabled.
        // icon_exit enables it again.
        Assert.False(Flat("zennetra").GetComponent<ZennetraExtraContentBehaviour>().enabled);
        Assert.Contains("Label \"temperature_image\"", Drawn());
        Click("icon_exit");
        Assert.True(Flat("zennetra").GetComponent<ZennetraExtraContentBehaviour>().enabled);
        // Twenty frames forward take the camera out of the zone, which brings the normal walls
        // back.
        Walk(1f, 20);   // out of the zone: the walls are back
        Assert.True(Flat("house/walls").activeSelf);
        Assert.False(Flat("temperature wall").activeSelf);
    }

    [Fact]
    public void M21_RestartWithAnotherFlatAndTheExitScreen()
    {
        Start();
        // "Other" leads back to the flat selection. The 10 frames let the restart run.
        Click("Exit-Tooltip"); Click("Exit-Other"); Click("Yes", 10);
        Assert.Contains("Houses A and B, promotion prices", GUIScript.LastCaptions);   // the flat selection again
        Click("Houses A and B, promotion prices", 5);
        // The 40 frames give the chosen flat time to load before the restart is checked.
        Click("Choose language", 40);
        int startUp = MainControllerBehaviour.Get.GetStartUpFlat;
        Click("Exit-Tooltip"); Click("Exit-Restart"); Click("Yes", 10);
        Assert.Equal(startUp, MainControllerBehaviour.Get.GetStartUpFlat);   // read back (and dropped) from PlayerPrefs
        Assert.False(PlayerPrefs.HasKey("StartUpFlat"));
        Assert.Contains("Choose language", GUIScript.LastCaptions);   // no flat selection: the kept entry starts
        Click("Choose language", 40);
        Click("Exit-Tooltip"); Click("Exit-Now"); Click("Yes");
        // "Exit-Now" ends on the exit screen and draws its header.
        Assert.Contains("Label \"Exit Screen-Header\"", Drawn());
    }

    [Fact]
    public void M21_ItemsTestRoomPlacesSelectsMovesAndDeletesItems()
    {
        // The mouse rests a frame on the point before pressing there (the pick skips frames over the GUI).
        void PressOn(Vector3 world) { ClickInWorld(world, 1); }
        // Reads the colour of the shared material on the item's first renderer. The tests below
        // use it as the item's state.
        Color Colour(ItemBehaviour ib) { return ib.GetComponentInChildren<Renderer>().sharedMaterial.color; }

        Start("Pelsavik", "items");
        GameObject room = Flat("items test room");
        // The test room stays hidden until the walk view is chosen.
        Assert.False(room.activeSelf);
        Click("View Modes"); Click("View Mode on Foot"); Click("View Modes");
        Assert.True(room.activeSelf);   // the walk view shows it
        Transform controller = Flat("Items Controller").transform;

        // The two tables stand 0.7 apart along x, close enough for their bodies to overlap, so
        // both show red.
        Click("item_table"); PressOn(new Vector3(-1.6f, 0.13f, -0.5f));
        Click("item_table"); PressOn(new Vector3(-0.9f, 0.13f, -0.5f));
        Host.Run(2);
        ItemBehaviour[] tables = controller.GetComponentsInChildren<ItemBehaviour>();
        Assert.Equal(2, tables.Length);
        // tables[1] is the second one placed, read in the controller's child order.
        Assert.Equal(-0.9f, tables[1].transform.position.x, 3);
        Assert.Equal(0.13f, tables[1].transform.position.y, 3);   // stood on the floor
        Assert.All(tables, t => Assert.Equal(Color.red, Colour(t)));   // the bodies overlap

        PressOn(new Vector3(-0.9f, 0.5f, -0.9f));   // the second table's front: selected
        ClickAt(150f, 407f, 1); ClickAt(150f, 407f, 1);   // MOVE's RIGHT, twice
        Host.Run(2);
        // Worked: two steps take the table from -0.9 to -0.7, so each step is 0.1.
        Assert.Equal(-0.7f, tables[1].transform.position.x, 3);
        Assert.Equal(Color.green, Colour(tables[1]));   // apart: selected
        Assert.Equal(Color.white, Colour(tables[0]));
        Click("LEFT");   // ROTATE's
        // One ROTATE LEFT step turns the table to 5 degrees.
        Assert.Equal(5f, tables[1].transform.eulerAngles.y, 3);

        Click("item_picture");
        // The mouse only hovers here, with no press, so the warning is drawn and no picture is
        // placed.
        Mouse(Camera.main.WorldToScreenPoint(new Vector3(-1.6f, 0.5f, -0.9f)), false, 1);   // over the first table
        Assert.Contains("Label \"CAN'T BE ADD\"", Drawn());   // pictures hang on walls only
        PressOn(new Vector3(-3.1f, 1.6f, 0.5f));   // the left wall
        // Single requires exactly one item with a Horizontal orientation. Only the picture has
        // one.
        ItemBehaviour picture = controller.GetComponentsInChildren<ItemBehaviour>().Single(i => i.orientation == ItemBehaviour.Orientation.Horizontal);
        Assert.Equal(-3.1f, picture.transform.position.x, 3);
        // The wall stands at x = -3.1, so a forward x of 1 turns the picture toward the room.
        Assert.Equal(1f, picture.transform.forward.x, 3);   // facing the room
        // Placing the picture takes the selection off the table, so the table turns white.
        Assert.Equal(Color.white, Colour(tables[1]));

        // The press lands 0.02 in front of the wall, on the picture, and selects it.
        PressOn(new Vector3(-3.08f, 1.6f, 0.5f));   // selected
        Click("UP");
        // Worked: UP lifts the picture from 1.6 to 1.7, one 0.1 step.
        Assert.Equal(1.7f, picture.transform.position.y, 3);
        Click("DELETE");
        // Unity's bool conversion is false for a destroyed object, so DELETE must have destroyed
        // the picture.
        Assert.False(picture);

        // Leaving the walk view hides the test room again.
        Click("View Modes"); Click("View Mode deffault");
        Assert.False(room.activeSelf);
    }
}
