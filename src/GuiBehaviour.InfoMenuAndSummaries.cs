/*
 * Steps the user through a flat's editable elements group by group, shows an info panel for the
 * selected element, and draws a short and a full price summary for the active flat type. The
 * navigation methods, the info menu and the summary's back button all share one cursor,
 * activeEditGroupNr and activeEditElementNr, and use -1 for no selection. Stepping past the last
 * element opens the full summary, and stepping before the first opens the sketches when any exist.
 * The Draw methods are immediate-mode GUI code that runs on every GUI pass. They build text and
 * price keys from the set, type, group and element numbers, and each summary stores the height it
 * measured so the next frame can lay out its panel.
 */
using UnityEngine;

public partial class GuiBehaviour : MonoBehaviour
{
	/// <summary>
	/// Moves the cursor forward by one element, or to element 0 of the next group that has
	/// elements. Example: the cursor is at group 1, element 2, and group 1 has 3 elements, group 2
	/// has none and group 3 has 4. The cursor then lands on group 3, element 0. If no later element
	/// exists, the element view closes and the full summary opens instead.
	/// </summary>
	private void NextEditElement()
	{
		int max_group_nb = activeEditGroupNr;
		int max_element_nb = activeEditElementNr;
		bool end_of_list = false;

		if( max_element_nb + 1 < scrFI.GetEditElementsCount( max_group_nb ) ) {
			max_element_nb++;
		} else {
			if( max_group_nb + 1 < scrFI.GetEditGroupsCount() ) {
				// The loop skips empty groups. Its bound test comes first, so GetEditElementsCount
				// is never called with an index at or past the group count.
				do {
					max_group_nb++;
				} while( max_group_nb < scrFI.GetEditGroupsCount() && scrFI.GetEditElementsCount( max_group_nb ) == 0 );
				if( max_group_nb < scrFI.GetEditGroupsCount() ) {
					max_element_nb = 0;
				} else {
					end_of_list = true;
				}
			} else {
				end_of_list = true;
			}
		}

		// Leaves the element view: indoor elements fade out and any others dismiss the hit object.
		// Setting drawFlatSummary then shows DrawFlatSummary.
		if( end_of_list ) {
			HideCustomMenu( true );
			if( activeElementScript.isIndoor ) {
				StartFade( false, null );
			} else {
				scrMConB.DismissFlatHitObject();
			}
			drawFlatSummary = true;
		} else {
			// The cursor changes only when a target was found. At the end of the list it stays on
			// the last element.
			activeEditGroupNr = max_group_nb;
			activeEditElementNr = max_element_nb;
			GameObject element = scrFI.GetEditElement( max_group_nb, max_element_nb );
			StartFade( true, element );
			// Sets the element's disabled flag on its first visit. The check skips the call when
			// the flag is already set.
			if( !scrFI.IsEditElementDisabled( max_group_nb, max_element_nb ) ) {
				scrFI.SetEditElementDisabled( max_group_nb, max_element_nb );
			}
		}
	}

	/// <summary>
	/// Mirrors NextEditElement backwards: it moves to the previous index, or to the last element of
	/// the nearest earlier group that has elements. Example: the cursor is at group 2, element 0,
	/// group 1 is empty and group 0 has 5 elements. The cursor then lands on group 0, element 4.
	/// Past the start it leaves the element view and opens the sketches only when FlatDB reports
	/// some.
	/// </summary>
	private void PreviousEditElement()
	{
		int max_group_nb = activeEditGroupNr;
		int max_element_nb = activeEditElementNr;
		bool end_of_list = false;

		if( max_element_nb - 1 >= 0 ) {
			max_element_nb--;
		} else {
			if( max_group_nb - 1 >= 0 ) {
				do {
					max_group_nb--;
				} while( max_group_nb >= 0 && scrFI.GetEditElementsCount( max_group_nb ) == 0 );
				if( max_group_nb >= 0 ) {
					// The last index of a group with n elements is n - 1.
					max_element_nb = scrFI.GetEditElementsCount( max_group_nb ) - 1;
				} else {
					end_of_list = true;
				}
			} else {
				end_of_list = true;
			}
		}

		if( end_of_list ) {
			HideCustomMenu( true );
			if( activeElementScript.isIndoor ) {
				StartFade( false, null );
			} else {
				scrMConB.DismissFlatHitObject();
			}
			if( FlatDB.AreFlatSketchesAvailable() ) {
				// With the one-sketch scheme (OneSingle), the single sketch window at 0, 0 opens
				// directly, with no sketch menu in between.
				if( FlatDB.GetSketchesScheme() == FlatDB.SketchesScheme.OneSingle ) {
					ShowSketchWindow( 0, 0 );
				} else {
					ShowSketchesMenu();
				}
				// Marks the sketches the same way a visited element is marked, and only once.
				if( !FlatDB.AreFlatSketchesDisabled() ) {
					FlatDB.SetSketchesDisabled();
				}
			}
		} else {
			activeEditGroupNr = max_group_nb;
			activeEditElementNr = max_element_nb;
			GameObject element = scrFI.GetEditElement( max_group_nb, max_element_nb );
			StartFade( true, element );
			if( !scrFI.IsEditElementDisabled( max_group_nb, max_element_nb ) ) {
				scrFI.SetEditElementDisabled( max_group_nb, max_element_nb );
			}
		}
	}

