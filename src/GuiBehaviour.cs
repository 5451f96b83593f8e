/*
 * Draws the application's immediate-mode GUI from one MonoBehaviour and holds the textures,
 * colours and fonts, set in the inspector, that the GUI is built from. Awake registers the
 * component as the static instance that Get returns. Start looks up the main controller and
 * camera, builds GUIStyle objects from the textures, sizes the main menu scroll from an icon and
 * prepares a price number format. Update advances the fade and the blink and loading-icon counters
 * each frame. OnGUI then chooses what to draw: a loading or exit screen until the 3D view is on,
 * and after that either the Pelsavik GUI or a layered set of windows, menus and overlays chosen by
 * the draw flags. Flags and scroll positions live in fields so their state survives from one OnGUI
 * call to the next.
 */
using UnityEngine;
using System;
using System.Globalization;

public partial class GuiBehaviour : MonoBehaviour
{
	/// <summary>
	/// Shared instance behind Get. Awake sets it, and OnDestroy clears it only if it still points
	/// at this component.
	/// </summary>
	private static GuiBehaviour instance = null;

	/// <summary>
	/// When true, OnGUI draws nothing at all, not even the loading or exit screen.
	/// </summary>
	public bool hideGUI = false;
	/// <summary>
	/// Checked near the end of the normal 3D path, so tooltips are drawn after the menus of that
	/// pass and appear over them.
	/// </summary>
	public bool showTooltips = false;
	public bool drawWelcomeScreen = false;
	/// <summary>
	/// Controls only the icon. The MegaGrab menu has its own flag and also needs MegaGrab.Get to be
	/// non-null.
	/// </summary>
	public bool drawMegaGrabIcon;
	public bool showEditElements = true;

	public float mainMenuMaxHeight = 0.9f;

	/// <summary>
	/// Found by object name in Start. OnGUI uses it for flat-edit mode, chat, language choice, the
	/// flat editor and panorama state, so it must exist before the first GUI pass.
	/// </summary>
	private MainControllerBehaviour scrMConB;
	private MainCameraBehaviour scrMCamB;
	private FlatInfo scrFI;
	private CameraPanorama scrCamP;

	public Online onlineScript;
	public SylevikDbConnectorBehaviour dbConnector;
	public QuasatroDbConnectorBehaviour quasatroConnector;

	public GUISkin quasatroGuiSkin;

	/// <summary>
	/// Selects the GUI variant. OnGUI sends Pelsavik to OnPelsavikGUI. Sylevik replaces only the
	/// central menu block with OnSylevikGUI. QUASATRO takes the full default path.
	/// </summary>
	public enum MenuType
	{
		Pelsavik,
		QUASATRO,
		Sylevik,
		GroupMenu,
		CountMenu,
		NoEditMenu,
		Normal
	}
	/// <summary>
	/// Read on every OnGUI call, so changing it at runtime switches the layout on the next GUI
	/// pass.
	/// </summary>
	public MenuType menuType;

	public enum OptionViewType
	{
		Menu,
		Panel,
		OnlyIcon,
		IconWithName,
		FullView,
		NoView
	}
	public OptionViewType optionViewType = OptionViewType.Menu;

	public enum LoadingScreenType
	{
		Static,
		Progress,
		SimpleBar,
		Detail,
		Common
	}
	public LoadingScreenType loadingScreenType = LoadingScreenType.Static;

	public enum LogoAddition
	{
		None,
		HFDesignerMainMenu,
		Custom,
		ContactNumber,
		ContactForm,
		Both
	}
	public LogoAddition logoAddition;

	public ExtraMenu[] extraMenu;

	private string uploadPath = "http://www.planner-host.example/upload/";
	/// <summary>
	/// Scroll offsets have to live in fields because IMGUI rebuilds the GUI on every call. A local
	/// Vector2 would reset the scroll view to the top every frame.
	/// </summary>
	private Vector2 projectsMenuScroll = Vector2.zero;
	private Vector2 vegetationMenuScroll = Vector2.zero;
	private Vector2 gardenFurnMenuScroll = Vector2.zero;
	private Vector2 pathMenuScroll = Vector2.zero;
	private Vector2 gardenReplaceMenuScroll = Vector2.zero;
	private Vector2 replaceMenuScroll = Vector2.zero;
	private Vector2 furnishingsMenuScroll = Vector2.zero;
	private int activeColorScheme = -1;
	private int selectedCategoryHF = -1;
	private string securityKey = string.Empty;

