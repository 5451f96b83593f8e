/*
 * Switches the GUI's menu content in two phases: a first switch undoes whatever the outgoing
 * content set up, then the state fields are updated, then a second switch prepares the incoming
 * content. The garden editor and the furnishings controller hand input and flat hit testing back
 * and forth, so each entry step that disables something has a matching teardown that enables it
 * again. The areaScreenshot and elevationScreenshot flags carry a pending camera reset across a
 * detour through MegaGrab. SetPelsavikMenuContent writes the content field without running either
 * phase.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class GuiBehaviour : MonoBehaviour
{
    /// <summary>
    /// Teardown runs before previousContent and pelsavikMenuContent are overwritten, so the
    /// teardown cases can compare the outgoing content with newContent and keep state that the
    /// incoming content still needs.
    /// </summary>
    public void ChangePelsavikMenuContent(MenuContent newContent)
    {
        // Re-selecting the current content returns here, so an active mode is not cancelled and
        // rebuilt.
        if (newContent == pelsavikMenuContent)
            return;

        // Keyed on the outgoing content; several cases skip their reset when newContent is a
        // companion view such as a replace mode or MegaGrab.
        switch(pelsavikMenuContent)
        {
            case MenuContent.Daytimes:
            {
                // Pairs with OnChangeDaytimeStart, which is called when Daytimes is entered.
                DaytimeController.Get.OnChangeDaytimeEnd();
                break;
            }
            case MenuContent.Vegetation:
            case MenuContent.GardenFurnishings:
            case MenuContent.GardenPaths:
            {
                // The three garden placement contents share one teardown: cancel the editor's
                // pending operation, re-enable flat hits and give input back to furnishings,
                // undoing what their entry cases did.
                GardenEditor.GetInstance().OnCancel(true);
                scrMConB.UseFlatHit(true);
                if (FurnishingsController.Get != null)
                    FurnishingsController.Get.UseInput = true;
                break;
            }
            case MenuContent.GardenSelection:
            {
                // Going to GardenReplace keeps the selection so ReplaceSelected mode has something
                // to act on; any other target clears it.
                if (newContent != MenuContent.GardenReplace)
                {
                    GardenEditor.GetInstance().ClearSelection();
                    scrMConB.UseFlatHit(true);
                    //Try to stop input for furnishing if needed
                    if (FurnishingsController.Get != null)
                        FurnishingsController.Get.UseInput = true;
                }
                break;
            }
            case MenuContent.HomeFurnishings2:
            {
                // Mirrors the garden placement teardown with the roles swapped, so furnishings are
                // cancelled and garden editor input is restored.
                FurnishingsController.Get.OnCancel(true);
                scrMConB.UseFlatHit(true);
                if (GardenEditor.GetInstance() != null)
                    GardenEditor.GetInstance().UseInput = true;
                break;
            }
            case MenuContent.HomeSelection2:
            {
                // As in GardenSelection, HomeReplace keeps the selection for the furnishings
                // ReplaceSelected mode.
                if (newContent != MenuContent.HomeReplace)
                {
                    FurnishingsController.Get.ClearSelection();
                    scrMConB.UseFlatHit(true);
                    if (GardenEditor.GetInstance() != null)
                        GardenEditor.GetInstance().UseInput = true;
                }
                break;
            }
            case MenuContent.Network:
            {
                // Leaving the network menu clears both the load and the save flag.
                Online.Get().LoadProject = false;
                Online.Get().SaveProject = false;
                break;
            }
            case MenuContent.EditOptions:
            {
                // The group and element indices fall back to -1 unless the target is
                // NotCustomizable, which keeps them; input on both editors is restored either way.
                if (newContent != MenuContent.NotCustomizable)
                {
                    activeEditGroupNr = activeEditElementNr = -1;
                }
                if (FurnishingsController.Get != null)
                    FurnishingsController.Get.UseInput = true;
                if (GardenEditor.GetInstance() != null)
                    GardenEditor.GetInstance().UseInput = true;
                break;
            }
            case MenuContent.EditList:
            {
                // EditList and EditOptions disable input on both editors when entered, so both are
                // re-enabled here.
                if (FurnishingsController.Get != null)
                    FurnishingsController.Get.UseInput = true;
                if (GardenEditor.GetInstance() != null)
                    GardenEditor.GetInstance().UseInput = true;
                break;
            }
            case MenuContent.HomeFurnishings:
            {
                // Moving from HomeFurnishings to HomeSelection keeps the FlatEditor open; any
                // other target closes it.
                if (newContent != MenuContent.HomeSelection)
                {
                    FlatEditor.GetInstance().Close(false);
                }
                break;
            }
            case MenuContent.HomeSelection:
            {
                FlatEditor.GetInstance().Close(false);
                scrMConB.UseFlatHit(true);
                break;
            }
            case MenuContent.AreaGizmo:
            {
                // Going to MegaGrab defers the reset by setting areaScreenshot; any other target
                // restores the default camera and the roof at once.
                if (newContent != MenuContent.MegaGrab)
                {
                    areaScreenshot = false;
                    scrMConB.SetCameraDeffaultViewMode();
                    if (!scrMConB.IsFlatNoLmRoofVisible())
                        scrMConB.EnableFlatNoLmRoof(true);
                }
                else
                {
                    areaScreenshot = true;
                }
                break;
            }
            case MenuContent.ElevationBackground:
            {
                // Same deferral as AreaGizmo, but only when a GraphicBackground exists; otherwise
                // nothing is reset or recorded.
                if (GraphicBackground.Get != null)
                {
                    if (newContent != MenuContent.MegaGrab)
                    {
                        elevationScreenshot = false;
                        scrMConB.SetCameraDeffaultViewMode();
                        GraphicBackground.Get.ShowBackground(false);
                    }
                    else
                    {
                        elevationScreenshot = true;
                    }
                }
                break;
            }
            case MenuContent.MegaGrab:
            {
                // Runs the reset deferred by the screenshot flags unless the user returns to one
                // of the two screenshot sources. Example: AreaGizmo, then MegaGrab, then Design
                // leaves areaScreenshot true, so the default camera and the roof come back on the
                // way to Design. The elevation branch is checked first.
                if (newContent != MenuContent.ElevationBackground && newContent != MenuContent.AreaGizmo)
                {
                    if (elevationScreenshot == true)
                    {
                        elevationScreenshot = false;
                        scrMConB.SetCameraDeffaultViewMode();
                        GraphicBackground.Get.ShowBackground(false);
                    }
                    else if (areaScreenshot == true)
                    {
                        areaScreenshot = false;
                        scrMConB.SetCameraDeffaultViewMode();
                        if (!scrMConB.IsFlatNoLmRoofVisible())
                            scrMConB.EnableFlatNoLmRoof(true);
                    }
                }
                break;
            }
        }


        // previousContent is read later by the HomeFurnishings2 setup to decide whether to move
        // the camera.
        previousContent = pelsavikMenuContent;
        pelsavikMenuContent = newContent;


        // Setup keyed on the new content; contents without a case only get the field update above.
        switch (pelsavikMenuContent)
        {
            case MenuContent.Daytimes:
            {
                DaytimeController.Get.OnChangeDaytimeStart();
                break;
            }

            case MenuContent.AreaGizmo:
            {
                //set area gizmo view mode
                scrMConB.SetAreaGizmoViewMode();
                break;
            }

            //--------------------------------------------------------------------------
            //Garden mode
            case MenuContent.Vegetation:
            {
                // Each placement content picks a GardenEditor mode, turns off flat hits and takes
                // input away from furnishings; the matching teardown case restores both.
                GardenEditor.GetInstance().SetMode(GardenEditor.Mode.SinglePlant);
                scrMConB.UseFlatHit(false);
                
                //Try to stop input for furnishing if needed
                if (FurnishingsController.Get != null)
                    FurnishingsController.Get.UseInput = false;
                break;
            }
            case MenuContent.GardenFurnishings:
            {
                GardenEditor.GetInstance().SetMode(GardenEditor.Mode.SingleObject);
                scrMConB.UseFlatHit(false);

                //Try to stop input for furnishing if needed
                if (FurnishingsController.Get != null)
                    FurnishingsController.Get.UseInput = false;
                break;
            }
            case MenuContent.GardenPaths:
            {
                GardenEditor.GetInstance().SetMode(GardenEditor.Mode.PathLine);
                scrMConB.UseFlatHit(false);

                //Try to stop input for furnishing if needed
                if (FurnishingsController.Get != null)
                    FurnishingsController.Get.UseInput = false;
                break;
            }
            case MenuContent.GardenSelection:
            {
                // Leaves flat edit mode for garden edit mode when it is active; otherwise the edit
                // mode is not changed.
                if (scrMConB.FlatEditMode)
                    scrMConB.OnGardenEditMode();
                scrMConB.UseFlatHit(false);
                //Try to stop input for furnishing if needed
                if (FurnishingsController.Get != null)
                    FurnishingsController.Get.UseInput = false;
                break;
            }
            case MenuContent.GardenReplace:
            {
                // Only the mode changes; flat hits and input stay as GardenSelection left them,
                // because its teardown skipped them for this target.
                GardenEditor.GetInstance().SetMode(GardenEditor.Mode.ReplaceSelected);
                break;
            }

            //--------------------------------------------------------------------------
            //Home mode
            case MenuContent.HomeFurnishings2:
            {
                // The selected category is reset to -1 before the furnishings controller enters
                // SingleObject mode.
                selectedCategoryHF = -1;
                FurnishingsController.Get.SetMode(FurnishingsController.Mode.SingleObject);
                // Object 2 is hidden when it is visible: while it shows, FlatInfo switches the
                // furnishings off. ShowOrHideObject toggles it, so the visibility check is needed.
                if (scrFI.IsHideObjectVisible(2))
                    scrFI.ShowOrHideObject(2);

                // The camera is moved to the main start point only when arriving from outside the
                // HomeSelection2/HomeReplace group, so coming back from selecting or replacing
                // keeps the current view.
                if (previousContent != MenuContent.HomeSelection2 && previousContent != MenuContent.HomeReplace)
                {
                    if (StartPointsController.Get != null)
                    {
                        // The walking view mode is switched on first unless view mode number 1 is
                        // already active, then the camera is placed at the start point's position
                        // and rotation.
                        if (scrMCamB.GetViewModeNr() != 1)
                            scrMConB.SetCameraWalkingViewMode();
                        scrMCamB.SetWalkingMode(
                                    StartPointsController.Get.mainStartPoint.transform.position,
                                    StartPointsController.Get.mainStartPoint.transform.rotation);
                        StartPoint sp = StartPointsController.Get.mainStartPoint.GetComponent<StartPoint>();
                        // The map ID is taken from the start point's StartPoint component only
                        // when it has one.
                        if (sp != null)
                            SetMapID(sp.mapID);
                    }
                    else
                        Debug.LogError("NULL");
                }
                // Takes flat hits and garden input away while furnishing; the HomeFurnishings2
                // teardown gives them back.
                scrMConB.UseFlatHit(false);
                if (GardenEditor.GetInstance() != null)
                    GardenEditor.GetInstance().UseInput = false;
                break;
            }
            case MenuContent.HomeSelection2:
            {
                // Enters flat edit mode only if it is not already on.
                if (!scrMConB.FlatEditMode)
                    scrMConB.OnFlatEditMode();
                scrMConB.UseFlatHit(false);
                if (GardenEditor.GetInstance() != null)
                    GardenEditor.GetInstance().UseInput = false;
                break;
            }
            case MenuContent.HomeReplace:
            {
                // Only the mode changes, mirroring GardenReplace on the furnishings side.
                FurnishingsController.Get.SetMode(FurnishingsController.Mode.ReplaceSelected);
                break;
            }
            case MenuContent.HomeFurnishings:
            {
                // The filter mode is set before forcing FURNISHING mode and resetting the tree
                // level selection with 0 and -1.
                FlatEditor.GetInstance().SetFilterMode(FlatEditor.FilteringMode.INTERIOR_DESIGN);
                FlatEditor.GetInstance().ForceMode(FlatEditor.Mode.FURNISHING);
                FlatEditor.GetInstance().SetTreeLvlSelection(0, -1);
                break;
            }
            case MenuContent.HomeSelection:
            {
                //set flat edit mode
                if (!scrMConB.FlatEditMode)
                    scrMConB.OnFlatEditMode();
                scrMConB.UseFlatHit(false);
                break;
            }

            //--------------------------------------------------------------------------
            case MenuContent.Design:
            {
                // When a first floor exists it is enabled if needed and unhidden; default
                // hide-object activity is restored whether or not it exists.
                if (scrFI.IsFirstFloorAvailable)
                {
                    if (!scrFI.FirstFloorEnabled)
                    {
                        scrFI.FirstFloorEnabled = true;
                    }
                    scrFI.HideFirstFloor(false);
                }
                
                scrFI.HideObjects_SetDefaultActivity();
                break;
            }

            //--------------------------------------------------------------------------
            //Edit groups
            case MenuContent.EditList:
            // Both edit contents take input away from both editors; their teardown cases give it
            // back.
            case MenuContent.EditOptions:
            {
                if (FurnishingsController.Get != null)
                    FurnishingsController.Get.UseInput = false;
                if (GardenEditor.GetInstance() != null)
                    GardenEditor.GetInstance().UseInput = false;
                break;
            }
        }
    }


    /// <summary>
    /// Writes the field directly with no teardown, no setup, no same-content guard and no update of
    /// previousContent, so the modes tied to the old content stay as they were.
    /// </summary>
    public void SetPelsavikMenuContent(MenuContent newContent)
    {
        pelsavikMenuContent = newContent;
    }
}
