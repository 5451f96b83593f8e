// The main program's editor jobs, each run from the start through the GUI and the mouse
// as the example's scripts do.
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Harness;

[Collection("engine")]
public class EditorTests
{
    static Vector3[] Outline(AreaGizmo g) { return Enumerable.Range(0, g.GetPointsCount()).Select(g.GetPointPosition).ToArray(); }

    [Fact]
    public void M17_AreaGizmoOutlineFenceGatesMeasureAndReset()
    {
        Start();
        Click("Edit Mode-Garden");
        Click("Home Location", 60);
        AreaGizmo g = AreaGizmo.Get;
        Assert.True(g.gameObject.activeInHierarchy);
        Assert.Equal(4, g.GetPointsCount());
        Assert.Equal(new Vector3(12f, 0f, 9f), g.GetPointPosition(2));   // the flat's gizmo setter: 24 x 18

        // Drag a corner; the fence follows the outline.
        DragInWorld(new Vector3(12f, 0f, 9f), new Vector3(14f, 0f, 11f));
        Assert.True((g.GetPointPosition(2) - new Vector3(14f, 0f, 11f)).magnitude < 0.05f);
        Assert.True(g.FenceChanged);
        Assert.Equal(4, GameObject.Find("CustomFenceParent").transform.childCount);

        // Add a point on the front edge, a gate and a car gate.
        Click("Area Gizmo add");
        ClickInWorld(new Vector3(0f, 0f, -9f), 0);
        Assert.Equal(5, g.GetPointsCount());
        Click("Area Gizmo add Gate");
        ClickInWorld(new Vector3(-6f, 0f, -9f), 0);
        Click("Area Gizmo add Car Gate");
        ClickInWorld(new Vector3(-12f, 0f, 0f), 0);
        Assert.Equal(2, g.GetGates().Length);
        Assert.Matches(@"\)AreaGizmo Gate ""Gate"" 4 (5\.99|6\.00)\d* Gate ""CarGate"" 0 (8\.99|9\.00)\d* \(AreaGizmo", g.GetProjectString());

        // Measure 10 m.
        Click("Area Gizmo measure");
        DragInWorld(new Vector3(-5f, 0f, 2f), new Vector3(5f, 0f, 2f));
        Assert.Equal("10.00m", GameObject.Find("AreaGizmo/MeasuerDimension").GetComponent<TextMesh>().text.Trim());

        // Reset: the setter's rectangle, no gates.
        Click("Area Gizmo reset");
        Click("Area Gizmo reset yes");
        Assert.Equal(new[] { new Vector3(-12f, 0f, -9f), new Vector3(-12f, 0f, 9f), new Vector3(12f, 0f, 9f), new Vector3(12f, 0f, -9f) }, Outline(g));
        Assert.Empty(g.GetGates());
    }

    // M17 corners: CUSTOM mode (a client's gizmo prefab sets it; the host's --area-gizmo custom) edits
    // the four corners that the flat's setter places; a dragged corner stays where it is dropped and
    // the edges' lengths follow.
    [Fact]
    public void M17_CustomModeCornerDragged()
    {
        MainEditors.GizmoMode = AreaGizmo.Mode.CUSTOM;
        try { Start(); }
        finally { MainEditors.GizmoMode = null; }
        Click("Edit Mode-Garden");
        Click("Home Location", 60);
        AreaGizmo g = AreaGizmo.Get;
        Assert.Equal(AreaGizmo.Mode.CUSTOM, g.m_iMode);
        Transform corner = g.transform.Find("CornerPoint_2");
        Assert.Equal(new Vector3(12f, 0f, 9f), corner.position);   // the setter's 24 x 18 m
        DragInWorld(new Vector3(12f, 0f, 9f), new Vector3(14f, 0f, 11f));
        Host.Run(5);
        Assert.True((corner.position - new Vector3(14f, 0f, 11f)).magnitude < 0.05f, "dropped at " + corner.position);
        Assert.Equal("26.08m", g.transform.Find("Dimension_1").GetComponent<TextMesh>().text);   // from (-12, 9)
        Assert.Equal("20.10m", g.transform.Find("Dimension_2").GetComponent<TextMesh>().text);   // to (12, -9)
        Assert.Equal(new Vector3(12f, 0f, -9f), g.transform.Find("CornerPoint_3").position);   // the others stay
    }

