/*
 * Drives the selectable look of one scene element, or of a group of child renderers. Awake checks
 * the color and dye settings, caches the renderers, records the starting choices as defaults,
 * gathers outlines and registers any link to another element. SetMaterial swaps the material slots
 * listed in changeableMaterials for materials fetched from FlatDatabase. SetDyeColor and
 * SetDyeCustomColor only recolor those slots, so material and dye choices are tracked in separate
 * active fields. When a main element changes its material set, it tells its linked element, which
 * then picks a set allowed by colorOptionsDependencies. Outline and highlight toggles are mirrored
 * onto the linked element once.
 */
using UnityEngine;

[System.Serializable]
public class LinkedElementDependencies {
    public int linkedElementSet;
    public int[] usableSets;
}

public class FlatElement : MonoBehaviour
{
    public enum Type {
        Wall,
        Floor,
        Ceiling,
        Roof,
        Window,
        StaticObject,
        Door,
        Info
    }

    // ELEMENT TYPE
    public Type type;
    public bool isGroup;


    // COLORS, DYES & ELEVATIONS
    public int[] changeableMaterials;
    /// <summary>
    /// When true, group renderers are assumed to have every slot in changeableMaterials, so slots
    /// are written without a range check; when false, each index is first checked against the
    /// renderer's slot count.
    /// </summary>
    public bool allHaveSameMats = true;
    /// <summary>
    /// When false, a child renderer that carries a ChangeableMaterials component uses its own slot
    /// index list instead of changeableMaterials; renderers without one still use the element's
    /// list.
    /// </summary>
    public bool allHaveSameMatsOrder = true;

    public bool useColorOptions = false;
    public int activeColorOptionSet;
    public int activeColorOption;
    /// <summary>
    /// Holds one flag per database color set index. Awake rebuilds it when autoSetUsableSets is on,
    /// and SetDefaultParams clears the flags of sets that hold no entries.
    /// </summary>
    public bool[] usableColorOptionsSets;
    /// <summary>
    /// Captured in Awake from the inspector values and reapplied by SetDefaultParams.
    /// </summary>
    private int defaultColorOptionSet;
    private int defaultColorOption;

    public bool useDyeOptions = false;
    public int activeDyeOptionSet;
    public int activeDyeOption;
    public bool[] usableDyeOptionsSets;
    private int defaultDyeOptionSet;
    private int defaultDyeOption;
    /// <summary>
    /// Last custom dye color, reapplied by ReloadMaterials while activeDyeOption is -1, the value
    /// that marks a custom color.
    /// </summary>
    private Color dyeCustomColor = Color.white;
    private Color defaultDyeCustomColor = Color.white;


    // ORBIT CAMERA [VIEW] DATA
    public bool setCameraInPosition = false;
    public bool isIndoor = false;
    public float orbitCameraAngle = 0;
    public float orbitCameraRadius;
    public float orbitCameraHeight = 0;
    public GameObject miniOrbitPoint;

    // FPS CAMERA [VIEW] DATA
    public Transform fpsStartPoint;


    // VISUALS
    public int firstVisualsSetNr = -1;
    public bool showVisuals = false;

    // GIZMO
    public bool showGizmo = false;
    public GameObject gizmo;

    // OUTLINES
    private cakeslice.Outline[] outlines;

    // MATERIALS
    public bool copyNewMatsParams = false;


    // LINKED OBJECT
    public FlatElement linkedToElement;
    public LinkedElementDependencies[] colorOptionsDependencies;
    /// <summary>
    /// Set on both sides by the link setup: on the sub element it is linkedToElement, and on the
    /// main element it is the sub element that registered itself.
    /// </summary>
    private FlatElement linkedElement;
    private bool isMainElement = false;


    private Renderer elementRenderer; //for nonGroup
    private Renderer[] elementRenderers; //for group


    public bool autoSetUsableSets = true;
    public bool checkIfOptsSetsAreEmpty = true;

