/*
 * Draws, in Unity's immediate-mode GUI, a window that shows two sketches side by side and a popup
 * of visual images, and prepares the custom element menu's option panels. The draw methods run on
 * every GUI pass and ask FlatDB for textures; while one is missing they show a loading icon and
 * ask again on the next pass. ShowCustomMenu reads a FlatElementInfo to set up one or two option
 * panels (colors, dyes), size their buttons and open the visuals through ShowVisuals.
 * HideCustomMenu clears those flags and the edit indices. ScaleSketch, SetMoveSketchData and
 * MoveSketch keep the zoom and drag state of a sketch, and the print methods pass URLs and texts
 * to the hosting page through Application.ExternalCall.
 */
using UnityEngine;


//--

public partial class GuiBehaviour : MonoBehaviour
{
	private void DrawCombineSketchesWindow()
	{
		scrMConB.MouseIsOnGui();

		// The loading icon animation only advances while at least one of the two sketches is still
		// missing.
		if(sketch01 == null || sketch02 == null)
		{
			UpdateLoadingIconCounter();
		}

		//-

		Rect rec = Gui.RectPC(-0.001f, -0.001f, 1.002f, 1.002f);
		// The rect reaches slightly past 0..1 on both axes so no edge of the scene shows around
		// the background.
		GUI.Label(rec, string.Empty, skBackground);

		//-

		rec = Gui.RectPC(0.01f, 0.017f, 0.48f, 0.85f);
		if(sketch01 != null)
		{
			GUI.Label(rec, sketch01, mcImage);
		}
		else
		{
			DrawLoadingIcon(rec);
			// A null result leaves sketch01 null, so the loading icon is drawn and FlatDB is asked
			// again on each pass until a texture arrives.
			sketch01 = FlatDB.GetSketch(selectedSketchSetNr01, selectedSketchNr01);
		}

		rec = Gui.RectPC(0.51f, 0.017f, 0.48f, 0.85f);
		if(sketch02 != null)
		{
			GUI.Label(rec, sketch02, mcImage);
		}
		else
		{
			DrawLoadingIcon(rec);
			sketch02 = FlatDB.GetSketch(selectedSketchSetNr02, selectedSketchNr02);
		}

		//-

		nText.alignment = TextAnchor.MiddleCenter;

		// SetGuiTextFontSize returns the style, so nText is reassigned to fit each text to its own
		// box before it is drawn.
		nText = Gui.SetGuiTextFontSize(sketchDesc01, 0.46f, 0.03f, nText);
		rec = Gui.RectPC(0.01f, 0.867f, 0.48f, 0.033f);
		GUI.Label(rec, sketchDesc01, nText);
		nText = Gui.SetGuiTextFontSize(sketchDesc02, 0.46f, 0.03f, nText);
		rec = Gui.RectPC(0.51f, 0.867f, 0.48f, 0.033f);
		GUI.Label(rec, sketchDesc02, nText);
		nText = Gui.SetGuiTextFontSize(combineSketchesDesc, 0.4f, 0.033f, nText);
		rec = Gui.RectPC(0.03f, 0.94f, 0.3f, 0.036f);
		// The empty label paints the backdrop first, then the text is drawn over it, then the
		// border on top.
		GUI.Label(rec, string.Empty, skBackground);
		GUI.Label(rec, combineSketchesDesc, nText);
		DrawSimpleBorder(rec, mainBorder);

		//-

		nText.alignment = TextAnchor.MiddleLeft;
		// The button font size is fitted to the "sketches_exit" text, and both buttons below share
		// this one size.
		mmButton = Gui.SetGuiTextFontSize(Texts.Get("sketches_exit"), 0.07f, 0.03f, mmButton);
		rec = Gui.RectPC(0.78f, 0.94f, 0.08f, 0.036f);
		if(GUI.Button(rec, new GUIContent(Texts.Get("summary_back"), mainMenuIcons[21]), mmButton))
		{
			drawCombineSketchesWindow = false;
			drawSketchesMenu = true;
		}

		// rec still holds the back button's rect here, so the hover border belongs to that button;
		// rec is reassigned before the exit button.
		if(rec.Contains(Event.current.mousePosition))
		{
			DrawSimpleBorder(rec, mainButtonBorderHover);
		}

		rec = Gui.RectPC(0.88f, 0.94f, 0.10f, 0.036f);
		if(GUI.Button(rec, new GUIContent(Texts.Get("sketches_exit"), mainMenuIcons[22]), mmButton))
		{
			//after exiting sketch loader menu while "combine sketches" window was opened
			//set shown sketch to first of sketches to combine - scene will probably be wrong if this would not happen

			drawCombineSketchesWindow = false;
			drawSketchesMenu = false;

			// The flat is only switched when the first sketch is not already active;
			// SetActiveFlatType returns the scrFI used by the steps below.
			if(selectedSketchNr01 != activeFlatNr)
			{
				activeFlatNr = selectedSketchNr01;
				scrFI = scrMConB.SetActiveFlatType(0, selectedSketchNr01);
			}

			// Edit group 0 and element 0 are selected, faded in and set disabled if they are not
			// disabled yet.
			activeEditGroupNr = 0;
			activeEditElementNr = 0;
			GameObject go = scrFI.GetEditElement(0, 0);
			StartFade(true, go);
			if(!scrFI.IsEditElementDisabled(0, 0))
			{
				scrFI.SetEditElementDisabled(0, 0);
			}
		}

		if(rec.Contains(Event.current.mousePosition))
		{
			DrawSimpleBorder(rec, mainButtonBorderHover);
		}
	}

