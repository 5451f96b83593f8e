/*
 * Draws a right-hand options menu with Unity's immediate-mode GUI, either as a compact icon grid
 * (DrawCustomMenu) or, for MenuType.Sylevik, as a list of full-width option rows
 * (DrawSylevikMenu). Both methods lay out rows by growing a local panelTopShift inside a scroll
 * view, then store the total in customMenuHeight and drawCustomMenuScroll. The next call reads
 * those fields to size the view and decide whether to draw scroll arrows, so a change in height
 * takes effect one pass late. Clicking an option calls the matching scrMConB apply method and
 * stores the set and option indices in the activeOptionSetNr/activeOptionNr fields, which later
 * passes use to highlight that option and not reapply it. Hovering an icon sets drawInfoLabel and
 * hands a localized name, optionally with a price, to SetInfoLabelContent.
 */
using System; 
using UnityEngine; 
using UnityEngine.UI; 

public partial class GuiBehaviour : MonoBehaviour 
{
	/// <summary>
	/// Reads drawCustomMenuScroll, customMenuHeight and customMenuRealHeight as written at the end
	/// of the previous call, and rewrites them at the end of this one.
	/// </summary>
	void DrawCustomMenu() 
	{ 
		if(menuType == MenuType.Sylevik) 
		{ 
			DrawSylevikMenu(); 
		} 

		else 
		{ 
			// panelShift is the panel's horizontal position; panelTopShift is a vertical cursor
			// inside the scroll content that starts at 0 and grows with every header, title and
			// icon row drawn.
			float panelShift = 0; 
			float panelTopShift = 0; 

			// Cleared on every pass and set again only while the pointer is over an option icon
			// below, so the info label goes away as soon as the pointer leaves the icons.
			drawInfoLabel = false; 

			if(menuType == MenuType.NoEditMenu) 
			{ 
				// Without the edit menu the panel sits 0.154 further right, at x 0.851 instead of
				// 0.697.
				panelShift = 0.697f + 0.154f; 
			} 

			else 
			{ 
				panelShift = 0.697f; 
			} 


			Rect r = Gui.RectPC(panelShift, 0.006f, 0.15f, 0.038f); 

			// Reports the hover to scrMConB through MouseIsOnGui; the list area below does the
			// same.
			if(r.Contains(Event.current.mousePosition)) 
			{ 
				scrMConB.MouseIsOnGui(); 
			} 

			GUI.Label(r, "", mmBackground); 
			DrawSimpleBorder(r, mainBorder, 1); 

			if(drawCustomMenuScroll) 
			{ 
				// While scrolling, the hide button shrinks from 0.144 to 0.104 wide, leaving room
				// for the two arrow buttons placed at +0.109 and +0.129.
				r = Gui.RectPC(panelShift + 0.003f, 0.01f, 0.104f, 0.03f); 
			} 

			else 
			{ 
				r = Gui.RectPC(panelShift + 0.003f, 0.01f, 0.144f, 0.03f); 
			} 

			// Fits the shared mmButton style's font size to the text before the button is drawn.
			mmButton = Gui.SetGuiTextFontSize(Texts.Get("hideList"), 0.12f, 0.026f, mmButton); 

			if(GUI.Button(r, new GUIContent(Texts.Get("hideList"), mainMenuIcons[0]), mmButton)) 
			{ 
				HideCustomMenu(true); 
			} 

			if(r.Contains(Event.current.mousePosition)) 
			{ 
				DrawSimpleBorder(r, mainButtonBorderHover, 1); 
			} 

			if(drawCustomMenuScroll) 
			{ 
				r = Gui.RectPC(panelShift + 0.109f, 0.012f, customMenuScrollSize.x, 0.026f); 

				GUI.Label(r, "", mmBackground); 

				// RepeatButton reports true on every pass while held, so the view keeps moving 3
				// units per pass; lowering y scrolls toward the top, and the down arrow below
				// raises it.
				if(GUI.RepeatButton(r, mainMenuIcons[5], icButton)) 
				{ 
					customMenuScroll.y -= 3; 
				} 

				if(r.Contains(Event.current.mousePosition)) 
				{ 
					DrawSimpleBorder(r, mainButtonBorderHover, 1); 
				} 

				else 
				{ 
					DrawSimpleBorder(r, mainBorder, 1); 
				} 

				r = Gui.RectPC(panelShift + 0.129f, 0.012f, customMenuScrollSize.x, 0.026f); 

				GUI.Label(r, "", mmBackground); 

				if(GUI.RepeatButton(r, mainMenuIcons[6], icButton)) 
				{ 
					customMenuScroll.y += 3; 
				} 

				if(r.Contains(Event.current.mousePosition)) 
				{ 
					DrawSimpleBorder(r, mainButtonBorderHover, 1); 
				} 

				else 
				{ 
					DrawSimpleBorder(r, mainBorder, 1); 
				} 
			} 


			// The list background uses the height stored by the previous pass.
			r = Gui.RectPC(panelShift, 0.05f, 0.15f, customMenuHeight); 

			if(r.Contains(Event.current.mousePosition)) 
			{ 
				scrMConB.MouseIsOnGui(); 
			} 

			GUI.Label(r, "", mmBackground); 
			DrawSimpleBorder(r, mainBorder, 1); 


			if(drawCustomMenuScroll) 
			{ 
				// These subtractions are overwritten at the end of the pass, so their only effect
				// is on the view below: with a stored 0.9 the viewport becomes 0.88, starting at y
				// 0.06, while the background drawn above runs from 0.05 to 0.95.
				customMenuHeight -= 0.02f; 
				customMenuRealHeight -= 0.019f; 
			} 


			// Rects between here and EndScrollView are in content coordinates, which is why
			// panelTopShift started at 0; the content is customMenuRealHeight tall.
			customMenuScroll = GUI.BeginScrollView(Gui.RectPC(panelShift, 0.06f, 0.15f, customMenuHeight), customMenuScroll, Gui.RectPC(0, 0, 0.15f, customMenuRealHeight)); 

			if(drawOptionsPanel01) 
			{ 
				int optionCounter; 

				float iRow; 
				float iCol; 

				string optionText; 

				r = Gui.RectPC(0.003f, panelTopShift, 0.144f, 0.03f); 

				if(showOptionsPanel01) 
				{ 
					// mmButton is a shared style, so the bold font is set only for this header and
					// reset to textFont straight after; leaving it bold would carry over to every
					// later button.
					mmButton.font = textFontBold; 
				} 

				mmButton = Gui.SetGuiTextFontSize(headerText01, 0.12f, 0.026f, mmButton); 

				if(GUI.Button(r, new GUIContent(headerText01, mainMenuIcons[2]), mmButton)) 
				{ 
					showOptionsPanel01 = !showOptionsPanel01; 
				} 

				if(r.Contains(Event.current.mousePosition)) 
				{ 
					DrawSimpleBorder(r, mainButtonBorderHover, 1); 
				} 

				if(showOptionsPanel01) 
				{ 
					mmButton.font = textFont; 
				} 

				if(showOptionsPanel01) 
				{ 
					// The expanded section is laid out as 0.036 for the header, then for each
					// usable set a 0.036 title row, its icon grid and a 0.004 gap, then 0.015
					// after the last set.
					panelTopShift += 0.036f; 

					for(int i = 0; i < optionsSets01; i++) 
					{ 
						// Sets marked unusable are skipped entirely and take no vertical space.
						if(usableOptionsSets01[i]) 
						{ 
							optionCounter = 0; 

							optionText = ""; 
							iRow = 0; 
							iCol = 0; 

							// Only these four types give a title and an option count; any other
							// type leaves an empty title row and zero icons.
							if(optionType01 == FlatDB.FlatOptionType.ColorOptions) 
							{ 
								optionText = Texts.Get("colorOptions_s" + i); 
								optionCounter = FlatDB.GetColorOptionsDbSetLength(i); 
							} 

							else if(optionType01 == FlatDB.FlatOptionType.DyeOptions) 
							{ 
								optionText = Texts.Get("dyeOptions_s" + i); 
								optionCounter = FlatDB.GetDyeDbSetLength(i); 
							} 

							else if(optionType01 == FlatDB.FlatOptionType.Elevation) 
							{ 
								optionText = Texts.Get("elevations_s" + i); 
								optionCounter = FlatDB.ElevationDatabaseSetLength(i); 
							} 

							else if(optionType01 == FlatDB.FlatOptionType.Object) 
							{ 
								optionText = Texts.Get("staticObjects_s" + i); 
								optionCounter = FlatDB.GetStaticObjectDbSetLength(i); 
							} 


							nText = Gui.SetGuiTextFontSize(optionText, 0.14f, 0.026f, nText); 
							GUI.Label(Gui.RectPC(0.005f, panelTopShift, 0.14f, 0.03f), optionText, nText); 

							panelTopShift += 0.036f; 

							for(int o = 0; o < optionCounter; o++) 
							{ 
								// Grid position: column iCol times buttonW01 from the left, row
								// iRow times buttonH01 below the set title.
								r = Gui.RectPC(0.005f + iCol * buttonW01, panelTopShift + iRow * buttonH01, buttonW01, buttonH01); 

								// The active option is drawn as a plain label with a border, so it
								// cannot be clicked and reapplied.
								if(activeOptionSetNr01 == i && activeOptionNr01 == o) 
								{ 
									if(optionType01 == FlatDB.FlatOptionType.ColorOptions) 
									{ 
										GUI.Label(r, FlatDB.GetColorOptionIcon(i, o), icButton); 
									} 

									else if(optionType01 == FlatDB.FlatOptionType.DyeOptions) 
									{ 
										DrawColorLabel(r, i, o); 
									} 

									else if(optionType01 == FlatDB.FlatOptionType.Elevation) 
									{ 
										GUI.Label(r, FlatDB.GetElevationIcon(i, o), icButton); 
									} 

									else if(optionType01 == FlatDB.FlatOptionType.Object) 
									{ 
										GUI.Label(r, FlatDB.GetStaticObjectIcon(i, o), icButton); 
									} 

									DrawSimpleBorder(r, mainBorder, 1); 
								} 

								else 
								{ 
									// With optionsMenuNr 3 every icon is a label and nothing can
									// be chosen.
									if(optionsMenuNr == 3) 
									{ 
										if(optionType01 == FlatDB.FlatOptionType.ColorOptions) 
										{ 
											GUI.Label(r, FlatDB.GetColorOptionIcon(i, o), icButton); 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.DyeOptions) 
										{ 
											DrawColorLabel(r, i, o); 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.Elevation) 
										{ 
											GUI.Label(r, FlatDB.GetElevationIcon(i, o), icButton); 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.Object) 
										{ 
											GUI.Label(r, FlatDB.GetStaticObjectIcon(i, o), icButton); 
										} 
									} 

									else 
									{ 
										if(optionType01 == FlatDB.FlatOptionType.ColorOptions) 
										{ 
											// A click applies the colour option and records it as
											// active, so from the next pass this icon is drawn as
											// the highlighted label; elevation and object icons
											// get no button in this branch.
											if(GUI.Button(r, FlatDB.GetColorOptionIcon(i, o), icButton)) 
											{ 
												scrMConB.ApplyColorOption(i, o); 

												activeOptionSetNr01 = i; 
												activeOptionNr01 = o; 
											} 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.DyeOptions) 
										{ 
											if(DrawColorButton(r, i, o)) 
											{ 
												scrMConB.ApplyDyeOption(i, o); 

												activeOptionSetNr01 = i; 
												activeOptionNr01 = o; 
											} 
										} 
									} 
								} 


								// Hover text keys follow prefix_s{set}{letter}{option}; for
								// example, option 5 of colour-option set 2 gives
								// "colorOptions_s2o5". FullView appends " - " and the price looked
								// up with the same key.
								if(optionViewType != OptionViewType.NoView && r.Contains(Event.current.mousePosition)) 
								{ 
									drawInfoLabel = true; 

									string infoText = ""; 


									if(optionViewType == OptionViewType.IconWithName) 
									{ 
										if(optionType01 == FlatDB.FlatOptionType.ColorOptions) 
										{ 
											infoText = Texts.Get("colorOptions_s" + i + "o" + o); 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.DyeOptions) 
										{ 
											infoText = Texts.Get("dyeOptions_s" + i + "o" + o); 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.Color) 
										{ 
											infoText = Texts.Get("colors_s" + i + "c" + o); 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.FloorPanel) 
										{ 
											infoText = Texts.Get("floorPanels_s" + i + "p" + o); 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.WallTile) 
										{ 
											infoText = Texts.Get("wallTiles_s" + i + "t" + o); 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.Elevation) 
										{ 
											infoText = Texts.Get("elevations_s" + i + "e" + o); 
										} 


										else if(optionType01 == FlatDB.FlatOptionType.FloorTile) 
										{ 
											infoText = Texts.Get("floorTiles_s" + i + "t" + o); 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.RoofTile) 
										{ 
											infoText = Texts.Get("roofTiles_s" + i + "t" + o); 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.WindowFoil) 
										{ 
											infoText = Texts.Get("windowFoils_s" + i + "f" + o); 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.Object) 
										{ 
											infoText = Texts.Get("staticObjects_s" + i + "o" + o); 
										} 
									} 

									else if(optionViewType == OptionViewType.FullView) 
									{ 
										if(optionType01 == FlatDB.FlatOptionType.ColorOptions) 
										{ 
											infoText = Texts.Get("colorOptions_s" + i + "o" + o) + " - " + Prices.GetString("colorOptions_s" + i + "o" + o); 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.DyeOptions) 
										{ 
											infoText = Texts.Get("dyeOptions_s" + i + "o" + o) + " - " + Prices.GetString("dyeOptions_s" + i + "o" + o); 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.Color) 
										{ 
											infoText = Texts.Get("colors_s" + i + "c" + o) + " - " + Prices.GetString("colors_s" + i + "c" + o); 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.FloorPanel) 
										{ 
											infoText = Texts.Get("floorPanels_s" + i + "p" + o) + " - " + Prices.GetString("floorPanels_s" + i + "p" + o); 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.WallTile) 
										{ 
											infoText = Texts.Get("wallTiles_s" + i + "t" + o) + " - " + Prices.GetString("wallTiles_s" + i + "t" + o); 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.Elevation) 
										{ 
											infoText = Texts.Get("elevations_s" + i + "e" + o) + " - " + Prices.GetString("elevations_s" + i + "e" + o); 
										} 


										else if(optionType01 == FlatDB.FlatOptionType.FloorTile) 
										{ 
											infoText = Texts.Get("floorTiles_s" + i + "t" + o) + " - " + Prices.GetString("floorTiles_s" + i + "t" + o); 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.RoofTile) 
										{ 
											infoText = Texts.Get("roofTiles_s" + i + "t" + o) + " - " + Prices.GetString("roofTiles_s" + i + "t" + o); 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.WindowFoil) 
										{ 
											infoText = Texts.Get("windowFoils_s" + i + "f" + o) + " - " + Prices.GetString("windowFoils_s" + i + "f" + o); 
										} 

										else if(optionType01 == FlatDB.FlatOptionType.Object) 
										{ 
											infoText = Texts.Get("staticObjects_s" + i + "o" + o) + " - " + Prices.GetString("staticObjects_s" + i + "o" + o); 
										} 
									} 

									SetInfoLabelContent(infoText); 
								} 


								// Columns wrap after iconsInRow01 icons; iCol and iRow are floats
								// so they can be multiplied by the button sizes directly.
								iCol++; 

								if(iCol == iconsInRow01) 
								{ 
									iCol = 0; 
									iRow++; 
								} 
							} 

							// A partly filled last row still needs its full height. With 3 icons
							// per row, 7 options end at iRow 2, iCol 1 and reserve 3 rows; 6
							// options end at iRow 2, iCol 0 and reserve 2; 0 options reserve only
							// the 0.004 gap.
							if(iCol != 0) 
							{ 
								panelTopShift += (iRow + 1) * buttonH01 + 0.004f; 
							} 

							else 
							{ 
								panelTopShift += iRow * buttonH01 + 0.004f; 
							} 
						} 
					} 

					panelTopShift += 0.015f; 
				} 

				else 
				{ 
					// A collapsed section reserves 0.05: the 0.03 header plus spacing.
					panelTopShift += 0.05f; 
				} 
			} 

			// The second section is the same grid but always built from dye sets, with its own
			// sizes, columns, usable-set flags and active indices.
			if(drawOptionsPanel02) 
			{ 
				int optionCounter; 

				float iRow; 
				float iCol; 

				string optionText; 

				r = Gui.RectPC(0.003f, panelTopShift, 0.144f, 0.03f); 

				if(showOptionsPanel02) 
				{ 
					mmButton.font = textFontBold; 
				} 

				mmButton = Gui.SetGuiTextFontSize(headerText02, 0.12f, 0.026f, mmButton); 

				if(GUI.Button(r, new GUIContent(headerText02, mainMenuIcons[2]), mmButton)) 
				{ 
					showOptionsPanel02 = !showOptionsPanel02; 
				} 

				if(r.Contains(Event.current.mousePosition)) 
				{ 
					DrawSimpleBorder(r, mainButtonBorderHover, 1); 
				} 

				if(showOptionsPanel02) 
				{ 
					mmButton.font = textFont; 
				} 

				if(showOptionsPanel02) 
				{ 
					panelTopShift += 0.036f; 

					for(int i = 0; i < optionsSets02; i++) 
					{ 
						if(usableOptionsSets02[i]) 
						{ 
							optionCounter = 0; 

							optionText = ""; 
							iRow = 0; 
							iCol = 0; 

							optionText = Texts.Get("dyeOptions_s" + i); 
							optionCounter = FlatDB.GetDyeDbSetLength(i); 

							nText = Gui.SetGuiTextFontSize(optionText, 0.14f, 0.026f, nText); 
							GUI.Label(Gui.RectPC(0.005f, panelTopShift, 0.14f, 0.03f), optionText, nText); 

							panelTopShift += 0.036f; 

							for(int o = 0; o < optionCounter; o++) 
							{ 
								r = Gui.RectPC(0.005f + iCol * buttonW02, panelTopShift + iRow * buttonH02, buttonW02, buttonH02); 

								if(activeOptionSetNr02 == i && activeOptionNr02 == o) 
								{ 
									// The active dye is drawn as a label with a border and cannot
									// be clicked again.
									GUI.Label(r, FlatDB.GetDyeIcon(i, o), icButton); 

									DrawSimpleBorder(r, mainBorder, 1); 
								} 

								else 
								{  
									if(optionsMenuNr == 3) 
									{ 
										GUI.Label(r, FlatDB.GetDyeIcon(i, o), icButton); 
									} 

									else 
									{ 
										// A click applies the dye and records it in the second
										// section's active indices, leaving section 1's indices
										// untouched.
										if(GUI.Button(r, FlatDB.GetDyeIcon(i, o), icButton)) 
										{ 
											scrMConB.ApplyDyeOption(i, o); 

											activeOptionSetNr02 = i; 
											activeOptionNr02 = o; 
										} 
									} 
								} 


								if(optionViewType != OptionViewType.NoView && r.Contains(Event.current.mousePosition)) 
								{ 
									drawInfoLabel = true; 

									string infoText = ""; 


									if(optionViewType == OptionViewType.IconWithName) 
									{ 
										infoText = Texts.Get("dyeOptions_s" + i + "o" + o); 
									} 

									else if(optionViewType == OptionViewType.FullView) 
									{ 
										infoText = Texts.Get("dyeOptions_s" + i + "o" + o) + " - " + Prices.GetString("dyeOptions_s" + i + "o" + o); 
									} 

									SetInfoLabelContent(infoText); 
								} 


								iCol++; 

								if(iCol == iconsInRow02) 
								{ 
									iCol = 0; 
									iRow++; 
								} 
							} 

							// The same row rounding as in section 1, using buttonH02.
							if(iCol != 0) 
							{ 
								panelTopShift += (iRow + 1) * buttonH02 + 0.004f; 
							} 

							else 
							{ 
								panelTopShift += iRow * buttonH02 + 0.004f; 
							} 
						} 
					} 

					panelTopShift += 0.015f; 
				} 

				else 
				{ 
					panelTopShift += 0.05f; 
				} 
			} 

			if(isColorPickerAvailable) 
			{ 
				r = Gui.RectPC(0.003f, panelTopShift, 0.144f, 0.03f); 

				if(showCustomColorPanel) 
				{ 
					mmButton.font = textFontBold; 
				} 

				mmButton = Gui.SetGuiTextFontSize(Texts.Get("colorPicker"), 0.12f, 0.026f, mmButton); 

				if(GUI.Button(r, new GUIContent(Texts.Get("colorPicker"), mainMenuIcons[2]), mmButton)) 
				{ 
					showCustomColorPanel = !showCustomColorPanel; 
				} 

				if(r.Contains(Event.current.mousePosition)) 
				{ 
					DrawSimpleBorder(r, mainButtonBorderHover, 1); 
				} 

				if(showCustomColorPanel) 
				{ 
					mmButton.font = textFont; 
				} 

				if(showCustomColorPanel) 
				{ 
					// The picker starts 0.044 below the header and is 0.11 wide by 0.1886 tall.
					panelTopShift += 0.044f; 

					r = Gui.RectPC(0.01f, panelTopShift, 0.11f, 0.1886f); 

					// The third argument scales with screen width; at 1920 pixels it is about
					// 15.9. When the call returns true, the chosen colour is applied as a custom
					// dye.
					if(scrCP.DrawColorPicker(new Vector2(r.x, r.y), new Vector2(r.width, r.height), 0.0083f * Screen.width)) 
					{ 
						scrMConB.ApplyDyeCustomColor(scrCP.GetResultColor()); 

						// The custom colour replaces the selection of the section that is on
						// screen: the dye section when it is drawn, otherwise section 1. Setting
						// both indices to -1 means no preset icon matches, so none stays
						// highlighted.
						if(drawOptionsPanel02)
						{ 
							activeOptionSetNr02 = activeOptionNr02 = -1; 
						}
						else
						{ 
							activeOptionSetNr01 = activeOptionNr01 = -1; 
						}
					} 

					// && binds tighter than ||, so this reads (dye section shown and its indices
					// negative) or (dye section not shown and section 1's indices negative). The
					// frame marks the custom colour as the current choice, and it disappears once
					// a preset click stores non-negative indices.
					if(drawOptionsPanel02 && activeOptionSetNr02 < 0 && activeOptionNr02 < 0 || !drawOptionsPanel02 && activeOptionSetNr01 < 0 && activeOptionNr01 < 0) 
					{ 
						r = Gui.RectPC(0.004f, panelTopShift - 0.008f, 0.142f, 0.2106f); 

						DrawSimpleBorder(r, mainBorder, 1); 
					} 

					// Reserves 0.22 for the 0.1886 picker plus margins.
					panelTopShift += 0.22f; 
				} 

				else 
				{ 
					panelTopShift += 0.05f; 
				} 
			} 

			// Must pair with BeginScrollView above, or Unity's GUI layout stack is left
			// unbalanced.
			GUI.EndScrollView(); 

			// Heights above 0.9 are capped: a total of 1.2 gives a 0.9 viewport over 1.2 of
			// content, and the arrows and narrower hide button appear from the next pass.
			if(panelTopShift > 0.9f) 
			{ 
				customMenuHeight = 0.9f; 
				customMenuRealHeight = panelTopShift; 

				drawCustomMenuScroll = true; 
			} 

			else 
			{ 
				customMenuHeight = panelTopShift; 
				customMenuRealHeight = panelTopShift; 

				drawCustomMenuScroll = false; 
			} 
		} 
	} 



