/*
 * Holds per-element settings for an object edited in flat edit mode, and applies material swaps,
 * dye colors, gizmo visibility and outline toggles to that object's renderers. Start runs its
 * setup only when the main controller exists and is in edit mode; otherwise it removes this
 * component. The setup caches either one child renderer or all child renderers (chosen by
 * isGroup), checks the option flags and turns off any that cannot work, saves the starting color
 * and dye choices as defaults, and collects outlines. SetMaterial, SetDyeColor, SetDyeCustomColor
 * and GetActiveDyeCustomColor all read those cached renderers and use changeableMaterials as
 * indexes into each renderer's material array. SetDefaultParams restores the choices that Start
 * saved.
 */
using UnityEngine;

public class FlatElementInfo : MonoBehaviour
{
    //TYPE
    public FlatDB.FlatElementType type;
    /// <summary>
    /// When true, every child renderer is handled as a group member; when false, only the first
    /// renderer found by GetComponentInChildren is used.
    /// </summary>
    public bool isGroup;

    [Header("Colors & Mats")]
    public int[] changeableMaterials;
    /// <summary>
    /// In group mode, false makes each slot index be checked against the member's material count
    /// before use, so members with fewer materials are skipped for those slots.
    /// </summary>
    public bool groupMembersUseTheSameMats = true;
    /// <summary>
    /// When false, a group member with a ChangeableMaterials component uses that component's slot
    /// list instead of changeableMaterials; members without it still use changeableMaterials.
    /// </summary>
    public bool groupMembersHasTheSameMatsOrder = true;

    /// <summary>
    /// Start clears this when there are no usable sets or no changeable materials.
    /// </summary>
    public bool useColorOptions;
    public int activeColorOptionSet;
    public int activeColorOption;
    /// <summary>
    /// With autoSetUsableSets on, Start rebuilds this so that only the active set is true.
    /// </summary>
    public bool[] usableColorOptionsSets;
    /// <summary>
    /// Starting color choice, saved by Start and reapplied by SetDefaultParams.
    /// </summary>
    int defaultColorOptionSet;
    int defaultColorOption;

    /// <summary>
    /// Start clears this under the same conditions as useColorOptions.
    /// </summary>
    public bool useDyeOptions;
    /// <summary>
    /// Last custom dye color, reapplied by ReloadMaterials while activeDyeOption is -1.
    /// </summary>
    Color dyeCustomColor = Color.white;
    public int activeDyeOptionSet;
    /// <summary>
    /// A value of -1 marks custom-color mode, as set by SetDyeCustomColor.
    /// </summary>
    public int activeDyeOption;
    public bool[] usableDyeOptionsSets;
    int defaultDyeOptionSet;
    int defaultDyeOption;
    /// <summary>
    /// Starting custom color, filled by Start only when the starting dye set or option is -1.
    /// </summary>
    Color defaultDyeCustomColor = Color.white;

    /// <summary>
    /// Filled only when isGroup is false; elementRenderers is filled only when it is true.
    /// </summary>
    Renderer elementRenderer;
    Renderer[] elementRenderers;
    /// <summary>
    /// Cached once by InitOutlines during Start.
    /// </summary>
    cakeslice.Outline[] outlines;

    //EDITOR GLOBAL PARAMS
    //Active Set Visuals
    public bool setCameraInPosition;
    public bool isIndoor;

    //Orbit Camera
    public float orbitCameraAngle;
    public float orbitCameraRadius;
    public float orbitCameraHeight;

    //Mini Orbit View
    public GameObject miniOrbitPoint;

    //First Person View
    public Transform fpsStartPoint;

    /// <summary>
    /// -1 means unset; Start turns showVisuals off while this stays negative.
    /// </summary>
    public int firstVisualsSetNr = -1;

    //PRESENT SET PARAMS
    //Active Set Visuals
    public bool showVisuals;

    //Gizmo
    public bool showGizmo;
    public GameObject gizmo;

