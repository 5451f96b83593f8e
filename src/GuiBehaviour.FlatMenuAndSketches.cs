/*
 * Draws part of GuiBehaviour's immediate-mode Unity GUI: a collapsible picker of flat types
 * grouped in sets, a sketch browser, a single-sketch viewer with pan and zoom, and the setup for
 * the combine-sketches window. DrawFlatMenu measures its content while drawing and stores the
 * resulting width, height and scroll-arrow flag in fields, so each pass is laid out from the
 * previous pass's measurements. The sketch methods read icons and sketches from FlatDB and start a
 * scrMConB download coroutine when one is missing. DrawSketchWindow then polls FlatDB on each pass
 * until the sketch arrives. Fields such as activeSketch01/02, sketch, nText, mmButton, icButton
 * and loadingIconCounter are shared across these methods and across passes.
 */
using UnityEngine;
using System;

/**
 * GuiBehaviour - Mono class that works like a wrapper between umwelt Gui
 * at one side and unity Gui at the other side.
*/
public partial class GuiBehaviour : MonoBehaviour
{
	/**
	 * makes flat menu appear on ui.
	*/
	private void DrawFlatMenu() {
		// x_offset right-aligns the menu so its right edge stays at 0.847 in Gui.RectPC units. For
		// example, a width of 0.2 starts the menu at 0.647. y_offset accumulates the height of the
		// scroll content.
		float x_offset = (0.847f - flatMenuWidth), y_offset = 0f;
		Rect position;
		string text = string.Empty;

		//flat menu setup and hide menu button
		Rect mainBackground = Gui.RectPC(x_offset, 0.006f, flatMenuWidth, 0.038f);
		// scrMConB is told the pointer is over this header strip. The same check is repeated for
		// the list area below.
		if (mainBackground.Contains(Event.current.mousePosition)) {
			scrMConB.MouseIsOnGui();
		}
		GUI.Label(mainBackground, string.Empty, mmBackground);
		DrawSimpleBorder(mainBackground, mainBorder, 1f);

		Rect mainButton;
		// When scroll arrows are shown, the hide button gives up two arrow widths plus an extra
		// 0.005 margin so the arrows fit to its right.
		if (drawScrollArrows) {
			mainButton = Gui.RectPC(x_offset + 0.005f, 0.01f, (flatMenuWidth - 0.015f) - (2f * arButtonSize.x), 0.03f);
		} else {
			mainButton = Gui.RectPC(x_offset + 0.005f, 0.01f, (flatMenuWidth - 0.01f), 0.03f);
		}
		// The font is only refitted while the menu has usable width. This skips sizing text into a
		// near-zero box.
		if (flatMenuWidth > 0.01f) {
			mmButton = Gui.SetGuiTextFontSize(Texts.Get("hideList"), (flatMenuWidth - 0.01f), 0.026f, mmButton);
		}
		// The button shows the same localized "hideList" text that was used to size the font just
		// above.
		if (GUI.Button(mainButton, new GUIContent(Texts.Get("hideList"), mainMenuIcons[0]), mmButton)) {
			drawFlatMenu = false;
		}
		if (mainButton.Contains(Event.current.mousePosition)) {
			DrawSimpleBorder(mainButton, mainButtonBorderHover, 1f);
		}

		if (drawScrollArrows) {
			//scroll arrow buttons
			position = Gui.RectPC(0.842f - (2f * arButtonSize.x), 0.009f, arButtonSize.x, 0.032f);
			GUI.Label(position, string.Empty, mmBackground);
			// RepeatButton returns true on every GUI pass while it is held down. Holding the arrow
			// therefore keeps scrolling the list by 5 per pass, and this arrow moves the list
			// toward the top.
			if (GUI.RepeatButton(position, mainMenuIcons[16], icButton)) {
				flatMenuScroll.y -= 5f;
			}
			if (position.Contains(Event.current.mousePosition)) {
				DrawSimpleBorder(position, mainButtonBorderHover, 1f);
			} else {
				DrawSimpleBorder(position, mainBorder, 1f);
			}
			// This is the second arrow, placed just right of the first. It scrolls downward by the
			// same step.
			position = Gui.RectPC(0.844f - arButtonSize.x, 0.009f, arButtonSize.x, 0.032f);
			GUI.Label(position, string.Empty, mmBackground);
			if (GUI.RepeatButton(position, mainMenuIcons[17], icButton)) {
				flatMenuScroll.y += 5f;
			}
			if (position.Contains(Event.current.mousePosition)) {
				DrawSimpleBorder(position, mainButtonBorderHover, 1f);
			} else {
				DrawSimpleBorder(position, mainBorder, 1f);
			}
		}

		//flat menu background
		Rect flatMenu = Gui.RectPC(x_offset, 0.05f, flatMenuWidth, flatMenuHeight);
		if (flatMenu.Contains(Event.current.mousePosition)) {
			scrMConB.MouseIsOnGui();
		}
		GUI.Label(flatMenu, string.Empty, mmBackground);
		DrawSimpleBorder(flatMenu, mainBorder, 1f);
		// These reductions only last for this pass, because both fields are reassigned at the end
		// of the method. They leave room for the arrow row: the viewport becomes 0.88 tall and the
		// content 0.018 shorter.
		if (drawScrollArrows) {
			flatMenuHeight -= 0.02f;
			flatMenuRealHeight -= 0.018f;
		}

		// The viewport is flatMenuHeight tall, while the content rect is flatMenuRealHeight tall.
		// A scroll range exists only when the content is taller than the viewport.
		flatMenuScroll = GUI.BeginScrollView(Gui.RectPC(x_offset, 0.06f, flatMenuWidth - 0.003f, flatMenuHeight), flatMenuScroll, Gui.RectPC(0f, 0f, flatMenuWidth - 0.1f, flatMenuRealHeight));
		//flat type sets
		for (int j = 0; j < ftSetsNb; j++) {
			// Set captions come from keys built from the set index, such as "flatTypes_s0" and
			// "flatTypes_s1".
			text = Texts.Get("flatTypes_s" + j);
			//flat type sets buttons
			if (showSetContent[j]) {
				mmButton.font = textFontBold;
			}
			// The header button is 0.06 narrower than the menu, but its text is fitted to a width
			// 0.1 narrower.
			position = Gui.RectPC(0.003f, y_offset, (flatMenuWidth - 0.06f), 0.03f);
			if (flatMenuWidth > 0.01f) {
				mmButton = Gui.SetGuiTextFontSize(text, (flatMenuWidth - 0.1f), 0.026f, mmButton);
			}
			if (GUI.Button(position, new GUIContent(text, mainMenuIcons[2]), mmButton)) {
				// Clicking a header toggles whether that set's flat types are listed. The new
				// state takes effect on the next pass.
				showSetContent[j] = !showSetContent[j];
			}
			if (position.Contains(Event.current.mousePosition)) {
				DrawSimpleBorder(position, mainButtonBorderHover, 1f);
			}
			if (showSetContent[j]) {
				mmButton.font = textFont;
			}

			if (showSetContent[j]) {
				y_offset += 0.036f;
				// ftNb is refreshed for each expanded set before its flat types are walked.
				ftNb = FlatDB.FlatTypeDatabaseSetLength(j);
				//flat types
				for (int k = 0; k < ftNb; k++) {
					icButtonSize = Gui.GetImageSizePC(FlatDB.GetFlatsIcon(j, k), icButton);
					position = Gui.RectPC(0.005f, y_offset, icButtonSize.x, icButtonSize.y);
					// The active flat type is drawn as a plain label with a border, so it cannot
					// be clicked again. All other flat types are drawn as buttons.
					if ((scrMConB.GetActiveFlatTypeSetNr() == j) && (scrMConB.GetActiveFlatTypeNr() == k)) {
						//place a border around the active flat type.
						GUI.Label(position, FlatDB.GetFlatsIcon(j, k), icButton);
						DrawSimpleBorder(position, mainBorder, 1f);
					} else {
						//flat type buttons
						if (GUI.Button(position, FlatDB.GetFlatsIcon(j, k), icButton)) {
							scrFI = scrMConB.SetActiveFlatType(j, k);
							activeFlatSetNr = j;
							activeFlatNr = k;
						}
						//places a border around the selected flat type
						if (position.Contains(Event.current.mousePosition)) {
							DrawSimpleBorder(position, iconButtonBorderHover, 1f);
						}
					}
					// Each icon advances y_offset by its own height plus a 0.004 gap, so icons
					// stack vertically.
					y_offset += icButtonSize.y + 0.004f;
					// The menu widens to fit the widest icon plus a 0.015 margin. The new width is
					// used on the next pass and is clamped to the 0.2–0.5 range at the end of the
					// method.
					if (flatMenuWidth < icButtonSize.x + 0.015f) {
						flatMenuWidth = icButtonSize.x + 0.015f;
					}
				}
				// An expanded set ends with a 0.015 gap. A collapsed set only takes 0.05 for its
				// header row.
				y_offset += 0.015f;
			} else {
				y_offset += 0.05f;
			}
		}
		GUI.EndScrollView();

		//Setting flat menu width and height
		if (y_offset > 0.9f) {
			flatMenuHeight = 0.9f;
			flatMenuRealHeight = y_offset;
			drawScrollArrows = true;
		} else {
			flatMenuHeight = y_offset;
			flatMenuRealHeight = y_offset;
			drawScrollArrows = false;
		}
		if (flatMenuWidth < 0.2f) {
			flatMenuWidth = 0.2f;
		} else if (flatMenuWidth > 0.5f) {
			flatMenuWidth = 0.5f;
		}
	}

