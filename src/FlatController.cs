/*
 * Holds the runtime data of one loaded flat model and switches its parts on and off. A loader
 * sizes each registry with an Init method and then fills it by index with Add or Set calls, so
 * each Init must run before the matching Add. The hideElements array is shared: single toggles,
 * the surroundings switch and the first-floor switch all change the same visibility and disabled
 * flags, and an entry can name another entry to hide when it becomes visible. Edit groups address
 * the customizable objects by group and element number, and the fence data, color schemes and
 * default reset all look objects up through them. Garden and fence swaps move existing children
 * into holder objects and back, and Start resets every edit element, so editGroups must be set up
 * by then.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlatController : MonoBehaviour {
    //============================ Hide Object
    struct FlatTypeHideElement
    {
        /// <summary>
        /// Objects switched together with SetActive whenever this entry is shown or hidden.
        /// </summary>
        public GameObject[] hideObjects;

        /// <summary>
        /// Current state of the entry; AddHideObjectData starts it at true, and
        /// ResetHideObjectsVisibility changes only this flag without touching any GameObject.
        /// </summary>
        public bool isHideElementVisible;
        /// <summary>
        /// Only stored and reported here: HideSurroundings and HideFirstFloor raise it while they
        /// force the entry off, HideObjects_SetDefaultActivity clears it, and ShowOrHideObject does
        /// not check it.
        /// </summary>
        public bool isHideElementDisabled;

        /// <summary>
        /// Parallel to scrapElements: entry i is the parent that scrapElements[i] had at
        /// registration, so showing the entry can move the element back from the temporary holder.
        /// </summary>
        public GameObject[] scrapParents;
        public GameObject[] scrapElements;

        /// <summary>
        /// Index of another entry in hideElements that is hidden when this one becomes visible; a
        /// negative value means there is none.
        /// </summary>
        public int exceptiveHideObjectNr;
        /// <summary>
        /// Target state applied by HideObjects_SetDefaultActivity.
        /// </summary>
        public bool defaultActivity;
        /// <summary>
        /// When true, AddHideObjectData moves the hide objects out from under this flat, to the
        /// DaytimeController object or to the scene root.
        /// </summary>
        public bool customDaytimeOnly;
    }
    /// <summary>
    /// Shared by the hide-object, surroundings and first-floor code; the hideElementsNr arrays of
    /// the other two are indexes into this array.
    /// </summary>
    FlatTypeHideElement[] hideElements;
    /// <summary>
    /// Child of this object created by InitHideObjectsData; hidden scrap elements are parked under
    /// it until their entry is shown again.
    /// </summary>
    GameObject scrapObjectsTempParent;

    //========================== EditElementGroup
    private struct FlatEditGroup{
        /// <summary>
        /// Sized by InitEditGroup and filled slot by slot with AddEditElement.
        /// </summary>
        public FlatEditElement[] editElements;

        /// <summary>
        /// Set only through SetEditGroupDisabled; nothing here clears it again.
        /// </summary>
        public bool isDisabled;
        /// <summary>
        /// SetEditGroupShown keeps at most one group shown unless told otherwise.
        /// </summary>
        public bool isShown;

        /// <summary>
        /// Decides whether the group is counted and listed as outdoor or indoor in
        /// InitEditGroupsLocations.
        /// </summary>
        public bool isOutdoor;
        /// <summary>
        /// Sort key for the outdoor list; a group whose index differs from this value switches the
        /// controller into custom-order mode.
        /// </summary>
        public int order;
    }
    public struct FlatEditElement {
        /// <summary>
        /// Object that carries the FlatElement component used by the fence and color-scheme code.
        /// </summary>
        public GameObject element;

        /// <summary>
        /// Set only through SetEditElementDisabled.
        /// </summary>
        public bool isDisabled;
    }
    /// <summary>
    /// Two-level registry addressed as editGroups[group].editElements[element]; fence data and
    /// color scheme objects store such group and element pairs.
    /// </summary>
    FlatEditGroup[] editGroups;

    //----------------------- Custom order
    bool customOrder = false;
    /// <summary>
    /// Entry of the custom-order lists: name is the localized label looked up in
    /// InitEditGroupsLocations and orgGroupNr is the index of the group in editGroups.
    /// </summary>
    public struct CustomOrderGroup {
        public string name;
        public int orgGroupNr;
    }
    /// <summary>
    /// Both lists are created only in custom-order mode; otherwise they stay null.
    /// </summary>
    List<CustomOrderGroup> outdoorList;
    List<CustomOrderGroup> indoorList;

    //------------------------ Groups cont
    int outdoorGroupsCount;
    /// <summary>
    /// Filled by InitEditGroupsLocations by counting the isOutdoor flags, or from the list sizes in
    /// custom-order mode.
    /// </summary>
    int indoorGroupsCount;

    /// <summary>
    /// The two list flags are kept mutually exclusive by SetOutdoorListShown and SetIndoorListShown
    /// by default.
    /// </summary>
    bool isOutdoorListShown;
    bool isIndoorListShown;


    /*--------------------------| HideSurroundings |-------------------------*/
    bool areSurroundingsVisible = true;
      /// <summary>
      /// Objects hidden with the surroundings plus the hide-element indexes that are forced off at
      /// the same time.
      /// </summary>
      public struct FlatTypeHideSurroundings {
          public GameObject[] surroundings;
          /// <summary>
          /// Indexes into hideElements.
          /// </summary>
          public int[] hideElementsNr;
      }
      /// <summary>
      /// Created by InitSurroundingsData and filled by AddSurroundingsData; HideSurroundings
      /// expects both arrays to be set.
      /// </summary>
      FlatTypeHideSurroundings hideSurroundings;
	  /// <summary>
	  /// Becomes true once InitSurroundingsData runs and is never reset here.
	  /// </summary>
	  bool areSurroundingsAvailable = false;
      /// <summary>
      /// Only stored and returned through AreSurroundingsEnabled; nothing in this class reads it
      /// for its own decisions.
      /// </summary>
      bool areSurroundingsEnabled = true;

    /*-------------------------- FirstFloor --------------------------*/
    public struct FirstFloorData {
        /// <summary>
        /// Objects simply switched off while the first floor is hidden.
        /// </summary>
        public GameObject[] flatElements;
        /// <summary>
        /// Indexes into hideElements that are forced off while the first floor is hidden.
        /// </summary>
        public int[] hideElementsNr;
        public bool[] shouldHideElementBeVisible; //after this flat is visible again
        /// <summary>
        /// One parent per row of scrapElements, taken from the first element of that row.
        /// </summary>
        public GameObject[] scrapParents;
        /// <summary>
        /// Jagged array: each row is a set of elements that are expected to share the same parent.
        /// </summary>
        public GameObject[][] scrapElements;

        /// <summary>
        /// True from AddFirstFloorData on, and after that the inverse of the last HideFirstFloor
        /// argument.
        /// </summary>
        public bool isVisible;
        
		/// <summary>
		/// Height handed to FurnishingsController so it can decide which furnishings belong to the
		/// hidden floor.
		/// </summary>
		public float floorsBorderFromGround;
    }
    /// <summary>
    /// Created by InitFirstFloorData; its fields are filled by AddFirstFloorData.
    /// </summary>
    FirstFloorData hideFirstFloor ;
    bool isFirstFloorAvailable = false;
    bool firstFloorEnabled = true;
    /// <summary>
    /// Holder object created by AddFirstFloorData for first-floor scrap elements while the floor is
    /// hidden.
    /// </summary>
    GameObject firstFloorTempParent;

    /// <summary>
    /// Reports the state recorded by HideFirstFloor, not the active state of any GameObject.
    /// </summary>
    public bool IsFirstFloorVisible {
        get{
            return hideFirstFloor.isVisible;
        }
    }

    /*-------------------------- Objects to delete --------------------------*/
    string[] objectsToDelete;


    /*----------------------DefaultGarden--------------------------*/
    GameObject gardenDefault;
    /// <summary>
    /// Copy of the garden made by SetCustomGarden with lightmaps cleared; null whenever
    /// gardenDefault is null.
    /// </summary>
    GameObject gardenNoLm;

    //-----------------------DefaultFence---------------------------
    GameObject fenceDefault;
    /// <summary>
    /// set and nr address an edit element as group and element number, and materialNr indexes the
    /// materials of its first renderer.
    /// </summary>
    FenceData postData = new FenceData();
    FenceData baseData = new FenceData();
    /// <summary>
    /// Every field starts at -1, which the IsPostDataAvailable and IsBaseDataAvailable checks read
    /// as not set.
    /// </summary>
    class FenceData {
        public int set;
        public int nr;
        public int materialNr;

        public FenceData() {
            set = nr = materialNr = -1;
        }
    }

    /*--------------------ColorSchemes -----------------------*/
    ColorSchemeObject[] colorSchemeObjects;
    /// <summary>
    /// Points at one edit element through its group and element number; GetColorSchemesObjectsScr
    /// resolves it to the FlatElement.
    /// </summary>
    public class ColorSchemeObject {
        private int group;
        private int nr;

        public ColorSchemeObject(int g, int n) {
            group = g;
            nr = n;
        }
        
        public int Group {
            get{return group;}
        }
        public int Nr {
            get{return nr;}
        }
    }
    /// <summary>
    /// Indexed as colorSchemes[scheme][object]; each row has as many slots as colorSchemeObjects,
    /// and a slot stays null until one of the Add methods or CreateDefaultColorScheme fills it.
    /// </summary>
    ColorScheme[][] colorSchemes;
    /// <summary>
    /// A set and number pair passed unchanged to FlatElement.SetMaterial or
    /// FlatElement.SetDyeColor.
    /// </summary>
    public class ColorSchemeData {
        private int set;
        private int nr;

        public ColorSchemeData(int s, int n) {
            set = s;
            nr = n;
        }

        public int Set {
            get{return set;}
        }
        public int Nr {
            get{ return nr;}
        }
    }
    public class ColorSchemeCustomDye {
        private Color color;

        public ColorSchemeCustomDye(float r, float g, float b) {
            // Turns 0 to 255 channel values into Unity's 0 to 1 range, for example 255, 128, 0
            // becomes 1.0, about 0.502 and 0.0.
            color = new Color(r / 255.0f, g / 255.0f, b / 255.0f);
        }
        public ColorSchemeCustomDye(Color c) {
            color = c;
        }

        public Color Dye {
            get{return color;}
        }
    }
    /// <summary>
    /// Each of the three parts is optional and stays null until its Add method sets it.
    /// </summary>
    public class ColorScheme {
        public ColorSchemeData colorOption;
        public ColorSchemeData dye;
        public ColorSchemeCustomDye customDye;

        public ColorScheme() {
            colorOption = null;
            dye = null;
            customDye = null;
        }
    }

    /* ------------------- Elevations ----------------*/
    public struct FlatTypeElevationElement {
        /// <summary>
        /// Set as a whole by SetElevationElements and read by index with GetElevationElement.
        /// </summary>
        public GameObject[] elevationElements;
    }
    FlatTypeElevationElement elevationData;



    /*-------------------------| Extension |-------------------------*/
    public struct FlatTypeExtensionElement {
        /// <summary>
        /// Identifies the extension; ChangeActiveExtensionElement finds the entry by comparing this
        /// object's name.
        /// </summary>
        public GameObject extension;
        /// <summary>
        /// Index into elements of the one element that should be active.
        /// </summary>
        public int activeElementNr;
        public GameObject[] elements;
    }
    FlatTypeExtensionElement[] extensionData;



    /// <summary>
    /// In the editor, first rebinds each material to the shader with the same name found by
    /// Shader.Find, then resets all edit elements to their default parameters.
    /// </summary>
    void Start () {

        if (Application.isEditor) {
            //Reassign shaders when running in the editor
            Renderer[] rndrs = GetComponentsInChildren<Renderer>();
            for (int i = 0; i < rndrs.Length; i++) {
                // Renderer.materials hands back an array, so the changed shaders only reach the
                // renderer once the array is assigned back below.
                Material[] mats = rndrs[i].materials;
                foreach (Material m in mats) {
                    m.shader = Shader.Find(m.shader.name);
                }
                rndrs[i].materials = mats;
            }
        }

        // Reads editGroups, so the edit groups must be registered before Start runs.
        SetDefaultColorScheme();

    }


    /*------------------------------ Hide Object ------------------------------*/
    public void InitHideObjectsData(int nb) {
        // Allocates empty entries that AddHideObjectData then fills by index; each call also
        // creates a new scrap holder under this object.
        hideElements = new FlatTypeHideElement[nb];
        scrapObjectsTempParent = new GameObject("scrap_temp_parent");
        scrapObjectsTempParent.transform.parent = this.transform;
    }

    /// <summary>
    /// Registers one hide entry. Each scrap element must have a parent at this point, because that
    /// parent is stored as the place to restore it to.
    /// </summary>
    public void AddHideObjectData(int nr, GameObject[] objects, GameObject[] sObjects, int exceptiveHO, bool dActivity, bool cDaytimeOnly) {
        hideElements[nr].hideObjects = objects;
        hideElements[nr].isHideElementVisible = true;
        hideElements[nr].isHideElementDisabled = false;

        hideElements[nr].scrapElements = sObjects;
        hideElements[nr].scrapParents = new GameObject[sObjects.Length];
        for (int i = 0; i < hideElements[nr].scrapElements.Length; i++) {
            hideElements[nr].scrapParents[i] = hideElements[nr].scrapElements[i].transform.parent.gameObject;
        }

        hideElements[nr].exceptiveHideObjectNr = exceptiveHO;
        hideElements[nr].defaultActivity = dActivity;
        hideElements[nr].customDaytimeOnly = cDaytimeOnly;
        // Daytime-only objects are reparented once here and are not moved back by anything in this
        // class.
        if (cDaytimeOnly) {
            for (int i = 0; i < hideElements[nr].hideObjects.Length; i++) {
                if (DaytimeController.Get != null) {
                    hideElements[nr].hideObjects[i].transform.parent = DaytimeController.Get.transform;
                } else {
                    hideElements[nr].hideObjects[i].transform.parent = null;
                }
            }
        }

    }

    /// <summary>
    /// Flips the entry's visibility and makes its objects and scrap elements follow. Only the upper
    /// bound of nr is checked; an index past the end is logged and ignored.
    /// </summary>
    public void ShowOrHideObject(int nr) {
        if (nr < hideElements.Length) {
            bool wasActive = hideElements[nr].isHideElementVisible;
            hideElements[nr].isHideElementVisible = !wasActive;

            for (int i = 0; i < hideElements[nr].hideObjects.Length; i++) {
                hideElements[nr].hideObjects[i].SetActive(!wasActive);
            }
            for (int i = 0; i < hideElements[nr].scrapElements.Length; i++) {
                // Branches on the new state: hidden scrap elements are deactivated and parked
                // under the holder, shown ones are first returned to their saved parent and then
                // activated.
                if (!hideElements[nr].isHideElementVisible) {
                    hideElements[nr].scrapElements[i].SetActive(false);
                    hideElements[nr].scrapElements[i].transform.parent = scrapObjectsTempParent.transform;
                } else {
                    hideElements[nr].scrapElements[i].transform.parent = hideElements[nr].scrapParents[i].transform;
                    hideElements[nr].scrapElements[i].SetActive(true);
                }
            }
            // Exclusion rule: this branch runs only when the entry just became visible, so
            // wasActive is false and the paired entry is hidden. For example, if entry 3 names
            // entry 4, showing 3 while 4 is visible hides 4, but hiding 3 leaves 4 as it is.
            if (hideElements[nr].isHideElementVisible) {
                int exceptionHO = hideElements[nr].exceptiveHideObjectNr;
                if (exceptionHO >= 0) {
                    if (hideElements[exceptionHO].isHideElementVisible) {
                        hideElements[exceptionHO].isHideElementVisible = wasActive;

                        for (int i = 0; i < hideElements[exceptionHO].hideObjects.Length; i++) {
                            hideElements[exceptionHO].hideObjects[i].SetActive(wasActive);
                        }
                        for (int i = 0; i < hideElements[exceptionHO].scrapElements.Length; i++) {
                            if (!hideElements[exceptionHO].isHideElementVisible) {
                                hideElements[exceptionHO].scrapElements[i].SetActive(false);
                                hideElements[exceptionHO].scrapElements[i].transform.parent = scrapObjectsTempParent.transform;
                            } else {
                                hideElements[exceptionHO].scrapElements[i].transform.parent = hideElements[exceptionHO].scrapParents[i].transform;
                                hideElements[exceptionHO].scrapElements[i].SetActive(true);
                            }
                        }
                    }
                }
            }

            if (nr == 2) {//if this is wall in room 
                // Furnishings are enabled exactly while entry 2 is hidden.
                if (FurnishingsController.Get != null) {
                    FurnishingsController.Get.EnableFurnishings(!hideElements[nr].isHideElementVisible);
                }
            }
        } else {
            Debug.LogError("Can't find hide element with nr " + nr + "!");
        }


    }

    /// <summary>
    /// Sets the entry to an explicit state and always reapplies it to the objects, even when it
    /// already matches.
    /// </summary>
    void EnableHideObject(int nr, bool enable) {
        if (nr < hideElements.Length) {
            hideElements[nr].isHideElementVisible = enable;

            for (int i = 0; i < hideElements[nr].hideObjects.Length; i++) {
                hideElements[nr].hideObjects[i].SetActive(enable);
            }
            for (int i = 0; i < hideElements[nr].scrapElements.Length; i++) {
                if (!hideElements[nr].isHideElementVisible) {
                    hideElements[nr].scrapElements[i].SetActive(false);
                    hideElements[nr].scrapElements[i].transform.parent = scrapObjectsTempParent.transform;
                } else {
                    hideElements[nr].scrapElements[i].transform.parent = hideElements[nr].scrapParents[i].transform;
                    hideElements[nr].scrapElements[i].SetActive(true);
                }
            }
           
            // Same exclusion rule as ShowOrHideObject: turning this entry on hides the entry it
            // names.
            if (hideElements[nr].isHideElementVisible) {
                int exceptionHO = hideElements[nr].exceptiveHideObjectNr;
                if (exceptionHO >= 0) {
                    if (hideElements[exceptionHO].isHideElementVisible) {
                        hideElements[exceptionHO].isHideElementVisible = false;

                        for (int i = 0; i < hideElements[exceptionHO].hideObjects.Length; i++) {
                            hideElements[exceptionHO].hideObjects[i].SetActive(false);
                        }
                        for (int i = 0; i < hideElements[exceptionHO].scrapElements.Length; i++) {
                            if (!hideElements[exceptionHO].isHideElementVisible) {
                                hideElements[exceptionHO].scrapElements[i].SetActive(false);
                                hideElements[exceptionHO].scrapElements[i].transform.parent = scrapObjectsTempParent.transform;
                            } else {
                                hideElements[exceptionHO].scrapElements[i].transform.parent = hideElements[exceptionHO].scrapParents[i].transform;
                                hideElements[exceptionHO].scrapElements[i].SetActive(true);
                            }
                        }
                    }
                }
            }

        } else {
            Debug.LogError("Can't find hide element with nr " + nr + "!");
        }
    }

    /// <summary>
    /// Clears every disabled flag and moves each entry to its default, processing entries in index
    /// order. Because enabling an entry can hide the entry it names, an entry checked later in the
    /// loop whose default is visible is switched back on when its own turn comes.
    /// </summary>
    public void HideObjects_SetDefaultActivity() {
        for (int i = 0; i < hideElements.Length; i++) {
            if (IsHideObjectDisabled(i)) {
                DisableHideObject(i, false);
            }
            // Only entries whose state differs from the default are touched, so entries already in
            // place keep their scrap elements where they are.
            if (hideElements[i].defaultActivity != IsHideObjectVisible(i)) {
                EnableHideObject(i, hideElements[i].defaultActivity);
            }
        }
    }


    /// <summary>
    /// Out-of-range indexes are logged and reported as not visible.
    /// </summary>
    public bool IsHideObjectVisible(int nr) {
        if (nr < hideElements.Length) {
            return hideElements[nr].isHideElementVisible;
        } else {
            Debug.LogError("Can't find hide element with nr " + nr + "!");
        }
        return false;
    }

    public bool IsHideObjectDisabled(int nr) {
        if (nr < hideElements.Length) {
            return hideElements[nr].isHideElementDisabled;
        } else {
            Debug.LogError("Can't find hide element with nr " + nr + "!");
        }
        return false;
    }

    public bool IsHideObjectDaytimeOnly(int nr) {
        if (nr < hideElements.Length) {
            return hideElements[nr].customDaytimeOnly;
        }
        else {
            Debug.LogError("Can't find hide element with nr " + nr + "!");
        }
        return false;
    }
    /// <summary>
    /// Changes only the flag; the objects keep whatever active state they have.
    /// </summary>
    public void DisableHideObject(int nr, bool disable = true) {
        if (nr < hideElements.Length) {
            hideElements[nr].isHideElementDisabled = disable;
        } else {
            Debug.LogError("Can't find hide element with nr " + nr + "!");
        }
    }

    /// <summary>
    /// Marks every entry visible without activating any object or moving scrap elements, so flags
    /// and scene can disagree until the next toggle.
    /// </summary>
    public void ResetHideObjectsVisibility() {
        for (int i = 0; i < hideElements.Length; i++) {
            hideElements[i].isHideElementVisible = true;
        }
    }
    public int GetHideObjectsCount() {
        return hideElements.Length;
    }


    /*------------------------------| GO To Edit |------------------------------*/
    public bool UseCustomOrder {
        get { return customOrder; }
    }
    public List<CustomOrderGroup> OutdoorList {
        get { return outdoorList; }
    }
    public List<CustomOrderGroup> IndoorList {
        get { return indoorList; }
    }

    public void InitEditGroups(int nb ) {
        // Each group must then be set up with InitEditGroup before elements are added to it.
        editGroups = new FlatEditGroup[nb];
    }
    /// <summary>
    /// Once any group's order differs from its index, customOrder turns on and nothing here turns
    /// it back off.
    /// </summary>
    public void InitEditGroup(int groupNr, int nb, bool isOutdoor, int order) {
        editGroups[groupNr].editElements = new FlatEditElement[nb];
        editGroups[groupNr].isDisabled = false;
        editGroups[groupNr].isShown = false;
        editGroups[groupNr].isOutdoor = isOutdoor;
        editGroups[groupNr].order = order;
        if (groupNr != order) {
            customOrder = true;
        }
    }
    public void AddEditElement(int groupNr, int elementNr, GameObject obj) {
        // Only the group index is checked; the element index must fit the size given to
        // InitEditGroup.
        if (groupNr < editGroups.Length) {
            editGroups[groupNr].editElements[elementNr].element = obj;
            editGroups[groupNr].editElements[elementNr].isDisabled = false;
        } else {
            Debug.LogError("Bad group nr: " + groupNr + "\nObject: " + obj.name);
        }
    }

    public int GetEditGroupsCount() {
        return editGroups.Length;
    }
    public int GetEditElementsCount(int groupNr) {
        return editGroups[groupNr].editElements.Length;
    }
    /// <summary>
    /// Returns null when either index is past the end, which callers such as SetDefaultColorScheme
    /// and GetColorSchemesObjectsScr check for.
    /// </summary>
    public GameObject GetEditElement(int groupNr, int elementNr) {
        if (editGroups.Length > groupNr) {
            if (editGroups[groupNr].editElements.Length > elementNr) {
                return editGroups[groupNr].editElements[elementNr].element;
            }
        }
        return null;
    }
    public bool IsEditGroupDisabled(int groupNr) {
        return editGroups[groupNr].isDisabled;
    }
    public bool IsEditGroupShown(int groupNr) {
        return editGroups[groupNr].isShown;
    }
    public bool IsOutdoorGroup(int groupNr) {
        return editGroups[groupNr].isOutdoor;
    }
    public bool IsEditElementDisabled(int groupNr, int elementNr) {
        return editGroups[groupNr].editElements[elementNr].isDisabled;
    }

    public void SetEditGroupDisabled(int groupNr) {
        editGroups[groupNr].isDisabled = true;
    }
    public void SetEditElementDisabled(int groupNr, int elementNr) {
        editGroups[groupNr].editElements[elementNr].isDisabled = true;
    }

    /// <summary>
    /// With the default flag, showing a group first hides every group; hiding a group touches only
    /// that group.
    /// </summary>
    public void SetEditGroupShown(int groupNr, bool shown, bool onlyOneGroupShown = true) {
        if (onlyOneGroupShown && shown) {
            for (int i = 0; i < editGroups.Length; i++) {
                editGroups[i].isShown = false;
            }
        }
        editGroups[groupNr].isShown = shown;
    }


    /*----------------------------| GO To Pos & Rot |----------------------------*/
    public int OutdoorGroupsCount {
        get {return outdoorGroupsCount;}
    }
    public int IndoorGroupsCount {
        get {return indoorGroupsCount;}
    }

    public bool OutdoorListShown {
        get { return isOutdoorListShown; }
    }
    public bool IndoorListShown {
        get { return isIndoorListShown; }
    }

    /// <summary>
    /// In custom-order mode builds both lists with labels looked up under keys such as
    /// "flatTypes_s1f3_g0" for set 1, flat 3, group 0, then sorts them and takes the counts from
    /// the lists. Otherwise it only adds to the two counters.
    /// </summary>
    public void InitEditGroupsLocations(int flatSet, int flatNr) {
        if (customOrder) {
            indoorList = new List<CustomOrderGroup>();
            outdoorList = new List<CustomOrderGroup>();
            for (int i = 0; i < editGroups.Length; i++) {
                CustomOrderGroup group = new CustomOrderGroup();
                group.name = Texts.Get("flatTypes_s" + flatSet + "f" + flatNr + "_g" + i);
                group.orgGroupNr = i;
                if (editGroups[i].isOutdoor) {
                    outdoorList.Add(group);
                } else {
                    indoorList.Add(group);
                }
            }
            // Outdoor groups are ordered by their order value, indoor groups by label.
            SortOutdoorList();
            SortIndoorList();

            outdoorGroupsCount = outdoorList.Count;
            indoorGroupsCount = indoorList.Count;
        } else {
            for (int i = 0; i < editGroups.Length; i++) {
                if (editGroups[i].isOutdoor) {
                    outdoorGroupsCount++;
                } else {
                    indoorGroupsCount++;
                }
            }
        }
    }

    /// <summary>
    /// Bubble sort by the group order value, where Reverse(i, 2) swaps two neighbours. Orders [2,
    /// 0, 1]: the first pass swaps 2 and 0, then 2 and 1, giving [0, 1, 2]; the next pass finds
    /// nothing to swap.
    /// </summary>
    void SortOutdoorList() {
        int length = outdoorList.Count;
        // A do-while loop, so an empty or single-item list still runs one pass that does nothing.
        do {
            for (int i = 0; i < length - 1; i++) {
                CustomOrderGroup g1 = outdoorList[i];
                CustomOrderGroup g2 = outdoorList[i + 1];
                if (editGroups[g1.orgGroupNr].order > editGroups[g2.orgGroupNr].order) {
                    outdoorList.Reverse(i, 2);
                }
            }

            length--;
        } while (length > 1);
    }
    /// <summary>
    /// Bubble sorts the indoor labels with string.Compare, then moves every label containing
    /// "schody" to the end in its existing order, and finally moves the first label containing
    /// "stolarka" behind them.
    /// </summary>
    void SortIndoorList() {
        int length = indoorList.Count;
        do {
            for (int i = 0; i < length - 1; i++) {
                CustomOrderGroup g1 = indoorList[i];
                CustomOrderGroup g2 = indoorList[i + 1];
                if ((string.Compare(g1.name, g2.name) > 0 )) {
                    indoorList.Reverse(i, 2);
                }
            }

            length--;
        } while (length > 1);

        length = indoorList.Count;
        for (int i = 0; i < length; i++) {
            // Add appends a copy before RemoveAt removes the original, so the item ends up last;
            // i-- rechecks the item that slid into this slot, and length-- keeps the loop from
            // reaching the moved items. For example, [A, schody1, B, schody2] becomes [A, B,
            // schody1, schody2].
            if (indoorList[i].name.ToLower().Contains("schody")) {
                indoorList.Add(indoorList[i]);
                indoorList.RemoveAt(i); 
                i--;
                length--;
            }
        } 

        for (int i = 0; i < indoorList.Count; i++) {
            if (indoorList[i].name.ToLower().Contains("stolarka")) {
                indoorList.Add(indoorList[i]);
                indoorList.RemoveAt(i);
                break;
            }
        } 
    }
    /// <summary>
    /// By default showing the outdoor list hides the indoor list; hiding leaves the other list
    /// unchanged.
    /// </summary>
    public void SetOutdoorListShown(bool shown, bool onlyOneListShown = true) {
        if (onlyOneListShown && shown) {
            isIndoorListShown = false;
        }
        isOutdoorListShown = shown;
    }
    /// <summary>
    /// Mirror of SetOutdoorListShown for the indoor list.
    /// </summary>
    public void SetIndoorListShown(bool shown, bool onlyOneListShown = true) {
        if (onlyOneListShown && shown) {
            isOutdoorListShown = false;
        }
        isIndoorListShown = shown;
    }



    /*------------------------------| Surroundings |------------------------------*/
    public bool AreSurroundingsAvailable {
        get { return areSurroundingsAvailable; }
    }
    public bool AreSurroundingsVisible {
        get {
            return areSurroundingsVisible;
        }
    }

    public bool AreSurroundingsEnabled {
        get {
            return areSurroundingsEnabled;
        }
        set {
            areSurroundingsEnabled = value;
        }
    }

    /// <summary>
    /// Must run before AddSurroundingsData; it also marks surroundings as available for the
    /// AreSurroundingsAvailable check.
    /// </summary>
    public void InitSurroundingsData() {
        hideSurroundings = new FlatTypeHideSurroundings();
        areSurroundingsAvailable = true;
    }
	
    public void AddSurroundingsData(GameObject[] objs, int[] nrs) {
        hideSurroundings.surroundings = objs;
        hideSurroundings.hideElementsNr = nrs;
    }


    /// <summary>
    /// Switches the surroundings objects and forces the listed hide entries to match, marking them
    /// disabled while hidden. Unlike EnableHideObject it does not move scrap elements or apply the
    /// exclusion rule, and showing sets the entries visible whatever they were before. The garden
    /// copy and the skybox follow the same state.
    /// </summary>
    public void HideSurroundings(bool hide) {
        for (int i = 0; i < hideSurroundings.surroundings.Length; i++) {
            hideSurroundings.surroundings[i].SetActive(!hide);
        }
        for (int i = 0; i < hideSurroundings.hideElementsNr.Length; i++) {
            int nr = hideSurroundings.hideElementsNr[i];
            hideElements[nr].isHideElementVisible = !hide;
            hideElements[nr].isHideElementDisabled = hide;
            for (int j = 0; j < hideElements[nr].hideObjects.Length; j++) {
                hideElements[nr].hideObjects[j].SetActive(!hide);
            }
        }
        SetGardenNoLmActive(!hide);
        if (MainControllerBehaviour.Get != null) {
            MainControllerBehaviour.Get.EnableSkybox(!hide);
        }
        areSurroundingsVisible = !hide;
    }

    /*-------------------------- FirstFloor --------------------------*/
    public bool IsFirstFloorAvailable {
        get { return isFirstFloorAvailable; }
    }
    public bool FirstFloorEnabled {
        get { return firstFloorEnabled; }
        set { firstFloorEnabled = value; }
    }
    /// <summary>
    /// Must run before AddFirstFloorData and makes IsFirstFloorAvailable true.
    /// </summary>
    public void InitFirstFloorData() {
        hideFirstFloor = new FirstFloorData();
        isFirstFloorAvailable = true;
    }
    /// <summary>
    /// Each row of sObjs needs at least one element, because the first one supplies the row's
    /// parent; elements with another parent only cause a warning and are later restored under that
    /// first parent.
    /// </summary>
    public void AddFirstFloorData(GameObject[] fObjs, int[] hNrs, GameObject[][] sObjs, float borderHeight) {
        hideFirstFloor.isVisible = true;
        hideFirstFloor.flatElements = fObjs;
        hideFirstFloor.hideElementsNr = hNrs;
        hideFirstFloor.shouldHideElementBeVisible = new bool[hNrs.Length];
        hideFirstFloor.scrapElements = sObjs;
        hideFirstFloor.floorsBorderFromGround = borderHeight;

        hideFirstFloor.scrapParents = new GameObject[hideFirstFloor.scrapElements.Length];
        for (int i = 0; i < hideFirstFloor.scrapElements.Length; i++) {
            hideFirstFloor.scrapParents[i] = hideFirstFloor.scrapElements[i][0].transform.parent.gameObject;
            for (int j = 1; j < hideFirstFloor.scrapElements[i].Length; j++) {
                if (hideFirstFloor.scrapParents[i] != hideFirstFloor.scrapElements[i][j].transform.parent.gameObject) {
                    Debug.LogWarning("Game object named " + hideFirstFloor.scrapElements[i][j].name 
                        + " at position " + j + " in set " + i + " has diffrent parent then " + hideFirstFloor.scrapParents[i].name + "!");
                }
            }
        }

        firstFloorTempParent = new GameObject("temp_parent");
        firstFloorTempParent.transform.parent = this.transform;
    }

    /// <summary>
    /// Hiding records each listed hide entry's visibility before forcing it off, and showing
    /// restores only the entries recorded as visible, so hide and show calls are meant to
    /// alternate. Does nothing until InitFirstFloorData has run.
    /// </summary>
    public void HideFirstFloor(bool hide) {
        if (isFirstFloorAvailable) {
            for (int i = 0; i < hideFirstFloor.hideElementsNr.Length; i++) {
                int nr = hideFirstFloor.hideElementsNr[i];
                if (hide) {
                    hideElements[nr].isHideElementDisabled = true;
                    hideFirstFloor.shouldHideElementBeVisible[i] = hideElements[nr].isHideElementVisible;
                    if (hideElements[nr].isHideElementVisible) {
                        // Goes through EnableHideObject so the entry's scrap elements are parked
                        // too.
                        EnableHideObject(nr, false);
                    }
                } else {
                    hideElements[nr].isHideElementDisabled = false;
                    if (hideFirstFloor.shouldHideElementBeVisible[i]) {
                        EnableHideObject(nr, true);
                    }
                }
            } 

            for (int i = 0; i < hideFirstFloor.flatElements.Length; i++) {
                hideFirstFloor.flatElements[i].SetActive(!hide);
            } 

            for (int i = 0; i < hideFirstFloor.scrapElements.Length; i++) {
                for (int j = 0; j < hideFirstFloor.scrapElements[i].Length; j++) {
                    if (hide) {
                        hideFirstFloor.scrapElements[i][j].SetActive(false);
                        // Scrap elements are deactivated before being moved to the holder and
                        // moved back before being activated.
                        hideFirstFloor.scrapElements[i][j].transform.parent = firstFloorTempParent.transform;
                    } else {
                        hideFirstFloor.scrapElements[i][j].transform.parent = hideFirstFloor.scrapParents[i].transform;
                        hideFirstFloor.scrapElements[i][j].SetActive(true);
                    }
                }

            }
            if (FurnishingsController.Get != null) {
                FurnishingsController.Get.Hide1FloorFurnishings(hide, hideFirstFloor.floorsBorderFromGround);
            }
            hideFirstFloor.isVisible = !hide;
        }
    }



    /*-------------------------- Objects to delete --------------------------*/
    public void InitObjectsToDelete(int nb) {
        // Entries are transform paths relative to this object, as used by transform.Find in
        // SetCustomGarden.
        objectsToDelete = new string[nb];
    }
    public void AddObjectToDeleteName(int index, string name) {
        objectsToDelete[index] = name;
    }
    public int GetObjectsToDeleteCount() {
        return objectsToDelete.Length;
    }
    public string GetObjectToDeleteName(int index) {
        return objectsToDelete[index];
    }


    /*----------------------DefaultGarden--------------------------*/
    public bool IsDefaultGardenEnabled {
        // True while no holder exists, that is before SetCustomGarden and after SetDefaultGarden.
        get {
            return gardenDefault == null;
        }
    }

    /// <summary>
    /// Moves every listed garden, furnishings and vegetation path into a new inactive
    /// "DefaultGarden" holder, then clones the "garden" child as "garden_no_lm" and moves the
    /// original into the holder too. Repeat calls do nothing while the holder exists.
    /// </summary>
    public void SetCustomGarden() {
        if (gardenDefault == null) {
            Transform transf = null;
            gardenDefault = new GameObject("DefaultGarden");
            gardenDefault.transform.position = this.transform.position;
            gardenDefault.transform.localScale = this.transform.localScale;
            for (int i = 0; i < objectsToDelete.Length; i++) {
                // These objects leave the garden before it is cloned, so the copy does not contain
                // them.
                if (objectsToDelete[i].ToLower().Contains("garden") || objectsToDelete[i].ToLower().Contains("furnishings") || objectsToDelete[i].ToLower().Contains("vegetation")) {
                    transf = this.transform.Find(objectsToDelete[i]);
                    transf.parent = gardenDefault.transform;
                }
            }
            transf = this.transform.Find("garden");
            // The clone is made before the original is moved, so it can be placed under the
            // original's parent.
            gardenNoLm = (GameObject)Instantiate(transf.gameObject);
            gardenNoLm.transform.parent = transf.parent;
            gardenNoLm.transform.localScale = Vector3.one;
            gardenNoLm.name = "garden_no_lm";
            transf.parent = gardenDefault.transform;
            gardenDefault.SetActive(false);
            Renderer[] rndrs = gardenNoLm.transform.GetComponentsInChildren<Renderer>();
            foreach (Renderer rndr in rndrs) {
                // An index of -1 means the renderer uses no baked or realtime lightmap.
                rndr.lightmapIndex = -1;
                rndr.realtimeLightmapIndex = -1;
                rndr.receiveShadows = true;
            }
        }

    }
    /// <summary>
    /// Reverses SetCustomGarden. Garden and furnishings items are looked up by the last path
    /// segment because they were re-parented directly under the holder. Vegetation is looked up
    /// the same way. This method must only be called
    /// after SetCustomGarden.
    /// </summary>
    public void SetDefaultGarden() {
        // A listed garden item returns as a direct child of the restored garden whatever its
        // original depth, for example "garden/trees/oak" is found as "oak" and placed under
        // garden; furnishings items go under this object's "furnishings" child.
        Transform transf = null, gard =null, furn =null;
        string n = string.Empty;

        gardenDefault.SetActive(true);
        gardenDefault.transform.localScale = this.transform.localScale;
        gard = gardenDefault.transform.Find("garden");
        gard.parent = this.transform;
        furn = this.transform.Find("furnishings");
        for (int i = 0; i < objectsToDelete.Length; i++) {
            if (objectsToDelete[i].ToLower().Contains("garden")) {
                n = objectsToDelete[i].Substring(objectsToDelete[i].LastIndexOf("/") +1);
                transf = gardenDefault.transform.Find(n);
                transf.parent = gard;
            } else if (objectsToDelete[i].ToLower().Contains("furnishings")) {
                n = objectsToDelete[i].Substring(objectsToDelete[i].LastIndexOf("/") + 1);
                transf = gardenDefault.transform.Find(n);
                transf.parent = furn;
            }else if (objectsToDelete[i].ToLower().Contains("vegetation")) {
                n = objectsToDelete[i].Substring(objectsToDelete[i].LastIndexOf("/") + 1);
                transf = gardenDefault.transform.Find(n);
                transf.parent = this.transform;
            }
        }
        // Anything still inside the holder is destroyed together with it.
        DestroyImmediate(gardenNoLm);
        DestroyImmediate(gardenDefault);
        gardenNoLm = null;
        gardenDefault = null;
    }
    void SetGardenNoLmActive(bool active) {
       if(gardenNoLm != null) {
            gardenNoLm.SetActive(active);
        }
    }


    //-----------------------DefaultFence---------------------------
    public void InitPostData(int set, int nr, int materialNr) {
        // Stores the edit element and material slot used for fence posts; SetCustomFence and
        // GetPostMaterial read them without checking, so IsPostDataAvailable is the guard.
        postData.set = set;
        postData.nr = nr;
        postData.materialNr = materialNr;
    }
    public bool IsPostDataAvailable() {
        return postData.set != -1 && postData.nr != -1 && postData.materialNr != -1;
    }
    /// <summary>
    /// Returns the material at materialNr of the first renderer found in the post element's
    /// children.
    /// </summary>
    public Material GetPostMaterial() {
        GameObject go = GetEditElement(postData.set, postData.nr);
        Renderer rndr =  go.GetComponentInChildren<Renderer>();
        return rndr.materials[postData.materialNr] ;
    }

    /// <summary>
    /// Same as InitPostData for the fence base element.
    /// </summary>
    public void InitBaseData(int set, int nr, int materialNr) {
        baseData.set = set;
        baseData.nr = nr;
        baseData.materialNr = materialNr;
    }
    public bool IsBaseDataAvailable() {
        return baseData.set != -1 && baseData.nr != -1 && baseData.materialNr != -1;
    }
    public Material GetBaseMaterial() {
        GameObject go = GetEditElement(baseData.set, baseData.nr);
        Renderer rndr =  go.GetComponentInChildren<Renderer>();
        return rndr.materials[baseData.materialNr] ;
    }


    public bool IsDefaultFenceEnabled {
        get {
            // True while no fence holder exists.
            return fenceDefault == null;
        }
    }

    /// <summary>
    /// The first call stashes the current children of the post and base elements under a new
    /// inactive "DefaultFence" holder; later calls destroy the children there instead. The given
    /// renderers are then moved in as the new posts and bases, and gate copies are added to the
    /// base element.
    /// </summary>
    public void SetCustomFence(Renderer[] posts, Renderer[] basis, Renderer[] gates) {
        GameObject go = null;
        Transform[] tabTransforms = null;

        if (fenceDefault == null) {

            fenceDefault = new GameObject("DefaultFence");
            fenceDefault.transform.position = this.transform.position;
            fenceDefault.transform.localScale = this.transform.localScale;

            GameObject posts_t = new GameObject("Posts");
            GameObject bases_t = new GameObject("Bases");
            posts_t.transform.parent = fenceDefault.transform;
            bases_t.transform.parent = fenceDefault.transform;

            go = GetEditElement(postData.set, postData.nr);
            // Children are copied into an array first because reparenting changes the child list
            // being walked.
            tabTransforms = new Transform[go.transform.childCount];
            for (int i = 0; i < go.transform.childCount; i++) {
                tabTransforms[i] = go.transform.GetChild(i);
            }
            foreach (Transform t in tabTransforms) {
                t.parent = posts_t.transform;
            }

            go = GetEditElement(baseData.set, baseData.nr);
            tabTransforms = new Transform[go.transform.childCount];
            for (int i = 0; i < go.transform.childCount; i++) {
                tabTransforms[i] = go.transform.GetChild(i);
            }
            foreach (Transform t in tabTransforms) {
                t.parent = bases_t.transform;
            }

            fenceDefault.SetActive(false);
        } else {
            fenceDefault.transform.localScale = this.transform.localScale;
            go = GetEditElement(postData.set, postData.nr);
            tabTransforms = new Transform[go.transform.childCount];
            for (int i = 0; i < go.transform.childCount; i++) {
                tabTransforms[i] = go.transform.GetChild(i);
            }
            foreach (Transform t in tabTransforms) {
                DestroyImmediate(t.gameObject);
            }

            go = GetEditElement(baseData.set, baseData.nr);
            tabTransforms = new Transform[go.transform.childCount];
            for (int i = 0; i < go.transform.childCount; i++) {
                tabTransforms[i] = go.transform.GetChild(i);
            }
            foreach (Transform t in tabTransforms) {
                DestroyImmediate(t.gameObject);
            }
        }

        go = GetEditElement(postData.set, postData.nr);
        FlatElement fElem = null;
        for (int i = 0; i < posts.Length; i++) {
            // The former world scale is read before reparenting and set as the new local scale.
            Vector3 lscale = posts[i].transform.lossyScale;
            posts[i].transform.parent = go.transform;
            posts[i].gameObject.layer = LayerMask.NameToLayer("Customizable");
            posts[i].transform.localScale = lscale;
            if (MainControllerBehaviour.Get != null && MainControllerBehaviour.Get.IsMirrorReflectionActive()) {
                Quaternion rot = posts[i].transform.localRotation;
                // Keeping x and w and negating y and z mirrors the rotation across the X axis,
                // matching the reflected model.
                posts[i].transform.localRotation = new Quaternion(rot.x, rot.y * -1, rot.z * -1, rot.w);
            }

            // Convex is set before isTrigger, since Unity supports trigger mesh colliders only
            // when they are convex.
            MeshCollider mc = posts[i].gameObject.AddComponent<MeshCollider>();
            mc.convex = true;
            mc.isTrigger = true;

        }
        fElem = go.GetComponent<FlatElement>();
        // isGroup is true when more than one renderer was added.
        if (posts.Length > 1) {
            fElem.isGroup = true;
        } else {
            fElem.isGroup = false;
        }
        fElem.ReloadRenderers();
        fElem.ReloadMaterials();
       
        go = GetEditElement(baseData.set, baseData.nr);
        for (int i = 0; i < basis.Length; i++) {
            Vector3 lscale = basis[i].transform.lossyScale;
            basis[i].transform.parent = go.transform;
            basis[i].gameObject.layer = LayerMask.NameToLayer("Customizable");
            basis[i].transform.localScale = lscale; 
            if (MainControllerBehaviour.Get != null && MainControllerBehaviour.Get.IsMirrorReflectionActive()) {
                Quaternion rot = basis[i].transform.localRotation;
                basis[i].transform.localRotation = new Quaternion(rot.x, rot.y * -1, rot.z * -1, rot.w);
            }

            MeshCollider mc = basis[i].gameObject.AddComponent<MeshCollider>();
            mc.convex = true;
            mc.isTrigger = true;

            ChangeMaterialWhenTargetDoes cmwtd = basis[i].gameObject.AddComponent<ChangeMaterialWhenTargetDoes>();
            cmwtd.exchangeableMaterialIndex = 1;
            // Uses posts[0], so a non-empty basis needs at least one post.
            cmwtd.SetTargetRenderer(posts[0].GetComponent<Renderer>());
        }
       
        for (int i = 0; i < gates.Length; i++) {
            // Gates are instantiated as copies, while posts and bases are moved themselves.
            GameObject g = (GameObject)Instantiate(gates[i].gameObject);
            g.transform.parent = go.transform;
            g.gameObject.layer = LayerMask.NameToLayer("Customizable");
            g.transform.position = gates[i].transform.position;
            g.transform.rotation = gates[i].transform.rotation;
            g.transform.localScale = gates[i].transform.lossyScale;
            if (MainControllerBehaviour.Get != null && MainControllerBehaviour.Get.IsMirrorReflectionActive()) {
                Quaternion rot = g.transform.localRotation;
                g.transform.localRotation = new Quaternion(rot.x, rot.y * -1, rot.z * -1, rot.w);
            }

            MeshCollider mc = g.AddComponent<MeshCollider>();
            mc.convex = true;
            mc.isTrigger = true;
        }
        fElem = go.GetComponent<FlatElement>();
        // The base element's group count includes the gates added to it.
        if (basis.Length + gates.Length > 1) {
            fElem.isGroup = true;
        } else {
            fElem.isGroup = false;
        }

        fElem.ReloadRenderers();
        fElem.ReloadMaterials();
    }

    /// <summary>
    /// Reverses SetCustomFence: destroys the custom children of both elements, moves the stashed
    /// originals back from Posts and Bases, recomputes isGroup, and destroys the holder. Does
    /// nothing when no holder exists.
    /// </summary>
    public void SetDefaultFence() {
        if (fenceDefault != null) {
            Transform posts = null, bases = null;
            GameObject go = null;
            Transform[] tabTransforms = null;
            FlatElement fElem = null;


            go = GetEditElement(postData.set, postData.nr);
            tabTransforms = new Transform[go.transform.childCount];
            for (int i = 0; i < go.transform.childCount; i++) {
                tabTransforms[i] = go.transform.GetChild(i);
            }
            foreach (Transform t in tabTransforms) {
                DestroyImmediate(t.gameObject);
            }

            go = GetEditElement(baseData.set, baseData.nr);
            tabTransforms = new Transform [go.transform.childCount];
            for (int i = 0; i < go.transform.childCount; i++) {
                tabTransforms[i] = go.transform.GetChild(i);
            }
            foreach (Transform t in tabTransforms) {
                DestroyImmediate(t.gameObject);
            }


            fenceDefault.SetActive(true);
            fenceDefault.transform.localScale = this.transform.localScale;
            posts = fenceDefault.transform.Find("Posts");
            bases = fenceDefault.transform.Find("Bases");
            go = GetEditElement(postData.set, postData.nr);
            tabTransforms = new Transform[posts.childCount];
            for (int i = 0; i < posts.childCount; i++) {
                tabTransforms[i] = posts.GetChild(i);
            }
            foreach (Transform t in tabTransforms) {
                t.parent = go.transform;
            }
            fElem = go.GetComponent<FlatElement>();
            if (posts.childCount > 1) {
                fElem.isGroup = true;
            } else {
                fElem.isGroup = false;
            }
            fElem.ReloadRenderers();
            fElem.ReloadMaterials();

            go = GetEditElement(baseData.set, baseData.nr);
            tabTransforms = new Transform[bases.childCount];
            for (int i = 0; i < bases.childCount; i++) {
                tabTransforms[i] = bases.GetChild(i);
            }
            foreach (Transform t in tabTransforms) {
                t.parent = go.transform;
            }
            fElem = go.GetComponent<FlatElement>();
            if (bases.childCount > 1) {
                fElem.isGroup = true;
            } else {
                fElem.isGroup = false;
            }
            fElem.ReloadRenderers();
            fElem.ReloadMaterials();

            DestroyImmediate(fenceDefault);
            fenceDefault = null;
        }

    }
    
    
    /*--------------- ColorSchemes ---------------*/
    public void InitColorSchemesObjects(int nb) {
        // Must run before InitColorSchemes, which sizes each scheme row from this array's length.
        colorSchemeObjects = new ColorSchemeObject[nb];
    }
    public void AddColorSchemesObject(int index, int group, int nr) {
        colorSchemeObjects[index] = new ColorSchemeObject(group, nr);
    }

    public void InitColorSchemes(int nb) {
        // Rows get one slot per color scheme object.
        colorSchemes = new ColorScheme[nb][];
        for (int i = 0; i < nb; i++) {
            colorSchemes[i] = new ColorScheme[colorSchemeObjects.Length];
        }
    }
    public void AddColorSchemesColorOption(int schemeNr, int objNr, int colorOptSet, int colorOptNr) {
        // Each of the three Add methods creates the slot's scheme on first use, so they can be
        // called in any order for the same slot.
        if (colorSchemes[schemeNr][objNr] == null) {
            colorSchemes[schemeNr][objNr] = new ColorScheme();
        }
        colorSchemes[schemeNr][objNr].colorOption = new ColorSchemeData(colorOptSet, colorOptNr);
    }
    public void AddColorSchemesDye(int schemeNr, int objNr, int dyeSet, int dyeNr) {
        if (colorSchemes[schemeNr][objNr] == null) {
            colorSchemes[schemeNr][objNr] = new ColorScheme();
        }
        colorSchemes[schemeNr][objNr].dye = new ColorSchemeData(dyeSet, dyeNr);
    }
    /// <summary>
    /// Channels are 0 to 255 values, converted by ColorSchemeCustomDye.
    /// </summary>
    public void AddColorSchemesCustomDye(int schemeNr, int objNr, int r, int g, int b) {
        if (colorSchemes[schemeNr][objNr] == null) {
            colorSchemes[schemeNr][objNr] = new ColorScheme();
        }
        colorSchemes[schemeNr][objNr].customDye = new ColorSchemeCustomDye(r, g, b);
    }

    public bool AreColorSchemesAvailable() {
        // Both arrays must exist; they are not checked for being filled.
        if (colorSchemeObjects == null || colorSchemes == null) {
            return false;
        }
        return true;
    }

    public int GetColorSchemesCount() {
        // Returns -1 when InitColorSchemes has not run.
        if (colorSchemes != null) {
            return colorSchemes.Length;
        }
        return -1;
    }

    /// <summary>
    /// First resets every edit element and clears furnishings, then applies the scheme's material
    /// and dye to each object. When a slot has no dye set, its custom dye is applied instead, so
    /// every slot needs one of the two.
    /// </summary>
    public void SetColorScheme(int schemeNr) {
        FlatElement fElem = null;

        SetDefaultColorScheme();
        for (int i = 0; i < colorSchemeObjects.Length; i++) {
            fElem = GetColorSchemesObjectsScr(i);

            if (colorSchemes[schemeNr][i].colorOption != null) {
                fElem.SetMaterial(colorSchemes[schemeNr][i].colorOption.Set, colorSchemes[schemeNr][i].colorOption.Nr);
            }
            if (colorSchemes[schemeNr][i].dye != null) {
                fElem.SetDyeColor(colorSchemes[schemeNr][i].dye.Set, colorSchemes[schemeNr][i].dye.Nr);
            } else {
                fElem.SetDyeCustomColor(colorSchemes[schemeNr][i].customDye.Dye);
            }
        }
    }

    /// <summary>
    /// Captures the current material and dye of each color scheme object into scheme 0, replacing
    /// whatever was stored there.
    /// </summary>
    void CreateDefaultColorScheme() {
        FlatElement fElem = null;


        for (int i = 0; i < colorSchemeObjects.Length; i++) {
            fElem = GetColorSchemesObjectsScr(i);
            
          
            colorSchemes[0][i] = new ColorScheme();

            
            if (fElem.useColorOptions) {
                colorSchemes[0][i].colorOption = new ColorSchemeData(fElem.activeColorOptionSet, fElem.activeColorOption);
            }
            

            if (fElem.useDyeOptions) {
                // A dye set or number of -1 means the element carries a custom color, which is
                // read directly instead.
                if (fElem.activeDyeOptionSet != -1 && fElem.activeDyeOption != -1) {
                    colorSchemes[0][i].dye = new ColorSchemeData(fElem.activeDyeOptionSet, fElem.activeDyeOption);
                } else {
                    Color c = fElem.GetActiveDyeCustomColor();
                    colorSchemes[0][i].customDye = new ColorSchemeCustomDye(c);
                }
            }
        }
    }
    

    /// <summary>
    /// Calls SetDefaultParams on the FlatElement of every registered edit element, warning on empty
    /// slots and objects without the component, then clears all furnishings through whichever
    /// controller exists.
    /// </summary>
    public void SetDefaultColorScheme() {
        FlatElement fElem = null;
        GameObject go = null;
        for (int i = 0; i < GetEditGroupsCount(); i++) {
            for (int j = 0; j < GetEditElementsCount(i); j++) {
                go = GetEditElement(i, j);
                if (go != null) {
                    fElem = go.GetComponent<FlatElement>();
                    if (fElem != null) {
                        fElem.SetDefaultParams();
                    } else {
                        Debug.LogWarning("GO " + go.name + " doesn't have FlatElement script atached!");
                    }
                } else {
                    Debug.LogWarning("No edit element in group " + i + " on position " + j + "!");
                }
            }
        }
        if (FurnishingsController.Get != null) {
            FurnishingsController.Get.ClearAllFurnishings();
        } else if (FlatEditor.GetInstance() != null) {
            FlatEditor.GetInstance().OnDeleteAll();
        }
    }

    /// <summary>
    /// Returns null when the stored group and element do not resolve to an object.
    /// </summary>
    FlatElement GetColorSchemesObjectsScr(int index) {
        GameObject go = GetEditElement(colorSchemeObjects[index].Group, colorSchemeObjects[index].Nr);
        if(go != null) {
            FlatElement fe = go.GetComponent<FlatElement>();
            return fe;
        }
        return null;
    }

    
    /*-------------------------- Elevations -------------------------*/
    public void InitElevationData() {
        // Must run before SetElevationElements.
        elevationData = new FlatTypeElevationElement();
    }

    public void SetElevationElements(GameObject[] objects) {
        elevationData.elevationElements = objects;
    }
    public GameObject GetElevationElement(int nr) {
        // The index is not checked against the array length.
        return elevationData.elevationElements[nr];
    }

    /*---------------------------- Extensions ----------------------------*/
    public void InitExtensionData(int nb) {
        // Entries are filled by SetExtensionElement using the same indexes.
        extensionData = new FlatTypeExtensionElement[nb];
    }

    public void SetExtensionElement(int nr, GameObject extension, GameObject[] elements, int activeNr) {
        extensionData[nr].extension = extension;
        extensionData[nr].elements = elements;
        extensionData[nr].activeElementNr = activeNr;
    }

    /// <summary>
    /// Leaves exactly the element at activeElementNr active in each extension, or none if that
    /// index is outside the list.
    /// </summary>
    public void SetDeffaultActiveExtensionElements() {
        if(extensionData != null && extensionData.Length > 0) {
            for (int i = 0; i < extensionData.Length; i++) {
                for (int j = 0; j < extensionData[i].elements.Length; j++) {
                    if (j != extensionData[i].activeElementNr) {
                        extensionData[i].elements[j].SetActive(false);
                    } else {
                        extensionData[i].elements[j].SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the first extension entry with the same object name, records the new index, activates
    /// only that element and returns it.
    /// </summary>
    public GameObject ChangeActiveExtensionElement(GameObject extension, int elementNr) {
        int extNr = -1;
        for (int v = 0; v < extensionData.Length; v++) {
            if (extensionData[v].extension.name == extension.name) {
                extNr = v;
                break;
            }
        }

        extensionData[extNr].activeElementNr = elementNr;
        for (int i = 0; i < extensionData[extNr].elements.Length; i++) {
            if (i != elementNr) {
                extensionData[extNr].elements[i].SetActive(false);
            } else {
                extensionData[extNr].elements[i].SetActive(true);
            }
        }
        return extensionData[extNr].elements[elementNr];
    }

}
