/*
 * Adds a schemes panel to the 3D view. The panel lists groups of options, and each option swaps an
 * isolation object in for a set of house objects and hides listed flat elements; a price
 * calculator opens for the chosen group. OnGUI draws the panel only in first- or second-person
 * view, and on leaving those views it turns every isolation off once. Choosing an option goes
 * through ActivateIsolation; when the option's element asks for a camera move, the work waits and
 * is finished in OnFade, which Start subscribes to GuiBehaviour's FadeEvent. Panel sizes are
 * measured while drawing and used for the background on the next OnGUI call.
 */
using UnityEngine;

/*
	This script is generic.
*/

public class FennotixExtraContentBehaviour : MonoBehaviour
{
	void Start()
	{
		GameObject obj = GameObject.Find("GUI");
		scrGUIB = obj.GetComponent<GuiBehaviour>();
		scrGUIB.FadeEvent += OnFade;
		scrMConB = MainControllerBehaviour.Get;
		obj = GameObject.Find("Camera");
		scrMCamB = obj.GetComponent<MainCameraBehaviour>();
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
		text = new GUIStyle();
		text.normal.textColor = scrGUIB.textNormalColor;
		text.font = scrGUIB.textFont;
		text.fontSize = 12;
		text.imagePosition = ImagePosition.TextOnly;
		text.alignment = TextAnchor.MiddleLeft;
		text.wordWrap = true;
		// Passing false switches off isolation objects left active in the scene, but does not
		// switch their house objects or hide elements back on.
		DisableAllIsolations(false);
		scrGUIB.DrawExternalContent(true);
	}

	void OnGUI()	//	show different GUIs: General, FlatEditor, flats
	{
		if(scrGUIB.Drawing3dView() == true)
		{
			GUI.depth = -1;
			if(scrMConB.IsFlatEditorModeAvailable() == false)	//	no FlatEditor
			{
				// View modes 0 and 1 show the panel; any other mode makes DrawGUI hide it.
				if(scrMCamB.GetViewModeNr() == 0 || scrMCamB.GetViewModeNr() == 1)	//	first or second person
				{
					DrawGUI(true);
				}
				else
				{
					DrawGUI(false);
				}
			}
			else
			{
				Debug.LogError("FlatEditor mode is available but there's no code for this situation!");
			}
		}
	}
	

	public event LogoButtonHandler LogoButtonEvent;	//	event declaration

	public IsolationGroup[] isolations;
	public bool isLogoButton;
	public Texture logo;
	public Texture logoHover;
	public Texture logoBackground;

	private GuiBehaviour scrGUIB;
	private MainControllerBehaviour scrMConB;
	private MainCameraBehaviour scrMCamB;
	private FlatInfo scrFI;
	private FlatElementInfo scrFEI;

	private GUIStyle background;
	private GUIStyle button;
	private GUIStyle image;
	private GUIStyle text;

	/// <summary>
	/// Records that the panel was hidden, so DisableAllIsolations and DrawExternalContent(false)
	/// run once per switch away from the allowed views rather than on every OnGUI call.
	/// </summary>
	private bool areAllSchemesDisabled;
	private bool drawOptionsMenu = true;
	private bool drawCalculator;
	/// <summary>
	/// Width, height and top of the options panel from the last draw; DrawOptionsMenu uses them for
	/// this call's background and border, then stores the new values.
	/// </summary>
	private float omWidth;
	private float omHeight;
	private float omY = 1.0f;

	/// <summary>
	/// Option chosen while a fade is pending, read back by OnFade.
	/// </summary>
	private int fadeGroupNr;
	private int fadeNr;

	private float calcHeight;
	private int calcNr;
	private string price = string.Empty;
	private string surface = string.Empty;
	private string size = string.Empty;

	[System.Serializable]
	public class IsolationData
	{
	  /// <summary>
	  /// One option: the object shown while it is active, the house objects hidden in its place,
	  /// and the hide-element numbers to hide and lock.
	  /// </summary>
	  public GameObject isolationObject;
	  public GameObject[] houseObjects;
	  public int[] hideElementsToHide;

	  public IsolationData()
	  {
	    isolationObject = null;
	    houseObjects = new GameObject[0];
	    hideElementsToHide = new int[0];
	  }
	}

	[System.Serializable]
	public class IsolationGroup
	{
	  public IsolationData[] isolationData;

	  public IsolationGroup()
	  {
	    isolationData = new IsolationData[0];
	  }
	}

