// The main program's extra jobs (M18-M21), each run from the start as the example joins them:
// the chat, the MegaGrab screenshot (uploaded to the back ends started in-process), the traffic
// and the talking avatar (host option --extras).
using System;
using System.IO;
using System.Linq;
using BackEnd;
using Example;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class ExtrasTests : IDisposable
{
    public void Dispose()
    {
        MainExtras.Options.Clear();
        DynamicCarSpawnPointBehaviour.ms_iTotalCount = 0;
    }

    static void Start(string menu = "Pelsavik", params string[] extras)
    {
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        Texts.Reset();
        MainExtras.Options.Clear();
        foreach (string e in extras) MainExtras.Options.Add(e);
        Example.Program.Start("main", menu);
        Host.Run(10);
        Click("Houses A and B", 5);
        Click("Choose language", 40);
    }

    static void Click(string caption, int frames = 3) { GUIScript.Click(caption); Host.Run(frames); }
    static void Type(int field, string text) { GUIScript.Type(field, text); Host.Run(1); }

    /// <summary>What the code printed (the page's calls) while running the action.</summary>
    static string Printed(Action run)
    {
        TextWriter was = Console.Out;
        var w = new StringWriter();
        Console.SetOut(w);
        try { run(); } finally { Console.SetOut(was); }
        return w.ToString();
    }

    /// <summary>The controls drawn in a frame (the host's GUI trace).</summary>
    static string Drawn()
    {
        GUIScript.Trace = true;
        try { return Printed(() => Host.Run(1)); } finally { GUIScript.Trace = false; }
    }

    [Fact]
    public void M19_ChatStartsNamesSendsReceivesAndRestarts()
    {
        string page = Printed(() =>
        {
            Start("Normal");
            Type(0, "anna");
            Click("Chat login");
            Type(0, "Is house A free?");
            Click("Chat send");
        });
        Assert.Contains("[page] StartPrivateUnityChat()", page);
        Assert.Contains("[page] SetNewUserName(anna)", page);
        Assert.Contains("[page] SendUnityMessage(Is house A free?, anna)", page);

        GameObject.Find("Chat").SendMessage("OnReceivedMessage", "<span>agent:</span><h8>10:15</h8><br>Yes, it is.");
        string drawn = Drawn();
        Assert.Contains("Label \"agent\"", drawn);
        Assert.Contains("Label \"Yes, it is.\"", drawn);
        Assert.Contains("Label \"10:15\"", drawn);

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
        var server = new BackEndServer { Log = false };
        string dir = Path.Combine(Path.GetTempPath(), "extras-tests-" + Guid.NewGuid().ToString("N"));
        server.Start(0, dir);
        Environment.SetEnvironmentVariable("WWW_SERVER", server.BaseUrl);
        try
        {
            Start();
            Click("Mega Grab-Tooltip");
            int w = Screen.width * 2, h = Screen.height * 2;
            Click(w + "x" + h);
            Click("Mega Grab-Take Screenshot", 10);
            string name = MegaGrab.Get.ScreenshotName;
            Assert.StartsWith("screenshot_", name);
            byte[] png = File.ReadAllBytes(Path.Combine(dir, "files", "upload", name));
            Assert.Equal(w, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
            Assert.Equal(h, (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);
            string page = Printed(() => Click("Download Photo"));
            Assert.Contains("[page] DownloadScreenshot(http://www.planner-host.example/upload/" + name + ")", page);
        }
        finally
        {
            Environment.SetEnvironmentVariable("WWW_SERVER", null);
            server.Stop();
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void M21_TrafficDrivesTheWaypointsWithinTheCarLimit()
    {
        Start("Pelsavik", "traffic");
        Transform spawn = GameObject.Find("House_78_A/car_paths/spawn point").transform;
        Vector3 start = spawn.position;
        int most = 0;
        for (int i = 0; i < 300; i++)
        {
            Engine.Step();
            most = Math.Max(most, spawn.GetComponentsInChildren<DynamicCarBehaviour>().Length);
        }
        Assert.Equal(3, most);   // numberOfCars: the spawn point counts its cars
        Assert.Contains(spawn.GetComponentsInChildren<DynamicCarBehaviour>(), c => (c.transform.position - start).magnitude > 20f);
    }

    [Fact]
    public void M21_AvatarLooksAtItsGazePointTalksAndMovesIntoTheFlat()
    {
        Start("Pelsavik", "avatar");
        GameObject avatar = GameObject.Find("Avatar");
        Transform head = avatar.transform.Find("head");
        Vector3 gaze = avatar.transform.position + avatar.transform.forward * 4f + Vector3.up * 1.6f;
        Assert.True(Vector3.Angle(head.up, gaze - head.position) < 1f);   // the head's model turned by 90 degrees

        ClickAvatar();
        ClickAvatar();
        Host.Run(70);
        Assert.Equal(new Vector3(1f, 0.9f, 2f), avatar.transform.position);
        ClickAvatar();
        ClickAvatar();
        Host.Run(70);
        Assert.True(avatar == null);
    }

    static void ClickAvatar()
    {
        Input.HostMouse(Host.ScreenPointOf(GameObject.Find("Avatar")));
        Host.Press(new[] { KeyCode.Mouse0 }, 1);
        Host.Run(3);
    }
}
