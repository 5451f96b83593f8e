/*
 * Lets the user drag a picture on a wall with the mouse to move or resize it while it is in edit
 * mode. Awake finds an image child and four corner markers. In edit mode, each frame Update
 * highlights the corner or image under the cursor; holding the left button locks that target until
 * release. Dragging a corner goes through OffsetCorner, which moves that corner and its two
 * neighbours and then refits the image between them. Dragging the image instead slides the whole
 * element in its own plane. OnSelected and OnDeselected switch edit mode and corner visibility
 * through SetEditMode.
 */
using UnityEngine;

public class WallElement : MonoBehaviour
{
	private bool m_bEditMode;
	private GameObject m_Image;
	public Material m_DefaultCornerMat;
	public Material m_HighCornerMat;
	private string m_sImageName = "UNNAMED";
	/// <summary>
	/// True while the whole element is being dragged; cleared when the button is released.
	/// </summary>
	public bool m_bLocked;
	/// <summary>
	/// RefreshCorners places these at half the image scale: 0 at (+x,+y), 1 at (+x,−y), 2 at
	/// (−x,+y), 3 at (−x,−y).
	/// </summary>
	private GameObject[] m_Corners = new GameObject[4];
	/// <summary>
	/// The corner being dragged, or null when no corner drag is active.
	/// </summary>
	private GameObject m_LockedCorner;

	private void Awake()
	{
		m_Image = transform.Find("Image").gameObject;
		m_Corners[0] = transform.Find("Corner_LU").gameObject;
		m_Corners[1] = transform.Find("Corner_LD").gameObject;
		m_Corners[2] = transform.Find("Corner_RU").gameObject;
		m_Corners[3] = transform.Find("Corner_RD").gameObject;
		ShowCorners(false);
	}

	private void Update()
	{
		if (m_bEditMode)
		{
			RaycastHit raycastHit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			GameObject gameObject = null;
			bool flag = false;
			// Every corner is reset to the default material each frame, and the branches below
			// reapply highlights.
			foreach (GameObject obj in m_Corners)
			{
				obj.GetComponent<Renderer>().material = m_DefaultCornerMat;
			}
			// Hover testing is skipped during a drag, so the dragged target keeps its highlight
			// and no other target can be picked.
			if (m_LockedCorner == null && !m_bLocked)
			{
				foreach (GameObject gameObject2 in m_Corners)
				{
					if (gameObject2.GetComponent<Collider>().Raycast(ray, out raycastHit, 1000f))
					{
						gameObject2.GetComponent<Renderer>().material = m_HighCornerMat;
						// Writes 3 to FlatEditor's m_iExternalSelectionBlock whenever a corner is
						// hovered, and also on every frame the button is held.
						FlatEditor.GetInstance().m_iExternalSelectionBlock = 3;
						gameObject = gameObject2;
						break;
					}
				}
				// Corners take priority over the image. Hovering the image highlights all four
				// corners.
				if (gameObject == null && m_Image.GetComponent<Collider>().Raycast(ray, out raycastHit, 1000f))
				{
					flag = true;
					foreach (GameObject obj2 in m_Corners)
					{
						obj2.GetComponent<Renderer>().material = m_HighCornerMat;
					}
				}
			}
			else if (m_LockedCorner != null)
			{
				m_LockedCorner.GetComponent<Renderer>().material = m_HighCornerMat;
			}
			if (Input.GetMouseButton(0))
			{
				// A held frame with a hovered target locks that target, and later frames keep it
				// even if the cursor leaves it.
				if (m_LockedCorner == null && gameObject != null)
				{
					m_LockedCorner = gameObject;
				}
				if (!m_bLocked && flag)
				{
					m_bLocked = true;
				}
				FlatEditor.GetInstance().m_iExternalSelectionBlock = 3;
				// The dot product flips mouse direction when the element faces away. For example,
				// if its right is opposite the camera's right, the result is −1 and dragging right
				// moves it left in local terms. The offset is 0.1 per unit of mouse axis.
				float num = Vector3.Dot(base.transform.right, Camera.main.transform.right);
				float offX = num * Input.GetAxis("Mouse X") * 0.1f;
				num = Vector3.Dot(base.transform.up, Camera.main.transform.up);
				float offY = num * Input.GetAxis("Mouse Y") * 0.1f;
				if (m_LockedCorner != null)
				{
					OffsetCorner(m_LockedCorner, offX, offY);
					return;
				}
				if (m_bLocked)
				{
					// Moving the whole element is 2.5 times faster than moving a corner.
					Offset(offX * 2.5f, offY * 2.5f);
					return;
				}
			}
			else
			{
				m_LockedCorner = null;
				m_bLocked = false;
			}
		}
	}

	public void SetImage(Texture2D tex, string sImageName)
	{
		m_sImageName = sImageName;
		m_Image.GetComponent<Renderer>().material = new Material(m_Image.GetComponent<Renderer>().material);
		m_Image.GetComponent<Renderer>().material.SetTexture("_MainTex", tex);
	}

	public void SetSize(float fWidth, float fHeight)
	{
		m_Image.transform.localScale = new Vector3(fWidth, fHeight, 1f);
		RefreshCorners();
	}

	public void ChangeHeight(float fHeight)
	{
		// Keeps the aspect ratio: a 2 × 1 image with ChangeHeight(0.5) becomes 1 × 0.5.
		float num = m_Image.transform.localScale.x / m_Image.transform.localScale.y;
		SetSize(num * fHeight, fHeight);
	}

