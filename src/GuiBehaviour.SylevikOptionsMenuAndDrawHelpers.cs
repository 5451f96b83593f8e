/*
 * Draws the pop-up options menu, the bottom status strip, the language switch, the panorama
 * loading banner, the area gizmo side menu and a software cursor with Unity's immediate-mode GUI,
 * plus border and divider helpers the panels share. Each Draw method runs once per GUI call: it
 * reports to scrMConB when the pointer is over its panel, draws rows top to bottom and passes
 * clicks on to scrMConB, scrMCamB, scrFI, scrAG or Blueprint. The options menu and the area gizmo
 * menu measure their content while drawing and store the size in fields, so each call lays out
 * with the size from the call before. The style objects mmButton, nText and simpleBorder are
 * shared between panels, so any code that changes their colour, wrapping or background for one row
 * changes it back or sets it again before the next use.
 */
using UnityEngine;
using System;

public partial class GuiBehaviour : MonoBehaviour {

	//========================= SylevikOptionsMenu() =========================//
	private void DrawSylevikOptionsMenu(){
		// Rows sit at a fixed horizontal offset of yAxis and are stacked by adding each row's
		// height to panelHeight; panelWidth keeps the widest measured button content.
		float yAxis = 0;
		float panelHeight = 0;
		GUIContent btnText;
		float textWidth = 0;
		float panelWidth = 0;	
		
		Vector2 scroll = Vector2.zero;
		// The scroll offset starts at zero on every call, so the view acts as a clip area shaped
		// by the menu position and size from the call before.
		scroll = GUI.BeginScrollView (Gui.RectPC (optionsMenuX, optionsMenuY, optionsMenuWidth, optionsMenuHeight), scroll, Gui.RectPC (0, 0, 0, 0));
		Rect panel = Gui.RectPC (0, 0, optionsMenuWidth, optionsMenuHeight); 
		
		// Reporting the pointer each frame lets scrMConB know it is over the menu and not over the
		// scene.
		if (panel.Contains (Event.current.mousePosition))
			scrMConB.MouseIsOnGui ();

		GUI.Label (panel, string.Empty, mmBackground);
		yAxis = 0.005f;
		panelHeight = 0.006f;
		mmButton.fontSize = 14;

		// optionsMenuNr selects which menu is open; 0 matches no case, so the shared sizing code
		// below shrinks the panel to just its padding.
		switch (optionsMenuNr) {
		
		case 1://Camera view menu
			
			// Icon 13 marks the view mode that is active now and icon 12 the others; the same
			// pattern repeats for each mode row.
			if (scrMCamB.GetViewModeNr () != 0) {//Standard View
				btnText = new GUIContent (Texts.Get ("viewMode_deffault"), mainMenuIcons [12]);
			} else {
				btnText = new GUIContent (Texts.Get ("viewMode_deffault"), mainMenuIcons [13]);
			}
			textWidth = Gui.CalcContentWidthPC (btnText, mmButton);
			
			panel = Gui.RectPC (yAxis, panelHeight, optionsMenuHoverWidth, 0.03f);
			if (GUI.Button (panel, btnText, mmButton))
				scrMConB.SetCameraDeffaultViewMode ();
			panelHeight += 0.032f;
			panelWidth = textWidth;

			if (scrMCamB.GetViewModeNr () != 1) {//Walking View
				btnText = new GUIContent (Texts.Get ("viewMode_onFoot"), mainMenuIcons [12]);
			} else {
				btnText = new GUIContent (Texts.Get ("viewMode_onFoot"), mainMenuIcons [13]);
			}
			textWidth = Gui.CalcContentWidthPC (btnText, mmButton);
			
			panel = Gui.RectPC (yAxis, panelHeight, optionsMenuHoverWidth, 0.03f);
			if (GUI.Button (panel, btnText, mmButton))
				scrMConB.SetCameraWalkingViewMode ();
			panelHeight += 0.032f;
			if (panelWidth < textWidth)
				panelWidth = textWidth;
			
			// The animation row and its height are added only when scrMCamB reports an animation,
			// so the menu is shorter without it.
			if (scrMCamB.IsAnimationAvailable ()) { //Animations
				if (scrMCamB.GetViewModeNr () != 2) {//Animation View
					btnText = new GUIContent (Texts.Get ("viewMode_animation"), mainMenuIcons [12]);
				} else {
					btnText = new GUIContent (Texts.Get ("viewMode_animation"), mainMenuIcons [13]);
				}
				textWidth = Gui.CalcContentWidthPC (btnText, mmButton);
				
				panel = Gui.RectPC (yAxis, panelHeight, optionsMenuHoverWidth, 0.03f);
				if (GUI.Button (panel, btnText, mmButton))
					scrMConB.SetCameraAnimationViewMode (false);
				panelHeight += 0.032f;
				if (panelWidth < textWidth)
					panelWidth = textWidth;
			}

			// The area gizmo row gets a thin divider above it, which adds 0.012 to the height on
			// top of the row's 0.032.
			if(scrMCamB.IsAreaGizmoViewModeAvailable ()){//AreaGizmos
				panel = Gui.RectPC (yAxis, panelHeight, optionsMenuHoverWidth, 0.01f);
				DrawInterspace (panel, interspaceTextures [2], 1f);
				panelHeight += 0.012f;
				if(scrMCamB.GetViewModeNr () != 4){//AreaGizmo View
					btnText = new GUIContent(Texts.Get("viewMode_areaGizmo"), mainMenuIcons[12]);
				}
				else{
					btnText = new GUIContent(Texts.Get("viewMode_areaGizmo"), mainMenuIcons[13]);				
				}

				textWidth = Gui.CalcContentWidthPC(btnText, mmButton);
				
				panel = Gui.RectPC(yAxis, panelHeight, optionsMenuHoverWidth, 0.03f);
				if(GUI.Button(panel, btnText, mmButton)){
					scrMConB.SetAreaGizmoViewMode();
				}
				if(panel.Contains(Event.current.mousePosition)){
					DrawSimpleBorder (panel, mainButtonBorderHover, 1f);
				}
				panelHeight += 0.032f;
				if (panelWidth < textWidth)
					panelWidth = textWidth;
			}
						
			break;
		
		case 2://Daytime change menu
			
			String btnKeyAppendix = "";
			// One row per daytime; with zero daytimes no row is drawn and panelWidth stays 0.
			for(int i = 0; i < FlatDB.GetDaytimesCount ();i++){
				btnKeyAppendix = "daytimes_d" + FlatDB.GetDaytimeNameNr (i);
				// Width is measured with the "...100%" suffix so it fits the widest progress text;
				// a ready row measures its plain label again below.
				btnText = new GUIContent (Texts.Get(btnKeyAppendix) + "...100%", mainMenuIcons [2]);
				textWidth = Gui.CalcContentWidthPC (btnText, mmButton);
				
				panel = Gui.RectPC (yAxis, panelHeight, optionsMenuHoverWidth, 0.03f);
				
				// While lightmaps exist but are not ready for this daytime, the row is a grey
				// label, not a button, so it cannot be chosen yet.
				if (FlatDB.AreLightmapsAvailable () && !FlatDB.AreLightmapsReady (i)) {
					// mmButton is shared by all rows, so its text colour is saved here and put
					// back after the label to keep the next rows from turning grey.
					Color c = mmButton.normal.textColor;
					mmButton.normal.textColor = Color.grey;
					int percentage = 0;
					if(FlatDB.AreLightmapsDownloading(i) && www != null){
						
						// The progress value runs 0 to 1 and the cast cuts off the fraction, e.g.
						// 0.456 gives 45; a daytime that is not downloading shows 0%.
						percentage = (int)(www.progress * 100);
						
					}
					btnText = new GUIContent (Texts.Get(btnKeyAppendix) + "..." + percentage + "%", mainMenuIcons [12]);
					GUI.Label (panel, btnText, mmButton);
					mmButton.normal.textColor = c;
				}
				else {
					if(scrMConB.GetActiveDaytimeSet () == i){
						btnText = new GUIContent (Texts.Get(btnKeyAppendix), mainMenuIcons [13]); //bool chck
					}
					else{
						btnText = new GUIContent (Texts.Get(btnKeyAppendix), mainMenuIcons [12]); //bool not
					}
					textWidth = Gui.CalcContentWidthPC (btnText, mmButton);
					if (GUI.Button (panel, btnText, mmButton)) {
						scrMConB.ChangeDaytime (i);
					}
				}
				
				panelHeight += 0.032f;
				// The first daytime sets panelWidth and later ones can only widen it, so a width
				// left from an earlier menu is not carried over.
				if (i == 0)
					panelWidth = textWidth;
				else if (panelWidth < textWidth)
					panelWidth = textWidth;
			}			
			break;
		
		case 3://Viev options menu
			// Width is measured with icon 3 before the branch that may swap to icon 4.
			btnText = new GUIContent (Texts.Get ("viewOption_hd"), mainMenuIcons [3]);
			textWidth = Gui.CalcContentWidthPC (btnText, mmButton);
			
			panel = Gui.RectPC (yAxis, panelHeight, optionsMenuHoverWidth, 0.03f);
			// Quality level 2 shows icon 3 and a click drops to level 1; any other level shows
			// icon 4 and a click applies level 2.
			if(scrMConB.GetQualityLevel () == 2){//HD
				if (GUI.Button (panel, btnText, mmButton))
					scrMConB.ApplyQualityLevel (1);
			}
			else{
				btnText = new GUIContent (Texts.Get ("viewOption_hd"), mainMenuIcons [4]);
				if (GUI.Button (panel, btnText, mmButton))
					scrMConB.ApplyQualityLevel (2);
			}
			
			panelHeight += 0.032f;
			panelWidth = textWidth;
			
			btnText = new GUIContent (Texts.Get ("viewOption_fullScreen"), mainMenuIcons [3]);
			textWidth = Gui.CalcContentWidthPC (btnText, mmButton);
			
			panel = Gui.RectPC (yAxis, panelHeight, optionsMenuHoverWidth, 0.03f);
			// Same toggle pattern as HD: icon 3 while the toggle is on, and the click applies the
			// opposite state.
			if (Screen.fullScreen){
				if (GUI.Button (panel, btnText, mmButton))
					scrMConB.ApplyFullScreen (false);
			}
			else{
				btnText = new GUIContent (Texts.Get ("viewOption_fullScreen"), mainMenuIcons [4]);
				if (GUI.Button (panel, btnText, mmButton))
					scrMConB.ApplyFullScreen (true);
			}
			
			panelHeight += 0.032f;
			if (panelWidth < textWidth)
				panelWidth = textWidth;		

			// Double divider between the display toggles and the floor and object toggles; it adds
			// 0.012 to the height.
			panel = Gui.RectPC (yAxis, panelHeight, optionsMenuHoverWidth, 0.01f);
			DrawDoubleHorizontalInterspace (panel, interspaceTextures [0], interspaceTextures [1], 2);
			panelHeight += 0.012f;

			if (scrFI.IsFirstFloorAvailable){//Hide first floor
				btnText = new GUIContent (Texts.Get ("viewOption_firstFloor"), mainMenuIcons [3]);
				textWidth = Gui.CalcContentWidthPC (btnText, mmButton);
				
				panel = Gui.RectPC (yAxis, panelHeight, optionsMenuHoverWidth, 0.03f);
				if (scrFI.IsFirstFloorVisible){
					if (GUI.Button (panel, btnText, mmButton))
						scrFI.HideFirstFloor (true);
				}
				else{
					btnText = new GUIContent (Texts.Get ("viewOption_firstFloor"), mainMenuIcons [4]);
					if (GUI.Button (panel, btnText, mmButton))
						scrFI.HideFirstFloor (false);
				}
				
				panelHeight += 0.032f;
				if (panelWidth < textWidth)
					panelWidth = textWidth;
			}

			// Keys follow the pattern flatTypes_s{set}f{flat}_h{index}, e.g. set 2, flat 5, object
			// 0 gives "flatTypes_s2f5_h0", so activeFlatSetNr and activeFlatNr must match scrFI.
			if (scrFI.GetHideObjectsCount() != 0){				
				String hideObjectKeyAppendix; 
				bool isVisible; 
				bool isDisabled;
				for (int i = 0; i < scrFI.GetHideObjectsCount (); i++){
					hideObjectKeyAppendix = "flatTypes_s" + activeFlatSetNr + "f" + activeFlatNr + "_h" + i; 
					isVisible = scrFI.IsHideObjectVisible (i); 
					isDisabled = scrFI.IsHideObjectDisabled (i); 
					// A disabled object gets no row and adds no height; both branches below call
					// ShowOrHideObject, which flips the object, and only the icon differs.
					if (!isDisabled){
						btnText = new GUIContent (Texts.Get (hideObjectKeyAppendix), mainMenuIcons [3]);
						textWidth = Gui.CalcContentWidthPC (btnText, mmButton);
						
						panel = Gui.RectPC (yAxis, panelHeight, optionsMenuHoverWidth, 0.03f);
						if (isVisible){
							if (GUI.Button (panel, btnText, mmButton))
								scrFI.ShowOrHideObject (i);
						}
						else{
							btnText = new GUIContent (Texts.Get (hideObjectKeyAppendix), mainMenuIcons [4]);
							if (GUI.Button (panel, btnText, mmButton))
								scrFI.ShowOrHideObject (i);
						}
						
						panelHeight += 0.032f;
						if (panelWidth < textWidth)
							panelWidth = textWidth;
					}
				}
			}			
			break;
		}
		// Bottom padding, then the panel grows upward from 0.957; e.g. two camera rows give 0.006
		// + 2 × 0.032 + 0.005 = 0.075, so optionsMenuY becomes 0.882.
		panelHeight += 0.005f;
		optionsMenuY = 0.957f - panelHeight;
		// These sizes are read by the next call, since this call's buttons already used the
		// earlier optionsMenuHoverWidth.
		optionsMenuWidth = panelWidth + 0.015f;
		optionsMenuHeight = panelHeight - 0.001f;
		optionsMenuHoverWidth = panelWidth + 0.005f;
		GUI.EndScrollView ();
		// Unless the pointer is on the button that opened the menu, leaving the area from the menu
		// top down to the bottom edge of the screen closes the menu and resets its size to zero.
		if (!isMouseHoverButton) {
			panel = Gui.RectPC (optionsMenuX, optionsMenuY, optionsMenuWidth, 1 - optionsMenuY);
			if (!panel.Contains (Event.current.mousePosition)){
				optionsMenuNr = 0;
				optionsMenuY = 0.96f;
				optionsMenuWidth = 0;
				optionsMenuHeight = 0;
				optionsMenuHoverWidth = 0;
			}
		}
	}