	/**
	 * Turns on sketches menu.
	*/
	private void ShowSketchesMenu() {
		drawSketchesMenu = true;
		// The sketch browser flag is set together with a call to HideCustomMenu(true).
		HideCustomMenu(true);
	}
	/**
	 * Draws sketches menu.
	*/
	private void DrawSketchesMenu() {
		float x_offset = 0f;
		Rect position;
		GUIContent text;
		Texture icon;

		// The sketch browser covers the whole screen, so the pointer is always reported as over
		// the GUI while it is open.
		scrMConB.MouseIsOnGui();

		//background -> cancels touches made outside the window
		position = Gui.RectPC(-.001f, -0.001f, 1.002f, 1.002f);
		GUI.Label(position, string.Empty, skBackground);

		// In the Various scheme, set 0 and set 1 each get their own row: set 0 at the top starting
		// at 0.07, and set 1 lower starting at 0.51. The user picks one sketch from each row
		// independently.
		if (FlatDB.GetSketchesScheme() == FlatDB.SketchesScheme.Various) {
			//First type of sketches
			nText = Gui.SetGuiTextFontSize(Texts.Get("sketches_s0"), 0.9f, 0.032f, nText);
			GUI.Label(Gui.RectPC(0.03f, 0.034f, 0.9f, 0.032f), Texts.Get("sketches_s0"), nText);
			// Thumbnails are laid out left to right. x_offset grows by each thumbnail's width plus
			// a 0.01 gap, and nothing wraps onto a new line.
			for (int i = 0; i < FlatDB.GetSketchesCount(0); i++) {
				icon = FlatDB.GetSketchIcon(0, i);
				if (icon != null) {
					sketchIconSize = Gui.GetImageSizePC(icon, icButton);
					// The caption font is fitted to the thumbnail width minus 0.02 before the
					// caption button is drawn below the icon.
					mmButton = Gui.SetGuiTextFontSize(Texts.Get("sketches_s0s" + i), (sketchIconSize.x - 0.02f), 0.026f, mmButton);

					//sketch button
					position = Gui.RectPC(0.02f + x_offset, 0.07f, sketchIconSize.x, sketchIconSize.y);
					if (GUI.Button(position, icon, icButton)) {
						ShowSketchWindow(0, i);
					}
					//place a border around the selected icon
					if (position.Contains(Event.current.mousePosition)) {
						DrawSimpleBorder(position, interspaceTextures[2], 1f);
					}
					// A small bcButton label with mainMenuIcons[7] is overlaid on the thumbnail's
					// top-right corner, 0.014 below its top edge.
					position = Gui.RectPC(0.02f + x_offset + sketchIconSize.x - 0.03f, 0.084f, 0.030f, 0.026f);
					GUI.Label(position, mainMenuIcons[7], bcButton);

					//sketch description
					position = Gui.RectPC(0.02f + x_offset, (0.07f + sketchIconSize.y), sketchIconSize.x, 0.028f);
					// The caption icon shows whether this sketch is the current pick for set 0:
					// mainMenuIcons[3] when picked, [4] otherwise. Clicking the caption makes it
					// the pick.
					if (i == activeSketch01) {
						text = new GUIContent(Texts.Get("sketches_s0s" + i), mainMenuIcons[3]);
					} else {
						text = new GUIContent(Texts.Get("sketches_s0s" + i), mainMenuIcons[4]);
					}
					if (GUI.Button(position, text, mmButton)) {
						activeSketch01 = i;
					}
					//place a border around the icon and descriptor
					if (position.Contains(Event.current.mousePosition)) {
						DrawSimpleBorder(position, mainButtonBorderHover, 1f);
					}
				} else {
					// The downloading flag makes sure the icon download coroutine starts only once
					// per icon. Later passes just draw the spinner.
					if (!FlatDB.IsSketchIconDownloading(0, i)) {
						FlatDB.SetSketchIconIsDownloading(0, i);
						StartCoroutine(scrMConB.DownloadSketchIcon(0, i));
					}
					// A missing icon reserves a 0.3 by 0.3 placeholder, so x_offset and the
					// captions keep advancing as if an icon were present.
					sketchIconSize = new Vector2(0.3f, 0.3f);
					mmButton = Gui.SetGuiTextFontSize(Texts.Get("sketches_icon_download"), sketchIconSize.x, 0.026f, mmButton);
					position = Gui.RectPC(0.02f + x_offset, 0.07f, sketchIconSize.x, sketchIconSize.y);
					DrawLoadingIcon(position);
					DrawSimpleBorder(position, mainBorder, 1f);
					position = Gui.RectPC(0.02f + x_offset, (0.07f + sketchIconSize.y), sketchIconSize.x, 0.026f);
					GUI.Label(position, Texts.Get("sketches_icon_download"), mmButton);
					DrawSimpleBorder(position, mainBorder, 1f);
				}
				x_offset += sketchIconSize.x + 0.01f;
			}
			// x_offset is reset so the set 1 row starts again at the left edge.
			x_offset = 0.0f;

			//Second type of sketches
			GUI.Label(Gui.RectPC(0.03f, 0.474f, 0.9f, 0.032f), Texts.Get("sketches_s1"), nText);
			for (int i = 0; i < FlatDB.GetSketchesCount(1); i++) {
				icon = FlatDB.GetSketchIcon(1, i);
				if (icon != null) {
					sketchIconSize = Gui.GetImageSizePC(icon, icButton);
					mmButton = Gui.SetGuiTextFontSize(Texts.Get("sketches_s1s" + i), (sketchIconSize.x - 0.02f), 0.026f, mmButton);

					//sketch button
					position = Gui.RectPC(0.02f + x_offset, 0.51f, sketchIconSize.x, sketchIconSize.y);
					if (GUI.Button(position, icon, icButton)) {
						ShowSketchWindow(1, i);
					}
					//place a border around the selected icon
					if (position.Contains(Event.current.mousePosition)) {
						DrawSimpleBorder(position, interspaceTextures[2], 1f);
					}
					position = Gui.RectPC(0.02f + x_offset + sketchIconSize.x - 0.03f, 0.524f, 0.030f, 0.026f);
					GUI.Label(position, mainMenuIcons[7], bcButton);

					//sketch description
					position = Gui.RectPC(0.02f + x_offset, (0.51f + sketchIconSize.y), sketchIconSize.x, 0.028f);
					if (i == activeSketch02) {
						text = new GUIContent(Texts.Get("sketches_s1s" + i), mainMenuIcons[3]);
					} else {
						text = new GUIContent(Texts.Get("sketches_s1s" + i), mainMenuIcons[4]);
					}
					if (GUI.Button(position, text, mmButton)) {
						activeSketch02 = i;
					}
					//place a border around the icon and descriptor
					if (position.Contains(Event.current.mousePosition)) {
						DrawSimpleBorder(position, mainButtonBorderHover, 1f);
					}
				} else {
					if (!FlatDB.IsSketchIconDownloading(1, i)) {
						FlatDB.SetSketchIconIsDownloading(1, i);
						StartCoroutine(scrMConB.DownloadSketchIcon(1, i));
					}
					sketchIconSize = new Vector2(0.3f, 0.3f);
					mmButton = Gui.SetGuiTextFontSize(Texts.Get("sketches_icon_download"), sketchIconSize.x, 0.026f, mmButton);
					position = Gui.RectPC(0.02f + x_offset, 0.51f, sketchIconSize.x, sketchIconSize.y);
					DrawLoadingIcon(position);
					DrawSimpleBorder(position, mainBorder, 1f);
					position = Gui.RectPC(0.02f + x_offset, (0.51f + sketchIconSize.y), sketchIconSize.x, 0.026f);
					GUI.Label(position, Texts.Get("sketches_icon_download"), mmButton);
					DrawSimpleBorder(position, mainBorder, 1f);
				}
				x_offset += sketchIconSize.x + 0.01f;
			}
		} else if (FlatDB.GetSketchesScheme() == FlatDB.SketchesScheme.Double) {
			//Only one type of sketches
			float top_offset = 0.0f;
			Texture icon01, icon02;

			nText = Gui.SetGuiTextFontSize(Texts.Get("sketches_s0"), 0.9f, 0.032f, nText);
			GUI.Label(Gui.RectPC(0.03f, 0.034f, 0.9f, 0.032f), Texts.Get("sketches_s0"), nText);
			for (int i = 0; i < FlatDB.GetSketchesCount(0); i++) {
				// top_offset returns to the top for each new column.
				top_offset = 0.07f;
				//First sketch
				icon01 = FlatDB.GetSketchIcon(0, i);
				if (icon01 != null) {
					sketchIconSize = Gui.GetImageSizePC(icon01, icButton);
					mmButton = Gui.SetGuiTextFontSize(Texts.Get("sketches_s0s" + i), (sketchIconSize.x - 0.02f), 0.026f, mmButton);

					//sketch button
					position = Gui.RectPC(0.02f + x_offset, top_offset, sketchIconSize.x, sketchIconSize.y);
					if (GUI.Button(position, icon01, icButton)) {
						ShowSketchWindow(0, i);
					}
					//place a border around the selected icon
					if (position.Contains(Event.current.mousePosition)) {
						DrawSimpleBorder(position, interspaceTextures[2], 1f);
					}
					position = Gui.RectPC(0.02f + x_offset + sketchIconSize.x - 0.03f, (top_offset + 0.014f), 0.030f, 0.026f);
					GUI.Label(position, mainMenuIcons[7], bcButton);
				} else {
					if (!FlatDB.IsSketchIconDownloading(0, i)) {
						FlatDB.SetSketchIconIsDownloading(0, i);
						StartCoroutine(scrMConB.DownloadSketchIcon(0, i));
					}
					sketchIconSize = new Vector2(0.3f, 0.3f);
					mmButton = Gui.SetGuiTextFontSize(Texts.Get("sketches_icon_download"), sketchIconSize.x, 0.026f, mmButton);
					position = Gui.RectPC(0.02f + x_offset, top_offset, sketchIconSize.x, sketchIconSize.y);
					DrawLoadingIcon(position);
					DrawSimpleBorder(position, mainBorder, 1f);
				}
				// The set 1 sketch is placed directly below the set 0 one, using that sketch's
				// height or the 0.3 placeholder.
				top_offset += sketchIconSize.y;
				//second sketch
				icon02 = FlatDB.GetSketchIcon(1, i);
				if (icon02 != null) {
					sketchIconSize = Gui.GetImageSizePC(icon02, icButton);
					mmButton = Gui.SetGuiTextFontSize(Texts.Get("sketches_s1s" + i), (sketchIconSize.x - 0.02f), 0.026f, mmButton);

					//sketch button
					position = Gui.RectPC(0.02f + x_offset, top_offset, sketchIconSize.x, sketchIconSize.y);
					if (GUI.Button(position, icon02, icButton)) {
						ShowSketchWindow(1, i);
					}
					//place a border around the selected icon
					if (position.Contains(Event.current.mousePosition)) {
						DrawSimpleBorder(position, interspaceTextures[2], 1f);
					}
					position = Gui.RectPC(0.02f + x_offset + sketchIconSize.x - 0.03f, (top_offset + 0.014f), 0.030f, 0.026f);
					GUI.Label(position, mainMenuIcons[7], bcButton);
					if (position.Contains(Event.current.mousePosition)) {
						DrawSimpleBorder(position, mainButtonBorderHover, 1f);
					}
				} else {
					if (!FlatDB.IsSketchIconDownloading(1, i)) {
						FlatDB.SetSketchIconIsDownloading(1, i);
						StartCoroutine(scrMConB.DownloadSketchIcon(1, i));
					}
					sketchIconSize = new Vector2(0.3f, 0.3f);
					mmButton = Gui.SetGuiTextFontSize(Texts.Get("sketches_icon_download"), sketchIconSize.x, 0.026f, mmButton);
					position = Gui.RectPC(0.02f + x_offset, top_offset, sketchIconSize.x, sketchIconSize.y);
					DrawLoadingIcon(position);
					DrawSimpleBorder(position, mainBorder, 1f);
				}

				top_offset += sketchIconSize.y;
				// The shared caption button appears only when both icons are loaded. Its width
				// follows the second sketch's size. Otherwise a "downloading" label takes its
				// place.
				if ((icon01 != null) && (icon02 != null)) {
					//sketch description
					position = Gui.RectPC(0.02f + x_offset, top_offset, sketchIconSize.x, 0.028f);
					if (i == activeSketch01) {
						text = new GUIContent(Texts.Get("sketches_s0s" + i), mainMenuIcons[3]);
					} else {
						text = new GUIContent(Texts.Get("sketches_s0s" + i), mainMenuIcons[4]);
					}
					if (GUI.Button(position, text, mmButton)) {
						activeSketch01 = i;
						// Both picks move together, which keeps the combine key and
						// ShowCombineSketches using matching indices.
						activeSketch02 = i;
					}
					//place a border around the icon and descriptor
					if (position.Contains(Event.current.mousePosition)) {
						DrawSimpleBorder(position, mainButtonBorderHover, 1f);
					}
				} else {
					position = Gui.RectPC(0.02f + x_offset, top_offset, sketchIconSize.x, 0.028f);
					GUI.Label(position, Texts.Get("sketches_icon_download"), mmButton);
					DrawSimpleBorder(position, mainBorder, 1f);
				}
				x_offset += sketchIconSize.x + 0.01f;
			}
		} else {
			// An unknown scheme draws no sketches. The footer then falls through to the
			// cancel-only branch below.
			Debug.LogError("Not supported sketch scheme!");
		}

		if ((FlatDB.GetSketchesScheme() == FlatDB.SketchesScheme.Various) || (FlatDB.GetSketchesScheme() == FlatDB.SketchesScheme.Double)) {
			//combine content description background
			nText.alignment = TextAnchor.MiddleCenter;
			// The combined caption key joins both picks, so picks 1 and 2 give "sketches_c12".
			// nText is centered only for this label and reset to MiddleLeft afterwards, because
			// other labels share it.
			nText = Gui.SetGuiTextFontSize(Texts.Get("sketches_c" + activeSketch01 + "" + activeSketch02), 0.4f, 0.033f, nText);
			position = Gui.RectPC(0.03f, 0.93f, 0.3f, 0.036f);
			GUI.Label(position, string.Empty, skBackground);
			GUI.Label(position, Texts.Get("sketches_c" + activeSketch01 + "" + activeSketch02), nText);
			DrawSimpleBorder(position, mainBorder, 1f);
			nText.alignment = TextAnchor.MiddleLeft;

			//combine and cancel buttons
			mmButton = Gui.SetGuiTextFontSize(Texts.Get("next"), 0.080f, 0.036f, mmButton);
			position = Gui.RectPC(0.77f, 0.930f, 0.080f, 0.036f);
			if (GUI.Button(position, new GUIContent(Texts.Get("next"), mainMenuIcons[22]), mmButton)) {
				// "Next" always combines the pick from set 0 with the pick from set 1.
				ShowCombineSketches(0, activeSketch01, 1, activeSketch02);
			}
			if (position.Contains(Event.current.mousePosition)) {
				DrawSimpleBorder(position, mainButtonBorderHover, 1f);
			}
			position = Gui.RectPC(0.860f, 0.930f, 0.120f, 0.036f);
			if (GUI.Button(position, new GUIContent(Texts.Get("sketches_cancel"), mainMenuIcons[8]), mmButton)) {
				drawSketchesMenu = false;
			}
			if (position.Contains(Event.current.mousePosition)) {
				DrawSimpleBorder(position, mainButtonBorderHover, 1f);
			}
		} else {
			// Without a supported scheme, the footer only offers a cancel button.
			mmButton = Gui.SetGuiTextFontSize(Texts.Get("sketches_cancel"), 0.140f, 0.03f, mmButton);
			position = Gui.RectPC(0.88f, 0.93f, 0.100f, 0.036f);
			if (GUI.Button(position, new GUIContent(Texts.Get("sketches_cancel"), mainMenuIcons[8]), mmButton)) {
				drawSketchesMenu = false;
			}
			if (position.Contains(Event.current.mousePosition)) {
				DrawSimpleBorder(position, mainButtonBorderHover, 1f);
			}
		}
	}

