/*
 * Draws an IMGUI overlay: a logo column at the top left with contact rows or buttons stacked below
 * it, an optional floor map at the bottom left, a right-hand column of extra link buttons, and
 * tooltips that follow the mouse. Positions and sizes are screen fractions passed to Gui.RectPC.
 * Every panel that contains the mouse reports it through scrMConB.MouseIsOnGui. While drawing,
 * DrawLogo keeps a running yStart and writes it to the first non-null connector, so that
 * connector's content starts below the last row. Map textures sit in the maps array at index
 * mapID, which SetMapID sets and the drawing code resets to -1 outside view modes 1 and 2.
 */
using UnityEngine;

public partial class GuiBehaviour : MonoBehaviour
{
    void DrawLogo()
    {
        float yStart = 0.0f;

        Rect r;

        // (-1,-1) means the logo size has not been measured yet. After the first measurement the
        // cached value is reused, so later frames skip Gui.GetImageSizePC.
        if (logoSize == -Vector2.one)
        {
            logoSize = Gui.GetImageSizePC(logo, mcImage);
        }

        r = Gui.RectPC(0.0f, 0.0f, logoSize.x, logoSize.y);
        // The same hover test runs before each panel in this file, so the mouse is reported over
        // every drawn area, not only over buttons.
        if (r.Contains(Event.current.mousePosition))
        {
            scrMConB.MouseIsOnGui();
        }

        GUI.Label(r, logo, mcImage);

        // yStart moves to just below the logo plus a 0.006 gap. For example, a logo 0.1 tall gives
        // 0.106.
        yStart += logoSize.y + 0.006f;

        // Only one connector gets the offset, chosen in the order dbConnector, onlineScript,
        // quasatroConnector. This block repeats after each section, so the last write leaves the
        // connector below the lowest drawn row.
        if (dbConnector != null)
        {
            dbConnector.startY = yStart;
        }
        else if (onlineScript != null)
        {
            onlineScript.m_fStartY = yStart;
        }
        else if (quasatroConnector != null)
        {
            quasatroConnector.startY = yStart;
        }

        // nText is a shared style changed here. Font and alignment are restored at the end of this
        // block, but fontSize stays 15 for later users.
        if (this.logoAddition == LogoAddition.ContactNumber || this.logoAddition == LogoAddition.Both)
        {
            nText.font = textFontBold;
            nText.fontSize = 15;
            nText.alignment = TextAnchor.MiddleCenter;

            // The comparison treats Texts.Get returning "!BAD_KEY:key!" as a missing entry, so a
            // row is drawn only when its text key exists.
            if (Texts.Get("hotline") != "!BAD_KEY:hotline!")
            {
                r = Gui.RectPC(0.0f, yStart, logoSize.x, 0.04f);
                if (r.Contains(Event.current.mousePosition))
                {
                    scrMConB.MouseIsOnGui();
                }

                GUI.Label(r, string.Empty, mmBackground2);

                // The icon takes a 0.025-wide cell at the left, while the centred text spans the
                // full logo width on top of it.
                GUI.Label(Gui.RectPC(0.0f, yStart, 0.025f, 0.04f), mainMenuIcons[19], bcButton);
                GUI.Label(Gui.RectPC(0.0f, yStart, logoSize.x, 0.04f), Texts.Get("hotline"), nText);

                // Each row is 0.04 tall, and the step is 0.042, which leaves a 0.002 gap.
                yStart += 0.042f;

                if (Texts.Get("phone_time") != "!BAD_KEY:phone_time!")
                {
                    r = Gui.RectPC(0.0f, yStart, logoSize.x, 0.04f);
                    if (r.Contains(Event.current.mousePosition))
                    {
                        scrMConB.MouseIsOnGui();
                    }

                    GUI.Label(r, string.Empty, mmBackground2);

                    GUI.Label(Gui.RectPC(0.0f, yStart, 0.025f, 0.04f), mainMenuIcons[20], bcButton);
                    GUI.Label(Gui.RectPC(0.0f, yStart, logoSize.x, 0.04f), Texts.Get("phone_time"), nText);

                    // Both branches end the block with the same total: 0.042 + 0.004 without a
                    // phone_time row, and 0.042 + 0.046 with one. A logo 0.1 tall ends at 0.152 or
                    // 0.194.
                    yStart += 0.046f;

                    if (dbConnector != null)
                    {
                        dbConnector.startY = yStart;
                    }
                    else if (onlineScript != null)
                    {
                        onlineScript.m_fStartY = yStart;
                    }
                    else if (quasatroConnector != null)
                    {
                        quasatroConnector.startY = yStart;
                    }
                }
                else
                {
                    yStart += 0.004f;

                    if (dbConnector != null)
                    {
                        dbConnector.startY = yStart;
                    }
                    else if (onlineScript != null)
                    {
                        onlineScript.m_fStartY = yStart;
                    }
                    else if (quasatroConnector != null)
                    {
                        quasatroConnector.startY = yStart;
                    }
                }
            }
            else if (Texts.Get("hotline1") != "!BAD_KEY:hotline1!" && Texts.Get("hotline2") != "!BAD_KEY:hotline2!")
            {
                r = Gui.RectPC(0.0f, yStart, logoSize.x, 0.04f);
                if (r.Contains(Event.current.mousePosition))
                {
                    scrMConB.MouseIsOnGui();
                }

                GUI.Label(r, string.Empty, mmBackground2);

                GUI.Label(Gui.RectPC(0.0f, yStart, 0.025f, 0.04f), mainMenuIcons[19], bcButton);
                GUI.Label(Gui.RectPC(0.0f, yStart, logoSize.x, 0.04f), Texts.Get("hotline1"), nText);

                yStart += 0.042f;

                r = Gui.RectPC(0.0f, yStart, logoSize.x, 0.04f);
                if (r.Contains(Event.current.mousePosition))
                {
                    scrMConB.MouseIsOnGui();
                }

                GUI.Label(r, string.Empty, mmBackground2);

                GUI.Label(Gui.RectPC(0.0f, yStart, 0.025f, 0.04f), mainMenuIcons[19], bcButton);
                GUI.Label(Gui.RectPC(0.0f, yStart, logoSize.x, 0.04f), Texts.Get("hotline2"), nText);

                yStart += 0.042f;

                if (Texts.Get("phone_time") != "!BAD_KEY:phone_time!")
                {
                    r = Gui.RectPC(0.0f, yStart, logoSize.x, 0.04f);
                    if (r.Contains(Event.current.mousePosition))
                    {
                        scrMConB.MouseIsOnGui();
                    }

                    GUI.Label(r, string.Empty, mmBackground2);

                    GUI.Label(Gui.RectPC(0.0f, yStart, 0.025f, 0.04f), mainMenuIcons[20], bcButton);
                    GUI.Label(Gui.RectPC(0.0f, yStart, logoSize.x, 0.04f), Texts.Get("phone_time"), nText);

                    yStart += 0.046f;

                    if (dbConnector != null)
                    {
                        dbConnector.startY = yStart;
                    }
                    else if (onlineScript != null)
                    {
                        onlineScript.m_fStartY = yStart;
                    }
                    else if (quasatroConnector != null)
                    {
                        quasatroConnector.startY = yStart;
                    }
                }
                else
                {
                    yStart += 0.004f;

                    if (dbConnector != null)
                    {
                        dbConnector.startY = yStart;
                    }
                    else if (onlineScript != null)
                    {
                        onlineScript.m_fStartY = yStart;
                    }
                    else if (quasatroConnector != null)
                    {
                        quasatroConnector.startY = yStart;
                    }
                }
            }

            nText.font = textFont;
            nText.alignment = TextAnchor.MiddleLeft;
        }

        if (this.logoAddition == LogoAddition.ContactForm || this.logoAddition == LogoAddition.Both)
        {
            // Non-Sylevik menus show the hotline text as a contact-form button; this button does
            // not advance yStart or update the connectors.
            if (menuType != MenuType.Sylevik)
            {
                mmButton.font = textFontBold;
                mmButton.fontSize = 16;
                // Font and colour are restored after the button, but fontSize 16 is left on
                // mmButton.
                mmButton.normal.textColor = textActiveColor;

                r = Gui.RectPC(0.0f, yStart, logoSize.x, 0.04f);
                if (r.Contains(Event.current.mousePosition))
                {
                    scrMConB.MouseIsOnGui();
                }

                GUI.Label(r, string.Empty, mmBackground2);
                // Application.ExternalCall runs a JavaScript function in the hosting page.
                // Fullscreen is turned off first, before that function runs.
                if (GUI.Button(Gui.RectPC(0.0f, yStart, logoSize.x, 0.04f), new GUIContent(Texts.Get("hotline"), mainMenuIcons[19]), mmButton))
                {
                    if (Screen.fullScreen)
                    {
                        scrMConB.ApplyFullScreen(false);
                    }
                    Application.ExternalCall("SendEmailStart");
                }

                mmButton.font = textFont;
                mmButton.normal.textColor = textNormalColor;
            }
            else
            {
                mmButton.font = textFontBold;
                mmButton.fontSize = 12;

                r = Gui.RectPC(0.0f, yStart, logoSize.x, 0.04f);
                if (r.Contains(Event.current.mousePosition))
                {
                    scrMConB.MouseIsOnGui();
                }

                GUI.Label(r, string.Empty, mmBackground2);
                if (GUI.Button(Gui.RectPC(0.0f, yStart, logoSize.x, 0.04f), new GUIContent(Texts.Get("SendProject"), mainMenuIcons[24]), mmButton))
                {
                    if (Screen.fullScreen)
                    {
                        scrMConB.ApplyFullScreen(false);
                    }
                    // The Sylevik button passes the summary HTML from scrMConB to the page
                    // function. Unlike the other branch, it advances yStart and updates the
                    // connector.
                    Application.ExternalCall("SendConfStart", scrMConB.GetSummaryHtmlPL());
                }

                yStart += 0.046f;

                mmButton.font = textFont;

                if (dbConnector != null)
                {
                    dbConnector.startY = yStart;
                }
                else if (onlineScript != null)
                {
                    onlineScript.m_fStartY = yStart;
                }
                else if (quasatroConnector != null)
                {
                    quasatroConnector.startY = yStart;
                }
            }
        }

        // The map is drawn only when maps are available. Otherwise, Sylevik menus get a creator
        // link at a fixed position near the bottom left instead.
        if (scrMConB.AreMapsAvailable)
        {
            if (mapID >= 0 && showMap)
            {
                if (scrMCamB.GetViewModeNr() == 1 || scrMCamB.GetViewModeNr() == 2)
                {
                    DrawMap();
                }
                else
                {
                    // Outside view modes 1 and 2 the map selection is cleared, so after switching
                    // back the map stays hidden until SetMapID is called again.
                    mapID = -1;
                }
            }
        }
        else if (menuType == MenuType.Sylevik)
        {
            mmButton.fontSize = 11;
            // The 5-pixel content offset shifts the caption right inside the button. It is reset
            // to zero after the button is drawn.
            mmButton.contentOffset = new Vector2(5.0f, 0.0f);

            r = Gui.RectPC(0.0f, 0.91f, 0.12f, 0.04f);
            if (r.Contains(Event.current.mousePosition))
            {
                scrMConB.MouseIsOnGui();
            }

            GUI.Label(r, string.Empty, mmBackground);
            if (GUI.Button(r, Texts.Get("creator"), mmButton))
            {
                // The language number is passed as both arguments of the page function.
                Application.ExternalCall("OpenWWW", scrMConB.GetLangNr(), scrMConB.GetLangNr());
            }

            mmButton.contentOffset = Vector2.zero;
        }

        // The extra menu forms its own column at x 0.75, starting again from 0.01. It does not
        // touch the connectors, and it is skipped while the custom menu is drawn.
        if (extraMenu.Length > 0 && !drawCustomMenu)
        {
            yStart = 0.01f;

            for (int i = 0; i < extraMenu.Length; i++)
            {
                switch (extraMenu[i])
                {
                    case ExtraMenu.ContactForm:
                        mmButton.fontSize = 15;
                        mmButton.normal.textColor = textActiveColor;

                        r = Gui.RectPC(0.75f, yStart, 0.255f, 0.04f);
                        if (r.Contains(Event.current.mousePosition))
                        {
                            scrMConB.MouseIsOnGui();
                        }

                        GUI.Label(r, string.Empty, mmBackground2);
                        // The icon index and the Texts keys come from the entry's position i, not
                        // from its type. For {Page, ContactForm}, the Page entry uses icon 20 and
                        // "www_name_0", and ContactForm uses icon 21. mainMenuIcons therefore
                        // needs at least 20 + extraMenu.Length entries.
                        if (GUI.Button(r, new GUIContent(Texts.Get("send_form"), mainMenuIcons[20 + i]), mmButton))
                        {
                            if (Screen.fullScreen)
                            {
                                scrMConB.ApplyFullScreen(false);
                            }
                            Application.ExternalCall("SendEmailStart");
                        }

                        mmButton.normal.textColor = textNormalColor;

                        // Buttons are 0.04 tall with a 0.045 pitch, so each entry sits 0.005 below
                        // the previous one.
                        yStart += 0.045f;
                        break;

                    case ExtraMenu.Page:
                        mmButton.fontSize = 15;
                        mmButton.normal.textColor = textActiveColor;

                        r = Gui.RectPC(0.75f, yStart, 0.255f, 0.04f);
                        if (r.Contains(Event.current.mousePosition))
                        {
                            scrMConB.MouseIsOnGui();
                        }

                        GUI.Label(r, string.Empty, mmBackground2);
                        if (GUI.Button(r, new GUIContent(Texts.Get("www_name_" + i), mainMenuIcons[20 + i]), mmButton))
                        {
                            if (Screen.fullScreen)
                            {
                                scrMConB.ApplyFullScreen(false);
                            }
                            Application.ExternalCall("OpenProductPage", Texts.Get("www_url_" + i));
                        }

                        mmButton.normal.textColor = textNormalColor;

                        yStart += 0.045f;
                        break;

                    // ContactPage is drawn and handled exactly like Page, using the same
                    // "www_name_i" and "www_url_i" keys.
                    case ExtraMenu.ContactPage:
                        mmButton.fontSize = 15;
                        mmButton.normal.textColor = textActiveColor;

                        r = Gui.RectPC(0.75f, yStart, 0.255f, 0.04f);
                        if (r.Contains(Event.current.mousePosition))
                        {
                            scrMConB.MouseIsOnGui();
                        }

                        GUI.Label(r, string.Empty, mmBackground2);
                        if (GUI.Button(r, new GUIContent(Texts.Get("www_name_" + i), mainMenuIcons[20 + i]), mmButton))
                        {
                            if (Screen.fullScreen)
                            {
                                scrMConB.ApplyFullScreen(false);
                            }
                            Application.ExternalCall("OpenProductPage", Texts.Get("www_url_" + i));
                        }

                        mmButton.normal.textColor = textNormalColor;

                        yStart += 0.045f;
                        break;
                }
            }
        }
    }

