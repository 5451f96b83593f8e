/*
 * Aims a directional light from an hour of the day and a north angle, and keeps a wind rose pinned
 * to the screen while daytime editing is active. OnChangeDaytimeStart applies the shadow strength,
 * shows the rose and computes both orientations. CalcDaytimeAndOrientation can be called again
 * after Daytime or NorthAngle change. OnChangeDaytimeEnd hides the rose and hands control back to
 * the main controller.
 */
using UnityEngine;

public class DaytimeController: MonoBehaviour
{
	/// <summary>
	/// Awake stores the latest instance. OnDestroy clears it only if it still points here, so
	/// destroying an older copy does not null out a newer one.
	/// </summary>
	private static DaytimeController 	instance = null;
	public static DaytimeController Get	{ get { return instance; } }

		private bool						isDaytimeActive;
		private float						northAngle;
		public GameObject					windRose;
		public GameObject   				directionalLight;
		public Material[]   				skyboxes;
	
		private MainControllerBehaviour 	scr_MCB;
		private Camera 						cmp_C;
		private float    					daytime = 10;
		public Vector3      				windRosePos = Vector3.forward;		// x is updated at runtime in LateUpdate() because of screen size changes
			
		public float        				shadowStrength = 0.6f;
		
		public bool IsDaytimeActive			{ get { return isDaytimeActive; } }
		public float Daytime				{ get { return daytime; } set { daytime = value; } }
		public float NorthAngle				{ get { return northAngle; } set { northAngle = value; } }

	//-------------------------------------------------------------------------
	private void Awake()
	{
		instance = this;
	}
	
	//-------------------------------------------------------------------------
    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
    
    //-------------------------------------------------------------------------
    private void Start()
	{
		scr_MCB = MainControllerBehaviour.Get;
		cmp_C = MainCameraBehaviour.Get.gameObject.GetComponent<Camera>();
		windRose.SetActive(false);
	}
	
	//-------------------------------------------------------------------------
	private void LateUpdate()
	{
		if (isDaytimeActive)
			windRosePos.x = 0.1f * Screen.width;
			
		// ScreenToWorldPoint uses the z of windRosePos as the distance in front of the camera.
		// With the default (0,0,1) the rose sits one unit ahead at the bottom edge, and x stays at
		// the left edge until editing starts.
		windRose.transform.position = cmp_C.ScreenToWorldPoint(windRosePos);
	}
	
	//-------------------------------------------------------------------------
	public void OnChangeDaytimeStart()
	{
		isDaytimeActive = true;
		directionalLight.GetComponent<Light>().shadowStrength = shadowStrength;
		windRose.SetActive(true);
		CalcDaytimeAndOrientation();
	}
	
	//-------- DAY/WIND ROSE MODE -----------------------------------------------
	public void OnChangeDaytimeEnd()
	{
		isDaytimeActive = false;
		scr_MCB.RefreshDaytimeSettings();
		windRose.SetActive(false);
	}

	//-------------------------------------------------------------------------
	public void CalcDaytimeAndOrientation()
	{
		// Yaws the rose by northAngle about world up. Its forward and right axes then serve as the
		// base for the light direction.
		windRose.transform.rotation = Quaternion.LookRotation(Quaternion.AngleAxis(northAngle, Vector3.up) * Vector3.forward, Vector3.up);
    	
    	// Hours 6 to 18 map d onto -1..1, and other hours extrapolate the same blend. Example:
    	// daytime 10 gives d = -1/3, a tilt of (2/3)*60 + (1/3)*15 = 45 degrees about the rose's
    	// right axis and a swing of -85/3 ≈ -28.3 degrees about up. Noon gives 60 and 0, and hour
    	// 18 gives 15 and 85.
    	float d = (daytime - 12) / 6;
        float daytimeAbs = Mathf.Abs(d);
        Vector3 lForward = windRose.transform.forward;
        lForward = Quaternion.AngleAxis((1 - daytimeAbs) * 60 + daytimeAbs * 15, windRose.transform.right) * lForward;
        lForward = Quaternion.AngleAxis(d * 85, Vector3.up) * lForward;
        directionalLight.transform.rotation = Quaternion.LookRotation(lForward.normalized);
	}

	//-------------------------------------------------------------------------
	public Material GetSkybox (string name)
	{
		// Returns the first material whose name matches exactly, or null for a missing or empty
		// array or no match.
		if (skyboxes == null || skyboxes.Length == 0)
			return null;

		for (int i = 0; i < skyboxes.Length; ++i)
			if (skyboxes[i].name == name)
				return skyboxes[i];

		return null;
	}
}