    //OTHERS
    public bool copyNewMatsParams;
    /// <summary>
    /// When true, Start overwrites the usable set arrays from the active set numbers instead of
    /// keeping the inspector values.
    /// </summary>
    public bool autoSetUsableSets = true;

    private void Start()
    {
        // Outside edit mode, or with no main controller, the else branch removes this component,
        // so none of the setup below runs.
        if (MainControllerBehaviour.Get != null && MainControllerBehaviour.Get.FlatEditMode)
        {
            //COLORS
            if (type != FlatDB.FlatElementType.Info)
            {
                //get renderers if have options
                if (useColorOptions || useDyeOptions)
                {
                    if (!isGroup)
                    {
                        elementRenderer = GetComponentInChildren<Renderer>();
                    }
                    else
                    {
                        elementRenderers = GetComponentsInChildren<Renderer>();
                    }
                }
                else if (type != FlatDB.FlatElementType.StaticObject)
                {
                    // Info elements skip all of this block; static objects may have no options
                    // without a warning.
                    Debug.LogWarning(gameObject.name + " has no useColorOptions, useDyeOptions and isElevation options active!");
                }

                //check color options
                if (useColorOptions)
                {
                    //sets
                    if (autoSetUsableSets)
                    {
                        //set
                        usableColorOptionsSets = new bool[activeColorOptionSet + 1];
                        // Example: activeColorOptionSet 2 gives {false, false, true}.
                        usableColorOptionsSets[activeColorOptionSet] = true;
                    }
                    //check custom sets
                    else
                    {
                        if (usableColorOptionsSets == null || usableColorOptionsSets.Length == 0)
                        {
                            useColorOptions = false;
                            Debug.LogWarning(gameObject.name + " use color options but no sets are usable!");
                        }
                    }

                    // Checked after the set logic, so a missing material list turns color options
                    // off even when the sets are valid.
                    if (changeableMaterials == null || changeableMaterials.Length == 0)
                    {
                        useColorOptions = false;
                        Debug.LogWarning(gameObject.name + " use color options but no changeable materials are set!");
                    }
                }

                //check dye options
                if (useDyeOptions)
                {
                    //sets
                    if (autoSetUsableSets)
                    {
                        //set
                        usableDyeOptionsSets = new bool[activeDyeOptionSet + 1];
                        // A dye set of -1 (custom color) gives a zero-length array, so the index
                        // write is guarded.
                        if (activeDyeOptionSet >= 0)
                        {
                            usableDyeOptionsSets[activeDyeOptionSet] = true;
                        }
                    }
                    else
                    {
                        // With autoSetUsableSets off, dye options are switched off here when
                        // usableDyeOptionsSets holds no sets.
                        if (usableDyeOptionsSets == null || usableDyeOptionsSets.Length == 0)
                        {
                            useDyeOptions = false;
                            Debug.LogWarning(gameObject.name + " use dye options but no sets are usable!");
                        }
                    }

                    if (changeableMaterials == null || changeableMaterials.Length == 0)
                    {
                        useDyeOptions = false;
                        Debug.LogWarning(gameObject.name + " use dye options but no changeable materials are set!");
                    }
                }

                //save default params
                if (useColorOptions)
                {
                    // Defaults are saved only after the checks above, so an option that was
                    // switched off keeps its defaults at zero.
                    defaultColorOptionSet = activeColorOptionSet;
                    defaultColorOption = activeColorOption;
                }

                if (useDyeOptions)
                {
                    defaultDyeOptionSet = activeDyeOptionSet;
                    defaultDyeOption = activeDyeOption;

                    // -1 in either value means a custom color, so the current color of the first
                    // changeable slot becomes both the live and the default custom color; this
                    // reads the renderers cached earlier in Start.
                    if (defaultDyeOptionSet == -1 || defaultDyeOption == -1)
                    {
                        dyeCustomColor = defaultDyeCustomColor = GetActiveDyeCustomColor();
                    }
                }
            }

            //VISUALS SET aka FLAT VARIATIONS
            if (showVisuals && firstVisualsSetNr < 0)
            {
                showVisuals = false;
                Debug.LogWarning(gameObject.name + " use visuals but no first visuals set nr is set!");
            }

            //GIZMO
            if (showGizmo && gizmo == null)
            {
                // ShowGizmo has no null test of its own, so the flag is cleared here.
                showGizmo = false;
                Debug.LogWarning(gameObject.name + " use gizmo but no gizmo object is set!");
            }

            //OUTLINE
            InitOutlines();
        }
        else
        {
            // DestroyImmediate removes only this component, not its GameObject.
            DestroyImmediate(this);
        }
    }

