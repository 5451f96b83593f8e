/*
 * Keeps an object dragged by a Gizmo from passing through walls. Start gives the object a
 * kinematic, gravity-free Rigidbody, makes its box colliders triggers, and puts a GizmoSubHelper
 * on the largest child box to forward that box's contacts here. On each trigger contact with a
 * wall, the helper undoes the wall-facing part of the gizmo's last offset and moves the gizmo
 * along with the object. If auto-orientation is on, it also turns the object according to the push
 * direction.
 */
using UnityEngine;

public class GizmoHelper : MonoBehaviour
{
	private Gizmo m_Gizmo;
	private bool m_bAutoOrientation = true;

	void Start()
	{
		Rigidbody r = gameObject.AddComponent<Rigidbody>();
		r.useGravity = false;
		r.isKinematic = true;
		r.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		r.drag = 30;
		r.angularDrag = 10;

		BoxCollider[] atColliders = gameObject.GetComponentsInChildren<BoxCollider>();
		float size;
		float largest = 0;
		Collider sourceForHelper = null;

		for(int i=0; i<atColliders.Length; i++)
		{
			atColliders[i].isTrigger = true;

			// The box on the object itself is skipped when choosing the largest child box.
			if(atColliders[i].transform == transform)
				continue;

			// Boxes are compared by the diagonal length of their local size.
			size = atColliders[i].size.magnitude;
			if(size > largest)
			{
				largest = size;
				sourceForHelper = atColliders[i];
			}
		}

		if(sourceForHelper != null)
		{
			GizmoSubHelper gsh = sourceForHelper.gameObject.AddComponent<GizmoSubHelper>();
			gsh.SetHelper(this);
		}

	}

	void OnDestroy()
	{
		GizmoSubHelper[] atSubHelpers = gameObject.GetComponentsInChildren<GizmoSubHelper>();
		for(int i=0; i<atSubHelpers.Length; i++)
			Destroy(atSubHelpers[i]);

		// Removes the Rigidbody added in Start.
		Destroy(gameObject.GetComponent<Rigidbody>());
	}

	private void OnTriggerEnter(Collider c)
	{ 
		OnTriggerStay(c);
	}

	private void OnTriggerStay(Collider c)
	{ 
		Wall w = c.gameObject.GetComponent<Wall>();
		if(w != null)
		{
			Vector3 offset = m_Gizmo.GetLastOffset();

			// Takes the part of the last move along the wall's right axis, used here as its
			// normal. Offset (0.3, 0, 0.1) against right (1, 0, 0) gives (0.3, 0, 0), so the
			// object steps back 0.3 on x and keeps its z motion.
			Vector3 offProj = Vector3.Dot(offset.normalized, w.transform.right) * offset.magnitude * w.transform.right;

			transform.position -= offProj;
			m_Gizmo.transform.position = transform.position;

			if(m_bAutoOrientation && offProj != Vector3.zero)
			{
				// Objects lying with forward pointing up get their up turned along the push;
				// upright objects turn their forward away from the wall.
				if(transform.forward.y > 0.9f)
				{
						transform.rotation = Quaternion.LookRotation(Vector3.up, offProj.normalized);
				}
				else if(transform.up.y > .9f)
				{
						transform.rotation = Quaternion.LookRotation(-offProj.normalized, Vector3.up);
				}
			}
		}
		else if(c.name.IndexOf("Wall", System.StringComparison.CurrentCultureIgnoreCase) != -1)
		{
			MeshFilter mf = c.gameObject.GetComponentInChildren<MeshFilter>();
			if(mf != null)
			{
				// Walls without a Wall component use the first mesh normal, rotated into world
				// space.
				Vector3 normal = mf.transform.rotation * mf.mesh.normals[0].normalized;

				Vector3 offset = m_Gizmo.GetLastOffset();

				Vector3 offProj = Vector3.Dot(offset.normalized, normal) * offset.magnitude * normal;

				transform.position -= offProj;
				m_Gizmo.transform.position = transform.position;

				if(m_bAutoOrientation && offProj != Vector3.zero)
				{
					if(transform.forward.y > 0.9f)
					{
						transform.rotation = Quaternion.LookRotation(Vector3.up, offProj.normalized);
					}
					else if(transform.up.y > .9f)
					{
						transform.rotation = Quaternion.LookRotation(-offProj.normalized, Vector3.up);
					}
				}
			}
		}
	}

	public void OnSubHelperCollision(Collider c)
	{
		OnTriggerStay(c);
	}

	public void SetAutoOrientation(bool s)
	{
		m_bAutoOrientation = s;
	}

	public void SetGizmo(Gizmo g)
	{
		m_Gizmo = g;
	}
}