    // Rectangle mode (the other menus' gizmo): a drag outside the rectangle turns it in 5 degree
    // steps; Reset goes back to the size the gizmo woke with.
    [Fact]
    public void AreaGizmoRectangleRotatesInDegreeStepsAndResets()
    {
        Start("Normal");
        MainControllerBehaviour.Get.SetAreaGizmoViewMode();   // the view mode menu's area gizmo entry
        Host.Run(60);
        AreaGizmo g = AreaGizmo.Get;
        Assert.Equal(AreaGizmo.Mode.RECTANGLE, g.m_iMode);
        Assert.Equal(24f, g.GetGizmoWidth());
        Input.HostAxis("Mouse X", 1f);
        DragInWorld(new Vector3(0f, 0f, 15f), new Vector3(3f, 0f, 15f));
        Input.HostAxis("Mouse X", 0f);
        float y = g.transform.eulerAngles.y;
        Assert.True(y > 1f && Mathf.Abs(y / 5f - Mathf.Round(y / 5f)) < 0.01f, "rotation " + y);
        g.Reset();
        Assert.Equal(20f, g.GetGizmoWidth());
        Assert.Equal(15f, g.GetGizmoHeigth());
    }

    // M17: the blueprint underlay under the area gizmo and the elevation view's background, each
    // uploaded through the page (its answer comes to OnImageUploaded), scaled, moved, turned, cleared.
    [Fact]
    public void M17_BlueprintUnderlayAndElevationBackground()
    {
        Start("Pelsavik", GuiBehaviour.MenuVersion.II);
        Click("Edit Mode-Garden");
        Click("Home Location", 60);
        Blueprint bp = Blueprint.Get;
        Click("Blueprint Load");
        bp.SendMessage("OnImageUploaded", "Images/main_visual_garden.png");
        Host.Run(2);
        Assert.True(bp.IsBlueprontVisible());
        Assert.Equal(15f * 640f / 360f, bp.GetBlueprintScale().x, 3);   // the 640 x 360 image, 15 m high
        Type(0, "20", 2);
        Assert.Equal(20f, bp.GetBlueprintScale().x, 3);
        Assert.Equal(11.25f, bp.GetBlueprintScale().y, 3);
        Click("moveUp");
        Click("rotateLeft");
        Assert.Equal(0.2f, bp.transform.localPosition.z, 3);
        Assert.Equal(359.5f, bp.transform.localEulerAngles.y, 2);
        Click("Blueprint Clear");
        Click("Area Gizmo reset yes");
        Assert.False(bp.IsBlueprintReady());
        Assert.False(bp.GetComponent<Renderer>().enabled);
        Assert.Equal(Vector3.one, bp.transform.localScale);

        GraphicBackground bg = GraphicBackground.Get;
        Click("Elevation Camera", 30);
        Click("Elevation Background Load");
        bg.SendMessage("OnImageUploaded", "Images/main_visual_front.png");
        Host.Run(2);
        Assert.True(bg.IsBackgroundVisible());
        Assert.Equal(40f, bg.transform.localScale.x, 3);
        Vector3 at = bg.transform.position;
        Click("moveUp");
        Assert.True(bg.transform.position.y > at.y, "moved up: " + bg.transform.position);
        Click("Elevation Background Clear");
        Click("Area Gizmo reset yes");
        Assert.False(bg.IsBackgroundVisible());
        Assert.False(bg.GetComponent<Renderer>().enabled);
    }
}

// The garden editor (M16) and the furnishings (M15) place catalogue items: the back ends run
// in-process over the sample catalogue with the garden collection of example/editor-garden.
[Collection("engine")]
public class GardenAndFurnishingsTests : System.IDisposable
{
    readonly BackEnds backEnds = new BackEnds("editor-tests-", "editor-garden");

    public void Dispose() { backEnds.Dispose(); }

    // The start, then the catalogue loaded.
    static void Start(GuiBehaviour.MenuVersion version = GuiBehaviour.MenuVersion.I)
    {
        Harness.Start("Pelsavik", version);
        StepUntil(() => DatabaseManager.GetInstance().IsFullyLoaded());
    }

    static GameObject[] Items(Component editor, string name)
    {
        return editor.GetComponentsInChildren<DatabaseObject>().Where(d => d.transform.parent == editor.transform && d.name == name).Select(d => d.gameObject).ToArray();
    }

