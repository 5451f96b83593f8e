using System;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;

public partial class GuiBehaviour : MonoBehaviour
{
	/// <summary>
	/// Draws the right-hand menu panel for the current menu content. This runs on every IMGUI
	/// event, so it must lay out and draw without side effects beyond the clicked actions.
	/// Positions are fractions passed to Gui.RectPC. A cursor (x, y, w, h) moves down the panel,
	/// and each row advances y by its height plus a 0.007 gap.
	/// </summary>
	private void DrawPelsavikMainMenu()
	{
		// Working variables shared by all cases. rect, content and style are rebuilt for each row.
		// x, y, w and h are the row cursor. The item values lay out thumbnail grids and texts
		// stacked up from the panel bottom. textH holds measured hint heights, and temp carries
		// scrollbar results and square icon heights.
		Rect rect;
		GUIContent content;
		GUIStyle style;
		float x = 0f;
		float y = 0f;
		float w = 0f;
		float h = 0f;
		float itemX = 0f;
		float itemY = 0f;
		float itemW = 0f;
		float itemH = 0f;
		float textH = 0f;
		float temp = 0f;
		// One nesting step. Each indented level moves right by 0.008 and, where w is adjusted as
		// well, narrows by the same 0.008, so its right edge stays where the parent row ends.
		float indent = 0.008f;
		// Outer panel frame in screen fractions. It spans x from 0.792 to 1.004 (0.792 + 0.212)
		// and y from 0.114 to 0.943 (0.114 + 0.829).
		x = 0.792f;
		y = 0.114f;
		w = 0.212f;
		h = 0.829f;
		rect = Gui.RectPC(x, y, w, h);
		// An empty label in mmBackground2 paints the panel fill. The border is drawn after it, so
		// it lies on top of the fill.
		GUI.Label(rect, string.Empty, mmBackground2);
		DrawSimpleBorder(rect, mainBorder, 1f);
		// Tells the main controller that the mouse is over the panel, so the 3D view can ignore
		// clicks that land on the menu.
		if (rect.Contains(Event.current.mousePosition))
		{
			this.scrMConB.MouseIsOnGui();
		}
		// Both controllers are fetched once per pass. gardenEditor serves the garden cases, the
		// rotate icons of HomeSelection2 and the None resets. furnishings serves the home
		// furnishing cases and the None resets.
		GardenEditor gardenEditor = GardenEditor.GetInstance();
		FurnishingsController furnishings = FurnishingsController.Get;
		// The scroll view sits 0.004 in from the panel's left edge and 0.007 below its top, at y
		// 0.121. It is 0.2 wide inside the 0.212 panel.
		x = x + 0.004f;
		y = y + 0.007f;
		w = 0.2f;
		// The visible scroll height depends on the menu version. Version III shortens it only for
		// the two edit contents, which draw their own Back button below the scroll area.
		if (this.pelsavikMenuVersion == GuiBehaviour.MenuVersion.I)
		{
			h = 0.766f;
		}
		else if (this.pelsavikMenuVersion != GuiBehaviour.MenuVersion.II)
		{
			if (this.pelsavikMenuVersion != GuiBehaviour.MenuVersion.III)
			{
				// Any version other than I, II and III uses 0.817, which ends the area at 0.938,
				// inside the panel bottom at 0.943.
				h = 0.817f;
			}
			else if (this.pelsavikMenuContent == GuiBehaviour.MenuContent.EditList || this.pelsavikMenuContent == GuiBehaviour.MenuContent.EditOptions)
			{
				// For the two edit contents the area ends at 0.887, which clears the Back button
				// at 0.892. For the other contents, 0.121 + 0.815 = 0.936 keeps it inside the
				// panel.
				h = 0.766f;
			}
			else
			{
				h = 0.815f;
			}
		}
		else
		{
			// Version II ends the scroll area at 0.121 + 0.737 = 0.858. That is exactly where the
			// logo drawn at the end of this method begins.
			h = 0.737f;
		}
		// The scroll content height comes from mainMenuRealHeight, which is only written at the
		// end of this method. Each pass therefore sizes the scrollable area from the layout of the
		// previous pass. On the very first pass the field still holds its initial value, so the
		// content may not scroll until one pass has run.
		this.mainMenuScroll = GUI.BeginScrollView(Gui.RectPC(x, y, w, h), this.mainMenuScroll, Gui.RectPC(0f, 0f, w, this.mainMenuRealHeight));
		// Inside the scroll view, GUI coordinates are relative to the scroll content, so the
		// cursor restarts near its top left. The standard row is 0.192 wide, leaving 0.004 on each
		// side of the 0.2 view, and 0.03 high.
		x = 0.004f;
		y = 0.007f;
		w = 0.192f;
		h = 0.03f;
		// The font size is fitted to the orientation heading at the standard row width and height.
		// It is then copied to the normal and active button styles so all rows share one size.
		this.mmButtonBold = Gui.SetGuiTextFontSize(Texts.Get("HS_Orientation"), w, h, this.mmButtonBold);
		int fontSize = this.mmButtonBold.fontSize;
		this.mmButtonActive.fontSize = fontSize;
		this.mmButton.fontSize = fontSize;
		switch (this.pelsavikMenuContent)
		{
			case GuiBehaviour.MenuContent.Design:
			{
				// Design shows scheme rows only when the active flat offers colour schemes.
				// Otherwise this case draws nothing, y stays at 0.007, and the scroll content
				// height becomes that small value on the next pass.
				if (this.scrMConB.GetActiveFlatScript().AreColorSchemesAvailable())
				{
					rect = Gui.RectPC(x, y, w, h);
					// A selected default scheme is drawn as a label in mmButtonActive, so it
					// cannot be clicked again. An unselected default is a button that restores the
					// default scheme and sets activeColorScheme to 0.
					if (this.activeColorScheme != 0)
					{
						if (GUI.Button(rect, new GUIContent(Texts.Get("colorScheme_default"), this.mainMenuIcons[2]), this.mmButton))
						{
							this.scrMConB.GetActiveFlatScript().SetDefaultColorScheme();
							this.activeColorScheme = 0;
						}
					}
					else
					{
						GUI.Label(rect, new GUIContent(Texts.Get("colorScheme_default"), this.mainMenuIcons[2]), this.mmButtonActive);
					}
					// The hover border is drawn after the control, so it outlines whichever row is
					// under the mouse. Most clickable rows below repeat this check right after
					// their control.
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					y = y + (h + 0.007f);
					// Schemes are numbered from 1 in the UI, and activeColorScheme uses 0 for the
					// default scheme. Scheme i is applied as SetColorScheme(i - 1), so the
					// script's schemes are zero-based. A value of -1, set when a custom colour or
					// option is applied, highlights no scheme.
					for (int i = 1; i <= this.scrMConB.GetActiveFlatScript().GetColorSchemesCount(); i++)
					{
						rect = Gui.RectPC(x, y, w, h);
						// The current scheme is a label in mmButtonActive and cannot be picked
						// again. Every other scheme is a button in mmButton with the same icon.
						if (this.activeColorScheme != i)
						{
							if (GUI.Button(rect, new GUIContent(string.Concat(Texts.Get("colorScheme"), " ", i), this.mainMenuIcons[2]), this.mmButton))
							{
								this.scrMConB.GetActiveFlatScript().SetColorScheme(i - 1);
								// The price is recounted in the same click, after the scheme
								// change, and only when the main controller reports that a price
								// count is available.
								if (this.scrMConB.IsCountFlatPriceAvailable())
								{
									this.scrMConB.CountFlatTypePrice();
								}
								this.activeColorScheme = i;
							}
						}
						else
						{
							GUI.Label(rect, new GUIContent(string.Concat(Texts.Get("colorScheme"), " ", i), this.mainMenuIcons[2]), this.mmButtonActive);
						}
						if (rect.Contains(Event.current.mousePosition))
						{
							DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
						}
						y = y + (h + 0.007f);
					}
					// The warnings are stacked upward from the panel bottom at 0.815.
					// colorScheme_warning2 is drawn lowest, warning1 sits directly above it
					// without a gap, and the bold heading sits above both. None of them advance y.
					itemY = 0.815f;
					// The warning texts are drawn one point smaller and wrapped. Both changes must
					// be undone after the last label because mmButton is shared with every later
					// row and later passes.
					this.mmButton.fontSize--;
					this.mmButton.wordWrap = true;
					// CalcHeight returns pixels for a width given in pixels. Dividing by
					// Screen.height converts it into the screen fraction the layout uses. For
					// example, 54 px at a 1080 px screen becomes 0.05.
					itemH = this.mmButton.CalcHeight(new GUIContent(Texts.Get("colorScheme_warning2")), w * (float)Screen.width);
					itemH = itemH / (float)Screen.height;
					// warning2 is placed so that its bottom sits 0.007 above 0.815. If it measures
					// 0.05 high, itemY becomes 0.815 - 0.057 = 0.758.
					itemY = itemY - (itemH + 0.007f);
					rect = Gui.RectPC(x, itemY, w, itemH);
					GUI.Label(rect, Texts.Get("colorScheme_warning2"), this.mmButton);
					itemH = this.mmButton.CalcHeight(new GUIContent(Texts.Get("colorScheme_warning1")), w * (float)Screen.width);
					itemH = itemH / (float)Screen.height;
					// warning1 is stacked directly on top with no gap. Continuing the example, a
					// 0.04 high text gives 0.758 - 0.04 = 0.718 as its top.
					itemY = itemY - itemH;
					rect = Gui.RectPC(x, itemY, w, itemH);
					GUI.Label(rect, Texts.Get("colorScheme_warning1"), this.mmButton);
					// The size and wrapping are restored before the heading, which uses
					// mmButtonBold, so the next rows see the normal mmButton again.
					this.mmButton.fontSize++;
					this.mmButton.wordWrap = false;
					// The heading goes one row plus one gap above warning1. In the example that is
					// 0.718 - 0.037 = 0.681.
					itemY = itemY - (h + 0.007f);
					rect = Gui.RectPC(x, itemY, w, h);
					GUI.Label(rect, Texts.Get("ColorSchemes-Warning"), this.mmButtonBold);
				}
				break;
			}
			case GuiBehaviour.MenuContent.EditList:
			{
				// With a custom order, at most one list is open. While one side is open, the other
				// side's header is hidden, and clicking the open header closes it again.
				if (this.scrFI.UseCustomOrder)
				{
					if (!this.scrFI.OutdoorListShown)
					{
						if (!this.scrFI.IndoorListShown)
						{
							// A header row advances y only when it is drawn, so a hidden header
							// leaves no empty row between the visible header and its list.
							rect = Gui.RectPC(x, y, w, h);
							if (GUI.Button(rect, Texts.Get("EditList-Outdoor"), this.mmButtonBold))
							{
								this.scrFI.SetOutdoorListShown(true, true);
							}
							y = y + (h + 0.007f);
						}
					}
					else
					{
						rect = Gui.RectPC(x, y, w, h);
						if (GUI.Button(rect, Texts.Get("EditList-Outdoor"), this.mmButtonActive))
						{
							this.scrFI.SetOutdoorListShown(false, true);
						}
						y = y + (h + 0.007f);
					}
					if (!this.scrFI.IndoorListShown)
					{
						if (!this.scrFI.OutdoorListShown)
						{
							rect = Gui.RectPC(x, y, w, h);
							if (GUI.Button(rect, Texts.Get("EditList-Indoor"), this.mmButtonBold))
							{
								this.scrFI.SetIndoorListShown(true, true);
							}
							y = y + (h + 0.007f);
						}
					}
					else
					{
						rect = Gui.RectPC(x, y, w, h);
						if (GUI.Button(rect, Texts.Get("EditList-Indoor"), this.mmButtonActive))
						{
							this.scrFI.SetIndoorListShown(false, true);
						}
						y = y + (h + 0.007f);
					}
					if (this.scrFI.OutdoorListShown)
					{
						x = x + indent;
						w = w - indent;
						// Each nesting level shifts right by one indent and narrows by the same
						// amount. The element level undoes its own shift after its loop.
						for (int i = 0; i < this.scrFI.OutdoorList.Count; i++)
						{
							// orgGroupNr, not the position i in the custom list, identifies the
							// group to scrFI, to the element text keys and to SetEditElement. The
							// custom order therefore changes only the order in which rows appear.
							int groupNr = this.scrFI.OutdoorList[i].orgGroupNr;
							rect = Gui.RectPC(x, y, w, h);
							// A closed group is a plain button that opens it. An open group uses
							// mmButtonActive, and clicking it closes the group again.
							if (!this.scrFI.IsEditGroupShown(groupNr))
							{
								if (GUI.Button(rect, this.scrFI.OutdoorList[i].name, this.mmButton))
								{
									this.scrFI.SetEditGroupShown(groupNr, true, true);
								}
							}
							else if (GUI.Button(rect, this.scrFI.OutdoorList[i].name, this.mmButtonActive))
							{
								this.scrFI.SetEditGroupShown(groupNr, false, true);
							}
							if (rect.Contains(Event.current.mousePosition))
							{
								DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
							}
							y = y + (h + 0.007f);
							if (this.scrFI.IsEditGroupShown(groupNr))
							{
								x = x + indent;
								w = w - indent;
								// Elements are listed only below an open group.
								// GetEditElementsCount is asked again on each loop iteration.
								for (int element = 0; element < this.scrFI.GetEditElementsCount(groupNr); element++)
								{
									rect = Gui.RectPC(x, y, w, h);
									// Element captions are looked up by a key built from the flat
									// set, flat, group and element numbers. Every group and
									// element shown needs a matching text entry.
									if (GUI.Button(rect, Texts.Get(string.Concat(new object[] { "flatTypes_s", this.activeFlatSetNr, "f", this.activeFlatNr, "_g", groupNr, "_e", element })), this.mmButton))
									{
										// Choosing an element hands the group and element numbers
										// to the main controller. This loop does not change the
										// menu content itself.
										this.scrMConB.SetEditElement(groupNr, element);
									}
									if (rect.Contains(Event.current.mousePosition))
									{
										DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
									}
									y = y + (h + 0.007f);
								}
								x = x - indent;
								w = w + indent;
							}
						}
					}
					else if (this.scrFI.IndoorListShown)
					{
						x = x + indent;
						w = w - indent;
						// The indoor branch mirrors the outdoor branch above, reading IndoorList
						// and its orgGroupNr values instead.
						for (int i = 0; i < this.scrFI.IndoorList.Count; i++)
						{
							int groupNr = this.scrFI.IndoorList[i].orgGroupNr;
							rect = Gui.RectPC(x, y, w, h);
							if (!this.scrFI.IsEditGroupShown(groupNr))
							{
								if (GUI.Button(rect, this.scrFI.IndoorList[i].name, this.mmButton))
								{
									this.scrFI.SetEditGroupShown(groupNr, true, true);
								}
							}
							else if (GUI.Button(rect, this.scrFI.IndoorList[i].name, this.mmButtonActive))
							{
								this.scrFI.SetEditGroupShown(groupNr, false, true);
							}
							if (rect.Contains(Event.current.mousePosition))
							{
								DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
							}
							y = y + (h + 0.007f);
							if (this.scrFI.IsEditGroupShown(groupNr))
							{
								x = x + indent;
								w = w - indent;
								for (int element = 0; element < this.scrFI.GetEditElementsCount(groupNr); element++)
								{
									rect = Gui.RectPC(x, y, w, h);
									if (GUI.Button(rect, Texts.Get(string.Concat(new object[] { "flatTypes_s", this.activeFlatSetNr, "f", this.activeFlatNr, "_g", groupNr, "_e", element })), this.mmButton))
									{
										this.scrMConB.SetEditElement(groupNr, element);
									}
									if (rect.Contains(Event.current.mousePosition))
									{
										DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
									}
									y = y + (h + 0.007f);
								}
								x = x - indent;
								w = w + indent;
							}
						}
						x = x - indent;
					}
				}
				else if (this.scrFI.OutdoorGroupsCount != 0 && this.scrFI.IndoorGroupsCount != 0)
				{
					// Pass 0 draws the outdoor header and pass 1 the indoor header. The group loop
					// inside each pass then draws only groups belonging to that side, so an open
					// list appears directly below its own header.
					for (int side = 0; side < 2; side++)
					{
						// This side-by-side layout is used only when both sides have groups; with
						// either count at zero the plain group list further down runs instead, and
						// only if showEditElements is set. One rect is computed per side before
						// its header. When that header is hidden, the rect goes unused and y does
						// not move.
						rect = Gui.RectPC(x, y, w, h);
						if (side == 0)
						{
							if (!this.scrFI.OutdoorListShown)
							{
								if (!this.scrFI.IndoorListShown)
								{
									// Headers use icon 14 while closed and icon 15 while open, the
									// same pair used for the group rows below.
									if (GUI.Button(rect, new GUIContent(Texts.Get("EditList-Outdoor"), this.mainMenuIcons[14]), this.mmButtonBold))
									{
										this.scrFI.SetOutdoorListShown(true, true);
									}
									y = y + (h + 0.007f);
								}
							}
							else
							{
								if (GUI.Button(rect, new GUIContent(Texts.Get("EditList-Outdoor"), this.mainMenuIcons[15]), this.mmButtonActive))
								{
									this.scrFI.SetOutdoorListShown(false, true);
								}
								y = y + (h + 0.007f);
							}
						}
						if (side == 1)
						{
							if (!this.scrFI.IndoorListShown)
							{
								if (!this.scrFI.OutdoorListShown)
								{
									if (GUI.Button(rect, new GUIContent(Texts.Get("EditList-Indoor"), this.mainMenuIcons[14]), this.mmButtonBold))
									{
										this.scrFI.SetIndoorListShown(true, true);
									}
									y = y + (h + 0.007f);
								}
							}
							else
							{
								if (GUI.Button(rect, new GUIContent(Texts.Get("EditList-Indoor"), this.mainMenuIcons[15]), this.mmButtonActive))
								{
									this.scrFI.SetIndoorListShown(false, true);
								}
								y = y + (h + 0.007f);
							}
						}
						if (this.scrFI.OutdoorListShown || this.scrFI.IndoorListShown)
						{
							// Set to true on every pass while a side list is open. This method
							// never sets it back to false.
							this.areMainMenuOptionsAvailable = true;
							string key;
							for (int group = 0; group < this.scrFI.GetEditGroupsCount(); group++)
							{
								// A group is drawn on the outdoor pass only if it is outdoor and
								// the outdoor list is open. On the indoor pass it is drawn only if
								// it is not outdoor and the indoor list is open.
								if (side == 0 && this.scrFI.OutdoorListShown && this.scrFI.IsOutdoorGroup(group) || side == 1 && this.scrFI.IndoorListShown && !this.scrFI.IsOutdoorGroup(group))
								{
									// SetGuiTextFontSize shrinks the style to fit each label. The
									// size in force before this group is restored at the end so
									// the next group starts from the same size.
									int savedFontSize = this.mmButton.fontSize;
									x = x + indent;
									w = w - indent;
									// Group caption key. With activeFlatSetNr 2, activeFlatNr 5
									// and group 3 the key is flatTypes_s2f5_g3.
									key = string.Concat(new object[] { "flatTypes_s", this.activeFlatSetNr, "f", this.activeFlatNr, "_g", group });
									// Only mmButton is refitted here. An open group is drawn with
									// mmButtonActive, which keeps the size copied to it at the top
									// of the method.
									this.mmButton = Gui.SetGuiTextFontSize(Texts.Get(key), w, h, this.mmButton);
									rect = Gui.RectPC(x, y, w, h);
									if (!this.scrFI.IsEditGroupShown(group))
									{
										if (GUI.Button(rect, new GUIContent(Texts.Get(key), this.mainMenuIcons[14]), this.mmButton))
										{
											this.scrFI.SetEditGroupShown(group, true, true);
										}
									}
									else if (GUI.Button(rect, new GUIContent(Texts.Get(key), this.mainMenuIcons[15]), this.mmButtonActive))
									{
										this.scrFI.SetEditGroupShown(group, false, true);
									}
									if (rect.Contains(Event.current.mousePosition))
									{
										DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
									}
									y = y + (h + 0.007f);
									if (this.scrFI.IsEditGroupShown(group))
									{
										x = x + indent;
										w = w - indent;
										for (int element = 0; element < this.scrFI.GetEditElementsCount(group); element++)
										{
											// Element keys extend the group key with _e and the
											// element number. For example, flatTypes_s2f5_g3_e0 is
											// the first element of group 3.
											key = string.Concat(new object[] { "flatTypes_s", this.activeFlatSetNr, "f", this.activeFlatNr, "_g", group, "_e", element });
											this.mmButton = Gui.SetGuiTextFontSize(Texts.Get(key), w, h, this.mmButton);
											rect = Gui.RectPC(x, y, w, h);
											if (GUI.Button(rect, new GUIContent(Texts.Get(key), this.mainMenuIcons[2]), this.mmButton))
											{
												this.scrMConB.SetEditElement(group, element);
											}
											if (rect.Contains(Event.current.mousePosition))
											{
												DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
											}
											y = y + (h + 0.007f);
										}
										x = x - indent;
										w = w + indent;
									}
									// Undoes the group's own indent, so the next group and the
									// next side's header start at the same x and w.
									x = x - indent;
									w = w + indent;
									this.mmButton.fontSize = savedFontSize;
								}
							}
						}
					}
				}
				else if (this.scrFI.GetEditGroupsCount() != 0 && this.showEditElements)
				{
					// This plain list is used when the side-by-side layout does not apply,
					// showEditElements is set and at least one edit group exists.
					this.areMainMenuOptionsAvailable = true;
					string key;
					// Here the loop index is used directly as the group number, unlike the custom
					// order branch, which takes orgGroupNr from its list entries.
					for (int group = 0; group < this.scrFI.GetEditGroupsCount(); group++)
					{
						key = string.Concat(new object[] { "flatTypes_s", this.activeFlatSetNr, "f", this.activeFlatNr, "_g", group });
						rect = Gui.RectPC(x, y, w, h);
						if (!this.scrFI.IsEditGroupShown(group))
						{
							if (GUI.Button(rect, new GUIContent(Texts.Get(key), this.mainMenuIcons[14]), this.mmButton))
							{
								this.scrFI.SetEditGroupShown(group, true, true);
							}
						}
						else if (GUI.Button(rect, new GUIContent(Texts.Get(key), this.mainMenuIcons[15]), this.mmButtonActive))
						{
							this.scrFI.SetEditGroupShown(group, false, true);
						}
						if (rect.Contains(Event.current.mousePosition))
						{
							DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
						}
						y = y + (h + 0.007f);
						if (this.scrFI.IsEditGroupShown(group))
						{
							// Elements here are indented by 0.012 instead of the usual indent. The
							// font size is restored after the loop because each element label may
							// shrink it.
							int savedFontSize = this.mmButton.fontSize;
							x = x + 0.012f;
							w = w - 0.012f;
							for (int element = 0; element < this.scrFI.GetEditElementsCount(group); element++)
							{
								key = string.Concat(new object[] { "flatTypes_s", this.activeFlatSetNr, "f", this.activeFlatNr, "_g", group, "_e", element });
								this.mmButton = Gui.SetGuiTextFontSize(Texts.Get(key), w, h, this.mmButton);
								rect = Gui.RectPC(x, y, w, h);
								if (GUI.Button(rect, new GUIContent(Texts.Get(key), this.mainMenuIcons[2]), this.mmButton))
								{
									this.scrMConB.SetEditElement(group, element);
								}
								if (rect.Contains(Event.current.mousePosition))
								{
									DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
								}
								y = y + (h + 0.007f);
							}
							x = x - 0.012f;
							w = w + 0.012f;
							this.mmButton.fontSize = savedFontSize;
						}
					}
				}
				break;
			}
			case GuiBehaviour.MenuContent.HideList:
			{
				// The description is a bold label. After it, x is indented for the rows below,
				// while w is left unchanged for this case.
				rect = Gui.RectPC(x, y, w, h);
				GUI.Label(rect, Texts.Get("HideList-Desc"), this.mmButtonBold);
				x = x + indent;
				y = y + (h + 0.007f);
				if (this.scrFI.GetHideObjectsCount() != 0)
				{
					for (int i = 0; i < this.scrFI.GetHideObjectsCount(); i++)
					{
						// The first-floor toggle is inserted just before hide object 1. With fewer
						// than two hide objects it never appears.
						if (i == 1 && this.scrFI.IsFirstFloorAvailable && this.scrFI.FirstFloorEnabled)
						{
							rect = Gui.RectPC(x, y, w, h);
							content = new GUIContent(Texts.Get("viewOption_firstFloor"), this.mainMenuIcons[3]);
							// A visible first floor shows icon 3 in the active style, and clicking
							// passes true to HideFirstFloor. A hidden floor shows icon 4 in
							// mmButton and passes false.
							if (this.scrFI.IsFirstFloorVisible)
							{
								if (GUI.Button(rect, content, this.mmButtonActive))
								{
									this.scrFI.HideFirstFloor(true);
								}
							}
							else
							{
								content = new GUIContent(Texts.Get("viewOption_firstFloor"), this.mainMenuIcons[4]);
								if (GUI.Button(rect, content, this.mmButton))
								{
									this.scrFI.HideFirstFloor(false);
								}
							}
							if (rect.Contains(Event.current.mousePosition))
							{
								DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
							}
							y = y + (h + 0.007f);
						}
						// Objects marked daytime-only are never listed here. Disabled objects are
						// skipped without leaving an empty row.
						if (!this.scrFI.IsHideObjectDaytimeOnly(i))
						{
							// Caption key for hide object i. For example, flatTypes_s2f5_h4 names
							// object 4 of flat 5 in set 2.
							string key = string.Concat(new object[] { "flatTypes_s", this.activeFlatSetNr, "f", this.activeFlatNr, "_h", i });
							bool visible = this.scrFI.IsHideObjectVisible(i);
							if (!this.scrFI.IsHideObjectDisabled(i))
							{
								rect = Gui.RectPC(x, y, w, h);
								content = new GUIContent(Texts.Get(key), this.mainMenuIcons[3]);
								if (visible)
								{
									if (GUI.Button(rect, content, this.mmButtonActive))
									{
										// Both visibility states call the same
										// ShowOrHideObject(i). Only the icon (3 when visible, 4
										// when hidden) and the style depend on visibility.
										this.scrFI.ShowOrHideObject(i);
									}
								}
								else
								{
									content = new GUIContent(Texts.Get(key), this.mainMenuIcons[4]);
									if (GUI.Button(rect, content, this.mmButton))
									{
										this.scrFI.ShowOrHideObject(i);
									}
								}
								if (rect.Contains(Event.current.mousePosition))
								{
									DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
								}
								y = y + (h + 0.007f);
							}
						}
					}
				}
				// Scene objects follow the flat's hide objects at the same indent. A null or empty
				// array adds no rows. Captions come from the keys sceneHideObjects_o0,
				// sceneHideObjects_o1 and so on.
				if (this.sceneHideObjects != null && this.sceneHideObjects.Length != 0)
				{
					string sceneKey = string.Empty;
					for (int i = 0; i < this.sceneHideObjects.Length; i++)
					{
						sceneKey = string.Concat("sceneHideObjects_o", i);
						rect = Gui.RectPC(x, y, w, h);
						content = new GUIContent(Texts.Get(sceneKey), this.mainMenuIcons[3]);
						// Visibility is read from activeInHierarchy, while the buttons change the
						// object's own active flag through SetActive.
						if (this.sceneHideObjects[i].activeInHierarchy)
						{
							if (GUI.Button(rect, content, this.mmButtonActive))
							{
								this.sceneHideObjects[i].SetActive(false);
							}
						}
						else
						{
							content = new GUIContent(Texts.Get(sceneKey), this.mainMenuIcons[4]);
							if (GUI.Button(rect, content, this.mmButton))
							{
								this.sceneHideObjects[i].SetActive(true);
								// In OnlyOneVisible mode, showing one scene object hides the first
								// other object that is active. This keeps a single visible object
								// as long as at most one was visible before.
								if (this.hideObjectsMode == GuiBehaviour.HideObjectsMode.OnlyOneVisible)
								{
									for (int j = 0; j < this.sceneHideObjects.Length; j++)
									{
										if (i != j && this.sceneHideObjects[j].activeInHierarchy)
										{
											this.sceneHideObjects[j].SetActive(false);
											break;
										}
									}
								}
							}
						}
						// These scene rows advance y like the others, but no hover border is drawn
						// for them.
						y = y + (h + 0.007f);
					}
				}
				break;
			}
			case GuiBehaviour.MenuContent.ViewModes:
			{
				rect = Gui.RectPC(x, y, w, h);
				GUI.Label(rect, Texts.Get("viewModes-Desc"), this.mmButtonBold);
				x = x + indent;
				y = y + (h + 0.007f);
				// The orbit row appears only when the camera reports the orbit view mode as
				// available.
				if (this.scrMCamB.IsOrbitViewModeAvailable())
				{
					rect = Gui.RectPC(x, y, w, h);
					// View mode numbers here are 0 for the default orbit view, 1 for walking and 2
					// for animation.
					if (this.scrMCamB.GetViewModeNr() == 0)
					{
						content = new GUIContent(Texts.Get("viewMode_deffault"), this.mainMenuIcons[13]);
						if (GUI.Button(rect, content, this.mmButtonActive))
						{
							// Both styles call the same setter, so clicking the mode already in
							// use applies it again.
							this.scrMConB.SetCameraDeffaultViewMode();
						}
					}
					else
					{
						content = new GUIContent(Texts.Get("viewMode_deffault"), this.mainMenuIcons[12]);
						if (GUI.Button(rect, content, this.mmButton))
						{
							this.scrMConB.SetCameraDeffaultViewMode();
						}
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					y = y + (h + 0.007f);
				}
				// The walking and animation rows appear only in flat edit mode. In garden edit
				// mode only the orbit row can show.
				if (this.scrMConB.FlatEditMode)
				{
					rect = Gui.RectPC(x, y, w, h);
					if (this.scrMCamB.GetViewModeNr() == 1)
					{
						content = new GUIContent(Texts.Get("viewMode_onFoot"), this.mainMenuIcons[13]);
						if (GUI.Button(rect, content, this.mmButtonActive))
						{
							if (!this.scrMConB.FlatEditMode)
							{
								this.scrMConB.OnFlatEditMode();
							}
							this.scrMConB.SetCameraWalkingViewMode();
						}
					}
					else
					{
						content = new GUIContent(Texts.Get("viewMode_onFoot"), this.mainMenuIcons[12]);
						if (GUI.Button(rect, content, this.mmButton))
						{
							if (!this.scrMConB.FlatEditMode)
							{
								this.scrMConB.OnFlatEditMode();
							}
							this.scrMConB.SetCameraWalkingViewMode();
						}
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					y = y + (h + 0.007f);
					// Animation is offered only when the camera reports it as available, and only
					// inside flat edit mode.
					if (this.scrMCamB.IsAnimationAvailable())
					{
						rect = Gui.RectPC(x, y, w, h);
						if (this.scrMCamB.GetViewModeNr() == 2)
						{
							content = new GUIContent(Texts.Get("viewMode_animation"), this.mainMenuIcons[13]);
							if (GUI.Button(rect, content, this.mmButtonActive))
							{
								if (!this.scrMConB.FlatEditMode)
								{
									this.scrMConB.OnFlatEditMode();
								}
								// The active animation button passes false and the inactive one
								// passes true.
								this.scrMConB.SetCameraAnimationViewMode(false);
							}
						}
						else
						{
							content = new GUIContent(Texts.Get("viewMode_animation"), this.mainMenuIcons[12]);
							if (GUI.Button(rect, content, this.mmButton))
							{
								if (!this.scrMConB.FlatEditMode)
								{
									this.scrMConB.OnFlatEditMode();
								}
								this.scrMConB.SetCameraAnimationViewMode(true);
							}
						}
						if (rect.Contains(Event.current.mousePosition))
						{
							DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
						}
						y = y + (h + 0.007f);
					}
				}
				break;
			}
			case GuiBehaviour.MenuContent.MegaGrab:
			{
				// mmButtonDisabled takes mmButton's size, so the disabled labels below match the
				// button rows.
				this.mmButtonDisabled.fontSize = this.mmButton.fontSize;
				GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("MegaGrab-Desc"), this.mmButtonBold);
				y = y + (h + 0.007f);
				x = x + indent;
				w = w - indent;
				// Offers upscale factors 1 and 2. Each label shows the screen size multiplied by
				// the factor, e.g. at 1280x720 the labels read 1280x720 and 2560x1440.
				for (int i = 1; i < 3; i++)
				{
					rect = Gui.RectPC(x, y, w, h);
					// The factor in use is drawn in the active style but stays a button. Clicking
					// it assigns the same value again.
					if (MegaGrab.Get.ResUpscale != i)
					{
						content = new GUIContent(string.Concat(Screen.width * i, "x", Screen.height * i), this.mainMenuIcons[13]);
						if (GUI.Button(rect, content, this.mmButton))
						{
							MegaGrab.Get.ResUpscale = i;
						}
					}
					else
					{
						content = new GUIContent(string.Concat(Screen.width * i, "x", Screen.height * i), this.mainMenuIcons[12]);
						if (GUI.Button(rect, content, this.mmButtonActive))
						{
							MegaGrab.Get.ResUpscale = i;
						}
					}
					y = y + (h + 0.007f);
				}
				x = x - indent;
				w = w + indent;
				rect = Gui.RectPC(x, y, w, h);
				if (!MegaGrab.Get.ScreenshotUploading)
				{
					content = new GUIContent(Texts.Get("MegaGrab-TakeScreenshot"), this.mainMenuIcons[2]);
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						// StartCoroutine on this MonoBehaviour drives the TakeScreenshot
						// enumerator. The menu only reads MegaGrab's flags, such as
						// ScreenshotUploading and TakingScreenshot, on later passes.
						base.StartCoroutine(MegaGrab.Get.TakeScreenshot());
					}
				}
				else
				{
					// While an upload runs, the same caption is drawn as a label in
					// mmButtonDisabled with a tooltip, so it cannot start another screenshot.
					content = new GUIContent(Texts.Get("MegaGrab-TakeScreenshot"), this.mainMenuIcons[2], Texts.Get("MegaGrab-TakeScreenshotDisabled-Tooltip"));
					GUI.Label(rect, content, this.mmButtonDisabled);
				}
				y = y + (h + 0.007f);
				x = x + indent;
				w = w - indent;
				// A ScreenshotName of empty means no screenshot has been taken yet, and "null"
				// marks a failed one. The branches further down show a warning and an error for
				// these two cases. Download and print are offered only when neither applies and no
				// upload is running.
				if (!MegaGrab.Get.ScreenshotUploading && MegaGrab.Get.ScreenshotName != string.Empty && MegaGrab.Get.ScreenshotName != "null")
				{
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("DownloadPhoto"), this.mainMenuIcons[2]);
					if (GUI.Button(rect, content, this.mmButton))
					{
						Debug.Log("Calling external DownloadScreenshot()");
						// Application.ExternalCall calls the named JavaScript function on the
						// hosting page. Download passes uploadPath followed by the name, while
						// print below passes the fixed prefix upload/ followed by the name.
						Application.ExternalCall("DownloadScreenshot", new object[] { string.Concat(uploadPath, MegaGrab.Get.ScreenshotName) });
						// The page function is called first and full screen is left afterwards, so
						// the browser page can show the download or print it started.
						if (Screen.fullScreen)
						{
							MainControllerBehaviour.Get.ApplyFullScreen(false);
						}
					}
					y = y + (h + 0.007f);
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("PrintPhoto"), this.mainMenuIcons[2]);
					if (GUI.Button(rect, content, this.mmButton))
					{
						Debug.Log(string.Concat("Calling external function!\nPrintFlatImage('upload/", MegaGrab.Get.ScreenshotName, "')"));
						Application.ExternalCall("PrintFlatImage", new object[] { string.Concat("upload/", MegaGrab.Get.ScreenshotName) });
						if (Screen.fullScreen)
						{
							MainControllerBehaviour.Get.ApplyFullScreen(false);
						}
					}
					y = y + (h + 0.007f);
				}
				else
				{
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("DownloadPhoto"), this.mainMenuIcons[2], Texts.Get("DownloadPhoto_Disabled-Tooltip"));
					GUI.Label(rect, content, this.mmButtonDisabled);
					y = y + (h + 0.007f);
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("PrintPhoto"), this.mainMenuIcons[2], Texts.Get("PrintPhoto_Disabled-Tooltip"));
					GUI.Label(rect, content, this.mmButtonDisabled);
					y = y + (h + 0.007f);
				}
				// An extra row gap separates the photo actions from the status text below.
				y = y + (h + 0.007f);
				x = x - indent;
				w = w + indent;
				// Only one status text is shown, chosen in this order: uploading (skipped in the
				// editor), generating, no screenshot yet, failed. A finished screenshot shows
				// none.
				if (MegaGrab.Get.ScreenshotUploading)
				{
					// The upload notice is suppressed when running in the editor.
					if (!Application.isEditor)
					{
						this.mmButton.fontSize--;
						this.mmButton.wordWrap = true;
						// h is replaced by the measured text height here. It is set back to 0.03
						// before the Back row below.
						h = this.mmButton.CalcHeight(new GUIContent(Texts.Get("MegaGrab-UploadInfo")), w * (float)Screen.width);
						h = h / (float)Screen.height;
						GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("MegaGrab-UploadInfo"), this.mmButton);
						y = y + (h + 0.007f);
						this.mmButton.fontSize++;
						this.mmButton.wordWrap = false;
					}
				}
				else if (MegaGrab.Get.TakingScreenshot)
				{
					this.mmButton.fontSize--;
					this.mmButton.wordWrap = true;
					h = this.mmButton.CalcHeight(new GUIContent(Texts.Get("MegaGrab-GenerateInfo")), w * (float)Screen.width);
					h = h / (float)Screen.height;
					GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("MegaGrab-GenerateInfo"), this.mmButton);
					y = y + (h + 0.007f);
					this.mmButton.fontSize++;
					this.mmButton.wordWrap = false;
				}
				else if (MegaGrab.Get.ScreenshotName == string.Empty)
				{
					this.mmButton.fontSize--;
					this.mmButton.wordWrap = true;
					h = this.mmButton.CalcHeight(new GUIContent(Texts.Get("MegaGrab-Warning")), w * (float)Screen.width);
					h = h / (float)Screen.height;
					GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("MegaGrab-Warning"), this.mmButton);
					y = y + (h + 0.007f);
					this.mmButton.fontSize++;
					this.mmButton.wordWrap = false;
				}
				else if (MegaGrab.Get.ScreenshotName == "null")
				{
					this.mmButton.fontSize--;
					this.mmButton.wordWrap = true;
					h = this.mmButton.CalcHeight(new GUIContent(Texts.Get("MegaGrab-Error")), w * (float)Screen.width);
					h = h / (float)Screen.height;
					GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("MegaGrab-Error"), this.mmButton);
					y = y + (h + 0.007f);
					this.mmButton.fontSize++;
					this.mmButton.wordWrap = false;
				}
				// x, w and h are reset because the status branch may have changed h and the action
				// rows used an indent.
				x = 0.004f;
				w = 0.192f;
				h = 0.03f;
				this.mmButtonBold.alignment = TextAnchor.MiddleRight;
				// Back is placed at a fixed 0.771 near the bottom of the scroll content,
				// independent of how far y has advanced.
				rect = Gui.RectPC(x, 0.771f, w, h);
				content = new GUIContent(Texts.Get("Back"));
				if (GUI.Button(rect, content, this.mmButtonBold))
				{
					// Back returns to previousContent rather than to a fixed menu.
					this.ChangePelsavikMenuContent(this.previousContent);
				}
				this.mmButtonBold.alignment = TextAnchor.MiddleLeft;
				break;
			}
			case GuiBehaviour.MenuContent.Help:
			{
				// Help shows a bold title and a wrapped body one point smaller. The body is sized
				// to its measured height, so the scroll height covers the whole text.
				GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("Help-Desc"), this.mmButtonBold);
				y = y + (h + 0.007f);
				this.mmButton.fontSize--;
				this.mmButton.wordWrap = true;
				h = this.mmButton.CalcHeight(new GUIContent(Texts.Get("Help-Body")), w * (float)Screen.width);
				h = h / (float)Screen.height;
				GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("Help-Body"), this.mmButton);
				y = y + (h + 0.007f);
				this.mmButton.fontSize++;
				this.mmButton.wordWrap = false;
				break;
			}
			case GuiBehaviour.MenuContent.FlatInfo:
			{
				GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("FlatInfo-Desc"), this.mmButtonBold);
				y = y + (h + 0.007f);
				this.mmButton.fontSize--;
				this.mmButton.wordWrap = true;
				// Both styles lose one point and wrap, because the right-hand text uses
				// mmButtonBold. All four changes and the alignment are undone before the print
				// button.
				this.mmButtonBold.fontSize--;
				this.mmButtonBold.wordWrap = true;
				// The left and right body texts share one rectangle; the right one is
				// right-aligned. The rectangle height comes from the left text only, so the left
				// text decides the row height.
				h = Gui.CalcContentHeightPC(new GUIContent(Texts.Get("FlatInfo-BodyL")), w, this.mmButton);
				GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("FlatInfo-BodyL"), this.mmButton);
				this.mmButtonBold.alignment = TextAnchor.MiddleRight;
				GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("FlatInfo-BodyR"), this.mmButtonBold);
				this.mmButton.fontSize++;
				this.mmButton.wordWrap = false;
				this.mmButtonBold.fontSize++;
				this.mmButtonBold.wordWrap = false;
				this.mmButtonBold.alignment = TextAnchor.MiddleLeft;
				// 0.021 is three times the usual 0.007 gap. It separates the body from the print
				// button.
				y = y + (h + 0.021f);
				h = 0.03f;
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("PrintFlatInfo"), this.mainMenuIcons[2], Texts.Get("PrintFlatInfo-Tooltip"));
				if (GUI.Button(rect, content, this.mmButtonBold))
				{
					// The log line is written both in the editor and in builds, before the branch
					// below.
					Debug.Log(string.Concat(new string[] { "Calling external function!\nPrintFlatPage('", Texts.Get("FlatID"), "', '", Texts.Get("FlatPrintPage"), "')" }));
					// Outside the editor the page's PrintFlatPage function is called. In the
					// editor the print page is opened as a URL instead.
					if (!Application.isEditor)
					{
						Application.ExternalCall("PrintFlatPage", new object[] { Texts.Get("FlatID"), Texts.Get("FlatPrintPage") });
					}
					else
					{
						Application.OpenURL(Texts.Get("FlatPrintPage"));
					}
					if (Screen.fullScreen)
					{
						MainControllerBehaviour.Get.ApplyFullScreen(false);
					}
				}
				y = y + (h + 0.007f);
				break;
			}
			case GuiBehaviour.MenuContent.Daytimes:
			{
				GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("HS_Daytime"), this.mmButtonBold);
				y = y + (h + 0.007f);
				x = x + indent;
				w = w - indent;
				// GUI.HorizontalScrollbar with a thumb size of 1 between 6 and 19 lets the value
				// reach only 19 - 1 = 18. Daytime therefore moves within 6..18 here, and the thumb
				// covers one unit of that range.
				DaytimeController.Get.Daytime = GUI.HorizontalScrollbar(Gui.RectPC(x, y, w, 0.021f), DaytimeController.Get.Daytime, 1f, 6f, 19f);
				// 0.028 is the scrollbar's 0.021 height plus the usual 0.007 gap.
				y = y + 0.028f;
				this.mmButton.fontSize--;
				// Morning and evening captions share one rect, one left aligned and one right
				// aligned, under the two ends of the scrollbar.
				rect = Gui.RectPC(x, y, w, h);
				GUI.Label(rect, Texts.Get("HS_Daytime_Morning"), this.mmButton);
				this.mmButton.alignment = TextAnchor.MiddleRight;
				GUI.Label(rect, Texts.Get("HS_Daytime_Evening"), this.mmButton);
				this.mmButton.alignment = TextAnchor.MiddleLeft;
				this.mmButton.fontSize++;
				y = y + (h + 0.007f);
				x = x - indent;
				w = w + indent;
				// The orientation heading is at the outer indent. It is followed by a subtitle one
				// indent in and by the compass buttons two indents in.
				GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("HS_Orientation"), this.mmButtonBold);
				y = y + (h + 0.007f);
				x = x + indent;
				w = w - indent;
				// GUI.changed is true when any control drawn earlier in this event changed, which
				// here includes the daytime scrollbar above. Daytime and orientation are then
				// recalculated once after the new value is in place.
				if (GUI.changed)
				{
					DaytimeController.Get.CalcDaytimeAndOrientation();
				}
				GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("HS_Orientation2"), this.mmButton);
				y = y + (h + 0.007f);
				x = x + indent;
				w = w - indent;
				rect = Gui.RectPC(x, y, w, h);
				// The eight directions map to NorthAngle as follows: N 0, NE -45, E -90, SE -135,
				// S 180, SW 135, W 90, NW 45. Going clockwise from north the angle falls in steps
				// of 45 and wraps from -135 to 180.
				content = new GUIContent(Texts.Get("HS_Orientation_N"), this.mainMenuIcons[2]);
				// Each compass button is shown active only when NorthAngle equals its exact
				// constant. This works because the buttons below only ever assign these literals.
				// Any other angle set elsewhere leaves all eight buttons inactive.
				if (DaytimeController.Get.NorthAngle != 0f)
				{
					style = this.mmButton;
				}
				else
				{
					style = this.mmButtonActive;
				}
				if (GUI.Button(rect, content, style))
				{
					// Each compass button sets the angle and recalculates at once. Clicking the
					// active one repeats the same assignment and recalculation.
					DaytimeController.Get.NorthAngle = 0f;
					DaytimeController.Get.CalcDaytimeAndOrientation();
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("HS_Orientation_NE"), this.mainMenuIcons[2]);
				if (DaytimeController.Get.NorthAngle != -45f)
				{
					style = this.mmButton;
				}
				else
				{
					style = this.mmButtonActive;
				}
				if (GUI.Button(rect, content, style))
				{
					DaytimeController.Get.NorthAngle = -45f;
					DaytimeController.Get.CalcDaytimeAndOrientation();
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("HS_Orientation_E"), this.mainMenuIcons[2]);
				if (DaytimeController.Get.NorthAngle != -90f)
				{
					style = this.mmButton;
				}
				else
				{
					style = this.mmButtonActive;
				}
				if (GUI.Button(rect, content, style))
				{
					DaytimeController.Get.NorthAngle = -90f;
					DaytimeController.Get.CalcDaytimeAndOrientation();
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("HS_Orientation_SE"), this.mainMenuIcons[2]);
				if (DaytimeController.Get.NorthAngle != -135f)
				{
					style = this.mmButton;
				}
				else
				{
					style = this.mmButtonActive;
				}
				if (GUI.Button(rect, content, style))
				{
					DaytimeController.Get.NorthAngle = -135f;
					DaytimeController.Get.CalcDaytimeAndOrientation();
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("HS_Orientation_S"), this.mainMenuIcons[2]);
				if (DaytimeController.Get.NorthAngle != 180f)
				{
					style = this.mmButton;
				}
				else
				{
					style = this.mmButtonActive;
				}
				if (GUI.Button(rect, content, style))
				{
					DaytimeController.Get.NorthAngle = 180f;
					DaytimeController.Get.CalcDaytimeAndOrientation();
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("HS_Orientation_SW"), this.mainMenuIcons[2]);
				if (DaytimeController.Get.NorthAngle != 135f)
				{
					style = this.mmButton;
				}
				else
				{
					style = this.mmButtonActive;
				}
				if (GUI.Button(rect, content, style))
				{
					DaytimeController.Get.NorthAngle = 135f;
					DaytimeController.Get.CalcDaytimeAndOrientation();
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("HS_Orientation_W"), this.mainMenuIcons[2]);
				if (DaytimeController.Get.NorthAngle != 90f)
				{
					style = this.mmButton;
				}
				else
				{
					style = this.mmButtonActive;
				}
				if (GUI.Button(rect, content, style))
				{
					DaytimeController.Get.NorthAngle = 90f;
					DaytimeController.Get.CalcDaytimeAndOrientation();
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("HS_Orientation_NW"), this.mainMenuIcons[2]);
				if (DaytimeController.Get.NorthAngle != 45f)
				{
					style = this.mmButton;
				}
				else
				{
					style = this.mmButtonActive;
				}
				if (GUI.Button(rect, content, style))
				{
					DaytimeController.Get.NorthAngle = 45f;
					DaytimeController.Get.CalcDaytimeAndOrientation();
				}
				y = y + (h + 0.007f);
				break;
			}
			case GuiBehaviour.MenuContent.AreaGizmo:
			{
				// AreaGizmo lists the outline modes as rows. Each row's icon, style and border
				// follow the current m_iOutlineMode.
				rect = Gui.RectPC(x, y, w, h);
				GUI.Label(rect, Texts.Get("areaGizmo"), this.mmButtonBold);
				x = x + indent;
				y = y + (h + 0.007f);
				w = w - indent;
				rect = Gui.RectPC(x, y, w, h);
				// DEFAULT itself is not a toggle. When active it is drawn as a plain label, so it
				// cannot be clicked off.
				if (this.scrAG.m_iOutlineMode != AreaGizmo.OutlineMode.DEFAULT)
				{
					if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_default"), this.mainMenuIcons[4]), this.mmButton))
					{
						this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.DEFAULT);
					}
				}
				else
				{
					GUI.Label(rect, new GUIContent(Texts.Get("areaGizmo_default"), this.mainMenuIcons[3]), this.mmButtonActive);
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				// ADD and the mode rows after it toggle. The inactive button selects its mode, and
				// clicking the active button returns the gizmo to DEFAULT.
				if (this.scrAG.m_iOutlineMode != AreaGizmo.OutlineMode.ADD)
				{
					if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_add"), this.mainMenuIcons[4]), this.mmButton))
					{
						this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.ADD);
					}
				}
				else if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_add"), this.mainMenuIcons[3]), this.mmButtonActive))
				{
					this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.DEFAULT);
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				// Point removal is offered only while the outline has at least 5 points. Below
				// that the button is drawn as a disabled label. A REMOVE mode that is still set is
				// dropped back to DEFAULT, so the outline cannot be reduced further from this
				// menu.
				if (this.scrAG.GetPointsCount() >= 5)
				{
					if (this.scrAG.m_iOutlineMode != AreaGizmo.OutlineMode.REMOVE)
					{
						if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_remove"), this.mainMenuIcons[4], Texts.Get("areaGizmo_remove_tooltip")), this.mmButton))
						{
							this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.REMOVE);
						}
					}
					else if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_remove"), this.mainMenuIcons[3], Texts.Get("areaGizmo_remove_tooltip")), this.mmButtonActive))
					{
						this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.DEFAULT);
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
				}
				else
				{
					// The disabled label uses mmButtonDisabled sized like mmButton, so its text
					// matches the neighbouring rows.
					this.mmButtonDisabled.fontSize = this.mmButton.fontSize;
					GUI.Label(rect, new GUIContent(Texts.Get("areaGizmo_remove"), this.mainMenuIcons[2], Texts.Get("areaGizmo_remove_tooltip")), this.mmButtonDisabled);
					if (this.scrAG.m_iOutlineMode == AreaGizmo.OutlineMode.REMOVE)
					{
						this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.DEFAULT);
					}
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				if (this.scrAG.m_iOutlineMode != AreaGizmo.OutlineMode.MOVE_ALL)
				{
					if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_moveAll"), this.mainMenuIcons[4], Texts.Get("areaGizmo_moveAll_tooltip")), this.mmButton))
					{
						this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.MOVE_ALL);
					}
				}
				else if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_moveAll"), this.mainMenuIcons[3], Texts.Get("areaGizmo_moveAll_tooltip")), this.mmButtonActive))
				{
					this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.DEFAULT);
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				if (this.scrAG.m_iOutlineMode != AreaGizmo.OutlineMode.ROTATE)
				{
					if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_rotate"), this.mainMenuIcons[4], Texts.Get("areaGizmo_rotate_tooltip")), this.mmButton))
					{
						this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.ROTATE);
					}
				}
				else if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_rotate"), this.mainMenuIcons[3], Texts.Get("areaGizmo_rotate_tooltip")), this.mmButtonActive))
				{
					this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.DEFAULT);
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				if (this.scrAG.m_iOutlineMode != AreaGizmo.OutlineMode.MEASURE)
				{
					if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_measure"), this.mainMenuIcons[4], Texts.Get("areaGizmo_measure_tooltip")), this.mmButton))
					{
						this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.MEASURE);
					}
				}
				else if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_measure"), this.mainMenuIcons[3], Texts.Get("areaGizmo_measure_tooltip")), this.mmButtonActive))
				{
					this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.DEFAULT);
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				// The roof and dimension rows have no active style. Each shows the action it will
				// take: hide while visible, show while hidden.
				if (this.scrMConB.IsFlatNoLmRoofVisible())
				{
					if (GUI.Button(rect, Texts.Get("areaGizmo_hideRoof"), this.mmButton))
					{
						this.scrMConB.EnableFlatNoLmRoof(false);
					}
				}
				else if (GUI.Button(rect, Texts.Get("areaGizmo_showRoof"), this.mmButton))
				{
					this.scrMConB.EnableFlatNoLmRoof(true);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				if (this.scrAG.AreDimensionsVisible())
				{
					if (GUI.Button(rect, Texts.Get("areaGizmo_hideDimensions"), this.mmButton))
					{
						this.scrAG.SetDimensionsActive(false);
					}
				}
				else if (GUI.Button(rect, Texts.Get("areaGizmo_showDimensions"), this.mmButton))
				{
					this.scrAG.SetDimensionsActive(true);
				}
				y = y + (h + 0.007f);
				// The minimum area text is a plain label one extra indent in. x and w are set back
				// right after it.
				x = x + indent;
				w = w - indent;
				rect = Gui.RectPC(x, y, w, h);
				GUI.Label(rect, Texts.Get("areaGizmo_minAreaTxt"), this.mmButton);
				y = y + (h + 0.007f);
				x = x - indent;
				w = w + indent;
				rect = Gui.RectPC(x, y, w, h);
				// The gate modes follow the same toggle rule as the outline modes above: select
				// when inactive, back to DEFAULT when active.
				if (this.scrAG.m_iOutlineMode != AreaGizmo.OutlineMode.ADD_GATE)
				{
					if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_addGate"), this.mainMenuIcons[4], Texts.Get("areaGizmo_addGate_tooltip")), this.mmButton))
					{
						this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.ADD_GATE);
					}
				}
				else if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_addGate"), this.mainMenuIcons[3], Texts.Get("areaGizmo_addGate_tooltip")), this.mmButtonActive))
				{
					this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.DEFAULT);
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				if (this.scrAG.m_iOutlineMode != AreaGizmo.OutlineMode.ADD_CAR_GATE)
				{
					if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_addCarGate"), this.mainMenuIcons[4], Texts.Get("areaGizmo_addCarGate_tooltip")), this.mmButton))
					{
						this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.ADD_CAR_GATE);
					}
				}
				else if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_addCarGate"), this.mainMenuIcons[3], Texts.Get("areaGizmo_addCarGate_tooltip")), this.mmButtonActive))
				{
					this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.DEFAULT);
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				if (this.scrAG.m_iOutlineMode != AreaGizmo.OutlineMode.MOVE_GATE)
				{
					if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_moveGate"), this.mainMenuIcons[4], Texts.Get("areaGizmo_moveGate_tooltip")), this.mmButton))
					{
						this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.MOVE_GATE);
					}
				}
				else if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_moveGate"), this.mainMenuIcons[3], Texts.Get("areaGizmo_moveGate_tooltip")), this.mmButtonActive))
				{
					this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.DEFAULT);
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				if (this.scrAG.m_iOutlineMode != AreaGizmo.OutlineMode.REMOVE_GATE)
				{
					if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_removeGate"), this.mainMenuIcons[4], Texts.Get("areaGizmo_removeGate_tooltip")), this.mmButton))
					{
						this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.REMOVE_GATE);
					}
				}
				else if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_removeGate"), this.mainMenuIcons[3], Texts.Get("areaGizmo_removeGate_tooltip")), this.mmButtonActive))
				{
					this.scrAG.SetOutlineMode(AreaGizmo.OutlineMode.DEFAULT);
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				x = 0.004f;
				// The reset row is one indent narrower than the full menu width, while x goes back
				// to the left edge.
				w = 0.192f - indent;
				// An extra 0.014 separates the reset row from the mode list.
				y = y + 0.014f;
				// Reset needs two clicks. The first sets confirmAreaGizmoRestart, and from the
				// next pass the caption is a label followed by yes and no buttons.
				if (!this.confirmAreaGizmoRestart)
				{
					rect = Gui.RectPC(x, y, w, h);
					if (GUI.Button(rect, new GUIContent(Texts.Get("areaGizmo_reset"), this.mainMenuIcons[2]), this.mmButtonBold))
					{
						this.confirmAreaGizmoRestart = true;
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					y = y + (h + 0.007f);
				}
				else
				{
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("areaGizmo_reset"));
					GUI.Label(rect, content, this.mmButtonBold);
					y = y + (h + 0.007f);
					x = x + indent;
					w = w - indent;
					// Yes and No each get a third of the width left after one more indent: (0.192
					// - 0.008 - 0.008) / 3 ≈ 0.0587.
					w = w / 3f;
					h = 0.03f;
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("areaGizmo_reset_yes"), this.mainMenuIcons[2]);
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						// Yes resets the gizmo and closes the confirmation. No only closes it.
						this.scrAG.Reset();
						this.confirmAreaGizmoRestart = false;
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					// The second button starts one button width plus 0.004 to the right of the
					// first.
					x = x + (w + 0.004f);
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("areaGizmo_reset_no"), this.mainMenuIcons[2]);
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						this.confirmAreaGizmoRestart = false;
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					y = y + (h + 0.007f);
				}
				// Full row width is restored after the reset row, whichever branch ran.
				x = 0.004f;
				w = 0.192f;
				this.mmButton.wordWrap = true;
				textH = Gui.CalcContentHeightPC(new GUIContent(Texts.Get("areaGizmo_hint1")), w, this.mmButton);
				rect = Gui.RectPC(x, y, w, textH);
				GUI.Label(rect, Texts.Get("areaGizmo_hint1"), this.mmButton);
				this.mmButton.wordWrap = false;
				// The cursor advances by the hint's height plus one extra row height h, which
				// leaves a full row gap before the blueprint controls.
				y = y + (h + textH + 0.007f);
				// The blueprint controls appear only when a Blueprint instance exists. Without
				// one, the area gizmo menu ends after the hint.
				if (Blueprint.Get != null)
				{
					Blueprint blueprint = Blueprint.Get;
					// Without a visible blueprint only a Load button appears. With one, the load
					// caption turns into a label followed by scale, position and rotation
					// controls.
					if (!blueprint.IsBlueprontVisible())
					{
						rect = Gui.RectPC(x, y, w, h);
						if (GUI.Button(rect, new GUIContent(Texts.Get("Blueprint_Load"), this.mainMenuIcons[2]), this.mmButtonBold))
						{
							blueprint.UploadBlueprint();
						}
						if (rect.Contains(Event.current.mousePosition))
						{
							DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
						}
						y = y + (h + 0.007f);
					}
					else
					{
						rect = Gui.RectPC(x, y, w, h);
						GUI.Label(rect, Texts.Get("Blueprint_Load"), this.mmButtonBold);
						y = y + (h + 0.007f);
						x = x + indent;
						w = w - indent;
						rect = Gui.RectPC(x, y, w, h);
						GUI.Label(rect, Texts.Get("Blueprint_Scale"), this.mmButton);
						// The scale fields move one more indent right. w is not changed, because
						// the fields and unit labels use fixed widths.
						x = x + indent;
						y = y + (h + 0.007f);
						Vector2 blueprintScale = blueprint.GetBlueprintScale();
						float scaleX = 0f;
						float scaleY = 0f;
						string scaleText = string.Empty;
						// tField takes mmButton's size so that the typed text matches the labels.
						this.tField.fontSize = this.mmButton.fontSize;
						rect = Gui.RectPC(x, y, 0.05f, h);
						// The text field accepts at most 5 characters, and the value is shown with
						// two decimals, e.g. 12.34. A new scale is applied only when the text
						// parses and differs from the current value. Partial or invalid input such
						// as "1." or "" is ignored without resetting the field.
						scaleText = GUI.TextField(rect, string.Format("{0:0.00}", blueprintScale.x), 5, this.tField);
						// float.TryParse and the 0.00 format both use the current culture, so the
						// decimal separator shown in the field is the one the parse accepts.
						if (float.TryParse(scaleText, out scaleX) && scaleX != blueprintScale.x)
						{
							blueprint.SetBlueprintScaleX(scaleX);
						}
						Gui.DrawSimpleBorder(rect, this.mainBorder, 1f);
						// The m unit label sits 0.055 to the right, which is the field's 0.05
						// width plus 0.005. The x separator follows 0.02 further on.
						x = x + 0.055f;
						rect = Gui.RectPC(x, y, 0.01f, h);
						GUI.Label(rect, "m", this.mmButton);
						x = x + 0.02f;
						rect = Gui.RectPC(x, y, 0.01f, h);
						GUI.Label(rect, "x", this.mmButton);
						x = x + 0.02f;
						// The scale is read again after the X field may have changed it, so that
						// the Y field compares against the current value.
						blueprintScale = blueprint.GetBlueprintScale();
						// The Y field uses a fixed 0.03 height. h also equals 0.03 at this point,
						// so both fields line up.
						rect = Gui.RectPC(x, y, 0.05f, 0.03f);
						scaleText = GUI.TextField(rect, string.Format("{0:0.00}", blueprintScale.y), 5, this.tField);
						if (float.TryParse(scaleText, out scaleY) && scaleY != blueprintScale.y)
						{
							blueprint.SetBlueprintScaleY(scaleY);
						}
						Gui.DrawSimpleBorder(rect, this.mainBorder, 1f);
						x = x + 0.055f;
						rect = Gui.RectPC(x, y, 0.01f, 0.03f);
						GUI.Label(rect, "m", this.mmButton);
						// x returns to one indent for the next caption. w keeps its value from the
						// caption rows above.
						x = 0.004f + indent;
						y = y + (h + 0.007f);
						rect = Gui.RectPC(x, y, w, h);
						GUI.Label(rect, Texts.Get("Blueprint_Scale2"), this.mmButton);
						x = x + indent;
						y = y + (h + 0.007f);
						// The height is multiplied by width/height so the icon is square in
						// pixels. At 1920x1080, 0.025 of the width is 48 px, and 0.025 * 1920 /
						// 1080 = 0.0444 of the height is also 48 px.
						rect = Gui.RectPC(x, y, 0.025f, 0.025f * (float)Screen.width / (float)Screen.height);
						if (rect.Contains(Event.current.mousePosition))
						{
							GUI.color = this.pelsavikIconHoverColor;
						}
						else
						{
							GUI.color = this.pelsavikIconNormalColor;
						}
						// RepeatButton returns true on every event while the mouse is held, so
						// holding the icon keeps changing the scale instead of stepping once per
						// click.
						if (GUI.RepeatButton(rect, blueprint.scaleUp, this.bcButton))
						{
							// Scale changes are passed as a step direction: 1 for the up icon and
							// -1 for the down icon.
							blueprint.ChangeBlueprintScale(1);
						}
						// GUI.color is a global tint. It is set back to white after each icon, or
						// the hover tint would spread to the controls drawn later.
						GUI.color = Color.white;
						DrawSimpleBorder(rect, this.mainBorder, 1f);
						// Icons are spaced by 0.029, which is the 0.025 icon width plus a 0.004
						// gap.
						x = x + 0.029f;
						rect = Gui.RectPC(x, y, 0.025f, 0.025f * (float)Screen.width / (float)Screen.height);
						if (rect.Contains(Event.current.mousePosition))
						{
							GUI.color = this.pelsavikIconHoverColor;
						}
						else
						{
							GUI.color = this.pelsavikIconNormalColor;
						}
						if (GUI.RepeatButton(rect, blueprint.scaleDown, this.bcButton))
						{
							blueprint.ChangeBlueprintScale(-1);
						}
						GUI.color = Color.white;
						DrawSimpleBorder(rect, this.mainBorder, 1f);
						x = 0.004f + indent;
						y = y + (0.025f * (float)Screen.width / (float)Screen.height + 0.007f);
						rect = Gui.RectPC(x, y, w, h);
						GUI.Label(rect, Texts.Get("Blueprint_Position"), this.mmButton);
						y = y + (h + 0.007f);
						// With indent 0.008 the up arrow sits at x 0.012 + 0.037 = 0.049, the same
						// column as the down arrow below. The left arrow lands at 0.02 and the
						// right arrow at 0.078.
						x = x + (indent + 0.029f);
						rect = Gui.RectPC(x, y, 0.025f, 0.025f * (float)Screen.width / (float)Screen.height);
						if (rect.Contains(Event.current.mousePosition))
						{
							GUI.color = this.pelsavikIconHoverColor;
						}
						else
						{
							GUI.color = this.pelsavikIconNormalColor;
						}
						if (GUI.RepeatButton(rect, blueprint.moveUp, this.bcButton))
						{
							// The up arrow passes -Vector2.up and the down arrow passes
							// Vector2.up. The sign is tied to how ChangeBluprintPosition
							// interprets the vector, so keep each arrow paired with its current
							// vector.
							blueprint.ChangeBluprintPosition(-Vector2.up);
						}
						GUI.color = Color.white;
						DrawSimpleBorder(rect, this.mainBorder, 1f);
						x = 0.004f + 2f * indent;
						// y moves down one square icon height plus the gap, so the down arrow's
						// row starts directly under the up arrow.
						y = y + (0.025f * (float)Screen.width / (float)Screen.height + 0.007f);
						temp = 0.025f * (float)Screen.width / (float)Screen.height;
						// The left and right buttons are shifted up by half their height. This
						// centres them on the row boundary, so they sit between the up button
						// above and the down button's row.
						rect = Gui.RectPC(x, y - temp / 2f, 0.025f, temp);
						if (rect.Contains(Event.current.mousePosition))
						{
							GUI.color = this.pelsavikIconHoverColor;
						}
						else
						{
							GUI.color = this.pelsavikIconNormalColor;
						}
						if (GUI.RepeatButton(rect, blueprint.moveLeft, this.bcButton))
						{
							blueprint.ChangeBluprintPosition(-Vector2.right);
						}
						GUI.color = Color.white;
						DrawSimpleBorder(rect, this.mainBorder, 1f);
						x = x + 0.029f;
						rect = Gui.RectPC(x, y, 0.025f, 0.025f * (float)Screen.width / (float)Screen.height);
						if (rect.Contains(Event.current.mousePosition))
						{
							GUI.color = this.pelsavikIconHoverColor;
						}
						else
						{
							GUI.color = this.pelsavikIconNormalColor;
						}
						if (GUI.RepeatButton(rect, blueprint.moveDown, this.bcButton))
						{
							blueprint.ChangeBluprintPosition(Vector2.up);
						}
						GUI.color = Color.white;
						DrawSimpleBorder(rect, this.mainBorder, 1f);
						x = x + 0.029f;
						temp = 0.025f * (float)Screen.width / (float)Screen.height;
						rect = Gui.RectPC(x, y - temp / 2f, 0.025f, temp);
						if (rect.Contains(Event.current.mousePosition))
						{
							GUI.color = this.pelsavikIconHoverColor;
						}
						else
						{
							GUI.color = this.pelsavikIconNormalColor;
						}
						if (GUI.RepeatButton(rect, blueprint.moveRight, this.bcButton))
						{
							blueprint.ChangeBluprintPosition(Vector2.right);
						}
						GUI.color = Color.white;
						DrawSimpleBorder(rect, this.mainBorder, 1f);
						x = 0.004f + indent;
						y = y + (0.025f * (float)Screen.width / (float)Screen.height + 0.007f);
						rect = Gui.RectPC(x, y, w, h);
						GUI.Label(rect, Texts.Get("Blueprint_Roatation"), this.mmButton);
						y = y + (h + 0.007f);
						x = x + indent;
						rect = Gui.RectPC(x, y, 0.025f, 0.025f * (float)Screen.width / (float)Screen.height);
						if (rect.Contains(Event.current.mousePosition))
						{
							GUI.color = this.pelsavikIconHoverColor;
						}
						else
						{
							GUI.color = this.pelsavikIconNormalColor;
						}
						if (GUI.RepeatButton(rect, blueprint.rotateLeft, this.bcButton))
						{
							// Rotation steps are passed as -1 for the left icon and 1 for the
							// right icon.
							blueprint.ChangeBluprintRotation(-1);
						}
						GUI.color = Color.white;
						DrawSimpleBorder(rect, this.mainBorder, 1f);
						x = x + 0.029f;
						rect = Gui.RectPC(x, y, 0.025f, 0.025f * (float)Screen.width / (float)Screen.height);
						if (rect.Contains(Event.current.mousePosition))
						{
							GUI.color = this.pelsavikIconHoverColor;
						}
						else
						{
							GUI.color = this.pelsavikIconNormalColor;
						}
						if (GUI.RepeatButton(rect, blueprint.rotateRight, this.bcButton))
						{
							blueprint.ChangeBluprintRotation(1);
						}
						GUI.color = Color.white;
						DrawSimpleBorder(rect, this.mainBorder, 1f);
						// x goes back to the panel edge for the change and clear buttons. w keeps
						// 0.184, the value set for the blueprint captions.
						x = 0.004f;
						y = y + (0.025f * (float)Screen.width / (float)Screen.height + 0.007f);
						rect = Gui.RectPC(x, y, w, h);
						if (GUI.Button(rect, new GUIContent(Texts.Get("Blueprint_Change"), this.mainMenuIcons[2]), this.mmButtonBold))
						{
							// Change reuses UploadBlueprint, the same call as the initial Load
							// button.
							blueprint.UploadBlueprint();
						}
						if (rect.Contains(Event.current.mousePosition))
						{
							DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
						}
						y = y + (h + 0.007f);
						// Clearing the blueprint uses the same two-step confirmation as the area
						// reset, with its own flag confirmBlueprintRestart and the same yes and no
						// texts.
						if (!this.confirmBlueprintRestart)
						{
							rect = Gui.RectPC(x, y, w, h);
							if (GUI.Button(rect, new GUIContent(Texts.Get("Blueprint_Clear"), this.mainMenuIcons[2]), this.mmButtonBold))
							{
								this.confirmBlueprintRestart = true;
								// Opening the clear confirmation scrolls the menu down by 100
								// pixels so the yes/no row that appears below is brought into
								// view.
								this.mainMenuScroll.y = this.mainMenuScroll.y + 100f;
							}
							if (rect.Contains(Event.current.mousePosition))
							{
								DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
							}
							y = y + (h + 0.007f);
						}
						else
						{
							rect = Gui.RectPC(x, y, w, h);
							content = new GUIContent(Texts.Get("Blueprint_Clear"));
							GUI.Label(rect, content, this.mmButtonBold);
							y = y + (h + 0.007f);
							x = x + indent;
							w = w - indent;
							w = w / 3f;
							h = 0.03f;
							rect = Gui.RectPC(x, y, w, h);
							content = new GUIContent(Texts.Get("areaGizmo_reset_yes"), this.mainMenuIcons[2]);
							if (GUI.Button(rect, content, this.mmButtonBold))
							{
								blueprint.ResetBlueprint();
								this.confirmBlueprintRestart = false;
							}
							if (rect.Contains(Event.current.mousePosition))
							{
								DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
							}
							x = x + (w + 0.004f);
							rect = Gui.RectPC(x, y, w, h);
							content = new GUIContent(Texts.Get("areaGizmo_reset_no"), this.mainMenuIcons[2]);
							if (GUI.Button(rect, content, this.mmButtonBold))
							{
								this.confirmBlueprintRestart = false;
							}
							if (rect.Contains(Event.current.mousePosition))
							{
								DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
							}
							y = y + (h + 0.007f);
						}
					}
				}
				break;
			}
			case GuiBehaviour.MenuContent.GardenPaths:
			{
				// Tells the garden editor that the cursor is over the menu so it does not place
				// items through the panel. The same check opens every garden case below.
				if (this.scrMConB.IsMouseOnGui())
				{
					gardenEditor.CursorOverUI = true;
				}
				rect = Gui.RectPC(x, y, w, h);
				GUI.Label(rect, Texts.Get("GE_PathDesc"), this.mmButtonBold);
				x = x + indent;
				y = y + (h + 0.007f);
				w = w - indent;
				rect = Gui.RectPC(x, y, w, h);
				// The mode in use is a label in the active style with icon 12. Other modes are
				// buttons with icon 13.
				if (gardenEditor.GetMode() != GardenEditor.Mode.PathSingle)
				{
					content = new GUIContent(Texts.Get("GE_PathSingle"), this.mainMenuIcons[13]);
					if (GUI.Button(rect, content, this.mmButton))
					{
						// The current edit is cancelled before the new mode is set, so an
						// unfinished path or plant line from the previous mode is not carried
						// over.
						gardenEditor.OnCancel(true);
						gardenEditor.SetMode(GardenEditor.Mode.PathSingle);
					}
				}
				else
				{
					content = new GUIContent(Texts.Get("GE_PathSingle"), this.mainMenuIcons[12]);
					GUI.Label(rect, content, this.mmButtonActive);
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				if (gardenEditor.GetMode() != GardenEditor.Mode.PathLine)
				{
					content = new GUIContent(Texts.Get("GE_PathLine"), this.mainMenuIcons[13]);
					if (GUI.Button(rect, content, this.mmButton))
					{
						gardenEditor.OnCancel(true);
						gardenEditor.SetMode(GardenEditor.Mode.PathLine);
					}
				}
				else
				{
					content = new GUIContent(Texts.Get("GE_PathLine"), this.mainMenuIcons[12]);
					GUI.Label(rect, content, this.mmButtonActive);
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				// Caption for the line step slider below.
				GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("GE_PathLineSlider"), this.mmButton);
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, 0.02f);
				// With a thumb size of 0.1 between 0 and 1, the factor can be set from 0 to 0.9.
				// The setter is called only when the value actually moved, not on every pass.
				temp = GUI.HorizontalScrollbar(rect, GardenEditor.GetInstance().LineStepFactor, 0.1f, 0f, 1f);
				if (temp != GardenEditor.GetInstance().LineStepFactor)
				{
					GardenEditor.GetInstance().SetLineStepFactor(temp);
				}
				// The slider takes 0.02 of height, with no extra gap before its min and max
				// captions.
				y = y + 0.02f;
				// The min/max captions use a font 2 points smaller. The size is restored right
				// after because mmButton is shared by every row drawn later.
				this.mmButton.fontSize -= 2;
				rect = Gui.RectPC(x, y, w, h);
				GUI.Label(rect, Texts.Get("GE_PathLineSliderMin"), this.mmButton);
				this.mmButton.alignment = TextAnchor.MiddleRight;
				GUI.Label(rect, Texts.Get("GE_PathLineSliderMax"), this.mmButton);
				this.mmButton.alignment = TextAnchor.MiddleLeft;
				this.mmButton.fontSize += 2;
				y = y + (h + 0.007f);
				// The grid scrolls inside a fixed 0.53-high box. Its content height is
				// pathMenuLength as measured on the previous pass.
				this.pathMenuScroll = GUI.BeginScrollView(Gui.RectPC(x, y, w + 0.004f, 0.53f), this.pathMenuScroll, Gui.RectPC(0f, 0f, w + 0.004f, this.pathMenuLength));
				// Grid layout inside the inner scroll view. Items start at its left edge, 0.0028
				// from the top, which is the same gap used between rows.
				itemX = 0f;
				itemY = 0.0028f;
				itemW = 0.058f;
				// Thumbnails are squares in pixels: 0.058 of the width converted to a fraction of
				// the height. The grid has three per row with a 0.0016 horizontal gap.
				itemH = 0.058f * (float)Screen.width / (float)Screen.height;
				for (int n = 0; n < gardenEditor.GetEntriesCount(); n++)
				{
					// Three 0.058 thumbnails with two 0.0016 gaps need 0.1772, which fits the
					// indented width of 0.184.
					rect = Gui.RectPC(itemX, itemY, itemW, itemH);
					// Thumbnails not yet downloaded show the loading texture but are still
					// buttons. Clicking selects the entry either way.
					if (GUI.Button(rect, (!gardenEditor.IsThumbnailDownloaded(n) ? gardenEditor.GetLoadingTexture() : gardenEditor.GetThumbnail(n)), this.icButton))
					{
						gardenEditor.OnEntrySelected(n);
						// Choosing a thumbnail turns off flat hit handling and, if a furnishings
						// controller exists, its input too. This stops the same click from also
						// acting on the house or on furniture.
						this.scrMConB.UseFlatHit(false);
						if (FurnishingsController.Get != null)
						{
							FurnishingsController.Get.UseInput = false;
						}
					}
					// The selected entry gets mainBorderActive drawn over its thumbnail.
					if (gardenEditor.SelectedEntryNr == n)
					{
						DrawSimpleBorder(rect, this.mainBorderActive, 1f);
					}
					// Every third entry starts a new row. After the last entry of a partial row
					// the row is also closed, so itemY always ends below the final thumbnail. For
					// example, 7 entries close rows after entries 3, 6 and 7, giving 3 rows. An
					// empty list leaves itemY at 0.0028.
					if ((n + 1) % 3 != 0)
					{
						itemX = itemX + (itemW + 0.0016f);
						if (n == gardenEditor.GetEntriesCount() - 1)
						{
							itemY = itemY + (itemH + 0.0028f);
						}
					}
					else
					{
						itemX = 0f;
						itemY = itemY + (itemH + 0.0028f);
					}
				}
				// The measured grid height becomes the content height for the BeginScrollView
				// above on the next pass.
				this.pathMenuLength = itemY;
				GUI.EndScrollView();
				// If the grid fills its box, the cursor moves past the box plus a 0.007 gap (0.53
				// + 0.007 = 0.537). Otherwise it moves only past the measured grid, so the clear
				// button follows the thumbnails directly.
				if (this.pathMenuLength >= 0.53f)
				{
					y = y + 0.537f;
				}
				else
				{
					y = y + (this.pathMenuLength + 0.007f);
				}
				// Clearing paths needs two clicks. confirmGardenPathsClear keeps the pending
				// confirmation across passes.
				if (!this.confirmGardenPathsClear)
				{
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("GE_ClearPaths"), this.mainMenuIcons[2], Texts.Get("GE_ClearPaths_Tooltip"));
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						this.confirmGardenPathsClear = true;
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					y = y + (h + 0.007f);
				}
				else
				{
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("GE_ClearPaths"));
					GUI.Label(rect, content, this.mmButtonBold);
					y = y + (h + 0.007f);
					x = x + indent;
					w = w - indent;
					w = w / 3f;
					h = 0.03f;
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("GE_ClearPaths_Confirmed"), this.mainMenuIcons[2]);
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						// Only the category passed here is cleared. The None menu clears all three
						// garden categories together.
						gardenEditor.Clear(DatabaseObject.Category.OGROD_PODLOZE);
						this.confirmGardenPathsClear = false;
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					x = x + (w + 0.004f);
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("GE_Back"), this.mainMenuIcons[2]);
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						this.confirmGardenPathsClear = false;
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					y = y + (h + 0.007f);
				}
				x = 0.004f;
				w = 0.192f;
				h = 0.03f;
				this.mmButtonBold.alignment = TextAnchor.MiddleRight;
				rect = Gui.RectPC(x, 0.771f, w, h);
				content = new GUIContent(Texts.Get("Back"));
				if (GUI.Button(rect, content, this.mmButtonBold))
				{
					// Back from each garden list returns to the GardenEditors menu.
					this.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.GardenEditors);
				}
				this.mmButtonBold.alignment = TextAnchor.MiddleLeft;
				break;
			}
			case GuiBehaviour.MenuContent.Vegetation:
			{
				// Vegetation repeats the GardenPaths layout without the line step slider. It has
				// its own scroll, length and confirm fields.
				if (this.scrMConB.IsMouseOnGui())
				{
					gardenEditor.CursorOverUI = true;
				}
				rect = Gui.RectPC(x, y, w, h);
				GUI.Label(rect, Texts.Get("GE_PlantDesc"), this.mmButtonBold);
				y = y + (h + 0.007f);
				x = x + indent;
				w = w - indent;
				rect = Gui.RectPC(x, y, w, h);
				// SinglePlant and PlantLine are exclusive modes. Choosing one cancels the current
				// edit first, as in GardenPaths.
				if (gardenEditor.GetMode() != GardenEditor.Mode.SinglePlant)
				{
					content = new GUIContent(Texts.Get("GE_SinglePlant"), this.mainMenuIcons[13]);
					if (GUI.Button(rect, content, this.mmButton))
					{
						gardenEditor.OnCancel(true);
						gardenEditor.SetMode(GardenEditor.Mode.SinglePlant);
					}
				}
				else
				{
					content = new GUIContent(Texts.Get("GE_SinglePlant"), this.mainMenuIcons[12]);
					GUI.Label(rect, content, this.mmButtonActive);
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				if (gardenEditor.GetMode() != GardenEditor.Mode.PlantLine)
				{
					content = new GUIContent(Texts.Get("GE_PlantLine"), this.mainMenuIcons[13]);
					if (GUI.Button(rect, content, this.mmButton))
					{
						gardenEditor.OnCancel(true);
						gardenEditor.SetMode(GardenEditor.Mode.PlantLine);
					}
				}
				else
				{
					content = new GUIContent(Texts.Get("GE_PlantLine"), this.mainMenuIcons[12]);
					GUI.Label(rect, content, this.mmButtonActive);
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				// The plant grid uses vegetationMenuScroll and vegetationMenuLength, so its scroll
				// position is kept apart from the paths grid.
				this.vegetationMenuScroll = GUI.BeginScrollView(Gui.RectPC(x, y, w + 0.004f, 0.53f), this.vegetationMenuScroll, Gui.RectPC(0f, 0f, w + 0.004f, this.vegetationMenuLength));
				itemX = 0f;
				itemY = 0.0028f;
				itemW = 0.058f;
				itemH = 0.058f * (float)Screen.width / (float)Screen.height;
				for (int o = 0; o < gardenEditor.GetEntriesCount(); o++)
				{
					rect = Gui.RectPC(itemX, itemY, itemW, itemH);
					if (GUI.Button(rect, (!gardenEditor.IsThumbnailDownloaded(o) ? gardenEditor.GetLoadingTexture() : gardenEditor.GetThumbnail(o)), this.icButton))
					{
						gardenEditor.OnEntrySelected(o);
						this.scrMConB.UseFlatHit(false);
						if (FurnishingsController.Get != null)
						{
							FurnishingsController.Get.UseInput = false;
						}
					}
					if (gardenEditor.SelectedEntryNr == o)
					{
						DrawSimpleBorder(rect, this.mainBorderActive, 1f);
					}
					if ((o + 1) % 3 != 0)
					{
						itemX = itemX + (itemW + 0.0016f);
						if (o == gardenEditor.GetEntriesCount() - 1)
						{
							itemY = itemY + (itemH + 0.0028f);
						}
					}
					else
					{
						itemX = 0f;
						itemY = itemY + (itemH + 0.0028f);
					}
				}
				this.vegetationMenuLength = itemY;
				GUI.EndScrollView();
				if (this.vegetationMenuLength >= 0.53f)
				{
					y = y + 0.537f;
				}
				else
				{
					y = y + (this.vegetationMenuLength + 0.007f);
				}
				if (!this.confirmPlantsClear)
				{
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("GE_ClearPlants"), this.mainMenuIcons[2], Texts.Get("GE_ClearPlants_Tooltip"));
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						this.confirmPlantsClear = true;
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					y = y + (h + 0.007f);
				}
				else
				{
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("GE_ClearPlants"));
					GUI.Label(rect, content, this.mmButtonBold);
					y = y + (h + 0.007f);
					x = x + indent;
					w = w - indent;
					w = w / 3f;
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("GE_ClearPlants_Confirmed"), this.mainMenuIcons[2]);
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						// Clears only the plant category.
						gardenEditor.Clear(DatabaseObject.Category.OGROD_ROSLINY);
						this.confirmPlantsClear = false;
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					x = x + (w + 0.004f);
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("GE_Back"), this.mainMenuIcons[2]);
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						this.confirmPlantsClear = false;
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					y = y + (h + 0.007f);
				}
				x = 0.004f;
				w = 0.192f;
				h = 0.03f;
				this.mmButtonBold.alignment = TextAnchor.MiddleRight;
				rect = Gui.RectPC(x, 0.771f, w, h);
				content = new GUIContent(Texts.Get("Back"));
				if (GUI.Button(rect, content, this.mmButtonBold))
				{
					this.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.GardenEditors);
				}
				this.mmButtonBold.alignment = TextAnchor.MiddleLeft;
				break;
			}
			case GuiBehaviour.MenuContent.GardenFurnishings:
			{
				// Garden furnishings have no mode rows. The heading is followed directly by the
				// thumbnail grid.
				if (this.scrMConB.IsMouseOnGui())
				{
					gardenEditor.CursorOverUI = true;
				}
				rect = Gui.RectPC(x, y, w, h);
				GUI.Label(rect, Texts.Get("GE_ObjectDesc"), this.mmButtonBold);
				y = y + (h + 0.007f);
				x = x + indent;
				w = w - indent;
				// gardenFurnMenuScroll and gardenFurnMenuLength belong to this grid only.
				this.gardenFurnMenuScroll = GUI.BeginScrollView(Gui.RectPC(x, y, w + 0.004f, 0.53f), this.gardenFurnMenuScroll, Gui.RectPC(0f, 0f, w + 0.004f, this.gardenFurnMenuLength));
				itemX = 0f;
				itemY = 0.0028f;
				itemW = 0.058f;
				itemH = 0.058f * (float)Screen.width / (float)Screen.height;
				for (int p = 0; p < gardenEditor.GetEntriesCount(); p++)
				{
					rect = Gui.RectPC(itemX, itemY, itemW, itemH);
					if (GUI.Button(rect, (!gardenEditor.IsThumbnailDownloaded(p) ? gardenEditor.GetLoadingTexture() : gardenEditor.GetThumbnail(p)), this.icButton))
					{
						gardenEditor.OnEntrySelected(p);
						this.scrMConB.UseFlatHit(false);
						if (FurnishingsController.Get != null)
						{
							FurnishingsController.Get.UseInput = false;
						}
					}
					if (gardenEditor.SelectedEntryNr == p)
					{
						DrawSimpleBorder(rect, this.mainBorderActive, 1f);
					}
					if ((p + 1) % 3 != 0)
					{
						itemX = itemX + (itemW + 0.0016f);
						if (p == gardenEditor.GetEntriesCount() - 1)
						{
							itemY = itemY + (itemH + 0.0028f);
						}
					}
					else
					{
						itemX = 0f;
						itemY = itemY + (itemH + 0.0028f);
					}
				}
				this.gardenFurnMenuLength = itemY;
				GUI.EndScrollView();
				if (this.gardenFurnMenuLength >= 0.53f)
				{
					y = y + 0.537f;
				}
				else
				{
					y = y + (this.gardenFurnMenuLength + 0.007f);
				}
				if (!this.confirmGardenFurnishingsClear)
				{
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("GE_ClearFurnishings"), this.mainMenuIcons[2], Texts.Get("GE_ClearFurnishings_Tooltip"));
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						this.confirmGardenFurnishingsClear = true;
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					y = y + (h + 0.007f);
				}
				else
				{
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("GE_ClearFurnishings"));
					GUI.Label(rect, content, this.mmButtonBold);
					y = y + (h + 0.007f);
					x = x + indent;
					w = w - indent;
					w = w / 3f;
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("GE_ClearFurnishings_Confirmed"), this.mainMenuIcons[2]);
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						// Clears only the garden furnishing category.
						gardenEditor.Clear(DatabaseObject.Category.OGROD_MEBLE);
						this.confirmGardenFurnishingsClear = false;
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					x = x + (w + 0.004f);
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("GE_Back"), this.mainMenuIcons[2]);
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						this.confirmGardenFurnishingsClear = false;
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					y = y + (h + 0.007f);
				}
				x = 0.004f;
				w = 0.192f;
				h = 0.03f;
				this.mmButtonBold.alignment = TextAnchor.MiddleRight;
				rect = Gui.RectPC(x, 0.771f, w, h);
				content = new GUIContent(Texts.Get("Back"));
				if (GUI.Button(rect, content, this.mmButtonBold))
				{
					this.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.GardenEditors);
				}
				this.mmButtonBold.alignment = TextAnchor.MiddleLeft;
				break;
			}
			case GuiBehaviour.MenuContent.GardenSelection:
			{
				if (this.scrMConB.IsMouseOnGui())
				{
					gardenEditor.CursorOverUI = true;
				}
				rect = Gui.RectPC(x, y, w, h);
				// The heading switches to the plural text when more than one item is selected.
				if (gardenEditor.GetSelectionCount() > 1)
				{
					GUI.Label(rect, Texts.Get("GE_EditMany"), this.mmButtonBold);
				}
				else
				{
					GUI.Label(rect, Texts.Get("GE_EditOne"), this.mmButtonBold);
				}
				y = y + (h + 0.007f);
				x = x + indent;
				w = w - indent;
				// The width is replaced outright by the icon width, and the indent applied on the
				// line above is lost. Width and height are set back to full row values after the
				// two rotate icons.
				w = 0.025f;
				h = 0.025f * (float)Screen.width / (float)Screen.height;
				rect = Gui.RectPC(x, y, w, h);
				if (rect.Contains(Event.current.mousePosition))
				{
					GUI.color = this.pelsavikIconHoverColor;
				}
				else
				{
					GUI.color = this.pelsavikIconNormalColor;
				}
				// Each rotate icon is tinted for hover or normal through GUI.color and carries a
				// tooltip from the text table.
				content = new GUIContent(gardenEditor.m_Tex_RotateCW, Texts.Get("GE_RotateCW"));
				if (GUI.Button(rect, content, this.icButton))
				{
					// Each click rotates the selection by a fixed 15 degrees: positive for the
					// clockwise icon, negative for the counter-clockwise one.
					gardenEditor.OnRotateSelection(15f);
				}
				GUI.color = Color.white;
				DrawSimpleBorder(rect, this.mainBorder, 1f);
				x = x + (w + 0.004f);
				rect = Gui.RectPC(x, y, w, h);
				if (rect.Contains(Event.current.mousePosition))
				{
					GUI.color = this.pelsavikIconHoverColor;
				}
				else
				{
					GUI.color = this.pelsavikIconNormalColor;
				}
				content = new GUIContent(gardenEditor.m_Tex_RotateCCW, Texts.Get("GE_RotateCCW"));
				if (GUI.Button(rect, content, this.icButton))
				{
					gardenEditor.OnRotateSelection(-15f);
				}
				GUI.color = Color.white;
				DrawSimpleBorder(rect, this.mainBorder, 1f);
				// The cursor goes back to one indent, the full row width minus that indent, and
				// the standard row height.
				x = 0.004f + indent;
				y = y + (h + 0.007f);
				w = 0.192f - indent;
				h = 0.03f;
				rect = Gui.RectPC(x, y, w, h);
				// The label appends the selection count. For example, three selected items show
				// the delete text followed by (3).
				content = new GUIContent(string.Concat(Texts.Get("GE_DeleteSelected"), " (", gardenEditor.GetSelectionCount(), ")"), this.mainMenuIcons[2]);
				if (GUI.Button(rect, content, this.mmButton))
				{
					gardenEditor.OnDeleteSelected();
					// After deleting, the menu goes back to GardenEditors.
					this.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.GardenEditors);
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("GE_ReplaceSelected"), this.mainMenuIcons[2]);
				if (GUI.Button(rect, content, this.mmButton))
				{
					// Replace opens the GardenReplace grid. The selection is not changed here.
					this.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.GardenReplace);
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("GE_EditCancel"), this.mainMenuIcons[2]);
				if (GUI.Button(rect, content, this.mmButton))
				{
					// Cancel switches the menu content to None. The garden selection itself is not
					// touched in this method.
					this.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.None);
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.021f);
				x = x - indent;
				w = w + indent;
				// nText takes mmButton's size and then one point less on every pass, so the
				// decrement does not build up from pass to pass.
				this.nText.fontSize = this.mmButton.fontSize;
				this.nText.fontSize--;
				this.nText.wordWrap = true;
				textH = Gui.CalcContentHeightPC(new GUIContent(Texts.Get("GE_Hint")), w, this.nText);
				// The hint is anchored to the bottom of the panel at 0.815, raised by its own
				// height and a 0.007 gap. It is placed independently of the rows above it, and y
				// is not advanced past it.
				y = 0.815f - textH - 0.007f;
				rect = Gui.RectPC(x, y, w, textH);
				GUI.Label(rect, Texts.Get("GE_Hint"), this.nText);
				this.nText.wordWrap = false;
				break;
			}
			case GuiBehaviour.MenuContent.GardenReplace:
			{
				if (this.scrMConB.IsMouseOnGui())
				{
					gardenEditor.CursorOverUI = true;
				}
				rect = Gui.RectPC(x, y, w, h);
				GUI.Label(rect, Texts.Get("GE_Replace"), this.mmButtonBold);
				y = y + (h + 0.007f);
				x = x + indent;
				w = w - indent;
				// The replace grid box is 0.632 high, taller than the 0.53 boxes of the other
				// garden grids, and has its own scroll and length fields.
				this.gardenReplaceMenuScroll = GUI.BeginScrollView(Gui.RectPC(x, y, w + 0.004f, 0.632f), this.gardenReplaceMenuScroll, Gui.RectPC(0f, 0f, w + 0.004f, this.gardenReplaceMenuLength));
				itemX = 0f;
				itemY = 0.0028f;
				itemW = 0.058f;
				itemH = 0.058f * (float)Screen.width / (float)Screen.height;
				for (int q = 0; q < gardenEditor.GetEntriesCount(); q++)
				{
					rect = Gui.RectPC(itemX, itemY, itemW, itemH);
					if (GUI.Button(rect, (!gardenEditor.IsThumbnailDownloaded(q) ? gardenEditor.GetLoadingTexture() : gardenEditor.GetThumbnail(q)), this.icButton))
					{
						// Selecting here calls only OnEntrySelected. Unlike the other garden
						// grids, it does not call UseFlatHit(false) or turn off furnishings input.
						gardenEditor.OnEntrySelected(q);
					}
					if (gardenEditor.SelectedEntryNr == q)
					{
						DrawSimpleBorder(rect, this.mainBorderActive, 1f);
					}
					if ((q + 1) % 3 != 0)
					{
						itemX = itemX + (itemW + 0.0016f);
						if (q == gardenEditor.GetEntriesCount() - 1)
						{
							itemY = itemY + (itemH + 0.0028f);
						}
					}
					else
					{
						itemX = 0f;
						itemY = itemY + (itemH + 0.0028f);
					}
				}
				this.gardenReplaceMenuLength = itemY;
				GUI.EndScrollView();
				if (this.gardenReplaceMenuLength >= 0.632f)
				{
					// 0.632 + 0.007 = 0.639: the replace grid box height plus the usual row gap.
					y = y + 0.63900006f;
				}
				else
				{
					y = y + (this.gardenReplaceMenuLength + 0.007f);
				}
				x = 0.004f;
				w = 0.192f;
				h = 0.03f;
				this.mmButtonBold.alignment = TextAnchor.MiddleRight;
				rect = Gui.RectPC(x, 0.771f, w, h);
				content = new GUIContent(Texts.Get("Back"));
				if (GUI.Button(rect, content, this.mmButtonBold))
				{
					// Uses SetPelsavikMenuContent rather than ChangePelsavikMenuContent. The
					// editor is put into Idle first so leaving the replace list does not keep the
					// replacement selection active.
					gardenEditor.SetMode(GardenEditor.Mode.Idle);
					this.SetPelsavikMenuContent(GuiBehaviour.MenuContent.GardenSelection);
				}
				this.mmButtonBold.alignment = TextAnchor.MiddleLeft;
				break;
			}
			case GuiBehaviour.MenuContent.Network:
			{
				// Online.Get() is fetched each pass. All panels below read and write its flags
				// directly.
				Online online = Online.Get();
				// Only one online panel is drawn per pass, in this order of priority: error,
				// comment, overwrite dialog, delete confirmation, logged-in menus, logged-out
				// menus. A raised error hides everything else until it is closed.
				if (online.Error)
				{
					rect = Gui.RectPC(x, y, w, h);
					GUI.Label(rect, Texts.Get("Online_Error"), this.mmButtonBold);
					y = y + (h + 0.007f);
					this.mmButton.wordWrap = true;
					// The message is measured with wrapping. The Close button below reuses this
					// height h, so it is as tall as the message.
					h = this.mmButton.CalcHeight(new GUIContent(online.Message), w * (float)Screen.width);
					h = h / (float)Screen.height;
					GUI.Label(Gui.RectPC(x, y, w, h), online.Message, this.mmButton);
					y = y + (h + 0.007f);
					this.mmButton.wordWrap = false;
					x = x + indent;
					w = w - indent;
					if (GUI.Button(Gui.RectPC(x, y, w, h), new GUIContent(Texts.Get("Close"), this.mainMenuIcons[2]), this.mmButton))
					{
						// Clearing Error lets the next pass fall through to the next state in the
						// priority order.
						online.Error = false;
					}
					x = x - indent;
					w = w + indent;
				}
				else if (online.Comment)
				{
					rect = Gui.RectPC(x, y, w, h);
					GUI.Label(rect, Texts.Get("Warning"), this.mmButtonBold);
					y = y + (h + 0.007f);
					this.mmButton.wordWrap = true;
					h = this.mmButton.CalcHeight(new GUIContent(online.Message), w * (float)Screen.width);
					h = h / (float)Screen.height;
					GUI.Label(Gui.RectPC(x, y, w, h), online.Message, this.mmButton);
					y = y + (h + 0.007f);
					this.mmButton.wordWrap = false;
					x = x + indent;
					w = w - indent;
					if (GUI.Button(Gui.RectPC(x, y, w, h), new GUIContent(Texts.Get("Close"), this.mainMenuIcons[2]), this.mmButton))
					{
						online.Comment = false;
					}
					x = x - indent;
					w = w + indent;
				}
				else if (online.OverwriteDialog)
				{
					rect = Gui.RectPC(x, y, w, h);
					GUI.Label(rect, Texts.Get("Warning"), this.mmButtonBold);
					y = y + (h + 0.007f);
					// OverwriteWarning1, the project name and OverwriteWarning2 take one row each,
					// without wrapping.
					GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("OverwriteWarning1"), this.mmButton);
					y = y + (h + 0.007f);
					GUI.Label(Gui.RectPC(x, y, w, h), online.ProjectName, this.mmButton);
					y = y + (h + 0.007f);
					GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("OverwriteWarning2"), this.mmButtonBold);
					y = y + (h + 0.007f);
					x = x + indent;
					w = w - indent;
					// Yes and No split the indented width into thirds, as in the other
					// confirmation rows.
					w = w / 3f;
					content = new GUIContent(Texts.Get("Yes"), this.mainMenuIcons[2]);
					if (GUI.Button(Gui.RectPC(x, y, w, h), content, this.mmButton))
					{
						// Confirming the overwrite repeats the character check before saving with
						// overwrite set. The save and overwrite flags are cleared only when the
						// save was started.
						if (online.VerifyProjectName())
						{
							online.Save(true);
							online.SaveProject = false;
							online.OverwriteDialog = false;
						}
						else
						{
							online.OnError(Online.MessageType.BAD_CHARS_IN_PROJECT_NAME);
						}
					}
					x = x + (w + 0.004f);
					content = new GUIContent(Texts.Get("No"), this.mainMenuIcons[2]);
					if (GUI.Button(Gui.RectPC(x, y, w, h), content, this.mmButton))
					{
						// No clears only OverwriteDialog. SaveProject is still set, so the save
						// panel shows again on the next pass.
						online.OverwriteDialog = false;
					}
					y = y + (h + 0.007f);
				}
				else if (online.DeleteProject)
				{
					rect = Gui.RectPC(x, y, w, h);
					GUI.Label(rect, Texts.Get("Warning"), this.mmButtonBold);
					y = y + (h + 0.007f);
					GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("Online-DeleteWarning1"), this.mmButton);
					y = y + (h + 0.007f);
					GUI.Label(Gui.RectPC(x, y, w, h), online.ProjectName, this.mmButton);
					y = y + (h + 0.007f);
					GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("Online-DeleteWarning2"), this.mmButtonBold);
					y = y + (h + 0.007f);
					x = x + indent;
					w = w - indent;
					w = w / 3f;
					content = new GUIContent(Texts.Get("Yes"), this.mainMenuIcons[2]);
					if (GUI.Button(Gui.RectPC(x, y, w, h), content, this.mmButton))
					{
						// Yes calls Delete and, within this method, leaves DeleteProject and
						// ProjectName as they are, unlike No below.
						online.Delete();
					}
					x = x + (w + 0.004f);
					content = new GUIContent(Texts.Get("No"), this.mainMenuIcons[2]);
					if (GUI.Button(Gui.RectPC(x, y, w, h), content, this.mmButton))
					{
						// No closes the confirmation and empties ProjectName.
						online.DeleteProject = false;
						online.ProjectName = string.Empty;
					}
					y = y + (h + 0.007f);
				}
				else if (online.LoggedIn)
				{
					if (online.SaveProject)
					{
						GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("SaveProject_Desc"), this.mmButtonBold);
						// A 0.014 gap, twice the usual one, separates the title from the project
						// box.
						y = y + (h + 0.014f);
						x = x + indent;
						// The box is one indent in and a further 0.012 narrower on the right. It
						// is 0.384 high.
						w = w - (indent + 0.012f);
						h = 0.384f;
						rect = Gui.RectPC(x, y, w, h);
						DrawSimpleBorder(rect, this.mainBorder, 1f);
						// With no projects, a wrapped notice is drawn inside the box instead of a
						// list.
						if (online.ProjectsCount > 0)
						{
							OnlineProjectData project = null;
							// The inner list is inset 0.004 on each side inside the bordered box.
							x += 0.004f;
							w -= 0.008f;
							// The list content is 0.021 narrower than the view. Its height is the
							// saveProjectsMenuLength measured on the previous pass.
							this.projectsMenuScroll = GUI.BeginScrollView(Gui.RectPC(x, y, w, h), this.projectsMenuScroll, Gui.RectPC(0f, 0f, w - 0.021f, this.saveProjectsMenuLength));
							itemY = 0.007f;
							itemW = w;
							// The delete icon is square. Its width is 0.03 of the height converted
							// to a fraction of the width. At 1920x1080 that is 0.03 * 1080 / 1920
							// = 0.016875 of the width, i.e. 32.4 px, matching the 32.4 px row
							// height.
							temp = 0.03f * (float)Screen.height / (float)Screen.width;
							// Name buttons take the list width minus the square delete icon and
							// 0.008.
							itemW = itemW - (temp + 0.008f);
							for (int i = 0; i < online.ProjectsCount; i++)
							{
								project = online.GetProject(i);
								// The save list shows only projects owned by the logged-in user.
								// The scroll height below counts only those rows, so other users'
								// projects leave no gaps.
								if (project.GetUser() == online.Login)
								{
									rect = Gui.RectPC(0f, itemY, itemW, 0.03f);
									content = new GUIContent(project.GetName(), this.mainMenuIcons[2]);
									if (GUI.Button(rect, content, this.mmButton))
									{
										// Clicking a name copies it into ProjectName, which fills
										// the name field below the box.
										online.ProjectName = project.GetName();
									}
									rect = Gui.RectPC(itemW + 0.004f, itemY, temp, 0.03f);
									if (rect.Contains(Event.current.mousePosition))
									{
										GUI.color = this.pelsavikIconHoverColor;
									}
									else
									{
										GUI.color = this.pelsavikIconNormalColor;
									}
									// The delete icon is a RepeatButton, so it fires on every
									// event while held. It only sets the project name and the
									// delete flag, so repeating has the same effect as one click.
									if (GUI.RepeatButton(rect, this.mainMenuIcons[8], this.icButton))
									{
										online.ProjectName = project.GetName();
										online.DeleteProject = true;
									}
									GUI.color = Color.white;
									DrawSimpleBorder(rect, this.mainBorder, 1f);
									// Each drawn row advances by 0.037, the 0.03 row plus a 0.007
									// gap. Starting from 0.007, three rows give a length of 0.118.
									itemY += 0.037f;
								}
							}
							// Like the main menu, the list height measured here sizes the scroll
							// content on the next pass.
							this.saveProjectsMenuLength = itemY;
							GUI.EndScrollView();
						}
						else
						{
							this.mmButton.wordWrap = true;
							h = this.mmButton.CalcHeight(new GUIContent(Texts.Get("Err_NO_PROJECTS_SAVED")), (w - 0.008f) * (float)Screen.width);
							h = h / (float)Screen.height;
							GUI.Label(Gui.RectPC(x + 0.004f, y + 0.007f, w - 0.008f, h), Texts.Get("Err_NO_PROJECTS_SAVED"), this.mmButton);
							this.mmButton.wordWrap = false;
						}
						x = 0.004f + indent;
						// 0.391 is the 0.384 box plus 0.007, so the fields below start under the
						// box however many projects it holds.
						y += 0.391f;
						w = 0.192f - indent;
						h = 0.03f;
						// tField takes mmButton's size for the name field.
						this.tField.fontSize = this.mmButton.fontSize;
						GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("EnterProjectName"), this.mmButton);
						y = y + (h + 0.007f);
						rect = Gui.RectPC(x, y, w - 0.012f, h);
						// The text field reads and writes online.ProjectName directly, so typing
						// and clicks in the list edit the same value.
						online.ProjectName = GUI.TextField(rect, online.ProjectName, this.tField);
						DrawSimpleBorder(rect, this.mainBorder, 1f);
						y = y + (h + 0.007f);
						GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("ProjectType"), this.mmButton);
						y = y + (h + 0.007f);
						x = x + indent;
						w = w - indent;
						rect = Gui.RectPC(x, y, w, h);
						// Private, Public and PublicEditable act as a radio group. The current
						// mode is a label with icon 3, and the others are buttons with icon 4.
						if (online.ProjectMode != OnlineProjectData.Mode.Private)
						{
							content = new GUIContent(Texts.Get("ProjectPrivate"), this.mainMenuIcons[4]);
							if (GUI.Button(rect, content, this.mmButton))
							{
								online.ProjectMode = OnlineProjectData.Mode.Private;
							}
						}
						else
						{
							content = new GUIContent(Texts.Get("ProjectPrivate"), this.mainMenuIcons[3]);
							GUI.Label(rect, content, this.mmButtonActive);
						}
						y = y + (h + 0.007f);
						rect = Gui.RectPC(x, y, w, h);
						if (online.ProjectMode != OnlineProjectData.Mode.Public)
						{
							content = new GUIContent(Texts.Get("ProjectPublic"), this.mainMenuIcons[4]);
							if (GUI.Button(rect, content, this.mmButton))
							{
								online.ProjectMode = OnlineProjectData.Mode.Public;
							}
						}
						else
						{
							content = new GUIContent(Texts.Get("ProjectPublic"), this.mainMenuIcons[3]);
							GUI.Label(rect, content, this.mmButtonActive);
						}
						y = y + (h + 0.007f);
						rect = Gui.RectPC(x, y, w, h);
						if (online.ProjectMode != OnlineProjectData.Mode.PublicEditable)
						{
							content = new GUIContent(Texts.Get("ProjectPublicEditable"), this.mainMenuIcons[4]);
							if (GUI.Button(rect, content, this.mmButton))
							{
								online.ProjectMode = OnlineProjectData.Mode.PublicEditable;
							}
						}
						else
						{
							content = new GUIContent(Texts.Get("ProjectPublicEditable"), this.mainMenuIcons[3]);
							GUI.Label(rect, content, this.mmButtonActive);
						}
						y = y + (h + 0.007f);
						// Save Now returns to one indent from the panel edge, the level of the
						// name field.
						x = x - indent;
						w = w + indent;
						content = new GUIContent(Texts.Get("SaveNow"), this.mainMenuIcons[2]);
						if (GUI.Button(Gui.RectPC(x, y, w, h), content, this.mmButton))
						{
							// Save checks run in this order. An empty name is an error. A name not
							// yet listed must also pass the character check before saving without
							// overwrite. A name already listed opens the overwrite dialog instead
							// of saving.
							if (online.ProjectName.Length <= 0)
							{
								online.OnError(Online.MessageType.BAD_PROJECT_NAME);
							}
							else if (!online.IsProjectNameListed())
							{
								if (!online.VerifyProjectName())
								{
									online.OnError(Online.MessageType.BAD_CHARS_IN_PROJECT_NAME);
								}
								else
								{
									online.Save(false);
									online.SaveProject = false;
									online.OverwriteDialog = false;
								}
							}
							else
							{
								online.OverwriteDialog = true;
							}
						}
						y = y + (h + 0.007f);
						x = 0.004f;
						w = 0.192f;
						h = 0.03f;
						this.mmButtonBold.alignment = TextAnchor.MiddleRight;
						// Back sits at the fixed 0.771 and closes the save panel and any overwrite
						// dialog.
						rect = Gui.RectPC(x, 0.771f, w, h);
						content = new GUIContent(Texts.Get("Back"));
						if (GUI.Button(rect, content, this.mmButtonBold))
						{
							online.SaveProject = false;
							online.OverwriteDialog = false;
						}
						this.mmButtonBold.alignment = TextAnchor.MiddleLeft;
					}
					else if (online.LoadProject)
					{
						// The load panel has the same box geometry as the save panel, with only a
						// 0.007 gap after the title.
						GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("LoadProject_Desc"), this.mmButtonBold);
						y = y + (h + 0.007f);
						x = x + indent;
						w = w - (indent + 0.012f);
						h = 0.384f;
						rect = Gui.RectPC(x, y, w, h);
						DrawSimpleBorder(rect, this.mainBorder, 1f);
						if (online.ProjectsCount > 0)
						{
							OnlineProjectData project = null;
							x += 0.004f;
							w -= 0.008f;
							// The load list's content height assumes one 0.037 row per project
							// plus 0.014 padding. Rows are placed by their index i in the full
							// list, not by how many rows have been drawn.
							this.projectsMenuScroll = GUI.BeginScrollView(Gui.RectPC(x, y, w, h), this.projectsMenuScroll, Gui.RectPC(0f, 0f, w - 0.021f, 0.014f + 0.037f * (float)online.ProjectsCount));
							temp = 0.03f * (float)Screen.height / (float)Screen.width;
							// w is reduced in place for the icon, so the load buttons use w and
							// the delete icon sits at w + 0.004.
							w -= temp + 0.008f;
							for (int i = 0; i < online.ProjectsCount; i++)
							{
								project = online.GetProject(i);
								// With MyProjectsOnly set, only the user's own projects get a load
								// button. Otherwise every project is listed, and the delete icon
								// further down still appears only for projects the user owns.
								if (online.MyProjectsOnly && project.GetUser() == online.Login || !online.MyProjectsOnly)
								{
									rect = Gui.RectPC(0f, 0.007f + 0.037f * (float)i, w, 0.03f);
									content = new GUIContent(project.GetName(), this.mainMenuIcons[2]);
									if (GUI.Button(rect, content, this.mmButton))
									{
										// Loading applies the same project buffer in a fixed
										// order. Furnishings come first, or the flat editor when
										// no furnishings controller exists. Then come the garden,
										// then the flat configuration, and finally the view mode
										// for that project.
										online.LoadProject = false;
										// LoadProject has just been cleared, so the next pass
										// shows the logged-in menu. The chosen name is kept in
										// ProjectName.
										online.ProjectName = project.GetName();
										if (FurnishingsController.Get != null)
										{
											FurnishingsController.Get.LoadFromBuffer(project.GetProject());
										}
										else if (FlatEditor.GetInstance() != null)
										{
											FlatEditor.GetInstance().LoadFromBuffer(project.GetName(), project.GetProject(), true, FlatDB.GetFlat(MainControllerBehaviour.Get.GetActiveFlatTypeSetNr(), MainControllerBehaviour.Get.GetActiveFlatTypeNr()));
										}
										GardenEditor.GetInstance().LoadFromBuffer(project.GetProject());
										MainControllerBehaviour.Get.ApplyFlatConfiguration(project.GetProject());
										online.RefreshViewModeFor(project);
									}
									if (project.GetUser() == online.Login)
									{
										rect = Gui.RectPC(w + 0.004f, 0.007f + 0.037f * (float)i, temp, 0.03f);
										if (rect.Contains(Event.current.mousePosition))
										{
											GUI.color = this.pelsavikIconHoverColor;
										}
										else
										{
											GUI.color = this.pelsavikIconNormalColor;
										}
										if (GUI.RepeatButton(rect, this.mainMenuIcons[8], this.icButton))
										{
											online.ProjectName = project.GetName();
											online.DeleteProject = true;
										}
										GUI.color = Color.white;
										DrawSimpleBorder(rect, this.mainBorder, 1f);
									}
								}
							}
							GUI.EndScrollView();
						}
						else
						{
							this.mmButton.wordWrap = true;
							h = this.mmButton.CalcHeight(new GUIContent(Texts.Get("Err_NO_PROJECTS_SAVED")), (w - 0.008f) * (float)Screen.width);
							h = h / (float)Screen.height;
							GUI.Label(Gui.RectPC(x + 0.004f, y + 0.007f, w - 0.008f, h), Texts.Get("Err_NO_PROJECTS_SAVED"), this.mmButton);
							this.mmButton.wordWrap = false;
						}
						// Below the box come two radio rows that choose between own and all
						// projects.
						x = 0.004f + indent;
						y += 0.391f;
						w = 0.192f - indent;
						h = 0.03f;
						rect = Gui.RectPC(x, y, w, h);
						if (online.MyProjectsOnly)
						{
							content = new GUIContent(Texts.Get("MyProjects"), this.mainMenuIcons[3]);
							GUI.Label(rect, content, this.mmButtonActive);
						}
						else
						{
							content = new GUIContent(Texts.Get("MyProjects"), this.mainMenuIcons[4]);
							if (GUI.Button(rect, content, this.mmButton))
							{
								// Switching between own and all projects refetches the list rather
								// than filtering the one already loaded.
								online.MyProjectsOnly = true;
								online.StartGettingProjects();
							}
						}
						y = y + (h + 0.007f);
						rect = Gui.RectPC(x, y, w, h);
						if (online.MyProjectsOnly)
						{
							content = new GUIContent(Texts.Get("AllProjects"), this.mainMenuIcons[3]);
							if (GUI.Button(rect, content, this.mmButton))
							{
								online.MyProjectsOnly = false;
								online.StartGettingProjects();
							}
						}
						else
						{
							content = new GUIContent(Texts.Get("AllProjects"), this.mainMenuIcons[4]);
							GUI.Label(rect, content, this.mmButtonActive);
						}
						y = y + (h + 0.007f);
						x = 0.004f;
						w = 0.192f;
						h = 0.03f;
						this.mmButtonBold.alignment = TextAnchor.MiddleRight;
						rect = Gui.RectPC(x, 0.771f, w, h);
						content = new GUIContent(Texts.Get("Back"));
						if (GUI.Button(rect, content, this.mmButtonBold))
						{
							// Back closes the load panel only.
							online.LoadProject = false;
						}
						this.mmButtonBold.alignment = TextAnchor.MiddleLeft;
					}
					else
					{
						// Logged-in start menu: the login name, then save, load and log out.
						rect = Gui.RectPC(x, y, w, h);
						content = new GUIContent(Texts.Get("LoggedInAs"));
						GUI.Label(rect, content, this.mmButton);
						y = y + (h + 0.007f);
						rect = Gui.RectPC(x, y, w, h);
						content = new GUIContent(online.Login);
						GUI.Label(rect, content, this.mmButton);
						y = y + (h + 0.007f);
						rect = Gui.RectPC(x, y, w, h);
						content = new GUIContent(Texts.Get("SaveProject"), this.mainMenuIcons[2], Texts.Get("SaveProject_Tooltip"));
						if (GUI.Button(rect, content, this.mmButtonBold))
						{
							// Save and load panels are exclusive: opening one closes the other
							// first.
							if (online.LoadProject)
							{
								online.ShowLoadProjectList(false);
							}
							online.ShowSaveProjectDialog(true);
						}
						y = y + (h + 0.007f);
						rect = Gui.RectPC(x, y, w, h);
						content = new GUIContent(Texts.Get("LoadProject"), this.mainMenuIcons[2], Texts.Get("LoadProject_Tooltip"));
						if (GUI.Button(rect, content, this.mmButtonBold))
						{
							if (online.SaveProject)
							{
								online.ShowSaveProjectDialog(false);
							}
							online.ShowLoadProjectList(true);
						}
						y = y + (h + 0.007f);
						content = new GUIContent(Texts.Get("LogOut"), this.mainMenuIcons[2]);
						if (GUI.Button(Gui.RectPC(x, y, w, h), content, this.mmButtonBold))
						{
							// Logging out clears these three flags. Login, password and project
							// name fields are left as they are.
							online.LoggedIn = false;
							online.Registration = false;
							online.Error = false;
						}
						y = y + (h + 0.007f);
					}
				}
				else
				{
					// The text field style takes mmButton's size for all logged-out forms.
					this.tField.fontSize = this.mmButton.fontSize;
					// Logged-out states are checked in this order: registration, password reset,
					// login form, then the default menu.
					if (online.Registration)
					{
						GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("Online_NotLoggedIn"), this.mmButton);
						y = y + (h + 0.007f);
						GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("Registration"), this.mmButtonBold);
						y = y + (h + 0.007f);
						x = x + indent;
						w = w - indent;
						GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("EnterEmail"), this.mmButton);
						y = y + (h + 0.007f);
						rect = Gui.RectPC(x, y, w, h);
						// RegistrationLogin takes the e-mail entry. The password field below masks
						// its text with asterisks.
						online.RegistrationLogin = GUI.TextField(rect, online.RegistrationLogin, this.tField);
						DrawSimpleBorder(rect, this.mainBorder, 1f);
						y = y + (h + 0.007f);
						GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("EnterPassword"), this.mmButton);
						y = y + (h + 0.007f);
						rect = Gui.RectPC(x, y, w, h);
						online.RegistrationPassword = GUI.PasswordField(rect, online.RegistrationPassword, '*', this.tField);
						DrawSimpleBorder(rect, this.mainBorder, 1f);
						y = y + (h + 0.007f);
						x = x - indent;
						w = w + indent;
						rect = Gui.RectPC(x, y, w, h);
						content = new GUIContent(Texts.Get("Submit"), this.mainMenuIcons[2]);
						if (GUI.Button(rect, content, this.mmButtonBold))
						{
							// Sending runs as a coroutine on this MonoBehaviour, and the panel
							// keeps drawing while it runs.
							base.StartCoroutine(online.SendRegistrationDataToServer());
						}
						y = y + (h + 0.007f);
						rect = Gui.RectPC(x, y, w, h);
						content = new GUIContent(Texts.Get("Resigns"), this.mainMenuIcons[2]);
						if (GUI.Button(rect, content, this.mmButtonBold))
						{
							// Resigns only clears Registration. The entered values remain.
							online.Registration = false;
						}
						y = y + (h + 0.007f);
						this.mmButton.fontSize--;
						this.mmButton.wordWrap = true;
						// The info text is stacked upward from the panel bottom at 0.815 using its
						// wrapped height. It does not move y, so it does not count toward the
						// scroll height.
						itemY = 0.815f;
						itemH = this.mmButton.CalcHeight(new GUIContent(Texts.Get("RegisterInfo")), w * (float)Screen.width);
						itemH = itemH / (float)Screen.height;
						itemY = itemY - (itemH + 0.007f);
						rect = Gui.RectPC(x, itemY, w, itemH);
						GUI.Label(rect, Texts.Get("RegisterInfo"), this.mmButton);
						this.mmButton.fontSize++;
						this.mmButton.wordWrap = false;
					}
					else if (online.ResetPassword)
					{
						// confirmKey selects the second reset step, which is entered after a key
						// has been requested.
						if (this.confirmKey)
						{
							rect = Gui.RectPC(x, y, w, h);
							GUI.Label(rect, Texts.Get("Online-ResertPassword2"), this.mmButtonBold);
							y = y + (h + 0.007f);
							x = x + indent;
							w = w - indent;
							GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("Online-NewPassword"), this.mmButton);
							y = y + (h + 0.007f);
							rect = Gui.RectPC(x, y, w, h);
							online.Password = GUI.TextField(rect, online.Password, this.tField);
							DrawSimpleBorder(rect, this.mainBorder, 1f);
							y = y + (h + 0.007f);
							GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("Online-SecurityKey"), this.mmButton);
							y = y + (h + 0.007f);
							rect = Gui.RectPC(x, y, w, h);
							// securityKey is a field of this behaviour, so the typed key survives
							// between passes.
							this.securityKey = GUI.TextField(rect, this.securityKey, this.tField);
							DrawSimpleBorder(rect, this.mainBorder, 1f);
							y = y + (h + 0.007f);
							x = x - indent;
							w = w + indent;
							rect = Gui.RectPC(x, y, w, h);
							content = new GUIContent(Texts.Get("Online-ResertPassword"), this.mainMenuIcons[2]);
							// Because of the short-circuit, SetNewUserPassword is called only on
							// the click event. The key and reset state are cleared only when it
							// returns true.
							if (GUI.Button(rect, content, this.mmButtonBold) && online.SetNewUserPassword(this.securityKey))
							{
								this.confirmKey = false;
								this.securityKey = string.Empty;
								online.ResetPassword = false;
							}
							y = y + (h + 0.007f);
							rect = Gui.RectPC(x, y, w, h);
							content = new GUIContent(Texts.Get("Resigns"), this.mainMenuIcons[2]);
							if (GUI.Button(rect, content, this.mmButtonBold))
							{
								// Resigns clears the key and both flags, returning to the other
								// logged-out states.
								this.confirmKey = false;
								this.securityKey = string.Empty;
								online.ResetPassword = false;
							}
							y = y + (h + 0.007f);
							this.mmButton.fontSize--;
							this.mmButton.wordWrap = true;
							itemY = 0.815f;
							itemH = this.mmButton.CalcHeight(new GUIContent(Texts.Get("Online-ResertPassword-Hint2")), w * (float)Screen.width);
							itemH = itemH / (float)Screen.height;
							itemY = itemY - (itemH + 0.007f);
							rect = Gui.RectPC(x, itemY, w, itemH);
							GUI.Label(rect, Texts.Get("Online-ResertPassword-Hint2"), this.mmButton);
							this.mmButton.fontSize++;
							this.mmButton.wordWrap = false;
						}
						else
						{
							rect = Gui.RectPC(x, y, w, h);
							GUI.Label(rect, Texts.Get("Online-ResertPassword1"), this.mmButtonBold);
							y = y + (h + 0.007f);
							x = x + indent;
							w = w - indent;
							GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("Login"), this.mmButton);
							y = y + (h + 0.007f);
							rect = Gui.RectPC(x, y, w, h);
							// The reset step uses online.Login as its address field, the same
							// value the login form edits.
							online.Login = GUI.TextField(rect, online.Login, this.tField);
							DrawSimpleBorder(rect, this.mainBorder, 1f);
							y = y + (h + 0.007f);
							x = x - indent;
							w = w + indent;
							rect = Gui.RectPC(x, y, w, h);
							content = new GUIContent(Texts.Get("Online-SendKey"), this.mainMenuIcons[2]);
							if (GUI.Button(rect, content, this.mmButtonBold))
							{
								// A security key is requested only for a non-empty login
								// containing "@". Anything else raises the invalid login error and
								// stays on this step.
								if (online.Login != string.Empty && online.Login.IndexOf("@") >= 0)
								{
									online.SendSecurityKey();
									this.confirmKey = true;
								}
								else
								{
									online.OnError(Online.MessageType.ERR_INVALID_LOGIN);
								}
							}
							y = y + (h + 0.007f);
							rect = Gui.RectPC(x, y, w, h);
							content = new GUIContent(Texts.Get("Resigns"), this.mainMenuIcons[2]);
							if (GUI.Button(rect, content, this.mmButtonBold))
							{
								// Leaving step one clears only ResetPassword.
								online.ResetPassword = false;
							}
							y = y + (h + 0.007f);
							this.mmButton.fontSize--;
							this.mmButton.wordWrap = true;
							itemY = 0.815f;
							itemH = this.mmButton.CalcHeight(new GUIContent(Texts.Get("Online-ResertPassword-Hint1")), w * (float)Screen.width);
							itemH = itemH / (float)Screen.height;
							itemY = itemY - (itemH + 0.007f);
							rect = Gui.RectPC(x, itemY, w, itemH);
							GUI.Label(rect, Texts.Get("Online-ResertPassword-Hint1"), this.mmButton);
							this.mmButton.fontSize++;
							this.mmButton.wordWrap = false;
						}
					}
					else if (this.showLoginMenu)
					{
						GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("LogInNow"), this.mmButtonBold);
						y = y + (h + 0.007f);
						x = x + indent;
						w = w - indent;
						GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("Login"), this.mmButton);
						y = y + (h + 0.007f);
						rect = Gui.RectPC(x, y, w, h);
						online.Login = GUI.TextField(rect, online.Login, this.tField);
						DrawSimpleBorder(rect, this.mainBorder, 1f);
						y = y + (h + 0.007f);
						GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("Password"), this.mmButton);
						y = y + (h + 0.007f);
						rect = Gui.RectPC(x, y, w, h);
						online.Password = GUI.PasswordField(rect, online.Password, '*', this.tField);
						DrawSimpleBorder(rect, this.mainBorder, 1f);
						y = y + (h + 0.007f);
						x = x - indent;
						w = w + indent;
						rect = Gui.RectPC(x, y, w, h);
						// RememberMe is drawn as a toggle. On uses icon 3 and the active style,
						// off uses icon 4 and the bold style, and both invert the flag.
						if (online.RememberMe)
						{
							content = new GUIContent(Texts.Get("RememberMe"), this.mainMenuIcons[3]);
							if (GUI.Button(rect, content, this.mmButtonActive))
							{
								online.RememberMe = !online.RememberMe;
							}
						}
						else
						{
							content = new GUIContent(Texts.Get("RememberMe"), this.mainMenuIcons[4]);
							if (GUI.Button(rect, content, this.mmButtonBold))
							{
								online.RememberMe = !online.RememberMe;
							}
						}
						y = y + (h + 0.007f);
						rect = Gui.RectPC(x, y, w, h);
						content = new GUIContent(Texts.Get("ResetPassword"), this.mainMenuIcons[2]);
						if (GUI.Button(rect, content, this.mmButtonBold))
						{
							// ResetPassword is checked before showLoginMenu, so the reset form
							// replaces the login form from the next pass.
							online.ResetPassword = true;
						}
						y = y + (h + 0.007f);
						rect = Gui.RectPC(x, y, w, h);
						content = new GUIContent(Texts.Get("LoginNow"), this.mainMenuIcons[2]);
						if (GUI.Button(rect, content, this.mmButtonBold))
						{
							// The login request runs as a coroutine. LoggedIn is read on later
							// passes to switch panels.
							base.StartCoroutine(online.SendLoginDataToServer());
						}
						y = y + (h + 0.007f);
					}
					else
					{
						GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("Online_NotLoggedIn"), this.mmButton);
						y = y + (h + 0.007f);
						rect = Gui.RectPC(x, y, w, h);
						content = new GUIContent(Texts.Get("RegisterNow"), this.mainMenuIcons[2]);
						if (GUI.Button(rect, content, this.mmButtonBold))
						{
							// Registration is checked first among the logged-out states, so the
							// registration form shows from the next pass.
							online.Registration = true;
						}
						y = y + (h + 0.007f);
						rect = Gui.RectPC(x, y, w, h);
						content = new GUIContent(Texts.Get("LogInNow"), this.mainMenuIcons[2]);
						if (GUI.Button(rect, content, this.mmButtonBold))
						{
							// showLoginMenu is a field of this behaviour. This method never sets
							// it back to false.
							this.showLoginMenu = true;
						}
						y = y + (h + 0.007f);
						this.mmButton.fontSize--;
						this.mmButton.wordWrap = true;
						itemY = 0.815f;
						itemH = this.mmButton.CalcHeight(new GUIContent(Texts.Get("LoginInfo")), w * (float)Screen.width);
						itemH = itemH / (float)Screen.height;
						itemY = itemY - (itemH + 0.007f);
						rect = Gui.RectPC(x, itemY, w, itemH);
						GUI.Label(rect, Texts.Get("LoginInfo"), this.mmButton);
						this.mmButton.fontSize++;
						this.mmButton.wordWrap = false;
					}
				}
				break;
			}
			case GuiBehaviour.MenuContent.EditOptions:
			{
				// With an element name set, a wrapped bold heading shows EditOptions followed by
				// the name. It is sized to its measured height, and h is then set back to 0.03.
				if (this.elementFullName != string.Empty)
				{
					this.mmButtonBold.wordWrap = true;
					content = new GUIContent(string.Concat(Texts.Get("EditOptions"), this.elementFullName));
					h = this.mmButtonBold.CalcHeight(content, w * (float)Screen.width);
					h = h / (float)Screen.height;
					GUI.Label(Gui.RectPC(x, y, w, h), content, this.mmButtonBold);
					y = y + (h + 0.014f);
					this.mmButtonBold.wordWrap = false;
					h = 0.03f;
				}
				if (this.drawOptionsPanel01)
				{
					float row = 0f;
					float column = 0f;
					rect = Gui.RectPC(x, y, w, h);
					// Panel headers use icon 6 while collapsed and icon 5 while expanded. Clicking
					// flips showOptionsPanel01.
					if (!this.showOptionsPanel01)
					{
						content = new GUIContent(this.headerText01, this.mainMenuIcons[6]);
						style = this.mmButton;
					}
					else
					{
						content = new GUIContent(this.headerText01, this.mainMenuIcons[5]);
						style = this.mmButtonActive;
					}
					if (GUI.Button(rect, content, style))
					{
						this.showOptionsPanel01 = !this.showOptionsPanel01;
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					y = y + (h + 0.007f);
					if (this.showOptionsPanel01)
					{
						for (int t = 0; t < this.optionsSets01; t++)
						{
							// Sets flagged as unusable are skipped without adding height. Each
							// usable set starts at row 0, column 0.
							if (this.usableOptionsSets01[t])
							{
								int setLength = 0;
								row = 0f;
								column = 0f;
								// For option types other than colour and dye, setLength stays 0
								// and the set adds only its 0.007 gap.
								if (this.optionType01 == FlatDB.FlatOptionType.ColorOptions)
								{
									setLength = FlatDB.GetColorOptionsDbSetLength(t);
								}
								else if (this.optionType01 == FlatDB.FlatOptionType.DyeOptions)
								{
									setLength = FlatDB.GetDyeDbSetLength(t);
								}
								for (int u = 0; u < setLength; u++)
								{
									// Option icons are laid out in a grid of iconsInRow01 columns
									// starting at the panel's left edge, not at the indented x.
									rect = Gui.RectPC(0.004f + column * this.buttonW01, y + row * this.buttonH01, this.buttonW01, this.buttonH01);
									// An option counts as active only when both its set and option
									// numbers match. It is then drawn as a label with
									// mainBorderActive.
									if (this.activeOptionSetNr01 != t || this.activeOptionNr01 != u)
									{
										if (this.optionType01 == FlatDB.FlatOptionType.ColorOptions)
										{
											content = new GUIContent(FlatDB.GetColorOptionIcon(t, u));
											if (GUI.Button(rect, content, this.icButton))
											{
												this.scrMConB.ApplyColorOption(t, u);
												this.activeOptionSetNr01 = t;
												this.activeOptionNr01 = u;
												// Applying an option clears the colour scheme
												// highlight, since the house no longer matches a
												// preset scheme.
												this.activeColorScheme = -1;
											}
										}
										else if (this.optionType01 == FlatDB.FlatOptionType.DyeOptions && this.DrawColorButton(rect, t, u))
										{
											// DrawColorButton is reached only for dye options
											// because of the && above. Its true result counts as a
											// click and is applied like a colour option.
											this.scrMConB.ApplyDyeOption(t, u);
											this.activeOptionSetNr01 = t;
											this.activeOptionNr01 = u;
											this.activeColorScheme = -1;
										}
									}
									else
									{
										if (this.optionType01 == FlatDB.FlatOptionType.ColorOptions)
										{
											content = new GUIContent(FlatDB.GetColorOptionIcon(t, u));
											GUI.Label(rect, content, this.icButton);
										}
										else if (this.optionType01 == FlatDB.FlatOptionType.DyeOptions)
										{
											this.DrawColorLabel(rect, t, u);
										}
										DrawSimpleBorder(rect, this.mainBorderActive, 1f);
									}
									column++;
									// Columns wrap when column reaches iconsInRow01, and row then
									// counts the full rows drawn so far.
									if (column == this.iconsInRow01)
									{
										column = 0f;
										row++;
									}
								}
								// After a set, y moves past the rows used. A partial last row
								// counts as a full row, so 10 icons with 4 per row end at row 2,
								// column 2 and take 3 rows. An empty set adds only the 0.007 gap.
								if (column != 0f)
								{
									y = y + ((row + 1f) * this.buttonH01 + 0.007f);
								}
								else
								{
									y = y + (row * this.buttonH01 + 0.007f);
								}
							}
						}
					}
					// Each drawn panel ends with one more 0.007 gap.
					y = y + 0.007f;
				}
				if (this.drawOptionsPanel02)
				{
					float row = 0f;
					float column = 0f;
					rect = Gui.RectPC(x, y, w, h);
					if (!this.showOptionsPanel02)
					{
						content = new GUIContent(this.headerText02, this.mainMenuIcons[6]);
						style = this.mmButton;
					}
					else
					{
						content = new GUIContent(this.headerText02, this.mainMenuIcons[5]);
						style = this.mmButtonActive;
					}
					if (GUI.Button(rect, content, style))
					{
						this.showOptionsPanel02 = !this.showOptionsPanel02;
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					y = y + (h + 0.007f);
					if (this.showOptionsPanel02)
					{
						for (int v = 0; v < this.optionsSets02; v++)
						{
							if (this.usableOptionsSets02[v])
							{
								int dbSetLength = 0;
								column = row = 0f;
								// Panel 02 always holds dye options, so its set length and buttons
								// come from the dye table.
								dbSetLength = FlatDB.GetDyeDbSetLength(v);
								for (int u = 0; u < dbSetLength; u++)
								{
									// Panel 02 uses its own button size and icons per row, but the
									// same left edge at 0.004.
									rect = Gui.RectPC(0.004f + column * this.buttonW02, y + row * this.buttonH02, this.buttonW02, this.buttonH02);
									if (this.activeOptionSetNr02 != v || this.activeOptionNr02 != u)
									{
										if (this.DrawColorButton(rect, v, u))
										{
											this.scrMConB.ApplyDyeOption(v, u);
											this.activeOptionSetNr02 = v;
											this.activeOptionNr02 = u;
											this.activeColorScheme = -1;
										}
									}
									else
									{
										this.DrawColorLabel(rect, v, u);
										DrawSimpleBorder(rect, this.mainBorderActive, 1f);
									}
									column++;
									if (column == this.iconsInRow02)
									{
										column = 0f;
										row++;
									}
								}
								if (column != 0f)
								{
									y = y + ((row + 1f) * this.buttonH02 + 0.007f);
								}
								else
								{
									y = y + (row * this.buttonH02 + 0.007f);
								}
							}
						}
					}
					y = y + 0.007f;
				}
				if (this.isColorPickerAvailable)
				{
					// historyInRow is filled in from the option panel in use before the history is
					// drawn.
					int historyInRow = 0;
					rect = Gui.RectPC(x, y, w, h);
					// The picker header toggles showCustomColorPanel with the same icon pair as
					// the option panels.
					if (!this.showCustomColorPanel)
					{
						content = new GUIContent(Texts.Get("colorPicker"), this.mainMenuIcons[6]);
						style = this.mmButton;
					}
					else
					{
						content = new GUIContent(Texts.Get("colorPicker"), this.mainMenuIcons[5]);
						style = this.mmButtonActive;
					}
					if (GUI.Button(rect, content, style))
					{
						this.showCustomColorPanel = !this.showCustomColorPanel;
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					y = y + (h + 0.007f);
					if (this.showCustomColorPanel)
					{
						// An extra 0.007 gap comes before the picker.
						y = y + 0.007f;
						// The picker box is fixed at x 0.01, 0.11 wide and 0.1886 high. The last
						// argument is in pixels, 0.0083 of the screen width, for example about
						// 15.9 at 1920 px.
						rect = Gui.RectPC(0.01f, y, 0.11f, 0.1886f);
						// The picker receives the rect's pixel position and size. A true result is
						// treated as a new colour to apply.
						if (this.scrCP.DrawColorPicker(new Vector2(rect.x, rect.y), new Vector2(rect.width, rect.height), 0.0083f * (float)Screen.width))
						{
							this.scrMConB.ApplyDyeCustomColor(this.scrCP.GetResultColor());
							// A custom colour clears the preset selection of the panel being used:
							// panel 02 when it is drawn, otherwise panel 01. No preset stays
							// highlighted next to a custom colour.
							if (!this.drawOptionsPanel02)
							{
								this.activeOptionSetNr01 = -1;
								this.activeOptionNr01 = -1;
							}
							else
							{
								this.activeOptionSetNr02 = -1;
								this.activeOptionNr02 = -1;
							}
							this.activeColorScheme = -1;
						}
						// The picker gets the active border whenever no preset of the panel in use
						// is selected, i.e. a custom colour is current.
						if (this.drawOptionsPanel02 && this.activeOptionSetNr02 < 0 && this.activeOptionNr02 < 0 || !this.drawOptionsPanel02 && this.activeOptionSetNr01 < 0 && this.activeOptionNr01 < 0)
						{
							// The active border starts 0.008 above the picker and is 0.2106 high,
							// so it frames the 0.1886 box.
							rect = Gui.RectPC(0.004f, y - 0.008f, 0.142f, 0.2106f);
							DrawSimpleBorder(rect, this.mainBorderActive, 1f);
						}
						// 0.22 reserves the picker's 0.1886 height plus its border margin before
						// the save button.
						y = y + 0.22f;
						rect = Gui.RectPC(x, y, w, h);
						// ColorPicker-Save calls SaveColor on the picker. It does not apply a
						// colour itself.
						if (GUI.Button(rect, new GUIContent(Texts.Get("ColorPicker-Save")), this.mmButton))
						{
							this.scrCP.SaveColor();
						}
						y = y + (h + 0.007f);
						if (!this.drawOptionsPanel02)
						{
							// The history starts at the left edge and uses one option icon as its
							// item size.
							rect = Gui.RectPC(0.004f, y, this.buttonW01, this.buttonH01);
							// The colour history uses the same icon size and icons per row as the
							// option panel in use, rounded to a whole count.
							historyInRow = Mathf.RoundToInt(this.iconsInRow01);
						}
						else
						{
							rect = Gui.RectPC(0.004f, y, this.buttonW02, this.buttonH02);
							historyInRow = Mathf.RoundToInt(this.iconsInRow02);
						}
						// Choosing a history colour has the same effects as a picker change: the
						// colour is applied and the preset and scheme highlights are cleared.
						if (this.scrCP.DrawColorHistory(new Vector2(rect.x, rect.y), new Vector2(rect.width, rect.height), historyInRow, this.icButton))
						{
							this.scrMConB.ApplyDyeCustomColor(this.scrCP.GetResultColor());
							if (!this.drawOptionsPanel02)
							{
								this.activeOptionSetNr01 = -1;
								this.activeOptionNr01 = -1;
							}
							else
							{
								this.activeOptionSetNr02 = -1;
								this.activeOptionNr02 = -1;
							}
							this.activeColorScheme = -1;
						}
						// The history rect height is in pixels here, so it is divided by
						// Screen.height before being added to y.
						y = y + (rect.height / (float)Screen.height + 0.007f);
					}
					y = y + 0.007f;
				}
				break;
			}
			case GuiBehaviour.MenuContent.HomeFurnishings:
			case GuiBehaviour.MenuContent.HomeSelection:
			{
				rect = Gui.RectPC(x, y, w, h);
				// These two contents draw only a fixed caption.
				GUI.Label(rect, "OLD MENU FOR FLAT EDITOR", this.mmButtonBold);
				break;
			}
			case GuiBehaviour.MenuContent.ElevationBackground:
			{
				// Without a visible background only the Load button shows. Once a background is
				// visible, scale and position controls, a reload button and a clear confirmation
				// follow.
				GraphicBackground background = GraphicBackground.Get;
				if (!background.IsBackgroundVisible())
				{
					rect = Gui.RectPC(x, y, w, h);
					if (GUI.Button(rect, new GUIContent(Texts.Get("ElevationBackground_Load"), this.mainMenuIcons[2], Texts.Get("ElevationBackground_Load_Info")), this.mmButtonBold))
					{
						background.UploadBackground();
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					y = y + (h + 0.007f);
				}
				else
				{
					rect = Gui.RectPC(x, y, w, h);
					GUI.Label(rect, Texts.Get("ElevationBackground_Scale2"), this.mmButton);
					x = x + indent;
					y = y + (h + 0.007f);
					// Background icons use icButton, while the blueprint icons use bcButton.
					rect = Gui.RectPC(x, y, 0.025f, 0.025f * (float)Screen.width / (float)Screen.height);
					if (rect.Contains(Event.current.mousePosition))
					{
						GUI.color = this.pelsavikIconHoverColor;
					}
					else
					{
						GUI.color = this.pelsavikIconNormalColor;
					}
					if (GUI.RepeatButton(rect, background.scaleUp, this.icButton))
					{
						background.ChangeBackgroundScale(1);
					}
					GUI.color = Color.white;
					DrawSimpleBorder(rect, this.mainBorder, 1f);
					x = x + 0.029f;
					rect = Gui.RectPC(x, y, 0.025f, 0.025f * (float)Screen.width / (float)Screen.height);
					if (rect.Contains(Event.current.mousePosition))
					{
						GUI.color = this.pelsavikIconHoverColor;
					}
					else
					{
						GUI.color = this.pelsavikIconNormalColor;
					}
					if (GUI.RepeatButton(rect, background.scaleDown, this.icButton))
					{
						background.ChangeBackgroundScale(-1);
					}
					GUI.color = Color.white;
					DrawSimpleBorder(rect, this.mainBorder, 1f);
					x = 0.004f;
					y = y + (0.025f * (float)Screen.width / (float)Screen.height + 0.007f);
					rect = Gui.RectPC(x, y, w, h);
					GUI.Label(rect, Texts.Get("ElevationBackground_Position"), this.mmButton);
					// With indent 0.008 the up arrow sits at 0.004 + 0.037 = 0.041, above the down
					// arrow. The left arrow is at 0.012 and the right arrow at 0.070.
					x = x + (indent + 0.029f);
					y = y + (h + 0.007f);
					rect = Gui.RectPC(x, y, 0.025f, 0.025f * (float)Screen.width / (float)Screen.height);
					if (rect.Contains(Event.current.mousePosition))
					{
						GUI.color = this.pelsavikIconHoverColor;
					}
					else
					{
						GUI.color = this.pelsavikIconNormalColor;
					}
					if (GUI.RepeatButton(rect, background.moveUp, this.icButton))
					{
						// Moves pass -Vector2.up for up and Vector2.up for down, the same pairing
						// as the blueprint arrows.
						background.ChangeBackgroundPosition(-Vector2.up);
					}
					GUI.color = Color.white;
					DrawSimpleBorder(rect, this.mainBorder, 1f);
					x = 0.004f + indent;
					y = y + (0.025f * (float)Screen.width / (float)Screen.height + 0.007f);
					temp = 0.025f * (float)Screen.width / (float)Screen.height;
					rect = Gui.RectPC(x, y - temp / 2f, 0.025f, temp);
					if (rect.Contains(Event.current.mousePosition))
					{
						GUI.color = this.pelsavikIconHoverColor;
					}
					else
					{
						GUI.color = this.pelsavikIconNormalColor;
					}
					if (GUI.RepeatButton(rect, background.moveLeft, this.icButton))
					{
						background.ChangeBackgroundPosition(-Vector2.right);
					}
					GUI.color = Color.white;
					DrawSimpleBorder(rect, this.mainBorder, 1f);
					x = x + 0.029f;
					rect = Gui.RectPC(x, y, 0.025f, 0.025f * (float)Screen.width / (float)Screen.height);
					if (rect.Contains(Event.current.mousePosition))
					{
						GUI.color = this.pelsavikIconHoverColor;
					}
					else
					{
						GUI.color = this.pelsavikIconNormalColor;
					}
					if (GUI.RepeatButton(rect, background.moveDown, this.icButton))
					{
						background.ChangeBackgroundPosition(Vector2.up);
					}
					GUI.color = Color.white;
					DrawSimpleBorder(rect, this.mainBorder, 1f);
					x = x + 0.029f;
					temp = 0.025f * (float)Screen.width / (float)Screen.height;
					rect = Gui.RectPC(x, y - temp / 2f, 0.025f, temp);
					if (rect.Contains(Event.current.mousePosition))
					{
						GUI.color = this.pelsavikIconHoverColor;
					}
					else
					{
						GUI.color = this.pelsavikIconNormalColor;
					}
					if (GUI.RepeatButton(rect, background.moveRight, this.icButton))
					{
						background.ChangeBackgroundPosition(Vector2.right);
					}
					GUI.color = Color.white;
					DrawSimpleBorder(rect, this.mainBorder, 1f);
					x = 0.004f;
					y = y + (0.025f * (float)Screen.width / (float)Screen.height + 0.007f);
					rect = Gui.RectPC(x, y, w, h);
					// LoadAgain reuses UploadBackground with the same tooltip as Load.
					if (GUI.Button(rect, new GUIContent(Texts.Get("ElevationBackground_LoadAgain"), this.mainMenuIcons[2], Texts.Get("ElevationBackground_Load_Info")), this.mmButtonBold))
					{
						background.UploadBackground();
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					y = y + (h + 0.007f);
					// Clearing uses confirmBackgroundClear with the area gizmo's yes and no texts.
					if (!this.confirmBackgroundClear)
					{
						rect = Gui.RectPC(x, y, w, h);
						if (GUI.Button(rect, new GUIContent(Texts.Get("ElevationBackground_Clear"), this.mainMenuIcons[2]), this.mmButtonBold))
						{
							this.confirmBackgroundClear = true;
						}
						if (rect.Contains(Event.current.mousePosition))
						{
							DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
						}
						y = y + (h + 0.007f);
					}
					else
					{
						rect = Gui.RectPC(x, y, w, h);
						content = new GUIContent(Texts.Get("ElevationBackground_Clear"));
						GUI.Label(rect, content, this.mmButtonBold);
						y = y + (h + 0.007f);
						x = x + indent;
						w = w - indent;
						w = w / 3f;
						h = 0.03f;
						rect = Gui.RectPC(x, y, w, h);
						content = new GUIContent(Texts.Get("areaGizmo_reset_yes"), this.mainMenuIcons[2]);
						if (GUI.Button(rect, content, this.mmButtonBold))
						{
							background.ResetBackground();
							this.confirmBackgroundClear = false;
						}
						if (rect.Contains(Event.current.mousePosition))
						{
							DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
						}
						x = x + (w + 0.004f);
						rect = Gui.RectPC(x, y, w, h);
						content = new GUIContent(Texts.Get("areaGizmo_reset_no"), this.mainMenuIcons[2]);
						if (GUI.Button(rect, content, this.mmButtonBold))
						{
							this.confirmBackgroundClear = false;
						}
						if (rect.Contains(Event.current.mousePosition))
						{
							DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
						}
						y = y + (h + 0.007f);
					}
				}
				break;
			}
			case GuiBehaviour.MenuContent.HomeFurnishings2:
			{
				rect = Gui.RectPC(x, y, w, h);
				GUI.Label(rect, Texts.Get("Furnishing-Desc"), this.mmButtonBold);
				y = y + (h + 0.007f);
				// The category list scrolls in a 0.622 high box. furnishingsMenuScroll and
				// furnishingsMenuLength are kept for this list.
				this.furnishingsMenuScroll = GUI.BeginScrollView(Gui.RectPC(x, y, w + 0.004f, 0.622f), this.furnishingsMenuScroll, Gui.RectPC(0f, 0f, w + 0.004f, this.furnishingsMenuLength));
				// Category headers start one indent in, at the full row width and height.
				itemX = indent;
				itemY = 0.0028f;
				itemW = w;
				itemH = h;
				// selectedCategoryHF holds the one expanded category, or -1 when none is. Clicking
				// the expanded header sets it back to -1.
				if (furnishings.useCustomCategories)
				{
					string label = string.Empty;
					int entriesCount = 0;
					for (int category = 0; category < furnishings.GetCategoriesCount(); category++)
					{
						rect = Gui.RectPC(itemX, itemY, itemW, itemH);
						entriesCount = furnishings.GetEntriesCount(category);
						// The header text is the custom category caption plus the count. For
						// example, category 2 with 7 entries shows its Furnishing-CustomCategory_2
						// text followed by (7).
						label = string.Concat(Texts.Get(string.Concat("Furnishing-CustomCategory_", category)), " (", entriesCount, ")");
						if (this.selectedCategoryHF != category)
						{
							if (GUI.Button(rect, label, this.mmButton))
							{
								this.selectedCategoryHF = category;
							}
						}
						else if (GUI.Button(rect, label, this.mmButtonActive))
						{
							this.selectedCategoryHF = -1;
						}
						itemY = itemY + (itemH + 0.007f);
						// Collapsed categories skip the grid. Only the expanded category lists its
						// thumbnails.
						if (category != this.selectedCategoryHF)
						{
							continue;
						}
						// The thumbnail grid starts at the left edge, not at the header indent.
						// Item sizes are switched to square thumbnails and restored to header
						// sizes after the grid.
						itemX = 0f;
						// Three 0.06 thumbnails with two 0.0016 gaps take 0.1832 of the width.
						itemW = 0.06f;
						itemH = 0.06f * (float)Screen.width / (float)Screen.height;
						for (int entry = 0; entry < entriesCount; entry++)
						{
							rect = Gui.RectPC(itemX, itemY, itemW, itemH);
							// Entries whose thumbnail is still downloading show a loading icon and
							// cannot be clicked.
							if (!furnishings.IsThumbnailDownloaded(category, entry))
							{
								this.DrawLoadingIcon(rect);
							}
							else if (furnishings.SelectedCategoryNr != category || furnishings.SelectedEntryNr != entry)
							{
								// An unselected thumbnail selects its entry. The selected one is
								// handled in the branch below.
								if (GUI.Button(rect, furnishings.GetThumbnail(category, entry), this.icButton))
								{
									furnishings.OnEntrySelected(category, entry);
								}
							}
							else
							{
								// Clicking the selected entry again cancels the selection instead
								// of selecting it again.
								if (GUI.Button(rect, furnishings.GetThumbnail(category, entry), this.icButton))
								{
									furnishings.OnCancel(false);
								}
								DrawSimpleBorder(rect, this.mainBorderActive, 1f);
							}
							if ((entry + 1) % 3 != 0)
							{
								itemX = itemX + (itemW + 0.0016f);
								if (entry == entriesCount - 1)
								{
									itemY = itemY + (itemH + 0.0028f);
								}
							}
							else
							{
								itemX = 0f;
								itemY = itemY + (itemH + 0.0028f);
							}
						}
						// Header sizes are set back for the next category: 0.2 wide and 0.03 high.
						itemX = indent;
						itemW = 0.2f;
						itemH = 0.03f;
					}
				}
				else
				{
					// Without custom categories, headers use the controller's category names and
					// the expand icons 6 and 5.
					for (int category = 0; category < furnishings.GetCategoriesCount(); category++)
					{
						rect = Gui.RectPC(itemX, itemY, itemW, itemH);
						if (this.selectedCategoryHF != category)
						{
							content = new GUIContent(string.Concat(new object[] { furnishings.GetCategoryName(category), " (", furnishings.GetEntriesCount(category), ")" }), this.mainMenuIcons[6]);
							style = this.mmButton;
							if (GUI.Button(rect, content, style))
							{
								this.selectedCategoryHF = category;
							}
						}
						else
						{
							content = new GUIContent(string.Concat(new object[] { furnishings.GetCategoryName(category), " (", furnishings.GetEntriesCount(category), ")" }), this.mainMenuIcons[5]);
							style = this.mmButtonActive;
							if (GUI.Button(rect, content, style))
							{
								this.selectedCategoryHF = -1;
							}
						}
						itemY = itemY + (itemH + 0.007f);
						if (category != this.selectedCategoryHF)
						{
							continue;
						}
						itemX = 0f;
						itemW = 0.06f;
						itemH = 0.06f * (float)Screen.width / (float)Screen.height;
						for (int entry = 0; entry < furnishings.GetEntriesCount(category); entry++)
						{
							rect = Gui.RectPC(itemX, itemY, itemW, itemH);
							if (!furnishings.IsThumbnailDownloaded(category, entry))
							{
								this.DrawLoadingIcon(rect);
							}
							else if (furnishings.SelectedCategoryNr != category || furnishings.SelectedEntryNr != entry)
							{
								if (GUI.Button(rect, furnishings.GetThumbnail(category, entry), this.icButton))
								{
									furnishings.OnEntrySelected(category, entry);
								}
							}
							else
							{
								if (GUI.Button(rect, furnishings.GetThumbnail(category, entry), this.icButton))
								{
									furnishings.OnCancel(false);
								}
								DrawSimpleBorder(rect, this.mainBorderActive, 1f);
							}
							if ((entry + 1) % 3 != 0)
							{
								itemX = itemX + (itemW + 0.0016f);
								if (entry == furnishings.GetEntriesCount(category) - 1)
								{
									itemY = itemY + (itemH + 0.0028f);
								}
							}
							else
							{
								itemX = 0f;
								itemY = itemY + (itemH + 0.0028f);
							}
						}
						itemX = indent;
						itemW = 0.2f;
						itemH = 0.03f;
					}
				}
				// The measured list height sizes the scroll content on the next pass.
				this.furnishingsMenuLength = itemY;
				GUI.EndScrollView();
				// 0.622 + 0.014 = 0.636: the furnishings box height plus the gap used after this
				// list.
				if (this.furnishingsMenuLength >= 0.622f)
				{
					y = y + 0.636f;
				}
				else
				{
					y = y + (this.furnishingsMenuLength + 0.014f);
				}
				if (!this.confirmFurnishingsClear)
				{
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("Furnishing-Clear"), this.mainMenuIcons[2], Texts.Get("Furnishing-ClearTooltip"));
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						this.confirmFurnishingsClear = true;
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					y = y + (h + 0.007f);
				}
				else
				{
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("Furnishing-Clear"));
					GUI.Label(rect, content, this.mmButtonBold);
					y = y + (h + 0.007f);
					// The confirm step adds a wrapped warning between the caption and the buttons.
					this.mmButton.wordWrap = true;
					h = this.mmButton.CalcHeight(new GUIContent(Texts.Get("Furnishing-ClearWarning")), w * (float)Screen.width);
					h = h / (float)Screen.height;
					GUI.Label(Gui.RectPC(x, y, w, h), Texts.Get("Furnishing-ClearWarning"), this.mmButton);
					y = y + (h + 0.007f);
					this.mmButton.wordWrap = false;
					x = x + indent;
					w = w - indent;
					w = w / 3f;
					h = 0.03f;
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("Furnishing-ClearConfirmed"), this.mainMenuIcons[2]);
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						// Confirm clears every furnishing. Furnishing-ClearBack only closes the
						// confirmation.
						furnishings.ClearAllFurnishings();
						this.confirmFurnishingsClear = false;
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
					x = x + (w + 0.004f);
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("Furnishing-ClearBack"), this.mainMenuIcons[2]);
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						this.confirmFurnishingsClear = false;
					}
					if (rect.Contains(Event.current.mousePosition))
					{
						DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
					}
				}
				break;
			}
			case GuiBehaviour.MenuContent.HomeSelection2:
			{
				rect = Gui.RectPC(x, y, w, h);
				// A count of 0 or 1 shows the single item heading.
				if (furnishings.GetSelectionCount() <= 1)
				{
					GUI.Label(rect, Texts.Get("FC_EditOne"), this.mmButtonBold);
				}
				else
				{
					GUI.Label(rect, Texts.Get("FC_EditMany"), this.mmButtonBold);
				}
				y = y + (h + 0.007f);
				x = x + indent;
				w = w - indent;
				// As in GardenSelection, w and h become one square icon 0.025 wide.
				w = 0.025f;
				h = 0.025f * (float)Screen.width / (float)Screen.height;
				rect = Gui.RectPC(x, y, w, h);
				if (rect.Contains(Event.current.mousePosition))
				{
					GUI.color = this.pelsavikIconHoverColor;
				}
				else
				{
					GUI.color = this.pelsavikIconNormalColor;
				}
				// The rotate icons come from the garden editor, while the rotation itself is
				// applied to the furnishings selection in 15 degree steps.
				content = new GUIContent(gardenEditor.m_Tex_RotateCW, Texts.Get("FC_RotateCW"));
				if (GUI.Button(rect, content, this.icButton))
				{
					furnishings.OnRotateSelection(15f);
				}
				GUI.color = Color.white;
				DrawSimpleBorder(rect, this.mainBorder, 1f);
				x = x + (w + 0.004f);
				rect = Gui.RectPC(x, y, w, h);
				if (rect.Contains(Event.current.mousePosition))
				{
					GUI.color = this.pelsavikIconHoverColor;
				}
				else
				{
					GUI.color = this.pelsavikIconNormalColor;
				}
				content = new GUIContent(gardenEditor.m_Tex_RotateCCW, Texts.Get("FC_RotateCCW"));
				if (GUI.Button(rect, content, this.icButton))
				{
					furnishings.OnRotateSelection(-15f);
				}
				GUI.color = Color.white;
				DrawSimpleBorder(rect, this.mainBorder, 1f);
				// The cursor returns to the full row width minus one indent.
				x = 0.004f;
				y = y + (h + 0.007f);
				w = 0.192f;
				h = 0.03f;
				x = x + indent;
				w = w - indent;
				// The variant row appears only when the selection offers material variants.
				if (furnishings.AreMaterialVariantsAvailable())
				{
					rect = Gui.RectPC(x, y, w, h);
					GUI.Label(rect, Texts.Get("Furnishing-MaterialVariants"), this.mmButtonBold);
					y = y + (h + 0.007f);
					w = 0.025f;
					h = 0.025f * (float)Screen.width / (float)Screen.height;
					// Swatches are laid out left to right in one row, each 0.025 wide with a 0.004
					// gap.
					for (int variant = 0; variant < furnishings.MaterialVariantsCount(); variant++)
					{
						rect = Gui.RectPC(x, y, w, h);
						this.texTemp = furnishings.GetMaterialVariantIcon(variant);
						// The variant icon is used when one exists. Otherwise the variant colour
						// is drawn as a swatch. The empty button drawn on top receives the click
						// in both cases.
						if (this.texTemp != null)
						{
							GUI.DrawTexture(rect, furnishings.GetMaterialVariantIcon(variant), ScaleMode.StretchToFill, false);
						}
						else
						{
							GUI.color = furnishings.GetMaterialVariantColor(variant);
							// Tinting the white texture with GUI.color paints a solid swatch in
							// the variant colour. The colour is reset right after.
							GUI.DrawTexture(rect, Texture2D.whiteTexture, ScaleMode.StretchToFill, false);
							GUI.color = Color.white;
						}
						// The empty button in icButton lies over the icon or swatch and takes the
						// click.
						if (GUI.Button(rect, string.Empty, this.icButton))
						{
							furnishings.ApplyMaterialVariant(variant);
						}
						DrawSimpleBorder(rect, this.mainBorder, 1f);
						x = x + (w + 0.004f);
					}
					x = 0.004f;
					y = y + (h + 0.007f);
					w = 0.192f;
					h = 0.03f;
					x = x + indent;
					w = w - indent;
				}
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(string.Concat(Texts.Get("FC_DeleteSelected"), " (", furnishings.GetSelectionCount(), ")"), this.mainMenuIcons[2]);
				if (GUI.Button(rect, content, this.mmButton))
				{
					furnishings.OnDeleteSelected();
					// After deleting, the menu returns to the furnishing list.
					this.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.HomeFurnishings2);
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("FC_ReplaceSelected"), this.mainMenuIcons[2]);
				if (GUI.Button(rect, content, this.mmButton))
				{
					this.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.HomeReplace);
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("FC_Cancel"), this.mainMenuIcons[2]);
				if (GUI.Button(rect, content, this.mmButton))
				{
					// Cancel also returns to the furnishing list.
					this.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.HomeFurnishings2);
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				x = x - indent;
				w = w + indent;
				this.nText.fontSize = this.mmButton.fontSize;
				this.nText.fontSize--;
				this.nText.wordWrap = true;
				textH = Gui.CalcContentHeightPC(new GUIContent(Texts.Get("GE_Hint")), w, this.nText);
				// The hint uses the same GE_Hint text and bottom anchoring as GardenSelection,
				// without moving y.
				rect = Gui.RectPC(x, 0.815f - textH - 0.007f, w, textH);
				GUI.Label(rect, Texts.Get("GE_Hint"), this.nText);
				this.nText.wordWrap = false;
				break;
			}
			case GuiBehaviour.MenuContent.HomeReplace:
			{
				rect = Gui.RectPC(x, y, w, h);
				GUI.Label(rect, Texts.Get("FC_Replace"), this.mmButtonBold);
				y = y + (h + 0.007f);
				// The replace list shows only the category of the current selection.
				int selectedCategoryNr = furnishings.SelectedCategoryNr;
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(string.Concat(Texts.Get(string.Concat("Furnishing-CustomCategory_", selectedCategoryNr)), " (", furnishings.GetEntriesCount(selectedCategoryNr), ")"));
				GUI.Label(rect, content, this.mmButton);
				y = y + (h + 0.007f);
				this.replaceMenuScroll = GUI.BeginScrollView(Gui.RectPC(x, y, w + 0.004f, 0.632f), this.replaceMenuScroll, Gui.RectPC(0f, 0f, w + 0.004f, this.replaceMenuLength));
				itemX = 0f;
				itemY = 0.0028f;
				itemW = 0.058f;
				itemH = 0.058f * (float)Screen.width / (float)Screen.height;
				for (int entry = 0; entry < furnishings.GetEntriesCount(selectedCategoryNr); entry++)
				{
					rect = Gui.RectPC(itemX, itemY, itemW, itemH);
					// Thumbnails still downloading show a loading icon and cannot be chosen.
					if (!furnishings.IsThumbnailDownloaded(selectedCategoryNr, entry))
					{
						this.DrawLoadingIcon(rect);
					}
					else if (GUI.Button(rect, furnishings.GetThumbnail(selectedCategoryNr, entry), this.icButton))
					{
						furnishings.OnEntrySelected(selectedCategoryNr, entry);
					}
					// The border test compares only the entry number with SelectedEntryNr, within
					// the category shown.
					if (furnishings.SelectedEntryNr == entry)
					{
						DrawSimpleBorder(rect, this.mainBorderActive, 1f);
					}
					if ((entry + 1) % 3 != 0)
					{
						itemX = itemX + (itemW + 0.0016f);
						if (entry == furnishings.GetEntriesCount(selectedCategoryNr) - 1)
						{
							itemY = itemY + (itemH + 0.0028f);
						}
					}
					else
					{
						itemX = 0f;
						itemY = itemY + (itemH + 0.0028f);
					}
				}
				this.replaceMenuLength = itemY;
				GUI.EndScrollView();
				if (this.replaceMenuLength >= 0.632f)
				{
					y = y + 0.63900006f;
				}
				else
				{
					y = y + (this.replaceMenuLength + 0.007f);
				}
				x = 0.004f;
				// Back here is one indent narrower than the other Back rows.
				w = 0.192f - indent;
				h = 0.03f;
				this.mmButtonBold.alignment = TextAnchor.MiddleRight;
				rect = Gui.RectPC(x, 0.771f, w, h);
				content = new GUIContent(Texts.Get("Back"));
				if (GUI.Button(rect, content, this.mmButtonBold))
				{
					// The furnishings mode is reset before returning, so the replace state does
					// not stay active in the selection menu.
					furnishings.SetMode(FurnishingsController.Mode.None);
					this.SetPelsavikMenuContent(GuiBehaviour.MenuContent.HomeSelection2);
				}
				this.mmButtonBold.alignment = TextAnchor.MiddleLeft;
				break;
			}
			case GuiBehaviour.MenuContent.GardenEditors:
			{
				// GardenEditors is a plain navigation menu into the three garden lists, and each
				// button carries a tooltip.
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("GardenFloor"), Texts.Get("GardenFloor-Tooltip"));
				if (GUI.Button(rect, content, this.mmButtonBold))
				{
					this.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.GardenPaths);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("Vegetation"), Texts.Get("Vegetation-Tooltip"));
				if (GUI.Button(rect, content, this.mmButtonBold))
				{
					this.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.Vegetation);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("GardenFurnishings"), Texts.Get("GardenFurnishings-Tooltip"));
				if (GUI.Button(rect, content, this.mmButtonBold))
				{
					this.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.GardenFurnishings);
				}
				y = y + (h + 0.007f);
				break;
			}
			case GuiBehaviour.MenuContent.ExitMenu:
			{
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("Exit-Restart"));
				// Restart, other flat and exit each use their own confirm flag. A pending one
				// shows its caption as a label with yes and no below.
				if (!this.confirmRestart)
				{
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						this.confirmRestart = true;
					}
					y = y + (h + 0.007f);
				}
				else
				{
					GUI.Label(rect, content, this.mmButtonBold);
					y = y + (h + 0.007f);
					x = x + indent;
					w = w - indent;
					// Here each button is (0.192 - 0.008) / 3 ≈ 0.0613 wide.
					w = w / 3f;
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("Yes"));
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						this.confirmRestart = false;
						// The start-up flat is stored in PlayerPrefs before the restart so it is
						// available when the scene starts again.
						PlayerPrefs.SetInt("StartUpFlat", this.scrMConB.GetStartUpFlat);
						this.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.None);
						// The menu content is cleared before Restart is called.
						this.scrMConB.Restart();
					}
					x = x + (w + 0.004f);
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("No"));
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						this.confirmRestart = false;
					}
					// After a confirmation row, x and w go back to full row values for the next
					// item.
					x = 0.004f;
					y = y + (h + 0.007f);
					w = 0.192f;
				}
				// Choosing another flat is offered only when flat selection is enabled and the
				// flat is not locked.
				if (this.scrMConB.selectFlat && !this.scrMConB.FlatLock)
				{
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("Exit-Other"));
					if (!this.confirmOtherFlat)
					{
						if (GUI.Button(rect, content, this.mmButtonBold))
						{
							this.confirmOtherFlat = true;
						}
						y = y + (h + 0.007f);
					}
					else
					{
						GUI.Label(rect, content, this.mmButtonBold);
						y = y + (h + 0.007f);
						x = x + indent;
						w = w - indent;
						w = w / 3f;
						rect = Gui.RectPC(x, y, w, h);
						content = new GUIContent(Texts.Get("Yes"));
						if (GUI.Button(rect, content, this.mmButtonBold))
						{
							this.confirmOtherFlat = false;
							this.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.None);
							// This path calls Restart without writing StartUpFlat, unlike
							// Exit-Restart above.
							this.scrMConB.Restart();
						}
						x = x + (w + 0.004f);
						rect = Gui.RectPC(x, y, w, h);
						content = new GUIContent(Texts.Get("No"));
						if (GUI.Button(rect, content, this.mmButtonBold))
						{
							this.confirmOtherFlat = false;
						}
						x = 0.004f;
						y = y + (h + 0.007f);
						w = 0.192f;
					}
				}
				// Exit Now is always offered, after the optional row for another flat.
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("Exit-Now"));
				if (!this.confirmExitNow)
				{
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						this.confirmExitNow = true;
					}
					y = y + (h + 0.007f);
				}
				else
				{
					GUI.Label(rect, content, this.mmButtonBold);
					y = y + (h + 0.007f);
					x = x + indent;
					w = w - indent;
					w = w / 3f;
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("Yes"));
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						this.confirmExitNow = false;
						// Exiting turns off the 3D view and switches to the exit screen. The menu
						// content is cleared so no panel is drawn over it.
						this.draw3dView = false;
						this.drawExitScreen = true;
						this.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.None);
					}
					x = x + (w + 0.004f);
					rect = Gui.RectPC(x, y, w, h);
					content = new GUIContent(Texts.Get("No"));
					if (GUI.Button(rect, content, this.mmButtonBold))
					{
						this.confirmExitNow = false;
					}
					x = 0.004f;
					y = y + (h + 0.007f);
					w = 0.192f;
				}
				break;
			}
			case GuiBehaviour.MenuContent.NotCustomizable:
			{
				// The notice wraps in bold and is sized to its measured height. Its confirm button
				// returns to previousContent.
				this.mmButtonBold.wordWrap = true;
				textH = Gui.CalcContentHeightPC(new GUIContent(Texts.Get("NotCustomizable")), w, this.mmButtonBold);
				rect = Gui.RectPC(x, y, w, textH);
				GUI.Label(rect, Texts.Get("NotCustomizable"), this.mmButtonBold);
				this.mmButtonBold.wordWrap = false;
				y = y + (textH + 0.007f);
				x = x + indent;
				w = w - indent;
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("NotCustomizable-Confirm"));
				if (GUI.Button(rect, content, this.mmButton))
				{
					this.ChangePelsavikMenuContent(this.previousContent);
				}
				y = y + (h + 0.007f);
				break;
			}
			case GuiBehaviour.MenuContent.None:
			{
				// This is the only place where the garden editor is checked for null before use.
				if (this.scrMConB.IsMouseOnGui() && gardenEditor != null)
				{
					gardenEditor.CursorOverUI = true;
				}
				// None shows the reset actions: furnishings, house, garden and all of them.
				rect = Gui.RectPC(x, y, w, h);
				GUI.Label(rect, Texts.Get("Restart"), this.mmButtonBold);
				x = x + indent;
				y = y + (h + 0.007f);
				w = w - indent;
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("Restart-Furnishings"), Texts.Get("Restart-FurnishingsTooltip"));
				if (GUI.Button(rect, content, this.mmButton))
				{
					// Clearing furnishings and resetting the colour scheme are done in flat edit
					// mode. If the view was in garden mode, it switches over for the action and
					// back afterwards.
					bool switchedMode = false;
					if (!this.scrMConB.FlatEditMode)
					{
						this.scrMConB.OnFlatEditMode();
						switchedMode = true;
					}
					furnishings.ClearAllFurnishings();
					if (switchedMode)
					{
						this.scrMConB.OnGardenEditMode();
					}
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("Restart-House"), Texts.Get("Restart-HouseTooltip"));
				if (GUI.Button(rect, content, this.mmButton))
				{
					// The house reset uses the same temporary switch to flat mode as the
					// furnishings reset.
					bool switchedMode = false;
					if (!this.scrMConB.FlatEditMode)
					{
						this.scrMConB.OnFlatEditMode();
						switchedMode = true;
					}
					this.scrMConB.GetActiveFlatScript().SetDefaultColorScheme();
					if (switchedMode)
					{
						this.scrMConB.OnGardenEditMode();
					}
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("Restart-Garden"), Texts.Get("Restart-GardenTooltip"));
				if (GUI.Button(rect, content, this.mmButton))
				{
					bool switchedMode = false;
					// Garden resets run in garden edit mode, the reverse of the house actions. A
					// flat-mode view is switched over temporarily.
					if (this.scrMConB.FlatEditMode)
					{
						this.scrMConB.OnGardenEditMode();
						switchedMode = true;
					}
					// The garden reset clears the area gizmo outline and the three garden
					// categories.
					AreaGizmo.Get.Reset();
					gardenEditor.Clear(DatabaseObject.Category.OGROD_PODLOZE);
					gardenEditor.Clear(DatabaseObject.Category.OGROD_ROSLINY);
					gardenEditor.Clear(DatabaseObject.Category.OGROD_MEBLE);
					if (switchedMode)
					{
						this.scrMConB.OnFlatEditMode();
					}
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				rect = Gui.RectPC(x, y, w, h);
				content = new GUIContent(Texts.Get("Restart-All"), Texts.Get("Restart-AllTooltip"));
				if (GUI.Button(rect, content, this.mmButton))
				{
					bool switchedMode = false;
					if (!this.scrMConB.FlatEditMode)
					{
						this.scrMConB.OnFlatEditMode();
						switchedMode = true;
					}
					// The house phase of Restart-All does both house actions within one visit to
					// flat mode.
					furnishings.ClearAllFurnishings();
					this.scrMConB.GetActiveFlatScript().SetDefaultColorScheme();
					if (switchedMode)
					{
						this.scrMConB.OnGardenEditMode();
					}
					// Restart-All runs the house reset and the garden reset one after the other.
					// Each phase switches into the mode it needs and restores the previous one, so
					// the view ends in the mode it started in.
					switchedMode = false;
					if (this.scrMConB.FlatEditMode)
					{
						this.scrMConB.OnGardenEditMode();
						switchedMode = true;
					}
					AreaGizmo.Get.Reset();
					gardenEditor.Clear(DatabaseObject.Category.OGROD_PODLOZE);
					gardenEditor.Clear(DatabaseObject.Category.OGROD_ROSLINY);
					gardenEditor.Clear(DatabaseObject.Category.OGROD_MEBLE);
					if (switchedMode)
					{
						this.scrMConB.OnFlatEditMode();
					}
				}
				if (rect.Contains(Event.current.mousePosition))
				{
					DrawSimpleBorder(rect, this.mainButtonBorderHover, 1f);
				}
				y = y + (h + 0.007f);
				break;
			}
		}
		// Closes the main scroll view opened before the switch, inside which every case draws.
		GUI.EndScrollView();
		// The final cursor y becomes the content height for the next pass's BeginScrollView. Keep
		// this assignment after the switch so every branch's rows are counted. Rows placed at
		// fixed positions are not counted: the bottom-anchored hints, the 0.771 Back buttons and
		// the warnings stacked up from 0.815.
		this.mainMenuRealHeight = y;
		// The fixed Back button is right aligned like the other Back rows, and the alignment is
		// reset after the switch.
		this.mmButtonBold.alignment = TextAnchor.MiddleRight;
		// This Back button sits outside the scroll view at a fixed screen position, below the
		// scroll area shortened for these contents.
		rect = Gui.RectPC(0.892f, 0.892f, 0.1f, 0.03f);
		switch (this.pelsavikMenuContent)
		{
			case GuiBehaviour.MenuContent.EditOptions:
			{
				// From the options panel, Back returns to the element list.
				if (GUI.Button(rect, Texts.Get("Back"), this.mmButtonBold))
				{
					this.ChangePelsavikMenuContent(GuiBehaviour.MenuContent.EditList);
				}
				break;
			}
			case GuiBehaviour.MenuContent.EditList:
			{
				if (!this.scrFI.OutdoorListShown)
				{
					// In the edit list, Back closes whichever side list is open. With neither open
					// no Back button is drawn.
					if (this.scrFI.IndoorListShown && GUI.Button(rect, Texts.Get("Back"), this.mmButtonBold))
					{
						this.scrFI.SetIndoorListShown(false, true);
					}
				}
				else if (GUI.Button(rect, Texts.Get("Back"), this.mmButtonBold))
				{
					this.scrFI.SetOutdoorListShown(false, true);
				}
				break;
			}
		}
		// Restores left alignment for the rows drawn on later passes.
		this.mmButtonBold.alignment = TextAnchor.MiddleLeft;
		// Version II shows the logo in the space below its shorter scroll area. The background is
		// cleared again because mcImage is a shared style.
		if (this.pelsavikMenuVersion == GuiBehaviour.MenuVersion.II)
		{
			x = 0.792f;
			y = 0.858f;
			w = 0.212f;
			h = 0.085f;
			// mcImage uses logoBackground as its background only for this label.
			this.mcImage.normal.background = (Texture2D)this.logoBackground;
			rect = Gui.RectPC(x, y, w, h);
			GUI.Label(rect, this.logo, this.mcImage);
			DrawSimpleBorder(rect, this.mainBorder, 1f);
			this.mcImage.normal.background = null;
		}
	}
}