    /// <summary>
    /// Repeats Start's renderer lookup and does not touch materials; ReloadMaterials reapplies the
    /// active choices to the renderers found here.
    /// </summary>
    public void ReloadRenderers()
    {
        //get renderers if have options
        if (useColorOptions || useDyeOptions)
        {
            if (!isGroup)
            {
                elementRenderer = GetComponentInChildren<Renderer>();
            }
            else
            {
                elementRenderers = GetComponentsInChildren<Renderer>();
            }
        }
        else if (type != FlatDB.FlatElementType.StaticObject)
        {
            Debug.LogWarning(gameObject.name + " has no useColorOptions, useDyeOptions and isElevation options active!");
        }
    }

    /// <summary>
    /// Color runs first so that the dye step then colors the materials SetMaterial has put in
    /// place.
    /// </summary>
    public void ReloadMaterials()
    {
        if (useColorOptions)
        {
            SetMaterial(activeColorOptionSet, activeColorOption);
        }

        if (useDyeOptions)
        {
            // -1 marks custom-color mode, so the stored dyeCustomColor is used instead of a FlatDB
            // entry.
            if (activeDyeOption == -1)
            {
                SetDyeCustomColor(dyeCustomColor);
            }
            else
            {
                SetDyeColor(activeDyeOptionSet, activeDyeOption);
            }
        }
    }

