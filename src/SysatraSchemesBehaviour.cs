/*
 * Shows a button at the bottom right of the 3D view and, while it is hovered, a panel above it
 * that lists the scheme objects, each toggled by a click, with an optional logo or logo button at
 * the top. OnGUI decides on each pass whether the menu may appear, from the 3D view, flat editor
 * and camera view-mode state. DrawGUI then either draws the menu or, on the first hidden pass,
 * turns the schemes off and calls DrawExternalContent(false). The panel's size is computed at the
 * end of DrawOptionsMenu and used for its background and hit test on the next pass.
 */
using UnityEngine;
using System;

/// <summary>
/// Draws the schemes menu in the 3d view.
/// 
/// Lets the user switch one of the scheme objects on or off at a time.
/// </summary>
public class SysatraSchemesBehaviour : MonoBehaviour
{
	public GameObject[] schemes;
	public bool isLogoButton;
	public Texture logo;
	public Texture logoHover;
	public Texture logoBackground;
	
	private GuiBehaviour scrGUIB;
	private MainControllerBehaviour scrMConB;
	private MainCameraBehaviour scrMCamB;
	
	private GUIStyle background, button, image;
	/// <summary>
	/// Set by DrawBottomMenu, which runs after DrawOptionsMenu, so DrawOptionsMenu sees the hover
	/// state of the previous pass.
	/// </summary>
	private bool isMouseHoverButton = false;
	private bool drawOptionsMenu = false;
	
	/// <summary>
	/// Marks that the hidden state has been applied, so DisableAllSchemes and
	/// DrawExternalContent(false) run once per hide rather than on every pass.
	/// </summary>
	private bool areAllSchemesDisabled = false;
	
	/// <summary>
	/// Panel rectangle from the previous pass; omY 1 with zero width and height is the collapsed
	/// state.
	/// </summary>
	private float omWidth = 0f;
	private float omHeight = 0f;
	private float omY = 1f;
	
	public event LogoButtonHandler2 LogoButtonEvent;
	
	void Start()
	{
		GameObject objEditorController = GameObject.Find("GUI");
		scrGUIB = objEditorController.GetComponent<GuiBehaviour>();
		GameObject objMainController= GameObject.Find("Main Controller");
		scrMConB = objMainController.GetComponent<MainControllerBehaviour>();
		GameObject objMainCamera= GameObject.Find("Camera");
		scrMCamB= objMainCamera.GetComponent<MainCameraBehaviour>();
		
		background = new GUIStyle();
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
		
		// Every scheme starts off, while areAllSchemesDisabled stays false, which matches the
		// DrawExternalContent(true) call that follows.
		DisableAllSchemes();
		
		scrGUIB.DrawExternalContent(true);
	}
	
	void OnGUI()
	{
		// A depth of -1 draws this GUI above GUI scripts that keep a higher depth value.
		GUI.depth = -1;
		
		if(scrGUIB.Drawing3dView())
		{
			if(!scrMConB.IsFlatEditorModeAvailable())
			{
				// Without flat editor mode, the menu is shown only in camera view modes 0 and 1.
				if(scrMCamB.GetViewModeNr()==0 || scrMCamB.GetViewModeNr()==1)
				{
					DrawGUI(true);
				}else
					DrawGUI(false);
			}else
			{
				if(scrGUIB.IsFlatEditorMenuVisible() && !scrMConB.GetFlatEditorScript().IsProductList())
				{
					DrawGUI(true);
				}else
					DrawGUI(false);
			}
		}
	}
	
	void DrawGUI(bool draw)
	{
		if(draw)
		{
			if(areAllSchemesDisabled)
			{
				areAllSchemesDisabled = false;
				scrGUIB.DrawExternalContent(true);
			}
			
			DrawOptionsMenu();
			DrawBottomMenu();
		}else{
			if(!areAllSchemesDisabled)
			{
				DisableAllSchemes();
				scrGUIB.DrawExternalContent(false);
				areAllSchemesDisabled = true;
			}
		}
	}
	
