using UnityEngine;

public partial class GuiBehaviour : MonoBehaviour
    {
        void OnSylevikGUI()
        {
              // The editor branch runs only when drawFlatEditorMenu is true and a mode is set; in
              // every other case the normal menus are drawn.
              if (drawFlatEditorMenu == false || flatEditorMode == FlatEditorMode.None)
                {
                    if (drawInfoMenu == true)
                        DrawInfoMenu();
                    else
                        DrawLogo();
                    //show the main menu
                  
                    if (drawShortFlatSummary ==false )
                    {
                        // The main menu and the area gizmo menu never show together, and the main
                        // menu wins if both flags are set.
                        if (drawMainMenu == true)
                            DrawMainMenu();
                        else if (drawAreaGizmoMenu == true)
                            DrawAreaGizmoMenu();

                        // The same applies to the custom menu and the flat menu. The short flat
                        // summary replaces all four.
                        if (drawCustomMenu == true)
                            DrawCustomMenu();
                        else if (drawFlatMenu == true)
                            DrawFlatMenu();

                    }
                    else
                        DrawShortFlatSummary();

                    // show the flatoptions
                    if (optionsMenuNr != 0)
                        DrawOptionsMenu();

                    // The online status is shown only outside the editor.
                    if (quasatroConnector != null)
                        quasatroConnector.DrawOnline();

                    //check, if one object was selected
                    if ((scrMConB.GetFlatEditorScript() != null) && scrMConB.GetFlatEditorScript().IsSelection())
                    {
                        // The Selected mode set here only takes effect on the next GUI pass,
                        // because this pass has already drawn the normal menus.
                        flatEditorMode = FlatEditorMode.Selected;
                    }

                }else      {
                    //there is an editor

                    if (flatEditorMode == FlatEditorMode.Furnishing)
                    {

                        //draw the editor
                        scrMConB.GetFlatEditorScript().OnGUINow();


                        //check, if the mouse is over a special editor ui element
                        if (scrMConB.GetFlatEditorScript().IsCursorOverUI())
                        {
                            //hide the marker
                            scrMConB.MouseIsOnGui();
                        }

                        //but still draw the options menu
                        if ((scrMConB.GetFlatEditorScript().IsProductList() == false) && (optionsMenuNr != 0))
                        {
                            // In furnishing mode the options menu is left out while the product
                            // list is open. The Selected branch draws it without this check.
                            DrawOptionsMenu();
                        }

                        //editor was switched away from FURNISHING
                        if (scrMConB.GetFlatEditorScript().GetMode() != FlatEditor.Mode.FURNISHING)
                        {
                            // Going back to None makes the normal menus appear again from the next
                            // GUI pass.
                            flatEditorMode = FlatEditorMode.None;
                        }

                        //move the last hideobject to show the temporary objects
                        if (scrFI.IsHideObjectVisible(scrFI.GetHideObjectsCount() - 1))
                        {
                            // Only the last hide object is checked. This runs on every GUI pass
                            // for as long as that object reports as visible.
                            scrFI.ShowOrHideObject(scrFI.GetHideObjectsCount() - 1);
                        }

                    }
                    else if (flatEditorMode == FlatEditorMode.Selected) {
                        //draw the editor
                        scrMConB.GetFlatEditorScript().OnGUINow();

                        //check, if the mouse is over a special editor ui element
                        if (scrMConB.GetFlatEditorScript().IsCursorOverUI())
                        {
                            //hide the marker
                            scrMConB.MouseIsOnGui();
                        }

                        //but still draw the options menu
                        if (optionsMenuNr != 0)
                        {
                            DrawOptionsMenu();
                        }

                        //selection was cleared
                        if (scrMConB.GetFlatEditorScript().IsSelection() == false)
                        {
                            // When the selection is empty, the normal menus are drawn again from
                            // the next pass, which can switch back to Selected once something is
                            // picked.
                            flatEditorMode = FlatEditorMode.None;
                        }

                        //move the last hideobject to show the temporary objects
                        if (scrFI.IsHideObjectVisible(scrFI.GetHideObjectsCount() - 1))
                        {
                            scrFI.ShowOrHideObject(scrFI.GetHideObjectsCount() - 1);
                        }

                    }


                }
      

        }

        void OnPelsavikGUI()
        {

            // IMGUI draws later calls on top of earlier ones. Because of this the menus come
            // first, then the cursor and tooltips, and the map is drawn last.
            DrawPelsavikMainMenu();
            DrawPelsavikTopMenu();
            DrawPelsavikBottomMenu();


            if (drawCustomCursor == true)
                DrawCustomCursor();

            //tooltips are drawn over all other gui things
            if (showTooltips)
                DrawPelsavikTooltips();

            //map is drawn upon all
            if (scrMConB.AreMapsAvailable)
                DrawMap();


        }    
           

}