    /// <summary>
    /// Puts color option materialNr of set setNr from FlatDB into the changeable slots. With
    /// copyNewMatsParams off, copies of the option materials replace the slot materials. With it
    /// on, a single renderer keeps its own slot materials and only takes values copied from the
    /// option materials. Groups always replace the slot materials.
    /// </summary>
    public void SetMaterial(int setNr, int materialNr)
    {
        //vars
        Material[] newMats = null;
        Material[] origMats;
        // useSpecMatPlacement and cm are decided again for each group member below.
        bool useSpecMatPlacement = false;
        ChangeableMaterials cm = null;

        //set
        if (useColorOptions)
        {
            newMats = FlatDB.GetColorOptionMaterials(setNr, materialNr);
            // Without copies, later edits such as dye color would change the very Material objects
            // FlatDB returned.
            if (!copyNewMatsParams)
            {
                //copy for not memory leaking
                for (int i = 0; i < newMats.Length; i++)
                {
                    newMats[i] = Instantiate<Material>(newMats[i]);

                    //fix for editor texture loss
                    if (Application.isEditor)
                    {
                        // Runs only in the editor; in builds the copy keeps the shader Instantiate
                        // gave it.
                        newMats[i].shader = Shader.Find(newMats[i].shader.name);
                    }
                }
            }


            // Stored before any renderer is touched, so ReloadMaterials later reapplies this
            // choice.
            activeColorOptionSet = setNr;
            activeColorOption = materialNr;

            //for dye reload prevent
            if (useDyeOptions)
            {
                // Reads the dye color from the first changeable slot of the single renderer, or of
                // the first group member, and puts it on the new materials so a color change keeps
                // the current dye.
                Color assumedDyeColor;
                if (!isGroup)
                {
                    assumedDyeColor = elementRenderer.materials[changeableMaterials[0]].color;
                }
                else
                {
                    assumedDyeColor = elementRenderers[0].materials[changeableMaterials[0]].color;
                }

                for (int i2 = 0; i2 < newMats.Length; i2++)
                {
                    // In copy-params mode the option materials were not copied earlier, so they
                    // are copied here before their color changes; those copies are destroyed once
                    // their values have been transferred.
                    if (copyNewMatsParams)
                    {
                        newMats[i2] = Instantiate<Material>(newMats[i2]);
                    }
                    newMats[i2].color = assumedDyeColor;
                }
            }
        }
        else
        {
            Debug.LogError(gameObject.name + " want's to change materials but has no useColorOptions or isElevation options active!");
            return;
        }

        //mats
        if (!isGroup)
        {
            if (!copyNewMatsParams)
            {
                origMats = elementRenderer.materials;

                // One option material fills every listed slot; otherwise slot list entry i takes
                // option material i, so the option needs at least as many materials as
                // changeableMaterials has entries. Example: slots {2,5} with one material put it
                // in both; with two, slot 2 gets the first and slot 5 the second.
                if (newMats.Length == 1)
                {
                    for (int i = 0; i < changeableMaterials.Length; i++)
                    {
                        // The material now in the slot is destroyed before it is replaced, so the
                        // replaced object does not linger.
                        DestroyImmediate(elementRenderer.materials[changeableMaterials[i]]);
                        origMats[changeableMaterials[i]] = newMats[0];
                    }
                }
                else
                {
                    for (int i = 0; i < changeableMaterials.Length; i++)
                    {
                        DestroyImmediate(elementRenderer.materials[changeableMaterials[i]]);
                        origMats[changeableMaterials[i]] = newMats[i];
                    }
                }

                // Renderer.materials returns a copy of the array, so the edited array must be
                // assigned back for the swap to take effect.
                elementRenderer.materials = origMats;
            }
            else
            {
                for (int i = 0; i < changeableMaterials.Length; i++)
                {
                    if (newMats.Length == 1)
                    {
                        // The slot keeps its own material and only has values copied into it, so
                        // no material is destroyed or replaced here.
                        CopyMaterialParams(elementRenderer.materials[changeableMaterials[i]], newMats[0]);
                    }
                    else
                    {
                        CopyMaterialParams(elementRenderer.materials[changeableMaterials[i]], newMats[i]);
                    }
                }

                // Only in dye mode were the option materials copied (in the dye step), so only
                // then are they destroyed; otherwise newMats are the materials FlatDB returned.
                if (useDyeOptions)
                {
                    for (int i = 0; i < newMats.Length; i++)
                    {
                        DestroyImmediate(newMats[i]);
                    }
                }
            }
        }
        else
        {
            // Every member receives the same newMats objects, whatever copyNewMatsParams is set
            // to.
            for (int i = 0; i < elementRenderers.Length; i++)
            {
                origMats = elementRenderers[i].materials;

                // Chooses this member's slot list: changeableMaterials when all members share slot
                // order, otherwise the member's own ChangeableMaterials list if it has one.
                if (groupMembersHasTheSameMatsOrder)
                {
                    useSpecMatPlacement = false;
                }
                else
                {
                    cm = elementRenderers[i].GetComponent<ChangeableMaterials>();
                    if (cm != null)
                    {
                        useSpecMatPlacement = true;
                    }
                    else
                    {
                        useSpecMatPlacement = false;
                    }
                }

                if (!useSpecMatPlacement)
                {
                    // This branch neither destroys the old slot material nor checks the index; the
                    // else branch skips slots past this member's material count and destroys the
                    // ones it replaces.
                    if (groupMembersUseTheSameMats)
                    {
                        for (int i2 = 0; i2 < changeableMaterials.Length; i2++)
                        {
                            // Uses the same index rule as the single-renderer case: one option
                            // material for all slots, or material i for entry i.
                            origMats[changeableMaterials[i2]] = newMats[newMats.Length == 1 ? 0 : i2];
                        }
                    }
                    else
                    {
                        for (int i2 = 0; i2 < changeableMaterials.Length; i2++)
                        {
                            if (changeableMaterials[i2] < origMats.Length)
                            {
                                DestroyImmediate(elementRenderers[i].materials[changeableMaterials[i2]]);
                                origMats[changeableMaterials[i2]] = newMats[newMats.Length == 1 ? 0 : i2];
                            }
                        }
                    }
                }
                else
                {
                    if (groupMembersUseTheSameMats)
                    {
                        for (int i2 = 0; i2 < cm.changeableMaterials.Length; i2++)
                        {
                            DestroyImmediate(elementRenderers[i].materials[cm.changeableMaterials[i2]]);
                            origMats[cm.changeableMaterials[i2]] = newMats[newMats.Length == 1 ? 0 : i2];
                        }
                    }
                    else
                    {
                        for (int i2 = 0; i2 < cm.changeableMaterials.Length; i2++)
                        {
                            // Also skips negative entries in the member's own list.
                            if (cm.changeableMaterials[i2] < origMats.Length && cm.changeableMaterials[i2] > -1)
                            {
                                DestroyImmediate(elementRenderers[i].materials[cm.changeableMaterials[i2]]);
                                origMats[cm.changeableMaterials[i2]] = newMats[newMats.Length == 1 ? 0 : i2];
                            }
                        }
                    }
                }

                // Each member's edited array is written back separately, since each getter call
                // returned its own copy.
                elementRenderers[i].materials = origMats;
            }
        }
    }

