/*
 * Drives an on-screen transform handle made of seven child elements (three axis moves, three axis
 * rotations and one ground-plane move) and applies mouse drags to it and to one attached object.
 * Each physics step, FixedUpdate rescales the handle to the camera and applies any pending MoveTo
 * step. It then either highlights the element under the cursor while the button is up, or, once a
 * press has locked a highlighted element, turns mouse motion into movement or rotation.
 * AttachObject and Clear hand the attached object over: attaching makes its colliders triggers
 * and, with ms_bPhysics set, adds a GizmoHelper that reads GetLastOffset.
 */
using UnityEngine;

public class Gizmo : MonoBehaviour 
{
	public bool m_bSimple = false;
	public Camera m_Camera;

	/// <summary>
	/// Move_X through Move_XZ double as indices into m_Elements and m_Materials and as the child
	/// object names; _MAX is their count, and None means nothing is highlighted.
	/// </summary>
	public enum Transformation { Move_X, Move_Y, Move_Z, Rotate_X, Rotate_Y, Rotate_Z, Move_XZ, _MAX, None };
	public Transformation m_iTransformation = Transformation.None;

	private GameObject[] m_Elements;
	private Material[] m_Materials;
	public Material m_ActiveMat;

	public float m_fScaleMul = 1f;
	public float m_fScaleOrthoMul = 1f;
	public float m_fMoveMul = 1f;
	public float m_fRotateMul = 0.25f;
	public float m_fForceMul = 1f;
	/// <summary>
	/// Rotation built up since the last 5-degree step.
	/// </summary>
	public float m_fCumulativeRotate = 0f;

	/// <summary>
	/// World axis of the highlighted element, taken from that element's up vector while hovering.
	/// </summary>
	private Vector3 m_vAxis = Vector3.forward;
	private Vector3 m_vTemp = Vector3.zero;
	/// <summary>
	/// Movement from the last ground-plane drag or MoveTo step, read by GizmoHelper to push the
	/// object back out of walls.
	/// </summary>
	private Vector3 m_vLastOffset = Vector3.zero;
	private Vector3 m_vMoveDestination = Vector3.zero;

	private GameObject m_Attached = null;
	private bool m_bLocked = false;
	private bool m_bMoveDestination = false;

	/// <summary>
	/// Shared by all gizmos; when set, AttachObject adds a GizmoHelper.
	/// </summary>
	public static bool ms_bPhysics = false;

	void Start()
	{
		Init();
	}