    void DrawMap()
    {
        // DrawLogo already checks these conditions, but repeating them here lets DrawMap be called
        // on its own.
        if (mapID >= 0 && showMap)
        {
            if (scrMCamB.GetViewModeNr() == 1 || scrMCamB.GetViewModeNr() == 2)
            {
                // A null entry at a valid index shows a loading icon in place of the map. mapID
                // must be below maps.Length, or the indexing throws.
                if (maps[mapID] != null)
                {
                    // The map is 0.156 wide and keeps its aspect ratio. Its bottom edge is
                    // anchored at 0.93, so a height of 0.2 puts the top at 0.73.
                    mapHeight = Gui.CalcImageHeight(maps[mapID], 0.156f, icButton);

                    mapRect = Gui.RectPC(0.004f, 0.93f - mapHeight, 0.156f, mapHeight);
                    if (mapRect.Contains(Event.current.mousePosition))
                    {
                        scrMConB.MouseIsOnGui();
                    }
                    GUI.Label(mapRect, maps[mapID], icButton);
                }
                else
                    DrawLoadingIcon(Gui.RectPC(0.008f, 0.93f, 0.04f, 0.07f));
            }
            else
            {
                mapID = -1;
            }
        }
    }

    /// <summary>
    /// No range check is done here. A negative id hides the map, and any non-negative id must be a
    /// valid index into maps before the next draw.
    /// </summary>
    public void SetMapID(int id)
    {
        this.mapID = id;
    }