	/// <summary>
	/// Only stores the text; DrawExtraContent draws it when drawMainMenu and drawInfoLabel are set.
	/// </summary>
	private void SetInfoLabelContent(string name){
		infoLabelName = name;
	}

	public void DrawExternalContent(bool draw){
		drawExternalContent = draw;
	}
	
	//========================= DrawExtraContent() =========================//
	private void DrawExtraContent(){
		// The strip in the bottom right is drawn for every menu type other than Sylevik.
		if (menuType != MenuType.Sylevik) {
			Rect panel = Gui.RectPC (0.786f, 0.957f, 0.215f, 0.044f);	
			if (panel.Contains (Event.current.mousePosition))
				scrMConB.MouseIsOnGui ();

			GUI.Label (panel, string.Empty, mmBackground);
			DrawSimpleBorder (panel, mainBorder, 1f);

			// While the main menu is drawn the strip shows the info label; otherwise, in view mode
			// 4 with a rectangle gizmo, it shows editable gizmo dimensions.
			if (drawMainMenu){
				if (drawInfoLabel){
					nText = Gui.SetGuiTextFontSize (infoLabelName, 0.2f, 0.026f, nText);
					GUI.Label (Gui.RectPC (0.792f, 0.963f, 0.2f, 0.03f), infoLabelName, nText);
				}
			} else if (scrMCamB.GetViewModeNr() == 4) {
				AreaGizmo scrAG = scrMConB.GetAreaGizmoScript ();
				if (scrAG.m_iMode == AreaGizmo.Mode.RECTANGLE) {
					nText = Gui.SetGuiTextFontSize (Texts.Get ("areaGizmo_dimensions"), 0.2f, 0.026f, nText);
					GUI.Label (Gui.RectPC (0.79f, 0.963f, 0.105f, 0.03f), Texts.Get ("areaGizmo_dimensions"), nText);

					float curWidth = scrAG.GetGizmoWidth ();
					float curHeigth = scrAG.GetGizmoHeigth ();

					float newWith, newHeigth;

					// "{0,2:F}" prints fixed-point with two decimals, e.g. 3.5 as "3.50", and the
					// field takes at most 5 characters.
					string result = GUI.TextField (Gui.RectPC (0.9f, 0.963f, 0.04f, 0.032f), string.Format ("{0,2:F}",curWidth), 5);
					// Text that does not parse keeps the current width, and the next call redraws
					// the field from the gizmo, so the bad input disappears.
					if(!float.TryParse(result, out newWith))
						newWith = curWidth;
					GUI.Label (Gui.RectPC (0.9425f, 0.963f, 0.01f, 0.03f), "x", nText);
					result = GUI.TextField (Gui.RectPC (0.955f, 0.963f, 0.04f, 0.032f), string.Format ("{0,2:F}",curHeigth), 5);
					if(!float.TryParse(result, out newHeigth))
						newHeigth = curHeigth;
					// The gizmo is resized only when a parsed value differs, so redrawing the same
					// values never calls SetGizmoSize.
					if(newWith != curWidth || newHeigth != curHeigth)
						scrAG.SetGizmoSize (newWith, newHeigth);
				}
			}
		}
	}
	
