// Stand-in for the ObjExporter plug-in (outside code): writes the meshes under one object as
// Wavefront OBJ text, in world space; a mesh whose renderer is disabled (hidden) is left out.
using System.Globalization;
using System.Text;
using UnityEngine;

public static class ObjExporter
{
    static GameObject ms_Object;
    static string ms_Export = string.Empty;

    public static void SetObject(GameObject go)
    {
        ms_Object = go;
    }

    public static void DoExport(bool makeSubmeshes)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("# ").Append(ms_Object.name).Append('\n');
        int offset = 1;
        foreach (MeshFilter mf in ms_Object.GetComponentsInChildren<MeshFilter>())
        {
            Mesh m = mf.sharedMesh;
            Renderer r = mf.GetComponent<Renderer>();
            if (m == null || (r != null && !r.enabled)) continue;
            if (makeSubmeshes) sb.Append("g ").Append(mf.gameObject.name).Append('\n');
            foreach (Vector3 v in m.vertices)
            {
                Vector3 w = mf.transform.TransformPoint(v);
                // OBJ is right-handed: x is mirrored.
                sb.Append(string.Format(CultureInfo.InvariantCulture, "v {0} {1} {2}\n", -w.x, w.y, w.z));
            }
            foreach (Vector3 n in m.normals)
            {
                Vector3 w = mf.transform.TransformDirection(n);
                sb.Append(string.Format(CultureInfo.InvariantCulture, "vn {0} {1} {2}\n", -w.x, w.y, w.z));
            }
            foreach (Vector2 uv in m.uv)
                sb.Append(string.Format(CultureInfo.InvariantCulture, "vt {0} {1}\n", uv.x, uv.y));
            int[] t = m.triangles;
            bool hasN = m.normals.Length == m.vertices.Length, hasUv = m.uv.Length == m.vertices.Length;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                // The winding flips with the mirrored x.
                sb.Append('f');
                foreach (int k in new[] { t[i], t[i + 2], t[i + 1] })
                {
                    int idx = k + offset;
                    sb.Append(' ').Append(idx);
                    if (hasUv || hasN) sb.Append('/').Append(hasUv ? idx.ToString() : "");
                    if (hasN) sb.Append('/').Append(idx);
                }
                sb.Append('\n');
            }
            offset += m.vertices.Length;
        }
        ms_Export = sb.ToString();
    }

    public static string GetExportString()
    {
        return ms_Export;
    }
}
