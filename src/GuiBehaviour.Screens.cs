/*
 * Draws the immediate-mode screens of GuiBehaviour: the screenshot icon and its menu, the daytime
 * and north-orientation panel, the loading screen (welcome page, flat or building choice, progress
 * display, language choice) and the exit screen. Every rectangle comes from Gui.RectPC in screen
 * fractions, where (0, 0, 1, 1) covers the whole screen. The draw methods share styles such as
 * mmButton, hText, nText and langButton, change their font, size or alignment for one control and
 * set them back afterwards. Panel heights are saved at the end of each draw and size the
 * background on the next pass. The public setters only store data and flags that DrawLoadingScreen
 * reads later.
 */
using System;
using UnityEngine;

/// <summary>
/// Class which creates graphical user interface - from loading screen 
/// to main in-game menu.
/// </summary>
public partial class GuiBehaviour : MonoBehaviour
{
    /// <summary>
    /// Draws the megagrab icon.
    /// </summary>
    private void DrawMegaGrabIcon()
    {
        // -Vector2.one marks a size that has not been measured yet, so the icon size is computed
        // on the first draw and cached for all later passes.
        if (megaGrabIconSize == -Vector2.one)
        {
            megaGrabIconSize = Gui.GetImageSizePC(megaGrabIcon, bcButton);
        }

        // Background
        float xPos = logoSize.x + 0.01f;
        // Centres the background vertically against the logo height. For example, logo height 0.1
        // and icon height 0.05 give (0.1 - 0.06) / 2 = 0.02.
        float yPos = (logoSize.y - (megaGrabIconSize.y + 0.01f)) / 2;
        Rect r = Gui.RectPC(xPos, yPos, megaGrabIconSize.x + 0.01f,
            megaGrabIconSize.y + 0.01f);

        // The hover check uses the whole background, including its 0.01 margin, and reports to
        // scrMConB that the cursor is over this panel.
        if (r.Contains(Event.current.mousePosition))
        {
            scrMConB.MouseIsOnGui();
        }

        // A label with an empty string draws only the style's background.
        GUI.Label(r, string.Empty, mmBackground);
        DrawSimpleBorder(r, mainBorder, 1);

        // Button
        xPos += 0.005f;
        // Moving by half the 0.01 margin on each axis centres the button inside the background.
        yPos += 0.005f;

        r = Gui.RectPC(xPos, yPos, megaGrabIconSize.x, megaGrabIconSize.y);
        // Each click toggles the menu, so the icon both opens and closes it.
        if (GUI.Button(r, megaGrabIcon, bcButton))
        {
            drawMegaGrabMenu = !drawMegaGrabMenu;
        }

        // The hover border is drawn after the button so it appears on top of it.
        if (r.Contains(Event.current.mousePosition))
        {
            DrawSimpleBorder(r, controlsButtonBorderHover, 1);
        }
    }