    /// <summary>
    /// Each non-null map is replaced by a mirrored copy. Calling this twice restores the original
    /// orientation.
    /// </summary>
    public void ReflectMaps()
    {
        for (int i = 0; i < maps.Length; i++)
        {
            if (maps[i] != null)
            {
                maps[i] = FlipTexture(maps[i]);
            }
        }
    }

    /// <summary>
    /// Mirrors the texture horizontally: pixel (i, j) goes to (width - 1 - i, j), so in a 4-wide
    /// texture column 0 becomes column 3. GetPixel needs the source to be readable. Apply uploads
    /// the written pixels, and without it the new texture would not show them.
    /// </summary>
    Texture2D FlipTexture(Texture2D original)
    {
        Texture2D dest = new Texture2D(original.width, original.height);

        int xN = original.width;
        int yN = original.height;

        for (var i = 0; i < xN; i++)
        {
            for (var j = 0; j < yN; j++)
            {
                dest.SetPixel(xN - i - 1, j, original.GetPixel(i, j));
            }
        }

        dest.Apply();
        return dest;
    }

    /// <summary>
    /// After this runs, maps is null, so DrawMap and ReflectMaps would throw until a new array is
    /// assigned.
    /// </summary>
    void DestroyAllMaps()
    {
        for (int i = 0; i < maps.Length; i++)
        {
            if (maps[i] != null)
            {
                DestroyImmediate(maps[i]);
                maps[i] = null;
            }
        }
        maps = null;
    }