	/// <summary>
	/// Replaces the custom menu with the info menu and points the cursor at the given element.
	/// DrawInfoMenu uses that cursor to build every key it looks up.
	/// </summary>
	public void ShowInfoMenu( int groupNr, int elementNr ) {
		drawInfoMenu = true;
		drawCustomMenu = false;
		activeEditGroupNr = groupNr;
		activeEditElementNr = elementNr;
	}

	/// <summary>
	/// A pick in 3D records the element's group and element numbers, as the list's buttons do.
	/// </summary>
	public void SetActiveEditElement( int groupNr, int elementNr ) {
		activeEditGroupNr = groupNr;
		activeEditElementNr = elementNr;
	}

	/// <summary>
	/// Clears the cursor to -1, the same reset the info menu's hide button does inline.
	/// </summary>
	public void HideInfoMenu() {
		drawInfoMenu = false;
		activeEditGroupNr = -1;
		activeEditElementNr = -1;
	}

	public bool IsInfoMenuVisible() {
		return drawInfoMenu;
	}

	/// <summary>
	/// Draws the info panels stacked downward in screen-percentage units: the hide button, then the
	/// name, sign, image, description and link. menu_y grows by each panel's measured height plus a
	/// 0.006 gap, so panels never overlap. Every panel except the name is skipped when it has no
	/// content.
	/// </summary>
	private void DrawInfoMenu()
	{
		float menu_y = 0.006f;
		string txt, txtR;
		float pc_h = 0;
		
		// Sets the bold 13-point style for the name and sign panels. The description later
		// switches to the regular 12-point font.
		mmButton.fontSize = 12;
		nText.font = textFontBold;
		nText.fontSize = 13;
		nText.wordWrap = true;
		
		Rect sp = Gui.RectPC( -0.002f, menu_y, 0.182f, 0.038f );
		GUI.Label( sp, string.Empty, mmBackground );
        // Reports to scrMConB each time the pointer is over a drawn panel, and every panel below
        // repeats this check.
        if (sp.Contains(Event.current.mousePosition)) scrMConB.MouseIsOnGui();
		DrawSimpleBorder( sp, mainBorder, 1 );
		menu_y += 0.004f;
		
		// Hide menu button
		sp = Gui.RectPC( 0.002f, menu_y, 0.175f, 0.03f );
		// Closes the element view: it fades out only in view mode 5 with an indoor element, and
		// otherwise dismisses the hit object. It returns at once, so no other panel is drawn on
		// this pass.
		if( GUI.Button( sp, new GUIContent( Texts.Get( "hideMenu" ), mainMenuIcons[1] ), mmButton ) ) {
			drawInfoMenu = false;
			if( scrMCamB.GetViewModeNr() == 5 && activeElementScript.isIndoor ) {
				StartFade( false, null );
			} else scrMConB.DismissFlatHitObject();
			activeEditGroupNr = -1;
			activeEditElementNr = -1;
			return;
		}
		menu_y += 0.04f;

		// Flat element name
		txt = "flatTypes_s" + scrMConB.GetActiveFlatTypeSetNr() + "f" + scrMConB.GetActiveFlatTypeNr();
		txt += "_g" + activeEditGroupNr + "_e" + activeEditElementNr + "_name";
		// The height comes from the wrapped text at a width of 0.176, so long names make taller
		// panels.
		pc_h = Gui.CalcContentHeightPC( new GUIContent( Texts.Get( txt ) ), 0.176f, nText );
		sp = Gui.RectPC( -0.002f, menu_y, 0.182f, pc_h );
		GUI.Label( sp, string.Empty, mmBackground );
		DrawSimpleBorder( sp, mainBorder, 1 );
        if (sp.Contains(Event.current.mousePosition)) scrMConB.MouseIsOnGui();
		GUI.Label( Gui.RectPC( 0.002f, menu_y, 0.176f, pc_h ), Texts.Get( txt ), nText );
		menu_y += pc_h + 0.006f;

		// Flat element sign
		txt = "flatTypes_s" + scrMConB.GetActiveFlatTypeSetNr() + "f" + scrMConB.GetActiveFlatTypeNr();
		txt += "_g" + activeEditGroupNr + "_e" + activeEditElementNr + "_sign";
		// The sign panel appears only when the lookup is neither empty nor the bad-key marker
		// built from this key.
		if( Texts.Get( txt ) != string.Empty && Texts.Get( txt ) != ( "!BAD_KEY:" + txt + "!" ) ) {
			pc_h = Gui.CalcContentHeightPC( new GUIContent( Texts.Get( txt ) ), 0.176f, nText );
			sp = Gui.RectPC( -0.002f, menu_y, 0.182f, pc_h );
			GUI.Label( sp, string.Empty, mmBackground );
			DrawSimpleBorder( sp, mainBorder, 1 );
            if (sp.Contains(Event.current.mousePosition)) scrMConB.MouseIsOnGui();
			GUI.Label( Gui.RectPC( 0.002f, menu_y, 0.176f, pc_h ), Texts.Get( txt ), nText );
			menu_y += pc_h + 0.006f;
		}
		
		// Flat element image
		if( infoMenuImages.Length != 0 && infoMenuImages.Length > activeEditElementNr && infoMenuImages[activeEditElementNr] != null ) {
			// Either scales the image to the 0.176 panel width, or keeps its own size and adds
			// 0.006 of width for padding.
			if( !infoImagesKeepOrgSize ) {
				pc_h = Gui.CalcImageHeight( infoMenuImages[activeEditElementNr], 0.176f, icButton );
				sp = Gui.RectPC( -0.002f, menu_y, 0.182f, pc_h );
				GUI.Label( sp, string.Empty, mmBackground );
				DrawSimpleBorder( sp, mainBorder, 1 );
                if (sp.Contains(Event.current.mousePosition)) scrMConB.MouseIsOnGui();
				GUI.Label( sp, infoMenuImages[activeEditElementNr], icButton );
				menu_y += pc_h + 0.006f;
			} else {
				Vector2 size = Gui.GetImageSizePC( infoMenuImages[activeEditElementNr], icButton );
				sp = Gui.RectPC( -0.002f, menu_y, size.x + 0.006f, size.y );
				GUI.Label( sp, string.Empty, mmBackground );
				DrawSimpleBorder( sp, mainBorder, 1 );
                if (sp.Contains(Event.current.mousePosition)) scrMConB.MouseIsOnGui();
				GUI.Label( sp, infoMenuImages[activeEditElementNr], icButton );
				menu_y += size.y + 0.006f;
			}
		}	
		
		nText.font = textFont;
		nText.fontSize = 12;
		nText.wordWrap = true;
		
		// Flat element description
		txt = "flatTypes_s" + scrMConB.GetActiveFlatTypeSetNr() + "f" + scrMConB.GetActiveFlatTypeNr();
		txt += "_g" + activeEditGroupNr + "_e" + activeEditElementNr + "_desc";
		txtR = Texts.Get( txt );
		// Uses the same empty and bad-key test as the sign, applied to the description text.
		if( txtR != string.Empty && txtR != ( "!BAD_KEY:" + txt + "!" ) ) {
			pc_h = Gui.CalcContentHeightPC( new GUIContent( txtR), 0.175f, nText );
			sp = Gui.RectPC( -0.002f, menu_y, 0.182f, pc_h );
			GUI.Label( sp, string.Empty, mmBackground );
			DrawSimpleBorder( sp, mainBorder, 1 );
            if (sp.Contains(Event.current.mousePosition)) scrMConB.MouseIsOnGui();
			GUI.Label( Gui.RectPC( 0.002f, menu_y, 0.175f, pc_h ), txtR, nText );
			menu_y += pc_h + 0.006f;
		}

		// Flat element link
		txt = "flatTypes_s" + scrMConB.GetActiveFlatTypeSetNr() + "f" + scrMConB.GetActiveFlatTypeNr();
		txt += "_g" + activeEditGroupNr + "_e" + activeEditElementNr + "_link";
		txtR = Texts.Get( txt );
		// The link text itself is passed to the page's OpenProductPage JavaScript function. Full
		// screen is left before that call.
		if( txtR != string.Empty && txtR != ( "!BAD_KEY:" + txt + "!" ) ) {
			sp = Gui.RectPC( -0.002f, menu_y, 0.182f, 0.038f );
			// The default style draws an inset button inside a bordered panel. With highlightLink
			// set, a second background and icon 18 are used, and the button covers the whole
			// panel.
			if( !highlightLink ) {
				// default icon
				GUI.Label( sp, string.Empty, mmBackground );	
                if (sp.Contains(Event.current.mousePosition)) scrMConB.MouseIsOnGui();
				DrawSimpleBorder( sp, mainBorder, 1 );
				menu_y += 0.004f;
				sp = Gui.RectPC( 0.002f, menu_y, 0.175f, 0.03f );
				if( GUI.Button( sp, new GUIContent( Texts.Get( "www" ), mainMenuIcons[2] ), mmButton ) ) {
					if( Screen.fullScreen ) scrMConB.ApplyFullScreen( false );
					Application.ExternalCall( "OpenProductPage", txtR );
				}
			} else {
				// highlighted icon
				GUI.Label( sp, string.Empty, mmBackground2 );	
                if (sp.Contains(Event.current.mousePosition)) scrMConB.MouseIsOnGui();
				if( GUI.Button( sp, new GUIContent( Texts.Get( "www" ), mainMenuIcons[18] ), mmButton ) ) {
					if( Screen.fullScreen ) scrMConB.ApplyFullScreen( false );
					Application.ExternalCall( "OpenProductPage", txtR );
				}
				DrawSimpleBorder( sp, mainBorder, 1 );
			}
			menu_y += 0.04f;
		}

		// Restores the regular font and turns wrapping off for the GUI code drawn after this.
		nText.font = textFont;
		nText.wordWrap = false;
	}

