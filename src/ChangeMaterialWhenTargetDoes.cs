/*
 * Keeps one material slot on this object's renderer matching a slot on another object's renderer,
 * found by name. The lookup runs at Start and again every frame until it succeeds. Once found,
 * each Update compares the two slots and, on a difference, copies either the whole material or
 * only its color, depending on mode. Material mode compares shader, main texture and color;
 * ColorOnly compares color alone.
 */
using UnityEngine;

public class ChangeMaterialWhenTargetDoes : MonoBehaviour
{
    public enum Mode
    {   Material, ColorOnly    };

    public Mode mode = Mode.Material;
    public int exchangeableMaterialIndex;

    public string targetName = string.Empty;
    public int targetMaterialIndex;

    Renderer targetRenderer;
    Renderer myRenderer;

	void Start ()
    {
        myRenderer = GetComponent<Renderer>();
        if (targetRenderer == null)
        {   FindTargetRenderer();   }
	}

	// Update is called once per frame
	void Update()
    {
        if (targetRenderer == null)
        {
            FindTargetRenderer();
            return;
        }
        else
        {
            // A mismatch on any compared property triggers the copy; equal slots leave the
            // renderer untouched this frame.
            if (!CompareMaterials(ref targetRenderer.materials[targetMaterialIndex], ref myRenderer.materials[exchangeableMaterialIndex]))
            {
                UpdateMaterial();
            }
        }
	}

    void FindTargetRenderer()
    {
        GameObject go = GameObject.Find(targetName);
        if (go != null)
        {
            targetRenderer = go.GetComponent<Renderer>();
            if (targetRenderer == null)
            {
                Debug.LogError("Target named '" + targetName + "' doesn't have renderer atached!");
            }
            else
            {   UpdateMaterial();   }
        }
        else
        {   Debug.LogError("Can't find target named '" + targetName + "'!"); }
    }

    void UpdateMaterial()
    {
        Material targetMaterial = targetRenderer.materials[targetMaterialIndex];
        Material[] mats = myRenderer.materials;

        if (mode == Mode.Material)
        {	// --- Replace material --- //
            // In Material mode the slot's current material is destroyed before the target's
            // material takes its place.
            DestroyImmediate(mats[exchangeableMaterialIndex]);
            mats[exchangeableMaterialIndex] = targetMaterial;
        }
        else if (mode == Mode.ColorOnly)
        {   // --- Set only target material color ---
            mats[exchangeableMaterialIndex].color = targetMaterial.color;
        }
        else
        {   return; }
        // Renderer.materials hands back an array, so writing it back is what applies the changed
        // slot to the renderer.
        myRenderer.materials = mats;
    }

    bool CompareMaterials(ref Material mat1, ref Material mat2)
    {
        if (mode == Mode.Material)
        {
            if (mat1.shader != mat2.shader) { return false; }
            if (mat1.mainTexture != mat2.mainTexture) { return false; }
            if (mat1.color != mat2.color) { return false; }
        }
        else if (mode == Mode.ColorOnly)
        {	if (mat1.color != mat2.color) { return false; }	}
        return true;
    }

    public void SetTargetRenderer(Renderer target)
    {
        targetRenderer = target;
        // The name is kept in step so a later lookup by name finds this same object.
        targetName = target.name;
    }
}