	/// <summary>
	/// Fixed-position list layout: each option is a full-width button behind a name line, a marker
	/// icon, the option image and an optional price, followed by Next and Back buttons. Here
	/// customMenuHeight is the content height and the viewport stays at 0.832.
	/// </summary>
	void DrawSylevikMenu() 
	{ 
		Rect r; 
		float panelTopShift = 0; 
		string s = ""; 

		// Fixed 12-point sizes replace any sizes fitted by DrawCustomMenu, since these styles are
		// shared.
		mmButton.fontSize = 12; 
		nText.fontSize = 12; 
		nTextR.fontSize = 12; 

		if(drawCustomMenuScroll) 
		{ 
			r = Gui.RectPC(0.705f, 0.0638f, 0.095f, 0.032f); 
		} 

		else 
		{ 
			r = Gui.RectPC(0.705f, 0.0638f, 0.14f, 0.032f); 
		} 

		// GUI.Button is evaluated first, so the button is still drawn during a fade, but a click
		// then does nothing. In view mode 5 with an indoor element, a fade is started instead of
		// dismissing the hit object; the menu is hidden in both cases.
		if(GUI.Button(r, new GUIContent(Texts.Get("hideList"), mainMenuIcons[0]), mmButton) && !fade) 
		{ 
			if(scrMCamB.GetViewModeNr() == 5 && activeElementScript.isIndoor) 
			{ 
				StartFade(false, null); 
			} 

			else 
			{ 
				scrMConB.DismissFlatHitObject(); 
			} 

			HideCustomMenu(true); 
		} 




		if(drawCustomMenuScroll) 
		{ 
			// Arrow buttons sit just right of the narrowed 0.095-wide hide button.
			r = Gui.RectPC(0.806f, 0.0638f, customMenuScrollSize.x, customMenuScrollSize.y); 

			if(GUI.RepeatButton(r, mainMenuIcons[5], icButton)) 
			{ 
				customMenuScroll.y -= 3; 
			} 

			r = Gui.RectPC(0.826f, 0.0638f, customMenuScrollSize.x, customMenuScrollSize.y); 

			if(GUI.RepeatButton(r, mainMenuIcons[6], icButton)) 
			{ 
				customMenuScroll.y += 3; 
			}
		} 

		GUI.Label(Gui.RectPC(0.7f, 0.1027f, 0.149f, 0.85f), "", mmBackground); 

		r = Gui.RectPC(0.7f, 0.1027f, 0.149f, 0.85f); 

		if(r.Contains(Event.current.mousePosition)) 
		{ 
			scrMConB.MouseIsOnGui(); 
		} 


		// The viewport is fixed at 0.832 tall; the content height comes from the previous pass.
		customMenuScroll = GUI.BeginScrollView(Gui.RectPC(0.7f, 0.1127f, 0.15f, 0.832f), customMenuScroll, Gui.RectPC(0, 0, 0.15f, customMenuHeight)); 
		{ 
			GUIContent gContent; 

			for(int i = 0; i < optionsSets01; i++) 
			{ 
				if(usableOptionsSets01[i]) 
				{ 
					// Types other than the four below keep an empty title and zero rows.
					int optionCounter = 0; 

					string optionText = ""; 

					if(optionType01 == FlatDB.FlatOptionType.ColorOptions) 
					{ 
						optionText = Texts.Get("colorOptions_s" + i); 
						optionCounter = FlatDB.GetColorOptionsDbSetLength(i); 
					} 

					if(optionType01 == FlatDB.FlatOptionType.DyeOptions) 
					{ 
						optionText = Texts.Get("dyeOptions_s" + i); 
						optionCounter = FlatDB.GetDyeDbSetLength(i); 
					} 

					else if(optionType01 == FlatDB.FlatOptionType.Elevation) 
					{ 
						optionText = Texts.Get("elevations_s" + i); 
						optionCounter = FlatDB.ElevationDatabaseSetLength(i); 
					} 

					else if(optionType01 == FlatDB.FlatOptionType.Object) 
					{ 
						optionText = Texts.Get("staticObjects_s" + i); 
						optionCounter = FlatDB.GetStaticObjectDbSetLength(i); 
					} 


					r = Gui.RectPC(0.005f, panelTopShift, 0.14f, 0.03f); 

					nText.font = textFontBold; 
					GUI.Label(r, optionText, nText); 
					nText.font = textFont; 

					panelTopShift += 0.04f; 

					for(int j = 0; j < optionCounter; j++) 
					{ 
						// With optionsMenuNr 3 no row button is drawn, but the name, icons and
						// price are still laid out, so the row cannot be chosen.
						if(optionsMenuNr != 3) 
						{ 
							if(optionType01 != FlatDB.FlatOptionType.Object) 
							{ 
								// Button heights match the row advance: 0.006 + 0.03 + 0.036 =
								// 0.072 for normal rows and 0.006 + 0.03 + 0.066 = 0.102 for
								// object rows, so the button sits behind the whole row.
								r = Gui.RectPC(0f, panelTopShift, 0.149f, 0.072f); 
							} 

							else 
							{ 
								r = Gui.RectPC(0f, panelTopShift, 0.149f, 0.102f); 
							} 

							string idSTooltip = ""; 

							if(showTooltips) 
							{ 
								if(optionType01 == FlatDB.FlatOptionType.ColorOptions) 
								{ 
									idSTooltip = "colorOptions_s" + i + "o" + j + "_tooltip"; 
									s = Texts.Get(idSTooltip); 
								} 

								else if(optionType01 == FlatDB.FlatOptionType.DyeOptions) 
								{ 
									idSTooltip = "dyeOptions_s" + i + "o" + j + "_tooltip"; 
									s = Texts.Get(idSTooltip); 
								} 

								else if(optionType01 == FlatDB.FlatOptionType.Elevation) 
								{ 
									idSTooltip = "elevations_s" + i + "e" + j + "_tooltip"; 
									s = Texts.Get(idSTooltip); 
								} 

								else if(optionType01 == FlatDB.FlatOptionType.Object) 
								{ 
									idSTooltip = "staticObjects_s" + i + "o" + j + "_tooltip"; 
									s = Texts.Get(idSTooltip); 
								}


								// When the looked-up text equals the marker built from the key,
								// the button gets no tooltip; any other text becomes the tooltip.
								if(s != "!BAD_KEY:" + idSTooltip + "!") 
								{ 
									gContent = new GUIContent("", s); 
								} 

								else 
								{ 
									gContent = new GUIContent(""); 
								} 
							} 

							else 
							{ 
								gContent = new GUIContent(""); 
							}


							// Clicking the already active row does not reapply it; it only shows
							// visuals when the element has them.
							if(activeOptionSetNr01 == i && activeOptionNr01 == j) 
							{ 
								if(GUI.Button(r, gContent, mmButton) && activeElementScript.showVisuals) 
								{ 
									// The visuals index adds only the option index, not the set
									// index: firstVisualsSetNr 4 with option 2 gives 6.
									ShowVisuals(activeElementScript.firstVisualsSetNr + activeOptionNr01); 
								} 
							} 

							else 
							{ 
								// Only colour and dye clicks change the selection; for other types
								// ShowVisuals uses whatever activeOptionNr01 already holds.
								if(GUI.Button(r, gContent, mmButton)) 
								{ 
									if(optionType01 == FlatDB.FlatOptionType.ColorOptions) 
									{ 
										scrMConB.ApplyColorOption(i, j); 
										activeOptionSetNr01 = i; 
										activeOptionNr01 = j; 
									} 

									if(optionType01 == FlatDB.FlatOptionType.DyeOptions) 
									{ 
										scrMConB.ApplyDyeOption(i, j); 
										activeOptionSetNr01 = i; 
										activeOptionNr01 = j; 
									} 

									if(activeElementScript.showVisuals) 
									{ 
										ShowVisuals(activeElementScript.firstVisualsSetNr + activeOptionNr01); 
									} 
								} 
							}
						}

						// A small gap, then a 0.03 name line, then the icons at the new
						// panelTopShift.
						panelTopShift += 0.006f; 

						if(optionType01 == FlatDB.FlatOptionType.ColorOptions) 
						{ 
							s = Texts.Get("colorOptions_s" + i + "o" + j); 
						} 

						else if(optionType01 == FlatDB.FlatOptionType.DyeOptions) 
						{ 
							s = Texts.Get("dyeOptions_s" + i + "o" + j); 
						} 

						else if(optionType01 == FlatDB.FlatOptionType.Elevation) 
						{ 
							s = Texts.Get("elevations_s" + i + "e" + j); 
						} 

						else if(optionType01 == FlatDB.FlatOptionType.Object) 
						{ 
							s = Texts.Get("staticObjects_s" + i + "o" + j); 
						} 

						r = Gui.RectPC(0.005f, panelTopShift, 0.14f, 0.028f); 
						GUI.Label(r, s, nText); 

						panelTopShift += 0.03f; 

						if(optionType01 != FlatDB.FlatOptionType.Object) 
						{ 
							r = Gui.RectPC(0.004f, panelTopShift, 0.017f, 0.023f); 
						} 

						else 
						{ 
							r = Gui.RectPC(0.004f, panelTopShift, 0.017f, 0.0543f); 
						} 

						// One marker icon for the active row and another for every other row.
						if(activeOptionSetNr01 == i && activeOptionNr01 == j) 
						{ 
							GUI.Label(r, mainMenuIcons[18], bcButton); 
						} 

						else 
						{ 
							GUI.Label(r, mainMenuIcons[17], bcButton); 
						} 

						if(optionType01 != FlatDB.FlatOptionType.Object) 
						{ 
							r = Gui.RectPC(0.025f, panelTopShift, 0.072f, 0.023f); 
						} 

						else 
						{ 
							r = Gui.RectPC(0.025f, panelTopShift, 0.072f, 0.0543f); 
						} 

						if(optionType01 == FlatDB.FlatOptionType.ColorOptions)
						{ 
							GUI.Label(r, FlatDB.GetColorOptionIcon(i, j), bcButton); 
						} 

						else if(optionType01 == FlatDB.FlatOptionType.DyeOptions)
						{ 
							GUI.Label(r, FlatDB.GetDyeIcon(i, j), bcButton); 
						} 

						else if(optionType01 == FlatDB.FlatOptionType.Elevation)
						{ 
							GUI.Label(r, FlatDB.GetElevationIcon(i, j), bcButton); 
						} 

						else if(optionType01 == FlatDB.FlatOptionType.Object)
						{ 
							GUI.Label(r, FlatDB.GetStaticObjectIcon(i, j), bcButton); 
						}


						// Frames the option image drawn just above.
						DrawSimpleBorder(r, interspaceTextures[2], 1); 


						// The price column is drawn only when scrMConB reports that prices are
						// available, using the right-aligned style nTextR.
						if(scrMConB.IsCountFlatPriceAvailable()) 
						{ 
							if(optionType01 == FlatDB.FlatOptionType.ColorOptions) 
							{ 
								s = Prices.GetString("colorOptions_s" + i + "o" + j); 
							} 

							else if(optionType01 == FlatDB.FlatOptionType.DyeOptions) 
							{ 
								s = Prices.GetString("dyeOptions_s" + i + "o" + j); 
							} 

							else if(optionType01 == FlatDB.FlatOptionType.Elevation) 
							{ 
								s = Prices.GetString("elevations_s" + i + "e" + j); 
							} 

							else if(optionType01 == FlatDB.FlatOptionType.Object) 
							{ 
								s = Prices.GetString("staticObjects_s" + i + "o" + j); 
							} 

							if(optionType01 != FlatDB.FlatOptionType.Object) 
							{ 
								r = Gui.RectPC(0.102f, panelTopShift, 0.04f, 0.023f); 
							} 

							else 
							{ 
								r = Gui.RectPC(0.102f, panelTopShift, 0.04f, 0.0543f); 
							} 

							GUI.Label(r, s, nTextR); 
						} 

						if(optionType01 != FlatDB.FlatOptionType.Object) 
						{ 
							panelTopShift += 0.036f; 
						} 

						else 
						{ 
							panelTopShift += 0.066f; 
						} 
					} 
				} 
			} 

			{ 
				// A separator after the option rows, then the Next and Back entries.
				r = Gui.RectPC(0.005f, panelTopShift, 0.14f, 0.01f); 
				DrawDoubleHorizontalInterspace(r, interspaceTextures[0], interspaceTextures[1], 2f); 

				panelTopShift += 0.012f; 

				r = Gui.RectPC(0f, panelTopShift, 0.149f, 0.06f); 

				// These entries use 14-point bold; the font goes back to textFont after Back, and
				// the size goes back to 12 at the start of the next call.
				mmButton.fontSize = 14; 
				mmButton.font = textFontBold; 

				// The 0.149-wide button has empty content and the icon and text are drawn on top
				// as a label inset by 0.005. With optionsMenuNr 3 the && skips the button but
				// still draws the label and the hover border.
				if(optionsMenuNr != 3 && GUI.Button(r, "", mmButton)) 
				{ 
					NextEditElement(); 
				} 

				if(r.Contains(Event.current.mousePosition)) 
				{ 
					DrawSimpleBorder(r, mainButtonBorderHover, 1); 
				} 

				panelTopShift += 0.005f; 


				r = Gui.RectPC(0.005f, panelTopShift, 0.14f, 0.05f); 
				GUI.Label(r, new GUIContent(Texts.Get("next"), mainMenuIcons[22]), mmButton); 



				panelTopShift += 0.06f; 

				r = Gui.RectPC(0f, panelTopShift, 0.149f, 0.06f); 

				if(optionsMenuNr != 3 && GUI.Button(r, "", mmButton)) 
				{ 
					PreviousEditElement(); 
				} 

				if(r.Contains(Event.current.mousePosition)) 
				{ 
					DrawSimpleBorder(r, mainButtonBorderHover, 1); 
				} 

				panelTopShift += 0.005f; 


				r = Gui.RectPC(0.005f, panelTopShift, 0.14f, 0.05f); 
				GUI.Label(r, new GUIContent(Texts.Get("summary_back"), mainMenuIcons[21]), mmButton); 



				panelTopShift += 0.06f; 
				mmButton.font = textFont; 
			} 
		} 

		GUI.EndScrollView(); 

		// The total becomes the content height used on the next pass; above 0.85, for example at
		// 1.3, the arrows appear and the hide button narrows from 0.14 to 0.095.
		customMenuHeight = panelTopShift; 

		if(panelTopShift > 0.85f) 
		{ 
			drawCustomMenuScroll = true; 
		} 

		else 
		{ 
			drawCustomMenuScroll = false; 
		} 
	} 
} 
