using UnityEngine;

public class MaterialVariants : MonoBehaviour {

    public Material[] m_Materials;
    public string m_sName = "Default";
    public string m_sReplacedMaterialName = string.Empty;

	// Use this for initialization
	void Awake ()
    {
        // The first variant's name is recorded as the material that gets replaced, before a loaded
        // object's saved variant is applied (DatabaseObject).
        if (m_Materials.Length > 0)
        {
            m_sReplacedMaterialName = m_Materials[0].name;
        }
    }
}