	void DrawGUI(bool draw)	//	general GUI
	{

		if(draw == true)
		{
			if(areAllSchemesDisabled == true)
			{
				areAllSchemesDisabled = false;
				scrGUIB.DrawExternalContent(true);
			}
			DrawOptionsMenu();
			DrawBottomMenu();
			//	DO NOT DRAW while BUILDING MATERIALS
			if(drawCalculator == true && scrGUIB.IsCustomMenuVisible() == false)
			{
				DrawCalculator();
			}
		}
		else
		{
			if(areAllSchemesDisabled == false)
			{
				DisableAllIsolations();
				scrGUIB.DrawExternalContent(false);
				areAllSchemesDisabled = true;
			}
		}

	}

	void DrawOptionsMenu()
	{

		float btnWidth = 0.0f;
		// These locals shadow the fields of the same names and add up this call's sizes, while the
		// fields, reached through this., still hold the previous call's layout.
		float omHeight = 0.0f;
		float omWidth = 0.0f;
		GUIContent content;
		Rect pRect = Gui.RectPC(0.786f, omY, this.omWidth, this.omHeight);
		if(pRect.Contains(Event.current.mousePosition) == true)
		{
			scrMConB.MouseIsOnGui();
		}
		GUI.Label(pRect, string.Empty, background);

		if(logo != null)
		{
			if(logoBackground != null)
			{
				image.normal.background = (Texture2D)logoBackground;
			}
			pRect = Gui.RectPC(0.786f, omY, 0.215f, 0.0671f);
			if(isLogoButton == true)
			{
				content = new GUIContent(logo);
				if(logoHover != null && pRect.Contains(Event.current.mousePosition) == true)
				{
					content = new GUIContent(logoHover);
				}
				if(GUI.Button(pRect, content, image) == true)
				{
					LogoButtonEvent();
				}
			}
			else
			{
				GUI.Label(pRect, logo, image);
			}
			// The logo takes 0.0671 of the height, and a width floor of 0.21 keeps the panel at
			// least as wide as the logo.
			omHeight += 0.0671f;
			omWidth = 0.21f;
			pRect = Gui.RectPC(0.786f, omY, this.omWidth, this.omHeight);
			Gui.DrawSimpleBorder(pRect, scrGUIB.mainBorder, 1.0f);
			if(logoBackground != null)
			{
				image.normal.background = null;
			}
		}
		else
		{
			Gui.DrawSimpleBorder(pRect, scrGUIB.mainBorder, 1.0f);
		}

		if(drawOptionsMenu == true)
		{
			button.fontStyle = FontStyle.Bold;
			// Font size is fitted to the first group title at 0.026 height in bold, then used for
			// every row.
			button = Gui.CalcFontSizeBasedOnHeight(Texts.Get("schemes_s0"), 0.026f, button);
			button.fontStyle = FontStyle.Normal;

			omHeight += 0.006f;

			for(int i = 0; i < isolations.Length; i++)
			{
				// Group titles use keys schemes_s0, schemes_s1 and so on, and options use
				// schemes_s{i}o{j}; each row advances the height by 0.032.
				content = new GUIContent(Texts.Get("schemes_s" + i), scrGUIB.mainMenuIcons[2]);
				btnWidth = Gui.CalcContentWidthPC(content, button);
				pRect = Gui.RectPC(0.791f, omY + omHeight, this.omWidth - 0.01f, 0.03f);
				button.fontStyle = FontStyle.Bold;
				GUI.Label(pRect, content, button);
				button.fontStyle = FontStyle.Normal;
				omHeight += 0.032f;
				if(omWidth < btnWidth)
				{
					omWidth = btnWidth;
				}
				for(int j = 0; j < isolations[i].isolationData.Length; j++)
				{
					content = new GUIContent(Texts.Get("schemes_s" + i + "o" + j), scrGUIB.mainMenuIcons[4]);
					btnWidth = Gui.CalcContentWidthPC(content, button);
					pRect = Gui.RectPC(0.805f, omY + omHeight, this.omWidth - 0.01f, 0.03f);
					// The active state picks both the icon (3 when on, 4 when off) and the action:
					// clicking an active option turns it off, clicking an inactive one turns it
					// on.
					if(isolations[i].isolationData[j].isolationObject.activeInHierarchy == true)
					{
						content = new GUIContent(Texts.Get("schemes_s" + i + "o" + j), scrGUIB.mainMenuIcons[3]);
						if(GUI.Button(pRect, content, button) == true)
						{
							ActivateIsolation(i, j, false);
						}
					}
					else
					{
						if(GUI.Button(pRect, content, button) == true)
						{
							ActivateIsolation(i, j, true);
						}
					}
					omHeight += 0.032f;
					if(omWidth < btnWidth)
					{
						omWidth = btnWidth + 0.015f;
					}
				}
			}
			omHeight += 0.004f;

		}

		// Grows the panel upward from the bottom menu at 0.957. Example: no logo, menu open, one
		// group with two options gives 0.006 + 0.032 + 2 × 0.032 + 0.004 = 0.106, so omY becomes
		// 0.851 and the stored height 0.149 reaches the screen bottom behind the bottom menu.
		this.omY = 0.957f - omHeight;
		this.omWidth = omWidth + 0.01f;
		this.omHeight = 1.0f - this.omY;

	}

