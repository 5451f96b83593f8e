// The main program's editor jobs (issue 6), each run from the start through the GUI and the mouse
// as the example's scripts do.
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class EditorTests
{
    static void Start(string menu = "Pelsavik")
    {
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        Texts.Reset();
        Program.Start("main", menu);
        Host.Run(10);
        Click("Houses A and B", 5);
        Click("Choose language", 40);
    }

    static void Click(string caption, int frames = 3) { GUIScript.Click(caption); Host.Run(frames); }

    static Vector3 Screen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

    static void ClickAt(Vector3 world) { Input.HostMouse(Screen(world)); Host.Run(1); Host.Press(new[] { KeyCode.Mouse0 }, 1); }

    static void Drag(Vector3 from, Vector3 to) { Host.Drag(Screen(from), Screen(to), 10); }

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
        Drag(new Vector3(12f, 0f, 9f), new Vector3(14f, 0f, 11f));
        Assert.True((g.GetPointPosition(2) - new Vector3(14f, 0f, 11f)).magnitude < 0.05f);
        Assert.True(g.FenceChanged);
        Assert.Equal(4, GameObject.Find("CustomFenceParent").transform.childCount);

        // Add a point on the front edge, a gate and a car gate.
        Click("Area Gizmo add");
        ClickAt(new Vector3(0f, 0f, -9f));
        Assert.Equal(5, g.GetPointsCount());
        Click("Area Gizmo add Gate");
        ClickAt(new Vector3(-6f, 0f, -9f));
        Click("Area Gizmo add Car Gate");
        ClickAt(new Vector3(-12f, 0f, 0f));
        Assert.Equal(2, g.GetGates().Length);
        Assert.Matches(@"\)AreaGizmo Gate ""Gate"" 4 (5\.99|6\.00)\d* Gate ""CarGate"" 0 (8\.99|9\.00)\d* \(AreaGizmo", g.GetProjectString());

        // Measure 10 m.
        Click("Area Gizmo measure");
        Drag(new Vector3(-5f, 0f, 2f), new Vector3(5f, 0f, 2f));
        Assert.Equal("10.00m", GameObject.Find("AreaGizmo/MeasuerDimension").GetComponent<TextMesh>().text.Trim());

        // Reset: the setter's rectangle, no gates.
        Click("Area Gizmo reset");
        Click("Area Gizmo reset yes");
        Assert.Equal(new[] { new Vector3(-12f, 0f, -9f), new Vector3(-12f, 0f, 9f), new Vector3(12f, 0f, 9f), new Vector3(12f, 0f, -9f) }, Outline(g));
        Assert.Empty(g.GetGates());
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
        Drag(new Vector3(0f, 0f, 15f), new Vector3(3f, 0f, 15f));
        Input.HostAxis("Mouse X", 0f);
        float y = g.transform.eulerAngles.y;
        Assert.True(y > 1f && Mathf.Abs(y / 5f - Mathf.Round(y / 5f)) < 0.01f, "rotation " + y);
        g.Reset();
        Assert.Equal(20f, g.GetGizmoWidth());
        Assert.Equal(15f, g.GetGizmoHeigth());
    }
}
