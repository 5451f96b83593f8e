/*
 * Saves one screenshot for each active root object in the scene. StartCapturing collects the
 * objects. GoToObject shows only the current one, frames it with the camera and saves a PNG named
 * after it to the Thumbnails folder under Application.dataPath. Update moves on to the next object
 * every half second and reactivates the collected objects at the end, and Escape stops the run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Diagnostics;

public class ThumbnailMaker : MonoBehaviour {

	private Camera m_Camera;
	public float m_fDistance = 6; //camera distance to the bounds center
	public float m_fFloorDistance = 1; //floor object special distance
	
	private bool m_bCapturing = false;
	
	public int m_iCurrentObjectID;
	
	private ArrayList m_Objects = new ArrayList();
	
	private float m_fTimer;
	
	/// <summary>
	/// Taken from the camera's starting forward vector; every framing moves the camera back along
	/// this direction from the target.
	/// </summary>
	private Vector3 m_vDefaultCamDir = Vector3.forward;
	
	void Start () {
		m_Camera = transform.Find("Camera").GetComponent<Camera>();
		m_vDefaultCamDir = m_Camera.transform.forward;
		
		StartCapturing();
	}
	
	void Update () {
		
		if(m_bCapturing)
		{
			m_fTimer -= Time.deltaTime;
			if(m_fTimer <= 0)
			{
				// Incremented before the bounds check, since StartCapturing already handled object
				// 0.
				m_iCurrentObjectID++;
				if(m_iCurrentObjectID >= m_Objects.Count)
				{
					m_bCapturing = false;
					ShowAllObjects(true);
					UnityEngine.Debug.Log("Capturing completed");
				}
				else
					GoToObject(m_iCurrentObjectID);
			}
			
		}
		
		// Cancelling does not call ShowAllObjects, so the scene stays with only the current object
		// active.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			m_bCapturing = false;
			UnityEngine.Debug.Log("Capturing cancelled");
		}
	}
	
	void StartCapturing()
	{
		m_bCapturing = true;
		m_iCurrentObjectID = 0;
		
		//get root objects in scene
		m_Objects.Clear();
		UnityEngine.Object[] gos = UnityEngine.Object.FindObjectsOfType(typeof (UnityEngine.GameObject));
		for(int i = 0; i<gos.Length; i++)
	    {
	        UnityEngine.GameObject go = (UnityEngine.GameObject)gos[i];
	        // Only top-level, active objects other than this one are captured; children are shown
	        // together with their root.
	        if (!go.transform.parent && go!=this.gameObject && go.activeInHierarchy)
	            m_Objects.Add( go );
	    }
		
		if(m_Objects.Count==0)
		{
			UnityEngine.Debug.Log("ERROR: no objects to capture!");
			m_bCapturing=false;
			return;
		}
		
		GoToObject(0);
		
		UnityEngine.Debug.Log("Started capturing");
	}
	
	void GoToObject(int id)
	{
		ShowAllObjects(false);
		
		UnityEngine.GameObject o = (UnityEngine.GameObject)m_Objects[id];
		o.SetActive(true);
		
		//floor special distance
		if(o.name.Contains("Floor"))
		{
			//set camera
			m_Camera.transform.position = o.GetComponent<Renderer>().bounds.center + Vector3.up * m_fFloorDistance;
			m_Camera.transform.LookAt(o.GetComponent<Renderer>().bounds.center,Vector3.back);
		}
		else
		{
		
			Renderer renderer = o.GetComponent<Renderer>();
			
			//if renderer on this object, take this renderer
			if(renderer!=null)
			{
				Vector3 bounds = renderer.bounds.max - renderer.bounds.min;
				
				//set camera
				m_Camera.transform.position = renderer.bounds.center - m_vDefaultCamDir * bounds.magnitude * m_fDistance;	
			
				m_Camera.transform.LookAt(renderer.bounds.center, Vector3.up);				
			}
			else
			{
				
				//search recursively through all child objects for bounds diagonal
				Renderer[] renderers = o.GetComponentsInChildren<Renderer>(true);
				
				if(renderers.Length==0)
				{
						m_Camera.transform.position = o.transform.position - m_vDefaultCamDir * m_fDistance;	
						m_Camera.transform.LookAt(o.transform.position, Vector3.up);				
				}
				else
				{
					int maxRendererId = 0;
					Vector3 bounds = Vector3.zero;
					float maxBoundsDiagonal = 0;
					
					for(int i = 0; i<renderers.Length; i++)
					{
						// Renderers using this shader are skipped when looking for the largest; if
						// all of them are skipped, renderer 0 is used.
						if(renderers[i].material.shader.name=="Transparent/Diffuse") continue;
						
						bounds = renderers[i].bounds.max - renderers[i].bounds.min;
						if(bounds.magnitude > maxBoundsDiagonal)
						{
							maxBoundsDiagonal = bounds.magnitude;
							maxRendererId = i;
						}
					}
					
					//set camera
					renderer = renderers[maxRendererId];
					bounds = renderer.bounds.max - renderer.bounds.min;
					m_Camera.transform.position = renderer.bounds.center - m_vDefaultCamDir * bounds.magnitude * m_fDistance;	
					m_Camera.transform.LookAt(renderer.bounds.center, Vector3.up);				
				}
			}
		}
		
		m_fTimer = 0.5f;
		// Objects that share a name write to the same file. The 0.5 s timer gives the screenshot
		// time to be taken before the next object is shown.
		Application.CaptureScreenshot(Application.dataPath + "/Thumbnails/" + o.name + ".png");
	}
	
	void ShowAllObjects( bool s)
	{
		for(int i = 0; i<m_Objects.Count; i++)
		{
			UnityEngine.GameObject o = (UnityEngine.GameObject)m_Objects[i];
			o.SetActive(s);
		}
		
	}
}