	//========================= DrawLangLabel() =========================//
	private void DrawLangLabel(){
		Rect panel = Gui.RectPC (0.929f, 0.914f, 0.104f, 0.087f );
		if (panel.Contains (Event.current.mousePosition))
			scrMConB.MouseIsOnGui ();
		
		GUI.Label (panel, string.Empty, mmBackground);
		DrawSimpleBorder (panel, mainBorder, 1f);

		// Both buttons need at least two small icons; with fewer, only the empty bordered panel is
		// drawn.
		if (langIconsSmall != null) {
			if(langIconsSmall.Length > 1){
				panel = Gui.RectPC (0.932f, 0.918f, 0.0333f, 0.0371f);
				if (GUI.Button (panel, langIconsSmall [0], icButton)) {
					// ChangeLanguage returns a coroutine that runs through StartCoroutine over
					// later frames, not within this GUI call.
					StartCoroutine (scrMConB.ChangeLanguage (0));
				}

				// The hover border is drawn after the button so it lies on top of it.
				if (panel.Contains (Event.current.mousePosition)){
					DrawSimpleBorder (panel, iconButtonBorderHover, 1f);
				}

				panel = Gui.RectPC (0.966f, 0.918f, 0.0333f, 0.0371f);
				if (GUI.Button (panel, langIconsSmall [1], icButton)) {
					StartCoroutine (scrMConB.ChangeLanguage (1));
				}

				if (panel.Contains (Event.current.mousePosition)){
					DrawSimpleBorder (panel, iconButtonBorderHover, 1f);
				}
			}
		}
	}
	
