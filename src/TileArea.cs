/*
 * A resizable rectangle on a surface, showing a database entry's thumbnail repeated at the entry's
 * real 2D size. Loading from a project buffer starts the thumbnail download, and Update assigns
 * the texture once it arrives. Raycast records which edge handle a ray hit, HighlightHandle places
 * a marker strip there, and the Resize methods move one edge. Every size or alignment change calls
 * Refresh to recompute texture scale and offset. GetProjectString writes the same fields in the
 * order LoadFromBuffer reads them.
 */
using UnityEngine;

public class TileArea : MonoBehaviour
{
	public enum Handle
	{
		None,

		Left,
		Right,
		Top,
		Bottom,

		Center,
	}

	/// <summary>
	/// Corners are pulled this far along -forward, off the tile's surface.
	/// </summary>
	public static float ms_fDepthOffset = 0.01f;

	private bool			m_bWaitingForDBE							= false;

	private DatabaseEntry	m_DBE										= null;

	private Handle			m_iHandle									= Handle.None;

	/// <summary>
	/// Each alignment axis takes -1, 0 or 1 and decides where the partial texture repeat falls in
	/// Refresh.
	/// </summary>
	private int				m_iAlignmentX								= -1;
	private int				m_iAlignmentY								= 1;

	private Vector3			m_vRaycastHitPoint							= Vector3.zero;


	void Awake()
	{
		// Each tile gets its own material, so per-tile texture, scale and offset changes stay on
		// this renderer.
		GetComponent<Renderer>().material = new Material( GetComponent<Renderer>().material );
	}

	void Update()
	{
		// The flag is checked first so that m_DBE, which is null until loading, is not
		// dereferenced.
		if( m_bWaitingForDBE && m_DBE.IsThumbnailDownloaded() )
		{
			AssignTile( m_DBE );
			m_bWaitingForDBE = false;
		}
	}

	public void AssignTile( DatabaseEntry dbe )
	{
		m_DBE = dbe;
		
		// Texture
		GetComponent<Renderer>().material.SetTexture( "_MainTex", dbe.GetThumbnail() );
		GetComponent<Renderer>().material.name = dbe.GetElementID();

		// Texture Scale
		Refresh();
	}

	public void SetVisible( bool s )
	{
		gameObject.SetActive( s );
	}

	public void Refresh()
	{
		// A tile with no entry keeps its current texture settings.
		if( m_DBE == null ) return;

		// Texture Scale
		GetComponent<Renderer>().material.SetTextureScale( "_MainTex", new Vector2( transform.localScale.x / m_DBE.GetSize2d().x, transform.localScale.y / m_DBE.GetSize2d().y ) );

		// Texture Offset
		Vector2 off = Vector2.zero;
		// Scale is tile size divided by the entry size. For width 1.25 and entry width 0.5 it is
		// 2.5, so nW = 2 and fW = 0.5. X alignment 1 gives offset 0.5, 0 gives 0.25, and anything
		// else gives 0. An offset of 1 - fW makes the last repeat end exactly on a whole tile.
		Vector2 scl = GetComponent<Renderer>().material.GetTextureScale( "_MainTex" );
		int nW = Mathf.FloorToInt( scl.x );
		int nH = Mathf.FloorToInt( scl.y );
		float fW = scl.x - nW;
		float fH = scl.y - nH;
		
		if( m_iAlignmentX == 1 ) off.x = 1.0f - fW;
		else if( m_iAlignmentX == 0 ) off.x = 0.5f * ( 1.0f - fW );

		// On the vertical axis it is -1, not 1, that pushes the partial repeat to the start.
		if( m_iAlignmentY == -1 ) off.y = 1.0f - fH;
		else if( m_iAlignmentY == 0 ) off.y = 0.5f * ( 1.0f - fH );

		GetComponent<Renderer>().material.SetTextureOffset( "_MainTex", off );
	}

	public void SetAlignment( int x, int y )
	{
		m_iAlignmentX = x;
		m_iAlignmentY = y;

		Refresh();
	}