    [Fact]
    public void M16_GardenEditorPlacesSelectsMovesRotatesReplacesDeletesAndClears()
    {
        Start();
        // The bench's model carries its mesh on a child, as imported models do: the pick, the turn,
        // the drag and the replace act on the placed item, not on the mesh the ray hits.
        DatabaseEntry entry = DatabaseManager.GetInstance().GetEntryByID("402");
        entry.StartDownloading();
        StepUntil(() => entry.IsDownloaded(), 100);
        GameObject model = entry.GetPrefab();
        foreach (Component c in model.GetComponents<Component>().Where(c => !(c is Transform)).ToArray()) Object.DestroyImmediate(c, true);
        GameObject mesh = new GameObject("bench mesh");
        mesh.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "bench mesh", vertices = new[] { -Vector3.one * 0.5f, Vector3.one * 0.5f } };
        mesh.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        mesh.transform.SetParent(model.transform, false);
        GardenEditor ge = GardenEditor.GetInstance();
        Click("Edit Mode-Garden");
        Assert.False(MainControllerBehaviour.Get.FlatEditMode);
        Click("GardenEditor");
        Click("Vegetation", 5);
        Click("401", 5);   // a thumbnail places one item
        ClickInWorld(new Vector3(6f, 0f, 6f), 1, 2);
        Click("401", 5);
        ClickInWorld(new Vector3(8f, 0f, 6f), 1, 2);
        Host.Run(3);
        GameObject[] thujas = Items(ge, "thuja");
        Assert.Equal(2, thujas.Length);
        Near(new Vector3(6f, 0f, 6f), thujas[0].transform.position, 0.05f);
        Assert.Equal(DatabaseObject.Category.OGROD_ROSLINY, thujas[0].GetComponent<DatabaseObject>().m_iCategory);

        // A plant line: the start, then the end 3 m on; plants step by half their diagonal (0.71 m).
        Click("GE Plant Line");
        Click("404", 5);
        ClickInWorld(new Vector3(6f, 0f, 2f), 1, 2);
        ClickInWorld(new Vector3(9f, 0f, 2f), 1, 2);
        Host.Run(2);
        Assert.Equal(4, Items(ge, "boxwood").Length);

        // A garden bench, then a path line of 4 slabs facing its end, and a single slab.
        Click("Back");
        Click("Garden Furnishings");
        Click("402", 5);
        ClickInWorld(new Vector3(10f, 0f, 4f), 1, 2);
        Click("Back");
        Click("Garden Floor");
        Click("403", 5);
        ClickInWorld(new Vector3(0f, 0f, 8f), 1, 2);
        ClickInWorld(new Vector3(4f, 0f, 8f), 1, 2);
        Click("GE Path Single");
        Click("403", 5);
        ClickInWorld(new Vector3(0f, 0f, 10f), 1, 2);
        Host.Run(2);
        GameObject[] slabs = Items(ge, "path_slab");
        Assert.Equal(5, slabs.Length);
        Assert.Equal(90f, slabs[1].transform.eulerAngles.y, 1);
        Click("Back");
        Assert.Equal(GardenEditor.Mode.Idle, ge.GetMode());

        // Select the bench, turn it 15 degrees, drag it 2 m, replace it by a table, delete that.
        GameObject bench = Items(ge, "garden_bench").Single();
        ClickInWorld(new Vector3(10f, 0f, 4f), 1, 2);
        Assert.Equal(1, ge.GetSelectionCount());
        Assert.Equal(2, ge.GetProjectString().Split("\"402\"").Length);   // the selection's highlight is not saved as an item
        Click("m_Tex_RotateCW");
        Assert.Equal(15f, bench.transform.eulerAngles.y, 1);
        DragInWorld(new Vector3(10f, 0f, 4f), new Vector3(10f, 0f, 6f));
        Near(new Vector3(10f, 0f, 6f), bench.transform.position, 0.2f);
        Click("GE Replace Selected");
        Click("405", 5);
        Assert.False(bench);
        GameObject table = Items(ge, "garden_table").Single();
        Near(new Vector3(10f, 0f, 6f), table.transform.position, 0.2f);
        Assert.Equal(1, ge.GetSelectionCount());
        Click("GE Delete Selected (1)", 2);
        Assert.False(table);

        // A garden loaded while a slab is selected replaces the items and ends the selection.
        ClickInWorld(new Vector3(0f, 0f, 10f), 1, 2);
        Assert.Equal(1, ge.GetSelectionCount());
        string loaded = Printed(() => { ge.LoadFromBuffer(" )GardenEditor " + ge.GetProjectString() + " (GardenEditor "); Host.Run(3); });
        Assert.DoesNotContain("Exception", loaded);
        Assert.Equal(0, ge.GetSelectionCount());
        Assert.Equal(5, Items(ge, "path_slab").Length);

