/*
 * Draws a "schemes" menu in the lower right of the 3D view that lets the user switch groups of
 * scheme objects on in place of house objects and adjust the active flat's hide elements to match.
 * OnGUI runs only while the 3D view is drawn, and DrawGUI shows the menus in view modes 0 and 1.
 * On leaving those modes, DrawGUI switches every scheme off once. Hovering the bottom button opens
 * the options panel, whose position and size are worked out at the end of each DrawOptionsMenu
 * pass and used on the next one. A button click goes to ActivateScheme, which toggles objects and
 * hide elements and calls ShowSchemeInfo to select or dismiss the info target.
 */
using UnityEngine;

public class EmbeddedSchemes : MonoBehaviour {

	public Texture	logo;
	public Texture	logoBackground;
	public bool		isLogoButton;
	public Texture	logoHover;
	
	/// <summary>
	/// Each scheme's on/off state is read from its first schemeObjects entry, so every scheme needs
	/// at least one scheme object.
	/// </summary>
	public SchemeData[]	schemesData;
	
	GuiBehaviour		scrGUIB;
	MainControllerBehaviour scrMConB;
	MainCameraBehaviour scrMCamB;		// firstperson
	
	FlatInfo			scrFI;
	FlatElementInfo		scrFEI;
	
	GUIStyle			background;
	GUIStyle			button;
	GUIStyle			image;
	GUIStyle			text;
	
	/// <summary>
	/// Set by DrawBottomMenu, which runs after DrawOptionsMenu, so DrawOptionsMenu always sees the
	/// value from the previous GUI pass.
	/// </summary>
	bool				isMouseHoverButton;
	bool				drawOptionsMenu;
	bool				areAllSchemesDisabled;
	
	/// <summary>
	/// Fractional screen rect of the options panel; omY of 1 with zero width and height is the
	/// collapsed state.
	/// </summary>
	float				omY = 1;
	float				omWidth;
	float				omHeight;
	
	void Start () {
		GameObject goGUI = GameObject.Find("GUI");
		scrGUIB = goGUI.GetComponent<GuiBehaviour>();
		
		scrMConB = MainControllerBehaviour.Get;
		scrFI = scrMConB.GetActiveFlatScript();
		
		GameObject goCam = GameObject.Find("Camera"); // layout camera
		scrMCamB = goCam.GetComponent<MainCameraBehaviour>();
		
		// GUISTYLES
		background = new GUIStyle();
		background.normal.background = scrGUIB.mainBackground as Texture2D;
		background.stretchWidth = true;
		background.stretchHeight = true;
		
		button = new GUIStyle();
		button.normal.background = scrGUIB.mainButton as Texture2D;
		button.normal.textColor = scrGUIB.textNormalColor;
		button.hover.background = scrGUIB.mainButtonHover as Texture2D;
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
		
		text = new GUIStyle();
		text.normal.textColor = scrGUIB.textNormalColor;
		text.font = scrGUIB.textFont;
		text.fontSize = 12;
		text.imagePosition = ImagePosition.TextOnly;
		text.alignment = TextAnchor.MiddleLeft;
		text.wordWrap = true;
		
		// Passing false switches off only the scheme objects, leaving house objects and hide
		// elements as the scene starts.
		DisableAllSchemes(false);
		scrGUIB.DrawExternalContent(true);
	}

	void OnGUI () {
		if(!scrGUIB.Drawing3dView()) {
			return;
		}
	
		GUI.depth = -1;
		
		// Check if FlatEditor mode is available
		if(!scrMConB.IsFlatEditorModeAvailable()) {

			if(scrMCamB.GetViewModeNr() == 0 || scrMCamB.GetViewModeNr() == 1) {
				DrawGUI(true);
			}
			else {
				DrawGUI(false);
			}
		}
		else {
			Debug.LogError("FlatEditor mode is available but there's no code for this situation!");
		}
	}
	
	void DrawGUI(bool draw) {
		if(draw) {
			// The flag makes the show or hide switch run once per change of view mode instead of
			// on every GUI pass.
			if(areAllSchemesDisabled) {
				areAllSchemesDisabled = false;
				scrGUIB.DrawExternalContent(true);
			}
			
			DrawOptionsMenu();
			DrawBottomMenu();
		}
		else {
			if(!areAllSchemesDisabled) {
				DisableAllSchemes(true);
				scrGUIB.DrawExternalContent(false);
				
				areAllSchemesDisabled = true;
			}
		}
	}
	
