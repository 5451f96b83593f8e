using UnityEngine;
using System.Collections;

public class FlatLightmapper : MonoBehaviour {
	private ArrayList m_Data = new ArrayList();
	private Light m_Sunlight;
	private ArrayList m_WallLightSources = new ArrayList();

	/// <summary>
	/// Texels baked per frame across the current surface; higher values finish sooner but make each
	/// frame longer.
	/// </summary>
	public int m_iPointsPerFrame = 2000;
	public bool m_bLightmapping = false;
	public int m_iCurrentData = 0;

	public Color m_cAmbientColor = Color.black;
	public float m_fAOHitDrop = 0.015625f;
	/// <summary>
	/// Distance at which a wall light source's contribution falls linearly to zero.
	/// </summary>
	public float m_fMaxWallSourceRange = 2.0f;
	public float m_fMaxWallSourceMul = 0.5f;

	/// <summary>
	/// Scratch values for GetWallSourceColorAt, kept as fields rather than locals.
	/// </summary>
	private float fRange;
	private float fDot;
	private Vector3 m_vCurrentPoint = Vector3.zero;
	private Vector3 m_vTemp = Vector3.zero;

	public GUIStyle m_GS;

	// Use this for initialization
	void Start () {
		// The sun is found only by this exact object name; without it m_Sunlight stays null.
		GameObject goLight = GameObject.Find("Directional Light");
		if (goLight != null)
		{
			m_Sunlight = goLight.GetComponent<Light>();
		} else {
			Debug.LogError("Can't find directional light in the scene!");
		}
	}
	
	// Update is called once per frame
	void Update () {
		UpdateInput();

		if (m_bLightmapping)
		{
			FlatLightmapperData fCurrent = (FlatLightmapperData)m_Data[m_iCurrentData];
			// Computed once per surface per frame because each surface is flat, so its normal is
			// the same at every texel.
			float fSunDot = Vector3.Dot(fCurrent.GetNormal(), -m_Sunlight.transform.forward);

			for (int i = 0; i < m_iPointsPerFrame; i++)
			{
				// Reads the world position of the texel that RenderPixel will write next.
				m_vCurrentPoint = fCurrent.GetCurrentPoint();
				
				// Resetting to ambient first keeps the previous texel's light from carrying over,
				// because the other two terms are added on top.
				fCurrent.SetCurrentColor(m_cAmbientColor);
				// Surfaces facing away from the sun get no sun term, so shadow rays are not cast
				// for them at all.
				if (fSunDot > 0)
				{
					fCurrent.AddCurrentColor(GetSunColorAt(m_vCurrentPoint, fCurrent, fSunDot));
				}
				fCurrent.AddCurrentColor(Color.white*GetWallSourceColorAt(m_vCurrentPoint, fCurrent));

				// Breaking after a surface completes leaves the rest of this frame's budget
				// unused, and the next surface starts on the next frame.
				if (fCurrent.RenderPixel())
				{
					OnDataComplete();
					break;
				}
			}
		}
	}

	void OnGUI()
	{
		if (m_bLightmapping)
		{
			// Shows the zero-based index of the surface being baked against the total count.
			GUI.Label(new Rect(Screen.width-200, Screen.height-22, 200, 22), "Rendering: " + m_iCurrentData + " of " + m_Data.Count, m_GS);
		}
	}

	void UpdateInput()
	{
		if (Input.GetKeyDown(KeyCode.I)) {
			Initialize();
		}
		if (Input.GetKeyDown(KeyCode.L)) {
			Initialize();
			StartLightmapping();
		}
	}

