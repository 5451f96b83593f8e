/*
 * Keeps a window snapped to a surface: each frame it casts a ray back at the surface stored by
 * AttachAt and adopts the hit point and normal.
 */
using UnityEngine;

public class Window : MonoBehaviour
{
	private GameObject m_Surface;

	private void Update()
	{
		if (m_Surface != null)
		{
			RaycastHit raycastHit;
			// The ray starts 2 units ahead and is 3 long, so it only hits within 1 unit behind; on
			// a miss the window stays put.
			if (m_Surface.GetComponent<Collider>().Raycast(new Ray(base.transform.position + base.transform.forward * 2f, -base.transform.forward), out raycastHit, 3f))
			{
				base.transform.rotation = Quaternion.LookRotation(raycastHit.normal, Vector3.up);
				base.transform.position = raycastHit.point;
			}
		}
	}

	public void AttachAt(GameObject surface, Vector3 vPoint)
	{
		m_Surface = surface;
		base.transform.position = vPoint;
		base.gameObject.SetActive(true);
	}
}