	private void UpdateLoadingIconCounter() {
		// This accumulates elapsed seconds for the spinner. DrawLoadingIcon wraps the value.
		loadingIconCounter += Time.deltaTime;
	}
	/**
	 * Draws the load icon.
	*/
	private void DrawLoadingIcon(Rect rect) {
		Vector2 rotationCenter = new Vector2(rect.x + (rect.width / 2), rect.y + (rect.height / 2));
		float currentAngle = 0f;

		// The counter is wrapped to keep the two-second rotation cycle. Subtracting 2 keeps the
		// fractional remainder, so a counter of 2.5 becomes 0.5 and gives 90 degrees. Mathf.Lerp
		// clamps its factor, so a counter still at 2 or above after one subtraction yields 360.
		if (loadingIconCounter >= 2f) {
			loadingIconCounter -= 2f;
		}
		currentAngle = Mathf.Lerp(0f, 360f, (loadingIconCounter / 2));
		// RotateAroundPivot changes GUI.matrix to spin the label around the rect's centre. The
		// matrix is set back to identity straight after, so later controls are not rotated.
		GUIUtility.RotateAroundPivot(currentAngle, rotationCenter);
		GUI.Label(rect, loadingIcon, icButton);
		GUI.matrix = Matrix4x4.identity;
	}