	void DrawBottomMenu()
	{

		Rect pRect = Gui.RectPC(0.786f, 0.957f, 0.215f, 0.044f);
		if(pRect.Contains(Event.current.mousePosition) == true)
		{
			scrMConB.MouseIsOnGui();
		}
		GUI.Label(pRect, string.Empty, background);
		Gui.DrawSimpleBorder(pRect, scrGUIB.mainBorder, 1.0f);

		button = Gui.CalcFontSizeBasedOnHeight(Texts.Get("schemes_button-show"), 0.026f, button);
		GUIContent content = new GUIContent(Texts.Get("schemes_button-hide"), scrGUIB.mainMenuIcons[6]);
		if(drawOptionsMenu == false)
		{
			content = new GUIContent(Texts.Get("schemes_button-show"), scrGUIB.mainMenuIcons[5]);
		}

		pRect = Gui.RectPC(0.791f, 0.963f, 0.205f, 0.03f);
		if(GUI.Button(pRect, content, button) == true)
		{
			if(drawOptionsMenu == true)
			{
				// Collapsing also resets the stored layout, so the next draw starts from an empty
				// options panel instead of last call's size.
				drawOptionsMenu = false;
				omY = 1.0f;
				omWidth = 0.0f;
				omHeight = 0.0f;
			}
			else
			{
				drawOptionsMenu = true;
			}
		}

	}

	void ActivateIsolation(int groupNr, int nr, bool active)
	{

		// The active flat script is fetched once and then reused.
		if(scrFI == null)
		{
			scrFI = scrMConB.GetActiveFlatScript();
		}

		if(active == true)
		{
			// Must run before the check below, because it assigns scrFEI for this option.
			ShowIsolationInfo(groupNr, nr);
			// An option that moves the camera only records its indices here. OnFade does the
			// switch later, and the return skips the object activation at the end of this method.
			if(scrFEI.setCameraInPosition == true)
			{
				fadeGroupNr = groupNr;
				fadeNr = nr;
				return;
			}
			else
			{
				// Only one option stays active: all others are switched off first, restoring their
				// house objects and hide elements.
				DisableAllIsolations();
				foreach(int hideElement in isolations[groupNr].isolationData[nr].hideElementsToHide)
				{
					if(scrFI.IsHideObjectVisible(hideElement) == true)
					{
						scrFI.ShowOrHideObject(hideElement);
					}
					scrFI.DisableHideObject(hideElement, true);
				}
                drawCalculator = true;
				calcNr = groupNr;
				price = Texts.Get("calc_" + calcNr + "_price");
				// The calculator opens with the group's unit price as the total and 1 in both
				// inputs.
				surface = "1";
				size = "1";
			}
		}
		else
		{
			// Turning off calls ShowOrHideObject for every listed element without a visibility
			// check, then unlocks it.
			foreach(int hideElement in isolations[groupNr].isolationData[nr].hideElementsToHide)
			{
				scrFI.ShowOrHideObject(hideElement);
				scrFI.DisableHideObject(hideElement, false);
			}
            ShowIsolationInfo(-1, -1);
			drawCalculator = false;
		}
		// The isolation object and its house objects always end in opposite states.
		isolations[groupNr].isolationData[nr].isolationObject.SetActive(active);
		foreach(GameObject obj in isolations[groupNr].isolationData[nr].houseObjects)
		{
			obj.SetActive(!active);
		}

	}

	void ShowIsolationInfo(int i, int j)
	{
		// A negative index means no option: the info menu closes and the selected hit object is
		// dismissed.
		if(i < 0 || j < 0)
		{
			scrGUIB.HideInfoMenu();
			scrMConB.DismissFlatHitObject();
		}
		else
		{
			scrFEI = isolations[i].isolationData[j].isolationObject.GetComponent<FlatElementInfo>();
			if(scrFEI.setCameraInPosition == true)
			{
				// No switching happens here; OnFade, subscribed to FadeEvent in Start, completes
				// the activation.
				scrGUIB.StartFade(true, isolations[i].isolationData[j].isolationObject);
			}
			else
			{
				scrMConB.SetFlatHitObjectFromGUI(isolations[i].isolationData[j].isolationObject, string.Empty);
			}
		}
	}

