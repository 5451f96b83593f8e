/*
 * Manages one editable floor piece: either a plain scaled floor or a free triangle whose three
 * world-space corners are rebuilt into meshes for the top, interfloor side walls, underside and
 * ceiling. Floors form a one-level parent/child link graph through Attach, and material or tiling
 * changes made through OnMaterialApplied, OnTilingSet or ApplyTileMaterial are pushed along those
 * links. Materials named in a saved file are requested from the database while loading and applied
 * later by Update once their downloads finish. SaveToFile and GetString write the same token
 * stream that LoadFromFile reads back, starting with a quoted ")FloorNew" name token and ending
 * with "(FloorNew". InitTriangle must fill the vertex and index buffers before RebuildTriangle is
 * run.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Expects the first child transform to carry the visible MeshRenderer and MeshFilter. The root
/// object carries the collider.
/// </summary>
public class Floor : MonoBehaviour
{
    /// <summary>
    /// Floors attached below this one. Entries are Floor components stored untyped, so they are
    /// cast back on every read.
    /// </summary>
    private ArrayList       m_Linked = new ArrayList();
    /// <summary>
    /// Names of linked floors as read by LoadFromFile. PostLoad reads this list.
    /// </summary>
    private ArrayList       m_LinkedNames = new ArrayList();
    /// <summary>
    /// The floor this one was attached to, or null. Links are only one level deep: a child keeps
    /// only its parent, not its own list.
    /// </summary>
    private Floor           m_Parent;
    /// <summary>
    /// Texture repeats per world unit. It multiplies planar UVs for triangles and the texture scale
    /// for plain floors.
    /// </summary>
    private float           m_fTiling = 1f;
    /// <summary>
    /// Pending material download. Update applies the material and clears this once, so each request
    /// is applied a single time.
    /// </summary>
    private DatabaseEntry   m_DBE;
    public  string          m_sDefaultShader = "Diffuse";
    public  Color           m_cDefaultColor = Color.white;

    /// <summary>
    /// Set only by LoadFromFile when a "Tri" token appears. It chooses between rebuilding meshes
    /// and scaling the material.
    /// </summary>
    public  bool            m_bTriangle = false;

    private Mesh            m_Triangle = null;
    private MeshCollider    m_TriangleCollider = null;
    private MeshCollider    m_CeilingCollider = null;

    /// <summary>
    /// Triangle corners in world coordinates. RebuildTriangle resets the transform to identity so
    /// these are used unchanged.
    /// </summary>
    private Vector3[]       m_vCustomVerts;
    private Vector3[]       m_vCustomNormals;
    private Vector2[]       m_vCustomUVs;
    private int[]           m_CustomTriangles;

    /// <summary>
    /// Side walls shown below a raised triangle: three quads of four vertices each, one quad per
    /// edge.
    /// </summary>
    private Mesh            m_FillerMesh;
    private GameObject      m_Filler;
    private Vector3[]       m_vFillerVerts;
    private Vector3[]       m_vFillerNormals;
    private Vector2[]       m_vFillerUVs;
    private int[]           m_FillerTriangles;

    /// <summary>
    /// Underside of a raised triangle, placed one filler thickness below the top.
    /// </summary>
    private Mesh            m_BottomTriangle;
    private GameObject      m_Bottom;
    private Vector3[]       m_vBottomVerts;
    private Vector3[]       m_vBottomNormals;
    private Vector2[]       m_vBottomUVs;
    private int[]           m_BottomTriangles;

    /// <summary>
    /// Ceiling triangle placed one storey above the floor. It also gets its own collider.
    /// </summary>
    private Mesh            m_CeilingTriangle;
    private GameObject      m_Ceiling;
    public  Material        m_InterfloorFillerMaterial;
    public  Material        m_CeilingMaterial;
    public  bool            m_bCeiling = true;
    public  Color           m_cCeilingColor = Color.white * 0.6f;
    private Vector3[]       m_vCeilingVerts;
    private Vector3[]       m_vCeilingNormals;
    private Vector2[]       m_vCeilingUVs;
    private int[]           m_CeilingTriangles;

    /// <summary>
    /// Pending tile thumbnail download. Update applies it with the editor's shared tile material,
    /// then clears it.
    /// </summary>
    private DatabaseEntry   m_TileDBE;
    /// <summary>
    /// Tile size given to the last ApplyTileMaterial call. The texture scale is divided by it.
    /// </summary>
    private Vector2         m_vTileSize = Vector2.one;

    /// <summary>
    /// Polls both pending downloads each frame. Each request is cleared once handled, so a finished
    /// download is applied exactly once.
    /// </summary>
    void Update()
    {
        if (m_DBE != null && m_DBE.IsDownloaded() == true)
        {
            // Takes the material from the downloaded prefab's renderer. ApplyMaterial copies it,
            // so the prefab's material is not changed.
            ApplyMaterial(m_DBE.GetPrefab().GetComponent<Renderer>().material);
            m_DBE = null;
        }

        if (m_TileDBE != null && m_TileDBE.IsThumbnailDownloaded() == true)
        {
            ApplyTileMaterial(FlatEditor.GetInstance().m_TileMaterial, m_TileDBE.GetThumbnail(), m_TileDBE.GetSize2d());
            m_TileDBE = null;
        }
    }

    /// <summary>
    /// Regenerates every triangle-related mesh from m_vCustomVerts. The arrays must already exist
    /// (InitTriangle) or the index writes below fail. Mesh objects are created lazily on first use
    /// and then reused.
    /// </summary>
    public void RebuildTriangle()
    {
        if (m_Triangle == null)
        {
            m_Triangle = new Mesh();
            m_Triangle.name = "Triangle";

            // On the first rebuild, whatever collider the root had is replaced by a MeshCollider
            // that shares the triangle mesh.
            MeshFilter mf = transform.GetChild(0).GetComponent<MeshFilter>();
            mf.mesh = m_Triangle;

            DestroyImmediate(gameObject.GetComponent<Collider>());

            m_TriangleCollider = gameObject.AddComponent<MeshCollider>();
            m_TriangleCollider.sharedMesh = m_Triangle;
        }

        // The Y sign of this cross product tells which way round the corners were placed. With
        // InitTriangle's defaults (1,0,1),(1,0,0),(0,0,0) the cross of (0,0,1) and (-1,0,0) is
        // (0,-1,0), so the else branch keeps order 0,1,2.
        Vector3 normalDir = Vector3.Cross(m_vCustomVerts[0] - m_vCustomVerts[1], m_vCustomVerts[2] - m_vCustomVerts[1]);
        // Reversing all index lists when the sign flips keeps each surface facing the same way
        // whatever order the corners were given in. The underside and ceiling always get the
        // opposite order to the top.
        if (normalDir.y > 0f)
        {
            m_CustomTriangles[0] = 2;
            m_CustomTriangles[1] = 1;
            m_CustomTriangles[2] = 0;

            // Each wall quad uses vertices 4k..4k+3 (top, bottom, top, bottom) and is split into
            // two triangles with the same winding as the top.
            m_FillerTriangles[0]  = 2;
            m_FillerTriangles[1]  = 1;
            m_FillerTriangles[2]  = 0;
            m_FillerTriangles[3]  = 2;
            m_FillerTriangles[4]  = 3;
            m_FillerTriangles[5]  = 1;
            m_FillerTriangles[6]  = 6;
            m_FillerTriangles[7]  = 5;
            m_FillerTriangles[8]  = 4;
            m_FillerTriangles[9] = 6;
            m_FillerTriangles[10] = 7;
            m_FillerTriangles[11] = 5;
            m_FillerTriangles[12] = 10;
            m_FillerTriangles[13] = 9;
            m_FillerTriangles[14] = 8;
            m_FillerTriangles[15] = 10;
            m_FillerTriangles[16] = 11;
            m_FillerTriangles[17] = 9;

            m_BottomTriangles[0] = 0;
            m_BottomTriangles[1] = 1;
            m_BottomTriangles[2] = 2;

            m_CeilingTriangles[0] = 0;
            m_CeilingTriangles[1] = 1;
            m_CeilingTriangles[2] = 2;
        }
        else
        {
            m_CustomTriangles[0] = 0;
            m_CustomTriangles[1] = 1;
            m_CustomTriangles[2] = 2;

            m_FillerTriangles[0]  = 0;
            m_FillerTriangles[1]  = 1;
            m_FillerTriangles[2]  = 2;
            m_FillerTriangles[3]  = 1;
            m_FillerTriangles[4]  = 3;
            m_FillerTriangles[5]  = 2;
            m_FillerTriangles[6]  = 4;
            m_FillerTriangles[7]  = 5;
            m_FillerTriangles[8]  = 6;
            m_FillerTriangles[9] = 5;
            m_FillerTriangles[10] = 7;
            m_FillerTriangles[11] = 6;
            m_FillerTriangles[12] = 8;
            m_FillerTriangles[13] = 9;
            m_FillerTriangles[14] = 10;
            m_FillerTriangles[15] = 9;
            m_FillerTriangles[16] = 11;
            m_FillerTriangles[17] = 10;

            m_BottomTriangles[0] = 2;
            m_BottomTriangles[1] = 1;
            m_BottomTriangles[2] = 0;

            m_CeilingTriangles[0] = 2;
            m_CeilingTriangles[1] = 1;
            m_CeilingTriangles[2] = 0;
        }

        // Planar UVs come from world X and Z, so texture stays continuous across neighbouring
        // triangles. Example: corner (2,0,3) with tiling 0.5 gives UV (1,1.5).
        for (int c = 0; c < 3; ++c)
        {
            m_vCustomUVs[c].x = m_vCustomVerts[c].x*m_fTiling;
            m_vCustomUVs[c].y = m_vCustomVerts[c].z*m_fTiling;
        }

        m_Triangle.Clear();
        m_Triangle.vertices     = m_vCustomVerts;
        m_Triangle.normals      = m_vCustomNormals;
        m_Triangle.uv           = m_vCustomUVs;
        m_Triangle.triangles    = m_CustomTriangles;

        // The vertices are already in world space, so any leftover transform offset or rotation
        // would move the mesh away from its stored corners.
        transform.rotation = Quaternion.identity;
        transform.GetChild(0).localRotation = Quaternion.identity;
        transform.position = Vector3.zero;
        transform.GetChild(0).localPosition = Vector3.zero;

        // The collider is reassigned and toggled off and on so it is rebuilt from the changed
        // vertices.
        m_TriangleCollider.sharedMesh = m_Triangle;
        m_TriangleCollider.enabled = false;
        m_TriangleCollider.enabled = true;

        // 2.7 is used both as the threshold above which a triangle counts as an upper storey and
        // as the ceiling offset. 0.3 is the slab depth under a raised floor.
        float fMaxFloorHeight   = 2.7f;
        float fFillerThickness  = 0.3f;
        // Only corner 0's height decides whether walls and underside exist. A triangle with corner
        // 0 at 3.0 and the others at 0 still gets them.
        if (m_vCustomVerts[0].y > fMaxFloorHeight)
        {
            if (m_Filler == null)
            {
                m_Filler = new GameObject("Filler");
                m_Filler.transform.parent = transform.GetChild(0);
                m_Filler.transform.localPosition = Vector3.zero;

                m_FillerMesh = new Mesh();
                m_FillerMesh.name = "FillerMesh";

                MeshFilter mf = m_Filler.AddComponent<MeshFilter>();
                mf.mesh = m_FillerMesh;

                MeshRenderer mr = m_Filler.AddComponent<MeshRenderer>();
                mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                mr.receiveShadows = true;
                mr.material = m_InterfloorFillerMaterial;
            }

            // Each edge is stored as top/bottom pairs at both of its ends: 0–1, 1–2, then 2–0. The
            // bottom of each pair is 0.3 below the top.
            m_vFillerVerts[0]   = m_vCustomVerts[0];
            m_vFillerVerts[1]   = m_vCustomVerts[0] + Vector3.down*fFillerThickness;
            m_vFillerVerts[2]   = m_vCustomVerts[1];
            m_vFillerVerts[3]   = m_vCustomVerts[1] + Vector3.down*fFillerThickness;
            m_vFillerVerts[4]   = m_vCustomVerts[1];
            m_vFillerVerts[5]   = m_vCustomVerts[1] + Vector3.down*fFillerThickness;
            m_vFillerVerts[6]   = m_vCustomVerts[2];
            m_vFillerVerts[7]   = m_vCustomVerts[2] + Vector3.down*fFillerThickness;
            m_vFillerVerts[8]   = m_vCustomVerts[2];
            m_vFillerVerts[9]   = m_vCustomVerts[2] + Vector3.down*fFillerThickness;
            m_vFillerVerts[10]  = m_vCustomVerts[0];
            m_vFillerVerts[11]  = m_vCustomVerts[0] + Vector3.down*fFillerThickness;

            for (int c = 0; c < 12; ++c)
            {
                // Wall V follows world height and U runs from 0 to the edge length. The texture
                // therefore keeps its world-space size on walls of any length.
                m_vFillerUVs[c].y = m_vFillerVerts[c].y*m_fTiling;
            }

            Vector3 vDir = GetPoint(1) - GetPoint(0);
            m_vFillerUVs[0].x = m_vFillerUVs[1].x = 0f;
            m_vFillerUVs[2].x = m_vFillerUVs[3].x = vDir.magnitude;
            // Crossing the edge direction with up gives a horizontal outward normal. An edge along
            // +X gives (0,0,1).
            m_vFillerNormals[0] = m_vFillerNormals[1] = m_vFillerNormals[2] = m_vFillerNormals[3] = Vector3.Cross(vDir.normalized, Vector3.up);

            vDir = GetPoint(2) - GetPoint(1);
            m_vFillerUVs[4].x = m_vFillerUVs[5].x = 0f;
            m_vFillerUVs[6].x = m_vFillerUVs[7].x = vDir.magnitude;
            m_vFillerNormals[4] = m_vFillerNormals[5] = m_vFillerNormals[6] = m_vFillerNormals[7] = Vector3.Cross(vDir.normalized, Vector3.up);

            vDir = GetPoint(0) - GetPoint(2);
            m_vFillerUVs[8].x = m_vFillerUVs[9].x = 0f;
            m_vFillerUVs[10].x = m_vFillerUVs[11].x = vDir.magnitude;
            m_vFillerNormals[8] = m_vFillerNormals[9] = m_vFillerNormals[10] = m_vFillerNormals[11] = Vector3.Cross(vDir.normalized, Vector3.up);

            // When the index order was reversed above, the wall normals are negated so lighting
            // agrees with the flipped faces.
            if (normalDir.y > 0f)
            {
                for (int c = 0; c < 12; ++c)
                {
                    m_vFillerNormals[c] = -m_vFillerNormals[c];
                }
            }

            m_FillerMesh.Clear();
            m_FillerMesh.vertices   = m_vFillerVerts;
            m_FillerMesh.normals    = m_vFillerNormals;
            m_FillerMesh.uv         = m_vFillerUVs;
            m_FillerMesh.triangles  = m_FillerTriangles;            
        }
        else
        {
            // Lowering the triangle back to 2.7 or below removes the walls. They are created again
            // if it is raised later.
            if (m_Filler != null)
            {
                Destroy(m_FillerMesh);
                Destroy(m_Filler);
                m_Filler = null;
            }
        }

        // The same height test as for the walls controls the underside.
        if (m_vCustomVerts[0].y > fMaxFloorHeight)
        {
            if (m_BottomTriangle == null)
            {
                m_Bottom = new GameObject("Bottom");
                m_Bottom.transform.parent = transform.GetChild(0);
                m_Bottom.transform.localPosition = Vector3.zero;

                m_BottomTriangle = new Mesh();
                m_BottomTriangle.name = "BottomTriangle";

                MeshFilter mf = m_Bottom.AddComponent<MeshFilter>();
                mf.mesh = m_BottomTriangle;

                MeshRenderer mr = m_Bottom.AddComponent<MeshRenderer>();
                mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                mr.receiveShadows = true;
                mr.material = m_CeilingMaterial;
            }

            for (int c = 0; c < 3; ++c)
            {
                // The underside lies at the bottom edge of the walls, closing the slab.
                m_vBottomVerts[c]  = m_vCustomVerts[c] + Vector3.down*fFillerThickness;
            }

            for (int c = 0; c < 3; ++c)
            {
                m_vBottomUVs[c].x = m_vBottomVerts[c].x*m_fTiling;
                m_vBottomUVs[c].y = m_vBottomVerts[c].z*m_fTiling;
            }

            m_BottomTriangle.Clear();
            m_BottomTriangle.vertices   = m_vBottomVerts;
            m_BottomTriangle.normals    = m_vBottomNormals;
            m_BottomTriangle.uv         = m_vBottomUVs;
            m_BottomTriangle.triangles  = m_BottomTriangles;
        }
        else
        {
            if (m_Bottom != null)
            {
                Destroy(m_BottomTriangle);
                Destroy(m_Bottom);
                m_Bottom = null;
            }
        }

        // The ceiling depends only on the auto-ceiling flag, not on height. Every triangle floor
        // therefore gets one unless the flag is off.
        if (m_bCeiling == true)
        {
            if (m_CeilingTriangle == null)
            {
                m_Ceiling = new GameObject("Ceiling");
                m_Ceiling.transform.parent = transform.GetChild(0);
                m_Ceiling.transform.localPosition = Vector3.zero;
                // The "Floor" layer is set by name. If that layer is not defined, NameToLayer
                // returns -1.
                m_Ceiling.layer = LayerMask.NameToLayer("Floor");

                m_CeilingTriangle = new Mesh();
                m_CeilingTriangle.name = "CeilingTriangle";

                MeshFilter mf = m_Ceiling.AddComponent<MeshFilter>();
                mf.mesh = m_CeilingTriangle;

                MeshRenderer mr = m_Ceiling.AddComponent<MeshRenderer>();
                mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                mr.receiveShadows = true;
                mr.material = m_CeilingMaterial;

                m_CeilingCollider = m_Ceiling.AddComponent<MeshCollider>();
                m_CeilingCollider.sharedMesh = m_CeilingTriangle;
            }

            for (int c = 0; c < 3; ++c)
            {
                // The ceiling copies the floor outline raised by 2.7, so a corner at y=0 gives a
                // ceiling corner at y=2.7.
                m_vCeilingVerts[c]  = m_vCustomVerts[c] + Vector3.up*fMaxFloorHeight;
            }

            for (int c = 0; c < 3; ++c)
            {
                m_vCeilingUVs[c].x = m_vCeilingVerts[c].x*m_fTiling;
                m_vCeilingUVs[c].y = m_vCeilingVerts[c].z*m_fTiling;
            }

            m_CeilingTriangle.Clear();
            m_CeilingTriangle.vertices   = m_vCeilingVerts;
            m_CeilingTriangle.normals    = m_vCeilingNormals;
            m_CeilingTriangle.uv         = m_vCeilingUVs;
            m_CeilingTriangle.triangles  = m_CeilingTriangles;

            // Accessing .material gives this renderer its own copy, so the colour affects only
            // this ceiling. A colour set by SetCeilingColor shows up only on the next rebuild.
            m_Ceiling.GetComponent<Renderer>().material.SetColor("_Color", m_cCeilingColor);

            m_CeilingCollider.sharedMesh = m_CeilingTriangle;
            m_CeilingCollider.enabled = false;
            m_CeilingCollider.enabled = true;
        }
        else
        {
            if (m_Ceiling != null)
            {
                Destroy(m_CeilingTriangle);
                Destroy(m_Ceiling);
                m_Ceiling = null;
            }
        }
    }

    /// <summary>
    /// Adding the same floor twice is ignored. The child learns its parent through SetParent, but
    /// its own m_Linked is not changed.
    /// </summary>
    public void Attach(Floor f)
    {
        if (!m_Linked.Contains(f))
        {
            m_Linked.Add(f);
            f.SetParent(this);
        }
    }

    public void Detach(Floor f)
    {
        m_Linked.Remove(f);
    }

    /// <summary>
    /// Removes this floor from both ends of every link it takes part in: its parent forgets it, and
    /// its children drop their parent reference.
    /// </summary>
    public void DetachAll()
    {
        if (m_Parent != null)
        {
            m_Parent.Detach(this);
            m_Parent = null;
        }

        for (int c = 0; c < m_Linked.Count; ++c)
        {
            Floor f = (Floor)m_Linked[c];
            f.OnParentDestroyed();
        }

        m_Linked.Clear();
    }

    public void OnParentDestroyed()
    {
        m_Parent = null;
    }

    /// <summary>
    /// Walks up the parent chain first, then applies to itself and its direct children. A child
    /// that calls this reaches its parent, which applies to the child again through its own linked
    /// list.
    /// </summary>
    public void OnMaterialApplied(Material mat)
    {
        if (m_Parent != null)
        {
            m_Parent.OnMaterialApplied(mat);
        }

        ApplyMaterial(mat);

        for (int c = 0; c < m_Linked.Count; ++c)
        {
            Floor f = ((Floor)m_Linked[c]);
            f.ApplyMaterial(mat);
        }
    }

    /// <summary>
    /// The child renderer always gets a new copy of the material, so floors sharing a source
    /// material can be scaled independently. Example: localScale (4,1,2) with tiling 0.5 sets the
    /// texture scale to (2,1).
    /// </summary>
    public void ApplyMaterial(Material mat)
    {
        transform.GetChild(0).GetComponent<Renderer>().material = new Material(mat);
        transform.GetChild(0).GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(transform.localScale.x*m_fTiling, transform.localScale.z*m_fTiling));

        // Only shaders whose name contains "Bump" get the normal-map scale, so it stays in step
        // with the main texture.
        if (transform.GetChild(0).GetComponent<Renderer>().material.shader.name.Contains("Bump"))
        {
            transform.GetChild(0).GetComponent<Renderer>().material.SetTextureScale("_BumpMap", new Vector2(transform.localScale.x*m_fTiling, transform.localScale.z*m_fTiling));
        }

        // The copy keeps the source name. The save code depends on this to detect "Tile" materials
        // and to write the database name.
        transform.GetChild(0).GetComponent<Renderer>().material.name = mat.name;

        // The shader name and colour are remembered as defaults for later lookup through
        // GetDefaultShader and GetDefaultColor.
        m_sDefaultShader = mat.shader.name;
        m_cDefaultColor = mat.color;
    }

    /// <summary>
    /// Unlike ApplyMaterial, this recurses through linked floors, so the whole subtree gets the
    /// tile. Scale X is divided by size.y and scale Z by size.x. Example: localScale (3,1,2),
    /// tiling 1, size (0.5,0.25) gives (12,4).
    /// </summary>
    public void ApplyTileMaterial(Material mat, Texture2D tex, Vector2 size)
    {
        transform.GetChild(0).GetComponent<Renderer>().material = new Material(mat);

        transform.GetChild(0).GetComponent<Renderer>().material.SetTexture("_MainTex", tex);
        transform.GetChild(0).GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(transform.localScale.x*m_fTiling/size.y, transform.localScale.z*m_fTiling/size.x));
        transform.GetChild(0).GetComponent<Renderer>().material.name = mat.name;

        m_sDefaultShader = mat.shader.name;
        m_cDefaultColor = mat.color;

        m_vTileSize = size;

        for (int c = 0; c < m_Linked.Count; ++c)
        {
            Floor f = ((Floor)m_Linked[c]);
            f.ApplyTileMaterial(mat, tex, size);
        }
    }

    /// <summary>
    /// Writes the same tokens as SaveToFile, on one line with space separators instead of newlines.
    /// </summary>
    public string GetString()
    {
        string ret = string.Empty;

        ret += "\")FloorNew\" " + "\"" + name + "\" ";

        Vector3 vPos        = transform.position;
        Vector3 vRot        = transform.eulerAngles;
        Vector3 vSca        = transform.localScale;

        ret += "Pos " + vPos.x + " " + vPos.y + " " + vPos.z + " ";
        ret += "Rot " + vRot.x + " " + vRot.y + " " + vRot.z + " ";
        ret += "Sca " + vSca.x + " " + vSca.y + " " + vSca.z + " ";

        for (int c = 0; c < m_Linked.Count; ++c)
        {
            Floor f = (Floor)m_Linked[c];
            ret += "Linked " + "\"" + f.name + "\" ";
        }

        string sMatName = transform.GetChild(0).GetComponent<Renderer>().material.name;

        // Instanced material names end in " (Instance)". Cutting at the index minus one also drops
        // the space, so "Wood (Instance)" becomes "Wood".
        if (sMatName.Contains("(Instance)") == true)
        {
            sMatName = sMatName.Substring(0, sMatName.IndexOf("(Instance)")-1);
        }

        // Tile materials are saved by their texture name, which LoadFromFile looks up as a
        // database entry. Other materials save their name and tiling instead.
        if (sMatName.Contains("Tile") == true)
        {
            Texture tex = transform.GetChild(0).GetComponent<Renderer>().material.GetTexture("_MainTex");

            if (tex != null)
            {
                ret += "TileMatTex " + "\"" + tex.name + "\" ";
            }
        }
        else
        {
            ret += "Mat " + "\"" + sMatName + "\" ";
            ret += "Til " + m_fTiling + " ";
        }

        if (IsTriangle() == true && m_vCustomVerts != null)
        {
            ret += "Tri " + m_vCustomVerts[0].x + " " + m_vCustomVerts[0].y + " " + m_vCustomVerts[0].z + " " +
                            m_vCustomVerts[1].x + " " + m_vCustomVerts[1].y + " " + m_vCustomVerts[1].z + " " +
                            m_vCustomVerts[2].x + " " + m_vCustomVerts[2].y + " " + m_vCustomVerts[2].z + " ";

            ret += "ACeil " + (m_bCeiling ? "1" : "0") + " ";
            // Colour channels are written as 0–255 values. LoadFromFile reads them back through
            // GetColorRGB.
            ret += "CCeil " + (m_cCeilingColor.r*255f) + " " + (m_cCeilingColor.g*255f) + " " + (m_cCeilingColor.b*255f) + " ";
        }

        ret += "\"(FloorNew\" ";

        return ret;
    }

    /// <summary>
    /// Writes one token group per line, in the order LoadFromFile expects. Corner coordinates are
    /// world positions, because RebuildTriangle keeps the transform at identity.
    /// </summary>
    public void SaveToFile(ref System.IO.TextWriter tw)
    {
        tw.WriteLine("\")FloorNew\" " + "\"" + name + "\"");

        Vector3 vPos        = transform.position;
        Vector3 vRot        = transform.eulerAngles;
        Vector3 vSca        = transform.localScale;

        tw.WriteLine("Pos " + vPos.x + " " + vPos.y + " " + vPos.z);
        tw.WriteLine("Rot " + vRot.x + " " + vRot.y + " " + vRot.z);
        tw.WriteLine("Sca " + vSca.x + " " + vSca.y + " " + vSca.z);

        for (int c = 0; c < m_Linked.Count; ++c)
        {
            Floor f = (Floor)m_Linked[c];
            tw.WriteLine("Linked " + "\"" + f.name + "\"");
        }

        string sMatName = transform.GetChild(0).GetComponent<Renderer>().material.name;    

        if (sMatName.Contains("(Instance)") == true)
        {
            sMatName = sMatName.Substring(0, sMatName.IndexOf("(Instance)")-1);
        }

        if (sMatName.Contains("Tile") == true)
        {
            Texture tex = transform.GetChild(0).GetComponent<Renderer>().material.GetTexture("_MainTex");

            if (tex != null)
            {
                tw.WriteLine("TileMatTex " + "\"" + tex.name + "\"");
            }
        }
        else
        {
            tw.WriteLine("Mat " + "\"" + sMatName + "\"");
            tw.WriteLine("Til " + (m_fTiling));
        }

        if (IsTriangle() == true && m_vCustomVerts != null)
        {
            tw.WriteLine("Tri " + m_vCustomVerts[0].x + " " + m_vCustomVerts[0].y + " " + m_vCustomVerts[0].z + " " +
                            m_vCustomVerts[1].x + " " + m_vCustomVerts[1].y + " " + m_vCustomVerts[1].z + " " +
                            m_vCustomVerts[2].x + " " + m_vCustomVerts[2].y + " " + m_vCustomVerts[2].z);
            tw.WriteLine("ACeil " + (m_bCeiling ? "1" : "0"));
            tw.WriteLine("CCeil " + (m_cCeilingColor.r*255f) + " " + (m_cCeilingColor.g*255f) + " " + (m_cCeilingColor.b*255f));
        }

        tw.WriteLine("\"(FloorNew\"");
    }
                
    /// <summary>
    /// Assumes the parser is on the opening token. The next token becomes the object's name, and
    /// tokens are read until the closing "(FloorNew". Unknown tokens are skipped.
    /// </summary>
    public void LoadFromFile(ref TextParser tp)
    {
        tp.Next();
        name = tp.GetToken();

        // Cleared first so a floor without a "Tri" group loads as a plain floor.
        m_bTriangle = false;

        while(tp.IsToken("(FloorNew") == false)
        {
            tp.Next();

            if (tp.IsToken("(FloorNew") == true)
            {
                break;
            }
            else if (tp.IsToken("Pos") == true)
            {
                tp.Next();
                transform.position = tp.GetVector3();
            }
            else if (tp.IsToken("Rot") == true)
            {
                tp.Next();
                transform.localEulerAngles = tp.GetVector3();
            }
            else if (tp.IsToken("Sca") == true)
            {
                tp.Next();
                transform.localScale = tp.GetVector3();
            }
            else if (tp.IsToken("Linked") == true)
            {
                tp.Next();
                m_LinkedNames.Add(tp.GetToken());
            }
            else if (tp.IsToken("Mat") == true)
            {
                tp.Next();
                // The material is only requested here. Update applies it once downloaded, after
                // this method has already set up the current material.
                m_DBE = DatabaseManager.GetInstance().GetEntryByElementID(tp.GetToken());

                if (m_DBE != null)
                {
                    m_DBE.StartDownloading();
                }
            }
            else if (tp.IsToken("Til") == true)
            {
                tp.Next();
                m_fTiling = tp.GetFloat();
            }
            else if (tp.IsToken("TileMatTex") == true)
            {
                tp.Next();

                m_TileDBE = DatabaseManager.GetInstance().GetEntryByElementID(tp.GetToken());

                if (m_TileDBE != null)
                {
                    m_TileDBE.StartDownloadingThumbnail(true);
                }
            }
            else if (tp.IsToken("Tri") == true)
            {
                // InitTriangle resets all buffers to defaults before the three saved corners
                // overwrite the top vertices. The ceiling flag and colour groups are written after
                // "Tri" and are kept as read.
                m_bTriangle = true;

                InitTriangle();

                tp.Next();
                m_vCustomVerts[0] = tp.GetVector3();
                tp.Next();
                m_vCustomVerts[1] = tp.GetVector3();
                tp.Next();
                m_vCustomVerts[2] = tp.GetVector3();
            }
            else if (tp.IsToken("ACeil") == true)
            {
                tp.Next();
                m_bCeiling = (tp.GetInt() == 1);
            }
            else if (tp.IsToken("CCeil") == true)
            {
                tp.Next();
                m_cCeilingColor = tp.GetColorRGB();
            }
        }

        // Works on a named copy of the current renderer material, so the texture-scale changes
        // below apply to that copy.
        Material mat = new Material(transform.GetChild(0).GetComponent<Renderer>().material);
        mat.name = transform.GetChild(0).GetComponent<Renderer>().material.name;
        Utils.AssignMaterial(mat, gameObject);
        
        if (IsTriangle() == true)
        {
            // For triangles the tiling is baked into the mesh UVs, so a rebuild replaces texture
            // scaling. This first rebuild also creates the meshes and collider.
            RebuildTriangle();
        }
        else
        {
            mat.SetTextureScale("_MainTex", new Vector2(transform.localScale.x*m_fTiling, transform.localScale.z*m_fTiling));

            if (mat.shader.name.Contains("Bump"))
            {
                mat.SetTextureScale("_BumpMap", new Vector2(transform.localScale.x*m_fTiling, transform.localScale.z*m_fTiling));
            }
        }

        m_sDefaultShader = mat.shader.name;
        m_cDefaultColor  = mat.color;
    }

    public void PostLoad()
    {
        // Setup linked ones
        for (int c = 0; c < m_LinkedNames.Count; ++c)
        {
            GameObject linked = null;

            if (linked != null)
            {
                Attach(linked.GetComponent<Floor>());
            }
        }
    }

    public void SetParent(Floor f)
    {
        m_Parent = f;
    }

    public Floor GetParent()
    {
        return m_Parent;
    }

    /// <summary>
    /// Only triangle floors are rebuilt here. A plain floor's texture scale is not updated by this
    /// method.
    /// </summary>
    public void SetTiling(float t)
    {
        m_fTiling = t;

        if (IsTriangle() == true)
        {
            RebuildTriangle();
        }
    }

    public float GetTiling()
    {
        return m_fTiling;
    }

    /// <summary>
    /// Follows the same route as OnMaterialApplied: up through the parent, then this floor, then
    /// its direct children.
    /// </summary>
    public void OnTilingSet(float fTiling)
    {
        if (m_Parent != null)
        {
            m_Parent.OnTilingSet(fTiling);
        }

        SetTiling(fTiling);

        for (int c = 0; c < m_Linked.Count; ++c)
        {
            Floor f = ((Floor)m_Linked[c]);
            f.SetTiling(fTiling);
        }
    }

    /// <summary>
    /// Allocates fresh buffers for all four surfaces and sets the default right triangle
    /// (1,0,1),(1,0,0),(0,0,0) with up-facing top normals. Any corners already set are replaced.
    /// </summary>
    private void InitTriangle()
    {
        m_vCustomVerts   = new Vector3[3];
        m_vCustomNormals = new Vector3[3];
        m_vCustomUVs     = new Vector2[3];
        m_CustomTriangles= new int[3];

        for (int c = 0; c < 3; ++c)
        {
            m_vCustomVerts[c]    = Vector3.zero;
            m_vCustomNormals[c]  = Vector3.up;
            m_vCustomUVs[c]      = Vector2.zero;
            m_CustomTriangles[c] = c;
        }

        m_vCustomVerts[2]    = new Vector3(0f, 0f, 0f);
        m_vCustomVerts[1]    = new Vector3(1f, 0f, 0f);
        m_vCustomVerts[0]    = new Vector3(1f, 0f, 1f);

        m_vFillerVerts      = new Vector3[12];
        m_vFillerNormals    = new Vector3[12];
        m_vFillerUVs        = new Vector2[12];
        m_FillerTriangles   = new int[18];

        for (int c = 0; c < 12; ++c)
        {
            m_vFillerVerts[c]    = Vector3.zero;
            m_vFillerNormals[c]  = Vector3.up;
            m_vFillerUVs[c]      = Vector2.zero;
        }

        // Default wall indices match the non-reversed branch of RebuildTriangle. They are
        // overwritten there on every rebuild.
        m_FillerTriangles[0]  = 0;
        m_FillerTriangles[1]  = 1;
        m_FillerTriangles[2]  = 2;
        m_FillerTriangles[3]  = 1;
        m_FillerTriangles[4]  = 3;
        m_FillerTriangles[5]  = 2;
        m_FillerTriangles[6]  = 4;
        m_FillerTriangles[7]  = 5;
        m_FillerTriangles[8]  = 6;
        m_FillerTriangles[9] = 5;
        m_FillerTriangles[10] = 7;
        m_FillerTriangles[11] = 6;
        m_FillerTriangles[12] = 8;
        m_FillerTriangles[13] = 9;
        m_FillerTriangles[14] = 10;
        m_FillerTriangles[15] = 9;
        m_FillerTriangles[16] = 11;
        m_FillerTriangles[17] = 10;

        m_vBottomVerts      = new Vector3[3];
        m_vBottomNormals    = new Vector3[3];
        m_vBottomUVs        = new Vector2[3];
        m_BottomTriangles   = new int[3];

        for (int c = 0; c < 3; ++c)
        {
            m_vBottomVerts[c]    = Vector3.zero;
            // Underside normals point down, opposite to the top.
            m_vBottomNormals[c]  = Vector3.down;
            m_vBottomUVs[c]      = Vector2.zero;
            m_BottomTriangles[c] = c;
        }

        m_vBottomVerts[2]    = new Vector3(0f, 0f, 0f);
        m_vBottomVerts[1]    = new Vector3(1f, 0f, 0f);
        m_vBottomVerts[0]    = new Vector3(1f, 0f, 1f);

        m_vCeilingVerts      = new Vector3[3];
        m_vCeilingNormals    = new Vector3[3];
        m_vCeilingUVs        = new Vector2[3];
        m_CeilingTriangles   = new int[3];

        for (int c = 0; c < 3; ++c)
        {
            m_vCeilingVerts[c]    = Vector3.zero;
            // Ceiling normals point down so the ceiling is lit from the room below.
            m_vCeilingNormals[c]  = Vector3.down;
            m_vCeilingUVs[c]      = Vector2.zero;
            m_CeilingTriangles[c] = c;
        }

        m_vCeilingVerts[2]    = new Vector3(0f, 0f, 0f);
        m_vCeilingVerts[1]    = new Vector3(1f, 0f, 0f);
        m_vCeilingVerts[0]    = new Vector3(1f, 0f, 1f);
    }

    /// <summary>
    /// All three corners are collapsed onto one point, giving a zero-area triangle. The buffers are
    /// created first if no mesh exists yet.
    /// </summary>
    public void SetAllPoints(Vector3 v)
    {
        if (m_Triangle == null)
        {
            InitTriangle();
        }

        for (int c = 0; c < 3; ++c)
        {
            m_vCustomVerts[c] = v;
        }

        RebuildTriangle();
    }

    /// <summary>
    /// id must be 0, 1 or 2. Each call rebuilds every mesh.
    /// </summary>
    public void SetPoint(int id, Vector3 v)
    {
        if (m_Triangle == null)
        {
            InitTriangle();
        }

        m_vCustomVerts[id] = v;

        RebuildTriangle();
    }

    /// <summary>
    /// Adds o to the existing corner instead of replacing it, then rebuilds.
    /// </summary>
    public void OffsetPoint(int id, Vector3 o)
    {
        if (m_Triangle == null)
        {
            InitTriangle();
        }

        m_vCustomVerts[id] += o;

        RebuildTriangle();
    }

    /// <summary>
    /// Rebuilds right away, so the ceiling object is created or destroyed to match the flag.
    /// </summary>
    public void SetAutoCeiling(bool s)
    {
        m_bCeiling = s;

        RebuildTriangle();
    }

    public void SetCeilingColor(Color c)
    {
        m_cCeilingColor = c;
    }

    public Vector3 GetPoint(int idx)
    {
        return m_vCustomVerts[idx];
    }

    /// <summary>
    /// Reflects each corner through vCenter along X and/or Z. Each SetPoint rebuilds, so a mirror
    /// costs three rebuilds. Mirroring on one axis reverses the corner order, and the winding test
    /// in RebuildTriangle switches branches to match.
    /// </summary>
    public void Mirror(bool bX, bool bZ, Vector3 vCenter)
    {
        Vector3 v = Vector3.zero;
        for (int c = 0; c < 3; ++c)
        {
            v = GetPoint(c) - vCenter;

            if (bX == true)
            {
                // Reflecting across the plane with normal right negates X only: a corner 2 units
                // right of the centre ends up 2 units left.
                v = Vector3.Reflect(v, Vector3.right);
            }

            if (bZ == true)
            {
                v = Vector3.Reflect(v, Vector3.forward);
            }

            SetPoint(c, vCenter + v);
        }
    }

    /// <summary>
    /// Requests a material by database id. Update applies it once the download completes, so this
    /// returns before the material changes.
    /// </summary>
    public void StartLoadingMaterial(string sMatName)
    {
        m_DBE = DatabaseManager.GetInstance().GetEntryByElementID(sMatName);

        if (m_DBE != null)
        {
            m_DBE.StartDownloading();
        }
    }

    public string GetDefaultShader()
    {
        return m_sDefaultShader;
    }

    public Color GetDefaultColor()
    {
        return m_cDefaultColor;
    }

    public GameObject GetCeiling()
    {
        return m_Ceiling;
    }

    public Vector2 GetTileSize()
    {
        return m_vTileSize;
    }

    public bool IsTriangle()
    {
        return m_bTriangle;
    }

    public bool IsAutoCeiling()
    {
        return m_bCeiling;
    }
}