	/**
	 * Turns on sketch window.
	*/
	private void ShowSketchWindow(int setNr, int sketchNr) {
		// If the sketch is already in FlatDB, it is sized now. Otherwise a download starts, and
		// DrawSketchWindow keeps polling FlatDB with the stored set and sketch numbers until the
		// sketch appears.
		sketch = FlatDB.GetSketch(setNr, sketchNr);
		// The description key is built from both numbers. For example, set 1 and sketch 3 give
		// "sketches_s1s3_desc".
		sketchDesc = Texts.Get("sketches_s" + setNr + "s" + sketchNr + "_desc");
		selectedSketchSetNr = setNr;
		selectedSketchNr = sketchNr;
		if (sketch != null) {
			SetSketch(sketch);
		} else {
			FlatDB.SetSketchIsDownloading(setNr, sketchNr);
			StartCoroutine(scrMConB.DownloadSketch(setNr, sketchNr));
		}
		drawSketchWindow = true;
	}
	/**
	 * Sets sketch parameters for window. The input is the final sketch used in this mod
	*/
	private void SetSketch(Texture sketch) {
		// The sketch is fitted to 0.93 by 0.93 using Gui.GetImageFitScale. Base width and height
		// are stored alongside the current size, and scale, pan offsets and drag state are reset.
		// Each newly shown sketch therefore starts centered at scale 1.
		float sketchFitScale = Gui.GetImageFitScale(sketch, 0.930f, 0.930f);
		sketchWidth = sketch.width * sketchFitScale;
		sketchHeight = sketch.height * sketchFitScale;
		baseSketchWidth = sketchWidth;
		baseSketchHeight = sketchHeight;

		sketchScale = 1f;

		sketchOffsetX = baseSketchOffsetX = 0f;
		sketchOffsetY = baseSketchOffsetY = 0f;

		mousePositionOld = Vector2.zero;
		moveOffset = Vector2.zero;
	}
	/**
	 * Draws sketch widow any time the user clicked on a sketch.
	*/
	private void DrawSketchWindow() {
		// The scroll position is a local that starts at zero on every pass, so the scroll view is
		// never left scrolled. It mainly clips the sketch to the gesture area.
		Vector2 srollPosition = Vector2.zero;
		bool canMove = false;
		scrMConB.MouseIsOnGui();

		//background -> cancels touches made outside the window
		Rect position = Gui.RectPC(-.001f, -0.001f, 1.002f, 1.002f);
		GUI.Label(position, string.Empty, skBackground);
		
		//Sketch
		Rect sketchGesturePosition = Gui.RectPC(0.010f, 0.017f, 0.937f, 0.964f);
		srollPosition = GUI.BeginScrollView(sketchGesturePosition, srollPosition, Gui.RectPC(0f, 0f, 0.9f, 0.9f));
		if (sketch != null) {
			// The sketch is centred in the 0.937 by 0.964 area, then shifted by the stored offset
			// minus the current drag offset.
			float sketchPositionX = ((0.937f * Screen.width) / 2f) - (sketchWidth / 2f) + sketchOffsetX - moveOffset.x;
			float sketchPositionY = ((0.964f * Screen.height) / 2f) - (sketchHeight / 2f) + sketchOffsetY - moveOffset.y;
			// The position is clamped so at least 40% of the sketch stays inside the area. For
			// example, with a 1000 px wide screen and a 600 px wide sketch, x stays between -360
			// and 937 - 240 = 697. The same rule applies vertically.
			if (sketchPositionX < 0f) {
				if (sketchPositionX < (-0.6f * sketchWidth)) {
					sketchPositionX = -0.6f * sketchWidth;
				}
			} else if (sketchPositionX > ((0.937f * Screen.width) - (0.4 * sketchWidth))) {
				sketchPositionX = (0.937f * Screen.width) - (0.4f * sketchWidth);
			}
			if (sketchPositionY < 0f) {
				if (sketchPositionY < (-0.6f * sketchHeight)) {
					sketchPositionY = -0.6f * sketchHeight;
				}
			} else if (sketchPositionY > ((0.964f * Screen.height) - (0.4 * sketchHeight))) {
				sketchPositionY = (0.964f * Screen.height) - (0.4f * sketchHeight);
			}

			Rect sketchPosition = new Rect(sketchPositionX, sketchPositionY, sketchWidth, sketchHeight);
			// Dragging is only allowed while the pointer is over both the drawn sketch and the
			// gesture area.
			if (sketchPosition.Contains(Event.current.mousePosition) && sketchGesturePosition.Contains(Event.current.mousePosition)) {
				canMove = true;
			}
			GUI.DrawTexture(sketchPosition, sketch);
		} else {
			// While the sketch is loading, a spinner fills the area and FlatDB is checked again.
			// As soon as the sketch appears, SetSketch sizes it.
			UpdateLoadingIconCounter();
			DrawLoadingIcon(sketchGesturePosition);
			sketch = FlatDB.GetSketch(selectedSketchSetNr, selectedSketchNr);
			if (sketch != null) {
				SetSketch(sketch);
			}
		}
		GUI.EndScrollView();

		//Exit button
		icButton.normal.background = (Texture2D)visualsBackground;
		position = Gui.RectPC(0.957f, 0.017f, 0.033f, 0.057f);
		if (GUI.Button(position, mainMenuIcons[8], icButton)) {
			HideSketchWindow();
		}
		if (position.Contains(Event.current.mousePosition)) {
			DrawSimpleBorder(position, mainButtonBorderHover, 1f);
		}

		//Scale buttons
		if (sketch != null) {
			position = Gui.RectPC(0.957f, 0.080f, 0.033f, 0.057f);
			if (GUI.Button(position, ocIcons[4], icButton)) {
				// Both zoom buttons call ScaleSketch with false as the second argument. The mouse
				// wheel below passes true instead.
				ScaleSketch(true, false);
			}
			if (position.Contains(Event.current.mousePosition)) {
				DrawSimpleBorder(position, mainButtonBorderHover, 1f);
			}
			position = Gui.RectPC(0.957f, 0.143f, 0.033f, 0.057f);
			if (GUI.Button(position, ocIcons[5], icButton)) {
				ScaleSketch(false, false);
			}
			if (position.Contains(Event.current.mousePosition)) {
				DrawSimpleBorder(position, mainButtonBorderHover, 1f);
			}
		}
		icButton.normal.background = null;

		//sketch description
		nText.alignment = TextAnchor.MiddleCenter;
		nText = Gui.SetGuiTextFontSize(sketchDesc, 0.3f, 0.033f, nText);
		position = Gui.RectPC(0.03f, 0.94f, 0.3f, 0.036f);
		GUI.Label(position, string.Empty, skBackground);
		GUI.Label(position, sketchDesc, nText);
		DrawSimpleBorder(position, mainBorder, 1f);
		nText.alignment = TextAnchor.MiddleLeft;

		//Sketch movement and scaling
		if (sketch != null) {
			if (canMove) {
				// Pressing Fire1 first captures the drag start with SetMoveSketchData. Holding it
				// on later passes moves the sketch with MoveSketch.
				if (Input.GetButtonDown("Fire1")) {
					SetMoveSketchData();
				} else {
					if (Input.GetButton("Fire1")) {
						MoveSketch();
					}
				}
			}
			if (Input.GetAxis("Mouse ScrollWheel") != 0f) {
				// Scrolling the wheel down passes true as the first ScaleSketch argument, the same
				// as the ocIcons[4] button. Scrolling up passes false.
				if (Input.GetAxis("Mouse ScrollWheel") < 0f) {
					ScaleSketch(true, true);
				} else {
					ScaleSketch(false, true);
				}
			}
		}
	}


