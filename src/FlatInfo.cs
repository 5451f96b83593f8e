/*
 * Keeps the per-flat data that a loader fills through Init and Add calls and that the runtime then
 * switches at will. That data covers hide elements, which are shown or hidden with their scrap
 * pieces and an optional exceptive partner, plus edit groups with their indoor and outdoor display
 * order, the surroundings and first-floor switches, the garden and fence swap between default and
 * custom content, color schemes and extension variants. Each Init method allocates the array or
 * struct that the matching Add or Set methods index into, so Init has to run first. The
 * surroundings and first-floor switches write straight into the hide-element array. The fence and
 * color-scheme code reach their targets through GetEditElement by group and element number. Garden
 * and fence customisation park the original objects under an inactive holder, and the default call
 * moves them back and destroys that holder.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Every transform.Find path and every holder object in this component is relative to, or parented
/// under, this component's own transform.
/// </summary>
public class FlatInfo : MonoBehaviour
{
    /// <summary>
    /// An array of structs. The code writes through hideElements[nr].field each time, which changes
    /// the stored entry; copying an entry into a local first would only change the copy.
    /// </summary>
    private FlatTypeHideElement[] hideElements;
    /// <summary>
    /// Holds scrap objects while their hide element is hidden; InitHideObjectsData creates it.
    /// </summary>
    private GameObject scrapObjectsTempParent;
    
    private FlatEditGroup[] editGroups;
    /// <summary>
    /// Set to true once any edit group's order differs from its index, and never reset here. It
    /// selects the list-building branch in InitEditGroupsLocations.
    /// </summary>
    private bool customOrder = false;
    private List<CustomOrderGroup> outdoorList;
    private List<CustomOrderGroup> indoorList;
    private int outdoorGroupsCount = 0;
    private int indoorGroupsCount = 0;
    private bool isOutdoorListShown;
    private bool isIndoorListShown;

    private FlatTypeHideSurroundings hideSurroundings;
    private bool areSurroundingsAvailable = false;
    private bool areSurroundingsVisible = true;
    private bool areSurroundingsEnabled = true;

    private FirstFloorData hideFirstFloor;
    private bool isFirstFloorAvailable = false;
    private bool firstFloorEnabled = true;
    private GameObject firstFloorTempParent;

    /// <summary>
    /// Transform paths relative to this object, read by the garden swap and exposed through the
    /// getters below.
    /// </summary>
    private string[] objectsToDelete;

    /// <summary>
    /// gardenDefault doubles as the mode flag: null means the default garden is in place, and
    /// non-null means the original content is parked under it.
    /// </summary>
    private GameObject gardenDefault;
    private GameObject gardenNoLm;

    /// <summary>
    /// Both start with every field at -1, meaning unset, until InitPostData or InitBaseData runs.
    /// </summary>
    private FenceData postData = new FenceData();
    private FenceData baseData = new FenceData();
    private GameObject fenceDefault;

    private ColorSchemeObject[] colorSchemeObjects;
    /// <summary>
    /// Indexed as [scheme][object], with each row as long as colorSchemeObjects. Entries stay null
    /// until an Add call fills them.
    /// </summary>
    private ColorScheme[][] colorSchemes;

    private FlatTypeElevationElement elevationData;
    private FlatTypeExtensionElement[] extensionData;

    public void Start()
    {
        // Only when running in the editor, each renderer's material shaders are looked up again by
        // name and assigned back.
        if(Application.isEditor)
        {
            Renderer[] rs = GetComponentsInChildren<Renderer>();
            foreach (Renderer r in rs)
            {
                // Renderer.materials returns a copy of the array, so the changed array is written
                // back through r.materials afterwards.
                Material[] ms = r.materials;
                foreach (Material m in ms)
                {
                    m.shader = Shader.Find(m.shader.name);
                }
                r.materials = ms;
            }
        }
    }

    public void InitHideObjectsData(int nb)
    {
        // Allocates default element slots with null arrays, which AddHideObjectData then fills by
        // index, and creates the scrap holder under this object.
        hideElements = new FlatTypeHideElement[nb];
        scrapObjectsTempParent = new GameObject("scrap_temp_parent");
        scrapObjectsTempParent.transform.parent = transform;
    }
    
    /// <summary>
    /// Registers element nr, starting visible and not disabled. Each scrap object's current parent
    /// is recorded so that hiding can park it under the holder and showing can put it back, so
    /// every scrap object needs a parent at this point. exceptiveHO names another element that is
    /// turned off when this one is turned on; a negative value means none.
    /// </summary>
    public void AddHideObjectData(int nr, GameObject[] objects, GameObject[] sObjects, int exceptiveHO, bool dActivity, bool cDaytimeOnly)
    {
        hideElements[nr].hideObjects = objects;
        hideElements[nr].isHideElementVisible = true;
        hideElements[nr].isHideElementDisabled = false;
        hideElements[nr].scrapElements = sObjects;
        hideElements[nr].scrapParents = new GameObject[sObjects.Length];
        for (int i = 0; i < hideElements[nr].scrapElements.Length; i++)
        {
            hideElements[nr].scrapParents[i] = hideElements[nr].scrapElements[i].transform.parent.gameObject;
        }
        hideElements[nr].exceptiveHideObjectNr = exceptiveHO;
        hideElements[nr].defaultActivity = dActivity;
        hideElements[nr].customDaytimeOnly = cDaytimeOnly;

        // Daytime-only hide objects are moved out of the flat, under the DaytimeController's
        // transform when one exists and otherwise to the scene root.
        if(cDaytimeOnly)
        {
            for (int i = 0; i < hideElements[nr].hideObjects.Length; i++)
            {
                if (DaytimeController.Get != null)
                {
                    hideElements[nr].hideObjects[i].transform.parent = DaytimeController.Get.transform;
                }
                else
                {
                    hideElements[nr].hideObjects[i].transform.parent = null;
                }
            }
        }
    }
    
    /// <summary>
    /// Toggles element nr. If element 4 is visible, its hide objects are deactivated and its scrap
    /// objects are deactivated and parked under the holder. If it was hidden, it becomes visible;
    /// when its exceptive partner is visible, currentVisibility is false here, so writing it
    /// switches the partner off.
    /// </summary>
    public void ShowOrHideObject(int nr)
    {
        // A number at or past the array length logs an error and changes nothing.
        if (nr < hideElements.Length)
        {
            bool currentVisibility = hideElements[nr].isHideElementVisible;

            //basic visibility set
            hideElements[nr].isHideElementVisible = !currentVisibility;
            for (int i = 0; i < hideElements[nr].hideObjects.Length; i++)
            {
                hideElements[nr].hideObjects[i].SetActive(!currentVisibility);
            }
            for (int i = 0; i < hideElements[nr].scrapElements.Length; i++)
            {
                // When hiding, scrap objects are deactivated before being reparented; when
                // showing, they are reparented before being activated.
                if (!hideElements[nr].isHideElementVisible)
                {
                    hideElements[nr].scrapElements[i].SetActive(false);
                    hideElements[nr].scrapElements[i].transform.parent = scrapObjectsTempParent.transform;
                }
                else
                {
                    hideElements[nr].scrapElements[i].transform.parent = hideElements[nr].scrapParents[i].transform;
                    hideElements[nr].scrapElements[i].SetActive(true);
                }
            }

            //exceptives
            if (hideElements[nr].isHideElementVisible)
            {
                int exceptiveNr = hideElements[nr].exceptiveHideObjectNr;
                if (exceptiveNr >= 0 && hideElements[exceptiveNr].isHideElementVisible)
                {
                    hideElements[exceptiveNr].isHideElementVisible = currentVisibility;
                    for (int i = 0; i < hideElements[exceptiveNr].hideObjects.Length; i++)
                    {
                        hideElements[exceptiveNr].hideObjects[i].SetActive(currentVisibility);
                    }
                    for (int i = 0; i < hideElements[exceptiveNr].scrapElements.Length; i++)
                    {
                        if (!hideElements[exceptiveNr].isHideElementVisible)
                        {
                            hideElements[exceptiveNr].scrapElements[i].SetActive(false);
                            hideElements[exceptiveNr].scrapElements[i].transform.parent = scrapObjectsTempParent.transform;
                        }
                        else
                        {
                            hideElements[exceptiveNr].scrapElements[i].transform.parent = hideElements[exceptiveNr].scrapParents[i].transform;
                            hideElements[exceptiveNr].scrapElements[i].SetActive(true);
                        }
                    }
                }
            }

            //addicional needs
            if (nr == 2 && FurnishingsController.Get != null)
            {
                FurnishingsController.Get.EnableFurnishings(!hideElements[nr].isHideElementVisible);
            }
		}
        else
        {
            Debug.LogError("Can't find hide element with nr " + nr + "!");
        }
    }

    /// <summary>
    /// Sets element nr to an explicit state, with the same scrap and exceptive handling as
    /// ShowOrHideObject, and the partner ends up off whenever nr ends up visible. Unlike the
    /// toggle, it makes no furnishings call for element 2. The default reset and the first-floor
    /// switch use it.
    /// </summary>
    private void EnableHideObject(int nr, bool enable)
    {
        if (nr < hideElements.Length)
        {
            hideElements[nr].isHideElementVisible = enable;
            for (int i = 0; i < hideElements[nr].hideObjects.Length; i++)
            {
                hideElements[nr].hideObjects[i].SetActive(enable);
            }
            for (int i = 0; i < hideElements[nr].scrapElements.Length; i++)
            {
                if (!hideElements[nr].isHideElementVisible)
                {
                    hideElements[nr].scrapElements[i].SetActive(false);
                    hideElements[nr].scrapElements[i].transform.parent = scrapObjectsTempParent.transform;
                }
                else
                {
                    hideElements[nr].scrapElements[i].transform.parent = hideElements[nr].scrapParents[i].transform;
                    hideElements[nr].scrapElements[i].SetActive(true);
                }
            }

            if (hideElements[nr].isHideElementVisible)
            {
                int exceptiveNr = hideElements[nr].exceptiveHideObjectNr;
                if (exceptiveNr >= 0 && hideElements[exceptiveNr].isHideElementVisible)
                {
                    hideElements[exceptiveNr].isHideElementVisible = false;
                    for (int i = 0; i < hideElements[exceptiveNr].hideObjects.Length; i++)
                    {
                        hideElements[exceptiveNr].hideObjects[i].SetActive(false);
                    }
                    for (int i = 0; i < hideElements[exceptiveNr].scrapElements.Length; i++)
                    {
                        if (!hideElements[exceptiveNr].isHideElementVisible)
                        {
                            hideElements[exceptiveNr].scrapElements[i].SetActive(false);
                            hideElements[exceptiveNr].scrapElements[i].transform.parent = scrapObjectsTempParent.transform;
                        }
                        else
                        {
                            hideElements[exceptiveNr].scrapElements[i].transform.parent = hideElements[exceptiveNr].scrapParents[i].transform;
                            hideElements[exceptiveNr].scrapElements[i].SetActive(true);
                        }
                    }
                }
            }
        }
        else
        {
            Debug.LogError("Can't find hide element with nr " + nr + "!");
        }
    }

    /// <summary>
    /// Restores every element to its registered default. The disabled flag is cleared first, then
    /// EnableHideObject runs only for elements whose visibility differs, in index order, so turning
    /// one on can also hide its exceptive partner.
    /// </summary>
    public void HideObjects_SetDefaultActivity()
    {
        for (int i = 0; i < hideElements.Length; i++)
        {
            if(IsHideObjectDisabled(i))
            {
                DisableHideObject(i, false);
            }
            if (hideElements[i].defaultActivity != IsHideObjectVisible(i))
            {
                EnableHideObject(i, hideElements[i].defaultActivity);
            }
        }
    }
    
    /// <summary>
    /// An out-of-range number logs an error and returns false; the two getters below behave the
    /// same way.
    /// </summary>
    public bool IsHideObjectVisible(int nr)
    {
        if (nr < hideElements.Length)
        {
            return hideElements[nr].isHideElementVisible;
        }
        else
        {
            Debug.LogError("Can't find hide element with nr " + nr + "!");
            return false;
        }
    }

    public bool IsHideObjectDisabled(int nr)
    {
        if (nr < hideElements.Length)
        {
            return hideElements[nr].isHideElementDisabled;
        }
        else
        {
            Debug.LogError("Can't find hide element with nr " + nr + "!");
            return false;
        }
    }

    public bool IsHideObjectDaytimeOnly(int nr)
    {
        if (nr < hideElements.Length)
        {
            return hideElements[nr].customDaytimeOnly;
        }
        else
        {
            Debug.LogError("Can't find hide element with nr " + nr + "!");
            return false;
        }
    }

    /// <summary>
    /// Only stores the flag; visibility and the GameObjects are left as they are.
    /// </summary>
    public void DisableHideObject(int nr, bool disable = true)
    {
        if (nr < hideElements.Length)
        {
            hideElements[nr].isHideElementDisabled = disable;
        }
        else
        {
            Debug.LogError("Can't find hide element with nr " + nr + "!");
        }
    }

    /// <summary>
    /// Resets only the stored flags to visible; no GameObject is activated.
    /// </summary>
    public void ResetHideObjectsVisibility()
    {
        for (int i = 0; i < hideElements.Length; i++)
        {
            hideElements[i].isHideElementVisible = true;
        }
    }

    public int GetHideObjectsCount()
    {
        return hideElements.Length;
    }





    public bool UseCustomOrder
    {
        get { return customOrder; }
    }

    public List<CustomOrderGroup> OutdoorList
    {
        get { return outdoorList; }
    }
    public List<CustomOrderGroup> IndoorList
    {
        get { return indoorList; }
    }

    /// <summary>
    /// Allocates the group slots that InitEditGroup fills by index, so it has to run before
    /// InitEditGroup and AddEditElement.
    /// </summary>
    public void InitEditGroups(int nb)
    {
        editGroups = new FlatEditGroup[nb];
    }
    
    /// <summary>
    /// Allocates the group's element slots and records whether it is outdoor and its display order.
    /// If group 3 is given order 5, customOrder is set, and it stays true even when later groups
    /// match their index.
    /// </summary>
    public void InitEditGroup(int groupNr, int nb, bool isOutdoor, int order)
    {
        editGroups[groupNr].editElements = new FlatEditElement[nb];
        editGroups[groupNr].isDisabled = false;
        editGroups[groupNr].isShown = false;
        editGroups[groupNr].isOutdoor = isOutdoor;
        editGroups[groupNr].order = order;
        if (groupNr != order)
        {
            customOrder = true;
        }
    }

    /// <summary>
    /// Only groupNr is range-checked here, and the error text reads obj.name.
    /// </summary>
    public void AddEditElement(int groupNr, int elementNr, GameObject obj)
    {
        if (groupNr < editGroups.Length)
        {
            editGroups[groupNr].editElements[elementNr].element = obj;
            editGroups[groupNr].editElements[elementNr].isDisabled = false;
        }
        else
        {
            Debug.LogError("Bad group nr: " + groupNr + "\nObject: " + obj.name);
        }
    }

    public int GetEditGroupsCount()
    {
        return editGroups.Length;
    }

    public int GetEditElementsCount(int groupNr)
    {
        return editGroups[groupNr].editElements.Length;
    }

    /// <summary>
    /// Returns null instead of throwing when groupNr or elementNr is at or past its array length.
    /// The post, base and color-scheme lookups go through here.
    /// </summary>
    public GameObject GetEditElement(int groupNr, int elementNr)
    {
        if(editGroups.Length > groupNr && editGroups[groupNr].editElements.Length > elementNr)
        {
            return editGroups[groupNr].editElements[elementNr].element;
        }
        return null;
    }

    public bool IsEditGroupDisabled(int groupNr)
    {
        return editGroups[groupNr].isDisabled;
    }

    public bool IsEditGroupShown(int groupNr)
    {
        return editGroups[groupNr].isShown;
    }

    public bool IsOutdoorGroup(int groupNr)
    {
        return editGroups[groupNr].isOutdoor;
    }

    public bool IsEditElementDisabled(int groupNr, int elementNr)
    {
        return editGroups[groupNr].editElements[elementNr].isDisabled;
    }

    public void SetEditGroupDisabled(int groupNr)
    {
        editGroups[groupNr].isDisabled = true;
    }

    public void SetEditElementDisabled(int groupNr, int elementNr)
    {
        editGroups[groupNr].editElements[elementNr].isDisabled = true;
    }

    /// <summary>
    /// With onlyOneGroupShown, showing a group first clears the shown flag on every group, so at
    /// most one group is shown; hiding a group leaves the others alone.
    /// </summary>
    public void SetEditGroupShown(int groupNr, bool shown, bool onlyOneGroupShown = true)
    {
        if(onlyOneGroupShown && shown)
        {
            for (int i = 0; i < editGroups.Length; i++)
            {
                editGroups[i].isShown = false;
            }
        }
        editGroups[groupNr].isShown = shown;
    }

    public int OutdoorGroupsCount
    {
        get { return outdoorGroupsCount; }
    }

    public int IndoorGroupsCount
    {
        get { return indoorGroupsCount; }
    }

    public bool OutdoorListShown
    {
        get { return isOutdoorListShown; }
    }

    public bool IndoorListShown
    {
        get { return isIndoorListShown; }
    }

    /// <summary>
    /// Counts indoor and outdoor groups, and with customOrder also builds named CustomOrderGroup
    /// lists sorted for display. Names come from Texts.Get with a key built from the arguments:
    /// flatSet 1, flatNr 4 and group 2 give "flatTypes_s1f4_g2".
    /// </summary>
    public void InitEditGroupsLocations(int flatSet, int flatNr)
    {
        if (customOrder)
        {
            indoorList = new List<CustomOrderGroup>();
            outdoorList = new List<CustomOrderGroup>();

            for (int i = 0; i < editGroups.Length; i++)
            {
                CustomOrderGroup cog;
                cog = new CustomOrderGroup();
                cog.name = Texts.Get("flatTypes_s" + flatSet + "f" + flatNr + "_g" + i);
                cog.orgGroupNr = i;
                if (editGroups[i].isOutdoor)
                {
                    outdoorList.Add(cog);
                }
                else
                {
                    indoorList.Add(cog);
                }
            }
            SortOutdoorList();
            SortIndoorList();
            outdoorGroupsCount = outdoorList.Count;
            indoorGroupsCount = indoorList.Count;
        }
        else
        {
            // Without custom order, the counters are incremented from their current values, which
            // start at 0. No lists are created, so OutdoorList and IndoorList stay null.
            for (int i = 0; i < editGroups.Length; i++)
            {
                if (editGroups[i].isOutdoor)
                {
                    outdoorGroupsCount++;
                }
                else
                {
                    indoorGroupsCount++;
                }
            }
        }
    }

    /// <summary>
    /// A bubble sort on each group's order value: Reverse(i, 2) swaps neighbours, and each pass
    /// shrinks the range by one. Orders [3,1,2] become [1,3,2] and then [1,2,3] in the first pass.
    /// Equal orders are never swapped, so ties keep group-index order, and with 0 or 1 entries the
    /// single pass does nothing.
    /// </summary>
    private void SortOutdoorList()
    {
        int end = outdoorList.Count;
        do
        {
            for (int i = 0; i < end - 1; i++)
            {
                CustomOrderGroup cog = outdoorList[i];
                CustomOrderGroup cogNext = outdoorList[i + 1];

                if (editGroups[cog.orgGroupNr].order > editGroups[cogNext.orgGroupNr].order)
                {
                    outdoorList.Reverse(i, 2);
                }
            }
            end--;
        } while (end > 1);
    }

    /// <summary>
    /// Bubble-sorts by localized name using string.Compare, then moves some names to the end for
    /// display.
    /// </summary>
    private void SortIndoorList()
    {
        int end = indoorList.Count;
        do
        {
            for (int i = 0; i < end - 1; i++)
            {
                CustomOrderGroup cog = indoorList[i];
                CustomOrderGroup cogNext = indoorList[i + 1];

                int order = string.Compare(cog.name, cogNext.name);
                if (order > 0)
                {
                    indoorList.Reverse(i, 2);
                }
            }
            end--;
        } while (end > 1);


        // Every name containing "schody", in any case, is moved to the end in its existing order.
        // After a move, i-- rechecks the item that shifted into slot i, and end-- keeps moved
        // items from being visited again. [A, schodyX, B] becomes [A, B, schodyX], and the scan
        // stops before the moved entry.
        end = indoorList.Count;
        for (int i = 0; i < end; i++)
        {
            if (indoorList[i].name.ToLower().Contains("schody"))
            {
                indoorList.Add(indoorList[i]);
                indoorList.RemoveAt(i);
                i--;
                end--;
            }
        }

        // After that, only the first name containing "stolarka" is moved to the very end, behind
        // the "schody" entries.
        for (int i = 0; i < indoorList.Count; i++)
        {
            if (indoorList[i].name.ToLower().Contains("stolarka"))
            {
                indoorList.Add(indoorList[i]);
                indoorList.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// With onlyOneListShown, showing the outdoor list hides the indoor list; SetIndoorListShown
    /// does the same the other way round.
    /// </summary>
    public void SetOutdoorListShown(bool shown, bool onlyOneListShown = true)
    {
        if (onlyOneListShown && shown)
        {
            isIndoorListShown = false;
        }
        isOutdoorListShown = shown;
    }

    public void SetIndoorListShown(bool shown, bool onlyOneListShown = true)
    {
        if (onlyOneListShown && shown)
        {
            isOutdoorListShown = false;
        }
        isIndoorListShown = shown;
    }



    public struct FlatEditElement
    {
        public GameObject element;
        public bool isDisabled;
    }

    /// <summary>
    /// Held by value in editGroups, so writes have to go through the array index, as with
    /// hideElements.
    /// </summary>
    private struct FlatEditGroup
    {
        public FlatEditElement[] editElements;
        public bool isDisabled;
        public bool isShown;
        public bool isOutdoor;
        public int order;
    }

    /// <summary>
    /// orgGroupNr maps a sorted list entry back to its index in editGroups.
    /// </summary>
    public struct CustomOrderGroup
    {
        public string name;
        public int orgGroupNr;
    }

    public bool AreSurroundingsAvailable
    {
        get { return areSurroundingsAvailable; }
    }

    public bool AreSurroundingsVisible
    {
        get { return areSurroundingsVisible; }
    }

    public bool AreSurroundingsEnabled
    {
        get { return areSurroundingsEnabled; }
		set { areSurroundingsEnabled = value; }
    }

    /// <summary>
    /// Marks surroundings as available; AddSurroundingsData has to follow before HideSurroundings
    /// is called.
    /// </summary>
    public void InitSurroundingsData()
    {
        hideSurroundings = new FlatTypeHideSurroundings();
        areSurroundingsAvailable = true;
    }

    public void AddSurroundingsData(GameObject[] objs, int[] nrs)
    {
        hideSurroundings.surroundings = objs;
        hideSurroundings.hideElementsNr = nrs;
    }

    /// <summary>
    /// Sets each surroundings object active opposite to hide. For each listed hide element it also
    /// sets visibility and the disabled flag directly and toggles that element's hide objects. This
    /// bypasses EnableHideObject, so scrap objects and exceptive partners are not touched. The
    /// garden_no_lm copy and the skybox follow the same state.
    /// </summary>
    public void HideSurroundings(bool hide)
    {
        for (int i = 0; i < hideSurroundings.surroundings.Length; i++)
        {
            hideSurroundings.surroundings[i].SetActive(!hide);
        }
        for (int i = 0; i < hideSurroundings.hideElementsNr.Length; i++)
        {
            int elementNr = hideSurroundings.hideElementsNr[i];
            hideElements[elementNr].isHideElementVisible = !hide;
            hideElements[elementNr].isHideElementDisabled = hide;
            for (int j = 0; j < hideElements[elementNr].hideObjects.Length; j++)
            {
                hideElements[elementNr].hideObjects[j].SetActive(!hide);
            }
        }
        SetGardenNoLmActive(!hide);
        if(MainControllerBehaviour.Get != null)
        {
            MainControllerBehaviour.Get.EnableSkybox(!hide);
        }

        areSurroundingsVisible = !hide;
    }

    public struct FlatTypeHideSurroundings
    {
        public GameObject[] surroundings;
        public int[] hideElementsNr;
    }

    public bool IsFirstFloorAvailable
    {
        get { return isFirstFloorAvailable; }
    }

    public bool FirstFloorEnabled
    {
        get { return firstFloorEnabled; }
		set { firstFloorEnabled = value; }
    }

    public bool IsFirstFloorVisible
    {
        get { return hideFirstFloor.isVisible; }
    }

    /// <summary>
    /// Has to come before AddFirstFloorData; until that call, IsFirstFloorVisible reads the
    /// struct's default of false.
    /// </summary>
    public void InitFirstFloorData()
    {
        hideFirstFloor = new FirstFloorData();
        isFirstFloorAvailable = true;
    }

    /// <summary>
    /// Each scrap set takes its parent from its first object, so every set needs at least one
    /// object. Objects with a different parent only log a warning, and on restore they go under the
    /// first object's parent. shouldHideElementBeVisible gets one slot per listed hide element, and
    /// a temp_parent holder is created under this object.
    /// </summary>
    public void AddFirstFloorData(GameObject[] fObjs, int[] hNrs, GameObject[][] sObjs, float borderHeight)
    {
        hideFirstFloor.isVisible = true;
        hideFirstFloor.flatElements = fObjs;
        hideFirstFloor.hideElementsNr = hNrs;
        hideFirstFloor.shouldHideElementBeVisible = new bool[hNrs.Length];
        hideFirstFloor.scrapElements = sObjs;
        hideFirstFloor.floorsBorderFromGround = borderHeight;
        hideFirstFloor.scrapParents = new GameObject[hideFirstFloor.scrapElements.Length];
        for (int i = 0; i < hideFirstFloor.scrapElements.Length; i++)
        {
            hideFirstFloor.scrapParents[i] = hideFirstFloor.scrapElements[i][0].transform.parent.gameObject;
            for (int j = 1; j < hideFirstFloor.scrapElements[i].Length; j++)
            {
                if(hideFirstFloor.scrapParents[i] != hideFirstFloor.scrapElements[i][j].transform.parent.gameObject)
                {
                    Debug.LogWarning("Game object named " + hideFirstFloor.scrapElements[i][j].name + " at position " + j + " in set " + i + " has diffrent parent then " + hideFirstFloor.scrapParents[i].name + "!");
                }
            }
        }
        firstFloorTempParent = new GameObject("temp_parent");
        firstFloorTempParent.transform.parent = transform;
    }

    /// <summary>
    /// Does nothing unless InitFirstFloorData has run. Hiding records each listed hide element's
    /// visibility, marks it disabled and turns it off. Showing clears the flag and turns back on
    /// only the elements recorded as visible. If elements [5,7] have 5 visible and 7 hidden, after
    /// hide and then show, 5 is visible again and 7 stays hidden.
    /// </summary>
    public void HideFirstFloor(bool hide)
    {
        if (isFirstFloorAvailable)
        {
            for(int i = 0; i < hideFirstFloor.hideElementsNr.Length; i++)
            {
                int index = hideFirstFloor.hideElementsNr[i];
                if(hide)
                {
                    hideElements[index].isHideElementDisabled = true;

                    hideFirstFloor.shouldHideElementBeVisible[i] = hideElements[index].isHideElementVisible;
                    if(hideElements[index].isHideElementVisible)
                    {
                        EnableHideObject(index, false);
                    }
                }
                else
                {
                    hideElements[index].isHideElementDisabled = false;

                    if(hideFirstFloor.shouldHideElementBeVisible[i])
                    {
                        EnableHideObject(index, true);
                    }
                }
            }

            for (int i = 0; i < hideFirstFloor.flatElements.Length; i++)
            {
                hideFirstFloor.flatElements[i].SetActive(!hide);
            }

            // Scrap objects are parked under temp_parent while hidden and returned to their set's
            // recorded parent when shown.
            for (int i = 0; i < hideFirstFloor.scrapElements.Length; i++)
            {
                for (int j = 0; j < hideFirstFloor.scrapElements[i].Length; j++)
                {
                    if (hide)
                    {
                        hideFirstFloor.scrapElements[i][j].SetActive(false);
                        hideFirstFloor.scrapElements[i][j].transform.parent = firstFloorTempParent.transform;
                    }
                    else
                    {
                        hideFirstFloor.scrapElements[i][j].transform.parent = hideFirstFloor.scrapParents[i].transform;
                        hideFirstFloor.scrapElements[i][j].SetActive(true);
                    }
                }
            }
            
            // The furnishings controller receives the same hide flag together with the stored
            // border height.
            if (FurnishingsController.Get != null)
            {
                FurnishingsController.Get.Hide1FloorFurnishings(hide, hideFirstFloor.floorsBorderFromGround);
            }

            hideFirstFloor.isVisible = !hide;
        }
    }

    public struct FirstFloorData
    {
        public GameObject[] flatElements;
        public int[] hideElementsNr;
        public bool[] shouldHideElementBeVisible;

        public GameObject[] scrapParents;
        public GameObject[][] scrapElements;

        public bool isVisible;
        public float floorsBorderFromGround;
    }

    /// <summary>
    /// The stored names are paths for transform.Find relative to this object, and
    /// AddObjectToDeleteName fills them by index.
    /// </summary>
    public void InitObjectsToDelete(int nb)
    {
        objectsToDelete = new string[nb];
    }

    public void AddObjectToDeleteName(int index, string name)
    {
        objectsToDelete[index] = name;
    }

    public int GetObjectsToDeleteCount()
    {
        return objectsToDelete.Length;
    }

    public string GetObjectToDeleteName(int index)
    {
        return objectsToDelete[index];
    }

    public bool IsDefaultGardenEnabled
    {
        get { return gardenDefault == null; }
    }

    /// <summary>
    /// Runs only while the default garden is in place. Every stored path containing "garden",
    /// "furnishings" or "vegetation", in any case, is moved under a new DefaultGarden holder placed
    /// at this object's position and scale. A path that Find cannot resolve throws on the reparent.
    /// </summary>
    public void SetCustomGarden()
    {
        if (gardenDefault == null)
        {
            Transform t = null;
			Renderer[] ss = null;
            gardenDefault = new GameObject("DefaultGarden");
            gardenDefault.transform.position = transform.position;
            gardenDefault.transform.localScale = transform.localScale;
            for (int i = 0; i < objectsToDelete.Length; i++)
            {
                if (objectsToDelete[i].ToLower().Contains("garden") ||
                    objectsToDelete[i].ToLower().Contains("furnishings") ||
                    objectsToDelete[i].ToLower().Contains("vegetation"))
                {
                    t = transform.Find(objectsToDelete[i]);
                    t.parent = gardenDefault.transform;
                }
            }

            // The copy of "garden" is made after the listed paths were moved out, so garden_no_lm
            // lacks those objects. The copy stays under the original's parent, while the original
            // goes into the inactive holder.
            t = transform.Find("garden");
            gardenNoLm = GameObject.Instantiate(t.gameObject);
            gardenNoLm.transform.parent = t.parent;
            gardenNoLm.transform.localScale = Vector3.one;
            gardenNoLm.name = "garden_no_lm";
            t.parent = gardenDefault.transform;
            gardenDefault.SetActive(false);
            ss = gardenNoLm.transform.GetComponentsInChildren<Renderer>();
            // A lightmap index of -1 means no baked lightmap, so the copy is lit in real time and
            // receives shadows.
            foreach (Renderer r in ss)
            {
                r.lightmapIndex = -1;
                r.realtimeLightmapIndex = -1;
                r.receiveShadows = true;
            }
        }
    }

    /// <summary>
    /// Reverses SetCustomGarden and relies on it having run, because gardenDefault is used without
    /// a null check. The garden object goes back under this object first so that garden paths have
    /// a parent to return to.
    /// </summary>
    public void SetDefaultGarden()
    {
        Transform t = null;
        Transform garden = null;
        Transform furnishings = null;
        string name = string.Empty;

        gardenDefault.SetActive(true);
        gardenDefault.transform.localScale = transform.localScale;

        garden = gardenDefault.transform.Find("garden");
        garden.parent = transform;

        furnishings = transform.Find("furnishings");
        for (int i = 0; i < objectsToDelete.Length; i++)
        {
            if (objectsToDelete[i].ToLower().Contains("garden"))
            {
                // Moved garden objects sit directly under the holder, so they are found by the
                // part after the last '/'. "garden/bench" gives "bench", and a path with no '/'
                // gives the whole string because LastIndexOf returns -1.
                name = objectsToDelete[i].Substring(objectsToDelete[i].LastIndexOf("/") + 1);
                t = gardenDefault.transform.Find(name);
                t.parent = garden;
            }
            else if (objectsToDelete[i].ToLower().Contains("furnishings"))
            {
                name = objectsToDelete[i].Substring(objectsToDelete[i].LastIndexOf("/") + 1);
                t = gardenDefault.transform.Find(name);
                t.parent = furnishings;
            }
            else if (objectsToDelete[i].ToLower().Contains("vegetation"))
            {
                t = gardenDefault.transform.Find(objectsToDelete[i]);
                t.parent = transform;
            }
        }

        // Destroying both objects and nulling the fields makes IsDefaultGardenEnabled true again
        // and lets SetCustomGarden run next time.
        DestroyImmediate(gardenNoLm);
        DestroyImmediate(gardenDefault);
        gardenNoLm = null;
        gardenDefault = null;
    }

    private void SetGardenNoLmActive(bool active)
    {
        if (gardenNoLm != null)
        {
            gardenNoLm.SetActive(active);
        }
    }

    /// <summary>
    /// A value of -1 in any field means not set.
    /// </summary>
    private class FenceData
    {
        public int set;
        public int nr;
        public int materialNr;

        public FenceData()
        {
            set = nr = materialNr = -1;
        }
    }

    public void InitPostData(int set, int nr, int materialNr)
    {
        postData.set = set;
        postData.nr = nr;
        postData.materialNr = materialNr;
    }

    public bool IsPostDataAvailable()
    {
        return (postData.set != -1 && postData.nr != -1 && postData.materialNr != -1);
    }

    /// <summary>
    /// Resolves the post edit element and returns the stored material slot from its first renderer,
    /// inactive renderers included. Renderer.materials gives instance materials for that renderer.
    /// </summary>
    public Material GetPostMaterial()
    {
        GameObject g = GetEditElement(postData.set, postData.nr);
        Renderer r = g.GetComponentInChildren<Renderer>(true);   // the flat is hidden in garden mode
        return r.materials[postData.materialNr];
    }

    public void InitBaseData(int set, int nr, int materialNr)
    {
        baseData.set = set;
        baseData.nr = nr;
        baseData.materialNr = materialNr;
    }

    public bool IsBaseDataAvailable()
    {
        return (baseData.set != -1 && baseData.nr != -1 && baseData.materialNr != -1);
    }

    public Material GetBaseMaterial()
    {
        GameObject g = GetEditElement(baseData.set, baseData.nr);
        Renderer r = g.GetComponentInChildren<Renderer>(true);   // the flat is hidden in garden mode
        return r.materials[baseData.materialNr];
    }

    public bool IsDefaultFenceEnabled
    {
        get { return fenceDefault == null; }
    }

    /// <summary>
    /// On the first call, the current post and base children are moved into an inactive
    /// DefaultFence holder with Posts and Bases children. On later calls the holder already holds
    /// them, so the current children, which are the previous custom pieces, are destroyed instead.
    /// </summary>
    public void SetCustomFence(Renderer[] posts, Renderer[] basis, Renderer[] gates)
    {
        GameObject parent = null;
        Transform[] children = null;
        FlatElementInfo info = null;
        MeshCollider col = null;
        ChangeMaterialWhenTargetDoes c = null;

        if (fenceDefault == null)
        {
            fenceDefault = new GameObject("DefaultFence");
            fenceDefault.transform.position = transform.position;
            fenceDefault.transform.localScale = transform.localScale;
            GameObject postParent = new GameObject("Posts");
            GameObject baseParent = new GameObject("Bases");
            postParent.transform.parent = fenceDefault.transform;
            baseParent.transform.parent = fenceDefault.transform;
            parent = GetEditElement(postData.set, postData.nr);
            // Children are copied into an array first, because reparenting changes the parent's
            // child indices during the loop.
            children = new Transform[parent.transform.childCount];
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                children[i] = parent.transform.GetChild(i);
            }
            foreach (Transform child in children)
            {
                child.parent = postParent.transform;
            }
            parent = GetEditElement(baseData.set, baseData.nr);
            children = new Transform[parent.transform.childCount];
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                children[i] = parent.transform.GetChild(i);
            }
            foreach (Transform child in children)
            {
                child.parent = baseParent.transform;
            }
            fenceDefault.SetActive(false);
        }
        else
        {
            fenceDefault.transform.localScale = transform.localScale;
            parent = GetEditElement(postData.set, postData.nr);
            children = new Transform[parent.transform.childCount];
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                children[i] = parent.transform.GetChild(i);
            }
            foreach (Transform child in children)
            {
                DestroyImmediate(child.gameObject);
            }
            parent = GetEditElement(baseData.set, baseData.nr);
            children = new Transform[parent.transform.childCount];
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                children[i] = parent.transform.GetChild(i);
            }
            foreach(Transform child in children)
            {
                DestroyImmediate(child.gameObject);
            }
        }

        // Posts are moved under the post element, with their pre-move world scale written as the
        // local scale. They join the "Customizable" layer and get a convex trigger MeshCollider.
        // With mirror reflection active, the y and z components of the local rotation are negated.
        parent = GetEditElement(postData.set, postData.nr);
        for (int i = 0; i < posts.Length; i++)
        {
            Vector3 orgScale = posts[i].transform.lossyScale;
            posts[i].transform.parent = parent.transform;
            posts[i].gameObject.layer = LayerMask.NameToLayer("Customizable");
            posts[i].transform.localScale = orgScale;
            if(MainControllerBehaviour.Get != null && MainControllerBehaviour.Get.IsMirrorReflectionActive())
            {
                Quaternion q = posts[i].transform.localRotation;
                posts[i].transform.localRotation = new Quaternion(q.x, q.y * -1f, q.z * -1f, q.w);
            }
            col = posts[i].gameObject.AddComponent<MeshCollider>();
            col.convex = true;
            col.isTrigger = true;
        }
        // isGroup records whether the element holds more than one piece. Renderers and materials
        // are reloaded because the children changed.
        info = parent.GetComponent<FlatElementInfo>();
        if (posts.Length > 1)
        {
            info.isGroup = true;
        }
        else
        {
            info.isGroup = false;
        }
        info.ReloadRenderers();
        info.ReloadMaterials();

        parent = GetEditElement(baseData.set, baseData.nr);
        for (int i = 0; i < basis.Length; i++)
        {
            Vector3 orgScale = basis[i].transform.lossyScale;
            basis[i].transform.parent = parent.transform;
            basis[i].gameObject.layer = LayerMask.NameToLayer("Customizable");
            basis[i].transform.localScale = orgScale;
            if (MainControllerBehaviour.Get != null && MainControllerBehaviour.Get.IsMirrorReflectionActive())
            {
                Quaternion q = basis[i].transform.localRotation;
                basis[i].transform.localRotation = new Quaternion(q.x, q.y * -1f, q.z * -1f, q.w);
            }
            col = basis[i].gameObject.AddComponent<MeshCollider>();
            col.convex = true;
            col.isTrigger = true;

            // Each base follows the material of posts[0] at material index 1, so posts has to be
            // non-empty whenever bases are given.
            c = basis[i].gameObject.AddComponent<ChangeMaterialWhenTargetDoes>();
            c.exchangeableMaterialIndex = 1;
            c.SetTargetRenderer(posts[0].GetComponent<Renderer>());
        }
        // Gates are copied rather than moved. The copy takes the source's world position, rotation
        // and scale, and under mirror reflection it takes the source's local rotation with y and z
        // negated.
        for (int i = 0; i < gates.Length; i++)
        {
            GameObject gateObj = GameObject.Instantiate(gates[i].gameObject);
            gateObj.transform.parent = parent.transform;
            gateObj.gameObject.layer = LayerMask.NameToLayer("Customizable");
            gateObj.transform.position = gates[i].transform.position;
            gateObj.transform.rotation = gates[i].transform.rotation;
            gateObj.transform.localScale = gates[i].transform.lossyScale;
            if (MainControllerBehaviour.Get != null && MainControllerBehaviour.Get.IsMirrorReflectionActive())
            {
                Quaternion q = gates[i].transform.localRotation;
                gateObj.transform.localRotation = new Quaternion(q.x, q.y * -1f, q.z * -1f, q.w);
            }
            col = gateObj.AddComponent<MeshCollider>();
            col.convex = true;
            col.isTrigger = true;
        }
        info = parent.GetComponent<FlatElementInfo>();
        // Bases and gates share the base element, so both count toward its isGroup.
        if (basis.Length + gates.Length > 1)
        {
            info.isGroup = true;
        }
        else
        {
            info.isGroup = false;
        }
        info.ReloadRenderers();
        info.ReloadMaterials();
    }

    /// <summary>
    /// Does nothing when the default fence is already in place. Otherwise it destroys the custom
    /// pieces, moves the stored defaults back from Posts and Bases, recomputes isGroup and reloads,
    /// then destroys the holder so that IsDefaultFenceEnabled is true again.
    /// </summary>
    public void SetDefaultFence()
    {
        if(fenceDefault != null)
        {
            Transform defaultPosts = null;
            Transform defaultBasis = null;
            GameObject parent = null;
            Transform[] children = null;
            FlatElementInfo info = null;

            parent = GetEditElement(postData.set, postData.nr);
            children = new Transform[parent.transform.childCount];
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                children[i] = parent.transform.GetChild(i);
            }
            foreach (Transform child in children)
            {
                DestroyImmediate(child.gameObject);
            }

            parent = GetEditElement(baseData.set, baseData.nr);
            children = new Transform[parent.transform.childCount];
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                children[i] = parent.transform.GetChild(i);
            }
            foreach (Transform child in children)
            {
                DestroyImmediate(child.gameObject);
            }

            fenceDefault.SetActive(true);
            fenceDefault.transform.localScale = transform.localScale;
            defaultPosts = fenceDefault.transform.Find("Posts");
            defaultBasis = fenceDefault.transform.Find("Bases");

            parent = GetEditElement(postData.set, postData.nr);
            children = new Transform[defaultPosts.childCount];
            for (int i = 0; i < defaultPosts.childCount; i++)
            {
                children[i] = defaultPosts.GetChild(i);
            }

            foreach (Transform child in children)
            {
                child.parent = parent.transform;
            }
            info = parent.GetComponent<FlatElementInfo>();
            if (children.Length > 1)
            {
                info.isGroup = true;
            }
            else
            {
                info.isGroup = false;
            }
            info.ReloadRenderers();
            info.ReloadMaterials();

            parent = GetEditElement(baseData.set, baseData.nr);
            children = new Transform[defaultBasis.childCount];
            for (int i = 0; i < defaultBasis.childCount; i++)
            {
                children[i] = defaultBasis.GetChild(i);
            }

            foreach (Transform child in children)
            {
                child.parent = parent.transform;
            }
            info = parent.GetComponent<FlatElementInfo>();
            if (children.Length > 1)
            {
                info.isGroup = true;
            }
            else
            {
                info.isGroup = false;
            }
            info.ReloadRenderers();
            info.ReloadMaterials();

            DestroyImmediate(fenceDefault);
            fenceDefault = null;
        }
    }

    /// <summary>
    /// InitColorSchemesObjects and its Add calls have to come before InitColorSchemes, because each
    /// scheme row is sized from colorSchemeObjects.Length.
    /// </summary>
    public void InitColorSchemesObjects(int nb)
    {
        colorSchemeObjects = new ColorSchemeObject[nb];
    }

    public void AddColorSchemesObject(int index, int group, int nr)
    {
        colorSchemeObjects[index] = new ColorSchemeObject(group, nr);
    }

    public void InitColorSchemes(int nb)
    {
        colorSchemes = new ColorScheme[nb][];
        for (int i = 0; i < nb; i++)
        {
            colorSchemes[i] = new ColorScheme[colorSchemeObjects.Length];
        }
    }

    /// <summary>
    /// The Add methods create the entry on first use, so an object can receive a color option, a
    /// dye and a custom dye in any order.
    /// </summary>
    public void AddColorSchemesColorOption(int schemeNr, int objNr, int colorOptSet, int colorOptNr)
    {
        if(colorSchemes[schemeNr][objNr] == null)
        {
            colorSchemes[schemeNr][objNr] = new ColorScheme();
        }
        colorSchemes[schemeNr][objNr].colorOption = new ColorSchemeData(colorOptSet, colorOptNr);
    }

    public void AddColorSchemesDye(int schemeNr, int objNr, int dyeSet, int dyeNr)
    {
        if(colorSchemes[schemeNr][objNr] == null)
        {
            colorSchemes[schemeNr][objNr] = new ColorScheme();
        }
        colorSchemes[schemeNr][objNr].dye = new ColorSchemeData(dyeSet, dyeNr);
    }

    /// <summary>
    /// Components range from 0 to 255 and are scaled to the 0–1 Color range: 255, 128, 0 gives
    /// about (1, 0.502, 0).
    /// </summary>
    public void AddColorSchemesCustomDye(int schemeNr, int objNr, int r, int g, int b)
    {
        if (colorSchemes[schemeNr][objNr] == null)
        {
            colorSchemes[schemeNr][objNr] = new ColorScheme();
        }
        colorSchemes[schemeNr][objNr].customDye = new ColorSchemeCustomDye(r, g, b);
    }

    public bool AreColorSchemesAvailable()
    {
        if (colorSchemeObjects == null || colorSchemes == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns -1 rather than 0 when InitColorSchemes has never been called.
    /// </summary>
    public int GetColorSchemesCount()
    {
        if (colorSchemes != null)
        {
            return colorSchemes.Length;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Resets every edit element and clears furnishings through SetDefaultColorScheme. Then, for
    /// each object, it applies the color option if one is stored and the dye pair if one is stored,
    /// and otherwise the custom dye.
    /// </summary>
    public void SetColorScheme(int schemeNr)
    {
        FlatElementInfo info = null;
        SetDefaultColorScheme();

        for (int i = 0; i < colorSchemeObjects.Length; i++)
        {
            info = GetColorSchemesObjectsScr(i);
            if (colorSchemes[schemeNr][i].colorOption != null)
            {
                info.SetMaterial(colorSchemes[schemeNr][i].colorOption.Set, colorSchemes[schemeNr][i].colorOption.Nr);
            }
            if (colorSchemes[schemeNr][i].dye != null)
            {
                info.SetDyeColor(colorSchemes[schemeNr][i].dye.Set, colorSchemes[schemeNr][i].dye.Nr);
            }
            else
            {
                info.SetDyeCustomColor(colorSchemes[schemeNr][i].customDye.Dye);
            }
        }
    }

    /// <summary>
    /// Captures each object's current state into scheme 0. A dye set or option of -1 means a custom
    /// color is active, so that color is stored as a custom dye instead.
    /// </summary>
    private void CreateDefaultColorScheme()
    {
        FlatElementInfo info = null;
        Color col;

        for (int i = 0; i < colorSchemeObjects.Length; i++)
        {
            info = GetColorSchemesObjectsScr(i);
            colorSchemes[0][i] = new ColorScheme();
            if (info.useColorOptions)
            {
                colorSchemes[0][i].colorOption = new ColorSchemeData(info.activeColorOptionSet, info.activeColorOption);
            }
            if (info.useDyeOptions)
            {
                if(info.activeDyeOptionSet != -1 && info.activeDyeOption != -1)
                {
                    colorSchemes[0][i].dye = new ColorSchemeData(info.activeDyeOptionSet, info.activeDyeOption);
                }
                else
                {
                    col = info.GetActiveDyeCustomColor();
                    colorSchemes[0][i].customDye = new ColorSchemeCustomDye(col);
                }
            }
        }
    }

    /// <summary>
    /// Calls SetDefaultParams on every edit element; null slots and a missing FlatElementInfo are
    /// logged as warnings and skipped. Furnishings are cleared through FurnishingsController, or
    /// through FlatEditor when no controller exists.
    /// </summary>
    public void SetDefaultColorScheme()
    {
        FlatElementInfo info = null;
        GameObject infoHolder = null;

        for (int i = 0; i < GetEditGroupsCount(); i++)
        {
            for (int j = 0; j < GetEditElementsCount(i); j++)
            {
                infoHolder = GetEditElement(i, j);
                if (infoHolder != null)
                {
                    info = infoHolder.GetComponent<FlatElementInfo>();
                    if (info != null)
                    {
                        info.SetDefaultParams();
                    }
                    else
                    {
                        Debug.LogWarning("GO " + infoHolder.name + " doesn't have FlatElementInfo script atached!");
                    }
                }
                else
                {
                    Debug.LogWarning("No edit element in group " + i + " on position " + j + "!");
                }
            }
        }
        if (FurnishingsController.Get != null)
        {
            FurnishingsController.Get.ClearAllFurnishings();
        }
        else if (FlatEditor.GetInstance() != null)
        {
            FlatEditor.GetInstance().OnDeleteAll();
        }
    }

    /// <summary>
    /// Returns null when the stored group and nr are out of range, and GetComponent gives null when
    /// the object lacks FlatElementInfo.
    /// </summary>
    private FlatElementInfo GetColorSchemesObjectsScr(int index)
    {
        GameObject g = null;
        FlatElementInfo f = null;
        g = GetEditElement(colorSchemeObjects[index].Group, colorSchemeObjects[index].Nr);
        if (g != null)
        {
            f = g.GetComponent<FlatElementInfo>();
            return f;
        }
        else
        {
            return null;
        }
    }

    public class ColorSchemeObject
    {
        private int group;
        private int nr;

        public ColorSchemeObject(int g, int n)
        {
            group = g;
            nr = n;
        }

        public int Group
        {
            get { return group; }
        }

        public int Nr
        {
            get { return nr; }
        }
    }

    public class ColorSchemeData
    {
        private int set;
        private int nr;
        
        public ColorSchemeData(int s, int n)
        {
            set = s;
            nr = n;
        }

        public int Set
        {
            get { return set; }
        }

        public int Nr
        {
            get { return nr; }
        }
    }

    public class ColorSchemeCustomDye
    {
        private Color color;

        public ColorSchemeCustomDye(float r, float g, float b)
        {
            color = new Color(r / 255f, g / 255f, b / 255f);
        }

        public ColorSchemeCustomDye(Color c)
        {
            color = c;
        }

        public Color Dye
        {
            get { return color; }
        }
    }

    public class ColorScheme
    {
        public ColorSchemeData colorOption;
        public ColorSchemeData dye;
        public ColorSchemeCustomDye customDye;

        public ColorScheme()
        {
            colorOption = null;
            dye = null;
            customDye = null;
        }
    }





    /// <summary>
    /// Has to come before SetElevationElements; GetElevationElement indexes the stored array
    /// directly.
    /// </summary>
    public void InitElevationData()
    {
        elevationData = new FlatTypeElevationElement();
    }

    public void SetElevationElements(GameObject[] objects)
    {
        elevationData.elevationElements = objects;
    }

    public GameObject GetElevationElement(int nr)
    {
        return elevationData.elevationElements[nr];
    }

    public struct FlatTypeElevationElement
    {
        public GameObject[] elevationElements;
    }





    public void InitExtensionData(int nb)
    {
        extensionData = new FlatTypeExtensionElement[nb];
    }

    /// <summary>
    /// Fills slot nr of the array created by InitExtensionData; activeNr is the element shown by
    /// default.
    /// </summary>
    public void SetExtensionElement(int nr, GameObject extension, GameObject[] elements, int activeNr)
    {
        extensionData[nr].extension = extension;
        extensionData[nr].elements = elements;
        extensionData[nr].activeElementNr = activeNr;
    }

    /// <summary>
    /// For each extension, only the element at activeElementNr is activated, and if that number
    /// lies outside the array, every element is deactivated. Does nothing when no extension data
    /// was created.
    /// </summary>
    public void SetDeffaultActiveExtensionElements()
    {
        if (extensionData != null && extensionData.Length != 0)
        {
            for (int i = 0; i < extensionData.Length; i++)
            {
                for (int j = 0; j < extensionData[i].elements.Length; j++)
                {
                    if (j != extensionData[i].activeElementNr)
                    {
                        extensionData[i].elements[j].SetActive(false);
                    }
                    else
                    {
                        extensionData[i].elements[j].SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Matches the first extension whose name equals the given object's name, so a different object
    /// with the same name also matches. Stores elementNr, activates only that element and returns
    /// it.
    /// </summary>
    public GameObject ChangeActiveExtensionElement(GameObject extension, int elementNr)
    {
        int index = -1;
        for (int i = 0; i < extensionData.Length; i++)
        {
            if (extensionData[i].extension.name == extension.name)
            {
                index = i;
                break;
            }
        }

        extensionData[index].activeElementNr = elementNr;
        for (int i = 0; i < extensionData[index].elements.Length; i++)
        {
            if (i != elementNr)
            {
                extensionData[index].elements[i].SetActive(false);
            }
            else
            {
                extensionData[index].elements[i].SetActive(true);
            }
        }
        return extensionData[index].elements[elementNr];
    }

    public struct FlatTypeExtensionElement
    {
        public GameObject extension;
        public int activeElementNr;
        public GameObject[] elements;
    }

    private struct FlatTypeHideElement
    {
        public GameObject[] hideObjects;
        public bool isHideElementVisible;
        public bool isHideElementDisabled;
        /// <summary>
        /// Parallel to scrapElements: scrapParents[i] is where scrapElements[i] returns when shown.
        /// </summary>
        public GameObject[] scrapParents;
        public GameObject[] scrapElements;
        /// <summary>
        /// Index of the element switched off when this one is turned on; a negative value means
        /// none.
        /// </summary>
        public int exceptiveHideObjectNr;
        /// <summary>
        /// The visibility that HideObjects_SetDefaultActivity restores.
        /// </summary>
        public bool defaultActivity;
        public bool customDaytimeOnly;
    }
}