    /// <summary>
    /// Validation turns options off rather than failing, so later calls such as SetMaterial log an
    /// error and return instead of indexing empty arrays. The order matters: renderers are cached
    /// before GetActiveDyeCustomColor reads them for the default custom color.
    /// </summary>
    void Awake()
    {
        if (type != Type.Info) {
            if (useColorOptions || useDyeOptions) {
                if (!isGroup) {
                    elementRenderer = GetComponentInChildren<Renderer>();
                } else {
                    elementRenderers = GetComponentsInChildren<Renderer>();
                }
            } else if(type != Type.StaticObject) {
                Debug.LogWarning(this.gameObject.name + " has no useColorOptions, useDyeOptions and isElevation options active!");
            }


            if (useColorOptions) {
                if (autoSetUsableSets) {
                    // Only the starting set is marked usable: with activeColorOptionSet 2, the
                    // array becomes [false, false, true].
                    usableColorOptionsSets = new bool[activeColorOptionSet + 1];
                    usableColorOptionsSets[activeColorOptionSet] = true;
                } else if (usableColorOptionsSets == null || usableColorOptionsSets.Length == 0) {
                    useColorOptions = false;
                    Debug.LogWarning(this.gameObject.name + " use color options but no sets are usable!");
                }

                if (changeableMaterials == null || changeableMaterials.Length == 0) {
                    useColorOptions = false;
                    Debug.LogWarning(this.gameObject.name + " use color options but no changeable materials are set!");
                }
            }

            if (useDyeOptions) {
                if (autoSetUsableSets) {
                    // A dye set of -1 yields an empty array, and the guard below skips the index
                    // that would be out of range.
                    usableDyeOptionsSets = new bool[activeDyeOptionSet + 1];
                    if (activeDyeOptionSet >= 0) {
                        usableDyeOptionsSets[activeDyeOptionSet] = true;
                    }
                } else if (usableDyeOptionsSets == null || usableDyeOptionsSets.Length == 0) {
                    useDyeOptions = false;
                    Debug.LogWarning(this.gameObject.name + " use dye options but no sets are usable!");
                }

                if (changeableMaterials == null || changeableMaterials.Length == 0) {
                    useDyeOptions = false;
                    Debug.LogWarning(this.gameObject.name + " use dye options but no changeable materials are set!");
                }
            }

            if (useColorOptions) {
                defaultColorOptionSet = activeColorOptionSet;
                defaultColorOption = activeColorOption;
            }
            if (useDyeOptions) {
                defaultDyeOptionSet = activeDyeOptionSet;
                defaultDyeOption = activeDyeOption;

                // A -1 set or option means the element starts with a custom color, so the current
                // color of the first changeable slot becomes both the live and the default custom
                // color.
                if (defaultDyeOptionSet == -1 || defaultDyeOption == -1) {
                    dyeCustomColor = defaultDyeCustomColor = GetActiveDyeCustomColor();
                }
            }
        }

        if (showVisuals && firstVisualsSetNr < 0) {
            showVisuals = false;
            Debug.LogWarning(this.gameObject.name + " use visuals but no first visuals set nr is set!");
        }

        if (showGizmo && gizmo == null) {
            showGizmo = false;
            Debug.LogWarning(this.gameObject.name + " use gizmo but no gizmo object is set!");
        }


        // InitOutlines also switches every outline off, so elements start unhighlighted.
        InitOutlines();
        InitSubLink();
    }

    void Start() {
    }

    /// <summary>
    /// Re-caches the renderer or renderers after the children change; SetMaterial and the dye
    /// methods work only on the cached references.
    /// </summary>
    public void ReloadRenderers() {
        if (useColorOptions || useDyeOptions) {
            if (!isGroup) {
                elementRenderer = GetComponentInChildren<Renderer>();
            } else {
                elementRenderers = GetComponentsInChildren<Renderer>();
            }
        } else if (type != Type.StaticObject) {
            Debug.LogWarning(this.gameObject.name + " has no useColorOptions, useDyeOptions and isElevation options active!");
        }
    }

    /// <summary>
    /// Reapplies the active color set and dye, taking the custom color path when activeDyeOption is
    /// -1.
    /// </summary>
    public void ReloadMaterials() {
        if (useColorOptions) {
            SetMaterial(activeColorOptionSet, activeColorOption);
        }
        if (useDyeOptions) {
            if (activeDyeOption == -1) {
                SetDyeCustomColor(dyeCustomColor);
            } else {
                SetDyeColor(activeDyeOptionSet, activeDyeOption);
            }
        }
    }

