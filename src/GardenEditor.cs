/*
 * Lets the user place garden items from a downloadable catalogue under this object, then select,
 * drag, rotate, replace or delete them, and saves or loads them as a text token list. SetMode
 * fills the catalogue list for a mode, an entry picked by OnEntrySelected becomes the selected
 * entry, and LateUpdate spawns a preview that follows the cursor once the entry is downloaded. A
 * left click in Update runs OnClickLMB, which places the preview or, with no preview, changes the
 * selection. Line modes take two clicks, and the flag saying the cursor is over the UI is cleared
 * at the end of every LateUpdate.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GardenEditor : MonoBehaviour {

    /// <summary>
    /// Set in Awake and cleared in OnDestroy only when it still points at this object, so
    /// GetInstance returns null after the editor is destroyed.
    /// </summary>
    static GardenEditor ms_Instance = null;

    public enum Mode {
        Idle,
        SinglePlant,        //umieszczenie pojedynczej rośliny
        PlantLine,          //umieszczenie linii roślin
        SingleObject,       //umieszczenie pojedynczego obiektu
        PathSingle,         //umieszczenie pojedynczej płytki ścieżki
        PathLine,           //umieszczenie linii płytek ścieżki
        ReplaceSelected,    //zastąpienie zaznaczonych obiektów innymi
        _MAX
    };
    public Mode m_iMode;
    /// <summary>
    /// Used only by the line modes: 0 while the start point is being chosen, 1 while the line
    /// preview follows the cursor. SetMode resets it to 0.
    /// </summary>
    int m_iPhase;

    DatabaseManager m_DBM;
    CommonGUI m_CGUI;
    Camera m_Cam;
    MainControllerBehaviour m_MCB;

    /// <summary>
    /// Catalogue entry being placed; null means no preview is spawned. OnCancel clears it, also
    /// after each single placement, so the user must pick an entry again.
    /// </summary>
    DatabaseEntry m_SelectedEntry;

    /// <summary>
    /// Preview instance that follows the cursor; in line modes it also stands as the first item
    /// until the second click.
    /// </summary>
    GameObject m_ActiveSpawn;

    public Texture2D m_Tex_SinglePlant;
    public Texture2D m_Tex_PlantLine;
    public Texture2D m_Tex_SingleObject;
    public Texture2D m_Tex_RotateCW;
    public Texture2D m_Tex_RotateCCW;
    public Texture2D m_Tex_Loading;

    public Material m_SelectionMaterial;

    /// <summary>
    /// Cleared at the end of every LateUpdate, so OnGUI_GardenEditor or the setter must set it
    /// again each frame for clicks and picks to be ignored.
    /// </summary>
    bool m_bCursorOverUI = false;

    /// <summary>
    /// Set true on any placement and set back to false only by Clear when the editor has no
    /// children left.
    /// </summary>
    bool isObjectAdded = false;

    /// <summary>
    /// Object under the cursor, refreshed each LateUpdate in Idle mode and on each click that has
    /// no preview.
    /// </summary>
    GameObject m_HighlightedObject = null;
    /// <summary>
    /// Selected object grabbed for dragging; while set, Update ignores clicks and the GUI reports
    /// the mouse as over the UI.
    /// </summary>
    GameObject m_LockedObject = null;

    /// <summary>
    /// Catalogue entries for the current mode, replaced by SetMode; Idle leaves the previous list
    /// in place.
    /// </summary>
    List<DatabaseEntry> m_Entries = new List<DatabaseEntry>();
    Vector2 m_vListScroll = Vector2.zero;

    /// <summary>
    /// Holds only the Default layer, so the insertion ray ignores items whose collider sits on the
    /// "Garden Customizable" layer.
    /// </summary>
    static int ms_iLayerMask_Insertion;

    // Line
    Vector3 m_vStart = Vector3.zero;
    /// <summary>
    /// Last cursor point on the horizontal plane at the dragged object's height; each frame's drag
    /// offset is measured from it.
    /// </summary>
    Vector3 m_vPrevPoint = Vector3.zero;
    /// <summary>
    /// Distance between items in a line, worked out when the line preview is created and updated by
    /// SetLineStepFactor in PathLine mode.
    /// </summary>
    float m_fLineStep = 1.0f;

    /// <summary>
    /// When false, both clicking and picking are switched off.
    /// </summary>
    bool useInput = true;

    public bool CursorOverUI { set { m_bCursorOverUI = value; } get { return m_bCursorOverUI; } }
    public bool ObjectAdded { get { return isObjectAdded; } }
    public bool UseInput { get { return useInput; } set { useInput = value; } }

    // Temp objects used in preview
    List<GameObject> m_TempObjects = new List<GameObject>();
    /// <summary>
    /// Selected placed items; each one carries a child highlight copy named "!selection".
    /// </summary>
    List<GameObject> m_Selection = new List<GameObject>();

    public static GardenEditor GetInstance()
    {
        return ms_Instance;
    }

    void Awake()
    {
        ms_Instance = this;
    }

	// Use this for initialization
	void Start ()
    {
        m_DBM = DatabaseManager.GetInstance();
        m_CGUI = CommonGUI.GetInstance();
        m_Cam = GameObject.Find("Main Camera").GetComponentInChildren<Camera>();
        m_MCB = GameObject.Find("Main Controller").GetComponent<MainControllerBehaviour>();

        ms_iLayerMask_Insertion = 1 << LayerMask.NameToLayer("Default");
    }

    void OnDestroy()
    {
        if (ms_Instance == this)
        {
            ms_Instance = null;
        }
    }

    /// <summary>
    /// Runs before LateUpdate, so a click that selects an unselected item lets the same frame's
    /// LateUpdate lock it at once and start a drag.
    /// </summary>
    void Update()
    {
        // Makes the selection highlight pulse, with its alpha set to half of the shared pulse
        // value.
        Color cColor = m_SelectionMaterial.GetColor("_TintColor");
        cColor.a = m_CGUI.GetPulseValue() * 0.5f;
        m_SelectionMaterial.SetColor("_TintColor", cColor);

        if (m_LockedObject == null && !m_MCB.FlatEditMode && Input.GetMouseButtonDown(0))
        {
            OnClickLMB();
        }
    }

    float lineStepFactor = 0.0f;
    public float LineStepFactor
    {
        get
        {
            return lineStepFactor;
        }
    }

    /// <summary>
    /// Negative values clamp to 0. In PathLine mode the step is the item's forward size plus the
    /// factor, e.g. 0.5 + 0.2 gives tiles 0.7 apart.
    /// </summary>
    public void SetLineStepFactor(float newValue)
    {
        if (newValue < 0.0f)
        {
            lineStepFactor = 0.0f;
        }
        else
        {
            lineStepFactor = newValue;
        }

        if (m_iMode == Mode.PathLine && m_ActiveSpawn != null)
        {
            m_fLineStep = Utils.GetBoundsSize(m_ActiveSpawn, Vector3.forward) + lineStepFactor;
        }
    }

    /// <summary>
    /// Handles the per-frame work of each mode: dragging in Idle, the cursor-following preview in
    /// the single and line modes, and the one-frame swap in ReplaceSelected.
    /// </summary>
    void LateUpdate()
    {
        switch (m_iMode)
        {
            case Mode.Idle:
                {
                    if (!m_MCB.FlatEditMode)
                    {
                        m_HighlightedObject = PickObject();

                        if (Input.GetMouseButton(0))
                        {
                            // A press on an already selected item, with Left Control not held,
                            // grabs it and records the start point on the horizontal plane through
                            // its height.
                            if (m_LockedObject == null && m_HighlightedObject != null && IsSelected(m_HighlightedObject) && !Input.GetKey(KeyCode.LeftControl))
                            {
                                m_LockedObject = m_HighlightedObject;
                                m_vPrevPoint = Utils.GetPointOnPlaneXZ(m_Cam.ScreenPointToRay(Input.mousePosition), m_LockedObject.transform.position.y);
                            }
                            else if (m_LockedObject != null)
                            {
                                // Every selected item moves by the change in cursor position since
                                // the last frame, e.g. from (1,0,2) to (1.5,0,2) moves them all by
                                // (0.5,0,0).
                                Vector3 vCurPoint = Utils.GetPointOnPlaneXZ(m_Cam.ScreenPointToRay(Input.mousePosition), m_LockedObject.transform.position.y);
                                Vector3 vOffset = vCurPoint - m_vPrevPoint;
                                m_vPrevPoint = vCurPoint;

                                OnOffsetSelection(vOffset);
                            }
                        }
                        else
                        {
                            // Releasing the button ends the drag.
                            m_LockedObject = null;
                        }
                    }
                }
                break;

            case Mode.SingleObject:
            case Mode.SinglePlant:
            case Mode.PathSingle:
                {
                    if (m_SelectedEntry != null && m_SelectedEntry.IsDownloaded())
                    {
                        // The preview is spawned in the first frame after the entry is downloaded
                        // and only moves from the next frame on.
                        if (m_ActiveSpawn == null)
                        {
                            m_ActiveSpawn = SpawnFromEntry(m_SelectedEntry);
                        }
                        else
                        {
                            Vector3 vPos;
                            if (PickInsertionPoint(out vPos))
                            {
                                m_ActiveSpawn.transform.position = vPos;
                            }
                        }
                    }
                }
                break;

            case Mode.PathLine:
            case Mode.PlantLine:
                {
                    if (m_SelectedEntry != null && m_SelectedEntry.IsDownloaded())
                    {
                        if (m_iPhase == 0)
                        {
                            if (m_ActiveSpawn == null)
                            {
                                m_ActiveSpawn = SpawnFromEntry(m_SelectedEntry);

                                // Paths get up to 100 temp tiles spaced by their forward size plus
                                // the factor. Plants get up to 50, spaced by half their horizontal
                                // bounds diagonal, e.g. bounds 2 by 2 gives sqrt(8) / 2 = 1.41.
                                if (m_iMode == Mode.PathLine)
                                {
                                    m_fLineStep = Utils.GetBoundsSize(m_ActiveSpawn, Vector3.forward) + lineStepFactor;
                                    iTemp = 100;
                                }
                                else
                                {
                                    Utils.CalculateBoundsSize(m_ActiveSpawn, "null", out vBounds);
                                    vBounds.y = 0.0f;
                                
                                    m_fLineStep = vBounds.magnitude * 0.5f;
                                    iTemp = 50;
                                }

                                // Inactive copies of the preview are pooled here, and
                                // RefreshObjectLine switches them on as the line grows, so the
                                // line can never hold more than this count.
                                for (int i = 0; i < iTemp; i++)
                                {
                                    GameObject go = Instantiate<GameObject>(m_ActiveSpawn);
                                    go.name = m_ActiveSpawn.name;
                                    go.SetActive(false);
                                    m_TempObjects.Add(go);
                                }
                            }
                            else
                            {
                                if (PickInsertionPoint(out vPos))
                                {
                                    m_ActiveSpawn.transform.position = vPos;
                                }
                            }
                        }
                        else if (m_iPhase == 1)
                        {
                            // In phase 1 the preview stays at the start point and only the pooled
                            // copies follow the cursor.
                            if (PickInsertionPoint(out vPos))
                            {
                                RefreshObjectLine(m_vStart, vPos);
                            }
                        }
                    }
                }
                break;

            case Mode.ReplaceSelected:
                {
                    // Runs once the chosen entry is downloaded. Each selected item gets a new item
                    // at its position, but rotation and scale are not carried over. The originals
                    // are then deleted, the new items selected, and the mode returns to Idle.
                    if (m_SelectedEntry != null && m_SelectedEntry.IsDownloaded())
                    {
                        List<GameObject> outputSelection = new List<GameObject>();

                        for (int i = 0; i < m_Selection.Count; i++)
                        {
                            GameObject go = SpawnFromEntry(m_SelectedEntry);
                            GameObject orig = m_Selection[i];

                            go.transform.parent = transform;
                            go.transform.position = orig.transform.position;
                            AddSelectionCollider(go);

                            outputSelection.Add(go);
                        }
                        OnDeleteSelected();
                        for (int i = 0; i < outputSelection.Count; i++)
                        {
                            AddToSelection(outputSelection[i]);
                        }

                        OnCancel();
                    }
                }
                break;
        }

        m_bCursorOverUI = false;
    }

    /// <summary>
    /// Draws the editor's buttons and the catalogue list, but nothing while the 3D view is not
    /// drawn or a dialog is open.
    /// </summary>
    public void OnGUI_GardenEditor()
    {
        if (GuiBehaviour.Get.Drawing3dView() == false)
            return;
        if (Online.Get().IsDialogMode())
            return;

        // The 150-pixel strip on the left matches the width of the catalogue list. While dragging,
        // the whole screen counts as UI so that other mouse handling stays out of the way.
        if ((Event.current.mousePosition.x <= 150.0f) || (m_LockedObject != null))
        {
            m_MCB.MouseIsOnGui();
            m_bCursorOverUI = true;
        }

        int y = OnGUI_Common();
        // PathSingle and PathLine are left out here, so their entries are offered only through the
        // public list accessors and OnEntrySelected(int).
        switch (m_iMode)
        {
            case Mode.SingleObject:
            case Mode.SinglePlant:
            case Mode.PlantLine:
            case Mode.ReplaceSelected:
                {
                    OnGUI_ObjectSelection(y);
                }
                break;
        }
    }

    /// <summary>
    /// Returns the y where the catalogue list should start: 140 in any non-idle mode, below the
    /// Cancel button.
    /// </summary>
    int OnGUI_Common()
    {
        int x = 5;
        int y = 100;

        if (m_iMode == Mode.Idle)
        {
            if (m_CGUI.TooltipIconButton(new Rect(x, y, 32, 32), m_Tex_SinglePlant, Texts.Get("GE_SinglePlant")))
            {
                SetMode(Mode.SinglePlant);
                // Once a mode is chosen, the rest of the Idle buttons are skipped for this pass.
                return y;
            }
            x += 34;
            if (m_CGUI.TooltipIconButton(new Rect(x, y, 32, 32), m_Tex_PlantLine, Texts.Get("GE_PlantLine")))
            {
                SetMode(Mode.PlantLine);
                return y;
            }

            x = 5;
            y += 34;

            if (m_CGUI.TooltipIconButton(new Rect(x, y, 32, 32), m_Tex_SingleObject, Texts.Get("GE_SingleObject")))
            {
                SetMode(Mode.SingleObject);
                return y;
            }

            // Selection buttons are drawn in a second column starting again at y = 100.
            if (m_Selection.Count > 0)
            {
                x = 80;
                y = 100;

                if (m_CGUI.Button(new Rect(x, y, 128, 32), Texts.Get("GE_DeleteSelected") + " (" + m_Selection.Count + ")"))
                {
                    OnDeleteSelected();
                }
                y += 34;

                if (m_CGUI.Button(new Rect(x, y, 128, 32), Texts.Get("GE_ReplaceSelected")))
                {
                    SetMode(Mode.ReplaceSelected);
                }
                y += 34;

                if (m_CGUI.TooltipIconButton(new Rect(x, y, 32, 32), m_Tex_RotateCW, Texts.Get("GE_RotateCW")))
                {
                    OnRotateSelection(45.0f);
                }
                x += 34;
                if (m_CGUI.TooltipIconButton(new Rect(x, y, 32, 32), m_Tex_RotateCCW, Texts.Get("GE_RotateCCW")))
                {
                    OnRotateSelection(-45.0f);
                }
            }
        }
        else
        {
            if (m_CGUI.Button(new Rect(x, y, 132, 32), Texts.Get("GE_Cancel")))
            {
                OnCancel();
            }
            y += 40;
        }

        return y;
    }

    void OnGUI_ObjectSelection(int iY)
    {
        int x = 5;

        // The content height is 134 per entry, the size of each button, so with 10 entries the
        // list scrolls over 1340 pixels.
        m_vListScroll = GUI.BeginScrollView(new Rect(x, iY, 150, Screen.height - iY - 40), m_vListScroll, new Rect(x, iY, 134, m_Entries.Count * 134));

        for (int i = 0; i < m_Entries.Count; i++)
        {
            if (m_CGUI.Button(new Rect(x, iY, 134, 134)))
            {
                OnEntrySelected(m_Entries[i]);
                // Once an entry is picked, the remaining entries are not drawn in this GUI pass.
                break;
            }

            GUI.DrawTexture(new Rect(x + 3, iY + 3, 128, 128), 
                m_Entries[i].IsThumbnailDownloaded() ? m_Entries[i].GetThumbnail() : m_Tex_Loading, ScaleMode.StretchToFill);

            iY += 134;
        }

        GUI.EndScrollView();
    }

    int entrySelectedNr = -1;
    public int SelectedEntryNr {
        get {
            return entrySelectedNr;
        }
    }

    /// <summary>
    /// With a preview active, a click places it; without one, it picks an item and changes the
    /// selection.
    /// </summary>
    void OnClickLMB()
    {
        if (!useInput)
            return;

        // Ignore if cursor over UI
        if (m_bCursorOverUI || MainControllerBehaviour.Get.IsMouseOnGui())
            return;

        if (MainCameraBehaviour.Get.GetViewModeNr() == 4) return;

        // Check modes
        if (m_ActiveSpawn != null)
        {
            // Spawn active - just place it
            
            GameObject go = m_ActiveSpawn;

            // Parenting to the editor makes the preview a saved item, since saving and clearing
            // look at this object's children.
            go.transform.parent = transform;
            AddSelectionCollider(go);

            // Plants get a random turn about the vertical axis and a scale of 0.9 to 1.1 times the
            // original, e.g. 1 becomes between 0.9 and 1.1.
            if (m_SelectedEntry.GetCategory() == DatabaseObject.Category.OGROD_ROSLINY)
            {
                go.transform.Rotate(Vector3.up * Random.Range(0.0f, 360.0f), Space.World);
                go.transform.localScale *= Random.Range(0.9f, 1.1f);
            }

            if (m_iMode == Mode.PlantLine || m_iMode == Mode.PathLine)
            {
                if (m_iPhase == 0)
                {
                    // The first click fixes the line's start, and the preview stays there as the
                    // start item.
                    m_vStart = m_ActiveSpawn.transform.position;
                    m_iPhase = 1;
                }
                else
                {
                    // Shown temp copies become real items and hidden ones are destroyed. Copy 0
                    // sits at the start point, so the start is still covered after the preview is
                    // destroyed below.
                    for (int i = 0; i < m_TempObjects.Count; i++)
                    {
                        if (m_TempObjects[i].activeSelf)
                        {
                            m_TempObjects[i].transform.parent = transform;
                            if (m_SelectedEntry.GetCategory() == DatabaseObject.Category.OGROD_ROSLINY)
                            {
                                m_TempObjects[i].transform.Rotate(Vector3.up * Random.Range(0.0f, 360.0f), Space.World);
                                m_TempObjects[i].transform.localScale *= Random.Range(0.9f, 1.1f);
                            }
                            AddSelectionCollider(m_TempObjects[i]);
                        }
                        else
                        {
                            Destroy(m_TempObjects[i]);
                        }
                    }

                    m_TempObjects.Clear();
                    Destroy(m_ActiveSpawn);
                    m_ActiveSpawn = null;

                    m_iPhase = 0;
                    OnCancel(false);
                }
            }
            else
            {
                // In single modes a fresh preview is spawned, but OnCancel(false) below destroys
                // it again and clears the entry, keeping the mode.
                m_ActiveSpawn = SpawnFromEntry(m_SelectedEntry);
            }

            isObjectAdded = true;
            
            if (m_iMode != Mode.PlantLine && m_iMode != Mode.PathLine)
            {
                OnCancel(false);
            }
        }
        else
        {
            // Nothing active - try to pick
            m_HighlightedObject = PickObject();
            if (m_HighlightedObject != null)
            {
                if (!IsSelected(m_HighlightedObject))
                {
                    // Without Control the old selection is dropped first. For the Pelsavik menu
                    // type, only the menu content is switched to None at this point.
                    if (!Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl))
                    {
                        if (GuiBehaviour.Get.menuType == GuiBehaviour.MenuType.Pelsavik)
                            GuiBehaviour.Get.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.None);
                        else
                            ClearSelection();
                    }
                    AddToSelection(m_HighlightedObject);
                }
                else if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                {
                    // Control-clicking a selected item removes it from the selection.
                    RemoveFromSelection(m_HighlightedObject);
                }
            }
        }
    }

    /// <summary>
    /// Records the index for SelectedEntryNr, which OnCancel resets to -1.
    /// </summary>
    public void OnEntrySelected(int nr)
    {
        entrySelectedNr = nr;
        OnEntrySelected(m_Entries[nr]);
    }

    /// <summary>
    /// Throws away any preview and temp copies of the previous entry, then starts the download if
    /// needed. LateUpdate spawns the preview once the download has finished.
    /// </summary>
    void OnEntrySelected(DatabaseEntry dbe)
    {
        if (m_ActiveSpawn != null)
        {
            Destroy(m_ActiveSpawn);
            m_ActiveSpawn = null;
        }

        for (int i = 0; i < m_TempObjects.Count; i++)
        {
            Destroy(m_TempObjects[i]);
        }
        m_TempObjects.Clear();

        if (!dbe.IsDownloaded())
            dbe.StartDownloading();

        m_SelectedEntry = dbe;
    }

    /// <summary>
    /// With clearMode false, the mode stays as it is, which lets the user keep placing after
    /// choosing another entry.
    /// </summary>
    public void OnCancel(bool clearMode = true)
    {
        if (m_ActiveSpawn != null)
        {
            Destroy(m_ActiveSpawn);
            m_ActiveSpawn = null;
        }

        m_SelectedEntry = null;

        for (int i = 0; i < m_TempObjects.Count; i++)
        {
            Destroy(m_TempObjects[i]);
        }
        m_TempObjects.Clear();
        entrySelectedNr = -1;

        if (clearMode)
            SetMode(Mode.Idle);
    }

    public int GetSelectionCount()
    {
        if (m_Selection != null)
        {
            return m_Selection.Count;
        }

        return 0;
    }

    /// <summary>
    /// Each selected item is destroyed together with its highlight child, then the list is emptied.
    /// </summary>
    public void OnDeleteSelected()
    {
        for (int i = 0; i < m_Selection.Count; i++)
        {
            Destroy(m_Selection[i]);
        }

        ClearSelection();
    }

    void OnOffsetSelection(Vector3 vOffset)
    {
        for (int i = 0; i < m_Selection.Count; i++)
        {
            m_Selection[i].transform.position += vOffset;
        }
    }

    public void OnRotateSelection(float fAngleY)
    {
        for (int i = 0; i < m_Selection.Count; i++)
        {
            m_Selection[i].transform.Rotate(Vector3.up * fAngleY, Space.World);
        }
    }

    #region Loading
    /// <summary>
    /// Builds a real item from the given object's entry and copies its world position, rotation and
    /// scale, so the new item takes the place of the given one.
    /// </summary>
    public GameObject OnDatabaseObjectLoaded(DatabaseObject dbo)
    {
        GameObject go = SpawnFromEntry(dbo.GetDatabaseEntry());
        go.transform.position = dbo.transform.position;
        go.transform.rotation = dbo.transform.rotation;
        go.transform.localScale = dbo.transform.localScale;

        AddSelectionCollider(go);

        return go;
    }
    #endregion

    #region Private functions

    GameObject SpawnFromEntry(DatabaseEntry dbe)
    {
        // Create an instance to work with

        GameObject go2 = dbe.GetPrefab();

        GameObject go = Instantiate<GameObject>(go2);
        go.name = go2.name; // there is sometimes a symbol "(Clone)" after the name - it doesn't look nice

        DatabaseObject dbo = PrepareSpawn(go);
        dbo.SetDatabaseEntry(dbe);

        return go;
    }

    /// <summary>
    /// Only the first collider found in the hierarchy is removed. A collider left on a preview that
    /// follows the cursor could be hit by the insertion ray.
    /// </summary>
    DatabaseObject PrepareSpawn(GameObject spawn)
    {
        DatabaseObject dbo = spawn.AddComponent<DatabaseObject>();

        Collider col = spawn.GetComponentInChildren<Collider>();
        if (col != null) DestroyImmediate(col); // there is mesh collider? remove it!

        return dbo;
    }

    /// <summary>
    /// Uses the nearest of all hits within 1000 units on the Default layer, and gives zero and
    /// false when nothing is hit.
    /// </summary>
    bool PickInsertionPoint(out Vector3 vPos)
    {
        Ray ray = m_Cam.ScreenPointToRay(Input.mousePosition);

        // multihit
        RaycastHit[] hits = Physics.RaycastAll(ray, 1000.0f, ms_iLayerMask_Insertion);
        if (hits.Length == 0)
        {
            vPos = Vector3.zero;
            return false;
        }

        RaycastHit hit = Utils.GetClosestRaycastHit(ref hits);
        vPos = hit.point;
        return true;
    }

    /// <summary>
    /// Counts only strict descendants: an object passed as both arguments gives false, since the
    /// walk starts at the child's parent.
    /// </summary>
    bool CheckIfIsInChildren(Transform child, Transform parent)
    {
        while (child.parent != null)
        {
            if (child.parent == parent)
            {
                return true;
            }
            child = child.parent;
        }
        return false;
    }

    RaycastHit hit;
    GameObject PickObject()
    {
        if (!useInput)
            return null;

        if (m_bCursorOverUI || MainControllerBehaviour.Get.IsMouseOnGui())
            return null;

        // Only objects under this editor count as picks; the stored hit is a field that is
        // overwritten on every call. The collider sits on the item's mesh (AddSelectionCollider),
        // so the pick climbs to the placed item, the editor's child that carries DatabaseObject.
        if (Physics.Raycast(m_Cam.ScreenPointToRay(Input.mousePosition), out hit, 200.0f)
            && CheckIfIsInChildren(hit.transform, transform))
        {
            Transform item = hit.transform;
            while (item.parent != transform) item = item.parent;
            return item.gameObject;
        }

        return null;
    }

    /// <summary>
    /// Scratch fields shared by LateUpdate's line-mode branch.
    /// </summary>
    int iTemp;
    Vector3 vBounds;
    Vector3 vPos;
    /// <summary>
    /// Shows as many pooled copies as whole steps fit between the points, rounded. With a length of
    /// 5.2 and a step of 1.0 that is 5 copies, at 0, 1, 2, 3 and 4 from the start. In PathLine mode
    /// the tiles face the end point at their own height.
    /// </summary>
    void RefreshObjectLine(Vector3 vStart, Vector3 vEnd)
    {
        float fLength = Vector3.Distance(vStart, vEnd);
        int iActiveCount = Mathf.RoundToInt(fLength / m_fLineStep);

        Vector3 vDir = vEnd - vStart;
        
        for (int i = 0; i < m_TempObjects.Count; i++)
        {
            if (i < iActiveCount)
            {
                m_TempObjects[i].SetActive(true);
                m_TempObjects[i].transform.position = vStart + vDir.normalized * m_fLineStep * (float)i;
                if (m_iMode == Mode.PathLine)
                {
                    m_TempObjects[i].transform.LookAt(new Vector3(vEnd.x, m_TempObjects[i].transform.position.y, vEnd.z));
                }
            }
            else
            {
                m_TempObjects[i].SetActive(false);
            }
        }

        // The start tile turns towards the end only once the cursor is more than one step away.
        if (m_ActiveSpawn != null && m_iMode == Mode.PathLine && vDir.magnitude > m_fLineStep)
        {
            m_ActiveSpawn.transform.LookAt(new Vector3(vEnd.x, m_ActiveSpawn.transform.position.y, vEnd.z));
        }
    }

    #endregion

    #region Selection

    /// <summary>
    /// Adding an item that is already selected does nothing, so no second highlight is made.
    /// </summary>
    void AddToSelection(GameObject go)
    {
        if (m_Selection.Contains(go))
            return;

        // The highlight is a collider-free copy parented to the item, named so it can later be
        // found and destroyed. It carries no DatabaseObject, so it is not saved as an item.
        GameObject duplicate = Instantiate<GameObject>(go);
        duplicate.transform.parent = go.transform;
        duplicate.name = "!selection";

        Collider col = duplicate.GetComponent<Collider>();
        if (col != null)
        {
            DestroyImmediate(col);
        }
        DatabaseObject dbo = duplicate.GetComponent<DatabaseObject>();
        if (dbo != null)
        {
            DestroyImmediate(dbo);
        }

        Utils.AssignMaterial(m_SelectionMaterial, duplicate);

        m_Selection.Add(go);

        // For the Pelsavik menu type, the first selected item switches the menu to the garden
        // selection content, and emptying the selection switches it back.
        if (m_Selection.Count == 1 && GuiBehaviour.Get.menuType == GuiBehaviour.MenuType.Pelsavik)
            GuiBehaviour.Get.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.GardenSelection);
    }
    void RemoveFromSelection(GameObject go)
    {
        Transform trans = go.transform.Find("!selection");
        if (trans != null)
        {
            Destroy(trans.gameObject);
        }
        m_Selection.Remove(go);

        if (m_Selection.Count == 0 && GuiBehaviour.Get.menuType == GuiBehaviour.MenuType.Pelsavik)
            GuiBehaviour.Get.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.None);
    }
    /// <summary>
    /// Removes the highlights but leaves the items themselves in place.
    /// </summary>
    public void ClearSelection()
    {
        for (int i = 0; i < m_Selection.Count; i++)
        {
            Transform trans = m_Selection[i].transform.Find("!selection");
            if (trans != null)
            {
                Destroy(trans.gameObject);
            }
        }
        m_Selection.Clear();
    }

    /// <summary>
    /// Swaps the first collider for a convex trigger mesh collider on the object holding the first
    /// renderer, which PickObject's ray can hit. The root moves to the "Garden Customizable" layer.
    /// When the renderer sits on the root, the insertion ray no longer hits that item.
    /// </summary>
    void AddSelectionCollider(GameObject go)
    {
        Collider col1 = go.GetComponentInChildren<Collider>();
        if (col1 != null) DestroyImmediate(col1);

        Renderer r = go.GetComponentInChildren<Renderer>();
        MeshCollider col2 = r.gameObject.AddComponent<MeshCollider>();
        col2.convex = true;
        col2.isTrigger = true;
        go.layer = LayerMask.NameToLayer("Garden Customizable");
    }

    #endregion

    #region Database Operations

    /// <summary>
    /// Resets the line phase and reloads the catalogue for the mode's category, then starts
    /// downloading every missing thumbnail. Idle leaves the list unchanged.
    /// </summary>
    public void SetMode(Mode m)
    {
        m_iMode = m;
        m_iPhase = 0;

        if (m == Mode.SinglePlant || m == Mode.PlantLine)
        {
            m_Entries.Clear();
            m_DBM.GetEntries(DatabaseObject.Category.OGROD_ROSLINY, ref m_Entries, false);
        }

        if (m == Mode.PathSingle || m == Mode.PathLine)
        {
            m_Entries.Clear();
            m_DBM.GetEntries(DatabaseObject.Category.OGROD_PODLOZE, ref m_Entries, false);
        }
        else if (m == Mode.SingleObject)
        {
            m_Entries.Clear();
            m_DBM.GetEntries(DatabaseObject.Category.OGROD_MEBLE, ref m_Entries, false);
        }
        else if (m == Mode.ReplaceSelected)
        {
            // Replacement offers entries of the first selected item's category.
            DatabaseObject dbo = m_Selection[0].GetComponent<DatabaseObject>();
            m_Entries.Clear();
            m_DBM.GetEntries(dbo.GetCategory(), ref m_Entries, false);
        }

        for (int i = 0; i < m_Entries.Count; i++)
        {
            if (!m_Entries[i].IsThumbnailDownloaded())
                m_Entries[i].StartDownloadingThumbnail(true);
        }
    }

    public Mode GetMode()
    {
        return m_iMode;
    }

    public int GetEntriesCount()
    {
        if (m_Entries != null)
        {
            return m_Entries.Count;
        }

        return 0;
    }

    public bool IsThumbnailDownloaded(int nr)
    {
        // Only the upper bound of nr is checked.
        if (m_Entries != null && nr < m_Entries.Count)
        {
            return m_Entries[nr].IsThumbnailDownloaded();
        }

        return false;
    }

    public Texture2D GetThumbnail(int nr)
    {
        if (m_Entries != null && nr < m_Entries.Count)
        {
            return m_Entries[nr].GetThumbnail();
        }

        return null;
    }

    public Texture2D GetLoadingTexture()
    {
        return m_Tex_Loading;
    }

    #endregion

    #region Save & load

    /// <summary>
    /// Destroys at once, so the children are gone before LoadFromBuffer adds new ones.
    /// </summary>
    void ClearAll()
    {
        ClearSelection();
        DatabaseObject[] arrDBO = GetComponentsInChildren<DatabaseObject>();
        for (int i = 0; i < arrDBO.Length; i++)
        {
            DestroyImmediate(arrDBO[i].gameObject);
        }
    }
    /// <summary>
    /// Destroys at once so that childCount already reflects the removal; with no children left,
    /// ObjectAdded goes back to false.
    /// </summary>
    public void Clear(DatabaseObject.Category category)
    {
        DatabaseObject[] arrDBO = GetComponentsInChildren<DatabaseObject>();
        for (int i = 0; i < arrDBO.Length; i++)
        {
            if (arrDBO[i].GetCategory() == category) DestroyImmediate(arrDBO[i].gameObject);
        }
        if (transform.childCount == 0)
        {
            isObjectAdded = false;
        }
    }

    /// <summary>
    /// Switches every renderer under the editor, selection highlights included.
    /// </summary>
    public void Visible(bool visible) {
        Renderer[] rs = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rs) {
            r.enabled = visible;
        }
    }

    /// <summary>
    /// Writes each item as " DBO2 "id" followed by nine numbers: world position, Euler angles and
    /// local scale. LoadFromBuffer reads them back in the same order.
    /// </summary>
    public string GetProjectString()
    {
        string s = string.Empty;

        DatabaseObject[] arr = GetComponentsInChildren<DatabaseObject>();

        foreach (DatabaseObject dbo in arr)
        {
            GameObject go = dbo.gameObject;

            if (dbo != null)
            {
                Vector3 vPos = go.transform.position;
                Vector3 vRot = go.transform.eulerAngles;
                Vector3 vScale = go.transform.localScale;

                s += " DBO2 \"" + dbo.GetDatabaseID() + "\" " + vPos.x + " " + vPos.y + " " + vPos.z + " "
                    + vRot.x + " " + vRot.y + " " + vRot.z + " " + vScale.x + " " + vScale.y + " " + vScale.z + " ";
            }
        }
        return s;
    }

    public void LoadFromBuffer(string sBuffer)
    {
        TextParser tp = new TextParser();
        tp.LoadFromBuffer(sBuffer);
        LoadFromBuffer(ref tp);
    }
    /// <summary>
    /// Clears all items, then turns each DBO2 record found after the ")GardenEditor" token into an
    /// empty placeholder that loads its own content. Reading stops at "(GardenEditor" or at the end
    /// of the tokens, and other tokens are skipped.
    /// </summary>
    public void LoadFromBuffer(ref TextParser tp)
    {
        ClearAll();
        int i = 0;

        // gardens intro - forward to dbo
        tp.ForwardTo(")GardenEditor");
        
        while (tp.Next())
        {
            if (tp.IsToken("(GardenEditor"))
            {
                // no more items? this is the end of this editor
                return;
            }

            if (tp.IsToken("DBO2"))
            {
                // item properties
                tp.Next(); string s = tp.GetToken();
                tp.Next(); Vector3 vPos = tp.GetVector3();
                tp.Next(); Vector3 vRot = tp.GetVector3();
                tp.Next(); Vector3 vScale = tp.GetVector3();

                // The scale is set before parenting and the position and rotation after, so
                // position and rotation are taken as world values.
                GameObject go = new GameObject("Preload_" + i);
                go.transform.localScale = vScale;
                go.transform.parent = transform;
                go.transform.position = vPos;
                go.transform.eulerAngles = vRot;
                
                DatabaseObject dbo = PrepareSpawn(go);
                dbo.SetDatabaseID(s);
                dbo.StartLoading();
                dbo.SetTargetParent(transform);
            }
        }
    }

    #endregion

    #region Other members

    /// <summary>
    /// True in every mode but Idle.
    /// </summary>
    public bool IsAnyUI()
    {
        return !(m_iMode == Mode.Idle);
    }

    bool IsSelected(GameObject go)
    {
        return m_Selection.Contains(go);
    }

    /// <summary>
    /// The editor's children, and with them every placed item, follow this scale.
    /// </summary>
    public void ReflectGarden(Vector3 newScale)
    {
        transform.localScale = newScale;
    }

    #endregion

}