	void OnFade()
	{
		// Repeats the non-fade activation branch of ActivateIsolation for the option stored in
		// fadeGroupNr and fadeNr.
		DisableAllIsolations();
		foreach(int hideElement in isolations[fadeGroupNr].isolationData[fadeNr].hideElementsToHide)
		{
			if(scrFI.IsHideObjectVisible(hideElement) == true)
			{
				scrFI.ShowOrHideObject(hideElement);
			}
			scrFI.DisableHideObject(hideElement, true);
		}
        drawCalculator = true;
		calcNr = fadeGroupNr;
		price = Texts.Get("calc_" + calcNr + "_price");
		surface = "1";
		size = "1";
		isolations[fadeGroupNr].isolationData[fadeNr].isolationObject.SetActive(true);
		foreach(GameObject obj in isolations[fadeGroupNr].isolationData[fadeNr].houseObjects)
		{
			obj.SetActive(false);
		}
	}

	void DisableAllIsolations(bool activeHouseObjects = true)
	{

		if(scrFI == null)
		{
			scrFI = scrMConB.GetActiveFlatScript();
		}

		for(int i = 0; i < isolations.Length; i++)
		{
			for(int j = 0; j < isolations[i].isolationData.Length; j++)
			{
				// Only options whose object is active are touched, so inactive options leave their
				// house objects as they are.
				if(isolations[i].isolationData[j].isolationObject.activeInHierarchy == true)
				{
					isolations[i].isolationData[j].isolationObject.SetActive(false);
					if(activeHouseObjects == true)
					{
						foreach(GameObject obj in isolations[i].isolationData[j].houseObjects)
						{
							obj.SetActive(true);
						}
						foreach(int hideElement in isolations[i].isolationData[j].hideElementsToHide)
						{
							// The checks leave elements that are already unlocked or already
							// visible untouched.
							if(scrFI.IsHideObjectDisabled(hideElement) == true)
							{
								scrFI.DisableHideObject(hideElement, false);
							}
							if(scrFI.IsHideObjectVisible(hideElement) == false)
							{
								scrFI.ShowOrHideObject(hideElement);
							}
						}
					}
				}
			}
		}

	}

