/*
 * Lets the user pick a color from a hue column and a 256×256 tint and brightness palette, both
 * generated into textures by Refresh, and keeps a short history of chosen colors. OnGUINow and
 * DrawColorPicker draw the picker and record the palette and column rectangles. The mouse handlers
 * map a cursor inside those rectangles to normalized marker positions and call Refresh, which
 * rebuilds the textures and samples m_cResultColor. In FlatEditor mode Update reads
 * Input.mousePosition while the left button is held; in QUASATRO mode it acts only after
 * DrawColorPicker ran, using the GUI-space mouse position stored there.
 */
using UnityEngine;

public class ColorPicker : MonoBehaviour {

public enum Mode {QUASATRO, FlatEditor}; // QUASATRO = wings, dress or mask
public Mode mode;

public Color m_cResultColor = Color.white;

public Vector2 m_vPosition = Vector2.zero;
public Vector2 m_vSize = new Vector2(256, 256);

public float m_fColumnWidth = 32f;
public float m_fColumnMarkerWidthMul = 1f;
public float m_fOutline = 10f;

/// <summary>
/// Marker positions in 0..1, where 1 is the top of the palette or column, the opposite of GUI y.
/// </summary>
private float m_fColorColumnPos = 0f;
private Vector2 m_vPalletePos = Vector2.zero;
private Texture2D m_PaletteTex;
private Texture2D m_ColumnTex;

private Rect m_PaletteRect;
private Rect m_ColumnRect;

// Styles
public GUIStyle m_GS;
public Texture2D m_BackgroundTex;
public Texture2D m_PaletteMarkerTex;
public Texture2D m_ColumnMarkerTex;

public float m_fOffX;

private Vector2 mousePosition = Vector2.zero;

// Color History
public int colorHistoryLimit = 15;
private System.Collections.Generic.List<Color> colorHistory;
public Texture2D whiteBase;

// WHT Color Picker
private bool pickerDrawn = false;
private bool pickerResult = false;
private Vector2 vCursorPos;

void Awake () {
	m_PaletteTex = new Texture2D(256, 256, TextureFormat.RGB24, false);
	m_ColumnTex = new Texture2D(16, 256, TextureFormat.RGB24, false);
	colorHistory = new System.Collections.Generic.List<Color>();
	
	Refresh();
}

void Update () {	
	// In case of flat editor
	if (mode == Mode.FlatEditor)
	{
		if (Input.GetMouseButton(0))
		{
			OnHoldLMB();
		}
	}
	// In case of QUASATRO
	else
	if (mode == Mode.QUASATRO)
	{
	// pickerDrawn is set by DrawColorPicker and cleared here, so each draw is handled by at most
	// one Update, and pickerResult keeps its last value when the picker was not drawn.
	// DrawColorPicker therefore returns what was computed from the mouse position of an earlier
	// GUI pass.
	if (pickerDrawn)
	{
		if (Input.GetMouseButton(0))
			pickerResult = OnLMB();
		else if (Input.GetMouseButtonUp(0))
			pickerResult = OnClickedLMB();
		else
			pickerResult = false;
			
		pickerDrawn = false;
			
		}
	}	
}

public void OnGUINow() {	
	float fOffX = m_vPosition.x;
	float fOffY = m_vPosition.y;
	
	m_GS.normal.background = m_BackgroundTex;
	// The backing extends m_fOutline beyond each side and spans the palette, a 10-pixel gap and
	// the column.
	GUI.Label (new Rect(fOffX - m_fOutline, fOffY - m_fOutline, m_vSize.x + 10 + m_fColumnWidth + 2*m_fOutline, m_vSize.y + 2*m_fOutline), "", m_GS);
	
	// m_GS is one style whose background is swapped before each label, so these steps must stay in
	// this order.
	m_GS.normal.background = m_PaletteTex;

	m_PaletteRect = new Rect(fOffX, fOffY, m_vSize.x, m_vSize.y);
	GUI.Label (m_PaletteRect, "", m_GS);
	
	m_GS.normal.background = m_PaletteMarkerTex;	
	// The 16-pixel marker is shifted by 8 to centre it; for example, m_vPalletePos (0.5, 0.25) on
	// a 256 palette centres it 128 across and 192 down.
	GUI.Label (new Rect(fOffX + (m_vPalletePos.x * m_vSize.x)-8, fOffY + m_vSize.y - (m_vPalletePos.y * m_vSize.y)-8, 16, 16), "", m_GS);
	
	m_GS.normal.background = m_ColumnTex;	
	
	m_ColumnRect = new Rect(fOffX + m_vSize.x + 10, fOffY, m_fColumnWidth, m_vSize.y);
	
	GUI.Label (m_ColumnRect, "", m_GS);
	
	m_GS.normal.background = m_ColumnMarkerTex;	
	GUI.Label (new Rect(fOffX + m_vSize.x + 10 - m_fColumnMarkerWidthMul, fOffY + m_vSize.y - (m_fColorColumnPos * m_vSize.y)-8, m_fColumnWidth + 2*m_fColumnMarkerWidthMul, 16), "", m_GS);	
}

public bool DrawColorPicker(Vector2 position, Vector2 size, float markerWidth)
{
	float fOffX = position.x;
	float fOffY = position.y;
	
	Vector2 pickerSize = size;
	
	float cPickerWidthRes = markerWidth;
		
	m_GS.normal.background = m_BackgroundTex;
	GUI.Label (new Rect(fOffX - m_fOutline, fOffY - m_fOutline, pickerSize.x + 10 + cPickerWidthRes + 2*m_fOutline, pickerSize.y + 2*m_fOutline), "", m_GS);
	
	
	m_GS.normal.background = m_PaletteTex;

	m_PaletteRect = new Rect(fOffX, fOffY, pickerSize.x, pickerSize.y);
	GUI.Label (m_PaletteRect, "", m_GS);
	
	m_GS.normal.background = m_PaletteMarkerTex;	
	GUI.Label (new Rect(fOffX + (m_vPalletePos.x * pickerSize.x)-8, fOffY + pickerSize.y - (m_vPalletePos.y * pickerSize.y)-8, 16, 16), "", m_GS);
	
	m_GS.normal.background = m_ColumnTex;		

	m_ColumnRect = new Rect(fOffX + pickerSize.x + 10, fOffY, cPickerWidthRes, pickerSize.y);
	
	GUI.Label (m_ColumnRect, "", m_GS);
	
	m_GS.normal.background = m_ColumnMarkerTex;	
	GUI.Label (new Rect(fOffX + pickerSize.x + 10 - m_fColumnMarkerWidthMul, fOffY + pickerSize.y - (m_fColorColumnPos * pickerSize.y)-8, cPickerWidthRes + 2*m_fColumnMarkerWidthMul, 16), "", m_GS);	
	
	// Stored for OnLMB and OnClickedLMB, which run in Update outside the GUI pass.
	mousePosition = Event.current.mousePosition;
	
	pickerDrawn = true;
	return pickerResult;
	}
	
public bool DrawColorHistory(Vector2 position, Vector2 smallSize, int length, GUIStyle style)
{
		Rect buttonRect;
		bool result = false;
		
		// Draw color history
		for(int i = 0; i < length; i++)
		{
			if (i < colorHistory.Count)
			{
				buttonRect = new Rect(position.x + (i * smallSize.x), position.y, smallSize.x, smallSize.y);
			
				if (GUI.Button(buttonRect, "", style))
				{
					// Indexing from the end makes slot 0 the newest color.
					m_cResultColor = colorHistory[colorHistory.Count - 1 - i];
					result = true;
				}
			
				// A tinted whiteBase is drawn over the button to show the color, and GUI.color is
				// reset so later GUI is not tinted.
				GUI.color = colorHistory[colorHistory.Count - 1 - i];
				GUI.Label(buttonRect, whiteBase, style);
				GUI.color = Color.white;
			}
			else
			{
				buttonRect = new Rect(position.x + (i * smallSize.x), position.y, smallSize.x, smallSize.y);
			
				GUI.Label(buttonRect, whiteBase, style);	
			}
		}
		
		return result;
}

/// <summary>
/// Adds m_cResultColor unless it equals the newest entry, trims the oldest entry once the count
/// exceeds colorHistoryLimit, and returns whether a color was added.
/// </summary>
public bool SaveColor(){
	// Save color in history
					if (colorHistory.Count == 0)
					{
						colorHistory.Add(m_cResultColor);	
						return true;
					}
					else if (m_cResultColor != colorHistory[colorHistory.Count - 1])
					{
						colorHistory.Add(m_cResultColor);
						if (colorHistory.Count > colorHistoryLimit)
						{
							colorHistory.RemoveAt(0);	
						}
						return true;
					}
					return false;
}


// Flat editor
void OnHoldLMB ()
{
	Vector2 vCursorPos = Input.mousePosition;
	// Input.mousePosition counts y up from the bottom; flipping it gives the top-down GUI
	// coordinates the rectangles use.
	vCursorPos.y = Screen.height - vCursorPos.y;
	if (m_PaletteRect.Contains(vCursorPos))
	{
		// For example, a cursor 64 pixels into a 256-wide palette gives x = 0.25.
		m_vPalletePos.x = (vCursorPos.x - m_PaletteRect.x)/m_PaletteRect.width;
		m_vPalletePos.y = 1f - (vCursorPos.y - m_PaletteRect.y)/m_PaletteRect.height;
		Refresh();
	}
	else if (m_ColumnRect.Contains(vCursorPos))
	{
		m_fColorColumnPos = 1f - (vCursorPos.y - m_ColumnRect.y)/m_ColumnRect.height;
		Refresh();
	}
}

// WHT picker
bool OnLMB ()
{	
	vCursorPos = mousePosition;
	
	if (m_PaletteRect.Contains(vCursorPos))
	{
		m_vPalletePos.x = (vCursorPos.x - m_PaletteRect.x)/m_PaletteRect.width;
		m_vPalletePos.y = 1f - (vCursorPos.y - m_PaletteRect.y)/m_PaletteRect.height;
		Refresh();
		
		return true;
	}
	else if (m_ColumnRect.Contains(vCursorPos))
	{
		m_fColorColumnPos = 1f - (vCursorPos.y - m_ColumnRect.y)/m_ColumnRect.height;
		Refresh();
		
		return true;
	}
	return false;
}

bool OnClickedLMB ()
{	
	if (m_PaletteRect.Contains(mousePosition) || m_ColumnRect.Contains(mousePosition))
	{
		return true;
	}
	return false;
}

void Refresh()
{
	Color tempColor = Color.red;
	
	int x = 0;
	int y = 0;
	float colorStep = (1f/(43));
	
	// Six segments of 43 rows each raise or lower one channel by 1/43, walking red, yellow, green,
	// cyan, blue, magenta; 6 × 43 = 258, so the break stops at row 256 and the last segment gets
	// 41 rows.
	for (x = 0; x < 6; x++)
	{
		for (int fillCol = 0; fillCol < 43; fillCol++)
		{
			for (int i = 0; i < 16; i++)
				m_ColumnTex.SetPixel(i, y, tempColor);
			
			if (x == 0) tempColor += Color.green*colorStep;
			else if(x == 1) tempColor -= Color.red*colorStep;
			else if(x == 2) tempColor += Color.blue*colorStep;
			else if(x == 3) tempColor -= Color.green*colorStep;
			else if(x == 4) tempColor += Color.red*colorStep;
			else if(x == 5) tempColor -= Color.blue*colorStep;
			
			y++;
			if ( y >= 256) break;
		}
	}
	m_ColumnTex.Apply();
	
	// The palette is tinted by the hue sampled at the column marker; a position of 1 is the last row.
	tempColor = m_ColumnTex.GetPixel(2, Mathf.RoundToInt(m_fColorColumnPos*255f));
	
	float u = 0;
	float v = 0;
	
	// Texture column 255 - x gets u = x/256, so the right edge is the pure hue and it fades toward
	// white leftwards; v = y/256 darkens toward the bottom row, which is black.
	for (x = 0; x < 256; x++)
	{
		for (y = 0; y < 256; y++)
		{
			u = (1f*x)/256f;
			v = (1f*y)/256f;
			
			m_PaletteTex.SetPixel(255-x, y, (tempColor*(1f-u) + Color.white*u) * v);
		}
	}
	m_PaletteTex.Apply();
	
	// For example, m_vPalletePos (1, 1) samples pixel (255, 255), the hue times 255/256.
	m_cResultColor = m_PaletteTex.GetPixel(Mathf.RoundToInt(m_vPalletePos.x*255f), Mathf.RoundToInt(m_vPalletePos.y*255f));
}

public Color GetResultColor() { return m_cResultColor; }

/// <summary>
/// Tests against the OnGUINow layout (m_vPosition, m_vSize, m_fColumnWidth), not the rectangles
/// given to DrawColorPicker; points on the edges count as inside.
/// </summary>
public bool IsCursorOver(Vector3 vCursorPos) {
	return  (vCursorPos.y <= (m_vPosition.y + m_vSize.y) && 
			 vCursorPos.y >= (m_vPosition.y) && 
			 vCursorPos.x <= (m_vPosition.x + m_vSize.x + m_fColumnWidth + 10) && 
			 vCursorPos.x >= (m_vPosition.x));
}
}
