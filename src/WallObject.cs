/*
 * Holds the width and height of an object placed on a wall. With m_bAutoDetect they are measured
 * once from the "Main" renderer, and Refresh recomputes them from the object's layer and
 * transform.
 */
using UnityEngine;

public class WallObject : MonoBehaviour
{
	public bool m_bLightSource;
	public bool m_bAutoDetect;
	private Wall m_ParentWall;
	public float m_fWidth = 1f;
	public float m_fHeight = 1f;
	public float m_fBaseHeight = 1.3f;
	private float m_fOriginalWidth = 1f;

	private void Awake()
	{
		if (m_bAutoDetect)
		{
			// Renderer bounds are in world space, so scale and rotation affect the measured width.
			// It is also saved for the layer 24 branch of Refresh.
			m_fOriginalWidth = (m_fWidth = transform.Find("Main").GetComponent<Renderer>().bounds.size.z);
			m_fHeight = transform.Find("Main").GetComponent<Renderer>().bounds.size.y * m_fBaseHeight;
		}
	}

	private void Update()
	{
	}

	public void Refresh()
	{
		// Layer 23: the width is twice the child "Start"'s z distance, so z = −0.6 gives 1.2.
		// Without that child nothing changes.
		if (base.gameObject.layer == 23)
		{
			Transform transform = base.transform.Find("Start");
			if (transform != null)
			{
				float num = Mathf.Abs(transform.localPosition.z);
				m_fWidth = 2f * num;
				m_fHeight = transform.localScale.z * m_fBaseHeight;
				return;
			}
		}
		else if (base.gameObject.layer == 24)
		{
			// Layer 24: the width recorded in Awake is scaled by the current local z scale.
			m_fWidth = Mathf.Abs(m_fOriginalWidth * base.transform.localScale.z);
			m_fHeight = m_fBaseHeight * base.transform.localScale.y;
		}
	}

	public void SetWidth(float w)
	{
		m_fWidth = w;
	}

	public void SetHeight(float h)
	{
		m_fHeight = h;
	}

	public void SetParentWall(Wall wall)
	{
		m_ParentWall = wall;
	}

	public float GetWidth()
	{
		return m_fWidth;
	}

	public float GetHeight()
	{
		return m_fHeight;
	}

	public float GetBaseHeight()
	{
		return m_fBaseHeight;
	}

	public Wall GetParentWall()
	{
		return m_ParentWall;
	}

	public bool IsLightSource()
	{
		return m_bLightSource;
	}
}