	void FixedUpdate()
	{
		// Keeps the handle a steady size on screen. Orthographic size 5 gives scale 5 ×
		// m_fScaleOrthoMul. In perspective, a distance of 10 at 60 degrees gives 10 × m_fScaleMul,
		// and at 30 degrees half that.
		if(m_Camera.orthographic)
			transform.localScale = Vector3.one * m_Camera.orthographicSize * m_fScaleOrthoMul;
		else {
			m_vTemp = m_Camera.transform.position - transform.position;
			float scaleFactor = m_Camera.fieldOfView / 60f;
			transform.localScale = Vector3.one * m_vTemp.magnitude * m_fScaleMul * scaleFactor;
		}



		if(m_bMoveDestination)
		{
			// Only one step per MoveTo call, since the flag is cleared here. Inside FixedUpdate,
			// Time.deltaTime is the fixed step, so at 0.02 s the handle covers 60% of the
			// remaining distance.
			m_bMoveDestination = false;
			Vector3 v = Vector3.Lerp(transform.position, m_vMoveDestination, Time.deltaTime * 30);
			m_vLastOffset = v - transform.position;
			transform.position = v;
			if(m_Attached != null)
				m_Attached.transform.position = transform.position;
		}

		if(Input.GetMouseButton(0))
		{
			float slow = 1f;
			if(Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
				slow = .1f;

			// The first pressed frame only locks the highlighted element, so a press starting on
			// empty space grabs nothing and no motion is applied until the next step.
			if(!m_bLocked)
			{
				if(m_iTransformation != Transformation.None)
					m_bLocked = true;
			}
			else
			{
				// Mouse motion expressed as a vector in the camera's screen plane.
				m_vTemp = m_Camera.transform.right * Input.GetAxis("Mouse X") + m_Camera.transform.up * Input.GetAxis("Mouse Y");

				if(m_iTransformation >= Transformation.Move_X && m_iTransformation <= Transformation.Move_Z)
				{
					// Projects the drag onto the unit axis, so only motion along the axis counts;
					// the attached object gets the same offset rather than being snapped to the
					// handle.
					transform.position += m_vAxis * Vector3.Dot(m_vAxis, m_vTemp.normalized) * m_vTemp.magnitude * m_fMoveMul * slow;
					if(m_Attached != null)
						m_Attached.transform.position += m_vAxis * Vector3.Dot(m_vAxis, m_vTemp.normalized) * m_vTemp.magnitude * m_fMoveMul * slow;
				}
				else if(m_iTransformation == Transformation.Move_XZ)
				{
					if(m_Camera.orthographic)
						m_vTemp = m_Camera.transform.right * Input.GetAxis("Mouse X") + m_Camera.transform.up * Input.GetAxis("Mouse Y");
					else
						m_vTemp = m_Camera.transform.right * Input.GetAxis("Mouse X") + m_Camera.transform.forward * Input.GetAxis("Mouse Y");
						 
					m_vTemp.y = 0f;
					m_vLastOffset = m_vTemp * m_fMoveMul * slow;
					transform.position += m_vLastOffset;
					if(m_Attached != null)
						m_Attached.transform.position = transform.position;
				}
				else
				{
					// Reverses rotation when the axis points away from the camera, so a rightward
					// drag turns the same way on screen.
					float s = 1;
					if(Vector3.Dot(m_vAxis, m_Camera.transform.forward) > 0)
						s = -1f;

					// Rotation is applied in whole 5-degree steps. With Mouse X of 4 and
					// m_fRotateMul 0.25 the total grows by 1 per step, so the sixth step passes 5,
					// rotates by 5 degrees and resets.
					m_fCumulativeRotate += Input.GetAxis("Mouse X") * m_fRotateMul * slow;
					if(m_fCumulativeRotate > 5f)
					{
						m_fCumulativeRotate = 0f;
						if(m_Attached != null)
						{
							m_Attached.transform.Rotate(m_vAxis, s * 5f, Space.World);
							m_Attached.transform.position = transform.position;
						}
					}
					else if(m_fCumulativeRotate < -5f)
					{
						m_fCumulativeRotate = 0f;
						if(m_Attached != null)
						{
							m_Attached.transform.Rotate(-m_vAxis, s * 5f, Space.World);
							m_Attached.transform.position = transform.position;
						}
					}
				}

			}
		}
		else
		{
			// Releasing after a locked drag asks the parent to record undo state before the lock
			// and selection are reset.
			if(m_bLocked && m_iTransformation != Transformation.None && transform.parent != null)
				transform.parent.SendMessage("SaveUndoData");

			m_bLocked = false;
			m_iTransformation = Transformation.None;

			RaycastHit hit;
			// Hover test: the first element whose collider the cursor ray hits within 1000 units
			// becomes the selection, and its array index is the enum value.
			for(int i=0; i<m_Elements.Length; i++)
			{
				if(m_Elements[i].GetComponent<Collider>().Raycast(m_Camera.ScreenPointToRay(Input.mousePosition), out hit, 1000))
				{
					m_iTransformation = (Transformation)i;
					m_vAxis = m_Elements[(int)m_iTransformation].transform.up;
					break;
				}
			}

			// The highlighted element gets m_ActiveMat; the rest get back the materials cached in
			// Init.
			for(Transformation i=Transformation.Move_X; i<Transformation._MAX; i++)
			{
				if(i == m_iTransformation)
					m_Elements[(int)i].GetComponent<Renderer>().material = m_ActiveMat;
				else
					m_Elements[(int)i].GetComponent<Renderer>().material = m_Materials[(int)i];
			}
		}
	}

	void Init()
	{
		m_Elements = new GameObject[(int)Transformation._MAX];
		m_Materials = new Material[(int)Transformation._MAX];
		for(Transformation i=Transformation.Move_X; i<Transformation._MAX; i++)
		{
			// Children must be named exactly after the enum values, such as Move_X, because the
			// enum's text form is the lookup name.
			m_Elements[(int)i] = transform.Find(string.Empty + i).gameObject;
			m_Materials[(int)i] = m_Elements[(int)i].GetComponent<Renderer>().material;
		}

		Refresh();
	}

	private void Refresh()
	{
		// Refresh can run from SetVisible before Start, so it builds the element arrays on demand.
		if(m_Elements == null)
			Init();

		// Simple mode shows only Move_Y, Rotate_Y and Move_XZ; full mode shows everything except
		// Move_XZ.
		m_Elements[(int)Transformation.Move_X].SetActive(!m_bSimple);
		m_Elements[(int)Transformation.Move_Y].SetActive(true);
		m_Elements[(int)Transformation.Move_Z].SetActive(!m_bSimple);
		m_Elements[(int)Transformation.Rotate_X].SetActive(!m_bSimple);
		m_Elements[(int)Transformation.Rotate_Y].SetActive(true);
		m_Elements[(int)Transformation.Rotate_Z].SetActive(!m_bSimple);
		m_Elements[(int)Transformation.Move_XZ].SetActive(m_bSimple);
	}

	public void AttachObject(GameObject go, bool bSetTriggers=true)
	{
		// Re-attaching the same object does nothing, so its colliders and helper are left alone.
		if(m_Attached == go)
			return;

		// Releases the previous object first so its colliders stop being triggers.
		Clear();

		transform.position = go.transform.position;
		transform.eulerAngles = new Vector3(270f, 0f, 0f);
		m_Attached = go;

		if(bSetTriggers)
		{
			Collider[] atColliders = go.GetComponentsInChildren<Collider>(true);
			foreach(Collider c in atColliders)
				c.isTrigger = true;
		}

		// Objects of category DOMY stay attached but get no physics helper.
		DatabaseObject d = go.GetComponent<DatabaseObject>();
		if(d != null && d.m_iCategory == DatabaseObject.Category.DOMY)
			return;

		if(ms_bPhysics)
		{
			GizmoHelper gh = m_Attached.GetComponent<GizmoHelper>();
			if(gh == null)
				gh = m_Attached.AddComponent<GizmoHelper>();

			gh.SetGizmo(this);

			if(d != null)
			{
				// The listed categories, and objects with no DatabaseObject, keep their rotation
				// when pushed off walls; other categories turn with the wall.
				if(d.m_iCategory == DatabaseObject.Category.OSWIETLENIE
				    || d.m_iCategory == DatabaseObject.Category.LOZKA
				    || d.m_iCategory == DatabaseObject.Category.ROSLINY
				    || d.m_iCategory == DatabaseObject.Category.RTV
				    || d.m_iCategory == DatabaseObject.Category.KLIMATYZACJA
				    || d.m_iCategory == DatabaseObject.Category.OGROD_MEBLE
				    || d.m_iCategory == DatabaseObject.Category.OGROD_ROSLINY)
				{
					gh.SetAutoOrientation(false);
				}
				else
				{
					gh.SetAutoOrientation(true);
				}
			}
			else
			{
				gh.SetAutoOrientation(false);
			}
		}
	}

	public void Clear()
	{
		if(m_Attached != null)
		{
			// Sets every child collider back to non-trigger, whatever its setting was before
			// attaching.
			Collider[] atColliders = m_Attached.GetComponentsInChildren<Collider>(true);
			foreach(Collider c in atColliders)
				c.isTrigger = false;

			GizmoHelper gh = m_Attached.GetComponent<GizmoHelper>();
			if(gh != null)
				Destroy(gh);
		}

		m_Attached = null;

		m_bMoveDestination = false;
		// Drops any pending MoveTo step by pointing the destination at the current position.
		m_vMoveDestination = transform.position;
	}

	public void SetVisible(bool s)
	{
		gameObject.SetActive(s);
		SetRenderersEnabled(s, s);

		if(!s)
		{
			m_iTransformation = Transformation.None;
			m_bLocked = false;
			// Hiding also drops the selection and releases the attached object.
			Clear();
		}
		else
			Refresh();
	}

	public void SetRenderersEnabled(bool s, bool bMainCollider)
	{
		Renderer[] r = gameObject.GetComponentsInChildren<Renderer>(true);
		for(int i=0; i<r.Length; i++)
			r[i].enabled = s;

		Collider[] c = gameObject.GetComponentsInChildren<Collider>(true);
		for(int i=0; i<c.Length; i++)
			c[i].enabled = s;

		// GetComponentsInChildren includes this object, so its own collider is set last to
		// override the loop's value.
		if(GetComponent<Collider>() != null)
			GetComponent<Collider>().enabled = bMainCollider;
	}

	public void MoveTo(Vector3 v)
	{
		// Only queues the target; FixedUpdate takes one step toward it.
		m_bMoveDestination = true;
		m_vMoveDestination = v;
	}

	public Vector3 GetLastOffset() { return m_vLastOffset; }
	public bool IsHighlighted() { return (m_iTransformation != Transformation.None); }
	public bool IsLocked() { return m_bLocked; }
	public bool IsVisible() { return gameObject.activeInHierarchy; }
}