    /// <summary>
    /// Fetches the materials for the given set and option, records them as active and writes them
    /// into the changeable slots. Without copyNewMatsParams it replaces the slot materials; with
    /// it, it copies shader, color, texture and Standard gloss values into the existing ones. A
    /// single fetched material fills every slot; otherwise slot i takes material i, so the set must
    /// supply at least as many materials as there are changeable slots.
    /// </summary>
    public void SetMaterial(int setNr, int materialNr)
    {
        Material[] newMaterials = null;
        Material[] materials;
        bool different = false;
        ChangeableMaterials changeableMats = null;

            if (useColorOptions) {
                newMaterials = FlatDatabase.Get.GetColorOptionMaterials(setNr, materialNr);
                // Fetched materials are cloned unless only their parameters will be copied; with
                // dyes on they are always cloned, so the recoloring below touches only the clones.
                if (!copyNewMatsParams || useDyeOptions) {
                    for (int i = 0; i < newMaterials.Length; ++i) {
                        newMaterials[i] = Instantiate(newMaterials[i]);
                        // In the editor, the clone's shader is looked up again by name and
                        // reassigned.
                        if (Application.isEditor) {
                            newMaterials[i].shader = Shader.Find(newMaterials[i].shader.name);
                        }
                    }
                }
                activeColorOptionSet = setNr;
                activeColorOption = materialNr;

                // The current dye color is read from the first changeable slot before the swap and
                // put on every new material, so a material change keeps the chosen dye.
                if (useDyeOptions) {
                    Color color;
                    if (!isGroup) {
                        color = elementRenderer.materials[changeableMaterials[0]].color;
                    } else {
                        color = elementRenderers[0].materials[changeableMaterials[0]].color;
                    }

                    foreach (Material mat in newMaterials) {
                        mat.color = color;
                    }
                }
            } else {
                Debug.LogError(this.gameObject.name + " want's to change materials but has no useColorOptions or isElevation options active!");
                return;
            }

            if (!isGroup) {
                if (!copyNewMatsParams) {
                    // Renderer.materials returns a copy of the array, so edits go into this copy
                    // and are written back in one assignment afterwards.
                    materials = elementRenderer.materials;
                    if (newMaterials.Length == 1) {
                        for (int i = 0; i < changeableMaterials.Length; ++i) {
                            // The old slot material is destroyed before the slot is overwritten.
                            DestroyImmediate(elementRenderer.materials[changeableMaterials[i]]);
                            materials[changeableMaterials[i]] = newMaterials[0];
                        }
                    } else {
                        for (int i = 0; i < changeableMaterials.Length; ++i) {
                            DestroyImmediate(elementRenderer.materials[changeableMaterials[i]]);
                            materials[changeableMaterials[i]] = newMaterials[i];
                        }
                    }
                    elementRenderer.materials = materials;
                } else {
                    for (int i = 0; i < changeableMaterials.Length; ++i) {
                        if (newMaterials.Length == 1) {
                            CopyMaterialParams(elementRenderer.materials[changeableMaterials[i]], newMaterials[0]);
                        } else {
                            CopyMaterialParams(elementRenderer.materials[changeableMaterials[i]], newMaterials[i]);
                        }
                    }
                    // With dyes on, the fetched materials were cloned above and served only as a
                    // parameter source, so the clones are destroyed here; without dyes they were
                    // not cloned and are left alone.
                    if (useDyeOptions) {
                        foreach (Material mat in newMaterials) {
                            DestroyImmediate(mat);
                        }
                    }
                }
            } else {
                for (int i = 0; i < elementRenderers.Length; ++i) {
                    materials = elementRenderers[i].materials;
                    // Chooses which slot list applies to each renderer: different is true only
                    // when layouts may differ and this renderer has its own ChangeableMaterials
                    // component.
                    if (allHaveSameMatsOrder) {
                        different = false;
                    } else {
                        changeableMats = elementRenderers[i].GetComponent<ChangeableMaterials>();
                        if (changeableMats != null) {
                            different = true;
                        } else {
                            different = false;
                        }
                    }
                    if (!different) {
                        if (allHaveSameMats) {
                            for (int j = 0; j < changeableMaterials.Length; ++j) {
                                materials[changeableMaterials[j]] = newMaterials[newMaterials.Length == 1 ? 0 : j];
                            }
                        } else {
                            for (int j = 0; j < changeableMaterials.Length; ++j) {
                                // Indices past this renderer's slot count are skipped; for
                                // example, index 3 on a two-slot renderer is ignored.
                                if (changeableMaterials[j] < materials.Length) {
                                    DestroyImmediate(elementRenderers[i].materials[changeableMaterials[j]]);
                                    materials[changeableMaterials[j]] = newMaterials[newMaterials.Length == 1 ? 0 : j];
                                }
                            }
                        }
                    } else {
                        if (allHaveSameMats) {
                            for (int j = 0; j < changeableMats.changeableMaterials.Length; ++j) {
                                DestroyImmediate(elementRenderers[i].materials[changeableMats.changeableMaterials[j]]);
                                materials[changeableMats.changeableMaterials[j]] = newMaterials[newMaterials.Length == 1 ? 0 : j];
                            }
                        } else {
                            for (int j = 0; j < changeableMats.changeableMaterials.Length; ++j) {
                                // Here the renderer's own list is also checked for negative
                                // indices, which are skipped.
                                if (changeableMats.changeableMaterials[j] < materials.Length && changeableMats.changeableMaterials[j] > - 1) {
                                    DestroyImmediate(elementRenderers[i].materials[changeableMats.changeableMaterials[j]]);
                                    materials[changeableMats.changeableMaterials[j]] = newMaterials[newMaterials.Length == 1 ? 0 : j];
                                }
                            }
                        }
                    }
                    elementRenderers[i].materials = materials;
                }
            }

        // Only the main side of a link forwards the change. The sub element's own SetMaterial call
        // stops here because its isMainElement is false, so the change does not bounce back.
        if (IsLinked && IsMainElement) {
            linkedElement.MainElementChangedMat(setNr);
        }
    }