	//========================= DrawPanoramaInfo() =========================//
	private void DrawPanoramaInfo(){
		Rect panel = Gui.RectPC (0.325f, -0.001f, 0.35f, 0.087f );
		if (panel.Contains (Event.current.mousePosition))
			scrMConB.MouseIsOnGui ();
		
		GUI.Label (panel, string.Empty, mmBackground);
		DrawSimpleBorder (panel, mainBorder, 1f);
		
		nText = Gui.SetGuiTextFontSize (Texts.Get ("panorama_loading"), 0.29f, 0.08f, nText);
		GUI.Label (Gui.RectPC (0.335f, 0.003f, 0.28f, 0.08f), Texts.Get ("panorama_loading"), nText);
		
		// The counter is advanced before drawing, so each call shows the next step of the loading
		// icon.
		UpdateLoadingIconCounter ();
		DrawLoadingIcon (Gui.RectPC (0.618f, 0.003f, 0.047f, 0.08f));
	}
	
	//========================= ShowAreaGizmoMenu() =========================//
	public void ShowAreaGizmoMenu(bool show){
		// The menu is shown only for a gizmo in OUTLINE mode; this also caches scrAG, which
		// DrawAreaGizmoMenu reads without fetching it again.
		if (show) {
			scrAG = scrMConB.GetAreaGizmoScript ();
			if (scrAG.m_iMode == AreaGizmo.Mode.OUTLINE) {
				drawAreaGizmoMenu = true;

			} else { 
				drawAreaGizmoMenu = false;
			}
		} else {
			drawAreaGizmoMenu = false;
		}
	}
	
