using UnityEngine;

public partial class GuiBehaviour : MonoBehaviour {
	
//Function that draws an options menu on the current or the given position
private void DrawOptionsMenu(){
	// Draws the pop-up options menu chosen by optionsMenuNr: 1 lists view modes and panoramas, 2
	// lists daytimes, 3 lists view options. Each case measures its widest button and writes
	// optionsMenuY, optionsMenuWidth, optionsMenuHeight and optionsMenuHoverWidth, so the menu is
	// sized from the previous IMGUI pass and settles on the next one.
	float curButtonY = 0f;
	float curBorderY = 0f;
	GUIContent buttonContent;
	float buttonWidth = 0f;
	float minOptionsWidth = 0f;

	// scrollPos is a new zero vector on every call, so the scroll view never keeps an offset
	// between frames; it is used only as a clipping area.
	Vector2 scrollPos = new Vector2();

	if(menuType == MenuType.Sylevik){
		//sylevik menu
		DrawSylevikOptionsMenu();
	}else{
	// The content rect is zero-sized, so nothing ever scrolls, and the view clips buttons to the
	// menu rect sized on the previous pass.
	scrollPos = GUI.BeginScrollView(Gui.RectPC(optionsMenuX, optionsMenuY, optionsMenuWidth, optionsMenuHeight), scrollPos, Gui.RectPC(0,0,0,0));

	// Inside the scroll view, coordinates are relative to the view's top-left corner, so this rect
	// starts at 0,0 and covers the whole menu.
	Rect curRect = Gui.RectPC(0, 0, optionsMenuWidth, optionsMenuHeight);
	
	// Tells the controller the mouse is over GUI, presumably so camera input under the menu is not
	// handled while it is open.
	if(curRect.Contains(Event.current.mousePosition)){
		scrMConB.MouseIsOnGui();
		}
	// The background and outer border are drawn before the switch, so buttons are painted on top
	// of them.
	GUI.Label(curRect, "", mmBackground);
	DrawSimpleBorder(curRect, mainBorder, 1f);
	
	//set start position of first button
	curButtonY = 0.005f;
	// Every row adds to curBorderY. Each full button takes 0.03 high plus a 0.002 gap (step
	// 0.032), and each slim separator takes 0.01 plus 0.002 (step 0.012).
	curBorderY = 0.006f;

	switch(optionsMenuNr){
		//Main view mode menu
		case 1: //generate contents for the view mode menu
			// Font size comes from one reference text at 0.026 height, so all buttons in this menu
			// share one font size that fits inside the 0.03 row.
			mmButton = Gui.CalcFontSizeBasedOnHeight(Texts.Get("viewMode_deffault"), 0.026f, mmButton);
			// When orbit mode is missing, minOptionsWidth is reset to 0 so the width of the
			// previous menu's content does not carry over.
			if(scrMCamB.IsOrbitViewModeAvailable()){

		// Icon 13 marks the active view mode, icon 12 an inactive one. The numbers compared with
		// GetViewModeNr are the mode ids the camera reports: 0 default, 1 on foot, 2 animation, 6
		// elevation, 4 area gizmo, 3 panorama.
		if(scrMCamB.GetViewModeNr() != 0)
			buttonContent = new GUIContent(Texts.Get("viewMode_deffault"), mainMenuIcons[12]);
		else
			buttonContent = new GUIContent(Texts.Get("viewMode_deffault"), mainMenuIcons[13]);

				//calculate width for this button
				buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
				//set actula button position and size
				curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.03f);
				// Button rects use optionsMenuHoverWidth from the previous pass. On the first pass
				// after a reset it is 0, so the buttons have no width until the next repaint.
				if(GUI.Button(curRect, buttonContent, mmButton))
					scrMConB.SetCameraDeffaultViewMode();
				//draw border
				if(curRect.Contains(Event.current.mousePosition))
					DrawSimpleBorder(curRect, mainButtonBorderHover, 1f);
				//update y of next button
				curBorderY += 0.032f;

				// The first button sets the running maximum outright. Every later row only raises
				// it.
				minOptionsWidth = buttonWidth;
			}else{
				minOptionsWidth = 0;
			}

		if(scrMCamB.GetViewModeNr() != 1)
			buttonContent = new GUIContent(Texts.Get("viewMode_onFoot"), mainMenuIcons[12]);
		else
			buttonContent = new GUIContent(Texts.Get("viewMode_onFoot"), mainMenuIcons[13]);

			//calculate width for this button
			buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
			//set actula button position and size
			curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.03f);
			if(GUI.Button(curRect, buttonContent, mmButton))
				scrMConB.SetCameraWalkingViewMode();

			//draw border
			if(curRect.Contains(Event.current.mousePosition))
				DrawSimpleBorder(curRect, mainButtonBorderHover, 1f);
			//update y of next button
			curBorderY += 0.032f;

			//check/set options menu width
			if(minOptionsWidth < buttonWidth){
				minOptionsWidth = buttonWidth;
				}

			//if in flat edit mode
			if(scrMConB.FlatEditMode){

				//if animation is available in active flat
				if(scrMCamB.IsAnimationAvailable()){
					if(scrMCamB.GetViewModeNr() != 2)
						buttonContent = new GUIContent(Texts.Get("viewMode_animation"), mainMenuIcons[12]);
					else
						buttonContent = new GUIContent(Texts.Get("viewMode_animation"), mainMenuIcons[13]);

					//calculate width for this button
					buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
					//set actula button position and size
					curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.03f);
					if(GUI.Button(curRect, buttonContent, mmButton))
						scrMConB.SetCameraAnimationViewMode(false);
					//draw border
					if(curRect.Contains(Event.current.mousePosition))
						DrawSimpleBorder(curRect, mainButtonBorderHover, 1f);
					//update y of next button
					curBorderY += 0.032f;
	
					//check/set options menu width
					if(minOptionsWidth < buttonWidth)
						minOptionsWidth = buttonWidth;
				}
			//if elevation is available
			if(scrMCamB.IsElevationViewModeAvailable){
				if(scrMCamB.GetViewModeNr() != 6)	
					buttonContent = new GUIContent(Texts.Get("viewMode_elevation"), mainMenuIcons[12]);
				else
					buttonContent = new GUIContent(Texts.Get("viewMode_elevation"), mainMenuIcons[13]);

					//calculate width for this button
					buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
					//set actula button position and size
					curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.03f);
					if(GUI.Button(curRect, buttonContent, mmButton))
						scrMConB.SetElevationViewMode();
					//draw border
					if(curRect.Contains(Event.current.mousePosition))
						DrawSimpleBorder(curRect, mainButtonBorderHover, 1f);
					//update y of next button
					curBorderY += 0.032f;
	
					//check/set options menu width
					if(minOptionsWidth < buttonWidth)
						minOptionsWidth = buttonWidth;
				}
			}else{ //in a nonflat location
				//if area gizmo is available
				if(scrMCamB.IsAreaGizmoViewModeAvailable()){
					//set actula button position and size
					curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.01f);
					//draw slim border
					if(interspaceTextures.Length > 1)
						DrawDoubleHorizontalInterspace(curRect, interspaceTextures[0], interspaceTextures[1], 2f);
					else
						DrawInterspace(curRect, mainBorder, 1f);
					//update y of next button	
					curBorderY += 0.012f;

			// The area gizmo row is drawn only outside flat edit mode, and a separator comes
			// before it.
			if(scrMCamB.GetViewModeNr() != 4)
				buttonContent = new GUIContent(Texts.Get("viewMode_areaGizmo"), mainMenuIcons[12]);
			else
				buttonContent = new GUIContent(Texts.Get("viewMode_areaGizmo"), mainMenuIcons[13]);
			
			//calculate width for this button
			buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
			//set actula button position and size
			curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.03f);
			if(GUI.Button(curRect, buttonContent, mmButton))
				scrMConB.SetAreaGizmoViewMode();
			//draw border
			if(curRect.Contains(Event.current.mousePosition))
				DrawSimpleBorder(curRect, mainButtonBorderHover, 1f);
			//update y of next button
			curBorderY += 0.032f;

				//check/set options menu width
				if(minOptionsWidth < buttonWidth)
					minOptionsWidth = buttonWidth;
				}
			}

			//if panorama mode is available
			if(scrMConB.IsPanoramaModeAvailable()){
				//set actula button position and size
				curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.01f);
				//draw slim border
				if(interspaceTextures.Length > 1)
					DrawDoubleHorizontalInterspace(curRect, interspaceTextures[0], interspaceTextures[1], 2f);
				else
					DrawInterspace(curRect, mainBorder, 1f);
				//update y of next button	
				curBorderY += 0.012f;
					
				//1 panorama
				if(scrMConB.GetPanoramaScript().GetPanoramaCount() == 1){
			// A single panorama gets one plain label and starts panorama 0. With several, each one
			// is numbered from 1 but started by its zero-based index.
			if(scrMCamB.GetViewModeNr() != 3)
				buttonContent = new GUIContent(Texts.Get("viewMode_panorama"), mainMenuIcons[12]);
			else
				buttonContent = new GUIContent(Texts.Get("viewMode_panorama"), mainMenuIcons[13]);
			
			//calculate width for this button
			buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
			//set actula button position and size
			curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.03f);
			if(GUI.Button(curRect, buttonContent, mmButton))
					scrMConB.StartPreparingPanorama(0);
			//draw border
			if(curRect.Contains(Event.current.mousePosition))
				DrawSimpleBorder(curRect, mainButtonBorderHover, 1f);
			//update y of next button
			curBorderY += 0.032f;
			
			//check/set options menu width
			if(minOptionsWidth < buttonWidth)
				minOptionsWidth = buttonWidth;
				 //more panoramas
				}else{ 

		for(int i = 0; i < scrMConB.GetPanoramaScript().GetPanoramaCount(); i++){
					// A panorama button is marked only when panorama mode is active and it is the
					// active panorama. Otherwise every entry shows as unselected.
					if(scrMCamB.GetViewModeNr() == 3 && i == scrMConB.GetPanoramaScript().GetActivePanoramaNr())
						buttonContent = new GUIContent(Texts.Get("viewMode_panorama") + " " + (i + 1), mainMenuIcons[13]);
					else
						buttonContent = new GUIContent(Texts.Get("viewMode_panorama") + " " + (i + 1), mainMenuIcons[12]);
			
				//calculate width for this button
				buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
				//set actula button position and size
				curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.03f);
				if(GUI.Button(curRect, buttonContent, mmButton))
						scrMConB.StartPreparingPanorama(i);
				//draw border
				if(curRect.Contains(Event.current.mousePosition))
					DrawSimpleBorder(curRect, mainButtonBorderHover, 1f);
				//update y of next button
				curBorderY += 0.032f;
				
				//check/set options menu width
				if(minOptionsWidth < buttonWidth)
					minOptionsWidth = buttonWidth;
						}
					}
				}

			//set last button position
			curBorderY += 0.004f;
			// The menu is anchored at its bottom edge. With two buttons, curBorderY = 0.006 +
			// 0.064 + 0.004 = 0.074, giving Y = 0.883 and height = 0.117, so the bottom lands on
			// the screen's bottom edge (1.0).
			optionsMenuY = 0.957f - curBorderY; 

			//set options menu width
			optionsMenuWidth = minOptionsWidth + 0.015f;
			// Height is measured down to the bottom of the screen rather than taken from
			// curBorderY, so the menu always reaches the bottom.
			optionsMenuHeight = 1f - optionsMenuY;

			//set button hover size
			optionsMenuHoverWidth = minOptionsWidth + 0.005f;
		break;
	//Select interspace menu
	case 2: //generate contents for the interspace menu
		// Rows are laid out per daytime index i, which is also the index passed to the lightmap
		// checks and to ChangeDaytime.
		string curDaytimeStr = string.Empty;
		mmButton = Gui.CalcFontSizeBasedOnHeight(Texts.Get("viewMode_deffault"), 0.026f, mmButton);
		// With no daytimes, minOptionsWidth stays 0 and the menu shrinks to padding only.
		for(int i = 0; i < FlatDB.GetDaytimesCount(); i++){
			//get current daytime str
			curDaytimeStr = "daytimes_d" + FlatDB.GetDaytimeNameNr(i);
			//prepare button content str
			buttonContent = new GUIContent(Texts.Get(curDaytimeStr) + "...100%", mainMenuIcons[2]);
			//calculate width for this button
			buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
			//set actula button position and size
			curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.03f);

			// The width is measured with a "...100%" suffix before this branch, so the widest
			// progress text fits and the menu does not widen while a download is running.
			if(FlatDB.AreLightmapsAvailable() && !FlatDB.AreLightmapsReady(i)){ //lightmaps are not yet downsloaded
				// The shared style's text colour is changed only while this label is drawn, then
				// restored, so the grey does not reach later buttons.
				Color curColor = mmButton.normal.textColor;
				mmButton.normal.textColor = Color.grey;

				int downloadProgress = 0;

				// Shared www progress is shown only for the daytime that is currently downloading.
				// Queued daytimes show 0%.
				if(FlatDB.AreLightmapsDownloading(i) && www != null){
					downloadProgress = (int)(www.progress * 100);
				}
			// A daytime that is not ready is drawn as a label, not a button, so it cannot be
			// picked until its lightmaps are ready.
			buttonContent = new GUIContent(Texts.Get(curDaytimeStr) + "..." + downloadProgress + "%", mainMenuIcons[12]);
				GUI.Label(curRect, buttonContent, mmButton);

				mmButton.normal.textColor = curColor;
			}else{
			//draw button marker
			if(scrMConB.GetActiveDaytimeSet() == i)
				buttonContent = new GUIContent(Texts.Get(curDaytimeStr), mainMenuIcons[13]);
			else
				buttonContent = new GUIContent(Texts.Get(curDaytimeStr), mainMenuIcons[12]);
			//calculate width for this button
			buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
			// The width is measured again without the percentage suffix, so available rows count
			// at their real width.
			if(GUI.Button(curRect, buttonContent, mmButton))
				scrMConB.ChangeDaytime(i);
			//draw border
			if(curRect.Contains(Event.current.mousePosition))
				DrawSimpleBorder(curRect, mainButtonBorderHover, 1f);
			}
			//update y of next button
			curBorderY += 0.032f;

			//check/set options menu width
			if(i == 0)
				minOptionsWidth = buttonWidth;
				else if(minOptionsWidth < buttonWidth)
					minOptionsWidth = buttonWidth;
		}
		//set last button position
		curBorderY += 0.004f;
		optionsMenuY = 0.957f - curBorderY; 

		//set options menu width
		optionsMenuWidth = minOptionsWidth + 0.015f;
		optionsMenuHeight = 1f - optionsMenuY;

		//set button hover size
		optionsMenuHoverWidth = minOptionsWidth + 0.005f;
		break;
	//Select view option menu
	case 3: //generate contents for the view option menu		
		// In this menu, icon 3 means the option is on and icon 4 means it is off. Clicking
		// switches to the other state.
		mmButton = Gui.CalcFontSizeBasedOnHeight(Texts.Get("viewOption_hd"), 0.026f, mmButton);
		//generate HD button
		buttonContent = new GUIContent(Texts.Get("viewOption_hd"), mainMenuIcons[3]);
		//calculate width for this button
		buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
		//set actula button position and size
		curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.03f);
		//check and draw button marker
		if(scrMConB.GetQualityLevel() == (int)QualityLevels.SD){ //if SD is laready chosen
		// Under SD the HD label is offered; under any other level the SD label is shown. The
		// button always offers the level that is not active.
		if(GUI.Button(curRect, buttonContent, mmButton))
				scrMConB.ApplyQualityLevel((int)QualityLevels.HD);
		}else{ 
			// In this branch the button text changes to SD, but the width still comes from the HD
			// text measured above.
			buttonContent = new GUIContent(Texts.Get("viewOption_sd"), mainMenuIcons[4]);
			if(GUI.Button(curRect, buttonContent, mmButton))
				scrMConB.ApplyQualityLevel((int)QualityLevels.SD);
		}
		//draw border
		if(curRect.Contains(Event.current.mousePosition))
			DrawSimpleBorder(curRect, mainButtonBorderHover, 1f);
		//update y of next button
		curBorderY += 0.032f;
		//save menu width for next buton use
		minOptionsWidth = buttonWidth;

		//generate fullscreen button
		buttonContent = new GUIContent(Texts.Get("viewOption_fullScreen"), mainMenuIcons[3]);
		//calculate width for this button
		buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
		//set actula button position and size
		curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.03f);
		//check and draw button marker
		if(Screen.fullScreen){ //if fullscreen is laready on
		// Shows the on icon while in fullscreen; clicking leaves fullscreen.
		if(GUI.Button(curRect, buttonContent, mmButton))
				scrMConB.ApplyFullScreen(false);
		}else{ 
			buttonContent = new GUIContent(Texts.Get("viewOption_fullScreen"), mainMenuIcons[4]);
			if(GUI.Button(curRect, buttonContent, mmButton))
				scrMConB.ApplyFullScreen(true);
		}
		//draw border
		if(curRect.Contains(Event.current.mousePosition))
			DrawSimpleBorder(curRect, mainButtonBorderHover, 1f);
		//update y of next button
		curBorderY += 0.032f;
		//check/set options menu width
		if(minOptionsWidth < buttonWidth)
			minOptionsWidth = buttonWidth;

		//if in flat edit mode
		if(scrMConB.FlatEditMode){

			//if mirror reflection is available
			if(scrMConB.isMirrorReflectionAvailable){
					// Both states call DoMirrorReflection with no argument, so it has to toggle on
					// its own; only the icon differs.
					buttonContent = new GUIContent(Texts.Get("viewOption_mirror"), mainMenuIcons[3]);
					//calculate width for this button
					buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
					//set actula button position and size
					curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.03f);
					//check and draw button marker
					if(scrMConB.IsMirrorReflectionActive()){ //if mirror is laready on
						if(GUI.Button(curRect, buttonContent, mmButton))
								scrMConB.DoMirrorReflection();
						}else{ 
							buttonContent = new GUIContent(Texts.Get("viewOption_mirror"), mainMenuIcons[4]);
						if(GUI.Button(curRect, buttonContent, mmButton))
								scrMConB.DoMirrorReflection();
					}
					//draw border
					if(curRect.Contains(Event.current.mousePosition))
						DrawSimpleBorder(curRect, mainButtonBorderHover, 1f);
					//update y of next button
					curBorderY += 0.032f;
					//check/set options menu width
					if(minOptionsWidth < buttonWidth)
						minOptionsWidth = buttonWidth;
					}
				//if there are maps
			if(scrMConB.AreMapsAvailable){
				// Maps only change the local showMap flag here; the map itself is drawn elsewhere.
				buttonContent = new GUIContent(Texts.Get("maps"), mainMenuIcons[3]);
				//calculate width for this button
				buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
				//set actula button position and size
				curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.03f);
				//check and draw button marker
				if(showMap){ //if maps are shown
					if(GUI.Button(curRect, buttonContent, mmButton))
						showMap = false;
					}else{ 
						buttonContent = new GUIContent(Texts.Get("maps"), mainMenuIcons[4]);
						if(GUI.Button(curRect, buttonContent, mmButton))
						showMap = true;
					}
				//draw border
				if(curRect.Contains(Event.current.mousePosition))
					DrawSimpleBorder(curRect, mainButtonBorderHover, 1f);
					//update y of next button
					curBorderY += 0.032f;
					//check/set options menu width
					if(minOptionsWidth < buttonWidth)
						minOptionsWidth = buttonWidth;
				}
			//if surroundings are available
			if(scrFI.AreSurroundingsAvailable && scrFI.AreSurroundingsEnabled){	
					// This row gets no hover border, unlike the rows around it.
					buttonContent = new GUIContent(Texts.Get("viewOption_surroundings"), mainMenuIcons[3]);
					//calculate width for this button
					buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
					//set actula button position and size
					curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.03f);
					//check and draw button marker
