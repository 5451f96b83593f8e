/*
 * Gives each pair of side pieces one shared material copy and the bottom its own, so
 * RefreshMaterials can tile textures to the object's scale by setting only the first side of each
 * pair.
 */
using UnityEngine;

public class Interfloor : MonoBehaviour 
{
	public GameObject[] m_SidesX;
	public GameObject[] m_SidesZ;
	public GameObject m_Bottom;

	void Start()
	{
		Renderer r = m_SidesX[0].GetComponent<Renderer>();
		Material m = new Material(m_SidesX[0].GetComponent<Renderer>().material);
		m_SidesX[1].GetComponent<Renderer>().material = m;
		r.material = m;
		
		r = m_SidesZ[0].GetComponent<Renderer>();
		m = new Material(m_SidesZ[0].GetComponent<Renderer>().material);
		m_SidesZ[1].GetComponent<Renderer>().material = m;;
		r.material = m;
		
		m_Bottom.GetComponent<Renderer>().material = new Material(m_Bottom.GetComponent<Renderer>().material);
	}

	public void RefreshMaterials()
	{
		// Tiling follows scale: scale (4, 3, 2) gives X sides (3, 4), Z sides (3, 2) and bottom
		// (4, 2).
		m_SidesX[0].GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(transform.localScale.y, transform.localScale.x));
		m_SidesZ[0].GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(transform.localScale.y, transform.localScale.z));
		m_Bottom.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(transform.localScale.x, transform.localScale.z));
	}
}
