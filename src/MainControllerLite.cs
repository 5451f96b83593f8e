/*
 * Runs a scene as a single shared controller. At start it loads texts and startup data from the
 * application folder, or from a path decoded from a streaming-assets file when online. It then
 * loads the chosen flat, either the one passed from a previous run through PlayerPrefs or one
 * picked later through OnFlatPicked. Each frame it raycasts under the pointer to highlight
 * customizable elements and, on click, selects one and opens its edit panel, pausing the camera
 * and picking until DismissFlatHitObject. Restart reloads the first scene with a new flat, and
 * garbage collection is spread over several frames after heavy steps.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// This is the main controller.
/// </summary>
public class MainControllerLite : MonoBehaviour
{
    [Serializable]
    public enum DataSource
    {
        Local,
        Server
    }
    public enum SceneLocation
    {
        Bundle,
        Build
    }

    public SceneLocation sceneLocation;
    [SerializeField]
    private DataSource dataSource;
    public Camera mainCamera;
    public string startupINI;
    public string startupTexts;
    public int startingDaytime;
    public MainCameraLite.ViewMode startingViewMode = MainCameraLite.ViewMode.FPP;

    /// <summary>
    /// Set by the first Awake and cleared in OnDestroy only by that same component.
    /// </summary>
    private static MainControllerLite instance;

    /// <summary>
    /// -1 means no flat is chosen. Awake may fill this in from the "StartingFlat" key that
    /// Restart(int) writes.
    /// </summary>
    private int pickedFlatNr = -1;

    private string dataPath = string.Empty;

    private bool flatHitEnabled;
    private Ray ray;
    private RaycastHit hit;
    private bool flatHit;
    private GameObject flatHitObject;
    private FlatElement highlightedElem;
    private FlatElement scr_FE;
    /// <summary>
    /// Stays -1 until Awake. NameToLayer also returns -1 when the layer does not exist, and no
    /// object's layer can then match.
    /// </summary>
    private int customizableFlatLayer = -1;

    /// <summary>
    /// Number of remaining frames on which Update calls GC.Collect.
    /// </summary>
    private int garbageCounter;

    public bool IsOnline
    {
        get
        {
            return dataSource == DataSource.Server;
        }
    }
    public static MainControllerLite Get
    {
        get
        {
            return instance;
        }
    }
    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    void Awake() {
        // Switches to full screen at the main display's native resolution.
        Screen.SetResolution(Display.main.systemWidth, Display.main.systemHeight, true);
        if (instance == null) {
            instance = this;
        } else {
            Debug.LogWarning("Component 'MainControllerLite' is duplicated!");
            // Destroy(this) removes only this component, not its GameObject.
            Destroy(this);
        }
        customizableFlatLayer = LayerMask.NameToLayer("Customizable");
        // The key is read and deleted, so only the load right after a Restart sees it. The flat
        // selection is hidden because the flat is already chosen.
        if (PlayerPrefs.HasKey("StartingFlat")) {
            pickedFlatNr = PlayerPrefs.GetInt("StartingFlat");
            PlayerPrefs.DeleteKey("StartingFlat");
            ForceGarbageCollect();
            CanvasController.Get.HideFlatSelection();
        }
    }
    /// <summary>
    /// Start is called on the frame when a script is enabled just before
    /// any of the Update methods is called the first time.
    /// </summary>
    IEnumerator Start() {
        if(IsOnline) {
            dataPath = DecodeDataPath();
        } else {
            dataPath = Application.dataPath;
        }
        // Startup texts and startup data are each awaited before a flat carried over from a
        // restart is picked.
        yield return StartCoroutine(TextsController.Get.LoadTexts(dataPath + "/XMLs/" + startupTexts)); // first read default startup texts
        yield return StartCoroutine(FlatDatabase.Get.LoadStartUpData(dataPath + "/XMLs/" + startupINI));
        ForceGarbageCollect();
        if(pickedFlatNr >= 0) {
            CanvasController.Get.OnFlatPicked(pickedFlatNr);
            OnFlatPicked(pickedFlatNr);
        }
    }
    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    void Update() {
        // Picking is off until LoadPickedFlat finishes and while a selected element's panel is
        // open.
        if(flatHitEnabled) {
            CheckRaycastHit();
            CheckMouseInput();
        }
        // Ctrl+Alt+Shift+H, all on the left or all on the right, toggles the whole canvas.
        if((Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.LeftShift)) ||
            (Input.GetKey(KeyCode.RightControl) && Input.GetKey(KeyCode.RightAlt) && Input.GetKey(KeyCode.RightShift))) {
            if(Input.GetKeyDown(KeyCode.H)) {
                CanvasController.Get.gameObject.SetActive(!CanvasController.Get.gameObject.activeInHierarchy);
            }
        }
        if(Input.GetKeyDown(KeyCode.Escape)) {
            Quit();
        }
        CollectGarbage();
    }
    /// <summary>
    /// This function is called when the MonoBehaviour will be destroyed.
    /// </summary>
    void OnDestroy() {
        if (instance == this) {
            instance = null;
        }
    }

    /// <summary>
    /// Reads the first line of the "ini" file in streaming assets and Base64-decodes it as UTF-8.
    /// An empty file gives an empty path, so data is then read from "/XMLs/...". Text that is not
    /// valid Base64 throws a FormatException.
    /// </summary>
    private string DecodeDataPath() {
        string path = Application.streamingAssetsPath + "/ini";
        StreamReader sR = new StreamReader(path);
        string data = sR.ReadLine();
        sR.Close();
        if(data == null) {
            return string.Empty;
        }
        return Encoding.UTF8.GetString(Convert.FromBase64String(data));
    }

    public void OnFlatPicked(int nr) {
        pickedFlatNr = nr;
        if(FlatDatabase.Get.StartUpDataReady) {
            StartCoroutine(LoadPickedFlat());
        } else {
            StartCoroutine(WaitForStartUpData());
        }
    }
    /// <summary>
    /// Waits for the start up data.
    /// </summary>
    IEnumerator WaitForStartUpData() {
        // The do-while always waits at least 0.1 s, then polls every 0.1 s until the startup data
        // is ready.
        do {
            yield return new WaitForSeconds(0.1f);
        } while(!FlatDatabase.Get.StartUpDataReady);
        StartCoroutine(LoadPickedFlat());
    }
    /// <summary>
    /// Loads the picked flat.
    /// </summary>
    IEnumerator LoadPickedFlat() {
        // These steps run in order: the flat's language texts, its data (from bundles when
        // sceneLocation is Bundle), then daytime settings. Only after that are the camera,
        // daytime, sounds, UI and picking switched on, and flat 0, 0 made active.
        yield return StartCoroutine(TextsController.Get.LoadTexts(dataPath + "/XMLs/" + FlatDatabase.Get.GetLangFileName(pickedFlatNr, 0)));
        yield return StartCoroutine(FlatDatabase.Get.LoadFlatsData(pickedFlatNr, dataPath, sceneLocation == SceneLocation.Bundle));
        ForceGarbageCollect();
        yield return StartCoroutine(ViewController.Get.LoadDaytimesData(dataPath + "/XMLs/" + FlatDatabase.Get.GetSettingsFileName(pickedFlatNr)));
        ForceGarbageCollect();
        StartDefaultViewMode();
        ViewController.Get.SetDaytime(startingDaytime);
        if(AmbientSounds.Get != null) {
            AmbientSounds.Get.Play(true);
        }
        CanvasController.Get.OnFlatReady();
        MainCameraLite.Get.CameraEnabled = true;
        EnableFlatHit(true);
        FlatDatabase.Get.SetFlatActive(0, 0, true);
    }
    /// <summary>
    /// Starts the default view mode.
    /// </summary>
    void StartDefaultViewMode() {
        // Any other view mode leaves the camera mode unstarted.
        switch(startingViewMode) {
            case MainCameraLite.ViewMode.Orbit:
                MainCameraLite.Get.OrbitViewMode_Start(FlatDatabase.Get.GetFlatsOrbitPoint(0, 0));
                break;
            case MainCameraLite.ViewMode.FPP:
                GameObject walkPoint = FlatDatabase.Get.GetFlatsFppStartPoint(0, 0);
                MainCameraLite.Get.FppViewMode_Start(walkPoint.transform.position, walkPoint.transform.rotation);
                break;
            case MainCameraLite.ViewMode.Animation:
                MainCameraLite.Get.AnimationViewMode_Start(FlatDatabase.Get.GetFlatsAnimationParent(0, 0));
                break;
            default:
                break;
        }
    }
    public void EnableFlatHit(bool enable) {
        flatHitEnabled = enable;
    }
    
    /// <summary>
    /// Checks the raycast hit.
    /// </summary>
    void CheckRaycastHit() {
        // Anything under a UI element counts as no hit. Otherwise the ray reaches 300 units, and
        // only colliders on the Customizable layer count. The hit is kept for CheckMouseInput and
        // HighlightEditElement in the same frame.
        if(!EventSystem.current.IsPointerOverGameObject()) {
            ray = mainCamera.ScreenPointToRay(Input.mousePosition);
            if(Physics.Raycast(ray, out hit, 300)) {
                if(hit.transform.gameObject.layer == customizableFlatLayer) {
                    flatHit = true;
                } else {
                    flatHit = false;
                }
            } else {
                flatHit = false;
            }
        } else {
            flatHit = false;
        }
    }
    void CheckMouseInput() {
        if(!EventSystem.current.IsPointerOverGameObject()) {
            if(Input.GetButtonDown("Fire1")) {
                if (flatHit) {
                    if (scr_FE != null) {
                        scr_FE.EnableOutlines(false, true);
                    }
                    /// Get clicked object
                    flatHitObject = hit.transform.parent.gameObject;
                    scr_FE = flatHitObject.GetComponent<FlatElement>();

                    if (scr_FE == null) {
                        return;
                    }
                    scr_FE.EnableOutlines(true, true);
                    // The camera and picking stay off until DismissFlatHitObject turns them back
                    // on.
                    MainCameraLite.Get.CameraEnabled = false;
                    EnableFlatHit(false);

                    if (!scr_FE.IsLinked) {
                        Vector2 pickedElem = FindPickedEditElementGroupAndNumber();
                        // The label key is built from the group and element indices, so group 2,
                        // element 5 gives "flatTypes_s0f0_g2_e5". A failed lookup gives
                        // "flatTypes_s0f0_g-1_e-1".
                        CanvasController.Get.SetEditOptionsPanel(scr_FE, TextsController.Get.GetText("flatTypes_s0f0_g" + (int)pickedElem.x + "_e" + (int)pickedElem.y));
                        CanvasController.Get.EnableEditOptionsPanel(true);
                    } else {
                        Vector2 pickedElem = FindEditElementGroupAndNumber(scr_FE);
                        Vector2 link = FindEditElementGroupAndNumber(scr_FE.LinkedElement);
                        // The picked element's text goes first when it is the main element;
                        // otherwise the linked element's text goes first.
                        if (scr_FE.IsMainElement) {
                            CanvasController.Get.SetLinkedEditOptionsPanel(scr_FE, TextsController.Get.GetText("flatTypes_s0f0_g" + (int)pickedElem.x + "_e" + (int)pickedElem.y),
                                                                                    TextsController.Get.GetText("flatTypes_s0f0_g" + (int)link.x + "_e" + (int)link.y), true);
                        } else {
                            CanvasController.Get.SetLinkedEditOptionsPanel(scr_FE, TextsController.Get.GetText("flatTypes_s0f0_g" + (int)link.x + "_e" + (int)link.y),
                                                                                    TextsController.Get.GetText("flatTypes_s0f0_g" + (int)pickedElem.x + "_e" + (int)pickedElem.y), true);
                        }
                        CanvasController.Get.EnableLinkedEditOptionsPanel(true);
                    }
                }
            } else if (Input.GetButtonUp("Fire1")) {
                if(!flatHit && scr_FE != null) {
                    DismissFlatHitObject();
                }
            } else {
                // Frames without a press or release of Fire1 only update the hover highlight.
                HighlightEditElement();
            }
        } else {
            HighlightEditElement();
        }
    }
    /// <summary>
    /// Highlights the edit element under the point of pointer.
    /// </summary>
    void HighlightEditElement() {
        if(flatHit) {
            if ((scr_FE == null)
                   || (scr_FE.gameObject != hit.transform.parent.gameObject)) {
                if (highlightedElem == null) {
                    highlightedElem = hit.transform.parent.GetComponent<FlatElement>();
                    if (highlightedElem != null) {
                        highlightedElem.EnableHighlights(true, true);
                    }
                } else if (highlightedElem.gameObject != hit.transform.parent.gameObject) {
                    highlightedElem.EnableHighlights(false, true);
                    highlightedElem = hit.transform.parent.GetComponent<FlatElement>();
                    if (highlightedElem != null) {
                        highlightedElem.EnableHighlights(true, true);
                    }
                }
            } else {
                if (highlightedElem != null) {
                    if (scr_FE.gameObject != highlightedElem.gameObject) {
                        highlightedElem.EnableHighlights(false, true);
                    }
                    highlightedElem = null;
                }
            }
        } else {
            if (highlightedElem != null) {
                if ((scr_FE == null)
                    || (scr_FE.gameObject != highlightedElem.gameObject)) {
                    highlightedElem.EnableHighlights(false, true);
                }
                highlightedElem = null;
            }
        }
    }
    /// <summary>
    /// Dismisses the picked flat hit object.
    /// </summary>
    public void DismissFlatHitObject() {
        // Requires scr_FE to be set, otherwise this throws.
        scr_FE.EnableOutlines(false, true);
        flatHitObject = null;
        scr_FE = null;
        MainCameraLite.Get.CameraEnabled = true;
        EnableFlatHit(true);
    }
    /// <summary>
    /// Finds the flat prefab game object on the edit element list.
    /// </summary>
    /// <returns>The picked edit element group and number.</returns>
    Vector2 FindPickedEditElementGroupAndNumber() {
        // Searches flat 0, 0 group by group, element by element, and returns the first match as
        // (group, element). A StaticObject is matched through its parent object. If nothing
        // matches, it logs an error and returns (-1, -1).
        FlatController scr_FC = FlatDatabase.Get.GetFlatController(0, 0);
        GameObject prefab = scr_FE.gameObject;
        if(scr_FE.type == FlatElement.Type.StaticObject) {
            prefab = prefab.transform.parent.gameObject;
        }
        for(int i = 0; i < scr_FC.GetEditGroupsCount(); i++) {
            for(int j = 0; j < scr_FC.GetEditElementsCount(i); j++) {
                if(prefab == scr_FC.GetEditElement(i, j)) {
                    return new Vector2(i, j);
                }
            }
        }
        Debug.LogError("Can't find game object '" + prefab.name + "' on the edit elements list!");
        return -Vector2.one;
    }
    /// <summary>
    /// Finds the flat prefab game object on the edit element list.
    /// </summary>
    /// <returns>The edit element group and number.</returns>
    /// <param name="fE">Flat prefab game object.</param>
    Vector2 FindEditElementGroupAndNumber(FlatElement fE) {
        // Same search as FindPickedEditElementGroupAndNumber, but for the given element instead of
        // the selected one.
        FlatController scr_FC = FlatDatabase.Get.GetFlatController(0, 0);
        GameObject prefab = fE.gameObject;
        if(fE.type == FlatElement.Type.StaticObject) {
            prefab = prefab.transform.parent.gameObject;
        }
        for(int i = 0; i < scr_FC.GetEditGroupsCount(); i++) {
            for(int j = 0; j < scr_FC.GetEditElementsCount(i); j++) {
                if(prefab == scr_FC.GetEditElement(i, j)) {
                    return new Vector2(i, j);
                }
            }
        }
        Debug.LogError("Can't find game object '" + prefab.name + "' on the edit elements list!");
        return -Vector2.one;
    }
    /// <summary>
    /// Restart the specified flat.
    /// </summary>
    /// <param name="newFlatNr">New flat nr.</param>
    public void Restart(int newFlatNr) {
        // The stored key is read by Awake in the reloaded scene.
        PlayerPrefs.SetInt("StartingFlat", newFlatNr);
        StartCoroutine(Restart());
    }
    public IEnumerator Restart() {
        // After the scene is hidden, one frame passes before the active scene is unloaded. Texts
        // are reset only after the collection request and a one-second wait, and then build index
        // 0 is loaded.
        CanvasController.Get.HideMainScene();
        yield return null;
        yield return SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
        ForceGarbageCollect();
        yield return new WaitForSeconds(1.0f);
        TextsController.Get.ResetTexts();
        SceneManager.LoadSceneAsync(0);
    }
    /// <summary>
    /// Quits the application.
    /// </summary>
    public void Quit() {
        // Application.Quit has no effect in the Unity editor.
        Application.Quit();
    }

    /// <summary>
    /// Runs one GC.Collect per frame until the counter reaches zero.
    /// </summary>
    void CollectGarbage() {
        if(garbageCounter > 0) {
            GC.Collect();
            garbageCounter--;
        }
    }
    public void ForceGarbageCollect() {
        // Repeated calls reset the counter to 16 rather than adding to it, so collections run on
        // the next 16 frames.
        garbageCounter = 16;
    }
}