    /// <summary>
    /// Draws MegaGrab menu.
    /// </summary>
    private void DrawMegaGrabMenu()
    {
        // Background
        float xPos = 0.6f;
        // The panel sits at a fixed place near the right edge of the screen.
        float yPos = 0.006f;
        float width = 0.402f;
        // Holds mmButton's font size while the URL text is fitted, so it can be restored
        // afterwards.
        int fontSize = 0;

        // megaGrabMenuHeight is written at the end of this method, so the background always uses
        // the height laid out on the previous pass.
        Rect r = Gui.RectPC(xPos, yPos, width, megaGrabMenuHeight);
        GUI.Label(r, string.Empty, mmBackground);

        if (r.Contains(Event.current.mousePosition))
        {
            scrMConB.MouseIsOnGui();
        }

        // Labels
        xPos += 0.005f;
        yPos += 0.003f;
        // Reduces the width to the inner area inside the 0.005 left inset.
        width -= 0.012f;

        // Fits the title's font size to the width, then adds one point. That extra point stays on
        // mmButton for the resolution grid and the buttons until the next fitting call.
        mmButton = Gui.SetGuiTextFontSize(Texts.Get(125), width, 0.028f, mmButton);
        mmButton.fontSize += 1;
        // Resolution
        GUI.Label(Gui.RectPC(xPos, yPos, width, 0.032f), Texts.Get(125), mmButton);

        yPos += 0.035f;

        #region Screenshot Resolution Size
        // ResUpscale is a multiplier starting at 1, and the grid index starts at 0, hence the -1
        // here and the +1 when it is written back.
        int selectedRes = MegaGrab.Get.ResUpscale - 1;
        // Labels show the capture size for each multiplier. For example, on a 1280x720 screen they
        // read 1280x720, 2560x1440 and 3840x2160.
        string[] buttonLabels = new string[] {
            Screen.width + "x" + Screen.height,
            (Screen.width * 2) + "x" + (Screen.height * 2),
            (Screen.width * 3) + "x" + (Screen.height * 3)
        };

        r = Gui.RectPC(xPos, yPos, width, 0.03f);
        mmButton.active.background = (Texture2D)mainBackground2;
        // Setting xCount to the label count puts all three choices on one row.
        selectedRes = GUI.SelectionGrid(r, selectedRes, buttonLabels,
            buttonLabels.Length, mmButton);
        // Written back on every pass, even when the selection has not changed.
        MegaGrab.Get.ResUpscale = selectedRes + 1;
        mmButton.onActive.background = null;
        #endregion

        yPos += 0.054f;

        // Take
        r = Gui.RectPC(xPos, yPos, (width / 2) - 0.005f, 0.03f);
        // While an upload runs, the Take button becomes a grey label, so no second capture
        // coroutine can start.
        if (!MegaGrab.Get.ScreenshotUploading)
        {
            if (GUI.Button(r, Texts.Get(126), mmButton))
            {
                // The coroutine runs on this MonoBehaviour, so it stops if this component is
                // disabled or destroyed.
                StartCoroutine(MegaGrab.Get.TakeScreenshot());
            }
        }
        else
        {
            // The tint is reset to white right after the label so later controls are not greyed.
            GUI.color = Color.grey;
            GUI.Label(r, Texts.Get(126), mmButton);
            GUI.color = Color.white;
        }

        yPos += 0.036f;

        // Close
        r = Gui.RectPC(xPos, yPos, (width / 2) - 0.005f, 0.03f);
        // Close only hides the menu; the icon button can open it again.
        if (GUI.Button(r, Texts.Get("Close"), mmButton))
        {
            drawMegaGrabMenu = false;
        }

        yPos += 0.054f;

        // The status area has four states: uploading, no screenshot yet (empty name), the literal
        // string "null", or a real file name that produces a URL.
        if (!MegaGrab.Get.ScreenshotUploading)
        {
            if (MegaGrab.Get.ScreenshotName == string.Empty)
            {
                // The font size is fitted to text 120, and that same size is used for the line
                // showing text 119.
                mmButton = Gui.SetGuiTextFontSize(Texts.Get(120), width, 0.025f, mmButton);

                r = Gui.RectPC(xPos, yPos, width, 0.025f);
                GUI.Label(r, Texts.Get(119), mmButton);

                yPos += 0.028f;

                r = Gui.RectPC(xPos, yPos, width, 0.025f);
                GUI.Label(r, Texts.Get(120), mmButton);

                yPos += 0.028f;
            }
            else if (MegaGrab.Get.ScreenshotName == "null")
            {
                mmButton = Gui.SetGuiTextFontSize(Texts.Get(120), width, 0.025f, mmButton);

                r = Gui.RectPC(xPos, yPos, width, 0.025f);
                GUI.Label(r, Texts.Get(121), mmButton);

                yPos += 0.028f;

                r = Gui.RectPC(xPos, yPos, width, 0.025f);
                GUI.Label(r, Texts.Get(122), mmButton);

                yPos += 0.028f;
            }
            else
            {
                #region Screenshot URL
                // Saves the size before fitting the long URL, so the Download button below gets
                // the earlier size back.
                fontSize = mmButton.fontSize;

                mmButton = Gui.SetGuiTextFontSize(this.uploadPath +
                    MegaGrab.Get.ScreenshotName, width, 0.028f, mmButton);

                r = Gui.RectPC(xPos, yPos, width, 0.03f);
                GUI.Label(r, Texts.Get(123), mmButton);

                yPos += 0.033f;

                r = Gui.RectPC(xPos, yPos, width, 0.03f);
                // The field's return value is discarded, so any typing is replaced by the URL
                // again on the next pass.
                GUI.TextField(r, this.uploadPath + MegaGrab.Get.ScreenshotName,
                    mmButton);

                yPos += 0.054f;
                mmButton.fontSize = fontSize;
                #endregion

                r = Gui.RectPC(xPos, yPos, width, 0.03f);
                if (GUI.Button(r, Texts.Get("DownloadPhoto"), mmButton))
                {
                    Debug.Log("Calling external DownloadScreenshot");
                    // Application.ExternalCall runs a JavaScript function in the page hosting the
                    // player and passes it the full URL.
                    Application.ExternalCall("DownloadScreenshot",
                        this.uploadPath + MegaGrab.Get.ScreenshotName);

                    // Full-screen mode is left only if it is active when the button is pressed.
                    if (Screen.fullScreen)
                    {
                        MainControllerBehaviour.Get.ApplyFullScreen(false);
                    }
                }

                yPos += 0.033f;
            }
        }
        else
        {
            // In the editor, nothing is shown in the status area while an upload runs.
            if (!UnityEngine.Application.isEditor)
            {
                mmButton = Gui.SetGuiTextFontSize(Texts.Get(120), width, 0.025f, mmButton);

                r = Gui.RectPC(xPos, yPos, width, 0.025f);
                GUI.Label(r, Texts.Get(124) + dotText, mmButton);

                yPos += 0.028f;

                #region Animation Logic
                // The counter is advanced on every GUI pass that draws this menu, adding that
                // frame's delta time each time.
                timeCounter += Time.deltaTime;

                // Every 0.6 s of accumulated time adds one dot. On the eleventh step dotCounter
                // becomes 11 and the text is cleared, so the text shows one to ten dots and then
                // restarts empty.
                if (timeCounter > 0.6f)
                {
                    timeCounter = 0;
                    dotCounter += 1;

                    if (dotCounter > 10)
                    {
                        dotText = string.Empty;
                        dotCounter = 0;
                    }
                    else
                    {
                        dotText += ".";
                    }
                }
                #endregion
            }
        }

        // yPos now holds the bottom of the last drawn row, and it becomes the background height on
        // the next pass.
        megaGrabMenuHeight = yPos;
    }

