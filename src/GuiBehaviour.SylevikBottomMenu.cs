/*
 * Draws the bottom control bar of the GUI on each IMGUI pass: a scroll view clips a strip along
 * the bottom edge, a switch on the camera's view mode number lays out that mode's labels and
 * buttons left to right, and a shared row of menu buttons follows from a fixed x position. Layout
 * walks a running x cursor, adding each measured text width from Gui.CalcTextWidthPC or
 * Gui.CalcContentWidthPC plus fixed gaps given in thousandths. Button presses go straight to
 * scrMCamB and scrMConB, while hovering the menu buttons only records optionsMenuNr, optionsMenuX
 * and isMouseHoverButton. The blinkCounter and blinking fields drive a periodic highlight of the
 * bar and a pulse on the animation exit button. In view mode 4 with gizmo mode 0, a separate panel
 * edits the area gizmo's size.
 */
using UnityEngine;

public partial class GuiBehaviour : MonoBehaviour
{
	//! The draw bottom sylevik menu.
	/*!
	 * Function draws proper bottom Sylevik menu depending on the camera type currently being used. If camera is an OrbitCamera then
	 * bottom menu includes controls such as rotation, height and zoom. If camera is FPSCamera then bottom menu depicts proper icons
	 * such as WASD keys or mouse click and drags.
	 */
	private void DrawSylevikBottomMenu ()
	{
		Rect rTemp;
		float n = 0.0f;
		float n2 = 0.0f;
		GUIContent cTemp;
		// The scroll position starts at zero on every call, and the view and content rects have
		// the same size. The effect is that every rect below is relative to the bar's top-left
		// corner and clipped to the bar.
		Vector2 dwScroll = Vector2.zero;
		dwScroll = GUI.BeginScrollView (Gui.RectPC (-0.001f, 0.957f, 1.002f, 0.044f), dwScroll, Gui.RectPC (0.0f, 0.0f, 1.002f, 0.044f));
		// This rect covers the whole bar in local coordinates. It serves as both the hover test
		// area and the background label area.
		rTemp = Gui.RectPC (0.0f, 0.0f, 1.002f, 0.044f);
		//Mouse on gui check:
		if (rTemp.Contains(Event.current.mousePosition))
		{
			// While the pointer is over the bar and no blink is running, the counter is held at
			// zero. This keeps postponing the next blink until the pointer leaves.
			scrMConB.MouseIsOnGui ();

			if(!blinking)
			{
				blinkCounter = 0.0f;
			}
		}
		GUI.Label (rTemp, string.Empty, this.mmBackground);
		// blinkCounter is only read and reset in this method. Once it passes 8 with no blink
		// running, a blink phase starts from zero and lasts until the counter reaches 3, then it
		// resets and idles again.
		if(!blinking && blinkCounter > 8.0f)
		{
			blinking = true;
			blinkCounter = 0.0f;
		}
		else if(blinking)
		{
			if(blinkCounter < 3.0f)
			{
				guiColor = GUI.color;
				// The overlay alpha follows a sine of the counter in half-turns per unit. At
				// counter 0.5 the sine of 90 degrees gives alpha 0.5, and at counter 1.0 the sine
				// of 180 degrees gives 0.
				guiColor.a = Mathf.Sin (blinkCounter * 180.0f * Mathf.Deg2Rad) * 0.5f;
				GUI.color = guiColor;
				GUI.Label (rTemp, string.Empty, this.mmBackground2);
				// Alpha is set back to 1 right after the overlay so the controls drawn next are
				// not faded.
				guiColor.a = 1.0f;
				GUI.color = guiColor;
			}
			else
			{
				blinkCounter = 0.0f;
				blinking = false;
			}
		}
		// The font size is reset to 14 on every call before the mode switch. This undoes the size
		// that tour mode assigns to nText below.
		nText.fontSize = 14;
		// Each case draws its own controls starting near the left edge. A view mode number with no
		// matching case draws nothing here but still gets the shared buttons below.
		switch (scrMCamB.GetViewModeNr ()) {
		//OrbitCamera:
		case 0:
			// Example of the cursor arithmetic: n starts at 0.0125. With a 0.05-wide label, the
			// first arrow sits at 0.075, the second at 0.0992, and the divider at 0.1349.
			n = 12.5f / 1000.0f;
			n2 = Gui.CalcTextWidthPC (Texts.Get ("orbitCamera_angle"), nText);
			GUI.Label (Gui.RectPC (n, 6.0f/1000.0f, n2, 30.0f/1000.0f), Texts.Get ("orbitCamera_angle"), nText);
			n = n + n2 + 12.5f / 1000.0f;
			rTemp = Gui.RectPC (n, 1.0f / 1000.0f, 24.2f / 1000.0f, 42.0f / 1000.0f);
			// RepeatButton returns true on each GUI pass while it is held. So the angle keeps
			// changing by the given step for as long as the button is pressed.
			if (GUI.RepeatButton (rTemp, this.ocIcons[0], this.bcButton)) {
				scrMCamB.ChangeOrbitAngle (1.0f);
			}
			n = n + 24.2f / 1000.0f;
			rTemp = Gui.RectPC (n, 1.0f / 1000.0f, 24.2f / 1000.0f, 42.0f / 1000.0f);
			if (GUI.RepeatButton (rTemp, this.ocIcons[1], this.bcButton)) {
				scrMCamB.ChangeOrbitAngle (-1.0f);
			}
			n = n + 35.7f/1000.0f;
			rTemp = Gui.RectPC (n, 1.0f / 1000.0f, 2.0f / 1000.0f, 42.0f / 1000.0f);
			// A 2-thousandths-wide double divider separates the angle, height and zoom groups. The
			// gap of 13.5 after it places the next label.
			this.DrawDoubleVerticalInterspace (rTemp, this.interspaceTextures[0], this.interspaceTextures[1], 2.0f);
			n = n + 13.5f/1000.0f;
			n2 = Gui.CalcTextWidthPC (Texts.Get ("orbitCamera_height"), nText);
			GUI.Label (Gui.RectPC (n, 6.0f/1000.0f, n2, 30.0f/1000.0f), Texts.Get ("orbitCamera_height"), nText);
			n = n + n2 + 12.5f / 1000.0f;
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, 24.2f/1000.0f, 42.0f/1000.0f);
			if(GUI.RepeatButton(rTemp, this.ocIcons[2], this.bcButton))
			{
				scrMCamB.ChnageHeight(1.0f);
			}
			n = n + 24.2f / 1000.0f;
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, 24.2f/1000.0f, 42.0f/1000.0f);
			if(GUI.RepeatButton(rTemp, this.ocIcons[3], this.bcButton))
			{
				scrMCamB.ChnageHeight(-1.0f);
			}
			n = n + 35.7f/1000.0f;
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, 2.0f/1000.0f, 42.0f/1000.0f);
			this.DrawDoubleVerticalInterspace (rTemp, this.interspaceTextures[0], this.interspaceTextures[1], 2.0f);
			n = n + 13.5f/1000.0f;
			n2 = Gui.CalcTextWidthPC (Texts.Get ("orbitCamera_zoom"), nText);
			GUI.Label (Gui.RectPC (n, 6.0f/1000.0f, n2, 30.0f/1000.0f), Texts.Get ("orbitCamera_zoom"), nText);
			n = n + n2 + 12.5f / 1000.0f;
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, 24.2f/1000.0f, 42.0f/1000.0f);
			if(GUI.RepeatButton(rTemp, this.ocIcons[4], this.bcButton))
			{
				// The first zoom icon shrinks the orbit radius and the second grows it. The height
				// buttons go in the opposite order, up first.
				scrMCamB.ChangeOrbitRadius(-1.0f);
			}
			n = n + 22.5f/1000.0f;
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, 24.2f/1000.0f, 42.0f/1000.0f);
			if(GUI.RepeatButton(rTemp, this.ocIcons[5], this.bcButton))
			{
				scrMCamB.ChangeOrbitRadius(1.0f);
			}
			n = n + 35.7f/1000.0f;
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, 2.0f/1000.0f, 42.0f/1000.0f);
			this.DrawDoubleVerticalInterspace (rTemp, this.interspaceTextures[0], this.interspaceTextures[1], 2.0f);
			break;
		//FPSCamera:
		case 1:
			n = 12.5f / 1000.0f;
			n2 = Gui.CalcTextWidthPC (Texts.Get ("fpsCamera_move"), nText);
			GUI.Label (Gui.RectPC (n, 6.0f/1000.0f, n2, 30.0f/1000.0f), Texts.Get ("fpsCamera_move"), nText);
			n = n + n2 + 12.5f / 1000.0f;
			rTemp = Gui.RectPC (n, 3.0f / 1000.0f, 22.5f / 1000.0f, 38.6f / 1000.0f);
			// In this mode the icons are plain labels styled with mcImage, not buttons. They only
			// show which input moves or turns the camera.
			GUI.Label (rTemp, ocIcons[6], this.mcImage);
			n = n + 35.0f / 1000.0f;
			n2 = Gui.CalcTextWidthPC (Texts.Get("fpsCamera_or"), nText);
			GUI.Label (Gui.RectPC (n, 6.0f/1000.0f, n2, 30.0f/1000.0f), Texts.Get ("fpsCamera_or"), nText);
			n = n + n2 + 12.5f / 1000.0f;
			rTemp = Gui.RectPC (n, 3.0f / 1000.0f, 22.5f / 1000.0f, 38.6f / 1000.0f);
			GUI.Label (rTemp, ocIcons[7], this.mcImage); 
			n = n + 34.0f / 1000.0f;
			rTemp = Gui.RectPC (n, 1.0f / 1000.0f, 2.0f / 1000.0f, 42.0f / 1000.0f);
			this.DrawDoubleVerticalInterspace (rTemp, this.interspaceTextures[0], this.interspaceTextures[1], 2.0f);
			n = n + 13.5f/1000.0f;			
			n2 = Gui.CalcTextWidthPC (Texts.Get ("fpsCamera_look"), nText);
			GUI.Label (Gui.RectPC (n, 6.0f/1000.0f, n2, 30.0f/1000.0f), Texts.Get ("fpsCamera_look"), nText);
			n = n + n2 + 12.5f / 1000.0f;
			rTemp = Gui.RectPC (n, 3.0f/1000.0f, 22.5f/1000.0f, 38.6f/1000.0f);
			GUI.Label(rTemp, this.ocIcons[8], this.mcImage);
			n = n + 35.7f/1000.0f;
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, 2.0f/1000.0f, 42.0f/1000.0f);
			this.DrawDoubleVerticalInterspace (rTemp, this.interspaceTextures[0], this.interspaceTextures[1], 2.0f);
			break;
		//AnimationCamera:
		case 2:
			n = 12.5f / 1000.0f;
			// The play and pause texts are joined into one label. Its width is measured from the
			// same joined string so the button lands right after it.
			n2 = Gui.CalcTextWidthPC (Texts.Get ("animationCamera_play") + " / " + Texts.Get("animationCamera_pause"), nText);
			rTemp = Gui.RectPC (n, 6.0f/1000.0f, n2, 30.0f/1000.0f);
			GUI.Label (rTemp, Texts.Get ("animationCamera_play") + " / " + Texts.Get("animationCamera_pause"), nText);
			n = n + n2 + 12.5f / 1000.0f;
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, 22.5f/1000.0f, 42.0f/1000.0f);
			// One button toggles playback. It shows ocIcons[9] and resumes when paused, otherwise
			// it shows ocIcons[10] and pauses. GUI.Button fires once per click, unlike the held
			// repeat buttons above.
			if(scrMCamB.IsAnimationPaused())
			{
				if(GUI.Button(rTemp, this.ocIcons[9], this.bcButton))
				{
					scrMCamB.PlayAnimationCamera();
				}
			}
			else
			{
				if(GUI.Button(rTemp, this.ocIcons[10], this.bcButton))
				{
					scrMCamB.PauseAnimationCamera();
				}
			}
			n = n + 34.00f/1000.0f;
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, 2.0f/1000.0f, 42.0f/1000.0f);
			this.DrawDoubleVerticalInterspace (rTemp, this.interspaceTextures[0], this.interspaceTextures[1], 2.0f);
			n = n + 13.5f/1000.0f;			
			n2 = Gui.CalcTextWidthPC (Texts.Get ("animationCamera_scroll"), nText);
			GUI.Label (Gui.RectPC (n, 6.0f/1000.0f, n2, 30.0f/1000.0f), Texts.Get ("animationCamera_scroll"), nText);
			n = n + n2 + 12.5f / 1000.0f;
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, 46.7f/1000.0f, 42.0f/1000.0f);
			if(GUI.Button(rTemp, this.ocIcons[11], this.bcButton))
			{
				scrMCamB.RewindAnimationCamera();
			}
			n = n + 46.7f/1000.0f;
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, 46.7f/1000.0f, 42.0f/1000.0f);
			if(GUI.Button(rTemp, this.ocIcons[12], this.bcButton))
			{
				scrMCamB.FastForwardAnimationCamera();
			}
			n = n + 59.2f/1000.0f;
			// The speed text gets a fixed width of 15 thousandths instead of a measured one. The
			// cursor then steps a fixed 26.5 to the divider.
			GUI.Label (Gui.RectPC (n, 6.0f/1000.0f, 15.0f/1000.0f, 30.0f/1000.0f), scrMCamB.AnimationSpeedToString(), nText);
			n = n + 26.5f / 1000.0f;
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, 2.0f/1000.0f, 42.0f/1000.0f);
			this.DrawDoubleVerticalInterspace (rTemp, this.interspaceTextures[0], this.interspaceTextures[1], 2.0f);
			break;
		//Tour mode:
		case 4:
			// Tour mode sizes its font to fit a 26-thousandths height, measured from the angle
			// text, and stores the result in nText. The labels in this case use that style.
			this.nText = Gui.CalcFontSizeBasedOnHeight (Texts.Get ("orbitCamera_angle"), (26.0f/1000.0f), nText);
			n = 5.0f / 1000.0f;
			n2 = Gui.CalcTextWidthPC (Texts.Get ("orbitCamera_angle"), nText);
			GUI.Label (Gui.RectPC (n, 6.0f/1000.0f, n2, 30.0f/1000.0f), Texts.Get ("orbitCamera_angle"), nText);
			n = n + n2 + 5.0f / 1000.0f;
			rTemp = Gui.RectPC (n, 3.0f / 1000.0f, 47.0f / 1000.0f, 38.6f / 1000.0f);
			if (GUI.RepeatButton (rTemp, this.ocIcons[0], this.bcButton)) {
				scrMCamB.ChangeOrbitAngle (1.0f);
			}
			// In this mode, hovering a control button draws a one-pixel hover border around it,
			// since there are no dividers between groups.
			if(rTemp.Contains(Event.current.mousePosition))
			{
				this.DrawSimpleBorder (rTemp, this.controlsButtonBorderHover, 1.0f);
			}
			n = n + 47.0f/1000.0f;
			rTemp = Gui.RectPC (n, 3.0f / 1000.0f, 47.0f / 1000.0f, 38.6f / 1000.0f);
			if (GUI.RepeatButton (rTemp, this.ocIcons[1], this.bcButton)) {
				scrMCamB.ChangeOrbitAngle (-1.0f);
			}
			if(rTemp.Contains(Event.current.mousePosition))
			{
				this.DrawSimpleBorder (rTemp, this.controlsButtonBorderHover, 1.0f);
			}
			// With no divider, the cursor skips 20 thousandths past the second 47-wide angle
			// button (47 + 20 = 67) to start the height label.
			n = n + 67.0f/1000.0f;
			n2 = Gui.CalcTextWidthPC (Texts.Get ("orbitCamera_height"), nText);
			GUI.Label (Gui.RectPC (n, 6.0f/1000.0f, n2, 30.0f/1000.0f), Texts.Get ("orbitCamera_height"), nText);
			n = n + n2 + 5.0f / 1000.0f;
			rTemp = Gui.RectPC (n, 3.0f/1000.0f, 22.5f/1000.0f, 38.6f/1000.0f);
			if(GUI.RepeatButton(rTemp, this.ocIcons[2], this.bcButton))
			{
				scrMCamB.ChnageHeight(1.0f);
			}
			if(rTemp.Contains(Event.current.mousePosition))
			{
				this.DrawSimpleBorder (rTemp, this.controlsButtonBorderHover, 1.0f);
			}
			n = n + 22.5f/1000.0f;
			rTemp = Gui.RectPC (n, 3.0f/1000.0f, 22.5f/1000.0f, 38.6f/1000.0f);
			if(GUI.RepeatButton(rTemp, this.ocIcons[3], this.bcButton))
			{
				scrMCamB.ChnageHeight(-1.0f);
			}
			if(rTemp.Contains(Event.current.mousePosition))
			{
				this.DrawSimpleBorder (rTemp, this.controlsButtonBorderHover, 1.0f);
			}
			n = n + 42.5f/1000.0f;
			n2 = Gui.CalcTextWidthPC (Texts.Get ("orbitCamera_zoom"), nText);
			GUI.Label (Gui.RectPC (n, 6.0f/1000.0f, n2, 30.0f/1000.0f), Texts.Get ("orbitCamera_zoom"), nText);
			n = n + n2 + 5.0f / 1000.0f;
			rTemp = Gui.RectPC (n, 3.0f/1000.0f, 22.5f/1000.0f, 38.6f/1000.0f);
			if(GUI.RepeatButton(rTemp, this.ocIcons[4], this.bcButton))
			{
				scrMCamB.ChangeOrbitRadius(-1.0f);
			}
			if(rTemp.Contains(Event.current.mousePosition))
			{
				this.DrawSimpleBorder (rTemp, this.controlsButtonBorderHover, 1.0f);
			}
			n = n + 22.5f/1000.0f;
			rTemp = Gui.RectPC (n, 3.0f/1000.0f, 22.5f/1000.0f, 38.6f/1000.0f);
			if(GUI.RepeatButton(rTemp, this.ocIcons[5], this.bcButton))
			{
				scrMCamB.ChangeOrbitRadius(1.0f);
			}
			if(rTemp.Contains(Event.current.mousePosition))
			{
				this.DrawSimpleBorder (rTemp, this.controlsButtonBorderHover, 1.0f);
			}
			break;
		//First person 2 camera:
		case 5:
			n = 12.5f / 1000.0f;
			n2 = Gui.CalcTextWidthPC (Texts.Get ("orbitCamera_angle"), nText);
			GUI.Label (Gui.RectPC (n, 6.0f/1000.0f, n2, 30.0f/1000.0f), Texts.Get ("orbitCamera_angle"), nText);
			n = n + n2 + 12.5f / 1000.0f;
			rTemp = Gui.RectPC (n, 1.0f / 1000.0f, 24.2f / 1000.0f, 42.0f / 1000.0f);
			if (GUI.RepeatButton (rTemp, this.ocIcons[0], this.bcButton)) {
				// This mode reuses the orbit controls with smaller steps per pass: 0.6 for angle,
				// 0.2 for height and 0.4 for zoom, against 1.0 in case 0.
				scrMCamB.ChangeOrbitAngle (0.6f);
			}
			n = n + 24.2f / 1000.0f;
			rTemp = Gui.RectPC (n, 1.0f / 1000.0f, 24.2f / 1000.0f, 42.0f / 1000.0f);
			if (GUI.RepeatButton (rTemp, this.ocIcons[1], this.bcButton)) {
				scrMCamB.ChangeOrbitAngle (-0.6f);
			}
			n = n + 35.7f/1000.0f;
			rTemp = Gui.RectPC (n, 1.0f / 1000.0f, 2.0f / 1000.0f, 42.0f / 1000.0f);
			this.DrawDoubleVerticalInterspace (rTemp, this.interspaceTextures[0], this.interspaceTextures[1], 2.0f);
			n = n + 13.5f/1000.0f;
			n2 = Gui.CalcTextWidthPC (Texts.Get ("orbitCamera_height"), nText);
			GUI.Label (Gui.RectPC (n, 6.0f/1000.0f, n2, 30.0f/1000.0f), Texts.Get ("orbitCamera_height"), nText);
			n = n + n2 + 12.5f / 1000.0f;
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, 24.2f/1000.0f, 42.0f/1000.0f);
			if(GUI.RepeatButton(rTemp, this.ocIcons[2], this.bcButton))
			{
				scrMCamB.ChnageHeight(0.2f);
			}
			n = n + 24.2f / 1000.0f;
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, 24.2f/1000.0f, 42.0f/1000.0f);
			if(GUI.RepeatButton(rTemp, this.ocIcons[3], this.bcButton))
			{
				scrMCamB.ChnageHeight(-0.2f);
			}
			n = n + 35.7f/1000.0f;
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, 2.0f/1000.0f, 42.0f/1000.0f);
			this.DrawDoubleVerticalInterspace (rTemp, this.interspaceTextures[0], this.interspaceTextures[1], 2.0f);
			n = n + 13.5f/1000.0f;
			n2 = Gui.CalcTextWidthPC (Texts.Get ("orbitCamera_zoom"), nText);
			GUI.Label (Gui.RectPC (n, 6.0f/1000.0f, n2, 30.0f/1000.0f), Texts.Get ("orbitCamera_zoom"), nText);
			n = n + n2 + 12.5f / 1000.0f;
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, 24.2f/1000.0f, 42.0f/1000.0f);
			if(GUI.RepeatButton(rTemp, this.ocIcons[4], this.bcButton))
			{
				scrMCamB.ChangeOrbitRadius(-0.4f);
			}
			n = n + 22.5f/1000.0f;
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, 24.2f/1000.0f, 42.0f/1000.0f);
			if(GUI.RepeatButton(rTemp, this.ocIcons[5], this.bcButton))
			{
				scrMCamB.ChangeOrbitRadius(0.4f);
			}
			n = n + 35.7f/1000.0f;
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, 2.0f/1000.0f, 42.0f/1000.0f);
			this.DrawDoubleVerticalInterspace (rTemp, this.interspaceTextures[0], this.interspaceTextures[1], 2.0f);
			break;
		}
		//Initializing common elements: View Modes, Daytimes, View, Leave AnimationCamera buttons:
		n = 425.0f/1000.0f;
		// The shared buttons always start at x = 0.425, whatever width the mode-specific controls
		// took. Their font sizes are reset each call for the same reason as nText.
		mmButton.fontSize = 14;
		mmButtonDisabled.fontSize = 14;
		// The hover flag is cleared before the buttons are tested. It stays true only if the
		// pointer is over one of them on this pass.
		isMouseHoverButton = false;
		//First, interspace is drawed:
		rTemp = Gui.RectPC (n, 1.0f/1000.0f, 2.0f/1000.0f, 42.0f/1000.0f);
		this.DrawDoubleVerticalInterspace (rTemp, this.interspaceTextures[0], this.interspaceTextures[1], 2.0f);
		n = n + 13.5f/1000.0f;
		//View modes parameters are initialized, the language used is taken in acount while drawing:
		if (scrMCamB.GetViewModeNr() != 5) {
			// The button's click result is ignored. Only hovering matters, and it is recorded
			// through the fields set below.
			cTemp = new GUIContent (Texts.Get ("viewModes"), this.mainMenuIcons[2]);
			n2 = Gui.CalcContentWidthPC (cTemp, this.mmButton);
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, n2, 42.0f/1000.0f);
			GUI.Button (rTemp, cTemp, this.mmButton);
			// On hover, this records menu 1 and the button's left x. The same fields are
			// overwritten by the Daytimes (2) and View (3) buttons when they are hovered.
			if (rTemp.Contains (Event.current.mousePosition)) {
				this.optionsMenuX = n;
				this.optionsMenuNr = 1;
				this.isMouseHoverButton = true;
			}
		} else {
			// In view mode 5 the entry is drawn as a label with the disabled style, so it cannot
			// be hovered into menu 1.
			cTemp = new GUIContent (Texts.Get ("viewModes"), this.mainMenuIcons[2]);
			n2 = Gui.CalcContentWidthPC (cTemp, this.mmButtonDisabled);
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, n2, 42.0f/1000.0f);
			GUI.Label (rTemp, cTemp, this.mmButtonDisabled);
		}
		n = n + n2 + 11.5f/1000.0f;
		rTemp = Gui.RectPC (n, 1.0f/1000.0f, 2.0f/1000.0f, 42.0f/1000.0f);
		this.DrawDoubleVerticalInterspace (rTemp, this.interspaceTextures[0], this.interspaceTextures[1], 2.0f);
		//Daytimes button is drawn only if there is more than one daytime:
		if (FlatDB.GetDaytimesCount () > 1) {
			// When there is only one daytime, this block and its trailing divider are skipped
			// entirely. The View button then moves left into that space.
			n = n + 13.5f/1000.0f;
			cTemp = new GUIContent (Texts.Get ("daytimes"), this.mainMenuIcons[2]);
			n2 = Gui.CalcContentWidthPC (cTemp, this.mmButton);
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, n2, 42.0f/1000.0f);
			GUI.Button (rTemp, cTemp, this.mmButton);
			if (rTemp.Contains (Event.current.mousePosition)) {
				this.optionsMenuX = n;
				this.optionsMenuNr = 2;
				this.isMouseHoverButton = true;
			}
			n = n + n2 + 11.5f/1000.0f;
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, 2.0f/1000.0f, 42.0f/1000.0f);
			this.DrawDoubleVerticalInterspace (rTemp, this.interspaceTextures[0], this.interspaceTextures[1], 2.0f);
		}
		n = n + 13.5f/1000.0f;
		cTemp = new GUIContent (Texts.Get ("view"), this.mainMenuIcons[2]);
		n2 = Gui.CalcContentWidthPC (cTemp, this.mmButton);
		rTemp = Gui.RectPC (n, 1.0f/1000.0f, n2, 42.0f/1000.0f);
		GUI.Button (rTemp, cTemp, this.mmButton);
		if (rTemp.Contains (Event.current.mousePosition)) {
			this.optionsMenuX = n;
			this.optionsMenuNr = 3;
			this.isMouseHoverButton = true;
		}
		n = n + n2 + 11.5f/1000.0f;
		rTemp = Gui.RectPC (n, 1.0f/1000.0f, 2.0f/1000.0f, 42.0f/1000.0f);
		this.DrawDoubleVerticalInterspace (rTemp, this.interspaceTextures[0], this.interspaceTextures[1], 2.0f);
		if (scrMCamB.GetViewModeNr () == 2) {
			// The exit button appears only for the animation camera, placed after the View
			// button's divider.
			n = n + 13.5f/1000.0f;
			cTemp = new GUIContent (Texts.Get ("animationCamera_exit"), this.mainMenuIcons[8]);
			n2 = Gui.CalcContentWidthPC (cTemp, this.mmButton);
			if(!blinking)
			{
				// Between blinks, the exit button pulses during the counter windows 1 to 3 and 5
				// to 7. During a bar blink it stays at full alpha.
				if((blinkCounter > 1.0f && blinkCounter < 3.0f) || (blinkCounter > 5.0f && blinkCounter < 7.0f))
				{
					guiColor = GUI.color;
					if(blinkCounter > 1.0f && blinkCounter < 3.0f)
					{
						// Alpha swings between 0.4 and 1.0. At counter 1.0 the cosine of 0 gives
						// 1.0, at 1.375 the cosine of 180 degrees gives 0.4, and at 1.75 it is
						// back to 1.0.
						guiColor.a = 0.7f + 0.3f * Mathf.Cos ((blinkCounter - 1.0f) * 480.0f * Mathf.Deg2Rad);
					}
					else
					{
						guiColor.a = 0.7f + 0.3f * Mathf.Cos ((blinkCounter - 5.0f) * 480.0f * Mathf.Deg2Rad);
					} 
					GUI.color = guiColor;
				}
			}
			rTemp = Gui.RectPC (n, 1.0f/1000.0f, n2, 42.0f/1000.0f);
			if (GUI.Button (rTemp, cTemp, this.mmButton)) {
				// Pressing exit asks scrMConB to return the camera to its default view mode. On
				// the next call a different case of the switch is drawn.
				scrMConB.SetCameraDeffaultViewMode ();					
			}
			// Full alpha is restored after the button so the pulse does not tint anything drawn
			// later.
			guiColor = GUI.color;
			guiColor.a = 1.0f;
			GUI.color = guiColor;
		}
		// The scroll view is closed before the gizmo panel, so the panel uses screen-level rects
		// and is not clipped to the bar.
		GUI.EndScrollView ();
		//Additional GUI show based on what tool for AreaGizmo is currently picked:
		if (scrMCamB.GetViewModeNr () == 4) {
			// This panel is drawn only in view mode 4 and only while the area gizmo's mode is 0.
			AreaGizmo crAreaGizmo = scrMConB.GetAreaGizmoScript ();
			if (crAreaGizmo.m_iMode == 0) {
				// The panel sits at the top-right with its own background. Like the bar, hovering
				// it reports that the mouse is on the GUI.
				rTemp = Gui.RectPC (0.86f, -1.0f/1000.0f, 0.142f, 0.097f);
				GUI.Label (rTemp, string.Empty, this.mmBackground);
				if (rTemp.Contains (Event.current.mousePosition)) {
					scrMConB.MouseIsOnGui ();
				}
				// The font size is fitted so the dimensions heading fits 0.130 wide by 32
				// thousandths high. The result is kept in nText for the labels that follow.
				this.nText = Gui.SetGuiTextFontSize (Texts.Get ("areaGizmo_dimensions"), 0.130f, (32.0f/1000.0f), this.nText);
				GUI.Label (Gui.RectPC (0.865f, 5.0f/1000.0f, 0.130f, 42.0f/1000.0f), Texts.Get ("areaGizmo_dimensions"), this.nText);
				float xTemp = crAreaGizmo.GetGizmoWidth ();
				float zTemp = crAreaGizmo.GetGizmoHeigth ();
				float xAreaSize;
				float zAreaSize;
				// The field text is rebuilt from the gizmo's current width on every pass, with two
				// decimals and at most 5 characters. For example, a width of 3.5 shows as "3.50".
				string temp = GUI.TextField (Gui.RectPC (0.865f, 55.0f/1000.0f, 0.055f, 32.0f/1000.0f), string.Format ("{0:0.00}", xTemp), 5, this.tField);
				// If the typed text does not parse, the current width is kept. For example, "3.5a"
				// leaves the width at 3.5, and the field shows "3.50" again on the next pass.
				if (!float.TryParse (temp, out xAreaSize)) {
					xAreaSize = xTemp;
				}
				GUI.Label (Gui.RectPC (0.925f, 49.0f/1000.0f, 0.010f, 42.0f/1000.0f), "x", this.nText);
				temp = GUI.TextField (Gui.RectPC (0.94f, 55.0f/1000.0f, 0.055f, 32.0f/1000.0f), string.Format ("{0:0.00}", zTemp), 5, this.tField);
				if (!float.TryParse (temp, out zAreaSize)) {
					zAreaSize = zTemp;
				}
				// The gizmo is resized only when a parsed value differs from its current size. Any
				// edit that parses is therefore applied at once and then reformatted from the
				// gizmo on the next pass.
				if (xAreaSize != xTemp || zAreaSize != zTemp) {
					crAreaGizmo.SetGizmoSize (xAreaSize, zAreaSize);
				}
			}
		}
	}
}
