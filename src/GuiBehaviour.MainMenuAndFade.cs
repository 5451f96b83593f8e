using UnityEngine;
using System;
using UnityEngine.UI;


//! Basic class for global variables and operations
/*! GuiBehaviour class represents GUI menu implementation. This class contains all functionality
    which is needed for drawing menu buttons, for reacting to press of some button and so on.<br/>
    
    This class is a standalone component too.
*/
public partial class GuiBehaviour : MonoBehaviour {

  ///////////////////////////////////
  // drawing methods
  ///////////////////////////////////

  //! Method for drawing of a main menu part
  private void DrawMainMenu () {

    if (menuType == MenuType.Sylevik) { // Sylevik-client-specific menu
      DrawSylevikMainMenu();
    }
    // count menu!
    else if (menuType == MenuType.CountMenu) {
      mmButton.fontSize = 15;

      // table header for title and buttons
      Rect mmHeaderBg = Gui.RectPC(0.85f, 0.005f, 0.152f, 0.04f);
      GUI.Label(mmHeaderBg, "", mmBackground);

      if (drawMainMenuBody) { // draw table header with hide menu button
        if (GUI.Button(mmHeaderBg, new GUIContent(Texts.Get("hideMenu"), mainMenuIcons[0]), mmButton))
          drawMainMenuBody = !drawMainMenuBody;
      }
      else { // draw table header with show menu button
        if (GUI.Button(mmHeaderBg, new GUIContent(Texts.Get("showMenu"), mainMenuIcons[1]), mmButton))
          drawMainMenuBody = !drawMainMenuBody;
      }
      DrawSimpleBorder(mmHeaderBg, mainButtonBorderHover, 1);

      if (drawMainMenuBody) { // draw table with all options

        float mmPosition = 0.006f; // after every button creation is incremented this position
        areMainMenuOptionsAvailable = false;

        // adjust main menu height with scroll (window is smaller because of the scroll)
        if (drawMainMenuScroll) {
          // The view is shrunk on every frame that scrolling is on, but the height is recomputed
          // at the end of the body from mmPosition. The subtraction therefore only affects the
          // current frame and does not build up over frames.
          mainMenuHeight -= 0.02f;
          mainMenuRealHeight -= 0.019f;
        }

        mainMenuScroll = GUI.BeginScrollView(Gui.RectPC(0.85f, 0.05f, 0.15f, mainMenuHeight), mainMenuScroll, Gui.RectPC(0, 0, 0.15f, mainMenuRealHeight));

        // The test uses mainMenuHeight, which has already been reduced for the scroll, so this hit
        // area can be a little shorter than the visible body.
        if (Gui.RectPC(0, 0, 0.152f, mainMenuHeight).Contains(Event.current.mousePosition)) 
          scrMConB.MouseIsOnGui(); // notify main controll script if mouse is on gui

        // values to change on flats

        Rect mmBtnSelect;
        int elemNr = 1;

        // setting values for active and inactive buttons for values selection
        mmButton.fontSize = 14;
        mmButton.imagePosition = ImagePosition.TextOnly;
        mmButton.alignment = TextAnchor.MiddleCenter;

        mmButtonActive.fontSize = 14;
        mmButtonActive.imagePosition = ImagePosition.TextOnly;
        mmButtonActive.alignment = TextAnchor.MiddleCenter;

        // draw buttons for edit values in flat
        if (scrFI.GetEditGroupsCount() != 0) { // if are elements for editing available (set in scrFlatInfo)

          areMainMenuOptionsAvailable = true; // there is action to do in main menu

          string btnLabel; // to get element edit name

          // flat type
          for (int eg = 0; eg < scrFI.GetEditGroupsCount(); eg++) {

            for (int el = 0; el < scrFI.GetEditElementsCount(eg); el++) {

              // Text keys combine the set, flat, group and element indices. For example, set 0,
              // flat 2, group 1, element 3 gives "flatTypes_s0f2_g1_e3".
              btnLabel = "flatTypes_s" + activeFlatSetNr + "f" + activeFlatNr + "_g" + eg + "_e" + el;
              mmBtnSelect = Gui.RectPC(0.0f, mmPosition, 0.125f, 0.036f);

              // background image
              GUI.Label(mmBtnSelect, "", mmBackground);

              if (activeEditGroupNr == eg && activeEditElementNr == el) { // disable button for active flat type
                // The !fade check stops a second transition from starting while one is still
                // running. Without it, StartFade would overwrite the element before the
                // black-screen swap takes place.
                if (GUI.Button(mmBtnSelect, Texts.Get(btnLabel), mmButtonActive) && !fade) {
                  activeEditGroupNr = -1; activeEditElementNr = -1;

                  // activeElementScript is read here, so it must have been cached when this
                  // element was selected. Otherwise this line would read a stale or null script.
                  if (activeElementScript.type != FlatDB.FlatElementType.Info)
                    drawCustomMenu = false; // hide custom menu
                  else drawInfoMenu = false; // hide info menu

                  // Indoor elements go through a fade. Other elements are dismissed at once, with
                  // no transition.
                  if (activeElementScript.isIndoor) // if element is indoor and isn't controlling menu only
                    StartFade(false); // simulate fade
                  else scrMConB.DismissFlatHitObject();
                }
              }
              else {
                if (GUI.Button(mmBtnSelect, Texts.Get(btnLabel), mmButton) && !fade) { // load furniture to flat
                  activeEditGroupNr = eg; activeEditElementNr = el;
                  GameObject g = scrFI.GetEditElement(eg, el);
                  // The script is cached here because later clicks on the active button read
                  // isIndoor and type from it after the selection.
                  activeElementScript = g.GetComponentInChildren<FlatElementInfo>(); // cache the script
                  StartFade(true, g);
                }
              }
              DrawSimpleBorder(mmBtnSelect, mainButtonBorder, 1); // main background border

              // draw count for element
              mmBtnSelect = Gui.RectPC(0.126f, mmPosition, 0.025f, 0.036f);

              // background image
              GUI.Label(mmBtnSelect, "", mmBackground);

              // The numbering runs across all groups and does not restart for each group, because
              // elemNr is only set before the outer loop.
              GUI.Label(mmBtnSelect, "" + elemNr, mmButton); // draw count from 1
              DrawSimpleBorder(mmBtnSelect, mainButtonBorderHover, 1);

              mmPosition += 0.042f; // after every button creation is incremented this position
              elemNr++; // next element
            } 
          }
        }

        // reset back to old values
        mmButton.imagePosition = ImagePosition.ImageLeft;
        mmButton.alignment = TextAnchor.MiddleLeft;
        mmButtonActive.imagePosition = ImagePosition.ImageLeft;
        mmButtonActive.alignment = TextAnchor.MiddleLeft;

        mmPosition += 0.006f;

        GUI.EndScrollView();

        // setting up height of main menu
        if (mmPosition > mainMenuMaxHeight) {
          mainMenuHeight = mainMenuMaxHeight; // menu height
          mainMenuRealHeight = mmPosition; // height of whole menu
          drawMainMenuScroll = true;
        }
        else {
          mainMenuHeight = mmPosition;
          mainMenuRealHeight = mmPosition;
          drawMainMenuScroll = false;
        }

        // If no edit groups exist, the whole menu is switched off and not just collapsed. It only
        // comes back through HideMainMenu(false).
        if (areMainMenuOptionsAvailable == false) drawMainMenu = false; // hide main menu if there is no action available
      }
    }
    else if (menuType == MenuType.Normal) { // normal menu

      // table header for title and buttons
      Rect mmHeaderBg = Gui.RectPC(0.85f, 0.006f, 0.152f, 0.038f);
      if (mmHeaderBg.Contains(Event.current.mousePosition)) 
        scrMConB.MouseIsOnGui(); // notify main controll script if mouse is on gui

      GUI.Label(mmHeaderBg, "", mmBackground);
      DrawSimpleBorder(mmHeaderBg, mainBorder, 1);

      // menu body

      Rect mmHideShowBtnPos;

      if (drawMainMenuBody) { // draw table header with hide menu button and scroll
        // final position of button differs by existence of scroll
        if (drawMainMenuScroll) mmHideShowBtnPos = Gui.RectPC(0.853f, 0.01f, 0.105f, 0.03f);
        else mmHideShowBtnPos = Gui.RectPC(0.853f, 0.01f, 0.146f, 0.03f);

        // setup label width depending on its text length
        mmButton = Gui.SetGuiTextFontSize(Texts.Get("hideMenu"), 0.12f, 0.026f, mmButton);
        if (GUI.Button(mmHideShowBtnPos, new GUIContent(Texts.Get("hideMenu"), mainMenuIcons[0]), mmButton))
          drawMainMenuBody = !drawMainMenuBody;
      }
      else { // draw table header with show menu button
        mmHideShowBtnPos = Gui.RectPC(0.853f, 0.01f, 0.146f, 0.03f);

        // setup label width depending on its text length
        mmButton = Gui.SetGuiTextFontSize(Texts.Get("showMenu"), 0.12f, 0.026f, mmButton);
        if (GUI.Button(mmHideShowBtnPos, new GUIContent(Texts.Get("showMenu"), mainMenuIcons[1]), mmButton))
          drawMainMenuBody = !drawMainMenuBody;
      }
      if (mmHideShowBtnPos.Contains(Event.current.mousePosition))
        DrawSimpleBorder(mmHideShowBtnPos, mainButtonBorderHover, 1);

      // button scroll up
      Rect scrollPos;
      if (drawMainMenuScroll) { // scroll available
        scrollPos = Gui.RectPC(0.96f, 0.009f, mainMenuScrollSize.x, mainMenuScrollSize.y);

        //background image
        GUI.Label(scrollPos, "", mmBackground); 

        // RepeatButton fires on every frame while it is held, so the scroll speed of 3 pixels per
        // frame depends on the frame rate.
        if (GUI.RepeatButton(scrollPos, mainMenuIcons[5], icButton))
          mainMenuScroll.y -= 3f;

        if (scrollPos.Contains(Event.current.mousePosition))
          DrawSimpleBorder(scrollPos, mainButtonBorderHover, 1);
        else
          DrawSimpleBorder(scrollPos, mainBorder, 1);
      }

      // button scroll down
      if (drawMainMenuScroll) { // scroll available
        scrollPos = Gui.RectPC(0.98f, 0.009f, mainMenuScrollSize.x, mainMenuScrollSize.y);

        //background image
        GUI.Label(scrollPos, "", mmBackground);

        if (GUI.RepeatButton(scrollPos, mainMenuIcons[6], icButton))
          mainMenuScroll.y += 3f;

        if (scrollPos.Contains(Event.current.mousePosition))
          DrawSimpleBorder(scrollPos, mainButtonBorderHover, 1);
        else
          DrawSimpleBorder(scrollPos, mainBorder, 1);
      }

      if (drawMainMenuBody) { // draw table with options
        float mmPosition = 0f; // after every button creation is incremented this position
        areMainMenuOptionsAvailable = false;

        Rect mainMenuBody = Gui.RectPC(0.85f, 0.05f, 0.152f, mainMenuHeight);
        if (mainMenuBody.Contains(Event.current.mousePosition)) 
          scrMConB.MouseIsOnGui(); // notify main controll script if mouse is on gui

        //background image with height by current mainMenuHeight
        GUI.Label(mainMenuBody, "", mmBackground);

        DrawSimpleBorder(mainMenuBody, mainBorder, 1);

        // adjust main menu height with scroll (window is smaller because of the scroll)
        if (drawMainMenuScroll) {
          // This reduction is smaller than in the count menu, which keeps a little more content
          // height for the edge spacing added at the end.
          mainMenuHeight -= 0.02f;
          mainMenuRealHeight -= 0.01f;
        }
        mainMenuScroll = GUI.BeginScrollView(Gui.RectPC(0.85f, 0.05f, 0.15f, mainMenuHeight), mainMenuScroll, Gui.RectPC(0, 0, 0.15f, mainMenuRealHeight));

        // draw buttons for switch color scheme (inside)
        if (scrMConB.GetActiveFlatScript().AreColorSchemesAvailable()) {
          mmPosition += 0.005f;
          for (int i = 1; i <= scrMConB.GetActiveFlatScript().GetColorSchemesCount(); i++) {
            scrollPos = Gui.RectPC(0.003f, mmPosition, 0.144f, 0.03f);

            // setup label width depending on its text length
            mmButton = Gui.SetGuiTextFontSize(Texts.Get("colorScheme")+" 1", 0.12f, 0.026f, mmButton);
            if (GUI.Button(scrollPos, new GUIContent((Texts.Get("colorScheme") + " " + i), mainMenuIcons[2]), mmButton)) {
              // Buttons are labelled from 1, but schemes are indexed from 0.
              scrMConB.GetActiveFlatScript().SetColorScheme(i - 1); // set color scheme of flat
              if (scrMConB.IsCountFlatPriceAvailable()) scrMConB.CountFlatTypePrice();
            }
            if (scrollPos.Contains(Event.current.mousePosition))
              DrawSimpleBorder(scrollPos, mainButtonBorderHover, 1);

            mmPosition += 0.036f; // after every button creation is incremented this position
          }
          mmPosition += 0.015f; // just spacing
        }

        // draw label Edit options
        scrollPos = Gui.RectPC(0.003f, mmPosition, 0.146f, 0.03f);

        // setup label width depending on its text length
        mmButton = Gui.SetGuiTextFontSize(Texts.Get("editOptions"), 0.14f, 0.028f, mmButton);
        GUI.Label(scrollPos, Texts.Get("editOptions"), mmButton);
        mmPosition += 0.036f; // after every button creation is incremented this position
 
        // buttons for select menu types, each type has own menu
        
        // sketches
        if (FlatDB.AreFlatSketchesAvailable()) {
          areMainMenuOptionsAvailable = true;
          scrollPos = Gui.RectPC(0.003f, mmPosition, 0.146f, 0.03f);

          // setup label width depending on its text length
          mmButtonDisabled = Gui.SetGuiTextFontSize(Texts.Get("editOption_sketches"), 0.14f, 0.026f, mmButtonDisabled);

          // In the disabled style, sketches have already been opened once, and the button still
          // works. Only the first click marks them as disabled, which is used here as a "visited"
          // state.
          if (FlatDB.AreFlatSketchesDisabled()) {
            if (GUI.Button(scrollPos, new GUIContent(Texts.Get("editOption_sketches"), mainMenuIcons[2]), mmButtonDisabled))
              ShowSketchesMenu();
          }
          else {
            // setup label width depending on its text length
            mmButton.fontSize = mmButtonDisabled.fontSize;

            // show edit buttons if flat is different (contains sketches)
            if (GUI.Button(scrollPos, new GUIContent(Texts.Get("editOption_sketches"), mainMenuIcons[2]), mmButton)) {
              ShowSketchesMenu();
              FlatDB.SetSketchesDisabled();
            }
          }

          if (scrollPos.Contains(Event.current.mousePosition))
            DrawSimpleBorder(scrollPos, mainButtonBorderHover, 1);

          mmPosition += 0.032f; // after every button creation is incremented this position
        } // flats
        else if (FlatDB.GetFlatsTotalCount() > 1) {
          areMainMenuOptionsAvailable = true;
          scrollPos = Gui.RectPC(0.003f, mmPosition, 0.146f, 0.03f);
          
          // setup label width depending on its text length
          mmButton = Gui.SetGuiTextFontSize(Texts.Get("editOption_flat"), 0.14f, 0.026f, mmButton);

          if (GUI.Button(scrollPos, new GUIContent(Texts.Get("editOption_flat"), mainMenuIcons[2]), mmButton))
            ShowFlatMenu();

          if (scrollPos.Contains(Event.current.mousePosition))
            DrawSimpleBorder(scrollPos, mainButtonBorderHover, 1);

          mmPosition += 0.032f; // after every button creation is incremented this position
        }

        // buttons for enable and disable edit elements and groups and re - drawing elements 

        // setup groups
        // draw button for hide or show group if they are any edit group in flat and if elements are allowed
        if (scrFI.GetEditGroupsCount() != 0 && showEditElements) {

          string btnLabel; // to get element edit name
          areMainMenuOptionsAvailable = true;
          // This is reset for each shown group before its elements are checked, so a disabled
          // group is decided per group.
          bool allDisabled = true; // test to know if all elements are disabled -> disable group
          bool groupJustShown = false; // set only in the pass where a group is opened

          // flat type
          for (int eg = 0; eg < scrFI.GetEditGroupsCount(); eg++) {

            btnLabel = "flatTypes_s" + activeFlatSetNr + "f" + activeFlatNr + "_g" + eg;
            scrollPos = Gui.RectPC(0.003f, mmPosition, 0.146f, 0.03f);

            // setup label width depending on its text length
            mmButtonDisabled = Gui.SetGuiTextFontSize(Texts.Get(btnLabel), 0.14f, 0.026f, mmButtonDisabled);

            if (!scrFI.IsEditGroupShown(eg)) { // draw button show elements for group

              if (scrFI.IsEditGroupDisabled(eg)) {
                if (GUI.Button(scrollPos, new GUIContent(Texts.Get(btnLabel), mainMenuIcons[14]), mmButtonDisabled)) {
                  // The third argument is passed as true both on show and on hide. Its meaning is
                  // not visible here.
                  scrFI.SetEditGroupShown(eg, true, true);
                  groupJustShown = true;
                }
              }
              else {
                // setup label width depending on its text length
                mmButton.fontSize = mmButtonDisabled.fontSize;

                if (GUI.Button(scrollPos, new GUIContent(Texts.Get(btnLabel), mainMenuIcons[14]), mmButton)) {
                  scrFI.SetEditGroupShown(eg, true, true);
                  groupJustShown = true;
                }
              }
            }
            else { // draw button hide elements for group

              if (scrFI.IsEditGroupDisabled(eg)) {
                if (GUI.Button(scrollPos, new GUIContent(Texts.Get(btnLabel), mainMenuIcons[15]), mmButtonDisabled)) {
                  scrFI.SetEditGroupShown(eg, false, true);
                }
              }
              else {
                // setup label width depending on its text length
                mmButton.fontSize = mmButtonDisabled.fontSize;

                if (GUI.Button(scrollPos, new GUIContent(Texts.Get(btnLabel), mainMenuIcons[15]), mmButton)) {
                  scrFI.SetEditGroupShown(eg, false, true);
                }
              }
            }
            if (scrollPos.Contains(Event.current.mousePosition))
              DrawSimpleBorder(scrollPos, mainButtonBorderHover, 1);

            mmPosition += 0.032f;
            
            // element in group if group is shown
            if (scrFI.IsEditGroupShown(eg)) {

              allDisabled = true;

              for (int el = 0; el < scrFI.GetEditElementsCount(eg); el++) {
                btnLabel = "flatTypes_s" + activeFlatSetNr + "f" + activeFlatNr + "_g" + eg + "_e" + el;
                scrollPos = Gui.RectPC(0.016f, mmPosition, 0.130f, 0.03f);

                // setup label width depending on its text length
                mmButtonDisabled = Gui.SetGuiTextFontSize(Texts.Get(btnLabel), 0.12f, 0.025f, mmButtonDisabled);

                if (scrFI.IsEditElementDisabled(eg, el)) {
                  if (GUI.Button(scrollPos, new GUIContent(Texts.Get(btnLabel), mainMenuIcons[2]), mmButtonDisabled)) {
                    // same as GUI button - import furniture to flat
                    GameObject go = scrFI.GetEditElement(eg, el);
                    // Disabled elements can still be loaded again. They just do not mark anything
                    // further.
                    scrMConB.SetFlatHitObjectFromGUI(go);
                  }
                }
                else {
                  // setup label width depending on its text length
                  mmButton.fontSize = mmButtonDisabled.fontSize;

                  if (GUI.Button(scrollPos, new GUIContent(Texts.Get(btnLabel), mainMenuIcons[2]), mmButton)) {
                    // same as GUI button - import furniture to flat
                    GameObject go = scrFI.GetEditElement(eg, el);
                    scrMConB.SetFlatHitObjectFromGUI(go);

                    // disable element in GUI
                    scrFI.SetEditElementDisabled(eg, el);
                  }

                  allDisabled = false;
                }
                if (scrollPos.Contains(Event.current.mousePosition))
                  DrawSimpleBorder(scrollPos, mainButtonBorderHover, 1);

                mmPosition += 0.032f;
              }
              
              // A group is marked disabled once every element in it has been used, and this is
              // done only once.
              if (scrFI.IsEditGroupDisabled(eg) == false && allDisabled) {
                scrFI.SetEditGroupDisabled(eg); // disable group
              }

              // tiny scroll to bottom if elements are unlocked - AFTER all executed actions
              if (groupJustShown && mmPosition > mainMenuMaxHeight) mainMenuScroll.y += 100; 
              groupJustShown = false;
            }
          }
        }

        mmPosition += 0.005f;

        GUI.EndScrollView();

        // setting up height of main menu
        if (mmPosition > mainMenuMaxHeight) {
          // The extra 0.005 is added back because the scroll branch above takes 0.02 off
          // mainMenuHeight on the next frame.
          mainMenuHeight = mainMenuMaxHeight + 0.005f; // menu height
          mainMenuRealHeight = mmPosition; // height of whole menu
          drawMainMenuScroll = true;
        }
        else {
          mainMenuHeight = mmPosition;
          mainMenuRealHeight = mmPosition;
          drawMainMenuScroll = false;
        }

        if (areMainMenuOptionsAvailable == false) drawMainMenu = false; // hide main menu if there is no action available
      }
    }
  } // DrawMainMenu()