        // Clear the plants: the path stays; back in flat mode the garden is the custom one.
        Click("GardenEditor");
        Click("Vegetation");
        Click("GE Clear Plants");
        Click("GE Clear Plants Confirmed");
        Assert.Empty(Items(ge, "thuja"));
        Assert.Empty(Items(ge, "boxwood"));
        Assert.Equal(5, Items(ge, "path_slab").Length);
        Click("Edit Mode-Flat");
        Assert.True(MainControllerBehaviour.Get.FlatEditMode);
        Assert.False(MainControllerBehaviour.Get.GetActiveFlatScript().IsDefaultGardenEnabled);
    }

    // M15: the furnishings of menu version II (HomeFurnishings2); the camera stands at the main start
    // point, (0, 1.6, 0) looking north, over the flat's floor (its top 0.1 high).
    [Fact]
    public void M15_FurnishingsPlaceSelectMoveRotateVariantReplaceDeleteAndClear()
    {
        Start(GuiBehaviour.MenuVersion.II);
        FurnishingsController fc = FurnishingsController.Get;
        Click("Furnishing", 5);
        Assert.Equal(5, fc.GetCategoriesCount());   // sofas, tables, chairs, beds, lighting
        Click("Furnishing-Custom Category 2 (2)");
        Click("102", 10);
        ClickInWorld(new Vector3(0f, 0.1f, 3f), 1, 2);   // on the floor's top
        Click("Furnishing-Custom Category 0 (1)");
        Click("101", 10);
        ClickInWorld(new Vector3(1f, 0.1f, 3f), 1, 2);
        GameObject chair = Items(fc, "chair_oslo").Single();
        Near(new Vector3(0f, 0.11f, 3f), chair.transform.position, 0.05f);
        Near(new Vector3(1f, 0.11f, 3f), Items(fc, "sofa_oslo").Single().transform.position, 0.05f);

        // Select, turn, drag 1 m north, take the second material variant (the bundle's MaterialVariants).
        ClickInWorld(new Vector3(0f, 0.11f, 3f), 1, 2);
        Assert.Equal(1, fc.GetSelectionCount());
        Assert.Equal(3, fc.MaterialVariantsCount());
        Click("m_Tex_RotateCW");
        Assert.Equal(15f, chair.transform.eulerAngles.y, 1);
        DragInWorld(new Vector3(0f, 0.11f, 3f), new Vector3(0f, 0.11f, 4f));
        Near(new Vector3(0f, 0.11f, 4f), chair.transform.position, 0.05f);
        ClickAt(1087.4f, 521.5f, 0);   // the second swatch
        Assert.Equal("chair_oslo_walnut", chair.GetComponent<Renderer>().sharedMaterial.name);

        // Replace by the Bergen chair (selected in its place), delete it; clear all takes the sofa.
        Click("FC Replace Selected");
        Click("106", 10);
        Assert.False(chair);
        GameObject bergen = Items(fc, "chair_bergen").Single();
        Near(new Vector3(0f, 0.11f, 4f), bergen.transform.position, 0.05f);
        Assert.Equal(1, fc.GetSelectionCount());
        Click("FC Delete Selected (1)");
        Assert.False(bergen);
        Click("Furnishing-Clear");
        Click("Furnishing-Clear Confirmed");
        Assert.Empty(fc.GetComponentsInChildren<DatabaseObject>());
    }

    static void LogIn(bool register)
    {
        Click("Network");
        if (register)
        {
            Click("Register Now");
            GUIScript.Type(0, "eva@example.com"); GUIScript.Type(1, "secret5"); Host.Run(1);
            Click("Submit", 5);
        }
        Click("Log In Now");
        GUIScript.Type(0, "eva@example.com"); GUIScript.Type(1, "secret5"); Host.Run(1);
        Click("Login Now", 5);
        Assert.True(Online.Get().IsLoggedIn());
    }

    // The save and load round trip (Pelsavik, top menu I: the flat editor holds the furniture): a chair in its
    // second finish (placed as a loaded project places it: this menu draws no flat editor), a plant,
    // the outline with a dragged corner, a gate and a car gate, saved online; a fresh start loads them.
    [Fact]
    public void ProjectSavedOnlineLoadsBackFurnitureVariantsGardenOutlineFenceAndGates()
    {
        Start();
        LogIn(true);
        FlatEditor fe = FlatEditor.GetInstance();
        GameObject flat = FlatDB.GetFlat(0, 0);
        fe.LoadFromBuffer("", " )Furnishings DBO2 \"102\" 1 0.11 3 0 90 0 1 1 1 1 1 (Furnishings ", true, flat);
        Host.Run(5);
        Click("Edit Mode-Garden");
        Click("Vegetation", 5);
        Click("401", 5);
        ClickInWorld(new Vector3(6f, 0f, 6f), 1, 2);
        Click("Back");
        Click("Home Location", 60);
        AreaGizmo g = AreaGizmo.Get;
        DragInWorld(new Vector3(12f, 0f, 9f), new Vector3(14f, 0f, 11f));
        Click("Area Gizmo add Gate");
        ClickInWorld(new Vector3(-6f, 0f, -9f), 1, 2);
        Click("Area Gizmo add Car Gate");
        ClickInWorld(new Vector3(-12f, 0f, 0f), 1, 2);
        Vector3[] outline = Enumerable.Range(0, g.GetPointsCount()).Select(g.GetPointPosition).ToArray();
        string gates = g.GetProjectString();
        Assert.Equal(2, g.GetGates().Length);
        Click("Network");
        Click("Save Project");
        Type(0, "Garden villa");
        Click("Save Now", 5);

        Start();
        flat = FlatDB.GetFlat(0, 0);
        LogIn(false);
        Click("Load Project");
        Click("Garden villa", 5);
        StepUntil(() => GameObject.Find("Flat Editor/chair_oslo") != null);
        GameObject chair = GameObject.Find("Flat Editor/chair_oslo");
        Assert.NotNull(chair);
        Near(new Vector3(1f, 0.11f, 3f), chair.transform.position, 0.05f);
        Assert.Equal(90f, chair.transform.eulerAngles.y, 1);
        Assert.Equal("chair_oslo_walnut", chair.GetComponent<Renderer>().sharedMaterial.name);
        Near(new Vector3(6f, 0f, 6f), Items(GardenEditor.GetInstance(), "thuja").Single().transform.position, 0.05f);
        g = AreaGizmo.Get;
        Assert.Equal(outline, Enumerable.Range(0, g.GetPointsCount()).Select(g.GetPointPosition).ToArray());
        Assert.Equal(gates, g.GetProjectString());
        Assert.False(MainControllerBehaviour.Get.GetActiveFlatScript().IsDefaultFenceEnabled);   // the flat shows the custom fence
        Assert.Equal(2, flat.transform.Find("house/fence base").GetComponentsInChildren<Renderer>().Count(r => r.name.StartsWith("skrzydlo")));   // the gates' copies
    }
}

