/*
 * Central controller for the flat configurator scene. Start finds the GUI, the camera, the light
 * and the optional helpers (area gizmo, color picker, flat editor, panorama, chat). It then either
 * prepares a start-up selection read from XML or runs Initialization directly. Initialization
 * downloads settings, prices, color and dye options, static objects, flat types and elevations one
 * after another and fills FlatDB. Once isLoadingDone is set, Update and LateUpdate raycast under
 * the mouse, select and highlight customizable elements and set the cursor. Other public methods
 * switch camera modes, apply options while keeping a running price, mirror the scene, toggle
 * garden editing through a non-lightmapped copy of the flat, save or restore the configuration as
 * a token string, and build HTML or plain-text summaries from Texts and Prices keys.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Xml;
using System.Globalization;
using System.Text.RegularExpressions;

public class MainControllerBehaviour : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy only while it still points to this object, so
    /// destroying a second controller does not wipe the reference to the live one. Other scripts
    /// reach it through the static Get property.
    /// </summary>
    static MainControllerBehaviour instance; // Reference to current instance.

    #region Object variables

    /// <summary>
    /// Resolved in Start from the object named GUI. Loading, selection, menu and cursor code all
    /// write through it without null checks, so that object must exist and be active before Start
    /// runs.
    /// </summary>
    private GuiBehaviour        scrGUIB;        // Script attached to GUI game object.
    private MainCameraBehaviour scrMCB;         // Script attached to MainCamera game object.
    private Skybox              skybox;         // Component attached to Main Camera game object.
    /// <summary>
    /// mainCamera is the child Camera under Main Camera. lightSource is the scene's Directional
    /// Light; ApplyDaytimeSet rotates and recolors it, and ReflectDirectionalLight mirrors it.
    /// </summary>
    private GameObject          mainCamera,
                                lightSource;    // References to game objects of main camera and lights.
    private Camera              cmp_Camera;     // Component Camera attached to main camera game object.
    #endregion

    #region Controller settings used in Unity Editor

    /// <summary>
    /// When true and startupIniName is not empty, Start reads the start-up XML. It then picks an
    /// entry from a saved preference or the page URL, or fills the selection screen. When false,
    /// Initialization runs right away with the file names set in the inspector.
    /// </summary>
    public bool             selectFlat;             // Whether flat is selected via start up screen.
    /// <summary>
    /// Both names are resolved under Application.dataPath/XMLs. An empty startupTexts skips the
    /// early text load, so Start goes straight to the start-up logic.
    /// </summary>
    public string           startupIniName,         // Start up xml data file name.
                            startupTexts;           // Name of the xml data file with start up texts.
    /// <summary>
    /// When true, Initialization starts no language download. areTextsSet then stays false until
    /// StartTextsDownload is called from elsewhere, and that call draws the first flat instead of
    /// Initialization.
    /// </summary>
    public bool             langChoice;             // Set texts from ini file
    /// <summary>
    /// Indexes into langIniName. The editor uses editorLangNr and builds use noEditorLangNr. Only
    /// the emptiness of the chosen entry is checked, so each index must lie inside the array.
    /// </summary>
    public int              editorLangNr,           // Language nr for editor.
                            noEditorLangNr;         // Language nr for standalone app/online.
    /// <summary>
    /// May be replaced wholesale by start-up settings. Update enables the L+F1 and L+F2 language
    /// switch only when this array holds more than one name.
    /// </summary>
    public string[]         langIniName;            // Array of the names of language files.
    /// <summary>
    /// The settings file carries daytime data (lightmap bundles, fog, daytime sets). LoadSettings
    /// reads it before any flat data is loaded.
    /// </summary>
    public string           settingsIniName;        // Name of ini file with project's settings.
    #endregion

    #region DB Controller settings set from ini file

    /// <summary>
    /// XML file naming the flats bundle, the sets of flats and each flat's optional sections,
    /// parsed by LoadFlatTypesDatabase.
    /// </summary>
    public string flatTypesIniName;    // Name of flat types ini file (data will be loaded from asset bundle).

    /// <summary>
    /// When true, option icons and materials come from Resources paths such as
    /// ColorOptions/Set00/Icons/&lt;name&gt;. When false, they come from the bundle named in the
    /// color options XML.
    /// </summary>
    public bool colorOptsInResources;   // Color options data will be taken from Unity Resources.

    #endregion

    /// <summary>
    /// An empty value logs an error. The text NULL or null skips the file silently.
    /// elevationsIniName follows the same convention.
    /// </summary>
    public string staticObjectsIniName;
    public string elevationsIniName;

    // Orbit, AN, FPS
    public StartingViewMode startingViewMode;

    /// <summary>
    /// When enabled, CheckRaycastHit first casts only against alwaysSelectableLayer, up to 200
    /// units. A hit there counts as a flat hit and ends the check for that frame, and the other hit
    /// flags keep their previous values.
    /// </summary>
    public bool useAlwaysSelectableLayer;
    public LayerMask alwaysSelectableLayer;

    #region Program Variables
    /// <summary>
    /// Set while the flat types XML is parsed. It is true only when MAPS is marked AVAILABLE and
    /// lists at least one image name.
    /// </summary>
    private bool            areMapsAvailable;       // Whether maps are available in current project.
    /// <summary>
    /// Both are -1 until SetActiveFlatType runs. Afterwards they form Texts and Prices keys; for
    /// example set 0 and flat 2 give flatTypes_s0f2.
    /// </summary>
    private int activeFlatType = -1,                // Number of active flat type.
                activeFlatTypeSet = -1;             // Number of active flat type set.
    /// <summary>
    /// Null between ResetActiveFlatType and the next SetActiveFlatType. Initialization polls it
    /// before handing the flat to the flat editor.
    /// </summary>
    private GameObject      activeFlat;             // Game object with active flat.
    private FlatInfo        scr_FI;                 // Script attached to flat game object.
    /// <summary>
    /// The selected edit element, null when nothing is selected. Clicks, SetFlatHitObject and
    /// SetFlatHitObjectFromGUI set it, and DismissFlatHitObject clears it. The overloads of
    /// ApplyColorOption, ApplyDyeOption and ApplyDyeCustomColor that take no element write to it,
    /// so they need a selection first.
    /// </summary>
    private FlatElementInfo scr_FEI;                // FlatElementInfo script attached to selected flat element.
    /// <summary>
    /// GUI code sets this through MouseIsOnGui, and CheckMouseGuiStatus resets it in LateUpdate. It
    /// must therefore be set again for every frame the pointer stays over the GUI.
    /// </summary>
    private bool            isMouseOnGui;           // Info about whether mouse is on gui elements.
    /// <summary>
    /// Resolved by name in Initialization. NameToLayer gives -1 for an unknown name, and no object
    /// lies on layer -1, so the matching hit flag then never turns true.
    /// </summary>
    private int             customizableFlatLayer,  // Layer number for flat layer.
                            extraContentLayer;      // Number of extra content layer.
    /// <summary>
    /// hit keeps the latest raycast result. OnClickLMB and HighlightEditElement read the value that
    /// CheckRaycastHit stored earlier in the same Update.
    /// </summary>
    private Ray             ray;                    // Camera ray for raycasting.
    private RaycastHit      hit;                    // Raycast hit.
    /// <summary>
    /// Recomputed each Update while useFlatHit is true. All four become false when the ray meets
    /// nothing, and UseFlatHit(false) clears them as well.
    /// </summary>
    private bool            flatHit,                // Whether flat is hit by raycast.
                            furnishingHit,          // Whether furnishing is hit by raycast.
                            gardenHit,              // Whether garden is hit by raycast.
                            extraContentHit;        // Whether extra content is hit by raycast.
    /// <summary>
    /// The selected element's object. After a GUI selection it is replaced by the object that
    /// actually holds FlatElementInfo, which can be a child of the object passed in.
    /// </summary>
    private GameObject      flatHitObj;             // Hit flat element game object.
    /// <summary>
    /// Filled only from a cid URL parameter. When it is 0 or more and a DB connector is present,
    /// Initialization waits for that connector to open the starting project after everything else
    /// has loaded.
    /// </summary>
    private int             cid = -1;               // Customer id number (can be used to start up project from db)
    /// <summary>
    /// The active flat's descendant named fps. It is kept inactive except in walking mode.
    /// ResetActiveFlatType leaves it active so the next search for it succeeds.
    /// </summary>
    private GameObject      fpsContainer;           // Game object containing of First Person Shooter FPS mode elements.
    /// <summary>
    /// Child named start position of the fps container. Walking mode and panorama mode place the
    /// camera there.
    /// </summary>
    private Transform       fpsStartPosition;       // FPS mode start point.
    /// <summary>
    /// Null when AreaGizmo.Get was null at Start. Most view-mode setters and SetActiveFlatType
    /// check it before touching the gizmo.
    /// </summary>
    private GameObject      areaGizmo;              // Game object with AreaGizmo prefab.
    private AreaGizmo       scr_AG;                 // Script attached to AreaGizmo instance.
    private GameObject      colorPicker;            // Game object with ColorPicker prefab.
    private ColorPicker     scrCP;                  // Script attached to ColorPicker.
    private GameObject      flatEditor;             // Game object with Flat editor prefab.
    private FlatEditor      scrFE;                  // Script attached to Flat editor object.
    private SylevikDbConnectorBehaviour scrDBCB;    // Script attached to DB Connector.
    private CameraPanorama  scrCamP;                // Script attached to Panorama game object.
    /// <summary>
    /// Set by StartPreparingPanorama. Update polls scrCamP.IsPanoramaDownloaded each frame and,
    /// once it reports true, switches to panorama view and clears this flag.
    /// </summary>
    private bool            isPanoramaPreparing;    // is camera preparing for panorama mode
    private ChatBehaviour   scrCB;                  // Script attached to Chat game object.
    /// <summary>
    /// Holds the last SCENE value met while parsing flat types. It stays empty when no flat is
    /// loaded from a scene, and ProjectID is built from it.
    /// </summary>
    private string          flatSceneName = string.Empty;   // Name of active flat scene.
    /// <summary>
    /// Set once in Awake when the page URL contains https anywhere in its text.
    /// </summary>
    private bool            useHTTPS;               // Informs if active URL is secure (HTTPS).
    /// <summary>
    /// Set only by the name-based LoadStartUpSetting, which handles the fid URL parameter. Other
    /// code reads it through FlatLock.
    /// </summary>
    private bool            flatLock;               // Locks secject flat when external xml file is used start.
    /// <summary>
    /// The first flat is drawn only when both flags are true. Initialization and StartTextsDownload
    /// finish in either order, and whichever finishes second calls Draw3dView.
    /// </summary>
    private bool            isLoadingDone,          // Informs if loading was completed.
                            areTextsSet;            // Information whether texts are already set from file.
    /// <summary>
    /// -1 until a language download starts. It is updated before the download, so it names the
    /// requested language even when the download fails.
    /// </summary>
    private int             langNr = -1;            // Active language number.
    /// <summary>
    /// Running total: the base price of the flat plus the Prices value of each edit element's
    /// active color option. CountFlatTypePrice rebuilds it from scratch, and ApplyColorOption
    /// adjusts it by moving one option's price out and another's in.
    /// </summary>
    private float           flatTypePrice;          // Price of flat type.
    /// <summary>
    /// Turned on in Initialization before the prices file is requested. It is off only when no
    /// prices name or URL is given (the text NULL or null).
    /// </summary>
    private bool            countFlatTypePrice;     // Whether flat type's price is counted or not.
    /// <summary>
    /// View mode to return to after a selection moved the camera indoors. -1 means there is nothing
    /// to restore.
    /// </summary>
    private int             lastViewModeNr = -1;    // Last cameras view mode.
    /// <summary>
    /// The element currently lit under the mouse. HighlightEditElement keeps it apart from the
    /// selected element, which uses outlines instead.
    /// </summary>
    private FlatElementInfo highlightedElem;        // Highlighted edit element.
    /// <summary>
    /// Checked only in ChangeDaytime to decide whether the light is mirrored again.
    /// DoMirrorReflection itself does not read it.
    /// </summary>
    public  bool            isMirrorReflectionAvailable;    // Is editor's mirror reflection using allowed
    /// <summary>
    /// isMirrorReflectionActive flips on every DoMirrorReflection call. useFlatHit is set false by
    /// the animation, elevation, area gizmo and panorama modes, and true by the orbit and walking
    /// modes.
    /// </summary>
    private bool            isMirrorReflectionActive,       // Is mirror reflection used.
                            useFlatHit = true;              // If false then flat not reacts to raycasts.
    /// <summary>
    /// Holds 1 or 2, the values ApplyQualityLevel maps to QualitySettings. It starts at 2, and
    /// Start sets 1 in builds only.
    /// </summary>
    private int             qualityLevel = 2;        // Quality level nr.
    #endregion
    #region Daytimes variables
    /// <summary>
    /// Index of the daytime set last applied by ApplyDaytimeSet. EnableSkybox and
    /// RefreshDaytimeSettings reuse it.
    /// </summary>
    private int               activeDaytimeSet;     // Nr of active daytime settings set.
    #endregion
    #region Start up variables
    /// <summary>
    /// startUpData, icons, groups and descriptions are parallel arrays indexed by each entry's
    /// position under the start-up XML root. LoadStartUpSettings fills them, and an icon whose
    /// download fails stays null.
    /// </summary>
    private StartData[] startUpData;
    private Texture[]   icons;
    private int[]       groups;
    private string[]    descriptions;
    /// <summary>
    /// Position of the chosen start-up entry, or -1 while none is chosen. GetStartUpFlat exposes
    /// it.
    /// </summary>
    private int         startUpFlat = -1;   // Start Up flat.

    /// <summary>
    /// One start-up entry's file names. SetStartUpData copies them over the controller's fields
    /// before Initialization runs. Any field whose XML node is missing stays null.
    /// </summary>
    private struct StartData
    {
        public string[] langIniName;                // Array of names of language files.
        public string settingsIniName;              // Info screens texts' ini files' names and interval between their change.
        public string pricesIniName;                // Name of ini file with flat's prices.
        public string flatTypesIniName;             // XML data file with sets of flat types.
        public string colorOptionsIniName;          // Name of ini file color options data.
        public string dyeOptionsIniName;            // Name of ini file with dye options data.
        public string staticObjectsIniName;         // Name of ini file with static objects data.
        public string elevationsIniName;            // Name of ini file with elevations data.
        public string flatEditorIniName;            // Name of ini file with flat editor data.
    }
    #endregion

    // Viewmode types
    public enum StartingViewMode { Orbit, FPS, Anim };
    /// <summary>
    /// Offline reads pricesIniName from the XMLs folder. Online fetches pricesIniURL as given and
    /// also takes item names from it into Texts.
    /// </summary>
    public enum PricesDataType { Offline, Online };

    #region Price controller variables
    public PricesDataType pricesDataType;   // Type of prices' data
    /// <summary>
    /// pricesIniName is read only in Offline mode and pricesIniURL only in Online mode. In either
    /// mode the text NULL or null turns price counting off.
    /// </summary>
    public string         pricesIniName,    // Name of xml data file containing prices.
                          pricesIniURL;     // URL to xml data file containing prices.
    #endregion
    #region Flat editor

    /// <summary>
    /// The text NULL or null makes Initialization skip the color or dye file without an error,
    /// while an empty string logs one. Within this class flatEditorIniName is only assigned, from
    /// start-up settings.
    /// </summary>
    public string   flatEditorIniName = "NULL",
                    colorOptionsIniName = "NULL",
                    dyeOptionsIniName = "NULL";

    
    #endregion

    #region Garden and Furnishing editing variables
    public enum EditMode { Flat, Garden }
    /// <summary>
    /// Switched by OnGardenEditMode and OnFlatEditMode. Each returns early when already in its
    /// target mode, so repeated calls do nothing.
    /// </summary>
    private EditMode editMode = EditMode.Flat;              // Informs about active editing mode .
    /// <summary>
    /// Scene lightmaps saved on entering garden mode and restored on leaving it. Between the two
    /// calls the scene renders without lightmaps.
    /// </summary>
    private LightmapData[] lmData;                          // Lightmaping data when in garden edit mode.
    /// <summary>
    /// Copy of the active flat shown during garden mode, fully active and stripped of lightmaps. It
    /// is destroyed when flat mode returns.
    /// </summary>
    private GameObject flatNoLm;                            // Instance of flat without lightmaping.
    /// <summary>
    /// flatNoLm_roofObjects is resolved from flatNoLm_roofObjectNames on each entry into garden
    /// mode. Element 0 is treated as the roof itself.
    /// </summary>
    private GameObject[] flatNoLm_roofObjects;              // Roof objects from flatNoLm.
    private string[] flatNoLm_roofObjectNames;              // Names of objects that are parts of roof.
    #endregion

    /// <summary>
    /// Null before any controller's Awake has run and after the live one is destroyed.
    /// </summary>
    public static MainControllerBehaviour Get { get { return instance; } }

    public bool AreMapsAvailable { get { return areMapsAvailable; } }

    public string FlatSceneName { get { return flatSceneName; } }
    /// <summary>
    /// The project id is the last loaded flat scene name with a "QUASATRO_" prefix. Without scene-based
    /// flats it is just "QUASATRO_".
    /// </summary>
    public string ProjectID { get { return "QUASATRO_" + flatSceneName; } }


    public bool UseSecureConnection { get { return useHTTPS; } }



    /// <summary>
    /// Runs before the Start of the scene's objects, so their Start methods can already use Get.
    /// The https check is a plain substring test on the whole page URL.
    /// </summary>
    private void Awake()
    {
        instance = this;
        if (Application.absoluteURL.Contains("https"))
        {
            useHTTPS = true;
        }
    }
    public bool FlatLock
    {
        get
        {
            return flatLock;
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Start is a coroutine. It wires up scene references, applies low quality in builds, waits for
    /// the startup texts, then picks the start path. With selectFlat it waits for the start-up XML:
    /// a saved StartUpFlat preference wins, then in builds the id, fid and cid URL parameters, and
    /// otherwise the selection screen is filled. Without selectFlat, Initialization starts
    /// immediately.
    /// </summary>
    IEnumerator Start()
    {
        // GameObject.Find returns only active objects. GUI and Main Camera/Camera are used right
        // away, so both must be present and active when Start runs.
        GameObject gui = GameObject.Find("GUI");
        scrGUIB = gui.GetComponent<GuiBehaviour>();
        mainCamera = GameObject.Find("Main Camera/Camera");
        cmp_Camera = mainCamera.GetComponent<Camera>();
        scrMCB = mainCamera.GetComponent<MainCameraBehaviour>();
        skybox = mainCamera.GetComponent<Skybox>();
        lightSource = GameObject.Find("Directional Light");

        // Set Area Gizmo
        scr_AG = AreaGizmo.Get;
        // The gizmo starts hidden; only SetAreaGizmoViewMode shows it.
        if (scr_AG != null)
        {
            areaGizmo = scr_AG.gameObject;
            areaGizmo.SetActive(false);
        }

        // Set quality level as first because other ones uses it to set their properties
        if (!Application.isEditor)
        {
            // In the editor this is skipped, so qualityLevel keeps its default of 2 and
            // QualitySettings stays as the editor has it.
            ApplyQualityLevel(1);
        }

        // Set Color Picker
        colorPicker = GameObject.Find("Color Picker");
        // Each optional helper that is not found leaves its script reference null. The matching
        // Get...Script and Is...Available methods report that to other code.
        if (colorPicker != null)
        {
            scrCP = colorPicker.GetComponent<ColorPicker>();
        } else
        {
            scrCP = null;
        }

        // Set DB Controller
        scrDBCB = this.GetComponent<SylevikDbConnectorBehaviour>();

        // Set flat editor
        flatEditor = GameObject.Find("Flat Editor");
        if (flatEditor != null)
        {
            scrFE = flatEditor.GetComponent<FlatEditor>();
        } else
        {
            scrFE = null;
        }

        // set Panorama script
        GameObject panorama = GameObject.Find("Main Camera/Camera/Panorama");
        // The panorama object is looked up under the camera. A null scrCamP switches panorama mode
        // off for the whole run.
        if (panorama != null)
        {
            scrCamP = panorama.GetComponent<CameraPanorama>();
        }
        else
        {
            scrCamP = null;
        }

        // Live chat
        GameObject chat = GameObject.Find("Chat");
        // The chat window is shown at the end of Initialization only when this lookup succeeds.
        if (chat != null)
        {
            scrCB = chat.GetComponent<ChatBehaviour>();
        } else
        {
            scrCB = null;
        }

        // Start texts
        if (startupTexts != string.Empty)
        {
            // Start waits for the startup texts before reading the start-up XML, so the selection
            // screen and any entry picked from the URL already have their texts.
            yield return StartCoroutine(GetStartupTexts());
        }

        // Start flat selection screen (start up settings)
        if (selectFlat == true)
        {
            // An empty start-up name drops back to a normal start: selectFlat is cleared and
            // Initialization runs with the inspector's file names.
            if (startupIniName != string.Empty)
            {
                string path = string.Empty;
                WWW stream = null;
                bool isStreamOK = true;

                // Set path and add fake parameter to avoid caching
                path = Application.dataPath + "/XMLs/" + startupIniName;
                // In builds a random query value from 0 to 9999999 is appended, so repeated runs
                // request a new URL. In the editor the path is turned into a file URL instead.
                if (!Application.isEditor)
                {
                    path += "?fakeParam=" + UnityEngine.Random.Range(0, 10000000);
                }

                // Creating WWW can throw at once, which the catch turns into isStreamOK = false.
                // Download failures show up later in stream.error.
                try
                {
                    if (Application.isEditor)
                    {
                        stream = new WWW("file://" + path);
                    }
                    else
                    {
                        stream = new WWW(path);
                    }
                }
                catch
                {
                    isStreamOK = false;
                }

                if (isStreamOK == true)
                {
                    // Yielding the WWW suspends Start until the download completes or fails.
                    yield return stream;

                    // On a download error only a log line is written. Start then launches neither
                    // the selection screen nor Initialization.
                    if (stream.error != null)
                    {
                        Debug.Log(stream.error);
                    }
                    else if (PlayerPrefs.HasKey("StartUpFlat") && PlayerPrefs.GetInt("StartUpFlat") != -1)
                    {
                        LoadStartUpSetting(stream.text, PlayerPrefs.GetInt("StartUpFlat"));
                        PlayerPrefs.DeleteKey("StartUpFlat");
                    }
                    else if (Application.isEditor == false)
                    {
                        //Load id from URL additional parameters (after ?):

                        string url = Application.absoluteURL;
                        Debug.Log(url);

                        // Parameters are the text after the last '?' in the page URL, split on '&'
                        // and then '='. Keys are compared in lower case but values are used as
                        // written. Example: ?ID=2&cid=15 loads entry 2 and stores customer id 15.
                        int index = url.LastIndexOf("?");

                        if (index >= 0)
                        {
                            url = url.Substring(index + 1); //cut host address: (everything before ?)
                            string[] parameters = url.Split('&'); //split additional parameteres to array

                            if (parameters.Length != 0)
                            {
                                bool isFlatChosen = false;

                                // Each id or fid parameter found starts its own LoadStartUpSetting
                                // and with it an Initialization. The selection screen is filled
                                // only when none of them is present.
                                for (int i = 0; i < parameters.Length; i++)
                                {
                                    string[] param = parameters[i].Split('=');
                                    param[0] = param[0].ToLower(); //ignore possible capital letters, check with lowercase

                                    switch (param[0])
                                    {
                                        case "id":
                                            // id is a position among the start-up entries and goes
                                            // to the integer overload.
                                            LoadStartUpSetting(stream.text, int.Parse(param[1]));
                                            isFlatChosen = true;
                                            break;

                                        case "cid":
                                            // cid only stores the customer id here; Initialization
                                            // uses it after loading.
                                            cid = int.Parse(param[1]);
                                            break;

                                        case "fid":
                                            // fid is matched against the NAME attribute of the
                                            // start-up entries by the string overload, which also
                                            // locks the flat.
                                            LoadStartUpSetting(stream.text, param[1]);
                                            isFlatChosen = true;
                                            break;

                                        default:
                                            // Unknown keys log an error and the loop goes on with
                                            // the next parameter.
                                            Debug.LogError("Unknown input parameter!");
                                            break;
                                    }
                                }

                                // No id or fid parameter was found, so the user picks the project
                                // from the selection screen.
                                if (!isFlatChosen)
                                {
                                    StartCoroutine(LoadStartUpSettings(stream.text));
                                }
                            }
                            else
                            {
                                StartCoroutine(LoadStartUpSettings(stream.text));
                            }
                        }
                        else
                        {
                            StartCoroutine(LoadStartUpSettings(stream.text));
                        }
                    }
                    else
                    {
                        // The editor path without a saved preference: the selection screen is
                        // filled from the XML.
                        StartCoroutine(LoadStartUpSettings(stream.text));
                    }
                }
                else
                {
                    Debug.LogError("Can't download start up ini file!");
                }
            }
            else
            {
                // With selectFlat cleared, no other code in this class treats the run as a
                // start-up selection.
                selectFlat = false;
                StartCoroutine(Initialization());
                Debug.LogError("Start Up file name is empty!\nStarting with deffault settings!");
            }
        }
        else
        {
            // Without the start-up screen, the inspector's file names are used as they are.
            StartCoroutine(Initialization());
        }
    }

    /// <summary>
    /// Loads each project file in turn with the same steps: build a path under XMLs, start a WWW,
    /// yield, then parse. The settings, color options, static objects, flat types and elevations
    /// parsers are awaited; prices and dye options parse synchronously; the language download runs
    /// alongside. It then sets isLoadingDone, draws the first flat if texts are ready, and starts
    /// the optional online, editor, chat, project, sound, car and remaining-lightmap steps.
    /// </summary>
    private IEnumerator Initialization()
    {
        WWW stream = null;
        bool isStreamOK = true;
        string path = string.Empty;

        // Get layers
        customizableFlatLayer = LayerMask.NameToLayer("Customizable");
        extraContentLayer = LayerMask.NameToLayer("Extra Content");

        //Text Loading (if flat is not loaded)
        if (langIniName == null || langIniName.Length == 0)
        {
            Debug.LogError("Can't load language file!\nThere are no language file names set!");
        } else
        {
            //Set Language
            if (!langChoice)
            {
                // StartTextsDownload is started, not awaited, so the texts can arrive before or
                // after the data files; see areTextsSet.
                if (Application.isEditor)
                {
                    if (langIniName[editorLangNr] == null || langIniName[editorLangNr] == string.Empty || langIniName[editorLangNr] == string.Empty)
                    {
                        Debug.LogError("Can't load language file!\nEditor language nr is incorrect!");
                    }
                    else
                    {
                        StartCoroutine(StartTextsDownload(editorLangNr));
                    }
                }
                else
                {
                    if (langIniName[noEditorLangNr] == null || langIniName[noEditorLangNr] == string.Empty || langIniName[noEditorLangNr] == string.Empty)
                    {
                        Debug.LogError("Can't load language file!\nNo editor language nr is incorrect!");
                    }
                    else
                    {
                        StartCoroutine(StartTextsDownload(noEditorLangNr));
                    }
                }
            }
        }

        //Downloading Settings ini file:
        if (settingsIniName != string.Empty)
        {
            // Each SetLoadingScreenInfoKey call names the stage for the loading screen and stays
            // in place until the next stage sets another key.
            scrGUIB.SetLoadingScreenInfoKey("loading_daytimes");

            // Set path and add fake parameter to avoid caching
            path = Application.dataPath + "/XMLs/" + settingsIniName;
            if (!Application.isEditor)
            {
                path += "?fakeParam=" + UnityEngine.Random.Range(0, 10000000);
            }

            try
            {
                if (Application.isEditor)
                {
                    stream = new WWW("file://" + path);
                }
                else
                {
                    stream = new WWW(path);
                }
            }
            catch
            {
                isStreamOK = false;
            }

            if (isStreamOK == true)
            {
                yield return stream;

                if (stream.error != null)
                {
                    Debug.Log(stream.error);
                }
                else
                {
                    // Awaited because LoadSettings itself waits for the default set's lightmap
                    // bundle before it applies that daytime set.
                    yield return StartCoroutine(LoadSettings(stream.text));
                }
            }
            else
            {
                Debug.LogError("ERROR: can't download settings file!");
            }
        }
        else
        {
            Debug.LogError("Language file name is empty!");
        }
        // END of Settings loading

        if (pricesDataType == PricesDataType.Offline)       //PRICES - Offline
        {
            if (pricesIniName != string.Empty)
            {
                // The text NULL or null switches price counting off. Any other name turns it on
                // before the download, so counting stays on even if the file cannot be fetched.
                if (pricesIniName != "NULL" && pricesIniName != "null")
                {
                    // Price count initialization
                    countFlatTypePrice = true;

                    //Flat type prices' data download.
                    path = Application.dataPath + "/XMLs/" + pricesIniName;
                    if (!Application.isEditor)
                    {
                        path += "?fakeParam=" + UnityEngine.Random.Range(0, 10000000);
                    }

                    // isStreamOK is reset because a failure in an earlier stage would otherwise
                    // block this download.
                    isStreamOK = true;

                    try
                    {
                        if (Application.isEditor == true)
                        {
                            stream = new WWW("file://" + path);
                        }
                        else
                        {
                            stream = new WWW(path);
                        }
                    }
                    catch
                    {
                        isStreamOK = false;
                    }

                    if (isStreamOK == true)
                    {
                        yield return stream;

                        if (stream.error != null)
                        {
                            Debug.Log(stream.error);
                        }
                        else
                        {
                            // LoadPrices fills Prices synchronously, so prices exist before the
                            // first flat is drawn and CountFlatTypePrice runs.
                            LoadPrices(stream.text);
                        }
                    }
                    else
                    {
                        Debug.LogError("ERROR: can't download prices file!");
                    }
                }
                else
                {
                    countFlatTypePrice = false;
                }
            }
            else
            {
                Debug.LogError("Prices file name is empty!");
            }
        }
        else if (pricesDataType == PricesDataType.Online)  //PRICES - Online
        {
            if (pricesIniURL != string.Empty)
            {
                if (pricesIniURL != "NULL" && pricesIniURL != "null")
                {
                    // Price count initialization
                    countFlatTypePrice = true;
                    
                    //Flat type prices' data download.
                    try
                    {
                        // The online URL is used exactly as configured, with no file URL prefix
                        // and no random query value.
                        stream = new WWW(pricesIniURL);
                    }
                    catch
                    {
                        isStreamOK = false;
                    }

                    if (isStreamOK == true)
                    {
                        yield return stream;

                        if (stream.error != null)
                        {
                            Debug.Log(stream.error);
                        }
                        else
                        {
                            // The online format also carries display names, which LoadOnlinePrices
                            // writes into Texts under the same ids as the prices.
                            LoadOnlinePrices(stream.text);
                        }
                    }
                    else
                    {
                        Debug.LogError("Can't download prices from URL!");
                    }
                }
                else
                {
                    countFlatTypePrice = false;
                }
            }
            else
            {
                Debug.LogError("Prices URL is empty!");
            }
        }

        //FLAT EDITOR
        if(colorOptionsIniName != string.Empty)
        {
            if (colorOptionsIniName != "NULL" && colorOptionsIniName != "null")
            {
                // Color options load before flat types, so FlatDB's option sets already exist when
                // flats and their color schemes are parsed.
                scrGUIB.SetLoadingScreenInfoKey("loading_materials");

                //Color options ini file downloading
                path = Application.dataPath + "/XMLs/" + colorOptionsIniName;
                if (!Application.isEditor)
                {
                    path += "?fakeParam=" + UnityEngine.Random.Range(0, 10000000);
                }

                isStreamOK = true;

                try
                {
                    if (Application.isEditor == true)
                    {
                        stream = new WWW("file://" + path);
                    }
                    else
                    {
                        stream = new WWW(path);
                    }
                }
                catch
                {
                    isStreamOK = false;
                }

                if (isStreamOK == true)
                {
                    yield return stream;

                    if (stream.error != null)
                    {
                        Debug.Log(stream.error);
                    }
                    else
                    {
                        // Awaited because the options may come from an asset bundle that has to be
                        // downloaded first.
                        yield return StartCoroutine(LoadColorOptionsDatabase(stream.text));
                    }
                }
                else
                {
                    Debug.LogError("Can't download color options ini file!");
                }
            }
        }
        else
        {
            Debug.LogError("Color options DB file name is empty!");
        }

        if(dyeOptionsIniName != string.Empty)
        {
            if (dyeOptionsIniName != "NULL" && dyeOptionsIniName != "null")
            {
                //Dye options ini file downloading
                path = Application.dataPath + "/XMLs/" + dyeOptionsIniName;
                if (!Application.isEditor)
                {
                    path += "?fakeParam=" + UnityEngine.Random.Range(0, 10000000);
                }

                isStreamOK = true;

                try
                {
                    if (Application.isEditor == true)
                    {
                        stream = new WWW("file://" + path);
                    }
                    else
                    {
                        stream = new WWW(path);
                    }
                }
                catch
                {
                    isStreamOK = false;
                }

                if (isStreamOK == true)
                {
                    yield return stream;

                    if (stream.error != null)
                    {
                        Debug.Log(stream.error);
                    }
                    else
                    {
                        // Dye data is plain XML with no bundle, so it parses at once.
                        LoadDyeOptionsDatabase(stream.text);
                    }
                }
                else
                {
                    Debug.LogError("Can't download dye options ini file!");
                }
            }
        }
        else
        {
            Debug.LogError("Dye options DB file name is empty!");
        }

        if(staticObjectsIniName != string.Empty)
        {
            if (staticObjectsIniName != "NULL" && staticObjectsIniName != "null")
            {
                scrGUIB.SetLoadingScreenInfoKey("loading_staticObjects");

                //Static Objects
                path = Application.dataPath + "/XMLs/" + staticObjectsIniName;
                if (!Application.isEditor)
                {
                    path += "?fakeParam=" + UnityEngine.Random.Range(0, 10000000);
                }

                isStreamOK = true;

                try
                {
                    if (Application.isEditor == true)
                    {
                        stream = new WWW("file://" + path);
                    }
                    else
                    {
                        stream = new WWW(path);
                    }
                }
                catch
                {
                    isStreamOK = false;
                }

                if (isStreamOK == true)
                {
                    yield return stream;

                    if (stream.error != null)
                    {
                        Debug.Log(stream.error);
                    }
                    else
                    {
                        // Static object prefabs are registered in FlatDB before any flat exists.
                        yield return StartCoroutine(LoadStaticObjectsDatabase(stream.text));
                    }
                }
                else
                {
                    Debug.LogError("WD: can't download static objects ini file!");
                }
            }
        }
        else
        {
            Debug.LogError("WD: static objects DB file name is empty!");
        }

        //Load flat types database from xml file:
        if (flatTypesIniName != string.Empty)
        {
            scrGUIB.SetLoadingScreenInfoKey("loading_flats");

            //Flat downloading
            path = Application.dataPath + "/XMLs/" + flatTypesIniName;
            if (!Application.isEditor)
            {
                path += "?fakeParam=" + UnityEngine.Random.Range(0, 10000000);
            }

            isStreamOK = true;

            try
            {
                if (Application.isEditor == true)
                {
                    stream = new WWW("file://" + path);
                }
                else
                {
                    stream = new WWW(path);
                }
            }
            catch
            {
                isStreamOK = false;
            }

            if (isStreamOK == true)
            {
                yield return stream;

                if (stream.error != null)
                {
                    Debug.Log(stream.error);
                }
                else
                {
                    // Awaited: LoadFlatTypesDatabase downloads a bundle and yields one frame for
                    // each flat it builds.
                    yield return StartCoroutine(LoadFlatTypesDatabase(stream.text));
                }
            }
            else
            {
                Debug.LogError("ERROR: can't download flat types ini file!");
            }
        }
        else
        {
            Debug.LogError("Flat types file name is empty!");
        }

        if(elevationsIniName != string.Empty)
        {
            if (elevationsIniName != "NULL" && elevationsIniName != "null")
            {
                scrGUIB.SetLoadingScreenInfoKey("loading_elevations");

                //Elevations downloading
                path = Application.dataPath + "/XMLs/" + elevationsIniName;
                if (!Application.isEditor)
                {
                    path += "?fakeParam=" + UnityEngine.Random.Range(0, 10000000);
                }

                isStreamOK = true;

                try
                {
                    if (Application.isEditor == true)
                    {
                        stream = new WWW("file://" + path);
                    }
                    else
                    {
                        stream = new WWW(path);
                    }
                }
                catch
                {
                    isStreamOK = false;
                }

                if (isStreamOK == true)
                {
                    yield return stream;

                    if (stream.error != null)
                    {
                        Debug.Log(stream.error);
                    }
                    else
                    {
                        // Elevations load after flat types, and LoadElevationsDatabase reads only
                        // its own bundle and XML.
                        yield return StartCoroutine(LoadElevationsDatabase(stream.text));
                    }
                }
                else
                {
                    Debug.LogError("WD: can't download elevations ini file!");
                }
            }
        }
        else
        {
            Debug.LogError("WD: elevations DB file name is empty!");
        }

        // From here on Update and LateUpdate run their hit, click and cursor logic.
        isLoadingDone = true;

        // If the texts are not ready yet, StartTextsDownload draws the flat when it finishes, so
        // the flat appears exactly once.
        if (areTextsSet == true)
        {
            scrGUIB.Draw3dView(0, 0, SetActiveFlatType(0, 0));
        }

        if (Online.Get() != null)
        {
            Online.Get().Initialize();
        }

        // The flat editor is started only after the first flat exists; the loop below yields frame
        // by frame until that is so.
        if (IsFlatEditorModeAvailable())
        {
            // activeFlat is set only once SetActiveFlatType has run, so the editor waits until the
            // first flat has been drawn.
            while (activeFlat == null)
            {
                yield return null;
            }
            scrFE.InitFromModel(activeFlat.transform);
            scrGUIB.ShowFlatEditorMenu(true);
        }

        if (scrCB != null)
        {
            scrCB.ShowChatWindow(true);
        }

        // The saved project is opened only after every data file and the first flat are ready, and
        // Initialization waits for it to finish.
        if (cid >= 0 && scrDBCB != null)
        {
            yield return StartCoroutine(scrDBCB.OpenStartingProject(cid));
        }

        if (AmbientSounds.Get != null)
        {
            AmbientSounds.Get.Play(false);
        }

        if (CarsController.Get != null)
        {
            // Cars receive the active flat as it is at this point. It can still be null when texts
            // arrived late and no flat editor wait took place.
            CarsController.Get.StartMakingCars(activeFlat);
        }

        // Not awaited: the remaining lightmap sets load in the background while the app is already
        // usable. The default set was loaded earlier by LoadSettings.
        StartCoroutine(DownloadAndLoadRemainingLightmapBundles());
    }   // Initialization end

    /// <summary>
    /// Does nothing until loading is done. The raycast runs first, so the click and highlight logic
    /// in OnClickLMB reads this frame's hit. Next comes the panorama switch check, then the debug
    /// keys: L+F1 or L+F2 load language 0 or 1, and Ctrl+Alt+H (left or right pair) toggles the
    /// GUI's hideGUI.
    /// </summary>
    private void Update()
    {
        if (isLoadingDone)
        {
            if (useFlatHit)
            {
                CheckRaycastHit();
                OnClickLMB();
            }

            // The switch happens in the first frame after the panorama script reports its download
            // complete.
            if (isPanoramaPreparing && scrCamP.IsPanoramaDownloaded())
            {
                SetCameraPanoramaViewMode();
            }

            if (langIniName != null && langIniName.Length > 1)
            {
                if (Input.GetKey(KeyCode.L))
                {
                    if (Input.GetKeyDown(KeyCode.F1))
                    {
                        StartCoroutine(ChangeLanguage(0));
                    }

                    if (Input.GetKeyDown(KeyCode.F2))
                    {
                        StartCoroutine(ChangeLanguage(1));
                    }
                }
            }

            if ((Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt)) ||
                (Input.GetKey(KeyCode.RightControl) && Input.GetKey(KeyCode.RightAlt)))
            {
                if (Input.GetKeyDown(KeyCode.H))
                {
                    scrGUIB.hideGUI = !scrGUIB.hideGUI;
                }
            }
        }
    }

    /// <summary>
    /// Runs after every Update, so the click logic has already used isMouseOnGui before
    /// CheckMouseGuiStatus clears it. The cursor is chosen from this frame's hit flags.
    /// </summary>
    private void LateUpdate()
    {
        if (isLoadingDone)
        {
            UpdateCursor();
            CheckMouseGuiStatus();
        }
    }

    /*
     *  Language & Texts Loading functions:
     */
    IEnumerator GetStartupTexts()
    {
        // Startup texts share the Texts table with the language files and do not clear it first. A
        // download failure only logs, and Start then carries on.
        WWW stream = null;
        bool isStreamOK = true;
        string path = Application.dataPath + "/XMLs/" + startupTexts;

        if (!Application.isEditor)
        {
            path += "?fakeParam=" + UnityEngine.Random.Range(0, 10000000);
        }

        try
        {
            if (Application.isEditor)
            {
                stream = new WWW("file://" + path);
            }
            else
            {
                stream = new WWW(path);
            }
        }
        catch
        {
            isStreamOK = false;
        }

        if (isStreamOK == true)
        {
            yield return stream;

            if (stream.error != null)
            {
                Debug.Log(stream.error);
            }
            else
            {
                LoadTexts(stream.text);
            }
        }
        else
        {
            Debug.LogError("ERROR: can't download file with startup texts!");
        }
    }

    /// <summary>
    /// Records nr as the active language, downloads that file into Texts and then marks texts as
    /// set, even when the download failed. If Initialization has already finished, the first flat
    /// is drawn here. Otherwise Texts.Ready is set and drawing is left to Initialization. Texts is
    /// not reset first, so these keys add to any startup texts.
    /// </summary>
    public IEnumerator StartTextsDownload(int nr)
    {
        WWW stream = null;
        bool isStreamOK = true;

        // nr must be a valid index into langIniName; it is stored before the download starts.
        langNr = nr;
        string path = Application.dataPath + "/XMLs/" + langIniName[langNr];
        if (!Application.isEditor)
        {
            path += "?fakeParam=" + UnityEngine.Random.Range(0, 10000000);
        }

        try
        {
            if (Application.isEditor)
            {
                stream = new WWW("file://" + path);
            }
            else
            {
                stream = new WWW(path);
            }
        }
        catch
        {
            isStreamOK = false;
        }


        if (isStreamOK == true)
        {
            yield return stream;

            if (stream.error != null)
            {
                Debug.Log(stream.error);
            }
            else
            {
                LoadTexts(stream.text);
            }
        }
        else
        {
            Debug.LogError("ERROR: can't download language file!");
        }

        // Set even on failure, so Initialization can still finish drawing; keys from a failed
        // download are then simply absent.
        areTextsSet = true;

        if (isLoadingDone == true)
        {
            scrGUIB.Draw3dView(0, 0, SetActiveFlatType(0, 0));
        }
        else
        {
            Texts.Ready = true;
        }
    }

    public IEnumerator ChangeLanguage(int nr) //nr: 0 for Polish, 1 for English
    {
        // A request for the language already active does nothing. Texts.Reset runs only after a
        // successful download, so on failure the old texts stay while langNr already names the new
        // language.
        if (nr != langNr)
        {
            WWW stream = null;
            bool isStreamOK = true;

            langNr = nr;
            string path = Application.dataPath + "/XMLs/" + langIniName[langNr];
            if (!Application.isEditor)
            {
                path += "?fakeParam=" + UnityEngine.Random.Range(0, 10000000);
            }

            try
            {
                if (Application.isEditor)
                {
                    stream = new WWW("file://" + path);
                }
                else
                {
                    stream = new WWW(path);
                }
            }
            catch
            {
                isStreamOK = false;
            }


            if (isStreamOK == true)
            {
                yield return stream;

                if (stream.error != null)
                {
                    Debug.Log(stream.error);
                }
                else
                {
                    Texts.Reset();
                    LoadTexts(stream.text);
                }
            }
            else
            {
                Debug.LogError("ERROR: can't download language file!");
            }
        }
    }

    /// <summary>
    /// Parses a text file whose root is TEXTS. Each child needs a KEY attribute, and its inner text
    /// is added to Texts under that key. XML comments are stripped and the document reparsed first:
    /// a comment node has no attributes, so reading KEY from one would throw.
    /// </summary>
    private void LoadTexts(string xml)
    {
        XmlDocument xmlDoc;
        XmlNode textNode;

        xmlDoc = new XmlDocument();
        // With no resolver, external DTDs and entities referenced by the file are not fetched.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml);

        //Remove Comments from .xml file:
        xmlDoc.InnerXml = System.Text.RegularExpressions.Regex.Replace(xmlDoc.InnerXml, @"(<!--.*?-->)", string.Empty, RegexOptions.Singleline);

        // Only a root element named exactly TEXTS is read; any other root logs the empty-file
        // error.
        textNode = xmlDoc.SelectSingleNode("TEXTS");

        if (textNode != null && textNode.ChildNodes.Count > 0)
        {
            string key;
            string text;

            for (int i = 0; i < textNode.ChildNodes.Count; i++)
            {
                key = textNode.ChildNodes[i].Attributes["KEY"].Value;
                text = textNode.ChildNodes[i].InnerText;

                Texts.Add(key, text);
            }
        }
        else
        {
            Debug.LogError("ERROR: xml data file with texts is empty!");
        }
    }

    public int GetLangNr()
    {
        return langNr;
    }
    /*
     *  END of Loading Lang Files.
     */

    public FlatInfo SetActiveFlatType(int setNr, int flatNr)
    {
        // Switches the visible flat. The old one is hidden and reset, and the new one is taken
        // from FlatDB and shown. Its extension and hide objects get their defaults, its fps
        // container is located, and each camera mode is initialised for the set and flat before
        // the starting view mode is applied. The price is then recounted and the flat editor
        // cleared. Returns the new flat's FlatInfo so the GUI can use it.
        if (activeFlat != null)
        {
            ResetActiveFlatType();
        }

        activeFlatType = flatNr;
        activeFlatTypeSet = setNr;

        activeFlat = FlatDB.GetFlat(setNr, flatNr);
        // Flats are stored inactive after loading, so activating them here is what makes them
        // visible and lets Find and GetComponent calls reach their children.
        activeFlat.SetActive(true);

        scr_FI = activeFlat.GetComponent<FlatInfo>();
        scr_FI.SetDeffaultActiveExtensionElements();
        scr_FI.HideObjects_SetDefaultActivity();

        // The flat needs a descendant named fps with a child named start position; a flat without
        // one fails here.
        Transform temp = MyFuncs.FindChildInHierarchy(activeFlat, "fps").transform;
        fpsContainer = temp.gameObject;
        fpsStartPosition = temp.Find("start position");
        fpsContainer.SetActive(false);

        // Input may have been disabled on the camera elsewhere; a freshly shown flat always starts
        // with camera input on.
        scrMCB.DisableInput(false);

        scrMCB.InitOrbitViewMode(setNr, flatNr);
        scrMCB.InitAnimation(setNr, flatNr);
        scrMCB.InitElevationViewMode(setNr, flatNr);

        if (areaGizmo != null)
        {
            // The gizmo is moved to the flat's setter object and sized from its AreaGizmoSetter.
            // It stays hidden until area gizmo mode is chosen.
            scrMCB.InitAreaGizmoViewMode(setNr, flatNr);

            GameObject go = FlatDB.GetFlatsGizmoSetter(setNr, flatNr);
            if (go != null)
            {
                scr_AG.SetPosition(go.transform.position);
                AreaGizmoSetter ags = go.GetComponent<AreaGizmoSetter>();
                if (ags != null)
                {
                    // In RECTANGLE mode width and height set the gizmo size. In other modes they
                    // go to SetDimensions instead.
                    if (scr_AG.m_iMode == AreaGizmo.Mode.RECTANGLE)
                    {
                        scr_AG.SetGizmoSize(ags.width, ags.height);
                    } else
                    {
                        scr_AG.SetDimensions(ags.width, ags.height);
                    }

                    if (ags.setMinAreaGizmo == true)
                    {
                        scr_AG.SetMinAreaGizmo(ags.minAreaLocalPosition, ags.minAreaSize);
                    }
                }

                areaGizmo.SetActive(false);
            }
        }

        // Anim mode only positions and pauses the animation camera, because
        // SetCameraAnimationViewMode is called without playOnStart.
        switch (startingViewMode)
        {
            case StartingViewMode.Orbit:
                if (scrMCB.IsOrbitViewModeAvailable())
                {
                    scrMCB.SetOrbitPosition(FlatDB.GetFlatsOrbitPoint(setNr, flatNr));
                }
                else
                {
                    Debug.LogError("Starting view mode is Orbit but Orbit View Mode is Unavailable!");
                }
                break;
            case StartingViewMode.FPS:
                SetCameraWalkingViewMode();
                break;
            case StartingViewMode.Anim:
                SetCameraAnimationViewMode();
                break;
        }

        // The total is rebuilt from the new flat's elements rather than adjusted, since the old
        // total belonged to another flat.
        if(countFlatTypePrice)
        {
            CountFlatTypePrice();
        }

        // The flat editor is cleared so placements made for the previous flat do not carry over.
        if (IsFlatEditorModeAvailable())
        {
            scrFE.Clear(true);
        }

        return scr_FI;
    }

    /// <summary>
    /// Used only by SetActiveFlatType. It hides the old flat, puts its hide objects back to their
    /// normal visibility, and clears both references so nothing points at a hidden flat.
    /// </summary>
    private void ResetActiveFlatType()
    {
        activeFlat.SetActive(false);
        fpsContainer.SetActive(true);   // found again (active) when this flat is shown again

        scr_FI.ResetHideObjectsVisibility();

        activeFlat = null;
        scr_FI = null;
    }

    public int GetActiveFlatTypeSetNr()
    {
        return activeFlatTypeSet;
    }

    public int GetActiveFlatTypeNr()
    {
        return activeFlatType;
    }

    public bool IsCountFlatPriceAvailable()
    {
        return countFlatTypePrice;
    }

    /// <summary>
    /// Rebuilds the total from scratch: the Prices value for flatTypes_s{set}f{flat}, plus the
    /// value of colorOptions_s{set}o{option} for each edit element's active option. Example: set 0,
    /// flat 2 and two elements on options s1o3 and s0o0 sum flatTypes_s0f2, colorOptions_s1o3 and
    /// colorOptions_s0o0.
    /// </summary>
    public void CountFlatTypePrice()
    {
        //Clear base value:
        flatTypePrice = 0.0f;
        //Add price of flat type itself:
        flatTypePrice += Prices.GetNumber("flatTypes_s" + activeFlatTypeSet + "f" + activeFlatType);

        if (scr_FI.GetEditGroupsCount() != 0)
        {
            for (int i = 0; i < scr_FI.GetEditGroupsCount(); i++)
            {
                for (int j = 0; j < scr_FI.GetEditElementsCount(i); j++)
                {
                    GameObject go = scr_FI.GetEditElement(i, j);

                    // GetComponentInChildren skips inactive objects, so hidden elements are
                    // switched on for the lookup and switched back off afterwards.
                    bool temp = go.activeInHierarchy;
                    if (temp == false)
                    {
                        go.SetActive(true);
                    }
                    FlatElementInfo scr_FEI = go.GetComponentInChildren<FlatElementInfo>();

                    if(scr_FEI != null)
                    {
                        string key = string.Empty;

                        if (scr_FEI.useColorOptions)
                        {
                            key = "colorOptions_";
                            key += "s" + scr_FEI.activeColorOptionSet;
                            key += "o" + scr_FEI.activeColorOption;
                        } else
                        {
                            Debug.LogError("Not supported edit element type in " + scr_FEI.gameObject.name + "!");
                        }

                        flatTypePrice += Prices.GetNumber(key);
                    }
                    else
                    {
                        Debug.Log("Can't find script Flat Element Info attached to " + go.name + "!");
                    }

                    if (temp == false)
                    {
                        go.SetActive(false);
                    }
                }
            }
        }
    }


    public float GetFlatTypePrice()
    {
        return flatTypePrice;
    }

    /// <summary>
    /// IncreaseFlatTypePrice and DecreaseFlatTypePrice are used as a pair by ApplyColorOption to
    /// move one option's price out of the total and another's in.
    /// </summary>
    private void IncreaseFlatTypePrice(string key)
    {
        flatTypePrice += Prices.GetNumber(key);
    }

    private void DecreaseFlatTypePrice(string key)
    {
        flatTypePrice -= Prices.GetNumber(key);
    }

    // Set mouse control to element of specified edit group (called from GUI)
    public void SetEditElement(int groupNr, int elementNr)
    {
        // The menu label is 'group / element' from two Texts keys. Example: set 0, flat 1, group
        // 2, element 3 read flatTypes_s0f1_g2 and flatTypes_s0f1_g2_e3.
        string s = Texts.Get("flatTypes_s" + activeFlatTypeSet + "f" + activeFlatType + "_g" + groupNr);
        s += " / ";
        s += Texts.Get("flatTypes_s" + activeFlatTypeSet + "f" + activeFlatType + "_g" + groupNr + "_e" + elementNr);
        SetFlatHitObjectFromGUI(scr_FI.GetEditElement(groupNr, elementNr), s);
    }
    /* Set flat hit obj but called from GUI */
    public void SetFlatHitObjectFromGUI(GameObject gO, string objectName = "")
    {
        // The previous selection loses its gizmo and outline first, so only one element is marked
        // at a time.
        if (scr_FEI != null)
        {
            if (scr_FEI.showGizmo)
            {
                scr_FEI.ShowGizmo(false);
            }

            scr_FEI.EnableOutlines(false);
        }

        // The element is switched on only for the lookup and off again; the next lines restore its
        // earlier state.
        bool temp = gO.activeInHierarchy;
        flatHitObj = gO;
        if (temp == false)
        {
            flatHitObj.SetActive(true);
        }
        scr_FEI = flatHitObj.GetComponentInChildren<FlatElementInfo>();
        if (temp == false)
        {
            flatHitObj.SetActive(false);
        }

        if (scr_FEI != null)
        {
            // From here on flatHitObj is the object that carries FlatElementInfo, which is the
            // object later code compares against.
            flatHitObj = scr_FEI.gameObject;

            // Non-info elements open the custom menu with the label. Info elements are marked
            // disabled in FlatInfo and open the info menu by group and element index.
            if (scr_FEI.type != FlatDB.FlatElementType.Info)
            {
                scrGUIB.ShowCustomMenu(scr_FEI, objectName);
            } else
            {
                Vector2 indexes = FindEditElementIndex(scr_FEI);
                // FindEditElementIndex gives (-1, -1) when the element is not listed. The disable
                // call is then skipped, but the info menu still receives -1 and -1.
                if (indexes != -Vector2.one)
                {
                    scr_FI.SetEditElementDisabled((int)indexes.x, (int)indexes.y);
                }
                
                scrGUIB.ShowInfoMenu((int)indexes.x, (int)indexes.y);
            }

            // Elements flagged setCameraInPosition also move the camera to themselves, first
            // making sure they are visible.
            if (scr_FEI.setCameraInPosition == true)
            {
                // Exit from first floor mode if selected object was hidden
                if (scr_FI.IsFirstFloorVisible == false)
                {
                    scr_FI.HideFirstFloor(false);
                }

                // If the element is still hidden, each enabled hide object that is currently
                // hidden is shown in turn. The first one that makes the element visible stays
                // shown, and the others are toggled back. Example: hide objects 0 and 2 are hidden
                // and the element sits under 2: 0 is shown and hidden again, then 2 is shown and
                // the loop stops.
                if (flatHitObj.activeInHierarchy == false)
                {
                    for (int i = 0; i < scr_FI.GetHideObjectsCount(); i++)
                    {
                        if (scr_FI.IsHideObjectDisabled(i) == false && scr_FI.IsHideObjectVisible(i) == false)
                        {
                            scr_FI.ShowOrHideObject(i);

                            if (flatHitObj.activeInHierarchy == true)
                            {
                                break;
                            }
                            else
                            {
                                scr_FI.ShowOrHideObject(i);
                            }
                        }
                    }
                }

                // Indoor elements prefer a mini orbit point, then an fps start point. Outdoor
                // elements return the camera to the default orbit view.
                if (scr_FEI.isIndoor)
                {
                    if (scr_FEI.miniOrbitPoint != null)
                    {
                        // The current mode is remembered only when it is not 5, so a second
                        // selection made while already in mode 5 keeps the original mode to return
                        // to.
                        if (scrMCB.GetViewModeNr() != 5)
                        {
                            lastViewModeNr = scrMCB.GetViewModeNr();
                        }

                        scrMCB.SetMiniOrbitPosition(scr_FEI.miniOrbitPoint);
                    }
                    else if (scr_FEI.fpsStartPoint != null)
                    {
                        // Walking mode is entered, and the old mode remembered, only when the
                        // camera is not already in mode 1. The camera is then put at the element's
                        // start point and turned toward the centre of the bounds of its first
                        // Renderer.
                        if (scrMCB.GetViewModeNr() != 1)
                        {
                            lastViewModeNr = scrMCB.GetViewModeNr();
                            SetCameraWalkingViewMode();
                        }

                        scrMCB.SetWalkingMode(scr_FEI.fpsStartPoint.position, scr_FEI.fpsStartPoint.rotation);
                        scrMCB.WalkingModeLookAt(scr_FEI.transform.GetComponentInChildren<Renderer>().bounds.center);

                        StartPoint scr_SP = scr_FEI.fpsStartPoint.GetComponent<StartPoint>();
                        // A StartPoint on the fps start point names the map the GUI should show
                        // for this position.
                        if (scr_SP != null)
                        {
                            scrGUIB.SetMapID(scr_SP.mapID);
                        }
                    }
                } else
                {
                    // Outdoor selection: orbit view is restored if needed, the map is cleared, and
                    // there is no mode left to return to.
                    if (scrMCB.GetViewModeNr() != 0)
                    {
                        SetCameraDeffaultViewMode();
                    }
                    scrGUIB.SetMapID(-1);

                    if (lastViewModeNr != -1)
                    {
                        lastViewModeNr = -1;
                    }
                }
            }

            if (scr_FEI.showGizmo)
            {
                scr_FEI.ShowGizmo(true);
            }

            scr_FEI.EnableOutlines(true);
        }
        else
        {
            Debug.Log("Can't find script Flat Element Info attached to " + flatHitObj.name + "!");
        }
    }

    /// <summary>
    /// Selects without menus or camera moves: it only stores the object and its FlatElementInfo and
    /// turns outlines on. It does not turn off the previous selection's outline, and the object
    /// must carry FlatElementInfo in itself or a child.
    /// </summary>
    public void SetFlatHitObject(GameObject gO)
    {
        bool temp = gO.activeInHierarchy;
        flatHitObj = gO;
        if (temp == false)
        {
            flatHitObj.SetActive(true);
        }
        scr_FEI = flatHitObj.GetComponentInChildren<FlatElementInfo>();
        if (temp == false)
        {
            flatHitObj.SetActive(false);
        }
        scr_FEI.EnableOutlines(true);
    }

    /// <summary>
    /// Undoes a selection. If it moved the camera and a mode was remembered, that mode is restored
    /// (mode 0 only for indoor elements); then gizmo and outline are turned off. Example: a
    /// selection entered walking mode from mode 2, so dismissing it calls
    /// SetCameraAnimationViewMode and resets lastViewModeNr to -1.
    /// </summary>
    public void DismissFlatHitObject()
    {
        if (scr_FEI == null)
        {
            return;
        }
        if (scr_FEI.setCameraInPosition == true && lastViewModeNr != -1)
        {
            switch (lastViewModeNr)
            {
                case 0:
                    if (scr_FEI.isIndoor)
                    {
                        SetCameraDeffaultViewMode();
                    }
                    break;
                case 1:
                    SetCameraWalkingViewMode();
                    break;
                case 2:
                    SetCameraAnimationViewMode();
                    break;
                default:
                    Debug.LogError("Unknown last view mode nr: " + lastViewModeNr + " ! Setting to deffault!");
                    SetCameraDeffaultViewMode();
                    break;
            }

            lastViewModeNr = -1;
        }

        if (scr_FEI.showGizmo)
        {
            scr_FEI.ShowGizmo(false);
        }

        scr_FEI.EnableOutlines(false);

        // In the Pelsavik menu the selection is kept after dismissal so the menu can keep showing
        // it.
        if (scrGUIB.menuType != GuiBehaviour.MenuType.Pelsavik)
        {
            flatHitObj = null;
            scr_FEI = null;
        }
    }

    public void MouseIsOnGui()
    {
        isMouseOnGui = true;
    }

    public bool IsMouseOnGui()
    {
        return isMouseOnGui;
    }

    /// <summary>
    /// Turning hit testing off also clears the hit flags and the cursor, so no stale hit from
    /// before the switch can select or highlight anything.
    /// </summary>
    public void UseFlatHit(bool use)
    {
        useFlatHit = use;

        if (use == false)
        {
            //Make sure there won't be hit
            flatHit = false;
            furnishingHit = false;
            gardenHit = false;
            extraContentHit = false;

            scrGUIB.SetCustomCursor(string.Empty);
        }
    }

    /// <summary>
    /// Casts from the camera through the mouse position. The layers map to flags: Customizable to
    /// flatHit, Furnishing Customizable to furnishingHit, Garden Customizable to gardenHit, Extra
    /// Content to extraContentHit. Only the nearest collider within 300 units counts, so any object
    /// in front of an element blocks it.
    /// </summary>
    private void CheckRaycastHit()
    {
        ray = cmp_Camera.ScreenPointToRay(Input.mousePosition);

        if (useAlwaysSelectableLayer)
        {
            // A hit on the always-selectable layer returns before the regular cast, so the other
            // three flags keep whatever the previous frame set.
            if(Physics.Raycast(ray, out hit, 200, alwaysSelectableLayer.value)) {
                flatHit = true;
                return;
            }
        }

        if (Physics.Raycast(ray, out hit, 300))
        {
            #region flatHit
            if (hit.transform.gameObject.layer == customizableFlatLayer)
            {
                flatHit = true;
            }
            else
            {
                flatHit = false;
            }
            #endregion

            #region furnishingHit
            // The furnishing and garden layer numbers are looked up by name on every cast rather
            // than cached in fields.
            if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Furnishing Customizable"))
            {
                furnishingHit = true;
            }
            else
            {
                furnishingHit = false;
            }
            #endregion

            #region gardenHit
            if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Garden Customizable"))
            {
                gardenHit = true;
            }
            else
            {
                gardenHit = false;
            }
            #endregion

            #region extraContentHit
            if (hit.transform.gameObject.layer == extraContentLayer)
            {
                extraContentHit = true;
            } else
            {
                extraContentHit = false;
            }
            #endregion
        }
        else
        {
            flatHit = false;
            furnishingHit = false;
            gardenHit = false;
            extraContentHit = false;
        }

    }   // End of raycast check.

    /// <summary>
    /// On a press over a flat element, it selects the hit collider's parent, which must carry
    /// FlatElementInfo. On a release away from any element, it closes the menu and, where
    /// appropriate, dismisses the selection. In all other frames, and whenever the mouse is over
    /// the GUI, it only updates hover highlighting.
    /// </summary>
    private void OnClickLMB()
    {
        if (isMouseOnGui == false)
        {
            if (Input.GetButtonDown("Fire1"))
            {
                if (flatHit)
                {
                    if (scr_FEI != null)
                    {
                        // The previous outline is turned off before the new target is checked, so
                        // a press on a parent without FlatElementInfo leaves nothing outlined.
                        scr_FEI.EnableOutlines(false);
                    }

                    // The element script sits on the collider's parent. If it is missing, scr_FEI
                    // becomes null and the click ends with no selection.
                    flatHitObj = hit.transform.parent.gameObject;
                    scr_FEI = flatHitObj.GetComponent<FlatElementInfo>();         //get EdIn script attached to flatHitObj
                    if (scr_FEI == null)                                            //if not found
                    {
                        return;                                                     //return, don't select anything
                    }
                    scr_FEI.EnableOutlines(true);

                    Vector2 indexes = FindEditElementIndex(scr_FEI);
                    if (indexes != -Vector2.one)
                    {
                        scr_FI.SetEditElementDisabled((int)indexes.x, (int)indexes.y);
                    }

                    if (scr_FEI.type != FlatDB.FlatElementType.Info)
                    {
                        // The label is built as in SetEditElement. When the element is not in the
                        // edit table the keys contain -1 as group and element.
                        string s = Texts.Get("flatTypes_s" + activeFlatTypeSet + "f" + activeFlatType + "_g" + (int)indexes.x);
                        s += " / ";
                        s += Texts.Get("flatTypes_s" + activeFlatTypeSet + "f" + activeFlatType + "_g" + (int)indexes.x + "_e" + (int)indexes.y);

                        scrGUIB.ShowCustomMenu(scr_FEI, s);
                        scrGUIB.SetActiveEditElement((int)indexes.x, (int)indexes.y);
                    }
                    else
                    {
                        scrGUIB.ShowInfoMenu((int)indexes.x, (int)indexes.y);
                    }
                }
            }
            else if (Input.GetButtonUp("Fire1"))
            {
                // A release off any element while something is selected closes the open menu: the
                // content changes in one menu type, otherwise the custom or info menu is hidden.
                // Indoor elements that moved the camera stay selected and may start a fade in two
                // menu types. All others are dismissed.
                if (flatHit == false && scr_FEI != null)
                {
                    if (scrGUIB.menuType == GuiBehaviour.MenuType.Pelsavik)
                    {
                        scrGUIB.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.NotCustomizable);
                    }
                    else if (scr_FEI.type != FlatDB.FlatElementType.Info)
                    {
                        scrGUIB.HideCustomMenu(false);
                    }
                    else
                    {
                        scrGUIB.HideInfoMenu();
                    }

                    if (scr_FEI.setCameraInPosition == true && scr_FEI.isIndoor == true)
                    {
                        if (scrGUIB.menuType == GuiBehaviour.MenuType.Sylevik ||
                            scrGUIB.menuType == GuiBehaviour.MenuType.CountMenu)
                        {
                            if (scrGUIB.IsFadeActive() == false)
                            {
                                scrGUIB.StartFade(false, null);
                            }
                        }
                    }
                    else
                    {
                        DismissFlatHitObject();
                    }
                }
                else if (flatHit == false)
                {
                    // A release off any element with nothing selected only resets the content of
                    // that one menu type.
                    scrGUIB.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.NotCustomizable);
                }
            }
            else
            {
                HighlightEditElement();
            }
        }
        else
        {
            HighlightEditElement();
        }
    }   // End of OnClickLMB.

    private void HighlightEditElement()
    {
        // Furnishings the flat editor places sit on the same layer with no FlatElementInfo above
        // them: as in OnClickLMB, they highlight nothing.
        if (flatHit && hit.transform.parent.GetComponent<FlatElementInfo>() != null)
        {
            // The highlight moves to the hovered element unless it is the selected one. When the
            // hovered element is the selected one, any other highlighted element is switched off
            // and the reference cleared, so the selected element never counts as highlighted.
            if (scr_FEI == null || scr_FEI.gameObject != hit.transform.parent.gameObject)
            {
                if (highlightedElem == null)
                {
                    highlightedElem = hit.transform.parent.GetComponent<FlatElementInfo>();
                    if (highlightedElem != null)
                    {
                        highlightedElem.EnableHighlights(true);
                    }
                }
                else if (highlightedElem.gameObject != hit.transform.parent.gameObject)
                {
                    highlightedElem.EnableHighlights(false);
                    highlightedElem = hit.transform.parent.GetComponent<FlatElementInfo>();
                    if (highlightedElem != null)
                    {
                        highlightedElem.EnableHighlights(true);
                    }
                }

            }
            else if (highlightedElem != null)
            {
                if (scr_FEI.gameObject != highlightedElem.gameObject)
                {
                    highlightedElem.EnableHighlights(false);
                }
                highlightedElem = null;
            }
        }
        else if (highlightedElem != null)
        {
            // The pointer left all elements: the highlight is cleared, but never switched off on
            // the selected element itself.
            if (scr_FEI == null || scr_FEI.gameObject != highlightedElem.gameObject)
            {
                highlightedElem.EnableHighlights(false);
            }
            highlightedElem = null;
        }
    }

    /// <summary>
    /// Holding the right button or Space shows arrows in camera modes 0, 4 and 5 and an eye in mode
    /// 1; other modes leave the cursor unchanged. Otherwise a hand appears over elements:
    /// furnishing hits count only in flat edit mode, garden hits only in garden mode. The hand
    /// shows as 'pointed' while the left button is held.
    /// </summary>
    private void UpdateCursor()
    {
        if (isMouseOnGui == false)
        {
            if (Input.GetButton("Fire2") || Input.GetKey(KeyCode.Space))
            {
                if (scrMCB.GetViewModeNr() == 0 || scrMCB.GetViewModeNr() == 4 || scrMCB.GetViewModeNr() == 5)
                {
                    scrGUIB.SetCustomCursor("arrows");
                }
                else if (scrMCB.GetViewModeNr() == 1)
                {
                    scrGUIB.SetCustomCursor("eye");
                }
            }
            else if (flatHit || extraContentHit || (furnishingHit && FlatEditMode) || (gardenHit && !FlatEditMode))
            {
                if (Input.GetButton("Fire1"))
                {
                    scrGUIB.SetCustomCursor("pointed");
                }
                else
                {
                    scrGUIB.SetCustomCursor("pointer");
                }
            }
            else
            {
                scrGUIB.SetCustomCursor(string.Empty);
            }
        }
        else
        {
            scrGUIB.SetCustomCursor(string.Empty);
        }
    }

    /// <summary>
    /// Linear search of FlatInfo's group and element table for the element's object; StaticObject
    /// elements are matched through their parent. Returns (group, element), or (-1, -1) with an
    /// error log. Example: an element listed as group 1, element 3 returns (1, 3).
    /// </summary>
    private Vector2 FindEditElementIndex(FlatElementInfo fEI)
    {
        GameObject gO = fEI.gameObject;

        //Change selection to togler parent if edit element is static object
        //(check has been given to use static object without togle script for labeling purposes)
        if(fEI.type == FlatDB.FlatElementType.StaticObject)
        {
            gO = gO.transform.parent.gameObject;
        }

        for (int i = 0; i < scr_FI.GetEditGroupsCount(); i++)
        {
            for (int j = 0; j < scr_FI.GetEditElementsCount(i); j++)
            {
                if (gO == scr_FI.GetEditElement(i,j))
                {
                    return new Vector2(i, j);
                }
            }
        }

        Debug.LogError("Can't find game object '" + gO.name + "' on the edit elements list!");
        return -Vector2.one;
    }

    /// <summary>
    /// Hands the flag to the camera once per frame and clears it, so camera mouse input stays off
    /// only for frames in which GUI code reported the pointer.
    /// </summary>
    private void CheckMouseGuiStatus()
    {
        if (isMouseOnGui == false)
        {
            scrMCB.UseMouseInput(true);
        }
        else
        {
            isMouseOnGui = false;
            scrMCB.UseMouseInput(false);
        }
    }

    /*
     * View modes' functions: 
     */

    public void SetCameraDeffaultViewMode()
    {
        // Orbit view: hides the fps container and the gizmo (bringing the main menu back),
        // re-enables hit testing, hides the panorama, and orbits the active flat's orbit point.
        // The other mode setters below follow the same pattern of hiding other modes' parts before
        // moving the camera.
        fpsContainer.SetActive(false);

        if (areaGizmo != null)
        {
            areaGizmo.SetActive(false);
            scrGUIB.HideMainMenu(false);
            scrGUIB.ShowAreaGizmoMenu(false);
        }

        UseFlatHit(true);

        // Hide panorama image
        if (IsPanoramaModeAvailable())
        {
            scrCamP.ShowPanorama(false);
        }

        scrMCB.SetOrbitPosition(FlatDB.GetFlatsOrbitPoint(activeFlatTypeSet, activeFlatType));
    }

    public void SetCameraWalkingViewMode()
    {
        // Walking mode is the only mode that shows the fps container, whose contents belong to
        // first-person navigation.
        fpsContainer.SetActive(true);

        if (areaGizmo != null)
        {
            areaGizmo.SetActive(false);
            scrGUIB.HideMainMenu(false);
            scrGUIB.ShowAreaGizmoMenu(false);
        }

        UseFlatHit(true);

        // Hide panorama image
        if (IsPanoramaModeAvailable())
        {
            scrCamP.ShowPanorama(false);
        }

        if (areMapsAvailable)
        {
            scrGUIB.SetMapID(-1);
        }

        // The walk always starts from the flat's fixed start position; element selections move it
        // afterwards with their own start points.
        scrMCB.SetWalkingMode(fpsStartPosition.position, fpsStartPosition.rotation);
    }

    /// <summary>
    /// With playOnStart false, a playing animation is paused, so entering the mode shows a still
    /// camera until the user starts playback. Hit testing is off in this mode.
    /// </summary>
    public void SetCameraAnimationViewMode(bool playOnStart = false)
    {
        fpsContainer.SetActive(false);

        if (areaGizmo != null)
        {
            areaGizmo.SetActive(false);
            scrGUIB.HideMainMenu(false);
            scrGUIB.ShowAreaGizmoMenu(false);
        }

        UseFlatHit(false);

        // Hide panorama image
        if (IsPanoramaModeAvailable())
        {
            scrCamP.ShowPanorama(false);
        }

        if (areMapsAvailable)
        {
            scrGUIB.SetMapID(-1);
        }

        scrMCB.SetAnimationCamera();
        if (playOnStart)
        {
            scrMCB.PlayAnimationCamera();
        }
        else if (scrMCB.IsAnimationPaused() == false)
        {
            scrMCB.PauseAnimationCamera();
        }
    }

    /// <summary>
    /// Elevation view turns hit testing off and centres the elevation camera on the flat's orbit
    /// point.
    /// </summary>
    public void SetElevationViewMode()
    {
        fpsContainer.SetActive(false);

        if (areaGizmo != null)
        {
            areaGizmo.SetActive(false);
            scrGUIB.HideMainMenu(false);
            scrGUIB.ShowAreaGizmoMenu(false);
        }

        UseFlatHit(false);

        // Hide panorama image
        if (IsPanoramaModeAvailable())
        {
            scrCamP.ShowPanorama(false);
        }

        scrMCB.SetElevationCamera(FlatDB.GetFlatsOrbitPoint(activeFlatTypeSet, activeFlatType));
    }

    /// <summary>
    /// Hides the main, custom and info menus and hit testing, shows and refreshes the gizmo with
    /// its own menu, and orbits the gizmo point. areaGizmo must exist before this is called.
    /// </summary>
    public void SetAreaGizmoViewMode()
    {
        fpsContainer.SetActive(false);

        scrGUIB.HideMainMenu(true);
        scrGUIB.HideCustomMenu(false);
        scrGUIB.HideInfoMenu();

        UseFlatHit(false);

        // Hide panorama image
        if (IsPanoramaModeAvailable())
        {
            scrCamP.ShowPanorama(false);
        }

        areaGizmo.SetActive(true);
        scr_AG.Refresh();
        scrGUIB.ShowAreaGizmoMenu(true);

        scrMCB.SetAreaGizmoOrbitPosition(FlatDB.GetFlatsGizmoPoint(activeFlatTypeSet, activeFlatType));
    }

    /// <summary>
    /// Starts fetching panorama nr; Update switches to panorama view once the script reports the
    /// download complete.
    /// </summary>
    public void StartPreparingPanorama(int nr)
    {
        isPanoramaPreparing = true;
        scrCamP.Try(nr);
    }

    /// <summary>
    /// Called from Update only; it hides menus and the gizmo, shows the panorama and places the
    /// camera at the fps start position with no rotation.
    /// </summary>
    private void SetCameraPanoramaViewMode() 
    {
        isPanoramaPreparing = false;

        fpsContainer.SetActive(false);

        scrGUIB.HideMainMenu(true);
        scrGUIB.HideCustomMenu(false);
        scrGUIB.HideInfoMenu();

        UseFlatHit(false);

        if (areaGizmo != null)
        {
            areaGizmo.SetActive(false);
            scrGUIB.ShowAreaGizmoMenu(false);
        }

        scrCamP.ShowPanorama(true);

        scrMCB.SetPanoramaCamera(fpsStartPosition.position, Quaternion.identity);
    }
    /* END of view modes' functions.*/
    public CameraPanorama GetPanoramaScript()
    {
        return scrCamP;
    }

    public bool IsPanoramaModeAvailable()
    {
        // False when the panorama object is absent or when the flat types XML had no usable
        // PANORAMA section, which sets scrCamP to null.
        return scrCamP != null;
    }

    public bool IsPanoramaPreparing()
    {
        return isPanoramaPreparing;
    }
    /////////////////////////////////////
    public AreaGizmo GetAreaGizmoScript()
    {
        return scr_AG;
    }
    /////////////////////
    public ColorPicker GetColorPickerScript()
    {
        return scrCP;
    }
    ////////////////////////
    public FlatEditor GetFlatEditorScript()
    {
        return scrFE;
    }

    public bool IsFlatEditorModeAvailable()
    {
        // Depends only on the Flat Editor object having been found in Start.
        return flatEditor != null;
    }

    ////////////////////////
    public ChatBehaviour GetChatScript()
    {
        return scrCB;
    }

    public bool IsChatAvailable()
    {
        return scrCB != null;
    }

    /*
     * Functions used in GUI.
     */

    public int GetQualityLevel()
    {
        return qualityLevel;
    }

    /// <summary>
    /// Maps 1 to QualitySettings level 2 and 2 to level 4, applying expensive changes as well.
    /// qualityLevel is stored first, so an unknown value is kept in it while QualitySettings stays
    /// unchanged.
    /// </summary>
    public void ApplyQualityLevel(int newLevel)
    {
        qualityLevel = newLevel;

        switch (newLevel)
        {
            case 1:     //Low -> Pentium M
                QualitySettings.SetQualityLevel(2, true);
                break;
            case 2:     //High
                QualitySettings.SetQualityLevel(4, true);
                break;
            default:
                Debug.LogWarning("Unknow quality level, no changes made!");
                return;
        }
    }

    /// <summary>
    /// Full screen uses the display's current resolution; windowed mode is fixed at 1200 by 700.
    /// </summary>
    public void ApplyFullScreen(bool setFullScreen)
    {
        if (setFullScreen)
        {
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
        } else
        {
            Screen.SetResolution(1200, 700, false);
        }
    }

    /// <summary>
    /// Toggles a mirror along X. Every flat in FlatDB gets localScale (-1, 1, 1) or (1, 1, 1), and
    /// the garden, furnishings, light, triggers, gizmo, animation points, maps, room texts and cars
    /// are reflected to match. The camera ends in default orbit view. Calling it twice restores the
    /// original scene.
    /// </summary>
    public void DoMirrorReflection()
    {
        Vector3 newScale = Vector3.one;

        isMirrorReflectionActive = !isMirrorReflectionActive;
        if (isMirrorReflectionActive == true)
        {
            newScale.x = -1.0f; //Set mirror reflection
        }

        //Flat
        for (int i = 0; i < FlatDB.FlatTypeDatabaseSetsCount(); i++)
        {
            for (int j = 0; j < FlatDB.FlatTypeDatabaseSetLength(i); j++)
            {
                FlatDB.GetFlat(i, j).transform.localScale = newScale;
            }
        }

        if (GardenEditor.GetInstance() != null)
        {
            GardenEditor.GetInstance().ReflectGarden(newScale);
        }

        if (FurnishingsController.Get != null)
        {
            // Furnishings are reflected through FurnishingsController when present, otherwise
            // through the flat editor.
            FurnishingsController.Get.ReflectFurnishings(newScale);
        } else if (FlatEditor.GetInstance() != null)
        {
            FlatEditor.GetInstance().ReflectFurnishings(newScale);
        }

        ReflectDirectionalLight();
        ReflectTriggers();

        if (scr_AG != null)
        {
            ReflectAreaGizmo();
        }

        if (scrMCB.IsAnimationAvailable())
        {
            scrMCB.ReflectAnimationPoints();
        }

        if (areMapsAvailable)
        {
            scrGUIB.ReflectMaps();
        }

        if(RoomsSizesController.Get != null)
        {
            RoomsSizesController.Get.ReflectTexts();
        }

        if(CarsController.Get != null)
        {
            CarsController.Get.ReflectCars();
        }

        SetCameraDeffaultViewMode();
    }

    /// <summary>
    /// Reflects the light's forward vector across the plane whose normal is X, which negates its x
    /// part, and re-aims the light along it. Example: forward (0.5, -0.7, 0.5) becomes (-0.5, -0.7,
    /// 0.5). Each call flips the light again.
    /// </summary>
    public void ReflectDirectionalLight()
    {
        Vector3 temp = Vector3.Reflect(lightSource.transform.forward, Vector3.right);
        lightSource.transform.LookAt(lightSource.transform.position + temp * 10);
    }

    private void ReflectAreaGizmo()
    {
        // The setter's world position changes once the flat is mirrored, so the gizmo is moved
        // there and its fence rebuilt.
        scr_AG.SetPosition(FlatDB.GetFlatsGizmoSetter(activeFlatTypeSet, activeFlatType).transform.position);
        scr_AG.RebuildFence();
    }

    private void ReflectTriggers()
    {
        // Only triggers that face along plus or minus X, with an absolute dot of at least 0.99
        // (within about 8 degrees), are updated. Their flag follows isMirrorReflectionActive,
        // which DoMirrorReflection toggles before calling this method. Each such trigger must
        // carry TriggerBehaviour.
        float dot = 0.0f;
        Transform triggerTr;
        GameObject holder = MyFuncs.FindChildInHierarchy(activeFlat, "triggers");
        for (int i = 0; i < holder.transform.childCount; i++)
        {
            triggerTr = holder.transform.GetChild(i);

            dot = Vector3.Dot(triggerTr.forward, Vector3.right);

            Debug.Log(triggerTr.name + " : " + dot);

            if (dot >= 0.99f || dot <= -0.99f)
            {
                TriggerBehaviour scr_TB = triggerTr.gameObject.GetComponent<TriggerBehaviour>();

                if (isMirrorReflectionActive == true)
                {
                    scr_TB.ReflectIndoorDirection(true);
                }
                else
                {
                    scr_TB.ReflectIndoorDirection(false);
                }
            }
        }
    }

    public bool IsMirrorReflectionActive()
    {
        return isMirrorReflectionActive;
    }


    #region Edit elements functions (GUI used)
    public void ApplyColorOption(int setNr, int colorNr)
    {
        // The old option's price is subtracted and the new one's added before SetMaterial, while
        // activeColorOptionSet and activeColorOption still hold the old choice. Example: moving
        // from s0o2 to s1o0 subtracts colorOptions_s0o2 and adds colorOptions_s1o0.
        if(countFlatTypePrice)
        {
            DecreaseFlatTypePrice("colorOptions_" + "s" + scr_FEI.activeColorOptionSet + "o" + scr_FEI.activeColorOption);
            IncreaseFlatTypePrice("colorOptions_" + "s" + setNr + "o" + colorNr);
        }

        scr_FEI.SetMaterial(setNr, colorNr);
    }

    public void ApplyColorOption(FlatElementInfo scr_FEI, int setNr, int colorNr)
    {
        // Same price bookkeeping for a given element instead of the selection;
        // ApplyFlatConfiguration uses this overload while restoring a project.
        if (countFlatTypePrice)
        {
            DecreaseFlatTypePrice("colorOptions_" + "s" + scr_FEI.activeColorOptionSet + "o" + scr_FEI.activeColorOption);
            IncreaseFlatTypePrice("colorOptions_" + "s" + setNr + "o" + colorNr);
        }

        scr_FEI.SetMaterial(setNr, colorNr);
    }

    public void ApplyDyeOption(int setNr, int dyeNr)
    {
        // Dye changes never touch the price total; only color options are priced.
        scr_FEI.SetDyeColor(setNr, dyeNr);
    }

    public void ApplyDyeOption(FlatElementInfo scr_FEI, int setNr, int dyeNr)
    {
        scr_FEI.SetDyeColor(setNr, dyeNr);
    }

    public void ApplyDyeCustomColor(Color color)
    {
        scr_FEI.SetDyeCustomColor(color);
    }

    public void ApplyDyeCustomColor(FlatElementInfo scr_FEI, Color color)
    {
        scr_FEI.SetDyeCustomColor(color);
    }
    #endregion

    #region Download regarding functions (RNP animations, sketches, visuals...)
    public IEnumerator DownloadSketchIcon(int setNr, int nr)
    {
        // Sketch icons, sketches and visuals are fetched from Application.dataPath/Images by the
        // file names stored in FlatDB and written back into FlatDB. These three loaders add no
        // random query value.
        WWW stream = null;
        bool isStreamOK = true;

        string path = Application.dataPath + "/Images/" + FlatDB.GetSketchIconURL(setNr, nr);

        try
        {
            if (Application.isEditor == true)
            {
                stream = new WWW("file://" + path);
            }
            else
            {
                stream = new WWW(path);
            }
        }
        catch
        {
            isStreamOK = false;
        }

        if (isStreamOK == true)
        {
            yield return stream;

            if (stream.error != null)
            {
                Debug.Log(stream.error);
            }
            else
            {
                FlatDB.SetSketchIcon(setNr, nr, stream.texture);
            }
        }
        else
        {
            Debug.LogError("ERROR: can't download sketch icon named " + FlatDB.GetSketchIconURL(setNr, nr) + "!");
        }
    }

    public IEnumerator DownloadSketch(int setNr, int nr)
    {
        // The full-size sketch is fetched separately from its icon, on demand, by the same set and
        // number.
        WWW stream = null;
        bool isStreamOK = true;

        string path = Application.dataPath + "/Images/" + FlatDB.GetSketchURL(setNr, nr);

        try
        {
            if (Application.isEditor == true)
            {
                stream = new WWW("file://" + path);
            }
            else
            {
                stream = new WWW(path);
            }
        }
        catch
        {
            isStreamOK = false;
        }

        if (isStreamOK == true)
        {
            yield return stream;

            if (stream.error != null)
            {
                Debug.Log(stream.error);
            }
            else
            {
                FlatDB.SetSketch(setNr, nr, stream.texture);
            }
        }
        else
        {
            Debug.LogError("ERROR: can't download sketch named " + FlatDB.GetSketchURL(setNr, nr) + "!");
        }
    }

    public IEnumerator DownloadVisual(int setNr, int nr)
    {
        // Visuals use the URLs stored by the VISUALS section of the flat types XML.
        WWW stream = null;
        bool isStreamOK = true;

        string path = Application.dataPath + "/Images/" + FlatDB.GetVisualURL(setNr, nr);

        try
        {
            if (Application.isEditor == true)
            {
                stream = new WWW("file://" + path);
            }
            else
            {
                stream = new WWW(path);
            }
        }
        catch
        {
            isStreamOK = false;
        }

        if (isStreamOK == true)
        {
            yield return stream;

            if (stream.error != null)
            {
                Debug.Log(stream.error);
            }
            else
            {
                FlatDB.SetVisual(setNr, nr, stream.texture);
            }
        }
        else
        {
            Debug.LogError("Can't download visual named " + FlatDB.GetVisualURL(setNr, nr) + "!");
        }
    }


    private IEnumerator DownloadAndLoadRemainingLightmapBundles()
    {
        // Walks the lightmap sets one at a time. Sets not yet ready are downloaded and loaded.
        // Ready sets, such as the default one loaded by LoadSettings, only get their skybox from
        // DaytimeController.
        int bundlesCount = FlatDB.GetLightmapsSetsCount();

        for (int i = 0; i < bundlesCount; i++)
        {
            if (!FlatDB.AreLightmapsReady(i))
            {
                yield return StartCoroutine(DownloadAndLoadLightmapBundle(i));
            } else
            {
                FlatDB.AddSkyboxToDaytimeSet(i, DaytimeController.Get.GetSkybox(FlatDB.GetDaytimeSkyboxName(i)));
            }
        }
    }

    private IEnumerator DownloadAndLoadLightmapBundle(int setNr)
    {
        // Downloads set setNr's bundle through the GUI's shared www field and marks the set as
        // downloading. It loads textures named Lightmap-{i}_comp_light one by one into FlatDB,
        // marks the set ready, adds its skybox material, and unloads the bundle while keeping the
        // loaded assets. Only non-directional lightmaps are loaded; other modes log and add an
        // empty LightmapData.
        bool isStreamOK = true;

        string bundleName = FlatDB.GetLightmapsBundleURL(setNr);

        try
        {
            if (Application.isEditor)
            {
                scrGUIB.www = new WWW("file://" + Application.dataPath + "/Bundles/" + bundleName);
            }
            else
            {
                scrGUIB.www = new WWW(Application.dataPath + "/Bundles/" + bundleName);
            }
        }
        catch
        {
            isStreamOK = false;
        }

        if (isStreamOK == true)
        {
            FlatDB.SetLightmapsSetDownloading(setNr);

            yield return scrGUIB.www;

            if (scrGUIB.www.error != null)
            {
                Debug.Log(scrGUIB.www.error);
            }
            else
            {
                AssetBundle bundle = scrGUIB.www.assetBundle;

                AssetBundleRequest[] abr01 = new AssetBundleRequest[FlatDB.GetLightmapsCount(setNr)];

                for (int i = 0; i < FlatDB.GetLightmapsCount(setNr); i++)
                {
                    LightmapData lmData = new LightmapData();

                    if (FlatDB.GetLightmapsMode() == LightmapsMode.NonDirectional)
                    {
                        // Example: lightmap index 2 is loaded as the asset Lightmap-2_comp_light.
                        abr01[i] = bundle.LoadAssetAsync("Lightmap-" + i + "_comp_light", typeof(Texture2D));

                        yield return abr01[i];

                        lmData.lightmapColor = (abr01[i].asset as Texture2D);
                        lmData.lightmapDir = null;
                    } else if(FlatDB.GetLightmapsMode() == LightmapsMode.CombinedDirectional)
                    {
                        Debug.LogError("Lightmap's Combined Directional mode is unsuported!");
                    } else if(FlatDB.GetLightmapsMode() == LightmapsMode.SeparateDirectional)
                    {
                        Debug.LogError("Lightmap's Separate Directional mode is unsuported!");
                    }

                    FlatDB.AddLightmapsToSet(setNr, i, lmData);
                }

                // The set is marked ready before its skybox is added, and the skybox is loaded
                // synchronously from the same bundle.
                FlatDB.SetLightmapsSetReady(setNr);

                FlatDB.AddSkyboxToDaytimeSet(setNr, bundle.LoadAsset(FlatDB.GetDaytimeSkyboxName(setNr), typeof(Material)) as Material);

                bundle.Unload(false);
            }
        }
        else
        {
            Debug.LogError("Can't download " + bundleName + " asset bundle!");
        }
    }

    private IEnumerator DownloadMapImages(string[] imagesNames)
    {
        WWW stream = null;
        bool isStreamOK = true;
        // Fills the GUI's map array in the same order as the names. An empty name, a failed
        // request or a download error leaves that slot null, so map indexes stay aligned with the
        // XML.
        scrGUIB.maps = new Texture2D[imagesNames.Length];

        for (int i = 0; i < imagesNames.Length; i++)
        {
            if (imagesNames[i] != string.Empty)
            {
                isStreamOK = true;
                string path = Application.dataPath + "/Images/" + imagesNames[i];

                try
                {
                    if (Application.isEditor == true)
                    {
                        stream = new WWW("file://" + path);
                    }
                    else
                    {
                        stream = new WWW(path);
                    }
                }
                catch
                {
                    isStreamOK = false;
                }

                if (isStreamOK == true)
                {
                    yield return stream;

                    if (stream.error != null)
                    {
                        scrGUIB.maps[i] = null;
                        Debug.Log(stream.error);
                    }
                    else
                    {
                        scrGUIB.maps[i] = stream.texture;
                    }
                }
                else
                {
                    scrGUIB.maps[i] = null;
                    Debug.LogError("Can't download map image named " + imagesNames[i] + "!");
                }
            }
            else  //if name of image is empty
            {
                scrGUIB.maps[i] = null;
            }
        }
    }

    private IEnumerator DownloadMinAreaMapImage(string imageName)
    {
        WWW stream = null;
        bool isStreamOK = true;
        // Stores the min-area map image on the GUI; a failure only logs and leaves the previous
        // value.
        string path = Application.dataPath + "/Images/" + imageName;

        try
        {
            if (Application.isEditor == true)
            {
                stream = new WWW("file://" + path);
            }
            else
            {
                stream = new WWW(path);
            }
        }
        catch
        {
            isStreamOK = false;
        }

        if (isStreamOK == true)
        {
            yield return stream;

            if (stream.error != null)
            {
                Debug.Log(stream.error);
            }
            else
            {
                scrGUIB.minAreaGizmoMap = stream.texture;
            }
        }
        else
        {
            Debug.LogError("Can't download min area map image named " + imageName + "!");
        }
    }
    #endregion

    #region Editor apply daytimeSet function and other daytime related
    /// <summary>
    /// Applies one daytime set from FlatDB: lightmaps when available, skybox, light rotation from
    /// Euler degrees, light colour, intensity and shadow strength, then ambient and fog colours.
    /// </summary>
    private void ApplyDaytimeSet(int setNr)
    {
        Light lightSourceComponent = null;

        activeDaytimeSet = setNr;

        if(FlatDB.AreLightmapsAvailable())
        {
            LightmapSettings.lightmaps = FlatDB.GetLightmapsSet(setNr);
        }

        skybox.material = FlatDB.GetDaytimeSkybox(setNr);

        lightSource.transform.rotation = Quaternion.Euler(FlatDB.GetDaytimeLightRotation(setNr));
        lightSourceComponent = lightSource.GetComponent<Light>();
        lightSourceComponent.color = FlatDB.GetDaytimeLightColor(setNr);
        lightSourceComponent.intensity = FlatDB.GetDaytimeLightIntensity(setNr);
        lightSourceComponent.shadowStrength = FlatDB.GetDaytimeShadowStrength(setNr);

        RenderSettings.ambientLight = FlatDB.GetDaytimeAmbientColor(setNr);
        RenderSettings.fogColor = FlatDB.GetDaytimeFogColor(setNr);
    }

    public int GetActiveDaytimeSet()
    {
        return activeDaytimeSet;
    }

    public void ChangeDaytime(int daytimeNr)
    {
        // Re-applying the active set is skipped. When mirroring is active, the light is reflected
        // after this check; ApplyDaytimeSet writes the rotation from the unmirrored daytime data.
        if (daytimeNr != activeDaytimeSet)
        {
            ApplyDaytimeSet(daytimeNr);
        }

        if(isMirrorReflectionAvailable == true)
        {
            if (isMirrorReflectionActive == true)
            {
                ReflectDirectionalLight();
            }
        }
    }

    /// <summary>
    /// Turning the skybox back on uses the active daytime set's material, so it matches the current
    /// lighting.
    /// </summary>
    public void EnableSkybox(bool enable)
    {
        if (enable == true)
        {
            skybox.material = FlatDB.GetDaytimeSkybox(activeDaytimeSet);
        }
        else
        {
            skybox.material = null;
        }
    }

    /// <summary>
    /// Re-applies the active set, restoring lighting after other code has changed it.
    /// </summary>
    public void RefreshDaytimeSettings()
    {
        ApplyDaytimeSet(activeDaytimeSet);
    }
    #endregion

    #region Start up functions
    public int GetStartUpFlat { get { return startUpFlat; } }

    /*
     * Function used to preview Start Up project (called from Inspector/StartUpXMLGUI script)
     */
    IEnumerator LoadStartUpSettings(string xml)
    {
        // Reads every child of the root into startUpData, descriptions and groups, awaiting each
        // icon download in turn, and then hands icons, descriptions and groups to the GUI's
        // selection screen. A missing node leaves its field null, and a missing GROUP becomes -1.
        XmlDocument xmlText = new XmlDocument();
        xmlText.XmlResolver = null;
        xmlText.LoadXml(xml);
        XmlNode xmlNode = xmlText.FirstChild;

        if (xmlNode != null && xmlNode.ChildNodes.Count != 0)
        {
            // The four arrays share one index: the entry's position under the root.
            startUpData = new StartData[xmlNode.ChildNodes.Count]; 
            icons = new Texture[xmlNode.ChildNodes.Count];  
            descriptions = new string[xmlNode.ChildNodes.Count];
            groups = new int[xmlNode.ChildNodes.Count];

            XmlNode flatNode;
            XmlNode dataNode;

            for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
            {
                flatNode = xmlNode.ChildNodes[i];

                #region Loading data from XmlNode
                dataNode = flatNode.SelectSingleNode("./LANG_INI");
                if (dataNode != null)
                {
                    startUpData[i].langIniName = new string[dataNode.ChildNodes.Count];

                    for (int j = 0; j < dataNode.ChildNodes.Count; j++)
                    {
                        startUpData[i].langIniName[j] = dataNode.ChildNodes[j].InnerText;
                    }
                }

                dataNode = flatNode.SelectSingleNode("./SETTINGS_INI_NAME");
                if (dataNode != null)
                {
                    startUpData[i].settingsIniName = dataNode.InnerText;
                }

                dataNode = flatNode.SelectSingleNode("./PRICES_INI_NAME");
                if (dataNode != null)
                {
                    startUpData[i].pricesIniName = dataNode.InnerText;
                }

                dataNode = flatNode.SelectSingleNode("./FLAT_INI_NAME");
                if (dataNode != null)
                {
                    startUpData[i].flatTypesIniName = dataNode.InnerText;
                }

                dataNode = flatNode.SelectSingleNode("./COLOR_OPTIONS_INI_NAME");
                if (dataNode != null)
                {
                    startUpData[i].colorOptionsIniName = dataNode.InnerText;
                }

                dataNode = flatNode.SelectSingleNode("./DYE_OPTIONS_INI_NAME");
                if (dataNode != null)
                {
                    startUpData[i].dyeOptionsIniName = dataNode.InnerText;
                }

                dataNode = flatNode.SelectSingleNode("./STATIC_OBJECTS_INI_NAME");
                if (dataNode != null)
                {
                    startUpData[i].staticObjectsIniName = dataNode.InnerText;
                }

                dataNode = flatNode.SelectSingleNode("./ELEVATIONS_INI_NAME");
                if (dataNode != null)
                {
                    startUpData[i].elevationsIniName = dataNode.InnerText;
                }

                dataNode = flatNode.SelectSingleNode("./FLAT_EDITOR_INI_NAME");
                if (dataNode != null)
                {
                    startUpData[i].flatEditorIniName = dataNode.InnerText;
                }

                dataNode = flatNode.SelectSingleNode("./ICON_NAME");
                if (dataNode != null)
                {
                    // Icons are downloaded one after another, so the selection data reaches the
                    // GUI only after the last icon has arrived or failed.
                    yield return StartCoroutine(DownloadStartUpIcon(dataNode.InnerText, i));
                }

                dataNode = flatNode.SelectSingleNode("./DESCRIPTION");
                if (dataNode != null)
                {
                    descriptions[i] = dataNode.InnerText;
                }

                dataNode = flatNode.SelectSingleNode("./GROUP");
                if (dataNode != null)
                {
                    groups[i] = int.Parse(dataNode.InnerText);
                } else
                {
                    groups[i] = -1;
                }

                #endregion
            }

            // The groups array is passed only when the integer average of all GROUP values is not
            // -1. With every entry lacking GROUP, for example three entries giving -3 / 3 = -1,
            // the GUI receives null instead of the groups array.
            int temp = 0;

            foreach (int x in groups)
            {
                temp += x;
            }

            if(temp/groups.Length == -1)
            {
                scrGUIB.SetStartUpData(icons, descriptions, null);
            } else
            {
                scrGUIB.SetStartUpData(icons, descriptions, groups);
            }
        }
        else
        {
            Debug.LogError("Start Up Xml data file is empty!");
        }
    }

    IEnumerator DownloadStartUpIcon(string url, int nr)
    {
        WWW stream = null;
        bool isStreamOK = true;
        string path = Application.dataPath + "/Images/" + url;

        try
        {
            if (Application.isEditor == true)
            {
                stream = new WWW("file://" + path);
            }
            else
            {
                stream = new WWW(path);
            }
        }
        catch
        {
            isStreamOK = false;
        }

        if (isStreamOK == true)
        {
            yield return stream;

            if (stream.error != null)
            {
                Debug.Log(stream.error);
            }
            else
            {
                icons[nr] = stream.texture;
            }
        }
        else
        {
            Debug.LogError("Can't download image named " + url + "!");
        }
    }

    /*
     * Functions used to start application in current Flat Editor with values selected in Start Up Screen:
     */
    void LoadStartUpSetting(string xml, string flatName)
    {
        // Handles the fid URL parameter. It hides the selection screen, locks the flat, and copies
        // the file names of each entry whose NAME attribute equals flatName into the controller's
        // fields, starting Initialization for it. Entries without NAME are skipped, and with no
        // match nothing is started.
        XmlDocument xmlText = new XmlDocument();
        xmlText.XmlResolver = null;
        xmlText.LoadXml(xml);

        scrGUIB.DrawFlatSelection(false);
        flatLock = true;

        XmlNode xmlNode = xmlText.LastChild;

        if (xmlNode != null && xmlNode.ChildNodes.Count != 0)
        {
            for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
            {
                XmlNode flatNode = xmlNode.ChildNodes[i];

                if (flatNode.Attributes["NAME"] != null && flatNode.Attributes["NAME"].Value == flatName)
                {
                    startUpFlat = i;

                    #region Loading data from XmlNode
                    XmlNode dataNode = flatNode.SelectSingleNode("./LANG_INI");
                    if (dataNode != null)
                    {
                        // The language list is replaced as a whole, so files from the inspector
                        // are dropped for this entry.
                        langIniName = new string[dataNode.ChildNodes.Count];

                        for (int j = 0; j < dataNode.ChildNodes.Count; j++)
                        {
                            langIniName[j] = dataNode.ChildNodes[j].InnerText;
                        }
                    }

                    dataNode = flatNode.SelectSingleNode("./SETTINGS_INI_NAME");
                    if (dataNode != null)
                    {
                        settingsIniName = dataNode.InnerText;
                    }

                    dataNode = flatNode.SelectSingleNode("./PRICES_INI_NAME");
                    if (dataNode != null)
                    {
                        pricesIniName = dataNode.InnerText;
                    }

                    dataNode = flatNode.SelectSingleNode("./FLAT_INI_NAME");
                    if (dataNode != null)
                    {
                        flatTypesIniName = dataNode.InnerText;
                    }

                    dataNode = flatNode.SelectSingleNode("./COLOR_OPTIONS_INI_NAME");
                    if (dataNode != null)
                    {
                        colorOptionsIniName = dataNode.InnerText;
                    }

                    dataNode = flatNode.SelectSingleNode("./DYE_OPTIONS_INI_NAME");
                    if (dataNode != null)
                    {
                        dyeOptionsIniName = dataNode.InnerText;
                    }

                    dataNode = flatNode.SelectSingleNode("./STATIC_OBJECTS_INI_NAME");
                    if (dataNode != null)
                    {
                        staticObjectsIniName = dataNode.InnerText;
                    }

                    dataNode = flatNode.SelectSingleNode("./ELEVATIONS_INI_NAME");
                    if (dataNode != null)
                    {
                        elevationsIniName = dataNode.InnerText;
                    }

                    dataNode = flatNode.SelectSingleNode("./FLAT_EDITOR_INI_NAME");
                    if (dataNode != null)
                    {
                        flatEditorIniName = dataNode.InnerText;
                    }

                    #endregion

                    // Initialization starts inside the loop, once for each matching entry.
                    StartCoroutine(Initialization());
                }
            }
        }
        else
        {
            Debug.LogError("Start Up Xml data file is empty!");
        }
    }

    void LoadStartUpSetting(string xml, int flatNr)
    {
        // Handles the id parameter and the saved preference: flatNr is taken as a position among
        // the root's children. The chosen entry's file names replace the controller's fields
        // before Initialization starts. Nodes missing from the entry keep the inspector values.
        XmlDocument xmlText = new XmlDocument();
        xmlText.XmlResolver = null;
        xmlText.LoadXml(xml);

        // Recorded before the XML is checked, so GetStartUpFlat reports the request even when the
        // file is empty.
        startUpFlat = flatNr;
        scrGUIB.DrawFlatSelection(false);

        XmlNode xmlNode = xmlText.FirstChild;

        if (xmlNode != null && xmlNode.ChildNodes.Count != 0)
        {
            XmlNode flatNode = xmlNode.ChildNodes[flatNr];

            #region Loading data from XmlNode
            XmlNode dataNode = flatNode.SelectSingleNode("./LANG_INI");
            if (dataNode != null)
            {
                langIniName = new string[dataNode.ChildNodes.Count];

                for (int i = 0; i < dataNode.ChildNodes.Count; i++)
                {
                    langIniName[i] = dataNode.ChildNodes[i].InnerText;
                }
            }

            dataNode = flatNode.SelectSingleNode("./SETTINGS_INI_NAME");
            if (dataNode != null)
            {
                settingsIniName = dataNode.InnerText;
            }

            dataNode = flatNode.SelectSingleNode("./PRICES_INI_NAME");
            if (dataNode != null)
            {
                pricesIniName = dataNode.InnerText;
            }

            dataNode = flatNode.SelectSingleNode("./FLAT_INI_NAME");
            if (dataNode != null)
            {
                flatTypesIniName = dataNode.InnerText;
            }

            dataNode = flatNode.SelectSingleNode("./COLOR_OPTIONS_INI_NAME");
            if (dataNode != null)
            {
                colorOptionsIniName = dataNode.InnerText;
            }

            dataNode = flatNode.SelectSingleNode("./DYE_OPTIONS_INI_NAME");
            if (dataNode != null)
            {
                dyeOptionsIniName = dataNode.InnerText;
            }

            dataNode = flatNode.SelectSingleNode("./STATIC_OBJECTS_INI_NAME");
            if (dataNode != null)
            {
                staticObjectsIniName = dataNode.InnerText;
            }

            dataNode = flatNode.SelectSingleNode("./ELEVATIONS_INI_NAME");
            if (dataNode != null)
            {
                elevationsIniName = dataNode.InnerText;
            }

            dataNode = flatNode.SelectSingleNode("./FLAT_EDITOR_INI_NAME");
            if (dataNode != null)
            {
                flatEditorIniName = dataNode.InnerText;
            }

            #endregion

            StartCoroutine(Initialization());
        }
        else
        {
            Debug.LogError("Start Up Xml data file is empty!");
        }
    }

    /// <summary>
    /// Called when the user picks entry nr on the selection screen. It copies that entry's file
    /// names over the controller's fields, remembers nr and starts Initialization. Names missing
    /// from that entry become null, replacing the inspector values.
    /// </summary>
    public void SetStartUpData(int nr)
    {
        langIniName = startUpData[nr].langIniName;
        settingsIniName = startUpData[nr].settingsIniName;
        pricesIniName = startUpData[nr].pricesIniName;
        flatTypesIniName = startUpData[nr].flatTypesIniName;
        colorOptionsIniName = startUpData[nr].colorOptionsIniName;
        dyeOptionsIniName = startUpData[nr].dyeOptionsIniName;
        staticObjectsIniName = startUpData[nr].staticObjectsIniName;
        elevationsIniName = startUpData[nr].elevationsIniName;
        flatEditorIniName = startUpData[nr].flatEditorIniName;
        startUpFlat = nr;

        StartCoroutine(Initialization());
    }
    #endregion

    #region Flat types
    /*
    * Function used to load database of flat types after reading ini file.
    */
    IEnumerator LoadFlatTypesDatabase(string xml)
    {
        // Builds FlatDB from the flat types XML. It opens the bundle named in BUNDLE, then for
        // each set and each flat loads its object (from the bundle, or from an additively loaded
        // scene), registers it and reads its optional sections, leaving it inactive. The bundle is
        // then unloaded, and the project-wide SKETCHES, VISUALS, MAPS, MIN_AREA_MAP and PANORAMA
        // sections are read.
        Texture icon = null;
        GameObject prefab = null;
        string flatFullName = string.Empty;
        string bundleName = string.Empty;
        bool isStreamOK = true;

        XmlDocument xmlText = new XmlDocument();
        xmlText.XmlResolver = null;
        xmlText.LoadXml(xml);

        // Comments are stripped before any loop, because each loop below counts ChildNodes and
        // would otherwise treat comment nodes as sets, flats or entries.
        xmlText.InnerXml = System.Text.RegularExpressions.Regex.Replace(xmlText.InnerXml, @"(<!--.*?-->)", string.Empty, RegexOptions.Singleline); //Remove Comments from .xml file:

        //<(database)>
        XmlNode xmlNode = xmlText.LastChild;

        // The database element must be the document's last child and contain BUNDLE and SETS.
        if (xmlNode != null && xmlNode.ChildNodes.Count != 0)
        {
            XmlNode dataNode = xmlNode.SelectSingleNode("./BUNDLE");
            bundleName = dataNode.InnerText;

            try
            {
                if (Application.isEditor)
                {
                    scrGUIB.www = new WWW("file://" + Application.dataPath + "/Bundles/" + bundleName);
                }
                else
                {
                    scrGUIB.www = new WWW(Application.dataPath + "/Bundles/" + bundleName);
                }
            }
            catch
            {
                isStreamOK = false;
            }

            if (isStreamOK == true)
            {
                yield return scrGUIB.www;

                if (scrGUIB.www.error != null)
                {
                    Debug.Log(scrGUIB.www.error);
                }
                else
                {
                    AssetBundle bundle = scrGUIB.www.assetBundle;
                    XmlNode tempNode;

                    //<sets>
                    xmlNode = xmlNode.SelectSingleNode("./SETS");
                    // The set count comes from the number of SETS children, and each child's own
                    // child count gives its number of flats.
                    FlatDB.InitFlatTypeDatabase(xmlNode.ChildNodes.Count);

                    //Loop for all sets (1-3)
                    for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
                    {
                        //<setX>
                        dataNode = xmlNode.ChildNodes[i];
                        FlatDB.InitFlatTypeDatabaseSet(i, dataNode.ChildNodes.Count);

                        //Loop for all flat types of current set
                        for (int j = 0; j < dataNode.ChildNodes.Count; j++)
                        {
                            //<flatX>
                            tempNode = dataNode.ChildNodes[j].SelectSingleNode("./SCENE");
                            if (tempNode != null)
                            {
                                string prefabName;
                                // Each scene flat overwrites flatSceneName, so after the loop it
                                // holds the last scene met.
                                flatSceneName = tempNode.InnerText;

                                // A flat given as a scene is loaded additively, and its prefab is
                                // then found by name in that scene. The bundle is unloaded once
                                // all flats are built, but its loaded assets are kept.
                                yield return SceneManager.LoadSceneAsync(flatSceneName, LoadSceneMode.Additive);

                                tempNode = dataNode.ChildNodes[j].SelectSingleNode("./PREFAB");
                                if (tempNode != null)
                                {
                                    prefabName = tempNode.InnerText;
                                    // In a scene flat the object is found by name among active
                                    // objects after the scene has loaded, and used as it is,
                                    // without a copy.
                                    prefab = GameObject.Find(prefabName);
                                }
                            }
                            else
                            {
                                tempNode = dataNode.ChildNodes[j].SelectSingleNode("./PREFAB");
                                if (tempNode != null)
                                {
                                    string prefabName = tempNode.InnerText;
                                    // Bundle prefabs are loaded asynchronously and instantiated
                                    // once at the origin; FlatDB keeps that instance, not the
                                    // asset.
                                    AssetBundleRequest aBR = bundle.LoadAssetAsync(prefabName, typeof(GameObject));
                                    yield return aBR;

                                    prefab = aBR.asset as GameObject;
                                    prefab = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                                }

                                // ICON is read only for bundle flats, and then it is required.
                                string iconName = dataNode.ChildNodes[j].SelectSingleNode("./ICON").InnerText;
                                icon = bundle.LoadAsset(iconName) as Texture;
                            }

                            // Yielding any plain value waits one frame, so building many flats
                            // does not freeze a single frame.
                            yield return 0f;

                            tempNode = dataNode.ChildNodes[j].SelectSingleNode("./FULL_NAME");
                            if (tempNode != null)
                            {
                                flatFullName = tempNode.InnerText;
                            }

                            // ORBIT_POINT_NAME is required for each flat; orbit and default view
                            // modes use it.
                            string orbitPointName = dataNode.ChildNodes[j].SelectSingleNode("./ORBIT_POINT_NAME").InnerText;

                            tempNode = dataNode.ChildNodes[j].SelectSingleNode("./ANIMATION_MODE_PARENT_NAME");
                            string animModeParentName;
                            if (tempNode != null)
                            {
                                animModeParentName = tempNode.InnerText;
                            }
                            else
                            {
                                animModeParentName = string.Empty;
                            }

                            string gizmoPointName;
                            string gizmoSetterName;
                            // Gizmo names are read only when the scene has an area gizmo;
                            // otherwise both stay empty.
                            if (areaGizmo != null)
                            {
                                tempNode = dataNode.ChildNodes[j].SelectSingleNode("./GIZMO_POINT_NAME");
                                if (tempNode != null)
                                {
                                    gizmoPointName = tempNode.InnerText;
                                }
                                else
                                {
                                    gizmoPointName = string.Empty;
                                }

                                tempNode = dataNode.ChildNodes[j].SelectSingleNode("./GIZMO_SETTER_NAME");
                                if (tempNode != null)
                                {
                                    gizmoSetterName = tempNode.InnerText;
                                }
                                else
                                {
                                    gizmoSetterName = string.Empty;
                                }
                            }
                            else
                            {
                                gizmoPointName = string.Empty;
                                gizmoSetterName = string.Empty;
                            }

                            // The flat is registered before its optional sections, because every
                            // later Init and Set call addresses it by the same set and flat
                            // indexes.
                            FlatDB.AddFlatTypeToDatabase(i, j, icon, prefab, flatFullName, orbitPointName, animModeParentName, gizmoPointName, gizmoSetterName);

                            #region EXTENSIONS XmlNode data reading
                            tempNode = dataNode.ChildNodes[j].SelectSingleNode("./EXTENSIONS");
                            // Each extension needs NAME, STATIC_OBJECTS_SET and ACTIVE_OBJECT_NR;
                            // the numbers are parsed as integers and point into the static objects
                            // database.
                            if (tempNode != null && tempNode.ChildNodes.Count != 0)
                            {
                                string name = string.Empty;
                                int setDBNr = 0;
                                int objectNr = 0;

                                FlatDB.InitExtensionElements(i, j, tempNode.ChildNodes.Count);

                                for (int k = 0; k < tempNode.ChildNodes.Count; k++)
                                {
                                    name = tempNode.ChildNodes[k].SelectSingleNode("./NAME").InnerText;
                                    setDBNr = int.Parse(tempNode.ChildNodes[k].SelectSingleNode("./STATIC_OBJECTS_SET").InnerText);
                                    objectNr = int.Parse(tempNode.ChildNodes[k].SelectSingleNode("./ACTIVE_OBJECT_NR").InnerText);

                                    FlatDB.AddExtensionElement(i, j, k, name, setDBNr, objectNr);
                                }
                            }
                            #endregion

                            #region HIDE OBJECTS XmlNode data reading
                            tempNode = dataNode.ChildNodes[j].SelectSingleNode("./HIDE_OBJECTS");
                            if (tempNode != null && tempNode.ChildNodes.Count != 0)
                            {
                                FlatDB.InitFlatTypeHideOptions(i, j, tempNode.ChildNodes.Count);

                                string[] objNames, scrNames;
                                int count;
                                bool active;
                                int parentHONr;

                                bool daytimeOnly;

                                // GO_NAMES is required and SCRAP_OBJECTS optional. EXCEPTIVE_HO
                                // gives a parent hide object number (-1 when absent). ACTIVE is
                                // false only for the exact text FALSE. DAYTIME_ONLY is true for
                                // 'true' in any letter case.
                                for (int k = 0; k < tempNode.ChildNodes.Count; k++)
                                {
                                    //GO_NAMES -- required
                                    count = tempNode.ChildNodes[k].SelectSingleNode("./GO_NAMES").ChildNodes.Count;
                                    objNames = new string[count];
                                    for (int l = 0; l < count; l++)
                                    {
                                        objNames[l] = tempNode.ChildNodes[k].SelectSingleNode("./GO_NAMES").ChildNodes[l].InnerText;
                                    }

                                    //SCRAP_OBJECTS -- optional
                                    if (tempNode.ChildNodes[k].SelectSingleNode("./SCRAP_OBJECTS") == null)
                                    {
                                        count = 0;
                                    }
                                    else
                                    {
                                        count = tempNode.ChildNodes[k].SelectSingleNode("./SCRAP_OBJECTS").ChildNodes.Count;
                                    }
                                    scrNames = new string[count];
                                    for (int l = 0; l < count; l++)
                                    {
                                        scrNames[l] = tempNode.ChildNodes[k].SelectSingleNode("./SCRAP_OBJECTS").ChildNodes[l].InnerText;
                                    }

                                    //EXCEPTIVE HIDE OBJECT
                                    if (tempNode.ChildNodes[k].Attributes["EXCEPTIVE_HO"] != null)
                                    {
                                        parentHONr = int.Parse(tempNode.ChildNodes[k].Attributes["EXCEPTIVE_HO"].Value);
                                    }
                                    else
                                    {
                                        parentHONr = -1;
                                    }

                                    //ACTIVE
                                    if (tempNode.ChildNodes[k].Attributes["ACTIVE"] != null && tempNode.ChildNodes[k].Attributes["ACTIVE"].Value == "FALSE")
                                    {
                                        active = false;
                                    }
                                    else
                                    {
                                        active = true;
                                    }

                                    //DAYTIME ONLY
                                    if (tempNode.ChildNodes[k].Attributes["DAYTIME_ONLY"] != null && tempNode.ChildNodes[k].Attributes["DAYTIME_ONLY"].Value.ToLower() == "true")
                                    {
                                        daytimeOnly = true;
                                    }
                                    else
                                    {
                                        daytimeOnly = false;
                                    }

                                    FlatDB.SetFlatTypeHideObject(i, j, k, objNames, scrNames, parentHONr, active, daytimeOnly);

                                    //Saving hide opt 0 (roof) game object names for Flat No LM called in Garden Mode:
                                    if(k == 0)
                                    {
                                        SaveRoofObjectNamesForFlatNoLM(objNames, scrNames);
                                    }
                                }
                            }
                            else
                            {
                                FlatDB.InitFlatTypeHideOptions(i, j, 0);
                            }
                            #endregion

                            #region EDIT OBJECTS XmlNode data reading
                            tempNode = dataNode.ChildNodes[j].SelectSingleNode("./EDIT_OBJECTS");
                            if (tempNode != null && tempNode.ChildNodes.Count != 0)
                            {
                                string objName;

                                bool isOutdoor = false;
                                int order = -1;

                                FlatDB.InitFlatEditGroups(i, j, tempNode.ChildNodes.Count);

                                for (int k = 0; k < tempNode.ChildNodes.Count; k++)
                                {
                                    //Checking attributes for Edit Groups

                                    //Group nr. 0 (outdoor) is disabled when camera is in indoor mode.
                                    if (tempNode.ChildNodes[k].Attributes["OUTDOOR"] != null && tempNode.ChildNodes[k].Attributes["OUTDOOR"].Value.ToLower() == "true")
                                    {
                                        isOutdoor = true;
                                    }
                                    else
                                    {
                                        isOutdoor = false;
                                    }

                                    //Editing groups order
                                    order = k;
                                    if(tempNode.ChildNodes[k].Attributes["ORDER"] != null)
                                    {
                                        int.TryParse(tempNode.ChildNodes[k].Attributes["ORDER"].Value, out order);
                                    }

                                    // Each edit element is given by object name only; FlatDB
                                    // resolves the names after all groups are known.
                                    FlatDB.InitFlatEditGroup(i, j, k, tempNode.ChildNodes[k].ChildNodes.Count, isOutdoor, order);

                                    for (int l = 0; l < tempNode.ChildNodes[k].ChildNodes.Count; l++)
                                    {
                                        objName = tempNode.ChildNodes[k].ChildNodes[l].InnerText;
                                        FlatDB.SetFlatEditElement(i, j, k, l, objName);
                                    }
                                }

                                //Initialize edit groups objects locations (in correct order)
                                FlatDB.InitFlatEditGroupsLocations(i, j);
                            }
                            else
                            {
                                // Flats without edit groups still get an empty table, so the
                                // group-count loops elsewhere run zero times instead of failing.
                                FlatDB.InitFlatEditGroups(i, j, 0);
                            }
                            #endregion

                            #region ELEVATION DATABASE XMLNode data reading
                            tempNode = dataNode.ChildNodes[j].SelectSingleNode("./ELEVATION_OBJECTS");
                            if (tempNode != null && tempNode.ChildNodes.Count != 0)
                            {
                                // Elevation objects are a flat list of names for this flat.
                                FlatDB.InitElevationElements(i, j);

                                string[] elevationElements = new string[tempNode.ChildNodes.Count];

                                for (int temp = 0; temp < tempNode.ChildNodes.Count; temp++)
                                {
                                    elevationElements[temp] = tempNode.ChildNodes[temp].InnerText;
                                }

                                FlatDB.SetElevationElements(i, j, elevationElements);
                            }
                            #endregion

                            #region SURROUNDINGS XmlNode data reading
                            tempNode = dataNode.ChildNodes[j].SelectSingleNode("./SURROUNDINGS");
                            if (tempNode != null && tempNode.ChildNodes.Count != 0)
                            {
                                XmlNode flatObjects = tempNode.SelectSingleNode("./FLAT_OBJECTS");
                                XmlNode hideObjects = tempNode.SelectSingleNode("./HIDE_OBJECTS");
                                // At least one of FLAT_OBJECTS or HIDE_OBJECTS must have children.
                                // Hide objects are given as integer numbers of the flat's hide
                                // options.
                                if((flatObjects != null && flatObjects.ChildNodes.Count != 0) || 
                                    (hideObjects != null && hideObjects.ChildNodes.Count != 0))
                                {
                                    FlatDB.InitFlatSurroundings(i, j);

                                    int flatObjectsCount = 0;
                                    int hideObjectsCount = 0;

                                    if(flatObjects != null)
                                    {
                                        flatObjectsCount = flatObjects.ChildNodes.Count;
                                    }

                                    if(hideObjects != null)
                                    {
                                        hideObjectsCount = hideObjects.ChildNodes.Count;
                                    }

                                    string[] flatObjectsNames = new string[flatObjectsCount];
                                    int[] hideObjectsNr = new int[hideObjectsCount];

                                    for (int temp = 0; temp < flatObjectsCount; temp++)
                                    {
                                        flatObjectsNames[temp] = flatObjects.ChildNodes[temp].InnerText;
                                    }

                                    for (int temp = 0; temp < hideObjectsCount; temp++)
                                    {
                                        hideObjectsNr[temp] = int.Parse(hideObjects.ChildNodes[temp].InnerText);
                                    }

                                    FlatDB.SetFlatSurroundings(i, j, flatObjectsNames, hideObjectsNr);
                                } else
                                {
                                    Debug.LogError("SURROUNDINGS is available but data is incomplete!");
                                }
                            }
                            #endregion

                            #region FIRST FLOOR XmlNode data reading
                            tempNode = dataNode.ChildNodes[j].SelectSingleNode("./FIRST_FLOOR");
                            // First floor data is read only when AVAILABLE is exactly TRUE.
                            // Missing parts become empty arrays, and the floor border height
                            // defaults to 2.85 when FLOORS_BORDER_FROM_GROUND is absent.
                            if (tempNode != null && tempNode.Attributes["AVAILABLE"] != null && tempNode.Attributes["AVAILABLE"].Value == "TRUE" && tempNode.ChildNodes.Count != 0)
                            {
                                XmlNode tempNodeChild;

                                string[] objects = null;
                                int[] hideObjects = null;
                                string[][] scraps = null;
                                float borderLocalHeight = 2.85f;

                                FlatDB.InitFlatFirstFloor(i, j);

                                tempNodeChild = tempNode.SelectSingleNode("./FLAT_OBJECTS");
                                if (tempNodeChild != null && tempNodeChild.ChildNodes.Count != 0)
                                {
                                    objects = new string[tempNodeChild.ChildNodes.Count];

                                    for (int k = 0; k < tempNodeChild.ChildNodes.Count; k++)
                                    {
                                        objects[k] = tempNodeChild.ChildNodes[k].InnerText;
                                    }
                                }
                                else
                                {
                                    objects = new string[0];
                                }

                                tempNodeChild = tempNode.SelectSingleNode("./HIDE_OBJECTS");
                                if (tempNodeChild != null && tempNodeChild.ChildNodes.Count != 0)
                                {
                                    hideObjects = new int[tempNodeChild.ChildNodes.Count];

                                    for (int k = 0; k < tempNodeChild.ChildNodes.Count; k++)
                                    {
                                        hideObjects[k] = int.Parse(tempNodeChild.ChildNodes[k].InnerText);
                                    }
                                }
                                else
                                {
                                    hideObjects = new int[0];
                                }

                                tempNodeChild = tempNode.SelectSingleNode("./SCRAP_OBJECTS");
                                if (tempNodeChild != null && tempNodeChild.ChildNodes.Count != 0)
                                {
                                    XmlNode tempNodeChildFurther;

                                    // One row per hide option, each listing its scrap object
                                    // names.
                                    scraps = new string[tempNodeChild.ChildNodes.Count][];      //Number of Hide Options

                                    for (int k = 0; k < tempNodeChild.ChildNodes.Count; k++)    //HO loop (0-20)
                                    {
                                        tempNodeChildFurther = tempNodeChild.ChildNodes[k];

                                        scraps[k] = new string[tempNodeChildFurther.ChildNodes.Count];

                                        for (int l = 0; l < tempNodeChildFurther.ChildNodes.Count; l++)
                                        {
                                            scraps[k][l] = tempNodeChildFurther.ChildNodes[l].InnerText;
                                        }
                                    }
                                }
                                else
                                {
                                    scraps = new string[0][];
                                }

                                tempNodeChild = tempNode.SelectSingleNode("./FLOORS_BORDER_FROM_GROUND");
                                if (tempNodeChild != null)
                                {
                                    // Parsed with the invariant culture, so the value must use a
                                    // dot as decimal separator, for example 3.1.
                                    borderLocalHeight = float.Parse(tempNodeChild.InnerText, CultureInfo.InvariantCulture);
                                }

                                FlatDB.SetFlatFirstFloor(i, j, objects, hideObjects, scraps, borderLocalHeight);
                            }
                            #endregion

                            #region GARDEN MODE XmlNode data reading
                            tempNode = dataNode.ChildNodes[j].SelectSingleNode("./GARDEN_MODE");
                            if (tempNode != null && tempNode.ChildNodes.Count != 0)
                            {
                                XmlNode tempNodeChild = null;
                                // prefab already holds the instantiated or scene object, so garden
                                // settings go into the FlatInfo of the flat FlatDB keeps.
                                FlatInfo scr_FI = prefab.GetComponent<FlatInfo>();

                                tempNodeChild = tempNode.SelectSingleNode("./DEFAULT_FENCE");
                                if (tempNodeChild != null && tempNodeChild.ChildNodes.Count != 0)
                                {
                                    XmlNode tempNodeChildFurther = tempNodeChild.SelectSingleNode("./POST");
                                    if (tempNodeChildFurther != null)
                                    {
                                        // POST and BASE each need SET, NR and MATERIAL_NR
                                        // attributes as integers; they describe the default fence.
                                        scr_FI.InitPostData(int.Parse(tempNodeChildFurther.Attributes["SET"].Value),
                                                            int.Parse(tempNodeChildFurther.Attributes["NR"].Value),
                                                            int.Parse(tempNodeChildFurther.Attributes["MATERIAL_NR"].Value));
                                    }

                                    tempNodeChildFurther = tempNodeChild.SelectSingleNode("./BASE");
                                    if (tempNodeChildFurther != null)
                                    {
                                        scr_FI.InitBaseData(int.Parse(tempNodeChildFurther.Attributes["SET"].Value),
                                                            int.Parse(tempNodeChildFurther.Attributes["NR"].Value),
                                                            int.Parse(tempNodeChildFurther.Attributes["MATERIAL_NR"].Value));
                                    }
                                }

                                tempNodeChild = tempNode.SelectSingleNode("./OBJECTS_TO_DELETE");
                                if (tempNodeChild != null && tempNodeChild.ChildNodes.Count != 0)
                                {
                                    // Objects listed here are removed from the garden-mode copy by
                                    // OnGardenEditMode.
                                    scr_FI.InitObjectsToDelete(tempNodeChild.ChildNodes.Count);
                                    for (int k = 0; k < tempNodeChild.ChildNodes.Count; k++)
                                    {
                                        scr_FI.AddObjectToDeleteName(k, tempNodeChild.ChildNodes[k].InnerText);
                                    }
                                }
                            }
                            #endregion

                            #region COLOR_SCHEMES XmlNode data reading
                            tempNode = dataNode.ChildNodes[j].SelectSingleNode("./COLOR_SCHEMES");
                            // OBJECTS lists the scheme's edit elements by GROUP and NR. SCHEMES
                            // lists schemes, each with one child per element. An entry may give
                            // COLOR_OPTION and either DYE or CUSTOM_DYE with integer R, G and B.
                            if(tempNode != null && tempNode.ChildNodes.Count != 0)
                            {
                                XmlNode tempNodeChild = null;
                                FlatInfo scr_FI = prefab.GetComponent<FlatInfo>();

                                tempNodeChild = tempNode.SelectSingleNode("./OBJECTS");
                                if(tempNodeChild != null && tempNodeChild.ChildNodes.Count != 0)
                                {
                                    scr_FI.InitColorSchemesObjects(tempNodeChild.ChildNodes.Count);
                                    for (int k = 0; k < tempNodeChild.ChildNodes.Count; k++)
                                    {
                                        scr_FI.AddColorSchemesObject(k, int.Parse(tempNodeChild.ChildNodes[k].Attributes["GROUP"].Value), int.Parse(tempNodeChild.ChildNodes[k].Attributes["NR"].Value));
                                    }
                                } else
                                {
                                    Debug.LogError("There's no EDIT OBJECTS set in COLOR SCHEMES!");
                                }

                                tempNodeChild = tempNode.SelectSingleNode("./SCHEMES");
                                if (tempNodeChild != null && tempNodeChild.ChildNodes.Count != 0)
                                {
                                    scr_FI.InitColorSchemes(tempNodeChild.ChildNodes.Count);
                                    for (int k = 0; k < tempNodeChild.ChildNodes.Count; k++)
                                    {
                                        for (int l = 0; l < tempNodeChild.ChildNodes[k].ChildNodes.Count; l++)
                                        {
                                            XmlNode tempNodeChildFurther = tempNodeChild.ChildNodes[k].ChildNodes[l].SelectSingleNode("./COLOR_OPTION");
                                            if (tempNodeChildFurther != null)
                                            {
                                                scr_FI.AddColorSchemesColorOption(k, l, int.Parse(tempNodeChildFurther.Attributes["SET"].Value), int.Parse(tempNodeChildFurther.Attributes["NR"].Value));
                                            }

                                            tempNodeChildFurther = tempNodeChild.ChildNodes[k].ChildNodes[l].SelectSingleNode("./DYE");
                                            if (tempNodeChildFurther != null)
                                            {
                                                scr_FI.AddColorSchemesDye(k, l, int.Parse(tempNodeChildFurther.Attributes["SET"].Value), int.Parse(tempNodeChildFurther.Attributes["NR"].Value));
                                            } else
                                            {
                                                tempNodeChildFurther = tempNodeChild.ChildNodes[k].ChildNodes[l].SelectSingleNode("./CUSTOM_DYE");
                                                if (tempNodeChildFurther != null)
                                                {
                                                    scr_FI.AddColorSchemesCustomDye(k, l, int.Parse(tempNodeChildFurther.Attributes["R"].Value),
                                                                                          int.Parse(tempNodeChildFurther.Attributes["G"].Value),
                                                                                          int.Parse(tempNodeChildFurther.Attributes["B"].Value));
                                                }
                                            }
                                        }
                                    }
                                } else
                                {
                                    Debug.LogError("There's no SCHEMES set in COLOR SCHEMES!");
                                }
                            }
                            #endregion

                            // Every flat starts hidden; SetActiveFlatType shows the chosen one.
                            FlatDB.SetFlatActive(i, j, false);
                        }   //End of loop for all flat types of current set
                    }   //End of loop for all sets

                    // Unload(false) frees the bundle while keeping every prefab instance, icon and
                    // asset already loaded from it.
                    bundle.Unload(false);

                    #region SKETCHES XmlNode data reading
                    xmlNode = xmlText.LastChild.SelectSingleNode("SKETCHES");
                    // The optional project-wide sections hang off the same root. If one of them
                    // exists, it must carry AVAILABLE, and only the exact text TRUE enables it.
                    if (xmlNode != null && xmlNode.Attributes["AVAILABLE"].Value == "TRUE")
                    {
                        FlatDB.SetSketchesDatabaseAvailability(true, xmlNode.ChildNodes.Count);

                        // Only the first two sets fit the two floor rows.
                        for (int i = 0; i < xmlNode.ChildNodes.Count && i < 2; i++) //How many elements in xml node
                        {
                            dataNode = xmlNode.ChildNodes[i];

                            if (dataNode != null && dataNode.ChildNodes.Count != 0)
                            {
                                FlatDB.InitSketchesCountInFloor(i, dataNode.ChildNodes.Count);

                                string urlIcon, urlImage, urlPrint;
                                for (int j = 0; j < dataNode.ChildNodes.Count; j++)
                                {
                                    urlIcon = dataNode.ChildNodes[j].SelectSingleNode("./ICON").InnerText;
                                    urlImage = dataNode.ChildNodes[j].SelectSingleNode("./IMAGE").InnerText;
                                    urlPrint = dataNode.ChildNodes[j].SelectSingleNode("./PRINT").InnerText;

                                    FlatDB.AddSketchesURLs(i, j, urlIcon, urlImage, urlPrint);
                                }
                            }
                            else
                            {
                                FlatDB.InitSketchesCountInFloor(i, 0);
                            }

                        }

                        FlatDB.AddingSketchesDataIsDone();
                    }
                    else
                    {
                        FlatDB.SetSketchesDatabaseAvailability(false, 0);
                    }
                    #endregion

                    #region VISUALS XmlNode data reading
                    xmlNode = xmlText.LastChild.SelectSingleNode("VISUALS");

                    if (xmlNode != null && xmlNode.Attributes["AVAILABLE"].Value == "TRUE")
                    {
                        FlatDB.SetVisualsDatabaseAvailability(true);
                        FlatDB.InitVisualsSetsCount(xmlNode.ChildNodes.Count);

                        for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
                        {
                            dataNode = xmlNode.ChildNodes[i];

                            if (dataNode != null && dataNode.ChildNodes.Count != 0)
                            {
                                FlatDB.InitVisualsPerSetCount(i, dataNode.ChildNodes.Count);

                                string url;
                                for (int j = 0; j < dataNode.ChildNodes.Count; j++)
                                {
                                    url = dataNode.ChildNodes[j].InnerText;

                                    FlatDB.AddVisualURL(i, j, url);
                                }
                            }
                            else
                            {
                                FlatDB.InitVisualsPerSetCount(i, 0);
                            }
                        }
                    }
                    else
                    {
                        FlatDB.SetVisualsDatabaseAvailability(false);
                    }
                    #endregion

                    #region Flat maps data loading
                    xmlNode = xmlText.LastChild.SelectSingleNode("MAPS");

                    // Map images are downloaded in the background, so they may arrive after
                    // loading has finished.
                    if (xmlNode != null && xmlNode.Attributes["AVAILABLE"].Value == "TRUE")
                    {
                        if (xmlNode.ChildNodes.Count != 0)
                        {
                            string[] mapImagesNames = new string[xmlNode.ChildNodes.Count];

                            for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
                            {
                                dataNode = xmlNode.ChildNodes[i];

                                if (dataNode != null)
                                {
                                    mapImagesNames[i] = dataNode.InnerText;
                                }
                                else
                                {
                                    mapImagesNames[i] = string.Empty;
                                    Debug.LogError("There's no name for maps image nr " + i + "!");
                                }
                            }

                            areMapsAvailable = true;
                            StartCoroutine(DownloadMapImages(mapImagesNames));
                        }
                        else
                        {
                            Debug.LogWarning("Map is available but no images names are given!");
                            areMapsAvailable = false;
                        }
                    }
                    else
                    {
                        areMapsAvailable = false;
                    }

                    xmlNode = xmlText.LastChild.SelectSingleNode("MIN_AREA_MAP");

                    if (xmlNode != null && xmlNode.Attributes["AVAILABLE"].Value == "TRUE")
                    {
                        string imageName = xmlNode.InnerText;

                        // An empty image name only logs a warning; there is no download.
                        if (imageName == string.Empty || imageName == string.Empty)
                        {
                            Debug.LogWarning("Min Area Map is available but no image name is given!");
                        }
                        else
                        {
                            StartCoroutine(DownloadMinAreaMapImage(imageName));
                        }
                    }
                    #endregion

                    #region PANORAMA
                    // Panorama data is read only when the scene has the panorama object. A
                    // missing, unavailable or empty PANORAMA section makes the script drop its
                    // data and nulls scrCamP, so IsPanoramaModeAvailable stays false from then on.
                    if (IsPanoramaModeAvailable())
                    {
                        xmlNode = xmlText.LastChild.SelectSingleNode("PANORAMA");
                        if (xmlNode != null && xmlNode.Attributes["AVAILABLE"].Value == "TRUE")
                        {
                            if (xmlNode.ChildNodes.Count != 0)
                            {
                                scrCamP.InitPanoramaData(xmlNode.ChildNodes.Count);

                                string url, name;
                                for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
                                {
                                    dataNode = xmlNode.ChildNodes[i];

                                    url = dataNode.SelectSingleNode("./BUNDLE").InnerText;
                                    name = dataNode.SelectSingleNode("./NAME").InnerText;

                                    // Bundle URLs are built once here, as file URLs in the editor,
                                    // so the panorama script can use them directly.
                                    if (Application.isEditor)
                                    {
                                        url = "file://" + Application.dataPath + "/Bundles/" + url;
                                    }
                                    else
                                    {
                                        url = Application.dataPath + "/Bundles/" + url;
                                    }

                                    scrCamP.AddPanoramaData(i, url, name);
                                }
                            }
                            else
                            {
                                Debug.LogWarning("Panorama is available but there's no data in XML file!");
                                scrCamP.NoPanoramaData();
                                scrCamP = null;
                            }
                        }
                        else
                        {
                            scrCamP.NoPanoramaData();
                            scrCamP = null;
                        }
                    }
                    #endregion
                }
            }
            else
            {
                Debug.LogError("Can't download flat types asset bundle!");
            }
        }
        else
        {
            Debug.LogError("Xml data file with flat types data is empty!");
        }
    }
    #endregion

    #region Load Settings
    /*
    * Function used to load ini file with current settings.
    */
    IEnumerator LoadSettings(string xml)
    {
        // Reads DAYTIMES_DATA from the settings XML: lightmap bundle list, fog, and daytime sets
        // into FlatDB. It then loads the default set's lightmaps (awaited) or, without lightmaps,
        // its skybox from DaytimeController, and applies that set when daytime sets exist.
        XmlDocument xmlText = new XmlDocument();
        xmlText.XmlResolver = null;
        xmlText.LoadXml(xml);
        XmlNode xmlNode = xmlText.FirstChild;

        if (xmlNode != null && xmlNode.ChildNodes.Count != 0)
        {
            xmlNode = xmlText.FirstChild.SelectSingleNode("./DAYTIMES_DATA");       //<DAYTIMES_DATA>
            if (xmlNode != null && xmlNode.ChildNodes.Count != 0)
            {
                int deffaultSet = 0;
                XmlNode dataNode = xmlNode.SelectSingleNode("./LIGHTMAPS");   //<LIGHTMAPS>
                // LIGHTMAPS is used only when it has children and AVAILABLE is exactly TRUE;
                // otherwise FlatDB is told lightmaps are unavailable.
                if (dataNode != null && dataNode.ChildNodes.Count != 0 && dataNode.Attributes["AVAILABLE"] != null && dataNode.Attributes["AVAILABLE"].Value == "TRUE")
                {
                    FlatDB.InitLightmapsAvailability(true);

                    // NUMBER and the number of BUNDLES children are both passed to FlatDB; the
                    // loop stores one URL per BUNDLES child.
                    int bundlesCount = int.Parse(dataNode.SelectSingleNode("./NUMBER").InnerText);
                    int sceneLightmapsCount;
                    string type = dataNode.SelectSingleNode("./TYPE").InnerText;

                    dataNode = dataNode.SelectSingleNode("./BUNDLES");      //<BUNDLES>

                    sceneLightmapsCount = dataNode.ChildNodes.Count;

                    FlatDB.InitLightmapsData(type, sceneLightmapsCount, bundlesCount);

                    for (int i = 0; i < sceneLightmapsCount; i++)
                    {
                        FlatDB.AddLightmapBundleURL(i, dataNode.ChildNodes[i].InnerText);
                    }
                }
                else
                {
                    FlatDB.InitLightmapsAvailability(false);
                }

                dataNode = xmlNode.SelectSingleNode("./FOG");          //<FOG>
                // Fog is turned on only through this block, with distances parsed in the invariant
                // culture; any other case turns it off.
                if (dataNode != null && dataNode.ChildNodes.Count != 0 && dataNode.Attributes["AVAILABLE"] != null && dataNode.Attributes["AVAILABLE"].Value == "TRUE")
                {
                    RenderSettings.fog = true;
                    RenderSettings.fogStartDistance = float.Parse(dataNode.SelectSingleNode("./START_DISTANCE").InnerText, CultureInfo.InvariantCulture);
                    RenderSettings.fogEndDistance = float.Parse(dataNode.SelectSingleNode("./END_DISTANCE").InnerText, CultureInfo.InvariantCulture);
                }
                else
                {
                    RenderSettings.fog = false;
                }

                dataNode = xmlNode.SelectSingleNode("./DT_SETS");       //<DT_SETS>
                if (dataNode != null && dataNode.ChildNodes.Count != 0 && dataNode.Attributes["AVAILABLE"] != null && dataNode.Attributes["AVAILABLE"].Value == "TRUE")
                {
                    int nameNr;
                    string skyboxName;
                    Vector3 lightRotation = Vector3.zero;
                    Color lightColor = new Color();
                    float lightIntesity, shadowStrength;
                    Color ambientColor = new Color();
                    Color fogColor = new Color();

                    FlatDB.InitDaytimesAvailability(true);
                    FlatDB.InitDaytimesData(dataNode.ChildNodes.Count);

                    // The default set is 0 unless DEFFAULT_SET names another; the same index picks
                    // the lightmap bundle and the applied daytime set.
                    if(dataNode.Attributes["DEFFAULT_SET"] != null)
                    {
                        deffaultSet = int.Parse(dataNode.Attributes["DEFFAULT_SET"].Value);
                    }

                    for (int i = 0; i < dataNode.ChildNodes.Count; i++)
                    {
                        XmlNode tempNode = dataNode.ChildNodes[i];   //<SETi>

                        nameNr = int.Parse(tempNode.SelectSingleNode("./NAME_NR").InnerText);
                        skyboxName = tempNode.SelectSingleNode("./SKYBOX_NAME").InnerText;

                        lightRotation.x = float.Parse(tempNode.SelectSingleNode("./LIGHT_ROTATION/X").InnerText, CultureInfo.InvariantCulture);
                        lightRotation.y = float.Parse(tempNode.SelectSingleNode("./LIGHT_ROTATION/Y").InnerText, CultureInfo.InvariantCulture);
                        lightRotation.z = float.Parse(tempNode.SelectSingleNode("./LIGHT_ROTATION/Z").InnerText, CultureInfo.InvariantCulture);

                        // Colours are written as 0 to 255 and divided by 255. Example: R 255, G
                        // 128, B 0 gives (1, 0.502, 0).
                        lightColor.r = float.Parse(tempNode.SelectSingleNode("./LIGHT_COLOR/R").InnerText, CultureInfo.InvariantCulture) / 255; //RGB: 0 - 255
                        lightColor.g = float.Parse(tempNode.SelectSingleNode("./LIGHT_COLOR/G").InnerText, CultureInfo.InvariantCulture) / 255;
                        lightColor.b = float.Parse(tempNode.SelectSingleNode("./LIGHT_COLOR/B").InnerText, CultureInfo.InvariantCulture) / 255;

                        lightIntesity = float.Parse(tempNode.SelectSingleNode("./LIGHT_INTENSITY").InnerText, CultureInfo.InvariantCulture);

                        shadowStrength = float.Parse(tempNode.SelectSingleNode("./SHADOW_STRENGTH").InnerText, CultureInfo.InvariantCulture);

                        ambientColor.r = float.Parse(tempNode.SelectSingleNode("./AMBIENT_COLOR/R").InnerText, CultureInfo.InvariantCulture) / 255; //RGB: 0 - 255
                        ambientColor.g = float.Parse(tempNode.SelectSingleNode("./AMBIENT_COLOR/G").InnerText, CultureInfo.InvariantCulture) / 255;
                        ambientColor.b = float.Parse(tempNode.SelectSingleNode("./AMBIENT_COLOR/B").InnerText, CultureInfo.InvariantCulture) / 255;

                        //FOG in sets is depracated but is backed by FOG set also available in SETTINGS.INI
                        fogColor.r = float.Parse(tempNode.SelectSingleNode("./FOG_COLOR/R").InnerText, CultureInfo.InvariantCulture) / 255; //RGB: 0 - 255
                        fogColor.g = float.Parse(tempNode.SelectSingleNode("./FOG_COLOR/G").InnerText, CultureInfo.InvariantCulture) / 255;
                        fogColor.b = float.Parse(tempNode.SelectSingleNode("./FOG_COLOR/B").InnerText, CultureInfo.InvariantCulture) / 255;

                        // Vector3 and Color are structs, so each call receives its own copy even
                        // though the same locals are reused on every pass.
                        FlatDB.AddDaytimeSetData(i, nameNr, skyboxName, lightRotation, lightColor, lightIntesity, shadowStrength, ambientColor, fogColor);
                    }
                } else
                {
                    FlatDB.InitDaytimesAvailability(false);
                }

                if (FlatDB.AreLightmapsAvailable())
                {
                    // Awaited so the default lightmaps exist before ApplyDaytimeSet assigns them
                    // to the scene.
                    yield return StartCoroutine(DownloadAndLoadLightmapBundle(deffaultSet));
                }
                else
                {
                    FlatDB.AddSkyboxToDaytimeSet(deffaultSet, DaytimeController.Get.GetSkybox(FlatDB.GetDaytimeSkyboxName(deffaultSet)));
                }

                if(FlatDB.AreDaytimesAvailable())
                {
                    ApplyDaytimeSet(deffaultSet);
                }
            }
            else
            {
                Debug.LogError("XML data file with settings has empty daytimes data!");
            }
        }
        else
        {
            Debug.LogError("XML data file with settings is empty!");
        }
    }
    #endregion

    #region Flat editor

    #region Colors
    /*
 * Function used to load ini file with color options data.
 */
    IEnumerator LoadColorOptionsDatabase(string xml)
    {
        // Fills FlatDB's color options per set, where each option has an icon and a list of
        // materials. These come from Resources when colorOptsInResources is set, otherwise from
        // the bundle named in BUNDLE.
        string iconName = string.Empty;
        Texture icon = null;
        string materialName = string.Empty;

        XmlDocument xmlText = new XmlDocument();
        xmlText.XmlResolver = null;
        xmlText.LoadXml(xml);

        XmlNode xmlNode = xmlText.FirstChild;
        if (xmlNode != null && xmlNode.ChildNodes.Count != 0)
        {
            if (colorOptsInResources)
            {
                xmlNode = xmlNode.SelectSingleNode("./SETS");    // <SETS>

                FlatDB.InitColorOptionsDatabase(xmlNode.ChildNodes.Count);

                for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
                {
                    XmlNode dataNode = xmlNode.ChildNodes[i];        // <setX>

                    FlatDB.InitColorOptionsDatabaseSet(i, dataNode.ChildNodes.Count);

                    for (int j = 0; j < dataNode.ChildNodes.Count; j++)
                    {
                        iconName = dataNode.ChildNodes[j].SelectSingleNode("./ICON").InnerText;
                        // Resources paths use the set index padded to two digits. Example: set 3
                        // and icon wood load ColorOptions/Set03/Icons/wood.
                        icon = Resources.Load("ColorOptions/Set" + i.ToString("D2") + "/Icons/" + iconName, typeof(Texture)) as Texture;

                        XmlNode materialNode = dataNode.ChildNodes[j].SelectSingleNode("./MATERIALS");
                        Material[] materials = new Material[materialNode.ChildNodes.Count];

                        for (int k = 0; k < materialNode.ChildNodes.Count; k++)
                        {
                            materialName = materialNode.ChildNodes[k].InnerText;
                            materials[k] = Resources.Load("ColorOptions/Set" + i.ToString("D2") + "/Materials/" + materialName, typeof(Material)) as Material;
                        }

                        FlatDB.AddColorOptionToDatabase(i, j, icon, materials);
                    }
                }
            } else
            {
                bool isStreamOK = true;
                string bundleName = string.Empty;

                XmlNode dataNode = xmlNode.SelectSingleNode("./BUNDLE");    // <BUNDLE>
                bundleName = dataNode.InnerText;

                try
                {
                    if (Application.isEditor)
                    {
                        scrGUIB.www = new WWW("file://" + Application.dataPath + "/Bundles/" + bundleName);
                    }
                    else
                    {
                        scrGUIB.www = new WWW(Application.dataPath + "/Bundles/" + bundleName);
                    }
                }
                catch
                {
                    isStreamOK = false;
                }

                if (isStreamOK == true)
                {
                    yield return scrGUIB.www;

                    if (scrGUIB.www.error != null)
                    {
                        Debug.Log(scrGUIB.www.error);
                    }
                    else
                    {
                        AssetBundle bundle = scrGUIB.www.assetBundle;
                        xmlNode = xmlNode.SelectSingleNode("./SETS");    // <SETS>

                        FlatDB.InitColorOptionsDatabase(xmlNode.ChildNodes.Count);

                        for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
                        {
                            dataNode = xmlNode.ChildNodes[i];        // <setX>

                            FlatDB.InitColorOptionsDatabaseSet(i, dataNode.ChildNodes.Count);

                            for (int j = 0; j < dataNode.ChildNodes.Count; j++)
                            {
                                iconName = dataNode.ChildNodes[j].SelectSingleNode("./ICON").InnerText;
                                // A name missing from the bundle is logged. A missing material
                                // leaves its slot in the array null.
                                if(bundle.Contains(iconName) == false)
                                {
                                    Debug.LogError("Can't find icon " + iconName + " in bundle!");
                                } else
                                {
                                    icon = bundle.LoadAsset(iconName, typeof(Texture)) as Texture;
                                }

                                XmlNode materialNode = dataNode.ChildNodes[j].SelectSingleNode("./MATERIALS");
                                Material[] materials = new Material[materialNode.ChildNodes.Count];

                                for (int k = 0; k < materialNode.ChildNodes.Count; k++)
                                {
                                    materialName = materialNode.ChildNodes[k].InnerText;
                                    if (bundle.Contains(materialName) == false)
                                    {
                                        Debug.LogError("Can't find material " + materialName + " in bundle!");
                                    } else
                                    {
                                        materials[k] = bundle.LoadAsset(materialName, typeof(Material)) as Material;
                                    }
                                }

                                FlatDB.AddColorOptionToDatabase(i, j, icon, materials);
                            }
                        }

                        bundle.Unload(false);   // Freeing up RAM
                    }
                }
                else
                {
                    Debug.LogError("ERROR: can't download color options asset bundle!");
                }
            }
        }
        else
        {
            Debug.LogError("ERROR: xml data file with color options data is empty!");
        }
    }
    #endregion
    #region Dyes
    /*
     * Function used to load ini file with dye options data.
     */
    void LoadDyeOptionsDatabase(string xml)
    {
        // Reads DATABASE/SETS; every dye element carries R, G and B attributes from 0 to 255,
        // stored as a Color. Example: R 51, G 102, B 153 gives (0.2, 0.4, 0.6). Comments are
        // stripped first, so only dye elements are counted.
        Vector3 color;

        XmlDocument xmlText = new XmlDocument();
        xmlText.XmlResolver = null;
        xmlText.LoadXml(xml);

        xmlText.InnerXml = Regex.Replace(xmlText.InnerXml, @"(<!--.*?-->)", string.Empty, RegexOptions.Singleline); //Remove xml comments

        XmlNode xmlNode = xmlText.SelectSingleNode("DATABASE/SETS");
        if (xmlNode != null && xmlNode.ChildNodes.Count != 0)
        {
            FlatDB.InitDyeDatabase(xmlNode.ChildNodes.Count);

            for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
            {
                XmlNode dataNode = xmlNode.ChildNodes[i];

                FlatDB.InitDyeDatabaseSet(i, dataNode.ChildNodes.Count);

                for (int j = 0; j < dataNode.ChildNodes.Count; j++)
                {
                    color.x = float.Parse(dataNode.ChildNodes[j].Attributes["R"].Value, CultureInfo.InvariantCulture) / 255;     //RGB: 0 - 255
                    color.y = float.Parse(dataNode.ChildNodes[j].Attributes["G"].Value, CultureInfo.InvariantCulture) / 255;
                    color.z = float.Parse(dataNode.ChildNodes[j].Attributes["B"].Value, CultureInfo.InvariantCulture) / 255;

                    FlatDB.AddDyeToDatabase(i, j, new Color(color.x, color.y, color.z));
                }
            }
        }
        else
        {
            Debug.LogError("ERROR: xml data file with dyes data is empty!");
        }
    }
    #endregion
    #region Static objects
    /*
     *  Function used to load ini file with static objects data.
     */
    IEnumerator LoadStaticObjectsDatabase(string xml)
    {
        // Registers per set an icon and a prefab taken from the bundle named in BUNDLE. The
        // prefabs are stored as bundle assets, not instantiated, and stay usable after the bundle
        // is unloaded with false.
        string bundleName = string.Empty;
        bool isStreamOK = true;

        XmlDocument xmlText = new XmlDocument();
        xmlText.XmlResolver = null;
        xmlText.LoadXml(xml);

        XmlNode xmlNode = xmlText.FirstChild;
        if (xmlNode != null && xmlNode.ChildNodes.Count != 0)
        {
            XmlNode dataNode = xmlNode.SelectSingleNode("./BUNDLE");    // <BUNDLE>
            bundleName = dataNode.InnerText;

            try
            {
                if (Application.isEditor)
                {
                    scrGUIB.www = new WWW("file://" + Application.dataPath + "/Bundles/" + bundleName);
                }
                else
                {
                    scrGUIB.www = new WWW(Application.dataPath + "/Bundles/" + bundleName);
                }
            }
            catch
            {
                isStreamOK = false;
            }

            if (isStreamOK == true)
            {
                yield return scrGUIB.www;

                if (scrGUIB.www.error != null)
                {
                    Debug.Log(scrGUIB.www.error);
                }
                else
                {
                    AssetBundle bundle = scrGUIB.www.assetBundle;
                    xmlNode = xmlNode.SelectSingleNode("./SETS");    // <SETS>

                    FlatDB.InitStaticObjectDatabase(xmlNode.ChildNodes.Count);

                    for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
                    {
                        dataNode = xmlNode.ChildNodes[i];        // <setX>

                        FlatDB.InitStaticObjectDatabaseSet(i, dataNode.ChildNodes.Count);

                        for (int j = 0; j < dataNode.ChildNodes.Count; j++)
                        {
                            string iconName = dataNode.ChildNodes[j].SelectSingleNode("./ICON").InnerText;
                            Texture icon = bundle.LoadAsset(iconName) as Texture;

                            string prefabName = dataNode.ChildNodes[j].SelectSingleNode("./PREFAB").InnerText;
                            GameObject prefab = bundle.LoadAsset(prefabName) as GameObject;

                            FlatDB.AddStaticObjectToDatabase(i, j, icon, prefab);
                        }
                    }

                    bundle.Unload(false);
                }
            }
            else
            {
                Debug.LogError("WD: can't download static object asset bundle!");
            }
        }
        else
        {
            Debug.LogError("WD: xml data file with static object data is empty!");
        }
    }
    #endregion
    #region Elevations
    /*
     *  Function used to load ini file with elevations data.
     */
    IEnumerator LoadElevationsDatabase(string xml)
    {
        // Each elevation option has an icon, a material list and ELEMENTS_DATA entries (NR,
        // MATERIAL_INDEX, MATERIAL_NAME). The entries are stored as three parallel arrays of the
        // same length.
        string bundleName = string.Empty;
        bool isStreamOK = true;

        XmlDocument xmlText = new XmlDocument();
        xmlText.XmlResolver = null;
        xmlText.LoadXml(xml);

        XmlNode xmlNode = xmlText.FirstChild;
        if (xmlNode != null && xmlNode.ChildNodes.Count != 0)
        {
            XmlNode dataNode = xmlNode.SelectSingleNode("./BUNDLE");    // <BUNDLE>
            bundleName = dataNode.InnerText;

            try
            {
                if (Application.isEditor)
                {
                    scrGUIB.www = new WWW("file://" + Application.dataPath + "/Bundles/" + bundleName);
                }
                else
                {
                    scrGUIB.www = new WWW(Application.dataPath + "/Bundles/" + bundleName);
                }
            }
            catch
            {
                isStreamOK = false;
            }

            if (isStreamOK == true)
            {
                yield return scrGUIB.www;

                if (scrGUIB.www.error != null)
                {
                    Debug.Log(scrGUIB.www.error);
                }
                else
                {
                    AssetBundle bundle = scrGUIB.www.assetBundle;
                    xmlNode = xmlNode.SelectSingleNode("./SETS");    // <SETS>

                    FlatDB.InitElevationDatabase(xmlNode.ChildNodes.Count);

                    for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
                    {
                        dataNode = xmlNode.ChildNodes[i];        // <setX>

                        FlatDB.InitElevationDatabaseSet(i, dataNode.ChildNodes.Count);

                        for (int j = 0; j < dataNode.ChildNodes.Count; j++)
                        {
                            string iconName = dataNode.ChildNodes[j].SelectSingleNode("./ICON").InnerText;
                            Texture icon = bundle.LoadAsset(iconName) as Texture;

                            XmlNode tempNode = dataNode.ChildNodes[j].SelectSingleNode("./MATERIALS");
                            Material[] materials = new Material[tempNode.ChildNodes.Count];
                            string materialName;
                            for (int k = 0; k < tempNode.ChildNodes.Count; k++)
                            {
                                materialName = tempNode.ChildNodes[k].InnerText;
                                materials[k] = bundle.LoadAsset(materialName, typeof(Material)) as Material;
                            }

                            FlatDB.AddStandardDataToElevationDB(i, j, icon, materials);

                            tempNode = dataNode.ChildNodes[j].SelectSingleNode("./ELEMENTS_DATA");
                            int[] elevationElementsNr = new int[tempNode.ChildNodes.Count];
                            int[] elevationElementsMaterialIndex = new int[tempNode.ChildNodes.Count];
                            Material[] elevationElementsMaterial = new Material[tempNode.ChildNodes.Count];
                            for (int k = 0; k < tempNode.ChildNodes.Count; k++)
                            {
                                elevationElementsNr[k] = int.Parse(tempNode.ChildNodes[k].SelectSingleNode("./NR").InnerText);
                                elevationElementsMaterialIndex[k] = int.Parse(tempNode.ChildNodes[k].SelectSingleNode("./MATERIAL_INDEX").InnerText);

                                materialName = tempNode.ChildNodes[k].SelectSingleNode("./MATERIAL_NAME").InnerText;
                                elevationElementsMaterial[k] = bundle.LoadAsset(materialName, typeof(Material)) as Material;
                            }

                            FlatDB.AddElevationsElementsDataToElevationDB(i, j, elevationElementsNr, elevationElementsMaterialIndex, elevationElementsMaterial);
                        }
                    }

                    bundle.Unload(false);
                }
            }
            else
            {
                Debug.LogError("WD: can't download elevations asset bundle!");
            }
        }
        else
        {
            Debug.LogError("WD: xml data file with elevations data is empty!");
        }
    }
    #endregion

    #region Prices
    /*
     * Function used to load formated ini file containing prices.
     */
    void LoadPrices(string xml)
    {
        // The root is the document's first child and must carry CURRENCY_SYMBOL. Each non-comment
        // child gives a KEY attribute and its price text, added to Prices.
        XmlNode textNode;

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml);

        textNode = xmlDoc.FirstChild;

        if (textNode != null && textNode.ChildNodes.Count != 0)
        {
            Prices.SetCurrencySymbol(textNode.Attributes["CURRENCY_SYMBOL"].Value);

            string key;
            string text;

            for (int i = 0; i < textNode.ChildNodes.Count; i++)
            {
                if (textNode.ChildNodes[i].NodeType != XmlNodeType.Comment)
                {
                    key = textNode.ChildNodes[i].Attributes["KEY"].Value;
                    text = textNode.ChildNodes[i].InnerText;

                    Prices.Add(key, text);
                }
            }
        }
        else
        {
            Debug.LogError("ERROR: xml data file with prices is empty!");
        }
    }

    void LoadOnlinePrices(string xml)
    {
        // The root is the document's last child, holding groups of items. Each item's id, name and
        // price attributes fill both Texts (id to name) and Prices (id to price), and the currency
        // symbol is fixed to the euro sign.
        XmlNode textNode;

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml);

        textNode = xmlDoc.LastChild;

        if (textNode != null && textNode.ChildNodes.Count != 0)
        {
            Prices.SetCurrencySymbol("€");

            string key;
            string name;
            string text;

            for (int i = 0; i < textNode.ChildNodes.Count; i++)
            {
                for (int j = 0; j < textNode.ChildNodes[i].ChildNodes.Count; j++)
                {
                    key = textNode.ChildNodes[i].ChildNodes[j].Attributes["id"].Value;
                    name = textNode.ChildNodes[i].ChildNodes[j].Attributes["name"].Value;
                    text = textNode.ChildNodes[i].ChildNodes[j].Attributes["price"].Value;

                    Texts.Add(key, name);
                    Prices.Add(key, text);
                }
            }
        }
        else
        {
            Debug.LogError("Xml data file with prices and texts is empty!" + "\n" + xmlDoc.InnerText);
        }
    }
    #endregion

    #endregion

    #region SAVE Features
    /*
    * Function used to get flat ID based on it's name.
    */
    public int GetFlatID()
    {
        // Takes the text between the first and second underscore of the active flat's object name
        // and maps it through a fixed table; a number not in the table returns 0. Example: a flat
        // named X_103_Y yields 103 and returns 2.
        GameObject flat = FlatDB.GetFlat(GetActiveFlatTypeSetNr(), GetActiveFlatTypeNr());
        int indexStart = flat.name.IndexOf("_", 0) + 1;
        int indexEnd = flat.name.IndexOf("_", indexStart);
        string number = flat.name.Substring(indexStart, indexEnd - indexStart);

        Debug.Log("FLat to save number: " + number + ".");

        int flatID = 0;

        switch (number)
        {
            case "78":
                flatID = 1;
                break;
            case "97":
                flatID = 7;
                break;
            case "103":
                flatID = 2;
                break;
            case "112":
                flatID = 8;
                break;
            case "117":
                flatID = 3;
                break;
            case "118":
                flatID = 4;
                break;
            case "133":
                flatID = 5;
                break;
            case "153":
                flatID = 6;
                break;
        }

        return flatID;
    }

    public string GetFlatIdString()
    {
        // Same name parsing as GetFlatID, but mapped to a display string; a number not in the
        // table returns string.Empty.
        GameObject flat = FlatDB.GetFlat(GetActiveFlatTypeSetNr(), GetActiveFlatTypeNr());
        int indexStart = flat.name.IndexOf("_", 0) + 1;
        int indexEnd = flat.name.IndexOf("_", indexStart);
        string number = flat.name.Substring(indexStart, indexEnd - indexStart);

        string idString = string.Empty;

        switch (number)
        {
            case "78":
                idString = "Family 79";
                break;
            case "97":
                idString = "Family 97";
                break;
            case "103":
                idString = "Family 104";
                break;
            case "112":
                idString = "Family 112";
                break;
            case "117":
                idString = "Family 119";
                break;
            case "118":
                idString = "Family 120";
                break;
            case "133":
                idString = "Family 134";
                break;
            case "153":
                idString = "Family 154";
                break;
        }

        return idString;
    }

    public string GetFlatConfiguration()
    {
        //This string contains:
        string conf = "v1 ";

        // Builds the save string: 'v1 {set} {flat} mirror {0|1} ', then, when the flat has edit
        // groups, one token group per edit element, followed by the garden and fence state.
        // Example start: 'v1 0 2 mirror 1 colorOptions 0 0 1 3'.
        conf += activeFlatTypeSet + " ";
        conf += activeFlatType + " ";

        conf += "mirror ";
        if (IsMirrorReflectionActive())
        {
            conf += "1 ";
        }
        else
        {
            conf += "0 ";
        }

        // v1 A B mirror x <-- basic flat information
        // colorOptions B C D E <-- data given for each edit element
        // fence default / fence custom ( custom Points) <-- data given if there's active fence
        // garden default / garden custom
        if (scr_FI.GetEditGroupsCount() != 0)
        {
            // Garden mode is left first, because OnFlatEditMode is what writes garden and fence
            // changes into FlatInfo before they are read below.
            if (FlatEditMode == false)
            {
                OnFlatEditMode();
            }

            FlatElementInfo scr_FEI;
            bool temp;
            GameObject go;
            string s;
            int i, j;

            Color rgb;

            for (i = 0; i < scr_FI.GetEditGroupsCount(); i++)
            {
                for (j = 0; j < scr_FI.GetEditElementsCount(i); j++)
                {
                    go = scr_FI.GetEditElement(i, j);

                    temp = go.activeInHierarchy;
                    if (temp == false)
                    {
                        go.SetActive(true);
                    }
                    scr_FEI = go.GetComponentInChildren<FlatElementInfo>();

                    // A - colorOptions, B - group nr, C - element nr, D - set nr, E - option nr
                    // Example: colorOptions 1 0 0 0 0
                    // A - dyeOptions, B - group nr, C - element nr, D - set nr, E - option nr
                    // Example: dyeOptions 1 0 0 0 0
                    // option nr = -1 means custom
                    // A - dyeOptions, B - group nr, C - element nr, D - set nr, E - option nr, F - R, G - B, H - B <-- custom value example: dyeOptions 1 0 0 0 -1 8 3 1
                    if (scr_FEI != null)
                    {
                        s = string.Empty;

                        if (scr_FEI.useColorOptions == true)
                        {
                            // An element using both color and dye options writes both groups into
                            // one chunk; a dye-only element's chunk starts with a space, which the
                            // parser skips.
                            s = "colorOptions " + i + " " + j + " " + scr_FEI.activeColorOptionSet + " " + scr_FEI.activeColorOption;
                        }

                        if (scr_FEI.useDyeOptions == true)
                        {
                            s += " dyeOptions " + i + " " + j + " " + scr_FEI.activeDyeOptionSet + " " + scr_FEI.activeDyeOption;
                            // A negative dye set or option marks a custom colour, whose r, g and b
                            // values follow as three extra numbers.
                            if (scr_FEI.activeDyeOptionSet < 0 || scr_FEI.activeDyeOption < 0)
                            {
                                rgb = scr_FEI.GetActiveDyeCustomColor();
                                s += " " + rgb.r + " " + rgb.g + " " + rgb.b;
                            }
                        }

                        conf += s + " ";
                    }
                    else
                    {
                        Debug.Log("Can't find script Flat Element Info attached to " + go.name + "!");
                    }

                    if (temp == false)
                    {
                        go.SetActive(false);
                    }
                }
            }

            // With an area gizmo, a default fence writes 'fence default' and then the garden
            // state. A custom fence writes 'garden custom fence custom N' and N x y z triples.
            // Without a gizmo, both are saved as default. Example: a triangle fence adds 'garden
            // custom fence custom 3 ' and nine numbers.
            if (scr_AG != null)
            {
                if (scr_FI.IsDefaultFenceEnabled == true)
                {
                    conf += "fence default ";

                    if (scr_FI.IsDefaultGardenEnabled == true)
                    {
                        conf += "garden default ";
                    } else
                    {
                        conf += "garden custom ";
                    }
                } else
                {
                    conf += "garden custom ";
                    conf += "fence custom ";
                    conf += scr_AG.GetPointsCount() + " ";
                    Vector3 temp_v;

                    for (i = 0; i < scr_AG.GetPointsCount(); i++)
                    {
                        temp_v = scr_AG.GetPointPosition(i);
                        conf += temp_v.x + " " + temp_v.y + " " + temp_v.z + " ";
                    }
                }
            } else
            {
                conf += "garden default ";

                conf += "fence default ";
            }
        }
        
        Debug.Log("FC to Save: " + conf);
        return conf;
    }

    public void ApplyFlatConfiguration(string project)
    {
        // The configuration sits between the markers ')MCB' and '(MCB' in a larger project string.
        // Adding 5 skips ')MCB' and one separator, and the length drops the character before
        // '(MCB'. Example: ')MCB v1 0 2 mirror 0 (MCB' yields 'v1 0 2 mirror 0'.
        int index = project.IndexOf(")MCB");
        int endIndex = project.IndexOf("(MCB");

        if (index != -1)
        {
            index += 5;
            string conf = project.Substring(index, (endIndex - index - 1));

            FlatElementInfo scr_FEI;

            TextParser tp = new TextParser();
            if (FlatEditMode == false)
            {
                // Garden mode is left before anything is applied, so the real flat is active and
                // garden and fence calls act on its FlatInfo.
                OnFlatEditMode();
            }
            tp.LoadFromBuffer(conf);

            // The first token is the version; after two Next calls the parser sits on the set
            // number, and one more Next reaches the flat number.
            tp.Next();
            tp.Next();
            int setNr = tp.GetInt();
            tp.Next();
            int flatNr = tp.GetInt();

            // Check if flat were changed
            if (setNr != activeFlatTypeSet || flatNr != activeFlatType)
            {
                Debug.Log("Changing house version to " + setNr + "." + flatNr + ".");
                scr_FI = SetActiveFlatType(setNr, flatNr);
                scrGUIB.SetActiveFlatNrFromOutside(flatNr, scr_FI);
            }

            // A - colorOptions, B - group nr, C - element nr, D - set nr, E - option nr
            int groupNr, elemNr, setNr2, optionNr;

            // Custom dye values
            float r, g, b;

            // Tokens are read in order; any token matching none of the keywords is skipped one at
            // a time.
            while (tp.Next())
            {
                // Mirroring is toggled only when the saved state differs from the current one,
                // because each DoMirrorReflection call flips it.
                if (tp.IsToken("mirror"))
                {
                    tp.Next();
                    if (tp.GetInt() == 1)
                    {
                        if (IsMirrorReflectionActive() == false)
                        {
                            DoMirrorReflection();
                        }
                    } else
                    {
                        if (IsMirrorReflectionActive())
                        {
                            DoMirrorReflection();
                        }
                    }
                }
                else if (tp.IsToken("colorOptions"))
                {
                    // A
                    tp.Next();
                    // B
                    groupNr = tp.GetInt();
                    tp.Next();
                    // C
                    elemNr = tp.GetInt();
                    tp.Next();
                    // D
                    setNr2 = tp.GetInt();
                    tp.Next();
                    // E
                    optionNr = tp.GetInt();

                    GameObject go = scr_FI.GetEditElement(groupNr, elemNr);
                    if (go != null)
                    {
                        scr_FEI = go.GetComponentInChildren<FlatElementInfo>();

                        // The element overload keeps the price total in step with each restored
                        // color option.
                        ApplyColorOption(scr_FEI, setNr2, optionNr);
                    }
                    else
                    {
                        Debug.LogWarning("Can't set color option!\nEdit element is out of range!");
                    }
                }
                else if (tp.IsToken("dyeOptions"))
                {
                    // A
                    tp.Next();
                    // B
                    groupNr = tp.GetInt();
                    tp.Next();
                    // C
                    elemNr = tp.GetInt();
                    tp.Next();
                    // D
                    setNr2 = tp.GetInt();
                    tp.Next();
                    // E
                    optionNr = tp.GetInt();

                    GameObject go = scr_FI.GetEditElement(groupNr, elemNr);
                    if (go != null)
                    {
                        scr_FEI = go.GetComponentInChildren<FlatElementInfo>();

                        ApplyDyeOption(scr_FEI, setNr2, optionNr);

                        // custom dye option read
                        if (setNr2 < 0 || optionNr < 0)
                        {
                            // F
                            tp.Next();
                            r = tp.GetFloat();
                            // G
                            tp.Next();
                            g = tp.GetFloat();
                            // H
                            tp.Next();
                            b = tp.GetFloat();

                            ApplyDyeCustomColor(scr_FEI, new Color(r, g, b));
                        }
                    }
                    else
                    {
                        Debug.LogWarning("Can't set dye option because edit element is out of range!");
                    }
                } else if (tp.IsToken("garden"))
                {
                    tp.Next();

                    // The garden is switched only when it differs from the saved state.
                    if (tp.IsToken("custom"))
                    {
                        if (scr_FI.IsDefaultGardenEnabled == true)
                        {
                            scr_FI.SetCustomGarden();
                        }
                    }
                    else if (tp.IsToken("default"))
                    {
                        if (scr_FI.IsDefaultGardenEnabled == false)
                        {
                            scr_FI.SetDefaultGarden();
                        }
                    }
                    else
                    {
                        Debug.Log("Unknown garden type in FC: " + tp.GetToken() + "!");
                    }
                } else if (tp.IsToken("fence"))
                {
                    tp.Next();

                    if (tp.IsToken("custom"))
                    {
                        tp.Next();
                        int pointsCount = tp.GetInt();

                        // Gates and the outline are cleared before the saved points are added, so
                        // the loaded fence replaces the current one instead of extending it. The
                        // fence parent is active while the fence is built and handed to the flat,
                        // as when leaving garden mode (flat edit mode keeps it inactive).
                        scr_AG.SetFenceParentActive(true);
                        scr_AG.RemoveAllGates();
                        scr_AG.ClearOutline();

                        for (int i = 0; i < pointsCount; i++)
                        {
                            tp.Next();     //Values X, Y, Z in shape
                            scr_AG.AddOutlinePoint(tp.GetVector3());
                        }

                        AreaGizmo.Get.LoadFromBuffer(project); //Loads values for gates (how many, LocalPos and LocalRot)
                        scr_AG.Refresh();
                        scr_AG.FenceLoadedFromDB();
                        scr_FI.SetCustomFence(scr_AG.GetFencePosts(), scr_AG.GetFenceBasis(), scr_AG.GetGates());
                        scr_AG.SetFenceParentActive(false);
                    } else if(tp.IsToken("default"))
                    {
                        // A saved default fence resets the gizmo and restores the flat's default
                        // fence, unless the flat already uses it.
                        if(scr_FI.IsDefaultFenceEnabled == false)
                        {
                            scr_AG.Reset();
                            scr_FI.SetDefaultFence();
                        }
                    } else
                    {
                        Debug.Log("Unknown garden type in FC: " + tp.GetToken() + "!");
                    }
                }
            }

            Debug.Log("Project applied.");
            return;
        }
    }

    /*
     * Function used to get current configuration of set and flat and edits made on selected flat.
     */
    public string GetConfigurationString()
    {
        //This string contains:
        string conf = "v1 ";  //version
        // Shorter form than GetFlatConfiguration: 'v1 {flat}' with no set or mirror part, then
        // only colorOptions groups. An element without color options logs an error and adds just a
        // space.
        conf += activeFlatType + " ";

        if (scr_FI.GetEditGroupsCount() != 0)
        {
            FlatElementInfo scr_FEI;
            bool temp;
            GameObject go;
            string s;
            int i, j;

            for (i = 0; i < scr_FI.GetEditGroupsCount(); i++)
            {
                for (j = 0; j < scr_FI.GetEditElementsCount(i); j++)
                {
                    go = scr_FI.GetEditElement(i, j);

                    temp = go.activeInHierarchy;
                    if (temp == false)
                    {
                        go.SetActive(true);
                    }
                    scr_FEI = go.GetComponentInChildren<FlatElementInfo>();

                    // A - colorOptions, B - group nr, C - element nr, D - set nr, E - option nr
                    // Example: colorOptions 1 0 0 0 0
                    if (scr_FEI != null)
                    {
                        s = string.Empty;

                        if (scr_FEI.useColorOptions == true)
                        {
                            s = "colorOptions " + i + " " + j + " " + scr_FEI.activeColorOptionSet + " " + scr_FEI.activeColorOption;
                        }
                        else
                        {
                            Debug.LogError("Not supported edit element type in " + scr_FEI.gameObject.name + "!");
                        }

                        conf += s + " ";
                    }
                    else
                    {
                        Debug.Log("Can't find script Flat Element Info attached to " + go.name + "!");
                    }

                    if (temp == false)
                    {
                        go.SetActive(false);
                    }
                }
            }
        }

        return conf;
    }
    #endregion

    #region Functions returning summary texts (HTML and plain text) (for mail/copy feature)
    public string GetSummaryHTML()
    {
        // Builds an HTML table: flat name and price, then one row per edit element with its label,
        // chosen option name and price, then the total. Groups 2, 3 and 6 are laid out as indoor.
        // Group 2 element 0 opens the indoor heading, and each of the three groups gets a title
        // row before its first element and uses the rgroup cell class.
        string key = string.Empty;
        int setNr = activeFlatTypeSet;
        int flatNr = activeFlatType;
        string text = "<table class=\"tab\" cellpadding=\"3\" cellspacing=\"0\" border=\"1\" style=\"border: 1px solid black;\" >" +
                                    "<tr>" +
                                        "<td colspan=\"3\" class=\"title\">" + "House" + "</td>" +
                                    "</tr>" +
                                    "<tr>" +
                                        "<td colspan=\"2\">";

        // A dot groups thousands and a comma separates decimals. With the pattern 0,0.## a total
        // of 12345.5 prints as 12.345,5.
        System.Globalization.NumberFormatInfo nfi = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone();
        nfi.NumberGroupSeparator = ".";
        nfi.NumberDecimalSeparator = ",";

        key = "flatTypes_s" + setNr + "f" + flatNr;
        text += Texts.Get(key) + "</td>" + "<td>";
        if (countFlatTypePrice == true)
        {
            text += Prices.GetFormatedString(key);
        }
        else
        {
            text += "---";
        }

        text += "</td>" +
                                    "</tr>" +
                                    "<tr>" +
                                        "<td colspan=\"3\" class=\"title\">" + "1. Haus außen" + "</td>" +
                                    "</tr>";

        if (scr_FI.GetEditGroupsCount() != 0)
        {
            FlatElementInfo scr_FEI;
            GameObject go;
            bool temp;
            for (int i = 0; i < scr_FI.GetEditGroupsCount(); i++)
            {
                for (int j = 0; j < scr_FI.GetEditElementsCount(i); j++)
                {
                    // Every group other than 2, 3 and 6 gets a plain row with just the element
                    // label.
                    if (i != 2 && i != 3 && i != 6)
                    {
                        key = "flatTypes_s" + setNr + "f" + flatNr + "_g" + i + "_e" + j;
                        text += "<tr>" + "<td>" + Texts.Get(key) + "</td>" + "<td>";
                    }
                    else
                    {
                        if (i == 2 && j == 0)
                        {
                            text += "<tr>" +
                                        "<td colspan=\"3\" class=\"title\">" + "2. Haus innen" + "</td>" +
                                    "</tr>";

                            key = "flatTypes_s" + setNr + "f" + flatNr + "_g" + i;
                            text += "<tr>" + "<td colspan=\"3\" class=\"rtitle\">" + Texts.Get(key) + "</td>" +
                                "</tr>";
                        }
                        else if (i == 3 || i == 6)
                        {
                            if (j == 0)
                            {
                                text += "<tr>";
                                key = "flatTypes_s" + setNr + "f" + flatNr + "_g" + i;
                                text += "<td colspan=\"3\" class=\"rtitle\">" + Texts.Get(key) + "</td>" +
                                "</tr>";
                            }
                        }

                        key = "flatTypes_s" + setNr + "f" + flatNr + "_g" + i + "_e" + j;
                        text += "<tr>" + "<td class=\"rgroup\">" + Texts.Get(key) + "</td>" + "<td>";
                    }

                    go = scr_FI.GetEditElement(i, j);

                    temp = go.activeInHierarchy;
                    if (temp == false)
                    {
                        go.SetActive(true);
                    }
                    scr_FEI = go.GetComponentInChildren<FlatElementInfo>();

                    if (scr_FEI != null)
                    {
                        // Color options take precedence: an element using both kinds is listed by
                        // its color option key.
                        if (scr_FEI.useColorOptions)
                        {
                            key = "colorOptions_";
                            key += "s" + scr_FEI.activeColorOptionSet;
                            key += "o" + scr_FEI.activeColorOption;
                        }
                        else if (scr_FEI.useDyeOptions)
                        {
                            key = "dyeOptions_";
                            key += "s" + scr_FEI.activeDyeOptionSet;
                            key += "o" + scr_FEI.activeDyeOption;
                        }
                        else
                        {
                            Debug.LogError("Not supported edit element type in " + scr_FEI.gameObject.name + "!");
                        }

                        text += Texts.Get(key) + "</td>" + "<td>";
                        if (countFlatTypePrice == true)
                        {
                            text += Prices.GetString(key);
                        }
                        else
                        {
                            text += "---";
                        }

                        text += "</td>" +
                                "</tr>";
                    }
                    else
                    {
                        Debug.Log("Can't find script Flat Element Info attached to " + go.name + "!");

                        text += "???" + "</td>" + "<td>" + "---" + "</td>" + "</tr>";
                    }

                    if (temp == false)
                    {
                        go.SetActive(false);
                    }
                }
            }
        }

        text += "<tr>" +
                    "<td colspan=\"2\" class=\"title\">" + "Gesamtbetrag" + "</td>" +
                    "<td class=\"title\">";
        if (countFlatTypePrice == true)
        {
            text += GetFlatTypePrice().ToString("0,0.##", nfi) + " " + Prices.GetCurrencySymbol();
        }
        else
        {
            text += "--";
        }

        text += "</td>" +
                                    "</tr>" +
                                 "</table>";

        // Euro signs are replaced with the HTML entity so the text displays the same in any page
        // encoding.
        text = text.Replace("€", "&euro;");
        Debug.Log("SummaryHTML: " + text);
        return text;
    }

    public string GetSummaryOrderHTML()
    {
        // Same layout as GetSummaryHTML with a fourth column. When the GUI shows tooltips, that
        // column holds the element's tooltip text with line breaks turned into br tags.
        string key = string.Empty;
        int setNr = activeFlatTypeSet;
        int flatNr = activeFlatType;
        string s = string.Empty;
        string text = "<table class=\"tab\" cellpadding=\"3\" cellspacing=\"0\" border=\"1\" style=\"border: 1px solid black;\" >" +
                                    "<tr>" +
                                        "<td colspan=\"4\" class=\"title\">" + "House" + "</td>" +
                                    "</tr>" +
                                    "<tr>" +
                                        "<td colspan=\"2\">";

        System.Globalization.NumberFormatInfo nfi = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone();
        nfi.NumberGroupSeparator = ".";
        nfi.NumberDecimalSeparator = ",";

        key = "flatTypes_s" + setNr + "f" + flatNr;
        text += Texts.Get(key) + "</td>" + "<td>";
        if (countFlatTypePrice == true)
        {
            text += Prices.GetFormatedString(key);
        }
        else
        {
            text += "---";
        }

        text += "</td>" +
                                        "<td>&nbsp;</td>" +
                                    "</tr>" +
                                    "<tr>" +
                                        "<td colspan=\"4\" class=\"title\">" + "1. Haus außen" + "</td>" +
                                    "</tr>";

        if (scr_FI.GetEditGroupsCount() != 0)
        {
            FlatElementInfo scr_FEI;
            GameObject go;
            bool temp;
            for (int i = 0; i < scr_FI.GetEditGroupsCount(); i++)
            {
                for (int j = 0; j < scr_FI.GetEditElementsCount(i); j++)
                {
                    if (i != 2 && i != 3 && i != 6)
                    {
                        key = "flatTypes_s" + setNr + "f" + flatNr + "_g" + i + "_e" + j;
                        text += "<tr>" + "<td>" + Texts.Get(key) + "</td>" + "<td>";
                    }
                    else
                    {
                        if (i == 2 && j == 0)
                        {
                            text += "<tr>" +
                                        "<td colspan=\"4\" class=\"title\">" + "2. Haus innen" + "</td>" +
                                    "</tr>";

                            key = "flatTypes_s" + setNr + "f" + flatNr + "_g" + i;
                            text += "<tr>" + "<td colspan=\"4\" class=\"rtitle\">" + Texts.Get(key) + "</td>" +
                                "</tr>";
                        }
                        else if (i == 3 || i == 6)
                        {
                            if (j == 0)
                            {
                                text += "<tr>";
                                key = "flatTypes_s" + setNr + "f" + flatNr + "_g" + i;
                                text += "<td colspan=\"4\" class=\"rtitle\">" + Texts.Get(key) + "</td>" +
                                "</tr>";
                            }
                        }

                        key = "flatTypes_s" + setNr + "f" + flatNr + "_g" + i + "_e" + j;
                        text += "<tr>" + "<td class=\"rgroup\">" + Texts.Get(key) + "</td>" + "<td>";
                    }

                    go = scr_FI.GetEditElement(i, j);

                    temp = go.activeInHierarchy;
                    if (temp == false)
                    {
                        go.SetActive(true);
                    }
                    scr_FEI = go.GetComponentInChildren<FlatElementInfo>();

                    if (scr_FEI != null)
                    {
                        if (scr_FEI.useColorOptions)
                        {
                            key = "colorOptions_";
                            key += "s" + scr_FEI.activeColorOptionSet;
                            key += "o" + scr_FEI.activeColorOption;
                        }
                        else if (scr_FEI.useDyeOptions)
                        {
                            key = "dyeOptions_";
                            key += "s" + scr_FEI.activeDyeOptionSet;
                            key += "o" + scr_FEI.activeDyeOption;
                        }
                        else
                        {
                            Debug.LogError("Not supported edit element type in " + scr_FEI.gameObject.name + "!");
                        }

                        text += Texts.Get(key) + "</td>" + "<td>";
                        if (countFlatTypePrice == true)
                        {
                            text += Prices.GetString(key);
                        }
                        else
                        {
                            text += "---";
                        }

                        text += "</td>" +
                                "<td>";

                        if (scrGUIB.showTooltips == true)
                        {
                            s = Texts.Get(key + "_tooltip");
                            // Texts.Has tells a missing key, so elements without a tooltip get an
                            // empty cell.
                            if (Texts.Has(key + "_tooltip"))
                            {
                                s = s.Replace("\r\n", "<br/>");
                                text += s;
                            } else
                            {
                                text += "&nbsp;";
                            }

                        } else
                        {
                            text += "&nbsp;";
                        }

                        text += "</td>" +
                                "</tr>";
                    }
                    else
                    {
                        Debug.Log("Can't find script Flat Element Info attached to " + go.name + "!");

                        text += "???" + "</td>" + "<td>" + "---" + "</td>" + "<td>&nbsp;</td>" + "</tr>";
                    }

                    if (temp == false)
                    {
                        go.SetActive(false);
                    }
                }
            }
        }

        text += "<tr>" +
                    "<td colspan=\"2\" class=\"title\">" + "Gesamtbetrag" + "</td>" +
                    "<td class=\"title\">";
        if (countFlatTypePrice == true)
        {
            text += GetFlatTypePrice().ToString("0,0.##", nfi) + " " + Prices.GetCurrencySymbol();
        }
        else
        {
            text += "--";
        }

        text += "</td>" +
                                        "<td>&nbsp;</td>" +
                                    "</tr>" +
                                 "</table>";

        text = text.Replace("€", "&euro;");
        Debug.Log("SummaryOrderHTML: " + text);
        return text;
    }

    public string GetSummaryHtmlPL()
    {
        // Polish-language variant with fixed widths: the flat table, then separate outside and
        // inside tables, then a total table. In groups 2, 3 and 6 each element label is prefixed
        // with the group label and ' - '. Tooltips are placed under the option name. The finished
        // text then has two literal word replacements applied.
        string key = string.Empty;
        int setNr = activeFlatTypeSet;
        int flatNr = activeFlatType;
        string s = string.Empty;

        string text = "<table width=\"670\" cellpadding=\"3\" cellspacing=\"0\" border=\"1\" style=\"border-spacing: 0; border-collapse: collapse; border: 1px solid #808080;\"><tr><td width=\"26%\" valign=\"top\" style=\"border: 1px solid #808080\"><b>Dom</b></td><td width=\"59%\" valign=\"top\" style=\"border: 1px solid #808080\">";

        System.Globalization.NumberFormatInfo nfi = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone();
        nfi.NumberGroupSeparator = ".";
        nfi.NumberDecimalSeparator = ",";

        key = "flatTypes_s" + setNr + "f" + flatNr;
        text += Texts.Get(key) + "</td><td width=\"15%\" valign=\"top\" style=\"border: 1px solid #808080\">";
        if (countFlatTypePrice == true)
        {
            text += Prices.GetFormatedString(key);
        }
        else
        {
            text += "---";
        }

        text += "</td></tr></table><br/>";

        text += "<b>" + "Wybór materiałów zgodnie z Konfiguratorem" + "</b><br/><br/>";

        if (scr_FI.GetEditGroupsCount() != 0)
        {
            text += "<table width=\"670\" cellpadding=\"3\" cellspacing=\"0\" border=\"1\" style=\"border-spacing: 0; border-collapse: collapse; border: 1px solid #808080;\"><tr><td width=\"100%\" valign=\"top\" colspan=\"3\" style=\"border: 1px solid #808080\"><b>Dom na zewnątrz:</b></td></tr>";

            FlatElementInfo scr_FEI;
            GameObject go;
            bool temp;
            for (int i = 0; i < scr_FI.GetEditGroupsCount(); i++)
            {
                for (int j = 0; j < scr_FI.GetEditElementsCount(i); j++)
                {
                    if (i != 2 && i != 3 && i != 6)
                    {
                        key = "flatTypes_s" + setNr + "f" + flatNr + "_g" + i + "_e" + j;
                        text += "<tr>" + "<td width=\"26%\" valign=\"top\" style=\"border: 1px solid #808080\">" + Texts.Get(key) + "</td>" + "<td width=\"59%\" valign=\"top\" style=\"border: 1px solid #808080\">";
                    }
                    else
                    {
                        if (i == 2 && j == 0)
                        {
                            // The outside table is closed here and the inside table opened, so
                            // rows of groups 2, 3 and 6 follow inside it.
                            text += "</table><br/><table width=\"670\" cellpadding=\"3\" cellspacing=\"0\" border=\"1\" style=\"border-spacing: 0; border-collapse: collapse; border: 1px solid #808080;\"><tr><td width=\"100%\" valign=\"top\" colspan=\"3\" style=\"border: 1px solid #808080\"><b>Dom wewnątrz:</b></td></tr><tr><td width=\"26%\" valign=\"top\" style=\"border: 1px solid #808080\">";

                            key = "flatTypes_s" + setNr + "f" + flatNr + "_g" + i;
                            text += Texts.Get(key) + " - ";
                        }
                        else if (i == 2 || i == 3 || i == 6)
                        {
                            text += "<tr><td width=\"26%\" valign=\"top\" style=\"border: 1px solid #808080\">";

                            key = "flatTypes_s" + setNr + "f" + flatNr + "_g" + i;
                            text += Texts.Get(key) + " - ";
                        }
                        else
                        {
                            text += "<tr><td width=\"26%\" valign=\"top\" style=\"border: 1px solid #808080\">";
                        }

                        key = "flatTypes_s" + setNr + "f" + flatNr + "_g" + i + "_e" + j;
                        text += Texts.Get(key) + "</td><td width=\"59%\" valign=\"top\" style=\"border: 1px solid #808080\">";
                    }

                    go = scr_FI.GetEditElement(i, j);

                    temp = go.activeInHierarchy;
                    if (temp == false)
                    {
                        go.SetActive(true);
                    }
                    scr_FEI = go.GetComponentInChildren<FlatElementInfo>();

                    if (scr_FEI != null)
                    {
                        if (scr_FEI.useColorOptions)
                        {
                            key = "colorOptions_";
                            key += "s" + scr_FEI.activeColorOptionSet;
                            key += "o" + scr_FEI.activeColorOption;
                        }
                        else if (scr_FEI.useDyeOptions)
                        {
                            key = "dyeOptions_";
                            key += "s" + scr_FEI.activeDyeOptionSet;
                            key += "o" + scr_FEI.activeDyeOption;
                        }
                        else
                        {
                            Debug.LogError("Not supported edit element type in " + scr_FEI.gameObject.name + "!");
                        }

                        text += Texts.Get(key);

                        if (scrGUIB.showTooltips == true)
                        {
                            s = Texts.Get(key + "_tooltip");
                            if (Texts.Has(key + "_tooltip"))
                            {
                                s = s.Replace("\r\n", "<br/>");
                                text += "<br/><br/>" + s;
                            }
                        }

                        text += "</td><td width=\"15%\" valign=\"top\" style=\"border: 1px solid #808080\">";
                        if (countFlatTypePrice == true)
                        {
                            text += Prices.GetString(key);
                        }
                        else
                        {
                            text += "---";
                        }

                        text += "</td>" +
                                "</tr>";
                    }
                    else
                    {
                        Debug.Log("Can't find script Flat Element Info attached to " + go.name + "!");

                        text += "???" + "</td>" + "<td width=\"15%\" valign=\"top\" style=\"border: 1px solid #808080\">---</td></tr>";
                    }

                    if (temp == false)
                    {
                        go.SetActive(false);
                    }
                }
            }
        }

        text += "</table><br/><table width=\"670\" cellpadding=\"3\" cellspacing=\"0\" border=\"1\" style=\"border-spacing: 0; border-collapse: collapse; border: 1px solid #808080;\"><tr><td width=\"85%\" valign=\"top\" style=\"border: 1px solid #808080\"><b>Całkowita cena</b></td><td width=\"15%\" valign=\"top\" style=\"border: 1px solid #808080\">";
        if (countFlatTypePrice == true)
        {
            text += GetFlatTypePrice().ToString("0,0.##", nfi) + " " + Prices.GetCurrencySymbol();
        }
        else
        {
            text += "--";
        }

        text += "</td></tr></table></body></html>";

        text = text.Replace("\r\n", "<br/>");
        text = text.Replace("Kuchnia", "Kuchnia, Kuchnia 1");
        text = text.Replace("Korytarz", "Korytarz 1, Korytarz parter");
        Debug.Log("SummaryHtmlPL: " + text);
        return text;
    }

    // plain text summary (to get carets use '\r\n' instead of '\n' else '^' will appear instead of carets)
    public string GetSummaryString()
    {
        // Plain-text summary built with \r\n line ends. Price lines appear only when price
        // counting is on. In groups 2, 3 and 6 every element line starts with its group label.
        string key = string.Empty;
        int setNr = activeFlatTypeSet;
        int flatNr = activeFlatType;
        string text = "Dom: ";

        System.Globalization.NumberFormatInfo nfi = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone();
        nfi.NumberGroupSeparator = ".";
        nfi.NumberDecimalSeparator = ",";

        key = "flatTypes_s" + setNr + "f" + flatNr;
        text += Texts.Get(key) + "\r\n";
        if (countFlatTypePrice == true)
        {
            text += "Cena: " + Prices.GetFormatedString(key) + "\r\n";
        }

        text += "\r\n" + "1. Dom na zewnątrz" + "\r\n\r\n";

        if (scr_FI.GetEditGroupsCount() != 0)
        {
            FlatElementInfo scr_FEI;
            GameObject go;
            bool temp;
            for (int i = 0; i < scr_FI.GetEditGroupsCount(); i++)
            {
                for (int j = 0; j < scr_FI.GetEditElementsCount(i); j++)
                {
                    if (i != 2 && i != 3 && i != 6)
                    {
                        key = "flatTypes_s" + setNr + "f" + flatNr + "_g" + i + "_e" + j;
                        text += Texts.Get(key) + ": ";
                    }
                    else
                    {
                        if (i == 2 && j == 0)
                        {
                            text += "\r\n" + "2. Dom wewnątrz" + "\r\n\r\n";
                        }

                        key = "flatTypes_s" + setNr + "f" + flatNr + "_g" + i;
                        text += Texts.Get(key) + " - ";

                        key = "flatTypes_s" + setNr + "f" + flatNr + "_g" + i + "_e" + j;
                        text += Texts.Get(key) + ": ";
                    }

                    go = scr_FI.GetEditElement(i, j);

                    temp = go.activeInHierarchy;
                    if (temp == false)
                    {
                        go.SetActive(true);
                    }
                    scr_FEI = go.GetComponentInChildren<FlatElementInfo>();

                    if (scr_FEI != null)
                    {
                        if (scr_FEI.useColorOptions)
                        {
                            key = "colorOptions_";
                            key += "s" + scr_FEI.activeColorOptionSet;
                            key += "o" + scr_FEI.activeColorOption;
                        }
                        else if (scr_FEI.useDyeOptions)
                        {
                            key = "dyeOptions_";
                            key += "s" + scr_FEI.activeDyeOptionSet;
                            key += "o" + scr_FEI.activeDyeOption;
                        }
                        else
                        {
                            Debug.LogError("Not supported edit element type in " + scr_FEI.gameObject.name + "!");
                        }
                        text += Texts.Get(key) + "\r\n";
                        if (countFlatTypePrice == true)
                        {
                            text += "Cena: " + Prices.GetString(key) + "\r\n\r\n";
                        }
                    }
                    else
                    {
                        Debug.Log("Can't find script Flat Element Info attached to " + go.name + "!");

                        text += "???" + ": " + "---" + "\r\n";
                    }

                    if (temp == false)
                    {
                        go.SetActive(false);
                    }
                }
            }
        }

        if (countFlatTypePrice == true)
        {
            text += "\r\nCałkowita cena: ";
            text += GetFlatTypePrice().ToString("0,0.##", nfi) + " " + Prices.GetCurrencySymbol() + "\r\n";
        }

        text = text.Replace("€", "&euro;");
        Debug.Log("SummaryString: " + text);
        return text;
    }
    #endregion

    #region Get Flat info
    /*
    * Function return number of current displayed flat.
    */
    public string GetHouseNumber()
    {
        // Returns the text between the first and second underscore of the active flat's object
        // name. Example: House_120_A gives 120.
        GameObject flat = FlatDB.GetFlat(GetActiveFlatTypeSetNr(), GetActiveFlatTypeNr());
        int indexStart = flat.name.IndexOf("_", 0) + 1;
        int indexEnd = flat.name.IndexOf("_", indexStart);
        return flat.name.Substring(indexStart, indexEnd - indexStart);
    }

    public FlatInfo GetActiveFlatScript()
    {
        return scr_FI;
    }
    #endregion

    public bool FlatEditMode
    {
        // True unless garden mode is active.
        get { return editMode == EditMode.Flat; }
    }

    /*
     *  Gardens and Furnishings edit functions:
     */

    /*
     * Save roof object/scrap names to variables to find those game objects later
     * on Flat NoLM instance and disable/enable them with correct timing
     */
    private void SaveRoofObjectNamesForFlatNoLM(string[] goNames, string[] scrapNames)
    {
        // Joins the roof object names and their scrap names into one array, object names first.
        // Example: [a, b] and [c] give [a, b, c], so index 0 is always the first object name.
        flatNoLm_roofObjectNames = new string[goNames.Length + scrapNames.Length];

        for (int i = 0; i < flatNoLm_roofObjectNames.Length; i++)
        {
            if (i < goNames.Length)
            {
                flatNoLm_roofObjectNames[i] = goNames[i];
            } else
            {
                flatNoLm_roofObjectNames[i] = scrapNames[i - goNames.Length];
            }
        }
    }

    /*
     * Find Roof objects on Flat NoLM instance.
     * Called during Garden Edit Mode enable function.
     */
    private void FindRoofObjectsInFlatNoLM()
    {
        // Resolves each stored name to an object inside the garden-mode copy; a name not found
        // leaves a null slot and logs an error.
        if (flatNoLm != null && flatNoLm_roofObjectNames != null && flatNoLm_roofObjectNames.Length > 0)
        {
            flatNoLm_roofObjects = new GameObject[flatNoLm_roofObjectNames.Length];

            for(int i = 0; i < flatNoLm_roofObjectNames.Length; i++)
            {
                flatNoLm_roofObjects[i] = MyFuncs.FindChildInHierarchy(flatNoLm, flatNoLm_roofObjectNames[i]);

                if(flatNoLm_roofObjects[i] == null)
                {
                    Debug.LogError("Can't find game object named " + flatNoLm_roofObjectNames[i] + " in children of " + flatNoLm.name);
                }
            }
        }
    }

    /*
     * Called only in Garden Edit Mode to find if Flat NoLM instance has it's roof visible.
     * For Flat Edit Mode checking Roof visibility use FlatInfo.IsRoofVisible() function.
     */
    public bool IsFlatNoLmRoofVisible()
    {
        if (flatNoLm != null && flatNoLm_roofObjects != null && flatNoLm_roofObjects.Length > 0)
        {
            // Because first .NoLM roof object is always the roof itself
            return flatNoLm_roofObjects[0].activeInHierarchy;
        }

        return false;
    }

    /*
     * Called only in Garden Edit Mode to enable/disable Flat NoLM instance roof.
     * For Flat Edit Mode enable/disable roof with FlatInfo.HideRoof() function.
     */
    public void EnableFlatNoLmRoof(bool enable)
    {
        // Compares against element 0 only and then sets every roof object together. It needs the
        // objects found by FindRoofObjectsInFlatNoLM, so it works only while garden mode is
        // active.
        if (enable != flatNoLm_roofObjects[0].activeInHierarchy)
        {
            foreach (GameObject go in flatNoLm_roofObjects)
            {
                go.SetActive(enable);
            }
        }
    }

    /*
     * Called when Garden Edit Mode is meant to be started (called from GUI script)
     */
    public void OnGardenEditMode()
    {
        // Enters garden mode: saves and clears scene lightmaps, forces orbit view, shows
        // surroundings and first floor, stops cars, and hides the real flat behind a fully active,
        // lightmap-free copy. The copy's colliders move to the Default layer, so they no longer
        // count as customizable hits. The fence parent is shown for editing until OnFlatEditMode.
        if (editMode == EditMode.Garden)
        {
            return;
        }
        editMode = EditMode.Garden;

        lmData = LightmapSettings.lightmaps;
        LightmapSettings.lightmaps = null;

        // Level 1 settings are applied again after the lightmaps change; level 2 is left as it is.
        if (GetQualityLevel() == 1)
        {
            ApplyQualityLevel(1);
        }

        if (scrMCB.GetViewModeNr() != 0)
        {
            SetCameraDeffaultViewMode();
        }

        if (scr_FI.AreSurroundingsAvailable)
        {
            if (scr_FI.AreSurroundingsEnabled == false)
            {
                scr_FI.AreSurroundingsEnabled = true;
            }

            scr_FI.HideSurroundings(false);
        }

        if (scr_FI.IsFirstFloorAvailable)
        {
            if (scr_FI.FirstFloorEnabled == false)
            {
                scr_FI.FirstFloorEnabled = true;
            }

            scr_FI.HideFirstFloor(false);
        }

        if (CarsController.Get != null)
        {
            CarsController.Get.SetCarsActive(false);
        }

        //Ininitializing of Flat NoLM with all enabled game objects
        flatNoLm = (GameObject)Instantiate(activeFlat);     //Instantiating flat with no lightmapping that is with any house or roof raised.
        activeFlat.SetActive(false);                        //Deactivating currently raised flat

        // GetComponentsInChildren(true) includes inactive children, so hidden parts such as a
        // lowered roof become visible in the copy.
        Transform[] temp = flatNoLm.GetComponentsInChildren<Transform>(true);   //Make sure all children are enabled
        foreach (Transform childTr in temp)
        {
            childTr.gameObject.SetActive(true);
        }

        Transform t = null;
        for (int i = 0; i < scr_FI.GetObjectsToDeleteCount(); i++)
        {
            // Names are looked up with Transform.Find relative to the copy's root, so they may be
            // child names or slash-separated paths.
            t = flatNoLm.transform.Find(scr_FI.GetObjectToDeleteName(i));
            if (t != null)
            {
                // DestroyImmediate removes the objects at once, so the collider and renderer
                // searches below no longer see them, whereas Destroy would wait until the end of
                // the frame.
                DestroyImmediate(t.gameObject);
            }
        }

        //Remove colliders from objects in flatNoLm:
        Collider[] cList = flatNoLm.GetComponentsInChildren<Collider>();
        foreach (Collider childColl in cList)
        {
            // The colliders remain, so the copy still blocks raycasts, but on Default it sets none
            // of the hit flags.
            childColl.gameObject.layer = LayerMask.NameToLayer("Default");
        }

        //Remove lightmapping from objects in flatNoLm:
        Renderer[] rList = flatNoLm.GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in rList)
        {
            // Index -1 means no lightmap; shadows are turned on so the copy is lit only by
            // realtime lighting.
            rend.lightmapIndex = -1;
            rend.realtimeLightmapIndex = -1;
            rend.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
            rend.receiveShadows = true;
        }

        FindRoofObjectsInFlatNoLM();

        // The gizmo's fence uses the flat's own post and base materials while in garden mode.
        scr_AG.SetFenceMaterials(scr_FI.GetPostMaterial(), scr_FI.GetBaseMaterial());
        scr_AG.SetFenceParentActive(true);
    }

    /*
    * Called after going out from Garden Edit Mode (called from GUI script)
    */
    public void OnFlatEditMode()
    {
        // Leaves garden mode: ends an active daytime change, restores lightmaps, destroys the
        // copy, and writes the garden result into FlatInfo. Added objects or a changed fence make
        // the garden custom; otherwise it returns to default. A changed fence is copied from the
        // gizmo. The real flat and the cars then come back, and the camera returns to orbit view.
        if(editMode == EditMode.Flat)
        {
            return;
        }

        //Disable daytime
        DaytimeController daytimeController = DaytimeController.Get;

        if (daytimeController != null)
        {
            if (daytimeController.IsDaytimeActive)
            {
                daytimeController.OnChangeDaytimeEnd();
            }
        }

        editMode = EditMode.Flat;

        // The lightmaps saved on entry are put back before the copy is destroyed and the real flat
        // shown again.
        LightmapSettings.lightmaps = lmData;
        lmData = null;

        if (GetQualityLevel() == 1)
        {
            Get.ApplyQualityLevel(1);
        }

        // The copy is removed at once so it never renders in the same frame as the real flat.
        DestroyImmediate(flatNoLm);
        flatNoLm = null;

        // The garden counts as custom when the garden editor added objects or the fence was
        // edited, and a custom fence also switches the garden to custom.
        if (GardenEditor.GetInstance().ObjectAdded ||
            scr_AG.FenceChanged)   //Wenn objects getan wurden
        {
            if (scr_FI.IsDefaultGardenEnabled == true)
            {
                scr_FI.SetCustomGarden();
            }
        }
        else                                            //Wenn keine objects getan wurden
        {
            if (scr_FI.IsDefaultGardenEnabled == false)
            {
                scr_FI.SetDefaultGarden();
            }
        }

        if(scr_AG.FenceChanged)
        {
            scr_FI.SetCustomFence(scr_AG.GetFencePosts(), scr_AG.GetFenceBasis(), scr_AG.GetGates());
        } else
        {
            if(scr_FI.IsDefaultFenceEnabled == false)
            {
                scr_FI.SetDefaultFence();
            }
        }

        // The fence parent is hidden again in flat mode; the fence handed to FlatInfo keeps the
        // flat's own fence.
        scr_AG.SetFenceParentActive(false);

        activeFlat.SetActive(true);     //Aktivieren den Haus zurueck

        if (CarsController.Get != null)
        {
            CarsController.Get.SetCarsActive(true);
        }

        if (scrMCB.GetViewModeNr() != 0)
        {
            SetCameraDeffaultViewMode();
        }
    }

    /// <summary>
    /// Clears texts and reloads build scene 0 on its own. That destroys this controller, and the
    /// new one's Awake sets the instance again.
    /// </summary>
    public void Restart()
    {
        Texts.Reset();
        SceneManager.LoadSceneAsync(0, LoadSceneMode.Single);
    }
}