	//========================= DrawAreaGizmoMenu() =========================//
	private void DrawAreaGizmoMenu(){
		Rect panel = Gui.RectPC (0.850f, 0.006f, 0.152f, 0.038f);
		if (panel.Contains (Event.current.mousePosition))
			scrMConB.MouseIsOnGui ();

		GUI.Label (panel, string.Empty, mmBackground);
		DrawSimpleBorder (panel, mainBorder, 1f);

		// The header button swaps between hide and show text and flips drawAreaGizmoMenuBody; the
		// body below is drawn only while it is true.
		if (drawAreaGizmoMenuBody) {
			panel = Gui.RectPC (0.853f, 0.01f, 0.146f, 0.03f);
			mmButton = Gui.SetGuiTextFontSize (Texts.Get ("hideMenu"), 0.12f, 0.026f, mmButton);
			if (GUI.Button (panel, new GUIContent (Texts.Get ("hideMenu"), mainMenuIcons [0]), mmButton))
				drawAreaGizmoMenuBody = !drawAreaGizmoMenuBody;
		} else {
			panel = Gui.RectPC (0.853f, 0.01f, 0.146f, 0.03f);
			mmButton = Gui.SetGuiTextFontSize (Texts.Get ("showMenu"), 0.12f, 0.026f, mmButton);
			if (GUI.Button (panel, new GUIContent (Texts.Get ("showMenu"), mainMenuIcons [1]), mmButton))
				drawAreaGizmoMenuBody = !drawAreaGizmoMenuBody;
		}

		if (panel.Contains (Event.current.mousePosition))
			DrawSimpleBorder (panel, mainButtonBorderHover, 1f);
		
		if (drawAreaGizmoMenuBody) {
			float yPos = 0;
			
			panel = Gui.RectPC (0.850f, 0.05f, 0.152f, areaGizmoMenuHeight);
			if (panel.Contains (Event.current.mousePosition))
				scrMConB.MouseIsOnGui ();

			GUI.Label (panel, string.Empty, mmBackground);
			DrawSimpleBorder (panel, mainBorder, 1f);

			// The view shows areaGizmoMenuHeight while the content is areaGizmoMenuRealHeight
			// tall; both come from yPos at the end of the call before.
			areaGizmoMenuScroll = GUI.BeginScrollView (Gui.RectPC (0.850f, 0.06f, 0.150f, areaGizmoMenuHeight), areaGizmoMenuScroll, Gui.RectPC (0f, 0f, 0.150f, areaGizmoMenuRealHeight));
			
			panel = Gui.RectPC (0.003f, yPos, 0.146f, 0.03f);
			mmButton = Gui.SetGuiTextFontSize (Texts.Get ("areaGizmo"), 0.14f, 0.026f, mmButton);
			GUI.Label (panel, Texts.Get ("areaGizmo"), mmButton);
			yPos += 0.036f;

			panel = Gui.RectPC (0.003f, yPos, 0.146f, 0.03f);
			mmButton = Gui.SetGuiTextFontSize (Texts.Get ("areaGizmo_add"), 0.14f, 0.026f, mmButton);
			// In ADD mode the button shows icon 3 and a click calls SetOutlineMode(0); otherwise
			// icon 4 and SetOutlineMode(1).
			if(scrAG.m_iOutlineMode == AreaGizmo.OutlineMode.ADD){
				if (GUI.Button (panel, new GUIContent (Texts.Get ("areaGizmo_add"), mainMenuIcons [3]), mmButton))
					scrAG.SetOutlineMode (0);
			}
			else{
				if (GUI.Button (panel, new GUIContent (Texts.Get ("areaGizmo_add"), mainMenuIcons [4]), mmButton))
					scrAG.SetOutlineMode (1);
			}
			
			if (panel.Contains (Event.current.mousePosition))
				DrawSimpleBorder (panel, mainButtonBorderHover, 1f);
			
			yPos += 0.032f;
			panel = Gui.RectPC (0.003f, yPos, 0.146f, 0.03f);
			mmButton = Gui.SetGuiTextFontSize (Texts.Get ("areaGizmo_remove"), 0.14f, 0.026f, mmButton);
			// With fewer than five points removing is offered only as a disabled label, and an
			// active REMOVE mode is switched back with SetOutlineMode(0).
			if (scrAG.GetPointsCount () < 5) {//Not enough points
				// The disabled style takes the font size just computed for mmButton so the label
				// matches the rows around it.
				mmButtonDisabled.fontSize = mmButton.fontSize;
				GUI.Label (panel, new GUIContent (Texts.Get ("areaGizmo_remove"), mainMenuIcons [2]), mmButtonDisabled);
				if(scrAG.m_iOutlineMode == AreaGizmo.OutlineMode.REMOVE)
					scrAG.SetOutlineMode (0);
			}
			else {
				if(scrAG.m_iOutlineMode == AreaGizmo.OutlineMode.REMOVE){
					if (GUI.Button (panel, new GUIContent (Texts.Get ("areaGizmo_remove"), mainMenuIcons [3]), mmButton))
						scrAG.SetOutlineMode (0);
				}
				else{
					if (GUI.Button (panel, new GUIContent (Texts.Get ("areaGizmo_remove"), mainMenuIcons [4]), mmButton))
						scrAG.SetOutlineMode (2);
				}
				
				if (panel.Contains (Event.current.mousePosition))
					DrawSimpleBorder (panel, mainButtonBorderHover, 1f);
			}

			yPos += 0.032f;

			
			// The minimum area image and its heading are drawn only when a map texture is set;
			// word wrap is switched on for the heading and off again because mmButton is shared.
			if (minAreaGizmoMap != null) {
				yPos += 0.01f;
				mmButton.wordWrap = true;
				panel = Gui.RectPC (0.003f, yPos, 0.146f, 0.032f);
				mmButton = Gui.SetGuiTextFontSize(Texts.Get ("areaGizmo_minArea"), 0.14f, 0.026f, mmButton);
				GUI.Label (panel, Texts.Get ("areaGizmo_minArea"), mmButton);
				yPos += 0.036f;
				mmButton.wordWrap = false;

				// The image height fits the texture to the 0.146 width, and the same value moves
				// yPos down.
				float imageHeight = Gui.CalcImageHeight(minAreaGizmoMap, 0.146f, icButton);
				panel = Gui.RectPC (0.003f, yPos, 0.146f, imageHeight);
				GUI.Label (panel, minAreaGizmoMap, icButton);	
				yPos += imageHeight + 0.01f;
			}
			
			panel = Gui.RectPC (0.003f, yPos, 0.146f, 0.03f);
			mmButton = Gui.SetGuiTextFontSize (Texts.Get ("areaGizmo_hints"), 0.14f, 0.026f, mmButton);
			GUI.Label (panel, Texts.Get ("areaGizmo_hints"), mmButton);
			yPos += 0.036f;
			
			float labelHeight = 0;
			
			// Font size and wrap are set before measuring so the measured hint height matches the
			// drawn text.
			nText.fontSize = 12;
			nText.wordWrap = true;
			// The hint depends on outline mode and, in DEFAULT mode, on the point count; in any
			// other mode labelHeight stays 0 and only the spacing is added.
			if (scrAG.m_iOutlineMode == AreaGizmo.OutlineMode.DEFAULT) {
				if (scrAG.GetPointsCount () < 5) {//Not enough points
					labelHeight = Gui.CalcContentHeightPC(new GUIContent(Texts.Get ("areaGizmo_hint2")), 0.142f, nText);
					panel = Gui.RectPC (0.003f, yPos, 0.142f, labelHeight);
					GUI.Label (panel, Texts.Get ("areaGizmo_hint2"), nText);
				}
				else {
					labelHeight = Gui.CalcContentHeightPC(new GUIContent(Texts.Get ("areaGizmo_hint1")), 0.142f, nText);
					panel = Gui.RectPC (0.003f, yPos, 0.142f, labelHeight);
					GUI.Label (panel, Texts.Get ("areaGizmo_hint1"), nText);
				}
			}else if (scrAG.m_iOutlineMode == AreaGizmo.OutlineMode.ADD) {
				labelHeight = Gui.CalcContentHeightPC(new GUIContent(Texts.Get ("areaGizmo_hint3")), 0.142f, nText);
				panel = Gui.RectPC (0.003f, yPos, 0.142f, labelHeight);
				GUI.Label (panel, Texts.Get ("areaGizmo_hint3"), nText);
			} else if (scrAG.m_iOutlineMode == AreaGizmo.OutlineMode.REMOVE) {					
				labelHeight = Gui.CalcContentHeightPC(new GUIContent(Texts.Get ("areaGizmo_hint4")), 0.142f, nText);
				panel = Gui.RectPC (0.003f, yPos, 0.142f, labelHeight);
				GUI.Label (panel, Texts.Get ("areaGizmo_hint4"), nText);
			}
			nText.wordWrap = false;
			yPos += labelHeight + 0.015f;
			panel = Gui.RectPC (0.003f, yPos, 0.146f, 0.03f);
			mmButton = Gui.SetGuiTextFontSize (Texts.Get ("areaGizmo_reset"), 0.14f, 0.026f, mmButton);
			if (GUI.Button (panel, new GUIContent (Texts.Get ("areaGizmo_reset"), mainMenuIcons [2]), mmButton))
				scrAG.Reset ();
			
			if (panel.Contains (Event.current.mousePosition))
				DrawSimpleBorder (panel, mainButtonBorderHover, 1f);

			yPos += 0.048f;



			// The blueprint block is drawn only when Blueprint.Get is set; its scale fields appear
			// only while a blueprint is visible.
			if(Blueprint.Get != null){
				panel = Gui.RectPC (0.003f, yPos, 0.146f, 0.03f);
				GUI.Label (panel, Texts.Get ("Blueprint"), mmButton);
				yPos += 0.036f;

				panel = Gui.RectPC (0.003f, yPos, 0.146f, 0.03f);
				if (GUI.Button (panel, new GUIContent (Texts.Get ("Blueprint_Load"), mainMenuIcons [2]), mmButton))
					Blueprint.Get.UploadBlueprint ();
				
				if (panel.Contains (Event.current.mousePosition))
					DrawSimpleBorder (panel, mainButtonBorderHover, 1f);

				yPos += 0.036f;
				if(Blueprint.Get.IsBlueprontVisible ()){
					panel = Gui.RectPC (0.003f, yPos, 0.146f, 0.03f);
					GUI.Label (panel, Texts.Get ("Blueprint_Scale"), mmButton);
					yPos += 0.036f;

					Vector2 scale = Blueprint.Get.GetBlueprintScale ();
					float newScaleX = 0;
					float newScaleY = 0;
					string result = "";
					float xPos = 0.003f;

					tField.fontSize = mmButton.fontSize;
					panel = Gui.RectPC (xPos, yPos, 0.04f, 0.03f);					
					// Two-decimal text such as "1.50"; SetBlueprintScaleX is called only when the
					// text parses and differs from the current scale.
					result = GUI.TextField (panel, String.Format("{0:0.00}", scale.x), 5, tField);
					if(float.TryParse(result, out newScaleX) && newScaleX != scale.x)
						Blueprint.Get.SetBlueprintScaleX (newScaleX);
					xPos += 0.045f;

					panel = Gui.RectPC (xPos, yPos, 0.01f, 0.03f);
					GUI.Label (panel, "m", mmButton);
					xPos += 0.02f;

					panel = Gui.RectPC (xPos, yPos, 0.01f, 0.03f);
					GUI.Label (panel, "x", mmButton);
					xPos += 0.02f;

					// The scale is read again so the Y field shows the value after any X change in
					// this call.
					scale = Blueprint.Get.GetBlueprintScale ();
					panel = Gui.RectPC (xPos, yPos, 0.04f, 0.03f);
					result = GUI.TextField (panel, String.Format("{0:0.00}", scale.y), 5, tField);
					if(float.TryParse(result, out newScaleY) && newScaleY != scale.y)
						Blueprint.Get.SetBlueprintScaleY (newScaleY);
					xPos += 0.045f;

					panel = Gui.RectPC (xPos, yPos, 0.01f, 0.03f);
					GUI.Label (panel, "m", mmButton);
					xPos += 0.015f;

					yPos += 0.048f;
				}
				else{
					yPos += 0.012f;
				}
			}

			GUI.EndScrollView ();

			// The visible height is capped at 0.9 while the content height keeps the full yPos, so
			// taller content scrolls; e.g. without map or blueprint and a 0.05 hint, yPos is 0.1 +
			// 0.036 + 0.065 + 0.048 = 0.249 and both heights get that value.
			if (yPos > 0.9f) {
				areaGizmoMenuHeight = 0.9f;
				areaGizmoMenuRealHeight = yPos;
			} else {
				areaGizmoMenuHeight = yPos;
				areaGizmoMenuRealHeight = yPos;
			}
		}
	}

