/*
 * Gate that a Fence places at m_fPosAlong along its run during Rebuild, with m_bUsed marking it as
 * placed.
 */
using UnityEngine;

public class FenceGate : MonoBehaviour {

	public int	m_iSegmentIndex;
	public float m_fPosAlong;
	public float m_fLength = 2;
	public bool m_bUsed;

	private Renderer[] rends = null;

	void Awake()
	{
		rends = GetComponentsInChildren<Renderer>();
		if (rends == null)
		{
			Debug.LogWarning(gameObject.name + " doesn't have renderer!");
		}
	}

	public void SetMaterial(Material newMat)
	{
		// Uses renderers gathered in Awake and sets their shared material.
		foreach(var rend in rends)
		{
			rend.sharedMaterial = newMat;
		}
	}
	
}