    /// <summary>
    /// Copies the visible parameters of copyFrom onto copyTo in place, first swapping the shader by
    /// name lookup when they differ. Gloss and metallic values are copied only when the source uses
    /// the Standard shader.
    /// </summary>
    void CopyMaterialParams(Material copyTo, Material copyFrom) {
        if (copyTo.shader != copyFrom.shader) {
            copyTo.shader = Shader.Find(copyFrom.shader.name);
        }

        copyTo.color = copyFrom.color;
        copyTo.mainTexture = copyFrom.mainTexture;
        copyTo.mainTextureOffset = copyFrom.mainTextureOffset;
        copyTo.mainTextureScale = copyFrom.mainTextureScale;

        if (copyFrom.shader.name == "Standard") {
            copyTo.SetFloat("_Glossiness", copyFrom.GetFloat("_Glossiness"));
            copyTo.SetFloat("_Metallic", copyFrom.GetFloat("_Metallic"));
        }
    }

    /// <summary>
    /// Records the set and dye number before the negative check, so SetDyeColor(-1, 3) stores -1 as
    /// the active set and returns without recoloring. Otherwise the database color is set on every
    /// changeable slot, with the slot list chosen per renderer the same way as in SetMaterial.
    /// </summary>
    public void SetDyeColor(int setNr, int dyeNr) {
        Color color;
        Material[] materials;
        bool different = false;
        ChangeableMaterials changeableMats = null;
        if (useDyeOptions) {
            activeDyeOptionSet = setNr;
            activeDyeOption = dyeNr;

            if(activeDyeOptionSet < 0 || activeDyeOption < 0) {
                return;
            }

            color = FlatDatabase.Get.GetDyeColor(setNr, dyeNr);
        } else {
            Debug.LogError(this.gameObject.name + " want's to dye materials but has no useDyeOptions active!");
            return;
        }

        if (!isGroup) {
            materials = elementRenderer.materials;
            for (int i = 0; i < changeableMaterials.Length; ++i) {
                // Only the slot material's color changes; the materials themselves stay in place.
                materials[changeableMaterials[i]].color = color;
            }
            elementRenderer.materials = materials;
        } else {
            for (int i = 0; i < elementRenderers.Length; ++i) {
                materials = elementRenderers[i].materials;
                if (allHaveSameMatsOrder) {
                    different = false;
                } else {
                    changeableMats = elementRenderers[i].GetComponent<ChangeableMaterials>();
                    if (changeableMats != null) {
                        different = true;
                    } else {
                        different = false;
                    }
                }
                if (!different) {
                    if (allHaveSameMats) {
                        for (int j = 0; j < changeableMaterials.Length; ++j) {
                            materials[changeableMaterials[j]].color = color;
                        }
                    } else {
                        for (int j = 0; j < changeableMaterials.Length; ++j) {
                            if (changeableMaterials[j] < materials.Length) {
                                materials[changeableMaterials[j]].color = color;
                            }
                        }
                    }
                } else {
                    if (allHaveSameMats) {
                        for (int j = 0; j < changeableMats.changeableMaterials.Length; ++j) {
                            materials[changeableMats.changeableMaterials[j]].color = color;
                        }
                    } else {
                        for (int j = 0; j < changeableMats.changeableMaterials.Length; ++j) {
                            if (changeableMats.changeableMaterials[j] < materials.Length) {
                                materials[changeableMats.changeableMaterials[j]].color = color;
                            }
                        }
                    }
                }
                elementRenderers[i].materials = materials;
            }
        }
    }