	public string[] chooseLangTexts;
	public Texture[] langIcons;
	public Texture[] langIconsSmall;
	public Texture loadingScreenLogo;
	public Texture loadingScreenBackground;
	public Texture progressBar;
	public Texture progressBarBackground;
	public Texture progressBarBorder;
	public Texture logo;
	public Texture logoBackground;
	public Texture mainBackground;
	public Texture mainBackground2;
	public Texture mainBackground3;
	public Texture mainBorder;
	public Texture mainBorderActive;
	public Color headerColor;
	public Color headerHoverColor;
	public Font headerFont;
	public Font headerFontBold;
	public Color textNormalColor;
	public Color textHoverColor;
	public Color textActiveColor;
	public Color textDisabledColor;
	public Color textDisabledHoverColor;
	public Color textExtraColor;
	public Font textFont;
	public Font textFontBold;

	public Texture sketchesBackground;
	public RectOffset sketchesBackgroundBorder;

	public Texture visualsBackground;
	public RectOffset visualsBackgroundBorder;

	public Texture mainButton;
	public Texture mainButtonBorder;
	public Texture mainButtonHover;
	public Texture mainButtonBorderHover;
	public Texture mainButtonActive;
	public Texture mainButtonActiveHover;
	public Texture mainButtonDisabled;
	public Texture mainButtonDisabledBorder;
	public Texture mainButtonDisabledHover;
	public Texture mainButtonDisabledBorderHover;
	public RectOffset mainButtonPadding;

	public Texture subButton;
	public Texture subButtonHover;
	public Texture subButtonActive;
	public Texture subButtonActiveHover;
	public Texture subButtonDisabled;
	public Texture subButtonDisabledHover;
	public RectOffset subButtonPadding;
	public RectOffset subButtonBorder;

	public Texture iconButton;
	public Texture iconButtonBorder;
	public Texture iconButtonHover;
	public Texture iconButtonBorderHover;
	public Vector4 iconButtonPadding;

	public Texture controlsButton;
	public Texture controlsButtonBorder;
	public Texture controlsButtonHover;
	public Texture controlsButtonBorderHover;

	public Texture welcomeScreenButton;
	public Texture welcomeScreenButtonHover;

	public Texture textField;

	public Texture[] mainMenuIcons;
	public Texture[] ocIcons;
	public Texture[] interspaceTextures;
	public Texture loadingIcon;
	public Texture fadeColor;

	private Vector2 megaGrabIconSize = -Vector2.one;
	private float megaGrabMenuHeight = 0.2f;
	private string dotText = string.Empty;
	private float customDaytimeMenuHeight = 0.5f;

	private string loadingScreenInfoKey = string.Empty;

	private Vector2 logoSize = -Vector2.one;

	/// <summary>
	/// These styles are null until Start builds them. Each keeps the Texture2D it was given then,
	/// so assigning a new texture to a public field later does not change a style that is already
	/// built.
	/// </summary>
	private GUIStyle lsBackground;
	private GUIStyle prBar;
	private GUIStyle prBarBackground;

	private GUIStyle mmBackground;
	private GUIStyle mmBackground2;
	private GUIStyle mmBackground3;
	private GUIStyle skBackground;
	private GUIStyle vsBackground;
	private GUIStyle mcImage;
	private GUIStyle hText;
	private GUIStyle nText;
	private GUIStyle nTextR;
	private GUIStyle mmButton;
	private GUIStyle mmButtonActive;
	private GUIStyle mmButtonDisabled;
	private GUIStyle mmButtonBold;
	private GUIStyle sbButton;
	private GUIStyle sbButtonActive;
	private GUIStyle sbButtonDisabled;
	private GUIStyle bcButton;
	private GUIStyle icButton;
	private GUIStyle langButton;
	private GUIStyle fdBackground;
	private GUIStyle tField;
	private GUIStyle wsButton;

	private int mapID = -1;
	public Texture2D[] maps;
	private bool showMap = true;
	private float mapHeight = 0f;
	private Rect mapRect;

	/// <summary>
	/// Until this is set, OnGUI shows only the exit screen or the loading screen.
	/// </summary>
	private bool draw3dView = false;
	private bool drawMainMenu = false;
	private float mainMenuHeight = 0.9f;
	private float mainMenuRealHeight = 0.9f;
	private bool drawMainMenuBody = true;
	/// <summary>
	/// Allocated in Start with four entries, all false. It is null before Start runs.
	/// </summary>
	private bool[] drawSubMenu;
	private Vector2 mainMenuScroll = Vector2.zero;
	private Vector2 mainMenuScrollSize = Vector2.zero;
	private bool drawMainMenuScroll = false;
	private bool areMainMenuOptionsAvailable = false;

