/*
 * Swings a furniture door open or shut around its local Z axis, and keeps the handles placed under
 * its dummy transforms at unit scale. Open and Close only set a phase; Update then moves the
 * progress between 0 and 1 by twice the smoothed frame time, so a full swing takes about half a
 * second. Refresh converts the progress into a rotation whose direction depends on whether the
 * object's name contains "Left".
 */
using UnityEngine;
using System.Collections.Generic;

public class FurnitureDoor : MonoBehaviour {
	public enum OpenPhase {
		OPEN,
		OPENING,
		CLOSING,
		CLOSED,
		
		_MAX,
	};
	public OpenPhase m_iOpenPhase = OpenPhase.CLOSED;
	public bool m_bOpenable = true;
	
	private float m_fOpenProgress = 0;
	public VertexDimension m_HeightDim = null;
	public VertexDimension m_WidthDim = null;
	public VertexDimension m_DepthDim = null;
	
	private bool m_bLeft = true;
	
	private List<Transform> m_HandleDummies = new List<Transform>();
	
	// Use this for initialization
	void Awake () {
		m_bLeft = name.Contains("Left");
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			for (int j = 0; j < t.childCount; j++) {
				// Handle dummies are looked for only among grandchildren, not among direct
				// children.
				if (t.GetChild(j).name.Contains("Handle_Dummy")) {
					m_HandleDummies.Add(t.GetChild(j));
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (m_iOpenPhase == OpenPhase.OPENING)
		{
			m_fOpenProgress += Time.smoothDeltaTime*2;
			if (m_fOpenProgress >= 1)
			{
				m_fOpenProgress = 1;
				m_iOpenPhase = OpenPhase.OPEN;
			}
			Refresh();
		}
		else if (m_iOpenPhase == OpenPhase.CLOSING)
		{
			m_fOpenProgress -= Time.smoothDeltaTime*2;
			if (m_fOpenProgress <= 0)
			{
				m_fOpenProgress = 0;
				m_iOpenPhase = OpenPhase.CLOSED;
			}
			Refresh();
		}

		for (int i = 0; i < m_HandleDummies.Count; i++) {
			Transform t = m_HandleDummies[i].childCount > 0 ? m_HandleDummies[i].GetChild(0) : null;
			if (t != null) {
				// Unparenting, setting the scale to one, then reparenting keeps the handle's world
				// scale at one however the door itself is scaled.
				t.transform.parent = null;
				t.transform.localScale = Vector3.one;
				t.transform.parent = m_HandleDummies[i];
			}
		}
	}

	private void Refresh()
	{
		if (m_bLeft)
		{
			// X stays at 270, and Z swings up to 90 degrees, to the positive side for left doors
			// and to the negative side for right doors.
			transform.localEulerAngles = new Vector3(270, 0, m_fOpenProgress*90);
		} else {
			transform.localEulerAngles = new Vector3(270, 0, -m_fOpenProgress*90);
		}
	}

	public void ApplyHandles(GameObject prefab)
	{
		for (int i = 0; i < m_HandleDummies.Count; i++) {
			if (m_HandleDummies[i].childCount > 0 && m_HandleDummies[i].GetChild(0) != null) {
				// Only the first child of each dummy is removed, and Destroy takes effect at the
				// end of the frame.
				Destroy(m_HandleDummies[i].GetChild(0).gameObject);
			}
			GameObject go = (GameObject)Object.Instantiate(prefab);
			go.transform.parent = m_HandleDummies[i];
			go.transform.localPosition = Vector3.zero;
			go.transform.localEulerAngles = Vector3.zero;
		}
	}
	
	public void Open()
	{
		// While the door is not openable, the request is ignored and the phase stays as it is.
		if (m_bOpenable)
		{
			m_iOpenPhase = OpenPhase.OPENING;
		}
	}
	
	public void Close()
	{
		if (m_bOpenable)
		{
			m_iOpenPhase = OpenPhase.CLOSING;
		}
	}
	
	public bool IsOpenOrOpening()
	{
		return m_iOpenPhase == OpenPhase.OPEN || m_iOpenPhase == OpenPhase.OPENING;
	}
}