// M14 the flat editor (the Normal menu draws it), against the catalogue of the back ends in-process.
[Collection("engine")]
public class FlatEditorTests : System.IDisposable
{
    readonly BackEnds backEnds = new BackEnds("flat-editor-tests-");

    public void Dispose() { backEnds.Dispose(); }

    // Holds the left button on a gizmo handle while the mouse moves right.
    static void DragHandle(string handle, int frames) { HoldSlidingRight(Host.ScreenPointOf(GameObject.Find("Flat Editor/Gizmo/" + handle)), frames, 2); }

    static FlatEditor Start()
    {
        Harness.Start("Normal");
        ClickAt(21f, 534f);                              // the editor's Furnishing icon
        return FlatEditor.GetInstance();
    }

    [Fact]
    public void M14_PlaceMoveRotateDeleteAProductPaintAWallAndLoadTheBlockBack()
    {
        FlatEditor fe = Start();
        Assert.Equal(FlatEditor.Mode.FURNISHING, fe.m_iMode);
        Click("Sofas");
        Assert.Equal(1, fe.GetObjectListCount());
        Assert.Equal("Oslo sofa", fe.GetObjectList(0).GetName());
        ClickAt(300f, 386f, 0);                           // the product, while the mouse is on the sky: nothing to place on
        string sky = Printed(() => Mouse(640f, 715f, false, 5));
        Assert.DoesNotContain("Exception", sky);
        Assert.Null(fe.m_ActiveObject);
        Mouse(300f, 386f, false, 5);                      // back over the flat: downloaded, follows the mouse
        Assert.NotNull(fe.m_ActiveObject);
        ClickOn("House_78_A/house/Floor_Kitchen", 5);       // dropped on the kitchen floor; the next copy follows
        GameObject sofa = GameObject.Find("Flat Editor").transform.Cast<Transform>().First(t => t.name == "sofa_oslo" && t.gameObject != fe.m_ActiveObject).gameObject;
        Assert.True(Mathf.Abs(sofa.transform.position.y - 0.13f) < 0.02f, "on the floor: " + sofa.transform.position.y);
        Click("FED Stop Placing Object");
        Assert.Null(fe.m_ActiveObject);
        ClickOn("House_78_A/house/Floor_Kitchen");          // select the placed sofa
        Assert.Same(sofa, fe.m_Selected);

        Vector3 at = sofa.transform.position;
        DragHandle("Move_X", 10);
        Assert.True(Mathf.Abs(sofa.transform.position.x - at.x) > 0.1f, "moved along x: " + sofa.transform.position);
        Assert.Equal(at.z, sofa.transform.position.z, 3);
        DragHandle("Rotate_Y", 40);
        float y = sofa.transform.eulerAngles.y;
        Assert.True(y > 1f && Mathf.Abs(y / 5f - Mathf.Round(y / 5f)) < 0.01f, "turned in 5 degree steps: " + y);

        Wall wall = GameObject.Find("House_78_A/house/Wall_Kitchen").GetComponent<Wall>();
        wall.SetSideColor(Wall.Side.RIGHT, Color.red);
        string project = fe.GetProjectString();
        Vector3 placed = sofa.transform.position;
        Host.Press(new[] { KeyCode.Delete }, 1);
        Host.Run(2);
        Assert.Null(GameObject.Find("Flat Editor/sofa_oslo"));

        // Paint: the catalogue's paint (found by the search) on the wall's side facing the camera.
        ClickAt(26f, 720f - 623f);                        // tree sorting: producers first (the search spans every category)
        Click("Szukaj...");
        Type(0, "paint", 3);
        ClickAt(300f, 386f, 5);
        Assert.Equal(FlatEditor.Mode.WALLSIDE, fe.m_iMode);
        ClickOn("House_78_A/house/Wall_Kitchen/Right");
        Color painted = wall.GetSideColor(Wall.Side.RIGHT);
        Assert.NotEqual(Color.red, painted);
        Assert.Equal(wall.GetSideColor(Wall.Side.RIGHT), wall.transform.Find("Right").GetComponent<Renderer>().sharedMaterial.color);

        // The project block as Online writes it (the garden's block after it): the sofa and the
        // wall's colours come back; the garden's item stays out of the furniture.
        Assert.Matches(@"DBO2 ""101"" [-\d. ]+ 0 ", project);
        fe.LoadFromBuffer("Villa", " )Furnishings " + project + " (Furnishings  )GardenEditor DBO2 \"202\" 1 0 1 0 0 0 1 1 1 (GardenEditor ", true, GameObject.Find("House_78_A"));
        Host.Run(5);
        GameObject back = GameObject.Find("Flat Editor/sofa_oslo");
        Assert.NotNull(back);
        Assert.True((back.transform.position - placed).magnitude < 0.01f, "loaded at " + back.transform.position);
        Assert.Equal(y, back.transform.eulerAngles.y, 1);
        Assert.Null(GameObject.Find("Flat Editor/lamp_bergen"));
        Assert.Equal(Color.red, wall.GetSideColor(Wall.Side.RIGHT));
    }
}

