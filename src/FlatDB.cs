/*
 * Holds the program's catalogs in static fields: flat prefabs with their named child objects,
 * sketch and visual textures with their download URLs, material sets, dye colors, static-object
 * and item prefabs, lightmap sets and daytime lighting values. Most catalogs are jagged arrays of
 * private structs addressed by a set number and an index within that set, and they must be filled
 * in order: Init…Database(sets) allocates the outer array, Init…DatabaseSet(nr, length) allocates
 * each set, Add… writes each entry, and only then do the getters and counters work without
 * throwing. Flat entries also forward layout data to the FlatInfo component on the stored flat
 * object, after turning child names into GameObjects with MyFuncs.FindChildInHierarchy. Sketches,
 * visuals and lightmaps carry per-entry flags that callers set while fetching content. Items are
 * loaded from an asset bundle on demand by the LoadItem coroutine and cloned by GetItem.
 */
using UnityEngine;
using System.Collections;

public class FlatDB
{
    /// <summary>
    /// Picked by AddingSketchesDataIsDone from the lengths of the two sketch rows; see that method
    /// for worked cases.
    /// </summary>
    public enum SketchesScheme
    {
        OneSingle, ManySingle, Double, Various
    }

    // flat element type enum
    public enum FlatElementType
    {
        Wall,
        Floor,
        Ceiling,
        Roof,
        Window,
        StaticObject,
        Door,
        Info
    };

    // flat option type enum
    public enum FlatOptionType
    {
        Color,
        WallTile,
        FloorPanel,
        FloorTile,
        RoofTile,
        WindowFoil,
        Object,
        Texture,
        Elevation,
        ColorOptions,
        DyeOptions
    };

    // flat databases
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////    