    /// <summary>
    /// Draws custom daytime menu.
    /// </summary>
    private void DrawCustomDaytimeMenu()
    {
        float xPos = 0.8f;
        float yPos = 0.006f;

        if (drawAreaGizmoMenu)
        {
            // Moves the 0.202-wide panel left when drawAreaGizmoMenu is set.
            xPos = 0.64f;
        }

        Rect r;
        // customDaytimeMenuHeight comes from the previous pass, the same pattern as the screenshot
        // menu.
        r = Gui.RectPC(xPos, yPos, 0.202f, customDaytimeMenuHeight);

        if (r.Contains(Event.current.mousePosition))
        {
            scrMConB.MouseIsOnGui();
        }

        GUI.Label(r, string.Empty, mmBackground);
        DrawSimpleBorder(r, mainBorder, 1);

        xPos += 0.005f;
        yPos += 0.003f;

        mmButton = Gui.SetGuiTextFontSize(Texts.Get("HS_Daytime"),
            0.19f, 0.028f, mmButton);

        GUI.Label(Gui.RectPC(xPos, yPos, 0.19f, 0.03f),
            Texts.Get("HS_Daytime"), mmButton);

        yPos += 0.033f;

        #region Daytime Selector
        // The scrollbar has thumb size 1 between 6 and 19. In Unity a scrollbar's value reaches
        // only rightValue minus size, so the daytime runs from 6 to 18.
        DaytimeController.Get.Daytime = GUI.HorizontalScrollbar(
            Gui.RectPC(xPos, yPos, 0.19f, 0.02f),
            DaytimeController.Get.Daytime, 1, 6, 19);
        yPos += 0.023f;

        // The captions are one point smaller; the size is restored after both labels are drawn.
        mmButton.fontSize -= 1;

        GUI.Label(Gui.RectPC(xPos, yPos, 0.19f, 0.026f),
            Texts.Get("HS_Daytime_Morning"), mmButton);
        // Two labels share one rectangle, one aligned left and one right, which puts the morning
        // caption at the left end and the evening caption at the right end. Alignment is then set
        // back to MiddleLeft.
        mmButton.alignment = TextAnchor.MiddleRight;
        GUI.Label(Gui.RectPC(xPos, yPos, 0.19f, 0.026f),
            Texts.Get("HS_Daytime_Evening"), mmButton);
        mmButton.alignment = TextAnchor.MiddleLeft;

        mmButton.fontSize += 1;
        #endregion

        yPos += 0.032f;

        #region North Orientation
        GUI.Label(Gui.RectPC(xPos, yPos, 0.19f, 0.03f),
            Texts.Get("HS_Orientation"), mmButton);

        yPos += 0.033f;

        // Thumb size 10 on the range -180 to 180 limits the angle to -180 through 170.
        DaytimeController.Get.NorthAngle = GUI.HorizontalScrollbar(
            Gui.RectPC(xPos, yPos, 0.19f, 0.02f),
            DaytimeController.Get.NorthAngle, 10, -180, 180);

        yPos += 0.023f;
        #endregion

        // Saved as the background height for the next pass.
        customDaytimeMenuHeight = yPos;

        // GUI.changed is set by any control changed earlier in this GUI pass, unless it was reset
        // before this method. The recalculation therefore runs only after an edit and not on every
        // frame.
        if (GUI.changed)
        {
            DaytimeController.Get.CalcDaytimeAndOrientation();
        }
    }