// The rest of M14 (the flat editor of the Normal menu) over the sample catalogue with the "Home"
// collection of example/editor-flat: material variants, tiling with TileMaker, a wallpaper, a fence
// handed to the area gizmo and a roof window.
[Collection("engine")]
public class FlatEditorPartsTests : System.IDisposable
{
    readonly BackEnds backEnds = new BackEnds("flat-editor-parts-", "editor-flat");

    public void Dispose() { backEnds.Dispose(); }

    static FlatEditor Start()
    {
        Harness.Start("Normal");
        return FlatEditor.GetInstance();
    }

    // The catalogue's product in the first cell of the category's grid, downloaded.
    static void Product(string category)
    {
        ClickAt(21f, 534f, 5);   // the editor's Furnishing icon
        Click(category);
        ClickAt(300f, 386f, 10);
    }

    static TileArea[] Areas() { return TileMaker.GetInstance().GetComponentsInChildren<TileArea>(); }

    // TileMaker (the scene's Tiles button starts it) over the kitchen: a tile chosen in the editor's
    // tile list, the whole floor and the wall's side covered, an area drawn, split, then edited (an
    // edge dragged, the tiles centred, the split-off part destroyed).
    [Fact]
    public void M14_TileMakerCoversDrawsSplitsAndEditsAreasOnTheFloor()
    {
        FlatEditor fe = Start();
        TileMaker tm = TileMaker.GetInstance();
        Assert.True(GameObject.Find("Editor Tools/Tiles").GetComponent<UnityEngine.UI.Button>().Press());
        Host.Run(2);
        Click("Choose Tile", 6);
        Assert.Equal(FlatEditor.Mode.TILES, fe.m_iMode);
        Assert.Equal("Stone tile 30x60", fe.GetObjectList(0).GetName());
        ClickAt(300f, 386f, 5);
        Assert.Equal(TileMaker.Mode.Main, tm.m_iMode);
        Assert.Equal(FlatEditor.Mode.MAIN, fe.m_iMode);

        // Cover all: one area over the whole 4.5 x 4.5 m floor (a unit plate scaled from its corner),
        // 1 cm above it, 30 x 60 cm tiles repeated 4.5/0.3 x 4.5/0.6 times.
        Click("Cover All");
        ClickOn("House_78_A/house/Floor_Kitchen");
        TileArea cover = Areas().Single();
        Near(new Vector3(2.45f, 0.13f, -2.45f), cover.transform.position, 0.02f);
        Assert.Equal(4.5f, cover.GetWidthAbs(), 3);
        Assert.Equal(4.5f, cover.GetHeightAbs(), 3);
        Material m = cover.GetComponent<Renderer>().sharedMaterial;
        Assert.Equal("tile_stone_30x60", m.name);
        Assert.Equal(15f, m.GetTextureScale("_MainTex").x, 3);
        Assert.Equal(7.5f, m.GetTextureScale("_MainTex").y, 3);
        // And the kitchen wall's side facing the camera (+x): one area of its 4.2 x 2.6 m, 1 cm off it.
        ClickOn("House_78_A/house/Wall_Kitchen/Right");
        TileArea side = Areas().Single(a => a != cover);
        Near(new Vector3(0.16f, 1.4f, -2.3f), side.transform.position, 0.02f);
        Near(Vector3.right, side.transform.forward, 0.02f);
        Assert.Equal(4.2f, side.GetWidthAbs(), 3);
        Assert.Equal(2.6f, side.GetHeightAbs(), 3);

        // Draw a 2 x 3 m area from corner to corner.
        Click("Cancel Q");
        Click("Draw Area");
        ClickInWorld(new Vector3(1f, 0.12f, -1f));
        ClickInWorld(new Vector3(3f, 0.12f, -4f));
        Assert.Equal(TileMaker.Mode.Main, tm.m_iMode);
        TileArea drawn = Areas().Single(a => a != cover && a != side);
        Assert.Equal(2f, drawn.GetWidthAbs(), 2);
        Assert.Equal(3f, drawn.GetHeightAbs(), 2);
        Near(new Vector3(2f, 0.13f, -2.5f), drawn.transform.position, 0.02f);

        // Split it across where the mouse is, 0.5 m from its side.
        Click("Split Area");
        ClickInWorld(new Vector3(2.5f, 0.13f, -2.5f));
        TileArea part = Areas().Single(a => a != cover && a != side && a != drawn);
        Assert.Equal(2f, drawn.GetWidthAbs() + part.GetWidthAbs(), 1);
        Assert.Equal(0.5f, part.GetWidthAbs(), 1);
        Assert.Equal(3f, part.GetHeightAbs(), 2);

        // Edit the drawn area: its side edge dragged out, the tiles centred; then the split-off
        // part destroyed.
        Click("Cancel Q");
        ClickInWorld(drawn.transform.position);
        Assert.Equal(TileMaker.Mode.EditArea, tm.m_iMode);
        float width = drawn.GetWidthAbs();
        HoldSlidingRight(Camera.main.WorldToScreenPoint(drawn.transform.position - drawn.transform.right * (0.5f * drawn.GetWidth() - 0.05f)), 15);
        Assert.Equal(width + 14f / 30f, drawn.GetWidthAbs(), 2);   // grabbed in the first frame, then 1/30 m a frame
        ClickAt(109f, 720f - 334f);   // the alignment grid's centre
        Assert.True(drawn.IsAlignment(0, 0));
        Assert.NotEqual(Vector2.zero, drawn.GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex"));
        Click("Cancel Q");
        ClickInWorld(part.transform.position);
        Click("Destroy Area");
        Assert.False(part);
        Assert.Equal(3, Areas().Length);
        Assert.Equal(TileMaker.Mode.Main, tm.m_iMode);
    }

    // A chair's second finish from the swatch strip; a fence product handed to the area gizmo; a
    // wallpaper on the kitchen wall (wallpapering is started by the editor's caller, ForceMode),
    // selected and resized by a corner; a roof window on a house model's roof.
    [Fact]
    public void M14_MaterialVariantFenceWallpaperAndRoofWindow()
    {
        FlatEditor fe = Start();
        Product("Chairs");
        // The mouse rests on the placed chair (the flat's layer, no FlatElementInfo above it): the
        // main controller's hover highlight passes over it without an exception.
        string log = Printed(() =>
        {
            ClickOn("House_78_A/house/Floor_Kitchen", 5);
            Click("FED Stop Placing Object");
            ClickOn("House_78_A/house/Floor_Kitchen");
        });
        Assert.DoesNotContain("Exception", log);
        GameObject chair = fe.m_Selected;
        Assert.Equal("chair_oslo", chair.name);
        ClickAt(397f, 720f - 211f);   // the strip's second swatch
        Assert.Equal("chair_oslo_walnut", chair.GetComponent<Renderer>().sharedMaterial.name);

        // The fence goes to the area gizmo (whose rectangle mode builds no fence), not into the flat.
        Product("Fences");
        Assert.Equal(FlatEditor.Mode.MAIN, fe.m_iMode);
        Assert.Null(GameObject.Find("Flat Editor/fence_wood"));
        object fence = typeof(AreaGizmo).GetField("m_FencePrefab", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(AreaGizmo.Get);
        Assert.Equal("fence_wood", ((Fence)fence).name);

        // Wallpaper: 300 x 250 cm on the wall's side facing the kitchen (+x), 1 cm off it.
        fe.ForceMode(FlatEditor.Mode.WALLPAPERS);
        Host.Run(2);
        ClickAt(300f, 386f, 10);
        ClickOn("House_78_A/house/Wall_Kitchen/Right");
        WallElement we = GameObject.Find("WallElement").GetComponent<WallElement>();
        Assert.Equal("wallpaper_forest", we.GetImageName());
        Assert.Equal("300", we.GetWidth(true));
        Assert.Equal("250", we.GetHeight(true));
        Assert.Equal(0.16f, we.transform.position.x, 2);
        Assert.Equal(1.4f, we.transform.position.y, 2);   // centred on the wall's 2.6 m from the floor at 0.1
        Near(Vector3.right, we.transform.forward, 0.02f);
        Host.Press(new[] { KeyCode.Q }, 1);
        ClickInWorld(we.transform.position);
        Assert.Same(we, fe.m_SelectedWallElement);
        Assert.Equal(FlatEditor.Mode.WALLPAPERS, fe.m_iMode);
        Assert.True(we.transform.Find("Corner_LU").gameObject.activeSelf);
        HoldSlidingRight(Camera.main.WorldToScreenPoint(we.transform.Find("Corner_LU").position), 10);
        Assert.NotEqual("300", we.GetWidth(true));
        Assert.NotEqual("250", we.GetHeight(true));

        // A house model (set at the origin), then a roof window clicked onto its roof: glued to the
        // roof's face where the ray met it; the editor then stops.
        Host.Press(new[] { KeyCode.Q }, 1);
        Product("Houses");
        GameObject house = GameObject.Find("Flat Editor/house_gable_roof");
        Near(new Vector3(0f, 0.26f, 0f), house.transform.position, 0.02f);
        Product("Windows");
        ClickOn("House_78_A/house/floor");
        Window window = GameObject.Find("Flat Editor").GetComponentsInChildren<Window>().Single();
        Host.Run(1);
        Assert.Equal(0.5f, window.transform.position.z, 3);   // the house's front face
        Assert.True(Mathf.Abs(window.transform.position.x) <= 0.5f && Mathf.Abs(window.transform.position.y - 0.26f) <= 0.5f, "on the face: " + window.transform.position);
        Assert.False(fe.m_bEnabled);
    }
}