	private void HideSketchWindow()
	{
		drawSketchWindow = false;
	}

	private void PrintSketch(int floorNr, int sketchNr)
	{
		// Calls the page's JavaScript function "PrintSketch" with the language number, header
		// text, printable URL and description.
		Application.ExternalCall("PrintSketch", scrMConB.GetLangNr(), Texts.Get("sketches_print_header"), FlatDB.GetPrintableSketchURL(floorNr, sketchNr), sketchDesc);
	}

	private void PrintCombineSketches(int floorNr01, int sketchNr01, int floorNr02, int sketchNr02)
	{
		// These string locals hide the texture fields of the same names inside this method.
		string sketch01 = FlatDB.GetPrintableSketchURL(floorNr01, sketchNr01);
		string sketch02 = FlatDB.GetPrintableSketchURL(floorNr02, sketchNr02);

		// The second sketch and its description are passed before the first.
		Application.ExternalCall("PrintCombineSketches", scrMConB.GetLangNr(), Texts.Get("sketches_print_header"), sketch02, sketchDesc02, sketch01, sketchDesc01, combineSketchesDesc);
	}

	private void ScaleSketch(bool enlargeSketch = false, bool scrollWheel = false)
	{
		// true enlarges, false shrinks; a button step is 0.1 and a scroll-wheel step 0.05. The
		// bound is checked before stepping, so scale can reach about 2.7 at the top and about 0.5
		// at the bottom.
		if(enlargeSketch)
		{
			if(sketchScale <= 2.6f)
			{
				if(!scrollWheel)
				{
					sketchScale += 0.1f;
				}
				else
				{
					sketchScale += 0.05f;
				}

				// Every size and offset is recomputed from its base times the scale, so they stay
				// proportional; a base width of 400 at scale 1.5 gives 600.
				sketchWidth = baseSketchWidth * sketchScale;
				sketchHeight = baseSketchHeight * sketchScale;
				sketchOffsetX = baseSketchOffsetX * sketchScale;
				sketchOffsetY = baseSketchOffsetY * sketchScale;
			}
		}
		else
		{
			if(sketchScale >= 0.6f)
			{
				if(!scrollWheel)
				{
					sketchScale -= 0.1f;
				}
				else
				{
					sketchScale -= 0.05f;
				}

				sketchWidth = baseSketchWidth * sketchScale;
				sketchHeight = baseSketchHeight * sketchScale;
				sketchOffsetX = baseSketchOffsetX * sketchScale;
				sketchOffsetY = baseSketchOffsetY * sketchScale;
			}
		}
	}

	private void SetMoveSketchData()
	{
		// Stores the anchor as current offset plus mouse position; must be called on press, before
		// MoveSketch. Example: offset (10,0), press at (100,50) gives anchor (110,50).
		mousePositionOld = moveOffset + Event.current.mousePosition;
	}

