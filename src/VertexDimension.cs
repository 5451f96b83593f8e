using UnityEngine;

/// <summary>
/// Drives one measurement of a custom furniture piece along a single local axis. m_fValue stays
/// clamped between the min and max limits.
/// </summary>
public class VertexDimension : MonoBehaviour {
  // This class is meant to help make the process of creating simple furniture easier.
  // Thie current implementation allows to set up width, dept, or height measurements.
  // Once this measurement is deemed as a custom-purpose width, depth (or height) for
  // the furniture, it can easiliy be re-utilized in this way, adjusting any mesh within
  // the "pivot" GameObject.
  // Also, it is easy to attach some geometry to the dimension line, to act as an extra
  // measurements line (to communicate with the user), and then bing it to the asset at hand.

  public Dir m_iDirection = Dir.Z;
  public string m_sNameID = "Width";
  public float m_fValue = 1f;
  public float m_fMinValue = 0.5f;
  public float m_fMaxValue = 1.5f;
  public bool m_bDefaultValue = false;
  public float m_fDefaultValue = 0f;
  private float m_fInitValue = 1f;
  public string m_sValue = "1.0";

  public enum Dir {
    X, Y, Z
  }
  public enum Mode {
    ONE_SIDED, TWO_SIDED, SELF
  }
  public Mode m_iMode = Mode.ONE_SIDED;

  // Negative
  public bool m_bNegative = false;

  private VertexLink m_Start;
  private VertexLink m_End;
  private Dimension m_Dimension = null;
  private Vector3 m_vTemp = Vector3.zero;

  void Awake () {
    if (m_iMode == Mode.TWO_SIDED) {
      m_Start = transform.Find ("Start").GetComponent<VertexLink> ();
      m_End = transform.Find ("End").GetComponent<VertexLink> ();
      // TWO_SIDED measures the distance between the Start and End children; both children must
      // exist or Find returns null and this throws.
      m_fValue = Mathf.Abs (m_Start.transform.localPosition [(int) m_iDirection] - m_End.transform.localPosition [(int) m_iDirection]);
    } else if (m_iMode == Mode.ONE_SIDED) {
      m_Start = transform.Find ("Start").GetComponent<VertexLink> ();
      // ONE_SIDED reads the signed Start offset, so a negative value is possible.
      m_fValue = m_Start.transform.localPosition [(int) m_iDirection];
    } else {
      // SELF uses this object's own local offset along the axis.
      m_fValue = transform.localPosition [(int) m_iDirection];
    }

    // Initial values
    m_fInitValue = m_fValue;
    // Set the min and max ranges
    if (m_sNameID == "OverFloor") {
      // Special case of "overfloor"
      m_fMinValue = 0f;
      m_fMaxValue = 2.5f;
    } else {
      // The default range is 0.1x to 3x the initial value; 0.8 gives 0.08 to 2.4, and the lower
      // limit is then raised to 0.1.
      m_fMinValue = 0.1f * m_fValue;
      m_fMaxValue = 3f * m_fValue;
      // For negative values the limits are inverted: -0.8 gives -0.08 and -2.4, and the first is
      // then pushed to -0.1.
      if (m_fInitValue < 0) {
        if (m_fMinValue < -0.1f)
          m_fMinValue = -0.1f;
      } else {
        if (m_fMinValue < 0.1f)
          m_fMinValue = 0.1f;
      }
    }
    // Is it a negative?
    m_bNegative = m_fMaxValue < m_fMinValue;
    if (CustomFurnitureCreator.ms_bMetricUnits)
      m_sValue = "" + Mathf.Abs (Mathf.RoundToInt (m_fValue * 100));
    else
      m_sValue = "" + Mathf.Abs (Mathf.CeilToInt (m_fValue * 100 / 2.54f));
    // Awake runs before any Start, so the limits are in place before a default value is applied.
    SetValue (m_fValue, m_sValue);
  }

  // Use this for initialization
  void Start () {
    // The default value is clamped by the limits computed in Awake.
    if (m_bDefaultValue) {
      if (CustomFurnitureCreator.ms_bMetricUnits)
        SetValue (m_fDefaultValue, "" + Mathf.Abs (Mathf.CeilToInt (m_fDefaultValue * 100)));
      else
        SetValue (m_fDefaultValue, "" + Mathf.Abs (Mathf.CeilToInt (m_fDefaultValue * 100 / 2.54f)));
    }
  }