  //! Method for drawing of a Sylevik version of main menu
  /*! @return void*/
  private void DrawSylevikMainMenu() {

    string btnLabel = ""; // to get element edit name

    // table header for title and buttons
    Rect mmHeaderBg = Gui.RectPC(0.7f, -0.0001f, 0.3001f, 0.1028f);
    GUI.Label(mmHeaderBg, "", mmBackground);
    if (mmHeaderBg.Contains(Event.current.mousePosition)) 
      scrMConB.MouseIsOnGui(); // notify main controll script if mouse is on gui

    // flat info
    nText.font = textFontBold;
    nText.fontSize = 15;

    btnLabel = "flatTypes_s" + scrMConB.GetActiveFlatTypeSetNr() + "f" + scrMConB.GetActiveFlatTypeNr();
    mmHeaderBg = Gui.RectPC(0.705f, 0.001f, 0.14f, 0.055f);
    GUI.Label(mmHeaderBg, Texts.Get("flat")+": "+Texts.Get(btnLabel), nText);

    if (scrMConB.IsCountFlatPriceAvailable()) {
      // Prices are formatted with thousands separators and at most two decimals, using
      // priceFormat. For example, 1234567.5 becomes "1,234,567.5" under an invariant-style format.
      mmHeaderBg = Gui.RectPC(0.855f, 0.001f, 0.14f, 0.055f); // NOTE there is blank white space because of bad ratio
      GUI.Label(mmHeaderBg, Texts.Get("price")+": "+scrMConB.GetFlatTypePrice().ToString("0,0.##", priceFormat)+" "+Prices.GetCurrencySymbol(), nText);
    }

    // buttons - size is different ! not only font size is changed, but also offset
    mmButton.fontSize = 12;
    // The offsets are in pixels, taken as a share of the screen width, so the icon inset scales
    // with resolution. For example, 0.005 × 1920 gives 9.6 pixels.
    mmButton.contentOffset = new Vector2(0.005f * Screen.width, mmButton.contentOffset.y); // to have picture docked to left - default difference
    mmButtonActive.fontSize = 12;
    mmButtonActive.contentOffset = new Vector2(0.005f * Screen.width, mmButtonActive.contentOffset.y);
    mmButtonDisabled.fontSize = 12;
    // The y offset is taken from mmButtonActive and not from itself, so after this line the
    // disabled style's y matches the active one.
    mmButtonDisabled.contentOffset = new Vector2(0.005f * Screen.width, mmButtonActive.contentOffset.y);

    // sub button - not default size
    sbButton.fontSize = 12;
    sbButton.contentOffset = new Vector2(0.010f * Screen.width, sbButton.contentOffset.y); // space to have subbutton arrow at right edge
    sbButtonActive.fontSize = 12;
    sbButtonActive.contentOffset = new Vector2(0.010f * Screen.width, sbButtonActive.contentOffset.y);
    sbButtonDisabled.fontSize = 12;
    sbButtonDisabled.contentOffset = new Vector2(0.010f * Screen.width, sbButtonActive.contentOffset.y);

    nText.font = textFont;
    nText.fontSize = 12;

    // table header for title and buttons
    mmHeaderBg = Gui.RectPC(0.7f, 0.057f, 0.3001f, 0.0457f);
    GUI.Label(mmHeaderBg, "", mmBackground2);
    if (mmHeaderBg.Contains(Event.current.mousePosition)) 
      scrMConB.MouseIsOnGui(); // notify main controll script if mouse is on gui

    Rect mmHideShowBtnPos;

    // show and hide button is in different box (where is only this button)

    if (drawMainMenuBody) { // draw table header with hide menu button and scroll
      // final position of button differs by existence of scroll
      if (drawMainMenuScroll) mmHideShowBtnPos = Gui.RectPC(0.855f, 0.0638f, 0.095f, 0.032f);
      else mmHideShowBtnPos = Gui.RectPC(0.855f, 0.0638f, 0.14f, 0.032f);

      if (GUI.Button(mmHideShowBtnPos, new GUIContent(Texts.Get("hideMenu"), mainMenuIcons[0]), mmButton))
        drawMainMenuBody = !drawMainMenuBody;
    }
    else { // draw table header with show menu button
      mmHideShowBtnPos = Gui.RectPC(0.855f, 0.0638f, 0.14f, 0.032f);

      if (GUI.Button(mmHideShowBtnPos, new GUIContent(Texts.Get("showMenu"), mainMenuIcons[1]), mmButton))
        drawMainMenuBody = !drawMainMenuBody;
    }

    // button scroll up/down
    Rect scrollPos;

    // button scroll up
    if (drawMainMenuScroll) { // scroll available
      scrollPos = Gui.RectPC(0.96f, 0.0638f, mainMenuScrollSize.x, mainMenuScrollSize.y);
      if (GUI.RepeatButton(scrollPos, mainMenuIcons[5], icButton))
        mainMenuScroll.y -= 3f;

      // button scroll down
      scrollPos = Gui.RectPC(0.98f, 0.0638f, mainMenuScrollSize.x, mainMenuScrollSize.y);
      if (GUI.RepeatButton(scrollPos, mainMenuIcons[6], icButton))
        mainMenuScroll.y += 3f;
    }

    if (drawMainMenuBody) { // draw table with options

      float mmPosition = 0.0f; // after every button creation is incremented this position

      // table claiming BG
      mmHeaderBg = Gui.RectPC(0.851f, 0.1027f, 0.15f, 0.85f);
      GUI.Label(mmHeaderBg, "", mmBackground);
      if (mmHeaderBg.Contains(Event.current.mousePosition)) 
        scrMConB.MouseIsOnGui(); // notify main controll script if mouse is on gui

      // The viewport height is fixed at 0.832, so content higher than that scrolls. The scroll
      // flag uses a threshold of 0.85, which leaves a small range where content is clipped but no
      // scroll buttons appear.
      mainMenuScroll = GUI.BeginScrollView(Gui.RectPC(0.850f, 0.1127f, 0.15f, 0.832f), mainMenuScroll, Gui.RectPC(0, 0, 0.15f, mainMenuHeight));

      // label Edit options
      scrollPos = Gui.RectPC(0.005f, mmPosition, 0.14f, 0.03f);

      nText.font = textFontBold;

      GUI.Label(scrollPos, Texts.Get("editOptions"), nText);
      mmPosition += 0.036f; // after every button creation is incremented this position

      nText.font = textFont;

      // buttons for select menu types, each type has own menu

      
      // sketches
      if (FlatDB.AreFlatSketchesAvailable()) {
        scrollPos = Gui.RectPC(0.001f, mmPosition, 0.15f, 0.043f);

        if (FlatDB.AreFlatSketchesDisabled()) {
          if (GUI.Button(scrollPos, new GUIContent(Texts.Get("editOption_sketches"), mainMenuIcons[1]), mmButtonDisabled)) {
            if (FlatDB.GetSketchesScheme() == FlatDB.SketchesScheme.OneSingle) {
              ShowSketchWindow(0, 0);
            }
            else {
              ShowSketchesMenu();
            }
          }
        }
        else {
          if (GUI.Button(scrollPos, new GUIContent(Texts.Get("editOption_sketches"), mainMenuIcons[1]), mmButton)) {
            if (FlatDB.GetSketchesScheme() == FlatDB.SketchesScheme.OneSingle) {
              ShowSketchWindow(0, 0);
            }
            else {
              ShowSketchesMenu();
            }
            FlatDB.SetSketchesDisabled();
          }
        }

        mmPosition += 0.045f; // after every button creation is incremented this position
      } // flats
      else if (FlatDB.GetFlatsTotalCount() > 1) {
        Debug.LogWarning("Flat menu is available but GUI button to show this menu in Sylevik menu type is not prepared!");
      }
      
      // buttons for enable and disable edit elements and groups and re - drawing elements 

      // draw button for hide or show group if they are any edit group in flat

      if (scrFI.GetEditGroupsCount() != 0)
      for (int eg = 0; eg < scrFI.GetEditGroupsCount(); eg++) { // edit group

        // Groups 2, 3 and 6 are drawn as folding subgroups, and all others are listed flat. The
        // indices are hard-coded for this layout.
        if (eg == 2 || eg == 3 || eg == 6) { // subbutton groups for Sylevik
          // An empty subgroup draws nothing, not even its header or its spacing.
          if (scrFI.GetEditElementsCount(eg) != 0) {

            // subbutton group begin

            btnLabel = "flatTypes_s" + activeFlatSetNr + "f" + activeFlatNr + "_g" + eg;
            scrollPos = Gui.RectPC(0.001f, mmPosition, 0.15f, 0.043f);

            if (!scrFI.IsEditGroupShown(eg)) { // draw button show elements for group

              if (scrFI.IsEditGroupDisabled(eg)) {
                if (GUI.Button(scrollPos, new GUIContent(Texts.Get(btnLabel), mainMenuIcons[14]), mmButtonDisabled)) {
                  scrFI.SetEditGroupShown(eg, true, true);

                  // Group 6 sits at the bottom, so the view is nudged down by 100 pixels to bring
                  // its newly opened elements into view.
                  if (eg == 6) mainMenuScroll.y += 100; // special case - gate is at the very bottom of menu
                }
              }
              else {
                if (GUI.Button(scrollPos, new GUIContent(Texts.Get(btnLabel), mainMenuIcons[14]), mmButton)) {
                  scrFI.SetEditGroupShown(eg, true, true);

                  if (eg == 6) mainMenuScroll.y += 100; // special case - gate is at the very bottom of menu
                }
              }
            }
            else { // draw button hide elements for group

              if (scrFI.IsEditGroupDisabled(eg)) {
                if (GUI.Button(scrollPos, new GUIContent(Texts.Get(btnLabel), mainMenuIcons[15]), mmButtonDisabled))
                  scrFI.SetEditGroupShown(eg, false, true);
              }
              else {
                if (GUI.Button(scrollPos, new GUIContent(Texts.Get(btnLabel), mainMenuIcons[15]), mmButton))
                  scrFI.SetEditGroupShown(eg, false, true);
              }
            }
            
            // slightly button drawing - because in group subbuttons are not inside
            mmPosition += 0.045f;
            
            // element in group if group is shown
            if (scrFI.IsEditGroupShown(eg)) {

              bool allDisabled = true; // test to know if all elements are disabled -> disable group

              for (int el = 0; el < scrFI.GetEditElementsCount(eg); el++) {
                btnLabel = "flatTypes_s" + activeFlatSetNr + "f" + activeFlatNr + "_g" + eg + "_e" + el;

                scrollPos = Gui.RectPC(0.001f, mmPosition, 0.151f, 0.0365f);

                if (activeEditGroupNr == eg && activeEditElementNr == el) { // disable button for active flat type
                  if (GUI.Button(scrollPos, new GUIContent(Texts.Get(btnLabel), mainMenuIcons[16]), sbButtonActive) && !fade) {
                    // Unlike the count menu, activeEditGroupNr and activeEditElementNr are not
                    // reset here, so the selection stays marked after the element is dismissed.
                    HideCustomMenu(true); // hide custom menu

                    if (activeElementScript.isIndoor) // if element is indoor and isn't controlling menu only
                      StartFade(false); // simulate fade
                    else scrMConB.DismissFlatHitObject();
                  }
                }
                else if (scrFI.IsEditElementDisabled(eg, el)) { // disable element in GUI
                  if (GUI.Button(scrollPos, new GUIContent(Texts.Get(btnLabel), mainMenuIcons[1]), sbButtonDisabled) && !fade) { // load furniture to flat
                    activeEditGroupNr = eg; activeEditElementNr = el;
                    // activeElementScript is not refreshed here, so a later click on this active
                    // button reads whichever element script was cached before.
                    GameObject g = scrFI.GetEditElement(eg, el);
                    StartFade(true, g);
                  }
                }
                else {
                  if (GUI.Button(scrollPos, new GUIContent(Texts.Get(btnLabel), mainMenuIcons[1]), sbButton) && !fade) { // load furniture to flat
                    activeEditGroupNr = eg; activeEditElementNr = el;
                    GameObject g = scrFI.GetEditElement(eg, el);
                    StartFade(true, g);

                    // disable element in GUI
                    scrFI.SetEditElementDisabled(eg, el);
                  }

                  allDisabled = false; // there is some element available
                }
                mmPosition += 0.038f;
              }
              
              if (scrFI.IsEditGroupDisabled(eg) == false && allDisabled) {
                scrFI.SetEditGroupDisabled(eg); // disable group
              }
            }
          
          mmPosition += 0.004f; // spacing between subbutton groups
          }
        }
        else { // standard edit groups

          for (int el = 0; el < scrFI.GetEditElementsCount(eg); el++) { // elements in group
            btnLabel = "flatTypes_s" + activeFlatSetNr + "f" + activeFlatNr + "_g" + eg + "_e" + el;
            scrollPos = Gui.RectPC(0.001f, mmPosition, 0.15f, 0.043f);

            if (activeEditGroupNr == eg && activeEditElementNr == el) { // disable button for active flat type
              if (GUI.Button(scrollPos, new GUIContent(Texts.Get(btnLabel), mainMenuIcons[16]), mmButtonActive) && !fade) {
                HideCustomMenu(true); // hide custom menu

                if (activeElementScript.isIndoor) // if element is indoor and isn't controlling menu only
                  StartFade(false); // simulate fade
                else scrMConB.DismissFlatHitObject();
              }
            }
            else if (scrFI.IsEditElementDisabled(eg, el)) { // disable element in GUI
              if (GUI.Button(scrollPos, new GUIContent(Texts.Get(btnLabel), mainMenuIcons[1]), mmButtonDisabled) && !fade) { // load furniture to flat
                activeEditGroupNr = eg; activeEditElementNr = el;
                GameObject g = scrFI.GetEditElement(eg, el);
                StartFade(true, g);
              }
            }
            else {
              if (GUI.Button(scrollPos, new GUIContent(Texts.Get(btnLabel), mainMenuIcons[1]), mmButton) && !fade) { // load furniture to flat
                activeEditGroupNr = eg; activeEditElementNr = el;
                GameObject g = scrFI.GetEditElement(eg, el);
                StartFade(true, g);

                // disable element in GUI
                scrFI.SetEditElementDisabled(eg, el);
              }
            }
            mmPosition += 0.045f;
          }
        }
      }

      // flat editor menu - show only if is prepared by Flatsim engine

      if (drawFlatEditorMenu) {
        scrollPos = Gui.RectPC(0.005f, mmPosition, 0.14f, 0.03f);

        nText.font = textFontBold;

        GUI.Label(scrollPos, Texts.Get("flatEditOptions"), nText);
        mmPosition += 0.036f;
      
        nText.font = textFont;

        scrollPos = Gui.RectPC(0.001f, mmPosition, 0.15f, 0.043f);

        if (scrMConB.GetFlatEditorScript().IsDatabaseLoaded()) { // can't be available to show if DB isn't loaded
          // Text ID 83 is looked up by number and not by a key like the other labels.
          if (GUI.Button(scrollPos, new GUIContent(Texts.Get(83), mainMenuIcons[1]), mmButton)) {
            flatEditorMode = FlatEditorMode.Furnishing;
            scrMConB.GetFlatEditorScript().ForceMode(FlatEditor.Mode.FURNISHING);

            // show all objects which were hidden in editor mode
            if (scrFI.IsHideObjectVisible(scrFI.GetHideObjectsCount()-1)) 
              scrFI.ShowOrHideObject(scrFI.GetHideObjectsCount()-1);
          }
        }
        else {
          GUI.Button(scrollPos, new GUIContent(Texts.Get(83), mainMenuIcons[1]), mmButtonDisabled);
        }

        mmPosition += 0.045f;
      }

      // flat summary

        scrollPos = Gui.RectPC(0.001f, mmPosition, 0.15f, 0.0457f); // NOTE there is blank white space because of bad ratio
        GUI.Label(scrollPos, "", mmBackground2);

        scrollPos = Gui.RectPC(0.001f, mmPosition+0.0068f, 0.15f, 0.032f);
        mmButton.font = textFontBold;
        if (GUI.Button(scrollPos, new GUIContent(Texts.Get("summary"), mainMenuIcons[1]), mmButton)) {
          drawFlatSummary = true;  
        }
        mmButton.font = textFont;

        mmPosition += 0.046f;

      GUI.EndScrollView();

      // height of main menu body for hide or show action
      mainMenuHeight = mmPosition;

      // The threshold is the same as the height of the body background, 0.85, and not the height
      // of the viewport.
      if (mmPosition > 0.85f) {
        drawMainMenuScroll = true;
      }
      else {
        drawMainMenuScroll = false;
      }
    }

    // reset mmbutton coordinates
    mmButton.contentOffset = Vector2.zero;
    mmButtonActive.contentOffset = Vector2.zero;
    mmButtonDisabled.contentOffset = Vector2.zero;

  } // DrawSylevikMainMenu()