	void DrawOptionsMenu()	{
		float contentWidth;
		float yOffset = 0;
		float width = 0;
		
		// Schemes Label
		GUIContent content;
		// Uses omY, omWidth and omHeight from the previous pass, so the background lags one pass
		// behind a change in panel size.
		Rect rect = Gui.RectPC(0.791f, omY, omWidth, omHeight);
		if(rect.Contains((Event.current.mousePosition))) {
			scrMConB.MouseIsOnGui();
		}
		GUI.Label(rect, string.Empty, background);
		
	   	// Logo, if available
		if(logo != null) {
			if(logoBackground != null) {
				image.normal.background = logoBackground as Texture2D;
			}
		
			rect = Gui.RectPC(0.791f, omY, 0.21f, 0.0671f);
			if(isLogoButton) {
				content = new GUIContent(logo);
				if(logoHover != null) {
					if(rect.Contains(Event.current.mousePosition)) {
						content = new GUIContent(logoHover);
					}
				}
				if(GUI.Button(rect, content, image)) {
					Debug.LogError("No function for logo button!");
				}
			}
			else {
				GUI.Label(rect, logo, image);
			}
			
			// Calc height and width
			yOffset += 0.0671f;
			width = 0.21f;

			// Border
			rect = Gui.RectPC(0.791f, omY, omWidth, omHeight);
			Gui.DrawSimpleBorder(rect, scrGUIB.mainBorder, 1);

			if(logoBackground != null) {
				image.normal.background = null;
			}
		}
		else {
			// rect still holds the panel rect set above, because no logo rect was made.
			Gui.DrawSimpleBorder(rect, scrGUIB.mainBorder, 1);
		}
	
		if(drawOptionsMenu) {
			// Schemes Content
			button = Gui.CalcFontSizeBasedOnHeight(Texts.Get("schemes_s0"), 0.026f, button);
			yOffset += 0.006f;
			for(int i=0; i<schemesData.Length; i++) {
				// Icon 4 marks an inactive scheme; it is swapped for icon 3 below when the scheme
				// is active.
				content = new GUIContent(Texts.Get("schemes_s" + i), scrGUIB.mainMenuIcons[4]);
				contentWidth = Gui.CalcContentWidthPC(content, button);
				rect = Gui.RectPC(0.795f, omY + yOffset, omWidth - 0.01f, 0.03f);
				
				// Clicking an active scheme switches it off; clicking an inactive one switches it
				// on and all others off.
				if(schemesData[i].schemeObjects[0].activeInHierarchy) { // schemeObjects
					content = new GUIContent(Texts.Get("schemes_s" + i), scrGUIB.mainMenuIcons[3]);
					if(GUI.Button(rect, content, button)) {
						ActivateScheme(i, false);
					}
				}
				else {
					// Activate another scheme if available (check field schemeObjects in editor)
					if(GUI.Button(rect, content, button)) {
						ActivateScheme(i, true);
					}
				}
				
				yOffset += 0.032f;
				if(width < contentWidth) {
					width = contentWidth;
				}
			}
			yOffset += 0.004f;
		}

		// Example with a logo and two schemes: yOffset = 0.0671 + 0.006 + 2 × 0.032 + 0.004 =
		// 0.1411, so omY = 0.8159 and omHeight = 0.1841, with the panel reaching the top of the
		// bottom bar at 0.957.
		omY = 0.957f - yOffset;
		// Width is the widest of the logo (0.21) and the scheme button contents, plus a 0.01
		// margin.
		omWidth = width + 0.01f;
		omHeight = 1 - omY;
		
		// Take omY, width and height of the window and check the mouse position
		if(drawOptionsMenu && !isMouseHoverButton) {
			// The extra 0.002 in height lets the rect touch the bottom bar, so moving down to the
			// button does not close the panel.
			rect = Gui.RectPC(0.791f, omY, omWidth, omHeight + 0.002f);
			if(!rect.Contains((Event.current.mousePosition))) {
				drawOptionsMenu = false;
				
				omY = 1;
				omWidth = 0;
				omHeight = 0;
			}
		}
	}
	
	void DrawBottomMenu() {
		// Reset on each pass so that it is true only while the pointer is over the button.
		isMouseHoverButton = false;
		
		Rect rectBg = Gui.RectPC(0.786f, 0.957f, 0.215f, 0.044f);
		if(rectBg.Contains(Event.current.mousePosition)) {
			scrMConB.MouseIsOnGui();
		}
		GUI.Label(rectBg, string.Empty, background);
		Gui.DrawSimpleBorder(rectBg, scrGUIB.mainBorder, 1);
		
		button = Gui.CalcFontSizeBasedOnHeight(Texts.Get("schemes_button"), 0.026f, button);
		GUIContent content = new GUIContent(Texts.Get("schemes_button"), scrGUIB.mainMenuIcons[2]);
		Rect rect = Gui.RectPC(0.791f, 0.963f, 0.205f, 0.03f);
		
		if(drawOptionsMenu) {
			// The button style is shared with the scheme buttons, so bold is set just for this
			// draw and set back to normal below.
			button.fontStyle = FontStyle.Bold;
		}
		// The click result is ignored; hovering, not clicking, opens the options panel.
		GUI.Button(rect, content, button);
		
		if(rect.Contains(Event.current.mousePosition)) {
			Gui.DrawSimpleBorder(rect, scrGUIB.mainButtonBorderHover, 1);
			drawOptionsMenu = true;
			isMouseHoverButton = true;
		}
		
		if(drawOptionsMenu) {
			button.fontStyle = FontStyle.Normal;
		}
	}
	