    /// <summary>
    /// Marks the dye as custom by setting activeDyeOption to -1 and keeps the color in
    /// dyeCustomColor so ReloadMaterials can reapply it; the active dye set is left as it was.
    /// </summary>
    public void SetDyeCustomColor(Color newColor) {
        Material[] materials;
        bool different = false;
        ChangeableMaterials changeableMats = null;

        if (useDyeOptions) {
            activeDyeOption = -1;
            dyeCustomColor = newColor;
        } else {
            Debug.LogError(this.gameObject.name + " want's to dye materials but has no useDyeOptions active!");
            return;
        }

        if (!isGroup) {
            materials = elementRenderer.materials;
            for (int i = 0; i < changeableMaterials.Length; ++i) {
                materials[changeableMaterials[i]].color = newColor;
            }
            elementRenderer.materials = materials;
        } else {
            for (int i = 0; i < elementRenderers.Length; ++i) {
                materials = elementRenderers[i].materials;
                if (allHaveSameMatsOrder) {
                    different = false;
                } else {
                    changeableMats = elementRenderers[i].GetComponent<ChangeableMaterials>();
                    if (changeableMats != null) {
                        different = true;
                    } else {
                        different = false;
                    }
                }
                if (!different) {
                    if (allHaveSameMats) {
                        for (int j = 0; j < changeableMaterials.Length; ++j) {
                            materials[changeableMaterials[j]].color = newColor;
                        }
                    } else {
                        for (int j = 0; j < changeableMaterials.Length; ++j) {
                            if (changeableMaterials[j] < materials.Length) {
                                materials[changeableMaterials[j]].color = newColor;
                            }
                        }
                    }
                } else {
                    if (allHaveSameMats) {
                        for (int j = 0; j < changeableMats.changeableMaterials.Length; ++j) {
                            materials[changeableMats.changeableMaterials[j]].color = newColor;
                        }
                    } else {
                        for (int j = 0; j < changeableMats.changeableMaterials.Length; ++j) {
                            if (changeableMats.changeableMaterials[j] < materials.Length) {
                                materials[changeableMats.changeableMaterials[j]].color = newColor;
                            }
                        }
                    }
                }
                elementRenderers[i].materials = materials;
            }
        }
    }

    /// <summary>
    /// Reads the color of the first changeable slot as the representative dye color. On a group it
    /// uses the first renderer, and that renderer's own ChangeableMaterials list when slot layouts
    /// may differ.
    /// </summary>
    public Color GetActiveDyeCustomColor() {
        if (!isGroup) {
            return elementRenderer.materials[changeableMaterials[0]].color;
        } else {
            if (!allHaveSameMatsOrder) {
                ChangeableMaterials changeableMats = elementRenderers[0].GetComponent<ChangeableMaterials>();
                if (changeableMats != null) {
                    return elementRenderers[0].materials[changeableMats.changeableMaterials[0]].color;
                } else {
                    return elementRenderers[0].materials[changeableMaterials[0]].color;
                }
            } else {
                return elementRenderers[0].materials[changeableMaterials[0]].color;
            }
        }
    }

    /// <summary>
    /// Returns the element to the choices captured in Awake, then optionally prunes the usable
    /// color sets, which needs FlatDatabase.Get to exist. Example: if set 1 is flagged usable but
    /// the database reports 0 entries for it, its flag becomes false.
    /// </summary>
    public void SetDefaultParams() {
        if (useColorOptions) {
            SetMaterial(defaultColorOptionSet, defaultColorOption);
        }
        if (useDyeOptions) {
            if (defaultDyeOptionSet == -1 || defaultDyeOption == -1) {
                SetDyeCustomColor(defaultDyeCustomColor);
            } else {
                SetDyeColor(defaultDyeOptionSet, defaultDyeOption);
            }
        }

        if (checkIfOptsSetsAreEmpty) {
            if (useColorOptions && FlatDatabase.Get != null) {
                for (int i = 0; i < usableColorOptionsSets.Length; ++i) {
                    if (usableColorOptionsSets[i] == true && FlatDatabase.Get.GetColorOptionsDbSetLength(i) < 1) {
                        usableColorOptionsSets[i] = false;
                    }
                }
            }
            if (useDyeOptions) {
                Debug.LogWarning("Checking if Dye Options are Empty isn't ready!");
            }
        }
    }

