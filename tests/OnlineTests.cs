// The main program's online jobs (M11-M13, the catalogue), each run from the start against the back ends
// (stubs/Server) started in-process on a free port, through the GUI as the example's scripts do.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;
using static Harness;

[Collection("engine")]
public class OnlineTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own back ends. Stored reads
    /// the files they write under backEnds.Dir.
    /// </summary>
    readonly BackEnds backEnds = new BackEnds("online-tests-");

    /// <summary>
    /// Static state outlives a test. The page URL, the extras options and the remembered login in
    /// PlayerPrefs are reset so that the next test starts without a URL, the api connector or an
    /// automatic login.
    /// </summary>
    public void Dispose()
    {
        Application.absoluteURL = "";
        MainExtras.Options.Clear();
        PlayerPrefs.DeleteKey("PreviousLogin");
        PlayerPrefs.DeleteKey("PreviousPass");
        backEnds.Dispose();
    }

    // The start: the first entry of the selection screen (or the page URL's id), English; the scene holds the
    // service connector, or the api connector instead (a client's scene: --extras quasatro).
    static void Start(string menu, string url = "", GuiBehaviour.MenuVersion version = GuiBehaviour.MenuVersion.I, bool api = false)
    {
        // The URL is set before the scene starts. The M12 test uses this to open a saved project
        // by the cid in it.
        Application.absoluteURL = url;
        MainExtras.Options.Clear();
        if (api) MainExtras.Options.Add("quasatro");
        // The last argument is true only when no page URL was given.
        Harness.Start(menu, version, url == "");
    }

    /// <summary>
    /// The facade is found by path on each call rather than kept, so it follows the scene that the
    /// latest Start loaded.
    /// </summary>
    static FlatElementInfo Facade() { return GameObject.Find("House_78_A/house/facade").GetComponent<FlatElementInfo>(); }

    /// <summary>
    /// This reads a private instance field by reflection. A wrong name makes GetField return null,
    /// and the call then throws NullReferenceException.
    /// </summary>
    static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o); }

    /// <summary>
    /// A missing file reads as empty, so DoesNotContain checks pass before the back end has written
    /// anything.
    /// </summary>
    string Stored(string file) { string f = Path.Combine(backEnds.Dir, file); return File.Exists(f) ? File.ReadAllText(f) : ""; }

    /// <summary>
    /// StepUntil may stop without the condition holding. The assert turns that into a failure here,
    /// before later asserts work on partial data.
    /// </summary>
    static void RunUntil(Func<bool> done)
    {
        StepUntil(done);
        Assert.True(done());
    }

    [Fact]
    public void M11_OnlineProjectsRegisterSaveLoadDeleteAndResetThePassword()
    {
        Start("Pelsavik", "", GuiBehaviour.MenuVersion.II);   // the top menu that furnishes with the furnishings controller
        Online online = Online.Get();
        Click("Network");
        Click("Register Now");
        Type(0, "anna@example.com");
        Type(1, "secret1");
        Click("Submit");
        // Registration is checked in the back end's stored accounts, not in the GUI.
        Assert.Contains("anna@example.com", Stored("accounts.json"));
        Click("Log In Now");
        Type(0, "anna@example.com");
        Type(1, "secret1");
        // Remember Me keeps the login for the automatic login after the restart further down.
        // Dispose deletes the PreviousLogin and PreviousPass keys afterwards.
        Click("Remember Me");
        Click("Login Now");
        Assert.True(online.IsLoggedIn());

        // Save new; then a colour scheme (it clears the furnishings), furnishings and garden items from
        // the catalogue (placed as a loaded project places them), and overwrite.
        Click("Save Project");
        Type(0, "Villa");
        Click("Project Public");
        Click("Save Now", 5);
        Assert.Contains("Villa", Stored("projects.json"));
        Click("Color Schemes");
        Click("Color Scheme 2");
        // Scheme 2 sets the facade's dye option to 1.
        Assert.Equal(1, Facade().activeDyeOption);
        // The buffers are in the form TextParser reads: tokens between )Furnishings and
        // (Furnishings, with the quoted id kept as one token.
        FurnishingsController.Get.LoadFromBuffer(" )Furnishings DBO2 \"101\" 1 0 2 0 90 0 1 1 1 (Furnishings ");
        GardenEditor.GetInstance().LoadFromBuffer(" )GardenEditor DBO2 \"202\" 3 0 6 0 0 0 1 1 1 (GardenEditor ");
        // The save strings are polled frame by frame until both ids appear.
        RunUntil(() => FurnishingsController.Get.GetSaveData().Contains("\"101\"") && GardenEditor.GetInstance().GetProjectString().Contains("\"202\""));
        Click("Network");
        Click("Save Project");
        Type(0, "Villa");
        Click("Save Now");
        // Saving under an existing name asks before overwriting. Yes replaces the project, and the
        // later count of one shows that no copy was added.
        Click("Yes", 5);
        Assert.Contains("dyeOptions 0 0 0 1", Stored("projects.json"));
        Assert.Contains("DBO2 \"101\"", Stored("projects.json").Replace("\\u0022", "\""));

        // Reset the house, the furnishings and the garden; loading brings them back.
        Click("Color Schemes");
        Click("Color Scheme default");
        FurnishingsController.Get.ClearAllFurnishings();
        // Loading an empty buffer clears the garden.
        GardenEditor.GetInstance().LoadFromBuffer("");
        Host.Run(2);
        Assert.Equal(0, Facade().activeDyeOption);
        Assert.DoesNotContain("\"101\"", FurnishingsController.Get.GetSaveData());
        Click("Network");
        Click("Load Project");
        Click("My Projects", 5);
        Click("All Projects", 5);
        // The list holds one project, because the overwrite kept a single Villa.
        Assert.Equal(1, online.ProjectsCount);
        Click("Villa", 5);
        RunUntil(() => FurnishingsController.Get.GetSaveData().Contains("\"101\"") && GardenEditor.GetInstance().GetProjectString().Contains("\"202\""));
        Assert.Equal(1, Facade().activeDyeOption);
        Assert.Equal(1, Facade().activeColorOption);     // the scheme's brick, saved with its dye
        Assert.Equal("Villa", online.GetProjectName());

        // Delete.
        Click("Load Project");
        // After Yes, mainMenuIcons[8] removes the loaded project from the stored list.
        Click("mainMenuIcons[8]");
        Click("Yes", 5);
        Assert.DoesNotContain("Villa", Stored("projects.json"));
        Click("Back");
        Click("Log Out");
        Assert.False(online.IsLoggedIn());

        // A new start logs in from the saved login.
        Start("Pelsavik", "", GuiBehaviour.MenuVersion.II);
        online = Online.Get();
        // The remembered login logs in on its own within five frames, without any click.
        Host.Run(5);
        Assert.True(online.IsLoggedIn());
        Assert.Equal("anna@example.com", online.GetLogin());

        // Reset the password: the key comes by mail.
        Click("Network");
        Click("Log Out");
        Click("Log In Now");
        Click("Reset Password");
        Type(0, "anna@example.com");
        Click("Online-Send Key", 5);
        string mail = Stored("outbox.txt");
        // The key is the eight characters that follow "key: " in the mailed text.
        string key = mail.Substring(mail.IndexOf("key: ") + 5, 8);
        Type(0, "newpass1");
        Type(1, key);
        Click("Online-Resert Password", 5);
        // Comment being set marks the success reply to the password reset.
        Assert.True(online.Comment);
        Click("Close");
        Type(1, "newpass1");
        Click("Login Now", 5);
        Assert.True(online.IsLoggedIn());
    }

    [Fact]
    public void M12_ServiceConnectorLogsInSavesAndOpensTheProjectOfThePageUrl()
    {
        // An account, made with the api connector's registration (the service's page registers).
        Start("Sylevik", api: true);
        Click("Register");
        Type(0, "bob@example.com");
        Type(1, "secret2");
        Click("Register Now");
        Click("Message Ok");

        Start("Sylevik");
        SylevikDbConnectorBehaviour service = MainControllerBehaviour.Get.GetComponent<SylevikDbConnectorBehaviour>();
        Assert.False(service.IsUserLoggedIn());
        Assert.Single(GUIScript.LastCaptions, c => c == "Log In Now");   // the service's login box alone

        // Saving asks to log in first, then saves into a slot.
        MainControllerBehaviour.Get.ApplyColorOption(Facade(), 0, 1);
        Click("Summary", 5);
        Click("Save Project");
        Type(0, "bob@example.com");
        Type(1, "secret2");
        // Logging in from the save prompt also saves, so the stored config is checked right after
        // the login.
        Click("Log In Now", 5);
        Assert.True(service.IsUserLoggedIn());
        // The last colour option value here is 1, while the unchanged scene in M13 stores 0.
        Assert.Contains("\"Config\": \"v1 0 colorOptions 0 0 0 1", Stored("service-configs.json"));
        Click("Online Error Ok");
        Click("Summary back", 5);

        // The page opens the saved project by its cid; the session is still on.
        Start("Sylevik", "https://www.configurator.example/planner/?id=0&cid=1");
        service = MainControllerBehaviour.Get.GetComponent<SylevikDbConnectorBehaviour>();
        Host.Run(5);
        Assert.True(service.IsUserLoggedIn());
        Assert.Equal(1, Facade().activeColorOption);
        // slotID is private, so it is read through Field.
        Assert.Equal(1, Field<int>(service, "slotID"));

        Click("Log Out Now", 5);
        Assert.False(service.IsUserLoggedIn());
        // Logging out removes the user from the stored sessions.
        Assert.DoesNotContain("bob@example.com", Stored("sessions.json"));
    }

    [Fact]
    public void M13_ApiConnectorRegistersSavesAndLoadsAConfiguration()
    {
        Start("Sylevik", api: true);
        QuasatroDbConnectorBehaviour api = MainControllerBehaviour.Get.GetComponent<QuasatroDbConnectorBehaviour>();
        Click("Register");
        Type(0, "carl@example.com");
        Type(1, "secret3");
        Click("Register Now");
        Click("Message Ok");
        Click("Log In Now", 5);
        Assert.True(api.IsUserLoggedIn());
        Click("Save Project", 5);
        Assert.Contains("Family 79", Stored("configs.json"));
        // The first save stores the scene's unchanged colours, with all four values at 0.
        Assert.Contains("v1 0 colorOptions 0 0 0 0", Stored("configs.json"));
        Click("Message Ok");

        // Another colour and flat; loading the saved one switches back and applies its colours.
        MainControllerBehaviour.Get.ApplyColorOption(Facade(), 0, 1);
        // SetActiveFlatType switches to type 1 and its result is handed to the GUI, so the other
        // flat is active before the load.
        GameObject.Find("GUI").GetComponent<GuiBehaviour>().SetActiveFlatNrFromOutside(1, MainControllerBehaviour.Get.SetActiveFlatType(0, 1));
        Host.Run(5);
        Assert.Equal(1, MainControllerBehaviour.Get.GetActiveFlatTypeNr());
        Click("Load Project");
        // The saved entry is clicked by a caption built from the current year and a star.
        Click(DateTime.Now.Year + "*", 5);
        // Loading switches back to flat type 0 and applies the saved colour option 0.
        Assert.Equal(0, MainControllerBehaviour.Get.GetActiveFlatTypeNr());
        Assert.Equal(0, Facade().activeColorOption);
    }

    [Fact]
    public void Catalogue_LoadsAndItsThumbnailsAndBundlesDownload()
    {
        Start("Pelsavik");
        DatabaseManager db = DatabaseManager.GetInstance();
        // The catalogue is polled until it is fully loaded, before its counts are read.
        RunUntil(() => db.IsFullyLoaded());
        Assert.Equal(2, db.GetEnabledManufacturersCount());
        Assert.Equal("NORDIC", db.GetEnabledManufacturerShort(0));
        Assert.Equal("CERAMIKA", db.GetEnabledManufacturerShort(1));
        Assert.Equal(2, db.GetCollectionCount(0));
        Assert.Equal(8, db.GetEntriesCount());

        var entries = Enumerable.Range(0, db.GetEntriesCount()).Select(db.GetEntry).ToList();
        foreach (DatabaseEntry e in entries) e.StartDownloadingThumbnail();   // queued, as the product grid asks
        // Colour-only entries and tiles get thumbnails but no bundle download.
        var objects = entries.Where(e => !e.IsColorOnly() && !e.IsTile()).ToList();
        foreach (DatabaseEntry e in objects) e.StartDownloading();
        RunUntil(() => entries.All(e => e.IsThumbnailDownloaded()) && objects.All(e => e.IsDownloaded()));

        Assert.NotNull(db.GetEntryByID("101").GetPrefab());
        Assert.Equal("sofa_oslo", db.GetEntryByID("101").GetPrefab().name);
        Assert.NotNull(db.GetEntryByID("303").GetImage());
        Assert.True(db.GetEntryByID("302").IsDownloaded());
        // The width is compared to three decimal places.
        Assert.Equal(0.3f, db.GetEntryByID("301").GetSize2d().x, 3);
    }

    [Fact]
    public void WrongRepliesAreAnsweredAsTheCodeExpects()
    {
        Start("Pelsavik");
        Online online = Online.Get();
        Click("Network");
        Click("Register Now");
        Type(0, "dora@example.com");
        Type(1, "secret4");
        Click("Submit");
        // The same e-mail is registered a second time, which must bring the duplicate error.
        Click("Register Now");
        Type(0, "dora@example.com");
        Type(1, "secret4");
        Click("Submit");
        Assert.True(online.Error);
        Assert.Equal("This e-mail is already registered", online.Message);
        Click("Close");
        Click("Resigns");
        Click("Log In Now");
        Type(0, "nobody@example.com");
        Type(1, "secret4");
        Click("Login Now");
        Assert.True(online.Error);
        Assert.Equal("Wrong e-mail or password", online.Message);
        Click("Close");
        // The e-mail is changed to the registered one before logging in again.
        Type(0, "dora@example.com");
        Click("Login Now");
        Click("Save Project");
        // Save Now with no name typed must bring the name prompt.
        Click("Save Now");
        Assert.Equal("Enter a name for the project", online.Message);

        Start("Sylevik", api: true);
        QuasatroDbConnectorBehaviour api = MainControllerBehaviour.Get.GetComponent<QuasatroDbConnectorBehaviour>();
        Click("Register");
        Type(0, "dora@example.com");
        Type(1, "secret4");
        Click("Register Now");
        // The api connector keeps its message in a private field, which is read through Field.
        Assert.Equal("This e-mail is already registered", Field<string>(api, "message"));
        Click("Message Ok");
        Click("Cancel");
        Type(0, "nobody@example.com");
        Click("Log In Now");
        Assert.Equal("Wrong e-mail or password", Field<string>(api, "message"));
        Click("Message Ok");

        Start("Sylevik");
        SylevikDbConnectorBehaviour service = MainControllerBehaviour.Get.GetComponent<SylevikDbConnectorBehaviour>();
        Click("Summary", 5);
        Click("Save Project");
        Type(0, "nobody@example.com");
        Type(1, "secret4");
        Click("Log In Now");
        Assert.True(service.IsErrorMsgShown());
        // The service connector words this error with "login" where the other two connectors say
        // "e-mail".
        Assert.Equal("Wrong login or password", Field<string>(service, "errorMessage"));
    }
}
