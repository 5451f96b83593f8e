/*
 * Draws a mirror-like reflection into a texture on this object's own material. A child camera
 * named ReflectionCamera renders into a RenderTexture made in Start, and each LateUpdate turns
 * that camera to mirror the main camera's view across the object's right axis, switching it off
 * when the main camera is out of range. RefreshMaterial flips and offsets the texture so the image
 * reads as a mirror.
 */
using UnityEngine;

/*
	This script is not in use, but is left as an example if some time in the future we need some reflections.
*/

public class DynamicMirror : MonoBehaviour
{
	public bool m_bFlatAxis;
	public string mainCameraName = string.Empty;
	public int m_iRTTWidth = 256;
	public int m_iRTTHeight = 256;
	public float m_fRange = 10.0f;
	public float m_fReflectionScale = 1.0f;

    Camera m_ReflectionCamera;
	RenderTexture m_RTT;
	Camera m_MainCamera;

	Material m_Material; 
	Vector3 m_vTemp = Vector3.zero;
	Vector2 m_vMatOffset = Vector2.zero;
	Vector2 m_vMatTiling = Vector2.one;

	public bool m_bAutoRefresh = true;

	// Use this for initialization
	void Start ()
	{
		m_ReflectionCamera  = transform.Find("ReflectionCamera").GetComponent<Camera>();
		m_RTT = new RenderTexture(m_iRTTWidth, m_iRTTHeight, 24);
		m_RTT.hideFlags = HideFlags.DontSave;
		m_ReflectionCamera.targetTexture = m_RTT;

		m_Material = new Material(GetComponent<Renderer>().material);
		GetComponent<Renderer>().material = m_Material;
		m_Material.SetTexture ("_MainTex", m_RTT);

		RefreshMaterial();	

		// An empty name falls back to Camera.main; otherwise the named object must exist and carry
		// a Camera.
		if(mainCameraName != string.Empty)
		{
			m_MainCamera = GameObject.Find(mainCameraName).GetComponent<Camera>();
		}
		else
		{
			m_MainCamera = Camera.main;
		}
	}

	// Update is called once per frame
	void LateUpdate ()
	{
		//reflection camera
		m_vTemp = transform.position - m_MainCamera.transform.position;
		// transform.right has unit length, so Reflect keeps the vector's length and the range test
		// below still measures the distance from camera to mirror.
		m_vTemp = Vector3.Reflect(m_vTemp, transform.right);
		if(m_vTemp.magnitude <= m_fRange)
		{
			m_ReflectionCamera.GetComponent<Camera>().enabled = true;
	
			m_vTemp.y = -m_vTemp.y;
			if(m_bFlatAxis)
			{
				m_vTemp.y = 0.0f;
			}
			{
				m_ReflectionCamera.transform.LookAt(m_ReflectionCamera.transform.position - m_vTemp, Vector3.up);
			}
		}
		else
		{
			m_ReflectionCamera.GetComponent<Camera>().enabled = false;
		}

		if(m_bAutoRefresh)
		{
			RefreshMaterial();
		}
	}
	
	
	void RefreshMaterial()
	{
		float fReflectionScale = m_fReflectionScale;

		//update
		m_vMatTiling = new Vector2(-transform.localScale.x * fReflectionScale, transform.localScale.y * fReflectionScale);
		// Example: localScale (1,1) with scale 1 gives tiling (-1,1) and offset (1,0), so u runs
		// from 1 down to 0 and the image is flipped left to right.
		m_vMatOffset = new Vector2(0.5f * (1.0f +transform.localScale.x*fReflectionScale), 0.5f * (1.0f -transform.localScale.y*fReflectionScale));

	    m_Material.SetTextureScale("_MainTex", m_vMatTiling);
	    m_Material.SetTextureOffset("_MainTex", m_vMatOffset);

	}
}