	private void MoveSketch()
	{
		// Continuing the example, dragging to (130,50) gives offset (-20,0): the offset drops by
		// however far the mouse moved.
		moveOffset = mousePositionOld - Event.current.mousePosition;
	}

	private void ShowVisuals(int setNr)
	{
		drawVisuals = true;
		// Sizes are reset only for a new set, so the window regrows from zero for new images while
		// reopening the same set keeps its last size.
		if(setNr != visualsSetNr)
		{
			visualsSetNr = setNr;
			visualWindowWidth = 0;
			visualWindowHeight = 0;
			visualHeight = 0;
		}
	}

	private void DrawVisuals()
	{
		// sizeH starts at the top padding and adds up the heights laid out below; its final value
		// becomes the window height used on the next pass.
		float sizeH = 0.0172f;
		Texture vis;
		Rect rec;
		bool notDownloaded = false;

		scrMConB.MouseIsOnGui();
		UpdateLoadingIconCounter();

		// The window's right edge is fixed near 0.69 and it is centered vertically on 0.475, using
		// the size measured on the previous pass.
		rec = Gui.RectPC(0.69f - visualWindowWidth, 0.475f - visualWindowHeight / 2f, visualWindowWidth, visualWindowHeight);
		GUI.Label(rec, string.Empty, vsBackground);
		// The border is only drawn once a height has been measured, so a reset window shows no
		// border.
		if(visualWindowHeight != 0)
		{
			DrawSimpleBorder(rec, interspaceTextures[1]);
		}

		//-

		if(FlatDB.GetVisualsSetCount(visualsSetNr) < 3)
		{
			//1 image

			GUI.BeginScrollView(Gui.RectPC(0.7f - visualWindowWidth, 0.475f - visualWindowHeight / 2f, visualWindowWidth - 0.0172f, visualWindowHeight), Vector2.zero, Gui.RectPC(0f, 0f, 0, 0)); //(rec, Vector2 scroll, Rect view)

			vis = FlatDB.GetVisual(visualsSetNr, 0);
			if(vis != null)
			{
				visualSizePC = Gui.GetImageSizePC(vis, bcButton);

				// Wide images are capped at 0.5084 of the width, with height recalculated for that
				// width.
				if(visualSizePC.x > 0.5084f)
				{
					visualSizePC.x = 0.5084f;
					visualSizePC.y = Gui.CalcImageHeight(vis, 0.5084f, bcButton);
				}

				rec = Gui.RectPC(0f, sizeH, visualSizePC.x, visualSizePC.y);
				GUI.Label(rec, vis, bcButton);
				sizeH += visualSizePC.y + 0.0172f;

				visualWindowWidth = visualSizePC.x + 0.02f;
				visualWindowHeight = sizeH;
			}
			else
			{
				//visuals are downloaded separately, as they may be multiple visual images required per element
				if(!FlatDB.IsVisualDownloading(visualsSetNr, 0))
				{
					// Marking the visual as downloading before starting the coroutine keeps later
					// passes from starting another download.
					FlatDB.SetVisualIsDownloading(visualsSetNr, 0);
					StartCoroutine(scrMConB.DownloadVisual(visualsSetNr, 0));
				}

				// Placeholder of 0.35 by 0.6; adding the 0.0172 gap gives the 0.6172 step below.
				rec = Gui.RectPC(0f, sizeH, 0.35f, 0.6f);
				DrawLoadingIcon(rec);
				sizeH += 0.6172f;

				visualWindowWidth = 0.37f;
				visualWindowHeight = sizeH;
			}

			GUI.EndScrollView();

			//close button
			rec = Gui.RectPC(0.665f, 0.485f - visualWindowHeight / 2f, 0.02f, 0.0343f);
			// The close button sits at 0.665, just inside the window's right edge, 0.01 below its
			// top.
			GUI.Label(rec, string.Empty, vsBackground);
			if(GUI.Button(rec, mainMenuIcons[8], bcButton))
			{
				drawVisuals = false;
			}
			DrawSimpleBorder(rec, interspaceTextures[1]);
		}
		else
		{
			//3 images
			GUI.BeginScrollView(Gui.RectPC(0.7f - visualWindowWidth, 0.475f - visualWindowHeight / 2f, visualWindowWidth - 0.0172f, visualWindowHeight), Vector2.zero, Gui.RectPC(0f, 0f, 0, 0)); //(rec, Vector2 scroll, Rect view)

			// Image 0 spans the full width; images 1 and 2 share the row below, each half of the
			// width minus a 0.01 gap.
			for(int v = 0; v < 3; v++)
			{
				vis = FlatDB.GetVisual(visualsSetNr, v);
				if(vis != null)
				{
					if(v == 0)
					{
						visualSizePC = Gui.GetImageSizePC(vis, bcButton);
						if(visualSizePC.x > 0.5084f)
						{
							visualSizePC.x = 0.5084f;
							visualSizePC.y = Gui.CalcImageHeight(vis, 0.5084f, bcButton);
						}
					}
					else
					{
						// Both lower images use visualHeight from the last one loaded, so their
						// row has one height.
						visualHeight = Gui.CalcImageHeight(vis, (visualSizePC.x - 0.01f) / 2f, bcButton);
					}

					if(v == 0)
					{
						rec = Gui.RectPC(0f, sizeH, visualSizePC.x, visualSizePC.y);
					}
					else if(v == 1)
					{
						rec = Gui.RectPC(0f, sizeH, (visualSizePC.x - 0.01f) / 2f, visualHeight);
					}
					else if(v == 2)
					{
						// sizeH already includes image 1, so subtracting visualHeight puts image 2
						// on the same row. With width 0.5084 each half is 0.2492 and image 2
						// starts at 0.2592.
						rec = Gui.RectPC((visualSizePC.x - 0.01f) / 2f + 0.01f, sizeH - visualHeight, (visualSizePC.x - 0.01f) / 2f, visualHeight);
					}

					GUI.Label(rec, vis, bcButton);

					if(v == 0)
					{
						sizeH += visualSizePC.y + 0.0172f;
						visualWindowWidth = visualSizePC.x + 0.02f;
					}
					else if(v == 1)
					{
						sizeH += visualHeight;
					}
				}
				else
				{
					// notDownloaded limits each pass to starting at most one download, for the
					// first missing image; later missing images only show the loading icon.
					if(!notDownloaded)
					{
						if(!FlatDB.IsVisualDownloading(visualsSetNr, v))
						{
							FlatDB.SetVisualIsDownloading(visualsSetNr, v);
							StartCoroutine(scrMConB.DownloadVisual(visualsSetNr, v));
						}
						notDownloaded = true;
					}

					if(v == 0)
					{
						rec = Gui.RectPC(0f, sizeH, 0.5084f, 0.4f);
					}
					else if(v == 1)
					{
						rec = Gui.RectPC(0f, sizeH, (visualWindowWidth - 0.02f) / 2f, 0.2f);
					}
					else if(v == 2)
					{
						// With no height known yet, the 0.2 placeholder height is stepped back
						// instead.
						if(visualHeight == 0)
						{
							rec = Gui.RectPC((visualWindowWidth - 0.02f) / 2f + 0.01f, sizeH - 0.2f, (visualWindowWidth - 0.02f) / 2f, 0.2f);
						}
						else
						{
							rec = Gui.RectPC((visualWindowWidth - 0.02f) / 2f + 0.01f, sizeH - visualHeight, (visualWindowWidth - 0.02f) / 2f, 0.2f);
						}
					}

					DrawLoadingIcon(rec);

					if(v == 0)
					{
						sizeH += 0.42f;
						// 0.5084 placeholder width plus the 0.02 margin.
						visualWindowWidth = 0.5284f;
					}
					else if(v == 1)
					{
						sizeH += 0.2172f;
					}
				}
			}

			// Bottom padding before the total becomes the window height.
			sizeH += 0.0172f;
			visualWindowHeight = sizeH;

			GUI.EndScrollView();

			//close button
			rec = Gui.RectPC(0.665f, 0.485f - visualWindowHeight / 2f, 0.02f, 0.0343f);
			GUI.Label(rec, string.Empty, vsBackground);
			if(GUI.Button(rec, mainMenuIcons[8], bcButton))
			{
				drawVisuals = false;
			}
			DrawSimpleBorder(rec, interspaceTextures[1]);
		}
	}