  //! Hide or show main menu
  /*! @return void*/
  public void HideMainMenu(bool hide) {
    // When drawMainMenu is false, the count menu and normal menu bodies switch the menu off
    // themselves. This is the way to bring it back.
    drawMainMenu = !hide;
  }

  // delegate for the fade event (no parameters, no return value)
  public delegate void FadeHandler ();
  // event raised when the screen is fully black during fade
  public event FadeHandler FadeEvent;

  /// <summary>
  /// This only arms the fade, and MakeFade does the work later. Calling it again during a fade
  /// overwrites the pending element and flag, which is why the menu buttons check !fade before
  /// calling it. With showElem false, editElem is ignored and the current hit object is dismissed.
  /// </summary>
  public void StartFade(bool showElem, GameObject editElem = null) {
    fade = true;
    showEditElement = showElem; // show or hide furniture
    editElement = editElem;
  }

  private void MakeFade() {

    // Timeline in seconds of fade time: the fade-in reaches full black at 0.3, the black holds
    // until 0.5, the counter is then reset to 0.3 and the fade-out runs from 0.3 to 0.6. Values
    // past 0.6 clamp to alpha 0 until the counter reaches 1, so a full transition lasts about 0.5
    // + 0.7 = 1.2 seconds.
    fadeCounter += Time.deltaTime;

    // The scene change happens exactly once, on the first frame past 0.5 seconds, while the screen
    // is fully black, so the swap of the element is never visible.
    if (!fadeMade) {
      // fading to black, then holding the black screen
      if (fadeCounter < 0.5) {
        // fade to black
        fadeAlpha = Mathf.Lerp(0, 1, fadeCounter/0.3f);
      }
      else {
        // prepare full black
        fadeMade = true;
        fadeAlpha = 1;
        // Resetting to 0.3 rather than 0 lets the fade-out branch reuse the same counter, since
        // (fadeCounter - 0.3) / 0.3 then starts at 0.
        fadeCounter = 0.3f;

        // do what is necessary on black screen
        if (showEditElement) scrMConB.SetFlatHitObjectFromGUI(editElement);
        else scrMConB.DismissFlatHitObject();

        // Subscribers run after the hit object has been set or dismissed, so they see the new
        // scene state while the screen is still black.
        if (FadeEvent != null) FadeEvent();
      }
    }
    // fading last half of time (0.3 sec)
    else if (fadeCounter < 1) {
      // For example, a counter of 0.45 gives (0.45 - 0.3) / 0.3 = 0.5, so alpha is 0.5. Lerp
      // clamps the factor, so alpha stays at 0 from 0.6 until the reset at 1.
      fadeAlpha = Mathf.Lerp(1, 0, (fadeCounter-0.3f)/0.3f);
    }
    // return back to normal GUI and draw after
    else {
      // All four fade fields are reset together so that the next StartFade begins again from a
      // clear screen and zero time.
      fade = false;
      fadeMade = false;
      fadeCounter = 0;
      fadeAlpha = 0;
    }
  } // MakeFade()

  private void DrawFade() {
    // transparent black image
    Color tempColor = GUI.color;
    tempColor.a = fadeAlpha;
    GUI.color = tempColor;
    GUI.Label(Gui.RectPC(0f, 0, 1, 1), "", fdBackground);
    tempColor.a = 1;
    GUI.color = tempColor;
  } // DrawFade()

  //! Returns true if fade is active
  public bool IsFadeActive() {
    return fade;
  }

}