	private int activeFlatSetNr = 0;
	private int activeFlatNr = 0;
	private int activeEditGroupNr = -1;
	private int activeEditElementNr = -1;
	private Vector2 icButtonSize = Vector2.zero;
	private Vector2 arButtonSize = Vector2.zero;
	/// <summary>
	/// While true, Update calls MakeFade each frame and OnGUI calls DrawFade on every path except
	/// Pelsavik.
	/// </summary>
	private bool fade = false;
	private bool fadeMade = false;
	private float fadeCounter = 0f;
	private float fadeAlpha = 0f;
	private bool showEditElement = false;
	private GameObject editElement;

	public WWW www;
	private NumberFormatInfo priceFormat;

	private bool drawInfoMenu = false;
	public bool infoImagesKeepOrgSize = false;
	public bool highlightLink = false;
	public Texture[] infoMenuImages;

	private bool drawShortFlatSummary = false;
	private float shortFlatSummaryHeight = 0f;
	private bool drawFlatSummary = false;
	private float flatSummaryHeight = 0f;

	private bool drawSureWindow = false;
	private bool drawExtraWindow = false;
	private bool isConfigurationSaved = false;

	private int ftSetsNb = 0;
	private int ftNb = 0;
	private bool[] showSetContent;
	private float flatMenuWidth = 0f;
	private float flatMenuHeight = 0.9f;
	private float flatMenuRealHeight = 0.9f;
	private Vector2 flatMenuScroll = Vector2.zero;
	private bool drawFlatMenu = false;
	private bool drawScrollArrows = false;

	public MenuVersion pelsavikMenuVersion;
	private MenuContent pelsavikMenuContent;
	private MenuContent previousContent;
	private float vegetationMenuLength = 0f;
	private float gardenFurnMenuLength = 0f;
	private float pathMenuLength = 0f;
	private float gardenReplaceMenuLength = 0f;
	private float replaceMenuLength = 0f;
	private float furnishingsMenuLength = 0f;
	private float saveProjectsMenuLength = 0f;
	private bool confirmPlantsClear = false;
	private bool confirmGardenFurnishingsClear = false;
	private bool confirmGardenPathsClear = false;
	private bool confirmFurnishingsClear = false;
	private bool confirmAreaGizmoRestart = false;
	private bool confirmBlueprintRestart = false;
	private bool confirmBackgroundClear = false;

	private bool showLoginMenu = false;
	private bool elevationScreenshot = false;
	private bool areaScreenshot = false;
	private FlatEditorMode flatEditorMode;

	private bool drawSketchesMenu = false;
	private int activeSketch01 = 0;
	private int activeSketch02 = 0;
	private bool drawSketchWindow = false;
	private Texture sketch;
	private float sketchScale;
	private float sketchWidth;
	private float sketchHeight;
	private float baseSketchWidth;
	private float baseSketchHeight;
	private float sketchOffsetX = 0f;
	private float sketchOffsetY = 0f;
	private float baseSketchOffsetX = 0f;
	private float baseSketchOffsetY = 0f;

	private bool drawCombineSketchesWindow = false;
	private Texture sketch01;
	private Texture sketch02;
	private float loadingIconCounter = 0f;

	private int selectedSketchSetNr;
	private int selectedSketchNr;
	private int selectedSketchSetNr01;
	private int selectedSketchNr01;
	private int selectedSketchSetNr02;
	private int selectedSketchNr02;

	private Vector2 sketchIconSize = Vector2.zero;
	private string sketchDesc = string.Empty;

	private Vector2 mousePositionOld = Vector2.zero;
	private Vector2 moveOffset = Vector2.zero;
	private string sketchDesc01 = string.Empty;
	private string sketchDesc02 = string.Empty;
	private string combineSketchesDesc = string.Empty;

	private bool drawVisuals = false;
	private float visualWindowWidth;
	private float visualWindowHeight;
	private Vector2 visualSizePC = Vector2.zero;
	private float visualHeight = 0f;
	private int visualsSetNr = -1;