if(scrFI.AreSurroundingsVisible){ 
// HideSurroundings(true) hides them. The argument is the requested hidden state, the opposite of
// the current visibility.
if(GUI.Button(curRect, buttonContent, mmButton))
						scrFI.HideSurroundings(true);
}else{ 
						buttonContent = new GUIContent(Texts.Get("viewOption_surroundings"), mainMenuIcons[4]);
						if(GUI.Button(curRect, buttonContent, mmButton))
							scrFI.HideSurroundings(false);
					}
					//update y of next button
					curBorderY += 0.032f;
					//check/set options menu width
					if(minOptionsWidth < buttonWidth)
						minOptionsWidth = buttonWidth;
				}
			//if there is a firts floor that can be hidden
			if(scrFI.IsFirstFloorAvailable && scrFI.FirstFloorEnabled){
				buttonContent = new GUIContent(Texts.Get("viewOption_firstFloor"), mainMenuIcons[3]);
				//calculate width for this button
				buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
				//set actula button position and size
				curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.03f);
				//check and draw button marker
				if(scrFI.IsFirstFloorVisible){
					// The argument is the requested hidden state, as with surroundings.
					if(GUI.Button(curRect, buttonContent, mmButton))
						scrFI.HideFirstFloor(true);
				}else{ 
					buttonContent = new GUIContent(Texts.Get("viewOption_firstFloor"), mainMenuIcons[4]);
						if(GUI.Button(curRect, buttonContent, mmButton))
						scrFI.HideFirstFloor(false);
				}
				//draw border
				if(curRect.Contains(Event.current.mousePosition))
					DrawSimpleBorder(curRect, mainButtonBorderHover, 1f);
				//update y of next button
					curBorderY += 0.032f;
				//check/set options menu width
					if(minOptionsWidth < buttonWidth)
						minOptionsWidth = buttonWidth;
			}
			//finaly check other hidables
			if(scrFI.GetHideObjectsCount() != 0){
				// In edit mode only the hide objects that are not daytime-only are listed. The
				// daytime branch below lists the other set, so each object shows in exactly one
				// mode.
				for(int i = 0; i < scrFI.GetHideObjectsCount(); i++){
					if(!scrFI.IsHideObjectDaytimeOnly(i)){ //if this one is not daytime related
					//prepare texts
					string curMenuText = "flatTypes_s" + activeFlatSetNr + "f" + activeFlatNr + "_h" + i;
					//get state
					bool curHideObjectVisible = scrFI.IsHideObjectVisible(i);
					// Disabled hide objects take no row and do not advance curBorderY, so the
					// layout stays gap-free.
					bool curHideObjectDisabled = scrFI.IsHideObjectDisabled(i);
						if(!curHideObjectDisabled){
							//generate button content
							buttonContent = new GUIContent(Texts.Get(curMenuText), mainMenuIcons[3]);
							//calculate width for this button
							buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
							//set actula button position and size
							curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.03f);
							//check and draw button marker
							if(curHideObjectVisible){
								if(GUI.Button(curRect, buttonContent, mmButton))
									scrFI.ShowOrHideObject(i);
							}else{ 
								buttonContent = new GUIContent(Texts.Get(curMenuText), mainMenuIcons[4]);
							if(GUI.Button(curRect, buttonContent, mmButton))
									scrFI.ShowOrHideObject(i);
						}
							//draw border
							if(curRect.Contains(Event.current.mousePosition))
							DrawSimpleBorder(curRect, mainButtonBorderHover, 1f);
							//update y of next button
							curBorderY += 0.032f;
							//check/set options menu width
							if(minOptionsWidth < buttonWidth)
								minOptionsWidth = buttonWidth;
						}
					}
				}
			}
			//if there are additional objects
			if(sceneHideObjects != null){
                // An empty array is treated like null, so no separator is drawn without rows.
                if (sceneHideObjects.Length != 0)
                {
                    //set actula button position and size
                    curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.01f);
                    //draw slim border
                    DrawInterspace(curRect, mainBorder, 1f);
                    //update y of next button	
                    curBorderY += 0.012f;
                    // Text keys use the array index, so the key order must follow
                    // sceneHideObjects.
                    string curMenuText = string.Empty;
						for (int i = 0; i < sceneHideObjects.Length; i++)
						{
							curMenuText = "sceneHideObjects_o" + i;

							//generate button content
								buttonContent = new GUIContent(Texts.Get(curMenuText), mainMenuIcons[3]);
								//calculate width for this button
								buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
								//set actula button position and size
								curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.03f);
								//check and draw button marker
								if (sceneHideObjects[i].activeInHierarchy)
								{
									if (GUI.Button(curRect, buttonContent, mmButton))
									{
										// activeInHierarchy is false when a parent is inactive
										// too. In that case the object shows as off, and
										// SetActive(true) may still leave it hidden.
										sceneHideObjects[i].SetActive(false);
									}
								}
								else
								{
									buttonContent = new GUIContent(Texts.Get(curMenuText), mainMenuIcons[4]);
									if (GUI.Button(curRect, buttonContent, mmButton))
									{
										sceneHideObjects[i].SetActive(true);
										// In OnlyOneVisible mode, showing one object hides other
										// visible objects. The loop stops at the first one it
										// turns off, so at most one other is turned off per click.
										if (hideObjectsMode == HideObjectsMode.OnlyOneVisible)
										{ //turn off all other objects
											for (int j = 0; j < sceneHideObjects.Length; j++)
											{
												if (i != j && sceneHideObjects[j].activeInHierarchy)
												{
													sceneHideObjects[j].SetActive(false);
													break;
												}
											}
										}
									}
								}
								//update y of next button
								curBorderY += 0.032f;
								//check/set options menu width
								if (minOptionsWidth < buttonWidth)
									minOptionsWidth = buttonWidth;
						}
				}
			}
		}else{ //set element position for day time mode
			//set actula button position and size
			curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.01f);
			//draw slim border
			DrawInterspace(curRect, mainBorder, 1f);
			//update y of next button	
			curBorderY += 0.012f;
			//if there are hideobjects
			if(scrFI.GetHideObjectsCount() != 0){
				for(int i = 0; i < scrFI.GetHideObjectsCount(); i++){
					if(scrFI.IsHideObjectDaytimeOnly(i)){ //if this one is daytime related
					//prepare texts
					string curMenuText = "flatTypes_s" + activeFlatSetNr + "f" + activeFlatNr + "_h" + i;
					//get state
					bool curHideObjectVisible = scrFI.IsHideObjectVisible(i);
					bool curHideObjectDisabled = scrFI.IsHideObjectDisabled(i);
						if(!curHideObjectDisabled){
							//generate button content
							buttonContent = new GUIContent(Texts.Get(curMenuText), mainMenuIcons[3]);
							//calculate width for this button
							buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
							//set actula button position and size
							curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.03f);
							//check and draw button marker

							if(curHideObjectVisible){
								if(GUI.Button(curRect, buttonContent, mmButton))
									scrFI.ShowOrHideObject(i);
							}else{ 
								buttonContent = new GUIContent(Texts.Get(curMenuText), mainMenuIcons[4]);
							if(GUI.Button(curRect, buttonContent, mmButton))
									scrFI.ShowOrHideObject(i);
						}
							//draw border
							if(curRect.Contains(Event.current.mousePosition))
							DrawSimpleBorder(curRect, mainButtonBorderHover, 1f);
							//update y of next button
							curBorderY += 0.032f;
							//check/set options menu width
							if(minOptionsWidth < buttonWidth)
								minOptionsWidth = buttonWidth;
						}
					}
				}
			}

		}
		//add sound switch
		if(AmbientSounds.Get != null){
		//draw slim border
		curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.01f);
		// Sound and custom daytime rows are added in both edit and daytime mode, each after its
		// own separator. Custom daytime is offered only outside edit mode.
		DrawInterspace(curRect, mainBorder, 1f);
		//update y of next button	
		curBorderY += 0.012f;

			//generate button content
			buttonContent = new GUIContent(Texts.Get("sound_off"), mainMenuIcons[4]);
			//calculate width for this button
			buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
			//set actula button position and size
			curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.03f);
			//check and draw button marker
			if(!AmbientSounds.Get.IsPlaying){ 
			// The label names the action: "sound_off" is shown while stopped with the off icon,
			// and clicking starts playback.
			if(GUI.Button(curRect, buttonContent, mmButton))
					AmbientSounds.Get.Play(false);
			}else{
				buttonContent = new GUIContent(Texts.Get("sound_on"), mainMenuIcons[3]);
				if(GUI.Button(curRect, buttonContent, mmButton))
					AmbientSounds.Get.Stop(false);
			}
			//update y of next button
			curBorderY += 0.032f;
			//check/set options menu width
			if(minOptionsWidth < buttonWidth)
				minOptionsWidth = buttonWidth;
		}
	//custom daytime
	//if there is custom danytime component
	if(!scrMConB.FlatEditMode && DaytimeController.Get != null){
		//draw slim border
		curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.01f);
		// The separator is drawn only when the custom daytime row follows.
		DrawInterspace(curRect, mainBorder, 1f);
		//update y of next button	
		curBorderY += 0.012f;

		//generate button content
		buttonContent = new GUIContent(Texts.Get("custom_daytime"), mainMenuIcons[4]);
		//calculate width for this button
		buttonWidth = Gui.CalcContentWidthPC(buttonContent, mmButton);
		//set actula button position and size
		curRect = Gui.RectPC(curButtonY, curBorderY, optionsMenuHoverWidth, 0.03f);
		//check and draw button marker
		if(DaytimeController.Get.IsDaytimeActive){ 
			// While custom daytime is active, clicking ends it. The "active" icon is used when the
			// mode is inactive, the reverse of the other toggles.
			if(GUI.Button(curRect, buttonContent, mmButton))
				DaytimeController.Get.OnChangeDaytimeEnd();
		}else{
			buttonContent = new GUIContent(Texts.Get("custom_daytime"), mainMenuIcons[3]);
			if(GUI.Button(curRect, buttonContent, mmButton))
				DaytimeController.Get.OnChangeDaytimeStart();
		}
		//update y of next button
		curBorderY += 0.032f;
		//check/set options menu width
		if(minOptionsWidth < buttonWidth)
			minOptionsWidth = buttonWidth;
	}
		//set last button position
		curBorderY += 0.004f;
		// Same bottom anchoring as the other menus.
		optionsMenuY = 0.957f - curBorderY; 

		//set options menu width
		optionsMenuWidth = minOptionsWidth + 0.015f;
		// 0.002 of extra height here, presumably so the last row's lower border is not clipped.
		optionsMenuHeight = 1f - optionsMenuY + 0.002f;

		//set button hover size
		optionsMenuHoverWidth = minOptionsWidth + 0.005f;
		// Any other optionsMenuNr draws only the background and border, and the sizes are left
		// unchanged.
		break;
	}
	//auto close
	GUI.EndScrollView();

	//if mouse is not hovering a button
	if(!isMouseHoverButton){
	//if mouse if not on the menu
	curRect = Gui.RectPC(optionsMenuX, optionsMenuY, optionsMenuWidth, optionsMenuHeight);
	
		// Closes the menu when the mouse is outside its rect and not over a menu-bar button,
		// resetting every size to the closed state. The closed Y of 0.96 sits near the bottom bar.
		if(!curRect.Contains(Event.current.mousePosition)){
			optionsMenuNr = 0;
			optionsMenuX = 0f;
			optionsMenuY = 0.96f;
			optionsMenuWidth = 0f;
			optionsMenuHeight = 0f;
			optionsMenuHoverWidth = 0f;
		}
	}
	}
}

}
