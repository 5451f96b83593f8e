/*
 * Replaces the material on this object's renderer once a database asset has downloaded, then
 * removes the component. StartLoadingMaterial or StartLoadingTileTex looks up an entry by element
 * ID and starts its download. Update polls each frame and calls ApplyMaterial or ApplyTileTex once
 * the asset is ready. If no entry is found, the component destroys itself at once.
 */
using UnityEngine;

public class DelayedMaterialLoader : MonoBehaviour {

    private DatabaseEntry m_MatDBE;

    private DatabaseEntry m_TileDBE;

    private bool m_bApplyColor = false;

    private Material m_TileMat;

    /// <summary>
    /// Read only by ApplyMaterial, so SetColor affects the full-material path alone and must be
    /// called before that download finishes.
    /// </summary>
    private Color m_cColor = Color.white;

	// Update is called once per frame
	void Update () 
    {
        if (m_MatDBE != null && m_MatDBE.IsDownloaded()) 
		{
            ApplyMaterial(m_MatDBE.GetPrefab().GetComponent<Renderer>().material);
            m_MatDBE = null;
            Destroy(this);
		}

        if (m_TileDBE != null && m_TileDBE.IsThumbnailDownloaded()) 
		{
            ApplyTileTex(m_TileDBE.GetThumbnail(), m_TileDBE.GetSize2d(), m_TileDBE.GetElementID());
            m_TileDBE = null;
            Destroy(this);
		}
	}

	public void StartLoadingMaterial(string sMatName)
    {
        m_MatDBE = DatabaseManager.GetInstance().GetEntryByElementID(sMatName);
        if (m_MatDBE != null)
        {
            m_MatDBE.StartDownloading();            
        }
        else
        {
            Debug.Log("   ERROR - mat not found: '" + sMatName + "'");
            Destroy(this);
        }
    }

	public void StartLoadingTileTex(Material mat, string sTileTexName)
	{
        Debug.Log("sTileTexName: '" + sTileTexName + "'");
        m_TileDBE = DatabaseManager.GetInstance().GetEntryByElementID(sTileTexName);
		if(m_TileDBE != null) 
		{
			m_TileDBE.StartDownloadingThumbnail(true);
			m_TileMat = mat;
		}
		else 
		{
            Debug.Log("   ERROR - tile not found: '" + sTileTexName + "'");
			Destroy(this);
		}
	}

    public void SetColor(Color col)
    {
        m_bApplyColor = true;
        m_cColor = col;
    }

    public void ApplyMaterial(Material mat) 
	{
		if(GetComponent<Renderer>() == null) 
		{
			return;
		}
        // The current main-texture tiling is read before the material is replaced, then reapplied
        // to the copy, so the new look keeps this surface's tiling. The normal map gets the same
        // tiling when the shader has one.
        Vector2 vTileScale = GetComponent<Renderer>().material.GetTextureScale("_MainTex");
        GetComponent<Renderer>().material = new Material(mat);
        GetComponent<Renderer>().material.SetTextureScale("_MainTex", vTileScale);
        if (GetComponent<Renderer>().material.HasProperty("_BumpMap"))
        {
            GetComponent<Renderer>().material.SetTextureScale("_BumpMap", vTileScale);
        }
        if (m_bApplyColor)
        {
            GetComponent<Renderer>().material.SetColor("_Color", m_cColor);
        }
        GetComponent<Renderer>().material.name = mat.name;
	}

    private void ApplyTileTex(Texture2D tex, Vector2 vSize, string sName) 
	{
		if(GetComponent<Renderer>() != null) 
		{
            Debug.Log("ApplyTileTex");
            // The tile material passed in is copied, so the texture and tiling change only this
            // renderer's material.
            GetComponent<Renderer>().material = new Material(m_TileMat);
            GetComponent<Renderer>().material.SetTexture("_MainTex", tex);
            // Tiling is the reciprocal of the entry's 2D size with the axes swapped. For example,
            // a size of (0.5, 0.25) gives a tiling of (4, 2).
            GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(1.0f/vSize.y, 1.0f/vSize.x));
            GetComponent<Renderer>().material.name = "TileTex:" + sName;
		}
	}
}