    /// <summary>
    /// Copies the shader (looked up again by name when it differs), color, main texture with its
    /// offset and scale, and, for the Standard shader, the _Glossiness and _Metallic floats; other
    /// shader properties stay as they were.
    /// </summary>
    private void CopyMaterialParams(Material copyTo, Material copyFrom)
    {
        if (copyTo.shader != copyFrom.shader)
        {
            copyTo.shader = Shader.Find(copyFrom.shader.name);
        }

        copyTo.color = copyFrom.color;
        copyTo.mainTexture = copyFrom.mainTexture;
        copyTo.mainTextureOffset = copyFrom.mainTextureOffset;
        copyTo.mainTextureScale = copyFrom.mainTextureScale;

        if (copyFrom.shader.name == "Standard")
        {
            copyTo.SetFloat("_Glossiness", copyFrom.GetFloat("_Glossiness"));
            copyTo.SetFloat("_Metallic", copyFrom.GetFloat("_Metallic"));
        }
    }

    /// <summary>
    /// Sets the color of every changeable slot to dye dyeNr of set setNr from FlatDB. The choice is
    /// stored before the negative check, so a negative set or option is recorded but changes no
    /// material.
    /// </summary>
    public void SetDyeColor(int setNr, int dyeNr)
    {
        //vars
        Color newColor;
        Material[] origMats;
        bool useSpecMatPlacement = false;
        ChangeableMaterials cm = null;

        //set
        if (useDyeOptions)
        {
            activeDyeOptionSet = setNr;
            activeDyeOption = dyeNr;

            if (activeDyeOptionSet < 0 || activeDyeOption < 0)
                return;

            newColor = FlatDB.GetDyeColor(setNr, dyeNr);
        }
        else
        {
            Debug.LogError(gameObject.name + " want's to dye materials but has no useDyeOptions active!");
            return;
        }

        //mats
        if (!isGroup)
        {
            // The color is changed on the renderer's own material instances, and the array is then
            // written back.
            origMats = elementRenderer.materials;

            for (int i = 0; i < changeableMaterials.Length; i++)
            {
                origMats[changeableMaterials[i]].color = newColor;
            }

            elementRenderer.materials = origMats;
        }
        else
        {
            // Group members choose their slot list the same way as in SetMaterial; the member-list
            // branch here checks only the upper index bound.
            for (int i = 0; i < elementRenderers.Length; i++)
            {
                origMats = elementRenderers[i].materials;

                if (groupMembersHasTheSameMatsOrder)
                {
                    useSpecMatPlacement = false;
                }
                else
                {
                    cm = elementRenderers[i].GetComponent<ChangeableMaterials>();
                    if (cm != null)
                    {
                        useSpecMatPlacement = true;
                    }
                    else
                    {
                        useSpecMatPlacement = false;
                    }
                }

                if (!useSpecMatPlacement)
                {
                    if (groupMembersUseTheSameMats)
                    {
                        for (int i2 = 0; i2 < changeableMaterials.Length; i2++)
                        {
                            origMats[changeableMaterials[i2]].color = newColor;
                        }
                    }
                    else
                    {
                        for (int i2 = 0; i2 < changeableMaterials.Length; i2++)
                        {
                            if (changeableMaterials[i2] < origMats.Length)
                            {
                                origMats[changeableMaterials[i2]].color = newColor;
                            }
                        }
                    }
                }
                else
                {
                    if (groupMembersUseTheSameMats)
                    {
                        for (int i2 = 0; i2 < cm.changeableMaterials.Length; i2++)
                        {
                            origMats[cm.changeableMaterials[i2]].color = newColor;
                        }
                    }
                    else
                    {
                        for (int i2 = 0; i2 < cm.changeableMaterials.Length; i2++)
                        {
                            if (cm.changeableMaterials[i2] < origMats.Length)
                            {
                                origMats[cm.changeableMaterials[i2]].color = newColor;
                            }
                        }
                    }
                }

                elementRenderers[i].materials = origMats;
            }
        }
    }

