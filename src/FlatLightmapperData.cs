/*
 * Holds one flat rectangle to be baked: its world origin, two axis directions, signed size and
 * normal, together with its own texture and a cursor over the texels. FlatLightmapper sets the
 * colour for the current texel and calls RenderPixel, which stores it, moves the cursor row by row
 * and reports when the texture is full. GetCurrentPoint turns the cursor into a world point for
 * the next sample.
 */
using UnityEngine;

public class FlatLightmapperData {
	// size must be power of 2!
	private int m_iSizeX;
	private int m_iSizeY;
	
	// texture created from the frame
	private Texture2D m_Texture;
	
	// current point we're lightmapping
	private int m_iPixelX = 0;
	private int m_iPixelY = 0;
	private float m_fNormX = 0.0f;
	private float m_fNormY = 0.0f;
	
	// precalculated 'bounding box'
	private GameObject m_Object; //received properties
	private float m_fWidth = 1.0f;
	private float m_fHeight = 1.0f;
	private Vector3 m_vUVOriginPoint = Vector3.zero;
	private Vector3 m_vUVDirX = Vector3.forward;
	private Vector3 m_vUVDirY = Vector3.right;
	private Vector3 m_vNormal = Vector3.up;
	
	// current color value
	private Color m_cCurrentColor = Color.black;

	public FlatLightmapperData(GameObject go, float fWidth, float fHeight, Vector3 vOrigin, Vector3 vDirX, Vector3 vDirY, Vector3 vNormal)
	{
		m_Object = go;
		
		m_fWidth = fWidth;
		m_fHeight = fHeight;
		
		m_vUVOriginPoint = vOrigin;
		m_vUVDirX = vDirX;
		m_vUVDirY = vDirY;
		m_vNormal = vNormal;
		
		float fDivider = 64.0f;
		// About 23.7 texels per unit, rounded to a power of two. For example, a width of 3 gives
		// 71, which becomes 64; a width of 50 gives 1185, which is clamped to 1024.
		m_iSizeX = Mathf.ClosestPowerOfTwo(Mathf.RoundToInt(fDivider/2.7f*Mathf.Abs(m_fWidth)));
		m_iSizeY = Mathf.ClosestPowerOfTwo(Mathf.RoundToInt(fDivider/2.7f*Mathf.Abs(m_fHeight)));

		// Very small faces still get at least a 2x2 texture.
		if (m_iSizeX < 2) m_iSizeX = 2;
		if (m_iSizeY < 2) m_iSizeY = 2;

		if (m_iSizeX > 1024)
		{
			m_iSizeX = 1024;
		}
		if (m_iSizeY > 1024)
		{
			m_iSizeY = 1024;
		}

		m_Texture = new Texture2D(m_iSizeX, m_iSizeY, TextureFormat.RGB24, false);
	}
	
	public void SetCurrentColor(Color c)
	{
		m_cCurrentColor = c;
	}
	public void AddCurrentColor(Color c)
	{
		m_cCurrentColor += c;
	}
	
	public bool RenderPixel()
	{
		// In RGB24 the summed light is stored as 8-bit channels, so values above 1 saturate.
		m_Texture.SetPixel(m_iPixelX, m_iPixelY, m_cCurrentColor);
		
		m_iPixelX++;
		if (m_iPixelX >= m_iSizeX)
		{
			m_iPixelX = 0;
			m_iPixelY++;
			
			if (m_iPixelY >= m_iSizeY)
			{
				// Apply uploads all the SetPixel writes at once, only after the final texel.
				m_Texture.Apply();
				return true;
			}
		}
		
		// Updated after the cursor advances, so GetCurrentPoint gives the next texel's position.
		// Pixel 4 of 8 across a width of 2.7 maps to 1.35 units from the origin.
		m_fNormX = ((float)m_iPixelX)/(m_iSizeX);
		m_fNormY = ((float)m_iPixelY)/(m_iSizeY);
		return false;
	}
	
	public void RefreshMaterial()
	{
		m_Object.GetComponent<Renderer>().material.SetTexture("_Illum", m_Texture);
		// A negative width or height flips the texture so it lines up with a mirrored object.
		m_Object.GetComponent<Renderer>().material.SetTextureScale("_Illum", new Vector2(Mathf.Sign(m_fWidth), Mathf.Sign(m_fHeight)));
	}

	public GameObject GetObject()
	{
		return m_Object;
	}
	public Vector3 GetNormal()
	{
		return m_vNormal;
	}
	public Vector3 GetForward()
	{
		return m_vUVDirX;
	}
	public int GetSizeX()
	{
		return m_iSizeX;
	}
	public int GetSizeY()
	{
		return m_iSizeY;
	}
	public Vector3 GetCurrentPoint()
	{
		// The absolute size is used because mirroring is already handled by the chosen origin and
		// axis directions.
		return m_vUVOriginPoint + m_vUVDirX*m_fNormX*Mathf.Abs(m_fWidth) + m_vUVDirY*m_fNormY*Mathf.Abs(m_fHeight);
	}
}