	void ActivateScheme(int nr, bool active) {
		if(scrFI == null) {
			scrFI = scrMConB.GetActiveFlatScript();
		}
		
		if(active) {
			// Disable all schemes before enabling clicked scheme
			DisableAllSchemes();
			
			// HideElements
			if(schemesData[nr].disableHideElements) {
				// Each hide element is toggled when its visibility differs from mustBeVisible,
				// then locked with DisableHideObject so the user cannot change it while the scheme
				// is shown.
				foreach(HideElementsData hideElement in schemesData[nr].hideElementsData) {
					
					// Check of de hideObject wel zichtbaar is afhankelijk van de 'MustBeVisible' boolean
					if(hideElement.mustBeVisible && !scrFI.IsHideObjectVisible(hideElement.hideElementNr)
					|| !hideElement.mustBeVisible && scrFI.IsHideObjectVisible(hideElement.hideElementNr)) {
						// Dit script moet worden gecalled na het uitvoeren van 'SaveFlats', anders wordt er niet goed gecheckt
						// op de zichtbaarheid van het HideObject.
						scrFI.ShowOrHideObject(hideElement.hideElementNr);
					}
					
					// Disable hideElement
					scrFI.DisableHideObject(hideElement.hideElementNr, true);
				}
			}
			
			// Info Menu
			ShowSchemeInfo(nr);
		}
		else { // active == false
			// HideElements
			if(schemesData[nr].disableHideElements) {
				foreach(HideElementsData hideElement in schemesData[nr].hideElementsData) {
					// Elements with mustBeVisible false were hidden on activation and are toggled
					// back; every element is then unlocked.
					if(!hideElement.mustBeVisible) {
						// Dit script moet worden gecalled na het uitvoeren van 'SaveFlats', anders wordt er niet goed gecheckt
						// op de zichtbaarheid van het HideObject.
						scrFI.ShowOrHideObject(hideElement.hideElementNr);
					}
					
					// Enable hideElement
					scrFI.DisableHideObject(hideElement.hideElementNr, false);
				}
			}
			
			// Info Menu
			ShowSchemeInfo(-1);
		}
		
		// Scheme objects follow active and house objects take the opposite state, so each scheme's
		// replaced house parts show only while it is off.
		foreach(GameObject schemeObject in schemesData[nr].schemeObjects) {
			schemeObject.SetActive(active);
		}
		foreach(GameObject houseObject in schemesData[nr].houseObjects) {
			houseObject.SetActive(!active);
		}
	}
	
	void ShowSchemeInfo(int nr) {
		// Show info menu for schemeObject with FlatElementInfo script attached
		if(nr < 0) {
			// deactivate info menu
			scrGUIB.HideInfoMenu();
			// Clearing the hit object together with hiding the info menu leaves no element
			// selected.
			scrMConB.DismissFlatHitObject();
		}
		else {
			foreach(GameObject schemeObject in schemesData[nr].schemeObjects) {
				// The first scheme object carrying FlatElementInfo is the one whose info is shown.
				scrFEI = schemeObject.GetComponent<FlatElementInfo>();
				if(scrFEI != null) {
					break;
				}
			}
			
			if(scrFEI != null) {
				scrMConB.SetFlatHitObject(scrFEI.gameObject);
			}
			else {
				Debug.LogError("Can't find FlatElementInfo script to show info for scheme nr " + nr + "!");
			}
		}
	}
	
	/// <summary>
	/// With the default true, this also turns house objects back on, makes hidden hide elements
	/// visible and unlocks them, undoing what ActivateScheme changed.
	/// </summary>
	void DisableAllSchemes(bool includeHideObjects=true) {
		for(int i=0; i<schemesData.Length; i++) {
			// Disable gameobjects
			foreach(GameObject schemeObject in schemesData[i].schemeObjects) {
				schemeObject.SetActive(false);
			}
			
			if(includeHideObjects) {
				foreach(GameObject houseObject in schemesData[i].houseObjects) {
					houseObject.SetActive(true);
				}
				
				// HideElements
				if(schemesData[i].disableHideElements) {
					if(scrFI == null) {
						scrFI = scrMConB.GetActiveFlatScript();
					}
					foreach(HideElementsData hideElement in schemesData[i].hideElementsData) {
						// Check if the hideObject is hidden and restore it to visible
						if(!scrFI.IsHideObjectVisible(hideElement.hideElementNr)) {
							scrFI.ShowOrHideObject(hideElement.hideElementNr);
						}
						
						// Enable hideElement
						if(scrFI.IsHideObjectDisabled(hideElement.hideElementNr)) {
							scrFI.DisableHideObject(hideElement.hideElementNr, false);
						}
					}
				}
			}
		}
	}
}