    /// <summary>
    /// Works like SetDyeColor, but takes the color from the caller instead of FlatDB;
    /// activeDyeOptionSet is left unchanged.
    /// </summary>
    public void SetDyeCustomColor(Color newColor)
    {
        //vars
        Material[] origMats;
        bool useSpecMatPlacement = false;
        ChangeableMaterials cm = null;

        //set
        if (useDyeOptions)
        {
            // -1 tells ReloadMaterials to reapply dyeCustomColor instead of a FlatDB entry.
            activeDyeOption = -1;

            dyeCustomColor = newColor;
        }
        else
        {
            Debug.LogError(gameObject.name + " want's to dye materials but has no useDyeOptions active!");
            return;
        }

        //mats
        if (!isGroup)
        {
            origMats = elementRenderer.materials;

            for (int i = 0; i < changeableMaterials.Length; i++)
            {
                origMats[changeableMaterials[i]].color = newColor;
            }

            elementRenderer.materials = origMats;
        }
        else
        {
            for (int i = 0; i < elementRenderers.Length; i++)
            {
                origMats = elementRenderers[i].materials;

                if (groupMembersHasTheSameMatsOrder)
                {
                    useSpecMatPlacement = false;
                }
                else
                {
                    cm = elementRenderers[i].GetComponent<ChangeableMaterials>();
                    if (cm != null)
                    {
                        useSpecMatPlacement = true;
                    }
                    else
                    {
                        useSpecMatPlacement = false;
                    }
                }

                if (!useSpecMatPlacement)
                {
                    if (groupMembersUseTheSameMats)
                    {
                        for (int i2 = 0; i2 < changeableMaterials.Length; i2++)
                        {
                            origMats[changeableMaterials[i2]].color = newColor;
                        }
                    }
                    else
                    {
                        for (int i2 = 0; i2 < changeableMaterials.Length; i2++)
                        {
                            if (changeableMaterials[i2] < origMats.Length)
                            {
                                origMats[changeableMaterials[i2]].color = newColor;
                            }
                        }
                    }
                }
                else
                {
                    if (groupMembersUseTheSameMats)
                    {
                        for (int i2 = 0; i2 < cm.changeableMaterials.Length; i2++)
                        {
                            origMats[cm.changeableMaterials[i2]].color = newColor;
                        }
                    }
                    else
                    {
                        for (int i2 = 0; i2 < cm.changeableMaterials.Length; i2++)
                        {
                            if (cm.changeableMaterials[i2] < origMats.Length)
                            {
                                origMats[cm.changeableMaterials[i2]].color = newColor;
                            }
                        }
                    }
                }

                elementRenderers[i].materials = origMats;
            }
        }
    }

