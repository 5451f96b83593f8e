/*
 * Stands in for a catalogue item until its database entry has downloaded, then turns itself into
 * the real object. StartLoading looks up the entry by m_sDatabaseID and starts the download.
 * Update polls each frame and, once the entry is ready, hands the work to a GardenEditor or
 * FurnishingsController on the target parent, or else has the FlatEditor instantiate the prefab
 * with this placeholder's position, rotation and scale. The new object is reparented under the
 * target parent and the placeholder destroys itself. SetTargetParent must be called before the
 * download completes, and for the FlatEditor path so must SetMaterialVariants.
 */
using UnityEngine;

public class DatabaseObject : MonoBehaviour
{
    public enum Category
    {
        UNKNOWN = 0,
        SOFY,
        KRZESLA,
        STOLY,
        SZAFY,
        LOZKA,
        ARMATURA,
        KOMINKI,
        RTV,
        KUCHNIE,
        LODOWKI,
        OSWIETLENIE,
        INNE,
        POLKI,
        AGD,
        KLIMATYZACJA,
        DOMY,
        OGRODZENIA,
        BRAMY,
        OKNA,
        OGRZEWANIE,
        OGROD_ROSLINY,
        OGROD_MEBLE,
        OGROD_PODLOZE,
        LAWY,
        BIURKA,
        REGALY,
        KOMODY,
        KONTENERY,
        ROSLINY,
        PODLOGI_PANELE,
        PODLOGI_FLIZY,
        SCIANY_FARBY,
        DACH_BLACHY,
        DACH_DACHOWKI,
        SCIANY_FLIZY,
        PODLOGI_GRES,
        FOTOTAPETY,
        WYKLADZINY,
        KONDYGNACJE,
        _MAX
    }

    public string m_sDatabaseID = "NONE";

    public Category m_iCategory = Category.UNKNOWN;

    public bool m_bLoading = false;

    private DatabaseEntry m_DBE;

    private Vector3 m_vDimensions = new Vector3(1,1,1);

    private Vector3 m_vCenter = new Vector3(0,0,0);

    public float m_fM3ElementPrice = 0;

    public float m_fRoofingPrice = 0;

    public float m_fWoodworkPrice = 0;

    public float m_fSurface = 0;

    public float m_fSurfaceRoof = 0;

    private int[] m_iMaterialVariantsIndices;

    private Transform m_TargetParent;

    void Update()
    {
        // m_bLoading is true here only after StartLoading found an entry, so m_DBE is non-null.
        // Clearing the flag first makes this branch run once.
        if (m_bLoading && m_DBE.IsDownloaded()) 
		{
			m_bLoading = false;

            GameObject newObj = null;
            GardenEditor ge = m_TargetParent.GetComponent<GardenEditor>();
            if (ge != null)
            {
                newObj = ge.OnDatabaseObjectLoaded(this);                
            } 
			else 
			{
                FurnishingsController fc = m_TargetParent.GetComponent<FurnishingsController>();
                if (fc != null)
                {                    
                    newObj = fc.OnDatabaseObjectLoaded(this);                    
                } 
				else if(FlatEditor.GetInstance() != null) 
				{
                    newObj = FlatEditor.GetInstance().InsertObject(m_DBE.GetPrefab() , m_sDatabaseID, this.transform.position, this.transform.eulerAngles, this.transform.localScale);

                    MaterialVariants[] materialVariants = newObj.GetComponentsInChildren<MaterialVariants>();
                    for(int i = 0; i < materialVariants.Length; i++)
                    {						       
						// Indices are matched to MaterialVariants components by position, so the
						// stored array needs at least as many entries as the new object has such
						// components.
						FlatEditor.GetInstance().ApplyMaterialVariant(newObj, materialVariants[i], m_iMaterialVariantsIndices[i]);
					}
                    this.m_iCategory = m_DBE.GetCategory();
					FlatEditor.GetInstance().OnLoadedObject(this.gameObject, newObj);
				}
			}
            if (newObj != null)
            {
                newObj.transform.parent = m_TargetParent;
            } 
			else 
			{
				Debug.LogError("Unknown target parent!");
			}
            // The placeholder is removed whether or not a handler produced an object.
            Destroy(this.gameObject);
        }
    }
	
    public void StartLoading() 
	{
		m_bLoading = true;
		m_DBE = DatabaseManager.GetInstance().GetEntryByID(m_sDatabaseID);
		// With no entry the flag is cleared, so Update never completes and the placeholder stays
		// in the scene.
		if(m_DBE == null) 
		{
			m_bLoading = false;
			Debug.Log("ERROR: cannot find object in database (id = '" + m_sDatabaseID + "')");
		}
		else 
		{
			m_DBE.StartDownloading();
            m_iCategory = m_DBE.GetCategory();
		}
	}

    public void RecalculateDimensions() 
	{
		m_vDimensions = Vector3.zero;
		m_vCenter = Vector3.zero;
		// Dimensions become the per-axis maximum over all child meshes. For example, sizes (1,2,3)
		// and (2,1,1) give (2,2,3), and with no meshes they stay zero. Each mesh overwrites
		// m_vCenter, so it ends as the center of the last mesh.
		MeshFilter[] meshes = GetComponentsInChildren<MeshFilter>();
		for(int i = 0; i < meshes.Length; i++) 
		{		
			Vector3 newSize;
			Utils.CalculateBoundsSize(meshes[i], "Transparent", out newSize, out m_vCenter);
			if(newSize.x > m_vDimensions.x) 
			{
				m_vDimensions.x = newSize.x;
			}
			if(newSize.y > m_vDimensions.y) 
			{
				m_vDimensions.y = newSize.y;
			}
			if(newSize.z > m_vDimensions.z) 
			{
				m_vDimensions.z = newSize.z;
			}
		}		
	}

	public void SetDatabaseEntry(DatabaseEntry dbe) 
	{
		m_DBE = dbe;
		m_sDatabaseID = dbe.GetID();
        this.m_iCategory = dbe.GetCategory();
	}
	public void SetTargetParent(Transform p)
	{
		m_TargetParent = p;
	}
	public void SetDatabaseID(string sID) 
	{
		m_sDatabaseID = sID;
	}
	public void SetMaterialVariants(int iCount, ref int[] iIndices) 
	{
		// Copies only the first iCount values, so iIndices needs at least that many, and later
		// changes to the caller's array do not reach this object.
		m_iMaterialVariantsIndices = new int[iCount];
		for(int i = 0; i < iCount; i++) 
		{
			m_iMaterialVariantsIndices[i] = iIndices[i];
		}
	}
	public string GetDatabaseID() 
	{
        return m_sDatabaseID;
	}
	public Vector3 GetDimensions() 
	{
		return m_vDimensions;
	}
	public Vector3 GetCenter() 
	{
		return m_vCenter;
	}
    public Category GetCategory()
    {
        return this.m_iCategory;
    }
	public DatabaseEntry GetDatabaseEntry() 
	{
		return m_DBE;
	}
	public static Category CategoryFromString(string str) 
	{
		// Compares str case-sensitively with each enum name from SOFY up to, but not including,
		// _MAX. For example, "LAWY" gives Category.LAWY, and a string that matches none of them
		// yields UNKNOWN.
		for(Category c = Category.SOFY; c < Category._MAX; c++) 
		{
			if(str == "" + c)
			{
				return c;
			}
		}
		return Category.UNKNOWN;
	}
}
