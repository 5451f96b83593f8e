/*
 * A single shared set of IMGUI helpers that draw buttons, icon buttons with hover tooltips and
 * backgrounds using the public styles. It also exposes a pulse value that Update advances every
 * frame. Awake registers the instance, and OnDestroy clears it only if it is still the current
 * one.
 */
using UnityEngine;

public class CommonGUI : MonoBehaviour 
{
	static CommonGUI ms_Instance = null;
	
	public GUIStyle				m_GS_Tooltip;
	public GUIStyle				m_GS_Buttons;
	public GUIStyle				m_GS_Background;

	
	float						m_fSinTimer;
	float						m_fPulseValue;
	
	public static CommonGUI GetInstance()
	{
		return ms_Instance;
	}
	
	void Awake()
	{
		ms_Instance = this;
	}
	void OnDestroy()
	{
		if (ms_Instance == this)
		{
			ms_Instance = null;
		}
	}
	
	void Update()
	{
		m_fSinTimer += Time.deltaTime;
		// The absolute sine keeps the pulse between 0 and 1, peaking every pi seconds.
		m_fPulseValue = Mathf.Abs(Mathf.Sin(m_fSinTimer)); 
	}
	
	public bool Button(Rect r)
	{
		return GUI.Button(r, string.Empty, m_GS_Buttons);
	}
	
	public bool Button(Rect r, string sCaption)
	{
		return GUI.Button(r, sCaption, m_GS_Buttons);	
	}

	public bool TooltipIconButton(Rect r, Texture2D icon, string tooltip)
	{
		bool bRes = GUI.Button(r, string.Empty, m_GS_Buttons);
		GUI.DrawTexture(r, icon);
		// The tooltip is drawn 20 pixels right of the cursor, 200 pixels wide, with its height
		// fitted to the text.
		if(r.Contains(Event.current.mousePosition))
		{
			float fWidth = 200;
			float fHeight = m_GS_Tooltip.CalcHeight(new GUIContent(tooltip), fWidth);
			GUI.Box(new Rect(Event.current.mousePosition.x+20, Event.current.mousePosition.y, fWidth, fHeight), tooltip, m_GS_Tooltip);
		}
		return bRes;
	}
	
	public void DrawBackground(Rect r)
	{
		GUI.Box(r, string.Empty, m_GS_Background);
		if(r.Contains(Event.current.mousePosition))
		{
			MainControllerBehaviour.Get.MouseIsOnGui();
		}
	}
	
	public float GetPulseValue()
	{
		return m_fPulseValue;	
	}
}