    void DrawTooltips()
    {
        // GUI.tooltip is filled by controls with tooltip content drawn earlier in the same GUI
        // pass, so this must run after those controls.
        if (GUI.tooltip != string.Empty)
        {
            Vector2 mousePos = Input.mousePosition;
            // Input.mousePosition counts y from the bottom of the screen. Flipping it matches GUI
            // coordinates, which count from the top.
            mousePos.y = Screen.height - mousePos.y;

            nText.fontSize = 12;

            float w = Gui.CalcContentWidthPC(new GUIContent(GUI.tooltip), nText);
            // The 0.01 of padding in width, and 0.014 in height, is the inset of the text label
            // inside the background: 0.005 on each side and 0.007 at the top and bottom.
            w += 0.01f;

            float h = Gui.CalcContentHeightPC(new GUIContent(GUI.tooltip), w, nText);
            h += 0.014f;

            Vector2 tooltipPos = Vector2.zero;
            tooltipPos.x = mousePos.x / Screen.width;

            // If the box would pass the right edge plus a 0.005 margin, it shifts left by the
            // overflow. At x 0.9 with w 0.15, the sum is 1.055, so x becomes 0.845 and the right
            // edge 0.995.
            float checkSum = tooltipPos.x + w + 0.005f;
            if (checkSum > 1.0f)
            {
                tooltipPos.x -= checkSum - 1.0f;
            }

            tooltipPos.y = mousePos.y / Screen.height;
            // The box normally sits 0.02 below the cursor. If the sum passes 1, it flips to end
            // 0.007 above the cursor: y 0.95 with h 0.05 gives 1.027, so y becomes 0.893.
            checkSum = tooltipPos.y + h + 0.027f;

            if (checkSum > 1.0f)
            {
                tooltipPos.y -= h + 0.007f;
            }
            else
            {
                tooltipPos.y += 0.02f;
            }

            // Background, then text, then border: each later call is drawn over the earlier ones.
            GUI.Label(Gui.RectPC(tooltipPos.x, tooltipPos.y, w, h), string.Empty, mmBackground);

            GUI.Label(Gui.RectPC(tooltipPos.x + 0.005f, tooltipPos.y + 0.007f, w - 0.01f, h - 0.014f), GUI.tooltip, nText);

            DrawSimpleBorder(Gui.RectPC(tooltipPos.x, tooltipPos.y, w, h), interspaceTextures[1], 1.0f);
        }
    }