	private bool drawCustomMenu = false;
	private bool showCustomColorPanel = true;
	private FlatElementInfo activeElementScript;
	private float customMenuHeight = 0.9f;
	private float customMenuRealHeight = 0.9f;
	private Vector2 customMenuScrollSize = Vector2.zero;
	private Vector2 customMenuScroll = Vector2.zero;
	private string elementFullName = string.Empty;

	private bool drawOptionsPanel01 = false;
	private bool showOptionsPanel01 = false;
	private int activeOptionSetNr01;
	private int activeOptionNr01;
	private int optionsSets01 = 0;
	private bool[] usableOptionsSets01;
	private float buttonW01 = 0.03f;								// %
	private float buttonH01 = 0.0514f;								// %
	private float iconsInRow01 = 4;
	private FlatDB.FlatOptionType optionType01;
	private string headerText01 = string.Empty;

	private bool drawOptionsPanel02 = false;
	private bool showOptionsPanel02 = false;
	private int activeOptionSetNr02;
	private int activeOptionNr02;
	private int optionsSets02 = 0;
	private bool[] usableOptionsSets02;
	private float buttonW02 = 0.03f;								// %
	private float buttonH02 = 0.0514f;								// %
	private float iconsInRow02 = 4;
	private string headerText02 = string.Empty;

	private bool isColorPickerAvailable = false;
	private ColorPicker scrCP;

	private bool drawInfoLabel = false;
	private string infoLabelName = string.Empty;
	private bool drawCustomMenuScroll = false;
	private bool drawAreaGizmoMenuBody = true;
	/// <summary>
	/// Grows by Time.deltaTime in every Update, so it counts seconds. Nothing here resets it.
	/// </summary>
	private bool blinking = false;
	private float blinkCounter = 0f;
	private Color guiColor;

	/// <summary>
	/// Zero means no options menu. Any other value makes OnGUI call DrawOptionsMenu.
	/// </summary>
	private int optionsMenuNr = 0;
	private bool isMouseHoverButton = false;
	private float optionsMenuX;
	private float optionsMenuY;
	private float optionsMenuWidth;
	private float optionsMenuHeight;
	private float optionsMenuHoverWidth = 0f;

	public enum HideObjectsMode
	{
		UseCustomCameraCullingMask,
		HideObjectsWithSelecteScripts,
		None,
		OnlyOneVisible
	}
	public GameObject[] sceneHideObjects;
	public HideObjectsMode hideObjectsMode = HideObjectsMode.UseCustomCameraCullingMask;
	private Vector2 areaGizmoMenuScroll = Vector2.zero;
	public bool fitOptionsMenuToBottomMenu = false;
	private Vector2 cursorOffset = Vector2.zero;
	/// <summary>
	/// Works as an inverse switch: DrawExtraContent runs only while this is false.
	/// </summary>
	private bool drawExternalContent = false;
	private AreaGizmo scrAG;
	public Texture[] pelsavikIcons;
	public Color pelsavikIconNormalColor;
	public Color pelsavikIconHoverColor;
	public Color pelsavikIconActiveColor;
	private bool drawAreaGizmoMenu = false;
	private float areaGizmoMenuHeight = 0f;
	private float areaGizmoMenuRealHeight = 0f;
	public Texture minAreaGizmoMap;
	private bool drawFlatEditorMenu = false;
	private bool drawCustomCursor = false;
	private Texture customCursor;

	private bool confirmRestart = false;
	private bool confirmOtherFlat = false;
	private bool confirmExitNow = false;
	private bool confirmKey = false;

	private string[] flatsDescriptions;

	private Texture[] flatsIcons;
	private int[] flatsGroups;

	private GUIStyle simpleBorder = new GUIStyle();
	private Texture texTemp;
	public Texture megaGrabIcon;
	public Texture[] customCursors;
	private GUIStyle sTemp;
	private bool bTemp;

	public Texture2D colorIconBackground;

	private bool drawMegaGrabMenu = false;

	private float timeCounter = 0f;
	private int dotCounter = 0;

	private bool drawFlatSelection = false;
	private bool langChoosen = false;
	private float progressBarValue = 0f;
	private bool drawExitScreen = false;

	/// <summary>
	/// Returns null before any Awake and after the registered instance is destroyed. Callers that
	/// can run at those times need a null check.
	/// </summary>
	public static GuiBehaviour Get
	{
	    get
	    {
	        return instance;
	    }
	}

	private void Awake()
	{
        // Each component that wakes overwrites the reference, so with several in a scene the last
        // Awake wins.
        instance = this;
	}