    // flat type database
    private static FlatTypeData[][] flatTypeDB;
    /// <summary>
    /// One flat type. orbitPoint, animModeParent, gizmoPoint and gizmoSetter are children of the
    /// flat object found by name; each stays null when its name is empty or not found.
    /// </summary>
    private struct FlatTypeData
    {
        public Texture icon;
        public GameObject flat;
        public GameObject orbitPoint;
        public GameObject animModeParent;
        public GameObject gizmoPoint;
        public GameObject gizmoSetter;
        public string fullName;
    }
    /// <summary>
    /// Allocates only the outer array, so every set is null until InitFlatTypeDatabaseSet runs for
    /// it. Calling this again discards every flat entry already added.
    /// </summary>
    public static void InitFlatTypeDatabase(int sets)
    {
        flatTypeDB = new FlatTypeData[sets][];
    }
    /// <summary>
    /// Replaces set nr with a new array of default entries. nr must already lie inside the array
    /// from InitFlatTypeDatabase, or this throws.
    /// </summary>
    public static void InitFlatTypeDatabaseSet(int nr, int length)
    {
        flatTypeDB[nr] = new FlatTypeData[length];
    }
    //---
    public static void AddFlatTypeToDatabase(int setNr, int index, Texture icon, GameObject prefab, string fullName, string orbitPointName, string animPointName, string gizmoPointName, string gizmoSetterName)
    {
        // The icon, flat object and full name are stored as given. The four child names below are
        // then resolved with Transform.Find, which looks at direct children or follows a
        // slash-separated path; it does not search the whole hierarchy the way
        // MyFuncs.FindChildInHierarchy does in the methods further down. The flat object must be
        // non-null whenever a name is given, because its transform is read.
        flatTypeDB[setNr][index].icon = icon;
        flatTypeDB[setNr][index].flat = prefab;
        flatTypeDB[setNr][index].fullName = fullName;

        Transform orbitPointTmp;
        // An empty name means the flat has no orbit point, and the field is cleared.
        if (orbitPointName != string.Empty)
        {
            orbitPointTmp = flatTypeDB[setNr][index].flat.transform.Find(orbitPointName);
            if (orbitPointTmp != null)
            {
                flatTypeDB[setNr][index].orbitPoint = orbitPointTmp.gameObject;
            }
            else
            {
                // Unlike the three lookups below, a failed orbit-point lookup logs an error rather
                // than a warning and leaves the field as it was: null in a freshly allocated set,
                // or an earlier value if the entry is added twice.
                Debug.LogError("Can't find orbit point in hierarchy of " + flatTypeDB[setNr][index].flat.name + "!");
            }
        }
        else
        {
            flatTypeDB[setNr][index].orbitPoint = null;
        }

        Transform animPointTmp;
        // The animation parent, gizmo point and gizmo setter follow one pattern: empty name gives
        // null, found gives the child, not found gives null and a warning.
        if (animPointName != string.Empty)
        {
            animPointTmp = flatTypeDB[setNr][index].flat.transform.Find(animPointName);
            if (animPointTmp != null)
            {
                flatTypeDB[setNr][index].animModeParent = animPointTmp.gameObject;
            }
            else
            {
                flatTypeDB[setNr][index].animModeParent = null;
                Debug.LogWarning("Can't find animation parent named " + animPointName + " in children of " + flatTypeDB[setNr][index].flat.name + "!");
            }
        }
        else
        {
            flatTypeDB[setNr][index].animModeParent = null;
        }

        Transform gizmoPointTmp;
        if (gizmoPointName != string.Empty)
        {
            gizmoPointTmp = flatTypeDB[setNr][index].flat.transform.Find(gizmoPointName);
            if (gizmoPointTmp != null)
            {
                flatTypeDB[setNr][index].gizmoPoint = gizmoPointTmp.gameObject;
            }
            else
            {
                flatTypeDB[setNr][index].gizmoPoint = null;
                Debug.LogWarning("Can't find gizmo point named " + gizmoPointName + " in children of " + flatTypeDB[setNr][index].flat.name + "!");
            }
        }
        else
        {
            flatTypeDB[setNr][index].gizmoPoint = null;
        }

        Transform gizmoSetterTmp;
        if (gizmoSetterName != string.Empty)
        {
            gizmoSetterTmp = flatTypeDB[setNr][index].flat.transform.Find(gizmoSetterName);
            if (gizmoSetterTmp != null)
            {
                flatTypeDB[setNr][index].gizmoSetter = gizmoSetterTmp.gameObject;
            }
            else
            {
                flatTypeDB[setNr][index].gizmoSetter = null;
                Debug.LogWarning("Can't find gizmo setter named " + gizmoSetterName + " in children of " + flatTypeDB[setNr][index].flat.name + "!");
            }
        }
        else
        {
            flatTypeDB[setNr][index].gizmoSetter = null;
        }
    }
    //---
    public static int FlatTypeDatabaseSetsCount()
    {
        // Throws a NullReferenceException if InitFlatTypeDatabase has not been called yet.
        return flatTypeDB.Length;
    }
    public static int FlatTypeDatabaseSetLength(int setNr)
    {
        // Throws if set setNr was never allocated with InitFlatTypeDatabaseSet.
        return flatTypeDB[setNr].Length;
    }
    //---
    public static GameObject GetFlat(int setNr, int index)
    {
        // Returns the stored object itself, not a clone (compare GetStaticObject), so any change a
        // caller makes to it changes the catalog entry too.
        return flatTypeDB[setNr][index].flat;
    }
    public static Texture GetFlatsIcon(int setNr, int index)
    {
        return flatTypeDB[setNr][index].icon;
    }
    public static string GetFlatsFullName(int setNr, int index)
    {
        return flatTypeDB[setNr][index].fullName;
    }
    public static GameObject GetFlatsOrbitPoint(int setNr, int index)
    {
        return flatTypeDB[setNr][index].orbitPoint;
    }
    public static GameObject GetFlatsAnimationParent(int setNr, int index)
    {
        return flatTypeDB[setNr][index].animModeParent;
    }
    public static GameObject GetFlatsGizmoPoint(int setNr, int index)
    {
        return flatTypeDB[setNr][index].gizmoPoint;
    }
    public static GameObject GetFlatsGizmoSetter(int setNr, int index)
    {
        return flatTypeDB[setNr][index].gizmoSetter;
    }
    //---
    public static int GetFlatsTotalCount()
    {
        // Adds up the lengths of all sets. For example, sets of length 3 and 5 give 8. It throws
        // if any set is still unallocated.
        int res = 0;
        for (int i = 0; i < FlatTypeDatabaseSetsCount(); i++)
        {
            res = res + FlatTypeDatabaseSetLength(i);
        }
        return res;
    }
    //---
    public static void SetFlatActive(int setNr, int index, bool active)
    {
        // Switches the stored flat object on or off in place; no copy is involved.
        flatTypeDB[setNr][index].flat.SetActive(active);
    }
    //---
    public static void InitFlatTypeHideOptions(int setNr, int index, int nb)
    {
        // The flat object must carry a FlatInfo component. Without one, GetComponent returns null
        // and the next call throws. The same holds for every FlatInfo-forwarding method below.
        FlatInfo flatInfo = flatTypeDB[setNr][index].flat.GetComponent<FlatInfo>();
        flatInfo.InitHideObjectsData(nb);
    }
    public static void SetFlatTypeHideObject(int setNr, int index, int objNr, string[] objNames, string[] scrapNames, int eHO, bool dA, bool cDO)
    {
        FlatInfo flatInfo = flatTypeDB[setNr][index].flat.GetComponent<FlatInfo>();
        // Each name is looked up with a deep hierarchy search. A name that is not found is logged
        // and leaves null in its slot, but the slot is kept, so array positions still match the
        // name arrays that FlatInfo receives. eHO, dA and cDO pass through unchanged.
        GameObject[] objs = new GameObject[objNames.Length];
        GameObject[] scrs = new GameObject[scrapNames.Length];
        for (int i = 0; i < objNames.Length; i++)
        {
            objs[i] = MyFuncs.FindChildInHierarchy(flatTypeDB[setNr][index].flat, objNames[i]);
            if (objs[i] == null)
            {
                Debug.LogError("Can't find game object named " + objNames[i] + " in children of " + flatTypeDB[setNr][index].flat.name);
            }
        }
        // Scrap names get the same treatment as object names, in their own array.
        for (int i = 0; i < scrapNames.Length; i++)
        {
            scrs[i] = MyFuncs.FindChildInHierarchy(flatTypeDB[setNr][index].flat, scrapNames[i]);
            if (scrs[i] == null)
            {
                Debug.LogError("Can't find game object named: " + scrapNames[i] + " in children of " + flatTypeDB[setNr][index].flat.name);
            }
        }
        flatInfo.AddHideObjectData(objNr, objs, scrs, eHO, dA, cDO);
    }
    //---
    public static void InitFlatEditGroups(int flatSetNr, int flatNr, int groupsNb)
    {
        // Sizes the edit-group storage in FlatInfo. Groups are then filled with InitFlatEditGroup
        // and SetFlatEditElement.
        FlatInfo flatInfo = flatTypeDB[flatSetNr][flatNr].flat.GetComponent<FlatInfo>();
        flatInfo.InitEditGroups(groupsNb);
    }
    public static void InitFlatEditGroup(int flatSetNr, int flatNr, int groupNr, int elementsNb, bool isOutdoor, int order)
    {
        // isOutdoor and order are stored by FlatInfo with the group; this class does not read
        // them.
        FlatInfo flatInfo = flatTypeDB[flatSetNr][flatNr].flat.GetComponent<FlatInfo>();
        flatInfo.InitEditGroup(groupNr, elementsNb, isOutdoor, order);
    }
    public static void SetFlatEditElement(int flatSetNr, int flatNr, int groupNr, int elementNr, string elementName)
    {
        FlatInfo flatInfo = flatTypeDB[flatSetNr][flatNr].flat.GetComponent<FlatInfo>();
        // The element is looked up anywhere below the flat. Even when it is not found, null is
        // still passed to AddEditElement after the error is logged.
        GameObject elementObj = MyFuncs.FindChildInHierarchy(flatTypeDB[flatSetNr][flatNr].flat, elementName);
        if (elementObj == null)
        {
            Debug.LogError("Can't find game object named " + elementName + " in children of " + flatTypeDB[flatSetNr][flatNr].flat.name);
        }
        flatInfo.AddEditElement(groupNr, elementNr, elementObj);
    }
    //---
    public static void InitFlatEditGroupsLocations(int flatSetNr, int flatNr)
    {
        FlatInfo flatInfo = flatTypeDB[flatSetNr][flatNr].flat.GetComponent<FlatInfo>();
        // FlatInfo receives the flat's own set and index so that it can refer back to this entry.
        flatInfo.InitEditGroupsLocations(flatSetNr, flatNr);
    }
    //---
    public static void InitFlatSurroundings(int setNr, int index)
    {
        // Prepares FlatInfo before SetFlatSurroundings hands it the resolved objects.
        FlatInfo flatInfo = flatTypeDB[setNr][index].flat.GetComponent<FlatInfo>();
        flatInfo.InitSurroundingsData();
    }
    public static void SetFlatSurroundings(int setNr, int index, string[] names, int[] numbers)
    {
        FlatInfo flatInfo = flatTypeDB[setNr][index].flat.GetComponent<FlatInfo>();
        // The objs array matches names position by position. numbers is passed on untouched, and
        // its length is not checked against names.
        GameObject[] objs = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            objs[i] = MyFuncs.FindChildInHierarchy(flatTypeDB[setNr][index].flat, names[i]);
            if (objs[i] == null)
            {
                Debug.LogError("Can't find game object named: " + names[i] + " in children of " + flatTypeDB[setNr][index].flat.name);
            }
        }
        flatInfo.AddSurroundingsData(objs, numbers);
    }
    //---
    public static void InitFlatFirstFloor(int setNr, int index)
    {
        // Prepares FlatInfo before SetFlatFirstFloor supplies its data.
        FlatInfo flatInfo = flatTypeDB[setNr][index].flat.GetComponent<FlatInfo>();
        flatInfo.InitFirstFloorData();
    }
    public static void SetFlatFirstFloor(int setNr, int index, string[] fNames, int[] hNrs, string[][] sNames, float borderHeight)
    {
        FlatInfo flatInfo = flatTypeDB[setNr][index].flat.GetComponent<FlatInfo>();
        // fNames resolves to a flat array. sNames is jagged, so sObjs copies its shape: row i gets
        // exactly as many slots as sNames[i] has names. hNrs and borderHeight are passed through
        // unchanged.
        GameObject[] fObjs = new GameObject[fNames.Length];
        GameObject[][] sObjs = new GameObject[sNames.Length][];
        for (int i = 0; i < fNames.Length; i++)
        {
            fObjs[i] = MyFuncs.FindChildInHierarchy(flatTypeDB[setNr][index].flat, fNames[i]);
            if (fObjs[i] == null)
            {
                Debug.LogError("Can't find game object named: " + fNames[i] + " in children of " + flatTypeDB[setNr][index].flat.name);
            }
        }
        // Each row is allocated before its inner loop fills it. A missing name leaves null in that
        // row without shifting later entries.
        for (int i = 0; i < sNames.Length; i++)
        {
            sObjs[i] = new GameObject[sNames[i].Length];
            for (int j = 0; j < sNames[i].Length; j++)
            {
                sObjs[i][j] = MyFuncs.FindChildInHierarchy(flatTypeDB[setNr][index].flat, sNames[i][j]);
                if (sObjs[i][j] == null)
                {
                    Debug.LogError("Can't find game object named: " + sNames[i][j] + " in children of " + flatTypeDB[setNr][index].flat.name);
                }
            }
        }

        flatInfo.AddFirstFloorData(fObjs, hNrs, sObjs, borderHeight);
    }
    //---
    public static void InitElevationElements(int setNr, int index)
    {
        // Prepares FlatInfo before SetElevationElements gives it the element objects.
        FlatInfo flatInfo = flatTypeDB[setNr][index].flat.GetComponent<FlatInfo>();
        flatInfo.InitElevationData();
    }
    public static void SetElevationElements(int setNr, int index, string[] eNames)
    {
        FlatInfo flatInfo = flatTypeDB[setNr][index].flat.GetComponent<FlatInfo>();
        // The resolved elevation objects are passed in name order, with null where a name was not
        // found.
        GameObject[] objs = new GameObject[eNames.Length];
        for (int i = 0; i < eNames.Length; i++)
        {
            objs[i] = MyFuncs.FindChildInHierarchy(flatTypeDB[setNr][index].flat, eNames[i]);
            if (objs[i] == null)
            {
                Debug.LogError("Can't find game object named: " + eNames[i] + " in children of " + flatTypeDB[setNr][index].flat.name);
            }
        }
        flatInfo.SetElevationElements(objs);
    }
    //---
    public static void InitExtensionElements(int setNr, int index, int extensionsNb)
    {
        // Sizes FlatInfo's extension storage for extensionsNb entries. Each entry is then filled
        // by AddExtensionElement.
        FlatInfo flatInfo = flatTypeDB[setNr][index].flat.GetComponent<FlatInfo>();
        flatInfo.InitExtensionData(extensionsNb);
    }
    public static void AddExtensionElement(int setNr, int index, int extensionNr, string extensionName, int staticObjectSetNr, int activeElementNr)
    {
        FlatInfo flatInfo = flatTypeDB[setNr][index].flat.GetComponent<FlatInfo>();
        // The extension object is found by a deep search. If it is missing, this stays null and
        // the first reparenting below throws.
        GameObject extensionObj = MyFuncs.FindChildInHierarchy(flatTypeDB[setNr][index].flat, extensionName);
        // Every object in static-object set staticObjectSetNr is instantiated, not just one. For
        // example, a set of 4 prefabs produces 4 new scene objects under the extension. The static
        // object database must therefore be filled before this is called.
        int lenght = GetStaticObjectDbSetLength(staticObjectSetNr);
        GameObject[] elementObjs = new GameObject[lenght];
        for (int i = 0; i < lenght; i++)
        {
            elementObjs[i] = GetStaticObject(staticObjectSetNr, i);
            // Assigning transform.parent keeps the world rotation, which is identity from
            // GetStaticObject. Only the position is reset to the extension's origin.
            elementObjs[i].transform.parent = extensionObj.transform;
            elementObjs[i].transform.localPosition = Vector3.zero;
        }
        // activeElementNr is handed to FlatInfo as given. This class does not check it against the
        // set length.
        flatInfo.SetExtensionElement(extensionNr, extensionObj, elementObjs, activeElementNr);
    }
    //---

    // flat sketches database 
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    private static FlatSketchesData flatSketchesDB;
    /// <summary>
    /// Sketch storage has at most two rows, indexed by floorNr 0 and 1. Each row holds any number
    /// of sketches.
    /// </summary>
    private struct FlatSketchesData
    {
        public bool areAvailable;
        public bool areDisabled;
        public SketchesScheme sketchesScheme;
        public SketchData[][] sketchesData;
    }
    /// <summary>
    /// One sketch: URLs come from configuration, textures and the two downloading flags are filled
    /// in by callers while fetching.
    /// </summary>
    private struct SketchData
    {
        public Texture icon;
        public Texture sketch;
        public string iconURL;
        public string sketchURL;
        public string printableSketchURL;
        public bool isIconDownloading;
        public bool isSketchDownloading;
    }
    public static void SetSketchesDatabaseAvailability(bool available, int nb)
    {
        // When sketches are available, this clears the disabled flag and allocates two empty rows.
        // That way GetSketchesCount and AddingSketchesDataIsDone work even if a row is never
        // filled. When they are not available, sketchesData is left as it was, which is null
        // before any earlier call.
        flatSketchesDB.areAvailable = available;
        if (available)
        {
            flatSketchesDB.areDisabled = false;
            flatSketchesDB.sketchesData = new SketchData[2][];
            flatSketchesDB.sketchesData[0] = new SketchData[0];
            flatSketchesDB.sketchesData[1] = new SketchData[0];
        }
        // nb is used only for this warning. Only rows 0 and 1 exist here, so any floorNr of 2 or
        // more passed to the methods below throws.
        if (nb > 2)
        {
            Debug.LogWarning("There are more then 2 sets with sketches in flat type ini file!\nOnly first 2 will be used!");
        }
    }
    //---
    public static void InitSketchesCountInFloor(int floorNr, int nb)
    {
        // Replaces row floorNr with nb fresh entries. The URL fields start as null until
        // AddSketchesURLs sets them.
        flatSketchesDB.sketchesData[floorNr] = new SketchData[nb];
        for (int i = 0; i < nb; i++)
        {
            flatSketchesDB.sketchesData[floorNr][i].icon = null;
            flatSketchesDB.sketchesData[floorNr][i].sketch = null;
            flatSketchesDB.sketchesData[floorNr][i].isIconDownloading = false;
            flatSketchesDB.sketchesData[floorNr][i].isSketchDownloading = false;
        }
    }
    public static void AddSketchesURLs(int floorNr, int nr, string iconURL, string sketchURL, string printURL)
    {
        // All three URLs are stored as given, with no format check.
        flatSketchesDB.sketchesData[floorNr][nr].iconURL = iconURL;
        flatSketchesDB.sketchesData[floorNr][nr].sketchURL = sketchURL;
        flatSketchesDB.sketchesData[floorNr][nr].printableSketchURL = printURL;
    }
    //---
    public static void AddingSketchesDataIsDone()
    {
        // Must run after both rows are sized. For example, rows of 1 and 0 give OneSingle; 3 and 0
        // give ManySingle (so do 0 and 0); 4 and 4 give Double; 4 and 2 give Various.
        if (flatSketchesDB.sketchesData[1].Length == 0)
        {
            if (flatSketchesDB.sketchesData[0].Length == 1)
            {
                flatSketchesDB.sketchesScheme = SketchesScheme.OneSingle;
            }
            else
            {
                flatSketchesDB.sketchesScheme = SketchesScheme.ManySingle;
            }
        }
        else
        {
            if (flatSketchesDB.sketchesData[0].Length == flatSketchesDB.sketchesData[1].Length)
            {
                flatSketchesDB.sketchesScheme = SketchesScheme.Double;
            }
            else
            {
                flatSketchesDB.sketchesScheme = SketchesScheme.Various;
            }
        }
    }
    //---
    public static bool AreFlatSketchesAvailable()
    {
        // Reports only what SetSketchesDatabaseAvailability was given; it says nothing about
        // whether any sketch data was added.
        return flatSketchesDB.areAvailable;
    }
    //---
    public static bool AreFlatSketchesDisabled()
    {
        // Set true by SetSketchesDisabled. Cleared only when SetSketchesDatabaseAvailability is
        // called with true.
        return flatSketchesDB.areDisabled;
    }
    //---
    public static int GetSketchesCount(int floorNr)
    {
        // A floorNr past the last row returns 0 instead of throwing; for example, 2 gives 0. A
        // negative floorNr, or a null sketchesData, still throws.
        if (floorNr < flatSketchesDB.sketchesData.Length)
        {
            return flatSketchesDB.sketchesData[floorNr].Length;
        }
        else
        {
            return 0;
        }
    }
    //---
    public static SketchesScheme GetSketchesScheme()
    {
        return flatSketchesDB.sketchesScheme;
    }
    //---
    public static Texture GetSketchIcon(int floorNr, int nr)
    {
        // Null until SetSketchIcon stores a texture for this entry.
        return flatSketchesDB.sketchesData[floorNr][nr].icon;
    }
    public static Texture GetSketch(int floorNr, int nr)
    {
        return flatSketchesDB.sketchesData[floorNr][nr].sketch;
    }
    public static bool IsSketchIconDownloading(int floorNr, int nr)
    {
        return flatSketchesDB.sketchesData[floorNr][nr].isIconDownloading;
    }
    public static bool IsSketchDownloading(int floorNr, int nr)
    {
        return flatSketchesDB.sketchesData[floorNr][nr].isSketchDownloading;
    }
    /// <summary>
    /// Only ever sets the flag to true. It is reset to false only when InitSketchesCountInFloor
    /// reallocates the row, so it stays true once set.
    /// </summary>
    public static void SetSketchIconIsDownloading(int floorNr, int nr)
    {
        flatSketchesDB.sketchesData[floorNr][nr].isIconDownloading = true;
    }
    /// <summary>
    /// Same one-way flag as the icon flag, kept separately for the full sketch.
    /// </summary>
    public static void SetSketchIsDownloading(int floorNr, int nr)
    {
        flatSketchesDB.sketchesData[floorNr][nr].isSketchDownloading = true;
    }
    public static string GetSketchIconURL(int floorNr, int nr)
    {
        return flatSketchesDB.sketchesData[floorNr][nr].iconURL;
    }
    public static string GetSketchURL(int floorNr, int nr)
    {
        return flatSketchesDB.sketchesData[floorNr][nr].sketchURL;
    }
    public static string GetPrintableSketchURL(int floorNr, int nr)
    {
        return flatSketchesDB.sketchesData[floorNr][nr].printableSketchURL;
    }
    //---
    public static void SetSketchIcon(int floorNr, int nr, Texture icon)
    {
        // Stores the texture reference as given. Storing null returns the entry to its unloaded
        // state for GetSketchIcon.
        flatSketchesDB.sketchesData[floorNr][nr].icon = icon;
    }
    public static void SetSketch(int floorNr, int nr, Texture sketch)
    {
        flatSketchesDB.sketchesData[floorNr][nr].sketch = sketch;
    }
    //---
    public static void SetSketchesDisabled()
    {
        // A separate switch from availability. It leaves the stored rows and textures untouched.
        flatSketchesDB.areDisabled = true;
    }

    // flat visual materials sets
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    private static FlatVisualsData flatVisualsDB;
    /// <summary>
    /// Sets of downloadable visual textures. Unlike sketches, the number of sets is free and is
    /// given by InitVisualsSetsCount.
    /// </summary>
    private struct FlatVisualsData
    {
        public bool areAvailable;
        public bool areDisabled;
        public VisualsData[][] visualsData;
    }
    private struct VisualsData
    {
        public Texture visual;
        public string visualURL;
        public bool isDownloading;
    }
    /// <summary>
    /// Stores only the flag. visualsData stays unallocated until InitVisualsSetsCount, so counters
    /// and getters throw before then.
    /// </summary>
    public static void SetVisualsDatabaseAvailability(bool available)
    {
        flatVisualsDB.areAvailable = available;
    }
    public static void InitVisualsSetsCount(int nb)
    {
        // Allocating the sets also clears the disabled flag. Each set stays null until
        // InitVisualsPerSetCount.
        flatVisualsDB.visualsData = new VisualsData[nb][];
        flatVisualsDB.areDisabled = false;
    }
    public static void InitVisualsPerSetCount(int setNr, int nb)
    {
        // Each entry starts with no texture, an empty URL and a cleared downloading flag.
        flatVisualsDB.visualsData[setNr] = new VisualsData[nb];
        for (int i = 0; i < nb; i++)
        {
            flatVisualsDB.visualsData[setNr][i].visual = null;
            flatVisualsDB.visualsData[setNr][i].visualURL = string.Empty;
            flatVisualsDB.visualsData[setNr][i].isDownloading = false;
        }
    }
    //---
    public static void AddVisualURL(int setNr, int nr, string url)
    {
        // setNr and nr must lie inside the arrays sized by the two Init calls, or this throws.
        flatVisualsDB.visualsData[setNr][nr].visualURL = url;
    }
    //---
    public static bool AreVisualsAvailable()
    {
        return flatVisualsDB.areAvailable;
    }
    //---
    public static bool AreVisualsDisabled()
    {
        return flatVisualsDB.areDisabled;
    }
    //---
    public static int GetVisualsSetCount(int setNr)
    {
        // Despite the name, this returns the number of visuals inside set setNr, not the number of
        // sets.
        return flatVisualsDB.visualsData[setNr].Length;
    }
    //---
    public static Texture GetVisual(int setNr, int nr)
    {
        return flatVisualsDB.visualsData[setNr][nr].visual;
    }
    public static bool IsVisualDownloading(int setNr, int nr)
    {
        return flatVisualsDB.visualsData[setNr][nr].isDownloading;
    }
    /// <summary>
    /// One-way flag. It is cleared only when InitVisualsPerSetCount reallocates the set.
    /// </summary>
    public static void SetVisualIsDownloading(int setNr, int nr)
    {
        flatVisualsDB.visualsData[setNr][nr].isDownloading = true;
    }
    //---
    public static void SetVisualDisabled()
    {
        // Set true here. Cleared only by InitVisualsSetsCount.
        flatVisualsDB.areDisabled = true;
    }
    //---
    public static string GetVisualURL(int setNr, int nr)
    {
        return flatVisualsDB.visualsData[setNr][nr].visualURL;
    }
    public static void SetVisual(int setNr, int nr, Texture visual)
    {
        flatVisualsDB.visualsData[setNr][nr].visual = visual;
    }

    // elevation database
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    private static ElevationData[][] elevationDB;
    /// <summary>
    /// Beyond the icon and material array, each elevation holds three arrays stored by reference
    /// exactly as the caller passed them, so later changes to those arrays show up here.
    /// </summary>
    private struct ElevationData
    {
        public Texture icon;
        public Material[] materials;
        public int[] elevationElementsNr;
        public int[] elevationsElementsMaterialIndex;
        public Material[] elevationElementsMaterials;
    }
    public static void InitElevationDatabase(int sets)
    {
        elevationDB = new ElevationData[sets][];
    }
    public static void InitElevationDatabaseSet(int nr, int length)
    {
        elevationDB[nr] = new ElevationData[length];
    }
    //---
    public static void AddStandardDataToElevationDB(int setNr, int index, Texture icon, Material[] materials)
    {
        // Entries are filled in two steps. If either step is skipped, the matching fields stay
        // null.
        elevationDB[setNr][index].icon = icon;
        elevationDB[setNr][index].materials = materials;
    }
    public static void AddElevationsElementsDataToElevationDB(int setNr, int index, int[] eElementsNr, int[] eElementsMaterialsIndex, Material[] eElementsMaterials)
    {
        // The three arrays are stored as given. Their lengths are not checked against each other.
        elevationDB[setNr][index].elevationElementsNr = eElementsNr;
        elevationDB[setNr][index].elevationsElementsMaterialIndex = eElementsMaterialsIndex;
        elevationDB[setNr][index].elevationElementsMaterials = eElementsMaterials;
    }
    //---
    public static int ElevationDatabaseSetsCount()
    {
        return elevationDB.Length;
    }
    public static int ElevationDatabaseSetLength(int setNr)
    {
        return elevationDB[setNr].Length;
    }
    //---
    public static Material[] GetElevationMaterials(int setNr, int elevationNr)
    {
       // Returns the stored array itself, so changing its elements changes the catalog.
       return elevationDB[setNr][elevationNr].materials;
    }
    //---
    public static Texture GetElevationIcon(int setNr, int index)
    {
       return elevationDB[setNr][index].icon;
    }
    public static int[] GetElevationElementsNr(int setNr, int index)
    {
        return elevationDB[setNr][index].elevationElementsNr;
    }
    public static int[] GetElevationElementsMaterialIndex(int setNr, int index)
    {
        return elevationDB[setNr][index].elevationsElementsMaterialIndex;
    }
    public static Material[] GetElevationElementsMaterials(int setNr, int index)
    {
        return elevationDB[setNr][index].elevationElementsMaterials;
    }

    // color options database
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////    
    private static ColorOptionData[][] colorOptionsDB;
    /// <summary>
    /// One color option: an icon plus a material array applied as a group.
    /// </summary>
    private struct ColorOptionData
    {
        public Texture icon;
        public Material[] materials;
    }
    public static void InitColorOptionsDatabase(int sets)
    {
        colorOptionsDB = new ColorOptionData[sets][];
    }
    public static void InitColorOptionsDatabaseSet(int nr, int length)
    {
        colorOptionsDB[nr] = new ColorOptionData[length];
    }
    //--
    public static void AddColorOptionToDatabase(int setNr, int index, Texture icon, Material[] materials)
    {
        colorOptionsDB[setNr][index].icon = icon;
        colorOptionsDB[setNr][index].materials = materials;
    }
    //---
    public static Material[] GetColorOptionMaterials(int setNr, int index)
    {
        // Logs an error and returns null for an unallocated set, or for an index at or past the
        // end of the set. For example, index 3 in a set of 3 gives null. A setNr outside the outer
        // array, or a negative index, still throws.
        if (colorOptionsDB[setNr] == null)
        {
            Debug.LogError("Bad color option set: " + setNr + "!");
        }
        else if (colorOptionsDB[setNr].Length <= index)
        {
            Debug.LogError("Bad color option index: " + setNr + ", " + index + "!");
        }
        else
        {
            return colorOptionsDB[setNr][index].materials;
        }
        return null;
    }
    //---
    public static Texture GetColorOptionIcon(int setNr, int index)
    {
        return colorOptionsDB[setNr][index].icon;
    }
    //---
    public static int GetColorOptionsDbSetsCount()
    {
        return colorOptionsDB.Length;
    }
    public static int GetColorOptionsDbSetLength(int setNr)
    {
        return colorOptionsDB[setNr].Length;
    }

    // dye database
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    private static DyeData[][] dyeDB;
    /// <summary>
    /// One dye: an optional icon plus a Color value. The Color is a struct, so it is copied on
    /// store and on read.
    /// </summary>
    private struct DyeData
    {
        public Texture icon;
        public Color color;
    }
    public static void InitDyeDatabase(int sets)
    {
        dyeDB = new DyeData[sets][];
    }
    public static void InitDyeDatabaseSet(int nr, int length)
    {
        dyeDB[nr] = new DyeData[length];
    }
    //--
    public static void AddDyeToDatabase(int setNr, int index, Texture icon, Color color)
    {
        dyeDB[setNr][index].icon = icon;
        dyeDB[setNr][index].color = color;
    }
    /// <summary>
    /// Overload for dyes without an icon; the icon is cleared explicitly.
    /// </summary>
    public static void AddDyeToDatabase(int setNr, int index, Color color)
    {
        dyeDB[setNr][index].icon = null;
        dyeDB[setNr][index].color = color;
    }
    //---
    public static Color GetDyeColor(int setNr, int index)
    {
        return dyeDB[setNr][index].color;
    }
    //---
    public static Texture GetDyeIcon(int setNr, int index)
    {
        return dyeDB[setNr][index].icon;
    }
    //---
    public static int GetDyeDbSetsCount()
    {
        return dyeDB.Length;
    }
    public static int GetDyeDbSetLength(int setNr)
    {
        return dyeDB[setNr].Length;
    }

    // color database
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    private static ColorData[][] colorDB;
    /// <summary>
    /// One color entry: an icon plus a single material.
    /// </summary>
    private struct ColorData
    {
        public Texture icon;
        public Material material;
    }
    public static void InitColorDatabase(int sets)
    {
        colorDB = new ColorData[sets][];
    }
    public static void InitColorDatabaseSet(int nr, int length)
    {
        colorDB[nr] = new ColorData[length];
    }
    //--
    public static void AddColorToDatabase(int setNr, int index, Texture icon, Material material)
    {
        colorDB[setNr][index].icon = icon;
        colorDB[setNr][index].material = material;
    }
    //---
    public static int ColorDatabaseSetsCount()
    {
        return colorDB.Length;
    }
    public static int ColorDatabaseSetLength(int setNr)
    {
        return colorDB[setNr].Length;
    }
    //---
    public static Material GetColor(int setNr, int index)
    {
        // Returns the shared stored material, not a copy.
        return colorDB[setNr][index].material;
    }
    //---
    public static Texture GetColorIcon(int setNr, int index)
    {
        return colorDB[setNr][index].icon;
    }

    // texture database
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    private static TextureData[][] textureDB;
    /// <summary>
    /// Texture entries store a material, not a raw texture; GetTexture returns that material.
    /// </summary>
    private struct TextureData
    {
        public Texture icon;
        public Material material;
    }
    public static void InitTextureDatabase(int sets)
    {
        textureDB = new TextureData[sets][];
    }
    public static void InitTextureDatabaseSet(int nr, int length)
    {
        textureDB[nr] = new TextureData[length];
    }
    //--
    public static void AddTextureToDatabase(int setNr, int index, Texture icon, Material material)
    {
        textureDB[setNr][index].icon = icon;
        textureDB[setNr][index].material = material;
    }
    //---
    public static int GetTextureDbSetsCount()
    {
        return textureDB.Length;
    }
    public static int GetTextureDbSetLength(int setNr)
    {
        return textureDB[setNr].Length;
    }
    //---
    public static Material GetTexture(int setNr, int index)
    {
        // Returns the shared material, so changes to it affect every user of this entry.
        return textureDB[setNr][index].material;
    }
    //---
    public static Texture GetTextureIcon(int setNr, int index)
    {
        return textureDB[setNr][index].icon;
    }

    // wall tile database
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    private static WallTileData[][] wallTileDB;
    /// <summary>
    /// Wall tiles follow the same set and index layout as the color and texture catalogs.
    /// </summary>
    private struct WallTileData
    {
        public Texture icon;
        public Material material;
    }
    public static void InitWallTileDatabase(int sets)
    {
        wallTileDB = new WallTileData[sets][];
    }
    public static void InitWallTileDatabaseSet(int nr, int length)
    {
        wallTileDB[nr] = new WallTileData[length];
    }
    //--
    public static void AddWallTileToDatabase(int setNr, int index, Texture icon, Material material)
    {
        wallTileDB[setNr][index].icon = icon;
        wallTileDB[setNr][index].material = material;
    }
    //---
    public static int WallTileDatabaseSetsCount()
    {
        return wallTileDB.Length;
    }
    public static int WallTileDatabaseSetLength(int setNr)
    {
        return wallTileDB[setNr].Length;
    }
    //---
    public static Material GetWallTile(int setNr, int index)
    {
        // Shared material; compare GetFloorTile and GetRoofTile, which return copies.
        return wallTileDB[setNr][index].material;
    }
    //---
    public static Texture GetWallTileIcon(int setNr, int index)
    {
        return wallTileDB[setNr][index].icon;
    }
   
    // floor panel database
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    private static FloorPanelData[][] floorPanelDB;
    /// <summary>
    /// Floor panels, kept separately from floor tiles.
    /// </summary>
    private struct FloorPanelData
    {
        public Texture icon;
        public Material material;
    }
    public static void InitFloorPanelDatabase(int sets)
    {
        floorPanelDB = new FloorPanelData[sets][];
    }
    public static void InitFloorPanelDatabaseSet(int nr, int length)
    {
        floorPanelDB[nr] = new FloorPanelData[length];
    }
    //--
    public static void AddFloorPanelToDatabase(int setNr, int index, Texture icon, Material material)
    {
        floorPanelDB[setNr][index].icon = icon;
        floorPanelDB[setNr][index].material = material;
    }
    //---
    public static int FloorPanelDatabaseSetsCount()
    {
        return floorPanelDB.Length;
    }
    public static int FloorPanelDatabaseSetLength(int setNr)
    {
        return floorPanelDB[setNr].Length;
    }
    //---
    public static Material GetFloorPanel(int setNr, int index)
    {
        // Returns the stored material itself, not a new copy.
        return floorPanelDB[setNr][index].material;
    }
    //---
    public static Texture GetFloorPanelIcon(int setNr, int index)
    {
        return floorPanelDB[setNr][index].icon;
    }
    
    // floor tile database
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    private static FloorTileData[][] floorTileDB;
    /// <summary>
    /// Floor tiles: unlike panels, their getter clones the material.
    /// </summary>
    private struct FloorTileData
    {
        public Texture icon;
        public Material material;
    }
    public static void InitFloorTileDatabase(int sets)
    {
        floorTileDB = new FloorTileData[sets][];
    }
    public static void InitFloorTileDatabaseSet(int nr, int length)
    {
        floorTileDB[nr] = new FloorTileData[length];
    }
    //--
    public static void AddFloorTileToDatabase(int setNr, int index, Texture icon, Material material)
    {
        floorTileDB[setNr][index].icon = icon;
        floorTileDB[setNr][index].material = material;
    }
    //---
    public static int FloorTileDatabaseSetsCount()
    {
        return floorTileDB.Length;
    }
    public static int FloorTileDatabaseSetLength(int setNr)
    {
        return floorTileDB[setNr].Length;
    }
    //---
    public static Material GetFloorTile(int setNr, int index)
    {
        // Each call builds a new Material from the stored one, so a caller can change it without
        // touching the catalog. Every call allocates another material.
        return new Material(floorTileDB[setNr][index].material);
    }
    //---
    public static Texture GetFloorTileIcon(int setNr, int index)
    {
        return floorTileDB[setNr][index].icon;
    }

    // roof tile database
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    private static RoofTileData[][] roofTileDB;
    /// <summary>
    /// Roof tiles, cloned on read like floor tiles.
    /// </summary>
    private struct RoofTileData
    {
        public Texture icon;
        public Material material;
    }
    public static void InitRoofTileDatabase(int sets)
    {
        roofTileDB = new RoofTileData[sets][];
    }
    public static void InitRoofTileDatabaseSet(int nr, int length)
    {
        roofTileDB[nr] = new RoofTileData[length];
    }
    //--
    public static void AddRoofTileToDatabase(int setNr, int index, Texture icon, Material material)
    {
        roofTileDB[setNr][index].icon = icon;
        roofTileDB[setNr][index].material = material;
    }
    //---
    public static int RoofTileDatabaseSetsCount()
    {
        return roofTileDB.Length;
    }
    public static int RoofTileDatabaseSetLength(int setNr)
    {
        return roofTileDB[setNr].Length;
    }
    //---
    public static Material GetRoofTile(int setNr, int index)
    {
        // Returns a fresh copy on every call, as GetFloorTile does.
        return new Material(roofTileDB[setNr][index].material);
    }
    //---
    public static Texture GetRoofTileIcon(int setNr, int index)
    {
        return roofTileDB[setNr][index].icon;
    }

    // window foil database
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    private static WindowFoilData[][] windowFoilDB;
    /// <summary>
    /// Window foils return their stored material unchanged.
    /// </summary>
    private struct WindowFoilData
    {
        public Texture icon;
        public Material material;
    }
    public static void InitWindowFoilDatabase(int sets)
    {
        windowFoilDB = new WindowFoilData[sets][];
    }
    public static void InitWindowFoilDatabaseSet(int nr, int length)
    {
        windowFoilDB[nr] = new WindowFoilData[length];
    }
    //--
    public static void AddWindowFoilToDatabase(int setNr, int index, Texture icon, Material material)
    {
        windowFoilDB[setNr][index].icon = icon;
        windowFoilDB[setNr][index].material = material;
    }
    //---
    public static int WindowFoilDatabaseSetsCount()
    {
        return windowFoilDB.Length;
    }
    public static int WindowFoilDatabaseSetLength(int setNr)
    {
        return windowFoilDB[setNr].Length;
    }
    //---
    public static Material GetWindowFoil(int setNr, int index)
    {
        // Shared material, not a copy.
        return windowFoilDB[setNr][index].material;
    }
    //---
    public static Texture GetWindowFoilIcon(int setNr, int index)
    {
        return windowFoilDB[setNr][index].icon;
    }

    // static object database
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////  
    private static StaticObjectData[][] staticObjectDB;
    /// <summary>
    /// A static object is stored as a prefab and only ever handed out as a new instance.
    /// </summary>
    private struct StaticObjectData
    {
        public Texture icon;
        public GameObject prefab;
    }
    public static void InitStaticObjectDatabase(int sets)
    {
        staticObjectDB = new StaticObjectData[sets][];
    }
    public static void InitStaticObjectDatabaseSet(int nr, int length)
    {
        staticObjectDB[nr] = new StaticObjectData[length];
    }
    //--
    public static void AddStaticObjectToDatabase(int setNr, int inSetNr, Texture icon, GameObject prefab)
    {
        staticObjectDB[setNr][inSetNr].icon = icon;
        staticObjectDB[setNr][inSetNr].prefab = prefab;
    }
    //---
    public static int GetStaticObjectDbSetsCount()
    {
        return staticObjectDB.Length;
    }
    public static int GetStaticObjectDbSetLength(int setNr)
    {
        return staticObjectDB[setNr].Length;
    }
    //---
    public static GameObject GetStaticObject(int setNr, int index)
    {
        // Each call instantiates a new object at the world origin with identity rotation; the
        // caller owns it. AddExtensionElement depends on this to get one separate instance per set
        // member.
        return (GameObject)GameObject.Instantiate(staticObjectDB[setNr][index].prefab, Vector3.zero, Quaternion.identity);
    }
    //---
    public static Texture GetStaticObjectIcon(int setNr, int index)
    {
        return staticObjectDB[setNr][index].icon;
    }

    // items database
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////  
    private static ItemData[][] itemsDB;
    /// <summary>
    /// Only the bundle and asset names are known up front. prefab stays null until LoadItem has
    /// completed successfully.
    /// </summary>
    private struct ItemData
    {
        public string itemName;
        public string bundleName;
        public Texture icon;
        public GameObject prefab;
    }
    public static void InitItemsDatabase(int sets)
    {
        itemsDB = new ItemData[sets][];
    }
    public static void InitItemsDatabaseSet(int nr, int length)
    {
        itemsDB[nr] = new ItemData[length];
    }
    //--
    public static void AddItemToDatabase(int setNr, int inSetNr, Texture icon, string itemName, string bundleName)
    {
        // Clears prefab, so re-adding an entry forces LoadItem to fetch it again.
        itemsDB[setNr][inSetNr].itemName = itemName;
        itemsDB[setNr][inSetNr].bundleName = bundleName;
        itemsDB[setNr][inSetNr].icon = icon;
        itemsDB[setNr][inSetNr].prefab = null;
    }
    //---
    public static int GetItemsDatabaseSetsCount()
    {
        return itemsDB.Length;
    }
    public static int GetItemsDatabaseSetLength(int setNr)
    {
        return itemsDB[setNr].Length;
    }
    //---
    public static IEnumerator LoadItem(int setNr, int index)
    {
        // Runs only when driven as a coroutine (for example through StartCoroutine). It does
        // nothing if the prefab is already loaded, so repeated calls after a successful load are
        // cheap.
        if (itemsDB[setNr][index].prefab == null)
        {
            WWW stream = null;
            bool isStreamOK = true;
            try
            {
                if (Application.platform == RuntimePlatform.WebGLPlayer)
                {
                    stream = new WWW(Application.dataPath + "/Bundles/" + itemsDB[setNr][index].bundleName);
                }
                else
                {
                    stream = new WWW("file://" + Application.dataPath + "/Bundles/" + itemsDB[setNr][index].bundleName);
                }
            }
            catch { isStreamOK = false; }
            // If creating the request threw, the coroutine ends quietly and prefab stays null.
            if (isStreamOK)
            {
                // Suspends until the download finishes.
                yield return stream;
                if (stream.error != null)
                {
                    // On a download error the message is logged and prefab stays null, so a later
                    // LoadItem call tries again.
                    Debug.Log(stream.error);
                }
                else
                {
                    AssetBundle bundle = stream.assetBundle;
                    itemsDB[setNr][index].prefab = (GameObject)bundle.LoadAsset(itemsDB[setNr][index].itemName);
                    // Unload(false) releases the bundle but keeps the asset already loaded from
                    // it, so the stored prefab stays usable.
                    bundle.Unload(false);
                }
            }
        }
    }
    //---
    public static GameObject GetItem(int setNr, int index)
    {
        // LoadItem must have finished successfully first. Instantiating a null prefab throws. Each
        // call returns a new object at the origin.
        return (GameObject)GameObject.Instantiate(itemsDB[setNr][index].prefab, Vector3.zero, Quaternion.identity);
    }
    //---
    public static Texture GetItemIcon(int setNr, int index)
    {
        return itemsDB[setNr][index].icon;
    }


    // lightmaps database
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////  
    private struct LightmapsDatabase
    {
        /// <summary>
        /// lmMode is shared by every set. Each LightmapFullData holds one set's lightmaps, its
        /// bundle URL and its ready and downloading flags.
        /// </summary>
        public bool areLightmapsAvailable;
        public LightmapsMode lmMode;
        public LightmapFullData[] lmData;
    }
    private struct LightmapFullData
    {
        public string bundleURL;
        public LightmapData[] lightmaps;
        public bool areLightmapsReady;
        public bool areLightmapsDownloading;
    }
    private static LightmapsDatabase lmDB;
    //---
    public static void InitLightmapsAvailability(bool available)
    {
        lmDB.areLightmapsAvailable = available;
    }
    //---
    public static void InitLightmapsData(string lmType, int lmSets, int lmCount)
    {
        // Each mode name is accepted in three spellings. Both dual and directional map to
        // CombinedDirectional. Any other string leaves lmMode unchanged, while the sets are still
        // allocated below.
        if (lmType == "SINGLE" || lmType == "Single" || lmType == "single")
        {
            lmDB.lmMode = LightmapsMode.NonDirectional;
        }
        else if (lmType == "DUAL" || lmType == "Dual" || lmType == "dual")
        {
            lmDB.lmMode = LightmapsMode.CombinedDirectional;
        }
        else if (lmType == "DIRECTIONAL" || lmType == "Directional" || lmType == "directional")
        {
            lmDB.lmMode = LightmapsMode.CombinedDirectional;
        }

        // Every set gets lmCount slots. LightmapData is a class, so each slot is null until
        // AddLightmapsToSet fills it.
        lmDB.lmData = new LightmapFullData[lmSets];
        for (int i = 0; i < lmSets; i++)
        {
            lmDB.lmData[i].bundleURL = string.Empty;
            lmDB.lmData[i].lightmaps = new LightmapData[lmCount];            
            lmDB.lmData[i].areLightmapsReady = false;
            lmDB.lmData[i].areLightmapsDownloading = false;
        }
    }
    //---
    public static void AddLightmapBundleURL(int nr, string url)
    {
        // nr must be below the lmSets passed to InitLightmapsData.
        lmDB.lmData[nr].bundleURL = url;
    }
    //---
    public static void AddLightmapsToSet(int setNr, int nr, LightmapData lmData)
    {
        // nr must be below the lmCount given at initialization, since set sizes are fixed there.
        lmDB.lmData[setNr].lightmaps[nr] = lmData;
    }
    //---
    public static void SetLightmapsSetReady(int setNr)
    {
        // One-way flag. Only InitLightmapsData resets it.
        lmDB.lmData[setNr].areLightmapsReady = true;
    }
    //---
    public static void SetLightmapsSetDownloading(int setNr)
    {
        // One-way flag, like the ready flag. Cleared only by reinitializing the lightmap data.
        lmDB.lmData[setNr].areLightmapsDownloading = true;
    }
    //---
    public static bool AreLightmapsAvailable()
    {
        return lmDB.areLightmapsAvailable;
    }
    //---
    public static bool AreLightmapsReady(int setNr)
    {
        return lmDB.lmData[setNr].areLightmapsReady;
    }
    //---
    public static bool AreLightmapsDownloading(int setNr)
    {
        return lmDB.lmData[setNr].areLightmapsDownloading;
    }
    //---
    public static string GetLightmapsBundleURL(int nr)
    {
        return lmDB.lmData[nr].bundleURL;
    }
    public static int GetLightmapsCount(int nr)
    {
        return lmDB.lmData[nr].lightmaps.Length;
    }
    public static int GetLightmapsSetsCount()
    {
        // Returns 0 before InitLightmapsData. Most other lightmap getters throw in that state.
        if (lmDB.lmData != null)
        {
            return lmDB.lmData.Length;
        }
        else
        {
            return 0;
        }
    }
    //---
    public static LightmapsMode GetLightmapsMode()
    {
        return lmDB.lmMode;
    }
    public static LightmapData[] GetLightmapsSet(int setNr)
    {
        // Returns the stored array itself, so a caller writing into it changes the set.
        return lmDB.lmData[setNr].lightmaps;
    }

    // daytimes database
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////   
    private struct DaytimesDatabase
    {
        /// <summary>
        /// Daytime presets are a flat array, not sets of entries.
        /// </summary>
        public bool areDaytimesAvailable;
        public DaytimeData[] dtData;
    }
    private struct DaytimeData
    {
        /// <summary>
        /// A number naming the daytime, stored and returned as given. This class does not interpret
        /// it.
        /// </summary>
        public int daytimeNameNr;
        public string skyboxName;
        public Material skybox;
        public Vector3 lightRotation;
        public Color lightColor;
        public float lightIntensity;
        public float shadowStrength;
        public Color ambientColor;
        public Color fogColor;
    }
    private static DaytimesDatabase dtDB;
    //---
    public static void InitDaytimesAvailability(bool available)
    {
        dtDB.areDaytimesAvailable = available;
    }
    public static void InitDaytimesData(int dtSets)
    {
        // Allocates dtSets presets with default values. Each is filled by AddDaytimeSetData and
        // AddSkyboxToDaytimeSet.
        dtDB.dtData = new DaytimeData[dtSets];
    }
    public static void AddDaytimeSetData(int nr, int nNr, string sName, Vector3 lRotation, Color lColor, float lIntensity, float sStrength, Color aColor, Color fColor)
    {
        // Writes everything except the skybox material, which stays null until
        // AddSkyboxToDaytimeSet. The skybox name is stored alongside it.
        dtDB.dtData[nr].daytimeNameNr = nNr;
        dtDB.dtData[nr].skyboxName = sName;
        dtDB.dtData[nr].lightRotation = lRotation;
        dtDB.dtData[nr].lightColor = lColor;
        dtDB.dtData[nr].lightIntensity = lIntensity;
        dtDB.dtData[nr].shadowStrength = sStrength;
        dtDB.dtData[nr].ambientColor = aColor;
        dtDB.dtData[nr].fogColor = fColor;
    }
    public static void AddSkyboxToDaytimeSet(int setNr, Material skybox)
    {
        // setNr indexes the same array as nr in AddDaytimeSetData.
        dtDB.dtData[setNr].skybox = skybox;
    }
    //---
    public static bool AreDaytimesAvailable()
    {
        return dtDB.areDaytimesAvailable;
    }
    public static int GetDaytimesCount()
    {
        // Throws before InitDaytimesData, unlike GetLightmapsSetsCount, which returns 0 in that
        // state.
        return dtDB.dtData.Length;
    }
    public static int GetDaytimeNameNr(int setNr)
    {
        return dtDB.dtData[setNr].daytimeNameNr;
    }
    public static string GetDaytimeSkyboxName(int setNr)
    {
        return dtDB.dtData[setNr].skyboxName;
    }
    public static Material GetDaytimeSkybox(int setNr)
    {
        return dtDB.dtData[setNr].skybox;
    }
    public static Vector3 GetDaytimeLightRotation(int setNr)
    {
        return dtDB.dtData[setNr].lightRotation;
    }
    public static Color GetDaytimeLightColor(int setNr)
    {
        return dtDB.dtData[setNr].lightColor;
    }
    public static float GetDaytimeLightIntensity(int setNr)
    {
        return dtDB.dtData[setNr].lightIntensity;
    }
    public static float GetDaytimeShadowStrength(int setNr)
    {
        return dtDB.dtData[setNr].shadowStrength;
    }
    public static Color GetDaytimeAmbientColor(int setNr)
    {
        return dtDB.dtData[setNr].ambientColor;
    }
    public static Color GetDaytimeFogColor(int setNr)
    {
        return dtDB.dtData[setNr].fogColor;
    } 
}