	public void Set(Vector3 vPoint, Vector3 vNormal)
	{
		base.transform.position = vPoint;
		// The element faces along vNormal, with world up as its up.
		base.transform.rotation = Quaternion.LookRotation(vNormal, Vector3.up);
	}

	public void SetEditMode(bool s)
	{
		m_bEditMode = s;
		ShowCorners(s);
	}

	private void ShowCorners(bool s)
	{
		foreach (GameObject gameObject in m_Corners)
		{
			gameObject.SetActive(s);
		}
	}

	public void RefreshCorners()
	{
		m_Corners[0].transform.localPosition = new Vector3(m_Image.transform.localScale.x * 0.5f, m_Image.transform.localScale.y * 0.5f, 0f);
		m_Corners[1].transform.localPosition = new Vector3(m_Image.transform.localScale.x * 0.5f, -m_Image.transform.localScale.y * 0.5f, 0f);
		m_Corners[2].transform.localPosition = new Vector3(-m_Image.transform.localScale.x * 0.5f, m_Image.transform.localScale.y * 0.5f, 0f);
		m_Corners[3].transform.localPosition = new Vector3(-m_Image.transform.localScale.x * 0.5f, -m_Image.transform.localScale.y * 0.5f, 0f);
	}

	private void OffsetCorner(GameObject corner, float fOffX, float fOffY)
	{
		// The sign flips make a positive sum mean outward for each corner. The corner then moves
		// along its direction from the centre, not straight with the mouse. Example: corner 0 at
		// (1, 0.5) with offX 0.1 and offY 0 moves to about (1.089, 0.545).
		if (corner == m_Corners[2] || corner == m_Corners[3])
		{
			fOffX = -fOffX;
		}
		if (corner == m_Corners[1] || corner == m_Corners[3])
		{
			fOffY = -fOffY;
		}
		float num = fOffX + fOffY;
		corner.transform.localPosition += corner.transform.localPosition.normalized * num;
		// The two neighbours sharing an x or y with the dragged corner are aligned to it so the
		// corners stay a rectangle. The opposite corner does not move.
		if (corner == m_Corners[0])
		{
			m_Corners[1].transform.localPosition = new Vector3(m_Corners[0].transform.localPosition.x, m_Corners[1].transform.localPosition.y, m_Corners[1].transform.localPosition.z);
			m_Corners[2].transform.localPosition = new Vector3(m_Corners[2].transform.localPosition.x, m_Corners[0].transform.localPosition.y, m_Corners[2].transform.localPosition.z);
		}
		else if (corner == m_Corners[1])
		{
			m_Corners[0].transform.localPosition = new Vector3(m_Corners[1].transform.localPosition.x, m_Corners[0].transform.localPosition.y, m_Corners[1].transform.localPosition.z);
			m_Corners[3].transform.localPosition = new Vector3(m_Corners[3].transform.localPosition.x, m_Corners[1].transform.localPosition.y, m_Corners[2].transform.localPosition.z);
		}
		else if (corner == m_Corners[2])
		{
			m_Corners[3].transform.localPosition = new Vector3(m_Corners[2].transform.localPosition.x, m_Corners[3].transform.localPosition.y, m_Corners[1].transform.localPosition.z);
			m_Corners[0].transform.localPosition = new Vector3(m_Corners[0].transform.localPosition.x, m_Corners[2].transform.localPosition.y, m_Corners[2].transform.localPosition.z);
		}
		else if (corner == m_Corners[3])
		{
			m_Corners[2].transform.localPosition = new Vector3(m_Corners[3].transform.localPosition.x, m_Corners[2].transform.localPosition.y, m_Corners[1].transform.localPosition.z);
			m_Corners[1].transform.localPosition = new Vector3(m_Corners[1].transform.localPosition.x, m_Corners[3].transform.localPosition.y, m_Corners[2].transform.localPosition.z);
		}
		// The image is centred at the corners' average and scaled to their spans: x between
		// corners 2 and 0, y between 0 and 1.
		m_Image.transform.localPosition = 0.25f * (m_Corners[0].transform.localPosition + m_Corners[1].transform.localPosition + m_Corners[2].transform.localPosition + m_Corners[3].transform.localPosition);
		m_Image.transform.localScale = new Vector3(Mathf.Abs(m_Corners[2].transform.localPosition.x - m_Corners[0].transform.localPosition.x), Mathf.Abs(m_Corners[0].transform.localPosition.y - m_Corners[1].transform.localPosition.y), 1f);
	}

	private void Offset(float fOffX, float fOffY)
	{
		// Moves along the element's own right and up axes, so it slides across the wall's plane.
		base.transform.position += base.transform.right * fOffX + base.transform.up * fOffY;
	}

	public void OnSelected()
	{
		SetEditMode(true);
	}

	public void OnDeselected()
	{
		SetEditMode(false);
	}

	public string GetWidth(bool cm)
	{
		if (cm)
		{
			// The x scale times 100, rounded: 1.234 gives "123". Without cm, the raw float is
			// returned as text.
			return string.Empty + Mathf.RoundToInt(m_Image.transform.localScale.x * 100f);
		}
		return string.Empty + m_Image.transform.localScale.x;
	}

	public string GetHeight(bool cm)
	{
		if (cm)
		{
			return string.Empty + Mathf.RoundToInt(m_Image.transform.localScale.y * 100f);
		}
		return string.Empty + m_Image.transform.localScale.y;
	}

	public string GetImageName()
	{
		return m_sImageName;
	}
}
