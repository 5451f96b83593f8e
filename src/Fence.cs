/*
 * Builds a straight fence along the local up axis from copies of the template base and post
 * objects, with registered gates interrupting the run. Rebuild destroys the previous copies and
 * clears every gate's used flag. It then walks a running length up to m_fLength, placing a post
 * and then a base segment. Each segment has a full base length, is cut short at the near edge of a
 * gate, or is trimmed at the fence end. When a segment stops at a gate, the gate's length is
 * skipped. Raycast tests only the segment copies, enabling their colliders just for the test.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fence : MonoBehaviour
{
	public GameObject m_Base;
	public Renderer baseRenderer;
	public GameObject m_Post;
	public Renderer postRenderer;
	public GameObject m_GatePrefab;
	public GameObject m_CarGatePrefab;

	/// <summary>
	/// Copies made by Rebuild; Clear destroys them and empties these lists.
	/// </summary>
	private List<GameObject> m_Segments = new List<GameObject>();
	private List<GameObject> m_Posts = new List<GameObject>();
	private List<FenceGate> m_Gates = new List<FenceGate>();


	public float m_fBaseLength = 2;
	public float m_fLength = 2;
	public float m_fPostInterval = 2;


	void Update()
	{
		if (Input.GetKeyDown(KeyCode.R))
		{
			Rebuild();
		}
	}


	void Clear()
	{
		if (m_Segments != null)
		{
			for (int i = 0; i < m_Segments.Count; i++)
			{
				DestroyImmediate(m_Segments[i]);
			}
			m_Segments.Clear();
		}

		if (m_Posts != null)
		{
			for (int i = 0; i < m_Posts.Count; i++)
			{
				DestroyImmediate(m_Posts[i]);
			}
			m_Posts.Clear();
		}
	}

	public void Rebuild()
	{
		Clear();
		// Resetting the flags lets every gate be placed again on this pass.
		foreach (FenceGate fg in m_Gates) fg.m_bUsed = false;

		// Templates are made active so their copies come out active, then hidden again at the end.
		m_Base.SetActive(true);
		m_Post.SetActive(true);

		float len = 0;
		float fGateLength = 0;
		while (len < m_fLength)
		{
			// Jumps over a gate opening; the next pass puts a post at its far edge.
			if (fGateLength > 0)
			{
				len += fGateLength;
				fGateLength = 0;
			}
			else
			{
				GameObject postGo = Instantiate(m_Post);
				postGo.transform.parent = transform;
				postGo.transform.localPosition = new Vector3(0, len, 0);
				postGo.transform.localEulerAngles = m_Post.transform.localEulerAngles;
				m_Posts.Add(postGo);

				float segmentLen = m_fBaseLength;
				foreach (FenceGate fg in m_Gates)
				{
					if (fg.m_bUsed) continue;
					// Takes the first unused gate in list order whose near edge falls before a
					// full segment from here would end.
					if (fg.m_fPosAlong - 0.5f * fg.m_fLength < len + m_fBaseLength)
					{
						// Segment stops at the gate's near edge, e.g. len 2, gate at 3.5 of length
						// 1 gives 1.
						segmentLen = fg.m_fPosAlong - len - 0.5f * fg.m_fLength;
						fg.m_bUsed = true;
						fg.transform.position = transform.position + transform.up * fg.m_fPosAlong;
						fg.transform.rotation = transform.rotation;

						fGateLength = fg.m_fLength;
						postGo = Instantiate(m_Post);
						postGo.transform.parent = transform;
						postGo.transform.localPosition = new Vector3(0, len + segmentLen, 0);
						postGo.transform.localEulerAngles = m_Post.transform.localEulerAngles;
						m_Posts.Add(postGo);
						break;
					}
				}

				// Add segment
				GameObject segmentGO = Instantiate(m_Base);
				segmentGO.transform.parent = transform;
				segmentGO.transform.localPosition = new Vector3(0, len, 0);
				segmentGO.transform.localEulerAngles = m_Base.transform.localEulerAngles;
				m_Segments.Add(segmentGO);
				float remainingLen = m_fLength - len;
				// Trims the last segment, e.g. length 5, base 2 and no gates gives segments 2, 2,
				// 1.
				if (remainingLen < segmentLen)
				{
					segmentLen = remainingLen;
				}
				if (segmentLen < m_fBaseLength)
				{
					// A short piece is scaled down and its copied material retiled, so the texture
					// repeats instead of squashing.
					segmentGO.transform.localScale = new Vector3(1, segmentLen / m_fBaseLength, 1);
					// hack so we can stretch it
					segmentGO.GetComponentInChildren<Renderer>().material = new Material(m_Base.GetComponentInChildren<Renderer>().material);
					segmentGO.GetComponentInChildren<Renderer>().material.SetTextureScale("_MainTex", new Vector2(segmentGO.transform.localScale.y, 1));

				}

				len += segmentLen;
			}
		}

		m_Base.SetActive(false);
		m_Post.SetActive(false);
 }

	public void SetLength(float l)
	{
		m_fLength = l;
	}

	public bool Raycast(Ray ray)
	{
		if (m_Segments == null) return false;

		RaycastHit hit;
		for (int i = 0; i < m_Segments.Count; i++)
		{
			// Colliders stay disabled outside this test, so each is enabled only while it is
			// checked.
			Collider[] cs = m_Segments[i].GetComponentsInChildren<Collider>();
			for (int j = 0; j < cs.Length; j++)
			{
				cs[j].enabled = true;
				if (cs[j].Raycast(ray, out hit, 1000))
				{
					cs[j].enabled = false;
					return true;
				}
				else
				{
					cs[j].enabled = false;
				}
			}
		}
		
		return false;
	}

	public void AddGate(FenceGate fg)
	{
		m_Gates.Add(fg);
	}

	public float GetLength()
	{
		return m_fLength;
	}

}
