/*
 * Cycles the renderer's _MainTex through m_Textures, advancing one every m_fInterval seconds and
 * wrapping after the last.
 */
using UnityEngine;

public class TextureChanger : MonoBehaviour {
	
	public Texture2D[] m_Textures;
	public float m_fInterval = 2.0f;
	
	private float m_fTimer;
	private int m_iCurrent;
	
	void Update(){
		
		m_fTimer += Time.deltaTime;
		if(m_fTimer >= m_fInterval){
			// Resetting to zero drops any overshoot.
			m_fTimer = 0.0f;
			
			m_iCurrent ++;
			if(m_iCurrent >= m_Textures.Length)
				m_iCurrent = 0;
			
			ApplyCurrentTexture();
		}
	}
	
	
	private void ApplyCurrentTexture(){
		
		this.GetComponent<Renderer>().material.SetTexture("_MainTex", m_Textures[m_iCurrent]);
		
	}
}
