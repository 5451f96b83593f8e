// The main program's jobs, run from the start through the GUI as the example joins the classes.
using Example;
using UnityEngine;
using Xunit;
using static Harness;

[Collection("engine")]
public class MainTests
{
    // Start-up: the flat selection screen, the first entry, English at the language choice.
    static void Start(string menu = "Pelsavik")
    {
        // Launch opens the given menu's selection screen, and the caption check confirms the first
        // entry is listed before Enter picks it, so every test begins from the same flat.
        Launch(menu);
        Assert.Contains("Houses A and B, promotion prices", GUIScript.LastCaptions);
        Enter();
    }

    [Fact]
    public void M1_StartUpShowsTheChosenEntryIn3D()
    {
        Start();
        // Assert.Same compares references, so the active flat script must be the very component on
        // flat (0, 0) and not merely an equal one.
        Assert.Same(FlatDB.GetFlat(0, 0).GetComponent<FlatInfo>(), MainControllerBehaviour.Get.GetActiveFlatScript());
        // Only the chosen entry is shown, while its neighbour (0, 1) stays inactive.
        Assert.True(FlatDB.GetFlat(0, 0).activeSelf);
        Assert.False(FlatDB.GetFlat(0, 1).activeSelf);
        Transform cam = MainCameraBehaviour.Get.transform;   // on the orbit: radius 20, height 2, looking at the point
        // The camera sits 20 out and 2 up from the orbit point, so its distance is √(20² + 2²) ≈
        // 20.1. Scaling the forward vector by that length must land on the offset to the point
        // within 0.05, which checks both the distance and the aim.
        Near(cam.forward * 20.1f, GameObject.Find("House_78_A/orbit point").transform.position - cam.position, 0.05f);
        // The base of 450000 is written apart from four further terms, all zero at the start. The
        // brick facade later expects 462000.
        Assert.Equal(450000f + 0f + 0f + 0f + 0f, MainControllerBehaviour.Get.GetFlatTypePrice());   // the entry's main_prices.xml
        Assert.Contains("View Modes", GUIScript.LastCaptions);
    }

    [Fact]
    public void M2_LanguageSwitchReloadsTheTexts()
    {
        Start();
        Assert.Equal("View Modes", Texts.Get("viewModes"));
        // L and F1 are pressed together for one frame, and the texts are read only after three
        // more frames have run.
        Host.Press(new[] { KeyCode.L, KeyCode.F1 }, 1);
        Host.Run(3);
        Assert.Equal("PL View Modes", Texts.Get("viewModes"));
        Assert.Contains("PL View Modes", GUIScript.LastCaptions);
        Start("NoEditMenu");                              // the flags: drawn by the menus other than Pelsavik
        // The flag buttons switch the language both ways, and each switch shows at once in the
        // captions.
        Click("flag_pl_small");
        Assert.Contains("PL View Modes", GUIScript.LastCaptions);
        Click("flag_en_small");
        Assert.Contains("View Modes", GUIScript.LastCaptions);
    }

    [Fact]
    public void M3_TourPlaysAndWalkPlacesTheCamera()
    {
        Start();
        Click("View Modes");
        Click("View Mode on Foot");
        // The view mode numbers are 1 for on foot and 2 for the tour. The next test adds 3 for
        // panorama, 5 for the mini orbit and 6 for elevation.
        Assert.Equal(1, MainCameraBehaviour.Get.GetViewModeNr());
        Click("View Mode animation");
        Assert.Equal(2, MainCameraBehaviour.Get.GetViewModeNr());
        Vector3 before = MainCameraBehaviour.Get.transform.position;
        // The click on ocIcons[10] runs 30 frames, and any change of camera position from where
        // the tour began passes.
        Click("ocIcons[10]", 30);
        Assert.NotEqual(before, MainCameraBehaviour.Get.transform.position);
    }

    [Fact]
    public void M3_TourSpeedMiniOrbitElevationAndPanorama()
    {
        Start("Normal");
        MainCameraBehaviour cam = MainCameraBehaviour.Get;
        // In this test the pointer is put at (600, 20) before each view-mode click.
        Mouse(600f, 20f); Click("View Mode animation");
        Click("ocIcons[12]");
        Assert.Equal(6f, cam.animationCameraSpeed);      // fast forward: twice the tour's speed of 3
        Mouse(600f, 20f); Click("View Mode deffault");
        Click("Inside"); Click("Walls", 30);              // the indoor walls: their mini orbit point
        Assert.Equal(5, cam.GetViewModeNr());
        // In the mini orbit it is the camera's parent, not the camera itself, that moves to the
        // walls' orbit point, so positions are read from transform.parent.
        Near(new Vector3(2f, 1.5f, 6f), cam.transform.parent.position);
        Mouse(600f, 20f); Click("View Mode elevation", 10);
        Assert.Equal(6, cam.GetViewModeNr());
        Near(new Vector3(0f, 3f, 20f), cam.transform.parent.position);
        Click("ocIcons[1]", 10);                          // the next elevation, a quarter turn on
        // A quarter turn about the vertical axis takes (0, 3, 20) to (-20, 3, 0). The height of 3
        // and the radius of 20 stay the same, and only the side changes.
        Near(new Vector3(-20f, 3f, 0f), cam.transform.parent.position);
        Mouse(600f, 20f); Click("View Mode panorama", 20);
        Assert.Equal(3, cam.GetViewModeNr());
        Near(new Vector3(0f, 1f, -3f), cam.transform.parent.position);
    }

