/*
 * Runs the in-app account and online-project panel: login, registration, password reset by mailed
 * key, and saving, loading and deleting project strings on a remote form endpoint. Another
 * component calls OnGUINow on every GUI pass; it reads a group of mode flags to choose which
 * windows to draw, and buttons in those windows start coroutines. Each coroutine posts a WWWForm
 * with a "prm" operation code, waits for the reply and updates the same shared state (logged-in
 * flag, session id, project list, error message). The project list is fetched after login or
 * logout and replaced in full each time. Save and Delete change the local list at once and then
 * send the change to the server.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Xml;

/// <summary>
/// Found through the static Get. Most state is plain fields with pass-through properties, so other
/// scripts can switch windows on and off by setting those properties directly.
/// </summary>
public class Online : MonoBehaviour {

    #region Messages

    /// <summary>
    /// OnError and OnComment build text keys from these names, so a rename changes the lookup:
    /// BAD_PROJECT_NAME becomes key "Err_BAD_PROJECT_NAME". Some server replies are compared
    /// against the same spellings as plain strings.
    /// </summary>
    public enum MessageType { 
        ERR_USER_EXIST,
        ERR_INVALID_EMAIL,
        ERR_PASS_TOO_SHORT,
        OK_USER_REGISTERED,
        ERR_INVALID_LOGIN,
        ERR_FB_LOGIN_IN_DB,
        NO_PROJECTS_SAVED,
        BAD_PROJECT_NAME,
        NOT_LOGGED_IN,
        PROJECT_NOT_SAVED,
        PROJECT_SAVED,
        BAD_CHARS_IN_PROJECT_NAME,
        PROJECT_CLEARED,
        PROJECT_SENT,
        PASSWORD_CHANGED,
        BAD_SECURITY_KEY,
    }


    #endregion

        #region Singleton

    /// <summary>
    /// Set in Awake and cleared in OnDestroy only if it still points at this object, so Get returns
    /// null before Awake and after destruction.
    /// </summary>
    static Online ms_Instance = null;
    public static Online Get() {
        return ms_Instance;
    }

    #endregion

    #region Data

    /// <summary>
    /// Becomes true only when a login reply contains "OK". The log-out button clears it, but the
    /// setter is public too.
    /// </summary>
    private bool m_bLoggedIn = false;
    public bool LoggedIn {
        get { return m_bLoggedIn; }
        set { m_bLoggedIn = value; }
    }

    /// <summary>
    /// When true, the collapsed-out login window shows the registration form in place of the login
    /// form.
    /// </summary>
    private bool m_bRegistration;
    public bool Registration {
        get { return m_bRegistration; }
        set { m_bRegistration = value; }
    }

    /// <summary>
    /// Endpoint for every account and project operation; the "prm" form field picks the operation.
    /// Start swaps "http" for "https" in it when the main controller asks for a secure connection.
    /// </summary>
    public string m_sUserBaseURL = "http://www.projects-server.example/edit/op.php";

    private string m_sLogin = string.Empty;
    public string Login {
        get { return m_sLogin; }
        set { m_sLogin = value; }
    }

    private string m_sPassword = string.Empty;
    public string Password {
        get { return m_sPassword; }
        set { m_sPassword = value; }
    }

    private string m_sRegLogin = string.Empty;
    public string RegistrationLogin {
        get { return m_sRegLogin; }
        set { m_sRegLogin = value; }
    }

    private string m_sRegPassword = string.Empty;
    public string RegistrationPassword {
        get { return m_sRegPassword; }
        set { m_sRegPassword = value; }
    }

    /// <summary>
    /// Text after the first colon of the login reply. Sent as "sid" with the get, add, upd and del
    /// requests, and stays empty until a login succeeds.
    /// </summary>
    private string m_sSessionID = string.Empty;

    private string m_sProjectName = string.Empty;
    public string ProjectName {
        get { return m_sProjectName; }
        set { m_sProjectName = value; }
    }

    private bool m_bRememberMe = false;
    public bool RememberMe {
        get { return m_bRememberMe; }
        set { m_bRememberMe = value; }
    }

    /// <summary>
    /// Starts true, so only the expand button shows. The Close buttons in the login and logged-in
    /// windows set it back.
    /// </summary>
    private bool m_bCollapsed = true;


    /// <summary>
    /// Chosen with the three toggles in the save dialog. Save writes its enum name as the first
    /// quoted token of the project string.
    /// </summary>
    private OnlineProjectData.Mode m_iProjectMode;
    public OnlineProjectData.Mode ProjectMode {
        get { return m_iProjectMode; }
        set { m_iProjectMode = value; }
    }

    /// <summary>
    /// While true, OnGUINow draws the error box and hides the save window. Set by OnError and
    /// cleared by the box's Close button or a later successful login or registration.
    /// </summary>
    private bool m_bError;
    public bool Error {
        get { return m_bError; }
        set { m_bError = value; }
    }

    /// <summary>
    /// Set together with Message by OnComment.
    /// </summary>
    private bool m_bComment;
    public bool Comment {
        get { return m_bComment; }
        set { m_bComment = value; }
    }

    public float m_fStartY = 0.10f;
    public float m_fWidth = 0.12f;
    public float m_fWidthList = 200.0f;

    /// <summary>
    /// Filled only through OnError or OnComment, always from Texts, and read by the error box.
    /// </summary>
    private string m_sMessage = string.Empty;
    public string Message {
        get { return m_sMessage; }
    }

    /// <summary>
    /// Exposed as LoadProject. While true, the load list replaces the main window, and IsDialogMode
    /// reports true.
    /// </summary>
    private bool m_bProjectList = false;
    public bool LoadProject {
        get { return m_bProjectList; }
        set { m_bProjectList = value; }
    }

    private bool m_bSavingProject = false;
    public bool SaveProject {
        get { return m_bSavingProject; }
        set { m_bSavingProject = value; }
    }

    private bool m_bDeletingProject = false;
    public bool DeleteProject {
        get { return m_bDeletingProject; }
        set { m_bDeletingProject = value; }
    }

    private bool m_bOverwriteDialog = false;
    public bool OverwriteDialog {
        get { return m_bOverwriteDialog; }
        set { m_bOverwriteDialog = value; }
    }

    private bool m_bMyProjectsOnly = false;
    public bool MyProjectsOnly {
        get { return m_bMyProjectsOnly; }
        set { m_bMyProjectsOnly = value; }
    }

    /// <summary>
    /// OnlineProjectData entries. Filled by OnProjectListReceived and emptied at the start of each
    /// fetch. Save and Delete edit it locally before the server answers.
    /// </summary>
    System.Collections.ArrayList m_Projects = new System.Collections.ArrayList();
    Vector2 m_vScrollVector = Vector2.zero;
    Vector3 m_vMousePos = Vector3.zero;

    public string m_sAutoLoadProjectUser = "NOT_SET";
    public string m_sAutoLoadProjectName = "NOT_SET";

    #region Password Resetting

    /// <summary>
    /// Only changes the flag. No code in this class reads it to draw anything.
    /// </summary>
    private bool m_bPasswordResetMode = false;
    public bool ResetPassword {
        get { return m_bPasswordResetMode; }
        set { m_bPasswordResetMode = value; }
    }

    /// <summary>
    /// Eight characters once SendSecurityKey runs: four letters from ms_sSecLetters, then four
    /// digits. Emptied when a matching key is entered or when ClearSecurityKey runs.
    /// </summary>
    private string m_sSecurityKey = string.Empty;

    private string m_sMailerBaseURL = "http://www.projects-server.example/edit/send_email.php";

    /// <summary>
    /// Twenty entries, so SecureRandomIndex(20) returns an index from 0 to 19.
    /// </summary>
    private static string[] ms_sSecLetters = new string[] {
        "A", "B", "C", "E", "F", "G", "H", "K", "L", "M",
        "P", "R", "S", "T", "U", "V", "W", "X", "Y", "Z"
    };

    /// <summary>
    /// One generator shared by all instances and all SecureRandomIndex calls.
    /// </summary>
    private static readonly RNGCryptoServiceProvider ms_Rng = new RNGCryptoServiceProvider();
    #endregion

    public int ProjectsCount {
        get { return m_Projects.Count; }
    }

    /// <summary>
    /// Casts the stored entry. An index outside 0..ProjectsCount-1 makes the ArrayList indexer
    /// throw.
    /// </summary>
    public OnlineProjectData GetProject (int nr) {
        return (OnlineProjectData)m_Projects[nr];
    }

    /// <summary>
    /// The public-projects popup is positioned from the bottom of the screen: its top is
    /// Screen.height - m_iPopUpY.
    /// </summary>
    public int m_iPopUpX = 185;
    public int m_iPopUpY = 132;
    public int m_iPopUpWidth = 395;
    public int m_iPopUpHeight = 82;

    CommonGUI m_CGUI;

    public GUIStyle m_GS;
    public GUIStyle m_GS_Button;
    public GUIStyle m_GS_ButtonCentered;
    public GUIStyle m_GS_Toggle;
    public GUIStyle m_GS_Bkg;
    public GUIStyle m_GS_Texts;

    public Color m_ColorDefault;
    public Color m_ColorHighlight;

    public Texture2D m_TexTextField;
    public Texture2D m_ToggleOn;
    public Texture2D m_ToggleOff;

    /// <summary>
    /// Available is set by CheckForPublicProjects. WasClosed is set when the user dismisses the
    /// popup and blocks any further checks until Close resets it.
    /// </summary>
    bool m_bPublicProjectsAvailable = false;
    bool m_bPublicProjectsInfoWasClosed = false;

    /// <summary>
    /// Armed to 0.7 seconds when a project list arrives while the load list is hidden. Update
    /// counts it down and runs CheckForPublicProjects once.
    /// </summary>
    float m_fAutoCheckTimer = 0.0f;

    /// <summary>
    /// Any of these substrings in the project name makes VerifyProjectName fail.
    /// </summary>
    private string[] m_sBadChars = new string[] { "<", ">", "&", "\"", "'", "%", "$" };

    #endregion

    #region Unity Methods

    /// <summary>
    /// Registers the singleton early, so other scripts' Start methods can already reach it through
    /// Get.
    /// </summary>
    void Awake() {
        ms_Instance = this;
    }

    // Use this for initialization
    void Start() {
        // Start runs after every Awake, which gives the main controller time to exist before it is
        // read here.
        m_CGUI = CommonGUI.GetInstance();

        if ( MainControllerBehaviour.Get.UseSecureConnection ) {
            // Both endpoints are rewritten once, before any coroutine uses them.
            m_sUserBaseURL = m_sUserBaseURL.Replace( "http", "https" );
            m_sMailerBaseURL = m_sMailerBaseURL.Replace( "http", "https" );
        }
    }

    void OnDestroy() {
        if (ms_Instance == this) {
            ms_Instance = null;
        }
    }

    #region Collapse/Expand
    public float m_fOffX = 0.0f;
    public float m_fOffY = 0.0f;
    /// <summary>
    /// Draws every panel of this component. It uses GUI calls and Event.current, so the caller must
    /// invoke it during a GUI event. Windows are drawn in a fixed order: expand button, main
    /// window, save window, load list, error box, public-projects popup. Later ones draw over
    /// earlier ones.
    /// </summary>
    public void OnGUINow() {
        // While the flat or garden editor shows its own UI, nothing here is drawn and no button
        // can react.
        if ( FlatEditor.GetInstance() != null && FlatEditor.GetInstance().IsAnyUI() ) {
            return;
        }

		if ( GardenEditor.GetInstance() != null && GardenEditor.GetInstance().IsAnyUI() ) {
			return;
		}

        // The expand button is hidden while the save or load dialog is open.
        if ( m_bCollapsed && IsDialogMode() == false ) {
            int sx = 5;
            int sy = 270;

            Rect r1 = new Rect( sx, sy, 160, 32 );
            if ( m_CGUI.Button( r1, Texts.Get( "OnlineExpand" ) ) ) {
                m_bCollapsed = false;
            }
            // Each drawn box reports a hovering mouse to the main controller, so clicks on the
            // panel can be kept from reaching the scene.
            if ( r1.Contains( Event.current.mousePosition ) ) {
                MainControllerBehaviour.Get.MouseIsOnGui();
            }
        }
        #endregion

        // Input uses a bottom-left origin and GUI uses top-left. With Screen.height 800 and mouse
        // y 100, m_vMousePos.y becomes 700. ToggleButton needs this value for its hover tint.
        m_vMousePos = Input.mousePosition;
        m_vMousePos.y = Screen.height - m_vMousePos.y;

        #region Main Window
        // The main window stays hidden while the load list is open, even when it is expanded.
        if ( m_bProjectList == false && m_bCollapsed == false ) {
            if ( m_bLoggedIn ) {
                OnGUI_LoggedIn();
            } else {
                OnGUI_Login();
            }
        }
        #endregion

        #region Save Window
        // An open error box hides the save dialog until the box is closed; the dialog state itself
        // is kept.
        if ( m_bSavingProject && !m_bError ) {
            OnGUI_SaveProject();
        }
        #endregion

        #region Load Window
        float x = 5;
        float y = 100;

        if ( m_bProjectList ) {
            // The box height follows the screen. At a height of 800 it is 523 pixels, and the
            // scroll view below it is 502.
            Rect r1 = new Rect( x, y, m_fWidthList + 5, Screen.height - 277 );
            GUI.Label( r1, string.Empty, m_GS_Bkg );
            if ( r1.Contains( Event.current.mousePosition ) ) {
                MainControllerBehaviour.Get.MouseIsOnGui();
            }
            m_GS.normal.background = null;

            y += 10;

            if ( m_Projects.Count > 0 ) {

                // The content height counts every project at 26 pixels, so 10 projects give 260,
                // including rows hidden by the filter.
                m_vScrollVector = GUI.BeginScrollView( new Rect( x, y, m_fWidthList, Screen.height - 298 ),
                    m_vScrollVector, new Rect( x, y, m_fWidthList - 20, m_Projects.Count * 26 ) );

                for ( int i = 0; i < m_Projects.Count; i++ ) {

                    // A row is drawn when the filter is off, or when it is on, the user is logged
                    // in and the project's user equals the login. Only drawn rows move y down.
                    OnlineProjectData opd = (OnlineProjectData)m_Projects[i];

                    // filtered by user?
                    if (( m_bMyProjectsOnly && m_bLoggedIn && opd.GetUser() == m_sLogin ) || m_bMyProjectsOnly == false ) { 

                        if ( GUI.Button( new Rect( x + 17, y, m_fWidthList - 10, 25 ), opd.GetName(), m_GS_Button ) ) {
                            // Closing the list and storing the name come first. A later save then
                            // offers the loaded name, and an overwrite prompt follows when the
                            // name is listed.
                            m_bProjectList = false;
                            m_sProjectName = opd.GetName();
                            
                            // The furnishings controller takes priority over the flat editor. The
                            // garden editor and the flat configuration get the same project string
                            // either way.
                            if ( FurnishingsController.Get != null ) {
                                FurnishingsController.Get.LoadFromBuffer( opd.GetProject() );
                            } else if ( FlatEditor.GetInstance() != null ) {
                                FlatEditor.GetInstance().LoadFromBuffer( opd.GetName(), opd.GetProject(), true, FlatDB.GetFlat( MainControllerBehaviour.Get.GetActiveFlatTypeSetNr(), MainControllerBehaviour.Get.GetActiveFlatTypeNr() ) );
                            }

                            GardenEditor.GetInstance().LoadFromBuffer( opd.GetProject() );

                            // Load flat typeSet & typeNr from project file
                            MainControllerBehaviour.Get.ApplyFlatConfiguration( opd.GetProject() );

                            // Decides whether the loaded project opens read-only for the current
                            // user.
                            RefreshViewModeFor( opd );
                        }

                        y += 26;
                    }
                }

                GUI.EndScrollView();

            } else {
                // Shown both when the server returned nothing and when a "my projects only" fetch
                // was skipped because the user is logged out.
                GUI.Label( new Rect( x + 31, y, m_fWidthList, 35 ), Texts.Get( "Err_NO_PROJECTS_SAVED" ), m_GS_Texts );
            }

            // buttony

            x += m_fWidthList + 10;
            // The control panel sits to the right of the list, at the list's top.
            y = 100;

            Rect r = new Rect( x, y, 215, 95 );

            GUI.Label( r, string.Empty, m_GS_Bkg );
            if ( r.Contains( Event.current.mousePosition ) ) {
                MainControllerBehaviour.Get.MouseIsOnGui();
            }

            x += 5;
            y += 6;

            // Each click flips the filter and fetches the list again. The fetch itself applies the
            // filter by sending the session id in place of "all".
            if ( ToggleButton( new Rect( x, y, 20, 20 ), m_ToggleOn, m_ToggleOff, m_bMyProjectsOnly ) ) {
                m_bMyProjectsOnly = m_bMyProjectsOnly ? false : true;
                StartCoroutine( GetProjectsFromServer() );
            }

            x += 40;
            y += 3;

            GUI.Label( new Rect( x, y, 200, 25 ), Texts.Get( "MyProjectsOnly" ), m_GS_Texts );

            // In this state GetProjectsFromServer stops before sending, so the list stays empty
            // and this hint explains why.
            if ( m_bMyProjectsOnly && !m_bLoggedIn ) {
                GUI.Label( new Rect( 200 + 115, 85 + 6, 300, 25 ), Texts.Get( "MustBeLoggedIn" ), m_GS_Texts );
            }

            x += 15;
            y += 52;

            if ( GUI.Button( new Rect( x, y, 120, 25 ), Texts.Get( "Close" ), m_GS_Button ) ) {
                m_bProjectList = false;
            }
        }
        #endregion

        #region Error
        // The box covers only the screen centre and does not block other windows from drawing.
        if ( m_bError ) {
            float w = 350;

            // Screen.width / 2 is integer division. With width 1280 and m_fWidth 0.12, x is 640 -
            // 0.06 - 50 = 589.94. With height 800, y is 350.
            x = Screen.width / 2 - m_fWidth * 0.5f - 50;
            y = Screen.height / 2 - 50;

            Rect r = new Rect( x, y, w, 97 );

            GUI.Label( r, string.Empty, m_GS_Bkg );
            if ( r.Contains( Event.current.mousePosition ) ) {
                MainControllerBehaviour.Get.MouseIsOnGui();
            }

            GUI.Label( new Rect( x + 10, y + 10, w - 20, 50 ), m_sMessage, m_GS_Texts );

            y += 60;
            // The Close button is placed from the screen centre rather than from x, so it moves
            // against the box if m_fWidth changes.
            if ( GUI.Button( new Rect( Screen.width / 2 + 18, y, 120, 25 ), Texts.Get( "Close" ), m_GS_Button ) ) {
                m_bError = false;
            }
        }
        #endregion

        #region Public Projects available

        // With Screen.height 800 and m_iPopUpY 132, the popup's top edge is at 668.
        if ( m_bPublicProjectsAvailable ) {
            Rect r = new Rect( m_iPopUpX, Screen.height - m_iPopUpY, m_iPopUpWidth, m_iPopUpHeight );

            GUI.Label( r, string.Empty, m_GS_Bkg );
            if ( r.Contains( Event.current.mousePosition ) ) {
                MainControllerBehaviour.Get.MouseIsOnGui();
            }

            GUI.Label( new Rect( m_iPopUpX + 10, Screen.height - m_iPopUpY + 10, m_iPopUpWidth - 20, 50 ), Texts.Get( "PublicProjectsAvailable" ), m_GS_Texts );

            // Opens the list with the filter off, so the public projects are visible. It also
            // marks the popup as closed, so the check never raises it again this session.
            if ( GUI.Button( new Rect( m_iPopUpX + 25, Screen.height - m_iPopUpY + 50, 120, 25 ), Texts.Get( "ShowList" ), m_GS_Button ) ) {
                ShowLoadProjectList( true );
                m_bMyProjectsOnly = false;

                m_bPublicProjectsAvailable = false;
                m_bPublicProjectsInfoWasClosed = true;
            }
            if ( GUI.Button( new Rect( m_iPopUpX + m_iPopUpWidth - 130, Screen.height - m_iPopUpY + 50, 120, 25 ), Texts.Get( "Close" ), m_GS_Button ) ) {
                m_bPublicProjectsAvailable = false;
                m_bPublicProjectsInfoWasClosed = true;
            }
        }

        #endregion

    }

    /// <summary>
    /// The timer goes to zero or below and stays there, so one arming gives exactly one check.
    /// </summary>
    void Update() {
        if ( m_fAutoCheckTimer > 0.0f ) {
            m_fAutoCheckTimer -= Time.deltaTime;
            if ( m_fAutoCheckTimer <= 0.0f ) {
                CheckForPublicProjects();
            }
        }
    }

    #endregion

    #region UI

    public float m_fOffX2 = 0.0f;
    public float m_fOffY2 = 0.0f;

    public float m_fH1 = 0.05f;
    public float m_fH2 = 0.05f;

    /// <summary>
    /// One screen with two forms. The registration fields and the login fields are separate
    /// members, so switching forms keeps what was typed in each.
    /// </summary>
    void OnGUI_Login() {
        float x = 10;
        float y = 310;

        m_CGUI.DrawBackground( new Rect( x - 5, y - 27, 177, 227 ) );

        if ( m_bRegistration ) {
            y -= 17;
            // m_GS is shared with the text fields and toggles. Its font size and background are
            // set again before each use, because other drawing code changes them.
            m_GS.fontSize = 14;
            GUI.Label( new Rect( x, y, m_fWidth, 25 ), Texts.Get( "Registration" ), m_GS_Texts );
            y += 25;

            GUI.Label( new Rect( x, y, m_fWidth, 25 ), Texts.Get( "EnterEmail" ), m_GS_Texts );
            y += 21;
            m_GS.normal.background = m_TexTextField;
            // Immediate-mode GUI returns the edited string each pass, so the member always holds
            // the current field text.
            m_sRegLogin = GUI.TextField( new Rect( x, y, m_fWidth - x, 25 ), m_sRegLogin, m_GS );

            y += 30;

            GUI.Label( new Rect( x, y, m_fWidth, 25 ), Texts.Get( "EnterPassword" ), m_GS_Texts );
            y += 21;
            m_GS.normal.background = m_TexTextField;
            m_sRegPassword = GUI.PasswordField( new Rect( x, y, m_fWidth - x, 25 ), m_sRegPassword, '*', m_GS );

            y += 30;

            // Every click starts another request; nothing blocks a second submit while one is
            // still running.
            if ( GUI.Button( new Rect( x, y, m_fWidth - 2.0f * x, 25 ), Texts.Get( "Submit" ), m_GS_ButtonCentered ) ) {
                StartCoroutine( SendRegistrationDataToServer() );
            }

            y += 28;

            if ( GUI.Button( new Rect( x, y, m_fWidth - 2.0f * x, 25 ), Texts.Get( "Close" ), m_GS_ButtonCentered ) ) {
                m_bRegistration = false;
            }

        } else {
            // The two offsets net to moving up 20 pixels, which lines this form up with the shared
            // background.
            m_GS.fontSize = 15;
            y -= 23;
            y += 3;

            GUI.Label( new Rect( x, y, m_fWidth, 25 ), Texts.Get( "Login" ), m_GS_Texts );
            y += 21;
            m_GS.normal.background = m_TexTextField;
            m_sLogin = GUI.TextField( new Rect( x, y, m_fWidth - x, 25 ), m_sLogin, m_GS );

            y += 30;

            GUI.Label( new Rect( x, y, m_fWidth, 25 ), Texts.Get( "Password" ), m_GS_Texts );
            y += 21;
            m_GS.normal.background = m_TexTextField;
            m_sPassword = GUI.PasswordField( new Rect( x, y, m_fWidth - x, 25 ), m_sPassword, '*', m_GS );

            y += 30;

            if ( ToggleButton( new Rect( x, y, 20, 20 ), m_ToggleOn, m_ToggleOff, m_bRememberMe ) ) {
                m_bRememberMe = !m_bRememberMe;
            }
            GUI.Label( new Rect( x + 27, y + 2, 200, 25 ), Texts.Get( "RememberMe" ), m_GS_Texts );

            y += 30;

            // The request uses m_sLogin and m_sPassword as they stand at the moment of the click.
            if ( GUI.Button( new Rect( x, y, m_fWidth - 2.0f * x, 25 ), Texts.Get( "LogInNow" ), m_GS_ButtonCentered ) ) {
                StartCoroutine( SendLoginDataToServer() );
            }

            y += 28;

            if ( GUI.Button( new Rect( x, y, m_fWidth - 2.0f * x, 25 ), Texts.Get( "RegisterNow" ), m_GS_ButtonCentered ) ) {
                m_bRegistration = true;
            }

            y += 28;

            if ( GUI.Button( new Rect( x, y, m_fWidth - 2.0f * x, 25 ), Texts.Get( "Close" ), m_GS_ButtonCentered ) ) {
                m_bCollapsed = true;
            }
        }
    }

    /// <summary>
    /// The background is always drawn, but the texts and buttons only appear when no dialog is
    /// open.
    /// </summary>
    void OnGUI_LoggedIn() {
        float x = 10;
        float y = 285;

        m_CGUI.DrawBackground( new Rect( x - 5, y - 5, 177, 114 ) );
        y += 5;

        m_GS.fontSize = 15;

        if ( IsDialogMode() == false ) {
            GUI.Label( new Rect( x + 5, y, m_fWidth, 25 ), Texts.Get( "LoggedInAs" ), m_GS_Texts );
            y += 20;
            GUI.Label( new Rect( x + 5, y, m_fWidth, 25 ), m_sLogin, m_GS_Texts );

            y += 30;
            // Clears the local login state only. The session id and the login text stay set. The
            // list is fetched again in its anonymous form.
            if ( GUI.Button( new Rect( x - 35, y - 10, m_fWidth - 2.0f * x, 23 ), Texts.Get( "LogOut" ), m_GS_ButtonCentered ) ) {
                m_bLoggedIn = false;
                m_bRegistration = false;
                m_bError = false;

                StartCoroutine( GetProjectsFromServer() ); // accept anonymous
            }

            y += 30;
            if ( GUI.Button( new Rect( x - 35, y - 10, m_fWidth - 2.0f * x, 23 ), Texts.Get( "Close" ), m_GS_ButtonCentered ) ) {
                m_bCollapsed = true;
            }
        }
    }

    /// <summary>
    /// Draws either the overwrite confirmation or the name-and-mode form. Below both, it lists the
    /// user's own projects so a name can be picked.
    /// </summary>
    void OnGUI_SaveProject() {
        float x = m_fWidthList + 10;
        float y = 100;

        if ( m_bOverwriteDialog ) {

            Rect r = new Rect( x, y, m_fWidthList + 20, 125 );

            GUI.Label( r, string.Empty, m_GS_Bkg );
            if ( r.Contains( Event.current.mousePosition ) ) {
                MainControllerBehaviour.Get.MouseIsOnGui();
            }

            x += 10;
            y += 10;

            GUI.Label( new Rect( x, y, m_fWidthList, 100 ), Texts.Get( "OverwriteWarning1" ), m_GS_Texts );

            y += 24;
            GUI.Label( new Rect( x, y, m_fWidthList, 100 ), m_sProjectName, m_GS_Texts );

            y += 24;
            GUI.Label( new Rect( x, y, m_fWidthList, 100 ), Texts.Get( "OverwriteWarning2" ), m_GS_Texts );

            y += 39;
            if ( GUI.Button( new Rect( x + 28, y, m_fWidth - 95, 25 ), Texts.Get( "SaveNow" ), m_GS_Button ) ) {
                // The name is checked again here, because it may have been picked from the list or
                // typed before the prompt opened.
                if ( VerifyProjectName() ) {
                    Save( m_sProjectName, m_iProjectMode, true );
                    m_bSavingProject = false;
                    m_bOverwriteDialog = false;
                } else {
                    OnError( MessageType.BAD_CHARS_IN_PROJECT_NAME );
                }
            }
            if ( GUI.Button( new Rect( x + 176, y, m_fWidth - 95, 25 ), Texts.Get( "Cancel" ), m_GS_Button ) ) {
                m_bOverwriteDialog = false;
            }

        } else {
            Rect r = new Rect( x, y, m_fWidthList + 20, 200 );

            GUI.Label( r, string.Empty, m_GS_Bkg );
            if ( r.Contains( Event.current.mousePosition ) ) {
                MainControllerBehaviour.Get.MouseIsOnGui();
            }

            x += 10;
            y += 10;

            GUI.Label( new Rect( x, y, m_fWidthList, 25 ), Texts.Get( "EnterProjectName" ), m_GS_Texts );
            y += 25;
            m_GS.normal.background = m_TexTextField;
            m_sProjectName = GUI.TextField( new Rect( x, y, m_fWidthList, 25 ), m_sProjectName, m_GS );

            y += 32;
            GUI.Label( new Rect( x, y, m_fWidthList, 25 ), Texts.Get( "ProjectType" ), m_GS_Texts );
            y += 20;
            // The three toggles behave as radio buttons: each one only sets the mode, and the
            // matching toggle shows its "on" texture.
            if ( ToggleButton( new Rect( x, y, 20, 20 ), m_ToggleOn, m_ToggleOff, m_iProjectMode == OnlineProjectData.Mode.Private ) ) {
                m_iProjectMode = OnlineProjectData.Mode.Private;
            }
            GUI.Label( new Rect( x + 30, y + 3, m_fWidthList, 25 ), Texts.Get( "ProjectPrivate" ), m_GS_Texts );

            y += 25;
            if ( ToggleButton( new Rect( x, y, 20, 20 ), m_ToggleOn, m_ToggleOff, m_iProjectMode == OnlineProjectData.Mode.Public ) ) {
                m_iProjectMode = OnlineProjectData.Mode.Public;
            }
            GUI.Label( new Rect( x + 30, y + 3, m_fWidthList, 25 ), Texts.Get( "ProjectPublic" ), m_GS_Texts );

            y += 25;
            if ( ToggleButton( new Rect( x, y, 20, 20 ), m_ToggleOn, m_ToggleOff, m_iProjectMode == OnlineProjectData.Mode.PublicEditable ) ) {
                m_iProjectMode = OnlineProjectData.Mode.PublicEditable;
            }
            GUI.Label( new Rect( x + 30, y + 3, m_fWidthList, 25 ), Texts.Get( "ProjectPublicEditable" ), m_GS_Texts );

            y += 32;
            // Checks run in this order: an empty name gives BAD_PROJECT_NAME; a listed name opens
            // the overwrite prompt; bad characters give an error; otherwise a new project is
            // saved. For example, typing "kitchen" when "Kitchen" is listed opens the prompt,
            // because the lookup ignores case.
            if ( GUI.Button( new Rect( x + 28, y, m_fWidth - 95, 25 ), Texts.Get( "SaveNow" ), m_GS_Button ) ) {
                if ( m_sProjectName.Length > 0 ) {
                    if ( IsProjectNameListed( m_sProjectName ) ) {
                        m_bOverwriteDialog = true;
                    } else if ( VerifyProjectName() ) {
                        Save( m_sProjectName, m_iProjectMode, false );
                        m_bSavingProject = false;
                        m_bOverwriteDialog = false;
                    } else {
                        OnError( MessageType.BAD_CHARS_IN_PROJECT_NAME );
                    }
                } else {
                    OnError( MessageType.BAD_PROJECT_NAME );
                }
            }
            if ( GUI.Button( new Rect( x + 176, y, m_fWidth - 95, 25 ), Texts.Get( "Cancel" ), m_GS_Button ) ) {
                m_bSavingProject = false;
                m_bOverwriteDialog = false;
            }

        }

        // projects list - load-like

        x = 5;
        y = 100;

        Rect r1 = new Rect( x, y, m_fWidthList, Screen.height - 277 );
        GUI.Label( r1, string.Empty, m_GS_Bkg );
        if ( r1.Contains( Event.current.mousePosition ) ) {
            MainControllerBehaviour.Get.MouseIsOnGui();
        }
        m_GS.normal.background = null;

        y += 5;

        if ( m_Projects.Count > 0 ) {

            m_vScrollVector = GUI.BeginScrollView( new Rect( x, y, m_fWidthList, Screen.height - 298 ),
                m_vScrollVector, new Rect( x, y, m_fWidthList - 20, m_Projects.Count * 26 ) );

            for ( int i = 0; i < m_Projects.Count; i++ ) {

                OnlineProjectData opd = (OnlineProjectData)m_Projects[i];

                // Only projects whose user equals the current login appear. Clicking one copies
                // its name into the field, which leads to the overwrite prompt on save.
                if ( opd.GetUser() == m_sLogin ) {
                    if ( GUI.Button( new Rect( x + 17, y, m_fWidthList - 10, 25 ), opd.GetName(), m_GS_Button ) ) {
                        m_sProjectName = opd.GetName();
                    }
                    y += 26;
                }
            }

            GUI.EndScrollView();

        } else {
            GUI.Label( new Rect( x + 31, y, m_fWidthList, 35 ), Texts.Get( "Err_NO_PROJECTS_SAVED" ), m_GS_Texts );
        }
    }

    #endregion

    #region Login / Registration

    /// <summary>
    /// Re-enables the component, so Update runs again after Close. Restores the last login. A
    /// stored password other than the "NONE" marker turns Remember Me on and logs in automatically.
    /// </summary>
    public void Initialize() {
        enabled = true;

        if ( PlayerPrefs.HasKey( "PreviousLogin" ) ) {
            Login = PlayerPrefs.GetString( "PreviousLogin" );
        }

        if ( PlayerPrefs.HasKey( "PreviousPass" ) ) {
            string p = PlayerPrefs.GetString( "PreviousPass" );

            if ( p != "NONE" ) {
                m_bRememberMe = true;
                m_sPassword = p;
                StartCoroutine( SendLoginDataToServer() );
            }
        }
    }

    /// <summary>
    /// Posts "reg" with the registration fields. On success it only copies them into the login
    /// fields; the user still has to log in.
    /// </summary>
    public IEnumerator SendRegistrationDataToServer() {
        WWW stream = null;
        bool isStreamOk = true;
        WWWForm form = new WWWForm();

        form.AddField( "prm", "reg" );
        form.AddField( "email", m_sRegLogin );
        form.AddField( "pass", m_sRegPassword );

        // If the WWW constructor throws, the coroutine logs and ends without yielding.
        try {
            stream = new WWW( m_sUserBaseURL, form );
        } catch {
            isStreamOk = false;
        }

        if ( isStreamOk ) {
            // Yielding the WWW suspends the coroutine until the request finishes.
            yield return stream;

            if ( stream.error != null ) {
                Debug.Log( stream.error );
            } else {
                Debug.Log( stream.text );

                // Only these exact replies are recognised. Any other text is just logged, so the
                // user sees no error box.
                if ( stream.text == "OK_USER_REGISTERED" ) {
                    m_bRegistration = false;
                    m_bError = false;
                    m_sLogin = m_sRegLogin;
                    m_sPassword = m_sRegPassword;
                } else if ( stream.text == "ERR_USER_EXIST" ) {
                    Debug.Log( "ERROR: jest juz taki uzytkownik" );
                    OnError( MessageType.ERR_USER_EXIST );
                } else if ( stream.text == "ERR_INVALID_EMAIL" ) {
                    Debug.Log( "E0RROR: zly format emaila" );
                    OnError( MessageType.ERR_INVALID_EMAIL );
                } else if ( stream.text == "ERR_PASS_TOO_SHORT" ) {
                    Debug.Log( "E0RROR: haslo za krotkie" );
                    OnError( MessageType.ERR_PASS_TOO_SHORT );
                } else {
                    Debug.Log( "ERROR: no reply from url: " + m_sUserBaseURL );
                }
            }
        } else {
            Debug.Log( "ERROR: can't open url: " + m_sUserBaseURL );
        }
    }

    /// <summary>
    /// Posts "log". A reply containing "OK" anywhere counts as success; only the exact
    /// "ERR_INVALID_LOGIN" shows an error.
    /// </summary>
    public IEnumerator SendLoginDataToServer() {
        WWW stream = null;
        bool isStreamOk = true;
        WWWForm form = new WWWForm();

        form.AddField( "prm", "log" );
        form.AddField( "email", m_sLogin );
        form.AddField( "pass", m_sPassword );

        try {
            stream = new WWW( m_sUserBaseURL, form );
        } catch {
            isStreamOk = false;
        }

        if ( isStreamOk ) {
            yield return stream;

            if ( stream.error != null ) {
                Debug.Log( stream.error );
            } else {
                if ( stream.text.Contains( "OK" ) ) {
                    m_bLoggedIn = true;
                    m_bError = false;

                    // For the reply "OK:abc123" the id becomes "abc123". Without a colon, IndexOf
                    // returns -1, the start index becomes 0 and the whole reply is stored.
                    m_sSessionID = stream.text.Substring( stream.text.IndexOf( ":" ) + 1 );

                    OnLoggedIn();

                } else if ( stream.text == "ERR_INVALID_LOGIN" ) {
                    Debug.Log( "ERROR: niepoprawny login" );
                    OnError( MessageType.ERR_INVALID_LOGIN );
                } else {
                    Debug.Log( "ERROR: no reply from url: " + m_sUserBaseURL );
                }
            }
        } else {
            Debug.Log( "ERROR: can't open url: " + m_sUserBaseURL );
        }
    }


    /// <summary>
    /// Public entry point, because GetProjectsFromServer is a private coroutine.
    /// </summary>
    public void StartGettingProjects() {
        StartCoroutine( GetProjectsFromServer() );
    }

    /// <summary>
    /// The list and the current project name are cleared before anything else. A fetch that stops
    /// early, or one whose request fails, therefore leaves both empty.
    /// </summary>
    private IEnumerator GetProjectsFromServer() {
        m_Projects.Clear();
        m_sProjectName = string.Empty;

        WWW stream = null;
        bool isStreamOk = true;
        WWWForm form = new WWWForm();

        form.AddField( "prm", "get" );

        // Logged out with the filter on: no request is sent at all.
        if ( m_bMyProjectsOnly ) {
            if ( m_bLoggedIn == false ) {
                yield break;
            }
            form.AddField( "sid", m_sSessionID );
            form.AddField( "group_name", MainControllerBehaviour.Get.ProjectID );
        } else {
            // The "all" marker in place of a session id asks for the unfiltered list of this
            // group.
            form.AddField( "sid", "all" );
            form.AddField( "group_name", MainControllerBehaviour.Get.ProjectID );
        }

        Debug.Log( "Searching for projects: " + MainControllerBehaviour.Get.ProjectID );

        try {
            stream = new WWW( m_sUserBaseURL, form );
        } catch {
            isStreamOk = false;
        }

        if ( isStreamOk ) {
            yield return stream;

            if ( stream.error != null ) {
                Debug.Log( stream.error );
            } else {
                OnProjectListReceived( stream.text );
            }
        } else {
            Debug.Log( "ERROR: can't open url: " + m_sUserBaseURL );
        }
    }

    /// <summary>
    /// The text is looked up at once, so the shown message follows the current Texts language.
    /// </summary>
    public void OnError( MessageType msg ) {
        m_bError = true;
        m_sMessage = Texts.Get( "Err_" + msg.ToString() );
    }

    public void OnComment( MessageType msg ) {
        m_bComment = true;
        m_sMessage = Texts.Get( "Msg_" + msg.ToString() );
    }

    /// <summary>
    /// Called after a successful login or password reset. Fetches the list and stores the login.
    /// With Remember Me off, "NONE" is written over any stored password, so Initialize will not log
    /// in again.
    /// </summary>
    private void OnLoggedIn() {

        StartCoroutine( GetProjectsFromServer() );

        PlayerPrefs.SetString( "PreviousLogin", m_sLogin );

        if ( m_bRememberMe ) {
            PlayerPrefs.SetString( "PreviousPass", m_sPassword );
        } else {
            PlayerPrefs.SetString( "PreviousPass", "NONE" );
        }
    }

    /// <summary>
    /// Expects a document whose last top-level node holds one child per project. Each child's
    /// config_name attribute becomes the name and its inner text becomes the project string. Every
    /// child must carry that attribute.
    /// </summary>
    private void OnProjectListReceived( string xml ) {
        Debug.Log( "OnProjectListReceived" );

        m_Projects.Clear();
        XmlNode xmlNode;
        XmlDocument doc = new XmlDocument();
        // With no resolver, the parser fetches no external DTDs or entities while loading the
        // reply.
        doc.XmlResolver = null;

        doc.LoadXml( xml );

        xmlNode = doc.LastChild;

        if ( xmlNode != null && xmlNode.ChildNodes.Count > 0 ) {
            string n;
            string p;

            for ( int i = 0; i < xmlNode.ChildNodes.Count; i++ ) {
                n = xmlNode.ChildNodes[ i ].Attributes[ "config_name" ].Value;
                p = xmlNode.ChildNodes[ i ].InnerText;
                OnlineProjectData opd = new OnlineProjectData( n, p );

                // A private project is kept only if the logged-in user owns it. Public and
                // public-editable projects are always kept.
                if ( opd.IsPrivate() == false || ( m_bLoggedIn && opd.GetUser() == m_sLogin ) ) {
                    m_Projects.Add( opd );
                }
            }
        } else {
            Debug.Log( "No projects for this house were made." );
        }

        // When the list is already on screen the popup would add nothing, so the timer is only
        // armed when the list is hidden.
        if ( !m_bProjectList ) {
            m_fAutoCheckTimer = 0.7f;
        }
    }

    /// <summary>
    /// Raises the popup when at least one non-private project is listed. The first match ends the
    /// scan.
    /// </summary>
    private void CheckForPublicProjects() {
        if ( m_bPublicProjectsInfoWasClosed ) { // this is done only once per session
            return;
        }

        for ( int i = 0; i < m_Projects.Count; i++ ) {
            OnlineProjectData opd = (OnlineProjectData)m_Projects[ i ];
            if ( !opd.IsPrivate() ) {
                m_bPublicProjectsAvailable = true;
                return;
            }
        }
        
    }

    /// <summary>
    /// Public overload that saves with the current name and mode fields.
    /// </summary>
    public void Save( bool bOverwrite ) {
        Save( m_sProjectName, m_iProjectMode, bOverwrite );
    }

    /// <summary>
    /// Builds the project string: the quoted mode, "User" and the quoted login, then one section
    /// per present editor, each opened with " )Name " and closed with " (Name ". With mode Public,
    /// login "demo" and only the main controller present, the result is "\"Public\" User \"demo\"
    /// )MCB &lt;config&gt; (MCB ". The area gizmo data is appended without markers.
    /// </summary>
    private void Save( string sProjectName, OnlineProjectData.Mode mode, bool bOverwrite ) {

        string groupName = MainControllerBehaviour.Get.ProjectID;
        string strProject = "\"" + mode + "\" User \"" + m_sLogin + "\"";

        if ( FurnishingsController.Get != null || FlatEditor.GetInstance() != null ) {
            // Furnishings and flat-editor data share one section, furnishings first.
            strProject += " )Furnishings ";
            if ( FurnishingsController.Get != null ) {
                strProject += FurnishingsController.Get.GetSaveData();
            }
            if ( FlatEditor.GetInstance() != null ) {
                strProject += FlatEditor.GetInstance().GetProjectString();
            }
            strProject += " (Furnishings ";
        }

        if ( GardenEditor.GetInstance() != null ) {
            strProject += " )GardenEditor " + GardenEditor.GetInstance().GetProjectString() + " (GardenEditor ";
        }

        if ( MainControllerBehaviour.Get != null ) {
            strProject += " )MCB " + MainControllerBehaviour.Get.GetFlatConfiguration() + " (MCB ";
        }

        if ( AreaGizmo.Get != null ) {
            strProject += AreaGizmo.Get.GetProjectString();
        }

        Debug.Log( strProject );

        // The local entry is built from the same string that is sent, so the list matches the
        // upload before the server answers.
        OnlineProjectData opd = new OnlineProjectData( sProjectName, strProject );

        // Overwrite replaces the first entry whose name equals exactly; without a match the list
        // is left unchanged. A new save is appended.
        if ( bOverwrite ) {
            for ( int i = 0; i < m_Projects.Count; i++ ) {
                OnlineProjectData tmp = (OnlineProjectData)m_Projects[ i ];
                if ( tmp.GetName() == sProjectName ) {
                    m_Projects[i] = opd;
                    break;
                }
            }
        } else {
            m_Projects.Add( opd );
        }

        StartCoroutine( SendProjectDataToServer( groupName, sProjectName, strProject, bOverwrite ) );
    }

    /// <summary>
    /// "upd" and "add" send the same fields. Replies are only logged, so a server-side failure does
    /// not roll back the local list change.
    /// </summary>
    private IEnumerator SendProjectDataToServer( string groupName, string sProjectName, string strProject, bool bOverwrite ) {
        WWW stream = null;
        bool isStreamOk = true;
        WWWForm form = new WWWForm();

        if ( bOverwrite ) {
            form.AddField( "prm", "upd" );
        } else {
            form.AddField( "prm", "add" );
        }
        form.AddField( "sid", m_sSessionID );
        form.AddField( "group_name", groupName );
        form.AddField( "config_name", sProjectName );
        form.AddField( "user_data", strProject );

        try {
            stream = new WWW( m_sUserBaseURL, form );
        } catch {
            isStreamOk = false;
        }

        if ( isStreamOk ) {
            yield return stream;

            if ( stream.error != null ) {
                Debug.Log( stream.error );
            } else {
                Debug.Log( stream.text );

                if ( stream.text == "OK" ) {
                    Debug.Log( "Project was saved" );
                } else if ( stream.text == "ERR_INVALID_GROUP_NAME " ) {
                    Debug.Log( "ERROR: ERR_INVALID_GROUP_NAME" );
                } else if ( stream.text == "ERR_INVALID_CONFIG_NAME  " ) {
                    Debug.Log( "ERROR: ERR_INVALID_CONFIG_NAME " );
                } else {
                    Debug.Log( "ERROR: no reply from url: " + m_sUserBaseURL );
                }
            }
        } else {
            Debug.Log( "ERROR: can't open url: " + m_sUserBaseURL );
        }
    }

    /// <summary>
    /// Removes the first local entry with the current name, then starts the server request.
    /// </summary>
    public void Delete() {
        string groupName = MainControllerBehaviour.Get.ProjectID;

        for ( int i = 0; i < m_Projects.Count; i++ ) {
            OnlineProjectData tmp = (OnlineProjectData)m_Projects[ i ];
            if ( tmp.GetName() == m_sProjectName ) {
                m_Projects.RemoveAt( i );
                break;
            }
        }

        // The name is passed as an argument before the field is reset, so the coroutine still uses
        // the name that was selected.
        StartCoroutine( DeleteProjectOnServer( groupName, m_sProjectName ) );
        m_bDeletingProject = false;
        m_sProjectName = string.Empty;
    }

    private IEnumerator DeleteProjectOnServer( string groupName, string sProjectName ) {
        WWW stream = null;
        bool isStreamOk = true;
        WWWForm form = new WWWForm();

        Debug.Log( "Attempting to delete '" + groupName + "' '" + sProjectName + "'" );

        form.AddField( "prm", "del" );
        form.AddField( "sid", m_sSessionID );
        form.AddField( "group_name", groupName );
        form.AddField( "config_name", sProjectName );

        try {
            stream = new WWW( m_sUserBaseURL, form );
        } catch {
            isStreamOk = false;
        }

        if ( isStreamOk ) {
            yield return stream;

            if ( stream.error != null ) {
                Debug.Log( stream.error );
            } else {
                if ( stream.text == "OK" ) {
                    Debug.Log( "Project was deleted" );
                } else if ( stream.text == "ERR_INVALID_GROUP_NAME " ) {
                    Debug.LogError( "ERROR: ERR_INVALID_GROUP_NAME" );
                } else if ( stream.text == "ERR_INVALID_CONFIG_NAME  " ) {
                    Debug.LogError( "ERROR: ERR_INVALID_CONFIG_NAME " );
                } else {
                    Debug.LogError( "ERROR: no reply from url: " + m_sUserBaseURL );
                }
            }
        } else {
            Debug.Log( "ERROR: can't open url: " + m_sUserBaseURL );
        }
    }

    /// <summary>
    /// Checks the m_sProjectName field, not a parameter. "A&amp;B" fails because it contains
    /// "&amp;". An empty name passes here; the save dialog rejects it separately.
    /// </summary>
    public bool VerifyProjectName() {
        for ( int i = 0; i < m_sBadChars.Length; i++ ) {
            if ( m_sProjectName.Contains( m_sBadChars[ i ] ) ) {
                return false;
            }
        }

        return true;
    }

    public void Clear() {
        m_Projects.Clear();
    }

    /// <summary>
    /// Disabling the component stops Update. Resetting the closed flag lets the public-projects
    /// popup appear again after the next Initialize.
    /// </summary>
    public void Close() {
        Clear();
        m_bPublicProjectsInfoWasClosed = false;
        enabled = false;
    }

    #endregion

    #region Reset Password

    /// <summary>
    /// Each call replaces the previous key, so only the last mailed key matches. A result looks
    /// like "KMPR0427": four letters, then four digits.
    /// </summary>
    public void SendSecurityKey() {
        m_sSecurityKey = string.Empty;

        for ( int i = 0; i < 4; i++ ) {
            m_sSecurityKey += ms_sSecLetters[ SecureRandomIndex( ms_sSecLetters.Length ) ];
        }

        for ( int i = 0; i < 4; i++ ) {
            // An empty string is prepended so that the int is turned into text before the
            // concatenation.
            m_sSecurityKey += "" + SecureRandomIndex( 10 );
        }

        Debug.Log( "SecKey generated" );
        StartCoroutine( SendSecurityKeyEmail( m_sLogin, m_sSecurityKey ) );

    }

    /// <summary>
    /// Turns four random bytes into an unsigned int and takes it modulo max, which gives 0..max-1.
    /// A max of 0 would throw DivideByZeroException. Callers pass 20 or 10.
    /// </summary>
    private static int SecureRandomIndex( int max ) {
        byte[] buffer = new byte[ 4 ];
        ms_Rng.GetBytes( buffer );
        return (int)( System.BitConverter.ToUInt32( buffer, 0 ) % (uint)max );
    }

    /// <summary>
    /// Sends to the mailer endpoint, not the user endpoint. Only the exact reply "Message sent!"
    /// counts as success, and the result is only logged.
    /// </summary>
    private IEnumerator SendSecurityKeyEmail( string sMail, string sSecKey ) {
        WWW stream = null;
        bool isStreamOk = true;
        WWWForm form = new WWWForm();

        Debug.Log( "Sending sec key to " + m_sLogin + " via " + m_sMailerBaseURL );

        form.AddField( "mail", sMail );
        form.AddField( "sec_key", sSecKey );

        try {
            stream = new WWW( m_sMailerBaseURL, form );
        } catch {
            isStreamOk = false;
        }

        if ( isStreamOk ) {
            yield return stream;

            if ( stream.error != null ) {
                Debug.Log( stream.error );
            } else {
                if ( stream.text == "Message sent!" ) {
                    Debug.Log( "Sec mail sent" );
                } else {
                    Debug.Log( "ERROR: bad reply from url: " + m_sMailerBaseURL + "\n" + stream.text );
                }
            }
        } else {
            Debug.Log( "ERROR: can't open url: " + m_sMailerBaseURL );
        }
    }

    /// <summary>
    /// A matching key is emptied before the request starts, so each mailed key can be used only
    /// once. A wrong key shows BAD_SECURITY_KEY and leaves the stored key valid.
    /// </summary>
    public bool SetNewUserPassword( string key ) {
        if ( key == m_sSecurityKey ) {
            m_sSecurityKey = string.Empty;
            StartCoroutine( SetNewUserPasswordOnServer() );
            return true;
        } else {
            OnError( MessageType.BAD_SECURITY_KEY );
        }

        return false;
    }

    public void ClearSecurityKey() {
        m_sSecurityKey = string.Empty;
    }

    /// <summary>
    /// Sends m_sPassword as the new password, so the Password property must be set before the key
    /// is checked. On "OK" it shows a comment and runs OnLoggedIn, but it does not set the
    /// logged-in flag.
    /// </summary>
    private IEnumerator SetNewUserPasswordOnServer() {
        WWW stream = null;
        bool isStreamOk = true;
        WWWForm form = new WWWForm();

        Debug.Log( "Setting new password" );

        form.AddField( "prm", "reset_pass" );
        form.AddField( "email", m_sLogin );
        form.AddField( "new_pass", m_sPassword );

        try {
            stream = new WWW( m_sUserBaseURL, form );
        } catch {
            isStreamOk = false;
        }

        if ( isStreamOk ) {
            yield return stream;

            if ( stream.error != null ) {
                Debug.Log( stream.error );
            } else {
                if ( stream.text == "OK" ) {
                    Debug.Log( "Password changed" );
                    OnComment( MessageType.PASSWORD_CHANGED );
                    OnLoggedIn();
                } else {
                    Debug.Log( "ERROR: bad reply from url: " + m_sUserBaseURL );
                }
            }
        } else {
            Debug.Log( "ERROR: can't open url: " + m_sUserBaseURL );
        }
    }

    #endregion

    #region Functional

    public void ShowLoadProjectList( bool s ) {
        m_bProjectList = s;
    }

    /// <summary>
    /// Opening the save dialog requires a login and otherwise shows NOT_LOGGED_IN. Closing it
    /// always works.
    /// </summary>
    public void ShowSaveProjectDialog( bool s ) {
        if ( s ) {
            if ( m_bLoggedIn ) {
                m_bSavingProject = true;
            } else {
                OnError( MessageType.NOT_LOGGED_IN );
            }
        } else {
            m_bSavingProject = false;
        }
    }

    /// <summary>
    /// Used to hide the expand button and the logged-in controls while either dialog is open.
    /// </summary>
    public bool IsDialogMode() {
        return m_bSavingProject || m_bProjectList;
    }

    public bool IsLoggedIn() {
        return m_bLoggedIn;
    }

    public bool IsProjectNameListed() {
        return IsProjectNameListed( m_sProjectName );
    }

    /// <summary>
    /// Uses a case-insensitive comparison under the current culture, so "Kitchen" and "kitchen"
    /// count as the same name.
    /// </summary>
    private bool IsProjectNameListed( string sName ) {
        for ( int i = 0; i < m_Projects.Count; i++ ) {
            OnlineProjectData opd = (OnlineProjectData)m_Projects[ i ];
            if ( opd.GetName().Equals( sName, System.StringComparison.CurrentCultureIgnoreCase ) ) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Public-editable projects are always editable. Private projects are editable only by their
    /// logged-in owner. Public projects are editable only by their owner; anyone logged out gets
    /// view mode.
    /// </summary>
    public void RefreshViewModeFor( OnlineProjectData opd ) {
        if ( opd.IsPublicEditable() ) {
            m_bViewMode = false;
        } else if ( opd.IsPrivate() ) {
            if ( m_bLoggedIn && opd.GetUser() == m_sLogin ) {
                m_bViewMode = false;
            } else {
                m_bViewMode = true;
            }
        } else { // public
            if ( m_bLoggedIn ) {
                m_bViewMode = opd.GetUser() == m_sLogin ? false : true; // if it's my project then I can edit it
            } else {
                m_bViewMode = true;
            }
        }
    }

    /// <summary>
    /// Set by RefreshViewModeFor after each load, or directly through SetViewMode.
    /// </summary>
    public bool m_bViewMode = false;

    public void SetViewMode( bool s ) {
        m_bViewMode = s;
    }

    public string GetProjectName() {
        return m_sProjectName;
    }

    public string GetLogin() {
        return m_sLogin;
    }

    public bool IsViewMode() {
        return m_bViewMode;
    }


    /// <summary>
    /// Tints the button by hover, using m_vMousePos from OnGUINow, and puts the on or off texture
    /// into the shared m_GS. That background stays set afterwards, which is why callers reset
    /// m_GS.normal.background before drawing text fields.
    /// </summary>
    private bool ToggleButton( Rect r, Texture2D texOn, Texture2D texOff, bool bIsOn ) {
        if ( r.Contains( m_vMousePos ) ) {
            GUI.color = m_ColorHighlight;
        } else {
            GUI.color = m_ColorDefault;
        }

        m_GS.normal.background = bIsOn ? texOn : texOff;

        bool b = GUI.Button( r, string.Empty, m_GS );
        // Restores white, so controls drawn after the toggle are not tinted.
        GUI.color = Color.white;

        return b;
    }

    /// <summary>
    /// Stores the colours used by ToggleButton and applies them to the two button styles: the
    /// default for normal text, the highlight on hover.
    /// </summary>
    public void SetUIColors( Color cDefault, Color cHigh ) {
        m_ColorDefault = cDefault;
        m_ColorHighlight = cHigh;

        m_GS_Button.normal.textColor = cDefault;
        m_GS_Button.hover.textColor = cHigh;

        m_GS_ButtonCentered.normal.textColor = cDefault;
        m_GS_ButtonCentered.hover.textColor = cHigh;
    }
    #endregion

}