	private void OnDestroy()
	{
		// The check stops an older component, when it is destroyed, from clearing a reference that
		// a newer component has already taken.
		if (instance == this)
		{
			instance = null;
		}
		DestroyAllMaps();
	}

	public MenuContent PelsavikMenuContent
	{
		get
		{
			return pelsavikMenuContent;
		}
	}

	private void Start()
	{
		// Both lookups go by name, and the second uses a hierarchy path to a child called Camera.
		// If either object is missing, GetComponent is called on null and Start stops with a
		// NullReferenceException before any style is built.
		GameObject gameObject = GameObject.Find("Main Controller");
		scrMConB = gameObject.GetComponent<MainControllerBehaviour>();
		GameObject gameObject2 = GameObject.Find("Main Camera/Camera");
		scrMCamB = gameObject2.GetComponent<MainCameraBehaviour>();

		lsBackground = new GUIStyle();
		// The explicit cast needs a Texture2D or null, and a texture of any other Texture type
		// makes it throw. Stretching in both directions lets the background fill whatever Rect it
		// is drawn into.
		lsBackground.normal.background = (Texture2D)loadingScreenBackground;
		lsBackground.stretchWidth = true;
		lsBackground.stretchHeight = true;

		prBar = new GUIStyle();
		prBar.normal.background = (Texture2D)progressBar;
		prBar.stretchWidth = true;
		prBar.stretchHeight = true;

		prBarBackground = new GUIStyle();
		prBarBackground.normal.background = (Texture2D)progressBarBackground;
		prBarBackground.stretchWidth = true;
		prBarBackground.stretchHeight = true;

		mmBackground = new GUIStyle();
		mmBackground.normal.background = (Texture2D)mainBackground;
		mmBackground.stretchWidth = true;
		mmBackground.stretchHeight = true;

		mmBackground2 = new GUIStyle();
		mmBackground2.normal.background = (Texture2D)mainBackground2;
		mmBackground2.stretchWidth = true;
		mmBackground2.stretchHeight = true;

		mmBackground3 = new GUIStyle();
		mmBackground3.normal.background = (Texture2D)mainBackground3;
		mmBackground3.stretchWidth = true;
		mmBackground3.stretchHeight = true;

		skBackground = new GUIStyle();
		skBackground.normal.background = (Texture2D)sketchesBackground;
		skBackground.stretchWidth = true;
		skBackground.stretchHeight = true;
		// The border keeps that many pixels at each edge of the background unstretched, so the
		// frame corners keep their shape at any panel size.
		skBackground.border = sketchesBackgroundBorder;

		vsBackground = new GUIStyle();
		vsBackground.normal.background = (Texture2D)visualsBackground;
		vsBackground.stretchWidth = true;
		vsBackground.stretchHeight = true;
		vsBackground.border = visualsBackgroundBorder;

		mcImage = new GUIStyle();
		mcImage.imagePosition = ImagePosition.ImageOnly;
		mcImage.alignment = TextAnchor.MiddleCenter;
		mcImage.stretchWidth = true;
		mcImage.stretchHeight = true;

		// These styles are text only. Headers use size 20 and are centred, and body text uses size
		// 10 aligned left (nText) or right (nTextR).
		hText = new GUIStyle();
		hText.normal.textColor = headerColor;
		hText.font = headerFont;
		hText.fontSize = 20;
		hText.imagePosition = ImagePosition.TextOnly;
		hText.alignment = TextAnchor.MiddleCenter;

		nText = new GUIStyle();
		nText.normal.textColor = textNormalColor;
		nText.font = textFont;
		nText.fontSize = 10;
		nText.imagePosition = ImagePosition.TextOnly;
		nText.alignment = TextAnchor.MiddleLeft;

		nTextR = new GUIStyle();
		nTextR.normal.textColor = textNormalColor;
		nTextR.font = textFont;
		nTextR.fontSize = 10;
		nTextR.imagePosition = ImagePosition.TextOnly;
		nTextR.alignment = TextAnchor.MiddleRight;

		// The four main-button styles share font size, layout and padding. They differ in
		// background textures, text colour and font: normal, active with the bold font, disabled,
		// and bold with the normal textures.
		mmButton = new GUIStyle();
		mmButton.normal.background = (Texture2D)mainButton;
		mmButton.normal.textColor = textNormalColor;
		mmButton.hover.background = (Texture2D)mainButtonHover;
		mmButton.hover.textColor = textHoverColor;
		mmButton.fontSize = 10;
		mmButton.imagePosition = ImagePosition.ImageLeft;
		mmButton.alignment = TextAnchor.MiddleLeft;
		mmButton.padding = mainButtonPadding;
		mmButton.font = textFont;

		mmButtonActive = new GUIStyle();
		mmButtonActive.normal.background = (Texture2D)mainButtonActive;
		mmButtonActive.normal.textColor = textActiveColor;
		mmButtonActive.hover.background = (Texture2D)mainButtonActiveHover;
		mmButtonActive.hover.textColor = textHoverColor;
		mmButtonActive.fontSize = 10;
		mmButtonActive.imagePosition = ImagePosition.ImageLeft;
		mmButtonActive.alignment = TextAnchor.MiddleLeft;
		mmButtonActive.padding = mainButtonPadding;
		mmButtonActive.font = textFontBold;

		mmButtonDisabled = new GUIStyle();
		mmButtonDisabled.normal.background = (Texture2D)mainButtonDisabled;
		mmButtonDisabled.normal.textColor = textDisabledColor;
		mmButtonDisabled.hover.background = (Texture2D)mainButtonDisabledHover;
		mmButtonDisabled.hover.textColor = textDisabledHoverColor;
		mmButtonDisabled.fontSize = 10;
		mmButtonDisabled.imagePosition = ImagePosition.ImageLeft;
		mmButtonDisabled.alignment = TextAnchor.MiddleLeft;
		mmButtonDisabled.padding = mainButtonPadding;
		mmButtonDisabled.font = textFont;

		mmButtonBold = new GUIStyle();
		mmButtonBold.normal.background = (Texture2D)mainButton;
		mmButtonBold.normal.textColor = textNormalColor;
		mmButtonBold.hover.background = (Texture2D)mainButtonHover;
		mmButtonBold.hover.textColor = textHoverColor;
		mmButtonBold.fontSize = 10;
		mmButtonBold.imagePosition = ImagePosition.ImageLeft;
		mmButtonBold.alignment = TextAnchor.MiddleLeft;
		mmButtonBold.padding = mainButtonPadding;
		mmButtonBold.font = textFontBold;

		// The sub-button styles also set a border, so their backgrounds are sliced the same way as
		// the sketch and visuals panels.
		sbButton = new GUIStyle();
		sbButton.normal.background = (Texture2D)subButton;
		sbButton.normal.textColor = textNormalColor;
		sbButton.hover.background = (Texture2D)subButtonHover;
		sbButton.hover.textColor = textHoverColor;
		sbButton.font = textFont;
		sbButton.fontSize = 10;
		sbButton.imagePosition = ImagePosition.ImageLeft;
		sbButton.alignment = TextAnchor.MiddleLeft;
		sbButton.padding = subButtonPadding;
		sbButton.border = subButtonBorder;

		sbButtonActive = new GUIStyle();
		sbButtonActive.normal.background = (Texture2D)subButtonActive;
		sbButtonActive.normal.textColor = textActiveColor;
		sbButtonActive.hover.background = (Texture2D)subButtonActiveHover;
		sbButtonActive.hover.textColor = textHoverColor;
		sbButtonActive.font = textFont;
		sbButtonActive.fontSize = 10;
		sbButtonActive.imagePosition = ImagePosition.ImageLeft;
		sbButtonActive.alignment = TextAnchor.MiddleLeft;
		sbButtonActive.padding = subButtonPadding;
		sbButtonActive.border = subButtonBorder;

		sbButtonDisabled = new GUIStyle();
		sbButtonDisabled.normal.background = (Texture2D)subButtonDisabled;
		sbButtonDisabled.normal.textColor = textDisabledColor;
		sbButtonDisabled.hover.background = (Texture2D)subButtonDisabledHover;
		sbButtonDisabled.hover.textColor = textDisabledHoverColor;
		sbButtonDisabled.font = textFont;
		sbButtonDisabled.fontSize = 10;
		sbButtonDisabled.imagePosition = ImagePosition.ImageLeft;
		sbButtonDisabled.alignment = TextAnchor.MiddleLeft;
		sbButtonDisabled.padding = subButtonPadding;
		sbButtonDisabled.border = subButtonBorder;

		icButton = new GUIStyle();
		icButton.normal.background = (Texture2D)iconButton;
		icButton.hover.background = (Texture2D)iconButtonHover;
		icButton.imagePosition = ImagePosition.ImageOnly;
		icButton.alignment = TextAnchor.MiddleCenter;
		// The Vector4 maps to RectOffset as x to left, y to right, z to top and w to bottom. The
		// int casts drop fractions, so 2.7 becomes 2.
		icButton.padding = new RectOffset((int)iconButtonPadding.x, (int)iconButtonPadding.y, (int)iconButtonPadding.z, (int)iconButtonPadding.w);

		bcButton = new GUIStyle();
		bcButton.normal.background = (Texture2D)controlsButton;
		bcButton.normal.textColor = textNormalColor;
		bcButton.hover.background = (Texture2D)controlsButtonHover;
		bcButton.hover.textColor = textHoverColor;
		bcButton.imagePosition = ImagePosition.ImageOnly;
		bcButton.alignment = TextAnchor.MiddleCenter;
		bcButton.padding = new RectOffset(2,2,2,2);

		langButton = new GUIStyle();
		langButton.normal.textColor = headerColor;
		langButton.normal.background = (Texture2D)iconButton;
		langButton.hover.textColor = headerHoverColor;
		langButton.hover.background = (Texture2D)iconButtonHover;
		langButton.font = headerFont;
		langButton.fontSize = 20;
		// ImageAbove places the language icon above its label text, centred in the button.
		langButton.imagePosition = ImagePosition.ImageAbove;
		langButton.alignment = TextAnchor.MiddleCenter;
		langButton.padding = new RectOffset(1,1,0,0);

		fdBackground = new GUIStyle();
		fdBackground.normal.background = (Texture2D)fadeColor;
		fdBackground.stretchWidth = true;
		fdBackground.stretchHeight = true;

		tField = new GUIStyle();
		tField.normal.background = (Texture2D)textField;
		tField.normal.textColor = textNormalColor;
		tField.font = textFont;
		tField.fontSize = 14;
		tField.imagePosition = ImagePosition.TextOnly;
		tField.alignment = TextAnchor.MiddleLeft;
		// The chained assignment sets both left and right padding to 2 and leaves top and bottom
		// at their defaults.
		tField.padding.left = tField.padding.right = 2;
		tField.border = new RectOffset(2,2,2,2);

		wsButton = new GUIStyle();
		wsButton.normal.background = (Texture2D)welcomeScreenButton;
		wsButton.normal.textColor = textExtraColor;
		wsButton.hover.background = (Texture2D)welcomeScreenButtonHover;
		wsButton.hover.textColor = textActiveColor;
		wsButton.fontSize = 10;
		wsButton.imagePosition = ImagePosition.ImageLeft;
		wsButton.alignment = TextAnchor.MiddleCenter;
		wsButton.font = headerFontBold;

		drawSubMenu = new bool[4];
		for(int i = 0; i < drawSubMenu.Length; i++) drawSubMenu[i] = false;

		// Has to run after icButton is built. mainMenuIcons needs at least six entries, otherwise
		// reading element 5 throws and Start ends here.
		mainMenuScrollSize = Gui.GetImageSizePC(mainMenuIcons[5], icButton);

		// The NumberFormatInfo of InvariantCulture is read-only, so it is cloned before its
		// separators change. With this format, 1234.5 formatted as N2 becomes 1.234,50.
		priceFormat = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
		priceFormat.NumberGroupSeparator = ".";
		priceFormat.NumberDecimalSeparator = ",";

		// Switches the upload address to https when the controller asks for a secure connection.
		if(MainControllerBehaviour.Get.UseSecureConnection)
			uploadPath = uploadPath.Replace("http", "https");

		// Only ever turns the flag on. When selectFlat is false, the flag keeps its default value
		// of false.
		if(scrMConB.selectFlat) drawFlatSelection = true;
	}

