/*
 * Drives a camera whose parent carries a CharacterController, in one of three modes: first-person
 * walking, orbiting around a CameraOrbitPoint, or touring a loop of points from a
 * CameraAnimationPointsContainer. Update sends each frame to the active mode only while
 * cameraEnabled is true. Each mode's _Start method sets up the collider, the camera and that
 * mode's state. The per-frame code then relies on that state (scr_COP, crPoints, the point
 * arrays). Translation moves the parent, mostly through CharacterController.Move, while rotation
 * is set on this transform. A static instance keeps the first component, and later copies remove
 * themselves.
 */
using UnityEngine;

public class MainCameraLite : MonoBehaviour {
	public delegate void PlayLoopEndHandler ();
	public delegate void RewindLoopEndHandler ();
	/// <summary>
	/// pointNr is the index of the animation point where the tour has just stopped.
	/// </summary>
	public delegate void PauseInPointHandler (int pointNr);

	/// <summary>
	/// The numeric values are what ActiveViewMode reads and writes as an int.
	/// </summary>
	public enum ViewMode
	{
		Orbit = 0,
		FPP = 1,
		Animation = 2,
	}
	
	// Public parameters of FPP view:
	public float fppMoveSpeed = 5.0f;
	/// <summary>
	/// Scales the mouse axis, times the clamped frame time, into the small angles (in radians) that
	/// bend the look direction.
	/// </summary>
	public float fppLookFactor = 1.0f;
	public float fppScrollSpeed = 2.0f;
	public float fppColliderHeight = 1.8f;
	public float fppFOV = 70;
	
	// Public parameters of orbit view:
	public float orbitMoveFactor = 4.0f;
	public float orbitHorizontalSpeed = 45.0f;
	public float orbitHorizontalAutoSpeed = 60.0f;
	public float orbitVerticalSpeed = 8.0f;
	public float orbitZoomSpeed = 4.0f;
	/// <summary>
	/// Degrees of field of view changed per second once zooming goes past the radius limits.
	/// </summary>
	public float orbitZoomFovSpeed = 12.0f;
	public float orbitFOV = 50;
	
	// Public parameters of animation view:
	public float animationSpeed = 1.0f;
	public bool loopAnimation = true;

	// Flag if script is enabled or disabled:
	private bool cameraEnabled = false;
	// Flag if mouse instructions are accepted in orbit view:
	private bool mouseEnabled = true;

	// FPP private parameters:
	private CharacterController scr_CC;
	private Camera mainCamera;
	private ViewMode viewMode;
	/// <summary>
	/// Clamped Time.deltaTime, shared by the FPP and orbit updates and by the OrbitViewMode_Change*
	/// methods that scale by it.
	/// </summary>
	private float frameTime;
	private float lookAngleH;
	private float lookAngleV;
	/// <summary>
	/// Downward step per second, applied fresh each frame rather than accumulated as a falling
	/// speed.
	/// </summary>
	private float gravityValue = 10.0f;
	private bool makeLookMove = false;
	private Vector3 lookDirection = Vector3.zero;
	private Vector3 movementDirection = Vector3.zero;

	// Orbit private parameters:
	private CameraOrbitPoint scr_COP;
	private float currentOrbitRadius;
	private float currentOrbitHeight;
	private float orbitAngle;
	/// <summary>
	/// Current orbit field of view; it moves between 20 and defaultFOV and is written to the camera
	/// each orbit frame.
	/// </summary>
	private float currentFOV;
	private float defaultFOV;
	/// <summary>
	/// Scratch values reused by the orbit position maths, first as the offset from the orbit point
	/// and then as the per-frame move.
	/// </summary>
	private Vector3 vTemp = Vector3.zero;
	private Quaternion qTemp = Quaternion.identity;

	// Animation private parameters:
	private CameraAnimationPointsContainer scr_CAPC;
	private AnimationPointBehaviour scr_APB;
	
	/// <summary>
	/// The two pause states remember which direction the tour was going when it stopped.
	/// </summary>
	private enum AnimationStatus
	{
		play = 0,
		pausePlay = 1,
		rewind = 2,
		pauseRewind = 3,
		fastForward = 4,
	}
	/// <summary>
	/// Starts paused, so AnimationViewMode_Start places the camera but nothing moves until Play or
	/// FastForward.
	/// </summary>
	private AnimationStatus animationStatus = AnimationStatus.pausePlay;
	private bool animationViewModeAvailable = false;
	/// <summary>
	/// currentDistance / maxDistance is the 0..1 parameter along the current segment between
	/// activePointNr and nextPointNr.
	/// </summary>
	private float currentDistance;
	private float maxDistance;
	/// <summary>
	/// Base speed from the container; the fast-forward and rewind multipliers of 2x and 4x are
	/// measured against it.
	/// </summary>
	private float deffaultAnimationSpeed;
	private int activePointNr;
	/// <summary>
	/// nextPointNr is always one step from activePointNr in the direction of travel, wrapping
	/// around the loop.
	/// </summary>
	private int nextPointNr;
	private int animPointsNb;
	private Vector3[] animPointsPositions;
	private Vector3[] animPointsRotations;
	/// <summary>
	/// Four Catmull-Rom control points in travel order: the point before the active one, the active
	/// point, the next point, and the point after it.
	/// </summary>
	private Vector3[] crPoints;
	/// <summary>
	/// Entry i holds the length of the segment between point i and point i+1; forward play reads it
	/// at activePointNr, rewind at nextPointNr.
	/// </summary>
	private float[] animPointsDistance;
	private string[] animPointsNames;
	private bool[] pauseInPoints;
	