	//--

	public void ShowCustomMenu(FlatElementInfo scrFEI, string elementName = "")
	{
		// The Pelsavik menu type shows edit options in its own menu instead of setting the custom
		// menu flags.
		if(menuType == MenuType.Pelsavik)
		{
			ChangePelsavikMenuContent(MenuContent.EditOptions);
		}
		else
		{
			drawCustomMenu = true;
			drawFlatMenu = false;
			drawInfoMenu = false;
		}

		elementFullName = elementName;

		//-

		isColorPickerAvailable = false;

		drawOptionsPanel01 = false;
		drawOptionsPanel02 = false;

		showOptionsPanel01 = true;
		showOptionsPanel02 = true;

		//-

		activeElementScript = scrFEI;
		customMenuScrollSize = Gui.GetImageSizePC(mainMenuIcons[5], icButton);

		// Both enabled: panel 1 shows colors, panel 2 dyes. Only one: it goes to panel 1. The
		// color picker is checked in the both and dye-only branches.
		if(scrFEI.useColorOptions && scrFEI.useDyeOptions)
		{
			//options panels:
			drawOptionsPanel01 = true;
			headerText01 = Texts.Get("colorOptions");
			optionType01 = FlatDB.FlatOptionType.ColorOptions;
			activeOptionSetNr01 = scrFEI.activeColorOptionSet;
			activeOptionNr01 = scrFEI.activeColorOption;
			optionsSets01 = FlatDB.GetColorOptionsDbSetsCount();
			usableOptionsSets01 = scrFEI.usableColorOptionsSets;
			usableOptionsSets01 = CheckUsableSets(optionsSets01, usableOptionsSets01);

			//---

			//button size:
			//how many buttons can be in a row

			for(int i = 0; i < optionsSets01; i++)
			{
				if(usableOptionsSets01[i])
				{
					Vector2 iconSizePC = Gui.GetImageSizePC(FlatDB.GetColorOptionIcon(i, 0), icButton);

					// Buttons are 32 px high, with width from the icon's size ratio. Example:
					// iconSizePC (0.05, 0.1) on an 800 px screen gives height 0.04 and width 0.02,
					// so 7 per row, or 9 for Pelsavik.
					buttonH01 = 32f / Screen.height;
					buttonW01 = iconSizePC.x * buttonH01 / iconSizePC.y;

					if(menuType == MenuType.Pelsavik)
					{
						iconsInRow01 = Mathf.Floor(0.18f / buttonW01);
					}
					else
					{
						iconsInRow01 = Mathf.Floor(0.14f / buttonW01);
					}

					// A button wider than the row still gets one slot per row.
					if(iconsInRow01 == 0)
					{
						iconsInRow01 += 1;
					}

					break;
				}
			}

			//---

			drawOptionsPanel02 = true;
			headerText02 = Texts.Get("dyeOptions");
			activeOptionSetNr02 = scrFEI.activeDyeOptionSet;
			activeOptionNr02 = scrFEI.activeDyeOption;
			optionsSets02 = FlatDB.GetDyeDbSetsCount();
			usableOptionsSets02 = scrFEI.usableDyeOptionsSets;
			usableOptionsSets02 = CheckUsableSets(optionsSets02, usableOptionsSets02);

			for(int i = 0; i < optionsSets02; i++)
			{
				if(usableOptionsSets02[i])
				{
					// Dye buttons are a fixed 26 by 26 px. On a 1280 px wide screen the width is
					// about 0.0203, giving 6 per row, or 8 for Pelsavik.
					buttonW02 = 26f / Screen.width;
					buttonH02 = 26f / Screen.height;

					if(menuType == MenuType.Pelsavik)
					{
						iconsInRow02 = Mathf.Floor(0.18f / buttonW02);
					}
					else
					{
						iconsInRow02 = Mathf.Floor(0.14f / buttonW02);
					}

					if(iconsInRow02 == 0)
					{
						iconsInRow02 += 1;
					}

					break;
				}
			}

			//---

			//check for color picker use
			scrCP = scrMConB.GetColorPickerScript();
			if(scrCP != null)
			{
				isColorPickerAvailable = true;

				showCustomColorPanel = true;
			}
		}
		else if(scrFEI.useColorOptions)
		{
			//single panel of color options:
			drawOptionsPanel01 = true;
			headerText01 = Texts.Get("colorOptions");
			optionType01 = FlatDB.FlatOptionType.ColorOptions;
			activeOptionSetNr01 = scrFEI.activeColorOptionSet;
			activeOptionNr01 = scrFEI.activeColorOption;
			optionsSets01 = FlatDB.GetColorOptionsDbSetsCount();
			usableOptionsSets01 = scrFEI.usableColorOptionsSets;
			usableOptionsSets01 = CheckUsableSets(optionsSets01, usableOptionsSets01);

			for(int i = 0; i < optionsSets01; i++)
			{
				if(usableOptionsSets01[i])
				{
					Vector2 iconSizePC = Gui.GetImageSizePC(FlatDB.GetColorOptionIcon(i, 0), icButton);

					buttonH01 = 32f / Screen.height;
					buttonW01 = iconSizePC.x * buttonH01 / iconSizePC.y;

					if(menuType == MenuType.Pelsavik)
					{
						iconsInRow01 = Mathf.Floor(0.18f / buttonW01);
					}
					else
					{
						iconsInRow01 = Mathf.Floor(0.14f / buttonW01);
					}

					if(iconsInRow01 == 0)
					{
						iconsInRow01 += 1;
					}

					break;
				}
			}
		}
		else if(scrFEI.useDyeOptions)
		{
			//single panel of dyes:
			drawOptionsPanel01 = true;
			headerText01 = Texts.Get("dyeOptions");
			optionType01 = FlatDB.FlatOptionType.DyeOptions;
			activeOptionSetNr01 = scrFEI.activeDyeOptionSet;
			activeOptionNr01 = scrFEI.activeDyeOption;
			optionsSets01 = FlatDB.GetDyeDbSetsCount();
			usableOptionsSets01 = scrFEI.usableDyeOptionsSets;
			usableOptionsSets01 = CheckUsableSets(optionsSets01, usableOptionsSets01);

			for(int i = 0; i < optionsSets01; i++)
			{
				if(usableOptionsSets01[i])
				{
					buttonW01 = 26f / Screen.width;
					buttonH01 = 26f / Screen.height;

					if(menuType == MenuType.Pelsavik)
					{
						iconsInRow01 = Mathf.Floor(0.18f / buttonW01);
					}
					else
					{
						iconsInRow01 = Mathf.Floor(0.14f / buttonW01);
					}

					if(iconsInRow01 == 0)
					{
						iconsInRow01 += 1;
					}

					break;
				}
			}

			//check for color picker use
			scrCP = scrMConB.GetColorPickerScript();
			if(scrCP != null)
			{
				isColorPickerAvailable = true;

				showCustomColorPanel = true;
			}
		}
		else
		{
			//none of the color options are available on this element - no color options displayed
			drawOptionsPanel01 = false;
		}

		//-

		if(activeElementScript.showVisuals)
		{
			// Each option of panel 1 selects a consecutive visuals set after firstVisualsSetNr.
			ShowVisuals(activeElementScript.firstVisualsSetNr + activeOptionNr01);
		}
		else
		{
			drawVisuals = false;
		}
	}

	public void HideCustomMenu(bool dismissHitObject = true)
	{
		drawCustomMenu = false;
		drawVisuals = false;

		//-

		activeEditGroupNr = activeEditElementNr = -1;

		//-

		if(dismissHitObject)
		{
			// Passing false keeps the hit object while the menu closes.
			scrMConB.DismissFlatHitObject();
		}
	}

	public bool IsCustomMenuVisible()
	{
		return drawCustomMenu;
	}

	private bool[] CheckUsableSets(int setsNb, bool[] usableSets)
	{
		// Shorter arrays are padded with false up to setsNb so the loops above can index every
		// set; longer arrays are returned unchanged. Example: setsNb 4 and [true, false] give
		// [true, false, false, false].
		if(setsNb > usableSets.Length)
		{
			bool[] sets = usableSets;
			usableSets = new bool[setsNb];

			for(int s = 0; s < setsNb; s++)
			{
				if(s < sets.Length)
				{
					usableSets[s] = sets[s];
				}
				else
				{
					usableSets[s] = false;
				}
			}
		}

		return usableSets;
	}
}