	public void ShowFlatEditorMenu(bool show){
		drawFlatEditorMenu = show;
	}

	public bool IsFlatEditorMenuVisible(){
		return drawFlatEditorMenu;
	}

	/// <summary>
	/// activeFlatNr and scrFI are used together when the view options menu builds the hide-object
	/// rows.
	/// </summary>
	public void SetActiveFlatNrFromOutside(int nr, FlatInfo fI){
		activeFlatNr = nr;
		scrFI = fI;
	}

	/// <summary>
	/// Each known name picks an entry of customCursors and a pointer offset; picking the cursor
	/// already in use returns at once and changes nothing.
	/// </summary>
	public void SetCustomCursor(string cursorName){
		switch (cursorName) {
		case "pointer":
			if(customCursor == customCursors[0])
				return;
			customCursor = customCursors[0];
			cursorOffset = new Vector2(-10, 5);
			Cursor.visible = false;
			drawCustomCursor = true;
			break;
		case "pointed":
			if(customCursor == customCursors[1])
				return;
			customCursor = customCursors[1];
			cursorOffset = new Vector2(-10, 5);
			Cursor.visible = false;
			drawCustomCursor = true;
			break;
		case "arrows":
			if(customCursor == customCursors[2])
				return;
			customCursor = customCursors[2];
			cursorOffset = new Vector2(-16, 16);
			Cursor.visible = false;
			drawCustomCursor = true;
			break;
		case "eye":
			if(customCursor == customCursors[3])
				return;
			customCursor = customCursors[3];
			cursorOffset = new Vector2(-16, 16);
			Cursor.visible = false;
			drawCustomCursor = true;
			break;
		// Any other name turns the software cursor off and shows the system cursor again.
		default:
			drawCustomCursor = false;
			Cursor.visible = true;
			customCursor = null;
			break;
		}
	}