    /// <summary>
    /// Same placement as DrawTooltips, with 0.004 side insets and a larger offset below the cursor
    /// (0.03, with a 0.037 fit margin). Colour and alignment are restored afterwards, but fontSize
    /// 14 stays on nText.
    /// </summary>
    void DrawPelsavikTooltips()
    {
        if (GUI.tooltip != string.Empty)
        {
            Vector2 mousePos = Input.mousePosition;
            mousePos.y = Screen.height - mousePos.y;

            nText.fontSize = 14;
            nText.normal.textColor = textActiveColor;
            nText.alignment = TextAnchor.MiddleCenter;

            float w = Gui.CalcContentWidthPC(new GUIContent(GUI.tooltip), nText);
            w += 0.008f;

            float h = Gui.CalcContentHeightPC(new GUIContent(GUI.tooltip), w, nText);
            h += 0.014f;

            Vector2 tooltipPos = Vector2.zero;
            tooltipPos.x = mousePos.x / Screen.width;

            float checkSum = tooltipPos.x + w + 0.005f;
            if (checkSum > 1.0f)
            {
                tooltipPos.x -= checkSum - 1.0f;
            }

            tooltipPos.y = mousePos.y / Screen.height;

            checkSum = tooltipPos.y + h + 0.037f;

            if (checkSum > 1.0f)
            {
                tooltipPos.y -= h + 0.007f;
            }
            else
            {
                tooltipPos.y += 0.030f;
            }

            GUI.Label(Gui.RectPC(tooltipPos.x, tooltipPos.y, w, h), string.Empty, mmBackground);

            GUI.Label(Gui.RectPC(tooltipPos.x + 0.004f, tooltipPos.y + 0.007f, w - 0.008f, h - 0.014f), GUI.tooltip, nText);

            DrawSimpleBorder(Gui.RectPC(tooltipPos.x, tooltipPos.y, w, h), this.mainBorder, 1.0f);

            nText.normal.textColor = textNormalColor;
            nText.alignment = TextAnchor.MiddleLeft;
        }
    }
    
    /// <summary>
    /// Stores the flat set, the flat number and its info, and turns on both the 3D view and the
    /// main menu flags. Nothing here turns them off.
    /// </summary>
    public void Draw3dView(int setNr, int flatNr, FlatInfo fI)
    {
        draw3dView = true;
        drawMainMenu = true;
        this.activeFlatSetNr = setNr;
        this.activeFlatNr = flatNr;
        scrFI = fI;
    }

    public bool Drawing3dView()
    {
        return draw3dView;
    }
}