  // Update is called once per frame
  void Update () {
    if (m_iMode == Mode.TWO_SIDED) {
      m_vTemp = m_Start.transform.localPosition;
      // TWO_SIDED keeps the two ends symmetric about this object's origin, each half the value
      // away.
      m_vTemp [(int) m_iDirection] = m_fValue * 0.5f;
      m_Start.transform.localPosition = m_vTemp;
      m_Start.Refresh ();
      m_vTemp = m_End.transform.localPosition;
      m_vTemp [(int) m_iDirection] = -m_fValue * 0.5f;
      m_End.transform.localPosition = m_vTemp;
      m_End.Refresh ();

      // The line is re-centred on the Start side only for X and Z; Y keeps its current position.
      if (m_Dimension != null) {
        if (m_iDirection == Dir.X) {
          m_Dimension.transform.localPosition = Vector3.right * 0.5f * m_fValue;
        } else if (m_iDirection == Dir.Z) {
          m_Dimension.transform.localPosition = -Vector3.forward * 0.5f * m_fValue;
        }
      }
    } else if (m_iMode == Mode.ONE_SIDED) {
      m_vTemp = m_Start.transform.localPosition;
      m_vTemp [(int) m_iDirection] = m_fValue;
      m_Start.transform.localPosition = m_vTemp;
      m_Start.Refresh ();
    } else {
      m_vTemp = transform.localPosition;
      m_vTemp [(int) m_iDirection] = m_fValue;
      transform.localPosition = m_vTemp;
    }

    if (m_Dimension != null) {
      // The line always shows the magnitude, since negative dimensions are mirrored rather than
      // signed.
      m_Dimension.SetValue (Mathf.Abs (m_fValue));
    }
  }

  // Setters and Getters
  public void SetValue (float v, string s) {
    // This function is meant exclusively for the mass crafting internal processing of
    // values, it creates a filter for the process specificly
    // Too big?
    m_fValue = v;
    if (m_bNegative) {
      if (m_fValue > m_fMinValue)
        m_fValue = m_fMinValue;
      else if (m_fValue < m_fMaxValue)
        m_fValue = m_fMaxValue;
    } else {
      if (m_fValue > m_fMaxValue)
        m_fValue = m_fMaxValue;
      // Too small?
      else if (m_fValue < m_fMinValue)
        m_fValue = m_fMinValue;
    }
    m_sValue = s;
  }

  public void CreateDimension (GameObject prefab, Color col) {
    // Only one measurement line per dimension; call ClearDimension first to rebuild it.
    if (m_Dimension != null)
      return;

    GameObject go = GameObject.Instantiate (prefab) as GameObject;
    m_Dimension = go.GetComponent<Dimension> ();
    m_Dimension.transform.parent = transform;
    m_Dimension.transform.localPosition = Vector3.zero;

    m_Dimension.SetValue (Mathf.Abs (m_fValue));
    m_Dimension.SetDisplay (false);
    m_Dimension.SetColor (col);
    // The line starts hidden; ShowDimension toggles its renderers later.
    m_Dimension.SetWidth (0.4f);

    Vector3 vRight = Vector3.right;

    // vRight becomes the line's forward direction through LookRotation.
    if (m_iMode == Mode.SELF) {
      if (m_iDirection == Dir.Z) {
        vRight = Vector3.down;
      }
    } else {
      if (m_iDirection == Dir.Z) {
        vRight = m_bNegative ? -transform.forward : transform.forward;
      } else if (m_iDirection == Dir.Y) {
        vRight = m_bNegative ? Vector3.down : Vector3.up;
      } else if (m_iDirection == Dir.X) {
        vRight = -transform.right;
      }
    }

    m_Dimension.transform.rotation = Quaternion.LookRotation (vRight);
  }
  public void ClearDimension () {
    if (m_Dimension != null) {
      // DestroyImmediate is used so it also works in the editor outside play mode.
      GameObject.DestroyImmediate (m_Dimension.gameObject);
      m_Dimension = null;
    }
  }
  public void ShowDimension (bool s) {
    if (m_Dimension != null) {
      Renderer[] renderers = m_Dimension.GetComponentsInChildren<Renderer> ();
      foreach (Renderer r in renderers) {
        r.enabled = s;
      }
    }
  }

  // Getters & Setters
  public float GetValue () { return m_fValue; }
  public float GetValueAbs () { return Mathf.Abs (m_fValue); }
  public float GetMinValue () { return m_fMinValue; }
  public float GetMaxValue () { return m_fMaxValue; }
  public float GetMinValueAbs () { return Mathf.Abs (m_fMinValue); }
  public float GetMaxValueAbs () { return Mathf.Abs (m_fMaxValue); }
  /// <summary>
  /// Ratio to the value measured in Awake, e.g. 1.2 / 0.8 = 1.5; it is unguarded against a zero
  /// initial value.
  /// </summary>
  public float GetRatio () { return m_fValue / m_fInitValue; }
  public string GetStringValue () { return m_sValue; }
}