	void Initialize()
	{
		// Both lists are cleared so repeated key presses do not add duplicate surfaces.
		m_Data.Clear();
		m_WallLightSources.Clear();
		Object[] objs = GameObject.FindObjectsOfType(typeof(GameObject));
		
		for (int i = 0; i < objs.Length; i++)
		{
			GameObject go = (GameObject)objs[i];
			Wall w = go.GetComponent<Wall>();
			if (w != null)
			{
				AddWall(w);
			}
			Floor f = go.GetComponent<Floor>();
			if (f != null)
			{
				AddFloor(f);
			}

			if (go.name.Contains("Ceiling"))
			{
				AddCeiling(go);
			}
		}

		// Light sources are gathered in a second pass, after every surface has been added.
		for (int i = 0; i < objs.Length; i++)
		{
			GameObject go = (GameObject)objs[i];
			WallObject wo = go.GetComponent<WallObject>();
			if (wo != null && wo.IsLightSource())
			{
				m_WallLightSources.Add(wo);
				// Extra: disable wall objects from raycasting since we can't enable statics for legacy lightmapping...
				wo.GetComponent<Collider>().enabled = false;
			}
		}

		Debug.Log("Found "+m_Data.Count+" to lightmap.");
	}

	void AddWall(Wall w)
	{
		Vector3 vOrigin = Vector3.zero;
		Vector3 vDirX = Vector3.forward;
		Vector3 vDirY = Vector3.up;
		Vector3 vNormal = Vector3.up;
		
		// FIRST PASS: WALL THICKNESS
		ArrayList list = new ArrayList();
		// Left and Right faces span the wall's depth (scale z) by its height (scale y); the origin
		// is the corner that DirX and DirY step away from.
		w.GetAllWallSides(ref list);
		for (int i = 0; i < list.Count; i++)
		{
			GameObject go = (GameObject)list[i];
			Wall goOwner = go.transform.parent.GetComponent<Wall>();
			if (go.name == "Left")
			{
				vOrigin = goOwner.transform.position - goOwner.transform.right*goOwner.transform.localScale.x*0.5f + goOwner.transform.forward*goOwner.transform.localScale.z;
				vDirX = -goOwner.transform.forward;
				vDirY = goOwner.transform.up;
				vNormal = -goOwner.transform.right;
			} else if (go.name == "Right") {
				vOrigin = goOwner.transform.position + goOwner.transform.right*goOwner.transform.localScale.x*0.5f;
				vDirX = goOwner.transform.forward;
				vDirY = goOwner.transform.up;
				vNormal = goOwner.transform.right;
			}

			// Skip zero-scaled surfaces
			if (Mathf.Abs(goOwner.transform.localScale.x) <= 0) continue;
			if (Mathf.Abs(goOwner.transform.localScale.y) <= 0) continue;
			if (Mathf.Abs(goOwner.transform.localScale.z) <= 0) continue;

			FlatLightmapperData fld = new FlatLightmapperData(go, goOwner.transform.localScale.z, goOwner.transform.localScale.y, vOrigin, vDirX, vDirY, vNormal);
			m_Data.Add(fld);
		}

		// SECOND PASS: WALL FRONT
		list.Clear();
		w.GetAllWallFronts(ref list);
		for (int i = 0; i < list.Count; i++)
		{
			GameObject go = (GameObject)list[i];
			Wall goOwner = go.transform.parent.GetComponent<Wall>();
			// Front-type faces with a disabled renderer are not baked.
			if (!go.GetComponent<Renderer>().enabled) continue;

			if (go.name == "Back")
			{
				vOrigin = goOwner.transform.position - goOwner.transform.right*goOwner.transform.localScale.x*0.5f;
				vDirX = goOwner.transform.right;
				vDirY = goOwner.transform.up;
				vNormal = -goOwner.transform.forward;
			} else if (go.name == "Front") {
				vOrigin = goOwner.transform.position + goOwner.transform.forward*goOwner.transform.localScale.z + goOwner.transform.right*goOwner.transform.localScale.x*0.5f;
				vDirX = -goOwner.transform.right;
				vDirY = goOwner.transform.up;
				vNormal = goOwner.transform.forward;
			} else if (go.name == "Bottom") {
				vOrigin = goOwner.transform.position + goOwner.transform.right*goOwner.transform.localScale.x*0.5f;
				vDirX = -goOwner.transform.right;
				vDirY = goOwner.transform.forward;
				vNormal = -goOwner.transform.up;
			} else if (go.name == "Top") {
				vOrigin = goOwner.transform.position + goOwner.transform.up*(goOwner.transform.localScale.y) - goOwner.transform.right*goOwner.transform.localScale.x*0.5f;
				vDirX = goOwner.transform.right;
				vDirY = goOwner.transform.forward;
				vNormal = goOwner.transform.up;
			}

			// Skip zero-scaled surfaces
			if (go.name == "Back" || go.name == "Front")
			{
				if (Mathf.Abs(goOwner.transform.localScale.x) <= 0) continue;
				if (Mathf.Abs(goOwner.transform.localScale.y) <= 0) continue;
			} else {
				if (Mathf.Abs(goOwner.transform.localScale.x) <= 0) continue;
				if (Mathf.Abs(goOwner.transform.localScale.z) <= 0) continue;
			}

			if (go.name == "Back" || go.name == "Front")
			{
				// Back and Front span width by height; Top and Bottom span width by depth.
				FlatLightmapperData fld = new FlatLightmapperData(go, goOwner.transform.localScale.x, goOwner.transform.localScale.y, vOrigin, vDirX, vDirY, vNormal);
				m_Data.Add(fld);
			} else {
				FlatLightmapperData fld = new FlatLightmapperData(go, goOwner.transform.localScale.x, goOwner.transform.localScale.z, vOrigin, vDirX, vDirY, vNormal);
				m_Data.Add(fld);
			}
		}
	}

