/*
 * Runs an interior editor as a singleton component: it lists catalog entries in an immediate-mode
 * GUI, places them as furnishings, and paints, tiles or wallpapers the walls, floors, ceilings and
 * roof of a model. Update counts down frame delays, picks what lies under the cursor and turns
 * clicks into actions chosen by the current Mode, while OnGUINow draws that Mode's panel. Choosing
 * a tree node fills m_ObjectList. Choosing an entry sets m_DBE and an entry index whose download
 * is polled every frame until it can be inserted. Saving writes tokens; loading spawns
 * placeholders, and PostLoad restores colors once the last one reports in.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class FlatEditor : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy only while it still points at this component, so
    /// GetInstance returns null before the first Awake and after that instance is destroyed.
    /// </summary>
    private static FlatEditor ms_Instance;

    /// <summary>
    /// The current Mode decides which panel OnGUINow draws and what OnObjectSelected does with a
    /// clicked wall, floor or roof part. _MAX ends the list and equals the number of real modes.
    /// Values that have no case in the OnGUINow switch draw no panel, only the tooltip and the
    /// loading banner.
    /// </summary>
    public enum Mode
    {
        MAIN = 0,
        FURNISHING,
        WALLSIDE,
        FLOOR,
        CEILING,
        ROOF,
        HEATING,
        HOUSE_MODELS,
        TILES,
        WALLPAPERS,
        WINDOWS,
        DOORS,
        _MAX
    };

    /// <summary>
    /// Chooses the set of catalog categories that FillTree offers. ALL asks the database for every
    /// category it holds. In ROOF mode FillTree ignores this value and uses only DACH_BLACHY.
    /// </summary>
    public enum FilteringMode
    {
        ALL = 0,
        HEATING_SYSTEMS,
        GARDEN,
        PAINTING,
        HOUSE_MODELS,
        TILES,
        FLOORS,
        FENCES,
        INTERIOR_DESIGN,
        WALLPAPERS,
        OFFICE_FLOORS,
        _MAX
    };

    /// <summary>
    /// Parent of every inserted furnishing and load placeholder. Its world y is the fallback that
    /// GetClosestFloorLevel returns when no floor matches, and ReflectFurnishings changes its
    /// scale, which also scales every child.
    /// </summary>
    public Transform m_GlobalParent;
    public GameObject m_Planner;
    public AreaGizmo m_AreaGizmo;

    /// <summary>
    /// Active editor mode. Several methods reset it to MAIN, and ForceMode also records it in
    /// m_iForcedMode.
    /// </summary>
    public FlatEditor.Mode m_iMode = Mode.FURNISHING;
    public FilteringMode m_iFilteringMode;
    /// <summary>
    /// Remembered by ForceMode and SetForceSelected so that InitNow can re-enter the same mode and
    /// reselect the same object after a reset. Close puts both back to MAIN and null.
    /// </summary>
    private Mode m_iForcedMode = Mode.MAIN;
    private GameObject m_ForcedSelected = null;

    /// <summary>
    /// Walls and floors of the loaded model, filled by InitFromModel. Pick uses them when not
    /// limited to furnishings, and GetClosestFloorLevel, GetObjectByName and GetProjectString read
    /// them. Initialize, InitNow, OnObjectDeleted and Close(true) empty the list.
    /// </summary>
    private ArrayList m_Objects = new ArrayList();
    public bool m_bEnabled = false;
    private bool m_bHidden = false;
    private Gizmo m_Gizmo;
    /// <summary>
    /// Every placed object, including the preview instance while it follows the cursor. Only
    /// members of this list can be deleted, nudged with PageUp or PageDown, selected with the
    /// gizmo, or written out as DBO and DBO2 records.
    /// </summary>
    private ArrayList m_Furnishings = new ArrayList();
    public Wall.Side m_iWallSide;
    public Camera m_Camera;
    public ColorPicker m_ColorPicker;
    /// <summary>
    /// Paint color used in WALLSIDE mode. It is set from the color picker, from a used-color
    /// swatch, from a color-only catalog entry, or read from a wall while picking a color from the
    /// project.
    /// </summary>
    private Color m_cSelectedColor = Color.white;
    private Color m_cRoofColor = Color.gray;
    private Color m_cRoofSideColor = Color.gray;
    private Color m_cGuttersColor = Color.gray;
    /// <summary>
    /// Element ID of the roofing material last applied by ApplyRoofing. It is saved under
    /// MatID_Roof, and after loading it is looked up again with GetEntryByID; when the lookup finds
    /// nothing, no roofing is applied.
    /// </summary>
    private string m_sRoofingMatID = "NONE";
    /// <summary>
    /// Written by Pick every enabled frame when the gizmo is idle. The parent is the furnishing
    /// root, or the wall or floor object that was hit. The object is the child collider that was
    /// hit inside a furnishing, and stays null for walls and floors.
    /// </summary>
    public GameObject m_HighlightedParent = null;
    public GameObject m_HighlightedObject = null;
    public GameObject m_Selected = null;
    /// <summary>
    /// MaterialVariants components of the selected furnishing. When there is at least one,
    /// OnGUIObjectInfo draws a row of swatches under the top panel, and both OnClickLMB and
    /// IsCursorOverUI treat clicks above y 240 instead of 190 as hitting the UI.
    /// </summary>
    private MaterialVariants[] m_SelectedMaterialVariants = null;
    private Vector2 m_vSelectedTileSize = Vector2.one;
    private Wall m_SelectedWall = null;
    public WallElement m_SelectedWallElement = null;
    /// <summary>
    /// When set, a selected entry in MAIN mode moves the left edge for accepted clicks in
    /// UpdateInput to x 200.
    /// </summary>
    public bool m_bAutoShowSelectedInfo = true;
    /// <summary>
    /// Drawn only when it holds more than one character. OnGUINow sets it to empty at the start of
    /// each frame through SetCursorOverUI.
    /// </summary>
    private string m_sFloatingTooltip = string.Empty;
    /// <summary>
    /// Cursor in GUI coordinates, with y counted from the top of the screen. It is refreshed at the
    /// start of OnGUINow, so input code in Update and the Is*Mode queries read the value from the
    /// last GUI pass.
    /// </summary>
    private Vector3 m_vMouseCursorPos = Vector3.zero;
    public Texture2D m_SelectedTileTex = null;
    /// <summary>
    /// True while the thumbnail grid is shown instead of the detail view of one entry.
    /// IsCursorOverUI returns true for the whole screen while it is set, so no click reaches the
    /// scene.
    /// </summary>
    private bool m_bManufacturersList = false;
    /// <summary>
    /// Set by SetCursorOverUI when a panel is under the cursor. OnGUINow clears it at the start of
    /// each frame before the panels set it again.
    /// </summary>
    public bool m_bCursorOverUI = false;
    public DatabaseEntry HighlightedDbEntry { get { return m_HighlightedDBE; } }

    // db infos
    private DatabaseManager m_DBM;
    /// <summary>
    /// Entries shown in the thumbnail grid. FillObjectList and OnCatalogSearch fill it, and they
    /// never add two entries with the same name.
    /// </summary>
    private ArrayList m_ObjectList = new ArrayList();
    /// <summary>
    /// Index of the chosen entry in the DatabaseManager, as returned by GetEntryIndex. -1 means
    /// nothing is chosen. The panel for each mode polls the download of this index every frame.
    /// </summary>
    public int m_iSelectedDatabaseObjectID = -1;
    /// <summary>
    /// Grid entry under the cursor in this frame. It is cleared at the start of OnGUINow and set
    /// again during the grid loop, which runs before OnGUIObjectInfo, so the info panel shows the
    /// hovered entry first.
    /// </summary>
    private DatabaseEntry m_HighlightedDBE = null;
    public DatabaseManager DbManager { get { return m_DBM; } }
    /// <summary>
    /// nr must lie in 0..GetObjectListCount()-1; GetObjectList has no range check and the ArrayList
    /// indexer throws ArgumentOutOfRangeException outside that range.
    /// </summary>
    public int GetObjectListCount()
    {
        return m_ObjectList.Count;
    }
    public DatabaseEntry GetObjectList(int nr)
    {
        return (DatabaseEntry)m_ObjectList[nr];
    }

    // obecnie wybrany obiekt
    private DatabaseEntry m_DBE;
    /// <summary>
    /// The chosen or selected catalog entry. IsSelection reports whether it is set, and ClearDBE
    /// only sets it to null.
    /// </summary>
    public DatabaseEntry DbEntry { get { return m_DBE; } }
    
    // aktualnie pokazywany prefab z bazy danych
    public GameObject m_ActivePrefab = null;
    /// <summary>
    /// Preview instance created by InsertObject. While it exists, FixedUpdate moves the gizmo to
    /// the point under the cursor. A left click commits the object, and DestroyActiveObject removes
    /// it from m_Furnishings and destroys it.
    /// </summary>
    public GameObject m_ActiveObject = null;
    /// <summary>
    /// Database ID of the chosen entry. It is stored in the DatabaseObject of every instance made
    /// from the active prefab, and the save writes it as the record's ID.
    /// </summary>
    public string m_sActiveID = string.Empty;
    /// <summary>
    /// Image of the chosen wallpaper. While it is set, a click on a wall in WALLPAPERS mode creates
    /// a WallElement, and after placement it is cleared again.
    /// </summary>
    private Texture2D m_ActiveImage = null;

    // GUI
    private CommonGUI m_CGUI;
    public GUIStyle m_GS, m_GS_Button, m_GS_ButtonBigSquare, m_GS_Label, m_GS_LabelCentered, m_GS_Bkg, m_GS_Tooltip;
    public GUIStyle m_GS_TreeLevel0, m_GS_TreeLevel1, m_GS_TreeLevel2, m_GS_TreeCounter, m_GS_Outline, m_GS_DimensionTxt, m_GS_PaintLogo;
    public Texture2D m_ColorFieldTex, m_ToggleOn, m_ToggleOff, m_ShowTabTex, m_HideTabTex, m_CloseTex;
    public Texture2D m_IconTex_Furnishing, m_IconTex_LoadProject, m_IconTex_SaveProject;
    public Color m_ColorDefault, m_ColorHighlight;
    /// <summary>
    /// CustomFurniture on the selected furnishing. When OnFurnishingSelected finds one it forces
    /// MAIN mode, and OnObjectDeselected clears it.
    /// </summary>
    private CustomFurniture m_CustomFurniture = null;
    /// <summary>
    /// m_iOffX widens the banner shown while picking a color from the project.
    /// </summary>
    public int m_iOffX, m_iOffY, m_iOffX2, m_iOffY2;

    // ui
    private float m_fDescriptionExpansion = 0;
    /// <summary>
    /// Colors applied while painting, each kept once, in order of first use. WasColorUsed compares
    /// Color values exactly, so two shades that differ slightly are both kept.
    /// </summary>
    private List<Color> m_UsedColors = new List<Color>();
    /// <summary>
    /// Number of enabled Update frames to wait before InitNow runs. Initialize sets it to 3 and
    /// OnObjectDeleted sets it to 1.
    /// </summary>
    public int m_iInitDelay = 0;
    public bool m_bBlockManufacturersList = false;
    public bool m_bBlockFurnishing = false;
    public string m_sDebug = string.Empty;
    /// <summary>
    /// While set, OnGUINow, UpdateInput and OnClickLMB return at once.
    /// </summary>
    private bool m_bBlocked = false;
    private bool m_bOnlineProjects = false;
    /// <summary>
    /// Frames left during which IsExternalSelectionEnabled returns false. Insertions set it to 2,
    /// and Update lowers it once per frame even while the editor is disabled.
    /// </summary>
    public int m_iExternalSelectionBlock = 0;
    public bool m_bShowSelectionDimensions = true;
    /// <summary>
    /// When set, OnObjectDeselected keeps the Dimension children of an object instead of destroying
    /// them.
    /// </summary>
    private bool m_bShowAllDimensions = false;
    public GameObject m_DimensionPrefab;
    public Material m_TileMaterial;
    /// <summary>
    /// Each element is an ArrayList of flat ID strings that belong together. GetSimilarFlats
    /// searches these groups.
    /// </summary>
    private ArrayList m_FlatGroups = new ArrayList();
    public GameObject m_WallElementPrefab;
    /// <summary>
    /// When set, the next click on a wall reads its color into m_cSelectedColor instead of painting
    /// it. OnEscape in WALLSIDE clears this flag before it leaves the mode.
    /// </summary>
    private bool m_bPickingColorFromProject = false;
    /// <summary>
    /// Height range handed to SetFurnitureVisibilityByY after objects are added or loaded.
    /// </summary>
    public float m_fVisibilityMinY = 0.0f;
    public float m_fVisibilityMaxY = 2.5f;

    // main gui
    public int m_iWidth = 150;
    public int m_iPositionY = 50;
    /// <summary>
    /// Bottom margin used for the first height of the grid scroll area. Every list branch replaces
    /// that height with Screen.height - 210 before drawing.
    /// </summary>
    public int m_iBottomDistance = 50;

    /// <summary>
    /// Scroll offset of the thumbnail grid. Grid hover tests add its y to the cursor, because the
    /// cell rectangles are given in content coordinates.
    /// </summary>
    private Vector3 m_vObjectScroll = Vector2.zero;

    // tree
    private ArrayList m_TreeLevel0 = new ArrayList();
    /// <summary>
    /// Three-level category tree. FillTree rebuilds the three entry lists, a selection of -1 means
    /// no row is open at that level, and only levels 0 and 1 have a collapse flag.
    /// </summary>
    private bool m_bTreeLevelCollapse0 = true;
    private int m_iTreeLevelSelection0 = -1;
    private ArrayList m_TreeLevel1 = new ArrayList();
    private bool m_bTreeLevelCollapse1 = true;
    private int m_iTreeLevelSelection1 = -1;
    private ArrayList m_TreeLevel2 = new ArrayList();
    private int m_iTreeLevelSelection2 = -1;
    /// <summary>
    /// The selected entries are kept as references, so they survive FillTree(false), which rebuilds
    /// the lists but keeps the selection. The Get*FromTree methods read them to build list filters.
    /// </summary>
    private TreeEntry m_SelectedTreeEntry0 = null;
    private TreeEntry m_SelectedTreeEntry1 = null;
    private TreeEntry m_SelectedTreeEntry2 = null;
    /// <summary>
    /// Sum of row heights drawn in the last tree pass. It is used as the content height of the
    /// scroll view on the next frame, then set to zero and summed again.
    /// </summary>
    private int m_iTreeHeight = 0;
    public int m_iTreeSpacingLevel0 = 25;
    public int m_iTreeSpacingLevel1 = 22;
    public int m_iTreeSpacingLevel2 = 18;
    public int m_iTreeInsetPerLevel = 20;
    /// <summary>
    /// True lists categories at level 0; false lists manufacturers, then collections, then
    /// categories. The _Last copy holds the choice the user made, so ForceMode can restore it after
    /// PAINTING has forced manufacturer-first order.
    /// </summary>
    public bool m_bTreeCategoriesFirstMode = true;
    private bool m_bTreeCategoriesFirstMode_Last = true;
    private Vector2 m_vTreeScroll = Vector2.zero;
    /// <summary>
    /// Search mode flag, current text and the last searched text. OnGUIChanged runs a search only
    /// when the text differs from the last search.
    /// </summary>
    private bool m_bCatalogSearch = false;
    private string m_sCatalogSearch = string.Empty;
    private string m_sPreviousCatalogSearch = string.Empty;

    /// <summary>
    /// Parser of the last load. It is kept so that PostLoad can rewind it and read the file a
    /// second time after every placeholder has finished loading.
    /// </summary>
    private TextParser m_PostLoadTP;
    /// <summary>
    /// DatabaseObjects of the load placeholders that are still loading. OnLoadedObject removes one
    /// at a time, and when the list becomes empty it runs PostLoad.
    /// </summary>
    private ArrayList m_Dummies = new ArrayList();

    public static bool ms_bMetricUnits = true;
    /// <summary>
    /// Scratch vector shared by several methods. It carries no state from one call to the next.
    /// </summary>
    private Vector3 m_vTemp = Vector3.zero;

    /// <summary>
    /// Returns -1 and logs a warning for a level other than 0, 1 or 2.
    /// </summary>
    public int GetTreeLvlCount(int nr)
    {
        if (nr == 0)
            return m_TreeLevel0.Count;
        if (nr == 1)
            return m_TreeLevel1.Count;
        if (nr == 2)
            return m_TreeLevel2.Count;
        Debug.LogWarning("Unknown tree level!");
        return -1;
    }

    /// <summary>
    /// Level 2 has no collapse flag, so any nr other than 0 or 1 logs a warning and returns false.
    /// </summary>
    public bool GetTreeLvlCollapse(int nr)
    {
        if (nr == 0)
            return m_bTreeLevelCollapse0;
        if (nr == 1)
            return m_bTreeLevelCollapse1;
        Debug.LogWarning("Unknown tree level!");
        return false;
    }

    public void SetTreeLvlCollapse(int nr, bool collapse)
    {
        if (nr == 0)
            m_bTreeLevelCollapse0 = collapse;
        else if (nr == 1)
            m_bTreeLevelCollapse1 = collapse;
        else
            Debug.LogWarning("Unknown tree level!");
    }

    public int GetTreeLvlSelection(int nr)
    {
        if (nr == 0)
            return m_iTreeLevelSelection0;
        if (nr == 1)
            return m_iTreeLevelSelection1;
        if (nr == 2)
            return m_iTreeLevelSelection2;
        Debug.LogWarning("Unknown tree level!");
        return -1;
    }

    /// <summary>
    /// Stores the index only. The entry reference that the Get*FromTree methods read is set
    /// separately by SetSelectedTreeEntry.
    /// </summary>
    public void SetTreeLvlSelection(int nr, int selection)
    {
        if (nr == 0)
            m_iTreeLevelSelection0 = selection;
        else if (nr == 1)
            m_iTreeLevelSelection1 = selection;
        else if (nr == 2)
            m_iTreeLevelSelection2 = selection;
        else
            Debug.LogWarning("Unknown tree level!");
    }

    public TreeEntry GetSelectedTreeEntry(int nr)
    {
        if (nr == 0)
            return m_SelectedTreeEntry0;
        if (nr == 1)
            return m_SelectedTreeEntry1;
        if (nr == 2)
            return m_SelectedTreeEntry2;
        Debug.LogWarning("Unknown tree level!");
        return null;
    }

    /// <summary>
    /// entryNr must be a valid index in the chosen level. The ArrayList indexer throws outside that
    /// range, and an unknown level only logs a warning.
    /// </summary>
    public void SetSelectedTreeEntry(int nr, int entryNr)
    {
        if (nr == 0)
            m_SelectedTreeEntry0 = (TreeEntry)m_TreeLevel0[entryNr];
        else if (nr == 1)
            m_SelectedTreeEntry1 = (TreeEntry)m_TreeLevel1[entryNr];
        else if (nr == 2)
            m_SelectedTreeEntry2 = (TreeEntry)m_TreeLevel2[entryNr];
        else
            Debug.LogWarning("Unknown tree level!");
    }

    /// <summary>
    /// Only the upper bound is checked. A negative entryNr reaches the ArrayList indexer and
    /// throws.
    /// </summary>
    public TreeEntry GetTreeEntry(int treeNr, int entryNr)
    {
        if (treeNr == 0)
        {
            if (entryNr < m_TreeLevel0.Count)
                return (TreeEntry)m_TreeLevel0[entryNr];
            else
            {
                Debug.LogWarning("Entry nr is out of tree 0 range!");
                return null;
            }
        }

        if (treeNr == 1)
        {
            if (entryNr < m_TreeLevel1.Count)
                return (TreeEntry)m_TreeLevel1[entryNr];
            else
            {
                Debug.LogWarning("Entry nr is out of tree 1 range!");
                return null;
            }
        }

        if (treeNr == 2)
        {
            if (entryNr < m_TreeLevel2.Count)
                return (TreeEntry)m_TreeLevel2[entryNr];
            else
            {
                Debug.LogWarning("Entry nr is out of tree 2 range!");
                return null;
            }
        }

        Debug.LogWarning("Unknown tree level!");
        return null;
    }

    /// <summary>
    /// Height that the tree scroll view uses for its content. OnGUITree recomputes it while
    /// drawing.
    /// </summary>
    public int TreeHeight
    {
        get { return m_iTreeHeight; }
        set { m_iTreeHeight = value; }
    }

    //---------------------------------------------------------------
    public static FlatEditor GetInstance()
    {
        // Returns null until Awake has run, and again after the instance is destroyed.
        return ms_Instance;
    }

    //---------------------------------------------------------------
    void Awake()
    {
        // Awake runs before any Start, so other components can call GetInstance from their own
        // Start.
        ms_Instance = this;
    }

    //---------------------------------------------------------------
	void Start ()
    {
        // Needs a child named "Gizmo" that carries a Gizmo component. Without one, transform.Find
        // returns null and the GetComponent call on it throws.
        m_DBM = DatabaseManager.GetInstance();
        m_CGUI = CommonGUI.GetInstance();

        m_Gizmo = transform.Find("Gizmo").GetComponent<Gizmo>();
        // The gizmo starts hidden until something is selected or placed.
        ShowGizmos(false);

        // The color picker stays disabled until ForceMode enters WALLSIDE, and OnEscape disables
        // it again when that mode ends.
        m_ColorPicker.enabled = false;
	}

    //---------------------------------------------------------------
    void OnDestroy()
    {
        if (ms_Instance == this)
        {
            ms_Instance = null;
        }
    }
	
    //---------------------------------------------------------------
	void Update ()
    {
        // Polled before the enabled check, so a pending insertion keeps trying even while the
        // editor is disabled.
        if(waitForSelectedFurnishing)
        {
            WaitForSelectedFurnishing();
        }

        // Counts down every frame, enabled or not, so the block set after an insertion always ends
        // two frames later.
        if (m_iExternalSelectionBlock > 0)
            --m_iExternalSelectionBlock;

        if (!m_bEnabled)
            return;

        // Trace with a delay of 3: the first enabled frame lowers it to 2 and returns, the second
        // lowers it to 1 and returns, and the third reaches 0, runs InitNow and goes on with
        // picking and input in that same frame.
        if(m_iInitDelay > 0)
        {
            m_iInitDelay--;

            if(m_iInitDelay == 0)
            {
                InitNow();
            }
            else
                return;
        }

        // Hover picking pauses while the gizmo is highlighted or locked, so the highlight does not
        // change while a gizmo handle is dragged.
        if (!m_Gizmo.IsHighlighted() && !m_Gizmo.IsLocked())
            Pick(false);

        UpdateInput();
	}

    //---------------------------------------------------------------
    void FixedUpdate()
    {
        // The preview's own collider is switched off first so the ray does not hit the object
        // being placed. The gizmo then moves to the nearest hit within 1000 units, raised by 0.01
        // so it sits just above the surface. OnClickLMB switches the collider back on when the
        // object is placed.
        if (m_ActiveObject != null)
        {
            m_ActiveObject.GetComponent<Collider>().enabled = false;
            RaycastHit[] rchs = Physics.RaycastAll(m_Camera.ScreenPointToRay(Input.mousePosition), 1000.0f);
            if (rchs.Length > 0)
            {
                RaycastHit rch = Utils.GetClosestRaycastHit(ref rchs);
                m_Gizmo.MoveTo(rch.point + Vector3.up * 0.01f);
            }
        }
    }

    //---------------------------------------------------------------
    private void OnGUI()
    {
    }
    /// <summary>
    /// OnGUI above draws nothing, so all editor GUI appears only when this method is called.
    /// </summary>
    public void OnGUINow()
    {
        if (m_bBlocked)
            return;

        if (!m_bEnabled)
            return;
        
        // Input.mousePosition counts y from the bottom and GUI rectangles count it from the top.
        // On a 768-pixel-high screen, a mouse y of 700 becomes a GUI y of 68.
        m_vMouseCursorPos = Input.mousePosition;
        m_vMouseCursorPos.y = Screen.height - m_vMouseCursorPos.y;

        // The hover flag, the tooltip and the hovered entry are cleared before the panel of the
        // mode is drawn, so only the controls drawn in this frame can set them again.
        SetCursorOverUI(false, string.Empty);

        SetObjectInfo(null);

        switch (m_iMode)
        {
            case Mode.MAIN: OnGUIMain(); break;
            case Mode.FURNISHING: OnGUIFurnishing(); break;
            case Mode.WALLSIDE: OnGUIWallside(); break;
            case Mode.FLOOR: OnGUIFloor(); break;
            case Mode.ROOF: OnGUIRoof(); break;
            case Mode.TILES: OnGUITiles(); break;
            case Mode.WALLPAPERS: OnGUIWallpapers(); break;
        }

        // tooltip //
        if (m_sFloatingTooltip.Length > 1)
        {
            // The tooltip width is capped at 300 pixels and the height is measured for that
            // wrapped width; 16 and 9 pixels are added for padding. The box sits 20 pixels right
            // of the cursor, moves up if it would pass the bottom edge, and flips to the left side
            // of the cursor if it would pass the right edge.
            Rect r = new Rect(10, 10, 150, 25);
            Vector2 size = m_GS_Tooltip.CalcSize(new GUIContent(m_sFloatingTooltip));
            if (size.x > 300)
                size.x = 300;
            float h = m_GS_Tooltip.CalcHeight(new GUIContent(m_sFloatingTooltip), size.x);
            r = new Rect(Input.mousePosition.x + 20.0f, Screen.height - Input.mousePosition.y, size.x + 16, h + 9);

            if(r.y + r.height > Screen.height)
            {
                r.y = Screen.height - r.height;
            }
            if(r.x + r.width > Screen.width)
            {
                r.x = Input.mousePosition.x - 20.0f - size.x - 16;
            }
            GUI.Label(r, m_sFloatingTooltip, m_GS_Tooltip);
        }

        // The online panel is drawn only in MAIN mode, with the editor shown, no grid open and no
        // entry chosen.
        if (!m_bHidden && !IsProductList() && !IsSelection() && m_iMode == Mode.MAIN)
        {
            Online.Get().OnGUINow();
        }

        // While the database is still loading, a banner next to the side menu names the
        // manufacturer currently loading.
        if (!m_bHidden && !m_DBM.IsFullyLoaded())
        {
            GUI.Label(new Rect(m_iWidth, 5, 250, 30), string.Empty, m_GS_Bkg);
            GUI.Label(new Rect(m_iWidth + 5, 10, 300, 30), 
                Texts.Get("LoadingElement") + " " + m_DBM.GetManufacturerCurrentlyLoading(),
                m_GS_Label);
        }

    }
    /// <summary>
    /// MAIN panel: three icon buttons on the left, with nothing drawn while the online layer is in
    /// dialog mode.
    /// </summary>
    private void OnGUIMain()
    {
        if (Online.Get().IsDialogMode())
            return;

        int x = 5;
        int y = 170;
        
        if (m_CGUI.TooltipIconButton(new Rect(x, y, 32, 32), m_IconTex_Furnishing, Texts.Get("FED_FurnishingTT")))
        {
            // The filter is reset before ForceMode, because ForceMode calls FillTree, which reads
            // m_iFilteringMode to build the category list.
            SetFilterMode(FilteringMode.ALL);
            ForceMode(Mode.FURNISHING);
        }

        x = 5;
        y += 34;
        if (m_CGUI.TooltipIconButton(new Rect(x, y, 32, 32), m_IconTex_LoadProject, Texts.Get("LoadProject")))
        {
            Online.Get().ShowLoadProjectList(true);
        }

        x += 34;
        if (m_CGUI.TooltipIconButton(new Rect(x, y, 32, 32), m_IconTex_SaveProject, Texts.Get("SaveProject")))
        {
            Online.Get().ShowSaveProjectDialog(true);
        }
    }
    /// <summary>
    /// FURNISHING panel. Grid state shows thumbnails; detail state polls the download of the chosen
    /// entry and creates the preview once the prefab is ready. Layout: the tree sits on the left, a
    /// top panel starts at x 225 and runs 181 pixels high, grid cells are 130 pixels with a
    /// 135-pixel stride, and d is the inset of the thumbnail inside its button.
    /// </summary>
    private void OnGUIFurnishing()
    {
        float px = 235, py = 155, bx = (Screen.width - 170), by = Screen.height - m_iBottomDistance - 105;
        float d = 2, w = 130, h = 130, s = h + 5;
        // The top panel covers y 7 to 188, which is why click filtering elsewhere treats y up to
        // 190 as UI.
        GUI.Label(new Rect(225, 7, Screen.width - 232, 181), string.Empty, m_GS_Bkg);
        if(new Rect(225, 7, Screen.width - 232, 181).Contains(m_vMouseCursorPos))
        {
            SetCursorOverUI(true, string.Empty);
        }

        // tree
        OnGUITree();

        if (m_bManufacturersList)
        {
            py = 196;
            // Columns fill the width left after the tree. With a 1280-pixel screen, bx is 1110,
            // (1110 - 95) / 135 = 7.5, so there are 7 columns; 20 entries give ceil(20 / 7) = 3
            // rows and a content height of 405.
            int cols = (int)Mathf.Floor((bx - 95) / s), rows = (int)Mathf.Ceil((float)m_ObjectList.Count / (float)cols);
            by = Screen.height - 210;
            GUI.Label(new Rect(px - 10, py - 5, Screen.width - 232, Screen.height - 190), string.Empty, m_GS_Bkg);
            // The scroll view shows an area of height `by` over content that is rows * s high.
            // Cell rectangles below use content coordinates.
            m_vObjectScroll = GUI.BeginScrollView(new Rect(px, py + 5, Screen.width - 252, by), m_vObjectScroll, new Rect(px, py, (Screen.width - 252), rows * s));
            int i = 0;
            int row = 0;
            for (int o = 0; o < m_ObjectList.Count; o++)
            {
                DatabaseEntry dbe = (DatabaseEntry)m_ObjectList[o];

                Rect r = new Rect(px + i * s, py + row * s + 5, w, h);
                
                // The button is drawn first and the thumbnail label on top of it, so the whole
                // cell stays clickable. A click chooses the entry and leaves the grid for the
                // detail view.
                if (BigSquareButton(r, string.Empty))
                {
                    OnDatabaseObjectSelected(dbe);
                    m_bManufacturersList = false;
                }

                // A thumbnail not yet downloaded shows a percentage instead, and its download is
                // requested again on every frame until it reports as downloaded.
                if (dbe.IsThumbnailDownloaded())
                {
                    m_GS.normal.background = dbe.GetThumbnail();
                    GUI.Label(new Rect(px + i * s + d, py + row * s + d + 5, w - 2 * d, h - 2 * d), string.Empty, m_GS);
                }
                else
                {
                    GUI.Label(new Rect(px + i * s + d, py + row * s + d + 5, w - 2 * d, h - 2 * d), 
                        Texts.Get(72) + Mathf.RoundToInt(dbe.GetThumbnailProgress() * 100) + "%",
                        m_GS_LabelCentered);
                    dbe.StartDownloadingThumbnail();
                }

                // The cell rectangles scroll with the content, so the scroll offset is added to
                // the cursor y before the hover test.
                m_vTemp = m_vMouseCursorPos;
                m_vTemp.y += m_vObjectScroll.y;
                if (r.Contains(m_vTemp))
                {
                    SetCursorOverUI(true, string.Empty);
                    SetObjectInfo(dbe);
                }
                
                i++;
                if (i >= cols)
                {
                    i = 0;
                    row++;
                }
            }
            GUI.EndScrollView();

            // With an empty list, a centered notice replaces the grid.
            if (m_ObjectList.Count == 0)
            {
                GUI.Label(new Rect(px, py, bx - 100, 30), Texts.Get("NothingToDisplay"), m_GS_LabelCentered);
            }
        }
        else
        {
            // Detail state: each frame asks whether the chosen entry has finished downloading. The
            // preview is created on the first frame where the prefab is available.
            if (m_iSelectedDatabaseObjectID != -1)
            {
                if (IsDownloaded(m_iSelectedDatabaseObjectID))
                {
                    m_ActivePrefab = GetPrefab(m_iSelectedDatabaseObjectID);
                    if (m_DBE != null && !m_DBE.IsThumbnailDownloaded())
                    {
                        m_DBE.StartDownloadingThumbnail(true);
                    }
                    if (m_ActivePrefab != null)
                    {
                        if (m_AreaGizmo != null)
                        {
                            // A prefab with a Fence component is not placed as a furnishing. It is
                            // handed to the area gizmo, the editor leaves the mode, and the return
                            // skips the rest of this frame's drawing.
                            Fence frLayer = m_ActivePrefab.GetComponent<Fence>();
                            if (frLayer != null)
                            {
                                m_AreaGizmo.SetFencePrefab(frLayer);
                                OnEscape();

                                return;
                            }
                        }

                        if (m_ActiveObject == null)
                        {
                            m_ActiveObject = InsertObject(m_ActivePrefab, m_sActiveID);
                            // With no hit under the cursor nothing is inserted yet; the next
                            // frame tries again.
                            if (m_ActiveObject != null)
                            {
                                ShowGizmos(true);
                                m_Gizmo.SetRenderersEnabled(false, true);
                                // InsertObject has already selected the new instance through
                                // OnFurnishingSelected, so m_Selected is the preview here, and the
                                // gizmo attaches to it with its renderers hidden.
                                m_Gizmo.AttachObject(m_Selected, true);
                                m_DBE = m_DBM.GetEntryByElementID(m_Selected.name);

                                DatabaseObject dbo = m_ActiveObject.GetComponent<DatabaseObject>();
                                if (dbo != null)
                                {
                                    // A house or storey is committed at once instead of following
                                    // the cursor. The planner is told about it, it is moved to the
                                    // origin, and a DOMY object is raised by 0.26. m_ActiveObject
                                    // is cleared first, so the Close call that follows does not
                                    // destroy it.
                                    if (dbo.m_iCategory == DatabaseObject.Category.KONDYGNACJE ||
                                        dbo.m_iCategory == DatabaseObject.Category.DOMY)
                                    {
                                        if (m_Planner != null)
                                        {
                                            m_Planner.SendMessage("OnHouseLoaded", m_ActiveObject, SendMessageOptions.RequireReceiver);
                                        }
                                        m_ActiveObject.transform.position = Vector3.zero;
                                        if (dbo.m_iCategory == DatabaseObject.Category.DOMY)
                                            m_ActiveObject.transform.position += Vector3.up * 0.26f;

                                        m_ActiveObject = null;
                                        Close(false);
                                    }
                                }
                            }
                        }
                    }

                    // This hint uses the expansion value of the last frame, because
                    // OnGUIObjectInfo sets m_fDescriptionExpansion to zero and computes it again
                    // further down in this method.
                    if (m_fDescriptionExpansion <= 0)
                        GUI.Label(new Rect(377, 138, 400, 30), Texts.Get(88), m_GS_Label);

                }
                else if (m_fDescriptionExpansion <= 0)
                {
                    // While the download runs, the same place shows its progress as a rounded
                    // percentage.
                    GUI.Label(new Rect(377, 138, 400, 30), Texts.Get(72) + GetProgressString(m_iSelectedDatabaseObjectID),
                        m_GS_Label);
                }
            }
        }

        // Drawn after the grid loop, so the entry hovered in this frame is already stored. The
        // buttons below read the expansion value it sets in this frame.
        OnGUIObjectInfo();

        if (m_fDescriptionExpansion <= 0)
        {
            if (!m_bManufacturersList)
            {
                // Going back to the grid drops the preview, the chosen entry, the variant swatches
                // and the entry index, so no half-placed object is left behind.
                if (GUI.Button(new Rect(220, 154, 152, 30), Texts.Get("ShowList"), m_GS_Button))
                {
                    m_bManufacturersList = true;
                    m_ActivePrefab = null;
                    DestroyActiveObject();
                    ClearDBE();
                    m_SelectedMaterialVariants = null;
                    m_iSelectedDatabaseObjectID = -1;
                }
            }

            // The buttons depend on state: while a preview exists, only "stop placing" is offered.
            // Once it is placed, the same entry can be inserted again or the selected object
            // deleted. With no selection, only "insert again" is offered.
            if (m_Selected != null)
            {
                if (m_ActiveObject != null)
                {
                    if (GUI.Button(new Rect(375, 154, 240, 30), Texts.Get("FED_StopPlacingObject"), m_GS_Button))
                    {
                        if (m_Selected != null)
                        {
                            OnObjectDeselected(m_Selected);
                        }

                        DestroyActiveObject();
                        m_ActivePrefab = null;
                        m_iSelectedDatabaseObjectID = -1;
                    }
                }
                else
                {
                    if (m_DBE != null)
                    {
                        if (GUI.Button(new Rect(375, 154, 240, 30), Texts.Get("InsertAgain"), m_GS_Button))
                        {
                            OnDatabaseObjectSelected(m_DBE);
                        }

                        if (GUI.Button(new Rect(615, 154, 240, 30), Texts.Get("DeleteSelected"), m_GS_Button))
                        {
                            OnDelete();
                        }
                    }
                }
            }
            else
            {
                if (m_DBE != null)
                {
                    if (GUI.Button(new Rect(375, 154, 240, 30), Texts.Get("InsertAgain"), m_GS_Button))
                    {
                        OnDatabaseObjectSelected(m_DBE);
                    }
                }
            }

            if (m_DBE != null && m_DBE.HasProductLink())
            {
                // The GUIStyle is shared by every button, so its alignment is changed only for
                // this button and restored right after.
                TextAnchor cachedAlignment = m_GS_Button.alignment;
                m_GS_Button.alignment = TextAnchor.MiddleLeft;
                if (GUI.Button(new Rect(500, 108, 152, 30), Texts.Get("ProductLink"), m_GS_Button))
                {
                    OpenProductLink(m_DBE.GetProductLink());
                }
                m_GS_Button.alignment = cachedAlignment;
            }

            // Close button in the bottom-left corner, 74 pixels above the screen's lower edge.
            int Y = Screen.height - 74;
            GUI.Label(new Rect(7, Y, 213, 43), string.Empty, m_GS_Bkg);
            if (GUI.Button(new Rect(7, Y + 5, 203, 33), Texts.Get("CloseQ"), m_GS_Button))
            {
                Close(false);
            }
        }
    }
    /// <summary>
    /// TILES panel. It shares the grid layout of the furnishing panel, but fits thumbnails to their
    /// aspect ratio, and in detail state it creates the preview without the house handling.
    /// </summary>
    private void OnGUITiles()
    {
        float px = 235, py = 155, bx = Screen.width - 170, by = Screen.height - m_iBottomDistance - 105;
        float d = 2, w = 130, h = 130, s = h + 5;

        GUI.Label(new Rect(225, 7, Screen.width - 232, 181), string.Empty, m_GS_Bkg);

        if(new Rect(225, 7, Screen.width - 232, 181).Contains(m_vMouseCursorPos))
        {
            SetCursorOverUI(true, string.Empty);
        }

        // tree
        OnGUITree();

        if (m_bManufacturersList)
        {
            py = 196;
            int cols = (int)Mathf.Floor((bx - 95) / s), rows = (int)Mathf.Ceil((float)m_ObjectList.Count / (float)cols);
            by = Screen.height - 210;
            GUI.Label(new Rect(px - 10, py - 5, Screen.width - 232, Screen.height - 190), string.Empty, m_GS_Bkg);
            m_vObjectScroll = GUI.BeginScrollView(new Rect(px, py + 5, Screen.width - 252, by), m_vObjectScroll, new Rect(px, py, (Screen.width - 252), rows * s));
            int i = 0;
            int row = 0;
            for (int o = 0; o < m_ObjectList.Count; o++)
            {
                DatabaseEntry dbe = (DatabaseEntry)m_ObjectList[o];

                Rect r = new Rect(px + i * s, py + row * s + 5, w, h);
                
                if (BigSquareButton(r, string.Empty))
                {
                    OnDatabaseObjectSelected(dbe);
                    m_bManufacturersList = false;
                }

                if (dbe.IsThumbnailDownloaded())
                {
                    m_GS.normal.background = dbe.GetThumbnail();
                    // Thumbnails keep their aspect inside the 130-pixel cell. For an aspect of 2,
                    // the height becomes 130 / 2 = 65 and the image is moved down by 65 - 32.5 =
                    // 32.5 pixels to center it. For an aspect of 0.5, the width becomes 65 and it
                    // is moved right by 32.5 pixels instead.
                    float fAspect = dbe.GetThumbnailAspect();

                    if(fAspect >= 1)
                        GUI.Label(new Rect(px + i * s + d, py + row * s + d + 5 + 0.5f * (h) - 0.5f * (h / fAspect),
                            w - 2 * d, h / fAspect - 2 * d), string.Empty, m_GS);
                    else
                        GUI.Label(new Rect(px + i * s + d + 0.5f * w - 0.5f * w * fAspect, py + row * s + d + 5,
                            w * fAspect - 2 * d, h - 2 * d), string.Empty, m_GS);
                }
                else
                {
                    GUI.Label(new Rect(px + i * s + d, py + row * s + d + 5, w - 2 * d, h - 2 * d),
                        Texts.Get(72) + Mathf.RoundToInt(dbe.GetThumbnailProgress() * 100) + "%",
                        m_GS_LabelCentered);
                    dbe.StartDownloadingThumbnail();
                }

                m_vTemp = m_vMouseCursorPos;
                m_vTemp.y += m_vObjectScroll.y;
                if (r.Contains(m_vTemp))
                {
                    SetCursorOverUI(true, string.Empty);
                    SetObjectInfo(dbe);
                }
                
                i++;
                if (i >= cols)
                {
                    i = 0;
                    row++;
                }
            }
            GUI.EndScrollView();

            if (m_ObjectList.Count == 0)
            {
                GUI.Label(new Rect(px, py, bx - 100, 30), Texts.Get("NothingToDisplay"), m_GS_LabelCentered);
            }
        }
        else
        {
            // The detail state runs only after the download is finished. It fetches the prefab,
            // starts the full thumbnail download if needed, and creates a preview when none
            // exists.
            if (m_iSelectedDatabaseObjectID != -1 && IsDownloaded(m_iSelectedDatabaseObjectID))
            {
                m_ActivePrefab = GetPrefab(m_iSelectedDatabaseObjectID);
                if (m_DBE != null && !m_DBE.IsThumbnailDownloaded())
                {
                    m_DBE.StartDownloadingThumbnail(true);
                }

                if (m_ActivePrefab != null)
                {
                    if (m_AreaGizmo != null)
                    {
                        Fence frLayer = m_ActivePrefab.GetComponent<Fence>();
                        if (frLayer != null)
                        {
                            m_AreaGizmo.SetFencePrefab(frLayer);
                            OnEscape();
                        }
                    }

                    if (m_ActiveObject == null)
                    {
                        m_ActiveObject = InsertObject(m_ActivePrefab, m_sActiveID);
                        ShowGizmos(true);
                        m_Gizmo.SetRenderersEnabled(false, true);
                        m_Gizmo.AttachObject(m_Selected, true);
                        m_DBE = m_DBM.GetEntryByElementID(m_Selected.name);
                    }
                }

                if (m_fDescriptionExpansion <= 0)
                    GUI.Label(new Rect(377, 138, 400, 30), Texts.Get(88), m_GS_Label);
            }
        }

        OnGUIObjectInfo();

        if (m_fDescriptionExpansion <= 0)
        {
            if (!m_bManufacturersList)
            {
                if (GUI.Button(new Rect(220, 154, 152, 30), Texts.Get("ShowList"), m_GS_Button))
                {
                    m_bManufacturersList = true;
                    m_ActivePrefab = null;
                    DestroyActiveObject();
                    ClearDBE();
                    m_SelectedMaterialVariants = null;
                    m_iSelectedDatabaseObjectID = -1;
                }
            }

            // "Stop flooring" ends tiling: it deselects, destroys the preview and drops the tile
            // texture, so clicks no longer apply tiles.
            if (m_SelectedTileTex != null)
            {
                if (GUI.Button(new Rect(375, 154, 240, 30), Texts.Get("StopFlooring"), m_GS_Button))
                {
                    if (m_Selected != null)
                    {
                        OnObjectDeselected(m_Selected);
                    }
                    DestroyActiveObject();
                    m_ActivePrefab = null;
                    m_SelectedTileTex = null;
                    m_iSelectedDatabaseObjectID = -1;
                }
            }

            // The usage hint is shown whenever the grid is closed.
            if (!m_bManufacturersList)
                GUI.Label(new Rect(375, 128, 700, 30), Texts.Get("TileUsageInfo"), m_GS_Label);

            if (m_DBE != null && m_DBE.HasProductLink())
            {
                TextAnchor cachedAlignment = m_GS_Button.alignment;
                m_GS_Button.alignment = TextAnchor.MiddleLeft;
                if (GUI.Button(new Rect(500, 108, 152, 30), Texts.Get("ProductLink"), m_GS_Button))
                {
                    OpenProductLink(m_DBE.GetProductLink());
                }
                m_GS_Button.alignment = cachedAlignment;
            }

            int Y = Screen.height - 68;
            GUI.Label(new Rect(0, Y, 155, 43), string.Empty, m_GS_Bkg);
            if (GUI.Button(new Rect(0, Y + 5, 145, 33), Texts.Get("CloseQ"), m_GS_Button))
            {
                Close(false);
            }
        }
    }
    /// <summary>
    /// WALLPAPERS panel. The grid works as for tiles. In detail state no prefab is used: the image
    /// and 2D size of the entry are loaded into m_ActiveImage and m_vSelectedTileSize, which arm
    /// placement on the next wall click.
    /// </summary>
    private void OnGUIWallpapers()
    {
        float px = 235, py = 155, bx = Screen.width - 170, by = Screen.height - m_iBottomDistance - 105;
        float d = 2, w = 130, h = 130, s = h + 5;

        GUI.Label(new Rect(225, 7, Screen.width - 232, 181), string.Empty, m_GS_Bkg);
        if(new Rect(225, 7, Screen.width - 232, 181).Contains(m_vMouseCursorPos))
        {
            SetCursorOverUI(true, string.Empty);
        }

        // tree
        OnGUITree();

        if (m_bManufacturersList)
        {
            py = 196;
            int cols = (int)Mathf.Floor((bx - 95) / s), rows = (int)Mathf.Ceil((float)m_ObjectList.Count / (float)cols);
            by = Screen.height - 210;
            GUI.Label(new Rect(px - 10, py - 5, Screen.width - 232, Screen.height - 190), string.Empty, m_GS_Bkg);
            m_vObjectScroll = GUI.BeginScrollView(new Rect(px, py + 5, Screen.width - 252, by), m_vObjectScroll, new Rect(px, py, (Screen.width - 252), rows * s));
            int i = 0;
            int row = 0;
            for (int o = 0; o < m_ObjectList.Count; o++)
            {
                DatabaseEntry dbe = (DatabaseEntry)m_ObjectList[o];

                Rect r = new Rect(px + i * s, py + row * s + 5, w, h);
                
                if (BigSquareButton(r, string.Empty))
                {
                    OnDatabaseObjectSelected(dbe);
                    m_bManufacturersList = false;
                }

                if (dbe.IsThumbnailDownloaded())
                {
                    m_GS.normal.background = dbe.GetThumbnail();
                    float fAspect = dbe.GetThumbnailAspect();
                    if (fAspect >= 1)
                        GUI.Label(new Rect(px + i * s + d, py + row * s + d + 5 + 0.5f * (h) - 0.5f * (h / fAspect),
                            w - 2 * d, h / fAspect - 2 * d), string.Empty, m_GS);
                    else
                        GUI.Label(new Rect(px + i * s + d + 0.5f * w - 0.5f * w * fAspect, py + row * s + d + 5,
                            w * fAspect - 2 * d, h - 2 * d), string.Empty, m_GS);
                }
                else
                {
                    GUI.Label(new Rect(px + i * s + d, py + row * s + d + 5, w - 2 * d, h - 2 * d),
                        Texts.Get(72) + Mathf.RoundToInt(dbe.GetThumbnailProgress() * 100) + "%",
                        m_GS_LabelCentered);
                    dbe.StartDownloadingThumbnail();
                }

                m_vTemp = m_vMouseCursorPos;
                m_vTemp.y += m_vObjectScroll.y;
                if (r.Contains(m_vTemp))
                {
                    SetCursorOverUI(true, string.Empty);
                    SetObjectInfo(dbe);
                }
                i++;
                if (i >= cols)
                {
                    i = 0;
                    row++;
                }
            }
            GUI.EndScrollView();

            if (m_ObjectList.Count == 0)
            {
                GUI.Label(new Rect(px, py, bx - 100, 30), Texts.Get("NothingToDisplay"), m_GS_LabelCentered);
            }
        }
        else
        {
            // m_DBE must also be set here, because the image and size are read from it.
            if (m_iSelectedDatabaseObjectID != -1 && IsDownloaded(m_iSelectedDatabaseObjectID) && m_DBE != null)
            {
                if (!m_DBE.IsThumbnailDownloaded())
                {
                    m_DBE.StartDownloadingThumbnail(true);
                }

                m_ActiveImage = m_DBE.GetImage();
                m_vSelectedTileSize = m_DBE.GetSize2d();
            }
        }

        OnGUIObjectInfo();

        // When a placed wall element is selected, its width and height are shown at the top.
        if (m_SelectedWallElement != null)
        {
            int x = 380, y = 60;
            GUI.Label(new Rect(x, y, 800, 40), Texts.Get("WallElementDims") + " " + m_SelectedWallElement.GetWidth(true) +
                " x " + m_SelectedWallElement.GetHeight(true), m_GS_Label);
        }

        if (m_fDescriptionExpansion <= 0)
        {
            if (!m_bManufacturersList)
            {
                if (GUI.Button(new Rect(220, 154, 152, 30), Texts.Get("ShowList"), m_GS_Button))
                {
                    m_bManufacturersList = true;
                    m_ActivePrefab = null;
                    DestroyActiveObject();
                    ClearDBE();
                    m_SelectedMaterialVariants = null;
                    // The selected wall element is told it is deselected before the reference is
                    // dropped, so it can undo its selected state.
                    if(m_SelectedWallElement != null)
                        m_SelectedWallElement.OnDeselected();
                    m_SelectedWallElement = null;
                    m_iSelectedDatabaseObjectID = -1;
                }
            }

            // While an image is armed, only "stop wallpapering" is offered. It clears the image,
            // the tile texture and the entry index.
            if (m_ActiveImage != null)
            {
                if (GUI.Button(new Rect(375, 154, 240, 30), Texts.Get("StopWallpapering"), m_GS_Button))
                {
                    if (m_Selected != null)
                    {
                        OnObjectDeselected(m_Selected);
                    }
                    DestroyActiveObject();
                    m_ActivePrefab = null;
                    m_SelectedTileTex = null;
                    m_ActiveImage = null;
                    m_iSelectedDatabaseObjectID = -1;
                }
            }
            else
            {
                // Without an armed image, the current entry can be armed again. The current
                // selection is released first, so the next click places the wallpaper instead of
                // acting on it.
                if (m_DBE != null)
                {
                    if (GUI.Button(new Rect(375, 154, 240, 30), Texts.Get("InsertAgain"), m_GS_Button))
                    {
                        if (m_Selected != null)
                        {
                            OnObjectDeselected(m_Selected);
                        }

                        OnDatabaseObjectSelected(m_DBE);
                    }
                    if(m_Selected != null)
                    {
                        if (GUI.Button(new Rect(615, 154, 240, 30), Texts.Get("DeleteSelected"), m_GS_Button))
                        {
                            OnDelete();
                        }
                    }
                }
            }

            // The top line shows download progress while the entry is loading, and the usage hint
            // once an image is armed.
            if (!m_bManufacturersList && m_DBE != null)
            {
                if (!m_DBE.IsDownloaded())
                {
                    GUI.Label(new Rect(375, 128, 700, 30), Texts.Get("LoadingElement") + " " + m_DBE.GetProgressString(), m_GS_Label);
                }
                else
                {
                    if (m_ActiveImage != null)
                    {
                        GUI.Label(new Rect(375, 128, 700, 30), Texts.Get("WallpaperUsageInfo"), m_GS_Label);
                    }
                }
            }

            if (m_DBE != null && m_DBE.HasProductLink())
            {
                TextAnchor cachedAlignment = m_GS_Button.alignment;
                m_GS_Button.alignment = TextAnchor.MiddleLeft;
                if (GUI.Button(new Rect(500, 108, 152, 30), Texts.Get("ProductLink"), m_GS_Button))
                {
                    OpenProductLink(m_DBE.GetProductLink());
                }
                m_GS_Button.alignment = cachedAlignment;
            }

            int Y = Screen.height - 68;
            GUI.Label(new Rect(0, Y, 155, 43), string.Empty, m_GS_Bkg);
            if (GUI.Button(new Rect(0, Y + 5, 145, 33), Texts.Get("CloseQ"), m_GS_Button))
            {
                Close(false);
            }
        }
    }
    /// <summary>
    /// ROOF panel. Its top panel is shorter, 149 pixels, and the grid starts higher. A grid click
    /// applies the roofing at once through ApplyRoofing instead of choosing an entry, and the close
    /// button leaves the mode through OnEscape.
    /// </summary>
    private void OnGUIRoof()
    {
        float px = 235, py = 155, bx = (Screen.width - 170), by = Screen.height - m_iBottomDistance - 105;
        float d = 2, w = 130, h = 130, s = h + 5;
        GUI.Label(new Rect(225, 7, Screen.width - 232, 149), string.Empty, m_GS_Bkg);

        // tree
        OnGUITree();
        
        if (m_bManufacturersList)
        {
            py = 164;
            // The roof grid does not subtract 95 from the width. With bx = 1110, 1110 / 135 = 8.2,
            // so there are 8 columns.
            int cols = (int)Mathf.Floor(bx / s), rows = (int)Mathf.Ceil((float)m_ObjectList.Count / (float)cols);
            by = Screen.height - 210;
            GUI.Label(new Rect(px - 10, py - 5, Screen.width - 232, Screen.height - 190), string.Empty, m_GS_Bkg);
            m_vObjectScroll = GUI.BeginScrollView(new Rect(px, py + 5, Screen.width - 252, by), m_vObjectScroll, new Rect(px, py, (Screen.width - 252), rows * s));
            int i = 0;
            int row = 0;
            for (int o = 0; o < m_ObjectList.Count; o++)
            {
                DatabaseEntry dbe = (DatabaseEntry)m_ObjectList[o];

                Rect r = new Rect(px + i * s, py + row * s + 5, w, h);
                
                if (BigSquareButton(r, string.Empty))
                {
                    ApplyRoofing(dbe);
                    m_bManufacturersList = false;
                }

                if (dbe.IsThumbnailDownloaded())
                {
                    m_GS.normal.background = dbe.GetThumbnail();
                    GUI.Label(new Rect(px + i * s + d, py + row * s + d + 5, w - 2 * d, h - 2 * d), string.Empty, m_GS);
                }
                else
                {
                    GUI.Label(new Rect(px + i * s + d, py + row * s + d + 5, w - 2 * d, h - 2 * d),
                        Texts.Get(72) + Mathf.RoundToInt(dbe.GetThumbnailProgress() * 100) + "%",
                        m_GS_LabelCentered);
                    dbe.StartDownloadingThumbnail();
                }

                m_vTemp = m_vMouseCursorPos;
                m_vTemp.y += m_vObjectScroll.y;
                if (r.Contains(m_vTemp))
                {
                    SetCursorOverUI(true, string.Empty);
                    SetObjectInfo(dbe);
                }
                i++;
                if (i >= cols)
                {
                    i = 0;
                    row++;
                }
            }
            GUI.EndScrollView();

            if (m_ObjectList.Count == 0)
            {
                GUI.Label(new Rect(px, py, bx - 100, 30), Texts.Get("NothingToDisplay"), m_GS_LabelCentered);
            }
        }
        else
        {
            if (m_iSelectedDatabaseObjectID != -1)
            {
                if (IsDownloaded(m_iSelectedDatabaseObjectID))
                {
                    m_ActivePrefab = GetPrefab(m_iSelectedDatabaseObjectID);
                    if (!m_DBE.IsThumbnailDownloaded())
                    {
                        m_DBE.StartDownloadingThumbnail(true);
                    }
                    if (m_ActivePrefab != null && m_AreaGizmo != null)
                    {
                        Fence frLayer = m_ActivePrefab.GetComponent<Fence>();
                        if (frLayer != null)
                        {
                            m_AreaGizmo.SetFencePrefab(frLayer);
                            OnEscape();
                        }
                    }

                    // Shown once the chosen entry has downloaded; while it loads, the next branch
                    // shows the progress.
                    GUI.Label(new Rect(377, 106, 400, 30), Texts.Get(88), m_GS_Label);

                }
                else
                {
                    GUI.Label(new Rect(377, 106, 400, 30), Texts.Get(72) + GetProgressString(m_iSelectedDatabaseObjectID), m_GS_Label);
                }
            }
        }

        OnGUIObjectInfo();

        if (!m_bManufacturersList)
        {
            // "Show list" here also clears the entry and the preview, but leaves the material
            // variants as they are.
            if (GUI.Button(new Rect(340, 122, 152, 30), Texts.Get("ShowList"), m_GS_Button))
            {
                m_bManufacturersList = true;
                m_ActivePrefab = null;
                DestroyActiveObject();
                ClearDBE();
                m_iSelectedDatabaseObjectID = -1;
            }
        }

        int Y = Screen.height - 68;
        GUI.Label(new Rect(0, Y, 155, 43), string.Empty, m_GS_Bkg);
        if (GUI.Button(new Rect(0, Y + 5, 145, 33), Texts.Get("CloseQ"), m_GS_Button))
        {
            OnEscape();
        }
    }
    
    /// <summary>
    /// Catalog tree on the left: a search box on top, then a scroll view with up to three nested
    /// levels, and a sorting toggle at the bottom. Each click changes the selection and rebuilds
    /// the tree with FillTree, and a click on a final node also refills the object list.
    /// </summary>
    private void OnGUITree()
    {
        int x = 15;
        int y = 15;
        int w = 213;
        int h = 40;

        GUI.Label(new Rect(x - 8, y - 8, w, h), string.Empty, m_GS_Bkg);

        bool bSetFocus = false;
        // Clicking the search button shows the text field. FocusControl is called again after the
        // field is created under the name "CatSearch", so the keyboard focus lands on it in the
        // same frame.
        if (!m_bCatalogSearch && GUI.Button(new Rect(x - 8, y - 8, w, h), "Szukaj...", m_GS_Button))
        {
            m_bCatalogSearch = true;
            bSetFocus = true;
            GUI.FocusControl("CatSearch");
        }
        if (m_bCatalogSearch)
        {
            GUI.SetNextControlName("CatSearch");
            m_sCatalogSearch = GUI.TextField(new Rect(x - 2, y - 2, w - 44, h - 14), m_sCatalogSearch);
            if (bSetFocus)
            {
                GUI.FocusControl("CatSearch");
            }
            // Closing the search refills the list from the tree. The method returns at once, so
            // the rest of the tree is drawn again on the next frame.
            if (IconButton(new Rect(x + 164, y - 8, 40, h), m_CloseTex))
            {
                OnClearCatalogSearch();
                return;
            }
        }

        y = 60;
        GUI.Label(new Rect(x - 8, y - 8, 213, Screen.height - 128), string.Empty, m_GS_Bkg);
        // The content height comes from the last frame's m_iTreeHeight. The value is then set to
        // zero and summed again from the rows drawn below.
        m_vTreeScroll = GUI.BeginScrollView(new Rect(x - 8, y - 8, 208, Screen.height - 115), m_vTreeScroll, 
            new Rect(x - 8, y - 8, 188, m_iTreeHeight));
        m_iTreeHeight = 0;
        for (int c = 0; c < m_TreeLevel0.Count; c++)
        {
            TreeEntry te = (TreeEntry)m_TreeLevel0[c];

            if (GUI.Button(new Rect(x, y, 200, m_iTreeSpacingLevel0 - 1), te.GetDisplayText(), m_GS_TreeLevel0))
            {
                // A final entry opens its object list right away. The manufacturer, collection and
                // category are taken from the selected entries at all levels.
                if (te.IsFinal())
                {
                    m_iTreeLevelSelection0 = c;
                    m_SelectedTreeEntry0 = (TreeEntry)m_TreeLevel0[m_iTreeLevelSelection0];
                    FillTree(false);

                    string m = GetManufacturerFromTree();
                    string col = GetCollectionIDFromTree();
                    DatabaseObject.Category cat = GetCategoryFromTree();
                    FillObjectList(true, m, col, cat);
                }
                else
                {
                    // For a branch at level 0: with the level collapsed, a click opens the entry.
                    // Clicking the open entry again collapses it and clears the index. Clicking
                    // another entry moves the selection to it. For example, clicking row 2 twice
                    // opens it, then closes it.
                    if(m_bTreeLevelCollapse0)
                    {
                        m_bTreeLevelCollapse0 = false;
                        m_iTreeLevelSelection0 = c;
                        m_SelectedTreeEntry0 = (TreeEntry)m_TreeLevel0[m_iTreeLevelSelection0];
                    }
                    else if (m_iTreeLevelSelection0 == c)
                    {
                        m_bTreeLevelCollapse0 = true;
                        m_iTreeLevelSelection0 = -1;
                    }
                    else
                    {
                        m_iTreeLevelSelection0 = c;
                        m_SelectedTreeEntry0 = (TreeEntry)m_TreeLevel0[m_iTreeLevelSelection0];
                    }

                    FillTree(false);
                }
                // FillTree has just cleared the lists this loop is walking, so the method stops
                // here and the tree is drawn from the new lists on the next frame.
                return;
            }

            // Counts after the name are shown at level 0 only in categories-first order. The label
            // is moved right by the measured width of the text, so the counter follows the name
            // directly.
            if (m_bTreeCategoriesFirstMode)
            {
                if(te.GetCount() > 0)
                {
                    Vector2 size = m_GS_TreeLevel0.CalcSize(new GUIContent(te.GetText()));
                    GUI.Label(new Rect(x + size.x, y - 1, 200, m_iTreeSpacingLevel0 - 1), " (" + te.GetCount() + ")",
                        m_GS_TreeCounter);
                }
            }

            y += m_iTreeSpacingLevel0;
            m_iTreeHeight += m_iTreeSpacingLevel0;

            // Children are drawn only under the open level-0 row, and their rows add to y and to
            // the tree height in the same way.
            if (c == m_iTreeLevelSelection0)
            {
                for (int i = 0; i < m_TreeLevel1.Count; i++)
                {
                    te = (TreeEntry)m_TreeLevel1[i];

                    if (GUI.Button(new Rect(x + m_iTreeInsetPerLevel, y, 200, m_iTreeSpacingLevel1 - 1), te.GetText(), m_GS_TreeLevel1))
                    {
                        if (te.IsFinal())
                        {
                            m_iTreeLevelSelection1 = i;
                            m_SelectedTreeEntry1 = (TreeEntry)m_TreeLevel1[m_iTreeLevelSelection1];
                            FillTree(false);
                            // In manufacturer-first order, a final entry at level 1 clears the
                            // level-2 entry, so a category chosen earlier under another collection
                            // does not narrow the new list.
                            if (!m_bTreeCategoriesFirstMode)
                            {
                                m_SelectedTreeEntry2 = null;
                            }

                            string m = GetManufacturerFromTree();
                            string col = GetCollectionIDFromTree();
                            DatabaseObject.Category cat = GetCategoryFromTree();
                            FillObjectList(true, m, col, cat);
                        }
                        else
                        {
                            if (m_bTreeLevelCollapse1)
                            {
                                m_bTreeLevelCollapse1 = false;
                                m_iTreeLevelSelection1 = i;
                                m_SelectedTreeEntry1 = (TreeEntry)m_TreeLevel1[m_iTreeLevelSelection1];
                            }
                            else if (m_iTreeLevelSelection1 == i)
                            {
                                m_bTreeLevelCollapse1 = true;
                                m_iTreeLevelSelection1 = -1;
                            }
                            else
                            {
                                m_iTreeLevelSelection1 = i;
                                m_SelectedTreeEntry1 = (TreeEntry)m_TreeLevel1[m_iTreeLevelSelection1];
                            }
                            FillTree(false);
                        }
                        return;
                    }
                    if (te.GetCount() > 0)
                    {
                        Vector2 size = m_GS_TreeLevel1.CalcSize(new GUIContent(te.GetText()));
                        GUI.Label(new Rect(x + m_iTreeInsetPerLevel + size.x, y - 1, 200, m_iTreeSpacingLevel1 - 1), " (" + te.GetCount() + ")",
                            m_GS_TreeCounter);
                    }

                    y += m_iTreeSpacingLevel1;
                    m_iTreeHeight += m_iTreeSpacingLevel1;

                    if (i == m_iTreeLevelSelection1)
                    {
                        for (int k = 0; k < m_TreeLevel2.Count; k++)
                        {
                            te = (TreeEntry)m_TreeLevel2[k];

                            if (GUI.Button(new Rect(x + m_iTreeInsetPerLevel * 2, y, 200, m_iTreeSpacingLevel2 - 1),
                                te.GetText(), m_GS_TreeLevel2))
                            {
                                // A level-2 click always stores the selection. Only a final entry
                                // refills the object list.
                                m_iTreeLevelSelection2 = k;
                                m_SelectedTreeEntry2 = (TreeEntry)m_TreeLevel2[m_iTreeLevelSelection2];
                                if (te.IsFinal())
                                {
                                    FillTree(false);

                                    string m = GetManufacturerFromTree();
                                    string col = GetCollectionIDFromTree();
                                    DatabaseObject.Category cat = GetCategoryFromTree();
                                    FillObjectList(true, m, col, cat);
                                }
                                return;
                            }
                            if (te.GetCount() > 0)
                            {
                                Vector2 size = m_GS_TreeLevel2.CalcSize(new GUIContent(te.GetText()));
                                GUI.Label(new Rect(x + m_iTreeInsetPerLevel * 2 + size.x, y - 1, 200, m_iTreeSpacingLevel2 - 1),
                                    " (" + te.GetCount() + ")", m_GS_TreeCounter);
                            }

                            y += m_iTreeSpacingLevel2;
                            m_iTreeHeight += m_iTreeSpacingLevel2;
                        }
                    }
                }
            }
        }
        GUI.EndScrollView();

        x = 15;
        y = Screen.height - 108;
        // The toggle switches between categories-first and manufacturer-first order, records that
        // choice for ForceMode, and rebuilds the tree with the selection cleared.
        if (ToggleButton(new Rect(x, y, 22, 22), m_ToggleOn, m_ToggleOff, m_bTreeCategoriesFirstMode))
        {
            m_bTreeCategoriesFirstMode = !m_bTreeCategoriesFirstMode;
            m_bTreeCategoriesFirstMode_Last = m_bTreeCategoriesFirstMode;
            FillTree(true);
        }
        GUI.Label(new Rect(x + 29, y + 3, 300, 30), Texts.Get("TreeSorting"), m_GS_Label);

        // GUI.changed is set by the search field among others. OnGUIChanged then checks whether
        // the search text really changed.
        if(GUI.changed)
        {
            OnGUIChanged();
        }
    }
    /// <summary>
    /// Does the same as the sorting toggle, for callers outside the GUI.
    /// </summary>
    public void OnCategoriesChange()
    {
        m_bTreeCategoriesFirstMode = !m_bTreeCategoriesFirstMode;
        m_bTreeCategoriesFirstMode_Last = m_bTreeCategoriesFirstMode;
        FillTree(true);
    }

    /// <summary>
    /// Info panel at the top. It shows the hovered entry, or else the chosen one: thumbnail, name,
    /// manufacturer, collection, a description that expands on hover, and the variant swatches of
    /// the selected furnishing.
    /// </summary>
    private void OnGUIObjectInfo()
    {
        int x = 15;
        int y = 15;
        
        // Set to zero every frame. It becomes positive only while the cursor is over the "More"
        // button, and that hides the buttons drawn under the description.
        m_fDescriptionExpansion = 0;

        DatabaseEntry entryToDisplay = m_HighlightedDBE;
        if (entryToDisplay == null)
            entryToDisplay = m_DBE;
        if (entryToDisplay == null)
            return;

        // opis wybranego elementu
        if (entryToDisplay != null)
        {
            x = 235;
            y = 16;
            m_GS.normal.background = entryToDisplay.GetThumbnail();
            Rect dstR = new Rect(x, y, 128, 128);
            // Tile thumbnails are fitted to a 128-pixel box by aspect ratio. With an aspect of 2
            // the box is 64 pixels high and sits 32 pixels lower. Other entries fill the whole
            // square.
            if (entryToDisplay.IsTile())
            {
                float fAspect = entryToDisplay.GetThumbnailAspect();
                if (fAspect >= 1)
                    dstR = new Rect(x, y + 64 - 64 / fAspect, 128, 128 / fAspect);
                else
                    dstR = new Rect(x + 64 - 64 * fAspect, y, 128 * fAspect, 128);
            }
            GUI.Label(dstR, string.Empty, m_GS);

            // Each MaterialVariants component gets a label and one 32-pixel swatch per material,
            // with a 36-pixel stride. The next group starts after its swatches plus 20 pixels;
            // three materials move x by 3 * 36 + 20 = 128.
            if (m_SelectedMaterialVariants != null)
            {
                if (m_SelectedMaterialVariants.Length > 0)
                {
                    x = 225;
                    y = 190;

                    GUI.Label(new Rect(x, y, Screen.width - x - 7, 46), string.Empty, m_GS_Bkg);
                    x += 5;
                    y += 5;
                    for (int i = 0; i < m_SelectedMaterialVariants.Length; i++)
                    {
                        GUI.Label(new Rect(x + 10, y + 8, 300, 30), 
                            Texts.Get("MatVars_" + m_SelectedMaterialVariants[i].m_sName), m_GS_Label);
                        for (int j = 0; j < m_SelectedMaterialVariants[i].m_Materials.Length; j++)
                        {
                            // A swatch applies to the selected object, not to the entry shown, so
                            // it changes the placed instance.
                            if (BigSquareButton(new Rect(x + 115 + j * 36, y, 32, 32), string.Empty))
                            {
                                ApplyMaterialVariant(m_Selected, m_SelectedMaterialVariants[i], j);
                            }

                            m_GS.normal.background =
                                (Texture2D)m_SelectedMaterialVariants[i].m_Materials[j].GetTexture("_MainTex");
                            GUI.Label(new Rect(x + 115 + j * 36 + 1, y + 1, 30, 30), string.Empty, m_GS);
                        }

                        x += m_SelectedMaterialVariants[i].m_Materials.Length * 36 + 20;
                    }
                }
            }

            x = 235;
            y = 16;

            x += 143;

            GUI.Label(new Rect(x, y, 700, 30), entryToDisplay.GetName(), m_GS_Label);
            
            TextAnchor cachedAlignment = m_GS_Label.alignment;
            m_GS_Label.alignment = TextAnchor.UpperRight;
            GUI.Label(new Rect(Screen.width - 290, y, 270, 256), Texts.Get("Manufacturer") + ": " + entryToDisplay.GetManufacturerDisplayName(), m_GS_Label);
            m_GS_Label.alignment = cachedAlignment;
            
            // A collection ID of "0" stands for entries without a collection, the same ID that
            // FillTree gives its "no collection" row. The collection line is added only when both
            // the manufacturer and the collection are found.
            if(entryToDisplay.GetCollectionID() != "0")
            {
                int manId = m_DBM.GetManufacturerID(entryToDisplay.GetManufacturer());
                if(manId != -1)
                {
                    int colId = m_DBM.GetCollectionID(manId, entryToDisplay.GetCollectionID());
                    if(colId != -1)
                    {
                        y += 23;
                        GUI.Label(new Rect(x, y, 700, 256), Texts.Get("Collection") + ": " + m_DBM.GetCollectionName(manId, colId), m_GS_Label);
                    }
                }
            }

            y += 22;

            // opis //
            int maxSX = Screen.width - 400;
            // The description wraps to the screen width minus 400. A text taller than 80 pixels is
            // cut to 80 with a "More" button. Hovering that button shows the full text and stores
            // the overflow; a height of 130 gives an expansion of 50.
            float height = m_GS_Label.CalcHeight(new GUIContent(entryToDisplay.GetDescription()), maxSX);
            if(height > 80)
            {
                Rect r = new Rect(x - 47, y + 71, 152, 30);
                if(r.Contains(m_vMouseCursorPos))
                {
                    GUI.Label(new Rect(x, y, maxSX, height), entryToDisplay.GetDescription(), m_GS_Label);
                    m_fDescriptionExpansion = height - 80;
                }
                else
                {
                    GUI.Label(new Rect(x, y, maxSX, 80), entryToDisplay.GetDescription(), m_GS_Label);
                    GUI.Label(r, Texts.Get("More"), m_GS_Button);
                }
            }
            else
            {
                GUI.Label(new Rect(x, y, maxSX, 80), entryToDisplay.GetDescription(), m_GS_Label);
            }
        }
        else
        {
            GUI.Label(new Rect(270, 65, 700, 100), Texts.Get("ObjectInfo_Help"), m_GS_Label);
        }
    }

    /// <summary>
    /// Rebuilds all three tree levels from the database for the current Mode and filter. With
    /// bClearSelection false, the selected entry references are kept, so the branch that was open
    /// is built again.
    /// </summary>
    public void FillTree(bool bClearSelection)
    {
        m_TreeLevel0.Clear();
        m_TreeLevel1.Clear();
        m_TreeLevel2.Clear();

        if(bClearSelection)
        {
            m_SelectedTreeEntry0 = null;
            m_iTreeLevelSelection0 = -1;
            m_bTreeLevelCollapse0 = true;
            m_SelectedTreeEntry1 = null;
            m_iTreeLevelSelection1 = -1;
            m_bTreeLevelCollapse1 = true;
            m_SelectedTreeEntry2 = null;
            m_iTreeLevelSelection1 = -1;
        }

        ArrayList arr = new ArrayList();
        ArrayList filter = new ArrayList();

        // The roof mode overrides the filtering mode and offers only roofing.
        if(m_iMode == Mode.ROOF)
        {
            filter.Add(DatabaseObject.Category.DACH_BLACHY);
        }
        else if(m_iFilteringMode == FilteringMode.ALL)
        {
            m_DBM.GetCategoriesOf("ANY", "ANY", ref filter);
        }
        else if (m_iFilteringMode == FilteringMode.HEATING_SYSTEMS)
        {
            filter.Add(DatabaseObject.Category.KOMINKI);
            filter.Add(DatabaseObject.Category.OGRZEWANIE);
        }
        else if (m_iFilteringMode == FilteringMode.GARDEN)
        {
            filter.Add(DatabaseObject.Category.OGROD_ROSLINY);
            filter.Add(DatabaseObject.Category.OGROD_MEBLE);
        }
        else if (m_iFilteringMode == FilteringMode.PAINTING)
        {
            filter.Add(DatabaseObject.Category.SCIANY_FARBY);
        }
        else if (m_iFilteringMode == FilteringMode.HOUSE_MODELS)
        {
            filter.Add(DatabaseObject.Category.DOMY);
        }
        else if(m_iFilteringMode == FilteringMode.OFFICE_FLOORS)
        {
            filter.Add(DatabaseObject.Category.KONDYGNACJE);
        }
        else if (m_iFilteringMode == FilteringMode.TILES)
        {
            filter.Add(DatabaseObject.Category.SCIANY_FLIZY);
            filter.Add(DatabaseObject.Category.PODLOGI_FLIZY);
            filter.Add(DatabaseObject.Category.PODLOGI_GRES);
        }
        else if (m_iFilteringMode == FilteringMode.FLOORS)
        {
            filter.Add(DatabaseObject.Category.PODLOGI_FLIZY);
            filter.Add(DatabaseObject.Category.PODLOGI_GRES);
            filter.Add(DatabaseObject.Category.PODLOGI_PANELE);
            filter.Add(DatabaseObject.Category.WYKLADZINY);
        }
        else if (m_iFilteringMode == FilteringMode.FENCES)
        {
            filter.Add(DatabaseObject.Category.OGRODZENIA);
        }
        else if(m_iFilteringMode == FilteringMode.WALLPAPERS)
        {
            filter.Add(DatabaseObject.Category.FOTOTAPETY);
        }
        else if (m_iFilteringMode == FilteringMode.INTERIOR_DESIGN)
        {
            filter.Add(DatabaseObject.Category.SOFY);
            filter.Add(DatabaseObject.Category.KRZESLA);
            filter.Add(DatabaseObject.Category.STOLY);
            filter.Add(DatabaseObject.Category.SZAFY);
            filter.Add(DatabaseObject.Category.LOZKA);
            filter.Add(DatabaseObject.Category.ARMATURA);
            filter.Add(DatabaseObject.Category.KOMINKI);
            filter.Add(DatabaseObject.Category.RTV);
            filter.Add(DatabaseObject.Category.KUCHNIE);
            filter.Add(DatabaseObject.Category.LODOWKI);
            filter.Add(DatabaseObject.Category.OSWIETLENIE);
            filter.Add(DatabaseObject.Category.INNE);
            filter.Add(DatabaseObject.Category.POLKI);
            filter.Add(DatabaseObject.Category.AGD);
            filter.Add(DatabaseObject.Category.LAWY);
            filter.Add(DatabaseObject.Category.BIURKA);
            filter.Add(DatabaseObject.Category.REGALY);
            filter.Add(DatabaseObject.Category.KOMODY);
            filter.Add(DatabaseObject.Category.KONTENERY);
            filter.Add(DatabaseObject.Category.ROSLINY);
        }

        if (m_bTreeCategoriesFirstMode)
        {
            // Bubble sort on the localized category names. Each pass swaps neighbours that are out
            // of order, and a pass without swaps ends the loop. [C,A,B] becomes [A,B,C] in the
            // first pass, and the second pass confirms it. The loop stops after 1000 passes in any
            // case.
            if (filter.Count > 1)
            {
                int attempts = 0;
                while (true)
                {
                    bool flip = true;
                    for (int i = 0; i < filter.Count - 1; i++)
                    {
                        DatabaseObject.Category cat1 = (DatabaseObject.Category)filter[i];
                        DatabaseObject.Category cat2 = (DatabaseObject.Category)filter[i + 1];
                        if (Texts.Get("Cat_" + cat1).CompareTo(Texts.Get("Cat_" + cat2)) > 0)
                        {
                            filter[i] = cat2;
                            filter[i + 1] = cat1;
                            flip = false;
                        }
                    }
                    if (flip)
                        break;

                    ++attempts;
                    if (attempts > 1000)
                        break;
                }
            }

            // Categories with no objects at all are left out of level 0.
            for (int i = 0; i < filter.Count; i++)
            {
                DatabaseObject.Category cat = (DatabaseObject.Category)filter[i];
                int cnt = m_DBM.GetObjectsCount("ANY", "ANY", cat);
                if (cnt > 0)
                {
                    m_TreeLevel0.Add(new TreeEntry(Texts.Get("Cat_" + cat), cnt, -1, "-1", cat, true));
                }
            }

            // With a fresh, empty object list, the first category is selected and its objects are
            // listed right away, so the grid is never blank on entry.
            if (m_TreeLevel0.Count > 0 && m_ObjectList.Count == 0)
            {
                m_iTreeLevelSelection0 = 0;
                m_SelectedTreeEntry0 = (TreeEntry)m_TreeLevel0[0];
                string m = GetManufacturerFromTree();
                string col = GetCollectionIDFromTree();
                DatabaseObject.Category cat = GetCategoryFromTree();
                FillObjectList(true, m, col, cat);
            }
        }
        else
        {
            // Manufacturer-first order: level 0 lists enabled manufacturers that have at least one
            // product in the filtered categories. Their entries carry category UNKNOWN and
            // collection "-1", which is the form that GetManufacturerFromTree recognises.
            for (int i = 0; i < m_DBM.GetEnabledManufacturersCount(); i++)
            {
                string sName = m_DBM.GetEnabledManufacturer(i);
                if (HasManufacturerProductsOfCategories(sName, "ANY", ref filter))
                {
                    m_TreeLevel0.Add(new TreeEntry(sName, 0, m_DBM.GetManufacturerID(sName), "-1",
                        DatabaseObject.Category.UNKNOWN, false));
                }
            }
            // A single manufacturer is opened and selected automatically.
            if (m_TreeLevel0.Count == 1)
            {
                m_bTreeLevelCollapse0 = false;
                m_iTreeLevelSelection0 = 0;
                m_SelectedTreeEntry0 = (TreeEntry)m_TreeLevel0[0];
            }

            if (m_SelectedTreeEntry0 != null)
            {
                arr.Clear();
                m_DBM.GetCollectionsOf(m_SelectedTreeEntry0.GetText(), ref arr);
                // A manufacturer without collections lists its filtered categories directly at
                // level 1, as final entries with counts.
                if (arr.Count == 0)
                {
                    arr.Clear();
                    m_DBM.GetCategoriesOf(m_SelectedTreeEntry0.GetText(), "ANY", ref arr);
                    for (int i = 0; i < arr.Count; i++)
                    {
                        DatabaseObject.Category cat = (DatabaseObject.Category)arr[i];
                        if (!IsFilteredOut(cat, ref filter))
                        {
                            m_TreeLevel1.Add(new TreeEntry(Texts.Get("Cat_" + cat),
                                m_DBM.GetObjectsCount(m_SelectedTreeEntry0.GetText(), "ANY", cat), -1, "-1", cat, true));
                        }
                    }
                }
                else
                {
                    // Otherwise level 1 lists the collections that hold filtered products,
                    // followed by a "no collection" entry with ID "0". Its categories then appear
                    // at level 2 when a collection is selected.
                    for (int i = 0; i < arr.Count; i++)
                    {
                        string str = (string)arr[i];
                        if (HasManufacturerProductsOfCategories(m_SelectedTreeEntry0.GetText(), str, ref filter))
                        {
                            m_TreeLevel1.Add(new TreeEntry(str, -1, -1, m_DBM.GetCollectionIDFromName(m_SelectedTreeEntry0.GetText(), str),
                                DatabaseObject.Category.UNKNOWN, true));
                        }
                    }
                    m_TreeLevel1.Add(new TreeEntry(Texts.Get("NoCollection"), -1, -1, "0",
                        DatabaseObject.Category.UNKNOWN, true));

                    if(m_SelectedTreeEntry1 != null)
                    {
                        arr.Clear();
                        m_DBM.GetCategoriesOf(m_SelectedTreeEntry0.GetText(), m_SelectedTreeEntry1.GetText(), ref arr);
                        for (int i = 0; i < arr.Count; i++)
                        {
                            DatabaseObject.Category cat = (DatabaseObject.Category)arr[i];
                            if (!IsFilteredOut(cat, ref filter))
                            {
                                m_TreeLevel2.Add(new TreeEntry(Texts.Get("Cat_" + cat),
                                    m_DBM.GetObjectsCount(m_SelectedTreeEntry0.GetText(), m_SelectedTreeEntry1.GetText(), cat), -1,
                                    "-1", cat, true));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true as soon as one category in the list has objects for this manufacturer and
    /// collection, and false for an empty list.
    /// </summary>
    private bool HasManufacturerProductsOfCategories(string sManufacturer, string sCollection, ref ArrayList list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (m_DBM.GetObjectsCount(sManufacturer, sCollection, (DatabaseObject.Category)list[i]) > 0)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Returns true when cat is not in the filter, so the callers keep only the categories that are
    /// in it.
    /// </summary>
    private bool IsFilteredOut(DatabaseObject.Category cat, ref ArrayList filter)
    {
        for (int c = 0; c < filter.Count; c++)
        {
            if (cat == (DatabaseObject.Category)filter[c])
                return false;
        }
        return true;
    }

    /// <summary>
    /// The three getters scan from level 0 down and take the first selected entry of the right
    /// kind. For example, manufacturer "X" at level 0, collection "12" at level 1 and category SOFY
    /// at level 2 give the filter ("X", "12", SOFY); any part that is missing becomes "ANY" or
    /// UNKNOWN.
    /// </summary>
    public string GetManufacturerFromTree()
    {
        if (m_SelectedTreeEntry0 != null && m_SelectedTreeEntry0.GetCategory() == DatabaseObject.Category.UNKNOWN &&
            m_SelectedTreeEntry0.GetCollectionID() == "-1")
        {
            return m_SelectedTreeEntry0.GetText();
        }
        if (m_SelectedTreeEntry1 != null && m_SelectedTreeEntry1.GetCategory() == DatabaseObject.Category.UNKNOWN &&
            m_SelectedTreeEntry1.GetCollectionID() == "-1")
        {
            return m_SelectedTreeEntry1.GetText();
        }
        if (m_SelectedTreeEntry2 != null && m_SelectedTreeEntry2.GetCategory() == DatabaseObject.Category.UNKNOWN &&
            m_SelectedTreeEntry2.GetCollectionID() == "-1")
        {
            return m_SelectedTreeEntry2.GetText();
        }
        return "ANY";
    }
    public string GetCollectionIDFromTree()
    {
        if (m_SelectedTreeEntry0 != null && m_SelectedTreeEntry0.GetCollectionID() != "-1")
            return m_SelectedTreeEntry0.GetCollectionID();
        if (m_SelectedTreeEntry1 != null && m_SelectedTreeEntry1.GetCollectionID() != "-1")
            return m_SelectedTreeEntry1.GetCollectionID();
        if (m_SelectedTreeEntry2 != null && m_SelectedTreeEntry2.GetCollectionID() != "-1")
            return m_SelectedTreeEntry2.GetCollectionID();
        return "ANY";
    }
    public DatabaseObject.Category GetCategoryFromTree()
    {
        if (m_SelectedTreeEntry0 != null && m_SelectedTreeEntry0.GetCategory() != DatabaseObject.Category.UNKNOWN)
            return m_SelectedTreeEntry0.GetCategory();
        if (m_SelectedTreeEntry1 != null && m_SelectedTreeEntry1.GetCategory() != DatabaseObject.Category.UNKNOWN)
            return m_SelectedTreeEntry1.GetCategory();
        if (m_SelectedTreeEntry2 != null && m_SelectedTreeEntry2.GetCategory() != DatabaseObject.Category.UNKNOWN)
            return m_SelectedTreeEntry2.GetCategory();
        return DatabaseObject.Category.UNKNOWN;
    }

    /// <summary>
    /// WALLSIDE panel on the left: a swatch of the current color, the color picker, a palette
    /// button, the used-color grid, a button to pick a color from the project, and a close button.
    /// </summary>
    private void OnGUIWallside()
    {
        float px = 5, py = 68, bx = 213, d = 2, s = 30, es = s + 5;
        GUI.Label(new Rect(0, 0, bx + 20, Screen.height - 68), string.Empty, m_GS_Bkg);

        px = 5;
        py = 50;
        GUI.Label(new Rect(px, py, 200, 25), Texts.Get("ChosenColor"), m_GS_Label);
        py += 20;
        m_GS.normal.background = m_ColorFieldTex;
        // GUI.color tints the white field texture with the chosen color. A black outline is drawn
        // on top, and the color is reset to white so that later controls are not tinted.
        GUI.color = m_cSelectedColor;
        GUI.Label(new Rect(px, py, 220, 75), string.Empty, m_GS);
        GUI.color = Color.black;
        GUI.Label(new Rect(px, py, 220, 75), string.Empty, m_GS_Outline);
        GUI.color = Color.white;
        py += 85;
        GUI.Label(new Rect(px, py, 200, 25), Texts.Get("ChooseAnyColor"), m_GS_Label);
        // The picker draws itself here. Its result is copied into the current color by UpdateInput
        // while the mouse button is held over it.
        m_ColorPicker.OnGUINow();
        py += 222;

        // The palette button appears only when the list holds entries; ForceMode fills it with
        // wall paints on entering WALLSIDE. When the paint logo style has a background image, a
        // logo button is drawn as well.
        if(m_ObjectList.Count > 0)
        {
            if (m_GS_PaintLogo.normal.background != null)
            {
                if (GUI.Button(new Rect(-35, py, 158, 30), Texts.Get("ColorPallette"), m_GS_Button))
                {
                    SetFilterMode(FilteringMode.PAINTING);
                    ForceMode(Mode.FURNISHING);
                }
                if (GUI.Button(new Rect(102, py - 16, 128, 64), string.Empty, m_GS_PaintLogo))
                {
                    SetFilterMode(FilteringMode.PAINTING);
                    ForceMode(Mode.FURNISHING);
                }
            }
            else
            {
                if (GUI.Button(new Rect(-30, py, 158, 30), Texts.Get("ColorPalletteAnon"), m_GS_Button))
                {
                    SetFilterMode(FilteringMode.PAINTING);
                    ForceMode(Mode.FURNISHING);
                }
            }
        }
        py += 65;

        if (m_UsedColors.Count > 0)
        {
            GUI.Label(new Rect(px, py, 200, 25), Texts.Get("UsedColors"), m_GS_Label);
            py += 25;
            // Used colors are laid out six to a row, 35 pixels apart. With 8 colors, six fill the
            // first row and two start the second.
            int l = 6, x = 0, y = 0;
            for (int i = 0; i < m_UsedColors.Count; i++)
            {
                if (BigSquareButton(new Rect(px + x * es, py + y * es, s, s), string.Empty))
                {
                    m_cSelectedColor = m_UsedColors[i];
                }

                GUI.color = m_UsedColors[i];
                GUI.Label(new Rect(px + x * es + d, py + y * es + d, s - 2 * d, s - 2 * d), string.Empty, m_GS);
                GUI.color = Color.white;

                x++;
                if (x >= l)
                {
                    x = 0;
                    y++;
                }
            }
        }

        int Y = Screen.height - 68;
        GUI.Label(new Rect(-5, Y, 155, 43), string.Empty, m_GS_Bkg);
        if (GUI.Button(new Rect(3, Y + 6, 145, 30), Texts.Get("CloseQ"), m_GS_Button))
        {
            OnEscape();
        }

        if (GUI.Button(new Rect(5, 25, 208, 25), Texts.Get("PickColor"), m_GS_Button))
        {
            m_bPickingColorFromProject = true;
        }
        // While picking a color, a banner to the right of the panel explains the next click.
        if (m_bPickingColorFromProject)
        {
            GUI.Label(new Rect(bx + 25, 0, 605 + m_iOffX, 30), string.Empty, m_GS_Bkg);
            GUI.Label(new Rect(bx + 30, 5, 600 + m_iOffX, 30), Texts.Get("PickColor_Info"), m_GS_Label);
        }

        if (m_iSelectedDatabaseObjectID != -1)
        {
            if (IsDownloaded(m_iSelectedDatabaseObjectID))
            {
                if (!m_DBE.IsThumbnailDownloaded())
                {
                    m_DBE.StartDownloadingThumbnail(true);
                }
            }
        }
    }
    /// <summary>
    /// FLOOR panel. The grid works as for tiles. In detail state, the chosen material is applied to
    /// the selected floor on every frame this branch runs, through Floor.ApplyTileMaterial for
    /// tiles or OnMaterialApplied otherwise, and SaveUndoData is sent each time.
    /// </summary>
    private void OnGUIFloor()
    {
        float px = 235, py = 155, bx = (Screen.width - 170), by = Screen.height - m_iBottomDistance - 105;
        float d = 2, w = 130, h = 130, s = h + 5;
        GUI.Label(new Rect(225, 7, Screen.width - 232, 181), string.Empty, m_GS_Bkg);
        if(new Rect(225, 7, Screen.width - 232, 181).Contains(m_vMouseCursorPos))
        {
            SetCursorOverUI(true, string.Empty);
        }

        // tree
        OnGUITree();

        // mats view
        if (m_bManufacturersList)
        {
            py = 196;
            // The floor grid uses the full width, as the roof grid does: 1110 / 135 gives 8
            // columns.
            int cols = (int)Mathf.Floor(bx / s), rows = (int)Mathf.Ceil((float)m_ObjectList.Count / (float)cols);
            by = Screen.height - 210;

            GUI.Label(new Rect(px - 10, py - 5, Screen.width - 232, Screen.height - 190), string.Empty, m_GS_Bkg);
            m_vObjectScroll = GUI.BeginScrollView(new Rect(px, py + 5, Screen.width - 252, by), m_vObjectScroll, new Rect(px, py, (Screen.width - 252), rows * s));
            int i = 0;
            int row = 0;
            for (int o = 0; o < m_ObjectList.Count; o++)
            {
                DatabaseEntry dbe = (DatabaseEntry)m_ObjectList[o];

                Rect r = new Rect(px + i * s, py + row * s + 5, w, h);
                
                if (BigSquareButton(r, string.Empty))
                {
                    OnDatabaseObjectSelected(dbe);
                    m_bManufacturersList = false;
                }

                if (dbe.IsThumbnailDownloaded())
                {
                    m_GS.normal.background = dbe.GetThumbnail();
                    float fAspect = dbe.GetThumbnailAspect();
                    if (fAspect >= 1)
                        GUI.Label(new Rect(px + i * s + d, py + row * s + d + 5 + 0.5f * (h) - 0.5f * (h / fAspect),
                            w - 2 * d, h / fAspect - 2 * d), string.Empty, m_GS);
                    else
                        GUI.Label(new Rect(px + i * s + d + 0.5f * w - 0.5f * w * fAspect, py + row * s + d + 5,
                            w * fAspect - 2 * d, h - 2 * d), string.Empty, m_GS);
                }
                else
                {
                    GUI.Label(new Rect(px + i * s + d, py + row * s + d + 5, w - 2 * d, h - 2 * d),
                        Texts.Get(72) + Mathf.RoundToInt(dbe.GetThumbnailProgress() * 100) + "%",
                        m_GS_LabelCentered);
                    dbe.StartDownloadingThumbnail();
                }

                m_vTemp = m_vMouseCursorPos;
                m_vTemp.y += m_vObjectScroll.y;
                if (r.Contains(m_vTemp))
                {
                    SetCursorOverUI(true, string.Empty);
                    SetObjectInfo(dbe);
                }
                i++;
                if (i >= cols)
                {
                    i = 0;
                    row++;
                }
            }
            GUI.EndScrollView();

            if (m_ObjectList.Count == 0)
            {
                GUI.Label(new Rect(px, py, bx - 100, 30), Texts.Get("NothingToDisplay"), m_GS_LabelCentered);
            }
        }
        else
        {
            if (m_iSelectedDatabaseObjectID != -1 && IsDownloaded(m_iSelectedDatabaseObjectID))
            {
                m_ActivePrefab = GetPrefab(m_iSelectedDatabaseObjectID);
                if (m_DBE != null && !m_DBE.IsThumbnailDownloaded())
                {
                    m_DBE.StartDownloadingThumbnail(true);
                }

                if (m_ActivePrefab != null && m_Selected != null)
                {
                    Floor floor = m_Selected.GetComponent<Floor>();
                    if (floor != null)
                    {
                        if (m_DBE != null && m_DBE.IsTile())
                            floor.ApplyTileMaterial(m_TileMaterial, m_DBE.GetThumbnail(), m_DBE.GetSize2d());
                        else
                            floor.OnMaterialApplied(m_ActivePrefab.GetComponent<Renderer>().material);
                        SaveUndoData();
                    }
                    else if (m_Selected.name.IndexOf("Floor", StringComparison.CurrentCultureIgnoreCase) != -1 && m_Selected.GetComponent<Renderer>() != null)
                    {
                        m_Selected.GetComponent<Renderer>().material = new Material(m_ActivePrefab.GetComponent<Renderer>().material);
                        SaveUndoData();
                    }
                }

                if (m_fDescriptionExpansion <= 0)
                    GUI.Label(new Rect(377, 138, 400, 30), Texts.Get(88), m_GS_Label);
            }
        }

        OnGUIObjectInfo();

        if (m_fDescriptionExpansion <= 0)
        {
            if (!m_bManufacturersList)
            {
                if (GUI.Button(new Rect(220, 154, 152, 30), Texts.Get("ShowList"), m_GS_Button))
                {
                    m_bManufacturersList = true;
                    m_ActivePrefab = null;
                    DestroyActiveObject();
                    ClearDBE();
                    m_SelectedMaterialVariants = null;
                    m_iSelectedDatabaseObjectID = -1;
                }
            }

            // "Stop flooring" appears while either a prefab or a tile texture is active, and
            // clears both.
            if (m_ActivePrefab != null || m_SelectedTileTex != null)
            {
                if (GUI.Button(new Rect(375, 154, 240, 30), Texts.Get("StopFlooring"), m_GS_Button))
                {
                    if (m_Selected != null)
                    {
                        OnObjectDeselected(m_Selected);
                    }
                    DestroyActiveObject();
                    m_ActivePrefab = null;
                    m_SelectedTileTex = null;
                    m_iSelectedDatabaseObjectID = -1;
                }
            }

            if (m_DBE != null && m_DBE.HasProductLink())
            {
                TextAnchor cachedAlignment = m_GS_Button.alignment;
                m_GS_Button.alignment = TextAnchor.MiddleLeft;
                if (GUI.Button(new Rect(500, 108, 152, 30), Texts.Get("ProductLink"), m_GS_Button))
                {
                    OpenProductLink(m_DBE.GetProductLink());
                }
                m_GS_Button.alignment = cachedAlignment;
            }
            
            // In this mode the close button sits at the top right instead of the bottom.
            if (GUI.Button(new Rect(Screen.width - 140, 154, 152, 30), Texts.Get("CloseQ"), m_GS_Button))
            {
                Close(false);
            }
        }
    }

    /// <summary>
    /// A search runs only once the text has at least three characters and differs from the last
    /// search: typing "so" does nothing, "sof" searches.
    /// </summary>
    private void OnGUIChanged()
    {
        if(m_bCatalogSearch && m_sCatalogSearch != m_sPreviousCatalogSearch)
        {
            if (m_sCatalogSearch.Length > 2)
            {
                OnCatalogSearch(m_sCatalogSearch);
            }
        }
    }

    /// <summary>
    /// Casts a ray from the cursor and keeps the nearest hit among all child colliders of the
    /// furnishings, then, unless limited to furnishings, among the walls and floors. The result is
    /// stored as the highlighted parent and object.
    /// </summary>
    public void Pick(bool bFurnishingsOnly)
    {
        m_HighlightedParent = m_HighlightedObject = null;
        GameObject selParent = null, selObject = null;

        Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit rhit;
        float closest = 100000000.0f;

        for (int i = 0; i < m_Furnishings.Count; i++)
        {
            GameObject go = (GameObject)m_Furnishings[i];
            DatabaseObject dbo = go.GetComponent<DatabaseObject>();
            // Houses and storeys are left out of picking unless the mode paints, tiles or
            // wallpapers surfaces, so they do not block clicks on the walls and furnishings inside
            // them.
            if (dbo != null && (dbo.m_iCategory == DatabaseObject.Category.KONDYGNACJE ||
                dbo.m_iCategory == DatabaseObject.Category.DOMY) &&
                (m_iMode != Mode.WALLSIDE && m_iMode != Mode.TILES && m_iMode != Mode.WALLPAPERS))
                continue;

            Collider[] colliders = go.GetComponentsInChildren<Collider>();
            for (int j = 0; j < colliders.Length; j++)
            {
                if (colliders[j].Raycast(ray, out rhit, 1000.0f))
                {
                    if (rhit.distance < closest)
                    {
                        closest = rhit.distance;
                        selParent = go;
                        selObject = colliders[j].gameObject;
                    }
                }
            }
        }

        // Walls are hit through their own Raycast method. Other objects use their root collider
        // only, and a hit there updates only the parent.
        if (!bFurnishingsOnly)
        {
            for (int i = 0; i < m_Objects.Count; i++)
            {
                GameObject go = (GameObject)m_Objects[i];

                Wall w = go.GetComponent<Wall>();
                if (w != null)
                {
                    if (w.Raycast(ray, out rhit, 1000.0f))
                    {
                        if (rhit.distance < closest)
                        {
                            closest = rhit.distance;
                            selParent = go;
                        }
                    }
                }
                else if (go.GetComponent<Collider>() != null)
                {
                    if (go.GetComponent<Collider>().Raycast(ray, out rhit, 1000.0f))
                    {
                        if (rhit.distance < closest)
                        {
                            closest = rhit.distance;
                            selParent = go;
                        }
                    }
                }
            }
        }

        m_HighlightedParent = selParent;
        m_HighlightedObject = selObject;
    }

    /// <summary>
    /// Returns the nearest furnishing collider whose GameObject name contains sNameMask, or any
    /// collider when the mask is "*", and writes the hit point. Returns null and leaves vHitPoint
    /// unchanged when nothing is hit.
    /// </summary>
    public GameObject SinglePick(bool bFurnishingsOnly, string sNameMask, ref Vector3 vHitPoint)
    {
        GameObject result = null;

        Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit rhit;
        float closest = 100000000.0f;

        for (int i = 0; i < m_Furnishings.Count; i++)
        {
            GameObject go = (GameObject)m_Furnishings[i];

            Collider[] colliders = go.GetComponentsInChildren<Collider>();
            for (int j = 0; j < colliders.Length; j++)
            {
                if (sNameMask == "*" || colliders[j].gameObject.name.Contains(sNameMask))
                {
                    if (colliders[j].Raycast(ray, out rhit, 1000.0f))
                    {
                        if (rhit.distance < closest)
                        {
                            closest = rhit.distance;
                            vHitPoint = rhit.point;
                            result = colliders[j].gameObject;
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Keys: Delete removes the selected furnishing, Q leaves the current mode, L writes the debug
    /// log, and PageUp or PageDown moves all furnishings by one unit, or by 0.01 with Left Control
    /// held.
    /// </summary>
    private void UpdateInput()
    {
        if (m_bBlocked)
            return;

        // delete
        if(Input.GetKeyDown(KeyCode.Delete))
        {
            OnDelete();
        }

        // escape
        if (Input.GetKeyDown(KeyCode.Q))
        {
            OnEscape();
        }

        // LMB
        if (Input.GetMouseButtonDown(0))
        {
            // Clicks left of the side menu are ignored: with m_iWidth 150 and the menu shown, minX
            // is 180. It is 200 when a chosen entry is shown in MAIN mode with auto-info on.
            float minX = 30;
            if (!m_bHidden)
                minX += m_iWidth;

            if (m_bAutoShowSelectedInfo && m_DBE != null && m_iMode == Mode.MAIN)
                minX = 200;

            // With the Pelsavik menu, horizontal click filtering is skipped and
            // MainControllerBehaviour decides whether the cursor is over GUI.
            if(GuiBehaviour.Get.menuType == GuiBehaviour.MenuType.Pelsavik)
            {
                OnClickLMB();
            }
            else
            {
                if (Input.mousePosition.x > minX)
                {
                    OnClickLMB();
                }
            }
        }

        // paint
        if(Input.GetMouseButton(0) && m_iMode == Mode.WALLSIDE && m_vMouseCursorPos.x < 220 && m_ColorPicker.IsCursorOver(m_vMouseCursorPos))
        {
            // While the left button is held over the picker, inside the left 220 pixels, the
            // picked color becomes the current color every frame.
            m_cSelectedColor = m_ColorPicker.m_cResultColor;
        }

        // debug log
        if(Input.GetKeyDown(KeyCode.L))
        {
            DebugLog();
        }

        if(Input.GetKeyDown(KeyCode.PageUp))
        {
            if (Input.GetKey(KeyCode.LeftControl))
                OffsetFurnishings(Vector3.up * 0.01f);
            else
                OffsetFurnishings(Vector3.up);
        }
        if (Input.GetKeyDown(KeyCode.PageDown))
        {
            if (Input.GetKey(KeyCode.LeftControl))
                OffsetFurnishings(Vector3.down * 0.01f);
            else 
                OffsetFurnishings(Vector3.down);
        }
    }
    /// <summary>
    /// Turns a left click into an action. Clicks are first dropped when they land on the gizmo, a
    /// dialog or the UI. Then a held prefab is placed as a gate, window or furnishing, or else the
    /// highlighted object is selected.
    /// </summary>
    private void OnClickLMB()
    {
        if (m_bBlocked)
            return;

        if (m_Gizmo.IsLocked() || m_Gizmo.IsHighlighted())
            return;

        if (Online.Get().IsDialogMode())
            return;

        if(GuiBehaviour.Get.menuType != GuiBehaviour.MenuType.Pelsavik)
        {
            if(m_iMode == Mode.FURNISHING)
            {
                // The UI band at the top is taller, 240 pixels, when the variant swatches or the
                // info of a wall element are shown, and 190 pixels otherwise.
                if (m_SelectedMaterialVariants != null && m_SelectedMaterialVariants.Length > 0)
                {
                    if (m_vMouseCursorPos.y <= 240) return;
                }
                else if (m_SelectedWallElement != null)
                {
                    if (m_vMouseCursorPos.y <= 240) return;
                }
                else
                {
                    if (m_vMouseCursorPos.y <= 190) return;
                }
            }
            if (IsCursorOverUI())
                return;
        }
        else
        {
            if (MainControllerBehaviour.Get.IsMouseOnGui())
                return;
        }

        if (m_ActivePrefab != null)
        {
            // Gate prefabs are handled through the area gizmo. When a fence is under the cursor,
            // the placement ends; either way the click goes no further.
            FenceGate fg = m_ActivePrefab.GetComponent<FenceGate>();
            if (fg != null)
            {
                Fence fe = m_AreaGizmo.PickFence(m_Camera.ScreenPointToRay(Input.mousePosition));
                if (fe != null)
                {
                    Debug.LogWarning("fence.AttachGate(fg)");
                    OnEscape();
                }
                return;
            }

            // Window prefabs attach to the nearest furnishing collider whose name contains "roof".
            // The copy gets a box collider and a DatabaseObject with the active ID, joins the
            // furnishings and is selected. The editor then disables itself, and external selection
            // is blocked for two frames.
            Window win = m_ActivePrefab.GetComponent<Window>();
            if(win != null)
            {
                Vector3 vHitPoint = Vector3.zero;
                GameObject hit = SinglePick(true, "roof", ref vHitPoint);
                if(hit != null)
                {
                    GameObject go = (GameObject)GameObject.Instantiate(m_ActivePrefab);
                    go.name = m_ActivePrefab.name;
                    win = go.GetComponent<Window>();

                    win.AttachAt(hit, vHitPoint);

                    go.transform.parent = m_GlobalParent;
                    go.AddComponent<BoxCollider>();
                    DatabaseObject dbo = go.AddComponent<DatabaseObject>();
                    dbo.SetDatabaseID(m_sActiveID);

                    m_Furnishings.Add(go);

                    OnEscape();
                    OnFurnishingSelected(go);
                    m_iExternalSelectionBlock = 2;
                    m_bEnabled = false;
                }

                return;
            }

            // In FLOOR mode a held prefab is applied by selecting the highlighted floor instead of
            // by placing anything.
            if (m_iMode == Mode.FLOOR)
            {
                Debug.Log("A");
                if (m_HighlightedParent != null)
                {
                    OnObjectSelected(m_HighlightedParent);
                }
            }
            else
            {
                // Commits the preview: its collider is switched on and it is selected.
                // m_ActiveObject is cleared before DestroyActiveObject, so that call finds nothing
                // and the placed object survives.
                m_ActiveObject.GetComponent<Collider>().enabled = true;
                OnObjectSelected(m_ActiveObject);
                m_ActiveObject = null;
                DestroyActiveObject();
                m_ActivePrefab = null;

                if(GuiBehaviour.Get.menuType == GuiBehaviour.MenuType.Pelsavik)
                {
                    MainControllerBehaviour.Get.UseFlatHit(true);
                }
            }
        }
        else
        {
            // With no prefab held, the click selects what Pick highlighted.
            if (m_HighlightedParent != null)
            {
                DatabaseObject dbo = m_HighlightedParent.GetComponent<DatabaseObject>();
                if (dbo != null)
                {
                    // In a house, the exact child part that was hit is selected instead of the
                    // root, so that single walls or floors inside it can be edited.
                    if (dbo.m_iCategory == DatabaseObject.Category.DOMY)
                    {
                        if (m_HighlightedObject != null)
                        {
                            OnObjectSelected(m_HighlightedObject);
                        }
                        else if (m_HighlightedParent != null)
                        {
                            OnObjectSelected(m_HighlightedParent);
                        }
                    }
                    else
                    {
                        OnObjectSelected(m_HighlightedParent);
                    }
                }
                else
                {
                    OnObjectSelected(m_HighlightedParent);
                }
            }
            else if (m_HighlightedObject != null)
            {
                OnObjectSelected(m_HighlightedObject);
            }
            else if(m_Selected != null)
            {
                if(GuiBehaviour.Get.menuType == GuiBehaviour.MenuType.Pelsavik)
                    GuiBehaviour.Get.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.None);
            }
        }
    }

    /// <summary>
    /// Leaves the current mode in steps that depend on the mode. In WALLSIDE, the first press only
    /// cancels color picking. In FLOOR, the first press goes back to the grid and the second
    /// returns to MAIN. Other modes return to MAIN at once and drop the selection.
    /// </summary>
    private void OnEscape()
    {
        if (m_iMode == Mode.FURNISHING || m_iMode == Mode.ROOF)
        {
            m_iMode = Mode.MAIN;
            m_iSelectedDatabaseObjectID = -1;
            ClearDBE();
            m_bManufacturersList = false;
            if (m_Selected != null)
            {
                OnObjectDeselected(m_Selected);
            }
            m_Selected = null;
            ShowGizmos(false);

            m_ActivePrefab = null;
            DestroyActiveObject();
        }
        else if (m_iMode == Mode.WALLSIDE)
        {
            if (m_bPickingColorFromProject)
            {
                m_bPickingColorFromProject = false;
            }
            else
            {
                m_ColorPicker.enabled = false;
                m_bManufacturersList = false;
                m_iMode = Mode.MAIN;
                m_iSelectedDatabaseObjectID = -1;
                ClearDBE();
                m_Selected = null;
                m_SelectedWall = null;
                m_ObjectList.Clear();
            }
        }
        else if (m_iMode == Mode.FLOOR)
        {
            if (m_bManufacturersList)
            {
                m_iSelectedDatabaseObjectID = -1;
                ClearDBE();
                m_bManufacturersList = false;
                m_iMode = Mode.MAIN;
                m_ObjectList.Clear();
            }
            else
            {
                m_iSelectedDatabaseObjectID = -1;
                m_bManufacturersList = true;
            }
        }
        else
        {
            m_iMode = Mode.MAIN;
            if (m_Selected != null)
            {
                OnObjectDeselected(m_Selected);
            }
            m_Selected = null;
            m_SelectedWall = null;
            m_iSelectedDatabaseObjectID = -1;
            ClearDBE();
            m_bManufacturersList = false;
            ShowGizmos(false);
        }
    }

    /// <summary>
    /// Only an object listed in m_Furnishings can be deleted; walls, floors and unknown objects are
    /// ignored. After the delete, the gizmo is hidden and an undo step is recorded.
    /// </summary>
    public void OnDelete()
    {
        if (m_Selected != null)
        {
            if (m_Furnishings.Contains(m_Selected))
            {
                m_Furnishings.Remove(m_Selected);
                
                GameObject.Destroy(m_Selected);
                m_Selected = null;
                m_SelectedMaterialVariants = null;
                m_SelectedWallElement = null;
                if (m_iMode == Mode.MAIN)
                {
                    ClearDBE();
                }
                ShowGizmos(false);
                SaveUndoData();
            }
        }
    }

    /// <summary>
    /// Uses DestroyImmediate, so every furnishing is gone before the method returns, unlike
    /// Destroy, which waits until the end of the frame.
    /// </summary>
    public void OnDeleteAll()
    {
        for (int i = 0; i < m_Furnishings.Count; i++)
        {
            GameObject go = (GameObject)m_Furnishings[i];
            DestroyImmediate(go);
        }
        m_Furnishings.Clear();

        m_Selected = null;
        ShowGizmos(false);
    }


    /// <summary>
    /// Also takes the preview out of m_Furnishings, so it is never saved or picked after being
    /// destroyed.
    /// </summary>
    private void DestroyActiveObject()
    {
        if (m_ActiveObject != null)
        {
            m_Furnishings.Remove(m_ActiveObject);
            GameObject.Destroy(m_ActiveObject);
            m_ActiveObject = null;
        }
    }

    /// <summary>
    /// Turning the option off passes every furnishing to OnObjectDeselected while something is
    /// selected, which removes their Dimension children. Turning it on leaves the objects as they
    /// are.
    /// </summary>
    public void ToggleAllDimensions()
    {
        m_bShowAllDimensions = !m_bShowAllDimensions;

        for (int i = 0; i < m_Furnishings.Count; i++)
        {
            GameObject sel = (GameObject)m_Furnishings[i];
            if (m_bShowAllDimensions)
            {
                continue;
            }
            else
            {
                if (m_Selected != null)
                {
                    OnObjectDeselected(sel);
                }
            }
        }
    }

    /// <summary>
    /// Adds three Dimension objects for depth, height and width, unless one already exists. For
    /// dims (2, 1, 0.5) with a zero center, depth and height sit at right * 1.1 + up * 0.5, and
    /// width at right * 1.0 + up * -0.6, each 0.1 outside the bounds.
    /// </summary>
    private void CreateDimensionsFor(GameObject sel)
    {
        if (sel.GetComponentInChildren<Dimension>() != null)
            return;
        if (sel.GetComponentInChildren<VertexDimension>() != null)
            return;

        DatabaseObject dbo = sel.GetComponent<DatabaseObject>();
        Vector3 dims = dbo.GetDimensions();
        Vector3 center = dbo.GetCenter();
        Transform t = dbo.transform;

        // depth
        GameObject go = (GameObject)GameObject.Instantiate(m_DimensionPrefab);
        Dimension dim = go.GetComponent<Dimension>();
        dim.transform.parent = sel.transform;
        dim.transform.position = t.position + t.right * (0.5f * dims.x + center.x + 0.1f) + t.up * (0.5f * dims.y + center.y);
        dim.transform.rotation = Quaternion.LookRotation(t.forward, t.up);
        dim.SetValue(dims.z);

        // height
        go = (GameObject)GameObject.Instantiate(m_DimensionPrefab);
        dim = go.GetComponent<Dimension>();
        dim.transform.parent = sel.transform;
        dim.transform.position = t.position + t.right * (0.5f * dims.x + center.x + 0.1f) + t.up * (0.5f * dims.y + center.y);
        dim.transform.rotation = Quaternion.LookRotation(-t.up, t.forward);
        dim.SetValue(dims.y);

        // width
        go = (GameObject)GameObject.Instantiate(m_DimensionPrefab);
        dim = go.GetComponent<Dimension>();
        dim.transform.parent = sel.transform;
        dim.transform.position = t.position + t.right * (0.5f * dims.x + center.x) + t.up * (-0.5f * dims.y + center.y - 0.1f);
        dim.transform.rotation = Quaternion.LookRotation(-t.right, t.forward);
        dim.SetValue(dims.x);
    }

    /// <summary>
    /// Makes a furnishing the selection. It attaches the gizmo, loads its variants and catalog
    /// entry, switches to FURNISHING with the filter ALL and rebuilds the tree. A CustomFurniture
    /// then forces MAIN mode, and a WallElement hands over to OnWallElementSelected.
    /// </summary>
    public void OnFurnishingSelected(GameObject sel)
    {
        if (m_iMode == Mode.TILES)
            return;
        if (m_iMode == Mode.FLOOR)
            return;

        // The old selection is released first, so its dimensions and selected state are removed
        // before the new object takes over.
        if (m_Selected != null && m_Selected != sel)
        {
            OnObjectDeselected(m_Selected);
        }

        if (m_iMode == Mode.FLOOR)
            return;

        if (m_Selected != null)
        {
            ShowGizmos(false);
        }
        m_Selected = sel;
        // An object that is null or not a furnishing hides the gizmo and clears the entry instead.
        if (m_Selected == null)
        {
            ShowGizmos(false);
            ClearDBE();
        }
        else if (m_Furnishings.Contains(m_Selected))
        {
            m_bEnabled = true;
            ShowGizmos(true);
            m_Gizmo.AttachObject(m_Selected, true);
            m_SelectedMaterialVariants = m_Selected.GetComponents<MaterialVariants>();
            m_DBE = m_DBM.GetEntryByElementID(m_Selected.name);
            m_iMode = Mode.FURNISHING;
            SetFilterMode(FilteringMode.ALL);
            FillTree(false);

            m_CustomFurniture = m_Selected.GetComponent<CustomFurniture>();
            WallElement we = m_Selected.GetComponent<WallElement>();

            if (m_CustomFurniture != null)
            {
                ForceMode(Mode.MAIN);
            }
            else if(we != null)
            {
                OnWallElementSelected(we);
            }

            if (GuiBehaviour.Get.menuType == GuiBehaviour.MenuType.Pelsavik)
                GuiBehaviour.Get.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.HomeSelection);
        }
        else
        {
            ShowGizmos(false);
            ClearDBE();
        }
    }

    /// <summary>
    /// Switches to WALLPAPERS with the wallpaper filter and a fresh tree. The entry of the
    /// element's image becomes the current entry, and the gizmo is hidden and cleared, because wall
    /// elements are edited without it.
    /// </summary>
    public void OnWallElementSelected(WallElement we)
    {
        m_iMode = Mode.WALLPAPERS;
        SetFilterMode(FilteringMode.WALLPAPERS);
        FillTree(true);
        m_DBE = m_DBM.GetEntryByElementID(we.GetImageName());

        we.OnSelected();
        m_SelectedWallElement = we;
        
        ShowGizmos(false);
        m_Gizmo.Clear();
    }

    /// <summary>
    /// The go argument is not read. The wall and floor list is emptied, and InitNow runs again on
    /// the next enabled frame.
    /// </summary>
    public void OnObjectDeleted(GameObject go)
    {
        m_Objects.Clear();
        m_iInitDelay = 1;
    }

    /// <summary>
    /// Applies the current mode to a clicked object. A wall is painted, tiled or given a wallpaper;
    /// a furnishing becomes the selection; other surfaces are matched by name and painted or tiled.
    /// In FLOOR and WALLSIDE the selection that existed before the click is restored at the end.
    /// </summary>
    private void OnObjectSelected(GameObject sel)
    {
        ShowGizmos(false);
        GameObject cachedSelected = m_Selected;
        if (m_Selected != null && sel != m_Selected)
        {
            m_Selected.SendMessage("OnDeselected", SendMessageOptions.DontRequireReceiver);
        }
        m_Selected = sel;
        m_Selected.SendMessage("OnSelected", SendMessageOptions.DontRequireReceiver);

        if(m_iMode == Mode.MAIN)
        {
            ClearDBE();
        }

        m_SelectedWall = m_Selected.GetComponent<Wall>();
        if (m_SelectedWall != null)
        {
            // A sub-wall is handled through its parent wall.
            if (m_SelectedWall.GetParentWall() != null)
            {
                m_SelectedWall = m_SelectedWall.GetParentWall();
            }

            // The side facing the camera is chosen: a negative dot product between the
            // wall-to-camera direction and the wall's right axis means LEFT. A camera on the
            // wall's +right side gives RIGHT.
            m_vTemp = m_Camera.transform.position - m_SelectedWall.transform.position;
            if (Vector3.Dot(m_vTemp.normalized, m_SelectedWall.transform.right) < 0.0f)
                m_iWallSide = Wall.Side.LEFT;
            else
                m_iWallSide = Wall.Side.RIGHT;

            if (m_SelectedWall != null)
            {
                if (m_iMode == Mode.WALLSIDE)
                {
                    if (m_bPickingColorFromProject)
                    {
                        m_cSelectedColor = m_SelectedWall.GetSideColor(m_iWallSide);
                        m_bPickingColorFromProject = false;
                    }
                    else
                    {
                        m_SelectedWall.SetSideColor(m_iWallSide, m_cSelectedColor);
                        if (!WasColorUsed(m_cSelectedColor))
                            m_UsedColors.Add(m_cSelectedColor);
                        SaveUndoData();
                    }
                }
                else if (m_iMode == Mode.TILES)
                {
                    m_SelectedWall.SetSideTileMaterial(m_iWallSide, m_TileMaterial, m_SelectedTileTex, m_vSelectedTileSize);
                    SaveUndoData();
                }
                else if (m_iMode == Mode.WALLPAPERS)
                {
                    if (m_ActiveImage != null)
                    {
                        // A wallpaper is placed at the clicked point across the wall but centered
                        // on the wall's height, moved 0.01 out along the side normal. Its height
                        // is cut to the wall's height when the image is taller.
                        GameObject go = (GameObject)GameObject.Instantiate(m_WallElementPrefab);
                        go.name = "WallElement";

                        RaycastHit rHit;
                        m_SelectedWall.GetComponent<Collider>().Raycast(m_Camera.ScreenPointToRay(Input.mousePosition), out rHit, 1000.0f);

                        WallElement we = go.GetComponent<WallElement>();

                        we.SetImage(m_ActiveImage, m_DBE.GetElementID());
                        we.SetSize(m_vSelectedTileSize.x, m_vSelectedTileSize.y);

                        if (m_SelectedWall.GetHeight() < m_vSelectedTileSize.y)
                        {
                            we.ChangeHeight(m_SelectedWall.GetHeight());
                        }

                        // For a wall at y 0 that is 2.6 high, the element is centered at 1.3; a
                        // 3-metre image on it is cut to 2.6.
                        float h = (m_SelectedWall.transform.position.y + 0.5f * m_SelectedWall.GetHeight());
                        Vector3 n = m_iWallSide == Wall.Side.LEFT ? -m_SelectedWall.transform.right : m_SelectedWall.transform.right;

                        we.Set(new Vector3(rHit.point.x, h, rHit.point.z) + n * 0.01f, n);

                        m_Furnishings.Add(go);

                        if (m_Selected != null)
                        {
                            OnObjectDeselected(m_Selected);
                        }

                        DestroyActiveObject();
                        m_ActivePrefab = null;
                        m_SelectedTileTex = null;
                        m_ActiveImage = null;
                        m_iSelectedDatabaseObjectID = -1;
                    }
                }
            }

            // Walls are never kept as the selection after a click; every wall action ends here.
            m_Selected = null;
            m_SelectedWall = null;
        }
        else if (m_iMode != Mode.FLOOR && m_iMode != Mode.TILES && m_iMode!=Mode.WALLSIDE && m_iMode!=Mode.WALLPAPERS && m_Furnishings.Contains(m_Selected))
        {
            // Furnishings are handed to OnFurnishingSelected only outside the surface modes, so
            // painting or tiling never selects a furnishing.
            OnFurnishingSelected(m_Selected);
        }
        else
        {
            if (m_iMode == Mode.FURNISHING)
            {
                ClearDBE();
            }

            // Surfaces without a component are recognised by name. "Roofside" is tested before
            // "Roof", because every name containing "Roofside" also contains "Roof".
            if (m_Selected.name.Contains("Floor") || m_Selected.name.Contains("floor"))
            {
                if (m_iMode == Mode.TILES)
                {
                    ApplyFloorMaterial(m_Selected);
                    m_Selected = null;
                }
                else
                {
                    if (m_iMode == Mode.FLOOR)
                    {
                        // In FLOOR mode, tile and stoneware categories go through
                        // ApplyFloorMaterial with the tile texture. Other categories copy the
                        // material of the active prefab.
                        if (m_DBE.GetCategory() == DatabaseObject.Category.PODLOGI_FLIZY || m_DBE.GetCategory() == DatabaseObject.Category.PODLOGI_GRES)
                        {
                            ApplyFloorMaterial(m_Selected);
                        }
                        else if (m_ActivePrefab != null)
                        {
                            Floor floor = m_Selected.GetComponent<Floor>();
                            if (floor != null)
                            {
                                floor.OnMaterialApplied(m_ActivePrefab.GetComponent<Renderer>().material);
                                SaveUndoData();
                            }
                            else if (m_Selected.GetComponent<Renderer>() != null)
                            {
                                m_Selected.GetComponent<Renderer>().material = new Material(m_ActivePrefab.GetComponent<Renderer>().material);
                                SaveUndoData();
                            }
                        }
                    }
                    m_Selected = null;
                }
            }
            else if (m_Selected.name.Contains("Wall") || m_Selected.name.Contains("wall"))
            {
                // Names containing "nside" are skipped when painting walls.
                if (m_iMode == Mode.WALLSIDE && !m_Selected.name.Contains("nside"))
                {
                    Renderer rend = m_Selected.GetComponent<Renderer>();
                    if (rend != null)
                    {
                        if (m_bPickingColorFromProject)
                        {
                            // Self-illuminated materials store half the color: painting (0.8, 0.6,
                            // 0.4) writes (0.4, 0.3, 0.2), and reading it back doubles it again,
                            // so picking returns the painted color.
                            if (rend.material.shader.name.Contains("Self-Illumin"))
                            {
                                m_cSelectedColor = rend.material.GetColor("_Color") * 2.0f;
                            }
                            else
                            {
                                m_cSelectedColor = rend.material.GetColor("_Color");
                            }
                        }
                        else
                        {
                            if (rend.material.shader.name.Contains("Self-Illumin"))
                            {
                                rend.material.SetColor("_Color", m_cSelectedColor * 0.5f);
                            }
                            else
                            {
                                rend.material.SetColor("_Color", m_cSelectedColor);
                            }
                            
                            if (!WasColorUsed(m_cSelectedColor))
                                m_UsedColors.Add(m_cSelectedColor);
                            SaveUndoData();
                        }
                        m_Selected = null;
                        m_SelectedWall = null;
                    }
                }
                else if (m_iMode == Mode.TILES)
                {
                    ApplyFloorMaterial(m_Selected);
                }
            }
            else if (m_Selected.name.Contains("Ceiling") || m_Selected.name.Contains("ceiling"))
            {
                if (m_iMode == Mode.WALLSIDE && m_Selected.GetComponent<Renderer>() != null)
                {
                    Renderer rend = m_Selected.GetComponent<Renderer>();
                    if (rend.material.shader.name.Contains("Self-Illumin"))
                    {
                        rend.material.SetColor("_Color", m_cSelectedColor * 0.5f);
                    }
                    else
                    {
                        rend.material.SetColor("_Color", m_cSelectedColor);
                    }

                    // A ceiling's grandparent may carry the Floor that keeps the ceiling color,
                    // which is then updated so it matches the painted renderer.
                    if (m_Selected.transform.parent.parent != null)
                    {
                        Floor floor = m_Selected.transform.parent.parent.GetComponent<Floor>();
                        if (floor != null)
                        {
                            floor.SetCeilingColor(m_cSelectedColor);
                        }
                    }
                    SaveUndoData();
                    m_Selected = null;
                    ClearDBE();
                }
            }
            else if (m_Selected.name.Contains("Roofside") || m_Selected.name.Contains("roofside"))
            {
                if (m_iMode == Mode.WALLSIDE)
                {
                    ApplyRoofSideColor(m_cSelectedColor);
                    SaveUndoData();
                    m_Selected = null;
                }
            }
            else if (m_Selected.name.Contains("Roof") || m_Selected.name.Contains("roof"))
            {
                if (m_iMode == Mode.WALLSIDE)
                {
                    ApplyRoofColor(m_cSelectedColor);
                    SaveUndoData();
                    m_Selected = null;
                }
            }
            else if(m_Selected.name.Contains("Gutter") || m_Selected.name.Contains("gutter") ||
                m_Selected.name.Contains("Rynna") || m_Selected.name.Contains("rynna"))
            {
                if(m_iMode == Mode.WALLSIDE)
                {
                    ApplyGuttersColor(m_cSelectedColor);
                    SaveUndoData();
                    m_Selected = null;
                }
            }
        }
        // Painting and flooring clicks restore the earlier selection, so applying color or
        // material never changes what is selected.
        if(m_iMode == Mode.FLOOR || m_iMode == Mode.WALLSIDE)
            m_Selected = cachedSelected;
    }

    /// <summary>
    /// Ends placement from outside the GUI, with the same steps as the "stop placing" button.
    /// </summary>
    public void StopPlacingObject()
    {
        if (m_Selected != null)
        {
            OnObjectDeselected(m_Selected);
        }
        DestroyActiveObject();
        m_ActivePrefab = null;
        m_iSelectedDatabaseObjectID = -1;
    }

    /// <summary>
    /// The Dimension children are destroyed unless all dimensions are on. The object also gets an
    /// OnDeselected message, and the state kept for the selection is cleared.
    /// </summary>
    private void OnObjectDeselected(GameObject go)
    {
        if (!m_bShowAllDimensions)
        {
            Dimension[] r = go.GetComponentsInChildren<Dimension>();
            for (int i = 0; i < r.Length; i++)
            {
                Destroy(r[i].gameObject);
            }
        }
        
        go.SendMessage("OnDeselected", SendMessageOptions.DontRequireReceiver);

        m_SelectedMaterialVariants = null;
        m_SelectedWallElement = null;
        m_CustomFurniture = null;
    }

    /// <summary>
    /// Handles a chosen catalog entry. Color-only entries become the paint color and switch to
    /// WALLSIDE. Tiles become the tile texture, and in TILES mode they also go to TileMaker. Any
    /// other entry starts its download, which the panel polls until the prefab can be inserted.
    /// </summary>
    public void OnDatabaseObjectSelected(DatabaseEntry dbe)
    {
        m_iSelectedDatabaseObjectID = -1;
        m_sActiveID = string.Empty;

        m_DBE = dbe;
        m_iSelectedDatabaseObjectID = m_DBM.GetEntryIndex(dbe);
        m_sActiveID = dbe.GetID();
        // m_DBE is already set when the index lookup fails, so the info panel still shows the
        // entry even though nothing can be downloaded.
        if (m_iSelectedDatabaseObjectID == -1)
        {
            Debug.Log("ERROR: cannot find '" + dbe.GetName() + "' in database.");
            return;
        }
        
        if (m_DBE.IsColorOnly())
        {
            if (m_iMode == Mode.WALLSIDE)
            {
                m_cSelectedColor = m_DBE.GetColor();
            }
            else
            {
                m_cSelectedColor = m_DBE.GetColor();
                m_iMode = Mode.WALLSIDE;
            }
        }
        else if (m_iMode == Mode.TILES)
        {
            // While TileMaker is enabled, the tile texture here is left unchanged, and only
            // TileMaker is told about the choice.
            if (!TileMaker.GetInstance().enabled)
            {
                m_SelectedTileTex = m_DBE.GetThumbnail();
                // The texture is named after the element ID. ApplyFloorMaterial copies that name
                // into the material as "TileTex:" plus the ID, which is how floors are saved and
                // reloaded.
                m_SelectedTileTex.name = m_DBE.GetElementID();
                m_vSelectedTileSize = m_DBE.GetSize2d();
            }

            TileMaker.GetInstance().OnFEDTileSelected(m_DBE);
        }
        else if(m_DBE.IsTile())
        {
            if (!TileMaker.GetInstance().enabled)
            {
                m_SelectedTileTex = m_DBE.GetThumbnail();
                m_SelectedTileTex.name = m_DBE.GetElementID();
                m_vSelectedTileSize = m_DBE.GetSize2d();
                if (m_Selected != null)
                {
                    ApplyFloorMaterial(m_Selected);
                }
            }
        }
        else
        {
            m_SelectedTileTex = null;
            if (!IsDownloaded(m_iSelectedDatabaseObjectID))
                StartDownloading(m_iSelectedDatabaseObjectID);
        }
    }
    /// <summary>
    /// Creates a preview from the prefab at the point under the cursor, snapped to the nearest
    /// floor level. It adds colliders, selects the object, blocks external selection for two frames
    /// and records an undo step. Returns null when the ray hits nothing, and then nothing is
    /// created.
    /// </summary>
    private GameObject InsertObject(GameObject prefab, string sID)
    {
        Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hits = Physics.RaycastAll(ray, 1000.0f);
        if (hits.Length == 0)
            return null;

        RaycastHit hit = Utils.GetClosestRaycastHit(ref hits);

        GameObject go = (GameObject)GameObject.Instantiate(prefab);
        go.name = prefab.name;
        
        // The y of the hit is replaced by the nearest floor level plus 0.02. A hit on a table at
        // 0.75 in a room whose floor is at 0 places the object at 0.02.
        float floorY = GetClosestFloorLevel(hit.point.y);
        go.transform.position = new Vector3(hit.point.x, floorY + 0.02f, hit.point.z);
        go.transform.parent = m_GlobalParent;

        DatabaseObject dbo = go.AddComponent<DatabaseObject>();
        dbo.SetDatabaseID(sID);

        DatabaseEntry dbe = m_DBM.GetEntryByElementID(go.name);
        dbo.m_iCategory = dbe.GetCategory();

        bool bManageCollider = false;

        // Houses and storeys get mesh colliders only on parts named Wall, Ceiling, Floor or Wing,
        // in any case, so that those parts can be picked and edited one by one.
        if (dbo.m_iCategory == DatabaseObject.Category.DOMY || dbo.m_iCategory == DatabaseObject.Category.KONDYGNACJE)
            bManageCollider = true;

        MeshFilter[] meshs = go.GetComponentsInChildren<MeshFilter>();
        for (int i = 0; i < meshs.Length; i++)
        {
            if(bManageCollider)
            {
                if (meshs[i].name.IndexOf("Wall", StringComparison.CurrentCultureIgnoreCase) != -1 ||
                    meshs[i].name.IndexOf("Ceiling", StringComparison.CurrentCultureIgnoreCase) != -1 ||
                    meshs[i].name.IndexOf("Floor", StringComparison.CurrentCultureIgnoreCase) != -1 ||
                    meshs[i].name.IndexOf("Wing", StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    MeshCollider mc = meshs[i].gameObject.GetComponent<MeshCollider>();
                    if (mc == null)
                    {
                        mc = meshs[i].gameObject.AddComponent<MeshCollider>();
                    }

                    mc.gameObject.layer = LayerMask.NameToLayer("Customizable");
                }
            }
            else
            {
                // Every other mesh without a collider gets a box collider. Mesh colliders and box
                // colliders both go on the "Customizable" layer.
                BoxCollider bc = meshs[i].gameObject.GetComponent<BoxCollider>();
                if (bc == null)
                {
                    bc = meshs[i].gameObject.AddComponent<BoxCollider>();
                    if (meshs[i].mesh.subMeshCount == 1)
                    {
                        bc.size = meshs[i].mesh.bounds.size;
                    }
                    else
                    {
                        Vector3 center, size;
                        Utils.CalculateBoundsSize(meshs[i], "Transparent", out center, out size);
                        bc.size = center;
                    }
                }

                bc.gameObject.layer = LayerMask.NameToLayer("Customizable");
            }
        }

        m_Furnishings.Add(go);

        OnFurnishingSelected(go);
        m_iExternalSelectionBlock = 2;

        SaveUndoData();

        return go;
    }

    /// <summary>
    /// Builds an object at a given position, rotation and scale, without selecting it or recording
    /// undo. Meshes of objects that are not houses get box colliders on the "Ignore Raycast" layer.
    /// </summary>
    public GameObject InsertObject(GameObject prefab, string sID, Vector3 vPos, Vector3 vAng, Vector3 vScale)
    {
        GameObject go = (GameObject)GameObject.Instantiate(prefab);
        go.name = prefab.name;
        go.transform.position = vPos;
        go.transform.eulerAngles = vAng;
        go.transform.localScale = vScale;
        go.transform.parent = m_GlobalParent;
        // Parenting keeps the world transform, so under a scaled parent the local scale changes.
        // Setting it again after parenting restores vScale.
        go.transform.localScale = vScale;

        DatabaseObject dbo = go.AddComponent<DatabaseObject>();
        dbo.SetDatabaseID(sID);

        DatabaseEntry dbe = m_DBM.GetEntryByElementID(go.name);
        dbo.m_iCategory = dbe.GetCategory();

        if (dbo.m_iCategory != DatabaseObject.Category.DOMY)
        {
            MeshFilter[] meshs = go.GetComponentsInChildren<MeshFilter>();
            for (int i = 0; i < meshs.Length; i++)
            {
                BoxCollider bc = meshs[i].gameObject.GetComponent<BoxCollider>();
                if (bc == null)
                {
                    bc = meshs[i].gameObject.AddComponent<BoxCollider>();
                }

                bc.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            }
        }

        m_Furnishings.Add(go);

        return go;
    }

    /// <summary>
    /// Takes over an object built elsewhere. It is parented to the global parent, given convex mesh
    /// colliders on the "Ignore Raycast" layer, and added to the furnishings.
    /// </summary>
    public void AddObject(GameObject obj)
    {
        obj.transform.parent = m_GlobalParent;

        MeshFilter[] meshes = obj.GetComponentsInChildren<MeshFilter>();
        for (int i = 0; i < meshes.Length; i++)
        {
            MeshCollider mc = meshes[i].gameObject.GetComponent<MeshCollider>();
            if (mc == null)
            {
                mc = meshes[i].gameObject.AddComponent<MeshCollider>();
                mc.convex = true;
            }

            mc.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        }

        m_Furnishings.Add(obj);

        SetFurnitureVisibilityByY(m_fVisibilityMinY, m_fVisibilityMaxY);
    }

    /// <summary>
    /// Called when a load placeholder has been replaced by its real object. Houses are reported to
    /// the planner, and when the last placeholder is gone, PostLoad runs the second pass.
    /// </summary>
    public void OnLoadedObject(GameObject preloadDummy, GameObject newObject)
    {
        m_Dummies.Remove(preloadDummy.GetComponent<DatabaseObject>());
        SetFurnitureVisibilityByY(m_fVisibilityMinY, m_fVisibilityMaxY);
        
        DatabaseObject dbo = newObject.GetComponent<DatabaseObject>();
        if (dbo != null && dbo.m_iCategory == DatabaseObject.Category.DOMY && m_Planner != null)
        {
            m_Planner.SendMessage("OnHouseLoaded", newObject, SendMessageOptions.RequireReceiver);
        }

        if (m_Dummies.Count == 0)
        {
            PostLoad();
        }
    }

    /// <summary>
    /// Set by OnSelectedFurnishing and polled in Update until WaitForSelectedFurnishing has
    /// inserted the chosen entry.
    /// </summary>
    bool waitForSelectedFurnishing = false;
    public void OnSelectedFurnishing()
    {
        waitForSelectedFurnishing = true;
    }
    /// <summary>
    /// Does the same insertion as the furnishing panel, outside the GUI. The flag stays set while
    /// the download runs, while the insert has not produced a selection, or while a preview already
    /// exists. It is cleared once the preview exists with a selection, when no prefab is available,
    /// or when no entry is chosen.
    /// </summary>
    private void WaitForSelectedFurnishing()
    {
        if (m_iSelectedDatabaseObjectID != -1)
        {
            if (IsDownloaded(m_iSelectedDatabaseObjectID))
            {
                m_ActivePrefab = GetPrefab(m_iSelectedDatabaseObjectID);
                if (m_DBE != null && !m_DBE.IsThumbnailDownloaded())
                {
                    m_DBE.StartDownloadingThumbnail(true);
                }

                if (m_ActivePrefab != null)
                {
                    if (m_AreaGizmo != null)
                    {
                        Fence frLayer = m_ActivePrefab.GetComponent<Fence>();
                        if (frLayer != null)
                        {
                            m_AreaGizmo.SetFencePrefab(frLayer);
                            OnEscape();
                            return;
                        }
                    }

                    if (m_ActiveObject == null)
                    {
                        m_ActiveObject = InsertObject(m_ActivePrefab, m_sActiveID);
                        ShowGizmos(true);
                        m_Gizmo.SetRenderersEnabled(false, true);
                        if (m_Selected != null)
                        {
                            m_Gizmo.AttachObject(m_Selected, true);
                            m_DBE = m_DBM.GetEntryByElementID(m_Selected.name);
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                waitForSelectedFurnishing = false;
            }
        }
        else
        {
            waitForSelectedFurnishing = false;
        }
    }

    /// <summary>
    /// Enables the editor, drops the preview and schedules InitNow for the third enabled frame.
    /// </summary>
    public void Initialize()
    {
        gameObject.SetActive(true);

        m_bEnabled = true;
        m_Objects.Clear();

        m_ActivePrefab = null;
        DestroyActiveObject();

        m_iInitDelay = 3;
        
        ShowGizmos(false);
    }
    /// <summary>
    /// Resets the editor without destroying furnishings. A forced mode and a forced selection are
    /// then applied again; because Clear has just set MAIN, ForceMode does not return early.
    /// </summary>
    public void InitNow()
    {
        Clear(false);
        m_Objects.Clear();
        if (m_iForcedMode != Mode.MAIN)
            ForceMode(m_iForcedMode);
        if (m_ForcedSelected != null)
            OnObjectSelected(m_ForcedSelected);
    }
    /// <summary>
    /// Enables the editor for a model, destroys the furnishings and collects the model's walls and
    /// floors as the surfaces to edit. It then initializes the online layer.
    /// </summary>
    public void InitFromModel(Transform model)
    {
        gameObject.SetActive(true);

        m_bEnabled = true;

        Clear(true);
        // The model's walls and floors are the objects to paint, tile and save.
        Wall[] walls = model.GetComponentsInChildren<Wall>();
        for (int i = 0; i < walls.Length; i++)
        {
            m_Objects.Add(walls[i].gameObject);
        }
        Floor[] floors = model.GetComponentsInChildren<Floor>();
        for (int i = 0; i < floors.Length; i++)
        {
            m_Objects.Add(floors[i].gameObject);
        }

        ShowGizmos(false);

        m_bOnlineProjects = true;
        if (m_bOnlineProjects)
        {
            Online.Get().Initialize();
        }
    }
    /// <summary>
    /// Releases the selection and hides the gizmo, but keeps the mode and the chosen entry.
    /// </summary>
    public void ClearSelection()
    {
        if (m_Selected != null)
        {
            OnObjectDeselected(m_Selected);
        }
        m_Selected = null;
        ShowGizmos(false);
    }
    /// <summary>
    /// Returns to MAIN and drops the preview, entry, selection, highlights and placeholders. Unlike
    /// Close, it keeps the forced mode and the forced selection.
    /// </summary>
    public void Clear(bool bDestroyFurnishings)
    {
        m_iMode = Mode.MAIN;
        m_ActivePrefab = null;
        DestroyActiveObject();
        ClearDBE();
        m_fDescriptionExpansion = 0;
        m_Selected = m_HighlightedObject = m_HighlightedParent = null;
        ShowGizmos(false);

        m_Dummies.Clear();

        if (bDestroyFurnishings)
        {
            for (int i = 0; i < m_Furnishings.Count; i++)
            {
                Destroy(((GameObject)m_Furnishings[i]).gameObject);
            }
            m_Furnishings.Clear();
        }
    }

    /// <summary>
    /// Fully leaves editing: it also forgets the forced mode and selection, the wallpaper image,
    /// the grid state and the UI hover flag. With bDestroyFurnishings it also empties the wall and
    /// floor list and destroys all furnishings.
    /// </summary>
    public void Close(bool bDestroyFurnishings)
    {
        m_iMode = Mode.MAIN;
        m_iForcedMode = Mode.MAIN;
        m_ForcedSelected = null;

        if (m_Selected != null)
        {
            OnObjectDeselected(m_Selected);
        }

        m_Selected = null;
        m_HighlightedObject = m_HighlightedParent = null;
        ClearDBE();

        m_ActivePrefab = null;
        m_ActiveImage = null;
        DestroyActiveObject();

        m_iSelectedDatabaseObjectID = -1;
        m_fDescriptionExpansion = 0;
        m_bManufacturersList = false;

        m_bCursorOverUI = false;

        if (bDestroyFurnishings)
        {
            m_Objects.Clear();
            for (int i = 0; i < m_Furnishings.Count; i++)
            {
                Destroy(((GameObject)m_Furnishings[i]).gameObject);
            }
            m_Furnishings.Clear();
        }

        ShowGizmos(false);
        SetCursorOverUI(false, string.Empty);
    }

    /// <summary>
    /// Returns to choosing without placing: drops the preview, entry, variants and entry index, but
    /// leaves the grid flag as it is.
    /// </summary>
    public void BackToList()
    {
        m_ActivePrefab = null;
        DestroyActiveObject();
        ClearDBE();
        m_SelectedMaterialVariants = null;
        m_iSelectedDatabaseObjectID = -1;
    }

    private void ShowGizmos(bool b)
    {
        m_Gizmo.SetVisible(b);
    }

    private void ClearDBE()
    {
        m_DBE = null;
    }

    /// <summary>
    /// Only rewinds the grid scroll; the list itself comes from the tree.
    /// </summary>
    private void FillFurnishingList()
    {
        m_vObjectScroll = Vector2.zero;
    }
    private void FillWallColorsList()
    {
        m_vObjectScroll = Vector2.zero;
        FillObjectList(true, "ANY", "ANY", DatabaseObject.Category.SCIANY_FARBY);
    }
    private void FillRoofingList()
    {
        m_vObjectScroll = Vector2.zero;
        FillObjectList(true, "ANY", "ANY", DatabaseObject.Category.DACH_BLACHY);
    }

    /// <summary>
    /// Rebuilds the grid list from every database entry that matches the category, manufacturer and
    /// collection. UNKNOWN and "ANY" match anything. With ("ANY", "ANY", SOFY), every sofa of every
    /// maker is listed, and a second entry with the same name is skipped.
    /// </summary>
    public void FillObjectList(bool bClear, string sManufacturer, string sCollectionID, DatabaseObject.Category category)
    {
        m_ActivePrefab = null;
        DestroyActiveObject();
        ClearDBE();
        m_iSelectedDatabaseObjectID = -1;
        if (m_iMode != Mode.WALLSIDE)
            m_bManufacturersList = true;

        if (bClear)
            m_ObjectList.Clear();

        // Thumbnails waiting for the previous list are dropped before the new list starts
        // requesting its own.
        m_DBM.ClearThumbnailQueue();

        for (int i = 0; i < m_DBM.GetEntriesCount(); i++)
        {
            DatabaseEntry dbe = m_DBM.GetEntry(i);
            if (dbe.GetCategory() == category || category == DatabaseObject.Category.UNKNOWN)
            {
                if (sManufacturer == "ANY" || dbe.GetManufacturer() == sManufacturer)
                {
                    if (sCollectionID == "ANY" || dbe.GetCollectionID() == sCollectionID)
                    {
                        if (!IsOnObjectList(dbe.GetName()))
                            m_ObjectList.Add(dbe);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear search by name, so filling a list of n entries costs up to n * n comparisons.
    /// </summary>
    private bool IsOnObjectList(string sName)
    {
        for (int i = 0; i < m_ObjectList.Count; i++)
        {
            DatabaseEntry dbe = (DatabaseEntry)m_ObjectList[i];
            if (dbe.GetName() == sName)
                return true;
        }
        return false;
    }

    /// <summary>
    /// These helpers take an entry index and pass it straight to GetEntry, so -1 must be filtered
    /// out by the caller first, as the panels do.
    /// </summary>
    private bool IsDownloaded(int id)
    {
        DatabaseEntry dbe = m_DBM.GetEntry(id);
        return dbe.IsDownloaded();
    }
    private string GetProgressString(int id)
    {
        DatabaseEntry dbe = m_DBM.GetEntry(id);
        return (string)("" + Mathf.RoundToInt(dbe.GetProgress() * 100) + "%");
    }
    private void StartDownloading(int id)
    {
        DatabaseEntry dbe = m_DBM.GetEntry(id);
        dbe.StartDownloading();
    }
    private GameObject GetPrefab(int id)
    {
        DatabaseEntry dbe = m_DBM.GetEntry(id);
        return dbe.GetPrefab();
    }
    public Mode GetMode()
    {
        return m_iMode;
    }

    public void SaveToFile(ref TextWriter tw)
    {
        // ")Furnishings" opens the block and "(Furnishings" closes it, as Online writes them. The
        // loaders search for these exact tokens, so both strings must stay in step with
        // LoadFromBuffer and PostLoad.
        tw.WriteLine("\")Furnishings\"");

        for (int i = 0; i < m_Furnishings.Count; i++)
        {
            GameObject go = (GameObject)m_Furnishings[i];
            DatabaseObject dbo = go.GetComponent<DatabaseObject>();

            Vector3 p = go.transform.position;
            Vector3 r = go.transform.eulerAngles;
            Vector3 s = go.transform.localScale;

            // One line per furnishing: DBO, the quoted database ID, then position, Euler angles
            // and local scale, nine numbers in all.
            tw.WriteLine("DBO \"" + dbo.GetDatabaseID() + "\" " + p.x + " " + p.y + " " + p.z + " " +
                r.x + " " + r.y + " " + r.z + " " + s.x + " " + s.y + " " + s.z);
        }

        tw.WriteLine("\"(Furnishings\"");
    }

    /// <summary>
    /// A fixed prefix followed by the flat scene name of the main controller.
    /// </summary>
    public string GetCurrentInteriorProjectID()
    {
        return "QUASATRO_" + MainControllerBehaviour.Get.FlatSceneName;
    }

    /// <summary>
    /// Parses the buffer and loads it with the parser overload. sProjectName and bResetUndo are not
    /// passed on.
    /// </summary>
    public void LoadFromBuffer(string sProjectName, string sBuffer, bool bResetUndo, GameObject bundleParent)
    {
        TextParser tp = new TextParser();
        tp.LoadFromBuffer(sBuffer);
        LoadFromBuffer(ref tp, bundleParent);
    }

    /// <summary>
    /// First pass of a load. It resets the editor, sets the model up again and creates a
    /// placeholder for each DBO2 record. It applies saved wall colors and floor materials it finds,
    /// and keeps the parser so that PostLoad can run the second pass once every placeholder has
    /// loaded.
    /// </summary>
    public void LoadFromBuffer(ref TextParser tp, GameObject bundleParent)
    {
        Clear(true);

        if (bundleParent != null)
        {
            InitFromModel(bundleParent.transform);
        }
        else
        {
            InitNow();
        }

        m_PostLoadTP = tp;
        m_Dummies.Clear();
        
        int nr = 0;
        while (tp.Next())
        {
            // "(Furnishings" closes the block written by Online.Save. Roof state is applied at this
            // point and the method returns, so tokens after it are never read here.
            if (tp.IsToken("(Furnishings"))
            {
                ApplyRoofColor();

                DatabaseEntry dbe = m_DBM.GetEntryByID(m_sRoofingMatID);
                if (dbe != null)
                {
                    ApplyRoofing(dbe);
                }

                ClearDBE();

                return;
            }

            if (tp.IsToken("DBO2"))
            {
                // A DBO2 record is read in the order GetProjectString writes it: ID, position,
                // Euler angles, scale, a count, then that many variant indices.
                tp.Next();
                string id = tp.GetToken();
                tp.Next();
                Vector3 p = tp.GetVector3();
                tp.Next();
                Vector3 r = tp.GetVector3();
                tp.Next();
                Vector3 s = tp.GetVector3();
                tp.Next();
                int numVars = tp.GetInt();
                int[] vars = new int[numVars];
                for (int i = 0; i < numVars; i++)
                {
                    tp.Next();
                    vars[i] = tp.GetInt();
                }

                // An empty placeholder is created and named by the running counter. Its
                // DatabaseObject loads the real object and later reports back through
                // OnLoadedObject.
                GameObject go = new GameObject("Preload_" + nr);
                go.transform.localScale = s;
                go.transform.parent = m_GlobalParent;
                go.transform.position = p;
                go.transform.eulerAngles = r;
                go.transform.localScale = s;

                // With a global parent, the local scale is set to the reciprocals of the parent's
                // scale components as assigned below; a parent scale of (2, 1, 1) gives x = 0.5.
                if (m_GlobalParent != null)
                {
                    m_vTemp = s;
                    m_vTemp.x = 1.0f / m_GlobalParent.transform.localScale.x;
                    m_vTemp.y = 1.0f / m_GlobalParent.transform.localScale.z;
                    m_vTemp.z = 1.0f / m_GlobalParent.transform.localScale.y;
                    go.transform.localScale = m_vTemp;
                }
                else
                {
                    go.transform.localScale = s;
                }

                DatabaseObject dbo = go.AddComponent<DatabaseObject>();
                dbo.SetDatabaseID(id);
                dbo.SetMaterialVariants(numVars, ref vars);
                dbo.StartLoading();
                dbo.SetTargetParent(m_GlobalParent);
                m_Dummies.Add(dbo);
            }
            else if (tp.IsToken("WallObj"))
            {
                tp.Next();
                string name = tp.GetToken();
                GameObject go = GetObjectByName(name);
                if (go != null)
                {
                    Wall wall = go.GetComponent<Wall>();

                    tp.Next();
                    Color c = tp.GetColorRGB();
                    if (wall != null)
                    {
                        wall.SetSideColor(Wall.Side.LEFT, c);
                    }

                    tp.Next();
                    c = tp.GetColorRGB();
                    if (wall != null)
                    {
                        wall.SetSideColor(Wall.Side.RIGHT, c);
                    }
                }
                else
                {
                    tp.Next();
                    tp.Next();
                    Debug.Log("ERROR: WallObj name: '" + name + "' not found!");
                }
            }
            else if (tp.IsToken("FloorObj"))
            {
                tp.Next();
                string name = tp.GetToken();
                GameObject go = GetObjectByName(name);
                if (go != null)
                {
                    Floor floor = go.GetComponent<Floor>();
                    tp.Next();
                    if (floor != null)
                        floor.StartLoadingMaterial(tp.GetToken());
                }
                else
                {
                    tp.Next();
                    Debug.Log("ERROR: FloorObj name: '" + name + "' not found!");
                }
            }
        }
    }

    /// <summary>
    /// Second pass of a load. It re-initializes, rewinds the parser to the opening marker and
    /// applies roof colors, the roofing ID, wall colors and floor materials. At the closing marker
    /// it applies the roof state and returns.
    /// </summary>
    private void PostLoad()
    {
        InitNow();

        TextParser tp = m_PostLoadTP;
        tp.Rewind();

        // This token matches the opening marker that Online.Save writes first.
        tp.ForwardTo(")Furnishings");

        while (tp.Next())
        {
            if (tp.IsToken("(Furnishings"))
            {
                ApplyRoofColor();

                DatabaseEntry dbe = m_DBM.GetEntryByID(m_sRoofingMatID);
                if (dbe != null)
                {
                    ApplyRoofing(dbe);
                }

                ClearDBE();

                return;
            }

            // The Col_ and MatID_ records only store values. They are applied when the closing
            // marker is reached.
            if (tp.IsToken("Col_Roof"))
            {
                tp.Next();
                m_cRoofColor = tp.GetColorRGB();
            }
            else if (tp.IsToken("Col_Roofside"))
            {
                tp.Next();
                m_cRoofSideColor = tp.GetColorRGB();
            }
            else if (tp.IsToken("Col_Gutter"))
            {
                tp.Next();
                m_cGuttersColor = tp.GetColorRGB();
            }
            else if (tp.IsToken("MatID_Roof"))
            {
                tp.Next();
                m_sRoofingMatID = tp.GetToken();
            }
            else if (tp.IsToken("WallObj"))
            {
                tp.Next();
                string name = tp.GetToken();
                GameObject go = GetObjectByName(name);
                if (go != null)
                {
                    Wall wall = go.GetComponent<Wall>();
                    
                    tp.Next();
                    Color c = tp.GetColorRGB();
                    if(wall != null)
                    {
                        wall.SetSideColor(Wall.Side.LEFT, c);
                    }

                    tp.Next();
                    c = tp.GetColorRGB();
                    if (wall != null)
                    {
                        wall.SetSideColor(Wall.Side.RIGHT, c);
                    }
                }
                else
                {
                    tp.Next();
                    tp.Next();
                    Debug.Log("ERROR: WallObj name: '" + name + "' not found!");
                }
            }
            else if(tp.IsToken("Wall"))
            {
                tp.Next();
                string name = tp.GetToken();
                GameObject go = GetObjectByName(name);
                if (go != null)
                {
                    tp.Next();
                    Color col = tp.GetColorRGB();
                    if (go.GetComponent<Renderer>() != null)
                    {
                        go.GetComponent<Renderer>().material.SetColor("_Color", col);
                    }
                }
                else
                {
                    tp.Next();
                    Debug.Log("ERROR: Wall name: '" + name + "' not found!");
                }
            }
            else if (tp.IsToken("FloorObj"))
            {
                tp.Next();
                string name = tp.GetToken();
                GameObject go = GetObjectByName(name);
                if (go != null)
                {
                    Floor floor = go.GetComponent<Floor>();
                    tp.Next();
                    if (floor != null)
                        floor.StartLoadingMaterial(tp.GetToken());
                }
                else
                {
                    tp.Next();
                    Debug.Log("ERROR: FloorObj name: '" + name + "' not found!");
                }
            }
            else if(tp.IsToken("Floor"))
            {
                tp.Next();
                string name = tp.GetToken();
                GameObject go = GetObjectByName(name);
                if (go != null)
                {
                    tp.Next();
                    string mat = tp.GetToken();
                    DelayedMaterialLoader dml = go.AddComponent<DelayedMaterialLoader>();
                    if (mat.Contains("TileTex:"))
                    {
                        mat = mat.Replace("TileTex:", string.Empty);
                        dml.StartLoadingTileTex(m_TileMaterial, mat);
                    }
                    else
                    {
                        dml.StartLoadingMaterial(tp.GetToken());
                    }
                }
                else
                {
                    tp.Next();
                    Debug.Log("ERROR: Floor name: '" + name + "' not found!");
                }
            }
        }

        m_PostLoadTP = null;
    }

    /// <summary>
    /// Builds the project string: roof, roof side and gutter colors and the roofing ID, one DBO2
    /// record per furnishing, then one record per wall or floor. Colors are written as 0..255
    /// floats, so a channel of 0.5 becomes 127.5.
    /// </summary>
    public string GetProjectString()
    {
        string txt = string.Empty;

        txt += "Col_Roof " + m_cRoofColor.r * 255.0f + " " + m_cRoofColor.g * 255.0f + " " + m_cRoofColor.b * 255.0f + " ";
        txt += "Col_Roofside " + m_cRoofSideColor.r * 255.0f + " " + m_cRoofSideColor.g * 255.0f + " " + m_cRoofSideColor.b * 255.0f + " ";
        txt += "Col_Gutter " + m_cGuttersColor.r * 255.0f + " " + m_cGuttersColor.g * 255.0f + " " + m_cGuttersColor.b * 255.0f + " ";
        txt += "MatID_Roof \"" + m_sRoofingMatID + "\" ";

        for (int i = 0; i < m_Furnishings.Count; i++)
        {
            GameObject go = (GameObject)m_Furnishings[i];
            DatabaseObject dbo = go.GetComponent<DatabaseObject>();
            // Objects without a DatabaseObject are left out, since they have no ID to load them
            // by.
            if (dbo == null)
            {
                continue;
            }

            Vector3 p = go.transform.position;
            Vector3 r = go.transform.eulerAngles;
            Vector3 s = go.transform.localScale;

            txt += " DBO2 \"" + dbo.GetDatabaseID() + "\" " +
                p.x + " " + p.y + " " + p.z + " " +
                r.x + " " + r.y + " " + r.z + " " +
                s.x + " " + s.y + " " + s.z + " ";
            // For each MaterialVariants component, the index of the material whose name equals the
            // replaced name is written, or 0 when none matches.
            MaterialVariants[] mvs = go.GetComponentsInChildren<MaterialVariants>();
            txt += mvs.Length + " ";
            // Each variant's index follows the count, as LoadFromBuffer reads them back.
            for (int v = 0; v < mvs.Length; v++)
            {
                int index = 0;
                for (int m = 0; m < mvs[v].m_Materials.Length; m++)
                {
                    if (mvs[v].m_Materials[m].name == mvs[v].m_sReplacedMaterialName)
                    {
                        index = m;
                        break;
                    }
                }
                txt += index + " ";
            }
        }

        for (int i = 0; i < m_Objects.Count; i++)
        {
            GameObject go = (GameObject)m_Objects[i];
            
            Color col = Color.white;
            Wall w = go.GetComponent<Wall>();
            Floor f = go.GetComponent<Floor>();
            if (w != null)
            {
                txt += " WallObj \"" + w.name + "\"";

                col = w.GetSideColor(Wall.Side.LEFT);

                txt += " " + col.r * 255.0f + " " + col.g * 255.0f + " " + col.b * 255.0f;
                
                col = w.GetSideColor(Wall.Side.RIGHT);
                
                txt += " " + col.r * 255.0f + " " + col.g * 255.0f + " " + col.b * 255.0f + " ";
                
            }
            else if(f != null)
            {
                txt += " FloorObj \"" + f.name + "\"";
                string mat = f.transform.GetChild(0).GetComponent<Renderer>().material.name;
                // A runtime copy carries " (Instance)" after its name. Cutting one character
                // before the marker also drops the space, so "Oak (Instance)" becomes "Oak".
                if (mat.Contains("(Instance)"))
                {
                    mat = mat.Substring(0, mat.IndexOf("(Instance)") - 1);
                }
                txt += " \""+ mat + "\" ";
            }
            else
            {
                if (go.name.Contains("Wall") || go.name.Contains("wall"))
                {
                    if (go.GetComponent<Renderer>() != null)
                    {
                        col = go.GetComponent<Renderer>().material.GetColor("_Color");
                        txt += " Wall \"" + go.name + "\" " +
                            col.r * 255.0f + " " + col.g * 255.0f + " " + col.b * 255.0f + " ";
                    }
                }
                else if (go.name.Contains("Floor") || go.name.Contains("floor"))
                {
                    // Objects named Floor without a Floor component save their renderer's material
                    // name, which may be a "TileTex:" name set by ApplyFloorMaterial.
                    string mat = go.GetComponent<Renderer>().material.name;
                    if (mat.Contains("(Instance)"))
                    {
                        mat = mat.Substring(0, mat.IndexOf("(Instance)") - 1);
                    }
                    txt += " Floor \"" + go.name + "\" \"" + mat + "\" ";
                }
            }
        }

        return txt;
    }

    /// <summary>
    /// Changing the filter does not rebuild the tree; callers call FillTree or ForceMode
    /// afterwards.
    /// </summary>
    public void SetFilterMode(FilteringMode fm)
    {
        m_iFilteringMode = fm;
    }

    /// <summary>
    /// Switches to a mode and records it as the forced mode, clears the grid list and the tree
    /// selection indexes, and fills the tree and lists for that mode. Asking for the mode that is
    /// already active does nothing.
    /// </summary>
    public void ForceMode(Mode m)
    {
        if (m_iMode == m)
            return;

        m_iMode = m;
        m_iForcedMode = m;
        
        m_ObjectList.Clear();
        m_iTreeLevelSelection0 = m_iTreeLevelSelection1 = m_iTreeLevelSelection2 = -1;

        if (m == Mode.FURNISHING)
        {
            // Paints are browsed by manufacturer, so PAINTING forces manufacturer-first order.
            // Other filters restore the order the user last chose.
            if(m_iFilteringMode == FilteringMode.PAINTING)
                m_bTreeCategoriesFirstMode = false;
            else
                m_bTreeCategoriesFirstMode = m_bTreeCategoriesFirstMode_Last;

            FillTree(false);
            FillFurnishingList();
            if(m_ActivePrefab==null)
                m_bManufacturersList = true;
        }
        else if (m == Mode.WALLSIDE)
        {
            SetFilterMode(FilteringMode.ALL);
            FillWallColorsList();
            m_ColorPicker.enabled = true;
        }
        else if (m == Mode.FLOOR)
        {
            SetFilterMode(FilteringMode.FLOORS);
            FillTree(false);
            FillFurnishingList();
            m_bManufacturersList = true;
        }
        else if (m == Mode.ROOF)
        {
            SetFilterMode(FilteringMode.ALL);
            FillTree(false);
            FillRoofingList();
            m_bManufacturersList = true;
        }
        else if (m == Mode.TILES)
        {
            SetFilterMode(FilteringMode.TILES);
            FillTree(false);
            FillFurnishingList();
            m_bManufacturersList = true;
        }
        else if (m == Mode.WALLPAPERS)
        {
            SetFilterMode(FilteringMode.WALLPAPERS);
            FillTree(false);
            FillFurnishingList();
            m_bManufacturersList = true;
        }
    }

    /// <summary>
    /// Stored only; InitNow selects it on the next initialization.
    /// </summary>
    public void SetForceSelected(GameObject sel)
    {
        m_ForcedSelected = sel;
    }

    /// <summary>
    /// Returns the floor level nearest to fY among the floors of the model, or the global parent's
    /// y when there is none. With floors at 0 and 2.8 and fY = 2.5, the distances are 2.5 and 0.3,
    /// so 2.8 is returned.
    /// </summary>
    public float GetClosestFloorLevel(float fY)
    {
        float d = 1000000.0f;
        float fFy = m_GlobalParent.transform.position.y;

        for (int i = 0; i < m_Objects.Count; i++)
        {
            GameObject o = (GameObject)m_Objects[i];

            Floor f = o.GetComponent<Floor>();
            if(f != null)
            {
                float fLevel = 0;
                // A triangle floor's level is its first point plus the parent's y. Other Floor
                // components use their own y, and objects without one use the center of their
                // renderer's bounds.
                if(f.IsTriangle())
                {
                    fLevel = m_GlobalParent.transform.position.y + f.GetPoint(0).y;
                }
                else
                {
                    fLevel = f.transform.position.y;
                }

                if(Mathf.Abs(fLevel - fY) < d)
                {
                    d = Mathf.Abs(fLevel - fY);
                    fFy = fLevel;
                }
            }
            else
            {
                Renderer rend = o.GetComponent<Renderer>();
                if (rend == null)
                    continue;

                if (o.name.Contains("Floor") || o.name.Contains("floor"))
                {
                    if (Mathf.Abs(rend.bounds.center.y - fY) < d)
                    {
                        d = Mathf.Abs(rend.bounds.center.y - fY);
                        fFy = rend.bounds.center.y;
                    }
                }
            }
        }

        return fFy;
    }

    /// <summary>
    /// Linear search in the wall and floor list. The first object with that exact name wins, and
    /// null is returned when none has it.
    /// </summary>
    public GameObject GetObjectByName(string sName)
    {
        for (int i = 0; i < m_Objects.Count; i++)
        {
            GameObject go = (GameObject)m_Objects[i];
            if (go.name == sName)
            {
                return go;
            }
        }
        return null;
    }

    public void SaveUndoData()
    {
        if(m_Planner != null)
        {
            // SendMessage without options requires a receiver, so Unity logs an error when the
            // planner has no SaveUndoData method.
            m_Planner.SendMessage("SaveUndoData");
        }
    }
    
    /// <summary>
    /// Tints the button with the highlight color while the cursor is over it, draws it with the on
    /// or off texture, and resets GUI.color so later controls are not tinted.
    /// </summary>
    public bool ToggleButton(Rect r, Texture2D texOn, Texture2D texOff, bool bIsOn)
    {
        if (r.Contains(m_vMouseCursorPos))
        {
            GUI.color = m_ColorHighlight;
        }
        else
        {
            GUI.color = m_ColorDefault;
        }
        m_GS.normal.background = (bIsOn?texOn:texOff);

        bool ret = GUI.Button(r, string.Empty, m_GS);
        GUI.color = Color.white;
        return ret;
    }

    private bool BigSquareButton(Rect r, string sText)
    {
        if (r.Contains(m_vMouseCursorPos))
        {
            GUI.color = m_ColorHighlight;
        }
        else
        {
            GUI.color = m_ColorDefault;
        }

        bool ret = GUI.Button(r, string.Empty, m_GS_ButtonBigSquare);
        GUI.color = Color.white;
        return ret;
    }


    /// <summary>
    /// Also sets the floating tooltip, so clearing the hover flag clears the tooltip as well.
    /// </summary>
    private void SetCursorOverUI(bool s, string sTooltip)
    {
        m_bCursorOverUI = s;
        m_sFloatingTooltip = sTooltip;
    }

    private void SetObjectInfo(DatabaseEntry dbe)
    {
        m_HighlightedDBE = dbe;
    }

    private bool IconButton(Rect r, Texture2D tex)
    {
        if (r.Contains(m_vMouseCursorPos))
        {
            GUI.color = m_ColorHighlight;
        }
        else
        {
            GUI.color = m_ColorDefault;
        }
        m_GS.normal.background = tex;

        bool ret = GUI.Button(r, string.Empty, m_GS);
        GUI.color = Color.white;
        return ret;
    }

    /// <summary>
    /// Lists the furnishings grouped by entry name with counts. Three chairs and a table give "-
    /// Chair (3)&lt;br&gt;- Table (1)&lt;br&gt;". Without bForEmail, spaces in names become
    /// underscores.
    /// </summary>
    public string GetFurnishingsListing(bool bForEmail)
    {
        string sOutput = string.Empty;

        ArrayList names = new ArrayList();
        ArrayList count = new ArrayList();

        for (int i = 0; i < m_Furnishings.Count; i++)
        {
            GameObject go = (GameObject)m_Furnishings[i];
            DatabaseEntry r = m_DBM.GetEntryByElementID(go.name);
            
            string sName = r.GetName();
            bool bFound = false;
            for (int j = 0; j < names.Count; j++)
            {
                if (sName == (string)names[j])
                {
                    count[j] = (int)count[j] + 1;
                    bFound = true;
                    break;
                }
            }

            if (!bFound)
            {
                names.Add(sName);
                count.Add(1);
            }
        }

        string sName2 = string.Empty;
        for (int i = 0; i < names.Count; i++)
        {
            if (bForEmail)
            {
                sOutput += "- " + (string)names[i] + " (" + (int)count[i] + ")";
                sOutput += "<br>";
            }
            else
            {
                sName2 = (string)names[i];
                sName2 = sName2.Replace(" ", "_");
                sOutput += "- " + sName2 + " (" + (int)count[i] + ")";
                sOutput += "<br>";
            }
        }
        // An empty listing for e-mail becomes "NULL"; otherwise the only output shorter than two
        // characters is the empty string.
        if (sOutput.Length <= 1 && bForEmail)
        {
            sOutput = "NULL";
        }

        return sOutput;
    }

    public Texture2D GetSelectedTileTex()
    {
        return m_SelectedTileTex;
    }
    public Vector2 GetSelectedTileSize()
    {
        return m_vSelectedTileSize;
    }

    public int GetDummiesCount()
    {
        return m_Dummies.Count;
    }

    public bool IsEnabled()
    {
        return m_bEnabled;
    }
    /// <summary>
    /// Both gizmo checks require the gizmo to be visible, so a hidden gizmo never counts as
    /// highlighted or locked.
    /// </summary>
    public bool IsGizmoHighlighted()
    {
        return m_Gizmo.IsVisible() && m_Gizmo.IsHighlighted();
    }
    public bool IsGizmoLocked()
    {
        return m_Gizmo.IsVisible() && m_Gizmo.IsLocked();
    }
    public bool IsSelection()
    {
        return m_DBE != null;
    }
    /// <summary>
    /// Painting applies only right of the 220-pixel side panel, or anywhere while the editor UI is
    /// hidden.
    /// </summary>
    public bool IsPaintingMode()
    {
        return m_iMode == Mode.WALLSIDE && (m_vMouseCursorPos.x > 220 || m_bHidden);
    }
    public bool IsFlooringMode()
    {
        return m_iMode == Mode.FLOOR && m_ActivePrefab != null && (m_vMouseCursorPos.x > 220 || m_bHidden);
    }
    public bool IsProductList()
    {
        return m_bManufacturersList && m_bEnabled;
    }
    public bool IsExternalSelectionEnabled()
    {
        return m_iExternalSelectionBlock <= 0;
    }
    public bool IsDatabaseLoaded()
    {
        return m_DBM.IsFullyLoaded();
    }
    public bool IsShowAllDimensions()
    {
        return m_bShowAllDimensions;
    }
    public bool IsHidden()
    {
        return m_bHidden;
    }
    /// <summary>
    /// Reports whether the cursor is over editor UI. Any open grid counts as UI over the whole
    /// screen. Outside MAIN, with the UI shown, the left 220 pixels count, and in FURNISHING the
    /// top band up to 190, or 240 when variant swatches are shown.
    /// </summary>
    public bool IsCursorOverUI()
    {
        if (!m_bEnabled)
            return false;

        if (m_bCursorOverUI)
            return true;

        if (m_bManufacturersList)
            return true;

        if (!m_bHidden)
        {
            if (m_iMode != Mode.MAIN)
            {
                if (m_vMouseCursorPos.x <= 220)
                {
                    return true;
                }

                if (m_iMode == Mode.FURNISHING)
                {
                    if (m_SelectedMaterialVariants != null)
                    {
                        if (m_SelectedMaterialVariants.Length > 0)
                        {
                            if (m_vMouseCursorPos.y <= 240)
                            {
                                return true;
                            }
                        }
                        else if (m_vMouseCursorPos.y <= 190)
                        {
                            return true;
                        }
                    }
                    else if (m_vMouseCursorPos.y <= 190)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    public GameObject GetSelectedObject()
    {
        return m_Selected;
    }

    /// <summary>
    /// Switches the renderers and colliders of every furnishing, including inactive children, and
    /// the gizmo's renderers, on or off together.
    /// </summary>
    public void SetFurnitureVisible(bool s)
    {
        for (int i = 0; i < m_Furnishings.Count; i++)
        {
            GameObject go = (GameObject)m_Furnishings[i];

            Renderer[] r = go.GetComponentsInChildren<Renderer>(true);
            for (int j = 0; j < r.Length; j++)
            {
                r[j].enabled = s;
            }

            Collider[] c = go.GetComponentsInChildren<Collider>(true);
            for (int j = 0; j < c.Length; j++)
            {
                c[j].enabled = s;
            }
        }

        m_Gizmo.SetRenderersEnabled(s, s);
    }

    public void SetFurnitureVisibilityByY(float fMin, float fMax)
    {
    }

    /// <summary>
    /// Stores the two colors for the tinted buttons and applies them as normal and hover text
    /// colors to the button and tree styles.
    /// </summary>
    public void SetUIColors(Color cDefault, Color cHigh)
    {
        m_ColorDefault = cDefault;
        m_ColorHighlight = cHigh;

        m_GS_Button.normal.textColor = cDefault;
        m_GS_Button.hover.textColor = cHigh;

        m_GS_TreeLevel0.normal.textColor = cDefault;
        m_GS_TreeLevel0.hover.textColor = cHigh;
        m_GS_TreeLevel1.normal.textColor = cDefault;
        m_GS_TreeLevel1.hover.textColor = cHigh;
        m_GS_TreeLevel2.normal.textColor = cDefault;
        m_GS_TreeLevel2.hover.textColor = cHigh;
    }

    private void DebugLog()
    {
        // Logs the negated results, so "PL: True" means no grid is open.
        Debug.Log("PL: " + !IsProductList());
        Debug.Log("SEL: " + !IsSelection());
    }
    
    public void AddFlatGroup(ArrayList fgr)
    {
        m_FlatGroups.Add(fgr);
    }
    /// <summary>
    /// Appends every other member of each group that contains sFlatID, without clearing result
    /// first. With groups [A, B, C] and [A, D], asking for A appends B, C and D.
    /// </summary>
    public void GetSimilarFlats(string sFlatID, ref ArrayList result)
    {
        for (int i = 0; i < m_FlatGroups.Count; i++)
        {
            ArrayList fgr = (ArrayList)m_FlatGroups[i];

            for (int j = 0; j < fgr.Count; j++)
            {
                string fid = (string)fgr[j];
                if (fid == sFlatID)
                {
                    // we'we found group, which contains given flat
                    for (int k = 0; k < fgr.Count; k++)
                    {
                        fid = (string)fgr[k];
                        if (fid != sFlatID)
                        {
                            result.Add(fid);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves every furnishing by the same world offset, for example 1 unit up with PageUp.
    /// </summary>
    private void OffsetFurnishings(Vector3 v)
    {
        for (int i = 0; i < m_Furnishings.Count; i++)
        {
            GameObject go = (GameObject)m_Furnishings[i];
            go.transform.position = go.transform.position + v;
        }
    }

    /// <summary>
    /// Records the roofing ID and entry, then sends the material to every renderer whose name
    /// contains Roof or Dach in either case. A renderer is reached once from each of its ancestors,
    /// so an existing DelayedMaterialLoader is reused instead of adding another.
    /// </summary>
    private void ApplyRoofing(DatabaseEntry dbe)
    {
        m_sRoofingMatID = dbe.GetID();
        m_DBE = dbe;

        UnityEngine.Object[] objs = FindObjectsOfType(typeof(GameObject));
        for (int i = 0; i < objs.Length; i++)
        {
            GameObject go = (GameObject)objs[i];
            Renderer[] r = go.GetComponentsInChildren<Renderer>(true);
            for (int j = 0; j < r.Length; j++)
            {
                GameObject childGo = r[j].gameObject;
                if (childGo.name.Contains("Roof") || childGo.name.Contains("roof") ||
                    childGo.name.Contains("Dach") || childGo.name.Contains("dach"))
                {
                    DelayedMaterialLoader dml = childGo.GetComponent<DelayedMaterialLoader>();
                    if (dml == null)
                    {
                        dml = childGo.AddComponent<DelayedMaterialLoader>();
                    }
                    dml.StartLoadingMaterial(dbe.GetElementID());
                    dml.SetColor(m_cRoofColor);
                }
            }
        }
    }
    public void ApplyRoofColor()
    {
    }
    /// <summary>
    /// Stores the roof color and sets it on every roof or Dach renderer and their children. Names
    /// containing Roofside are skipped, since they have their own color.
    /// </summary>
    private void ApplyRoofColor(Color col)
    {
        m_cRoofColor = col;

        UnityEngine.Object[] objs = FindObjectsOfType(typeof(GameObject));
        for (int i = 0; i < objs.Length; i++)
        {
            GameObject go = (GameObject)objs[i];
            Renderer[] r = go.GetComponentsInChildren<Renderer>(true);
            for (int j = 0; j < r.Length; j++)
            {
                GameObject childGo = r[j].gameObject;
                if (childGo.name.Contains("Roofside") || childGo.name.Contains("roofside"))
                    continue;

                if (childGo.name.Contains("Roof") || childGo.name.Contains("roof") ||
                    childGo.name.Contains("Dach") || childGo.name.Contains("dach"))
                {
                    Renderer[] mats = childGo.GetComponentsInChildren<Renderer>(true);
                    for (int k = 0; k < mats.Length; k++)
                    {
                        mats[k].material.color = col;
                        mats[k].material.SetColor("_Color", col);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Stores the roof side color and sets it on every renderer under objects whose name contains
    /// Roofside.
    /// </summary>
    private void ApplyRoofSideColor(Color col)
    {
        m_cRoofSideColor = col;

        UnityEngine.Object[] objs = FindObjectsOfType(typeof(GameObject));
        for (int i = 0; i < objs.Length; i++)
        {
            GameObject go = (GameObject)objs[i];
            Renderer[] r = go.GetComponentsInChildren<Renderer>(true);
            for (int j = 0; j < r.Length; j++)
            {
                GameObject childGo = r[j].gameObject;
                if (childGo.name.Contains("Roofside") || childGo.name.Contains("roofside"))
                {
                    Renderer[] mats = childGo.GetComponentsInChildren<Renderer>(true);
                    for (int k = 0; k < mats.Length; k++)
                    {
                        mats[k].material.color = col;
                        mats[k].material.SetColor("_Color", col);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Stores the gutter color and sets it on every renderer under objects named Gutter or Rynna,
    /// in either case.
    /// </summary>
    private void ApplyGuttersColor(Color col)
    {
        m_cGuttersColor = col;

        UnityEngine.Object[] objs = FindObjectsOfType(typeof(GameObject));
        for (int i = 0; i < objs.Length; i++)
        {
            GameObject go = (GameObject)objs[i];
            Renderer[] r = go.GetComponentsInChildren<Renderer>(true);
            for (int j = 0; j < r.Length; j++)
            {
                GameObject childGo = r[j].gameObject;
                if (childGo.name.Contains("Gutter") || childGo.name.Contains("gutter") ||
                    childGo.name.Contains("Rynna") || childGo.name.Contains("rynna"))
                {
                    Renderer[] mats = childGo.GetComponentsInChildren<Renderer>(true);
                    for (int k = 0; k < mats.Length; k++)
                    {
                        mats[k].material.color = col;
                        mats[k].material.SetColor("_Color", col);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces, on every renderer under go, each material whose name contains the currently
    /// replaced name with the chosen variant. It then records that variant's name, so the next swap
    /// and GetProjectString find it. The materials array is a copy, so it must be assigned back.
    /// </summary>
    public void ApplyMaterialVariant(GameObject go, MaterialVariants mv, int idx)
    {
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            Material[] mats = renderers[i].materials;
            for (int j = 0; j < mats.Length; j++)
            {
                if (mats[j].name.Contains(mv.m_sReplacedMaterialName))
                {
                    mats[j] = mv.m_Materials[idx];
                }
            }
            renderers[i].materials = mats;
        }

        mv.m_sReplacedMaterialName = mv.m_Materials[idx].name;
    }

    /// <summary>
    /// Applies the current tile texture to a floor. A Floor component handles it itself. A plain
    /// renderer gets a copy of the tile material, tiled 1 / size.y by 1 / size.x, so a 0.3 by 0.6
    /// tile repeats 1.67 by 3.33 times per unit. Does nothing without a tile texture.
    /// </summary>
    public void ApplyFloorMaterial(GameObject go)
    {
        if (go == null)
            return;
        if (m_SelectedTileTex == null)
            return;

        Floor f = go.GetComponent<Floor>();
        if(f != null)
        {
            f.ApplyTileMaterial(m_TileMaterial, m_SelectedTileTex, m_vSelectedTileSize);
            SaveUndoData();
        }
        else if (go.GetComponent<Renderer>() != null)
        {
            Renderer rend = go.GetComponent<Renderer>();
            rend.material = new Material(m_TileMaterial);
            rend.material.SetTexture("_MainTex", m_SelectedTileTex);
            rend.material.SetTextureScale("_MainTex",
                new Vector2(1.0f / m_vSelectedTileSize.y, 1.0f / m_vSelectedTileSize.x));
            // The "TileTex:" prefix marks the material so that GetProjectString saves the tile ID
            // and PostLoad reloads it as a tile.
            rend.material.name = "TileTex:" + m_SelectedTileTex.name;
            SaveUndoData();
        }
    }

    /// <summary>
    /// Switches every renderer and collider under the global parent, including inactive ones, on or
    /// off. This also covers load placeholders, not only listed furnishings.
    /// </summary>
    public void ShowAllInsertedObjects(bool bShow)
    {
        Renderer[] r = m_GlobalParent.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer rend in r)
        {
            rend.enabled = bShow;
        }

        Collider[] c = m_GlobalParent.GetComponentsInChildren<Collider>(true);
        foreach (Collider col in c)
        {
            col.enabled = bShow;
        }
    }

    /// <summary>
    /// True when any editor UI is up: a mode other than MAIN, an open grid, or a selected
    /// furnishing.
    /// </summary>
    public bool IsAnyUI()
    {
        if (m_iMode != Mode.MAIN)
            return true;

        if (IsProductList())
            return true;

        if (m_Selected != null && m_Furnishings.Contains(m_Selected))
            return true;

        return false;
    }

    /// <summary>
    /// Fills the grid with entries matching the search text, limited to the category selected in
    /// the tree; UNKNOWN means every category. It first drops the preview and the chosen entry, as
    /// FillObjectList does.
    /// </summary>
    public void OnCatalogSearch(string search)
    {
        m_sCatalogSearch = m_sPreviousCatalogSearch = search;
        m_ActivePrefab = null;
        DestroyActiveObject();
        ClearDBE();
        m_iSelectedDatabaseObjectID = -1;
        if (m_iMode != Mode.WALLSIDE)
            m_bManufacturersList = true;

        m_ObjectList.Clear();

        m_DBM.ClearThumbnailQueue();

        DatabaseObject.Category category = GetCategoryFromTree();

        for (int i = 0; i < m_DBM.GetEntriesCount(); i++)
        {
            DatabaseEntry dbe = m_DBM.GetEntry(i);
            if (dbe.GetCategory() == category || category == DatabaseObject.Category.UNKNOWN)
            {
                if (dbe.IsSearchResult(search))
                {
                    if (!IsOnObjectList(dbe.GetName()))
                        m_ObjectList.Add(dbe);
                }
            }
        }
    }
    /// <summary>
    /// Leaves search mode and lists the objects of the current tree selection again.
    /// </summary>
    private void OnClearCatalogSearch()
    {
        m_bCatalogSearch = false;
        m_sCatalogSearch = string.Empty;
        m_sPreviousCatalogSearch = string.Empty;

        string m = GetManufacturerFromTree();
        string col = GetCollectionIDFromTree();
        DatabaseObject.Category cat = GetCategoryFromTree();
        FillObjectList(true, m, col, cat);
    }

    private void OpenProductLink(string sLink)
    {
        // Full screen is left before the page's OpenURL JavaScript function is called through
        // Application.ExternalCall.
        if(Screen.fullScreen)
        {
            Screen.fullScreen = false;
        }
        Application.ExternalCall("OpenURL", sLink);
    }

    /// <summary>
    /// Exact comparison of all four channels, so colors differing only slightly are stored as
    /// separate used colors.
    /// </summary>
    private bool WasColorUsed(Color c)
    {
        for (int i = 0; i < m_UsedColors.Count; i++)
        {
            if (m_UsedColors[i] == c)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Sets the global parent's local scale, which also scales every furnishing parented to it.
    /// </summary>
    public void ReflectFurnishings(Vector3 newScale)
    {
        m_GlobalParent.transform.localScale = newScale;
    }
}