	private void DrawCustomCursor(){
		// Input.mousePosition counts y from the bottom, so the offset is added first and y is then
		// flipped for GUI space; e.g. mouse (100, 200), offset (-10, 5) and screen height 600 give
		// a rect at (90, 395).
		Vector2 newCursorPosition = Input.mousePosition;
		newCursorPosition += cursorOffset;
		Rect cursorRect = new Rect(newCursorPosition.x, Screen.height - newCursorPosition.y, customCursor.width, customCursor.height);
		GUI.Label (cursorRect, customCursor);
	}

	/// <summary>
	/// Draws four strips of borderWidthPx inside the rect; right and bottom are moved in by the
	/// width, e.g. rect (10, 20, 100, 50) with width 1 gives a right strip at x 109 and a bottom
	/// strip at y 69.
	/// </summary>
	private void DrawSimpleBorder (Rect rectPx, Texture borderTexture, float borderWidthPx = 1){
		Vector2 origPos = Vector2.zero;
		Vector2 topRight = Vector2.zero;
		Vector2 bottomLeft = Vector2.zero;
		origPos.x = rectPx.x;
		origPos.y = rectPx.y;
		topRight.x = rectPx.x + rectPx.width - borderWidthPx;
		topRight.y = rectPx.y;
		bottomLeft.x = rectPx.x;
		bottomLeft.y = rectPx.y + rectPx.height - borderWidthPx;
		// simpleBorder is shared with the divider helpers, so every call sets its background
		// before drawing, and the texture must be a Texture2D for the cast.
		simpleBorder.normal.background = (Texture2D)borderTexture;
		GUI.Label (new Rect (origPos.x, origPos.y, rectPx.width, borderWidthPx), string.Empty, simpleBorder);
		GUI.Label (new Rect (origPos.x, origPos.y, borderWidthPx, rectPx.height), string.Empty, simpleBorder);
		GUI.Label (new Rect (topRight.x, topRight.y, borderWidthPx, rectPx.height), string.Empty, simpleBorder);
		GUI.Label (new Rect (bottomLeft.x, bottomLeft.y, rectPx.width, borderWidthPx), string.Empty, simpleBorder);
	}
	