	public event PlayLoopEndHandler PlayLoopEndEvent;			// This event sends finish message after end of animation play loop.
	public event RewindLoopEndHandler RewindLoopEndEvent;		// This event sends finish message after end of animation rewind loop.
	public event PauseInPointHandler PauseInPointEvent;			// This event sends notice when pausing in camera animation middle point
	
	/// <summary>
	/// While false, Update does nothing and the camera stays wherever it is.
	/// </summary>
	public bool CameraEnabled
	{
		get
		{
			return cameraEnabled;
		}
		set
		{
			cameraEnabled = value;
		}
	}
	
	public bool MouseEnabled
	{
		get
		{
			return mouseEnabled;
		}
		set
		{
			mouseEnabled = value;
		}
	}
	
	/// <summary>
	/// The setter only switches modes and does no setup. An int outside 0–2 reaches the default
	/// branch in Update, which logs an error every frame.
	/// </summary>
	public int ActiveViewMode
	{
		get
		{
			return (int)viewMode;
		}
		set
		{
			viewMode = (ViewMode)value;
		}
	}
	
	public bool AnimationViewModeAvailable
	{
		get
		{
			return animationViewModeAvailable;
		}
	}
	
	public bool AnimationViewModePaused
	{
		get
		{
			return (animationStatus == AnimationStatus.pausePlay || animationStatus == AnimationStatus.pauseRewind);
		}
	}
	
	public int ActivePointNr
	{
		get
		{
			return activePointNr;
		}
	}




	/// <summary>
	/// Holds the first MainCameraLite that ran Awake; Get returns it, or null once that one is
	/// destroyed.
	/// </summary>
	private static MainCameraLite instance = null;	
	public static MainCameraLite Get
	{
		get
		{
			return instance;
		}
	}

	void Awake ()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Debug.LogWarning ("Component 'MainCameraLite' is duplicated!");
			// Destroy(this) removes only this component; the GameObject and its camera remain.
			Destroy (this);
		}
	}

	void OnDestroy ()
	{
		// The check stops a destroyed duplicate from clearing the reference to the live instance.
		if (instance == this)
		{
			instance = null;
		}
	}
	
	
	
/******************************************************************************************************************************************/
	
	void Start ()
	{
		// Needs a parent with a CharacterController. The parent goes on the Ignore Raycast layer,
		// so raycasts pass through the camera rig.
		scr_CC =  transform.parent.GetComponent <CharacterController> ();
		mainCamera = GetComponent <Camera> ();
		transform.parent.gameObject.layer = LayerMask.NameToLayer ("Ignore Raycast");
	}
	
	void Update ()
	{
		if (cameraEnabled)
		{
			switch (viewMode)
			{
				case ViewMode.Orbit:
					OrbitViewMode_Update ();
					break;
				case ViewMode.FPP:
					FppViewMode_Update ();
					break;
				case ViewMode.Animation:
					// In pausePlay and pauseRewind nothing runs, and the camera holds its last
					// pose.
					if (animationStatus == AnimationStatus.play || animationStatus == AnimationStatus.fastForward)
					{
						AnimationViewMode_PlayAnimation ();
					}
					else if (animationStatus == AnimationStatus.rewind)
					{
						AnimationViewMode_RewindAnimation ();
					}
					break;
				default:
					Debug.LogError ("Unknown view mode!");
					break;
			}
		}
	}
	
	
