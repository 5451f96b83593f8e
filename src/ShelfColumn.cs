/*
 * Builds a vertical stack of shelf copies between the column's base and its usable height. Start
 * takes the first child as a hidden template, so it must run before the first Refresh. Update then
 * calls Refresh every frame, which destroys the previous copies and makes new ones spaced by the
 * inter-shelf distance. The string value shows that distance in whole centimetres or inches for
 * display.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShelfColumn : MonoBehaviour 
{
	public VertexDimension m_HeightDim;
	public VertexDimension m_MinusHeightDim;
	public float m_fHeightOffset;

	public VertexDimension m_WidthDim;
	public VertexDimension m_DepthDim;

	public float m_fInterShelfDistance = 0.2f;
	public string m_sValue = "0.2";

	private GameObject m_ShelfTemplate;

	private int m_iCount = 1;
	private List<GameObject> m_Shelves = new List<GameObject>();

	// Use this for initialization
	void Start() 
	{
		m_ShelfTemplate = transform.GetChild( 0 ).gameObject;
		m_ShelfTemplate.SetActive( false );

		if( CustomFurnitureCreator.ms_bMetricUnits )
		{
			// For example, 0.2 m gives "20".
			m_sValue = "" + Mathf.Abs( Mathf.CeilToInt( m_fInterShelfDistance * 100.0f ) );
		}
		else
		{
			// For example, 0.2 m is 20 / 2.54 = 7.87 inches, which rounds up to "8".
			m_sValue = "" + Mathf.Abs( Mathf.CeilToInt( m_fInterShelfDistance * 100.0f / 2.54f ) );
		}
	}

	// Update is called once per frame
	void Update() {
		Refresh();
	}

	public void Refresh()
	{
		// Clearing first stops the shelves from adding up across the per-frame refreshes.
		Clear();

		if( m_MinusHeightDim != null )
		{
			// The usable height is divided by the spacing, minus one, so no shelf sits on the top
			// edge. For example, height 1.0, offset 0.1 and spacing 0.2 give floor(4.5) - 1 = 3
			// shelves, at 0.2, 0.4 and 0.6 above the origin. A zero or negative count creates
			// nothing.
			m_iCount = Mathf.FloorToInt( ( m_HeightDim.GetValueAbs() - m_MinusHeightDim.GetValueAbs() ) / m_fInterShelfDistance ) - 1;
		}
		else
		{
			m_iCount = Mathf.FloorToInt( ( m_HeightDim.GetValueAbs() - m_fHeightOffset ) / m_fInterShelfDistance ) - 1;
		}

		for( int i = 0; i < m_iCount; ++i )
		{
			GameObject go = GameObject.Instantiate( m_ShelfTemplate ) as GameObject;
			go.transform.parent		= transform;
			go.transform.position	= transform.position + Vector3.up * m_fInterShelfDistance * ( i + 1 );
			go.transform.rotation	= m_ShelfTemplate.transform.rotation;
			go.SetActive( true );
			m_Shelves.Add( go );
		}
	}

	private void Clear()
	{
		for( int i = 0; i < m_Shelves.Count; ++i )
		{
			GameObject.Destroy( m_Shelves[i] );
		}
		m_Shelves.Clear();
	}
	
	public void SetInterShelfDistance( float f, string sVal )
	{
		m_fInterShelfDistance = f;

		// The clamp to [0.01, 1.0] keeps the division in Refresh away from zero. The display
		// string is stored exactly as passed.
		if( m_fInterShelfDistance > 1.0f ) m_fInterShelfDistance = 1.0f;
		else if( m_fInterShelfDistance < 0.01f ) m_fInterShelfDistance = 0.01f;

		m_sValue = sVal;
	}

	public int GetShelvesCount()
	{
		return m_iCount;
	}

	public float GetInterShelfDistance()
	{
		return m_fInterShelfDistance;
	}
	
	public float GetWidth()
	{
		return Mathf.Abs( m_WidthDim.GetValue() );
	}
	
	public float GetDepth()
	{
		return Mathf.Abs( m_DepthDim.GetValue() );
	}
	
	public string GetStringValue()
	{
		return m_sValue;
	}
}