    /// <summary>
    /// Sets the localization key for the text on the loading 
    /// screen when downloading the database.
    /// </summary>
    /// <param name="key"></param>
    public void SetLoadingScreenInfoKey(string key)
    {
        // DrawLoadingScreen reads this key in two ways: to pick the progress-bar segment and as
        // the localisation key for the detail line.
        loadingScreenInfoKey = key;
    }

    /// <summary>
    /// Sets the icons and descriptions to show when choosing the starting flat.
    /// </summary>
    public void SetStartUpData(Texture[] icons, string[] descriptions,
        int[] groups = null)
    {
        // The arrays are matched by index, so entry i's icon, description and group describe one
        // choice. DrawLoadingScreen indexes descriptions and groups by the icon count, so neither
        // may be shorter than icons. A null groups array selects the single-row layout; otherwise
        // entries split into two columns by group.
        flatsIcons = icons;
        flatsDescriptions = descriptions;
        flatsGroups = groups;
    }

    /// <summary>
    /// Shows / hides the flat selection menu.
    /// </summary>
    public void DrawFlatSelection(bool draw)
    {
        // Only sets the flag; DrawLoadingScreen does the drawing while the flag is true.
        drawFlatSelection = draw;
    }

    /// <summary>
    /// Draws the loading screen (or whatever GUI is choosen).
    /// </summary>
    private void DrawLoadingScreen()
    {
        // Called on every pass, because the loading screens cover the whole screen.
        scrMConB.MouseIsOnGui();
        Rect r;

        // The welcome screen comes first. Once it is dismissed or skipped, the else branch draws
        // either the flat choice or the logo with progress.
        if (drawWelcomeScreen)
        {
            if (menuType == MenuType.Pelsavik)
            {
                #region Background & Logo
                GUI.Label(Gui.RectPC(0, 0, 1, 1), string.Empty, lsBackground);

                GUI.Label(Gui.RectPC(0.1f, 0.05f, 0.8f, 0.15f),
                    logo, mcImage);
                #endregion

                #region Header
                // When the header text contains "!BAD_KEY", nothing but the background and logo is
                // drawn. That includes the Start button, so drawWelcomeScreen stays set.
                if (!Texts.Get("WelcomeScreen-Header").Contains("!BAD_KEY"))
                {
                    r = Gui.RectPC(0.1f, 0.24f, 0.8f, 0.06f);

                    // The bold font is used only for the header and is replaced by headerFont
                    // right after.
                    hText.font = headerFontBold;
                    hText = Gui.SetGuiTextFontSize(
                        Texts.Get("WelcomeScreen-Header"), 0.8f, 0.06f, hText);

                    GUI.Label(r, Texts.Get("WelcomeScreen-Header"), hText);
                    hText.font = headerFont;
                    #endregion

                    #region Info
                    r = Gui.RectPC(0.1f, 0.34f, 0.8f, 0.4f);
                    nText.wordWrap = true;
                    // Word wrap is enabled only for the info label, so its text can flow over the
                    // 0.4-high box; it is turned off again below.
                    nText = Gui.SetGuiTextFontSize(Texts.Get(
                        "WelcomeScreen-Header"), 0.8f, 0.04f, nText);

                    GUI.Label(r, Texts.Get("WelcomeScreen-Info"), nText);
                    nText.wordWrap = false;
                    #endregion

                    #region Help Button
                    r = Gui.RectPC(0.1f, 0.78f, 0.15f, 0.07f);
                    wsButton = Gui.SetGuiTextFontSize(Texts.Get(
                        "WelcomeScreen-Help"), 0.2f, 0.06f, wsButton);

                    if (GUI.Button(r, Texts.Get("WelcomeScreen-Help"), wsButton))
                    {
                        Debug.Log("Calling external OpenHelpPDF() to show help.");

                        // Passes a path to a PDF under Application.dataPath to a page JavaScript
                        // function, then leaves full screen if it is active.
                        Application.ExternalCall("OpenHelpPDF", Application.dataPath + "/PDFs/POMOC.pdf");

                        if (Screen.fullScreen)
                        {
                            MainControllerBehaviour.Get.ApplyFullScreen(false);
                        }
                    }
                    #endregion

                    #region Start Button
                    r = Gui.RectPC(0.75f, 0.78f, 0.15f, 0.07f);

                    if (GUI.Button(r, Texts.Get("WelcomeScreen-Start"), wsButton))
                    {
                        // Clearing the flag sends later passes into the branch without a welcome
                        // screen.
                        drawWelcomeScreen = false;
                    }
                    #endregion

                    #region Tech Requirements Info
                    r = Gui.RectPC(0.1f, 0.91f, 0.8f, 0.04f);
                    nText = Gui.SetGuiTextFontSize(Texts.Get(
                        "WelcomeScreen-TechRequirements"), 0.8f, 0.04f, nText);

                    GUI.Label(r, Texts.Get("WelcomeScreen-TechRequirements"),
                        nText);
                    #endregion
                }
            }
            else
            {
                // Other menu types have no welcome page, so the flag is cleared and the warning is
                // logged only once.
                Debug.LogWarning("No welcome screen for this menu type!");
                drawWelcomeScreen = false;
            }
        }
        else // No welcome screen at the beginning.
        {
            #region Background
            GUI.Label(Gui.RectPC(0, 0, 1, 1), string.Empty, lsBackground);
            #endregion

            #region Flats and Buildings Selection or Loading
            if (drawFlatSelection)
            {
                // Until SetStartUpData provides both arrays, only the background is drawn.
                if (flatsIcons != null && flatsDescriptions != null)
                {
                    // langButton switches to bold at size 20 for the choice buttons. The font is
                    // restored at the end, but the size stays 20.
                    langButton.font = headerFontBold;
                    langButton.fontSize = 20;

                    #region Drawing Loading Screen
                    if (flatsGroups == null)
                    {
                        // Brand.
                        GUI.Label(Gui.RectPC(0.05f, 0.03f, 0.9f, 0.74f),
                            this.loadingScreenLogo, mcImage);
                        float buttonSize;

                        // Sets the spacing between buttons: 2 icons use 0.225, 3 use 0.18, 4 to 8
                        // share 0.96 (6 icons give 0.16 each), and other counts, including 1 or 9
                        // and more, share 0.98.
                        if (flatsIcons.Length == 2)
                        {
                            buttonSize = 0.225f;
                        }
                        else if (flatsIcons.Length == 3)
                        {
                            buttonSize = 0.17999999f;
                        }
                        else if (flatsIcons.Length > 3 && flatsIcons.Length < 9)
                        {
                            buttonSize = 0.96f / flatsIcons.Length;
                        }
                        else
                        {
                            buttonSize = 0.98f / flatsIcons.Length;
                        }

                        for (int i = 0; i < flatsIcons.Length; i++)
                        {
                            if (flatsIcons.Length == 2 || flatsIcons.Length == 3)
                            {
                                // With 2 or 3 icons the row starts one slot in and centres each
                                // 0.12-wide button in its slot. For 2 icons: 0.05 + 0.0525 + 0.225
                                // = 0.3275, then 0.5525.
                                r = Gui.RectPC(0.05f + (buttonSize - 0.12f) / 2 + buttonSize + buttonSize * i, 0.82f, 0.12f, 0.16f);
                            }
                            else if (flatsIcons.Length > 3 && flatsIcons.Length < 9)
                            {
                                // With 6 icons: 0.02 + (0.16 - 0.12) / 2 = 0.04, then 0.2, 0.36
                                // and so on up to 0.84.
                                r = Gui.RectPC(0.02f + (buttonSize - 0.12f) / 2 + buttonSize * i, 0.82f, 0.12f, 0.16f);
                            }
                            else
                            {
                                // For other counts each button fills its whole slot. For example,
                                // 10 icons give buttons 0.098 wide starting at 0.01.
                                r = Gui.RectPC(0.01f + buttonSize * i, 0.82f, buttonSize, 0.16f);
                            }

                            if (GUI.Button(r, new GUIContent(flatsDescriptions[i], flatsIcons[i]), langButton))
                            {
                                // Choosing an entry hides the selection and passes the entry's
                                // index to scrMConB.
                                drawFlatSelection = false;
                                scrMConB.SetStartUpData(i);
                            }

                            if (r.Contains(Event.current.mousePosition))
                            {
                                DrawSimpleBorder(r, mainButtonBorderHover, 1);
                            }
                        }
                    }
                    else // Flat and building selection.
                    {
                        #region Flat
                        hText.font = headerFontBold;
                        hText = Gui.SetGuiTextFontSize(Texts.Get("groupName1"), 0.4f, 0.05f, hText);
                        hText.wordWrap = true;

                        GUI.Label(Gui.RectPC(0.05f, 0.05f, 0.4f, 0.1f), Texts.Get("groupName1"), hText);

                        float xpos = 0;
                        float ypos = 0;

                        // Entries with group 0 go in the left column. After the fifth button xpos
                        // reaches about 0.40, which is above 0.39, so a new row starts 0.15 lower.
                        // The 0.39 threshold allows for float rounding.
                        for (int i = 0; i < flatsIcons.Length; i++)
                        {
                            if (flatsGroups[i] == 0)
                            {
                                r = Gui.RectPC(0.05f + xpos, 0.2f + ypos, 0.08f, 0.128f);

                                if (GUI.Button(r, new GUIContent(flatsDescriptions[i], flatsIcons[i]), langButton))
                                {
                                    drawFlatSelection = false;
                                    scrMConB.SetStartUpData(i);
                                }

                                if (r.Contains(Event.current.mousePosition))
                                {
                                    DrawSimpleBorder(r, mainButtonBorderHover, 1);
                                }

                                xpos += 0.08f;

                                if (xpos > 0.39f)
                                {
                                    xpos = 0;
                                    ypos += 0.15f;
                                }
                            }
                        }
                        #endregion

                        #region Building
                        // Reuses hText as it stands, bold and wrapping, with the size fitted to
                        // groupName1.
                        GUI.Label(Gui.RectPC(0.55f, 0.05f, 0.4f, 0.1f), Texts.Get("groupName2"), hText);

                        xpos = ypos = 0;

                        for (int i = 0; i < flatsIcons.Length; i++)
                        {
                            // Every nonzero group value lands in the right-hand column, laid out
                            // with the same five-per-row grid.
                            if (flatsGroups[i] != 0)
                            {
                                r = Gui.RectPC(0.55f + xpos, 0.2f + ypos, 0.08f, 0.128f);

                                if (GUI.Button(r, new GUIContent(flatsDescriptions[i], flatsIcons[i]), langButton))
                                {
                                    drawFlatSelection = false;
                                    scrMConB.SetStartUpData(i);
                                }

                                if (r.Contains(Event.current.mousePosition))
                                {
                                    DrawSimpleBorder(r, mainButtonBorderHover, 1);
                                }

                                xpos += 0.08f;

                                if (xpos > 0.39f)
                                {
                                    xpos = 0;
                                    ypos += 0.15f;
                                }
                            }
                        }
                        #endregion

                        // Restores the font and wrapping that were changed for the two column
                        // headings.
                        hText.font = headerFont;
                        hText.wordWrap = false;
                    }
                    #endregion

                    langButton.font = headerFont;
                }
            }
            else
            {
                #region Branded Logo
                GUI.Label(Gui.RectPC(0.05f, 0.03f, 0.9f, 0.74f),
                    this.loadingScreenLogo, mcImage);
                #endregion

                #region Greeting & Progress Bar
                if (loadingScreenType == LoadingScreenType.Common)
                {
                    #region Sylevik
                    if (menuType == MenuType.Sylevik)
                    {
                        // The bar value is updated only while a request exists and has not
                        // finished. Once progress reaches 1, or the request is gone, the last
                        // value stays.
                        if (www != null && www.progress != 1)
                        {
                            #region Progress bar calculation
                            // Each stage maps the request's own 0 to 1 progress into its share of
                            // the bar: daytimes 0–0.25, materials 0.25–0.40, static objects
                            // 0.40–0.60, flats 0.60–0.95, elevations 0.95–1.0. For example, flats
                            // at 50% gives 0.6 + 0.175 = 0.775. An unknown key leaves the value
                            // unchanged.
                            if (loadingScreenInfoKey == "loading_daytimes")
                            {
                                progressBarValue = www.progress * 0.25f;
                            }
                            else if (loadingScreenInfoKey == "loading_materials")
                            {
                                progressBarValue = 0.25f + (www.progress * 0.15f);
                            }
                            else if (loadingScreenInfoKey == "loading_staticObjects")
                            {
                                progressBarValue = 0.4f + (www.progress * 0.2f);
                            }
                            else if (loadingScreenInfoKey == "loading_flats")
                            {
                                progressBarValue = 0.6f + (www.progress * 0.35f);
                            }
                            else if (loadingScreenInfoKey == "loading_elevations")
                            {
                                progressBarValue = 0.95f + (www.progress * 0.05f);
                            }
                            #endregion
                        }
                    }
                    #endregion

                    #region Other Menu Types
                    else
                    {
                        if (www != null && www.progress != 1)
                        {
                            #region Progress bar calculation
                            // Other menu types have two stages, daytimes 0–0.4 and flats 0.4–1.0.
                            // Flats at 25% gives 0.55.
                            if (loadingScreenInfoKey == "loading_daytimes")
                            {
                                progressBarValue = www.progress * 0.40f;
                            }
                            else if (loadingScreenInfoKey == "loading_flats")
                            {
                                progressBarValue = 0.4f + (www.progress * 0.6f);
                            }
                            #endregion
                        }
                    }
                    #endregion

                    #region Greeting
                    // The greeting waits until the texts are ready, but the bar is drawn in every
                    // case.
                    if (Texts.Ready)
                    {
                        r = Gui.RectPC(0.1f, 0.81f, 0.8f, 0.05f);

                        hText.font = headerFontBold;
                        hText = Gui.SetGuiTextFontSize(Texts.Get("loading"), 0.8f, 0.05f, hText);

                        GUI.Label(r, Texts.Get("loading"), hText);
                        hText.font = headerFont;
                    }
                    #endregion

                    #region Bar
                    Rect r2 = Gui.RectPC(0.1f, 0.87f, 0.8f, 0.04f);
                    GUI.Label(r2, string.Empty, prBarBackground);
                    DrawSimpleBorder(r2, progressBarBorder, 1);

                    // The filled part is inset by 0.005 and is 0.79 × progressBarValue wide, so at
                    // 1.0 it runs from 0.105 to 0.895 inside the 0.1–0.9 frame.
                    r2 = Gui.RectPC(0.105f, 0.875f, 0.79f * (progressBarValue), 0.03f);
                    GUI.Label(r2, string.Empty, prBar);
                    #endregion
                }
                else if (loadingScreenType == LoadingScreenType.Detail)
                {
                    #region Text
                    // In the detail layout, ready texts show the loading line; otherwise the
                    // language choice below may be shown instead.
                    if (Texts.Ready)
                    {
                        hText = Gui.SetGuiTextFontSize(Texts.Get("loading"), 0.8f, 0.038f, hText);

                        GUI.Label(Gui.RectPC(0.1f, 0.82f, 0.8f, 0.04f), Texts.Get("loading"), hText);

                        if (loadingScreenInfoKey != string.Empty)
                        {
                            // Stays 0 when there is no request. The cast truncates, so progress
                            // 0.237 shows as 23%.
                            int progress = 0;

                            if (www != null)
                            {
                                progress = (int)(this.www.progress * 100);
                            }

                            // Fitting against the fixed "... 100%" string keeps the font size
                            // steady while the number changes.
                            hText = Gui.SetGuiTextFontSize(Texts.Get(loadingScreenInfoKey) +
                                " ... 100%", 0.8f, 0.032f, hText);

                            GUI.Label(Gui.RectPC(0.1f, 0.87f, 0.8f, 0.032f), Texts.Get(
                                loadingScreenInfoKey) + " ... " + progress + "%", hText);
                        }
                    }
                    #endregion

                    #region Choose lang.
                    // Only first screen.
                    else if (scrMConB.langChoice && !langChoosen)
                    {
                        // This branch is reached only while texts are not ready,
                        // scrMConB.langChoice is set and no language has been chosen. With fewer
                        // than two texts, the first language's download starts and the choice is
                        // marked done, so this branch is not entered again.
                        if (chooseLangTexts == null || chooseLangTexts.Length < 2)
                        {
                            langChoosen = true;

                            // Hacky, for missing language files.
                            StartCoroutine(scrMConB.StartTextsDownload(0));

                            Debug.LogError("Can't draw language choice screen!" +
                                "\nTexts to choose language are empty or there " +
                                "are not enough of them!");
                        }
                        else if (langIcons == null || langIcons.Length < 2)
                        {
                            // Same fallback when there are fewer than two icons: language 0 is
                            // loaded and an error is logged once.
                            langChoosen = true;

                            // Hacky, for missing language files.
                            StartCoroutine(scrMConB.StartTextsDownload(0));

                            Debug.LogError("Can't draw language choice screen!" +
                                "\nThere are no language icons or there are not " +
                                "enough of them!");
                        }
                        else if (langIcons.Length == 2)
                        {
                            // Exactly two icons give two buttons side by side at x 0.32 and 0.51.
                            // Each passes its index to StartTextsDownload and sets langChoosen, so
                            // the choice ends after one click.
                            langButton = Gui.SetGuiTextFontSize(chooseLangTexts[0],
                                0.16f, 0.032f, langButton);

                            Rect buttonRect = Gui.RectPC(0.32f, 0.82f, 0.17f, 0.11f);

                            if (GUI.Button(buttonRect, new GUIContent(
                                chooseLangTexts[0], langIcons[0]), langButton))
                            {
                                langChoosen = true;
                                StartCoroutine(scrMConB.StartTextsDownload(0));
                            }

                            if (buttonRect.Contains(Event.current.mousePosition))
                            {
                                DrawSimpleBorder(buttonRect, mainButtonBorderHover, 1);
                            }

                            langButton = Gui.SetGuiTextFontSize(chooseLangTexts[1],
                                0.16f, 0.032f, langButton);

                            buttonRect = Gui.RectPC(0.51f, 0.82f, 0.17f, 0.11f);

                            if (GUI.Button(buttonRect, new GUIContent(
                                chooseLangTexts[1], langIcons[1]), langButton))
                            {
                                langChoosen = true;
                                StartCoroutine(scrMConB.StartTextsDownload(1));
                            }

                            if (buttonRect.Contains(Event.current.mousePosition))
                            {
                                DrawSimpleBorder(buttonRect, mainButtonBorderHover, 1);
                            }
                        }
                        else
                        {
                            // With more than two icons no buttons are drawn and langChoosen stays
                            // false, so this warning is logged on every pass.
                            Debug.LogWarning("Bad number of language icons!");
                        }
                    }
                    #endregion
                }
                #endregion
            }
            #endregion
        }
    }