/************************************************************ FPP viev mode *****************************************************************/
	
	public void FppViewMode_Start (Vector3 position, Quaternion rotation)
	{
		viewMode = ViewMode.FPP;
		
		// A tall, thin collider with a step offset lets the camera walk stairs. slopeLimit 90 puts
		// no limit on slopes.
		scr_CC.height = fppColliderHeight;
		scr_CC.radius = 0.2f;
		scr_CC.stepOffset = 0.4f;
		scr_CC.slopeLimit = 90.0f;
		scr_CC.detectCollisions = true;
		
		mainCamera.fieldOfView = fppFOV;
		mainCamera.nearClipPlane = 0.01f;
		mainCamera.orthographic = false;
		
		transform.parent.position = position;
		// Puts the eye half the collider height above the parent's origin.
		transform.localPosition = new Vector3 (0, fppColliderHeight / 2.0f, 0);
		transform.localRotation = rotation;
	}
	
	public void FppViewMode_LookAt (Vector3 position)
	{
		if (viewMode == ViewMode.FPP)
		{
			// Ignored outside FPP so that other modes keep control of rotation.
			transform.LookAt (position);
		}
	}
	
	private void FppViewMode_Update ()
	{
		float moveSpeed = 0;
		float moveSpeed2 = 0;
		
		frameTime = Time.deltaTime;
		
		// Capping the step at 0.02 s keeps a slow frame from turning into a big jump; at 0.1 s per
		// frame, movement simply runs at a fifth of real time.
		if (frameTime > 0.02f)
		{
			frameTime = 0.02f;
		}
		
		if (Input.GetButton ("Fire2") || Input.GetKey ("space"))
		{
			// The angles come from this frame's mouse delta only. They are offsets from the
			// current facing, not totals.
			lookAngleH = (Input.GetAxis ("Mouse X")) * frameTime * fppLookFactor;
			lookAngleV = (Input.GetAxis ("Mouse Y")) * frameTime * fppLookFactor;
			
			// Builds a point 200 units ahead, bent by the angles, in local space; for lookAngleH
			// 0.1 this is about (0.0998, 0, 0.995) * 200. It is then turned into world space.
			lookDirection = new Vector3 (Mathf.Sin (lookAngleH), Mathf.Sin (lookAngleV), Mathf.Cos (lookAngleH));
			lookDirection = lookDirection * 200;
			lookDirection = transform.TransformDirection (lookDirection);
			
			makeLookMove = true;
		}
		else
		{
			makeLookMove = false;
		}
		
		
		moveSpeed = Input.GetAxis ("Horizontal") * frameTime * fppMoveSpeed;
		// The Vertical axis wins over the scroll wheel. Scrolling moves backward on positive wheel
		// input because of the minus sign.
		if (Input.GetAxis ("Vertical") != 0)
		{
			moveSpeed2 = Input.GetAxis ("Vertical") * frameTime * fppMoveSpeed;
		}
		else if (Input.GetAxis ("Mouse ScrollWheel") != 0)
		{
			moveSpeed2 = -Input.GetAxis ("Mouse ScrollWheel") * frameTime * fppScrollSpeed;;
		}
		
		movementDirection = new Vector3 (moveSpeed, 0, moveSpeed2);
		movementDirection = transform.TransformDirection (movementDirection);
		// Zeroing y keeps pitch from lifting or sinking the walker. Then a fixed drop is added; at
		// 10 * 0.02 that is 0.2 units per frame.
		movementDirection.y = 0;
		movementDirection.y -= gravityValue * frameTime;
		
		// The move uses the facing from before this frame's look change, because movementDirection
		// was built before LookAt.
		scr_CC.Move (movementDirection); 
		
		if (makeLookMove)
		{
			transform.LookAt (transform.position + lookDirection);
		}
		
		// eulerAngles.x lies in 0–360: 75 means looking down 75° and 285 means looking up 75°.
		// Values in between are pushed back to the nearer limit.
		if (transform.eulerAngles.x > 75 && transform.eulerAngles.x < 180)
		{
			transform.eulerAngles = new Vector3 (75, transform.eulerAngles.y, transform.eulerAngles.z);
		}
		else if (transform.eulerAngles.x < 285 && transform.eulerAngles.x > 180)
		{
			transform.eulerAngles = new Vector3 (285, transform.eulerAngles.y, transform.eulerAngles.z);
		}
	}