	/// <summary>
	/// Draws one line starting at the vertical middle of the rect, across its full width.
	/// </summary>
	private void DrawInterspace (Rect rectPx, Texture interspaceTexture, float interspaceWidthPx){
		Vector2 origPos = Vector2.zero;
		origPos.x = rectPx.x;
		origPos.y = rectPx.y + rectPx.height/2;
		simpleBorder.normal.background = (Texture2D)interspaceTexture;
		GUI.Label (new Rect (origPos.x, origPos.y, rectPx.width, interspaceWidthPx), string.Empty, simpleBorder);
	}

	/// <summary>
	/// Splits the line width between two textures: the upper half ends at the middle and the lower
	/// half starts there, e.g. width 2 on a rect at y 100, height 10 draws rows at y 104 and 105.
	/// </summary>
	private void DrawDoubleHorizontalInterspace (Rect rectPx, Texture upTexture, Texture downTexture, float interspaceWidthPx){
		Vector2 origPos = Vector2.zero;
		origPos.x = rectPx.x;
		origPos.y = rectPx.y + rectPx.height/2;
		simpleBorder.normal.background = (Texture2D)upTexture;
		GUI.Label (new Rect (origPos.x, origPos.y - interspaceWidthPx/2, rectPx.width, interspaceWidthPx/2), string.Empty, simpleBorder);
		simpleBorder.normal.background = (Texture2D)downTexture;
		GUI.Label (new Rect (origPos.x, origPos.y, rectPx.width, interspaceWidthPx/2), string.Empty, simpleBorder);
	}
}