	/// <summary>
	/// The size grows by fOff while the center shifts half of fOff along +right, so the -right edge
	/// stays put and only the +right edge, the Left handle, moves. Negative fOff shrinks the tile
	/// and can flip the scale negative.
	/// </summary>
	public void ResizeLeft( float fOff )
	{
		transform.position += transform.right * 0.5f * fOff;
		Vector3 sz = transform.localScale;
		sz.x += fOff;
		transform.localScale = sz;

		Refresh();
	}

	/// <summary>
	/// This mirrors ResizeLeft: the +right edge stays fixed and the -right edge moves.
	/// </summary>
	public void ResizeRight( float fOff )
	{
		transform.position -= transform.right * 0.5f * fOff;
		Vector3 sz = transform.localScale;
		sz.x += fOff;
		transform.localScale = sz;

		Refresh();
	}

	public void ResizeTop( float fOff )
	{
		transform.position -= transform.up * 0.5f * fOff;
		Vector3 sz = transform.localScale;
		sz.y += fOff;
		transform.localScale = sz;

		Refresh();
	}

	public void ResizeBottom( float fOff )
	{
		transform.position += transform.up * 0.5f * fOff;
		Vector3 sz = transform.localScale;
		sz.y += fOff;
		transform.localScale = sz;

		Refresh();
	}

	public bool Raycast( Ray ray )
	{
		// Rays travelling along +forward are rejected, so only the side facing -forward can be
		// picked.
		if( Vector3.Dot( ray.direction, transform.forward ) > 0.0f )
			return false;

		RaycastHit hit;
		bool ret = GetComponent<Collider>().Raycast( ray, out hit, 1000.0f );
		if( ret )
		{
			// Point relative to center
			Vector3 vOff = hit.point - transform.position;
			float fDist = vOff.magnitude;

			// Compute Scale
			float fScalePoint = Vector3.Dot( vOff.normalized, transform.right ) * fDist;
			float fHeightPoint = Vector3.Dot( vOff.normalized, transform.up ) * fDist;

			if( fScalePoint < -GetWidthAbs() * 0.5f + 0.1f )
				m_iHandle = Handle.Right;
			else if( fScalePoint > GetWidthAbs() * 0.5f - 0.1f )
				m_iHandle = Handle.Left;
			else if( fHeightPoint > GetHeightAbs() * 0.5f - 0.1f )
				m_iHandle = Handle.Top;
			else if( fHeightPoint < -GetHeightAbs() * 0.5f + 0.1f )
				m_iHandle = Handle.Bottom;
			else
				m_iHandle = Handle.None;

			// A miss leaves the previous hit point in place.
			m_vRaycastHitPoint = hit.point;
		}
		else
		{
			m_iHandle = Handle.None;
		}
		
		return ret;
	}

	/// <summary>
	/// A 0.2-thick strip is laid along the chosen edge using the signed size. With Handle.None only
	/// the rotation is copied.
	/// </summary>
	public void HighlightHandle( ref GameObject highlight )
	{
		highlight.transform.rotation = transform.rotation;

		if( m_iHandle == Handle.Left )
		{
			highlight.transform.position = transform.position + transform.right * GetWidth() * 0.5f;
			highlight.transform.localScale = new Vector3( 0.2f, GetHeight(), 1.0f );
		}
		else if( m_iHandle == Handle.Right )
		{
			highlight.transform.position = transform.position - transform.right * GetWidth() * 0.5f;
			highlight.transform.localScale = new Vector3( 0.2f, GetHeight(), 1.0f );
		}
		else if( m_iHandle == Handle.Top )
		{
			highlight.transform.position = transform.position - transform.up * GetHeight() * 0.5f;
			highlight.transform.localScale = new Vector3( GetWidth(), 0.2f, 1.0f );
		}
		else if( m_iHandle == Handle.Bottom )
		{
			highlight.transform.position = transform.position + transform.up * GetHeight() * 0.5f;
			highlight.transform.localScale = new Vector3( GetWidth(), 0.2f, 1.0f );
		}
	}