    /// <summary>
    /// Returns the color of the first changeable slot on the single renderer, or on the first group
    /// member, using that member's ChangeableMaterials list when members do not share slot order;
    /// Start uses it to capture the starting custom color.
    /// </summary>
    public Color GetActiveDyeCustomColor()
    {
        if (!isGroup)
        {
            return elementRenderer.materials[changeableMaterials[0]].color;
        }
        else
        {
            if (!groupMembersHasTheSameMatsOrder)
            {
                ChangeableMaterials cm = elementRenderers[0].GetComponent<ChangeableMaterials>();
                if (cm != null)
                {
                    return elementRenderers[0].materials[cm.changeableMaterials[0]].color;
                }
                else
                    return elementRenderers[0].materials[changeableMaterials[0]].color;
            }
            else
            {
                return elementRenderers[0].materials[changeableMaterials[0]].color;
            }
        }
    }

    /// <summary>
    /// gizmo is used without a null check; Start clears showGizmo when gizmo is missing.
    /// </summary>
    public void ShowGizmo(bool show)
    {
        if (show)
        {
            gizmo.SetActive(true);
        }
        else
        {
            gizmo.SetActive(false);
        }
    }

    /// <summary>
    /// Restores the choices Start saved, using the same -1 custom-color rule as ReloadMaterials.
    /// </summary>
    public void SetDefaultParams()
    {
        if (useColorOptions)
        {
            SetMaterial(defaultColorOptionSet, defaultColorOption);
        }

        if (useDyeOptions)
        {
            if(defaultDyeOptionSet == -1 || defaultDyeOption==-1)
            {
                SetDyeCustomColor(defaultDyeCustomColor);
            }
            else
            {
                SetDyeColor(defaultDyeOptionSet, defaultDyeOption);
            }
        }
    }

    /// <summary>
    /// Returns a point to look at: the bounds center of the single renderer, or for a group the
    /// bounds center of the member whose transform lies farthest from origin. Example: members at
    /// distances 3, 8 and 5 from origin give the second member's center.
    /// </summary>
    public Vector3 GetPointToLookAt(Vector3 origin)
    {
        if (!isGroup)
        {
            return elementRenderer.bounds.center;
        }
        else
        {
            int mostFarEle = 0;
            float mostToCenter = Vector3.Distance(origin, elementRenderers[0].transform.position);//get most far element to center

            float distTemp = 0f;
            // Starts at 1 because member 0 set the first maximum; the strict comparison keeps the
            // earlier member on ties.
            for (int i = 1; i < elementRenderers.Length; i++)
            {
                distTemp = Vector3.Distance(origin, elementRenderers[i].transform.position);
                if (distTemp > mostToCenter)
                {
                    mostToCenter = distTemp;
                    mostFarEle = i;
                }
            }

            return elementRenderers[mostFarEle].bounds.center;
        }
    }

    #region =============OUTLINE===============
    //OUTLINE
    public bool AreOutlinesAvailable { get { return outlines != null && outlines.Length > 0; } }
    /// <summary>
    /// Reads only the first outline, since EnableOutlines and EnableHighlights switch all of them
    /// together.
    /// </summary>
    public bool AreOutlinesEnabled { get { return AreOutlinesAvailable && outlines[0].enabled; } }
    //outline
    private void InitOutlines()
    {
        outlines = GetComponentsInChildren<cakeslice.Outline>();
        // Outlines are looked up only here, so ones added later are not included; all of them
        // start switched off.
        EnableOutlines(false);
    }
    /// <summary>
    /// Highlights and outlines toggle the same Outline components and differ only in color index, 0
    /// here and 1 in EnableOutlines, so enabling one replaces the other's look.
    /// </summary>
    public void EnableHighlights(bool enable)
    {
        if (AreOutlinesAvailable)
        {
            foreach (cakeslice.Outline outline in outlines)
            {
                outline.color = 0;
                outline.enabled = enable;
            }
        }
    }
    /// <summary>
    /// Also used by InitOutlines to switch every outline off at start.
    /// </summary>
    public void EnableOutlines(bool enable)
    {
        if (AreOutlinesAvailable)
        {
            foreach (cakeslice.Outline outline in outlines)
            {
                outline.color = 1;
                outline.enabled = enable;
            }
        }
    }

    #endregion
}
