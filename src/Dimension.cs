/*
 * Draws a measurement arrow of length m_fValue along the object's forward axis and labels it on
 * screen. SetValue stores the length, moves the end tip and stretches the line. OnGUI projects the
 * arrow's midpoint through the FlatEditor camera and draws the value, or a custom label, in a box
 * centered there. The static ms_bMetricUnits switches the units for every dimension at once.
 */
using UnityEngine;

public class Dimension : MonoBehaviour
{
    public static bool ms_bMetricUnits = true;

    public bool m_bMeters = false;

    public float m_fValue = 1.0f;

    public Transform m_StartTip;

    public Transform m_EndTip;

    public Transform m_Line;


    private bool m_bDisplayLabel = false;

    private Vector3 m_vTextPoint = Vector3.zero;

    private Vector2 m_vUISize = Vector2.zero;

    private string m_sValue = "1.0";

    private bool m_bDisplay = true;

    private string m_sLabel = "?";

    private float m_fWidth = 1.0f;

    void Awake()
    {
        // instantiate material for each object 
        Renderer[] rs = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rs)
        {
            // Each renderer gets its own material copy, so SetColor tints only this dimension and
            // not others that share the material.
            r.material = new Material(r.material);
        }
    }

    // Update is called once per frame
    void Update() 
    {        
    }

    void OnGUI()
    {
        if (m_bDisplay)
        {
            // GUI coordinates start at the top left, so the box below flips y using Screen.height.
            m_vTextPoint = FlatEditor.GetInstance().m_Camera.WorldToScreenPoint(transform.position + 0.5f * m_fValue * transform.forward);
            if (m_bDisplayLabel)
            {
                m_sValue = m_sLabel;
            }
            else if (ms_bMetricUnits)
            {
                if (m_bMeters)
                {
                    m_sValue = "" + ((int)(m_fValue));
                }
                else
                {
                    // Shown in whole centimetres, truncated. For example, 2.5 gives "250".
                    m_sValue = "" + ((int)(m_fValue * 100));
                }
            }
            else
            {
                if (m_bMeters)
                {
                    // Divides by 0.3048 metres per foot, so 3.0 gives 9.84, shown as "9 ft.".
                    m_sValue = "" + ((int)(m_fValue / 0.3048f)) + " ft.";
                }
                else
                {
                    // Centimetres are divided by 2.54 per inch, so 2.5 gives 98.4, shown as 98
                    // followed by an inch mark.
                    m_sValue = "" + ((int)(m_fValue * 100 / 2.54f)) + "\u0022";
                }
            }
            m_vUISize = FlatEditor.GetInstance().m_GS_DimensionTxt.CalcSize(new GUIContent(m_sValue));
            GUI.Box(new Rect(m_vTextPoint.x - (m_vUISize.x) * 0.5f, Screen.height - m_vTextPoint.y - (m_vUISize.y) * 0.5f, m_vUISize.x, m_vUISize.y), m_sValue, FlatEditor.GetInstance().m_GS_DimensionTxt);
        }
    }

    public void SetValue(float f)
    {
        m_fValue = f;
        Refresh();
    }

    public void SetLabel(bool s, string l)
    {
        m_bDisplayLabel = s;
        m_sLabel = l;
    }

    public void SetWidth(float w)
    {
        // Width is applied only in Refresh, so it takes effect at the next SetValue.
        m_fWidth = w;
    }

    public void SetDisplay(bool s)
    {
        m_bDisplay = s;
    }

    public void SetColor(Color col)
    {
        Renderer[] rs = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rs)
        {
            r.material.SetColor("_TintColor", col);
        }
    }

    public void SetVisible(bool s)
    {
        // Disabling the component also stops OnGUI, so the text label hides along with the meshes.
        this.enabled = s;
        Renderer[] rs = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rs)
        {
            r.enabled = s;
        }
    }

    private void Refresh()
    {
        // The end tip sits 0.15 short of the full length, and the line's z scale is (length − 0.3)
        // / 0.7. For example, a length of 1.0 puts the tip at 0.85 and gives a scale of 1.0.
        m_EndTip.localPosition = Vector3.forward * (m_fValue - 0.15f);
        m_EndTip.localScale = new Vector3(m_fWidth, m_fWidth, 1.0f);
        m_StartTip.localScale = new Vector3(m_fWidth, m_fWidth, 1.0f);
        m_Line.localScale = new Vector3(m_fWidth, m_fWidth, (m_fValue - 0.3f) / (0.7f));     
    }

    public string GetLabel()
    {
        return m_sLabel;
    }
}