	public void LoadFromBuffer( ref TextParser tp )
	{
		// The token order is element ID, position, Euler angles, scale, alignment x and alignment
		// y, with Next after each. An unknown ID leaves m_DBE null and the waiting flag off.
		m_DBE = DatabaseManager.GetInstance().GetEntryByElementID( tp.GetToken() );
		if( m_DBE != null )
		{
			m_DBE.StartDownloadingThumbnail( true );
			m_bWaitingForDBE = true;
		}
		else
		{
			Debug.Log( "TileArea missing DBE ID: " + tp.GetToken() );
		}
		tp.Next();

		transform.position = tp.GetVector3();
		tp.Next();
		transform.eulerAngles = tp.GetVector3();
		tp.Next();
		transform.localScale = tp.GetVector3();
		tp.Next();
		m_iAlignmentX = tp.GetInt();
		tp.Next();
		m_iAlignmentY = tp.GetInt();
		tp.Next();
	}

	public string GetProjectString()
	{
		// The record runs from ")Area " to "(Area ". The entry ID is quoted, or written as "NULL"
		// when there is no entry.
		string str = ")Area ";

		Vector3 pos = transform.position;
		Vector3 rot = transform.eulerAngles;
		Vector3 scl = transform.localScale;

		// TEILE DBE ID
		if( m_DBE != null )
		{
			str += "\"" + m_DBE.GetElementID() + "\" ";
		}
		else
		{
			str += "\"NULL\" ";
		}
		
		str += pos.x + " " + pos.y + " " + pos.z + " ";
		str += rot.x + " " + rot.y + " " + rot.z + " ";
		str += scl.x + " " + scl.y + " " + scl.z + " ";
		str += m_iAlignmentX + " " + m_iAlignmentY + " ";

		str += "(Area ";
		return str;
	}

	/// <summary>
	/// Indices 0-3 select the corners +right+up, +right-up, -right+up and -right-up. Any other
	/// index returns the bare center with no depth offset.
	/// </summary>
	public Vector3 GetCorner( int idx )
	{
		if( idx == 0 )
			return transform.position + transform.right * 0.5f * GetWidthAbs() + transform.up * 0.5f * GetHeightAbs() - transform.forward * ms_fDepthOffset;
		else if( idx == 1 )
			return transform.position + transform.right * 0.5f * GetWidthAbs() - transform.up * 0.5f * GetHeightAbs() - transform.forward * ms_fDepthOffset;
		else if( idx == 2 )
			return transform.position - transform.right * 0.5f * GetWidthAbs() + transform.up * 0.5f * GetHeightAbs() - transform.forward * ms_fDepthOffset;
		else if( idx == 3 )
			return transform.position - transform.right * 0.5f * GetWidthAbs() - transform.up * 0.5f * GetHeightAbs() - transform.forward * ms_fDepthOffset;
		return transform.position;
	}

	public float GetWidth()
	{
		return transform.localScale.x;
	}

	/// <summary>
	/// The Abs variants keep hit bands and corners right after a resize has made the scale
	/// negative.
	/// </summary>
	public float GetWidthAbs()
	{
		return Mathf.Abs( transform.localScale.x );
	}

	public float GetHeight()
	{
		return transform.localScale.y;
	}

	public float GetHeightAbs()
	{
		return Mathf.Abs( transform.localScale.y );
	}

	public Vector3 GetRaycastHitPoint()
	{
		return m_vRaycastHitPoint;
	}

	public bool IsAlignment( int x, int y )
	{
		return m_iAlignmentX == x && m_iAlignmentY == y;
	}

	public bool IsVisible()
	{
		// This is false while any parent is inactive, even after SetVisible(true).
		return gameObject.activeInHierarchy;
	}

	public DatabaseEntry GetDBE()
	{
		return m_DBE;
	}

	public Handle GetHandle()
	{
		return m_iHandle;
	}
}
