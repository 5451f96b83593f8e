/*
 * A configurable cabinet built from its child components. Init collects the dimension, door and
 * shelf-column children and reads the current material names from the renderers. Refresh turns
 * text formulas into a price and a cut list, using dimension values and the static prices and unit
 * flag on CustomFurnitureCreator; GetPrice and GetElementsString return its last results. The
 * material and handle methods change renderers or pass the work to the doors. SetAnchor makes
 * Update keep the piece beside an anchor each frame. Refresh must run after Awake and expects
 * m_sFormulasRods to be set whenever m_sFormulas is non-empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomFurniture : MonoBehaviour 
{	
	public enum CompType
	{	
		Body,
		Front,
		Back,
		Top,
		Bottom,
		Left,
		Right,
		Partition,
		Shelf,
		
		_MAX
	};
	
	public enum Category
	{
		BASE,
		TALL,
		WALL_UNIT,
		CLOSET,
		BARN,
		
		_MAX,
		
		ALL
	}
	
	public string				m_sCode = "UNCODED";
	public Category				m_iCategory;
	bool						m_bCanOpen;
	bool						m_bWallHung;
	
	VertexDimension[]			m_Dimensions;
	FurnitureDoor[]				m_Doors;
	ShelfColumn[]				m_ShelfColumns;
	
	/// <summary>
	/// The anchor is followed in Update: the distance runs along the anchor's forward axis, and the
	/// side sign picks which side of its right axis the piece sits on.
	/// </summary>
	Transform					m_Anchor;
	float						m_fAnchorDistance;
	float						m_fAnchorSide;
	
	/// <summary>
	/// Both are rebuilt by Refresh, one cut-list line per entry plus their newline-joined text.
	/// </summary>
	List<string>				m_sElements = new List<string>();
	string						m_sAllElements = string.Empty;
	
	public string[]				m_sFormulas;	//general formula
	public string[]				m_sFormulasRods;	//general formula
	
	string						m_sBodyMaterialName = "UNNAMED";
	string						m_sFrontMaterialName = "UNNAMED";
	
	
	public Transform			m_Left;		//used to square boundaries when placing in the world
	public Transform			m_Right;	//used to square boundaries when placing in the world
	public Transform			m_Top;
	public Transform			m_Bottom;
	public float				m_fOff;		//used to offset furniture from wall while placing in the world
	
	float						m_fPrice;
	
	void Awake()
	{
		Init();
	}
	
	void Start()
	{
		
	}
	
	void Update()
	{
		if(m_Anchor != null)//anchored to a container
		{
			// For example, distance 1, Depth 0.6 and side 1 place the piece 1 unit forward and
			// 0.385 units right of the anchor. A child dimension named Depth must exist.
			transform.position = m_Anchor.position + m_Anchor.forward * m_fAnchorDistance + m_Anchor.transform.right * (GetDimensionByName("Depth").GetValue() * .5f + 0.085f)  * m_fAnchorSide;
		}
	}

	void Init()
	{
		m_Dimensions = GetComponentsInChildren<VertexDimension>();
				
		for(int i=0; i<m_Dimensions.Length; ++i)
		{
			// This matches m_sNameID, whereas GetDimensionByName matches the GameObject name.
			if(m_Dimensions[i].m_sNameID == "OverFloor")
			{
				m_bWallHung = true;	
			}
		}
		
		m_Doors = GetComponentsInChildren<FurnitureDoor>();
		
		m_ShelfColumns = GetComponentsInChildren<ShelfColumn>();
		
		m_bCanOpen = m_Doors.Length > 0;
		
		//find the material
		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
		for(int i=0; i<renderers.Length; ++i)
		{
			// Reading Renderer.material makes an instance copy, so "(Instance)" is stripped from
			// the name. When several renderers match, the last one wins.
			if(renderers[i].material.name.Contains("Gizmo"))
			{
				continue;	
			}
			
			if(renderers[i].gameObject.name.Contains("Door"))
			{
				m_sFrontMaterialName = renderers[i].material.name;
				m_sFrontMaterialName = m_sFrontMaterialName.Replace("(Instance)", string.Empty);
			}
			else if(	renderers[i].gameObject.name.Contains("Door") == false &&
						renderers[i].gameObject.name.Contains("Handle") == false &&
						renderers[i].gameObject.name.Contains("Rod")	== false	)
			{
				m_sBodyMaterialName = renderers[i].material.name;
				m_sBodyMaterialName = m_sBodyMaterialName.Replace("(Instance)", string.Empty);
			}
			
		}
	}
	
	public void Refresh()
	{
		// The price and element list are reset before the early return, so empty formulas give
		// price 0 and no elements, although m_sAllElements keeps its previous text.
		m_fPrice = 0;
		
		m_sElements.Clear();
		
		//generate string
		if(m_sFormulas == null || m_sFormulas.Length == 0)
		{
			return;	
		}
		
		string sUnit = (CustomFurnitureCreator.ms_bMetricUnits == true ? "cm" : "\"");
		
		for(int i=0; i<m_sFormulas.Length; ++i)
		{
			// The formula is "quantity widthTerms heightTerms type", for example "2 Width+0.02
			// Height Front". Tokens past the fourth are ignored, missing tokens leave quantity 1,
			// size 0 and type Body, and int.Parse throws on a non-integer quantity.
			string[] fSplit = m_sFormulas[i].Split(new char[] {' '});
			
			float fArea = 0;
			int iQuantities = 1;
			float fPX = 0;
			float fPY = 0;
			CompType type = CompType.Body;
			
			for(int j=0; j<fSplit.Length; ++j)
			{
				if(j == 0)
				{
					iQuantities = int.Parse(fSplit[j]);
				}
				else if(j == 1)
				{
					string[] fVars = fSplit[j].Split(new char[] {'+'});
					for(int k=0; k<fVars.Length; ++k)
					{
						// Each term is a dimension name (its absolute value is used) or an
						// invariant-culture number. Unknown terms are logged and add nothing.
						VertexDimension d = GetDimensionByName(fVars[k]);
						if(d != null)
						{
							fPX += Mathf.Abs(d.GetValue());	
						}
						else
						{
							float v;
							if(float.TryParse(fVars[k], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v))
							{
								fPX += v;
							}
							else
							{
								Debug.Log("No dimension '" + fVars[k]);
							}
						}	
						
					}
				}
				else if(j == 2)
				{
					string[] fVars = fSplit[j].Split(new char[] {'+'});
					for(int k=0; k<fVars.Length; ++k)
					{
						VertexDimension d = GetDimensionByName(fVars[k]);
						if(d != null)
						{
							fPY += Mathf.Abs(d.GetValue());	
						}
						else
						{
							float v;
							if(float.TryParse(fVars[k], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v))
							{
								fPY += v;
							}
							else
							{
								Debug.Log("No dimension '" + fVars[k]);
							}
						}	
						
					}
				}
				else if(j == 3)
				{
					type = CompTypeFromString(fSplit[j]);
				}
			}
			
			// The price is computed before unit conversion. For example, 2 × 0.6 × 0.72 = 0.864
			// area, times the front rate.
			fArea = iQuantities * fPX * fPY;
			if(type == CompType.Body)
			{
				m_fPrice += fArea * CustomFurnitureCreator.ms_fBodyBasePrice;
			}
			else if(type == CompType.Front)
			{
				m_fPrice += fArea * CustomFurnitureCreator.ms_fFrontBasePrice;
			}
			else if(type == CompType.Back)
			{
				m_fPrice += fArea * CustomFurnitureCreator.ms_fBackBasePrice;
			}
			else
			{
				// Top, Bottom, Left, Right, Partition and Shelf are charged at the body rate.
				m_fPrice += fArea * CustomFurnitureCreator.ms_fBodyBasePrice;
			}
			


			
			// The size is converted to whole centimetres or inches, rounded up. For example, 0.6
			// gives 60 cm, or 23.62, which rounds up to 24 inches.
			if(CustomFurnitureCreator.ms_bMetricUnits == false)
			{
				fPX = Mathf.CeilToInt(fPX * 100.0f / 2.54f);
				fPY = Mathf.CeilToInt(fPY * 100.0f / 2.54f);
			}
			else
			{
				fPX = Mathf.CeilToInt(fPX * 100.0f);
				fPY = Mathf.CeilToInt(fPY * 100.0f);
			}
				
			
			string s = string.Empty + type + " " + iQuantities + " pcs.  " + fPX + sUnit + " x " + fPY + sUnit + "  material: ";
			
			if(type == CompType.Body)
			{
				s += m_sBodyMaterialName;	
			}
			else if(type == CompType.Front)
			{
				s += m_sFrontMaterialName;	
			}
			else if(type == CompType.Back)
			{
				// Back panels show the literal "Back" instead of a material name.
				s += "Back";
			}
			else
			{
				s += m_sBodyMaterialName;	
			}
			
			
			m_sElements.Add(s);
		}
		
		foreach(ShelfColumn column in m_ShelfColumns)
		{
			// Each shelf column adds count × width × depth at the body rate and gets a cut-list
			// line formatted like the panel lines.
			int iResultQuantities = column.GetShelvesCount();
			
			float fPX = column.GetWidth();
			float fPY = column.GetDepth();
				
			float fArea = iResultQuantities * fPX * fPY;
			m_fPrice += fArea * CustomFurnitureCreator.ms_fBodyBasePrice;

			if(CustomFurnitureCreator.ms_bMetricUnits == false)
			{
				fPX = Mathf.CeilToInt(fPX * 100.0f / 2.54f);
				fPY = Mathf.CeilToInt(fPY * 100.0f / 2.54f);
			}
			else
			{
				fPX = Mathf.CeilToInt(fPX * 100.0f);
				fPY = Mathf.CeilToInt(fPY * 100.0f);
			}
				
			
			string s = string.Empty + "Shelf " + iResultQuantities + " pcs.  " + fPX + sUnit + " x " + fPY + sUnit + "  material: " + m_sBodyMaterialName;
			
			m_sElements.Add(s);
		}
		
		
		for(int i=0; i<m_sFormulasRods.Length; ++i)
		{
			// Rod formulas are "quantity lengthTerms". Unlike panel formulas, numeric terms are
			// not parsed; they are logged and add nothing.
			string[] fSplit = m_sFormulasRods[i].Split(new char[] {' '});
			
			float fResultLength = 0;
			int iResultQuantities = 1;
			
			
			for(int j=0; j<fSplit.Length; ++j)
			{
				if(j == 0)
				{
					iResultQuantities = int.Parse(fSplit[j]);
				}
				else if(j == 1)
				{
					string[] fVars = fSplit[j].Split(new char[] {'+'});
					for(int k=0; k<fVars.Length; ++k)
					{
						VertexDimension d = GetDimensionByName(fVars[k]);
						if(d != null)
						{
							fResultLength += Mathf.Abs(d.GetValue());	
						}
						else
						{
							Debug.Log("No dimension '" + fVars[k]);
						}	
						
					}
				}
			}
			// Rod price is quantity times length.
			m_fPrice += iResultQuantities * fResultLength * CustomFurnitureCreator.ms_fRodBasePrice;
			
			
			if(CustomFurnitureCreator.ms_bMetricUnits == false)
			{
				fResultLength = Mathf.CeilToInt(fResultLength * 100.0f / 2.54f);
			}
			else
			{
				fResultLength = Mathf.CeilToInt(fResultLength * 100.0f);
			}
			
			string s = "Rod " + iResultQuantities + " pcs.  " + fResultLength + sUnit;

			m_sElements.Add(s);
		}
		
		m_sAllElements = string.Empty;
		// Every line ends with a newline, including the last.
		for(int i=0; i<m_sElements.Count; ++i)
		{
			m_sAllElements = m_sAllElements + m_sElements[i] + "\n";	
		}
	}
	
	public void Open()
	{
		for(int i=0; i<m_Doors.Length; ++i)
		{
			m_Doors[i].Open();	
		}
	}
	
	public void Close()
	{
		for(int i=0; i<m_Doors.Length; ++i)
		{
			m_Doors[i].Close();	
		}
	}
	
	public void ApplyFrontMaterial(Material mat)
	{
		// "(Instance)" is stripped so the name matches the form Init records.
		m_sFrontMaterialName = mat.name;
		m_sFrontMaterialName = m_sFrontMaterialName.Replace("(Instance)", string.Empty);
		
		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
		for(int i=0; i<renderers.Length; ++i)
		{
			// This uses the same "Door" name filter that Init uses to read the front material.
			if(renderers[i].gameObject.name.Contains("Door"))
			{
				renderers[i].material = mat;
			}
		}
	}
	
	public void ApplyMainMaterial(Material mat)
	{
		m_sBodyMaterialName = mat.name;
		m_sBodyMaterialName = m_sBodyMaterialName.Replace("(Instance)", string.Empty);

		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
		for(int i=0; i<renderers.Length; ++i)
		{
			// This mirrors Init's body filter, leaving doors, handles and rods untouched.
			if(renderers[i].gameObject.name.Contains("Door") == false &&
				renderers[i].gameObject.name.Contains("Handle") == false &&
				renderers[i].gameObject.name.Contains("Rod") == false)
			{
				renderers[i].material = mat;
			}
		}
	}
	
	public void ApplyHandles(GameObject prefab)
	{
		for(int i=0; i<m_Doors.Length; ++i)
		{
			m_Doors[i].ApplyHandles(prefab);	
		}
	}
	
	public void SetAnchor(Transform anchor, float fAlong, float fSide)
	{
		m_Anchor = anchor;
		m_fAnchorDistance = fAlong;
		m_fAnchorSide = fSide;
		// The piece's forward axis points world up. Its up axis points against the anchor's
		// forward for side 1 and along it for side -1.
		transform.rotation = Quaternion.LookRotation(Vector3.up, -anchor.forward * fSide);
	}
	
	public void Offset(float fOff)
	{
		// The offset is scaled by the side sign. For example, side -1 with fOff 0.1 lowers the
		// distance by 0.1.
		m_fAnchorDistance += fOff * m_fAnchorSide;	
	}
	
	public void ClearDimensions()
	{
		for(int i=0; i<m_Dimensions.Length; ++i)
		{
			m_Dimensions[i].ClearDimension();	
		}
	}
	public void ShowDimensions(bool s)
	{
		for(int i=0; i<m_Dimensions.Length; ++i)
		{
			m_Dimensions[i].ShowDimension(s);	
		}
	}
	
	public VertexDimension GetDimensionByName(string s)
	{
		for(int i=0; i<m_Dimensions.Length; ++i)
		{
			// The first child whose GameObject name matches is returned. Refresh formulas and
			// GetCSVString depend on these names.
			if(m_Dimensions[i].name == s)
			{
				return m_Dimensions[i];
			}
		}
			
		return null;
	}

	public string GetCSVString()
	{
		string r = string.Empty;
		// The row is the quoted code followed by width, height and depth, with "-" standing in for
		// any missing dimension.
		r = r + "\"" + m_sCode + "\",";
		VertexDimension d = GetDimensionByName("Width");
		if(d != null)
		{
			r += d.GetStringValue();
		}
		else
		{
			r += "-";	
		}
		r += ",";
		d = GetDimensionByName("Height");
		if(d != null)
		{
			r += d.GetStringValue();
		}
		else
		{
			r += "-";
		}
		r += ",";
		d = GetDimensionByName("Depth");
		if(d != null)
		{
			r += d.GetStringValue();
		}
		else
		{
			r += "-";
		}
		
		return r;
	}
	
	public string GetElementsString()
	{
		return m_sAllElements;
	}
	
	public int GetDimensionNum() { return m_Dimensions.Length; }
	public VertexDimension GetDimension(int idx) { return m_Dimensions[idx]; }
	
	public int GetShelfColumnNum() { return m_ShelfColumns.Length; }
	public ShelfColumn GetShelfColumn(int idx) { return m_ShelfColumns[idx]; }
	
	public float GetPrice() { return m_fPrice; }
	
	public Transform GetAnchor() { return m_Anchor; }
	public float GetAnchorDistance() { return m_fAnchorDistance; }
	public float GetAnchorSide() { return m_fAnchorSide; }
	
	public bool IsOpen()
	{
		// Only the first openable door decides the result. If no door is openable, the method
		// returns false.
		for(int i=0; i<m_Doors.Length; ++i)
		{
			if(m_Doors[i].m_bOpenable)
			{
				return m_Doors[i].IsOpenOrOpening();
			}
		}
		return false;
	}
	public bool CanOpen() { return m_bCanOpen; }
	
	public bool IsWallHung() { return m_bWallHung; }
	
	/// <summary>
	/// Fronts and handles are both reported as the presence of any door.
	/// </summary>
	public bool HasFronts() { return CanOpen(); }
	
	public bool HasHandles() { return CanOpen(); }
	

	public static CompType CompTypeFromString(string s)
	{
		// The comparison against enum names is case-sensitive. For example, "Shelf" gives Shelf,
		// but "shelf" or an unknown word falls back to Body.
		for(CompType current = CompType.Body; current < CompType._MAX; current++)
		{
			if(s == (string.Empty + current))
			{
				return current;	
			}
		}
		
		return CompType.Body;
	}
	

}
