/*
 * Deforms nearby meshes by dragging the vertices that lie inside this object's box. Awake searches
 * every MeshFilter under the grandparent, skipping this object, names containing Handle and, if
 * asked, names containing Shelf. It records the vertex indices of each mesh whose world positions
 * fall inside the box, then removes its own renderer. Refresh moves those vertices and the linked
 * transforms by the distance this object moved since the last refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class VertexLink : MonoBehaviour {

	public Transform[] m_LinkedTransforms;
	public Transform[] m_LinkedTransformsInvert;
	public Transform[] m_LinkedTransformsHeight;
	public bool m_bIgnoreShelves = false;

	List<MeshFilter> m_MeshFilters = new List<MeshFilter>();
	List<List<int>>  m_iIndices = new List<List<int>>();
	List<Vector3[]>  m_Vertices = new List<Vector3[]>();
	List<Vector3[]>  m_OrgVertices = new List<Vector3[]>();

	/// <summary>
	/// Baseline for Refresh; it is reset after each refresh, so only new movement is applied.
	/// </summary>
	Vector3 m_vInitLocalPos;

	void Awake() {

		m_vInitLocalPos = transform.localPosition;

		Transform Root = transform.parent.parent;
		MeshFilter[] MFs = Root.GetComponentsInChildren<MeshFilter>();
		foreach (MeshFilter MF in MFs) {
			if (MF.gameObject == this.gameObject)
				continue;
			if (MF.gameObject.name.Contains("Handle"))
				continue;
			if (m_bIgnoreShelves && MF.gameObject.name.Contains("Shelf"))
				continue;
			
			Mesh mesh = MF.mesh;
			for (int i = 0; i < mesh.subMeshCount; ++i) {
				int[] iIndices = mesh.GetTriangles(i);
				for (int it = 0; it < iIndices.Length; ++it) {
					// Converts the vertex to world space, including the mesh's and its parents'
					// scale.
					Vector3 v = MF.transform.TransformPoint(mesh.vertices [iIndices [it]]);
					if (IsInBounds(v)) {
						int id = GetMeshFilterID(MF);
						if(id == -1) {
							m_MeshFilters.Add(MF);
							m_iIndices.Add(new List<int>());
							m_Vertices.Add(mesh.vertices);
							m_OrgVertices.Add(mesh.vertices);
							id = m_MeshFilters.Count - 1;
						}
						// A vertex shared by several triangles is stored once, so Refresh moves it
						// once.
						if(!Has(id, iIndices[it]))
							m_iIndices[id].Add(iIndices[it]);
					}
				}
			}
		}

		Destroy(GetComponent<Renderer>());
	}

	/// <summary>
	/// The box is centered on this transform, oriented by its axes and sized by its local scale; a
	/// point is inside when its offset along each axis is at most half that scale. Example: with a
	/// z scale of 2, a point 1.5 along forward is outside.
	/// </summary>
	bool IsInBounds(Vector3 v) {
		Vector3 dir = v - transform.position;
		float mag = dir.magnitude;
		if(Mathf.Abs( Vector3.Dot(dir.normalized, transform.forward)) * mag > transform.localScale.z * 0.5f)
			return false; //front back
		if(Mathf.Abs( Vector3.Dot(dir.normalized, transform.right)) * mag > transform.localScale.x * 0.5f)
			return false; //right left
		if(Mathf.Abs( Vector3.Dot(dir.normalized, transform.up)) * mag > transform.localScale.y * 0.5f)
			return false; //up down
		return true;
	}

	int GetMeshFilterID(MeshFilter mf) {
		for(int i = 0; i < m_MeshFilters.Count; ++i)
			if(mf == m_MeshFilters[i])
				return i;
		return -1;
	}

	bool Has(int id, int iIndex){
		if(id >= m_MeshFilters.Count)
			return false;
		for(int i = 0; i < m_iIndices[id].Count; ++i)
			if(iIndex == m_iIndices[id][i] )
				return true;
		return false;
	}

	public void Refresh() {

		Vector3 vDist = (transform.localPosition - m_vInitLocalPos);
		// Movement is remapped for each target: a move of (1, 2, 3) shifts the captured vertices
		// by (-1, 3, 2).
		Vector3 dist = new Vector3 (-vDist.x, vDist.z, vDist.y);
		for(int i = 0; i < m_MeshFilters.Count; ++i) {

			m_Vertices[i] = m_MeshFilters[i].mesh.vertices;
			for(int j = 0; j < m_iIndices[i].Count; ++j) {
				m_Vertices[i][m_iIndices[i][j]] += dist;
			}
			m_MeshFilters[i].mesh.vertices = m_Vertices[i];
		}

		dist = new Vector3 (-vDist.x, vDist.y, -vDist.z);
		for (int i = 0; i < m_LinkedTransforms.Length; ++i) {
			m_LinkedTransforms [i].localPosition += dist;
		}

		dist = new Vector3 (vDist.x, -vDist.z, vDist.y);
		for (int i = 0; i < m_LinkedTransformsInvert.Length; ++i) {
			m_LinkedTransformsInvert [i].localPosition += dist;
		}

		dist = new Vector3 (vDist.x, vDist.z, vDist.y);
		for (int i = 0; i < m_LinkedTransformsHeight.Length; ++i) {
			m_LinkedTransformsHeight[i].localPosition += dist;
		}
		m_vInitLocalPos = transform.localPosition;
	}
}