	private void Update()
	{
		// Update runs before OnGUI within a frame, so the fade state advanced here is the state
		// that DrawFade draws.
		if(fade) MakeFade();
		blinkCounter += Time.deltaTime;
		UpdateLoadingIconCounter();
	}

	/// <summary>
	/// Unity can call this several times per frame, once per GUI event, so every choice below is
	/// recomputed from the flags each time. Controls drawn later appear over earlier ones, and that
	/// sets the stacking order that follows.
	/// </summary>
	private void OnGUI()
	{
		if(!hideGUI)
		{
			if(draw3dView)
			{
				// The skin is set only on the 3D path. The loading and exit screens are drawn with
				// whatever skin is current.
				GUI.skin = quasatroGuiSkin;

				// The Pelsavik variant skips everything below, including the fade, the bottom
				// menu, tooltips and online drawing.
				if(menuType == MenuType.Pelsavik)
				{
					OnPelsavikGUI();
				}
				else
				{
					// The fade is drawn first so that every later window sits over it.
					if(fade) DrawFade();

					if(drawVisuals) DrawVisuals();

					// Only one of these full windows is drawn, in this priority: sketch window,
					// combined sketches, sketches menu, flat summary. Any of them suppresses the
					// normal menus, bottom menu, tooltips and online GUI for this pass.
					if(drawSketchWindow) DrawSketchWindow();
					else if(drawCombineSketchesWindow) DrawCombineSketchesWindow();
					else if(drawSketchesMenu) DrawSketchesMenu();
					else if(drawFlatSummary) DrawFlatSummary();
					else
					{
						// Sylevik still gets the bottom menu, language label, extra content,
						// cursor, online drawing, tooltips and panorama info below.
						if(menuType == MenuType.Sylevik) { OnSylevikGUI(); }
						else
						{
							// The built-in menus are hidden while a flat editor exists and reports
							// open UI of its own. With no flat editor they are drawn.
							if(FlatEditor.GetInstance() == null || !FlatEditor.GetInstance().IsAnyUI())
							{
								if(drawInfoMenu) DrawInfoMenu();
								else DrawLogo();

								if(drawMegaGrabIcon) DrawMegaGrabIcon();

								// The MegaGrab menu takes priority over the flat-edit menus. In
								// flat-edit mode the short summary replaces the main, custom and
								// flat menus, and the custom menu wins over the flat menu. Outside
								// flat-edit mode, the daytime and area gizmo menus are drawn
								// instead.
								if(MegaGrab.Get != null && drawMegaGrabMenu) DrawMegaGrabMenu();
								else if(scrMConB.FlatEditMode)
								{
									if(drawShortFlatSummary)
									{
										DrawShortFlatSummary();
									}
									else
									{
										if(drawMainMenu) DrawMainMenu();

										if(drawCustomMenu) DrawCustomMenu();
										else if(drawFlatMenu) DrawFlatMenu();
									}

									// The options menu and chat come after the menus in this
									// branch, so they are drawn over them.
									if(optionsMenuNr != 0) DrawOptionsMenu();
									if(scrMConB.IsChatAvailable()) scrMConB.GetChatScript().DrawChat();
								}
								else
								{
									// DaytimeController.Get is checked for null before its state
									// is read.
									if(DaytimeController.Get != null && DaytimeController.Get.IsDaytimeActive) DrawCustomDaytimeMenu();
									if(drawAreaGizmoMenu) DrawAreaGizmoMenu();
								}
							}

							// This runs whether or not the built-in menus were hidden above, so
							// the editor's own GUI is drawn over them in the same pass.
							if(FlatEditor.GetInstance() != null)
							{
								scrMConB.GetFlatEditorScript().OnGUINow();

								if(scrMConB.GetFlatEditorScript().IsCursorOverUI())
									scrMConB.MouseIsOnGui();

								// The options menu is left out while the editor's product list is
								// open.
								if(!scrMConB.GetFlatEditorScript().IsProductList() && optionsMenuNr != 0)
									DrawOptionsMenu();

								// Chat is hidden while the editor shows its product list or a
								// selection.
								if(scrMConB.IsChatAvailable() && !scrMConB.GetFlatEditorScript().IsProductList() && !scrMConB.GetFlatEditorScript().IsSelection())
									scrMConB.GetChatScript().DrawChat();
							}
						}

						// The bottom menu is drawn for both Sylevik and the default path, after
						// their central menus.
						DrawBottomMenu();

						if(scrMConB.langChoice) DrawLangLabel();

						if(!drawExternalContent) DrawExtraContent();
						if(drawCustomCursor) DrawCustomCursor();

						// dbConnector takes precedence, and onlineScript draws only when no
						// dbConnector is assigned.
						if(dbConnector != null) dbConnector.DrawOnline();
						else if(onlineScript != null) onlineScript.OnGUINow();

						if(showTooltips) DrawTooltips();
						
						// Panorama info is drawn last in this branch, so it appears over
						// everything drawn before it.
						if(scrMConB.IsPanoramaPreparing()) DrawPanoramaInfo();
					}
				}
			}
			else if(drawExitScreen) DrawExitScreen();
			else DrawLoadingScreen();
		}
	}
}