	void AddFloor(Floor f)
	{
		GameObject fgoTop = f.transform.GetChild(0).gameObject;
		Vector3 vOrigin = Vector3.zero;
		Vector3 vDirX = Vector3.forward;
		Vector3 vDirY = Vector3.up;

		float w = Mathf.Abs(f.transform.localScale.x);
		float h = Mathf.Abs(f.transform.localScale.z);

		// The origin corner is picked from the signs of scale x and z, so the surface is still
		// covered when the floor is mirrored. For example, with both negative the origin moves by
		// forward times h only.
		if (f.transform.localScale.x > 0)
		{
			if (f.transform.localScale.z > 0)
			{
				vOrigin = f.transform.position + f.transform.right*w;
			} else {
				vOrigin = f.transform.position + f.transform.right*w + f.transform.forward*h;
			}
		} else {
			if (f.transform.localScale.z > 0)
			{
				vOrigin = f.transform.position;
			} else {
				vOrigin = f.transform.position + f.transform.forward*h;
			}
		}

		vDirX = -f.transform.right;
		vDirY = -f.transform.forward;

		// Skip zero-scaled surfaces
		if (Mathf.Abs(f.transform.localScale.x) <= 0) return;
		if (Mathf.Abs(f.transform.localScale.z) <= 0) return;

		// Signed scales are passed on so RefreshMaterial can flip the texture to match a mirrored
		// floor.
		FlatLightmapperData fld = new FlatLightmapperData(fgoTop, f.transform.localScale.x, f.transform.localScale.z, vOrigin, vDirX, vDirY, Vector3.up);
		m_Data.Add(fld);
	}
	
	void AddCeiling(GameObject go)
	{
		// Requires a child named Bottom; that face is the one baked and given the texture.
		GameObject goBottom = go.transform.Find("Bottom").gameObject;
		Vector3 vOrigin = Vector3.zero;
		Vector3 vDirX = Vector3.forward;
		Vector3 vDirY = Vector3.up;

		float w = Mathf.Abs(go.transform.localScale.x);
		float h = Mathf.Abs(go.transform.localScale.z);
		
		if (go.transform.localScale.x > 0)
		{
			if (go.transform.localScale.z > 0)
			{
				vOrigin = go.transform.position + go.transform.right*w - go.transform.forward*h;
			} else {
				vOrigin = go.transform.position + go.transform.right*w;
			}
		} else {
			if (go.transform.localScale.z > 0)
			{
				vOrigin = go.transform.position - go.transform.forward*h;
			} else {
				vOrigin = go.transform.position;
			}
		}
		
		vDirX = -go.transform.right;
		vDirY = go.transform.forward;
		
		// Skip zero-scaled surfaces
		if (Mathf.Abs(go.transform.localScale.x) <= 0) return;
		if (Mathf.Abs(go.transform.localScale.z) <= 0) return;
		
		// The normal is fixed to world down, whatever the ceiling's rotation.
		FlatLightmapperData fld = new FlatLightmapperData(goBottom, go.transform.localScale.x, go.transform.localScale.z, vOrigin, vDirX, vDirY, -Vector3.up);
		m_Data.Add(fld);
	}

