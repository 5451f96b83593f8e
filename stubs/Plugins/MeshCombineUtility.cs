// Stand-in for Unity's old MeshCombineUtility script (outside code): combines mesh instances,
// each with its own matrix and submesh, into one mesh.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
    public struct MeshInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    /// <summary>
    /// generateStrips is ignored here, and tangents, colours and the second uv set are dropped;
    /// Unity's script can build strips and merges those too.
    /// </summary>
    public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
    {
        List<Vector3> vertices = new List<Vector3>();
        List<Vector3> normals = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();
        List<int> triangles = new List<int>();
        foreach (MeshInstance c in combines)
        {
            if (c.mesh == null) continue;
            int start = vertices.Count;
            Vector3[] v = c.mesh.vertices;
            Vector3[] n = c.mesh.normals;
            Vector2[] t = c.mesh.uv;
            for (int i = 0; i < v.Length; i++)
            {
                vertices.Add(c.transform.MultiplyPoint(v[i]));
                normals.Add(i < n.Length ? c.transform.MultiplyVector(n[i]).normalized : Vector3.up);
                uv.Add(i < t.Length ? t[i] : Vector2.zero);
            }
            foreach (int index in c.mesh.GetTriangles(c.subMeshIndex)) triangles.Add(index + start);
        }
        Mesh mesh = new Mesh();
        mesh.name = "Combined Mesh";
        mesh.vertices = vertices.ToArray();
        mesh.normals = normals.ToArray();
        mesh.uv = uv.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.RecalculateBounds();
        return mesh;
    }
}