    [Fact]
    public void M4_PickInTheViewAndWalkToTheNextElement()
    {
        Start();
        // ClickOn picks an object in the 3D view, and the facade's options appear without any list
        // being opened first.
        ClickOn(Find("House_78_A/house/facade"));
        Assert.Contains("facade_brick_icon", GUIScript.LastCaptions);   // the facade's options
        Start("Sylevik");
        FlatInfo flat = MainControllerBehaviour.Get.GetActiveFlatScript();
        ClickOn(Find("House_78_A/info_board"));             // an Info element: the info panel shows its texts
        // Drawn returns the GUI's draw calls as text, so texts are matched in the form Label "…".
        string info = Drawn();
        Assert.Contains("Label \"Built 2024\"", info);
        Assert.Contains("Label \"A two-storey house with a garden; the price includes the plot.\"", info);
        Click("Facade", 30);
        // Edit element (0, 1) is not yet marked before Next is pressed.
        Assert.False(flat.IsEditElementDisabled(0, 1));
        Mouse(990f, 475f, true, 40);                      // Next
        Assert.True(flat.IsEditElementDisabled(0, 1));    // the roof tiles, marked as walked through
        ClickOn(Find("House_78_A/house/facade"));           // picked in 3D, Next walks on from it as well
        // Picking in 3D brings up the facade's own options, and the following Next starts from
        // there.
        Assert.Contains("Label \"facade_brick_icon\"", Drawn());
        Mouse(990f, 475f, true, 40);
        Assert.Contains("Label \"roof_red_icon\"", Drawn());
    }

    [Fact]
    public void M8_DaytimeSetChangesLightAndSky()
    {
        Start("Normal");
        Light sun = Find("Directional Light").GetComponent<Light>();
        Mouse(700f, 20f); Click("Evening", 10);
        // The Evening preset sets fixed sun angles, a skybox material found by name and an exact
        // ambient colour with alpha 0.
        Near(new Vector3(10f, 120f, 0f), sun.transform.eulerAngles);
        Assert.Equal("Sky_Evening", MainCameraBehaviour.Get.GetComponent<Skybox>().material.name);
        Assert.Equal(new Color(60f / 255f, 50f / 255f, 70f / 255f, 0f), RenderSettings.ambientLight);
    }

    [Fact]
    public void M4_M5_SelectFromTheListAndChangeFinishes()
    {
        Start();
        Click("Edit List"); Click("Edit List-Outdoor"); Click("Outside"); Click("Facade", 30);
        Click("facade_brick_icon");
        FlatElementInfo facade = Find("House_78_A/house/facade").GetComponent<FlatElementInfo>();
        // Picking the brick icon sets colour option 1 on the facade, swaps the mesh's material and
        // adds 12000 to the price.
        Assert.Equal(1, facade.activeColorOption);
        Assert.StartsWith("facade_brick", Find("House_78_A/house/facade/facade mesh").GetComponent<Renderer>().sharedMaterial.name);
        Assert.Equal(450000f + 12000f, MainControllerBehaviour.Get.GetFlatTypePrice());
    }

    [Fact]
    public void M7_M9_HideRoofAndMirror()
    {
        Start();
        Click("Hide List"); Click("Roof");
        Assert.False(Find("House_78_A/house/roof").activeSelf);
        Click("Mirror Off-Tooltip");
        // Mirroring flips the whole flat by setting its x scale to -1, and turning it off sets 1
        // again.
        Assert.Equal(-1f, FlatDB.GetFlat(0, 0).transform.localScale.x);
        Click("Mirror On-Tooltip");
        Assert.Equal(1f, FlatDB.GetFlat(0, 0).transform.localScale.x);
    }

    [Fact]
    public void M5_ColorPickerDyesWithThePickedHue()
    {
        Start();
        Click("Edit List"); Click("Edit List-Outdoor"); Click("Outside"); Click("Facade", 30);
        // The first Mouse call only moves the pointer. The second presses at the same point and
        // runs three frames.
        Mouse(1172.4f, 413.8f);                           // the palette's top right corner: the pure hue
        Mouse(1172.4f, 413.8f, true, 3);
        FlatElementInfo facade = Find("House_78_A/house/facade").GetComponent<FlatElementInfo>();
        Assert.Equal(-1, facade.activeDyeOption);          // a custom colour
        Color c = facade.GetActiveDyeCustomColor();
        // A pure red hue must give red above 0.99 with green and blue exactly 0. The colour's text
        // is shown if the check fails.
        Assert.True(c.r > 0.99f && c.g == 0f && c.b == 0f, c.ToString());
    }

