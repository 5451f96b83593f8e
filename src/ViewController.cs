/*
 * Holds the scene's view settings: the quality level, fullscreen switching, and a list of daytime
 * presets. Each preset drives the main light, the camera skybox, the ambient and fog colours, and
 * optionally a set of lightmaps. A caller runs LoadDaytimesData as a coroutine. It downloads an
 * XML file and parses it into two static databases, one for lightmaps and one for daytimes. It
 * then gives each set a skybox, taken either from the inspector array or from that set's asset
 * bundle, which also holds the lightmap textures. Afterwards SetDaytime or RefreshDaytime copy one
 * set's values into the scene, finding the tagged light and camera skybox the first time they are
 * needed.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Globalization;

public class ViewController : MonoBehaviour
{
    private static ViewController instance = null; // static instance of ViewController

    // singleton pattern
    public static ViewController Get {
        get { return instance; }
    }

    /// <summary>
    /// Searched by exact material name when the XML marks lightmaps as unavailable; with lightmaps
    /// on, skyboxes come from the asset bundles instead.
    /// </summary>
    [Space (12)]
    public Material[] skyboxes;

    /// <summary>
    /// Both references stay null until ApplyDaytime first runs, which looks them up by tag and
    /// keeps them for later calls.
    /// </summary>
    private Light mainLight;
    private Skybox skybox;

    /// <summary>
    /// Static structs, so every instance shares them and they outlive a destroyed instance; until
    /// LoadSettings fills them, the availability flags are false and the arrays are null.
    /// </summary>
    private static LightmapsDatabase lmDB;
    private static DaytimesDatabase dtDB;
    
    private QualityLevel qualityLevel = QualityLevel.Normal;
    /// <summary>
    /// Zero until Start records the window size; ApplyFullScreen(false) restores this size.
    /// </summary>
    private Vector2 defaultResolution = Vector2.zero;

    /// <summary>
    /// -1 means no daytime set has been applied yet.
    /// </summary>
    private int activeDaytime = -1;
    /// <summary>
    /// Result buffer of DownloadXML: emptied before each download, the XML text on success, null
    /// after a failed request.
    /// </summary>
    private string downloadedXML = string.Empty;
    
    // initializing graphics manager
    void Awake () {
        if (instance == null) {
            instance = this;
        } else {
            Debug.LogWarning ("Component 'ViewController' is duplicated!");
            // Destroy(this) removes only this component, so the GameObject and its other
            // components stay in the scene.
            Destroy (this);
        }
    }

    /// <summary>
    /// Only the registered instance clears the static reference; a duplicate removed in Awake leaves it.
    /// </summary>
    void OnDestroy () {
        if (instance == this) {
            instance = null;
        }
    }

    void Start () {
        // saving the initial resolution (since it will change to work with fullscreen)
        SaveDefaultResolution ();
    }

    //===== QUALITY LOGIC ===============================================================

    public int Quality {
        // Casting the enum gives 0 for Low and 1 for Normal, the same numbers ApplyQualityLevel
        // switches on.
        get { return (int) qualityLevel; }
    }

    public void SetQualityLevel (QualityLevel newLevel) {
        ApplyQualityLevel ((int)newLevel);
    }

    private void ApplyQualityLevel (int newLevel) {
        // Assigned before the switch, so Quality reports the requested value even when the default
        // branch returns without touching QualitySettings.
        qualityLevel = (QualityLevel)newLevel;
        
        switch (newLevel) {
            case 0:
                // Low maps to the engine's quality index 2 and Normal to index 4; passing true
                // also applies the expensive changes, such as anti-aliasing.
                QualitySettings.SetQualityLevel (2, true);
                break;
            case 1:
                QualitySettings.SetQualityLevel (4, true);
                break;
            default:
                Debug.LogWarning ("Unknow quality level, no changes made!");
                return;
        }
    }

    //===== FULLSCREEN LOGIC ===============================================================

    private void SaveDefaultResolution () {
        defaultResolution = new Vector2 (Screen.width, Screen.height);
    }

    public void ApplyFullScreen (bool apply) {
        // In the editor the call does nothing. In a player, true switches to the monitor's current
        // resolution in fullscreen, and false goes back to the windowed size saved in Start.
        if (!Application.isEditor) {
            if (apply)
                Screen.SetResolution (Screen.currentResolution.width, Screen.currentResolution.height, true);
            else
                Screen.SetResolution ((int)defaultResolution.x, (int)defaultResolution.y, false);
        }
    }

    //===== DAYTIMES LOGIC ===============================================================

    public int ActiveDaytime {
        get { return activeDaytime; }
    }

    public void SetDaytime (int daytimeNr) {
        // Repeating the active index is skipped; RefreshDaytime bypasses this check to reapply the
        // same set.
        if (daytimeNr != activeDaytime) {
            ApplyDaytime (daytimeNr);
        }
    }

    private void ApplyDaytime (int nr) {
        // Nothing happens, not even the update of activeDaytime, until LoadSettings has marked
        // daytimes as available.
        if (AreDaytimesAvailable ()) {
            activeDaytime = nr;

            if (mainLight == null) {
                FindMainLight ();
            }
            if (skybox == null) {
                FindSkybox ();
            }

            // Lightmaps are swapped only when the XML enabled them; the set must already hold its
            // textures from DownloadAndLoadLightmapBundle, otherwise its array entries are still
            // null.
            if (AreLightmapsAvailable ()) {
                LightmapSettings.lightmaps = GetLightmapsSet (nr);
            }

            if (mainLight != null) {
                // The stored rotation is used as Euler angles in degrees, for example (50, -30,
                // 0).
                mainLight.transform.rotation = Quaternion.Euler (GetDaytimeLightRotation (nr));
                mainLight.color = GetDaytimeLightColor (nr);
                mainLight.intensity = GetDaytimeLightIntensity (nr);
                mainLight.shadowStrength = GetDaytimeShadowStrength (nr);
            }
            if (skybox != null) {
                skybox.material = GetDaytimeSkybox (nr);
            }

            // Ambient and fog colours are set even when the light or skybox could not be found.
            // The fog colour only shows when LoadSettings has turned RenderSettings.fog on.
            RenderSettings.ambientLight = GetDaytimeAmbientColor (nr);
            RenderSettings.fogColor = GetDaytimeFogColor (nr);
        }
    }

    private void FindMainLight () {
        // Needs a scene object tagged MainLight; on failure mainLight stays null, and the next
        // ApplyDaytime searches again.
        GameObject mainLightObject = GameObject.FindGameObjectWithTag ("MainLight");

        if (mainLightObject != null) {
            mainLight = mainLightObject.GetComponent <Light>();
            if (mainLight == null) {
                Debug.LogWarning ("Can't get component 'Light' from object '" + mainLightObject.name + "'");
            }
        } else {
            Debug.LogWarning ("Can't find object with tag 'MainLight' in the scene!");
        }
    }

    private void FindSkybox () {
        // The skybox is read from the object tagged MainCamera, so it must carry a Skybox
        // component rather than relying on the render settings skybox.
        GameObject mainCameraObject = GameObject.FindGameObjectWithTag ("MainCamera");

        if (mainCameraObject != null) {
            skybox = mainCameraObject.GetComponent <Skybox>();
            if (skybox == null) {
                Debug.LogWarning ("Can't get component 'Skybox' from object '" + mainCameraObject.name + "'");
            }
        } else {
            Debug.LogWarning ("Can't find object with tag 'MainCamera' in the scene!");
        }
    }

    public void EnableSkybox (bool enable) {
        // Only acts once FindSkybox has cached a component, that is after a daytime has been
        // applied; before that, both branches do nothing.
        if (enable) {
            if (skybox != null) {
                skybox.enabled = true;
            }
        } else {
            if (skybox != null) {
                skybox.enabled = false;
            }
        }
    }

    public void RefreshDaytime () {
        // Reapplies the current index even if it is unchanged, for example after new data has been
        // loaded.
        ApplyDaytime (activeDaytime);
    }

    //===== SKYBOX LOGIC ===============================================================

    private Material GetSkybox (string name) {
        // Linear search that returns the first material whose name matches exactly. It returns
        // null for an empty list or an unknown name, and that null is then stored as the set's
        // skybox.
        if (skyboxes == null || skyboxes.Length == 0) {
            return null;
        } else {
            for (int i = 0; i < skyboxes.Length; i++) {
                if (skyboxes [i].name == name) {
                    return skyboxes [i];
                }
            }

            return null;
        }
    }

    //===== XML LOGIC ===============================================================

    public IEnumerator LoadDaytimesData (string _pathToXML) {
        // Must itself be run with StartCoroutine. It waits for DownloadXML to finish, then parses
        // the result; IsNullOrEmpty covers both the emptied buffer and the null set on a failed
        // request.
        if (_pathToXML != string.Empty) {
            yield return StartCoroutine (DownloadXML (_pathToXML));

            if (!string.IsNullOrEmpty (downloadedXML)) {
                yield return StartCoroutine (LoadSettings (downloadedXML));
            } else {
                Debug.LogError ("ERROR: can't download settings file!");
            }
        } else {
            Debug.LogError ("Language file name is empty!");
        }
    }

    private IEnumerator LoadSettings (string _xml) {
        XmlDocument xmlText = new XmlDocument (); // create new XML file (object)
        // With no resolver, LoadXml does not fetch external DTDs or entities that the file refers
        // to.
        xmlText.XmlResolver = null;
        xmlText.LoadXml (_xml); // load XML file from string
        XmlNode xmlNode = xmlText.DocumentElement;

        if (xmlNode != null && xmlNode.ChildNodes.Count > 0) {
            // The data root must be a direct child of the document's root element; a leading XML
            // declaration is skipped.
            xmlNode = xmlNode.SelectSingleNode ("./DAYTIMES_DATA");

            if (xmlNode != null && xmlNode.ChildNodes.Count > 0) {
                // Stays 0 unless DT_SETS carries DEFFAULT_SET; it sets the starting point of the
                // load order at the end of this method.
                int deffaultSet = 0;

                // LIGHTMAPS DATA
                XmlNode dataNode = xmlNode.SelectSingleNode ("./LIGHTMAPS");

                // Each section is read only when it has children and its AVAILABLE attribute is
                // exactly "TRUE". Any other spelling, such as "true", switches that feature off.
                if (dataNode != null && dataNode.ChildNodes.Count > 0 && dataNode.Attributes ["AVAILABLE"] != null && dataNode.Attributes ["AVAILABLE"].Value == "TRUE") {
                    InitLightmapsAvailability (true);
                    
                    // NUMBER is the count of lightmap textures in every set, and each child of
                    // BUNDLES gives one set, so three BUNDLE children mean three sets.
                    int lightmapsCount = int.Parse (dataNode.SelectSingleNode ("./NUMBER").InnerText);
                    int setsCount = 0;
                    string lightmapsType = dataNode.SelectSingleNode ("./TYPE").InnerText;

                    dataNode = dataNode.SelectSingleNode ("./BUNDLES");

                    setsCount = dataNode.ChildNodes.Count;
                    InitLightmapsData (lightmapsType, setsCount, lightmapsCount);

                    for (int i = 0; i < setsCount; i++) {
                        AddLightmapBundleURL (i, dataNode.ChildNodes[i].InnerText);
                    }
                } else {
                    InitLightmapsAvailability (false);
                }

                // FOG DATA
                dataNode = xmlNode.SelectSingleNode ("./FOG");

                if (dataNode != null && dataNode.ChildNodes.Count > 0 && dataNode.Attributes ["AVAILABLE"] != null && dataNode.Attributes ["AVAILABLE"].Value == "TRUE") {
                    RenderSettings.fog = true;

                    // Distances are parsed with the invariant culture, so the XML must use a dot
                    // as decimal separator, for example 12.5, whatever the machine's locale is.
                    RenderSettings.fogStartDistance = float.Parse (dataNode.SelectSingleNode ("./START_DISTANCE").InnerText, CultureInfo.InvariantCulture);
                    RenderSettings.fogEndDistance = float.Parse (dataNode.SelectSingleNode ("./END_DISTANCE").InnerText, CultureInfo.InvariantCulture);
                } else {
                    RenderSettings.fog = false;
                }

                // DAYTIMES DATA
                dataNode = xmlNode.SelectSingleNode ("./DT_SETS");

                if (dataNode != null && dataNode.ChildNodes.Count > 0 && dataNode.Attributes ["AVAILABLE"] != null && dataNode.Attributes ["AVAILABLE"].Value == "TRUE") {
                    int nameNr = 0;
                    string skyboxName = string.Empty;

                    Vector3 lRotation = Vector3.zero;
                    // A default Color has alpha 0, and only r, g and b are assigned below, so
                    // every stored light, ambient and fog colour keeps alpha 0.
                    Color lColor = new Color();
                    float lIntensity = 0f;
                    float sStrength = 0f;

                    Color aColor = new Color();
                    Color fColor = new Color();

                    InitDaytimesAvailability (true);
                    InitDaytimesData (dataNode.ChildNodes.Count);

                    // Without DEFFAULT_SET the first set, index 0, is the one whose skybox or
                    // bundle is loaded first.
                    if (dataNode.Attributes ["DEFFAULT_SET"] != null) {
                        deffaultSet = int.Parse (dataNode.Attributes ["DEFFAULT_SET"].Value);
                    }
                    
                    // The same locals are reused for every child, but Vector3 and Color are
                    // structs passed by value, so each set stores its own copy.
                    for (int i = 0; i < dataNode.ChildNodes.Count; i++) {
                        XmlNode tempNode = dataNode.ChildNodes [i];

                        nameNr = int.Parse (tempNode.SelectSingleNode ("./NAME_NR").InnerText);
                        skyboxName = tempNode.SelectSingleNode ("./SKYBOX_NAME").InnerText;

                        lRotation.x = float.Parse (tempNode.SelectSingleNode ("./LIGHT_ROTATION/X").InnerText, CultureInfo.InvariantCulture);
                        lRotation.y = float.Parse (tempNode.SelectSingleNode ("./LIGHT_ROTATION/Y").InnerText, CultureInfo.InvariantCulture);
                        lRotation.z = float.Parse (tempNode.SelectSingleNode ("./LIGHT_ROTATION/Z").InnerText, CultureInfo.InvariantCulture);

                        // Colour channels are written as 0–255 in the XML and scaled to Unity's
                        // 0–1 range: 128 becomes 128 / 255 ≈ 0.502.
                        lColor.r = float.Parse (tempNode.SelectSingleNode ("./LIGHT_COLOR/R").InnerText, CultureInfo.InvariantCulture) / 255f;
                        lColor.g = float.Parse (tempNode.SelectSingleNode ("./LIGHT_COLOR/G").InnerText, CultureInfo.InvariantCulture) / 255f;
                        lColor.b = float.Parse (tempNode.SelectSingleNode ("./LIGHT_COLOR/B").InnerText, CultureInfo.InvariantCulture) / 255f;
                        lIntensity = float.Parse (tempNode.SelectSingleNode ("./LIGHT_INTENSITY").InnerText, CultureInfo.InvariantCulture);
                        sStrength = float.Parse (tempNode.SelectSingleNode ("./SHADOW_STRENGTH").InnerText, CultureInfo.InvariantCulture);

                        aColor.r = float.Parse (tempNode.SelectSingleNode ("./AMBIENT_COLOR/R").InnerText, CultureInfo.InvariantCulture) / 255f;
                        aColor.g = float.Parse (tempNode.SelectSingleNode ("./AMBIENT_COLOR/G").InnerText, CultureInfo.InvariantCulture) / 255f;
                        aColor.b = float.Parse (tempNode.SelectSingleNode ("./AMBIENT_COLOR/B").InnerText, CultureInfo.InvariantCulture) / 255f;

                        fColor.r = float.Parse (tempNode.SelectSingleNode ("./FOG_COLOR/R").InnerText, CultureInfo.InvariantCulture) / 255f;
                        fColor.g = float.Parse (tempNode.SelectSingleNode ("./FOG_COLOR/G").InnerText, CultureInfo.InvariantCulture) / 255f;
                        fColor.b = float.Parse (tempNode.SelectSingleNode ("./FOG_COLOR/B").InnerText, CultureInfo.InvariantCulture) / 255f;

                        AddDaytimeSetData (i, nameNr, skyboxName, lRotation, lColor, lIntensity, sStrength, aColor, fColor);
                    }
                } else {
                    InitDaytimesAvailability (false);
                }

                // SKYBOXES LOAD: the default set first, then the others, so any set can be applied.
                for (int i = 0; i < GetDaytimesCount (); i++) {
                    // With deffaultSet 2 and four sets, the order is 2, 3, 0, 1.
                    int setNr = (deffaultSet + i) % GetDaytimesCount ();
                    if (AreLightmapsAvailable ()) {
                        // Bundles are loaded one after another, since each download finishes
                        // before the next set starts.
                        yield return StartCoroutine (DownloadAndLoadLightmapBundle (setNr));
                    } else {
                        AddSkyboxToDaytimeSet (setNr, GetSkybox (GetDaytimeSkyboxName (setNr)));
                    }
                }
            } else {
                Debug.LogError ("XML data file with settings has empty daytimes data!");
            }
        } else {
            Debug.LogError ("XML data file with settings is empty!");
        }
    }

    private IEnumerator DownloadAndLoadLightmapBundle (int setNr) {
        WWW www = null;
        bool isStreamOK = true;
        string bundleName = GetLightmapsBundleURL (setNr);

        try {
            if (Application.isEditor) {
                www = new WWW ("file://" + Application.dataPath + "/Bundles/" + bundleName);
            } else {
                www = new WWW (Application.dataPath + "/Bundles/" + bundleName);
            }
        } catch {
            isStreamOK = false;
        }
        
        if (isStreamOK) {
            // Flagged as downloading before the yield, so other code can tell a pending set from
            // an untouched one while the request runs.
            SetLightmapsSetDownloading (setNr);
            yield return www;

            if (www.error != null) {
                Debug.Log (www.error);
            } else {
                AssetBundle bundle = www.assetBundle;
                AssetBundleRequest[] requests = new AssetBundleRequest[GetLightmapsCount (setNr)];

                for (int i = 0; i < GetLightmapsCount (setNr); i++) {
                    LightmapData lmData = new LightmapData ();

                    if (GetLightmapsMode () == LightmapsMode.NonDirectional) {
                        // Texture names are built from the index: i = 0 loads
                        // "Lightmap-0_comp_light", i = 1 loads "Lightmap-1_comp_light", and so on
                        // up to NUMBER - 1.
                        requests [i] = bundle.LoadAssetAsync ("Lightmap-" + i + "_comp_light", typeof (Texture2D));
                        yield return requests[i];

                        lmData.lightmapColor = (Texture2D)requests [i].asset;
                        lmData.lightmapDir = null;
                    } else if (GetLightmapsMode () == LightmapsMode.CombinedDirectional) { // unsupported yet!
                        Debug.LogError ("Lightmap's Combined Directional mode is unsuported!");
                    } else if (GetLightmapsMode () == LightmapsMode.CombinedDirectional) { // unsupported yet!
                        Debug.LogError ("Lightmap's Separate Directional mode is unsuported!");
                    }

                    // Stored for every index in every mode, so in the other modes the slot holds a
                    // LightmapData with no textures assigned.
                    AddLightmapsToSet (setNr, i, lmData);
                }

                // Marked ready only after all textures of the set are stored, before the skybox is
                // taken from the same bundle.
                SetLightmapsSetReady (setNr);

                // Looks the skybox material up in this set's bundle by the name read from DT_SETS,
                // so the daytime data must already be parsed.
                AddSkyboxToDaytimeSet (setNr, (Material)bundle.LoadAsset (GetDaytimeSkyboxName (setNr), typeof (Material)));
            }
        } else {
            Debug.LogError ("Can't download " + bundleName + " asset bundle!");
        }
    }

    //===== LIGHTMAPS DATABASE ==================================================

    public void InitLightmapsAvailability (bool available) {
        lmDB.areLightmapsAvailable = available;
    }

    public void InitLightmapsData (string lmType, int lmSets, int lmCount) {
        // Matching is exact against three spellings, so "Single" works but "sINGLE" does not. An
        // unmatched type leaves lmMode at its previous value.
        if (lmType == "SINGLE" || lmType == "Single" || lmType == "single") {
            lmDB.lmMode = LightmapsMode.NonDirectional;
        } else if (lmType == "DUAL" || lmType == "Dual" || lmType == "dual") {
            lmDB.lmMode = LightmapsMode.CombinedDirectional; // unsupported yet!
        } else if (lmType == "DIRECTIONAL" || lmType == "Directional" || lmType == "directional") {
            lmDB.lmMode = LightmapsMode.CombinedDirectional; // unsupported yet!
        }

        // Replaces any earlier sets. Every LightmapData slot starts null until AddLightmapsToSet
        // fills it, and the flags start false.
        lmDB.lmData = new LightmapFullData[ lmSets ];
        
        for (int i = 0; i < lmSets; i++) {
            lmDB.lmData[i].bundleURL = string.Empty;
            lmDB.lmData[i].lightmaps = new LightmapData[ lmCount ];

            lmDB.lmData[i].areLightmapsReady = false;
            lmDB.lmData[i].areLightmapsDownloading = false;
        }
    }

    public void AddLightmapBundleURL (int nr, string url) {
        lmDB.lmData[nr].bundleURL = url;
    }

    public void AddLightmapsToSet (int setNr, int nr, LightmapData lmData) {
        lmDB.lmData[setNr].lightmaps[nr] = lmData;
    }

    public void SetLightmapsSetReady (int setNr) {
        lmDB.lmData[setNr].areLightmapsReady = true;
    }

    public void SetLightmapsSetDownloading (int setNr) {
        lmDB.lmData[setNr].areLightmapsDownloading = true;
    }

    public bool AreLightmapsAvailable () {
        return lmDB.areLightmapsAvailable;
    }

    public bool AreLightmapsReady (int setNr) {
        return lmDB.lmData [setNr].areLightmapsReady;
    }

    public bool AreLightmapsDownloading (int setNr) {
        return lmDB.lmData [setNr].areLightmapsDownloading;
    }

    public string GetLightmapsBundleURL (int nr) {
        return lmDB.lmData [nr].bundleURL;
    }

    public int GetLightmapsCount (int nr) {
        // The count is the NUMBER value given to InitLightmapsData, the same for every set.
        return lmDB.lmData [nr].lightmaps.Length;
    }

    public int GetLightmapsSetsCount () {
        // Returns 0 before any XML has been parsed, when the array is still null.
        if (lmDB.lmData != null) {
            return lmDB.lmData.Length;
        } else {
            return 0;
        }
    }

    public LightmapsMode GetLightmapsMode () {
        return lmDB.lmMode;
    }

    public LightmapData[] GetLightmapsSet (int setNr) {
        return lmDB.lmData[setNr].lightmaps;
    }

    //===== DAYTIMES DATABASE ==================================================

    public void InitDaytimesAvailability (bool available) {
        dtDB.areDaytimesAvailable = available;
    }

    public void InitDaytimesData (int dtSets) {
        // Creates a fresh array of default entries; skybox stays null until the load loop in
        // LoadSettings assigns one.
        dtDB.dtData = new DaytimeData[dtSets];
    }

    public void AddDaytimeSetData (int nr, int nNr, string sName, Vector3 lRotation, Color lColor, float lIntensity, float sStrength, Color aColor, Color fColor) {
        dtDB.dtData [nr].daytimeNameNr = nNr;
        dtDB.dtData [nr].skyboxName = sName;
        dtDB.dtData [nr].lightRotation = lRotation;
        dtDB.dtData [nr].lightColor = lColor;
        dtDB.dtData [nr].lightIntensity = lIntensity;
        dtDB.dtData [nr].shadowStrength = sStrength;
        dtDB.dtData [nr].ambientColor = aColor;
        dtDB.dtData [nr].fogColor = fColor;
    }

    public void AddSkyboxToDaytimeSet (int setNr, Material skybox) {
        dtDB.dtData [setNr].skybox = skybox;
    }

    public bool AreDaytimesAvailable () {
        return dtDB.areDaytimesAvailable;
    }

    public int GetDaytimesCount () {
        // Reads the array length directly, so it needs InitDaytimesData to have run first.
        return dtDB.dtData.Length;
    }

    public int GetDaytimeNameNr (int setNr) {
        return dtDB.dtData [setNr].daytimeNameNr;
    }

    public string GetDaytimeSkyboxName (int setNr) {
         return dtDB.dtData [setNr].skyboxName;
    }

    public Material GetDaytimeSkybox (int setNr) {
         return dtDB.dtData [setNr].skybox;
    }

    public Vector3 GetDaytimeLightRotation (int setNr) {
        return dtDB.dtData [setNr].lightRotation;
    }

    public Color GetDaytimeLightColor (int setNr) {
        return dtDB.dtData [setNr].lightColor;
    }

    public float GetDaytimeLightIntensity (int setNr) {
        return dtDB.dtData [setNr].lightIntensity;
    }

    public float GetDaytimeShadowStrength (int setNr) {
        return dtDB.dtData [setNr].shadowStrength;
    }

    public Color GetDaytimeAmbientColor (int setNr) {
        return dtDB.dtData [setNr].ambientColor;
    }

    public Color GetDaytimeFogColor (int setNr) {
        return dtDB.dtData [setNr].fogColor;
    }

    //===== DOWNLOAD XML LOGIC ===============================================================

    private IEnumerator DownloadXML (string path) {
        WWW stream = null;
        bool isStreamOK = true;

        // Cleared at the start so a later reader never sees the text of an earlier download.
        downloadedXML = string.Empty;

        if (MainControllerLite.Get.IsOnline) {
            // A random query value such as ?fakeParam=4821 gives each request a different URL, so
            // a cached copy of the file is not returned.
            path += "?fakeParam=" + Random.Range (0, 10000000);
        }

        try {
            if (MainControllerLite.Get.IsOnline) {
                stream = new WWW (path);
            } else {
                if (Application.isEditor) {
                    stream = new WWW ("file://" + path);
                } else if (Application.platform == RuntimePlatform.WindowsPlayer) {
                    // The Windows player gets three slashes after file:, while the editor adds
                    // two.
                    stream = new WWW ("file:///" + path); // need one slash from here
                } else {
                    stream = new WWW (path);
                }
            }            
        } catch {
            isStreamOK = false;
        }

        if (isStreamOK) {
            yield return stream;

            if (stream.error != null) {
                // Set to null rather than empty after a failed request; LoadDaytimesData treats
                // both as a missing file.
                downloadedXML = null;
                Debug.Log (stream.error);
            } else {
                downloadedXML = stream.text;
            }
        } else {
            Debug.LogError ("Can't download XML file at path:\n" + path);
        }
    }

    public enum QualityLevel {Low, Normal}

    private struct DaytimeData {
        public int daytimeNameNr;
        public string skyboxName;
        public Material skybox;
        
        public Vector3 lightRotation;
        public Color lightColor;
        public float lightIntensity;
        public float shadowStrength;
        
        public Color ambientColor;
        public Color fogColor;
    }

    /// <summary>
    /// A set's position in dtData is the index that SetDaytime and the other getters use;
    /// daytimeNameNr is a separate number read from NAME_NR.
    /// </summary>
    private struct DaytimesDatabase {
        public bool areDaytimesAvailable;
        public DaytimeData[] dtData;
    }

    private struct LightmapFullData {
        public string bundleURL;
        public LightmapData[] lightmaps;

        public bool areLightmapsReady;
        public bool areLightmapsDownloading;
    }

    /// <summary>
    /// lmData holds one entry per BUNDLES child and is indexed by the same set numbers as the
    /// daytime data, since LoadSettings uses one setNr for both.
    /// </summary>
    private struct LightmapsDatabase {
        public bool areLightmapsAvailable;
        public LightmapsMode lmMode;
        public LightmapFullData[] lmData;
    }
}
