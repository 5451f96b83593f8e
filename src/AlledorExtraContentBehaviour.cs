/*
 * Adds a fireplace showcase to the 3D view: a clickable logo that changes on hover, and a
 * bottom-right drop-down menu that switches between fireplace objects, toggles the current one's
 * cover and moves the camera to a fixed viewing point. Start looks up the GUI, camera and
 * controller components, builds the GUI styles and finds each fireplace's cover. OnGUI then draws
 * the logo and menu on every GUI call. DrawBottomMenu opens the drop-down while its button is
 * hovered and DrawOptionsMenu sizes and closes it; the two share drawOptionsMenu,
 * isMouseHoverButton and the om* fields, which carry sizes from one OnGUI call to the next.
 */
using UnityEngine;

public class AlledorExtraContentBehaviour : MonoBehaviour {
    public Transform startPoint;
    public Texture logoHover;
    public GameObject[] fireplaces;
    public Texture logoSmall;
    public Texture logoSmallBackground;

    GuiBehaviour scrGUIB;
    MainCameraBehaviour scrMCamB;
    MainControllerBehaviour scrMConB;

    GUIStyle transparentButton;
    GUIStyle mcImage;
    GUIStyle background;
    GUIStyle button;
    GUIStyle image;
    /// <summary>
    /// Holds the GUI's logo as it was at Start, so DrawLogo can put it back after swapping in
    /// logoHover.
    /// </summary>
    Texture defaultLogo;
    /// <summary>
    /// Set by DrawBottomMenu while the pointer is on its button. DrawOptionsMenu runs before
    /// DrawBottomMenu in DrawMenu, so it reads the value from the previous call.
    /// </summary>
    bool isMouseHoverButton;
    bool drawOptionsMenu;
    GameObject[] covers;
    /// <summary>
    /// Index into fireplaces and covers of the fireplace last chosen from the menu. The default of
    /// 0 matches the fireplace that Start leaves active.
    /// </summary>
    int activeFireplace;
    /// <summary>
    /// OptionsMenu data
    /// </summary>
    float omWidth;
    /// <summary>
    /// These values are recomputed at the end of each DrawOptionsMenu call, so the background and
    /// border use the previous call's sizes. omY of 1.0 with zero width and height is the closed
    /// state.
    /// </summary>
    float omHeight;
    float omY = 1.0f;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start() {
        // GameObject.Find looks these objects up by name. If one is missing, the GetComponent call
        // on the null result throws.
        GameObject gui = GameObject.Find("GUI");
        scrGUIB = gui.GetComponent<GuiBehaviour>();
        defaultLogo = scrGUIB.logo;

        GameObject mainCamera = GameObject.Find("Camera");
        scrMCamB = mainCamera.GetComponent<MainCameraBehaviour>();
        GameObject mainController = GameObject.Find("Main Controller");
        scrMConB = mainController.GetComponent<MainControllerBehaviour>();
        /// Styles
        transparentButton = new GUIStyle();
        // With no background, the button over the logo is invisible and only catches clicks.
        transparentButton.normal.background = null;
        transparentButton.stretchWidth = true;
        transparentButton.stretchHeight = true;

        mcImage = new GUIStyle();
        mcImage.imagePosition = ImagePosition.ImageOnly;
        mcImage.alignment = TextAnchor.MiddleCenter;
        mcImage.stretchWidth = true;
        mcImage.stretchHeight = true;

        background = new GUIStyle();
        // The GUI's textures are cast to Texture2D because GUIStyle backgrounds take that type.
        background.normal.background = (Texture2D)scrGUIB.mainBackground;
        background.stretchWidth = true;
        background.stretchHeight = true;

        button = new GUIStyle();
        button.normal.background = (Texture2D)scrGUIB.mainButton;
        button.normal.textColor = scrGUIB.textNormalColor;
        button.hover.background = (Texture2D)scrGUIB.mainButtonHover;
        button.hover.textColor = scrGUIB.textHoverColor;
        button.font = scrGUIB.textFont;
        button.fontSize = 14;
        button.imagePosition = ImagePosition.ImageLeft;
        button.alignment = TextAnchor.MiddleLeft;

        image = new GUIStyle();
        image.imagePosition = ImagePosition.ImageOnly;
        image.alignment = TextAnchor.MiddleLeft;
        image.stretchWidth = true;
        image.stretchHeight = true;

        // Each fireplace is activated to reach its child named "zabudowa", which is stored as its
        // cover. Every fireplace except index 0 is then deactivated, so the first one starts
        // shown. A fireplace without that child makes Start throw.
        covers = new GameObject[fireplaces.Length];
        for(int i = 0; i < fireplaces.Length; i++) {
            fireplaces[i].SetActive(true);
            covers[i] = fireplaces[i].transform.Find("zabudowa").gameObject;
            if(i != 0) {
                fireplaces[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Raises the GUI event.
    /// </summary>
    void OnGUI() {
        // Draws only over the 3D view and not while the flat editor menu is shown. A depth of -1
        // places this GUI above GUI drawn at greater depths.
        if(scrGUIB.Drawing3dView() && !scrGUIB.IsFlatEditorMenuVisible()) {
            GUI.depth = -1;
            if(!scrGUIB.IsInfoMenuVisible()) {
                DrawLogo();
            }
            if(scrMCamB.GetViewModeNr() < 3) { /// Only in orbit or walking modes
                DrawMenu(true);
            } else {
                DrawMenu(false);
            }
        }
    }
    /// <summary>
    /// Draws the logo.
    /// </summary>
    void DrawLogo() {
        Vector2 imgSize = Gui.GetImageSizePC(scrGUIB.logo, mcImage);
        Rect r = Gui.RectPC(0.0f, imgSize.y/2, imgSize.x, imgSize.y/2);
        // While the pointer is on the logo rect, the GUI's logo becomes logoHover. On leaving, the
        // default is restored only if the logo is still logoHover, so a logo set elsewhere is not
        // overwritten.
        if(logoHover != null && r.Contains(Event.current.mousePosition)) {
            if(scrGUIB.logo != logoHover) {
                scrGUIB.logo = logoHover;
            }
        } else if(scrGUIB.logo == logoHover) {
            scrGUIB.logo = defaultLogo;
        }
        if(GUI.Button(r, string.Empty, transparentButton)) {
            SetCameraInFrontOfFireplace();
        }
    }
    /// <summary>
    /// Draws the menu
    /// </summary>
    void DrawMenu(bool draw) {
        // With false, the GUI's external content is switched off and nothing of this menu is
        // drawn.
        if(draw) {
            scrGUIB.DrawExternalContent(true);
            DrawOptionsMenu();
            DrawBottomMenu();
        } else {
            scrGUIB.DrawExternalContent(false);
        }
    }
    /// <summary>
    /// Draws the options menu.
    /// </summary>
    void DrawOptionsMenu() {
        float width = 0.0f;
        float height = 0.0f;
        float maxWidth = 0.0f;
        GUIContent content;

        // On the very first call this rect has zero size at omY 1.0, because the om* fields are
        // only filled in at the end of the call.
        Rect rect = Gui.RectPC(0.791f, omY, omWidth, omHeight);
        if(rect.Contains(Event.current.mousePosition)) {
            scrMConB.MouseIsOnGui();
        }
        GUI.Label(rect, string.Empty, background);
        if(logoSmall != null) {
            if(logoSmallBackground != null) {
                // The shared image style gets logoSmallBackground only for the logo label and is
                // cleared again afterwards, so later uses of image draw without it.
                image.normal.background = (Texture2D)logoSmallBackground;
            }
            rect = Gui.RectPC(0.791f, omY, 0.21f, 0.0671f);
            GUI.Label(rect, logoSmall, image);
            // The logo row adds 0.0671 to height and sets the minimum panel width to 0.21.
            height += 0.0671f;
            maxWidth = 0.21f;

            rect = Gui.RectPC(0.791f, omY, omWidth, omHeight);
            Gui.DrawSimpleBorder(rect, scrGUIB.mainBorder, 1.0f);
            if(logoSmallBackground != null) {
                image.normal.background = null;
            }
        } else {
            Gui.DrawSimpleBorder(rect, scrGUIB.mainBorder, 1.0f);
        }

        /// Button
        if(drawOptionsMenu) {
            // The button font size is fitted to a height of 0.026 using the first fireplace's
            // text, before any fireplace row is drawn.
            button = Gui.CalcFontSizeBasedOnHeight(Texts.Get("fireplace_s0"), 0.026f, button);
            height += 0.006f;
            /// Fireplaces buttons
            for(int i = 0; i < fireplaces.Length; i++) {
                // The width is measured with the icon-4 content. The active fireplace's row swaps
                // to icon 3 only after this measurement.
                content = new GUIContent(Texts.Get("fireplace_s" + i), scrGUIB.mainMenuIcons[4]);
                width = Gui.CalcContentWidthPC(content, button);
                rect = Gui.RectPC(0.795f, omY + height, omWidth - 0.01f, 0.03f);
                if(fireplaces[i].activeInHierarchy) {
                    content = new GUIContent(Texts.Get("fireplace_s" + i), scrGUIB.mainMenuIcons[3]);
                    if(GUI.Button(rect, content, button)) { /// Go to this fireplace
                        if(!IsCameraInFrontOfFireplace()) {
                            SetCameraInFrontOfFireplace();
                        }
                        ShowFireplaceInfo(i);
                    }
                } else {
                    if(GUI.Button(rect, content, button)) { /// Hide other fireplaces and show this one
                        fireplaces[i].SetActive(true);
                        // Only the first other active fireplace is turned off, so switching keeps
                        // exactly one shown only if at most one was active before.
                        for(int j = 0; j < fireplaces.Length; j++) {
                            if(i != j && fireplaces[j].activeInHierarchy) {
                                fireplaces[j].SetActive(false);
                                break;
                            }
                        }
                        /// Force use of fireplace walking view mode for preventing wrong mode behaviour
                        if(!IsCameraInFrontOfFireplace()) {
                            SetCameraInFrontOfFireplace();
                        }
                        ShowFireplaceInfo(i);
                        activeFireplace = i;
                    }
                }
                height += 0.032f;
                if(maxWidth < width) {
                    maxWidth = width;
                }
            }
            /// Interspace
            rect = Gui.RectPC(0.795f, omY + height, omWidth - 0.01f, 0.01f);
            Gui.DrawInterspace(rect, scrGUIB.mainBorder, 1.0f);
            height += 0.012f;
            /// Hide current cover / fireplace
            rect = Gui.RectPC(0.795f, omY + height, omWidth - 0.01f, 0.03f);
            content = new GUIContent(Texts.Get("fireplace_hideCover"), scrGUIB.mainMenuIcons[3]);
            // The cover toggle always acts on activeFireplace's cover. Its label and icon depend
            // on whether that cover is active now.
            if(covers[activeFireplace].activeInHierarchy) {
                if(GUI.Button(rect, content, button)) { /// Hide cover
                    covers[activeFireplace].SetActive(false);
                }
            } else {
                content = new GUIContent(Texts.Get("fireplace_showCover"), scrGUIB.mainMenuIcons[4]);
                if(GUI.Button(rect, content, button)) { /// Show cover
                    covers[activeFireplace].SetActive(true);
                }
            }
            height += 0.032f;
            /// Show current shot
            rect = Gui.RectPC(0.795f, omY + height, omWidth - 0.01f, 0.03f);
            content = new GUIContent(Texts.Get("fireplace_show"), scrGUIB.mainMenuIcons[13]);
            if(GUI.Button(rect, content, button)) {
                if(!IsCameraInFrontOfFireplace()) {
                    SetCameraInFrontOfFireplace();
                }
            }
            height += 0.032f;
            height += 0.004f;
        }

        // The panel's bottom stays at 1.0 and its top rises above the bottom bar at 0.957. With
        // the small logo, three fireplaces and the menu open, height is 0.0671 + 0.006 + 3 × 0.032
        // + 0.012 + 0.032 + 0.032 + 0.004 = 0.2491, giving omY 0.7079 and omHeight 0.2921. When
        // the menu is closed only the logo row counts, giving omY 0.8899 and omWidth 0.22.
        omY = 0.957f - height;
        omWidth = maxWidth + 0.01f;
        omHeight = 1.0f - omY;

        // The menu closes once the pointer is neither on the bottom button (as seen on the
        // previous call) nor inside the panel. The panel rect is extended by 0.002 in height for
        // this test. Closing returns the om* fields to their closed values.
        if(drawOptionsMenu && !isMouseHoverButton) {
            rect = Gui.RectPC(0.791f, omY, omWidth, omHeight + 0.002f);
            if(!rect.Contains(Event.current.mousePosition)) {
                drawOptionsMenu = false;
                omY = 1.0f;
                omWidth = 0.0f;
                omHeight = 0.0f;
            }
        }
    }
    /// <summary>
    /// Draws the HUD drop down menu.
    /// </summary>
    void DrawBottomMenu() {
        // Cleared on every call and set again only while the pointer is on the button.
        isMouseHoverButton = false;
        /// HUD menu
        Rect r = Gui.RectPC(0.786f, 0.957f, 0.215f, 0.044f);
        if(r.Contains(Event.current.mousePosition)) {
            scrMConB.MouseIsOnGui();
        }
        GUI.Label(r, string.Empty, background);
        Gui.DrawSimpleBorder(r, scrGUIB.mainBorder, 1.0f);
        button = Gui.CalcFontSizeBasedOnHeight(Texts.Get("fireplace_button"), 0.026f, button);
        GUIContent content = new GUIContent(Texts.Get("fireplace_button"), scrGUIB.mainMenuIcons[2]);
        r = Gui.RectPC(0.791f, 0.963f, 0.205f, 0.03f);
        // The button style is shared with the option rows, so bold is applied only around this
        // button while the drop-down is open and reset after it.
        if(drawOptionsMenu) {
            button.fontStyle = FontStyle.Bold;
        }
        // The click result is ignored: hovering, not clicking, opens the drop-down.
        GUI.Button(r, content, button);
        if(r.Contains(Event.current.mousePosition)) {
            Gui.DrawSimpleBorder(r, scrGUIB.mainButtonBorderHover, 1.0f);
            drawOptionsMenu = true;
            isMouseHoverButton = true;
        }
        if(drawOptionsMenu) {
            button.fontStyle = FontStyle.Normal;
        }
    }
    /// <summary>
    /// Sets the camera in front of fireplace.
    /// </summary>
    void SetCameraInFrontOfFireplace() {
        // Walking view mode is requested only when the view mode number is not 1. The camera is
        // then placed at startPoint with the indoor field of view, and SetMapID is called with 6.
        if(scrMCamB.GetViewModeNr() != 1) {
            scrMConB.SetCameraWalkingViewMode();
        }
        scrMCamB.SetWalkingMode(startPoint.position, startPoint.rotation);
        scrMCamB.ChangeFovToIndoorValue();
        scrGUIB.SetMapID(6);
        ShowFireplaceInfo(activeFireplace);
    }
    /// <summary>
    /// Determines whether camera is in front of fireplace.
    /// </summary>
    /// <returns><c>true</c> if camera is in front of fireplace; otherwise, <c>false</c>.</returns>
    bool IsCameraInFrontOfFireplace() {
        // The camera counts as in place only in view mode 1, with its parent at startPoint's
        // position and its own local rotation equal to startPoint's rotation. Unity's == on
        // Vector3 and Quaternion compares approximately, not exactly.
        if(scrMCamB.GetViewModeNr() != 1 ||
            scrMCamB.transform.parent.transform.position != startPoint.position ||
            scrMCamB.transform.localRotation != startPoint.rotation) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Shows the fireplace info.
    /// </summary>
    void ShowFireplaceInfo(int i) {
        // Hands the chosen fireplace object to the controller's SetFlatHitObject.
        scrMConB.SetFlatHitObject(fireplaces[i]);
    }
}