    [Fact]
    public void M6_SummaryListsTheChoicesAndGoesToThePage()
    {
        Start("Sylevik");
        Click("Facade", 30);
        Mouse(990f, 533f, true, 3);                       // Brick
        Click("Summary");
        string summary = Drawn();
        Assert.Contains("Label \"Facade\"", summary);
        Assert.Contains("Label \"Brick\"", summary);
        // 462.000 is 450000 + 12000, written with a dot as the thousands separator.
        Assert.Contains("Label \"462.000 PLN\"", summary);
        Click("Summary back", 40);
        // Printed captures what the click writes out, and the page call must carry the summary as
        // a table that holds the chosen finish.
        string page = Printed(() => Click("Send Project"));
        Assert.Contains("[page] SendConfStart(<table", page);
        Assert.Contains(">Brick<", page);
        Start("Normal");                                  // the colour schemes recount the price
        Click("Outside"); Click("Facade", 30); Click("facade_brick_icon");
        Assert.Equal(462000f, MainControllerBehaviour.Get.GetFlatTypePrice());
        Click("Color Scheme 1");
        // Each scheme sets its own whole price. Scheme 1 takes the brick's 462000 back to 450000,
        // and scheme 2 gives 470000.
        Assert.Equal(450000f, MainControllerBehaviour.Get.GetFlatTypePrice());
        Click("Color Scheme 2");
        Assert.Equal(470000f, MainControllerBehaviour.Get.GetFlatTypePrice());
        Start(); Click("Color Schemes"); Click("Color Scheme 2");   // Pelsavik's menu of schemes
        Assert.Equal(470000f, MainControllerBehaviour.Get.GetFlatTypePrice());
    }

    [Fact]
    public void M4_M10_NextPastTheLastElementThenTheSketches()
    {
        Start("Sylevik");
        // From Walls, one Next passes the last element. The run then leaves the summary and opens
        // the sketches, and none of this may print an exception.
        Click("Walls", 60);
        string run = Printed(() => { Mouse(990f, 475f, true, 40); Click("Summary back"); Click("Edit Option sketches", 5); });
        Assert.DoesNotContain("Exception", run);          // nothing is selected any more: deselecting again is harmless
        Assert.Contains("Label \"Sketches s0\"", Drawn());
    }

    [Fact]
    public void M8_CustomDaytimeAndNorthTurnTheSun()
    {
        Start();
        Click("Edit Mode-Garden"); Click("Daytimes");
        Mouse(1206.3f, 594f); Mouse(1206.3f, 594f, true); // 15:00 on the daytime bar
        Click("HS Orientation E");
        Assert.InRange(DaytimeController.Get.Daytime, 14.99f, 15.01f);
        Assert.Equal(-90f, DaytimeController.Get.NorthAngle);
        // The north angle of -90 reads back as 270 on the wind rose, because Euler angles come
        // back in the range 0 to 360.
        Near(new Vector3(0f, 270f, 0f), Find("Daytime Controller/Wind Rose").transform.eulerAngles);
        Vector3 sun = Find("Directional Light").transform.eulerAngles;
        Assert.InRange(sun.x, 37.45f, 37.55f);            // 37.5 degrees high at 15:00
        Assert.InRange(sun.y, 312.45f, 312.55f);          // 42.5 degrees round from north (270)
    }

    [Fact]
    public void M10_SketchesVisualsAndWalkMap()
    {
        Start("Sylevik");
        Click("Facade", 30);
        Click("Edit Option sketches", 5);
        Mouse(57f, 646f); Mouse(57f, 646f, true, 5);      // the ground floor's icon opens its window
        // Texture rectangles are matched exactly, so any change to the window layout, the zoom
        // step or the drag handling changes these numbers.
        Assert.Contains("Texture \"\" (212.5, 59.3, 800, 600)", Drawn());
        Click("ocIcons[4]", 2); Click("ocIcons[4]", 2);   // zoom in twice
        Host.Drag(new Vector3(640f, 360f, 0f), new Vector3(540f, 300f, 0f), 5);
        // After two zooms and a drag of (-100, -60), the texture is 960 × 720 instead of 800 ×
        // 600.
        Assert.Contains("Texture \"\" (32.5, 59.3, 960, 720)", Drawn());
        // mainMenuIcons[8] followed by Next brings both floor plans into one view.
        Click("mainMenuIcons[8]"); Click("Next", 5);      // the two combined
        string combined = Drawn();
        Assert.Contains("Label \"Ground floor plan\"", combined);
        Assert.Contains("Label \"First floor plan\"", combined);
        Click("Sketches exit", 40);
        Click("Floor", 30);
        Assert.Equal(1, MainCameraBehaviour.Get.GetViewModeNr());   // on foot
        string walk = Drawn();
        Assert.Contains("Label \"\" (226.4, 160, 644, 364)", walk);    // the floor's visual
        Assert.Contains("Label \"\" (5.1, 469.9, 199.7, 199.7)", walk); // the walk map
    }
}