	void DrawOptionsMenu()
	{
		float w = 0f;
		float y = 0f;
		float width = 0f;
		GUIContent content;
		
		// The background and mouse test use the size left by the previous pass, because this
		// pass's size is only known at the end of the method.
		Rect omRect = Gui.RectPC(0.791f, omY, omWidth, omHeight);
		if(omRect.Contains(Event.current.mousePosition)){scrMConB.MouseIsOnGui();}
		GUI.Label(omRect, string.Empty, background);
		
		if(logo!=null)
		{
			if(logoBackground!=null)
			{
				image.normal.background = (Texture2D)logoBackground;
			}
			
			omRect = Gui.RectPC(0.791f, omY, 0.21f, 0.0671f);
			
			if(isLogoButton)
			{
				content = new GUIContent( logo );
				
				if(logoHover!=null)
				{
					if(omRect.Contains(Event.current.mousePosition))
					{
						content = new GUIContent( logoHover );
					}
				}
				
				if(GUI.Button( omRect, content , image ))
				{
					LogoButtonEvent();
				}
			}else
			{
				GUI.Label( omRect, logo, image);
			}
			// The logo row adds 0.0671 to the height and sets a minimum content width of 0.21.
			y += 0.0671f;
			width = 0.21f;
			omRect = Gui.RectPC(0.791f, omY, omWidth, omHeight);
			Gui.DrawSimpleBorder(omRect, scrGUIB.mainBorder, 1f);
			
			if(logoBackground!=null)
			{
				image.normal.background = null;
			}
			
		}else{
			Gui.DrawSimpleBorder(omRect, scrGUIB.mainBorder, 1f);
		}
		
		if(drawOptionsMenu)
		{
			button = Gui.CalcFontSizeBasedOnHeight( Texts.Get("schemes_s0"), 0.026f, button);
			
			y+=0.006f;
			
			for(int i = 0; i<schemes.Length; i++)
			{
				// Labels come from the keys schemes_s0, schemes_s1 and so on, one for each element
				// of schemes.
				content = new GUIContent(Texts.Get("schemes_s"+i), scrGUIB.mainMenuIcons[4]);
				w = Gui.CalcContentWidthPC(content, button);
				Rect rButton = Gui.RectPC(0.795f, omY+y, omWidth-0.01f, 0.03f);
				
				if(schemes[i].activeInHierarchy)
				{
					content = new GUIContent(Texts.Get("schemes_s"+i), scrGUIB.mainMenuIcons[3]);
					
					if(GUI.Button( rButton, content , button ))
					{
						schemes[i].SetActive(false);
					}
				}else if(GUI.Button( rButton, content , button ))
				{
					schemes[i].SetActive(true);
				
					// Turns off at most one other scheme, the first active one found, so one
					// active scheme stays the only one.
					for(int j = 0; j<schemes.Length; j++)
					{
						if(i!=j)
						{
							if(schemes[j].activeInHierarchy)
							{
								schemes[j].SetActive(false);
								break;
							}
						}
					}
				}
				
				y+= 0.032f;
				
				if(width<w) width = w;
			}
			y+=0.004f;
		}
		
		// Example with a logo and three schemes: y = 0.0671 + 0.006 + 3 × 0.032 + 0.004 = 0.1731,
		// so omY = 0.7839 and omHeight = 0.2161. With no logo and a closed menu, omY = 0.957 and
		// omHeight = 0.043.
		omY = 0.957f - y;
		omWidth = width+0.01f;
		omHeight = 1f - omY;
		
		// The panel closes once the mouse leaves it, unless the mouse was on the bottom button;
		// the extra 0.002 of height bridges the gap to that button.
		if(drawOptionsMenu && !isMouseHoverButton)
		{
			omRect = Gui.RectPC(0.791f, omY, omWidth, omHeight + 0.002f);
			if(!omRect.Contains(Event.current.mousePosition))
			{
				drawOptionsMenu = false;
				omY = 1f;
				omWidth=0f;
				omHeight=0f;
			}
		}
	}
	
	void DrawBottomMenu()
	{
		isMouseHoverButton = false; 
		
		Rect rBBG = Gui.RectPC(0.786f, 0.957f, 0.215f, 0.044f);
		if(rBBG.Contains(Event.current.mousePosition)){scrMConB.MouseIsOnGui();}
		GUI.Label(rBBG, string.Empty, background);
		Gui.DrawSimpleBorder(rBBG, scrGUIB.mainBorder, 1f);
		
		// The button style is shared with the scheme entries, so its font size is recomputed here
		// for this label.
		button = Gui.CalcFontSizeBasedOnHeight( Texts.Get("schemes_button"), 0.026f, button);
		GUIContent content = new GUIContent(Texts.Get("schemes_button"), scrGUIB.mainMenuIcons[2]);
		Rect rButton = Gui.RectPC(0.791f, 0.963f, 0.205f, 0.03f);
		
		
		// Bold applies only to this button while the menu is open and is reset below, so the
		// scheme entries draw in normal weight.
		if(drawOptionsMenu){button.fontStyle = FontStyle.Bold;}
		
		GUI.Button( rButton, content , button );
		
		// Hovering the button is what opens the menu; closing happens only in DrawOptionsMenu.
		if(rButton.Contains(Event.current.mousePosition))
		{
			Gui.DrawSimpleBorder(rButton, scrGUIB.mainButtonBorderHover, 1f);
			drawOptionsMenu = true;
			isMouseHoverButton = true;
			
			
		}
		
		if(drawOptionsMenu){button.fontStyle = FontStyle.Normal;}
		
	}
	
	void DisableAllSchemes()
	{
		for(int i = 0; i<schemes.Length; i++)
		{
			if(schemes[i].activeInHierarchy)
			{
				schemes[i].SetActive(false);
			}
		}
	}
	
}
