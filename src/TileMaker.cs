/*
 * Runs a tile-area editor as a singleton component: each frame Update handles input and then,
 * depending on m_iMode, raycasts from the camera to highlight, draw, resize or split areas, while
 * OnGUI draws a matching panel with FlatEditor's styles plus a cancel button. Every area is made
 * by SpawnArea, parented here and tracked in m_Areas, which snapping, picking, splitting, clearing
 * and saving all read. m_Phase, m_CurrentArea and m_HighlightedArea carry state between frames,
 * and SetMode resets the phase and hides both helper objects on every switch. Awake finds the
 * child objects and Start then fetches FlatEditor and the camera and hides the editor.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileMaker : MonoBehaviour {

    /// <summary>
    /// Order matters: OnGUI_Main makes buttons for the range ChooseTile through SplitArea, so
    /// EditArea and ChooseTileForSelection are entered only from code.
    /// </summary>
    public enum Mode { Main, ChooseTile, CoverAll, DrawArea, SplitArea, EditArea, ChooseTileForSelection, }

	private GameObject	m_PlaneGizmo;
	private GameObject	m_AreaHighlight;
	private DatabaseEntry	m_SelectedEntry		= null;
	/// <summary>
	/// 0 while the plane gizmo follows the cursor in DrawArea, 1 after the first click while the
	/// new area is stretched; SetMode puts it back to 0.
	/// </summary>
	private int		m_Phase			= 0;
	private TileArea	m_CurrentArea		= null;
	private TileArea	m_HighlightedArea	= null;
	/// <summary>
	/// Set once a handle is grabbed and kept until the button is released, so resizing continues
	/// even when the cursor leaves the handle.
	/// </summary>
	private bool		m_bHandleLocked		= false;
	private bool		m_bHorizontalSplit	= false;
	private TileArea.Handle	m_CurrentAreaHandle	= TileArea.Handle.None;

	public GameObject		m_AreaPrefab;
	public Mode			m_iMode		= Mode.Main;
	public Texture2D[]		m_tAlignmentIcons;
	/// <summary>
	/// Extra width added to the selected-tile panels in OnGUI_Main and OnGUI_EditArea.
	/// </summary>
	public int			m_iOffX		= 0;
	public int			m_iOffY		= 0;

	/// <summary>
	/// Every area made by SpawnArea; DestroyArea and Clear remove from this list and the scene
	/// together.
	/// </summary>
	private List<TileArea>	m_Areas		= new List<TileArea>();
	private FlatEditor	m_FED;
	private Camera		m_Camera;
	/// <summary>
	/// Built in Awake from the Wall and Floor layers so draw-area raycasts ignore everything else.
	/// </summary>
	private int		m_DrawAreaMask;

	private static TileMaker ms_Instance = null;

	public static TileMaker GetInstance()
	{
		return ms_Instance;
	}

	private void Awake()
	{
		// Set on Awake, so GetInstance returns null before then.
		ms_Instance = this;

		// Both children must exist; if Find returns null, reading gameObject throws.
		m_PlaneGizmo	= transform.Find("PlaneGizmo").gameObject;
		m_AreaHighlight	= transform.Find("AreaHighlight").gameObject;

		ShowPlaneGizmo(false);
		ShowAreaHighlight(false);

		m_DrawAreaMask = (1 << LayerMask.NameToLayer("Wall")) |
						 (1 << LayerMask.NameToLayer("Floor"));
	}

	private void Start()
	{
		m_FED	= FlatEditor.GetInstance();
		m_Camera = GameObject.Find("Main Camera/Camera").GetComponent<Camera>();

		// The editor starts hidden; SetActive(true) shows it and switches to Main.
		SetActive(false);
	}

	private void Update()
	{
		// Input runs first, so a click that changes mode or phase is acted on by the branch below
		// in the same frame, e.g. the area spawned on the first DrawArea click is shaped at once.
		UpdateInput();

		if(m_iMode == Mode.DrawArea)
		{
			if(m_Phase == 0)
				PickForPlaneGizmo();
			else
			if(m_Phase == 1)
				UpdateCurrentArea();
		}
		else
		if(m_iMode == Mode.Main)
			PickAreaForEditing();
		else
		if(m_iMode == Mode.EditArea)
		{
			if(m_bHandleLocked == false)
			{
				PickCurrentAreaForResizing();

				// A handle is grabbed only when the button is held while a handle is under the
				// cursor; after that the highlight hides and later frames resize.
				if(Input.GetMouseButton(0) && m_CurrentAreaHandle != TileArea.Handle.None)
				{
					m_bHandleLocked = true;

					ShowAreaHighlight(false);
				}
			}
			else
			{
				// The step is the mouse axis delta times deltaTime: Mouse X of 2 at deltaTime 0.02
				// gives 0.04 to ResizeRight, or -0.04 to ResizeLeft.
				if(m_CurrentAreaHandle == TileArea.Handle.Left)
					m_CurrentArea.ResizeLeft   (-Input.GetAxis("Mouse X") * Time.deltaTime);
				else if(m_CurrentAreaHandle == TileArea.Handle.Right)
					m_CurrentArea.ResizeRight   (Input.GetAxis("Mouse X") * Time.deltaTime);
				else if(m_CurrentAreaHandle == TileArea.Handle.Top)
					m_CurrentArea.ResizeTop	   (-Input.GetAxis("Mouse Y") * Time.deltaTime);
				else if(m_CurrentAreaHandle == TileArea.Handle.Bottom)
					m_CurrentArea.ResizeBottom  (Input.GetAxis("Mouse Y") * Time.deltaTime);

				// Releasing the button unlocks, so the next frame looks for a handle again.
				if(Input.GetMouseButton(0) == false)
					m_bHandleLocked = false;
			}
		}
		else
		if(m_iMode == Mode.SplitArea)
			PickAreaForSplitting();

	}

	private void OnGUI()
	{
		// While FlatEditor shows its product list none of this GUI is drawn, not even the cancel
		// button.
		if(m_FED.IsProductList())
			return;

		switch(m_iMode)
		{
		case Mode.Main:		OnGUI_Main();		break;
		case Mode.CoverAll:	OnGUI_CoverAll();	break;
		case Mode.DrawArea:	OnGUI_DrawArea();	break;
		case Mode.SplitArea:	OnGUI_SplitArea();	break;
		case Mode.EditArea:	OnGUI_EditArea();	break;
		}

		// Drawn in every mode, including the two tile-choosing modes that have no panel of their
		// own.
		OnGUI_CancelButton();
	}

	private void UpdateInput()
	{
		// Q works as escape, the same as the cancel button.
		if(Input.GetKeyDown(KeyCode.Q) == true)	OnEscape();

		if(Input.GetMouseButtonDown(0) == true)		OnClickLMB();
	}

	private void OnEscape()
	{
		// Only the reference is dropped; an area spawned in DrawArea phase 1 stays in m_Areas.
		// From Main escape hides the editor, from any other mode it returns to Main.
		m_CurrentArea = null;

		if(m_iMode == Mode.Main)
			SetActive(false);
		else
			SetMode(Mode.Main);
	}

	private void OnClickLMB()
	{
		if(m_iMode == Mode.Main)
		{
			// SetMode leaves m_CurrentArea alone, so assigning it after the switch is enough.
			if(m_HighlightedArea != null)
			{
				SetMode(Mode.EditArea);

				m_CurrentArea = m_HighlightedArea;
			}
		}
		else
		if(m_iMode == Mode.CoverAll)
		{
			GameObject go	= Pick();
			if(go == null)return;

			Wall wall = go.GetComponent<Wall>();

			if(wall != null)
			{
				// A click on a sub-segment is redirected to its parent, so CoverWall covers the
				// parent and all its sub-segments.
				if(wall.GetParentWall() != null)
					wall = wall.GetParentWall();

				Vector3	v	= m_Camera.transform.position - wall.transform.position;
				Wall.Side side = Wall.Side.RIGHT;
				// Camera on the side the wall's right axis points to gives a positive dot and
				// RIGHT; the other side gives LEFT.
				if(Vector3.Dot(v.normalized, wall.transform.right) < 0.0f)
					side = Wall.Side.LEFT;

				CoverWall(wall, side, m_SelectedEntry);
			}

			// Checked on its own, so an object carrying both components gets both a wall and a
			// floor cover.
			Floor floor = go.GetComponent<Floor>();

			if(floor != null)
				CoverFloor(floor);
		}
		else
		if(m_iMode == Mode.DrawArea)
		{
			// The first click spawns the area and moves to phase 1; the second keeps it as drawn
			// and returns to Main.
			if(m_Phase == 0)
			{
				m_Phase = 1;

				m_CurrentArea = SpawnArea();
			}
			else
			if(m_Phase == 1)
			{
				m_Phase = 0;

				m_CurrentArea = null;

				SetMode(Mode.Main);
			}

		}
		else
		if(m_iMode == Mode.SplitArea)
		{
			if(m_HighlightedArea != null)
			{
				SplitArea(m_HighlightedArea);
			}
		}
	}

	private void SetMode(Mode m)
	{
		// CoverAll is refused while no tile is selected, leaving the mode unchanged.
		if(m_SelectedEntry == null && m == Mode.CoverAll)
			return;

		m_iMode = m;

		m_Phase = 0;

		ShowPlaneGizmo(false);
		ShowAreaHighlight(false);

		// The tile-choosing modes open FlatEditor on its tile list; the choice comes back through
		// OnFEDTileSelected.
		if(m_iMode == Mode.ChooseTile || m_iMode == Mode.ChooseTileForSelection)
		{
			m_FED.Initialize();
			m_FED.ForceMode(FlatEditor.Mode.TILES);
		}
	}

	public void SetActive(bool s)
	{
		gameObject.SetActive(s); enabled = s;

		// The mode is reset on show and hide alike, and SetMode already hides the gizmo and
		// highlight.
		SetMode(Mode.Main);

		if(s == false)
		{
			ShowPlaneGizmo(false);
			ShowAreaHighlight(false);
		}

	}

	private GameObject Pick()
	{
		Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);

		// All layers are tested up to 1000 units; RaycastAll returns hits in no set order, so one
		// is chosen by Utils.GetClosestRaycastHit.
		RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction, 1000.0f);
		if(hits.Length == 0)return null;

		var hit = Utils.GetClosestRaycastHit(ref hits);

		return hit.collider.gameObject;
	}

	private void PickForPlaneGizmo()
	{
		// Hidden first so it stays hidden when the ray misses the Wall and Floor layers.
		ShowPlaneGizmo(false);

		Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);

		RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction, 1000.0f, m_DrawAreaMask);
		if(hits.Length == 0)return;

		var hit = Utils.GetClosestRaycastHit(ref hits);

		ShowPlaneGizmo(true);

		m_PlaneGizmo.transform.position = hit.point;

		// Snapping happens before the rotation and edge corrections below, which can still shift
		// it.
		SnapToAreaCorner(m_PlaneGizmo);

		Vector3 normal = hit.normal;

		// A near-vertical normal means a floor or ceiling hit: the gizmo faces down and skips the
		// wall edge corrections.
		if(Mathf.Abs(normal.y) >= 0.99f)
		{
			m_PlaneGizmo.transform.rotation = Quaternion.LookRotation(Vector3.down, Vector3.forward);

			return;
		}

		m_PlaneGizmo.transform.rotation = Quaternion.LookRotation(-normal, Vector3.up);

		Wall wall = hit.collider.gameObject.GetComponent<Wall>();
		// Dot with v.normalized times length is the component of v along that axis, measured from
		// the wall origin.
		var v = m_PlaneGizmo.transform.position - wall.transform.position;
		float length = v.magnitude;

		Wall.Side side = Wall.Side.RIGHT;
		if(Vector3.Dot(v.normalized, wall.transform.right) < 0.0f)
			side = Wall.Side.LEFT;

		// Within 0.1 of the wall's start (RIGHT) or end (LEFT) along its forward axis, the gizmo
		// is shifted along its own right axis by that distance.
		if(side == Wall.Side.RIGHT)
		{
			var xx = Vector3.Dot(v.normalized, wall.transform.forward) * length;
			if(xx < 0.1f)
				m_PlaneGizmo.transform.position -= m_PlaneGizmo.transform.right * xx;
		}
		else
		{
			var xx = wall.GetLength() - Vector3.Dot(v.normalized, wall.transform.forward) * length;
			if(xx < 0.1f)
				m_PlaneGizmo.transform.position -= m_PlaneGizmo.transform.right * xx;
		}

		// Within 0.1 of the wall top the gizmo is raised by the gap, e.g. 0.04 below the top moves
		// it up 0.04.
		var yy = wall.GetHeight() - Vector3.Dot(v.normalized, wall.transform.up) * length;
		if(yy < 0.1f)
			m_PlaneGizmo.transform.position += wall.transform.up * yy;
	}

	private void PickAreaForEditing()
	{
		Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);

		ShowAreaHighlight(false);

		m_HighlightedArea = null;

		// Every area is tested and later matches overwrite earlier ones, so the last hit area in
		// list order wins, not the nearest.
		foreach(var area in m_Areas)
			if(area.Raycast(ray) == true)
			{
				m_HighlightedArea = area;

				ShowAreaHighlight(true);

				m_AreaHighlight.transform.position = area.transform.position;
				m_AreaHighlight.transform.rotation = area.transform.rotation;
				m_AreaHighlight.transform.localScale = new Vector3(area.GetWidth(), area.GetHeight(), 1.0f);
			}
	}

	private void PickAreaForSplitting()
	{
		Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);

		ShowAreaHighlight(false);

		m_HighlightedArea = null;

		foreach(var area in m_Areas)
			if(area.Raycast(ray) == true)
			{
				m_HighlightedArea = area;

				ShowAreaHighlight(true);

				Vector3 p = area.GetRaycastHitPoint();
				var v = p - area.transform.position;
				var length = v.magnitude;

				var xx = Vector3.Dot(area.transform.right, v.normalized) * length;
				var yy = Vector3.Dot(area.transform.up	 , v.normalized) * length;

				// The highlight becomes a 0.05-thick line through the cursor's offset, across the
				// full width or height, showing where SplitArea will cut.
				if(m_bHorizontalSplit == true)
				{
					m_AreaHighlight.transform.position = area.transform.position + area.transform.up * yy;
					m_AreaHighlight.transform.localScale = new Vector3(area.GetWidth(), 0.05f, 1.0f);
				}
				else
				{
					m_AreaHighlight.transform.position = area.transform.position + area.transform.right * xx;
					m_AreaHighlight.transform.localScale = new Vector3(0.05f, area.GetHeight(), 1.0f);
				}
				m_AreaHighlight.transform.rotation = area.transform.rotation;
			}
	}

	private void PickCurrentAreaForResizing()
	{
		if(m_CurrentArea == null)return;

		Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);

		// Reset each frame so moving off the area or its handles clears the grab target.
		m_CurrentAreaHandle = TileArea.Handle.None;

		ShowAreaHighlight(false);

		if(m_CurrentArea.Raycast(ray) == true)
		{
			m_CurrentAreaHandle = m_CurrentArea.GetHandle();

			if(m_CurrentAreaHandle != TileArea.Handle.None)
			{
				ShowAreaHighlight(true);

				m_CurrentArea.HighlightHandle(ref m_AreaHighlight);
			}
		}
	}

	private void UpdateCurrentArea()
	{
		Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);

		RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction, 1000.0f, m_DrawAreaMask);
		if(hits.Length == 0)return;

		// Shown before the plane check, so the area stays visible with its last shape while the
		// cursor is off the plane.
		m_CurrentArea.SetVisible(true);

		var hit = Utils.GetClosestRaycastHit(ref hits);

		var v = hit.point - m_PlaneGizmo.transform.position;
		var length = v.magnitude;

		// Hits more than 0.01 out of the gizmo's plane, for instance on another wall, are ignored.
		if(Mathf.Abs(Vector3.Dot(m_PlaneGizmo.transform.forward, v.normalized) * length) > 0.01f)return;

		var X = Vector3.Dot(m_PlaneGizmo.transform.right, v.normalized) * length;
		var Y = Vector3.Dot(m_PlaneGizmo.transform.up, v.normalized) * length;

		// The area is centred halfway between gizmo and cursor and pulled off the surface by the
		// depth offset. Gizmo at origin, cursor 2 right and 1 up: centre (1, 0.5), scale (2, 1);
		// dragging left or down gives negative scale.
		m_CurrentArea.transform.position = m_PlaneGizmo.transform.position + 0.5f * v - TileArea.ms_fDepthOffset * m_PlaneGizmo.transform.forward;
		m_CurrentArea.transform.localScale = new Vector3(X, Y, 1.0f);
		m_CurrentArea.transform.rotation = Quaternion.LookRotation(-m_PlaneGizmo.transform.forward, m_PlaneGizmo.transform.up);

		m_CurrentArea.Refresh();
	}

	private void CoverWall(Wall w, Wall.Side side, DatabaseEntry entry)
	{
		var a = SpawnArea();

		// The wall face gets one area centred at mid-length and mid-height, pushed half the wall
		// thickness plus the depth offset toward the chosen side and facing out from it; its Y
		// scale is stored negated.
		if(side == Wall.Side.RIGHT)
		{
			a.transform.position	= w.transform.position +
										0.5f * w.GetLocalLength() * w.transform.forward +
										0.5f * w.GetHeight() * w.transform.up +
										(0.5f * w.GetWidth() + TileArea.ms_fDepthOffset) * w.transform.right;
			a.transform.localScale	= new Vector3(w.GetLocalLength(), -w.GetHeight(), 1.0f);
			a.transform.rotation	= Quaternion.LookRotation(w.transform.right, w.transform.up);
			a.Refresh();
		}
		else
		{
			a.transform.position	= w.transform.position +
										0.5f * w.GetLocalLength() * w.transform.forward +
										0.5f * w.GetHeight() * w.transform.up -
										(0.5f * w.GetWidth() + TileArea.ms_fDepthOffset) * w.transform.right;
			a.transform.localScale	= new Vector3(w.GetLocalLength(), -w.GetHeight(), 1.0f);
			a.transform.rotation	= Quaternion.LookRotation(-w.transform.right, w.transform.up);
			a.Refresh();
		}

		// Each sub-segment gets its own area in the same way, sized by its own length rather than
		// the parent's local length.
		for(int i = 0; i < w.GetSubsegmentNum(); i++)
		{
			Wall sub = w.GetSubsegment(i);

			a = SpawnArea();

			if(side == Wall.Side.RIGHT)
			{
				a.transform.position	= sub.transform.position +
											0.5f * sub.GetLength() * sub.transform.forward +
											0.5f * sub.GetHeight() * sub.transform.up +
											(0.5f * sub.GetWidth() + TileArea.ms_fDepthOffset) * sub.transform.right;
				a.transform.localScale	= new Vector3(sub.GetLength(), -sub.GetHeight(), 1.0f);
				a.transform.rotation	= Quaternion.LookRotation(sub.transform.right, sub.transform.up);
				a.Refresh();
			}
			else
			{
				a.transform.position	= sub.transform.position +
											0.5f * sub.GetLength() * sub.transform.forward +
											0.5f * sub.GetHeight() * sub.transform.up -
											(0.5f * sub.GetWidth() + TileArea.ms_fDepthOffset) * sub.transform.right;
				a.transform.localScale	= new Vector3(sub.GetLength(), -sub.GetHeight(), 1.0f);
				a.transform.rotation	= Quaternion.LookRotation(-sub.transform.right, sub.transform.up);
				a.Refresh();
			}
		}
	}

	private void CoverFloor(Floor floor)
	{
		var area = SpawnArea();

		// The offsets use this editor's own right and forward axes, not the floor's, and lift the
		// area by the depth offset above the floor.
		area.transform.position	= floor.transform.position +
									0.5f * floor.transform.localScale.x * transform.right -
									0.5f * floor.transform.localScale.z * transform.forward +
									TileArea.ms_fDepthOffset * Vector3.up;
		
		area.transform.localScale = new Vector3(floor.transform.localScale.x, floor.transform.localScale.z, 1.0f);
		area.transform.rotation = Quaternion.LookRotation(Vector3.up, Vector3.forward);

		area.Refresh();
	}

	private void ShowPlaneGizmo(bool s)
	{
		m_PlaneGizmo.SetActive(s);
	}

	private void ShowAreaHighlight(bool s)
	{
		m_AreaHighlight.SetActive(s);
	}

	private TileArea SpawnArea()
	{
		// Every area is created here, so each is parented to the editor, gets the selected tile if
		// there is one, and is registered in m_Areas.
		var a = UnityEngine.Object.Instantiate(m_AreaPrefab);
		a.transform.parent = this.transform;

		var ta = a.GetComponent<TileArea>();

		if(m_SelectedEntry != null)
			ta.AssignTile(m_SelectedEntry);

		m_Areas.Add(ta);

		return ta;
	}

	private void DestroyArea(TileArea ta)
	{
		// Removed from the list first; Destroy itself takes effect at the end of the frame.
		m_Areas.Remove(ta);

		GameObject.Destroy(ta.gameObject);
	}

	private void SplitArea(TileArea ta)
	{
			Vector3 p = ta.GetRaycastHitPoint();
			var v = p - ta.transform.position;
			var length = v.magnitude;

			// Cursor offset from the area centre along its right and up axes.
			var xx = Vector3.Dot(ta.transform.right, v.normalized) * length;
			var yy = Vector3.Dot(ta.transform.up	 , v.normalized) * length;

			if(m_bHorizontalSplit == true)
			{
				// Height 4 with the cursor 1 up: h = 1, sh = 3; b is centred 0.5 below the old
				// centre with Y scale -3, and ResizeBottom gets 3.
				var h = ta.GetHeightAbs() * 0.5f - yy;
				var sh = ta.GetHeightAbs() - h;

				var b = SpawnArea();
				b.transform.localScale = new Vector3(ta.GetWidth(), -sh, 1.0f);
				b.transform.rotation = ta.transform.rotation;
				b.transform.position = ta.transform.position - ta.transform.up * (0.5f * sh - yy);

				// b copies ta's tile only when ta has one; otherwise it keeps what SpawnArea gave
				// it from the selection.
				if(ta.GetDBE() != null)
					b.AssignTile(ta.GetDBE());

				ta.ResizeBottom(sh);
			}
			else
			{
				// Width 4 with the cursor 1 right of centre: w = 1, sw = 3; b is 3 wide centred
				// 0.5 left of the old centre, spanning from the left edge to the cursor, and
				// ResizeRight gets -3.
				var w = ta.GetWidth() * 0.5f - xx;
				var sw = ta.GetWidth() - w;

				var b = SpawnArea();
				b.transform.localScale = new Vector3(sw, ta.GetHeight(), 1.0f);
				b.transform.rotation = ta.transform.rotation;
				b.transform.position = ta.transform.position - ta.transform.right * (0.5f * sw - xx);

				if(ta.GetDBE() != null)
					b.AssignTile(ta.GetDBE());

				ta.ResizeRight(-sw);
			}
	}

	private void SnapToAreaCorner(GameObject go)
	{
		foreach(var area in m_Areas)
		{
			// The area being drawn is skipped so the gizmo cannot snap to itself; the first corner
			// within 0.1 wins.
			if(area == m_CurrentArea)continue;

			for(int i = 0; i < 4; i++)
			{
				Vector3 corner = area.GetCorner(i);

				var distance = Vector3.Distance(corner, go.transform.position);
				if(distance < 0.1f)
				{
					go.transform.position = corner;

					return;
				}
			}
		}
	}

	/// <summary>
	/// Called with FlatEditor's pick; any mode other than the two tile-choosing modes ignores it.
	/// </summary>
	public void OnFEDTileSelected(DatabaseEntry entry)
	{
		if(m_iMode == Mode.ChooseTile)
		{
			m_SelectedEntry = entry;

			SetMode(TileMaker.Mode.Main);

			m_FED.Close(false);
		}
		else if(m_iMode == Mode.ChooseTileForSelection)
		{
			m_SelectedEntry = entry;

			// Relies on m_CurrentArea still holding the area that was being edited when
			// ChooseTileForSelection began.
			m_CurrentArea.AssignTile(entry);

			m_FED.Close(false);

			SetMode(TileMaker.Mode.EditArea);
		}
	}

	private void OnGUI_Main()
	{
		int x = 0;
		int y = 40;

		GUI.Label(new Rect(x, y, 195, 100+95), string.Empty, m_FED.m_GS_Bkg);
		x += 15;
		y += 20;

		for(Mode m = Mode.ChooseTile; m <= Mode.SplitArea; m++)
		{
			var r = new Rect(x, y, 150, 30);
			// Button text comes from Texts under "TM_" plus the mode name; returning after a click
			// skips the rest of this frame's drawing.
			if(GUI.Button(r, Texts.Get("TM_" + m), m_FED.m_GS_Button))
			{
				SetMode(m);

				return;
			}

			y += 40;
		}

		if(m_SelectedEntry != null)
		{
			x = 200;
			y = 40;

			GUI.Label(new Rect(x, y, 150 + m_iOffX, 182), string.Empty, m_FED.m_GS_Bkg);

			x += 10;
			y += 10;
			GUI.Label(new Rect(x, y, 195, 35), Texts.Get("TM_SelectedTile"), m_FED.m_GS_Label);
			y += 25;

			m_FED.m_GS.normal.background = m_SelectedEntry.GetThumbnail();
			Rect r = new Rect(x, y, 128, 128);

			// Tile thumbnails are fitted into the 128 box keeping their aspect: aspect 2 gives 128
			// by 64 at y+32, aspect 0.5 gives 64 by 128 at x+32.
			if(m_SelectedEntry.IsTile() == true)
			{
				var aspect = m_SelectedEntry.GetThumbnailAspect();

				if(aspect >= 1.0f)
					r = new Rect(x, (y+64) - 64.0f/aspect, 128, 128/aspect);
				else
					r = new Rect(x+64 - 64.0f*aspect, y, 128 * aspect, 128);
			}

			GUI.Label(r, string.Empty, m_FED.m_GS);
		}

	}

	private void OnGUI_CoverAll()
	{
		int x = 0;
		int y = 40;

		GUI.Label(new Rect(x, y, 220, 95), string.Empty, m_FED.m_GS_Bkg);
		x += 15;
		y += 20;

		GUI.Label(new Rect(x, y, 195, 195), Texts.Get("TM_CoverWallHint"), m_FED.m_GS_Label);
	}

	private void OnGUI_DrawArea()
	{
		int x = 0;
		int y = 40;

		GUI.Label(new Rect(x, y, 220, 95), string.Empty, m_FED.m_GS_Bkg);
		x += 15;
		y += 20;

		if(m_Phase == 0)
			GUI.Label(new Rect(x, y, 195, 195), Texts.Get("TM_DrawAreaHint_0"), m_FED.m_GS_Label);
		else
			GUI.Label(new Rect(x, y, 195, 195), Texts.Get("TM_DrawAreaHint_1"), m_FED.m_GS_Label);
	}

	private void OnGUI_SplitArea()
	{
		int x = 0;
		int y = 40;

		GUI.Label(new Rect(x, y, 220, 70), string.Empty, m_FED.m_GS_Bkg);
		x += 15;
		y += 15;

		GUI.Label(new Rect(x, y, 195, 195), Texts.Get("TM_SplitAreaHint"), m_FED.m_GS_Label);

		x = 0;
		y += 60;

		GUI.Label(new Rect(x, y, 220, 85), string.Empty, m_FED.m_GS_Bkg);
		x += 15;
		y += 15;

		// The two toggles act as a radio pair; each only sets its own value when clicked.
		if(m_FED.ToggleButton(new Rect(x, y, 20, 20), m_FED.m_ToggleOn, m_FED.m_ToggleOff, m_bHorizontalSplit) == true)
			m_bHorizontalSplit = true;

		GUI.Label(new Rect(x + 32, y + 3, 195, 35), Texts.Get("TM_SplitHorizontal"), m_FED.m_GS_Label);
		y += 35;

		if(m_FED.ToggleButton(new Rect(x, y, 20, 20), m_FED.m_ToggleOn, m_FED.m_ToggleOff, !m_bHorizontalSplit) == true)
			m_bHorizontalSplit = false;

		GUI.Label(new Rect(x + 32, y + 3, 195, 35), Texts.Get("TM_SplitVertical"), m_FED.m_GS_Label);
	}

	/// <summary>
	/// Uses m_CurrentArea without a null check, so EditArea must only be entered after it is set.
	/// </summary>
	private void OnGUI_EditArea()
	{
		int x = 0;
		int y = 40;

		GUI.Label(new Rect(x, y, 220, 90+15), string.Empty, m_FED.m_GS_Bkg);
		x += 15;
		y += 15;

		GUI.Label(new Rect(x, y, 195, 195), Texts.Get("TM_EditAreaHint"), m_FED.m_GS_Label);

		x = 0;
		y += 90;

		GUI.Label(new Rect(x, y, 220, 270+15), string.Empty, m_FED.m_GS_Bkg);
		x += 15;
		y += 15;

		if(GUI.Button(new Rect(x, y, 150, 30), Texts.Get("TM_ChooseTile"), m_FED.m_GS_Button) == true)
		{
			SetMode(TileMaker.Mode.ChooseTileForSelection);

			return;
		}
		y += 35;

		if(GUI.Button(new Rect(x, y, 150, 30), Texts.Get("TM_DestroyArea"), m_FED.m_GS_Button) == true)
		{
			DestroyArea(m_CurrentArea);

			// The reference is cleared before returning to Main so no destroyed area is kept.
			m_CurrentArea = null;

			SetMode(TileMaker.Mode.Main);

			return;
		}
		x += 20;
		y += 40;

		GUI.Label(new Rect(x, y, 195, 35), Texts.Get("TM_Alignment"), m_FED.m_GS_Label);
		y += 25;

		// 3 by 3 alignment grid: i runs left to right, j has +1 on the top row. The icon index
		// i+1+(j+1)*3 runs 0 for bottom-left to 8 for top-right, so m_tAlignmentIcons needs nine
		// entries; the current alignment is tinted and has no button.
		for(int i = -1; i <= 1; i++)
			for(int j = -1; j <= 1; j++)
			{
				var r = new Rect(x+(i+1)*50, y+(-j+1)*50, 48, 48);
				GUI.Label(r, string.Empty, m_FED.m_GS_Bkg);

				if(m_CurrentArea.IsAlignment(i, j) == true)
				{
					GUI.color = m_FED.m_ColorHighlight;
				}
				else
				{
					GUI.color = m_FED.m_ColorDefault;
					if(GUI.Button(r, string.Empty, m_FED.m_GS_Button) == true)
					{
						m_CurrentArea.SetAlignment(i, j);
						return;
					}
				}
				GUI.DrawTexture(new Rect(r.x+8, r.y+8, 32, 32), m_tAlignmentIcons[i+1 + (j+1)*3]);

				GUI.color = Color.white;
			}

		if(m_CurrentArea.GetDBE() != null)
		{
			x = 200+25;
			y = 40;

			GUI.Label(new Rect(x, y, 150 + m_iOffX, 182), string.Empty, m_FED.m_GS_Bkg);

			x += 10;
			y += 10;
			GUI.Label(new Rect(x, y, 195, 35), Texts.Get("TM_SelectedTile"), m_FED.m_GS_Label);
			y += 25;

			m_FED.m_GS.normal.background = m_CurrentArea.GetDBE().GetThumbnail();
			Rect r = new Rect(x, y, 128, 128);

			if(m_CurrentArea.GetDBE().IsTile() == true)
			{
				var aspect = m_CurrentArea.GetDBE().GetThumbnailAspect();

				if(aspect >= 1.0f)
					r = new Rect(x, (y+64) - 64.0f/aspect, 128, 128/aspect);
				else
					r = new Rect(x+64 - 64.0f*aspect, y, 128 * aspect, 128);
			}

			GUI.Label(r, string.Empty, m_FED.m_GS);
		}
	}

	private void OnGUI_CancelButton()
	{
		int x = 0;

		int w = 137+8;
		int h = 33;

		// Pinned to the bottom-left, 30 pixels above the screen's lower edge.
		int y = Screen.height - h - 30;

		GUI.Label(new Rect(x-5, y-5, w+10, h+10), string.Empty, m_FED.m_GS_Bkg);

		if(GUI.Button(new Rect(x+13, y+1, w, h), Texts.Get("CancelQ"), m_FED.m_GS_Button) == true)
			OnEscape();
	}

	public void Clear()
	{
		// Destroys every area and empties the list, then drops references that would otherwise
		// point at destroyed areas.
		for(int i = 0; i < m_Areas.Count; i++)
			GameObject.Destroy(m_Areas[i].gameObject);

		m_Areas.Clear();

		m_CurrentArea = m_HighlightedArea = null;

		ShowPlaneGizmo(false);
		ShowAreaHighlight(false);
	}

	/// <summary>
	/// Reads the shared parser until a "(TileMaker" token; each ")Area" token is skipped and the
	/// following tokens are read by a newly spawned TileArea.
	/// </summary>
	public void LoadFromBuffer(ref TextParser tp)
	{
		Clear();

		while(tp.Next())
		{
			if(tp.IsToken("(TileMaker"))
				break;

			if(tp.IsToken(")Area"))
			{
				tp.Next();
				var ta = SpawnArea();
				ta.LoadFromBuffer(ref tp);
			}
		}
	}

	/// <summary>
	/// One string per area in m_Areas order, each followed by a space; empty when there are no
	/// areas.
	/// </summary>
	public string GetProjectString()
	{
		string	ret = string.Empty;

		foreach(var area in m_Areas)
			ret += area.GetProjectString() + " ";

		return ret;
	}
}
