/*
 * Forwards trigger contacts on a child collider to the GizmoHelper given through SetHelper.
 */
using UnityEngine;

public class GizmoSubHelper : MonoBehaviour
{
	private GizmoHelper m_Helper;

	void Start()
	{
	
	}

	void Update()
	{
	
	}

	private void OnTriggerEnter(Collider c)
	{ 
		OnTriggerStay(c);
	}

	private void OnTriggerStay(Collider c)
	{ 
		m_Helper.OnSubHelperCollision(c);
	}

	public void SetHelper(GizmoHelper gh)
	{
		m_Helper = gh;
	}
}