	/// <summary>
	/// Draws a top-right button showing the flat type name and total price; clicking it turns this
	/// summary off. Below it, a panel lists the type and every element with its price. The panel
	/// uses shortFlatSummaryHeight from the previous call, because the height is only known once
	/// all rows are drawn.
	/// </summary>
	private void DrawShortFlatSummary()
	{
		float sp_y = 0.005f;
		Rect sp;
		string txt = string.Empty;
		string txtR = string.Empty;
		int ft_set_nr = scrMConB.GetActiveFlatTypeSetNr();
		int ft_nr = scrMConB.GetActiveFlatTypeNr();

		txt = "flatTypes_s" + scrMConB.GetActiveFlatTypeSetNr() + "f" + scrMConB.GetActiveFlatTypeNr();
		// The format "0,0.##" adds group separators and at most two decimals, and priceFormat
		// decides which characters are used.
		txtR = Texts.Get( txt ) + ": " + scrMConB.GetFlatTypePrice().ToString( "0,0.##", priceFormat ) + " " + Prices.GetCurrencySymbol();

		sp = Gui.RectPC( 0.85f, 0.005f, 0.152f, 0.04f );
		mmButton = Gui.SetGuiTextFontSize( txtR, 0.13f, 0.03f, mmButton );
		if( GUI.Button( sp, new GUIContent( txtR, mainMenuIcons[15] ), mmButton ) ) {
			drawShortFlatSummary = false;
		}
        if (sp.Contains(Event.current.mousePosition)) scrMConB.MouseIsOnGui();
		DrawSimpleBorder( sp, mainButtonBorderHover, 1 );

		sp = Gui.RectPC( 0.697f, 0.05f, 0.305f, shortFlatSummaryHeight );
        if (sp.Contains(Event.current.mousePosition)) scrMConB.MouseIsOnGui();
		GUI.Label( sp, string.Empty, mmBackground );
		DrawSimpleBorder( sp, mainBorder, 1 );
		
		
		txt = "flatTypes_s" + ft_set_nr + "f" + ft_nr;
		nText = Gui.SetGuiTextFontSize( Texts.Get( txt ), 0.22f, 0.026f, nText );
		// The price column copies the size fitted to the name, so both columns share one text
		// size.
		nTextR.fontSize = nText.fontSize;
		
		GUI.Label( Gui.RectPC( 0.702f, (0.05f + sp_y), 0.22f, 0.03f ), Texts.Get( txt ), nText );
		GUI.Label( Gui.RectPC( 0.927f, (0.05f + sp_y), 0.068f, 0.03f ), Prices.GetString( txt ), nTextR );
		sp_y += 0.032f;
		
		// Example of the height: with two groups of 2 and 1 elements, 0.005 + 0.032 for the type
		// row + 3 × 0.032 + 0.005 gives 0.138.
		if( scrFI.GetEditGroupsCount() != 0 ) {
			FlatElementInfo flat_info_script;
			GameObject edit_element;
			bool is_active;
			for( int i = 0; i < scrFI.GetEditGroupsCount(); i++ ) {
				for( int j = 0; j < scrFI.GetEditElementsCount( i ); j++ ) {
					txt = "flatTypes_s" + ft_set_nr + "f" + ft_nr + "_g" + i + "_e" + j;
					GUI.Label( Gui.RectPC( 0.702f, (0.05f + sp_y), 0.22f, 0.03f ), Texts.Get( txt ), nText );
					edit_element = scrFI.GetEditElement( i, j );
					// GetComponentInChildren skips inactive objects by default. An inactive
					// element is therefore switched on just long enough to read its
					// FlatElementInfo, and then switched back off at the end of the row.
					is_active = edit_element.activeInHierarchy;
					if( !is_active ) edit_element.SetActive( true );
					flat_info_script = edit_element.GetComponentInChildren<FlatElementInfo>();
					if( flat_info_script != null ) {
						// The price key names the chosen option. Example: color set 0, option 3
						// gives colorOptions_s0o3, and dye options follow the same form.
						if( flat_info_script.useColorOptions ) {
							txt = "colorOptions_";
							txt += "s" + flat_info_script.activeColorOptionSet;
							txt += "o" + flat_info_script.activeColorOption;
						} else if( flat_info_script.useDyeOptions ) {
							txt = "dyeOptions_";
							txt += "s" + flat_info_script.activeDyeOptionSet;
							txt += "o" + flat_info_script.activeDyeOption;
						} else {
							Debug.LogError( "Not supported edit element type in " + flat_info_script.gameObject.name + "!" );
						}
						GUI.Label( Gui.RectPC( 0.927f, (0.05f + sp_y), 0.068f, 0.03f ), Prices.GetString( txt ), nTextR );
					} else {
						Debug.Log( "Can't find script Flat Element Info attached to " + edit_element.name + "!" );
					}
					if( !is_active ) edit_element.SetActive( false );
					sp_y += 0.032f;
				}
			}
		}
		sp_y += 0.005f;
		
		// Stored so the next call sizes its background panel to these rows.
		shortFlatSummaryHeight = sp_y;
	}