/************************************************************ Orbit viev mode ***************************************************************/
	
	public void OrbitViewMode_Start (GameObject orbitPoint)
	{
		// A null orbit point leaves the mode and the camera as they are. The point must carry a
		// CameraOrbitPoint, whose values are read without a check.
		if (orbitPoint != null)
		{
			viewMode = ViewMode.Orbit;
			scr_COP = orbitPoint.GetComponent <CameraOrbitPoint> ();
			
			currentOrbitRadius = scr_COP.radius;
			currentOrbitHeight = scr_COP.height;
			orbitAngle = scr_COP.enterAngle;
			
			// defaultFOV becomes the upper bound for orbit zooming by field of view.
			currentFOV = defaultFOV = mainCamera.fieldOfView = orbitFOV;
			mainCamera.orthographic = false;
			
			scr_CC.height = 1;
			scr_CC.radius = 0.5f;
			scr_CC.stepOffset = 1.0f;
			scr_CC.slopeLimit = 60;
			scr_CC.detectCollisions = false;
			
			transform.localPosition = Vector3.zero;
			mainCamera.nearClipPlane = 0.3f;
			
			// Offset = the orbit point's forward times radius, turned orbitAngle degrees around
			// world up, plus height. For forward (0,0,1), radius 10, angle 90 and height 3, the
			// offset is (10,3,0).
			qTemp = Quaternion.AngleAxis (orbitAngle, Vector3.up);
			vTemp = scr_COP.transform.forward * currentOrbitRadius;
			vTemp = qTemp * vTemp;
			vTemp.y += currentOrbitHeight;
			
			// Sets the position directly, so entering orbit jumps there instead of easing in as
			// Update does.
			transform.parent.position =  scr_COP.transform.position + vTemp;
			transform.LookAt (scr_COP.transform.position);
			mainCamera.fieldOfView = currentFOV;
		}
	}
	
	/// <summary>
	/// Jumps to the given angle, radius and height and resets the field of view. It uses scr_COP,
	/// so OrbitViewMode_Start must have run first.
	/// </summary>
	public void OrbitViewMode_SetInPosition (float newOrbitAngle, float newOrbitRadius, float newOrbitHeight)
	{
		currentOrbitRadius = newOrbitRadius;
		currentOrbitHeight = newOrbitHeight;
		orbitAngle = newOrbitAngle;
		
		currentFOV = mainCamera.fieldOfView = defaultFOV;
		
		qTemp = Quaternion.AngleAxis (orbitAngle, Vector3.up);
		vTemp = scr_COP.transform.forward * currentOrbitRadius;
		vTemp = qTemp * vTemp;
		vTemp.y += currentOrbitHeight;
		
		transform.parent.position =  scr_COP.transform.position + vTemp;
		transform.LookAt (scr_COP.transform.position);
	}
	
	private void OrbitViewMode_Update ()
	{
		// Update frame time and set it to max:
		frameTime = Time.deltaTime;
		// Capped at 0.04 s, twice the FPP cap, so the angle, height and radius steps stay small on
		// slow frames.
		if (frameTime > 0.04f)
		{
			frameTime = 0.04f;
		}
		
		// Keyboard control:
		if (Input.GetKey (KeyCode.Keypad4) || Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.LeftArrow))		// Camera left (horizontal)
		{
			OrbitViewMode_ChangeAngle (1);
		}
		if (Input.GetKey (KeyCode.Keypad6) || Input.GetKey (KeyCode.D) || Input.GetKey (KeyCode.RightArrow))	// Camera right (horizontal)
		{
			OrbitViewMode_ChangeAngle (-1);
		}
		if (Input.GetKey (KeyCode.Keypad8) || Input.GetKey (KeyCode.W) || Input.GetKey (KeyCode.UpArrow))		// Camera up (vertical)
		{
			OrbitViewMode_ChangeHeight (1);
		}
		if (Input.GetKey (KeyCode.Keypad5) || Input.GetKey (KeyCode.S) || Input.GetKey (KeyCode.DownArrow))		// Camera down (vertical)
		{
			OrbitViewMode_ChangeHeight (-1);
		}
		if (Input.GetKey (KeyCode.Keypad9) || Input.GetKey (KeyCode.E))											// Zoom in
		{
			OrbitViewMode_ChangeRadius (1);
		}
		if (Input.GetKey (KeyCode.Keypad7) || Input.GetKey (KeyCode.Q))											// Zoom out
		{
			OrbitViewMode_ChangeRadius (-1);
		}
		
		// Mouse ctrl:
		if (mouseEnabled)
		{
			if (Input.GetAxis ("Mouse ScrollWheel") != 0)
			{
				OrbitViewMode_ChangeRadius (Input.GetAxis ("Mouse ScrollWheel"));
			}
			
			if (Input.GetButton ("Fire2") || Input.GetKey ("space"))
			{
				if (Input.GetAxis ("Mouse X") != 0)
				{
					OrbitViewMode_ChangeAngle (Input.GetAxis ("Mouse X"));
				}
				if (Input.GetAxis ("Mouse Y") != 0)
				{
					// Mouse Y is inverted, so pushing the mouse up lowers the orbit height.
					OrbitViewMode_ChangeHeight (-Input.GetAxis ("Mouse Y"));
				}
			}
		}
		
		// Applied after input. ChangeAngle keeps the angle in 0–360, so the limits are compared in
		// that range.
		if (scr_COP.useAngleLimit)
		{
			if (orbitAngle < scr_COP.angleLimit1)
			{
				orbitAngle = scr_COP.angleLimit1;
			}
			if (orbitAngle > scr_COP.angleLimit2)
			{
				orbitAngle = scr_COP.angleLimit2;
			}
		}
		
		qTemp = Quaternion.AngleAxis (orbitAngle, Vector3.up);
		vTemp = scr_COP.transform.forward * currentOrbitRadius;
		vTemp = qTemp * vTemp;
		vTemp.y += currentOrbitHeight;
		
		// Moves a fraction of the gap between the camera and the target. With a gap of 10,
		// frameTime 0.02 and factor 4, it moves 0.8 units this frame. transform.position equals
		// the parent's, since localPosition is zero in orbit.
		vTemp = ((scr_COP.transform.position - transform.position + vTemp) * frameTime * orbitMoveFactor);
	
		scr_CC.Move (vTemp);
		transform.LookAt (scr_COP.transform.position);
		
		mainCamera.fieldOfView = currentFOV;
	}
	
	public void OrbitViewMode_ChangeAngle (float direction)
	{
		// Wraps once per call: 359 plus a step of 2 gives 361, which becomes 1. Steps are far
		// smaller than 360, so one wrap is enough.
		orbitAngle += frameTime * orbitHorizontalSpeed * direction;
		
		if (orbitAngle < 0)
		{
			orbitAngle = 360 + orbitAngle;
		}
		else if (orbitAngle > 360)
		{
			orbitAngle = orbitAngle - 360;
		}
	}
	
	public void OrbitViewMode_ChangeHeight (float direction)
	{
		// Clamped to the orbit point's heightMin..heightMax.
		currentOrbitHeight += frameTime * orbitVerticalSpeed * direction;
		
		if (currentOrbitHeight < scr_COP.heightMin)
		{
			currentOrbitHeight = scr_COP.heightMin;
		}
		else if (currentOrbitHeight > scr_COP.heightMax)
		{
			currentOrbitHeight = scr_COP.heightMax;
		}
	}
	
	public void OrbitViewMode_ChangeRadius (float direction)
	{
		// If mouse wheel is up or key "E" is pressed (zoom in):
		if (direction > 0)
		{
			// If FOV is more or equal to default value:
			if (currentFOV >= defaultFOV)
			{
				currentOrbitRadius += frameTime * orbitZoomSpeed * direction;
			}
			// If FOV is smaller then default value:
			else
			{
				currentFOV += orbitZoomFovSpeed * frameTime * direction;
			}
		}
		// If mouse wheel is down or key "Q" is pressed (zoom out):
		else
		{
			// If camera is in minimum distance position:
			if (currentOrbitRadius <= scr_COP.radiusMin)
			{
				// At minimum radius, direction -1 with frameTime 0.02 and speed 12 narrows the
				// field of view from 50 to 49.76.
				currentFOV += orbitZoomFovSpeed * frameTime * direction;
			}
			// If camera is not in minimum distance position:
			else
			{
				currentOrbitRadius += frameTime * orbitZoomSpeed * direction;
			}
		}
		
		// Keeps the radius within the orbit point's radiusMin..radiusMax after either branch.
		if (currentOrbitRadius > scr_COP.radiusMax)
		{
			currentOrbitRadius = scr_COP.radiusMax;
		}
		else if (currentOrbitRadius < scr_COP.radiusMin)
		{
			currentOrbitRadius = scr_COP.radiusMin;
		}
		
		// Field of view stays between 20 and defaultFOV.
		if (currentFOV < 20.0f)
		{
			currentFOV = 20.0f;
		}
		else if (currentFOV > defaultFOV)
		{
			currentFOV = defaultFOV;
		}
	}
	
	
	