	/**
	 * Shows combine sketches menu.
	*/
	private void ShowCombineSketches(int setNr01, int sketchNr01, int setNr02, int sketchNr02) {
		//first sketch
		sketch01 = FlatDB.GetSketch(setNr01, sketchNr01);
		// Each description key is built from its own set and sketch number, in the same way as in
		// ShowSketchWindow.
		sketchDesc01 = Texts.Get("sketches_s" + setNr01 + "s" + sketchNr01 + "_desc");
		//second sketch
		sketch02 = FlatDB.GetSketch(setNr02, sketchNr02);
		sketchDesc02 = Texts.Get("sketches_s" + setNr02 + "s" + sketchNr02 + "_desc");
		//and the combined description
		combineSketchesDesc = Texts.Get("sketches_c" + sketchNr01 + "" + sketchNr02);
		
		selectedSketchSetNr01 = setNr01;
		selectedSketchNr01 = sketchNr01;
		// Each missing sketch gets its own download. No SetSketch sizing happens here; only the
		// numbers are stored, next to the combine window flag.
		if (sketch01 == null) {
			FlatDB.SetSketchIsDownloading(setNr01, sketchNr01);
			StartCoroutine(scrMConB.DownloadSketch(setNr01, sketchNr01));
		}

		selectedSketchSetNr02 = setNr02;
		selectedSketchNr02 = sketchNr02;
		if (sketch02 == null) {
			FlatDB.SetSketchIsDownloading(setNr02, sketchNr02);
			StartCoroutine(scrMConB.DownloadSketch(setNr02, sketchNr02));
		}

		drawCombineSketchesWindow = true;
	}
}