	/// <summary>
	/// The scroll offset of the full summary, kept between frames because GUI.BeginScrollView
	/// returns the updated value.
	/// </summary>
	private Vector2 flatSummaryScrollPosition = Vector2.zero;

	/// <summary>
	/// Draws the full-screen summary: a scrollable list of the type and its elements, with option
	/// names and prices shown only when IsCountFlatPriceAvailable, then a total and an info text.
	/// Below it come the save or send buttons, the back and exit buttons, and the dialog windows
	/// driven by dbConnector. It reports the mouse as over the GUI without checking the pointer,
	/// because the background covers the whole screen.
	/// </summary>
	private void DrawFlatSummary()
	{
		float ypos = 0;
		string txt = string.Empty;
		int ft_set_nr = scrMConB.GetActiveFlatTypeSetNr();
		int ft_nr = scrMConB.GetActiveFlatTypeNr();
		
		scrMConB.MouseIsOnGui();

		/// ---------------------------- ///
		/// BACKGROUND
		/// ---------------------------- ///
		Rect background = Gui.RectPC( -0.001f, -0.001f, 1.002f, 1.002f );
		GUI.Label( background, string.Empty, skBackground );
		
		
		/// ---------------------------- ///
		/// HEADER TEXT
		/// ---------------------------- ///
		nText = Gui.SetGuiTextFontSize( Texts.Get( "summary" ) + ":", 0.9f, 0.038f, nText );
		GUI.Label( Gui.RectPC( 0.03f, 0.034f, 0.9f, 0.040f ), Texts.Get( "summary" ) + ":", nText );
		
		/// ---------------------------- ///
		/// SCROLLABLE WINDOW BEGINNING
		/// ---------------------------- ///
		flatSummaryScrollPosition = GUI.BeginScrollView( Gui.RectPC( 0.03f, 0.1f, 0.94f, 0.80f ), flatSummaryScrollPosition, Gui.RectPC( 0, 0, 0.9f, flatSummaryHeight ) );
		
		txt = "flatTypes_s" + ft_set_nr + "f" + ft_nr;
		nText = Gui.SetGuiTextFontSize( Texts.Get( txt ), 0.4f, 0.028f, nText );
		GUI.Label( Gui.RectPC( 0, ypos, 0.4f, 0.032f ), Texts.Get( txt ), nText );
		GUI.Label( Gui.RectPC( 0.42f, ypos, 0.4f, 0.032f ), "---", nText );
		
		if( scrMConB.IsCountFlatPriceAvailable() ) {
			GUI.Label( Gui.RectPC( 0.84f, ypos, 0.1f, 0.032f ), Prices.GetFormatedString( txt ), nText );
		}
		
		ypos += 0.034f;
		
		if( scrFI.GetEditGroupsCount() != 0 ) {
			FlatElementInfo flat_info_script;
			GameObject edit_element;
			bool is_active;
			for( int i = 0; i < scrFI.GetEditGroupsCount(); i++ ) {
				for( int j = 0; j < scrFI.GetEditElementsCount( i ); j++ ) {
					////
					// EXCEPTION FOR SPEC MENU AND ACC MENU - two columns with description
					////
					if( i != 2 && i != 3 ) {
						txt = "flatTypes_s" + ft_set_nr + "f" + ft_nr + "_g" + i + "_e" + j;
						GUI.Label( Gui.RectPC( 0, ypos, 0.4f, 0.032f ), Texts.Get( txt ), nText );
					} else {
						txt = "flatTypes_s" + ft_set_nr + "f" + ft_nr + "_g" + i;
						string txt2 = Texts.Get( txt ) + " - ";
						txt = "flatTypes_s" + ft_set_nr + "f" + ft_nr + "_g" + i + "_e" + j;
						txt2 += Texts.Get( txt );
						GUI.Label( Gui.RectPC( 0, ypos, 0.4f, 0.032f ), txt2, nText );
					}
					
					edit_element = scrFI.GetEditElement( i, j );
					is_active = edit_element.activeInHierarchy;
					if( !is_active ) edit_element.SetActive( true );
					flat_info_script = edit_element.GetComponentInChildren<FlatElementInfo>();

					if( flat_info_script != null ) {
						if( flat_info_script.useColorOptions ) {
							txt = "colorOptions_";
							txt += "s" + flat_info_script.activeColorOptionSet;
							txt += "o" + flat_info_script.activeColorOption;
						} else if( flat_info_script.useDyeOptions ) {
							txt = "dyeOptions_";
							txt += "s" + flat_info_script.activeDyeOptionSet;
							txt += "o" + flat_info_script.activeDyeOption;
						} else {
							Debug.LogError( "Not supported edit element type in " + flat_info_script.gameObject.name + "!" );
						}
						// The middle column shows the option's name, using the same key that looks
						// up its price.
						GUI.Label( Gui.RectPC( 0.42f, ypos, 0.4f, 0.032f ), Texts.Get( txt ), nText );
						
						if (scrMConB.IsCountFlatPriceAvailable()) {
							GUI.Label( Gui.RectPC( 0.84f, ypos, 0.1f, 0.032f ), Prices.GetString( txt ), nText );
						}
					} else {
						Debug.Log( "Can't find script Flat Element Info attached to " + edit_element.name + "!" );
					}
					if( !is_active ) edit_element.SetActive( false );
					ypos += 0.034f;
				}
			}
		}
				
		/// ---------------------------- ///
		/// FLAT TOTAL PRICE
		/// ---------------------------- ///
		Rect sp = Gui.RectPC( 0, ypos, 0.94f, 0.01f );
		DrawInterspace( sp, interspaceTextures[2], 1 );
		ypos += 0.012f;

        if (scrMConB.IsCountFlatPriceAvailable())
        {
            GUI.Label(Gui.RectPC(0.84f, ypos, 0.1f, 0.032f), scrMConB.GetFlatTypePrice().ToString("0,0.##", priceFormat) + " " + Prices.GetCurrencySymbol(), nText);
            ypos += 0.034f;
        }

		/// ---------------------------- ///
		/// FLAT MAKING LENGTH INFO
		/// ---------------------------- ///
		nText.fontSize = 14;
		nText.wordWrap = true;
		GUI.Label( Gui.RectPC( 0, ypos, 0.94f, 0.18f ), Texts.Get( "summary_info" ), nText );
		nText.wordWrap = false;
		ypos += 0.182f;
		
		
		ypos += 0.005f;
		// Saves the measured height for the next frame's scroll view: each row adds 0.034, the
		// divider 0.012, the total 0.034 when shown, the info box 0.182, and there is a 0.005
		// margin.
		flatSummaryHeight = ypos;
		GUI.EndScrollView();
		
		
		/// ---------------------------- ///
		/// GIVE WINDOW - DATABASE SAVING
		/// ---------------------------- ///
		if( dbConnector != null ) {
			sp = Gui.RectPC( 0.58f, 0.93f, 0.14f, 0.036f );
			mmButton = Gui.SetGuiTextFontSize( Texts.Get( "SaveProject" ), 0.13f, 0.030f, mmButton );

			if( GUI.Button( sp, new GUIContent( Texts.Get( "SaveProject" ), mainMenuIcons[23] ), mmButton ) ) {
				if( !drawExtraWindow ) {
					if( dbConnector.IsUserLoggedIn() ) {
						dbConnector.Save();
						isConfigurationSaved = true;
					}
					drawExtraWindow = true;
				}
			}

            if (sp.Contains(Event.current.mousePosition)) DrawSimpleBorder(sp, mainButtonBorderHover, 1);
		} else {
			// Without dbConnector, the save button appears only when quasatroConnector has a
			// logged-in user, and the send button is always there.
			if( quasatroConnector != null && quasatroConnector.IsUserLoggedIn() ) {
				sp = Gui.RectPC( 0.36f, 0.93f, 0.14f, 0.036f );
				mmButton = Gui.SetGuiTextFontSize( Texts.Get( "SaveProject" ), 0.13f, 0.030f, mmButton );
				if( GUI.Button( sp, new GUIContent( Texts.Get( "SaveProject" ), mainMenuIcons[23] ), mmButton ) ) {
					quasatroConnector.Save();
				}
				if (sp.Contains(Event.current.mousePosition)) DrawSimpleBorder(sp, mainButtonBorderHover, 1);
			}
			
			sp = Gui.RectPC( 0.56f, 0.93f, 0.16f, 0.036f );
			mmButton = Gui.SetGuiTextFontSize( Texts.Get( "SendProject" ), 0.13f, 0.030f, mmButton );
			if( GUI.Button( sp, new GUIContent( Texts.Get( "SendProject" ), mainMenuIcons[23] ), mmButton ) ) {
				if( Screen.fullScreen ) scrMConB.ApplyFullScreen( false );
				Application.ExternalCall( "SendConfStart", scrMConB.GetSummaryHtmlPL() );
			}
            if (sp.Contains(Event.current.mousePosition)) DrawSimpleBorder(sp, mainButtonBorderHover, 1);
		}

		/// ---------------------------- ///
		/// GIVE BACK BUTTON
		/// ---------------------------- ///
		sp = Gui.RectPC( 0.76f, 0.93f, 0.08f, 0.036f );
		mmButton = Gui.SetGuiTextFontSize( Texts.Get( "summary_back" ), 0.1f, 0.03f, mmButton );
		
		if( GUI.Button( sp, new GUIContent( Texts.Get( "summary_back" ), mainMenuIcons[21] ), mmButton ) ) {
			drawFlatSummary = false;
			drawSureWindow = false;
			drawExtraWindow = false;
			isConfigurationSaved = false;
			
			activeEditGroupNr = scrFI.GetEditGroupsCount() - 1;
			activeEditElementNr = scrFI.GetEditElementsCount( activeEditGroupNr ) - 1;
			GameObject edit_element = scrFI.GetEditElement( activeEditGroupNr, activeEditElementNr );
			StartFade( true, edit_element );
			
			if( !scrFI.IsEditElementDisabled( activeEditGroupNr, activeEditElementNr ) ) {
				scrFI.SetEditElementDisabled( activeEditGroupNr, activeEditElementNr );
			}
		}

        if (sp.Contains(Event.current.mousePosition)) DrawSimpleBorder(sp, mainButtonBorderHover, 1);
		
		/// ---------------------------- ///
		/// EXIT BUTTON
		/// ---------------------------- ///
		sp = Gui.RectPC( 0.88f, 0.93f, 0.08f, 0.036f );
		mmButton = Gui.SetGuiTextFontSize( Texts.Get( "sketches_exit" ), 0.1f, 0.03f, mmButton );
		
		if( GUI.Button( sp, new GUIContent( Texts.Get( "sketches_exit" ), mainMenuIcons[22] ), mmButton ) ) {
			if( dbConnector != null ) {
				if( isConfigurationSaved ) {
					drawFlatSummary = false;
					drawSureWindow = false;
					drawExtraWindow = false;
					isConfigurationSaved = false;
					HideCustomMenu( true );
					
					drawMainMenuBody = false;
					scrMConB.SetCameraAnimationViewMode( false );
					scrMCamB.PlayAnimationCamera();
				} else {
					drawExtraWindow = true;
					drawSureWindow = true;
				}
			} else {
				drawFlatSummary = false;
				drawSureWindow = false;
				drawExtraWindow = false;
				isConfigurationSaved = false;
				HideCustomMenu( true );
				
				drawMainMenuBody = false;
				scrMConB.SetCameraAnimationViewMode( false );
				scrMCamB.PlayAnimationCamera();
			}
		}

        if (sp.Contains(Event.current.mousePosition)) DrawSimpleBorder(sp, mainButtonBorderHover, 1);
		
		/// ---------------------------- ///
		/// SURE WINDOW
		/// ---------------------------- ///
		if( drawExtraWindow ) {
			if( drawSureWindow ) {
				bool result = false;
				drawSureWindow = dbConnector.DrawMiddleScreenSureWindow( out result );
				if( !drawSureWindow ) {
					// A true result saves the configuration for a logged-in user and keeps the
					// summary open. A false result exits exactly as the exit button does.
					if( result ) {
						// user wants to save his configuration before exit
						if( dbConnector.IsUserLoggedIn() ) {
							dbConnector.Save();
							isConfigurationSaved = true;
						}
					} else {
						// user wants to exit without saving
						drawFlatSummary = false;
						drawSureWindow = false;
						drawExtraWindow = false;
						isConfigurationSaved = false;
						HideCustomMenu( true );
						
						drawMainMenuBody = false;
						scrMConB.SetCameraAnimationViewMode( false );
						scrMCamB.PlayAnimationCamera();
					}
				}
			} else if( dbConnector.IsErrorMsgShown() ) {
				drawExtraWindow = dbConnector.DrawMiddleScreenMessage();
			} else if( !dbConnector.IsUserLoggedIn() ) {
				bool is_btn_lgin_reg = false;
				drawExtraWindow = dbConnector.DrawMiddleScreenLoginFirstMenu( out is_btn_lgin_reg );
				// Closing the login prompt through its login or register button keeps the extra
				// window open. It also sets isConfigurationSaved, so a later exit goes through
				// without the confirm window.
				if( !drawExtraWindow && is_btn_lgin_reg ) {
					drawExtraWindow = true;
					isConfigurationSaved = true;
				}
			}
		}
	}

	/// <summary>
	/// Replaces the custom menu with the flat menu. It allocates one expanded flag per database
	/// set, all true, caches the button size from icon 5, and resets flatMenuWidth to 0.
	/// </summary>
	private void ShowFlatMenu()
	{
		drawFlatMenu = true;
		drawCustomMenu = false;
		
		ftSetsNb = FlatDB.FlatTypeDatabaseSetsCount();
		showSetContent = new bool[ftSetsNb];
		for( int i = 0; i < ftSetsNb; i++ ) {
			showSetContent[i] = true;
		}
		
		arButtonSize = Gui.GetImageSizePC( mainMenuIcons[5], icButton );
		flatMenuWidth = 0;
	}
}
