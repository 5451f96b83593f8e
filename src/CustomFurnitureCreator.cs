/*
 * Runs an in-game editor for building custom cabinets and barns, drawn with Unity's immediate-mode
 * GUI. A part is picked from a thumbnail list, instantiated and, for furniture, attached to a wall
 * before its dimensions, materials and handles can be changed. A gizmo lets the user slide it
 * along that wall while collision checks keep it clear of the wall ends and of other saved pieces
 * on the same anchor. Saving hands the object to the FlatEditor and records it in a list that also
 * serves the material "apply to all" option and the CSV parts export. m_iMode decides which panel
 * is drawn, and SetMode keeps the thumbnail list in step with it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomFurnitureCreator : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and returned by GetInstance, so the most recently awakened creator is the one
    /// other code reaches.
    /// </summary>
    private static CustomFurnitureCreator ms_Instance;

    /// <summary>
    /// Chooses between the cabinet catalogue and the barn catalogue, which changes both the picker
    /// contents and the left-hand menu.
    /// </summary>
    public enum ObjectMode
    {
        FURNITURE = 0,
        BARN,

        _MAX,
    }
    public ObjectMode m_iObjectMode;

    /// <summary>
    /// Current editing step. SELECTING_ANCHOR suppresses the normal menus and shows only a prompt.
    /// _MAX only marks the end of the list.
    /// </summary>
    public enum Mode
    {
        SELECT_MAIN = 0,
        DIMENSIONS,
        MATERIAL_FRONT,
        MATERIAL_MAIN,
        HANDLES,

        SELECTING_ANCHOR,

        _MAX,
    }
    public Mode m_iMode;
    public Camera m_Camera;
    public FlatEditor m_FlatEditor;

    /// <summary>
    /// Material and picture arrays are read by index in parallel: m_Cabinets[i] goes with
    /// m_CabinetPics[i], m_Handles[i] with m_HandlePics[i], and m_Barns[i] with m_BarnPics[i].
    /// </summary>
    public Material[] m_FrontMaterials;
    public Material[] m_MainMaterials;
    public GameObject[] m_Cabinets;
    public Texture2D[] m_CabinetPics;
    public GameObject[] m_Handles;
    public Texture2D[] m_HandlePics;

    public GameObject m_DimensionPrefab;

    public GameObject[] m_Barns;
    public Texture2D[] m_BarnPics;

    public GUIStyle m_GS;
    public GUIStyle m_GS_Bkg;
    public GUIStyle m_GS_Button;
    public GUIStyle m_GS_ButtonBigSquare;
    public GUIStyle m_GS_Texts;
    public GUIStyle m_GS_TextsRight;
    public Color m_ColorDefault;
    public Color m_ColorHighlight;
    public Color[] m_DimensioningColors;
    public Texture2D m_ToggleOnTex;
    public Texture2D m_ToggleOffTex;

    /// <summary>
    /// Top y, in GUI pixels, of the dimension sliders in the left panel.
    /// </summary>
    public int m_iSubMenuStartY = 100;

    /// <summary>
    /// Mouse position flipped into GUI space (origin at the top left). OnGUI refreshes it and the
    /// custom buttons use it for hover colouring.
    /// </summary>
    private Vector3 m_vMousePos = Vector3.zero;

    /// <summary>
    /// True while the thumbnail picker is drawn in place of the price panel.
    /// </summary>
    private bool m_bListing = false;
    public CustomFurniture m_Current;
    CustomFurniture.Category m_iCategoryFilter = CustomFurniture.Category.ALL;
    /// <summary>
    /// m_PicList holds the thumbnails on show. m_List holds the prefabs behind them, but only in
    /// SELECT_MAIN mode.
    /// </summary>
    List<Texture2D> m_PicList = new List<Texture2D>();
    List<GameObject> m_List = new List<GameObject>();
    /// <summary>
    /// Every saved custom piece. It is used for collision tests, for applying a material to all
    /// pieces and for the CSV export.
    /// </summary>
    List<CustomFurniture> m_Objects = new List<CustomFurniture>();
    Vector3 m_vObjectScroll = Vector2.zero;
    Vector3 m_vTemp = Vector2.zero;

    /// <summary>
    /// True when the object being edited was made in this session. False when an existing object is
    /// being re-edited, and then discarding it hands it back to the FlatEditor instead of
    /// destroying it.
    /// </summary>
    public bool m_bNew = true;

    GameObject m_Gizmo;
    /// <summary>
    /// Factors for keeping the gizmo a steady size on screen: the perspective one multiplies by
    /// camera distance, the orthographic one by orthographicSize.
    /// </summary>
    public float m_fGizmoScale = 1.0f;
    public float m_fGizmoScaleOrtho = 1.0f;
    /// <summary>
    /// Highlighted means the mouse ray hits the gizmo's collider. Locked means a drag has started
    /// and continues until the left button is released.
    /// </summary>
    bool m_bGizmoHighlighted = false;
    bool m_bGizmoLocked = false;
    bool m_bApplyChangeToAll = true;
    public Material m_MatGizmo;
    public Material m_MatGizmoActive;

    /// <summary>
    /// Materials given to each newly picked part. They change only when a material is applied with
    /// "apply to all" turned on.
    /// </summary>
    Material m_PreviouslyUsedFrontMaterial;
    Material m_PreviouslyUsedMainMaterial;

    /// <summary>
    /// When false, text fields and range labels are in inches. Internally values stay in metres,
    /// using 0.0254 m per inch.
    /// </summary>
    public static bool ms_bMetricUnits = true;

    private int m_iElementsHeight = 100;
    public float m_fOffX;
    public float m_fOffY;
    public int m_iOffX;
    public int m_iOffY;

    /// <summary>
    /// Toggles the parts-list text area above the price label.
    /// </summary>
    private bool m_bDisplayingElements = false;

    /// <summary>
    /// Finds the gizmo as a child named "Gizmo_CFC" and hides it until an object is anchored or
    /// re-edited. The default materials take index 0 of the front materials and index 1 of the main
    /// materials, so the main array needs at least two entries.
    /// </summary>
    void Awake()
    {
        ms_Instance = this;

        m_Gizmo = transform.Find("Gizmo_CFC").gameObject;
        ShowGizmo(false);

        m_PreviouslyUsedFrontMaterial = m_FrontMaterials[0];
        m_PreviouslyUsedMainMaterial = m_MainMaterials[1];
    }

    // Use this for initialization
    void Start()
    {
        // Stays disabled, with no Update or OnGUI calls, until SetActive(true) or ReEdit turns it
        // on.
        enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame the current object is refreshed, then the gizmo is placed on it, scaled,
        // hit-tested against the mouse and used for dragging.
        if (m_Current != null)
        {
            m_Current.Refresh();

            m_Gizmo.transform.position = m_Current.transform.position;
            m_Gizmo.transform.rotation = Quaternion.LookRotation(-m_Current.transform.up, Vector3.up); // calculate before using the gizmo so IsProperlyAnchored() is properly updated

            // Scaling by orthographicSize or by camera distance keeps the gizmo roughly the same
            // size on screen at any zoom.
            if (m_Camera.orthographic)
            {
                m_Gizmo.transform.localScale = Vector3.one * m_Camera.orthographicSize * m_fGizmoScaleOrtho;
            }
            else
            {
                m_Gizmo.transform.localScale = Vector3.one * Vector3.Distance(m_Camera.transform.position, m_Gizmo.transform.position) * m_fGizmoScale;
            }

            // Hit-testing pauses during a drag, so the gizmo stays active even when the cursor
            // moves off it.
            if (!m_bGizmoLocked)
            {
                RaycastHit _hit;
                m_bGizmoHighlighted = m_Gizmo.GetComponent<Collider>().Raycast(m_Camera.ScreenPointToRay(Input.mousePosition), out _hit, 1e3f);
            }

            if (Input.GetMouseButton(0))
            {
                if (m_bGizmoLocked)
                {
                    // The gizmo's forward axis is the object's -up. The dot product with the
                    // camera's right vector makes a rightward mouse move push the object toward
                    // screen-right whichever way the wall faces. Example: if the gizmo forward
                    // lines up with camera right, Mouse X of 1 gives an offset of 0.2.
                    float _fD = Vector3.Dot(m_Camera.transform.right, m_Gizmo.transform.forward) * Input.GetAxis("Mouse X") * 0.2f;

                    // The step is tested before it is applied, so a move that would leave the wall
                    // margins or overlap a neighbour is dropped for that frame.
                    if (!CheckCollision(m_Current, _fD))
                    {
                        m_Current.Offset(_fD);
                    }
                }
                else
                {
                    // A drag only begins when the button is pressed while the gizmo is
                    // highlighted. Pressing elsewhere does nothing.
                    if (m_bGizmoHighlighted)
                    {
                        m_bGizmoLocked = true;
                    }
                }
            }
            else
            {
                m_bGizmoLocked = false;
            }

            if (m_bGizmoLocked || m_bGizmoHighlighted)
            {
                m_Gizmo.GetComponent<Renderer>().material = m_MatGizmoActive;
            }
            else
            {
                m_Gizmo.GetComponent<Renderer>().material = m_MatGizmo;
            }

        }
    }

    void OnGUI()
    {
        // While a wall is being chosen, only the prompt is drawn. m_vMousePos is not updated in
        // this state.
        if (m_iMode == Mode.SELECTING_ANCHOR)
        {
            OnGUI_SelectAnchor();
            return;
        }

        // Input.mousePosition counts y from the bottom of the screen and GUI rects count from the
        // top, so y is mirrored.
        m_vMousePos = Input.mousePosition;
        m_vMousePos.y = Screen.height - m_vMousePos.y;

        OnGUI_Common();

        switch (m_iMode)
        {
            case Mode.SELECT_MAIN: OnGUI_SelectMain(); break;
            case Mode.DIMENSIONS: OnGUI_Dimensions(); break;
        }
    }

    /// <summary>
    /// Draws the left menu. Its buttons stack downward in steps of 24 px, and entries appear only
    /// when the current object supports them. The price and parts panel, or the picker, goes to the
    /// right.
    /// </summary>
    private void OnGUI_Common()
    {
        int _iX = 10;
        int _iY = 10;
        int _iW = 200 + 20;
        const int PAD = 23;
        const int STEP = 24;

        GUI.Label(new Rect(0, 0, _iW + 20, Screen.height), string.Empty, m_GS_Bkg);

        if (m_Current != null)
        {
            // For furniture the menu appears only after an anchor is set. Until then only the
            // cancel button is offered.
            if (m_iObjectMode == ObjectMode.FURNITURE)
            {
                if (m_Current.GetAnchor() != null)
                {
                    // Picking a different base part is only possible for new objects, not when
                    // re-editing.
                    if (m_bNew)
                    {
                        if (TextButton(new Rect(_iX, _iY, _iW, PAD), Texts.Get("CFC_SelectMain"))) SetMode(Mode.SELECT_MAIN);
                        _iY += STEP;
                    }

                    if (TextButton(new Rect(_iX, _iY, _iW, PAD), Texts.Get("CFC_Dimensions"))) SetMode(Mode.DIMENSIONS);

                    if (m_Current.HasFronts())
                    {
                        _iY += STEP;
                        if (TextButton(new Rect(_iX, _iY, _iW, PAD), Texts.Get("CFC_MatFront"))) SetMode(Mode.MATERIAL_FRONT);
                    }

                    _iY += STEP;
                    if (TextButton(new Rect(_iX, _iY, _iW, PAD), Texts.Get("CFC_MatMain"))) SetMode(Mode.MATERIAL_MAIN);

                    if (m_Current.HasHandles())
                    {
                        _iY += STEP;
                        if (TextButton(new Rect(_iX, _iY, _iW, PAD), Texts.Get("CFC_Handles"))) SetMode(Mode.HANDLES);
                    }

                    if (m_Current != null && m_Current.CanOpen())
                    {
                        _iY += STEP;
                        if (m_Current.IsOpen())
                        {
                            if (TextButton(new Rect(_iX, _iY, _iW, PAD), Texts.Get("CFC_Close"))) m_Current.Close();
                        }
                        else
                        {
                            if (TextButton(new Rect(_iX, _iY, _iW, PAD), Texts.Get("CFC_Open"))) m_Current.Open();
                        }
                    }


                    // A double step leaves a gap before the save button.
                    _iY += STEP * 2;
                    if (TextButton(new Rect(_iX, _iY, _iW, PAD), Texts.Get("CFC_CloseAndSave"))) SaveAndClose();

                    _iY += STEP;
                }
            }
            else if (m_iObjectMode == ObjectMode.BARN)
            {
                if (TextButton(new Rect(_iX, _iY, _iW, PAD), Texts.Get("CFC_Dimensions"))) SetMode(Mode.DIMENSIONS);

                _iY += STEP;

                if (TextButton(new Rect(_iX, _iY, _iW, PAD), Texts.Get("CFC_ExportToOBJ"))) ExportCurrentToOBJ();

                _iY += STEP * 2;
                if (TextButton(new Rect(_iX, _iY, _iW, PAD), Texts.Get("CFC_CloseAndSave"))) SaveAndClose();

                _iY += STEP;
            }
        }

        // Cancel is always drawn. It destroys the current object and returns to the picker.
        if (TextButton(new Rect(_iX, _iY, _iW, PAD), Texts.Get("CFC_CloseAndCancel"))) Close(true);

        if (m_bListing)
        {
            OnGUI_List();
        }
        else if (m_Current != null && m_iObjectMode == ObjectMode.FURNITURE)
        {
            // cost + elements
            _iX = 10 + 235;
            // The price box sits 60 px above the bottom edge. The elements toggle sits a further
            // 34 px above that.
            _iY = Screen.height - (35 + 25);
            GUI.Label(new Rect(_iX, _iY, 200 + 50, 35), string.Empty, m_GS_Bkg);
            GUI.Label(new Rect(_iX + 5, _iY + 5, 200 + 50, 35), Texts.Get("CFC_ApproxPrice"), m_GS_Texts);
            GUI.Label(new Rect(_iX + 5, _iY + 5, 234, 35), ((int)m_Current.GetPrice()).ToString() + "$", m_GS_TextsRight);

            if (m_bDisplayingElements)
            {
                // The height is measured with the same style at the text-area width of 400 px, so
                // the panel can grow upward to fit the parts list.
                m_iElementsHeight = (int)m_GS_Texts.CalcHeight(new GUIContent(m_Current.GetElementsString()), 200 + 200);
                _iY = Screen.height - (25 + 35) - 34 - m_iElementsHeight;

                GUI.Label(new Rect(_iX, _iY, 200 + 210, 35+ m_iElementsHeight), string.Empty, m_GS_Bkg);
                GUI.TextArea(new Rect(_iX + 5, _iY + 5, 200 + 200, m_iElementsHeight), m_Current.GetElementsString());

                _iY = Screen.height - (25 + 35) - 34;
                if (TextButton(new Rect(_iX + 5, _iY + 8, 200 + 50, 35), Texts.Get("CFC_HideElements"))) m_bDisplayingElements = false;
            }
            else
            {
                _iY = Screen.height - (25 + 35) - 34;
                GUI.Label(new Rect(_iX, _iY, 200 + 50, 35), string.Empty, m_GS_Bkg);
                if (TextButton(new Rect(_iX + 5, _iY + 8, 200 + 50, 35), Texts.Get("CFC_ShowElements"))) m_bDisplayingElements = true;
            }
        }
    }

    /// <summary>
    /// Lays out m_PicList as a grid of 200 px thumbnails inside a scroll view. For the main-part
    /// picker it also draws category filter buttons down the left.
    /// </summary>
    void OnGUI_List()
    {
        float _fX = 170 + 20;
        float _fY = 0;
        float _fAW = Screen.width - 170;
        float _fAH = Screen.height - 80;
        float _fPad = 2;

        // thumbnail dimensions
        float _fW = 200;
        float _fH = 200;
        float _fWStep = _fW + 5;

        // Example: on a 1280 px wide screen, (1280-170)/205 = 5.41 gives 5 per row, and 12
        // thumbnails need ceil(12/5) = 3 rows, so the content is 615 px tall.
        int _iNumPerRow = (int)Mathf.Floor(_fAW / _fWStep);
        int _iWantedRowNum = (int)Mathf.Ceil(m_PicList.Count / (float)_iNumPerRow);

        GUI.Label(new Rect(_fX, _fY, Screen.width - _fX, Screen.height - _fY - 30), string.Empty, m_GS_Bkg);
        _fX += 10;
        _fY += 10;

        string _sTitle = string.Empty;
        if (m_iMode == Mode.SELECT_MAIN) _sTitle = Texts.Get("CFC_SelectMainHeadline");
        else if (m_iMode == Mode.MATERIAL_FRONT) _sTitle = Texts.Get("CFC_MatFrontHeadline");
        else if (m_iMode == Mode.MATERIAL_MAIN) _sTitle = Texts.Get("CFC_MatMainHeadline");

        GUI.Label(new Rect(_fX, _fY, Screen.width - _fX, 30), _sTitle, m_GS_Texts);

        // The "apply to all" toggle is offered only for materials, because OnListElementSelected
        // uses it only there.
        if (m_iMode == Mode.MATERIAL_FRONT || m_iMode == Mode.MATERIAL_MAIN)
        {
            if (ToggleButton(new Rect(450, _fY + 0, 20, 20), m_ToggleOnTex, m_ToggleOffTex, m_bApplyChangeToAll)) m_bApplyChangeToAll = !m_bApplyChangeToAll;
            GUI.Label(new Rect(480, _fY + 0, Screen.width - 480, 30), Texts.Get("CFC_ApplyToAllInfo"), m_GS_Texts);
        }

        _fY += 30;

        m_vObjectScroll = GUI.BeginScrollView(new Rect(_fX, _fY, Screen.width - _fX - 5, _fAH), m_vObjectScroll, new Rect(_fX, _fY, Screen.width - _fX - 25, _iWantedRowNum * _fWStep));

        int _iW = 0;
        int _iY = 0;

        for (int i = 0; i < m_PicList.Count; i++)
        {
            // Rects are in scroll-content coordinates, so the current scroll y is passed to
            // BigSquareButton for hover testing.
            Rect _rButtonBigSquare = new Rect(_fX + _iW * _fWStep, _fY + _iY * _fWStep + 5, _fW, _fH);

            if (BigSquareButton(_rButtonBigSquare, string.Empty, m_vObjectScroll.y))
            {
                OnListElementSelected(i);
                return; // dangerous
            }

            // m_GS is shared with TextButton and ToggleButton. Its background is set to each
            // picture here and reset by those buttons.
            m_GS.normal.background = m_PicList[i];
            GUI.Label(new Rect(_fX + _iW * _fWStep + _fPad, _fY + _iY * _fWStep + _fPad + 5, _fW - 2 * _fPad, _fH - 2 * _fPad), string.Empty, m_GS);

            m_vTemp = m_vMousePos; m_vTemp.y += m_vObjectScroll.y;
            _iW++;
            if (_iW >= _iNumPerRow)
            {
                _iW = 0;
                _iY++;
            }
        }

        GUI.EndScrollView();


        if (m_iMode == Mode.SELECT_MAIN)
        {
            _fX = 10;
            // Changing the filter rebuilds m_PicList, so drawing stops for this frame rather than
            // carry on with the changed list.
            if (TextButton(new Rect(_fX, _fY, 155 - 15, 25), Texts.Get("CFC_All")))
            {
                m_iCategoryFilter = CustomFurniture.Category.ALL;
                FillList();
                return;// dangerous
            }
            _fY += 25 + 1;

            // Relies on the Category enum listing BASE first and _MAX as the end marker, with ALL
            // outside that range.
            for (CustomFurniture.Category _eCategory = CustomFurniture.Category.BASE; _eCategory < CustomFurniture.Category._MAX; _eCategory++)
            {
                if (TextButton(new Rect(_fX, _fY, 155 - 15, 25), Texts.Get("CFC_Category_" + _eCategory)))
                {
                    m_iCategoryFilter = _eCategory;
                    FillList();
                    return;// dangerous
                }
                _fY += 25 + 1;
            }
        }
    }

    void OnGUI_SelectMain()
    {

    }

    /// <summary>
    /// Draws a label, text field and slider for each dimension, then for each shelf column. Typed
    /// values and slider moves are kept in sync through SetValue's paired value and text.
    /// </summary>
    void OnGUI_Dimensions()
    {


        int _iX = 10;
        int _iY = m_iSubMenuStartY;
        int _iStep = 25;
        float _fSliderValue = 40;
        int _iTexfieldWidth = 200 + 20;

        Color _cOriginalColor = m_GS_Texts.normal.textColor;
        int _iColorCounter = 0;
        string _sText;

        for (int i = 0; i < m_Current.GetDimensionNum(); i++)
        {
            VertexDimension _Dimension = m_Current.GetDimension(i);
            // Labels take colours in the same cycle that CreateDimensionsFor uses for the scene
            // markers, so each row matches its in-scene dimension.
            m_GS_Texts.normal.textColor = m_DimensioningColors[_iColorCounter];
            m_GS_Texts.alignment = TextAnchor.MiddleLeft;
            GUI.Label(new Rect(_iX, _iY, _iTexfieldWidth, 30), Texts.Get("CFC_" + _Dimension.m_sNameID), m_GS_Texts);
            m_GS_Texts.alignment = TextAnchor.MiddleRight;

            string _sInputValue = string.Empty;
            _sInputValue = _Dimension.GetStringValue();
            _sInputValue = GUI.TextField(new Rect(_iX + 170, _iY, 50, 20), _sInputValue);
            int _iInputValue;

            bool _bIsOutOfBounds = false;

            // Text is read as whole centimetres or inches. Example: "250" becomes 2.5 m in metric,
            // or 2.5*2.54 = 6.35 m in inches. A negative dimension then stores -2.5 or -6.35.
            if (int.TryParse(_sInputValue, out _iInputValue))
            {
                float _fValue = (float)(0.01f * _iInputValue);

                if (!ms_bMetricUnits) _fValue *= 2.54f;

                if (_Dimension.m_bNegative) _fValue = -_fValue;

                _Dimension.SetValue(_fValue, _sInputValue);  // otherwise it can have values beyond limits (for example 0 width)

                // --
                // Why limits won't match when entering text in textfield after moving slider?:
                //
                // if user types 5 in the field then slider is at (5-1)/(maxvalue - minvalue) = 4/9
                // if user moves slider it changes as well _sInputValue to a different one so now limits won't match
                //
                // so the check is done only if user inputs a value from the textfield which brings dimensions outside of limits
                if (_Dimension.m_bNegative)
                {
                    // For negative dimensions the maximum is the more negative limit, so the
                    // comparisons are mirrored. A 0.01 tolerance lets rounded text match the
                    // limits.
                    if (_fValue < _Dimension.GetMaxValue() - 0.01f || _fValue > _Dimension.GetMinValue() + 0.01f)
                    {
                        _bIsOutOfBounds = true;
                    }
                }
                else
                {
                    if (_fValue < _Dimension.GetMinValue() - 0.01f || _fValue > _Dimension.GetMaxValue() + 0.01f)
                    {
                        _bIsOutOfBounds = true;
                    }
                }
            }
            else
            {
                // Unparsable text, including an empty field while typing, keeps the old numeric
                // value but stores the text, and the slider write-back is skipped.
                _Dimension.SetValue(_Dimension.GetValue(), _sInputValue);
                _bIsOutOfBounds = true;
            }

            _iY += 20;

            _fSliderValue = _Dimension.GetValue();
            _fSliderValue = GUI.HorizontalSlider(new Rect(_iX, _iY, _iTexfieldWidth, 25), _fSliderValue, _Dimension.GetMinValue(), _Dimension.GetMaxValue());

            // Writing the slider value back on every frame rounds the text to whole units.
            if (!_bIsOutOfBounds)
            {
                // Abs keeps the text positive for negative dimensions. Example: a slider at -0.456
                // m gives "46" in metric, or ceil(45.6/2.54) = 18 in inches.
                if (ms_bMetricUnits) _Dimension.SetValue(_fSliderValue, string.Empty + Mathf.Abs(Mathf.RoundToInt(100 * _fSliderValue)));
                else _Dimension.SetValue(_fSliderValue, string.Empty + Mathf.Abs(Mathf.CeilToInt(100 * _fSliderValue / 2.54f)));
            }

            _iY += 10;
            m_GS_Texts.alignment = TextAnchor.MiddleLeft;

            // Range labels are truncated while the text is rounded, so a limit of 0.306 m shows
            // as 30 while the field can read 31.
            if (ms_bMetricUnits) _sText = string.Empty + (int)(100f * _Dimension.GetMinValueAbs());
            else _sText = string.Empty + (int)(100f * _Dimension.GetMinValueAbs() / 2.54f) + "\"";
            GUI.Label(new Rect(_iX, _iY, _iTexfieldWidth, 30), _sText, m_GS_Texts);

            m_GS_Texts.alignment = TextAnchor.MiddleRight;

            if (ms_bMetricUnits) _sText = string.Empty + (int)(100f * _Dimension.GetMaxValueAbs());
            else _sText = string.Empty + (int)(100f * _Dimension.GetMaxValueAbs() / 2.54f) + "\"";
            GUI.Label(new Rect(_iX, _iY, _iTexfieldWidth, 30), _sText, m_GS_Texts);

            _iY += _iStep;

            // Colours wrap around when there are more dimensions than colours.
            if (++_iColorCounter >= m_DimensioningColors.Length) _iColorCounter = 0;
        }

        // Shelf spacing uses a fixed 0.1 to 1 m slider. Typed values count as out of bounds only
        // below 0 or above 1.01 m.
        for (int i = 0; i < m_Current.GetShelfColumnNum(); i++)
        {
            ShelfColumn _ShelfColumn = m_Current.GetShelfColumn(i);
            m_GS_Texts.normal.textColor = m_DimensioningColors[_iColorCounter];
            m_GS_Texts.alignment = TextAnchor.MiddleLeft;
            GUI.Label(new Rect(_iX, _iY, _iTexfieldWidth, 30), Texts.Get("CFC_InterShelves") + " " + (i + 1), m_GS_Texts);
            m_GS_Texts.alignment = TextAnchor.MiddleRight;


            string _sInputValue = _ShelfColumn.GetStringValue();
            _sInputValue = GUI.TextField(new Rect(_iX + 170, _iY, 50, 20), _sInputValue);
            int _iInputValue;

            bool _bIsOutOfBounds = false;

            if (int.TryParse(_sInputValue, out _iInputValue))
            {
                float _fValue = (float)(0.01f * _iInputValue);

                if (!ms_bMetricUnits) _fValue *= 2.54f;

                _ShelfColumn.SetInterShelfDistance(_fValue, _sInputValue);
                
                if (_fValue < 0.0f || _fValue > 1.01f) _bIsOutOfBounds = true;
            }
            else
            {
                _ShelfColumn.SetInterShelfDistance(_ShelfColumn.GetInterShelfDistance(), _sInputValue);
                _bIsOutOfBounds = true;
            }

            _iY += 20;

            _fSliderValue = _ShelfColumn.GetInterShelfDistance();
            _fSliderValue = GUI.HorizontalSlider(new Rect(_iX, _iY, _iTexfieldWidth, 25), _fSliderValue, 0.1f, 1f);

            if (!_bIsOutOfBounds)
            {
                // Unlike the dimension sliders, this rounds up in metric too. Example: 0.345 m
                // becomes "35".
                if (ms_bMetricUnits) _ShelfColumn.SetInterShelfDistance(_fSliderValue, string.Empty + Mathf.Abs(Mathf.CeilToInt(100 * _fSliderValue)));
                else _ShelfColumn.SetInterShelfDistance(_fSliderValue, string.Empty + Mathf.Abs(Mathf.CeilToInt(100 * _fSliderValue / 2.54f)));
            }



            _iY += 10;
            m_GS_Texts.alignment = TextAnchor.MiddleLeft;

            _sText = "10";
            // The inch labels are the fixed range truncated: 10/2.54 = 3.9 shows as 3, and
            // 100/2.54 = 39.4 shows as 39.
            if (!ms_bMetricUnits) _sText = string.Empty + 3 + "\"";

            GUI.Label(new Rect(_iX, _iY, _iTexfieldWidth, 30), _sText, m_GS_Texts);

            m_GS_Texts.alignment = TextAnchor.MiddleRight;

            _sText = "100";
            if (!ms_bMetricUnits) _sText = string.Empty + 39 + "\"";

            GUI.Label(new Rect(_iX, _iY, _iTexfieldWidth, 30), _sText, m_GS_Texts);

            _iY += _iStep;

            if (++_iColorCounter >= m_DimensioningColors.Length) _iColorCounter = 0;
        }

        // The shared text style is put back so other panels are not drawn with the last row's
        // colour and alignment.
        m_GS_Texts.alignment = TextAnchor.MiddleLeft;
        m_GS_Texts.normal.textColor = _cOriginalColor;
    }


    void OnGUI_SelectAnchor()
    {
        int _iX = 10;
        int _iY = 10;
        int _iW = 200 + 20;

        GUI.Label(new Rect(0, 0, _iW + 20, Screen.height), string.Empty, m_GS_Bkg);
        GUI.Label(new Rect(_iX, _iY, _iW, 300), Texts.Get("CFC_SelectWall"), m_GS_Texts);
    }

    /// <summary>
    /// Every mode except DIMENSIONS and SELECTING_ANCHOR opens the picker and refills it for the
    /// new mode. DIMENSIONS closes it. SELECTING_ANCHOR leaves the list untouched.
    /// </summary>
    void SetMode(Mode m)
    {
        m_iMode = m;

        if (m == Mode.SELECT_MAIN)
        {
            m_bListing = true;
            FillList();
        }
        else if (m == Mode.DIMENSIONS)
        {
            ClearList();
        }
        else if (m == Mode.MATERIAL_FRONT || m == Mode.MATERIAL_MAIN)
        {
            m_bListing = true;
            FillList();
        }
        else if (m == Mode.HANDLES)
        {
            m_bListing = true;
            FillList();
        }
    }

    /// <summary>
    /// Scene dimension markers are removed before the object is given to the FlatEditor and stored
    /// in m_Objects. m_Current is cleared before Close, so Close cannot destroy the saved object.
    /// </summary>
    void SaveAndClose()
    {
        m_Current.ClearDimensions();
        m_FlatEditor.AddObject(m_Current.gameObject); // this actually isn't an added ojbect but we want it to behave like that
        m_Objects.Add(m_Current);
        m_Current = null;

        Close(false);
    }

    public static CustomFurnitureCreator GetInstance()
    {
        return ms_Instance;
    }

    /// <summary>
    /// Cancelling removes the object from m_Objects as well, which matters when a re-edited,
    /// already saved piece is discarded.
    /// </summary>
    void Close(bool bAndDestroyCurrent)
    {
        m_FlatEditor.ClearSelection();

        if (bAndDestroyCurrent && m_Current != null)
        {
            m_Objects.Remove(m_Current);
            Destroy(m_Current.gameObject);
            m_Current = null;
        }

        // With no object left the creator is back at its picker; the dimensions menu would read the
        // missing object.
        SetMode(Mode.SELECT_MAIN);
    }

    void ClearList()
    {
        m_bListing = false;
        m_PicList.Clear();
    }

    /// <summary>
    /// Rebuilds the thumbnails for the current mode. Only the main-part case filters by category
    /// and fills m_List. The other lists map one-to-one onto their source arrays, so a clicked
    /// index can be used on them directly.
    /// </summary>
    void FillList()
    {
        m_PicList.Clear();
        m_List.Clear();

        if (m_iMode == Mode.SELECT_MAIN)
        {
            if (m_iObjectMode == ObjectMode.FURNITURE)
            {
                for (int i = 0; i < m_CabinetPics.Length; i++)
                {
                    CustomFurniture.Category _iCat = m_Cabinets[i].GetComponent<CustomFurniture>().m_iCategory;
                    if (m_iCategoryFilter == CustomFurniture.Category.ALL || _iCat == m_iCategoryFilter)
                    {
                        m_PicList.Add(m_CabinetPics[i]);
                        m_List.Add(m_Cabinets[i]);
                    }
                }
            }
            else if (m_iObjectMode == ObjectMode.BARN)
            {
                for (int i = 0; i < m_BarnPics.Length; i++)
                {
                    m_PicList.Add(m_BarnPics[i]);
                    m_List.Add(m_Barns[i]);
                }
            }
        }
        else if (m_iMode == Mode.MATERIAL_FRONT)
        {
            // A material's main texture serves as its thumbnail. The cast assumes each _MainTex is
            // a Texture2D.
            for (int i = 0; i < m_FrontMaterials.Length; i++) m_PicList.Add((Texture2D)m_FrontMaterials[i].GetTexture("_MainTex"));
        }
        else if (m_iMode == Mode.MATERIAL_MAIN)
        {
            for (int i = 0; i < m_MainMaterials.Length; i++) m_PicList.Add((Texture2D)m_MainMaterials[i].GetTexture("_MainTex"));
        }
        else if (m_iMode == Mode.HANDLES)
        {
            for (int i = 0; i < m_HandlePics.Length; i++) m_PicList.Add(m_HandlePics[i]);
        }
    }

    /// <summary>
    /// idx indexes m_List for main parts. For materials and handles it indexes the source array
    /// directly, which is valid because those lists are never filtered. Picking a material or
    /// handle closes the picker.
    /// </summary>
    void OnListElementSelected(int idx)
    {
        if (m_iMode == Mode.SELECT_MAIN)
        {
            OnMainSelected(m_List[idx]);
        }
        else if (m_iMode == Mode.MATERIAL_FRONT)
        {
            m_Current.ApplyFrontMaterial(m_FrontMaterials[idx]);
            if (m_bApplyChangeToAll) ApplyFrontMaterialToAll(m_FrontMaterials[idx]);
            m_bListing = false;
        }
        else if (m_iMode == Mode.MATERIAL_MAIN)
        {
            m_Current.ApplyMainMaterial(m_MainMaterials[idx]);
            if (m_bApplyChangeToAll) ApplyMainMaterialToAll(m_MainMaterials[idx]);
            m_bListing = false;
        }
        else if (m_iMode == Mode.HANDLES)
        {
            m_Current.ApplyHandles(m_Handles[idx]);
            m_bListing = false;
        }
    }

    /// <summary>
    /// The previous object is discarded first, destroyed if new or returned to the FlatEditor if
    /// re-edited. Then the prefab is instantiated, given the remembered materials, and sent either
    /// to wall selection or, for a barn, straight to dimensions at the origin.
    /// </summary>
    void OnMainSelected(GameObject prefab)
    {
        Clear(false);

        GameObject newGO = (GameObject)Instantiate(prefab);
        m_Current = newGO.GetComponent<CustomFurniture>();

        if (m_Current == null) // there is no need to add it in prefab - it can be added here
        {
            m_Current = newGO.AddComponent<CustomFurniture>();
        }

        // Copying the prefab name replaces the "(Clone)" suffix that Instantiate adds.
        m_Current.name = prefab.name;

        if (m_Current.HasFronts()) m_Current.ApplyFrontMaterial(m_PreviouslyUsedFrontMaterial);
        m_Current.ApplyMainMaterial(m_PreviouslyUsedMainMaterial);

        if (m_bNew)
        {
            if (m_iObjectMode == ObjectMode.FURNITURE)
            {
                // Set directly instead of through SetMode, so the list is not refilled. It stays
                // hidden while OnGUI returns early in this mode, and ConfirmCurrentAnchor later
                // moves on to DIMENSIONS.
                m_iMode = Mode.SELECTING_ANCHOR;
            }
            else if (m_iObjectMode == ObjectMode.BARN)
            {
                m_Current.transform.position = Vector3.zero;
                SetMode(Mode.DIMENSIONS);
            }
        }

        CreateDimensionsFor(m_Current);
    }

    /// <summary>
    /// Spawns one in-scene marker per dimension from m_DimensionPrefab, with colours cycling in the
    /// same order as the labels in OnGUI_Dimensions.
    /// </summary>
    void CreateDimensionsFor(CustomFurniture cf)
    {
        int _iColorCounter = 0;

        for (int i = 0; i < cf.GetDimensionNum(); i++)
        {
            VertexDimension _Dim = cf.GetDimension(i);
            _Dim.CreateDimension(m_DimensionPrefab, m_DimensioningColors[_iColorCounter]);

            if (++_iColorCounter >= m_DimensioningColors.Length) _iColorCounter = 0;
        }
    }

    /// <summary>
    /// Releases the current object: its markers are removed, then it is destroyed if new or
    /// returned to the FlatEditor if re-edited. With bFull the saved-object list is also emptied.
    /// </summary>
    public void Clear(bool bFull)
    {
        if (m_Current != null)
        {
            m_Current.ClearDimensions();

            if (m_bNew)
            {
                if (m_Current != null)
                {
                    Destroy(m_Current.gameObject);
                }
            }
            else
            {
                m_FlatEditor.AddObject(m_Current.gameObject);
            }

            m_Current = null;
        }

        if (bFull)
        {
            m_Objects.Clear();
        }
    }

    /// <summary>
    /// Keeps m_Objects in step with deletions made elsewhere, so collision tests, apply-to-all and
    /// the CSV export skip the deleted piece.
    /// </summary>
    public void OnObjectDeleted(GameObject go)
    {
        CustomFurniture _cf = go.GetComponent<CustomFurniture>();
        if (_cf != null) m_Objects.Remove(_cf);
    }

    /// <summary>
    /// Enabling starts a fresh session for new objects. Disabling hides the gizmo. Both reopen the
    /// picker and release any current object.
    /// </summary>
    public void SetActive(bool s)
    {
        enabled = s;

        if (s) m_bNew = true;
        else ShowGizmo(false);

        SetMode(Mode.SELECT_MAIN);
        Clear(false);
    }

    /// <summary>
    /// Loads an existing piece for editing. m_bNew is false, so a later Clear returns it to the
    /// FlatEditor rather than destroying it. The object mode follows its category, so barns get the
    /// barn menu.
    /// </summary>
    public void ReEdit(CustomFurniture cf)
    {
        enabled = true;
        m_bNew = false;

        m_Current = cf;
        CreateDimensionsFor(m_Current);
        SetMode(Mode.DIMENSIONS);

        if (cf.m_iCategory == CustomFurniture.Category.BARN) m_iObjectMode = ObjectMode.BARN;
        else m_iObjectMode = ObjectMode.FURNITURE;

        ShowGizmo(true);
    }

    /// <summary>
    /// Passes the chosen wall, distance and side through to the current object. Nothing happens
    /// with no current object.
    /// </summary>
    public void SetAnchorForCurrent(Transform anchor, float distance, float side)
    {
        if (m_Current != null)
        {
            m_Current.SetAnchor(anchor, distance, side);
        }
    }

    /// <summary>
    /// Advances to dimensions only if the current object is active in the hierarchy. An object
    /// hidden through ShowCurrent(false) cannot be confirmed.
    /// </summary>
    public void ConfirmCurrentAnchor()
    {
        if (m_Current != null)
        {
            if (m_Current.gameObject.activeInHierarchy)
            {
                SetMode(Mode.DIMENSIONS);

                ShowGizmo(true);
            }
        }
    }

    public void ShowCurrent(bool s)
    {
        if (m_Current != null) m_Current.gameObject.SetActive(s);
    }

    /// <summary>
    /// With no current object, no collision is reported.
    /// </summary>
    public bool CheckCurrentCollision(float fOffset)
    {
        if (m_Current == null) return false;
        return CheckCollision(m_Current, fOffset);
    }

    /// <summary>
    /// Works in a one-dimensional frame along the anchor's forward axis, flipped for negative
    /// sides. X is the projected distance from the anchor origin to the left marker and W is the
    /// projected left-to-right span, while Y and H come from the bottom and top markers.
    /// </summary>
    bool CheckCollision(CustomFurniture cf, float fOffset)
    {
        // works only for objects attached to an anchor

        if (cf.GetAnchor() == null) return false;

        Vector3 _vRefForward = cf.GetAnchor().forward;
        if (cf.GetAnchorSide() < 0) _vRefForward = -_vRefForward;

        float _fAX, _fAY, _fAW, _fAH;
        Vector3 _v = cf.m_Left.position - cf.GetAnchor().position;
        _fAX = Vector3.Dot(_vRefForward, _v.normalized) * _v.magnitude;
        _fAY = cf.m_Bottom.position.y;

        _v = cf.m_Right.position - cf.m_Left.position;
        _fAW = Vector3.Dot(_vRefForward, _v.normalized) * _v.magnitude;
        _fAH = Mathf.Abs(cf.m_Top.position.y - _fAY); // top.y should always be higher but just in case.

        _fAX += fOffset;

        // checking collision with the anchor's borders
        if (_fAX < 0.08f) // no wall hanging here please - adjusted to 8cm placement tolerance
        {
            return true;
        }

        // localScale.z serves as the wall length. Example: a wall of 3.0, X of 2.5 and W of 0.5
        // give 3.0 > 2.92, which counts as a collision.
        if (_fAX + _fAW > cf.GetAnchor().localScale.z - 0.08f)
        {
            return true;
        }

        ////////
        // checking collision with other custom furniture

        float _fBX, _fBY, _fBW, _fBH;

        // The current new object is not in m_Objects until saved, so it is only tested against
        // pieces already saved.
        for (int i = 0; i < m_Objects.Count; i++)
        {
            if (m_Objects[i] == cf) continue; // don't check against itself
            if (m_Objects[i].GetAnchor() != cf.GetAnchor()) continue; // only check with custom furniture attached to same anchor

            Vector3 _v2 = m_Objects[i].m_Left.position - m_Objects[i].GetAnchor().position;
            _fBX = Vector3.Dot(_vRefForward, _v2.normalized) * _v2.magnitude;
            _fBY = m_Objects[i].m_Bottom.position.y;

            Vector3 _v3 = m_Objects[i].m_Right.position - m_Objects[i].m_Left.position;
            _fBW = Vector3.Dot(_vRefForward, _v3.normalized) * _v3.magnitude;
            _fBH = Mathf.Abs(m_Objects[i].m_Top.position.y - _fBY); // top.y should always be higher but just in case.

            if (Utils.CheckRectIntersection(_fAX, _fAY, _fAW, _fAH, _fBX, _fBY, _fBW, _fBH)) return true;
        }

        return false;
    }

    /// <summary>
    /// Besides repainting every saved piece, the material becomes the default for the next new
    /// part.
    /// </summary>
    void ApplyFrontMaterialToAll(Material mat)
    {
        m_PreviouslyUsedFrontMaterial = mat;
        foreach (CustomFurniture cf in m_Objects) cf.ApplyFrontMaterial(mat);
    }

    void ApplyMainMaterialToAll(Material mat)
    {
        m_PreviouslyUsedMainMaterial = mat;
        foreach (CustomFurniture cf in m_Objects) cf.ApplyMainMaterial(mat);
    }

    void ShowGizmo(bool s)
    {
        m_Gizmo.SetActive(s);
    }

    /// <summary>
    /// Dimension markers are hidden during export so they are left out of the mesh, then shown
    /// again before the text is uploaded.
    /// </summary>
    void ExportCurrentToOBJ()
    {
        if (m_Current == null) return;

        m_Current.ShowDimensions(false);

        ObjExporter.SetObject(m_Current.gameObject);
        ObjExporter.DoExport(true);

        m_Current.ShowDimensions(true);

        // Random.Range with ints excludes the upper bound, so each part is 100 to 999. Example:
        // 123 and 456 give "123456.obj".
        string _sFileName = string.Empty + Random.Range(100, 1000) + Random.Range(100, 1000) + ".obj";
        FileUploader.GetInstance().UploadTextFile(_sFileName, ObjExporter.GetExportString());
    }

    /// <summary>
    /// Groups saved pieces whose CSV rows are identical and writes each group once under a header,
    /// with its count appended as a quoted Qty field. Example: three identical cabinets give one
    /// row ending in "3".
    /// </summary>
    public string GetCSVString()
    {
        string _str = string.Empty;

        _str += "Code,Width,Height,Depth,Qty\n";

        List<CustomFurniture> _List = new List<CustomFurniture>();
        List<int> _ListQty = new List<int>();
        int _iListedIdx = -1;
        foreach (CustomFurniture cf in m_Objects)
        {
            if (IsListed(cf, ref _List, ref _iListedIdx))
            {
                _ListQty[_iListedIdx]++;
            }
            else
            {
                _List.Add(cf);
                _ListQty.Add(1);
            }
        }

        for (int i = 0; i < _List.Count; i++)
        {
            _str += _List[i].GetCSVString() + ",\"" + _ListQty[i] + "\"" + "\n";
        }

        return _str;
    }

    public CustomFurniture GetCurrent()
    {
        return m_Current;
    }

    public bool IsSelection()
    {
        return m_Current != null;
    }

    /// <summary>
    /// The background is cleared because m_GS may still hold the last thumbnail or toggle texture.
    /// Hover is shown through the text colour.
    /// </summary>
    bool TextButton(Rect r, string sText)
    {
        if (r.Contains(m_vMousePos))
        {
            m_GS.normal.textColor = m_ColorHighlight;
        }
        else
        {
            m_GS.normal.textColor = m_ColorDefault;
        }

        m_GS.normal.background = null;
        bool _bReturn = GUI.Button(r, sText, m_GS);

        GUI.color = Color.white;
        return _bReturn;
    }

    /// <summary>
    /// The scroll offset is added to the mouse position because r is in scroll-content coordinates.
    /// </summary>
    bool BigSquareButton(Rect r, string sText, float fOffsetY)
    {
        if (r.Contains(m_vMousePos + Vector3.up * fOffsetY))
        {
            GUI.color = m_ColorHighlight; // setting GUIStyle textColor property doesn't work for Box
        }
        else
        {
            GUI.color = m_ColorDefault;
        }

        bool _bReturn = GUI.Button(r, string.Empty, m_GS_ButtonBigSquare);
        GUI.color = Color.white;

        return _bReturn;
    }

    /// <summary>
    /// Shows texOn or texOff depending on bIsOn and returns the click. The caller flips its own
    /// flag.
    /// </summary>
    bool ToggleButton(Rect r, Texture2D texOn, Texture2D texOff, bool bIsOn)
    {
        if (r.Contains(m_vMousePos))
        {
            GUI.color = m_ColorHighlight;
        }
        else
        {
            GUI.color = m_ColorDefault;
        }

        m_GS.normal.background = (bIsOn ? texOn : texOff);
        bool _bReturn = GUI.Button(r, string.Empty, m_GS);

        GUI.color = Color.white;
        return _bReturn;
    }

    /// <summary>
    /// Updates both the colours used by the custom buttons and the hover colours of m_GS_Button.
    /// </summary>
    public void SetUIColors(Color cDefault, Color cHigh)
    {
        m_ColorDefault = cDefault;
        m_ColorHighlight = cHigh;

        m_GS_Button.normal.textColor = cDefault;
        m_GS_Button.hover.textColor = cHigh;
    }

    /// <summary>
    /// Finds the first group entry with the same CSV row and writes its index into id. Skipping the
    /// same instance keeps an object from matching itself.
    /// </summary>
    bool IsListed(CustomFurniture cf, ref List<CustomFurniture> list, ref int id)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (cf == list[i]) continue;

            if (cf.GetCSVString() == list[i].GetCSVString())
            {
                id = i;
                return true;
            }
        }

        return false;
    }

    // prices
    public static float ms_fBodyBasePrice = 1.0f;
    /// <summary>
    /// Base prices are static, so every creator instance shares them. Each defaults to 1.
    /// </summary>
    public static float ms_fFrontBasePrice = 1.0f;
    public static float ms_fBackBasePrice = 1.0f;
    public static float ms_fRodBasePrice = 1.0f;
}