    /// <summary>
    /// Draws exit screen.
    /// </summary>
    private void DrawExitScreen()
    {
        // Only the Pelsavik menu type has an exit page; it shows the logo, a header and an info
        // line.
        if (menuType == MenuType.Pelsavik)
        {
            #region Background & Logo
            GUI.Label(Gui.RectPC(0, 0, 1, 1), string.Empty, lsBackground);

            GUI.Label(Gui.RectPC(0.1f, 0.05f, 0.8f, 0.15f), logo, mcImage);
            #endregion

            #region Header
            Rect r = Gui.RectPC(0.1f, 0.44f, 0.8f, 0.06f);

            hText.font = headerFontBold;
            // Centre alignment and the bold font apply only to the header and are set back to
            // MiddleLeft and headerFont after it.
            hText.alignment = TextAnchor.MiddleCenter;
            hText = Gui.SetGuiTextFontSize(Texts.Get("ExitScreen-Header"), 0.8f, 0.06f, hText);

            GUI.Label(r, Texts.Get("ExitScreen-Header"), hText);
            hText.font = headerFont;
            hText.alignment = TextAnchor.MiddleLeft;
            #endregion

            #region Info
            r = Gui.RectPC(0.1f, 0.6f, 0.8f, 0.1f);
            nText.alignment = TextAnchor.MiddleCenter;
            // The info text is sized by fitting the header string at height 0.05, and its
            // alignment is reset afterwards.
            nText = Gui.SetGuiTextFontSize(Texts.Get("ExitScreen-Header"), 0.8f, 0.05f, nText);

            GUI.Label(r, Texts.Get("ExitScreen-Info"), nText);
            nText.alignment = TextAnchor.MiddleLeft;
            #endregion
        }
        else
        {
            // Other menu types return straight to the 3D view and clear the exit flag, so the
            // warning is logged only once.
            draw3dView = true;
            drawExitScreen = false;
            Debug.LogWarning("No exit screen for this menu type!");
        }
    }
}
