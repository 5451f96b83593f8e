/*
 * Builds a box-shaped wall between two points and splits it into extra wall pieces around objects
 * placed in it. Rebuild derives direction and length from the start and end points and orients the
 * transform along them. With nothing attached, the box scales to full length. Otherwise it shrinks
 * to the part before the first object and clones itself into child Wall pieces: lintels, fill
 * below raised objects, gaps between objects, and the far remainder. Colour, tile, transparency
 * and tiling calls change this wall's materials and then recurse into every piece. Tiles picked
 * from database entries are applied later in Update, once their thumbnails are downloaded.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

/// <summary>
/// Expects child objects named Left, Right, Front, Back and Bottom (and Top for GetAllWallFronts),
/// and at least three materials assigned to m_Materials before Awake runs.
/// </summary>
public class Wall : MonoBehaviour {

    /// <summary>
    /// Runs on every clone made by AddSubsegment too, so each piece starts with its own copies of
    /// the materials it was cloned with.
    /// </summary>
    void Awake()
    {
        m_Right = transform.Find("Right");
        m_Left = transform.Find("Left");

        // Copying the materials means colour and tiling changes on one wall do not touch the
        // shared assets or other walls.
        m_Left.GetComponent<Renderer>().material = new Material(m_Materials[0]);
        m_Right.GetComponent<Renderer>().material = new Material(m_Materials[1]);

        Renderer front = transform.Find("Front").GetComponent<Renderer>();
        // Bottom, Back and Front share one inner material instance, so an INNER colour or tiling
        // change shows on all three faces.
        Material inner = new Material(m_Materials[2]);
        transform.Find("Bottom").GetComponent<Renderer>().material = inner;
        Material back = inner;
        transform.Find("Back").GetComponent<Renderer>().material = back;
        front.material = inner;

        // Pointing m_Materials at the renderers' instances makes later SetColor, SetTextureScale
        // and shader changes act on what is actually drawn.
        m_Materials[0] = m_Left.GetComponent<Renderer>().material;
        m_Materials[1] = m_Right.GetComponent<Renderer>().material;
        m_Materials[2] = transform.Find("Front").GetComponent<Renderer>().material;

        // For shaders whose name contains Self-Illumin, the colour is doubled to undo the halving
        // in SetSideColor. A material colour of 0.4 is recorded as 0.8, the value SetSideColor
        // would have been given.
        m_Colors = new Color[(int)Wall.Side._MAX];
        m_Colors[(int)Wall.Side.LEFT] = m_Materials[(int)Wall.Side.LEFT].color;
        if (m_Materials[(int)Wall.Side.LEFT].shader.name.Contains("Self-Illumin")) m_Colors[(int)Wall.Side.LEFT] *= 2.0f;
        m_Colors[(int)Wall.Side.RIGHT] = m_Materials[(int)Wall.Side.RIGHT].color;
        if (m_Materials[(int)Wall.Side.RIGHT].shader.name.Contains("Self-Illumin")) m_Colors[(int)Wall.Side.RIGHT] *= 2.0f;
        m_Colors[(int)Wall.Side.INNER] = m_Materials[(int)Wall.Side.INNER].color;
        if (m_Materials[(int)Wall.Side.INNER].shader.name.Contains("Self-Illumin")) m_Colors[(int)Wall.Side.INNER] *= 2.0f;

        // The 1x1 default makes RefreshTiling's texture scale equal the wall's own scale. A wall 4
        // long and 2.7 high gets a side texture scale of (4, 2.7).
        m_vTileSizes = new Vector2[(int)Side._MAX];
        m_vTileSizes[(int)Wall.Side.LEFT] = Vector2.one;
        m_vTileSizes[(int)Wall.Side.RIGHT] = Vector2.one;
        m_vTileSizes[(int)Wall.Side.INNER] = Vector2.one;

        // One pending database entry per side; null means nothing is waiting to be applied.
        m_TileDBEs = new DatabaseEntry[(int)Side._MAX];
    }

	// Update is called once per frame
	void Update () {
        // Polls the pending LEFT and RIGHT entries each frame. Once a thumbnail has arrived, it
        // applies the editor's tile material with that texture and size. It then nulls the slot so
        // the tile is applied only once.
        if (m_TileDBEs[(int)Wall.Side.LEFT] != null)
        {
            if (m_TileDBEs[(int)Wall.Side.LEFT].IsThumbnailDownloaded())
            {
                SetSideTileMaterial(Side.LEFT, FlatEditor.GetInstance().m_TileMaterial, m_TileDBEs[(int)Wall.Side.LEFT].GetThumbnail(), m_TileDBEs[(int)Wall.Side.LEFT].GetSize2d());
                m_TileDBEs[(int)Wall.Side.LEFT] = null;
            }
        }

        if (m_TileDBEs[(int)Wall.Side.RIGHT] != null)
        {
            if (m_TileDBEs[(int)Wall.Side.RIGHT].IsThumbnailDownloaded())
            {
                SetSideTileMaterial(Side.RIGHT, FlatEditor.GetInstance().m_TileMaterial, m_TileDBEs[(int)Wall.Side.RIGHT].GetThumbnail(), m_TileDBEs[(int)Wall.Side.RIGHT].GetSize2d());
                m_TileDBEs[(int)Wall.Side.RIGHT] = null;
            }
        }
	}

    // Rebuild the wall taking into account objects that are attached to it
    public void Rebuild() {
        
        // For a start of (0,0,0) and an end of (3,0,4), m_vDir is (3,0,4) and m_fLength is 5.
        m_vDir = m_vEnd - m_vStart;
        m_fLength = m_vDir.magnitude;

        // Each rebuild creates its pieces anew, so old ones are destroyed first to avoid stacking
        // duplicates.
        ClearSubsegments();

        transform.position = m_vStart;
        // LookAt points transform.forward from start toward end, so distances along the wall are
        // measured on forward. The roll by m_fAngle then tilts the wall about that axis.
        transform.LookAt(m_vEnd, Vector3.up);
        transform.Rotate(Vector3.forward, m_fAngle, Space.Self);

        // The underside is drawn only when the wall's local height is above 0.1.
        SetElementVisible("Bottom", transform.localPosition.y > 0.1f);

        // In every branch the angular piece spans the chamfer's absolute size in the forward
        // direction. The sign only picks the first flag. A start chamfer of -0.2 gives start +
        // forward*0.2, and so does +0.2.
        if (m_fStartChamfer < 0)
        {
            AddAngular(true, m_vStart, m_vStart - transform.forward * m_fStartChamfer, m_fWidth, m_fHeight, true, false, false, true);
        }
        else if (m_fStartChamfer > 0)
        {
            AddAngular(false, m_vStart, m_vStart + transform.forward * m_fStartChamfer, m_fWidth, m_fHeight, true, false, false, true);
        }

        if (m_fEndChamfer > 0)
        {
            AddAngular(true, m_vEnd, m_vEnd + transform.forward * m_fEndChamfer, m_fWidth, m_fHeight, true, false, false, false);
        }
        else if (m_fEndChamfer < 0)
        {
            AddAngular(false, m_vEnd, m_vEnd - transform.forward * m_fEndChamfer, m_fWidth, m_fHeight, true, false, false, false);
        }

        // With no attached objects, this box alone covers the whole length.
        if (m_AttachedObjects.Count == 0) {
            transform.localScale = new Vector3(m_fWidth, m_fHeight, m_fLength);
            m_fLocalLength = m_fLength;
            gameObject.SetActive(true);

        } else
        {
            // Objects must be ordered by distance along the wall so the pieces are laid from start
            // to end and fLastDist only grows.
            SortAttachedObjects();

            // The far edge of the previous object's span. Each new span is clamped to start no
            // earlier than this so pieces do not overlap.
            float fLastDist = 0;

            for (int i = 0; i < m_AttachedObjects.Count; i++)
            {
                GameObject m = (GameObject)m_AttachedObjects[i];

                // Projects the offset from the wall start onto the wall's up and forward axes.
                // Taking magnitude drops the sign. An object at start + forward*2 + up*0.9 gives
                // fDistWall 2 and fHeightOffs 0.9.
                m_vTemp = m.transform.position - transform.position;
                Vector3 WallUpOnly = transform.up * Vector3.Dot(m_vTemp.normalized, transform.up) * m_vTemp.magnitude;

                Vector3 WallForwardOnly = transform.forward * Vector3.Dot(m_vTemp.normalized, transform.forward) * m_vTemp.magnitude;
                float fDistWall = WallForwardOnly.magnitude;

                float fHeightOffs = WallUpOnly.magnitude;

                float fLength = 1.0f;
                float fWallHeight = 1.0f;

                float fSubsegStart = 0;
                float fSubsegEnd = m_fLength;

                // A WallObject is refreshed first so its reported width and height are current.
                // Otherwise the size comes from the world-space axis-aligned bounds of the
                // object's child named Main.
                WallObject wobj = m.GetComponent<WallObject>();
                if (wobj != null)
                {
                    wobj.Refresh();

                    fLength = wobj.GetWidth();
                    fWallHeight = wobj.GetHeight();
                }
                else
                {

                    fLength = m.transform.Find("Main").GetComponent<Renderer>().bounds.size.z;
                    fWallHeight = m.transform.Find("Main").GetComponent<Renderer>().bounds.size.y;
                }

                // Left remainder
                if (i == 0) {
                    // For the first object, this wall itself becomes the piece before it. An
                    // object at 2 with width 1 leaves a box 1.5 long. When the object reaches the
                    // start (end at or below 0), this box is hidden.
                    fSubsegEnd = fDistWall - 0.5f * fLength;

                    if (fSubsegEnd > 0)
                    {
                        transform.localScale = new Vector3(m_fWidth, m_fHeight, fSubsegEnd);
                        m_fLocalLength = fSubsegEnd;
                        gameObject.SetActive(true);
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }


                }

                // The object's span along the wall is clamped to run from max(0, fLastDist) to the
                // wall length.
                fSubsegStart = fDistWall - 0.5f * fLength;

                if (fSubsegStart < 0) {
                    fSubsegStart = 0;
                }

                if (fSubsegStart < fLastDist)
                    fSubsegStart = fLastDist;

                // The lintel sits above the object, from height fHeightOffs + fWallHeight up to
                // the wall top, and is tagged NoGrads. With height 2.7, an offset of 0.9 and an
                // object 1.2 tall, it starts at 2.1 and is 0.6 tall.
                fSubsegEnd = fDistWall + 0.5f * fLength;

                if (fSubsegEnd > GetLength())
                {
                    fSubsegEnd = GetLength();
                }

                // lintel
                AddSubsegment(transform.position + transform.forward * fSubsegStart + transform.up * (fHeightOffs + fWallHeight), 
                              transform.position + transform.forward * fSubsegEnd + transform.up * (fHeightOffs + fWallHeight),
                              m_fWidth, m_fHeight - fHeightOffs - fWallHeight, true, false, false);

                // below object
                if (fHeightOffs > 0) {

                    // Only for raised objects: the same clamped span is rebuilt to fill from the
                    // base up to the object's underside, at full width and without caps.
                    fSubsegStart = fDistWall - 0.5f * fLength;

                    if (fSubsegStart < 0) {
                        fSubsegStart = 0;
                    }

                    if (fSubsegStart < fLastDist)
                        fSubsegStart = fLastDist;

                    fSubsegEnd = fDistWall + 0.5f * fLength;

                    if (fSubsegEnd > GetLength())
                    {
                        fSubsegEnd = GetLength();
                    }

                    AddSubsegment(transform.position + transform.forward * fSubsegStart,
                                  transform.position + transform.forward * fSubsegEnd,
                                  m_fWidth, fHeightOffs, false, false, false);
                }

                // Records the clamped end so the next object's span cannot start before it.
                fLastDist = fSubsegEnd;

                // if this is the last object
                int nxt = i + 1;
                // After the last object, the remainder runs from its right edge to the wall end at
                // full height, capped on both faces. The unclamped edge is compared to the length,
                // so nothing is added when the object reaches the end.
                if (nxt >= m_AttachedObjects.Count) {
                    fSubsegEnd = fDistWall + 0.5f * fLength;

                    if (fSubsegEnd < GetLength())
                    {
                        AddSubsegment(transform.position + transform.forward * fSubsegEnd,
                                        transform.position + transform.forward * m_fLength,
                                        m_fWidth, m_fHeight, false, true, true);
                    }
                }
                else
                {
                    // Between two objects, a full-height capped piece fills the gap from this
                    // object's right edge to the next one's left edge. Objects at 2 and 4, each 1
                    // wide, give a piece from 2.5 to 3.5. Overlapping or touching objects add
                    // nothing.
                    m = (GameObject)m_AttachedObjects[(int)i + 1];

                    m_vTemp = m.transform.position - transform.position;
                    WallForwardOnly = transform.forward * Vector3.Dot(m_vTemp.normalized, transform.forward) * m_vTemp.magnitude;
                    float fNextDistWall = WallForwardOnly.magnitude;

                    float fNextLength = 1.0f;

                    wobj = m.GetComponent<WallObject>();
                    if (wobj != null)
                    {
                        fNextLength = wobj.GetWidth();

                    }
                    else
                    {
                        fNextLength = m.transform.Find("Main").GetComponent<Renderer>().bounds.size.z;
                    }

                    fSubsegStart = fDistWall + 0.5f * fLength;
                    fSubsegEnd = fNextDistWall - 0.5f * fNextLength;

                    if (fSubsegEnd > fSubsegStart)
                    {
                        AddSubsegment(transform.position + transform.forward * fSubsegStart,
                                        transform.position + transform.forward * fSubsegEnd,
                                        m_fWidth, m_fHeight, false, true, true);
                    }

                }
            }
        }


        // Runs last so texture scales match the final box sizes of this wall and every new piece.
        RefreshTiling();

    }

    /// <summary>
    /// The texture repeat count is the box size divided by the tile size. Side u uses length over
    /// tile y, and v uses height over tile x. A wall 3 long and 2.7 high with tile (0.3, 0.6) gives
    /// (5, 9). The inner material uses the height for both axes.
    /// </summary>
    public void RefreshTiling()
    {
        float u, v;

        u = transform.localScale.z / m_vTileSizes[(int)Side.LEFT].y;
        v = transform.localScale.y / m_vTileSizes[(int)Side.LEFT].x;
        m_Materials[(int)Side.LEFT].SetTextureScale("_MainTex", new Vector2(u, v));

        u = transform.localScale.z / m_vTileSizes[(int)Side.RIGHT].y;
        v = transform.localScale.y / m_vTileSizes[(int)Side.RIGHT].x;
        m_Materials[(int)Side.RIGHT].SetTextureScale("_MainTex", new Vector2(u, v));

        u = transform.localScale.y;
        v = transform.localScale.y;
        m_Materials[(int)Side.INNER].SetTextureScale("_MainTex", new Vector2(u, v));

        
        // Each piece divides by its own scale, so the tile size stays constant across pieces.
        for (int i=0; i<m_Subsegments.Count; i++) {
            GameObject ws = (GameObject) m_Subsegments[i];
            ws.GetComponent<Wall>().RefreshTiling();
        }
    }	

    /// <summary>
    /// This name is not a Unity message, so it runs only when called. It destroys the pieces and
    /// the attached objects; Unity's Destroy takes effect at the end of the frame.
    /// </summary>
    public void OnDestroyed() {
        for (int i = 0; i < m_Subsegments.Count; i++)
        {
            UnityEngine.Object.Destroy(((GameObject)m_Subsegments[i]).gameObject);
        }

        m_Subsegments.Clear();

        for (int i = 0; i < m_AttachedObjects.Count; i++)
        {
            GameObject wallObj = (GameObject)m_AttachedObjects[i];
            
            MonoBehaviour.Destroy(wallObj);
        }
    }

    /// <summary>
    /// Each piece is passed to the FlatEditor singleton's OnObjectDeleted before it is destroyed.
    /// </summary>
    void ClearSubsegments() {
        for (int i = 0; i < m_Subsegments.Count; i++)
        {
            FlatEditor.GetInstance().OnObjectDeleted((GameObject)m_Subsegments[i]);
            
            UnityEngine.Object.Destroy((GameObject)m_Subsegments[i]);
        }

        m_Subsegments.Clear();
    }

    void AddSubsegment(Vector3 vStart, Vector3 vEnd, float fWidth, float fHeight, bool bNoGrads, bool bCapFront, bool bCapRear) {
        // Clones this whole GameObject, including the Wall component and its current materials.
        // Scale and position are reset because the clone's Rebuild sets them from the given
        // points.
        GameObject newSubsegment = (GameObject) Instantiate(gameObject);
        newSubsegment.SetActive(true);
        // Names pieces by index and owner, for example SubSeg_0_Wall3.
        newSubsegment.name = "SubSeg_" + m_Subsegments.Count + "_" + name;
        newSubsegment.transform.localScale = Vector3.one;
        newSubsegment.transform.position = Vector3.zero;
        Wall w = newSubsegment.GetComponent<Wall>();

        if (bNoGrads) w.tag = "NoGrads";
        // Cleared so the clone carries no attached objects. Its Rebuild then yields one
        // full-length box, and zero chamfers add no angular pieces.
        w.Clear();
        w.SetStart(vStart);
        w.SetEnd(vEnd);
        w.SetWidth(fWidth);
        w.SetHeight(fHeight);
        w.SetAngle(m_fAngle);
        w.SetStartChamfer(0);
        w.SetEndChamfer(0);
        w.SetParentWall(this);
        // Copies the parent's tile sizes so tiling on the piece matches this wall.
        w.CopyTileSized(this);
        w.m_sDefaultShader = m_sDefaultShader;
        w.Rebuild();
        // Resets the Left and Right end offsets, which only the owning wall's last piece should
        // receive.
        w.ZeroOffsets();

        // Only the gap and far-remainder pieces ask for both end caps; lintels and fill below
        // objects stay open.
        w.SetElementVisible("Front", bCapFront);
        w.SetElementVisible("Back", bCapRear);

        // Assigning the parent keeps the world placement computed by Rebuild.
        newSubsegment.transform.parent = transform.parent;

        m_Subsegments.Add(newSubsegment);
    }

    void AddAngular(bool bUpper, Vector3 vStart, Vector3 vEnd, float fWidth, float fHeight, bool bNoGrads, bool bCapFront, bool bCapRear, bool bFlipIt) {
    }

    /// <summary>
    /// Forgets the attached objects without destroying them and destroys the pieces. Geometry is
    /// not rebuilt here.
    /// </summary>
    public void Clear() {
        
        m_AttachedObjects.Clear();

        ClearSubsegments();
    }

    /// <summary>
    /// Appends the object; its order along the wall is fixed by sorting during the next Rebuild.
    /// With bAndRebuild false, the caller must rebuild later.
    /// </summary>
    public void AddObject(GameObject go, bool bAndRebuild) {
        m_AttachedObjects.Add(go);

        if (bAndRebuild)
        {
            Rebuild();

           

        }

        WallObject wallObject = go.GetComponent<WallObject>();

        if (wallObject != null)
        {
            wallObject.SetParentWall(this);
        }

    }

    /// <summary>
    /// Bubble sort by unsigned distance along the wall. Passes repeat until one makes no swap; zero
    /// or one object needs no sorting.
    /// </summary>
    void SortAttachedObjects() {
        if (m_AttachedObjects.Count <= 1) return;


        bool bSafe = false;
        Vector3 WallForwardOnly;
        Vector3 NextWallForwardOnly;
        GameObject dummyGO = null;

        while (!bSafe)
        {
            bSafe = true;

            for (int i = 0; i < m_AttachedObjects.Count - 1; i++)
			{
                GameObject m = (GameObject)m_AttachedObjects[i];
                GameObject m2 = (GameObject)m_AttachedObjects[(int)i + 1];

                m_vTemp = m.transform.position - transform.position;
                WallForwardOnly = transform.forward * Vector3.Dot(m_vTemp.normalized, transform.forward) * m_vTemp.magnitude;

                m_vTemp = m2.transform.position - transform.position;
                NextWallForwardOnly = transform.forward * Vector3.Dot(m_vTemp.normalized, transform.forward) * m_vTemp.magnitude;

                if (WallForwardOnly.magnitude > NextWallForwardOnly.magnitude)
                {
                    dummyGO = (GameObject)m_AttachedObjects[(int)i];
                    m_AttachedObjects[(int)i] = m_AttachedObjects[(int)i + 1];
                    m_AttachedObjects[(int)i + 1] = dummyGO;
                    bSafe = false;
                }
			}
        }

    }


    /// <summary>
    /// Moves only the start point. Attached objects stay where they are, so their distances along
    /// the wall change.
    /// </summary>
    public void OffsetStart(Vector3 vOff) {
        m_vStart += vOff;
        Rebuild();
    }

    public void OffsetEnd(Vector3 vOff) {
        m_vEnd += vOff;
        Rebuild();
    }

    /// <summary>
    /// Objects are moved before the rebuild so they keep their place relative to the wall.
    /// </summary>
    public void Offset(Vector3 vOff) {
        m_vStart += vOff;
        m_vEnd += vOff;

        OffsetAttachedObjects(vOff);

        Rebuild();
    }

    public void OffsetHeight(float fOff) {
        m_fHeight += fOff;
        Rebuild();
    }

    public void OffsetStartChamfer(float fOff) {
        m_fStartChamfer += fOff;
        Rebuild();
    }

    public void OffsetEndChamfer(float fOff) {
        m_fEndChamfer += fOff;
        Rebuild();
    }

    public void OffsetAttachedObjects(Vector3 vOff) {
        for (int i = 0; i < m_AttachedObjects.Count; i++) {
            GameObject m = (GameObject)m_AttachedObjects[i];
            m.transform.position += vOff;
        }
    }

    /// <summary>
    /// Objects not attached to this wall are ignored without a rebuild.
    /// </summary>
    public void OnObjectDeleted(GameObject go) {

        if (m_AttachedObjects.Contains(go))
        {
            
            m_AttachedObjects.Remove(go);
            Rebuild();
        }

        return;
    }

    /// <summary>
    /// Tests this wall's collider, then each piece in list order, and returns on the first hit
    /// rather than the nearest. Collider.Raycast tests only that one collider.
    /// </summary>
    public bool Raycast(Ray ray, out RaycastHit hit, float fRange) {
        if (GetComponent<Collider>().Raycast(ray, out hit, fRange))
        {
            return true;
        }

        for (int i = 0; i < m_Subsegments.Count; i++)
        {
            GameObject n = (GameObject)m_Subsegments[i];

            if (n.GetComponent<Collider>().Raycast(ray, out hit, fRange))
            {
                return true;
            }

        }

        return false;
    }


    /// <summary>
    /// The unhalved colour is stored for saving. Self-Illumin materials receive half, matching the
    /// doubling in Awake. For c = 0.8 grey, 0.4 is written. The colour then recurses into every
    /// piece.
    /// </summary>
    public void SetSideColor(Side s, Color c) {
        m_Colors[(int) s] = c;
        if(m_Materials[(int)s].shader.name.Contains("Self-Illumin"))
        {
            m_Materials[(int)s].SetColor("_Color", c * 0.5f);
        } else
        {
            m_Materials[(int)s].SetColor("_Color", c);
        }
        
        for (int i=0; i<m_Subsegments.Count; i++) {
            GameObject ws = (GameObject)m_Subsegments[i];
            ws.GetComponent<Wall>().SetSideColor(s, c);
        }
    }

    /// <summary>
    /// The default shader becomes the tile shader, so SetTransparent(false) restores the tile look.
    /// Only LEFT and RIGHT get a new material; other sides just pass the call to the pieces and
    /// refresh tiling.
    /// </summary>
    public void SetSideTileMaterial(Side s, Material tileMaterial, Texture2D tileTex, Vector2 tileSize) {

        m_sDefaultShader = tileMaterial.shader.name;

        if (s == Side.LEFT)
        {
            m_Left.GetComponent<Renderer>().material = new Material(tileMaterial);
            m_Left.GetComponent<Renderer>().material.SetTexture("_MainTex", tileTex);

            m_Materials[(int)s] = m_Left.GetComponent<Renderer>().material;

            m_vTileSizes[(int)s] = tileSize;
        }
        else if (s == Side.RIGHT)
        {
            m_Right.GetComponent<Renderer>().material = new Material(tileMaterial);
            m_Right.GetComponent<Renderer>().material.SetTexture("_MainTex", tileTex);

            m_Materials[(int)s] = m_Right.GetComponent<Renderer>().material;

            m_vTileSizes[(int)s] = tileSize;
        }

        for (int i = 0; i < m_Subsegments.Count; i++)
        {
            GameObject ws = (GameObject)m_Subsegments[i];
            ws.GetComponent<Wall>().SetSideTileMaterial(s, tileMaterial, tileTex, tileSize);
        }

        RefreshTiling();
    }

    /// <summary>
    /// Defers the change: the download starts if needed and Update applies the tile once the
    /// thumbnail is ready. Any earlier pending entry for that side is replaced.
    /// </summary>
    public void SetSideTileMaterial(Side s, DatabaseEntry dbe)
    {
        if (!dbe.IsThumbnailDownloaded())
            dbe.StartDownloadingThumbnail(true);

        m_TileDBEs[(int)s] = dbe;
    }

    /// <summary>
    /// Indexes the source by this wall's array length, so both arrays must be the same size.
    /// </summary>
    void CopyTileSized(Wall source) {
        for (int i = 0; i < m_vTileSizes.Length; i++)
        {
            m_vTileSizes[i] = source.GetTileSize(i);
        }
    }

    public Vector2 GetTileSize(int idx) {
        return m_vTileSizes[idx];
    }

    /// <summary>
    /// Shows or hides this box and every piece together.
    /// </summary>
    public void SetVisible(bool v) {
        gameObject.SetActive(v);

        for (int i = 0; i < m_Subsegments.Count; i++)
        {
            ((GameObject)m_Subsegments[i]).SetActive(v);
        }
    }


    /// <summary>
    /// True switches all three materials to Transparent/Diffuse at alpha 0.5. False restores
    /// m_sDefaultShader at alpha 1. Pieces follow.
    /// </summary>
    public void SetTransparent(bool t) {
        m_bTransparent = t;

        string shaderName = m_sDefaultShader;

        if (t) {
            for (int i = 0; i < (int)Side._MAX; i++)
            {
                m_Materials[i].shader = Shader.Find("Transparent/Diffuse");
                Color c = m_Materials[i].color; c.a = 0.5f; m_Materials[i].color = c;
            }
        } else {
            for (int i = 0; i < (int)Side._MAX; i++)
            {
                m_Materials[i].shader = Shader.Find(shaderName);
                Color c = m_Materials[i].color; c.a = 1; m_Materials[i].color = c;
            }
        }

        for (int i = 0; i < m_Subsegments.Count; i++)
        {
            GameObject ws = (GameObject)m_Subsegments[i];
            ws.GetComponent<Wall>().SetTransparent(t);
        }
    }

    /// <summary>
    /// Only the renderer is toggled, so the child's collider still takes hits. A missing child is
    /// ignored.
    /// </summary>
    public void SetElementVisible(string sElementName, bool s) {
        Transform target = transform.Find(sElementName);

        if (target != null) {
            target.gameObject.GetComponent<Renderer>().enabled = s;		
        }
    }

    public void SetStartRightOffset(float fOff) {
        m_fStartRightOffset = fOff;
        RefreshOfssets();

    }

    public void SetStartLeftOffset(float fOff) {
        m_fStartLeftOffset = fOff;
        RefreshOfssets();

    }

    public void SetEndRightOffset(float fOff) {
        m_fEndRightOffset = fOff;
        RefreshOfssets();

    }

    public void SetEndLeftOffset(float fOff) {
        m_fEndLeftOffset = fOff;
        RefreshOfssets();

    }

    /// <summary>
    /// The chained assignment sets all four offsets to zero before refreshing.
    /// </summary>
    public void ZeroOffsets() {

        m_fEndLeftOffset = 0.0f;

        m_fStartRightOffset = m_fStartLeftOffset = m_fEndRightOffset = m_fEndLeftOffset;
        RefreshOfssets();
    }

    /// <summary>
    /// Divides world offsets by this box's length along z to get the children's local units. Length
    /// 4 with a start offset of 0.1 and an end offset of 0.2 gives a position of -0.025 and a scale
    /// of 1.075. A zero length leaves the children untouched.
    /// </summary>
    void RefreshOfssets() {

        if (m_Subsegments.Count == 0)
        {
            // Avoid NaN
            if (GetLength() != 0)
            {
                m_Right.localPosition = new Vector3(0, 0, -m_fStartRightOffset / GetLength());
                m_Left.localPosition = new Vector3(0, 0, -m_fStartLeftOffset / GetLength());

                m_Right.localScale = new Vector3(1, 1 + (m_fStartRightOffset + m_fEndRightOffset) / GetLength(), 1);
                m_Left.localScale = new Vector3(1, 1 + (m_fStartLeftOffset + m_fEndLeftOffset) / GetLength(), 1);
            }
        }
        else {
            // Avoid NaN
            if (transform.localScale.z != 0)
            {
                // With pieces present, this box is only the part before the first object, so only
                // start offsets apply here.
                m_Right.localPosition = new Vector3(0, 0, -m_fStartRightOffset / transform.localScale.z);
                m_Left.localPosition = new Vector3(0, 0, -m_fStartLeftOffset / transform.localScale.z);

                m_Right.localScale = new Vector3(1, 1 + (m_fStartRightOffset) / transform.localScale.z, 1);
                m_Left.localScale = new Vector3(1, 1 + (m_fStartLeftOffset) / transform.localScale.z, 1);
            }


            // End offsets are passed to the last piece created. That piece is at the far end only
            // when a remainder was added after the last object.
            GameObject lastSubseg = (GameObject)m_Subsegments[m_Subsegments.Count - 1];
            Wall w = lastSubseg.GetComponent<Wall>();
            if (w != null) {
                w.SetEndLeftOffset(m_fEndLeftOffset);
                w.SetEndRightOffset(m_fEndRightOffset);
            }
        }

	}

    public void SetWidth(float w) {
        m_fWidth = w;
    }

    public void SetHeight(float h) {
        m_fHeight = h;
    }

    public void SetStart(Vector3 vStart) {
        m_vStart = vStart;
    }

    public void SetEnd(Vector3 vEnd) {
        m_vEnd = vEnd;
    }

    public void SetAngle(float a) {
        m_fAngle = a;
    }

    public void SetStartChamfer(float c) {
        m_fStartChamfer = c;
    }

    public void SetEndChamfer(float c) {
        m_fEndChamfer = c;
    }

    public void SetParentWall(Wall wall) {
        m_ParentWall = wall;
    }

    public float GetHeight() {
        return m_fHeight;
    }

    public float GetWidth() {
        return m_fWidth;
    }

    public float GetLength() {
        return m_fLength;
    }

    /// <summary>
    /// The length of this box alone after Rebuild, shorter than GetLength when objects split the
    /// wall.
    /// </summary>
    public float GetLocalLength() {
        return m_fLocalLength;
    }

    public float GetAngle() {
        return m_fAngle;
    }

    public Vector3 GetStart() {
        return m_vStart;
    }

    public Vector3 GetEnd() {
        return m_vEnd;
    }

    /// <summary>
    /// Uses m_vDir from the last Rebuild, so it is stale after a setter until the next rebuild.
    /// </summary>
    public Vector3 GetCenter() {
        return m_vStart + 0.5f * m_vDir;
    }

    public Vector3 GetDirection() {
        return m_vDir;
    }

    public float GetStartChamfer() {
        return m_fStartChamfer;
    }

    public float GetEndChamfer() {
        return m_fEndChamfer;
    }

    public Wall GetParentWall() {
        return m_ParentWall;
    }

    public Color GetSideColor(Wall.Side s) {
        return m_Colors[(int)s];
    }

    public bool IsTransparent() {
        return m_bTransparent;
    }

    public int GetSubsegmentNum() {
        return m_Subsegments.Count;
    }

    public Wall GetSubsegment(int idx) {
        GameObject m = (GameObject)m_Subsegments[idx];

        return m.GetComponent<Wall>();
    }

    /// <summary>
    /// Appends to the caller's list without clearing it; pieces' sides are not included.
    /// </summary>
    public void GetAllWallSides(ref ArrayList list) {
        list.Add(transform.Find("Left").gameObject);
        list.Add(transform.Find("Right").gameObject);
    }

    public void GetAllWallFronts(ref ArrayList list) {
        list.Add(transform.Find("Front").gameObject);
        list.Add(transform.Find("Back").gameObject);
        list.Add(transform.Find("Top").gameObject);
        list.Add(transform.Find("Bottom").gameObject);
    }

    /// <summary>
    /// Single-string form of the same keyword-and-value fields SaveToFile writes. Colour channels
    /// are scaled from 0–1 to 0–255, so 0.5 is written as 127.5.
    /// </summary>
    public String GetString() {
        string data = string.Empty;

        data += "\")WallNew\" ";
        data += "Name \"" + name + "\" ";
        data += "WStart " + m_vStart.x + " " + m_vStart.y + " " + m_vStart.z + " ";
        data += "WEnd " + m_vEnd.x + " " + m_vEnd.y + " " + m_vEnd.z + " ";
        data += "Dims " + m_fWidth + " " + m_fHeight + " ";
        data += "Angle " + m_fAngle + " ";
        data += "StChamf " + m_fStartChamfer + " ";
        data += "EnChamf " + m_fEndChamfer + " ";

        for (int i = 0; i < m_AttachedObjects.Count; i++)
        {
            GameObject wo = (GameObject)m_AttachedObjects[i];
            data += "AtObj \"" + wo.name + "\" ";
        }

        Color c = m_Colors[(int)Side.LEFT];
        data += "SideL_Color " + c.r * 255.0f + " " + c.g * 255.0f + " " + c.b * 255.0f + " ";

        c = m_Colors[(int)Side.RIGHT];
        data += "SideR_Color " + c.r * 255.0f + " " + c.g * 255.0f + " " + c.b * 255.0f + " ";

        // A tile is saved only when the material name contains Tile and a texture is set. The
        // texture name is what LoadFromFile looks up as a database entry ID.
        if (m_Materials[(int)Side.LEFT].name.Contains("Tile"))
        {
            Texture tex = m_Materials[(int)Side.LEFT].GetTexture("_MainTex");
            if (tex != null)
                data += "TileMatL \"" + tex.name + "\" ";
        }

        if (m_Materials[(int)Side.RIGHT].name.Contains("Tile"))
        {
            Texture tex = m_Materials[(int)Side.RIGHT].GetTexture("_MainTex");
            if (tex != null)
                data += "TileMatR \"" + tex.name + "\" ";
        }

        data += "\"(WallNew\" ";

        return data;
    }

    /// <summary>
    /// Writes one keyword with its values per line, in the same order and form as GetString.
    /// </summary>
    public void SaveToFile(ref TextWriter tw) {
        tw.WriteLine("\")WallNew\"");
        tw.WriteLine("Name \"" + name + "\" ");
        tw.WriteLine("WStart " + m_vStart.x + " " + m_vStart.y + " " + m_vStart.z);
        tw.WriteLine("WEnd " + m_vEnd.x + " " + m_vEnd.y + " " + m_vEnd.z);
        tw.WriteLine("Dims " + m_fWidth + " " + m_fHeight);
        tw.WriteLine("Angle " + m_fAngle);
        tw.WriteLine("StChamf " + m_fStartChamfer);
        tw.WriteLine("EnChamf " + m_fEndChamfer);

        for (int i = 0; i < m_AttachedObjects.Count; i++)
        {
            GameObject wo = (GameObject)m_AttachedObjects[i];
            tw.WriteLine("AtObj \"" + wo.name + "\"");
        }

        Color c = m_Colors[(int)Side.LEFT];
        tw.WriteLine("SideL_Color " + c.r * 255.0f + " " + c.g * 255.0f + " " + c.b * 255.0f);

        c = m_Colors[(int)Side.RIGHT];
        tw.WriteLine("SideR_Color " + c.r * 255.0f + " " + c.g * 255.0f + " " + c.b * 255.0f);

        if (m_Materials[(int)Side.LEFT].name.Contains("Tile"))
        {
            Texture tex = m_Materials[(int)Side.LEFT].GetTexture("_MainTex");
            if (tex != null)
                tw.WriteLine("TileMatL \"" + tex.name + "\"");
        }

        if (m_Materials[(int)Side.RIGHT].name.Contains("Tile"))
        {
            Texture tex = m_Materials[(int)Side.RIGHT].GetTexture("_MainTex");
            if (tex != null)
                tw.WriteLine("TileMatR \"" + tex.name + "\"");
        }

        tw.WriteLine("\"(WallNew\"");
    }

    /// <summary>
    /// Advances one token at a time and dispatches on keywords until the "(WallNew" token; unknown
    /// tokens are skipped. Colours go through SetSideColor, tiles are deferred to Update, and
    /// Rebuild applies the loaded geometry at the end.
    /// </summary>
    public void LoadFromFile(ref TextParser tp) {
		while (!tp.IsToken("(WallNew")) {
			tp.Next();

			if (tp.IsToken("(WallNew")) {
				break;
			} else if (tp.IsToken("Name")) {
				tp.Next();
                name = tp.GetToken();
			} else if (tp.IsToken("WStart")) {
				tp.Next();
                m_vStart = tp.GetVector3();
			} else if (tp.IsToken("WEnd")) {
				tp.Next();
                m_vEnd = tp.GetVector3();
			} else if (tp.IsToken("Dims")) {
				tp.Next();
                m_fWidth = tp.GetFloat();
				tp.Next();
                m_fHeight = tp.GetFloat();
			} else if (tp.IsToken("Angle")) {
				tp.Next();
				m_fAngle = tp.GetFloat();
			} else if (tp.IsToken("StChamf")) {
				tp.Next();
				m_fStartChamfer = tp.GetFloat();
			} else if (tp.IsToken("EnChamf")) {
				tp.Next();
				m_fEndChamfer = tp.GetFloat();
			} else if (tp.IsToken("AtObj")) {
				tp.Next();

                GameObject o = null;

                if (o != null)
                {
                    AddObject(o, false);
                }
            } else if (tp.IsToken("SideL_Color")) {
                tp.Next();
                Color c = tp.GetColorRGB();

				SetSideColor(Side.LEFT, c);
            } else if (tp.IsToken("SideR_Color")) {
                tp.Next();
                Color c = tp.GetColorRGB();

				SetSideColor(Side.RIGHT, c);
            } else if (tp.IsToken("TileMatL"))
            {
                tp.Next();


                // A missing entry ID leaves the side's current material unchanged.
                DatabaseEntry dbe = DatabaseManager.GetInstance().GetEntryByID(tp.GetToken());
                if (dbe != null)
                   SetSideTileMaterial(Side.LEFT, dbe);
            }
            else if (tp.IsToken("TileMatR"))
            {
                tp.Next();

                DatabaseEntry dbe = DatabaseManager.GetInstance().GetEntryByID(tp.GetToken());
                if (dbe != null)
                    SetSideTileMaterial(Side.RIGHT, dbe);
            }
        }

        Rebuild();
    }

    public void DebugLog() {
        for (int i = 0; i < m_AttachedObjects.Count; i++)
        {
            GameObject wo = (GameObject)m_AttachedObjects[i];
            Debug.Log(wo.name);
        }
    }

    public void SetSelectable(bool s) {
        m_bSelectable = s;
    }

    public bool IsSelectable() {
        return m_bSelectable;
    }

    // Start corner of the wall
    Vector3 m_vStart = Vector3.zero;

    // End corner of the wall
    Vector3 m_vEnd = Vector3.zero;

    // Wall width
    float m_fWidth = 0.15f;

    // Wall height
    float m_fHeight = 2.7f;

    // Left and Right and top wall materials
    public Material[] m_Materials;
    /// <summary>
    /// Side colours as given to SetSideColor, indexed by Side; these are what get saved.
    /// </summary>
    Color[] m_Colors;

    // Angle from start to end point
    public float m_fAngle;

    // Vector that points from tip to end
    Vector3 m_vDir = Vector3.forward;

    // A list of objects that this wall has
    ArrayList m_AttachedObjects = new ArrayList();
    /// <summary>
    /// Child piece GameObjects owned by this wall. They are destroyed and recreated on every
    /// Rebuild.
    /// </summary>
    ArrayList m_Subsegments = new ArrayList();

    // Tiling

    public Vector2[] m_vTileSizes;
    DatabaseEntry[] m_TileDBEs;

    // Right and left sides of the wall
    // Used to add tile size properly
    Transform m_Left;
    Transform m_Right;

    /// <summary>
    /// _MAX is the side count and sizes the per-side arrays. INNER indexes the material shared by
    /// Front, Back and Bottom.
    /// </summary>
    public enum Side {
        LEFT,
        RIGHT,
        INNER,

        _MAX
    }

    // Calculation vector decl
    Vector3 m_vTemp = Vector3.zero;


    // True if selectable
    bool m_bSelectable = true;

    /// <summary>
    /// World distance from start to end, updated only by Rebuild.
    /// </summary>
    public float m_fLength;
    float m_fLocalLength;
    // SAVEABLE
    public float m_fStartChamfer;
    // SAVEABLE
    public float m_fEndChamfer;
    /// <summary>
    /// How far the Left and Right faces are extended past the start and end, in world units;
    /// applied by RefreshOfssets.
    /// </summary>
    float m_fStartRightOffset;
    float m_fStartLeftOffset;
    float m_fEndRightOffset;
    float m_fEndLeftOffset;

    /// <summary>
    /// Set on each piece to the wall that created it, and null unless SetParentWall is called.
    /// </summary>
    Wall m_ParentWall;

    bool m_bTransparent;

    /// <summary>
    /// The shader restored when transparency is turned off. It is copied to pieces and replaced
    /// when a tile material is set.
    /// </summary>
    string m_sDefaultShader = "Custom/Self-Illumin";
}
