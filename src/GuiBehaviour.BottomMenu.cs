/*
 * Draws the two bottom panels of the immediate-mode GUI on each pass, unless the Sylevik menu type
 * takes over the whole strip. The left panel shows controls for the camera mode reported by
 * scrMCamB.GetViewModeNr() and sends button presses back to scrMCamB. The right panel holds the
 * View Modes, Daytimes and View buttons. Hovering one of these writes the optionsMenu* fields and
 * isMouseHoverButton, which are shared with the rest of the class. Both panels call
 * scrMConB.MouseIsOnGui() while the pointer is inside them. Each panel is laid out left to right
 * by advancing a horizontal cursor through fractional coordinates passed to Gui.RectPC.
 */
using UnityEngine;

public partial class GuiBehaviour : MonoBehaviour {

	private void DrawBottomMenu () {
		// The Sylevik menu type replaces both panels with its own drawing, so none of the layout
		// below runs in that case.
		if(menuType == MenuType.Sylevik) {
			DrawSylevikBottomMenu();
		}
		else {
			// The scroll position is a local that starts at zero on every call, so the scroll view
			// is drawn from its origin each pass and keeps no scroll state between frames.
			Vector2 _scrollPos = Vector2.zero;
			
			// _tw holds the width of the element just measured, and _ch is the running horizontal
			// cursor inside the current panel.
			float _tw = 0f;
			float _ch = 0f;
			
			_scrollPos = GUI.BeginScrollView(Gui.RectPC(-0.001f, 0.957f, 0.431f, 0.044f), _scrollPos, Gui.RectPC(0f, 0f, 0.2f, 0.04f));
	
			// Inside a scroll view, Event.current.mousePosition is reported in the view's local
			// coordinates, which is why this hit rectangle starts at (0,0) rather than at the
			// panel's outer position.
			Rect _gR = Gui.RectPC(0f, 0f, 0.431f, 0.044f);
			
			if(_gR.Contains(Event.current.mousePosition))
				scrMConB.MouseIsOnGui();
			
			// A label with an empty string only paints the mmBackground style, which gives the
			// panel its backdrop.
			GUI.Label(_gR, string.Empty, mmBackground);
			
			DrawSimpleBorder(_gR, mainBorder, 1f);
	
			// Each case sizes the shared nText style from one reference string at height 0.026. It
			// then places label, button, label, button pairs. Every label is followed by a 0.005
			// gap, and each button pair ends with a wider gap. For example, a label 0.06 wide puts
			// the first 0.047 button at 0.07, the second at 0.117, and the next label at 0.184.
			switch(scrMCamB.GetViewModeNr()) {
				case 0 : // Orbit Camera
					nText = Gui.CalcFontSizeBasedOnHeight(Texts.Get("orbitCamera_angle"), 0.026f, nText);
					_ch = 0.005f;
		
					_tw = Gui.CalcTextWidthPC(Texts.Get("orbitCamera_angle"), nText);
					GUI.Label(Gui.RectPC(_ch, 0.006f, _tw, 0.030f), Texts.Get("orbitCamera_angle"), nText);
					_ch += _tw +0.005f;

					_gR = Gui.RectPC(_ch, 0.003f, 0.047f, 0.0386f);
					// RepeatButton reports true on every pass while it is held down, so holding it
					// keeps changing the angle. A plain Button fires once per click.
					if(GUI.RepeatButton(_gR, ocIcons[0], bcButton))
						scrMCamB.ChangeOrbitAngle(1f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.047f;
							
					_gR = Gui.RectPC(_ch, 0.003f, 0.047f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[1], bcButton))
						scrMCamB.ChangeOrbitAngle(-1f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					// The step is 0.067, which is the 0.047 button width plus a 0.02 gap that
					// separates this control group from the next label.
					_ch += 0.067f;

					_tw = Gui.CalcTextWidthPC(Texts.Get("orbitCamera_height"), nText);
					GUI.Label(Gui.RectPC(_ch, 0.006f, _tw, 0.030f), Texts.Get("orbitCamera_height"), nText);
					_ch += _tw +0.005f;
				
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[2], bcButton))
						scrMCamB.ChnageHeight(1f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					// The height and zoom buttons are half as wide (0.0225) as the angle buttons.
					// After each pair the cursor moves by 0.0425, which is the button width plus a
					// 0.02 gap.
					_ch += 0.0225f;
		
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[3], bcButton))
						scrMCamB.ChnageHeight(-1f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.0425f;
					
					_tw = Gui.CalcTextWidthPC(Texts.Get("orbitCamera_zoom"), nText);
					GUI.Label(Gui.RectPC(_ch, 0.006f, _tw, 0.030f), Texts.Get("orbitCamera_zoom"), nText);
					_ch += _tw +0.005f;
						
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[4], bcButton))
						scrMCamB.ChangeOrbitRadius(-1f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.0225f;
		
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[5], bcButton))
						scrMCamB.ChangeOrbitRadius(1f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
				break;
	
				case 1 : // FPS Camera
					nText = Gui.CalcFontSizeBasedOnHeight(Texts.Get("fpsCamera_move"), 0.026f, nText);
					_ch = 0.005f;
					
					_tw = Gui.CalcTextWidthPC(Texts.Get("fpsCamera_move"), nText);
					GUI.Label(Gui.RectPC(_ch, 0.006f, _tw, 0.030f), Texts.Get("fpsCamera_move"), nText);
					_ch += _tw +0.005f;
		
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					// In this mode the icons are drawn as labels with the mcImage style. They only
					// illustrate the keyboard and mouse controls and do not react to clicks.
					GUI.Label(_gR, ocIcons[6], mcImage);
					_ch += 0.0275f;
		
					_tw = Gui.CalcTextWidthPC(Texts.Get("fpsCamera_or"), nText);
					GUI.Label(Gui.RectPC(_ch, 0.006f, _tw, 0.030f), Texts.Get("fpsCamera_or"), nText);
					_ch += _tw +0.0075f;
									
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					GUI.Label(_gR, ocIcons[7], mcImage);
					_ch += 0.0425f;
					
					_tw = Gui.CalcTextWidthPC(Texts.Get("fpsCamera_look"), nText);
					GUI.Label(Gui.RectPC(_ch, 0.006f, _tw, 0.030f), Texts.Get("fpsCamera_look"), nText);
					_ch += _tw +0.005f;
		
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					GUI.Label(_gR, ocIcons[8], mcImage);
				break;
	
				case 2 : // Animation Camera
					nText = Gui.CalcFontSizeBasedOnHeight(Texts.Get("animationCamera_play"), 0.026f, nText);
					_ch = 0.005f;

					// The combined "play / pause" text is measured once so that the clickable text
					// button fits both words.
					_tw = Gui.CalcTextWidthPC(Texts.Get("animationCamera_play")+ " / " +Texts.Get("animationCamera_pause"), nText);
					
					_gR = Gui.RectPC(_ch, 0.006f, _tw, 0.030f);
					if(GUI.Button(_gR, Texts.Get("animationCamera_play") + " / " + Texts.Get("animationCamera_pause"), nText)) {
						// The text button toggles between playing and paused based on the camera's
						// current state. The icon button beside it does the same thing but shows a
						// different icon for each state.
						if(scrMCamB.IsAnimationPaused())
							scrMCamB.PlayAnimationCamera();
						else
							scrMCamB.PauseAnimationCamera();
					}
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(Gui.RectPC(0.0025f, 0.003f, _tw+0.0075f+0.0225f, 0.0386f), controlsButtonBorderHover, 1f);
		
					_ch += _tw +0.005f;

					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					// ocIcons[9] is shown while paused and starts playback. ocIcons[10] is shown
					// while playing and pauses it.
					if(scrMCamB.IsAnimationPaused()) {
						if(GUI.Button(_gR, ocIcons[9], bcButton))
							scrMCamB.PlayAnimationCamera();
					}
					else {
						if(GUI.Button(_gR, ocIcons[10], bcButton))
							scrMCamB.PauseAnimationCamera();
					}
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.0425f;

					_tw = Gui.CalcTextWidthPC(Texts.Get("animationCamera_scroll"), nText);
					GUI.Label(Gui.RectPC(_ch, 0.006f, _tw, 0.030f), Texts.Get("animationCamera_scroll"), nText);
					_ch += _tw +0.005f;
					
					_gR = Gui.RectPC(_ch, 0.003f, 0.0467f, 0.0386f);
					if(GUI.Button(_gR, ocIcons[11], bcButton))
						scrMCamB.RewindAnimationCamera();
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.0467f;
									
					_gR = Gui.RectPC(_ch, 0.003f, 0.0467f, 0.0386f);
					if(GUI.Button(_gR, ocIcons[12], bcButton))
						scrMCamB.FastForwardAnimationCamera();
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					// The cursor moves by 0.0517, which is the button width plus a 0.005 gap
					// before the speed readout.
					_ch += 0.0517f;
					
					// The readout is a fixed 0.015 wide and shows whatever string
					// AnimationSpeedToString returns for the current speed.
					GUI.Label(Gui.RectPC(_ch, 0.006f, 0.015f, 0.030f), scrMCamB.AnimationSpeedToString(), nText);
				break;

				case 3 : // VD Camera
					// The font size is computed from the "move" text, but only the "look" text and
					// the mouse icons are shown in this mode.
					nText = Gui.CalcFontSizeBasedOnHeight(Texts.Get("fpsCamera_move"), 0.026f, nText);
					_ch = 0.005f;
					
					_tw = Gui.CalcTextWidthPC(Texts.Get("fpsCamera_look"), nText);
					GUI.Label(Gui.RectPC(_ch, 0.006f, _tw, 0.030f), Texts.Get("fpsCamera_look"), nText);
					_ch += _tw +0.005f;
		
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					GUI.Label(_gR, ocIcons[6], mcImage);
					_ch += 0.0275f;
		
					_tw = Gui.CalcTextWidthPC(Texts.Get("fpsCamera_or"), nText);
					GUI.Label(Gui.RectPC(_ch, 0.006f, _tw, 0.030f), Texts.Get("fpsCamera_or"), nText);
					_ch += _tw +0.0075f;
									
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					GUI.Label(_gR, ocIcons[8], mcImage);
				break;
	
				case 4 : // Area Gizmo
					// This case has the same layout and step sizes as the orbit camera case. Only
					// the text keys for the labels differ.
					nText = Gui.CalcFontSizeBasedOnHeight(Texts.Get("areaGizmo_angle"), 0.026f, nText);
					_ch = 0.005f;
		
					_tw = Gui.CalcTextWidthPC(Texts.Get("areaGizmo_angle"), nText);
					GUI.Label(Gui.RectPC(_ch, 0.006f, _tw, 0.030f), Texts.Get("areaGizmo_angle"), nText);
					_ch += _tw +0.005f;

					_gR = Gui.RectPC(_ch, 0.003f, 0.047f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[0], bcButton))
						scrMCamB.ChangeOrbitAngle(1f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.047f;
							
					_gR = Gui.RectPC(_ch, 0.003f, 0.047f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[1], bcButton))
						scrMCamB.ChangeOrbitAngle(-1f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.067f;

					_tw = Gui.CalcTextWidthPC(Texts.Get("areaGizmo_height"), nText);
					GUI.Label(Gui.RectPC(_ch, 0.006f, _tw, 0.030f), Texts.Get("areaGizmo_height"), nText);
					_ch += _tw +0.005f;
				
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[2], bcButton))
						scrMCamB.ChnageHeight(1f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.0225f;
		
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[3], bcButton))
						scrMCamB.ChnageHeight(-1f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.0425f;
					
					_tw = Gui.CalcTextWidthPC(Texts.Get("areaGizmo_zoom"), nText);
					GUI.Label(Gui.RectPC(_ch, 0.006f, _tw, 0.030f), Texts.Get("areaGizmo_zoom"), nText);
					_ch += _tw +0.005f;
						
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[4], bcButton))
						scrMCamB.ChangeOrbitRadius(-1f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.0225f;
		
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[5], bcButton))
						scrMCamB.ChangeOrbitRadius(1f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
				break;
	
				case 5 : // Area Gizmo without mouse control
					nText = Gui.CalcFontSizeBasedOnHeight(Texts.Get("orbitCamera_angle"), 0.026f, nText);
					_ch = 0.005f;
		
					_tw = Gui.CalcTextWidthPC(Texts.Get("orbitCamera_angle"), nText);
					GUI.Label(Gui.RectPC(_ch, 0.006f, _tw, 0.030f), Texts.Get("orbitCamera_angle"), nText);
					_ch += _tw +0.005f;

					_gR = Gui.RectPC(_ch, 0.003f, 0.047f, 0.0386f);
					// This mode uses smaller steps than the gizmo mode with mouse control: 0.6 for
					// the angle, 0.2 for the height and 0.4 for the zoom, instead of 1.
					if(GUI.RepeatButton(_gR, ocIcons[0], bcButton))
						scrMCamB.ChangeOrbitAngle(0.6f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.047f;
							
					_gR = Gui.RectPC(_ch, 0.003f, 0.047f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[1], bcButton))
						scrMCamB.ChangeOrbitAngle(-0.6f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.067f;

					_tw = Gui.CalcTextWidthPC(Texts.Get("orbitCamera_height"), nText);
					GUI.Label(Gui.RectPC(_ch, 0.006f, _tw, 0.030f), Texts.Get("orbitCamera_height"), nText);
					_ch += _tw +0.005f;
				
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[2], bcButton))
						scrMCamB.ChnageHeight(0.2f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.0225f;
		
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[3], bcButton))
						scrMCamB.ChnageHeight(-0.2f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.0425f;
					
					_tw = Gui.CalcTextWidthPC(Texts.Get("orbitCamera_zoom"), nText);
					GUI.Label(Gui.RectPC(_ch, 0.006f, _tw, 0.030f), Texts.Get("orbitCamera_zoom"), nText);
					_ch += _tw +0.005f;
						
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[4], bcButton))
						scrMCamB.ChangeOrbitRadius(-0.4f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.0225f;
		
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[5], bcButton))
						scrMCamB.ChangeOrbitRadius(0.4f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
				break;
	
				case 6 : // Elevation Camera
					nText = Gui.CalcFontSizeBasedOnHeight(Texts.Get("elevationCamera_view"), 0.026f, nText);
					_ch = 0.005f;
		
					_tw = Gui.CalcTextWidthPC(Texts.Get("elevationCamera_view"), nText);
					GUI.Label(Gui.RectPC(_ch, 0.006f, _tw, 0.030f), Texts.Get("elevationCamera_view"), nText);
					_ch += _tw +0.005f;

					_gR = Gui.RectPC(_ch, 0.003f, 0.047f, 0.0386f);
					// The elevation view buttons use a plain Button, so each click moves one step.
					// The height and zoom buttons in this mode repeat while held.
					if(GUI.Button(_gR, ocIcons[0], bcButton))
						scrMCamB.ChangeElevation(-1f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.047f;
							
					_gR = Gui.RectPC(_ch, 0.003f, 0.047f, 0.0386f);
					if(GUI.Button(_gR, ocIcons[1], bcButton))
						scrMCamB.ChangeElevation(1f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.067f;

					_tw = Gui.CalcTextWidthPC(Texts.Get("elevationCamera_height"), nText);
					GUI.Label(Gui.RectPC(_ch, 0.006f, _tw, 0.030f), Texts.Get("elevationCamera_height"), nText);
					_ch += _tw +0.005f;
				
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[2], bcButton))
						scrMCamB.ChangeElevationCameraHeight(1f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.0225f;
		
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[3], bcButton))
						scrMCamB.ChangeElevationCameraHeight(-1f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.0425f;
					
					_tw = Gui.CalcTextWidthPC(Texts.Get("elevationCamera_zoom"), nText);
					GUI.Label(Gui.RectPC(_ch, 0.006f, _tw, 0.030f), Texts.Get("elevationCamera_zoom"), nText);
					_ch += _tw +0.005f;
						
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[4], bcButton))
						scrMCamB.ChangeElevationCameraRadius(-1f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
					_ch += 0.0225f;
		
					_gR = Gui.RectPC(_ch, 0.003f, 0.0225f, 0.0386f);
					if(GUI.RepeatButton(_gR, ocIcons[5], bcButton))
						scrMCamB.ChangeElevationCameraRadius(1f);
					if(_gR.Contains(Event.current.mousePosition))
						DrawSimpleBorder(_gR, controlsButtonBorderHover, 1f);
				break;
			}
			
			GUI.EndScrollView();
			
			_ch = 0f;
			_tw = 0f;
			
			_scrollPos = Vector2.zero;
			
			// The flag is cleared before the right panel is drawn, so it ends the pass true only
			// if one of the menu buttons below is hovered during this pass.
			isMouseHoverButton = false;
			
			// The second panel starts at 0.4325, just right of the left panel, and spans 0.352,
			// which puts its right edge at 0.7845.
			_scrollPos = GUI.BeginScrollView(Gui.RectPC(0.4325f, 0.957f, 0.352f, 0.044f), _scrollPos, Gui.RectPC(0f, 0f, 0.3f, 0.04f));
	
			_gR = Gui.RectPC(0f, 0f, 0.352f, 0.044f);
			
			if(_gR.Contains(Event.current.mousePosition))
				scrMConB.MouseIsOnGui();
			
			GUI.Label(_gR, string.Empty, mmBackground);
			
			DrawSimpleBorder(_gR, mainBorder, 1f);
	
			mmButton = Gui.CalcFontSizeBasedOnHeight(Texts.Get("viewModes"), 0.026f, mmButton);
			_ch = 0.005f;
			GUIContent gC = new GUIContent(Texts.Get("viewModes"), mainMenuIcons[2]);
			// Widths are measured with the bold font and then the font is set back to normal. This
			// way a button keeps the same rectangle whether or not it is drawn bold as the
			// selected menu.
			mmButton.font = textFontBold;
			_tw = Gui.CalcContentWidthPC(gC, mmButton);
			mmButton.font = textFont;
			_gR = Gui.RectPC(_ch, 0.006f, _tw, 0.030f);
			if(optionsMenuNr == 1)
				mmButton.font = textFontBold;
			// View mode 5 shows View Modes as a disabled label. Hovering it does not open its
			// options menu.
			if(scrMCamB.GetViewModeNr() != 5) {
				GUI.Button(_gR, gC, mmButton);
				if(_gR.Contains(Event.current.mousePosition)) {
					DrawSimpleBorder(_gR, mainButtonBorderHover, 1f);
					// When a different options menu is open, the first hover only closes it and
					// resets its geometry. The menu under the pointer opens on the next pass. For
					// example, with optionsMenuNr 2 and the pointer on this button, one pass sets
					// 0 and the following pass sets 1.
					if(optionsMenuNr != 1 && optionsMenuNr != 0) {
						optionsMenuNr = 0;
						optionsMenuX = 0f;
						optionsMenuY = 0.96f;
						optionsMenuWidth = 0f;
						optionsMenuHeight = 0f;
						optionsMenuHoverWidth = 0f;
					}
					else {
						optionsMenuNr = 1;
						// The cursor is local to the panel, so the panel's outer start of 0.4325
						// is added to place the options menu under the button.
						optionsMenuX = 0.4325f + _ch;
						isMouseHoverButton = true;
					}
				}
			}
			else {
				// The font size is copied so that the disabled label matches the size just
				// computed for the active button style.
				mmButtonDisabled.fontSize = mmButton.fontSize;
				GUI.Label(_gR, gC, mmButtonDisabled);
			}
			if(optionsMenuNr == 1) {
				mmButton.fontStyle = FontStyle.Normal;
				mmButton.font = textFont;
			}
			// The Daytimes button appears only when more than one daytime exists. Otherwise View
			// follows View Modes directly at the same 0.015 spacing.
			if(FlatDB.GetDaytimesCount() > 1) {
				_ch += _tw + 0.015f;
				gC = new GUIContent(Texts.Get("daytimes"), mainMenuIcons[2]);
				mmButton.font = textFontBold;
				_tw = Gui.CalcContentWidthPC(gC, mmButton);
				mmButton.font = textFont;
				_gR = Gui.RectPC(_ch, 0.006f, _tw, 0.030f);
				if(optionsMenuNr == 2)
					mmButton.font = textFontBold;
				GUI.Button(_gR, gC, mmButton);
				if(_gR.Contains(Event.current.mousePosition)) {
					DrawSimpleBorder(_gR, mainButtonBorderHover, 1f);
					if(optionsMenuNr != 2 && optionsMenuNr != 0) {
						optionsMenuNr = 0;
						optionsMenuX = 0f;
						optionsMenuY = 0.96f;
						optionsMenuWidth = 0f;
						optionsMenuHeight = 0f;
						optionsMenuHoverWidth = 0f;
					}
					else {
						optionsMenuNr = 2;
						optionsMenuX = 0.4325f + _ch;
						isMouseHoverButton = true;
					}
				}
				if(optionsMenuNr == 1)
					mmButton.font = textFont;
			}
			// The cursor moves past whichever button was drawn last, so this position depends on
			// whether Daytimes was shown.
			_ch += _tw +0.015f;
			gC = new GUIContent(Texts.Get("view"), mainMenuIcons[2]);
			mmButton.font = textFontBold;
			_tw = Gui.CalcContentWidthPC(gC, mmButton);
			mmButton.font = textFont;
			_gR = Gui.RectPC(_ch, 0.006f, _tw, 0.030f);
			if(optionsMenuNr == 3)
				mmButton.font = textFontBold;
			GUI.Button(_gR, gC, mmButton);
			if(_gR.Contains(Event.current.mousePosition)) {
				DrawSimpleBorder(_gR, mainButtonBorderHover, 1f);
				if(optionsMenuNr != 3 && optionsMenuNr != 0) {
					optionsMenuNr = 0;
					optionsMenuX = 0f;
					optionsMenuY = 0.96f;
					optionsMenuWidth = 0f;
					optionsMenuHeight = 0f;
					optionsMenuHoverWidth = 0f;
				}
				else {
					optionsMenuNr = 3;
					optionsMenuX = 0.4325f + _ch;
					if(fitOptionsMenuToBottomMenu) {
						// When fitting is enabled, the options menu is shifted left so that its
						// right edge stays at 0.7795, 0.005 inside the panel's edge. This uses the
						// value optionsMenuWidth holds at this point. For example, X 0.70 with
						// width 0.12 would reach 0.82, so X becomes 0.6595.
						if(optionsMenuX + optionsMenuWidth > 0.7795f) {
							optionsMenuX = 0.7795f - optionsMenuWidth;
						}
					}
					isMouseHoverButton = true;
				}
			}
			// The button font is set back to normal after the selected View button was drawn bold,
			// so the next user of mmButton starts from the regular font.
			if(optionsMenuNr == 3)
				mmButton.font = textFont;
	 
			GUI.EndScrollView();
		}
	}
}