	void StartLightmapping()
	{
		m_bLightmapping = true;
		m_iCurrentData = 0;
	}

	void OnDataComplete()
	{
		m_iCurrentData++;

		// Textures are assigned only after every surface has finished, then the state resets so L
		// can bake again.
		if (m_iCurrentData >= m_Data.Count)
		{
			m_bLightmapping = false;
			m_iCurrentData = 0;
			for (int i = 0; i < m_Data.Count; i++)
			{
				FlatLightmapperData fCurrent = (FlatLightmapperData)m_Data[i];
				fCurrent.RefreshMaterial();
			}
			m_Sunlight.enabled = false;
		}
	}
	
	Color GetSunColorAt(Vector3 vPos, FlatLightmapperData fld, float fSunDot)
	{
		RaycastHit[] hits;
		// Casts toward the sun up to 1000 units. Any hit on an object other than this surface's
		// own object means the point is in shadow.
		hits = Physics.RaycastAll(new Ray(vPos, -m_Sunlight.transform.forward), 1000);
		for (int i = 0; i < hits.Length; i++) {
			if (hits[i].collider.gameObject != fld.GetObject())
			{
				return Color.black;
			}
		}
		// The brightness follows the cosine of the angle to the sun and is scaled by 1.5. For
		// example, a dot of 0.5 with a white sun gives 0.75 per channel.
		return m_Sunlight.color*fSunDot*1.5f;
	}
	
	float GetAmbientOcclusionAt(Vector3 vPos, FlatLightmapperData fld)
	{
		int iPrimaryCount = 8;
		int iSecondaryCount = 4;
		float fDrop = m_fAOHitDrop;

		Quaternion quadPrimBase = Quaternion.AngleAxis(360.0f/iPrimaryCount, fld.GetNormal());
		Quaternion quadSecBase = Quaternion.AngleAxis(88.0f/iSecondaryCount, fld.GetForward());
		Vector3 vRayDir = quadSecBase*fld.GetNormal();
		float fResult = 1.0f;

		RaycastHit[] hits;
		for (int j = 0; j < iSecondaryCount; j++)
		{
			for (int i = 0; i < iPrimaryCount; i++)
			{
				hits = Physics.RaycastAll(new Ray(vPos, vRayDir), 0.5f);
				for (int k = 0; k < hits.Length; k++) {
					if (hits[k].collider.gameObject != fld.GetObject())
					{
						fResult -= fDrop;
					}
				}
				vRayDir = quadPrimBase*vRayDir;
			}

			vRayDir = quadSecBase*vRayDir;
		}

		return fResult;
	}
	
	float GetWallSourceColorAt(Vector3 vPos, FlatLightmapperData fld)
	{
		float fTotal = 0.0f;

		for (int i = 0; i < m_WallLightSources.Count; i++)
		{
			WallObject wo = (WallObject)m_WallLightSources[i];
			// The offset runs from the source's centre, raised by half its height, to the point;
			// only points on the side the source's right axis faces are lit.
			m_vTemp = (vPos - (wo.transform.position+Vector3.up*(wo.GetHeight()*0.5f)));
			fDot = Vector3.Dot(m_vTemp.normalized, wo.transform.right);
			if (fDot > 0)
			{
				fRange = m_vTemp.magnitude;
				if (fRange < m_fMaxWallSourceRange)
				{
					// Linear falloff times the source's directional factor times how much the
					// surface faces the source. With range 1, max range 2, multiplier 0.5 and both
					// dots 1, this adds (1-0.5)*0.5*1*1 = 0.25.
					fTotal += (1.0f-fRange/m_fMaxWallSourceRange)*m_fMaxWallSourceMul*Vector3.Dot(fld.GetNormal(), -m_vTemp.normalized)*fDot;
					// Once the total reaches full brightness, the remaining sources are not
					// checked.
					if (fTotal >= 1.0f)
					{
						fTotal = 1.0f;
						break;
					}
				}
			}
		}
		// Sources behind the surface add negative amounts, so the sum is floored at zero.
		if (fTotal < 0)
		{
			fTotal = 0;
		}
		return fTotal;
	}
}
