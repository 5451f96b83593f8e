/*
 * Runs an in-scene area editor for a Unity scene, with three modes: a movable, rotatable
 * rectangle; a four-corner custom quad drawn as a mesh; and a closed outline polygon whose edges
 * can carry generated fence segments and gates. Update measures the camera distance, rebuilds the
 * visuals for the active mode and then applies mouse input. LateUpdate projects the mouse onto the
 * gizmo's horizontal plane into m_vPlanePoint and, while the left button is up, picks the corner,
 * point or gate under the cursor. The next Update drags whatever LateUpdate picked. Outline
 * points, line meshes and length labels sit in three parallel lists, and RebuildFence turns each
 * outline edge into one Fence instance with the gates assigned to it. A static instance exposes
 * the component, and a small token string saves and restores gate placement.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaGizmo : MonoBehaviour
{
	/// <summary>
	/// Modes of the areaGizmo
	/// RECTANGLE - Rectangle mode
	/// CUSTOM - Four point mode
	/// OUTLINE - Outline mode
	///
	/// </summary>
	public enum Mode
	{
		RECTANGLE, CUSTOM, OUTLINE
	}
	/// <summary>
	/// Different modes for outline dynamic modification.
	/// ROTATE
	/// MOVE_ALL
	/// ADD
	/// REMOVE
	/// draw resulting shape
	/// 
	/// </summary>
	public enum OutlineMode
	{
		/// <summary>
		/// UpdateInput handles the outline modes. DEFAULT drags one point, MOVE_ALL shifts every
		/// point, and ROTATE spins the outline. ADD and REMOVE act on click. MEASURE draws a
		/// temporary distance line. The gate modes add, remove or slide gates along a fence
		/// segment.
		/// </summary>
		DEFAULT, ADD, REMOVE, MOVE_ALL, ROTATE, MEASURE, ADD_GATE, ADD_CAR_GATE, REMOVE_GATE, MOVE_GATE
	}

	/// <summary>
	/// Read only while m_iMode is OUTLINE. Change it through SetOutlineMode so that leaving MEASURE
	/// hides the measuring visuals.
	/// </summary>
	public OutlineMode m_iOutlineMode = OutlineMode.DEFAULT;

	public Material m_HorizontalLineMat;
	public Material m_VerticalLineMat;

	public Material m_CustomMaterial;
	public Material m_TranslationMat;
	public Material m_RotationMat;
	public Material m_AddPointMat;
	public Material m_DeletePointMat;
	public Material m_PlaceMat;

	/// <summary>
	/// Tells the areaGizmo in what mode it is.
	/// </summary>
	public Mode m_iMode = Mode.CUSTOM;

	// width of gizmo (x)
	private float m_fWidth = 1.0f;
	// height of gizmo (z)
	private float m_fHeight = 1.0f;

	/// <summary>
	/// Width of the outline linetexture.
	/// </summary>
	public float m_fLineWidth = 0.02f;

	/// <summary>
	/// Scale of the tile texture/tiling.
	/// scales with camDistance.
	/// </summary>
	public float m_fLineTiling = 1.0f;

	/// <summary>
	/// The multiplayer constant for the rotation speed with the mouse.
	/// </summary>
	public float m_fRotating = 10.0f;

	/// <summary>
	/// If the camDistance to the corners get too small, the collider are harder to hit,
	/// so we scale it, if it gets smaller.
	/// </summary>
	public float m_fCursorSize = 0.1f;

	/// <summary>
	/// The point size for more point editing playability
	/// </summary>
	public float m_fPointSize = 0.1f;

	/// <summary>
	/// Length labels are scaled by camera distance times this factor, so they keep roughly the same
	/// size on screen.
	/// </summary>
	public float m_fDimensionsSize = 0.1f;

	/// <summary>
	/// Base texture color of the outline
	/// </summary>
	public Color m_OutlineColor = Color.white;

	/// <summary>
	/// All needed refs, that are set trought the prefab
	/// </summary>
	public Camera m_Camera;
	/// <summary>
	/// Refresh activates this object only in OUTLINE mode, and SetMinAreaGizmo places and sizes it.
	/// </summary>
	public GameObject m_MinAreaSize;

	// all gameObjects for the different modes
	private GameObject[] m_Outlines;

	/// <summary>
	/// Filled plane shown only in RECTANGLE mode. RebuildRectangle scales its local x and y to
	/// width and height.
	/// </summary>
	private GameObject m_Plane;
	/// <summary>
	/// Marker that LateUpdate places on the mouse's plane point. Its material and visibility tell
	/// what a click would do.
	/// </summary>
	private GameObject m_CursorPlane;
	/// <summary>
	/// The four edge labels shared by the rectangle and custom modes. Outline mode keeps its own
	/// list of labels.
	/// </summary>
	private TextMesh[] m_Dimensions;

	// need for translation and rotation handling
	private Vector3 m_vTemp = Vector3.zero;
	/// <summary>
	/// m_vTemp and m_vTemp2 are scratch vectors that nearly every method overwrites, so they never
	/// carry a value from one call to the next.
	/// </summary>
	private Vector3 m_vTemp2 = Vector3.zero;
	/// <summary>
	/// Point where the mouse ray meets the horizontal plane at the gizmo's height. It is recomputed
	/// in each LateUpdate and read by every picking and dragging method.
	/// </summary>
	private Vector3 m_vPlanePoint = Vector3.zero;
	/// <summary>
	/// RECTANGLE only: true when the press started inside the rectangle, in which case the drag
	/// moves it. False means horizontal mouse motion rotates it.
	/// </summary>
	private bool m_bTranslation;
	/// <summary>
	/// Distance from the camera to the gizmo origin. Line widths, labels and the cursor are
	/// multiplied by it.
	/// </summary>
	private float m_fCamDistance = 1.0f;
	/// <summary>
	/// Offset from the gizmo origin to the point grabbed at press time, so a rectangle drag keeps
	/// that point under the cursor.
	/// </summary>
	private Vector3 m_vHoldOffset = Vector3.zero;
	/// <summary>
	/// Mouse-X rotation collected in RECTANGLE mode until it passes the step threshold in
	/// UpdateInput.
	/// </summary>
	private float cumulativeAngle;
	/// <summary>
	/// lastOffset and actualOffset are the previous and current cursor offsets from the gizmo
	/// origin. ROTATE mode turns the outline by the angle between them.
	/// </summary>
	private Vector3 lastOffset = Vector3.zero;
	private Vector3 actualOffset = Vector3.zero;
	private Ray m_Ray;
	/// <summary>
	/// m_bHoldingLMB is set on the first frame of a left-button press and cleared on release.
	/// m_bBlocked makes UpdateInput ignore the mouse entirely.
	/// </summary>
	private bool m_bHoldingLMB, m_bBlocked;

	/// <summary>
	/// Size that Reset restores. SetDimensions and the rectangle branch of Awake write it.
	/// </summary>
	private float deffaultWidth, deffaultHeight;

	/// <summary>
	/// Scratch renderer reference, reassigned before each use.
	/// </summary>
	private Renderer rTemp;
	private float angle;

	#region custom
	// mesh for drawing custom area
	private Mesh m_CustomMesh;
	/// <summary>
	/// Fixed four-element buffers for the custom quad, one entry per corner point.
	/// </summary>
	private Vector3[] m_vCustomVerts;
	private Vector3[] m_vCustomNormals;
	private Vector2[] m_vCustomUVs;
	private int[] m_CustomTriangles;

	//points for custom editing
	private GameObject[] m_CornerPoints;
	/// <summary>
	/// Index of the hovered point: into m_CornerPoints in CUSTOM mode, into m_Points in OUTLINE
	/// mode, and -1 for none. It is only re-picked while the button is up, so a drag keeps its
	/// point.
	/// </summary>
	private int m_iCornerPoint = -1;
	#endregion

	#region Outline
	/// <summary>
	/// Templates cloned for each outline point. They are hidden child objects found in Awake, and
	/// the line template also serves as rectangle edge 0.
	/// </summary>
	private GameObject m_PointMeshPrefab;
	private GameObject m_OutlineMeshPrefab;
	private GameObject m_DimensionPrefab;
	/// <summary>
	/// These three lists stay parallel. Entry i is point i, the line from point i to point i+1
	/// (wrapping to 0 after the last) and that line's length label.
	/// </summary>
	private List<GameObject> m_Points = new List<GameObject>();
	private List<GameObject> m_OutlineMeshes = new List<GameObject>();
	private List<TextMesh> m_OutlineDimensions = new List<TextMesh>();

	#region Measure
	// outline mode measurement starts with this editing
	private GameObject[] measurePoints;
	/// <summary>
	/// Two endpoint markers, one line and one label, created as children and toggled through their
	/// renderers.
	/// </summary>
	private Renderer[] rnd_measurePoints;

	private GameObject measureOutline;
	private Renderer rnd_measureOutline;

	private GameObject measureDimension;
	private Renderer rnd_measureDimension;

	private enum MeasureMode
	{
		Start, Active, Finished
	}

	/// <summary>
	/// Moves from Start to Active on mouse down, from Active to Finished on mouse up, and back to
	/// Start through HideMeasure.
	/// </summary>
	private MeasureMode measureMode = MeasureMode.Start;

	/// <summary>
	/// Endpoints captured while measuring. Finished mode keeps redrawing from them.
	/// </summary>
	private Vector3 point1 = Vector3.zero, point2 = Vector3.zero;

	private GameObject outline;
	private TextMesh dimension;
	#endregion
	#endregion

	#region polygon fence
	#region fence prefab
	public GameObject fence;

	/// <summary>
	/// Fence component used as the template for each outline segment. While it is null,
	/// RebuildFence only clears.
	/// </summary>
	private Fence m_FencePrefab;

	/// <summary>
	/// Parent of all generated fence segments and gates. SetFenceParentActive shows or hides them
	/// together.
	/// </summary>
	private GameObject fenceParent;
	#endregion
	#region gates
	/// <summary>
	/// One generated fence object per outline edge, destroyed and recreated on every RebuildFence.
	/// </summary>
	private List<GameObject> m_Fences = new List<GameObject>();

	/// <summary>
	/// Gates outlive fence rebuilds. Each one stores its segment index and its distance along that
	/// segment.
	/// </summary>
	private List<FenceGate> m_FenceGates = new List<FenceGate>();

	/// <summary>
	/// Gate under the cursor in MOVE_GATE mode. LateUpdate clears it each frame the button is up
	/// and re-picks it.
	/// </summary>
	public FenceGate m_HighGate;

	/// <summary>
	/// Set whenever outline points, gates or the loaded fence change, cleared by Reset, and exposed
	/// through FenceChanged.
	/// </summary>
	private bool fenceChanged;
	#endregion
	#endregion

	/// <summary>
	/// Used both as the capsule radius in the outline overlap test and as the inset of the min-area
	/// collider.
	/// </summary>
	[HideInInspector]
	public float m_fBorderWidth = 1.0f;

	/// <summary>
	/// The most recent AreaGizmo to wake. OnDestroy clears it only if it still points at itself.
	/// </summary>
	private static AreaGizmo instance = null;

	public static AreaGizmo Get {
		get {
			return instance;
		}
	}

	/// <summary>
	/// Collects the named child objects, gives each edge line its own material copy, lays out the
	/// default corners and measure objects, and applies the starting 20 by 15 size.
	/// </summary>
	void Awake()
	{
		instance = this;
		m_Plane = transform.Find("Plane").gameObject;
		m_CursorPlane = transform.Find("CursorPlane").gameObject;

		m_Dimensions = new TextMesh[4];

		m_Outlines = new GameObject[4];
		for (int i = 0; i < 4; ++i)
		{
			m_Outlines[i] = transform.Find("Outline_" + i).gameObject;
			rTemp = m_Outlines[i].GetComponent<Renderer>();
			// Each line gets its own material copy, so setting tiling and colour on one line
			// leaves the shared material alone.
			rTemp.material = new Material(rTemp.material);
			m_Dimensions[i] = transform.Find("Dimension_" + i).GetComponent<TextMesh>();
		}
		// the first line gets the prefab for the Outline mode
		m_OutlineMeshPrefab = m_Outlines[0];
		m_PointMeshPrefab = transform.Find("CornerPoint_0").gameObject;
		m_DimensionPrefab = transform.Find("Dimension_0").gameObject;

		// Corner order is (-x,-z), (-x,+z), (+x,+z), (+x,-z). It runs clockwise seen from above
		// and is relied on by the triangle list and the edge loop in RebuildCustom.
		m_CornerPoints = new GameObject[4];
		for (int i = 0; i < 4; ++i) m_CornerPoints[i] = transform.Find("CornerPoint_" + i).gameObject;
		//setup corner points
		m_CornerPoints[0].transform.position = new Vector3(-0.5f * m_fWidth, 0.0f, -0.5f * m_fHeight) + transform.position;
		m_CornerPoints[1].transform.position = new Vector3(-0.5f * m_fWidth, 0.0f, 0.5f * m_fHeight) + transform.position;
		m_CornerPoints[2].transform.position = new Vector3(0.5f * m_fWidth, 0.0f, 0.5f * m_fHeight) + transform.position;
		m_CornerPoints[3].transform.position = new Vector3(0.5f * m_fWidth, 0.0f, -0.5f * m_fHeight) + transform.position;

		m_vCustomVerts = new Vector3[4];
		m_vCustomNormals = new Vector3[4];
		m_vCustomUVs = new Vector2[4];
		// fill vertices for drawing custom area
		for (int i = 0; i < 4; ++i)
		{
			m_vCustomVerts[i] = m_CornerPoints[i].transform.position;
			m_vCustomNormals[i] = Vector3.up;
			m_vCustomUVs[i] = new Vector2(0, 0);
		}
		// Triangles 0-1-2 and 0-2-3 follow the clockwise corner order, so seen from above the
		// quad's front face points up, matching the up normals.
		m_CustomTriangles = new int[6];
		// fill triangles for drawing custom area
		m_CustomTriangles[0] = 0;
		m_CustomTriangles[1] = 1;
		m_CustomTriangles[2] = 2;
		m_CustomTriangles[3] = 0;
		m_CustomTriangles[4] = 2;
		m_CustomTriangles[5] = 3;

		// Measure markers start hidden. StartMeasure and RebuildMeasureOutline show them.
		measurePoints = new GameObject[2];
		measurePoints[0] = transform.Find("MeasurePoint_0").gameObject;
		measurePoints[1] = transform.Find("MeasurePoint_1").gameObject;
		rnd_measurePoints = new Renderer[2];
		rnd_measurePoints[0] = measurePoints[0].GetComponent<Renderer>();
		rnd_measurePoints[1] = measurePoints[1].GetComponent<Renderer>();
		rnd_measurePoints[0].enabled = false;
		rnd_measurePoints[1].enabled = false;

		measureOutline = transform.Find("MesureOutline").gameObject;
		rnd_measureOutline = measureOutline.GetComponent<Renderer>();
		rnd_measureOutline.enabled = false;

		measureDimension = transform.Find("MeasuerDimension").gameObject;
		rnd_measureDimension = measureDimension.GetComponent<Renderer>();
		rnd_measureDimension.enabled = false;

		// RECTANGLE keeps the default size without building outline points. Every other mode goes
		// through SetDimensions, which also creates the four outline points.
		if (m_iMode == Mode.RECTANGLE)
		{
			SetGizmoSize( 20f, 15f);
			deffaultWidth = 20f;
			deffaultHeight = 15f;
		}
		else
			SetDimensions( 20f, 15f );

		// The assigned fence is used as a template only. It stays inactive, and so does the parent
		// for generated segments.
		if (fence != null) {
			m_FencePrefab = fence.GetComponent<Fence>();
			fence.SetActive(false);

			fenceParent = new GameObject ("CustomFenceParent");
			fenceParent.SetActive(false);
		}

	}

	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}

	/// <summary>
	/// The camera distance is computed before rebuilding so this frame's line widths and labels use
	/// it. Input comes last, using the plane point left by the previous LateUpdate.
	/// </summary>
	void Update()
	{
		
		m_vTemp = transform.position - m_Camera.transform.position;
		m_fCamDistance = m_vTemp.magnitude;

		if (m_iMode == Mode.RECTANGLE)
		{
			RebuildRectangle();
		}
		else if (m_iMode == Mode.OUTLINE)
		{
			RebuildOutline();
			if (m_iOutlineMode == OutlineMode.MEASURE)
				RebuildMeasureOutline();
		}
		else
		{
			RebuildCustom();
		}
		UpdateInput();

	}

	/// <summary>
	/// Ray-plane intersection. m_vTemp is the point straight below or above the ray origin at the
	/// gizmo's height, so fDist is the vertical gap and fDot is the cosine between the ray and the
	/// vertical. Example: a gap of 10 with a ray 60 degrees off vertical gives cosine 0.5 and a ray
	/// length of 20.
	/// </summary>
	private void LateUpdate(){
		// intersect the mouse ray with the gizmo plane
		m_Ray = m_Camera.ScreenPointToRay(Input.mousePosition);
		m_vTemp.x = m_Ray.origin.x;
		m_vTemp.y = transform.position.y;
		m_vTemp.z = m_Ray.origin.z;
		m_vTemp2 = m_vTemp - m_Ray.origin;
		float fDist = m_vTemp2.magnitude;
		float fDot = Vector3.Dot(m_vTemp2.normalized, m_Ray.direction);
		float fRayLength = 0.0f;
		// A cosine of zero covers a ray parallel to the plane and an origin lying on the plane.
		// The length then stays 0 and the plane point falls back to the ray origin.
		if (fDot != 0.0f) fRayLength = fDist / fDot;
		m_vPlanePoint = m_Ray.origin + fRayLength * m_Ray.direction;

		// Picking happens only while the button is up, so whatever was under the cursor at the
		// press stays selected for the whole drag.
		if (!m_bHoldingLMB)
		{
			m_vTemp = m_vPlanePoint - transform.position;
			// Projects the cursor offset onto the gizmo's local forward and right axes and
			// compares each with half the height and half the width. Example: for a 20 by 15
			// rectangle, an offset of (9, 0, 7) lies inside.
			m_bTranslation = Mathf.Abs(Vector3.Dot(m_vTemp.normalized, transform.forward)) * m_vTemp.magnitude <= m_fHeight * 0.5f
				&& Mathf.Abs(Vector3.Dot(m_vTemp.normalized, transform.right)) * m_vTemp.magnitude <= m_fWidth * 0.5f;
			m_iCornerPoint = -1;
			m_HighGate = null;

			if (m_iMode == Mode.OUTLINE)
			{
				if (m_iOutlineMode == OutlineMode.MEASURE)
				{
					m_vTemp = measurePoints[0].transform.position - m_Camera.transform.position;
					measurePoints[0].transform.localScale = Vector3.one * m_vTemp.magnitude * m_fPointSize;
					m_vTemp = measurePoints[1].transform.position - m_Camera.transform.position;
					measurePoints[1].transform.localScale = Vector3.one * m_vTemp.magnitude * m_fPointSize;
				}
				else if (m_iOutlineMode == OutlineMode.MOVE_GATE)
				{
					m_HighGate = PickGate();
				}
				else
				{
					for (int i = 0; i < m_Points.Count; ++i)
					{
						GameObject p = m_Points[i];
						m_vTemp = p.transform.position - m_vPlanePoint;
						if (m_iOutlineMode == OutlineMode.DEFAULT || m_iOutlineMode == OutlineMode.MOVE_ALL || m_iOutlineMode == OutlineMode.ROTATE)
						{
							// Any point within 1 world unit counts. When several are in range, the
							// highest index wins because the loop keeps going.
							if (m_vTemp.magnitude <= 1.0f) m_iCornerPoint = i;
						}
						m_vTemp = p.transform.position - m_Camera.transform.position;
						// Point markers scale with their own camera distance, so their screen size
						// stays steady.
						p.transform.localScale = Vector3.one * m_vTemp.magnitude * m_fPointSize;
					}
				}
			}
			else if (m_iMode == Mode.CUSTOM)
			{
				// Custom mode has no rectangle bounds test, so the flag is forced on.
				m_bTranslation = true;
				for (int i = 0; i < 4; ++i)
				{
					m_vTemp = m_CornerPoints[i].transform.position - m_vPlanePoint;
					if (m_vTemp.magnitude <= 1.0f) m_iCornerPoint = i;
					m_vTemp = m_CornerPoints[i].transform.position - m_Camera.transform.position;
					m_CornerPoints[i].transform.localScale = Vector3.one * m_vTemp.magnitude * m_fPointSize;
				}
			}
		}

		// cursor plane follows the mouse
		m_CursorPlane.transform.position = m_vPlanePoint + Vector3.up * 0.1f;
		// The cursor marker rides just above the plane point and grows with camera distance so it
		// stays visible from far away.
		m_CursorPlane.transform.localScale = Vector3.one * m_fCamDistance * m_fCursorSize;
		rTemp = m_CursorPlane.GetComponent<Renderer>();

		// Picks the cursor material by outline mode. ADD and REMOVE show it only when their
		// availability check passes, and the extra lift keeps it above nearby lines.
		if (m_iMode == Mode.OUTLINE)
		{
			if (m_iOutlineMode == OutlineMode.DEFAULT || m_iOutlineMode == OutlineMode.MOVE_ALL)
			{
				rTemp.material = m_TranslationMat;
				rTemp.enabled = m_iCornerPoint != -1;
			}
			else if (m_iOutlineMode == OutlineMode.ROTATE)
			{
				rTemp.material = m_RotationMat;
				rTemp.enabled = m_iCornerPoint != -1;
			}
			else if ((m_iOutlineMode == OutlineMode.ADD || m_iOutlineMode == OutlineMode.ADD_GATE || m_iOutlineMode == OutlineMode.ADD_CAR_GATE) && CheckIfAddPointAvailable())
			{
				m_CursorPlane.transform.position += Vector3.up * 0.1f;
				rTemp.material = m_AddPointMat;
				rTemp.enabled = true;
			}
			else if (m_iOutlineMode == OutlineMode.REMOVE && CheckIfRemovePointAvailable())
			{
				m_CursorPlane.transform.position += Vector3.up * 0.1f;
				rTemp.material = m_DeletePointMat;
				rTemp.enabled = true;
			}
			else if (m_iOutlineMode == OutlineMode.MEASURE)
			{
				// While a measurement is being dragged the cursor is hidden, so the moving
				// endpoint stays visible.
				if (measureMode != MeasureMode.Active)
				{
					m_CursorPlane.transform.position += Vector3.up * 0.2f;
					rTemp.material = m_PlaceMat;
					rTemp.enabled = true;
				}
				else
				{
					rTemp.enabled = false;
				}
			}
			else if (m_iOutlineMode == OutlineMode.REMOVE_GATE && CheckIfRemoveGateAvailable())
			{
				m_CursorPlane.transform.position += Vector3.up * 0.1f;
				rTemp.material = m_DeletePointMat;
				rTemp.enabled = true;
			}
			else if (m_iOutlineMode == OutlineMode.MOVE_GATE && m_HighGate != null)
			{
				rTemp.material = m_TranslationMat;
				rTemp.enabled = true;
			}
			else
			{
				rTemp.enabled = false;
			}
		}
		else if (m_iMode == Mode.CUSTOM)
		{
			rTemp.enabled = m_iCornerPoint != -1;
		}
		else
		{
			rTemp.enabled = true;
		}
	}
		
	/// <summary>
	/// Custom gizmo, based on 4-cornerpoints.
	/// </summary>
	private void RebuildCustom()
	{
		// The mesh and renderer are added to this object the first time custom mode rebuilds.
		// Later calls reuse them.
		if (m_CustomMesh == null)
		{
			m_CustomMesh = new Mesh();
			MeshFilter filter = gameObject.AddComponent<MeshFilter>();
			filter.mesh = m_CustomMesh;
			MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
			meshRenderer.material = m_CustomMaterial;
		}

		//rebuild triangles and other graphic stuff
		for (int i = 0; i < 4; ++i)
		{
			// Vertices are stored relative to the gizmo origin because the mesh is drawn in this
			// object's local space.
			m_vCustomVerts[i] = m_CornerPoints[i].transform.position - transform.position;
		}

		m_CustomMesh.Clear();
		m_CustomMesh.vertices = m_vCustomVerts;
		m_CustomMesh.normals = m_vCustomNormals;
		m_CustomMesh.uv = m_vCustomUVs;
		m_CustomMesh.triangles = m_CustomTriangles;

		// each line has the texture scaled so we need dir vector to calculate it
		m_vTemp = m_CornerPoints[1].transform.position - m_CornerPoints[0].transform.position;
		m_Outlines[0].transform.position = m_CornerPoints[0].transform.position;
		m_Outlines[0].transform.LookAt(m_CornerPoints[1].transform.position);
		m_Outlines[0].transform.localScale = new Vector3(m_fLineWidth * m_fCamDistance, 1.0f, m_vTemp.magnitude);
		rTemp = m_Outlines[0].GetComponent<Renderer>();
		rTemp.material.SetTextureScale("_MainTex", new Vector2(m_vTemp.magnitude * m_fLineTiling, 1.0f));
		rTemp.material.color = m_OutlineColor;
		// The label sits at the edge midpoint, lifted 0.1, and is turned to face the same way as
		// the camera so it stays readable.
		m_Dimensions[0].transform.position = m_CornerPoints[0].transform.position + 0.5f * m_vTemp + Vector3.up * 0.1f;
		m_Dimensions[0].transform.localScale = Vector3.one * m_fCamDistance * m_fDimensionsSize;
		m_Dimensions[0].transform.LookAt(m_Dimensions[0].transform.position + m_Camera.transform.forward, m_Camera.transform.up);
		// The fixed-point format with width 2 writes the edge length with the culture's default
		// decimals, for example 12.50m.
		m_Dimensions[0].text = "" + string.Format("{0,2:F}m",m_vTemp.magnitude);

		m_vTemp = m_CornerPoints[2].transform.position - m_CornerPoints[1].transform.position;
		m_Outlines[1].transform.position = m_CornerPoints[1].transform.position;
		m_Outlines[1].transform.LookAt(m_CornerPoints[2].transform.position);
		m_Outlines[1].transform.localScale = new Vector3(m_fLineWidth * m_fCamDistance, 1.0f, m_vTemp.magnitude);
		rTemp = m_Outlines[1].GetComponent<Renderer>();
		rTemp.material.SetTextureScale("_MainTex", new Vector2(m_vTemp.magnitude * m_fLineTiling, 1.0f));
		rTemp.material.color = m_OutlineColor;
		m_Dimensions[1].transform.position = m_CornerPoints[1].transform.position + 0.5f * m_vTemp + Vector3.up * 0.1f;
		m_Dimensions[1].transform.localScale = Vector3.one * m_fCamDistance * m_fDimensionsSize;
		m_Dimensions[1].transform.LookAt(m_Dimensions[1].transform.position + m_Camera.transform.forward, m_Camera.transform.up);
		m_Dimensions[1].text = "" + string.Format("{0,2:F}m",m_vTemp.magnitude);

		m_vTemp = m_CornerPoints[3].transform.position - m_CornerPoints[2].transform.position;
		m_Outlines[2].transform.position = m_CornerPoints[2].transform.position;
		m_Outlines[2].transform.LookAt(m_CornerPoints[3].transform.position);
		m_Outlines[2].transform.localScale = new Vector3(m_fLineWidth * m_fCamDistance, 1.0f, m_vTemp.magnitude);
		rTemp = m_Outlines[2].GetComponent<Renderer>();
		rTemp.material.SetTextureScale("_MainTex", new Vector2(m_vTemp.magnitude * m_fLineTiling, 1.0f));
		rTemp.material.color = m_OutlineColor;
		m_Dimensions[2].transform.position = m_CornerPoints[2].transform.position + 0.5f * m_vTemp + Vector3.up * 0.1f;
		m_Dimensions[2].transform.localScale = Vector3.one * m_fCamDistance * m_fDimensionsSize;
		m_Dimensions[2].transform.LookAt(m_Dimensions[2].transform.position + m_Camera.transform.forward, m_Camera.transform.up);
		m_Dimensions[2].text = "" + string.Format("{0,2:F}m",m_vTemp.magnitude);

		m_vTemp = m_CornerPoints[0].transform.position - m_CornerPoints[3].transform.position;
		m_Outlines[3].transform.position = m_CornerPoints[3].transform.position;
		m_Outlines[3].transform.LookAt(m_CornerPoints[0].transform.position);
		m_Outlines[3].transform.localScale = new Vector3(m_fLineWidth * m_fCamDistance, 1.0f, m_vTemp.magnitude);
		rTemp = m_Outlines[3].GetComponent<Renderer>();
		rTemp.material.SetTextureScale("_MainTex", new Vector2(m_vTemp.magnitude * m_fLineTiling, 1.0f));
		rTemp.material.color = m_OutlineColor;
		m_Dimensions[3].transform.position = m_CornerPoints[3].transform.position + 0.5f * m_vTemp + Vector3.up * 0.1f;
		m_Dimensions[3].transform.localScale = Vector3.one * m_fCamDistance * m_fDimensionsSize;
		m_Dimensions[3].transform.LookAt(m_Dimensions[3].transform.position + m_Camera.transform.forward, m_Camera.transform.up);
		m_Dimensions[3].text = "" + string.Format("{0,2:F}m",m_vTemp.magnitude);
	}
		
	/// <summary>
	/// Resets the areaGizmo for using within other classes.
	/// </summary>
	public void Reset()
	{
		// Removes every gate and then rebuilds the outline at the last default size. SetDimensions
		// runs ClearOutline, which discards any edited points.
		RemoveAllGates();
		SetDimensions(deffaultWidth, deffaultHeight);
		fenceChanged = false;
	}
		
	/// <summary>
	/// Places the four edge lines from the current width and height in local space. Edges 0 and 2
	/// run along local forward at the left and right sides, and edges 1 and 3 run along local right
	/// at the front and back.
	/// </summary>
	void RebuildRectangle(){
		m_Plane.transform.localScale = new Vector3(m_fWidth, m_fHeight, 1.0f);

		//rotating and scaling the lines

		m_Outlines[0].transform.localPosition = Vector3.left * 0.5f * m_fWidth + Vector3.back * 0.5f * m_fHeight;
		// LookAt takes a world target, so the target is offset by transform.forward and the line
		// follows the gizmo's rotation.
		m_Outlines[0].transform.LookAt(m_Outlines[0].transform.position + transform.forward);
		m_Outlines[0].transform.localScale = new Vector3(m_fLineWidth * m_fCamDistance, 1.0f, m_fHeight);
		rTemp = m_Outlines[0].GetComponent<Renderer>();
		rTemp.material.SetTextureScale("_MainTex", new Vector2(m_fHeight * m_fLineTiling, 1.0f));
		rTemp.material.color = m_OutlineColor;

		m_Outlines[2].transform.localPosition = Vector3.right * 0.5f * m_fWidth + Vector3.back * 0.5f * m_fHeight;
		m_Outlines[2].transform.LookAt(m_Outlines[2].transform.position + transform.forward);
		m_Outlines[2].transform.localScale = new Vector3(m_fLineWidth * m_fCamDistance, 1.0f, m_fHeight);
		rTemp = m_Outlines[2].GetComponent<Renderer>();
		rTemp.material.SetTextureScale("_MainTex", new Vector2(m_fHeight * m_fLineTiling, 1.0f));
		rTemp.material.color = m_OutlineColor;

		m_Outlines[1].transform.localPosition = Vector3.left * 0.5f * m_fWidth + Vector3.forward * 0.5f * m_fHeight;
		m_Outlines[1].transform.LookAt(m_Outlines[1].transform.position + transform.right);
		m_Outlines[1].transform.localScale = new Vector3(m_fLineWidth * m_fCamDistance, 1.0f, m_fWidth);
		rTemp = m_Outlines[1].GetComponent<Renderer>();
		rTemp.material.SetTextureScale("_MainTex", new Vector2(m_fWidth * m_fLineTiling, 1.0f));
		rTemp.material.color = m_OutlineColor;

		m_Outlines[3].transform.localPosition = Vector3.left * 0.5f * m_fWidth + Vector3.back * 0.5f * m_fHeight;
		m_Outlines[3].transform.LookAt(m_Outlines[3].transform.position + transform.right);
		m_Outlines[3].transform.localScale = new Vector3(m_fLineWidth * m_fCamDistance, 1.0f, m_fWidth);
		rTemp = m_Outlines[3].GetComponent<Renderer>();
		rTemp.material.SetTextureScale("_MainTex", new Vector2(m_fWidth * m_fLineTiling, 1.0f));
		rTemp.material.color = m_OutlineColor;

		// Labels 0 and 2 sit at the side midpoints and show the height. Labels 1 and 3 sit at the
		// front and back midpoints and show the width.
		m_Dimensions[0].transform.position = transform.position - transform.right * 0.5f * m_fWidth + Vector3.up * 0.1f;
		m_Dimensions[0].transform.localScale = Vector3.one * m_fCamDistance * m_fDimensionsSize;
		m_Dimensions[0].transform.LookAt(m_Dimensions[0].transform.position + m_Camera.transform.forward, m_Camera.transform.up);
		m_Dimensions[0].text = "" + string.Format("{0,2:F}m",m_fHeight);

		m_Dimensions[2].transform.position = transform.position + transform.right * 0.5f * m_fWidth + Vector3.up * 0.1f;
		m_Dimensions[2].transform.localScale = Vector3.one * m_fCamDistance * m_fDimensionsSize;
		m_Dimensions[2].transform.LookAt(m_Dimensions[2].transform.position + m_Camera.transform.forward, m_Camera.transform.up);
		m_Dimensions[2].text = "" + string.Format("{0,2:F}m",m_fHeight);

		m_Dimensions[1].transform.position = transform.position + transform.forward * 0.5f * m_fHeight + Vector3.up * 0.1f;
		m_Dimensions[1].transform.localScale = Vector3.one * m_fCamDistance * m_fDimensionsSize;
		m_Dimensions[1].transform.LookAt(m_Dimensions[1].transform.position + m_Camera.transform.forward, m_Camera.transform.up);
		m_Dimensions[1].text = "" + string.Format("{0,2:F}m",m_fWidth);

		m_Dimensions[3].transform.position = transform.position - transform.forward * 0.5f * m_fHeight + Vector3.up * 0.1f;
		m_Dimensions[3].transform.localScale = Vector3.one * m_fCamDistance * m_fDimensionsSize;
		m_Dimensions[3].transform.LookAt(m_Dimensions[3].transform.position + m_Camera.transform.forward, m_Camera.transform.up);
		m_Dimensions[3].text = "" + string.Format("{0,2:F}m",m_fWidth);
	}
		
	/// <summary>
	/// Destroys every point, line and label object and empties all three lists together, keeping
	/// them parallel. Gates and fence segments are not touched.
	/// </summary>
	public void ClearOutline()
	{
		for (int i = 0; i < m_Points.Count; ++i)
		{
			Destroy(m_Points[i]);
		}
		m_Points.Clear();
		for (int i = 0; i < m_OutlineMeshes.Count; ++i)
		{
			Destroy(m_OutlineMeshes[i]);
		}
		m_OutlineMeshes.Clear();

		for (int i = 0; i < m_OutlineDimensions.Count; ++i)
		{
			Destroy(m_OutlineDimensions[i].gameObject);
		}
		m_OutlineDimensions.Clear();
	}

	/// <summary>
	/// Appends a point with its own line and label at the end of the loop, then calls Refresh,
	/// which in OUTLINE mode rebuilds the outline and the fence.
	/// </summary>
	public void AddOutlinePoint(Vector3 vP)
	{
		GameObject point = (GameObject)Instantiate(m_PointMeshPrefab);
		point.SetActive(true);
		point.transform.position = vP;
		point.transform.parent = transform;
		m_Points.Add(point);
		point = (GameObject)Instantiate(m_OutlineMeshPrefab);
		point.SetActive(true);
		point.GetComponent<Renderer>().material = new Material(m_OutlineMeshPrefab.GetComponent<Renderer>().material);
		point.transform.parent = transform;
		m_OutlineMeshes.Add(point);
		point = (GameObject)Instantiate(m_DimensionPrefab);
		point.SetActive(true);
		point.transform.parent = transform;

		TextMesh mesh = point.GetComponent<TextMesh>();
		m_OutlineDimensions.Add(mesh);
		Refresh();

	}

	/// <summary>
	/// Inserts at idx in all three lists, so the new point splits the edge that used to run from
	/// idx-1 to the old point idx.
	/// </summary>
	private void AddOutlinePointAt(int idx, Vector3 vP)
	{
		GameObject point = (GameObject)Instantiate(m_PointMeshPrefab);
		point.SetActive(true);
		point.transform.position = vP;
		point.transform.parent = transform;
		m_Points.Insert(idx, point);
		point = (GameObject)Instantiate(m_OutlineMeshPrefab);
		point.SetActive(true);
		point.GetComponent<Renderer>().material = new Material(m_OutlineMeshPrefab.GetComponent<Renderer>().material);
		point.transform.parent = transform;
		m_OutlineMeshes.Insert(idx, point);
		point = (GameObject)Instantiate(m_DimensionPrefab);
		// The new label follows whatever visibility the existing labels currently have.
		if (AreDimensionsVisible()) point.SetActive(true);
		else point.SetActive(false);
		point.transform.parent = transform;
		TextMesh mesh = point.GetComponent<TextMesh>();
		m_OutlineDimensions.Insert(idx, mesh);
		fenceChanged = true;
		Refresh();

	}

	/// <summary>
	/// Removes entry idx from all three lists, so the neighbouring points become joined by a single
	/// edge.
	/// </summary>
	private void RemoveOutlinePoint(int idx)
	{
		Destroy(m_Points[idx]);
		m_Points.RemoveAt(idx);
		Destroy(m_OutlineMeshes[idx]);
		m_OutlineMeshes.RemoveAt(idx);
		Destroy(m_OutlineDimensions[idx].gameObject);
		m_OutlineDimensions.RemoveAt(idx);
		fenceChanged = true;
		Refresh();
	}

	/// <summary>
	/// Lays out each edge's line and label, then sweeps a capsule along the edge against the "Min
	/// Area" layer. The whole outline turns red if any edge hits and green otherwise.
	/// </summary>
	void RebuildOutline()
	{
		// color for too small area
		bool collision = false;

		for (int i = 0; i < m_Points.Count; ++i)
		{

			// The last point connects back to point 0, closing the polygon.
			int n = i + 1;
			if (i >= m_Points.Count - 1) n = 0;

			Vector3 from = m_Points[i].transform.position;
			Vector3 to = m_Points[n].transform.position;

			GameObject meshObj = m_OutlineMeshes[i];
			meshObj.transform.position = from;
			meshObj.transform.LookAt(to);

			m_vTemp = to - from;

			meshObj.transform.localScale = new Vector3(m_fLineWidth * m_fCamDistance, 1.0f, m_vTemp.magnitude);
			rTemp = meshObj.GetComponent<Renderer>();
			rTemp.material.SetTextureScale("_MainTex", new Vector2(m_vTemp.magnitude * m_fLineTiling, 1.0f));
			rTemp.material.color = m_OutlineColor;
			TextMesh dim = m_OutlineDimensions[i];
			dim.text = "" + string.Format("{0,2:F}m",m_vTemp.magnitude);
			dim.transform.position = from + 0.5f * m_vTemp + Vector3.up * 0.1f;
			dim.transform.LookAt(dim.transform.position + m_Camera.transform.forward, m_Camera.transform.up);
			dim.transform.localScale = Vector3.one * m_fCamDistance * m_fDimensionsSize;

			// skip check if allready found collision
			if (false == collision)
			{
				// The sweep start is lifted by the radius plus 0.1 so the lower sphere clears the
				// ground plane. The capsule is 2 units tall and travels the full edge length.
				from += Vector3.up * (m_fBorderWidth + 0.1f);
				if (Physics.CapsuleCast(from, from + Vector3.up * 2.0f, m_fBorderWidth, m_vTemp.normalized, m_vTemp.magnitude, 1 << LayerMask.NameToLayer("Min Area")))
				{
					collision = true;
				}
			}
		}

		// This overwrites the shared outline colour every frame in OUTLINE mode. RebuildCustom and
		// RebuildRectangle read the same field.
		if (collision) m_OutlineColor = Color.red;
		else m_OutlineColor = Color.green;
	}

	/// <summary>
	/// Tries to add an outline point, if dragged far enough and close enough to a line.
	/// </summary>
	void TryToAddPoint()
	{
		// Inserts a point on the first edge the cursor is close to and switches back to DEFAULT.
		// The test is the same one used by CheckIfAddPointAvailable and the gate placement
		// methods.
		Vector3 dir = Vector3.zero;
		float fMagnitude = 0.0f;
		float fDist = 0.0f;
		for (int i = 0; i < m_Points.Count; ++i)
		{
			int n = i + 1;
			if (i >= m_Points.Count - 1) n = 0;

			Vector3 from = m_Points[i].transform.position;
			Vector3 to = m_Points[n].transform.position;
			GameObject meshObj = m_OutlineMeshes[i];
			dir = to - from;
			fMagnitude = dir.magnitude;
			m_vTemp = m_vPlanePoint - from;
			// fDist is the cursor's projection onto the edge direction, measured from the start
			// point.
			fDist = Vector3.Dot(m_vTemp.normalized, dir.normalized) * m_vTemp.magnitude;

			// The projection must be more than 0.1 from both ends. Example: on an edge of length
			// 4, fDist must lie strictly between 0.1 and 3.9.
			if (fDist > 0.1f && fDist < fMagnitude - 0.1f)
			{
				// The line's local right axis is horizontal and perpendicular to the edge, so this
				// is the sideways distance. It must be within 5 times the line's drawn width.
				// Example: a width of 0.02 at camera distance 50 gives a scale of 1, so the limit
				// is 5 units.
				if (Mathf.Abs(Vector3.Dot(meshObj.transform.right, m_vTemp.normalized) * m_vTemp.magnitude) <= meshObj.transform.localScale.x * 5.0f)
				{
					AddOutlinePointAt(i + 1, from + dir.normalized * fDist);
					SetOutlineMode(OutlineMode.DEFAULT);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Check if area is so big, that add point is available.
	/// </summary>
	/// <returns><c>true</c>, if point e was available, <c>false</c> otherwise.</returns>
	bool CheckIfAddPointAvailable()
	{
		// Runs the same edge test as TryToAddPoint without changing anything. LateUpdate uses it
		// to decide whether to show the add cursor.
		Vector3 dir = Vector3.zero;
		float fMagnitude = 0.0f;
		float fDist = 0.0f;
		for (int i = 0; i < m_Points.Count; ++i)
		{
			int n = i + 1;
			if (i >= m_Points.Count - 1) n = 0;

			Vector3 from = m_Points[i].transform.position;
			Vector3 to = m_Points[n].transform.position;

			GameObject meshObj = m_OutlineMeshes[i];
			dir = to - from;
			fMagnitude = dir.magnitude;
			m_vTemp = m_vPlanePoint - from;
			fDist = Vector3.Dot(m_vTemp.normalized, dir.normalized) * m_vTemp.magnitude;

			if (fDist > 0.1f && fDist < fMagnitude - 0.1f)
			{
				if (Mathf.Abs(Vector3.Dot(meshObj.transform.right, m_vTemp.normalized) * m_vTemp.magnitude) <= meshObj.transform.localScale.x * 5.0f)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Try to remove an existing point, delete point mode.
	/// </summary>
	void TryToRemovePoint()
	{

		// The outline never drops below four points. The first point within 0.5 of the cursor is
		// removed, and the mode returns to DEFAULT.
		if (m_Points.Count <= 4)
		{
			return;
		}
		for (int i = 0; i < m_Points.Count; ++i)
		{
			Vector3 vP = m_Points[i].transform.position;
			m_vTemp = m_vPlanePoint - vP;
			if (m_vTemp.magnitude < 0.5f)
			{
				RemoveOutlinePoint(i);
				SetOutlineMode(OutlineMode.DEFAULT);
				return;
			}
		}
	}
	/// <summary>
	/// Check if a point can be removed.
	/// </summary>
	/// <returns><c>true</c>, if remove point was available, <c>false</c> otherwise.</returns>
	bool CheckIfRemovePointAvailable()
	{
		// Mirrors TryToRemovePoint without changing anything, for the remove cursor.
		if (m_Points.Count <= 4)
		{
			return false;
		}
		for (int i = 0; i < m_Points.Count; ++i)
		{
			Vector3 vP = m_Points[i].transform.position;
			m_vTemp = m_vPlanePoint - vP;
			if (m_vTemp.magnitude < 0.5f)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Check if a fence gate could be removed.
	/// </summary>
	/// <returns><c>true</c>, if remove gate was available, <c>false</c> otherwise.</returns>
	bool CheckIfRemoveGateAvailable()
	{
		// A gate counts as hit when the cursor is within half the gate's length of its centre.
		foreach (FenceGate gate in m_FenceGates)
		{
			Vector3 vP = gate.transform.position;
			m_vTemp = m_vPlanePoint - vP;
			if (m_vTemp.magnitude < gate.m_fLength * 0.5f)
			{
				return true;
			}
		}
		return false;
	}


	#region DefaultOutlineMethods
	/// <summary>
	/// Puts a car gate on the first edge that passes the add-point test, at the cursor's projected
	/// distance along it. Returns at once when the fence has no car-gate prefab.
	/// </summary>
	void TryToAddCarGate(){
		if (m_FencePrefab.m_CarGatePrefab == null)
			return;
		Vector3 dir = Vector3.zero;
		float fMagnitude = 0.0f;
		float fDist = 0.0f;
		for (int i = 0; i < m_Points.Count; ++i)
		{
			int n = i + 1;
			if (i >= m_Points.Count - 1) n = 0;

			Vector3 from = m_Points[i].transform.position;
			Vector3 to = m_Points[n].transform.position;
			GameObject meshObj = m_OutlineMeshes[i];
			dir = to - from;
			fMagnitude = dir.magnitude;
			m_vTemp = m_vPlanePoint - from;
			fDist = Vector3.Dot(m_vTemp.normalized, dir.normalized) * m_vTemp.magnitude;

			if (fDist > 0.1f && fDist < fMagnitude - 0.1f)
			{
				if (Mathf.Abs(Vector3.Dot(meshObj.transform.right, m_vTemp.normalized) * m_vTemp.magnitude) <= meshObj.transform.localScale.x * 5.0f)
				{

					// The clone takes the prefab's name so GetProjectString and LoadFromBuffer can
					// tell the gate types apart.
					GameObject newGate = (GameObject)Instantiate(m_FencePrefab.m_CarGatePrefab);
					(newGate).name = m_FencePrefab.m_CarGatePrefab.name;
					newGate.transform.parent = fenceParent.transform;
					FenceGate gate = newGate.GetComponent<FenceGate>();
					gate.m_iSegmentIndex = i;
					gate.m_fPosAlong = fDist;

					Fence fencePrefab = m_FencePrefab.GetComponent<Fence>();
					// The gate is given the first shared material of the fence's base renderer,
					// the same slot SetFenceMaterials fills with the base material.
					gate.SetMaterial(fencePrefab.baseRenderer.sharedMaterials[0]);

					m_FenceGates.Add(gate);

					fenceChanged = true;
					// After the fence is rebuilt the gate is attached to its segment. The mode
					// switches to MOVE_GATE so the next drag can slide it.
					RebuildFence();
					SetOutlineMode(OutlineMode.MOVE_GATE);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Same placement as TryToAddCarGate, using the ordinary gate prefab.
	/// </summary>
	void TryToAddGate(){

		if (m_FencePrefab.m_GatePrefab == null)
			return;
		Vector3 dir = Vector3.zero;
		float fMagnitude = 0.0f;
		float fDist = 0.0f;
		for (int i = 0; i < m_Points.Count; ++i)
		{
			int n = i + 1;
			if (i >= m_Points.Count - 1) n = 0;

			Vector3 from = m_Points[i].transform.position;
			Vector3 to = m_Points[n].transform.position;
			GameObject meshObj = m_OutlineMeshes[i];
			dir = to - from;
			fMagnitude = dir.magnitude;
			m_vTemp = m_vPlanePoint - from;
			fDist = Vector3.Dot(m_vTemp.normalized, dir.normalized) * m_vTemp.magnitude;

			if (fDist > 0.1f && fDist < fMagnitude - 0.1f)
			{
				if (Mathf.Abs(Vector3.Dot(meshObj.transform.right, m_vTemp.normalized) * m_vTemp.magnitude) <= meshObj.transform.localScale.x * 5.0f)
				{

					GameObject newGate = (GameObject)Instantiate(m_FencePrefab.m_GatePrefab);
					(newGate).name = m_FencePrefab.m_GatePrefab.name;
					newGate.transform.parent = fenceParent.transform;
					FenceGate gate = newGate.GetComponent<FenceGate>();
					gate.m_iSegmentIndex = i;
					gate.m_fPosAlong = fDist;

					Fence fencePrefab = m_FencePrefab.GetComponent<Fence>();
					gate.SetMaterial(fencePrefab.baseRenderer.sharedMaterials[0]);

					m_FenceGates.Add(gate);

					fenceChanged = true;
					RebuildFence();
					SetOutlineMode(OutlineMode.MOVE_GATE);
					return;
				}
			}
		}
			
	}
		
	/// <summary>
	/// Removes the first gate whose centre is within half its length of the cursor, rebuilds the
	/// fence and returns to DEFAULT. The immediate return ends the loop right after the list is
	/// changed.
	/// </summary>
	void TryToRemoveGate(){

		foreach (FenceGate gate in m_FenceGates)
		{
			Vector3 vP = gate.transform.position;
			m_vTemp = m_vPlanePoint - vP;
			if (m_vTemp.magnitude < gate.m_fLength * 0.5f)
			{
				m_FenceGates.Remove(gate);
				DestroyImmediate(gate.gameObject);
				RebuildFence();
				SetOutlineMode(OutlineMode.DEFAULT);
				return;
			}
		}


	}

	/// <summary>
	/// Destroys every gate immediately, rebuilds the remaining fence and leaves any MEASURE state
	/// through SetOutlineMode.
	/// </summary>
	public void RemoveAllGates()
	{
		foreach (FenceGate gate in m_FenceGates)
		{
			DestroyImmediate(gate.gameObject);
		}
		m_FenceGates.Clear();
		RebuildFence();
		SetOutlineMode(OutlineMode.DEFAULT);
	}
		
	/// <summary>
	/// Integer entry point. 0, 1 and 2 map to DEFAULT, ADD and REMOVE, and any other value is
	/// ignored.
	/// </summary>
	public void SetOutlineMode(int modeNr){
		if (modeNr == 0)
			SetOutlineMode(OutlineMode.DEFAULT);
		else if (modeNr == 1)
			SetOutlineMode(OutlineMode.ADD);
		else if (modeNr == 2)
			SetOutlineMode(OutlineMode.REMOVE);
	}

	/// <summary>
	/// Leaving MEASURE (or setting it again) hides the measure visuals and resets the measure state
	/// to Start.
	/// </summary>
	public void SetOutlineMode(OutlineMode newMode)
	{
		if (m_iOutlineMode == OutlineMode.MEASURE)
			HideMeasure();
		m_iOutlineMode = newMode;
	}
		
		
	#endregion
	#region Measure implementation

	/// <summary>
	/// Both endpoints start at the cursor, 0.15 above the plane. Only the first is shown until the
	/// drag is long enough.
	/// </summary>
	void StartMeasure()
	{
		measureMode = MeasureMode.Active;
		measurePoints[0].transform.position = m_vPlanePoint + Vector3.up * 0.15f;
		measurePoints[1].transform.position = m_vPlanePoint + Vector3.up * 0.15f;
		rnd_measurePoints[0].enabled = true;
	}

	void StopMeasure()
	{
		measureMode = MeasureMode.Finished;
	}

	/// <summary>
	/// Hides all measure renderers and resets the state so the next mouse down starts a new
	/// measurement.
	/// </summary>
	void HideMeasure()
	{
		rnd_measurePoints[0].enabled = false;
		rnd_measurePoints[1].enabled = false;
		rnd_measureOutline.enabled = false;
		rnd_measureDimension.enabled = false;
		measureMode = MeasureMode.Start;
	}
	/// <summary>
	/// Active: redraws the line from the live endpoints, shown only once they are more than 0.2
	/// apart. Finished: keeps the stored line and label but rescales and turns them for the current
	/// camera.
	/// </summary>
	void RebuildMeasureOutline()
	{
		if (MeasureMode.Active == measureMode)
		{
			point1 = measurePoints[0].transform.position;
			point2 = measurePoints[1].transform.position;

			m_vTemp = point2 - point1;

			// Below 0.2 the second marker, the line and the label stay hidden, so a simple click
			// draws nothing.
			if (m_vTemp.magnitude > 0.2f)
			{
				rnd_measurePoints[1].enabled = true;
				rnd_measureOutline.enabled = true;
				rnd_measureDimension.enabled = true;

				outline = measureOutline;
				dimension = measureDimension.GetComponent<TextMesh>();

				outline.transform.position = point1;
				outline.transform.LookAt(point2);

				outline.transform.localScale = new Vector3(m_fLineWidth * m_fCamDistance, 1.0f, m_vTemp.magnitude);
				rnd_measureOutline.material.SetTextureScale("_MainTex", new Vector2(m_vTemp.magnitude * m_fLineTiling, 1.0f));

				dimension.text = "" + string.Format("{0,2:F}m", m_vTemp.magnitude);
				dimension.transform.position = point1 + 0.5f * m_vTemp + Vector3.up * 0.1f;
				dimension.transform.LookAt(dimension.transform.position + m_Camera.transform.forward, m_Camera.transform.up);
				dimension.transform.localScale = Vector3.one * m_fCamDistance * m_fDimensionsSize;
			}
			else
			{
				rnd_measurePoints[1].enabled = false;
				rnd_measureOutline.enabled = false;
				rnd_measureDimension.enabled = false;

			}
		}
		else if (MeasureMode.Finished == measureMode)
		{
			TextMesh dimension = measureDimension.GetComponent<TextMesh>();

			m_vTemp = point2 - point1;

			measureOutline.transform.localScale = new Vector3(m_fLineWidth * m_fCamDistance, 1.0f, m_vTemp.magnitude);
			measureOutline.transform.LookAt(point2);

			dimension.transform.localScale = Vector3.one * m_fCamDistance * m_fDimensionsSize;
			dimension.transform.LookAt(dimension.transform.position + m_Camera.transform.forward, m_Camera.transform.up);
		}
	}
	#endregion
	#region Setter
	/// <summary>
	/// Sets the size and makes it the default for Reset. It repositions the custom corners and
	/// replaces the outline with a four-point rectangle centred on the gizmo.
	/// </summary>
	public void SetDimensions(float fWidth, float fHeight)
	{
		m_fWidth = fWidth;
		m_fHeight = fHeight;
		deffaultWidth = fWidth;
		deffaultHeight = fHeight;

		// Labels 0 and 2 get the width and labels 1 and 3 the height here. The next rebuild in
		// rectangle or custom mode rewrites these texts.
		string s = "" + string.Format("{0,2:F}m",m_fWidth);
		m_Dimensions[0].text = s;
		m_Dimensions[2].text = s;

		s = "" + string.Format("{0,2:F}m",m_fHeight);
		m_Dimensions[1].text = s;
		m_Dimensions[3].text = s;

		if (m_iMode == Mode.CUSTOM)
		{
			m_CornerPoints[0].transform.position = new Vector3(-0.5f * m_fWidth, 0.0f, -0.5f * m_fHeight) + transform.position;
			m_CornerPoints[1].transform.position = new Vector3(-0.5f * m_fWidth, 0.0f, 0.5f * m_fHeight) + transform.position;
			m_CornerPoints[2].transform.position = new Vector3(0.5f * m_fWidth, 0.0f, 0.5f * m_fHeight) + transform.position;
			m_CornerPoints[3].transform.position = new Vector3(0.5f * m_fWidth, 0.0f, -0.5f * m_fHeight) + transform.position;
		}

		// Example for 20 by 15 with the gizmo at the origin: the points are (-10,0,-7.5),
		// (-10,0,7.5), (10,0,7.5) and (10,0,-7.5), the same clockwise order as the custom corners.
		ClearOutline();
		AddOutlinePoint(new Vector3(-0.5f * m_fWidth, 0.0f, -0.5f * m_fHeight) + transform.position);
		AddOutlinePoint(new Vector3(-0.5f * m_fWidth, 0.0f, 0.5f * m_fHeight) + transform.position);
		AddOutlinePoint(new Vector3(0.5f * m_fWidth, 0.0f, 0.5f * m_fHeight) + transform.position);
		AddOutlinePoint(new Vector3(0.5f * m_fWidth, 0.0f, -0.5f * m_fHeight) + transform.position);

		Refresh();
	}
		
	/// <summary>
	/// Refresh switches the visible child objects over to the new mode.
	/// </summary>
	public void SetMode( Mode m )
	{
		m_iMode = m;
		Refresh();
	}
		
	public void SetPosition(Vector3 vPos)
	{
		transform.position = vPos;
	}

	/// <summary>
	/// When set, UpdateInput returns before reading the mouse, so nothing is dragged, added or
	/// removed.
	/// </summary>
	public void SetBlocked(bool s)
	{
		m_bBlocked = s;
	}

	public float GetGizmoWidth()
	{
		return m_fWidth;
	}
	public float GetGizmoHeigth()
	{
		return m_fHeight;
	}
	/// <summary>
	/// Unlike SetDimensions, this leaves the defaults and the outline points untouched.
	/// </summary>
	public void SetGizmoSize(float width, float height)
	{
		m_fWidth = width;
		m_fHeight = height;
		Refresh();
	}

	/// <summary>
	/// Tell the gizmo where is the assigned min area gizmo and how big it is.
	/// </summary>
	/// <param name="localPosition">Local position.</param>
	/// <param name="size">Size.</param>
	public void SetMinAreaGizmo(Vector3 localPosition, Vector3 size)
	{


		// The collider is inset on each side by the border width plus 0.008. Example: a size of 10
		// with a border of 1 gives a collider scale of 10 - 2.016 = 7.984.
		if (null != m_MinAreaSize)
		{
			m_MinAreaSize.transform.localPosition = localPosition;

			Transform gizmo = m_MinAreaSize.transform.Find("Gizmo");
			Transform collider = m_MinAreaSize.transform.Find("Collider");

			gizmo.transform.localScale = size;

			Vector3 colliderScale =  collider.transform.localScale;
			colliderScale.x = size.x - (2f * (m_fBorderWidth + 0.008f) );
			colliderScale.z = size.z - (2f * (m_fBorderWidth + 0.008f) );
			collider.transform.localScale = colliderScale;

			// Moves Blueprint.Get to the gizmo's height and keeps its x and z.
			if (Blueprint.Get != null)
			{
				Vector3 p = Blueprint.Get.transform.position;
				p.y = gizmo.transform.position.y;
				Blueprint.Get.transform.position = p;
			}
		}
		else
		{
			Debug.LogWarning("GizmoSetter has params for Min Area Gizmo but no object is set in AreaGizmo!");
		}
	}
	#endregion

	/// <summary>
	/// Runs from Update. While the button is held it applies the mode's drag. The first frame of a
	/// press only records hold state and offsets, and the drag begins on the following frame.
	/// </summary>
	void UpdateInput()
	{
		if (m_bBlocked) return;

		if (Input.GetMouseButton(0))
		{
			if (m_bHoldingLMB)
			{
				if (m_iMode == Mode.OUTLINE)
				{
					if (m_iCornerPoint != -1)
					{
						// DEFAULT snaps the picked point onto the cursor's plane point.
						if (OutlineMode.DEFAULT == m_iOutlineMode)
						{
							GameObject p = m_Points[m_iCornerPoint];
							p.transform.position = m_vPlanePoint;
						}
						else if (OutlineMode.MOVE_ALL == m_iOutlineMode)
						{
							// MOVE_ALL adds the picked point's offset to every point, so the whole
							// outline moves and the picked point lands under the cursor.
							GameObject p = m_Points[m_iCornerPoint];
							Vector3 moveDir = m_vPlanePoint - p.transform.position;
							for (int i = 0; i < m_Points.Count; ++i)
							{
								p = m_Points[i];
								p.transform.position += moveDir;
							}
						}
						else if (OutlineMode.ROTATE == m_iOutlineMode)
						{
							// ROTATE turns the outline by the signed angle between the press
							// offset and the current offset, both taken from the gizmo origin.
							actualOffset = m_vPlanePoint - transform.position;
							if (actualOffset != lastOffset)
							{
								angle = CalcRotateAngle(lastOffset, actualOffset);
								if (angle != 0)
								{
									transform.Rotate(Vector3.up, angle);
									lastOffset = actualOffset;

									cumulativeAngle = 0f;
									// The points are children, so rotating the transform moves
									// them. Their world positions are saved, the rotation is reset
									// to identity and the positions are written back. The turn
									// stays in the points and the gizmo itself stays unrotated.
									Vector3[] tempP = new Vector3[m_Points.Count];
									GameObject p = null;
									// copy all points so we can rotate the bounds
									for (int i = 0; i < m_Points.Count; ++i)
									{
										p = m_Points[i];
										tempP[i] = p.transform.position;
									}
									transform.rotation = Quaternion.identity;
									for (int i = 0; i < m_Points.Count; ++i)
									{
										p = m_Points[i];
										p.transform.position = tempP[i];
									}
								}
							}
						}

						// Any drag of a picked outline point marks the fence as changed and
						// rebuilds it while a fence template exists.
						fenceChanged = true;
						if (m_FencePrefab != null) RebuildFence();
					}

					// track the calculated HighGate
					if (OutlineMode.MOVE_GATE == m_iOutlineMode)
					{
						// Gate dragging reads the gate's stored segment index, which m_Fences must
						// still contain.
						if (m_HighGate != null)
						{
							Fence segment = m_Fences[m_HighGate.m_iSegmentIndex].GetComponent<Fence>();
							Vector3 pos = segment.transform.position;
							Vector3 pointPos = m_vPlanePoint - pos;

							// RebuildFence points each segment's local up along its edge, so this
							// projects the cursor onto the edge. The clamp keeps the whole gate on
							// the segment. Example: a 10-unit segment with a 2-unit gate limits
							// the position to 1..9.
							float dist = Vector3.Dot(segment.transform.up, pointPos.normalized) * pointPos.magnitude;
							// so we cant set it outside the border
							dist = Mathf.Clamp(dist, 0.5f * m_HighGate.m_fLength, segment.GetLength() - (0.5f * m_HighGate.m_fLength));

							m_HighGate.m_fPosAlong = dist;
							RebuildFence();
						}
					}

					// While held, the second measure point follows the cursor.
					if (OutlineMode.MEASURE == m_iOutlineMode)
					{
						measurePoints[1].transform.position = m_vPlanePoint + Vector3.up * 0.15f;
					}
				}
				else if (m_iMode == Mode.CUSTOM)
				{
					// Custom corners move freely onto the cursor point.
					if (m_iCornerPoint != -1)
					{
						m_CornerPoints[m_iCornerPoint].transform.position = m_vPlanePoint;
					}
				}
				else if (m_iMode == Mode.RECTANGLE)
				{
					// Inside the rectangle the drag moves it, keeping the grabbed offset. Outside,
					// horizontal mouse motion turns it in 5-degree steps.
					if (m_bTranslation)
					{
						transform.position = m_vPlanePoint - m_vHoldOffset;
					}
					else
					{
						// Mouse X is collected until it passes 5 degrees expressed in radians
						// (about 0.087), then the rectangle turns in fixed steps of 5 degrees.
						cumulativeAngle += Input.GetAxis("Mouse X") * UnityEngine.Time.deltaTime * m_fRotating;
						if (Mathf.Abs(cumulativeAngle) > 5f * Mathf.Deg2Rad)
						{
							transform.Rotate(Vector3.up, Mathf.Sign(cumulativeAngle) * 5f);
							cumulativeAngle = 0f;
						}
					}
				}
			}
			else if(!MainControllerBehaviour.Get.IsMouseOnGui())
			{
				// A press that starts over the GUI never sets the hold flag, so it cannot drag the
				// gizmo.
				m_bHoldingLMB = true;
				m_vHoldOffset = m_vPlanePoint - transform.position;
				lastOffset = m_vHoldOffset;
				cumulativeAngle = 0f;
			}
		}
		else
		{
			// Releasing the button ends the hold, so LateUpdate goes back to picking under the
			// cursor.
			m_bHoldingLMB = false;
		}

		// Click actions run once per press, in OUTLINE mode only, and are blocked over the GUI.
		if (Input.GetMouseButtonDown(0) && !MainControllerBehaviour.Get.IsMouseOnGui() && m_iMode == Mode.OUTLINE)
		{
			if (m_iOutlineMode == OutlineMode.ADD)
			{
				TryToAddPoint();
			}
			else if (m_iOutlineMode == OutlineMode.REMOVE)
			{
				TryToRemovePoint();
			}
			else if (m_iOutlineMode == OutlineMode.MEASURE)
			{
				StartMeasure();
			}
			else if (m_iOutlineMode == OutlineMode.ADD_GATE)
			{
				TryToAddGate();
			}
			else if (m_iOutlineMode == OutlineMode.ADD_CAR_GATE)
			{
				TryToAddCarGate();
			}
			else if (m_iOutlineMode == OutlineMode.REMOVE_GATE)
			{
				TryToRemoveGate();
			}
		}

		// Releasing the button freezes the current measurement.
		if (Input.GetMouseButtonUp(0) && m_iMode == Mode.OUTLINE && m_iOutlineMode == OutlineMode.MEASURE)
		{
			StopMeasure();
		}

	}


	/// <summary>
	/// Shows the child objects for the current mode, hides the rest and rebuilds that mode's
	/// visuals. The gizmo's own mesh renderer is enabled only in custom mode.
	/// </summary>
	public void Refresh()
	{
		rTemp = GetComponent<Renderer>();

		if (m_iMode == Mode.RECTANGLE)
		{
			m_Plane.SetActive(true);
			for (int i = 0; i < 4; ++i)
			{
				m_CornerPoints[i].SetActive(false);
				m_Outlines[i].SetActive(true);

				m_Dimensions[i].gameObject.SetActive(true);
			}
			if (null != rTemp)
			{
				rTemp.enabled = false;
			}
			if ( null != m_MinAreaSize)
			{
				m_MinAreaSize.SetActive(false);
			}
			RebuildRectangle();
		}
		else if (m_iMode == Mode.OUTLINE)
		{
			// Outline and custom modes reset the gizmo rotation, because their points and corners
			// are kept in world space.
			transform.eulerAngles = Vector3.zero;
			m_Plane.SetActive(false);
			for (int i = 0; i < 4; ++i)
			{
				m_CornerPoints[i].SetActive(false);
				m_Outlines[i].SetActive(false);
				m_Dimensions[i].gameObject.SetActive(false);
			}

			if (null != rTemp)
			{
				rTemp.enabled = false;
			}
			if ( null != m_MinAreaSize)
			{
				m_MinAreaSize.SetActive(true);
			}
			RebuildOutline();

			if (m_FencePrefab != null) RebuildFence();
		}
		else
		{
			transform.eulerAngles = Vector3.zero;
			m_Plane.SetActive(false);
			for (int i = 0; i < 4; ++i)
			{
				m_CornerPoints[i].SetActive(true);
				m_Outlines[i].SetActive(true);

				m_Dimensions[i].gameObject.SetActive(true);
			}
			if (null != rTemp)
			{
				rTemp.enabled = true;
			}
			if ( null != m_MinAreaSize)
			{
				m_MinAreaSize.SetActive(false);
			}
			RebuildCustom();
		}
	}


	#region FenceEditing
	/// <summary>
	/// Destroys every generated segment and marks each gate as unused. The gates themselves are
	/// kept for the next build.
	/// </summary>
	private void ClearFence()
	{
		foreach (FenceGate gate in m_FenceGates)
		{
			gate.m_bUsed = false;
		}

		for (int i = 0; i < m_Fences.Count; ++i)
		{
			GameObject fenceObj = m_Fences[i];
			DestroyImmediate(fenceObj);
		}
		m_Fences.Clear();
	}
	/// <summary>
	/// Builds one fence segment per outline edge, closing the loop, and gives each segment the
	/// gates whose index matches that edge.
	/// </summary>
	public void RebuildFence()
	{
		ClearFence();

		if ( m_FencePrefab == null) return;

		// The template is active only during this loop so the clones start out active. It is
		// turned off again at the end.
		m_FencePrefab.gameObject.SetActive(true);

		for (int i = 0; i < m_Points.Count; ++i)
		{
			int n = i + 1;
			if (i >= m_Points.Count - 1) n = 0;

			Vector3 from = m_Points[i].transform.position;
			Vector3 to = m_Points[n].transform.position;

			m_vTemp = to - from;

			GameObject newFence = (GameObject)Instantiate(m_FencePrefab.gameObject);
			newFence.transform.parent = fenceParent.transform;
			newFence.transform.position = from;
			// Looking along world up with the edge as the up hint makes the segment's local up run
			// along the edge. Gate dragging relies on that axis.
			newFence.transform.rotation = Quaternion.LookRotation(Vector3.up, m_vTemp.normalized);

			Fence fence = newFence.GetComponent<Fence>();
			fence.SetLength(m_vTemp.magnitude);

			foreach (FenceGate gate in m_FenceGates){
				if (gate.m_iSegmentIndex == i)
					fence.AddGate(gate);
			}

			fence.Rebuild();		
			m_Fences.Add(newFence);
		}

		m_FencePrefab.gameObject.SetActive(false);
	}

	/// <summary>
	/// Picks an already existing fence by a ray.
	/// </summary>
	/// <returns>The fence.</returns>
	/// <param name="ray">Ray.</param>
	public Fence PickFence(Ray ray)
	{
		// Returns the first segment whose own Raycast reports a hit, or null when none does.
		for (int i = 0; i < m_Fences.Count; ++i)
		{
			GameObject fenceObj = m_Fences[i];
			Fence fence = fenceObj.GetComponent<Fence>();
			if (fence.Raycast(ray))
			{
				return fence;
			}
		}
		return null;
	}
	/// <summary>
	/// Picks an existing gate under the cursor.
	/// </summary>
	/// <returns>The gate.</returns>
	FenceGate PickGate()
	{
		// Same half-length test as the gate removal check. The first match in list order wins.
		foreach (FenceGate gate in m_FenceGates)
		{
			Vector3 vP = gate.transform.position;
			m_vTemp = m_vPlanePoint - vP;
			if (m_vTemp.magnitude < gate.m_fLength * 0.5f)
			{
				return gate;
			}
		}
		return null;
	}

	// properties
	public bool FenceChanged
	{
		get
		{
			return fenceChanged;
		} 
	}
	/// <summary>
	/// Marks the fence as changed so FenceChanged reports true after a load.
	/// </summary>
	public void FenceLoadedFromDB()
	{
		fenceChanged = true;
	}

	#endregion

	#region FenceEditingTools

	/// <summary>
	/// Collects the renderers under the fence parent whose names contain "post", ignoring case.
	/// </summary>
	public Renderer[] GetFencePosts()
	{
		List<Renderer> postList = new List<Renderer>();
		Renderer[] fenceElementList = fenceParent.GetComponentsInChildren<Renderer>();

		foreach (Renderer renderer in fenceElementList)
		{
			if (renderer.name.ToLower().Contains("post"))
			{
				postList.Add(renderer);
			}
		}

		Renderer[] resultList = new Renderer[postList.Count];
		for (int i = 0; i < resultList.Length; ++i)
		{
			resultList[i] = postList[i];
		}

		return resultList;
	}


	/// <summary>
	/// Same filter as GetFencePosts, matching "base".
	/// </summary>
	public Renderer[] GetFenceBasis()
	{
		List<Renderer> basisList = new List<Renderer>();
		Renderer[] fenceElementList = fenceParent.GetComponentsInChildren<Renderer>();

		foreach (Renderer renderer in fenceElementList)
		{
			if (renderer.name.ToLower().Contains("base"))
			{
				basisList.Add(renderer);
			}
		}

		Renderer[] resultList = new Renderer[basisList.Count];
		for (int i = 0; i < resultList.Length; ++i)
		{
			resultList[i] = basisList[i];
		}

		return resultList;
	}

	public Renderer[] GetGates()
	{
		
		List<Renderer> gateList = new List<Renderer>();
		Renderer[] fenceElementList = fenceParent.GetComponentsInChildren<Renderer>();

		foreach (Renderer renderer in fenceElementList)
		{
			// Same name filter, matching the literal text shown here, ignoring case.
			if (renderer.name.ToLower().Contains("skrzydlo"))
			{
				gateList.Add(renderer);
			}
		}

		return gateList.ToArray();
	}
	#endregion
	/// <summary>
	/// Replaces the template and rebuilds at once. Existing gates stay and are attached to the new
	/// segments.
	/// </summary>
	public void SetFencePrefab( Fence f )
	{
		m_FencePrefab = f;
		RebuildFence();
	}
    #region Material Exchange for custom Fence prefabs
    public void SetFenceMaterials(Material postMat, Material baseMat)
    {
        // This changes the template's shared materials, so every segment created by the following
        // RebuildFence uses them. The base renderer gets two slots, base then post.
        Fence fence = m_FencePrefab.GetComponent<Fence>();
        fence.postRenderer.sharedMaterial = postMat;
        fence.baseRenderer.sharedMaterials = new Material[] { baseMat, postMat };

        foreach (FenceGate gate in m_FenceGates)
        {
            gate.SetMaterial(baseMat);
        }
        RebuildFence();
    }
    #endregion
    /// <summary>
    /// Stores the projectStringt, for saving for example
    /// </summary>
    /// <returns>The project string.</returns>
    public string GetProjectString()
	{
		// Writes ")AreaGizmo", then for each gate: Gate, its quoted name, segment index and
		// distance along the segment, then "(AreaGizmo". LoadFromBuffer reads the same order.
		string sTemp = ")AreaGizmo ";

		foreach (FenceGate gate in m_FenceGates)
		{
			sTemp += "Gate \""+gate.name+"\" " + gate.m_iSegmentIndex + " " + gate.m_fPosAlong + " ";
		}
		sTemp += "(AreaGizmo ";

		return sTemp;
	}
	/// <summary>
	/// Loads the fromsaved buffer, projectString
	/// </summary>
	/// <param name="sBuffer">S buffer.</param>
	public void LoadFromBuffer(string sBuffer)
	{
		Debug.Log(sBuffer);
		TextParser tp = new TextParser();
		tp.LoadFromBuffer(sBuffer);
		// Skips to the opening marker and reads tokens until the closing marker, then rebuilds the
		// outline and returns.
		tp.ForwardTo(")AreaGizmo");
		while (tp.Next())
		{
			if (tp.IsToken("(AreaGizmo"))
			{
				RebuildOutline();
				return;
			}
			else if (tp.IsToken("Gate"))
			{
				// Each Gate entry is read as three tokens in the order written: name, segment
				// index, distance along.
				tp.Next();
				string n = tp.GetToken();
				tp.Next();
				int i = tp.GetInt();
				tp.Next();
				float f = tp.GetFloat();

				GameObject prefab = null;
				// The name must equal the gate or car-gate prefab name. Any other name leaves
				// prefab null and the entry is skipped.
				if (n == m_FencePrefab.m_GatePrefab.name)
				{
					prefab = m_FencePrefab.m_GatePrefab;
				}
				else if (n == m_FencePrefab.m_CarGatePrefab.name)
				{
					prefab = m_FencePrefab.m_CarGatePrefab;
				}

				if (prefab == null) continue;
				GameObject newGate = (GameObject)Instantiate(prefab);
				(newGate).name = prefab.name;
				newGate.transform.parent = fenceParent.transform;
				FenceGate gate = newGate.GetComponent<FenceGate>();
				gate.m_iSegmentIndex = i;
				gate.m_fPosAlong = f;
				// The loaded gate only joins the list here. A later RebuildFence attaches it to
				// its segment.
				m_FenceGates.Add(gate);
			}
		}
	}

    public void SetFenceParentActive(bool active)
    {
        fenceParent.SetActive(active);
    }

	public int GetPointsCount(){
		return m_Points.Count;
	}
	/// <summary>
	/// Any index outside 0..count-1 returns (-1,-1,-1) instead of throwing.
	/// </summary>
	public Vector3 GetPointPosition(int nr){
		if (nr < 0 || nr > m_Points.Count - 1)
			return -Vector3.one;
		else
			return m_Points [nr].transform.position;
	}

	/// <summary>
	/// Returns the signed angle in degrees between two offsets projected onto the XZ plane. A zero
	/// offset on either side gives 0.
	/// </summary>
	private float CalcRotateAngle(Vector3 from, Vector3 to){

		if (from == Vector3.zero || to == Vector3.zero) 
			return 0;

		Vector2 f = new Vector2 (from.x, from.z);
		Vector2 t = new Vector2 (to.x, to.z);

		f.Normalize ();
		t.Normalize ();

		float dist = Vector2.Angle (f, t);
		if (dist != 0f) {
			// Turns each direction into a bearing from +Z toward +X in 0..360. The sign of the
			// bearing difference sets the direction. Example: from (0,1) to (1,1) the bearings are
			// 0 and 45, so the result is +45.
			float f_Angle = Vector2.Angle (Vector2.up, f);
			if (Mathf.Sign (Vector2.Dot (Vector2.right, f)) < 0f)
				f_Angle = 360f - f_Angle;

			float t_Angle = Vector2.Angle (Vector2.up, t);
			if (Mathf.Sign (Vector2.Dot (Vector2.right, t)) < 0f)
				t_Angle = 360f - t_Angle;

			return dist * Mathf.Sign (t_Angle - f_Angle);
		} else
			return 0f;
	}

	/// <summary>
	/// The first label stands for all of them. An empty or missing list counts as hidden.
	/// </summary>
	public bool AreDimensionsVisible()
	{
		if (m_iMode == Mode.OUTLINE)
		{
			if (null == m_OutlineDimensions || 0 == m_OutlineDimensions.Count) return false;
			
			return m_OutlineDimensions[0].gameObject.activeInHierarchy;
		}
		else
		{
			if (null == m_Dimensions || 0 == m_Dimensions.Length) return false;
			
			return m_Dimensions[0].gameObject.activeInHierarchy;
		}
	}

	/// <summary>
	/// Only the labels of the current mode change. The other mode's labels keep their state.
	/// </summary>
	public void SetDimensionsActive(bool active)
	{
		if (m_iMode == Mode.OUTLINE)
		{
			foreach (TextMesh m in m_OutlineDimensions)
			{
				m.gameObject.SetActive(active);
			}
		}
		else
		{
			foreach (TextMesh m in m_Dimensions)
			{
				m.gameObject.SetActive(active);
			}
		}
	}
}
