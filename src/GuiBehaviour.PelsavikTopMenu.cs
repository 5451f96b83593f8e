/*
 * Draws the top menu bar in one of three layouts, chosen by pelsavikMenuVersion, and turns clicks
 * into a change of the open panel or of the edit mode. Each element is placed by hand. A float
 * cursor for x, y, width and height moves from box to box and is turned into a Rect by Gui.RectPC,
 * so the order of the steps decides where everything lands. Panel buttons go through
 * ChangePelsavikMenuContent and edit-mode buttons go through scrMConB. The shared styles mmButton,
 * sbButton, sbButtonActive, nText and mcImage are changed for one element and then set back.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class GuiBehaviour : MonoBehaviour
{
  /// <summary>
  /// This uses Unity's immediate-mode GUI, so it must run during an OnGUI pass. All geometry is
  /// recomputed on every call. Highlights are read from the current pelsavikMenuContent, the edit
  /// mode and the camera view mode each time, so they follow state changes made elsewhere without
  /// any extra bookkeeping here.
  /// </summary>
  private void DrawPelsavikTopMenu()
  {
    // The same Rect is reused. Each outer box and each inner button overwrites it just before it
    // is drawn.
    Rect rect;
    // These are cursor values in the units Gui.RectPC takes. They are reused for every element,
    // and each block sets or shifts them in turn. The last three are used only by particular
    // layouts: a saved column start, a standard column width, and a standard row height.
    float xInPC = 0f, yInPC = 0f, widthInPC = 0f, heightInPC = 0f, xOffsetInPC = 0f, widthGardenEditorPC = 0f, widthAddButtonInPC = 0f;
    // These two font sizes are saved so that a temporary font change for a large edit-mode button
    // can be undone. The first layout does not use them.
    int defaultFontBaseSize1, defaultFontBaseSize2;
    // This holds the text and tooltip of the element being drawn, for the view-mode label and for
    // the third layout's buttons.
    GUIContent guiContent;
    // This is the text key for the active flat. It is built again in each layout that shows the
    // free-area label.
    string label = string.Empty;

    //panel
    rect = Gui.RectPC(-0.004f, -.007f, 1.008f, 0.128f);
    // The strip starts at −0.004 and −0.007 and is 1.008 wide, so it reaches 0.004 past each side
    // of the 0-to-1 range. Its top lies above 0. The mmBackground label has no text and only
    // paints the area.
    GUI.Label(rect, string.Empty, mmBackground);
    // The border is drawn after the fill, so it sits on top of it.
    DrawSimpleBorder(rect, mainBorder);

    // The pointer is reported to the controller whenever it is over the menu panel, before any
    // layout-specific drawing.
    if (rect.Contains(Event.current.mousePosition))
      scrMConB.MouseIsOnGui();

    // Only the three versions below draw anything beyond the panel. Any other value leaves just
    // the background, border and mouse report drawn above.
    switch (pelsavikMenuVersion)
    {
      // In this layout the logo, the flat name and the flat/garden pair fill the space left of x =
      // 0.4. Two rows of four equal boxes fill the space from 0.404 rightwards. The first row is
      // always the same, and the second row follows the edit mode.
      case MenuVersion.I:
        // -Vector2.one marks the logo size as not yet measured, so it is measured on the first
        // draw and reused after that.
        if (logoSize == -Vector2.one)
          logoSize = Gui.GetImageSizePC(logo, mcImage);

        //logo
        xInPC = 0.004f;
        // The 0.007 top margin is the common y for the first row of every layout.
        yInPC = 0.007f;
        // The logo keeps its aspect ratio at a fixed height of 0.107. For example, a 200×100 logo
        // gives a width of 0.107 × 2 = 0.214.
        widthInPC = 0.107f * logoSize.x / logoSize.y;
        heightInPC = 0.107f;
        // mcImage is a shared style. The logo background is set only for this label and is cleared
        // again after the label is drawn.
        mcImage.normal.background = (Texture2D)logoBackground;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        // The logo texture is drawn as the content of a text-free label, so mcImage decides how it
        // is scaled inside the rect.
        GUI.Label(rect, logo, mcImage);
        DrawSimpleBorder(rect, mainBorder);
        mcImage.normal.background = null;

        //covered flat name
        xInPC += widthInPC + 0.004f;
        // The name box fills the space from the logo to 0.4, less a 0.004 margin. For example,
        // with the 0.214 logo, x = 0.222 and the width is 0.174.
        widthInPC = 0.4f - xInPC - 0.004f;
        // The name box is 0.05 high, the same height as one button row, so the mode boxes can
        // start one row lower.
        heightInPC = 0.05f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        // This is the outer box only. The name text is drawn in a smaller rect inside it.
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);

        //flat name existence
        xInPC += 0.004f;
        yInPC += 0.007f;
        // The width keeps 0.004 clear on both sides inside the box. With x = 0.226 the text gets
        // 0.4 − 0.226 − 0.008 = 0.166.
        widthInPC = 0.4f - xInPC - 2 * 0.004f;
        // A height of 0.038 leaves a small margin inside the 0.05 box, starting 0.007 below its
        // top.
        heightInPC = 0.038f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        // nText is shared. Its font size is fitted to the flat name here, and its alignment is put
        // back to MiddleLeft after the label.
        nText = Gui.SetGuiTextFontSize(FlatDB.GetFlatsFullName(activeFlatSetNr, activeFlatNr), widthInPC, heightInPC, nText);
        nText.alignment = TextAnchor.MiddleCenter;
        GUI.Label(rect, FlatDB.GetFlatsFullName(activeFlatSetNr, activeFlatNr), nText);
        nText.alignment = TextAnchor.MiddleLeft;

        //edit mode
        mmButton.alignment = TextAnchor.MiddleCenter;
        // The cursor moves back to the name box's left edge, so the mode pair lines up under it.
        xInPC -= 0.004f;
        // The second row starts at 0.007 + 0.05 + 0.007 = 0.064. This is the first row's margin,
        // its height and one more margin.
        yInPC = 0.007f + 0.05f + 0.007f;
        // The flat and garden mode boxes split the remaining width to 0.4 into two halves.
        widthInPC = (0.4f - xInPC - 2 * 0.004f) / 2;
        heightInPC = 0.05f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        //flat
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 0.014f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        // The font is sized from the garden label and then used for the flat button as well, so
        // both mode buttons share one size.
        mmButton = Gui.SetGuiTextFontSize(Texts.Get("EditMode-Garden"), widthInPC, heightInPC, mmButton);
        // Only the active colour is set here. When flat mode is off, the button keeps whatever
        // colour mmButton already has.
        if (scrMConB.FlatEditMode)
          mmButton.normal.textColor = textActiveColor;
        // A click on the mode that is already active does nothing. A switch first closes any open
        // panel and then changes the mode.
        if (GUI.Button(rect, new GUIContent(Texts.Get("EditMode-Flat"), Texts.Get("EditMode-Flat-Tooltip")), mmButton))
          if (!scrMConB.FlatEditMode)
          {
            ChangePelsavikMenuContent(MenuContent.None);
            scrMConB.OnFlatEditMode();
          }
        // The hover border is drawn on the inner rect after the button. It is drawn whenever the
        // pointer is inside it, whether or not there was a click.
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        //garden
        xInPC += widthInPC + 2 * 0.004f;
        yInPC = 0.007f + 0.05f + 0.007f;
        // The width grows back to the outer 0.085, so the garden box ends at 0.311 + 0.085 =
        // 0.396, just inside 0.4.
        widthInPC += 2 * 0.004f;
        // The y was set back to the row's top two steps above, and the height is set back to the
        // full 0.05 here.
        heightInPC = 0.05f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 0.014f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        // Both colours are set here. The flat button above set only the active one.
        if (!scrMConB.FlatEditMode)
          mmButton.normal.textColor = textActiveColor;
        else
          mmButton.normal.textColor = textNormalColor;
        // The same rule as the flat button applies: clicking the garden button in garden mode does
        // nothing.
        if (GUI.Button(rect, new GUIContent(Texts.Get("EditMode-Garden"), Texts.Get("EditMode-Garden-Tooltip")), mmButton))
          if (scrMConB.FlatEditMode)
          {
            ChangePelsavikMenuContent(MenuContent.None);
            scrMConB.OnGardenEditMode();
          }
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        // The colour is reset before the right-hand rows so that none of them starts out
        // highlighted.
        mmButton.normal.textColor = textNormalColor;

        //view modes
        icButton.normal.background = (Texture2D)mainBackground;
        // The font is fitted to "HomeLocation" using the inner size of the garden button. Every
        // button drawn after this reuses that size.
        mmButton = Gui.SetGuiTextFontSize(Texts.Get("HomeLocation"), widthInPC, heightInPC, mmButton);
        // The right-hand part starts 0.004 after the 0.4 boundary, which leaves a gap next to the
        // mode boxes.
        xInPC = 0.4f + 0.004f;
        yInPC = 0.007f;
        // Four outer boxes of 0.145 with 0.004 gaps, starting at 0.404, end at 0.996, which is
        // inside the panel's right edge.
        widthInPC = 0.14500001f;
        heightInPC = 0.05f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        // The height loses 0.007 at top and bottom, so each right-hand button is 0.137 × 0.036.
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        mmButton.alignment = TextAnchor.MiddleCenter;
        // The button text is coloured active only while its own panel is open. The colour is reset
        // to normal right after the button.
        if (pelsavikMenuContent == MenuContent.ViewModes)
          mmButton.normal.textColor = textActiveColor;
        // This is the toggle used by almost every panel button. A click while the button's panel
        // is open closes it to None, and any other click opens that panel in place of whatever was
        // open.
        if (GUI.Button(rect, new GUIContent(Texts.Get("viewModes"), Texts.Get("ViewModes-Tooltip")), mmButton))
          if (pelsavikMenuContent == MenuContent.ViewModes)
            ChangePelsavikMenuContent(MenuContent.None);
          else
            ChangePelsavikMenuContent(MenuContent.ViewModes);
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.normal.textColor = textNormalColor;

        //screenshot
        widthInPC += 2 * 0.004f;
        heightInPC = 0.05f;
        xInPC += widthInPC;
        yInPC = 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        mmButton.alignment = TextAnchor.MiddleCenter;
        // The screenshot button opens the MegaGrab panel.
        if (pelsavikMenuContent == MenuContent.MegaGrab)
          mmButton.normal.textColor = textActiveColor;
        if (GUI.Button(rect, new GUIContent(Texts.Get("Screenshot"), Texts.Get("Screenshot-Tooltip")), mmButton))
          if (pelsavikMenuContent == MenuContent.MegaGrab)
            ChangePelsavikMenuContent(MenuContent.None);
          else
            ChangePelsavikMenuContent(MenuContent.MegaGrab);
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.normal.textColor = textNormalColor;

        //network
        widthInPC += 2 * 0.004f;
        heightInPC = 0.05f;
        xInPC += widthInPC;
        yInPC = 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        mmButton.alignment = TextAnchor.MiddleCenter;
        if (pelsavikMenuContent == MenuContent.Network)
          mmButton.normal.textColor = textActiveColor;
        // In this layout Network and Help only toggle their panels and do not change the edit
        // mode.
        if (GUI.Button(rect, new GUIContent(Texts.Get("Network"), Texts.Get("Network-Tooltip")), mmButton))
          if (pelsavikMenuContent == MenuContent.Network)
            ChangePelsavikMenuContent(MenuContent.None);
          else
            ChangePelsavikMenuContent(MenuContent.Network);
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.normal.textColor = textNormalColor;

        //help
        widthInPC += 2 * 0.004f;
        heightInPC = 0.05f;
        xInPC += widthInPC;
        yInPC = 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        mmButton.alignment = TextAnchor.MiddleCenter;
        if (pelsavikMenuContent == MenuContent.Help)
          mmButton.normal.textColor = textActiveColor;
        if (GUI.Button(rect, new GUIContent(Texts.Get("help"), Texts.Get("Help-Tooltip")), mmButton))
          if (pelsavikMenuContent == MenuContent.Help)
            ChangePelsavikMenuContent(MenuContent.None);
          else
            ChangePelsavikMenuContent(MenuContent.Help);
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.normal.textColor = textNormalColor;

        // The second row on the right depends on the edit mode. Flat mode shows the home tools
        // here, and garden mode shows the garden tools.
        if (scrMConB.FlatEditMode)
        {
          //editlist
          xInPC = 0.4f + 0.004f;
          // The tools row sits at the same 0.064 as the mode boxes on the left.
          yInPC = 0.007f + 0.05f + 0.007f;
          // The width starts again from the full 0.145, because the cursor still holds the help
          // button's inner values.
          widthInPC = 0.14500001f;
          heightInPC = 0.05f;
          rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
          GUI.Label(rect, string.Empty, mmBackground2);
          DrawSimpleBorder(rect, mainBorder);
          xInPC += 0.004f;
          yInPC += 0.007f;
          widthInPC -= 2 * 0.004f;
          heightInPC -= 2 * 0.007f;
          rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
          mmButton.alignment = TextAnchor.MiddleCenter;
          if (pelsavikMenuContent == MenuContent.EditList)
            mmButton.normal.textColor = textActiveColor;
          if (GUI.Button(rect, new GUIContent(Texts.Get("EditList"), Texts.Get("EditList-Tooltip")), mmButton))
            if (pelsavikMenuContent == MenuContent.EditList)
              ChangePelsavikMenuContent(MenuContent.None);
            else
              ChangePelsavikMenuContent(MenuContent.EditList);
          if (rect.Contains(Event.current.mousePosition))
            DrawSimpleBorder(rect, controlsButtonBorderHover);
          mmButton.normal.textColor = textNormalColor;

          //color scheme
          xInPC += widthInPC + 2 * 0.004f;
          yInPC = 0.007f + 0.05f + 0.007f;
          widthInPC += 2 * 0.004f;
          heightInPC = 0.05f;
          rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
          GUI.Label(rect, string.Empty, mmBackground2);
          DrawSimpleBorder(rect, mainBorder);
          xInPC += 0.004f;
          yInPC += 0.007f;
          widthInPC -= 2 * 0.004f;
          heightInPC -= 2 * 0.007f;
          rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
          mmButton.alignment = TextAnchor.MiddleCenter;
          // The colour scheme button is tied to the Design panel.
          if (pelsavikMenuContent == MenuContent.Design)
            mmButton.normal.textColor = textActiveColor;
          if (GUI.Button(rect, new GUIContent(Texts.Get("ColorSchemes"), Texts.Get("ColorSchemes-Tooltip")), mmButton))
            if (pelsavikMenuContent == MenuContent.Design)
              ChangePelsavikMenuContent(MenuContent.None);
            else
              ChangePelsavikMenuContent(MenuContent.Design);
          if (rect.Contains(Event.current.mousePosition))
            DrawSimpleBorder(rect, controlsButtonBorderHover);
          mmButton.normal.textColor = textNormalColor;

          //home furnishing
          xInPC += widthInPC + 2 * 0.004f;
          yInPC = 0.007f + 0.05f + 0.007f;
          widthInPC += 2 * 0.004f;
          heightInPC = 0.05f;
          rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
          GUI.Label(rect, string.Empty, mmBackground2);
          DrawSimpleBorder(rect, mainBorder);
          xInPC += 0.004f;
          yInPC += 0.007f;
          widthInPC -= 2 * 0.004f;
          heightInPC -= 2 * 0.007f;
          rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
          mmButton.alignment = TextAnchor.MiddleCenter;
          if (pelsavikMenuContent == MenuContent.HomeFurnishings)
            mmButton.normal.textColor = textActiveColor;
          // In this layout the furnishing button always opens HomeFurnishings. It does not check
          // which furnishing script is present.
          if (GUI.Button(rect, new GUIContent(Texts.Get("Furnishing"), Texts.Get("Furnishing-Tooltip")), mmButton))
            if (pelsavikMenuContent == MenuContent.HomeFurnishings)
              ChangePelsavikMenuContent(MenuContent.None);
            else
              ChangePelsavikMenuContent(MenuContent.HomeFurnishings);
          if (rect.Contains(Event.current.mousePosition))
            DrawSimpleBorder(rect, controlsButtonBorderHover);
          mmButton.normal.textColor = textNormalColor;

          //hide list
          xInPC += widthInPC + 2 * 0.004f;
          yInPC = 0.007f + 0.05f + 0.007f;
          widthInPC += 2 * 0.004f;
          heightInPC = 0.05f;
          rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
          GUI.Label(rect, string.Empty, mmBackground2);
          DrawSimpleBorder(rect, mainBorder);
          xInPC += 0.004f;
          yInPC += 0.007f;
          widthInPC -= 2 * 0.004f;
          heightInPC -= 2 * 0.007f;
          rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
          mmButton.alignment = TextAnchor.MiddleCenter;
          if (pelsavikMenuContent == MenuContent.HideList)
            mmButton.normal.textColor = textActiveColor;
          if (GUI.Button(rect, new GUIContent(Texts.Get("HideList"), Texts.Get("HideList-Tooltip")), mmButton))
            if (pelsavikMenuContent == MenuContent.HideList)
              ChangePelsavikMenuContent(MenuContent.None);
            else
              ChangePelsavikMenuContent(MenuContent.HideList);
          if (rect.Contains(Event.current.mousePosition))
            DrawSimpleBorder(rect, controlsButtonBorderHover);
          mmButton.normal.textColor = textNormalColor;
        }
        else
        {
          //vegetation
          xInPC = 0.4f + 0.004f;
          yInPC = 0.007f + 0.05f + 0.007f;
          widthInPC = 0.14500001f;
          heightInPC = 0.05f;
          rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
          GUI.Label(rect, string.Empty, mmBackground2);
          DrawSimpleBorder(rect, mainBorder);
          xInPC += 0.004f;
          yInPC += 0.007f;
          widthInPC -= 2 * 0.004f;
          heightInPC -= 2 * 0.007f;
          rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
          mmButton.alignment = TextAnchor.MiddleCenter;
          if (pelsavikMenuContent == MenuContent.Vegetation)
            mmButton.normal.textColor = textActiveColor;
          // These buttons are drawn only in garden mode, so they open their panels without
          // switching the mode.
          if (GUI.Button(rect, new GUIContent(Texts.Get("Vegetation"), Texts.Get("Vegetation-Tooltip")), mmButton))
            if (pelsavikMenuContent == MenuContent.Vegetation)
              ChangePelsavikMenuContent(MenuContent.None);
            else
              ChangePelsavikMenuContent(MenuContent.Vegetation);
          if (rect.Contains(Event.current.mousePosition))
            DrawSimpleBorder(rect, controlsButtonBorderHover);
          mmButton.normal.textColor = textNormalColor;

          //garden fuenishing
          xInPC += widthInPC + 2 * 0.004f;
          yInPC = 0.007f + 0.05f + 0.007f;
          widthInPC += 2 * 0.004f;
          heightInPC = 0.05f;
          rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
          GUI.Label(rect, string.Empty, mmBackground2);
          DrawSimpleBorder(rect, mainBorder);
          xInPC += 0.004f;
          yInPC += 0.007f;
          widthInPC -= 2 * 0.004f;
          heightInPC -= 2 * 0.007f;
          rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
          mmButton.alignment = TextAnchor.MiddleCenter;
          if (pelsavikMenuContent == MenuContent.GardenFurnishings)
            mmButton.normal.textColor = textActiveColor;
          if (GUI.Button(rect, new GUIContent(Texts.Get("GardenFurnishings"), Texts.Get("GardenFurnishings-Tooltip")), mmButton))
            if (pelsavikMenuContent == MenuContent.GardenFurnishings)
              ChangePelsavikMenuContent(MenuContent.None);
            else
              ChangePelsavikMenuContent(MenuContent.GardenFurnishings);
          if (rect.Contains(Event.current.mousePosition))
            DrawSimpleBorder(rect, controlsButtonBorderHover);
          mmButton.normal.textColor = textNormalColor;

          //home location
          xInPC += widthInPC + 2 * 0.004f;
          yInPC = 0.007f + 0.05f + 0.007f;
          widthInPC += 2 * 0.004f;
          heightInPC = 0.05f;
          rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
          GUI.Label(rect, string.Empty, mmBackground2);
          DrawSimpleBorder(rect, mainBorder);
          xInPC += 0.004f;
          yInPC += 0.007f;
          widthInPC -= 2 * 0.004f;
          heightInPC -= 2 * 0.007f;
          rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
          mmButton.alignment = TextAnchor.MiddleCenter;
          if (pelsavikMenuContent == MenuContent.AreaGizmo)
            mmButton.normal.textColor = textActiveColor;
          if (GUI.Button(rect, new GUIContent(Texts.Get("HomeLocation"), Texts.Get("HomeLocation-Tooltip")), mmButton))
            if (pelsavikMenuContent == MenuContent.AreaGizmo)
              ChangePelsavikMenuContent(MenuContent.None);
            else
              ChangePelsavikMenuContent(MenuContent.AreaGizmo);
          if (rect.Contains(Event.current.mousePosition))
            DrawSimpleBorder(rect, controlsButtonBorderHover);
          mmButton.normal.textColor = textNormalColor;

          //day time
          xInPC += widthInPC + 2 * 0.004f;
          yInPC = 0.007f + 0.05f + 0.007f;
          widthInPC += 2 * 0.004f;
          heightInPC = 0.05f;
          rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
          GUI.Label(rect, string.Empty, mmBackground2);
          DrawSimpleBorder(rect, mainBorder);
          xInPC += 0.004f;
          yInPC += 0.007f;
          widthInPC -= 2 * 0.004f;
          heightInPC -= 2 * 0.007f;
          rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
          mmButton.alignment = TextAnchor.MiddleCenter;
          if (pelsavikMenuContent == MenuContent.Daytimes)
            mmButton.normal.textColor = textActiveColor;
          if (GUI.Button(rect, new GUIContent(Texts.Get("Daytimes"), Texts.Get("Daytimes-Tooltip")), mmButton))
            if (pelsavikMenuContent == MenuContent.Daytimes)
              ChangePelsavikMenuContent(MenuContent.None);
            else
              ChangePelsavikMenuContent(MenuContent.Daytimes);
          if (rect.Contains(Event.current.mousePosition))
            DrawSimpleBorder(rect, controlsButtonBorderHover);
          mmButton.normal.textColor = textNormalColor;
        }

        // The alignment is restored because mmButton is shared with the other layouts and with
        // other drawing.
        mmButton.alignment = TextAnchor.MiddleLeft;
        // The case ends with mmButton's alignment restored. Its font size is still the last one
        // fitted in this layout.
        break;

      // In this layout the first variable is the standard column width of 0.0944 and the second is
      // the standard row height of 0.05. There are two rows of small buttons. A wide bold
      // edit-mode button over each group spans several columns.
      case MenuVersion.II:
        // Most boxes in this layout take this width with small fixed adjustments. Those
        // adjustments keep the groups aligned.
        widthGardenEditorPC = 0.0944f;
        // This value is used as the height of every box in this layout, so each inner button is
        // 0.05 − 0.014 = 0.036 high.
        widthAddButtonInPC = 0.05f;

        // The font is fitted once to "HideList" in a box of 0.0864 × 0.036 and reused by every
        // small button in this layout.
        mmButton = Gui.SetGuiTextFontSize(Texts.Get("HideList"), widthGardenEditorPC - 0.008f, widthAddButtonInPC - 0.014f, mmButton);
        // It is set here and again before each button. That keeps every small button centred even
        // after the edit-mode buttons change the font.
        mmButton.alignment = TextAnchor.MiddleCenter;

        //view modes
        xInPC = 0.004f;
        yInPC = 0.007f;
        widthInPC = widthGardenEditorPC;
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        // The inner rect is 0.0864 × 0.036 at (0.008, 0.014), the same box the font was fitted to.
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        mmButton.alignment = TextAnchor.MiddleCenter;
        if (pelsavikMenuContent == MenuContent.ViewModes)
          mmButton.normal.textColor = textActiveColor;
        // Unlike the later panel buttons, view modes and flat info open without changing the edit
        // mode.
        if (GUI.Button(rect, new GUIContent(Texts.Get("viewModes"), Texts.Get("ViewModes-Tooltip")), mmButton))
          if (pelsavikMenuContent == MenuContent.ViewModes)
            ChangePelsavikMenuContent(MenuContent.None);
          else
            ChangePelsavikMenuContent(MenuContent.ViewModes);
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.normal.textColor = textNormalColor;

        //flat info
        xInPC -= 0.004f;
        // The second row's y comes from the inner y of the row above. For example, 0.014 + 0.05 =
        // 0.064 for the outer top.
        yInPC += widthAddButtonInPC;
        // The full width and height are restored, because the view-modes step shrank them to the
        // inner size.
        widthInPC = widthGardenEditorPC;
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        mmButton.alignment = TextAnchor.MiddleCenter;
        if (pelsavikMenuContent == MenuContent.FlatInfo)
          mmButton.normal.textColor = textActiveColor;
        // The flat info panel toggles like the others.
        if (GUI.Button(rect, new GUIContent(Texts.Get("FlatInfo"), Texts.Get("FlatInfo-Tooltip")), mmButton))
          if (pelsavikMenuContent == MenuContent.FlatInfo)
            ChangePelsavikMenuContent(MenuContent.None);
          else
            ChangePelsavikMenuContent(MenuContent.FlatInfo);
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.normal.textColor = textNormalColor;

        //photo
        xInPC += widthGardenEditorPC + 0.004f;
        // This button returns to the top row.
        yInPC = 0.007f;
        // This column is 0.002 narrower than the standard width, at 0.0924.
        widthInPC = widthGardenEditorPC - 0.002f;
        heightInPC = widthAddButtonInPC;
        // The start of the column is remembered so the button under the wide mode button can
        // return to it.
        xOffsetInPC = xInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        mmButton.alignment = TextAnchor.MiddleCenter;
        // This button is highlighted whenever the view mode number equals 6.
        if (scrMCamB.GetViewModeNr() == 6)
          mmButton.normal.textColor = textActiveColor;
        // If the mode is not available, the click only logs a warning. Entering the mode forces
        // flat edit mode first. The background panel opens only when a GraphicBackground exists. A
        // second click while in the mode closes that panel but does not change the view mode.
        if (GUI.Button(rect, new GUIContent(Texts.Get("elevationCamera"), Texts.Get("elevationCamera_tooltip")), mmButton))
          if (scrMCamB.IsElevationViewModeAvailable)
          {
            if (scrMCamB.GetViewModeNr() != 6)
            {
              if (!scrMConB.FlatEditMode)
                scrMConB.OnFlatEditMode();
              if (GraphicBackground.Get != null)
                ChangePelsavikMenuContent(MenuContent.ElevationBackground);
              // The view mode is set in every case where the mode was not yet active. The panel
              // change before it happens only when a GraphicBackground exists.
              scrMConB.SetElevationViewMode();
            }
            else if (GraphicBackground.Get != null)
              ChangePelsavikMenuContent(MenuContent.None);
          }
          else
            Debug.LogWarning("Elevation mode isn't available!");
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.normal.textColor = textNormalColor;

        //flat
        xInPC += widthInPC + 0.004f * 2;
        // The inner offset is undone so the wide box starts on the top edge.
        yInPC -= 0.007f;
        // The wide mode box spans the three buttons below it. For example, 3 × 0.0944 + 0.008 +
        // 0.002 = 0.2932.
        widthInPC = 3 * widthGardenEditorPC + 2 * 0.004f + 0.002f;
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        // SetGuiTextFontSize replaces mmButton's size for the bold mode label. The shared size is
        // saved here and restored after the button, so the small buttons that follow keep their
        // size.
        defaultFontBaseSize1 = mmButton.fontSize;
        mmButton.font = textFontBold;
        // The size is measured for the garden label on the wide inner rect and then used for the
        // flat label. This matches the first layout.
        mmButton = Gui.SetGuiTextFontSize(Texts.Get("EditMode-Garden"), widthInPC, heightInPC, mmButton);
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        if (scrMConB.FlatEditMode)
          mmButton.normal.textColor = textActiveColor;
        // Clicking the flat mode button while already in flat mode does nothing. Otherwise it
        // closes any open panel and then switches.
        if (GUI.Button(rect, new GUIContent(Texts.Get("EditMode-Flat"), Texts.Get("EditMode-Flat-Tooltip")), mmButton))
          if (!scrMConB.FlatEditMode)
          {
            ChangePelsavikMenuContent(MenuContent.None);
            scrMConB.OnFlatEditMode();
          }
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.font = textFont;
        // The size is restored after the button and its hover border, so that only this button
        // uses the fitted bold size.
        mmButton.fontSize = defaultFontBaseSize1;
        mmButton.normal.textColor = textNormalColor;

        // The second row starts 0.05 below the inner top of the row above. For example, 0.014 +
        // 0.05 = 0.064.
        yInPC += widthAddButtonInPC;
        // The second row starts in the photo column.
        xInPC = xOffsetInPC;
        // This box matches the photo button's 0.0924 width.
        widthInPC = widthGardenEditorPC - 0.002f;
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        mmButton.alignment = TextAnchor.MiddleCenter;
        if (pelsavikMenuContent == MenuContent.EditList)
          mmButton.normal.textColor = textActiveColor;
        if (GUI.Button(rect, new GUIContent(Texts.Get("EditList"), Texts.Get("EditList-Tooltip")), mmButton))
          if (pelsavikMenuContent == MenuContent.EditList)
            ChangePelsavikMenuContent(MenuContent.None);
          else
          {
            // The home panels in this layout switch to flat edit mode before opening. The garden
            // panels further on switch to garden edit mode instead.
            if (!scrMConB.FlatEditMode)
              scrMConB.OnFlatEditMode();
            ChangePelsavikMenuContent(MenuContent.EditList);
          }
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.normal.textColor = textNormalColor;

        // Adding the outer width to the inner x leaves a 0.004 gap. For example, 0.1104 + 0.0924 =
        // 0.2028.
        xInPC += widthGardenEditorPC - 0.002f;
        // Taking off the inner 0.007 brings y back to the outer top of the second row.
        yInPC -= 0.007f;
        widthInPC = widthGardenEditorPC - 0.002f;
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        mmButton.alignment = TextAnchor.MiddleCenter;
        if (pelsavikMenuContent == MenuContent.HomeFurnishings)
          mmButton.normal.textColor = textActiveColor;
        // The panel depends on which script is present. FurnishingsController is checked first and
        // uses HomeFurnishings2. If it is absent, FlatEditor uses HomeFurnishings. When neither
        // exists, only a warning is logged and the edit mode stays as it is.
        if (GUI.Button(rect, new GUIContent(Texts.Get("Furnishing"), Texts.Get("Furnishing-Tooltip")), mmButton))
          if (FurnishingsController.Get != null)
          {
            if (pelsavikMenuContent == MenuContent.HomeFurnishings2)
              ChangePelsavikMenuContent(MenuContent.None);
            else
            {
              if (!scrMConB.FlatEditMode)
                scrMConB.OnFlatEditMode();
              ChangePelsavikMenuContent(MenuContent.HomeFurnishings2);
            }
          }
          else if (FlatEditor.GetInstance() != null)
          {
            if (pelsavikMenuContent == MenuContent.HomeFurnishings)
              ChangePelsavikMenuContent(MenuContent.None);
            else
            {
              if (!scrMConB.FlatEditMode)
                scrMConB.OnFlatEditMode();
              ChangePelsavikMenuContent(MenuContent.HomeFurnishings);
            }
          }
          else
            Debug.LogWarning("There's no furnishing script to place objects in this project!");
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.normal.textColor = textNormalColor;

        // The hide list box is 0.014 wider than standard, at 0.1084, and starts at 0.2992.
        xInPC += widthGardenEditorPC - 0.002f;
        yInPC -= 0.007f;
        widthInPC = widthGardenEditorPC + 0.014f;
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        mmButton.alignment = TextAnchor.MiddleCenter;
        if (pelsavikMenuContent == MenuContent.HideList)
          mmButton.normal.textColor = textActiveColor;
        if (GUI.Button(rect, new GUIContent(Texts.Get("HideList"), Texts.Get("HideList-Tooltip")), mmButton))
          if (pelsavikMenuContent == MenuContent.HideList)
            ChangePelsavikMenuContent(MenuContent.None);
          else
          {
            // As with the other home panels, opening this one switches to flat edit mode first.
            // Closing it leaves the mode alone.
            if (!scrMConB.FlatEditMode)
              scrMConB.OnFlatEditMode();
            ChangePelsavikMenuContent(MenuContent.HideList);
          }
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.normal.textColor = textNormalColor;
        //color schemes
        xInPC += widthGardenEditorPC + 0.014f;
        // This box stays on the second row, 0.064 from the top.
        yInPC -= 0.007f;
        widthInPC = widthGardenEditorPC - 0.01f;
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        mmButton.alignment = TextAnchor.MiddleCenter;
        if (pelsavikMenuContent == MenuContent.Design)
          mmButton.normal.textColor = textActiveColor;
        if (GUI.Button(rect, new GUIContent(Texts.Get("ColorSchemes"), Texts.Get("ColorSchemes-Tooltip")), mmButton))
          if (pelsavikMenuContent == MenuContent.Design)
            ChangePelsavikMenuContent(MenuContent.None);
          else
          {
            if (!scrMConB.FlatEditMode)
              scrMConB.OnFlatEditMode();
            ChangePelsavikMenuContent(MenuContent.Design);
          }
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.normal.textColor = textNormalColor;

        // The jump adds 0.004 beyond the usual step. The garden group starts at 0.4156 + 0.0844 +
        // 0.004 = 0.504, leaving an 0.008 gap after the flat group.
        xInPC += widthGardenEditorPC - 0.01f + 0.004f;
        // This button goes back to the top row.
        yInPC = 0.007f;
        // The garden floor box is 0.0804 wide.
        widthInPC = widthGardenEditorPC - 0.014f;
        heightInPC = widthAddButtonInPC;
        // This is the start of the garden column, used by the HomeLocation button below it.
        xOffsetInPC = xInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        mmButton.alignment = TextAnchor.MiddleCenter;
        if (pelsavikMenuContent == MenuContent.GardenPaths)
          mmButton.normal.textColor = textActiveColor;
        // The garden floor button opens the GardenPaths panel.
        if (GUI.Button(rect, new GUIContent(Texts.Get("GardenFloor"), Texts.Get("GardenFloor-Tooltip")), mmButton))
          if (pelsavikMenuContent == MenuContent.GardenPaths)
            ChangePelsavikMenuContent(MenuContent.None);
          else
          {
            // The garden panels in this layout switch to garden edit mode before they open.
            // Closing one of them does not switch back.
            if (scrMConB.FlatEditMode)
              scrMConB.OnGardenEditMode();
            ChangePelsavikMenuContent(MenuContent.GardenPaths);
          }
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.normal.textColor = textNormalColor;

        // The wide garden box follows the garden floor box directly. For example, 0.508 + 0.0724 +
        // 0.008 = 0.5884, so it ends at 0.8936.
        xInPC += widthInPC + 0.004f * 2;
        yInPC = 0.007f;
        // The wide garden mode box spans the three garden buttons below it. For example, 3 ×
        // 0.0944 + 0.008 + 0.014 = 0.3052.
        widthInPC = 3 * widthGardenEditorPC + 2 * 0.004f + 0.014f;
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        // The same save and restore of the shared font size as for the flat mode button.
        defaultFontBaseSize1 = mmButton.fontSize;
        mmButton.font = textFontBold;
        // The fitting uses the same garden label as the flat mode button, on this wider rect, so
        // both bold buttons are sized the same way.
        mmButton = Gui.SetGuiTextFontSize(Texts.Get("EditMode-Garden"), widthInPC, heightInPC, mmButton);
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        if (!scrMConB.FlatEditMode)
          mmButton.normal.textColor = textActiveColor;
        // In garden mode a click does nothing. In flat mode it closes any open panel and then
        // switches to garden mode.
        if (GUI.Button(rect, new GUIContent(Texts.Get("EditMode-Garden"), Texts.Get("EditMode-Garden-Tooltip")), mmButton))
          if (scrMConB.FlatEditMode)
          {
            ChangePelsavikMenuContent(MenuContent.None);
            scrMConB.OnGardenEditMode();
          }
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.font = textFont;
        mmButton.fontSize = defaultFontBaseSize1;
        mmButton.normal.textColor = textNormalColor;

        // The second garden row starts under the garden floor button at 0.504. Its y is 0.014 +
        // 0.05 = 0.064.
        yInPC += widthAddButtonInPC;
        xInPC = xOffsetInPC;
        // This box has the same 0.0804 width as the garden floor box above it.
        widthInPC = widthGardenEditorPC - 0.014f;
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        mmButton.alignment = TextAnchor.MiddleCenter;
        if (pelsavikMenuContent == MenuContent.AreaGizmo)
          mmButton.normal.textColor = textActiveColor;
        if (GUI.Button(rect, new GUIContent(Texts.Get("HomeLocation"), Texts.Get("HomeLocation-Tooltip")), mmButton))
          if (pelsavikMenuContent == MenuContent.AreaGizmo)
            ChangePelsavikMenuContent(MenuContent.None);
          else
          {
            if (scrMConB.FlatEditMode)
              scrMConB.OnGardenEditMode();
            ChangePelsavikMenuContent(MenuContent.AreaGizmo);
          }
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.normal.textColor = textNormalColor;

        // Vegetation starts at 0.508 + 0.0804 = 0.5884, the same x as the wide garden box. It is
        // 0.0704 wide.
        xInPC += widthGardenEditorPC - 0.014f;
        yInPC -= 0.007f;
        widthInPC = widthGardenEditorPC - 0.024f;
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        mmButton.alignment = TextAnchor.MiddleCenter;
        if (pelsavikMenuContent == MenuContent.Vegetation)
          mmButton.normal.textColor = textActiveColor;
        if (GUI.Button(rect, new GUIContent(Texts.Get("Vegetation"), Texts.Get("Vegetation-Tooltip")), mmButton))
          if (pelsavikMenuContent == MenuContent.Vegetation)
            ChangePelsavikMenuContent(MenuContent.None);
          else
          {
            if (scrMConB.FlatEditMode)
              scrMConB.OnGardenEditMode();
            ChangePelsavikMenuContent(MenuContent.Vegetation);
          }
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.normal.textColor = textNormalColor;

        // Garden furnishings starts at 0.5924 + 0.0704 = 0.6628 and is 0.1044 wide.
        xInPC += widthGardenEditorPC - 0.024f;
        yInPC -= 0.007f;
        widthInPC = widthGardenEditorPC + 0.01f;
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        mmButton.alignment = TextAnchor.MiddleCenter;
        if (pelsavikMenuContent == MenuContent.GardenFurnishings)
          mmButton.normal.textColor = textActiveColor;
        if (GUI.Button(rect, new GUIContent(Texts.Get("GardenFurnishings"), Texts.Get("GardenFurnishings-Tooltip")), mmButton))
          if (pelsavikMenuContent == MenuContent.GardenFurnishings)
            ChangePelsavikMenuContent(MenuContent.None);
          else
          {
            if (scrMConB.FlatEditMode)
              scrMConB.OnGardenEditMode();
            ChangePelsavikMenuContent(MenuContent.GardenFurnishings);
          }
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.normal.textColor = textNormalColor;

        // Daytimes starts at 0.6668 + 0.1044 = 0.7712 and is 0.1224 wide. It ends at 0.8936, the
        // same right edge as the wide garden box.
        xInPC += widthGardenEditorPC + 0.01f;
        yInPC -= 0.007f;
        widthInPC = widthGardenEditorPC + 0.028f;
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        mmButton.alignment = TextAnchor.MiddleCenter;
        if (pelsavikMenuContent == MenuContent.Daytimes)
          mmButton.normal.textColor = textActiveColor;
        if (GUI.Button(rect, new GUIContent(Texts.Get("Daytimes"), Texts.Get("Daytimes-Tooltip")), mmButton))
          if (pelsavikMenuContent == MenuContent.Daytimes)
            ChangePelsavikMenuContent(MenuContent.None);
          else
          {
            if (scrMConB.FlatEditMode)
              scrMConB.OnGardenEditMode();
            ChangePelsavikMenuContent(MenuContent.Daytimes);
          }
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.normal.textColor = textNormalColor;

        // The last column jumps back to the top row at 0.7752 + 0.1224 + 0.004 = 0.9016, leaving
        // an 0.008 gap after the garden group. It is the standard 0.0944 wide and ends at 0.996.
        xInPC += widthGardenEditorPC + 0.028f + 0.004f;
        yInPC = 0.007f;
        widthInPC = widthGardenEditorPC;
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        mmButton.alignment = TextAnchor.MiddleCenter;
        if (pelsavikMenuContent == MenuContent.Network)
          mmButton.normal.textColor = textActiveColor;
        if (GUI.Button(rect, new GUIContent(Texts.Get("Network"), Texts.Get("Network-Tooltip")), mmButton))
          if (pelsavikMenuContent == MenuContent.Network)
            ChangePelsavikMenuContent(MenuContent.None);
          else
          {
            // Network forces flat edit mode, while Help leaves the mode unchanged.
            if (!scrMConB.FlatEditMode)
              scrMConB.OnFlatEditMode();
            ChangePelsavikMenuContent(MenuContent.Network);
          }
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.normal.textColor = textNormalColor;

        // Help sits under Network. The x goes back to the outer 0.9016 and y steps down to 0.064.
        xInPC -= 0.004f;
        yInPC += widthAddButtonInPC;
        widthInPC = widthGardenEditorPC;
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground2);
        DrawSimpleBorder(rect, mainBorder);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        mmButton.alignment = TextAnchor.MiddleCenter;
        if (pelsavikMenuContent == MenuContent.Help)
          mmButton.normal.textColor = textActiveColor;
        if (GUI.Button(rect, new GUIContent(Texts.Get("help"), Texts.Get("Help-Tooltip")), mmButton))
          if (pelsavikMenuContent == MenuContent.Help)
            ChangePelsavikMenuContent(MenuContent.None);
          else
            ChangePelsavikMenuContent(MenuContent.Help);
        if (rect.Contains(Event.current.mousePosition))
          DrawSimpleBorder(rect, controlsButtonBorderHover);
        mmButton.normal.textColor = textNormalColor;

        // The alignment is restored for the same reason as at the end of the first layout.
        mmButton.alignment = TextAnchor.MiddleLeft;

        //view mode name
        label = "flatTypes_s" + activeFlatSetNr + "f" + activeFlatNr + "-fullName";
        // The font is sized to a height of 0.032 from the flat name text. The view-mode label uses
        // that same size.
        nText = Gui.CalcFontSizeBasedOnHeight(Texts.Get(label), 0.032f, nText);
        nText.alignment = TextAnchor.MiddleCenter;
        // The view-mode text key carries the camera's current mode number. For example, mode 3
        // reads "ViewMode_3_FullName".
        guiContent = new GUIContent(Texts.Get("ViewMode_" + scrMCamB.GetViewModeNr() + "_FullName"));
        // The box is as wide as the text measured with nText, plus 0.004 on each side.
        widthInPC = Gui.CalcContentWidthPC(guiContent, nText) + 2 * 0.004f;
        heightInPC = 0.046f;
        xInPC = 0.004f;
        // The label is anchored to the bottom of the screen rather than to the menu. For example,
        // 0.929 − 0.046 gives a top of 0.883.
        yInPC = 0.929f - heightInPC;
        // There is a minimum width so that short view-mode names still get a box of 0.125.
        if (widthInPC < 0.125f)
          widthInPC = 0.125f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        // The box is filled with mmBackground3 and has no border. The text goes in the inset rect
        // below it.
        GUI.Label(rect, string.Empty, mmBackground3);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        // With the 0.046 height, the inner text rect is 0.032 high. This matches the height the
        // font was sized for.
        GUI.Label(rect, guiContent, nText);

        //flat free area info
        if (scrMConB.IsMirrorReflectionActive())
          widthInPC = Gui.CalcContentWidthPC(new GUIContent(Texts.Get(label + "_mirror")), nText) + 2 * 0.004f;
        else
          widthInPC = Gui.CalcContentWidthPC(new GUIContent(Texts.Get(label)), nText) + 2 * 0.004f;
        heightInPC = 0.046f;
        // This box is right-aligned to 0.788 and grows leftwards with its text. A mirrored home
        // uses the "_mirror" text, and the same choice is made again when drawing.
        xInPC = 0.788f - widthInPC;
        yInPC = 0.929f - heightInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground3);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        if (scrMConB.IsMirrorReflectionActive())
          GUI.Label(rect, Texts.Get(label + "_mirror"), nText);
        else
          GUI.Label(rect, Texts.Get(label), nText);
        // Only the alignment is put back here. nText keeps the font size fitted to the flat name.
        nText.alignment = TextAnchor.MiddleLeft;
        break;

      // This layout uses 0.1 as the column width and 0.0528 as the button height. Its buttons go
      // through DrawSbButton, which takes the highlight state as a flag, so the code here does not
      // set colours. Four skBackground blocks follow the logo: 0.1 to 0.2, 0.2 to 0.5, 0.5 to 0.9
      // and 0.9 to 1.0.
      case MenuVersion.III:
        widthGardenEditorPC = 0.1f;
        widthAddButtonInPC = 0.0528f;
        // The bold font is set before the first fitting, so size 1 is measured for bold text.
        sbButton.font = textFontBold;
        // Two font sizes are measured up front. Size 1 is the bold size for the large edit-mode
        // buttons and size 2 is the normal size for the rest. The large buttons switch to size 1
        // and back to size 2, because sbButton is shared.
        sbButton = Gui.SetGuiTextFontSize(Texts.Get("EditMode-Garden"), widthGardenEditorPC - 0.016f, 0.06f, sbButton);
        defaultFontBaseSize1 = sbButton.fontSize;
        // The font is switched back to normal so that size 2 is measured for the regular text.
        sbButton.font = textFont;
        // The normal buttons are fitted to "HomeLocation" in a box of 0.09 × 0.0348. The style
        // keeps this size after the call.
        sbButton = Gui.SetGuiTextFontSize(Texts.Get("HomeLocation"), widthGardenEditorPC - 0.01f, widthAddButtonInPC - 0.018f, sbButton);
        defaultFontBaseSize2 = sbButton.fontSize;
        sbButton.alignment = TextAnchor.MiddleCenter;
        // The active style must match the normal style, or highlighted buttons would change size.
        sbButtonActive.fontSize = sbButton.fontSize;
        sbButtonActive.alignment = TextAnchor.MiddleCenter;

        //logo
        xInPC = 0.004f;
        yInPC = 0.007f;
        widthInPC = widthGardenEditorPC - 0.008f;
        heightInPC = 0.107f;
        mcImage.normal.background = (Texture2D)logoBackground;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, logo, mcImage);
        DrawSimpleBorder(rect, mainBorder);
        mcImage.normal.background = null;

        //main menu right top
        xInPC = widthGardenEditorPC;
        yInPC = 0f;
        widthInPC = widthGardenEditorPC;
        heightInPC = 0.121f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, skBackground);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        // The two buttons in the block are 0.092 × 0.0528 and are stacked with no gap, at y 0.007
        // and 0.0598.
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        guiContent = new GUIContent(Texts.Get("viewModes"), Texts.Get("ViewModes-Tooltip"));
        // DrawSbButton's return value is treated as the click. The toggle rule is the same as in
        // the other layouts.
        if (DrawSbButton(rect, guiContent, pelsavikMenuContent == MenuContent.ViewModes))
          if (pelsavikMenuContent == MenuContent.ViewModes)
            ChangePelsavikMenuContent(MenuContent.None);
          else
            ChangePelsavikMenuContent(MenuContent.ViewModes);
        // The second button starts where the first one ends.
        yInPC += heightInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        guiContent = new GUIContent(Texts.Get("FlatInfo"), Texts.Get("FlatInfo-Tooltip"));
        if (DrawSbButton(rect, guiContent, pelsavikMenuContent == MenuContent.FlatInfo))
          if (pelsavikMenuContent == MenuContent.FlatInfo)
            ChangePelsavikMenuContent(MenuContent.None);
          else
            ChangePelsavikMenuContent(MenuContent.FlatInfo);

        //main menu right bottom
        xInPC = 2f * widthGardenEditorPC;
        yInPC = 0f;
        widthInPC = 0.3f;
        heightInPC = 0.121f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, skBackground);
        xInPC += 0.004f;
        yInPC += 0.007f;
        // The flat mode button is three quarters of a column. For example, 0.1 × 0.75 − 0.008 =
        // 0.067.
        widthInPC = widthGardenEditorPC * 0.75f - 0.008f;
        // The mode button covers both rows: 0.121 − 0.014 = 0.107.
        heightInPC -= 0.014f;
        // The chained assignment gives both styles the bold size, so the button is measured the
        // same whether or not it is highlighted.
        sbButtonActive.fontSize = sbButton.fontSize = defaultFontBaseSize1;
        sbButtonActive.font = sbButton.font = textFontBold;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        guiContent = new GUIContent(Texts.Get("EditMode-Flat"));
        // The highlight follows the edit mode rather than a panel.
        if (DrawSbButton(rect, guiContent, scrMConB.FlatEditMode))
          if (!scrMConB.FlatEditMode)
          {
            ChangePelsavikMenuContent(MenuContent.None);
            scrMConB.OnFlatEditMode();
          }
        // Both styles go back to size 2 and the normal font before the next button, because every
        // following button expects them.
        sbButtonActive.fontSize = sbButton.fontSize = defaultFontBaseSize2;
        sbButtonActive.font = sbButton.font = textFont;

        // The tools start right after the mode button, at 0.204 + 0.067 = 0.271, with no gap.
        xInPC += widthInPC;
        yInPC = 0.007f;
        widthInPC = widthGardenEditorPC;
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        guiContent = new GUIContent(Texts.Get("EditList"), Texts.Get("EditList-Tooltip"));
        // The highlight also covers EditOptions. A click while EditOptions is open opens EditList,
        // because only EditList is closed by a click.
        if (DrawSbButton(rect, guiContent, pelsavikMenuContent == MenuContent.EditList || pelsavikMenuContent == MenuContent.EditOptions))
          if (pelsavikMenuContent == MenuContent.EditList)
            ChangePelsavikMenuContent(MenuContent.None);
          else
          {
            if (!scrMConB.FlatEditMode)
              scrMConB.OnFlatEditMode();
            ChangePelsavikMenuContent(MenuContent.EditList);
          }
        // Colour schemes sits under the edit list button, at y 0.0598.
        yInPC += heightInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        guiContent = new GUIContent(Texts.Get("ColorSchemes"), Texts.Get("ColorSchemes-Tooltip"));
        if (DrawSbButton(rect, guiContent, pelsavikMenuContent == MenuContent.Design))
          if (pelsavikMenuContent == MenuContent.Design)
            ChangePelsavikMenuContent(MenuContent.None);
          else
          {
            if (!scrMConB.FlatEditMode)
              scrMConB.OnFlatEditMode();
            ChangePelsavikMenuContent(MenuContent.Design);
          }

        // The furnishing column starts at 0.371. It is 1.25 columns wide (0.125), so it ends at
        // 0.496, inside the block's 0.5 edge.
        xInPC += widthGardenEditorPC;
        yInPC = 0.007f;
        widthInPC = widthGardenEditorPC * 1.25f;
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        guiContent = new GUIContent(Texts.Get("Furnishing"), Texts.Get("Furnishing-Tooltip"));
        // Any furnishing-related panel highlights this button. As in the second layout,
        // FurnishingsController takes precedence over FlatEditor.
        if (DrawSbButton(rect, guiContent, pelsavikMenuContent == MenuContent.HomeFurnishings || pelsavikMenuContent == MenuContent.HomeFurnishings2 || pelsavikMenuContent == MenuContent.HomeSelection || pelsavikMenuContent == MenuContent.HomeSelection2 || pelsavikMenuContent == MenuContent.HomeReplace))
          if (FurnishingsController.Get != null)
          {
            if (pelsavikMenuContent == MenuContent.HomeFurnishings2)
              ChangePelsavikMenuContent(MenuContent.None);
            else
            {
              if (!scrMConB.FlatEditMode)
                scrMConB.OnFlatEditMode();
              ChangePelsavikMenuContent(MenuContent.HomeFurnishings2);
            }
          }
          else if (FlatEditor.GetInstance() != null)
          {
            if (pelsavikMenuContent == MenuContent.HomeFurnishings)
              ChangePelsavikMenuContent(MenuContent.None);
            else
            {
              if (!scrMConB.FlatEditMode)
                scrMConB.OnFlatEditMode();
              ChangePelsavikMenuContent(MenuContent.HomeFurnishings);
            }
          }
          else
            Debug.LogWarning("There's no furnishing script to place objects in this project!");
        // Hide list sits under the furnishing button.
        yInPC += heightInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        guiContent = new GUIContent(Texts.Get("HideList"), Texts.Get("HideList-Tooltip"));
        if (DrawSbButton(rect, guiContent, pelsavikMenuContent == MenuContent.HideList))
          if (pelsavikMenuContent == MenuContent.HideList)
            ChangePelsavikMenuContent(MenuContent.None);
          else
          {
            if (!scrMConB.FlatEditMode)
              scrMConB.OnFlatEditMode();
            ChangePelsavikMenuContent(MenuContent.HideList);
          }


        //main menu middle bottom
        xInPC = 0.5f;
        yInPC = 0f;
        widthInPC = 0.4f;
        heightInPC = 0.121f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, skBackground);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC = widthGardenEditorPC - 0.008f;
        // The garden mode button is 0.092 × 0.107 at x 0.504 and covers both rows.
        heightInPC -= 0.014f;
        // This is the same bold switch as for the flat mode button. It is undone right after the
        // button.
        sbButton.fontSize = sbButtonActive.fontSize = defaultFontBaseSize1;
        sbButton.font = sbButtonActive.font = textFontBold;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        guiContent = new GUIContent(Texts.Get("EditMode-Garden"));
        // The highlight is on while garden mode is active.
        if (DrawSbButton(rect, guiContent, !scrMConB.FlatEditMode))
          if (scrMConB.FlatEditMode)
          {
            ChangePelsavikMenuContent(MenuContent.None);
            scrMConB.OnGardenEditMode();
          }
        sbButton.fontSize = sbButtonActive.fontSize = defaultFontBaseSize2;
        sbButton.font = sbButtonActive.font = textFont;

        // The next column starts at 0.504 + 0.092 = 0.596 and is 0.1 wide.
        xInPC += widthInPC;
        yInPC = 0.007f;
        widthInPC = widthGardenEditorPC;
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        guiContent = new GUIContent(Texts.Get("HomeLocation"), Texts.Get("HomeLocation-Tooltip"));
        if (DrawSbButton(rect, guiContent, pelsavikMenuContent == MenuContent.AreaGizmo))
          if (pelsavikMenuContent == MenuContent.AreaGizmo)
            ChangePelsavikMenuContent(MenuContent.None);
          else
          {
            if (scrMConB.FlatEditMode)
              scrMConB.OnGardenEditMode();
            ChangePelsavikMenuContent(MenuContent.AreaGizmo);
          }
        // The elevation button sits under home location.
        yInPC += heightInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        guiContent = new GUIContent(Texts.Get("elevationCamera"), Texts.Get("elevationCamera_tooltip"));
        // This is the same elevation rule as in the second layout, highlighted when the view mode
        // number is 6.
        if (DrawSbButton(rect, guiContent, scrMCamB.GetViewModeNr() == 6))
          if (scrMCamB.IsElevationViewModeAvailable)
          {
            if (scrMCamB.GetViewModeNr() != 6)
            {
              if (!scrMConB.FlatEditMode)
                scrMConB.OnFlatEditMode();
              if (GraphicBackground.Get != null)
                ChangePelsavikMenuContent(MenuContent.ElevationBackground);
              scrMConB.SetElevationViewMode();
            }
            else if (GraphicBackground.Get != null)
              ChangePelsavikMenuContent(MenuContent.None);
          }
          else
            Debug.LogWarning("Elevation mode isn't available!");

        // The garden editor column starts at 0.696. It is two columns wide and ends at 0.896.
        xInPC += widthGardenEditorPC;
        yInPC = 0.007f;
        widthInPC = widthGardenEditorPC * 2;
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        guiContent = new GUIContent(Texts.Get("GardenEditor"), Texts.Get("GardenEditor-Tooltip"));
        // One button stands for the whole group of garden panels. Any of them lights it, and a
        // click while any of them is open closes the panel.
        bool showGardenFlatTabs = pelsavikMenuContent == MenuContent.GardenPaths || pelsavikMenuContent == MenuContent.Vegetation || pelsavikMenuContent == MenuContent.GardenFurnishings || pelsavikMenuContent == MenuContent.GardenEditors;
        if (DrawSbButton(rect, guiContent, showGardenFlatTabs))
          if (showGardenFlatTabs)
            ChangePelsavikMenuContent(MenuContent.None);
          else
          {
            // Opening the garden panel group switches to garden mode first and opens the
            // GardenEditors panel.
            if (scrMConB.FlatEditMode)
              scrMConB.OnGardenEditMode();
            ChangePelsavikMenuContent(MenuContent.GardenEditors);
          }

        // Daytimes sits under the garden editor button and is just as wide.
        yInPC += heightInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        guiContent = new GUIContent(Texts.Get("Daytimes"), Texts.Get("Daytimes-Tooltip"));
        if (DrawSbButton(rect, guiContent, pelsavikMenuContent == MenuContent.Daytimes))
          if (pelsavikMenuContent == MenuContent.Daytimes)
            ChangePelsavikMenuContent(MenuContent.None);
          else
          {
            if (scrMConB.FlatEditMode)
              scrMConB.OnGardenEditMode();
            ChangePelsavikMenuContent(MenuContent.Daytimes);
          }

        
        //other main menu
        xInPC = 0.9f;
        yInPC = 0f;
        widthInPC = widthGardenEditorPC;
        heightInPC = 0.121f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, skBackground);
        xInPC += 0.004f;
        yInPC += 0.007f;
        // Its buttons are inset 0.004 on each side, so they are 0.092 wide.
        widthInPC = widthGardenEditorPC - 0.008f;
        heightInPC = widthAddButtonInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        guiContent = new GUIContent(Texts.Get("Network"), Texts.Get("Network-Tooltip"));
        if (DrawSbButton(rect, guiContent, pelsavikMenuContent == MenuContent.Network))
          if (pelsavikMenuContent == MenuContent.Network)
            ChangePelsavikMenuContent(MenuContent.None);
          else
          {
            if (!scrMConB.FlatEditMode)
              scrMConB.OnFlatEditMode();
            // Network switches to flat edit mode before opening, as it does in the second layout.
            ChangePelsavikMenuContent(MenuContent.Network);
          }
        yInPC += heightInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        guiContent = new GUIContent(Texts.Get("help"), Texts.Get("Help-Tooltip"));
        // Help never shows as active. It does not open a panel but calls an external page
        // function. Fullscreen is then left so the result of that call is not covered by the
        // player.
        if (DrawSbButton(rect, guiContent, false))
        {
          Debug.Log("Calling external OpenHelpPDF() to show help.");
          // The file path passed to the page function is built from Application.dataPath.
          Application.ExternalCall("OpenHelpPDF", Application.dataPath + "/PDFs/POMOC.pdf");
          if (Screen.fullScreen)
            MainControllerBehaviour.Get.ApplyFullScreen(false);
        }

        //text design
        sbButton.alignment = TextAnchor.MiddleLeft;
        sbButton.normal.textColor = textNormalColor;
        sbButtonActive.alignment = TextAnchor.MiddleCenter;
        sbButtonActive.normal.textColor = textNormalColor;
        // The same key as in the second layout, built from the active set and flat numbers.
        label = "flatTypes_s" + activeFlatSetNr + "f" + activeFlatNr + "-fullName";
        // The font is sized to a 0.032 height from the flat name text.
        nText = Gui.CalcFontSizeBasedOnHeight(Texts.Get(label), 0.032f, nText);
        nText.alignment = TextAnchor.MiddleCenter;
        // The extra colour applies only to the free-area label and is reset to the normal colour
        // at the end.
        nText.normal.textColor = textExtraColor;

        //flat free area info
        if (scrMConB.IsMirrorReflectionActive())
          widthInPC = Gui.CalcContentWidthPC(new GUIContent(Texts.Get(label + "_mirror")), nText) + 2 * 0.004f;
        else
          widthInPC = Gui.CalcContentWidthPC(new GUIContent(Texts.Get(label)), nText) + 2 * 0.004f;
        heightInPC = 0.046f;
        // The box is right-aligned to 0.788 and anchored above 0.929, the same as in the second
        // layout. This layout has no view-mode label at the left.
        xInPC = 0.788f - widthInPC;
        yInPC = 0.929f - heightInPC;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        GUI.Label(rect, string.Empty, mmBackground3);
        xInPC += 0.004f;
        yInPC += 0.007f;
        widthInPC -= 2 * 0.004f;
        heightInPC -= 2 * 0.007f;
        rect = Gui.RectPC(xInPC, yInPC, widthInPC, heightInPC);
        // The choice between the mirror text and the normal text is repeated here so that the
        // drawn text matches the width measured above.
        if (scrMConB.IsMirrorReflectionActive())
          GUI.Label(rect, Texts.Get(label + "_mirror"), nText);
        else
          GUI.Label(rect, Texts.Get(label), nText);
        nText.alignment = TextAnchor.MiddleLeft;
        // The colour is reset after the label so that later users of nText do not keep the extra
        // colour.
        nText.normal.textColor = textNormalColor;
        // Leaving this case, sbButton still has size 2 and the normal font, and nText still has
        // the height-fitted size.
        break;
    }
  }
}