	void DrawCalculator()
	{

		float xPos = 0.78f;
		float yPos = 0.006f;

		float elemHeight = 0.0f;
		float btnWidth = 0.0f;
		// The height comes from the previous call, stored in calcHeight at the end of this method.
		Rect pRect = Gui.RectPC(xPos, yPos, 0.222f, calcHeight);
		if(pRect.Contains(Event.current.mousePosition) == true)
		{
			scrMConB.MouseIsOnGui();
		}
		GUI.Label(pRect, string.Empty, background);
		Gui.DrawSimpleBorder(pRect, scrGUIB.mainBorder, 1.0f);

		xPos += 0.005f;
		yPos += 0.002f;

		text = Gui.CalcFontSizeBasedOnHeight(Texts.Get("calc_" + calcNr + "_header"), 0.028f, text);
		text.fontStyle = FontStyle.Bold;
		elemHeight = Gui.CalcContentHeightPC(new GUIContent(Texts.Get("calc_" + calcNr + "_header")), 0.21f, text);
		pRect = Gui.RectPC(xPos, yPos, 0.21f, elemHeight);
		GUI.Label(pRect, Texts.Get("calc_" + calcNr + "_header"), text);
		text.fontStyle = FontStyle.Normal;
		yPos += elemHeight + 0.006f;

		pRect = Gui.RectPC(xPos, yPos, 0.21f, 0.03f);
		GUI.Label(pRect, Texts.Get("calc_price1"), text);

		text.alignment = TextAnchor.MiddleRight;
		pRect = Gui.RectPC(xPos, yPos, 0.21f, 0.03f);
		// This line shows the unit price straight from the text table; the total further down
		// shows the price field instead.
		GUI.Label(pRect, Texts.Get("calc_" + calcNr + "_price") + Texts.Get("calc_price2"), text);
		text.alignment = TextAnchor.MiddleLeft;
		yPos += 0.036f;

		pRect = Gui.RectPC(xPos, yPos, 0.21f, 0.03f);
		GUI.Label(pRect, Texts.Get("calc_surface1"), text);
		yPos += 0.03f;

		text.alignment = TextAnchor.MiddleRight;
		btnWidth = Gui.CalcContentWidthPC(new GUIContent(Texts.Get("calc_surface2")), text);
		pRect = Gui.RectPC(xPos, yPos, 0.21f - btnWidth, 0.03f);	//	TextField
		text.padding.left = text.padding.right = 5;
		// TextField returns the edited text on each call, so typed input stays in surface and size
		// until CalcTotalPrice reads it.
		this.surface = GUI.TextField(pRect, surface, text);
		Gui.DrawSimpleBorder(pRect, scrGUIB.mainBorder, 1.0f);
		text.padding.left = text.padding.right = 0;
		pRect = Gui.RectPC(xPos + 0.21f - btnWidth, yPos, btnWidth, 0.03f);
		GUI.Label(pRect, Texts.Get("calc_surface2"), text);
		text.alignment = TextAnchor.MiddleLeft;

		yPos += 0.036f;

		pRect = Gui.RectPC(xPos, yPos, 0.21f, 0.03f);
		GUI.Label(pRect, Texts.Get("calc_size1"), text);
		yPos += 0.03f;

		text.alignment = TextAnchor.MiddleRight;
		btnWidth = Gui.CalcContentWidthPC(new GUIContent(Texts.Get("calc_size2")), text);
		pRect = Gui.RectPC(xPos, yPos, 0.21f - btnWidth, 0.03f);	//	TextField
		text.padding.left = text.padding.right = 5;
		this.size = GUI.TextField(pRect, size, text);
		Gui.DrawSimpleBorder(pRect, scrGUIB.mainBorder, 1.0f);
		text.padding.left = text.padding.right = 0;
		pRect = Gui.RectPC(xPos + 0.21f - btnWidth, yPos, btnWidth, 0.03f);
		GUI.Label(pRect, Texts.Get("calc_size2"), text);
		text.alignment = TextAnchor.MiddleLeft;

		yPos += 0.036f;
		Gui.DrawInterspace(Gui.RectPC(xPos, yPos, 0.21f, 0.0f), scrGUIB.mainBorder, 1.0f);	//	interspace
		yPos += 0.006f;

		pRect = Gui.RectPC(xPos, yPos, 0.21f, 0.03f);
		// Matches the button text to the fitted calculator text size.
		button.fontSize = text.fontSize;
		if(GUI.Button(pRect, new GUIContent(Texts.Get("calc_button"), scrGUIB.mainMenuIcons[17]), button) == true)
		{
			CalcTotalPrice();
		}
		yPos += 0.036f;
		pRect = Gui.RectPC(xPos, yPos, 0.21f, 0.03f);
		GUI.Label(pRect, Texts.Get("calc_total1"), text);
		yPos += 0.03f;

		text.alignment = TextAnchor.MiddleRight;
		pRect = Gui.RectPC(xPos, yPos, 0.21f, 0.03f);
		GUI.Label(pRect, price + Texts.Get("calc_total2"), text);
		text.alignment = TextAnchor.MiddleLeft;
		yPos += 0.036f;

		text.fontSize -= 2;
		elemHeight = Gui.CalcContentHeightPC(new GUIContent(Texts.Get("calc_price_info")), 0.21f, text);
		pRect = Gui.RectPC(xPos, yPos, 0.21f, elemHeight);
		GUI.Label(pRect, Texts.Get("calc_price_info"), text);
		yPos += elemHeight + 0.002f;

		calcHeight = yPos;

	}

	void CalcTotalPrice()
	{
		// The unit price is parsed with the invariant culture, while surface and size below use
		// the current culture.
		float _price = float.Parse(Texts.Get("calc_" + calcNr + "_price"), System.Globalization.CultureInfo.InvariantCulture);
		float _surface;
		// Input that cannot be parsed is reset to 1, both in the field and in the calculation.
		if(!float.TryParse(surface, out _surface))
		{
			surface = "1";
			_surface = 1.0f;
		}
		float _size;
		if(!float.TryParse(size, out _size))
		{
			size = "1";
			_size = 1.0f;
		}
		// Rounds up to two decimals. Example: price 12.5, surface 3 and size 2 give 7500 after
		// scaling by 100, which Ceil leaves unchanged, so price becomes 75. A product of 1.234
		// gives 123.4, ceiled to 124 and shown as 1.24.
		price = (Mathf.Ceil(_price * _size * _surface * 100) / 100).ToString();
	}

}