    /// <summary>
    /// Turns the gizmo object on or off; Awake clears showGizmo when no gizmo is assigned.
    /// </summary>
    public void ShowGizmo(bool show) {
        if (show) {
            gizmo.SetActive(true);
        } else {
            gizmo.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the center of the renderer bounds; for a group it picks the renderer whose transform
    /// is farthest from origin. Example: distances of 3, 7 and 5 pick the second renderer.
    /// </summary>
    public Vector3 GetPointToLookAt(Vector3 origin) {
        if (!isGroup) {
            return elementRenderer.bounds.center;
        } else {
            int farIndex = 0;
            float farDist = Vector3.Distance(origin, elementRenderers[0].transform.position);
            for (int i = 1; i < elementRenderers.Length; ++i) {
                float tmpDist = Vector3.Distance(origin, elementRenderers[i].transform.position);
                if (tmpDist > farDist) {
                    farDist = tmpDist;
                    farIndex = i;
                }
            }
            return elementRenderers[farIndex].bounds.center;
        }
    }

    public bool AreOutlinesAvailable {
        get {
            return (outlines != null && outlines.Length > 0);
        }
    }
    /// <summary>
    /// Judged from the first outline alone, since the enable methods switch all outlines together.
    /// </summary>
    public bool AreOutlinesEnabled {
        get {
            return (AreOutlinesAvailable && outlines[0].enabled);
        }
    }
    /// <summary>
    /// Runs in Awake before InitSubLink, so on a sub element the linked element is not yet mirrored
    /// here.
    /// </summary>
    private void InitOutlines() {
        outlines = GetComponentsInChildren<cakeslice.Outline>();
        EnableOutlines(false);
    }
    /// <summary>
    /// Highlights and outlines use the same Outline components and differ only in color index: 0
    /// here and 1 in EnableOutlines. The linked element is mirrored with enableLinkedObject set to
    /// false, so the call does not recurse back.
    /// </summary>
    public void EnableHighlights(bool enable, bool enableLinkedObject = true) {
        if (AreOutlinesAvailable) {
            foreach (cakeslice.Outline outline in outlines) {
                outline.color = 0;
                outline.enabled = enable;
            }
            if (linkedElement != null && enableLinkedObject) {
                linkedElement.EnableHighlights(enable, false);
            }
        }
    }
    public void EnableOutlines(bool enable, bool enableLinkedObject = true) {
        if (AreOutlinesAvailable) {
            foreach (cakeslice.Outline outline in outlines) {
                outline.color = 1;
                outline.enabled = enable;
            }
            if (linkedElement != null && enableLinkedObject) {
                linkedElement.EnableOutlines(enable, false);
            }
        }
    }

    //LINKED ELEMENT
    private void InitSubLink() {
        // An element with linkedToElement set becomes the sub element and registers itself on the
        // target, which InitMainLink marks as main.
        if (linkedToElement != null) {
            linkedElement = linkedToElement;
            linkedElement.InitMainLink(this);
            isMainElement = false;
        }
    }
    public void InitMainLink(FlatElement subElement) {
        linkedElement = subElement;
        isMainElement = true;
    }
    public bool IsLinked {
        get {
            return (linkedElement != null);
        }
    }
    public bool IsMainElement {
        get {
            return isMainElement;
        }
    }
    public FlatElement LinkedElement {
        get {
            return linkedElement;
        }
    }
    /// <summary>
    /// Called on the sub element after the main element switches to newMatSet. Example: with a
    /// dependency of linkedElementSet 2 and usableSets [4, 5], a sub element on set 5 keeps it,
    /// while one on set 1 switches to set 4, option 0. When no dependency matches, the element
    /// stays unchanged.
    /// </summary>
    public void MainElementChangedMat(int newMatSet) {
        int[] usableSetNums = FindLinkedDependencies(newMatSet);
        if (usableSetNums == null || usableSetNums.Length == 0) {
            return;
        }
        foreach (int num in usableSetNums) {
            if (num == activeColorOptionSet) {
                return;
            }
        }
        SetMaterial(usableSetNums[0], 0);
    }
    /// <summary>
    /// Returns the usable sets of the first dependency whose linkedElementSet equals setNr, or null
    /// when none match.
    /// </summary>
    public int[] FindLinkedDependencies(int setNr) {
        foreach (LinkedElementDependencies dependencies in colorOptionsDependencies) {
            if (dependencies.linkedElementSet == setNr) {
                return dependencies.usableSets;
            }
        }
        return null;
    }
}