/********************************************************* Animation viev mode **************************************************************/
	
	private void AnimationViewMode_Init (GameObject container)
	{
		if (container != null)
		{
			// Once scr_CAPC is set, later calls skip all of this, even with a different container,
			// and keep the arrays from the first call.
			if (scr_CAPC == null)	// do not make second initialization after camera restart!
			{
				scr_CAPC = container.GetComponent <CameraAnimationPointsContainer> ();
				
				if (scr_CAPC != null)
				{
					animPointsNb = scr_CAPC.cameraAnimationPoints.Length;
					
					// The four-point spline window and the fixed neighbour indices used at start
					// need at least four points.
					if (animPointsNb < 4)
					{
						animationViewModeAvailable = false;
						Debug.Log ("Not enough camera animation points, there must be more then 3 of them!");
					}
					else
					{
						animationViewModeAvailable = true;
						
						animPointsPositions = new Vector3 [animPointsNb];
						animPointsRotations = new Vector3 [animPointsNb];
						animPointsDistance = new float [animPointsNb];
						animPointsNames = new string [animPointsNb];
						pauseInPoints = new bool [animPointsNb];
						
						crPoints = new Vector3 [4];
						
						for (int i = 0; i < scr_CAPC.cameraAnimationPoints.Length; i ++)
						{
							animPointsPositions [i] = scr_CAPC.cameraAnimationPoints [i].transform.position;
							// Point rotations are stored as local Euler angles and later applied
							// as the camera's local angles.
							animPointsRotations [i] = scr_CAPC.cameraAnimationPoints [i].transform.localEulerAngles;
							animPointsDistance [i] = scr_CAPC.distanceFactor [i];
							animPointsNames [i] = scr_CAPC.cameraAnimationPoints [i].name;
							scr_APB = scr_CAPC.cameraAnimationPoints [i].GetComponent <AnimationPointBehaviour> ();
							// Every point must carry an AnimationPointBehaviour, read here without
							// a null check.
							pauseInPoints [i] = scr_APB.pauseInPoint;
						}
						
						// The container's speed replaces the inspector value of animationSpeed.
						deffaultAnimationSpeed = animationSpeed = scr_CAPC.speed;
					}
				}
				else
				{
					animationViewModeAvailable = false;
					Debug.LogError ("Object " + container.name + "can't have CameraAnimationPointsContainer script atached!");
				}
			}
		}
		else
		{
			animationViewModeAvailable = false;
		}
	}
	
	public void AnimationViewMode_Start (GameObject container)
	{
		// Does nothing beyond Init when the tour is unavailable. The current mode stays as it was.
		AnimationViewMode_Init (container);
		if (animationViewModeAvailable)		// if camera animation is available (if CameraAnimationPointsContainer is correctly assigned):
		{
			viewMode = ViewMode.Animation;
			
			scr_CC.height = 0.1f;
			scr_CC.radius = 0.05f;
			scr_CC.stepOffset = 0.1f;
			scr_CC.slopeLimit = 60;
			scr_CC.detectCollisions = true;
			
			mainCamera.fieldOfView = 80;
			mainCamera.nearClipPlane = 0.01f;
			mainCamera.orthographic = false;
			
			// animationStatus is not reset here, so a tour restarted while playing starts moving
			// at once.
			transform.localPosition = new Vector3 (0, 0, 0);
			
			activePointNr = 0;
			nextPointNr = 1;
			// The last point serves as the predecessor of point 0. Index 2 is valid because there
			// are at least four points.
			crPoints [0] = animPointsPositions [animPointsNb - 1];
			crPoints [1] = animPointsPositions [activePointNr];
			crPoints [2] = animPointsPositions [nextPointNr];
			crPoints [3] = animPointsPositions [nextPointNr + 1];
			
			currentDistance = 0;
			maxDistance = animPointsDistance [activePointNr];
			
			// Sets the parent position directly, so the tour starts exactly on point 0.
			transform.parent.position = animPointsPositions [activePointNr];
			AnimationViewMode_SetRotation (animPointsRotations [activePointNr]);
		}
	}
	
	public void AnimationViewMode_Play ()
	{
		// Forward states just become normal play. Rewind states go through SetPlay, which turns
		// the direction around.
		if (animationStatus == AnimationStatus.pausePlay || animationStatus == AnimationStatus.play || animationStatus == AnimationStatus.fastForward)
		{
			animationStatus = AnimationStatus.play;
			AnimationViewMode_DefaultSpeed ();
		}
		else
		{
			AnimationViewMode_SetPlay ();
		}
	}
	
	public void AnimationViewMode_Pause ()
	{
		// Only a running rewind becomes pauseRewind. play and fastForward both become pausePlay.
		if (animationStatus == AnimationStatus.rewind)
		{
			animationStatus = AnimationStatus.pauseRewind;
		}
		else
		{
			animationStatus = AnimationStatus.pausePlay;
		}
	}
	
	public void AnimationViewMode_Rewind ()
	{
		// Speed steps per press: in rewind 2x becomes 4x. In fastForward 4x drops to 2x, and at 2x
		// the speed cannot drop further, so the tour returns to play at 1x. From pauseRewind it
		// resumes at 2x.
		if (animationStatus == AnimationStatus.rewind)
		{
			AnimationViewMode_IncreaseSpeed ();
		}
		else if (animationStatus == AnimationStatus.fastForward)
		{
			float oldSpeed = animationSpeed;
			AnimationViewMode_DecreaseSpeed ();
			if (oldSpeed == animationSpeed)
			{
				animationStatus = AnimationStatus.play;
				AnimationViewMode_DefaultSpeed ();
			}
		}
		else if (animationStatus == AnimationStatus.pauseRewind)
		{
			animationStatus = AnimationStatus.rewind;
			AnimationViewMode_DefaultSpeed ();
			AnimationViewMode_IncreaseSpeed ();
		}
		else if (scr_CAPC.rewindEnabled)
		{
			AnimationViewMode_SetRewind ();
		}
	}
	
	public void AnimationViewMode_FastForward ()
	{
		if (animationStatus == AnimationStatus.fastForward)
		{
			AnimationViewMode_IncreaseSpeed ();
		}
		else if (animationStatus == AnimationStatus.rewind)
		{
			float oldSpeed = animationSpeed;
			AnimationViewMode_DecreaseSpeed ();
			// At the 2x floor the speed cannot drop, so the tour turns back to forward play at 1x.
			if (oldSpeed == animationSpeed)
			{
				AnimationViewMode_SetPlay ();
			}
		}
		else if (animationStatus == AnimationStatus.play || animationStatus == AnimationStatus.pausePlay)
		{
			animationStatus = AnimationStatus.fastForward;
			AnimationViewMode_DefaultSpeed ();
			AnimationViewMode_IncreaseSpeed ();
		}
		else
		{
			// From pauseRewind the direction is first turned forward, then sped up to 2x.
			AnimationViewMode_SetPlay ();
			animationStatus = AnimationStatus.fastForward;
			AnimationViewMode_IncreaseSpeed ();
		}
	}
	
	private void AnimationViewMode_IncreaseSpeed ()
	{
		// Doubling with a 4x cap gives 1x → 2x → 4x → 4x.
		animationSpeed *= 2;
		if (animationSpeed > (4 * deffaultAnimationSpeed))
		{
			animationSpeed = 4 * deffaultAnimationSpeed;
		}
	}
	
	private void AnimationViewMode_DecreaseSpeed ()
	{
		// Halving with a 2x floor: 4x → 2x, and 2x stays at 2x. DecreaseSpeed never returns to 1x
		// itself.
		animationSpeed /= 2;
		if (animationSpeed < (2 * deffaultAnimationSpeed))
		{
			animationSpeed = 2 * deffaultAnimationSpeed;
		}
	}
	
	private void AnimationViewMode_DefaultSpeed ()
	{
		animationSpeed = deffaultAnimationSpeed;
	}
	
	public string AnimationViewMode_SpeedToString ()
	{
		if (animationStatus == AnimationStatus.rewind || animationStatus == AnimationStatus.fastForward)
		{
			// Gives "x2" or "x4" while rewinding or fast-forwarding, and an empty string
			// otherwise.
			float val = animationSpeed / deffaultAnimationSpeed;
			return ("x" + (int)val);
		}
		else
		{
			return string.Empty;
		}
	}
	
	private void AnimationViewMode_SetPlay ()
	{
		// At a point (progress 0), the next point ahead is chosen, wrapping from the last index to
		// 0.
		if (currentDistance == 0)
		{
			if (activePointNr == animPointsNb - 1)
			{
				nextPointNr = 0;
			}
			else
			{
				nextPointNr = activePointNr + 1;
			}
			maxDistance = animPointsDistance [activePointNr];
		}
		else
		{
			// Mid-segment while going the other way, the endpoints swap and progress is mirrored.
			// Going from 3 toward 2 with maxDistance 10 and currentDistance 4 becomes active 2,
			// next 3, currentDistance 6, on the same segment.
			int temp = activePointNr;
			activePointNr = nextPointNr;
			nextPointNr = temp;
			
			currentDistance = maxDistance - currentDistance;
		}
		
		if (activePointNr == 0)
		{
			crPoints [0] = animPointsPositions [animPointsNb - 1];
		}
		else
		{
			crPoints [0] = animPointsPositions [activePointNr - 1];
		}
		crPoints [1] = animPointsPositions [activePointNr];
		crPoints [2] = animPointsPositions [nextPointNr];
		if (nextPointNr == animPointsNb - 1)
		{
			crPoints [3] = animPointsPositions [0];
		}
		else
		{
			crPoints [3] = animPointsPositions [nextPointNr + 1];
		}
		
		animationStatus = AnimationStatus.play;
		animationSpeed = deffaultAnimationSpeed;
	}
	
	private void AnimationViewMode_PlayAnimation ()
	{
		// Uses unclamped Time.deltaTime, so the tour keeps to real time even on slow frames.
		currentDistance += Time.deltaTime * animationSpeed;
		if ((currentDistance / maxDistance) > 1)
		{
			// Without looping the tour stops when it would leave the last point for point 0: it
			// snaps back to point 0, pauses and raises the end event.
			if (!loopAnimation && nextPointNr == 0)
			{
				activePointNr = 0;
				nextPointNr = 1;
				crPoints [0] = animPointsPositions [animPointsNb - 1];
				crPoints [1] = animPointsPositions [activePointNr];
				crPoints [2] = animPointsPositions [nextPointNr];
				crPoints [3] = animPointsPositions [nextPointNr + 1];
			
				currentDistance = 0;
				maxDistance = animPointsDistance [activePointNr];
				
				AnimationViewMode_SetInPosition (animPointsPositions [activePointNr]);
				AnimationViewMode_SetRotation (animPointsRotations [activePointNr]);
				AnimationViewMode_Pause ();
				PlayLoopEndEvent?.Invoke ();
				return;
			}
			else
			{
				// Past the end of a segment, both indices step forward and wrap to 0. Leftover
				// distance carries over: with maxDistance 10, 9.9 plus 0.3 becomes 0.2 into the
				// next segment.
				activePointNr ++;
				nextPointNr ++;
				if (activePointNr == animPointsNb)
				{
					activePointNr = 0;
				}
				if (nextPointNr == animPointsNb)
				{
					nextPointNr = 0;
				}
				
				if (activePointNr == 0)
				{
					crPoints [0] = animPointsPositions [animPointsNb - 1];
				}
				else
				{
					crPoints [0] = animPointsPositions [activePointNr - 1];
				}
				crPoints [1] = animPointsPositions [activePointNr];
				crPoints [2] = animPointsPositions [nextPointNr];
				if (nextPointNr == animPointsNb - 1)
				{
					crPoints [3] = animPointsPositions [0];
				}
				else
				{
					crPoints [3] = animPointsPositions [nextPointNr + 1];
				}
				
				// A pause point stops the camera exactly on it, resets progress and reports its
				// index.
				if (pauseInPoints [activePointNr])
				{
					currentDistance = 0;
					maxDistance = animPointsDistance [activePointNr];
				
					AnimationViewMode_SetInPosition (animPointsPositions [activePointNr]);
					AnimationViewMode_SetRotation (animPointsRotations [activePointNr]);
					AnimationViewMode_Pause ();
					PauseInPointEvent?.Invoke (activePointNr);
					return;
				}
				else
				{
					currentDistance -= maxDistance;
					maxDistance = animPointsDistance [activePointNr];
				}
			}
		}
		
		// Position and rotation share the same 0..1 parameter, so both arrive at the next point
		// together.
		AnimationViewMode_SetInPosition (CatmullRom (crPoints, 0.3f, (currentDistance / maxDistance)));
		AnimationViewMode_SetRotation (InterpolateEulerAngles (currentDistance / maxDistance));
	}
	
	private void AnimationViewMode_SetRewind ()
	{
		// The mirror of SetPlay for backward travel. At a point, the previous index becomes next,
		// wrapping from 0 to the last point.
		if (currentDistance == 0)
		{
			if (activePointNr == 0)
			{
				nextPointNr = animPointsNb - 1;
			}
			else
			{
				nextPointNr = activePointNr - 1;
			}
			maxDistance = animPointsDistance [nextPointNr];
		}
		else
		{
			int temp = activePointNr;
			activePointNr = nextPointNr;
			nextPointNr = temp;
			
			currentDistance = maxDistance - currentDistance;
		}
		
		// Backward, the point behind the camera has the higher index and the point beyond the next
		// one has the lower index.
		if (activePointNr == animPointsNb - 1)
		{
			crPoints [0] = animPointsPositions [0];
		}
		else
		{
			crPoints [0] = animPointsPositions [activePointNr + 1];
		}
		crPoints [1] = animPointsPositions [activePointNr];
		crPoints [2] = animPointsPositions [nextPointNr];
		if (nextPointNr == 0)
		{
			crPoints [3] = animPointsPositions [animPointsNb - 1];
		}
		else
		{
			crPoints [3] = animPointsPositions [nextPointNr - 1];
		}
		
		animationStatus = AnimationStatus.rewind;
		animationSpeed = deffaultAnimationSpeed;
		// Rewind always starts at 2x.
		AnimationViewMode_IncreaseSpeed ();
	}
	
	private void AnimationViewMode_RewindAnimation ()
	{
		currentDistance += Time.deltaTime * animationSpeed;
		if ((currentDistance / maxDistance) > 1)
		{
			// Without looping, finishing the segment into point 0 ends the rewind: the camera
			// settles on point 0 facing back toward the last point, pauses and raises
			// RewindLoopEndEvent.
			if (!loopAnimation && nextPointNr == 0)
			{
				activePointNr = 0;
				nextPointNr = animPointsNb - 1;
			
				// Index 1 and the index before the last point both exist, because there are at
				// least four points.
				crPoints [0] = animPointsPositions [activePointNr + 1];
				crPoints [1] = animPointsPositions [activePointNr];
				crPoints [2] = animPointsPositions [nextPointNr];
				crPoints [3] = animPointsPositions [nextPointNr - 1];
			
				currentDistance = 0;
				maxDistance = animPointsDistance [nextPointNr];
				
				AnimationViewMode_SetInPosition (animPointsPositions [activePointNr]);
				AnimationViewMode_SetRotation (animPointsRotations [activePointNr]);
				AnimationViewMode_Pause ();
				RewindLoopEndEvent?.Invoke ();
				return;
			}
			else
			{
				// Both indices step back and wrap from -1 to the last index. The backward
				// neighbours are then rebuilt.
				activePointNr --;
				nextPointNr --;
				if (activePointNr < 0)
				{
					activePointNr = animPointsNb - 1;
				}
				if (nextPointNr < 0)
				{
					nextPointNr = animPointsNb - 1;
				}
				
				if (activePointNr == animPointsNb - 1)
				{
					crPoints [0] = animPointsPositions [0];
				}
				else
				{
					crPoints [0] = animPointsPositions [activePointNr + 1];
				}
				crPoints [1] = animPointsPositions [activePointNr];
				crPoints [2] = animPointsPositions [nextPointNr];
				if (nextPointNr == 0)
				{
					crPoints [3] = animPointsPositions [animPointsNb - 1];
				}
				else
				{
					crPoints [3] = animPointsPositions [nextPointNr - 1];
				}
				
				if (pauseInPoints [activePointNr])
				{
					currentDistance = 0;
					maxDistance = animPointsDistance [activePointNr];
				
					AnimationViewMode_SetInPosition (animPointsPositions [activePointNr]);
					AnimationViewMode_SetRotation (animPointsRotations [activePointNr]);
					AnimationViewMode_Pause ();
					PauseInPointEvent?.Invoke (activePointNr);
					return;
				}
				else
				{
					currentDistance -= maxDistance;
					// The new segment's length is stored at its lower index, which when going
					// backward is nextPointNr.
					maxDistance = animPointsDistance [nextPointNr];
				}
			}
		}
		
		AnimationViewMode_SetInPosition (CatmullRom (crPoints, 0.3f, (currentDistance / maxDistance)));
		AnimationViewMode_SetRotation (InterpolateEulerAngles (currentDistance / maxDistance));
	}
	
	private void AnimationViewMode_SetInPosition (Vector3 newPosition)
	{
		// Moves by the difference through CharacterController.Move rather than setting the
		// position, so the controller's collision handling applies along the path.
		Vector3 moveVector = newPosition - transform.parent.position;
		scr_CC.Move (moveVector);
	}

	private void AnimationViewMode_SetRotation (Vector3 newEulerAngles)
	{
		transform.localEulerAngles = newEulerAngles;
	}
	
	/// <summary>
	/// Cardinal spline in which tension scales the tangents. At t=0 it returns positions[1] and at
	/// t=1 positions[2], with a start velocity of tension * (positions[2] − positions[0]).
	/// </summary>
	private Vector3 CatmullRom (Vector3[] positions, float tension, float roadFactor)
	{
		Vector3 result = positions [1] / tension
						 + ((positions [2] - positions [0]) * roadFactor)
						 + ((2 * positions [0]
						   + ((tension - 3) / tension) * positions [1]
						   + ((3 - 2 * tension) / tension) * positions [2] - positions [3]) * roadFactor * roadFactor)
						 + ((-positions [0]
						   + ((2 - tension) / tension) * positions [1]
						   + ((tension - 2) / tension) * positions [2] + positions [3]) * roadFactor * roadFactor * roadFactor);
		
		return (tension * result);
	}
	
	private Vector3 InterpolateEulerAngles (float roadFactor)
	{
		Vector3 val = Vector3.zero;
		
		// LerpAngle goes the short way around 360 on each axis, so 350 → 10 passes through 0, not
		// 180.
		val.x = Mathf.LerpAngle (animPointsRotations [activePointNr].x, animPointsRotations [nextPointNr].x, roadFactor);
		val.y = Mathf.LerpAngle (animPointsRotations [activePointNr].y, animPointsRotations [nextPointNr].y, roadFactor);
		val.z = Mathf.LerpAngle (animPointsRotations [activePointNr].z, animPointsRotations [nextPointNr].z, roadFactor);
		
		return val;
	}
}
