/*
 * Animates a child named "ChristmasLights" by sliding its main and illumination texture offsets
 * sideways at m_fLightSpeed UV units per second.
 */
using UnityEngine;

public class ChristmasTree : MonoBehaviour
{
	private Material m_LightsMat;
	
	public float m_fLightSpeed = 1.0f;
	
	private Vector2 m_vLightsOffset = Vector2.zero;
	
	private void  Start ()
	{
		m_LightsMat = transform.Find("ChristmasLights").gameObject.GetComponent<Renderer>().material;
	}
	
	private void  Update ()
	{
		m_vLightsOffset.x += m_fLightSpeed * Time.deltaTime;
		
		m_LightsMat.SetTextureOffset("_MainTex",m_vLightsOffset);
		m_LightsMat.SetTextureOffset("_Illum",m_vLightsOffset);
	}
}
