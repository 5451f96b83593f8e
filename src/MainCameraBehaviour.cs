using UnityEngine;

using System;

public class MainCameraBehaviour : MonoBehaviour
{
    /// <summary>
    /// Main controller found by name in Start; asked whether the pointer is over GUI, for editor
    /// lock states and for the active flat's FlatInfo and indices.
    /// </summary>
    private MainControllerBehaviour scrMCB = null;    
    /// <summary>
    /// Controller on the parent object. Each Set… method resizes it for its mode, and most
    /// per-frame motion goes through its Move, so its collisions can stop the camera short of a
    /// target.
    /// </summary>
    private CharacterController scrCC = null;    

    /// <summary>
    /// Sideways offset, along the camera's current right axis, of the look-at point in orbit mode
    /// and during automatic orbit turns; the next field does the same for mini orbit.
    /// </summary>
    public float cameraCenterShift = 0.0f;
    public float cameraMiniCenterShift = 0.0f;
    
    /// <summary>
    /// Current orbit point, replaced by each orbit, mini orbit, area gizmo and elevation Set… call;
    /// it supplies the centre, the starting radius, height, angle and FOV, and the limits the
    /// Change… methods clamp to.
    /// </summary>
    private CameraOrbitPoint scrCOP = null;   
    /// <summary>
    /// Radius and height of the camera relative to the orbit point; ChangeOrbitRadius and
    /// ChnageHeight keep them within the point's min and max.
    /// </summary>
    private float currentOrbitRadius = 0.0f;
    private float currentOrbitHeight = 0.0f;
    /// <summary>
    /// Degrees around world up (around world forward in top view); ChangeOrbitAngle and
    /// MakeOrbitMove wrap it by one turn into roughly 0..360.
    /// </summary>
    public float orbitAngle = 0.0f;
    /// <summary>
    /// Target FOV for orbit modes, written into the camera at the end of every orbit update;
    /// defaultFov holds the orbit point's initial FOV and is the upper bound when zooming.
    /// </summary>
    private float fov = 0.0f;
    private float defaultFov = 0.0f;
    /// <summary>
    /// Fraction of the remaining gap covered per second; with frameTime capped at 0.04 and the
    /// default 4, at most 16% of the gap is closed in one frame, which gives the easing.
    /// </summary>
    public float orbitCameraMotion = 4.0f;
    /// <summary>
    /// Per-second rates scaled by frameTime: degrees for the two horizontal values, units for
    /// vertical and zoom, and degrees of FOV for the last one.
    /// </summary>
    public float orbitViewHorizontalSpeed = 45.0f;
    public float orbitViewHorizontalAutoSpeed = 60.0f;
    public float orbitViewVerticalSpeed = 8.0f;
    public float orbitViewZoomSpeed = 4.0f;
    public float orbitViewZoomFovSpeed = 12.0f;

    /// <summary>
    /// Starts true, so Update runs no mode routine until DisableInput(false) is called; the FOV
    /// ramp at the end of Update still runs while input is off.
    /// </summary>
    private bool isInputDisabled = true;
    private Vector3 vTemp = Vector3.zero;
    private Quaternion qTemp = Quaternion.identity;
    /// <summary>
    /// Clamped delta time shared with the Change… methods; when those public methods are called
    /// from outside an update, they use whatever value the last update left.
    /// </summary>
    private float frameTime = 0.0f;
    /// <summary>
    /// Look angles in radians, since they go straight into Mathf.Sin and Mathf.Cos; makeLookMove
    /// tells the walking update to turn the camera after moving.
    /// </summary>
    private float lookAngleH = 0.0f;
    private float lookAngleV = 0.0f;
    private bool makeLookMove = false;
    /// <summary>
    /// Gates scroll-wheel and mouse-drag input in the orbit, area gizmo, mini orbit and elevation
    /// modes; walking and panorama read the mouse regardless.
    /// </summary>
    private bool useMouseInput = true;

    // walking view mode
    public float walkingCameraMoveFactor = 1.0f;
    /// <summary>
    /// Base walking speed in units per second, multiplied by walkingCameraMoveFactor and the capped
    /// frame time.
    /// </summary>
    public float walkingCameraMoveSpeed = 5.0f;
    public float walkingCameraLookFactor = 1.0f;
    public float walkingCameraScrollSpeed = 2.0f;
    /// <summary>
    /// Used as the controller height in walking mode and to place the camera at half this height
    /// minus 0.1; with 1.6 the camera sits 0.7 above the parent.
    /// </summary>
    public float walkingCameraHeight = 1.6f;
    /// <summary>
    /// Targets of the FOV ramp started by ChangeFovToIndoorValue and ChangeFovToOutdoorValue;
    /// SetWalkingMode also applies indoorFOV directly.
    /// </summary>
    public int outdoorFOV = 80;
    public int indoorFOV = 80;
    /// <summary>
    /// Forward speed built up while dragging with the left button in walking mode; it keeps growing
    /// with vertical mouse travel and is cleared as soon as that drag ends.
    /// </summary>
    private float mInZ = 0.0f;
    public float autoMoveSen = 0.05f;
    /// <summary>
    /// Downward step per second applied every walking frame; at the 0.02 frame cap this is 0.4
    /// units per frame, and the controller's collision holds it on the floor.
    /// </summary>
    private float gravityValue = 20.0f;
    private Vector3 lookDirection = Vector3.zero;
    private Vector3 movementDirection = Vector3.zero;

    // change fov
    private Camera mCamera = null;
    /// <summary>
    /// At most one of these flags is set after either Change… call, and each clears itself when the
    /// FOV reaches its target.
    /// </summary>
    private bool changeFovToIndoorValue = false;
    private bool changeFovToOutdoorValue = false;

    /// <summary>
    /// Mode index read by Update's switch: 0 orbit, 1 walking, 2 animation, 3 panorama, 4 area
    /// gizmo, 5 mini orbit, 6 elevation.
    /// </summary>
    private int viewMode = 0;

    // orbit view mode
    private float orbitMoveDirection = 0.0f;
    private float orbitMoveTarget = 0.0f;
    /// <summary>
    /// While true, the manual Change… methods ignore input, and Update in mode 0 calls
    /// MakeOrbitMove instead of the normal orbit update.
    /// </summary>
    private bool makeOrbitMove = false;
    /// <summary>
    /// Angle from the previous step, used to detect the frame on which the turn crosses its target.
    /// </summary>
    private float lastOrbitAngle = 0.0f;

    // area gizmo view mode   
    private bool isAreaGizmoViewModeAvailable = true;

    // animation
    private bool isOrbitViewModeAvailable = true;
    /// <summary>
    /// Indices of the current segment's start and end points; during play next is active+1 and
    /// during rewind active-1, both wrapping around the point count.
    /// </summary>
    private int activePointNr = 0;
    private int nextPointNr = 0;
    /// <summary>
    /// Number of cached points; InitAnimation only marks animation available when this is 4 or
    /// more.
    /// </summary>
    private int animPointsNb = 0;
    private bool isAnimationAvailable = false;
    /// <summary>
    /// Parallel per-point arrays, indexed by the point's order in the container.
    /// </summary>
    private Vector3[] animPointsPositions = null;
    private Vector3[] animPointsRotations = null;
    /// <summary>
    /// Four-point window passed to CatmullRom: the point before the segment, its start, its end and
    /// the point after, in the direction of travel, so rewind stores them in reverse.
    /// </summary>
    private Vector3[] crPoints = null;
    /// <summary>
    /// Length of the segment between point i and i+1: play from i uses entry i, and rewind from i
    /// to i-1 uses entry i-1, so both directions measure the same segment with the same value.
    /// </summary>
    private float[] animPointsDistance = null;
    private string[] animPointsNames = null;
    private bool[] pauseInPoints = null;
    /// <summary>
    /// Distance travelled into the current segment, advanced by deltaTime times speed; divided by
    /// maxDistance it gives the 0..1 progress fed to the spline and the rotation blend.
    /// </summary>
    private float currentDistance = 0.0f;
    private float maxDistance = 0.0f;
    /// <summary>
    /// Container speed at 1x; the fast modes are bounded to between 2x and 4x of it.
    /// </summary>
    private float deffaultAnimationSpeed = 0.0f;
    private CameraAnimationPointsContainer scrCAPC = null;
    /// <summary>
    /// Scratch reference used only while reading each point's pause flag.
    /// </summary>
    private AnimationPointBehaviour scrAPB = null;
    public float animationCameraSpeed = 1.0f;
    /// <summary>
    /// pausePlay and pauseRewind record which direction a paused animation was going, so the
    /// transport methods can resume or turn around correctly.
    /// </summary>
    private enum AnimationStatus { play, pausePlay, rewind, pauseRewind, fastForward }
    /// <summary>
    /// Starts as pausePlay, so on entering mode 2 the camera sits at point 0 until
    /// PlayAnimationCamera is called.
    /// </summary>
    AnimationStatus animationStatus = AnimationStatus.pausePlay;
    /// <summary>
    /// When false, arriving back at point 0 in either direction parks the camera there, pauses and
    /// raises the matching loop-end event.
    /// </summary>
    public bool loopAnimation = true;

    //elevation view
    private bool elevationFirstStart = true;
    /// <summary>
    /// Sideways offset along the camera's right axis, clamped to ±20.
    /// </summary>
    private float elevationCurrentMovement = 0.0f;
    /// <summary>
    /// Height above the orbit point, clamped to -2..6 by ChangeElevationCameraHeight; the
    /// first-entry value of half the point's height is not clamped.
    /// </summary>
    private float elevationCurrentHeight = 0.0f;
    private Quaternion elevationLastRotation = Quaternion.identity;
    private float elevationLastFov = 0.0f;
    private bool isElevationViewModeAvailable = true;
    /// <summary>
    /// Distance from the orbit point, set on first entry to the midpoint of radiusMin and
    /// radiusMax; for 4 and 10 it is 7.
    /// </summary>
    private float elevationRadiusFactor = 1.0f;       
   
    //---------------------------------------------------------------------------------------------
    public event PlayLoopEndHandler PlayLoopEndEvent;
    public event RewindLoopEndHandler RewindLoopEndEvent;
    public event PauseInPointHandler PauseInPointEvent;
    //---------------------------------------------------------------------------------------------
    //---------------------------------------------------------------------------------------------
    private static MainCameraBehaviour instance = null;   
    //---------------------------------------------------------------------------------------------

    void Awake()
    {
        // The most recent Awake wins if several instances exist.
        instance = this;
    }

    //---------------------------------------------------------------------------------------------
    public static MainCameraBehaviour Get
    {
        get
        {
            // Null before any Awake and after the registered instance is destroyed.
            return instance;
        }
    }
    //---------------------------------------------------------------------------------------------

    void OnDestroy()
    {
        // Clears only when this is still the registered instance, so destroying an older duplicate
        // leaves a newer one reachable.
        if (instance == this)
        {
            instance = null;
        }
    }

    void Start()
    {
        // Needs a parent with a CharacterController and a scene object named "Main Controller"; if
        // either is absent, these lookups leave null references or throw.
        scrCC = transform.parent.GetComponent<CharacterController>();
        GameObject mainController = GameObject.Find("Main Controller");
        scrMCB = mainController.GetComponent<MainControllerBehaviour>();   
        mCamera = GetComponent<Camera>();
        // Puts the parent on the Ignore Raycast layer, which Unity's default raycast mask skips.
        transform.parent.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
    }

    void Update()
    {
        // Mode routines run only while input is enabled; the FOV ramp below runs regardless of
        // this flag.
        if (!isInputDisabled)
        {
            switch (viewMode)
            {
                case 0: // orbit view mode
                    // An automatic turn set by SetOrbitMove replaces the manual orbit update until
                    // it finishes.
                    if (!makeOrbitMove)
                    {
                        UpdateOrbitViewMode();
                    }
                    else
                    {
                        MakeOrbitMove();
                    }
                    break;
                case 1: // walking view mode
                    UpdateWalkingMode();
                    break;
                case 2: // animation camera
                    // Play and fastForward share PlayAnimation and differ only in speed; rewind
                    // uses RewindAnimation; in the editor, pausePlay allows point stepping, and
                    // pauseRewind does nothing.
                    if (animationStatus == AnimationStatus.play || animationStatus == AnimationStatus.fastForward)
                    {
                        PlayAnimation();
                    }
                    else if (animationStatus == AnimationStatus.rewind)
                    {
                        RewindAnimation();
                    }
                    else if (Application.isEditor && animationStatus == AnimationStatus.pausePlay)
                    {
                        AnimationCameraEditorFunctions();
                    }
                    break;
                case 3: // panorama view mode
                    UpdatePanoramaViewMode();
                    break;
                case 4: // area gizmo view mode
                    UpdateAreaGizmoViewMode();
                    break;
                case 5: // mini orbit view mode
                    UpdateMiniOrbitViewMode();
                    break;
                case 6: // elevation view mode
                    UpdateElevationViewMode();
                    break;
                default:
                    Debug.LogError("Unknown view mode number!");
                    break;
            }
        }

        // Ramps 0.5 degrees per frame, so it depends on frame rate: going from 60 to 80 takes 40
        // frames.
        if (changeFovToIndoorValue || changeFovToOutdoorValue)
        {
            if (changeFovToIndoorValue)
            {
                // Only ever increases, so if the FOV is already above indoorFOV, the clamp below
                // snaps it to the target on the first frame.
                mCamera.fieldOfView += 0.5f;
                if (mCamera.fieldOfView >= indoorFOV)
                {
                    mCamera.fieldOfView = indoorFOV;
                    changeFovToIndoorValue = false;
                }
            }
            else
            {
                // Only ever decreases; a FOV already below outdoorFOV snaps to it at once.
                mCamera.fieldOfView -= 0.5f;
                if (mCamera.fieldOfView <= outdoorFOV)
                {
                    mCamera.fieldOfView = outdoorFOV;
                    changeFovToOutdoorValue = false;
                }
            }
        }
    }

    public void DisableInput(bool disable)
    {
        isInputDisabled = disable;
    }

    public void UseMouseInput(bool decision)
    {
        useMouseInput = decision;
    }

    public int GetViewModeNr()
    {
        return viewMode;
    }

    /// <summary>
    /// Switches to walking mode: sizes the controller as a body walkingCameraHeight tall, turns its
    /// collisions on, places the parent at the given position and sets the camera's eye offset and
    /// local rotation.
    /// </summary>
    public void SetWalkingMode(Vector3 position, Quaternion rotation)
    {
        viewMode = 1;
        scrCC.height = walkingCameraHeight;
        scrCC.radius = 0.2f;
        scrCC.stepOffset = 0.25f;
        scrCC.slopeLimit = 90.0f;
        scrCC.detectCollisions = true;
        // A single flat scene, matched by name, gets a lower step offset of 0.15.
        if (scrMCB.FlatSceneName == "Pelsavik_C338a_Flat")
        {
            scrCC.stepOffset = 0.15f;
        }
        // Applied at once, not ramped.
        mCamera.fieldOfView = indoorFOV;
        mCamera.nearClipPlane = 0.01f;
        mCamera.orthographic = false;
        transform.parent.position = position;
        transform.localPosition = new Vector3(0.0f, (walkingCameraHeight / 2.0f) - 0.1f, 0.0f);
        transform.localRotation = rotation;

        // Makes the first floor enabled, shows and enables surroundings and shows the garden
        // editor. SetOrbitPosition and SetAreaGizmoOrbitPosition repeat this, reversing what
        // SetElevationCamera hides.
        FlatInfo currentSceneScript = scrMCB.GetActiveFlatScript();
        if (currentSceneScript.IsFirstFloorAvailable && !currentSceneScript.FirstFloorEnabled)
        {
            currentSceneScript.FirstFloorEnabled = true;
        }
        if (currentSceneScript.AreSurroundingsAvailable)
        {
            currentSceneScript.HideSurroundings(false);
            if (!currentSceneScript.AreSurroundingsEnabled)
            {
                currentSceneScript.AreSurroundingsEnabled = true;
            }
        }
        if (GardenEditor.GetInstance() != null)
        {
            GardenEditor.GetInstance().Visible(true);
        }
    }

    /// <summary>
    /// Ignored outside walking mode.
    /// </summary>
    public void WalkingModeLookAt(Vector3 position)
    {
        if (viewMode == 1)
        {
            transform.LookAt(position);
        }
    }

    /// <summary>
    /// Reads look and move input, moves the controller with gravity, turns the camera if a look
    /// input was active, then limits pitch.
    /// </summary>
    private void UpdateWalkingMode()
    {
        float moveX = 0.0f;
        float moveY = 0.0f;
        float moveZ = 0.0f;
        frameTime = Time.deltaTime;
        // Caps the step so a slow frame cannot cause a large jump; at 10 fps the 0.1 s delta
        // counts as 0.02.
        if (frameTime > 0.02f)
        {
            frameTime = 0.02f;
        }

        // Free look: small yaw and pitch angles form a direction relative to the camera, which is
        // scaled, turned into world space and looked at after the move. For example, Mouse X of 5
        // at frameTime 0.02 with factor 1 gives 0.1 rad, about 5.7 degrees.
        if (Input.GetButton("Fire2") || Input.GetKey(KeyCode.Space))
        {
            lookAngleH = Input.GetAxis("Mouse X") * frameTime * walkingCameraLookFactor;
            lookAngleV = Input.GetAxis("Mouse Y") * frameTime * walkingCameraLookFactor;
            lookDirection = new Vector3(Mathf.Sin(lookAngleH), Mathf.Sin(lookAngleV), Mathf.Cos(lookAngleH));
            lookDirection = lookDirection * 200;
            lookDirection = transform.TransformDirection(lookDirection);
            makeLookMove = true;
        }
        else
        {
            makeLookMove = false;
        }

        // Left-drag walking, only when the pointer is off the GUI, the flat editor is not in
        // furnishing mode or gizmo-locked, and no furnishing object is locked. If the right button
        // is also held, this horizontal-only turn replaces the free look above.
        if (Input.GetButton("Fire1")
            && !scrMCB.IsMouseOnGui()
            && (!scrMCB.IsFlatEditorModeAvailable() || scrMCB.GetFlatEditorScript().m_iMode != FlatEditor.Mode.FURNISHING)
            && (!scrMCB.IsFlatEditorModeAvailable() || !scrMCB.GetFlatEditorScript().IsGizmoLocked())
            && (!FurnishingsController.Get || !FurnishingsController.Get.IsObjectLocked))
        {
            lookAngleH = Input.GetAxis("Mouse X") * frameTime * walkingCameraLookFactor;
            lookDirection = new Vector3(Mathf.Sin(lookAngleH), 0.0f, Mathf.Cos(lookAngleH));
            lookDirection = lookDirection * 200;
            lookDirection = transform.TransformDirection(lookDirection);
            makeLookMove = true;
            // Accumulates, so speed grows with total vertical mouse travel during the drag; Mouse
            // Y of 10 at 0.02 with speed 5, factor 1 and sensitivity 0.05 adds 0.05 per frame.
            // Strafing is always zero in this branch.
            mInZ += Input.GetAxis("Mouse Y") * frameTime * walkingCameraMoveSpeed * walkingCameraMoveFactor * autoMoveSen;
            movementDirection = new Vector3(moveX, moveY, mInZ);
        }
        else
        {
            moveX = Input.GetAxis("Horizontal") * frameTime * walkingCameraMoveSpeed * walkingCameraMoveFactor;
            mInZ = 0.0f;
            // Keyboard forward input takes priority; the scroll wheel moves only when there is
            // none and the pointer is off the GUI, with its sign inverted and its own speed.
            if (Input.GetAxis("Vertical") != 0.0f)
            {
                moveZ = Input.GetAxis("Vertical") * frameTime * walkingCameraMoveSpeed * walkingCameraMoveFactor;
            }
            else if (Input.GetAxis("Mouse ScrollWheel") != 0.0f && !scrMCB.IsMouseOnGui())
            {
                moveZ = -Input.GetAxis("Mouse ScrollWheel") * frameTime * walkingCameraScrollSpeed * walkingCameraMoveFactor;
            }
            movementDirection = new Vector3(moveX, moveY, moveZ);
        }

        // Converted with the camera's full rotation, then the vertical part is dropped so looking
        // up or down never lifts the body; the gravity step is the only vertical motion.
        movementDirection = transform.TransformDirection(movementDirection);
        movementDirection.y = 0.0f;
        movementDirection.y -= gravityValue * frameTime;
        scrCC.Move(movementDirection);
        if (makeLookMove)
        {
            // Looks from the camera's position after the move, so the turn is relative to where
            // the body ended up.
            transform.LookAt(transform.position + lookDirection);
        }

        // eulerAngles.x is reported in 0..360: values between 60 and 180 are pitches past 60 one
        // way, and values between 180 and 300 are past 60 the other way (300 is -60). Each case is
        // clamped back to ±60.
        if (transform.eulerAngles.x > 60.0f && transform.eulerAngles.x < 180.0f)
        {
            transform.eulerAngles = new Vector3(60.0f, transform.eulerAngles.y, transform.eulerAngles.z);
        }
        else if (transform.eulerAngles.x < 300.0f && transform.eulerAngles.x > 180.0f)
        {
            transform.eulerAngles = new Vector3(-60.0f, transform.eulerAngles.y, transform.eulerAngles.z);
        }
    }

    public void ChangeFovToIndoorValue()
    {
        Debug.Log("CAM: changing fov to indoor value!");
        // Setting one ramp flag clears the other, so the two ramps never run together.
        changeFovToIndoorValue = true;
        changeFovToOutdoorValue = false;
    }

    public void ChangeFovToOutdoorValue()
    {
        Debug.Log("CAM: changing fov to outdoor value!");
        changeFovToIndoorValue = false;
        changeFovToOutdoorValue = true;
    }

    /// <summary>
    /// Only records whether the flat has an orbit point; the point itself is passed later to
    /// SetOrbitPosition.
    /// </summary>
    public void InitOrbitViewMode(int flatSetNr, int flatNr)
    {
        GameObject orbitPointHolder = FlatDB.GetFlatsOrbitPoint(flatSetNr, flatNr);
        if (orbitPointHolder != null)
        {
            isOrbitViewModeAvailable = true;
        }
        else
        {
            isOrbitViewModeAvailable = false;
        }
    }

    public bool IsOrbitViewModeAvailable()
    {
        return isOrbitViewModeAvailable;
    }

    /// <summary>
    /// Enters orbit mode on the given point. The camera is placed at the target position directly,
    /// not eased, and the orbit values are reset to the point's starting values.
    /// </summary>
    public void SetOrbitPosition(GameObject orbitPoint)
    {
        viewMode = 0;
        scrCOP = orbitPoint.GetComponent<CameraOrbitPoint>();
        currentOrbitRadius = scrCOP.radius;
        currentOrbitHeight = scrCOP.height;
        orbitAngle = scrCOP.enterAngle;
        // Chained assignment: working FOV, default FOV and camera FOV all take the point's initial
        // value, which then also becomes the zoom-out limit.
        fov = defaultFov = mCamera.fieldOfView = scrCOP.initialFOV;
        mCamera.orthographic = false;        
        scrCC.height = 1.0f;
        scrCC.radius = 0.5f;
        scrCC.stepOffset = 1.0f;
        scrCC.slopeLimit = 60.0f;
        // Collision detection is off in this mode.
        scrCC.detectCollisions = false;
        // With the camera at the parent's origin, the parent position is the camera position,
        // which the orbit updates rely on.
        transform.localPosition = Vector3.zero;
        mCamera.nearClipPlane = 0.3f;
        // Target offset is the point's forward axis times the radius, turned by orbitAngle around
        // world up, plus height. With forward (0,0,1), radius 5, angle 90 and height 2, the offset
        // is (5,2,0).
        qTemp = Quaternion.AngleAxis(orbitAngle, Vector3.up);
        vTemp = scrCOP.transform.forward * currentOrbitRadius;
        vTemp = qTemp * vTemp;
        vTemp.y += currentOrbitHeight;
        transform.parent.position = scrCOP.transform.position + vTemp;
        transform.LookAt(scrCOP.transform.position);
        mCamera.fieldOfView = fov;

        FlatInfo currentSceneScript = scrMCB.GetActiveFlatScript();
        if (currentSceneScript.IsFirstFloorAvailable && !currentSceneScript.FirstFloorEnabled)
        {
            currentSceneScript.FirstFloorEnabled = true;
        }
        if (currentSceneScript.AreSurroundingsAvailable)
        {
            currentSceneScript.HideSurroundings(false);
            if (!currentSceneScript.AreSurroundingsEnabled)
            {
                currentSceneScript.AreSurroundingsEnabled = true;
            }
        }
        if (GardenEditor.GetInstance() != null)
        {
            GardenEditor.GetInstance().Visible(true);
        }
    }

    /// <summary>
    /// Enters mini orbit mode with a tiny controller, collisions on and a near plane of 0.01 for
    /// close views; unlike the other orbit setups it leaves floor, surroundings and garden
    /// visibility untouched.
    /// </summary>
    public void SetMiniOrbitPosition(GameObject orbitPoint)
    {
        viewMode = 5;
        scrCOP = orbitPoint.GetComponent<CameraOrbitPoint>();
        currentOrbitRadius = scrCOP.radius;
        currentOrbitHeight = scrCOP.height;
        orbitAngle = scrCOP.enterAngle;
        fov = defaultFov = mCamera.fieldOfView = scrCOP.initialFOV;
        mCamera.orthographic = false;
        scrCC.height = 0.06f;
        scrCC.radius = 0.03f;
        scrCC.stepOffset = 1.0f;
        scrCC.slopeLimit = 60.0f;
        scrCC.detectCollisions = true;
        transform.localPosition = Vector3.zero;
        mCamera.nearClipPlane = 0.01f;
        qTemp = Quaternion.AngleAxis(orbitAngle, Vector3.up);
        vTemp = scrCOP.transform.forward * currentOrbitRadius;
        vTemp = qTemp * vTemp;
        vTemp.y += currentOrbitHeight;
        transform.parent.position = scrCOP.transform.position + vTemp;
        transform.LookAt(scrCOP.transform.position);
        mCamera.fieldOfView = fov;
    }

    /// <summary>
    /// Jumps straight to the given angle, radius and height around the current orbit point and
    /// restores the default FOV. A prior Set… call must have set scrCOP; the values are neither
    /// clamped to the point's limits nor wrapped.
    /// </summary>
    public void SetOrbitAngle(float newOrbitAngle, float newOrbitRadius, float newOrbitHeight)
    {
        currentOrbitRadius = newOrbitRadius;
        currentOrbitHeight = newOrbitHeight;
        orbitAngle = newOrbitAngle;
        fov = defaultFov;
        mCamera.fieldOfView = fov;
        qTemp = Quaternion.AngleAxis(orbitAngle, Vector3.up);
        vTemp = scrCOP.transform.forward * currentOrbitRadius;
        vTemp = qTemp * vTemp;
        vTemp.y += currentOrbitHeight;
        transform.parent.position = scrCOP.transform.position + vTemp;
        transform.LookAt(scrCOP.transform.position);
    }

    /// <summary>
    /// Manual orbit update: key and mouse input change the orbit values, the angle limit is
    /// applied, and the controller eases toward the resulting target.
    /// </summary>
    private void UpdateOrbitViewMode()
    {
        frameTime = Time.deltaTime;
        // Capped at 0.04 here, twice the walking cap.
        if (frameTime > 0.04f)
        {
            frameTime = 0.04f;
        }

        // Each held key applies a fixed direction of ±1; opposing keys held together cancel out.
        if (Input.GetKey(KeyCode.Keypad4) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            ChangeOrbitAngle(1.0f);
        }
        if (Input.GetKey(KeyCode.Keypad6) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            ChangeOrbitAngle(-1.0f);
        }
        if (Input.GetKey(KeyCode.Keypad8) || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            ChnageHeight(1.0f);
        }
        if (Input.GetKey(KeyCode.Keypad5) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            ChnageHeight(-1.0f);
        }
        if (Input.GetKey(KeyCode.Keypad9) || Input.GetKey(KeyCode.E))
        {
            ChangeOrbitRadius(1.0f);
        }
        if (Input.GetKey(KeyCode.Keypad7) || Input.GetKey(KeyCode.Q))
        {
            ChangeOrbitRadius(-1.0f);
        }

        // Scroll changes radius; right-drag or Space with mouse movement turns the orbit with X
        // and changes height with inverted Y.
        if (useMouseInput)
        {
            if (Input.GetAxis("Mouse ScrollWheel") != 0.0f)
            {
                ChangeOrbitRadius(Input.GetAxis("Mouse ScrollWheel"));
            }
            if (Input.GetButton("Fire2") || Input.GetKey(KeyCode.Space))
            {
                if (Input.GetAxis("Mouse X") != 0.0f)
                {
                    ChangeOrbitAngle(Input.GetAxis("Mouse X"));
                }
                if (Input.GetAxis("Mouse Y") != 0.0f)
                {
                    ChnageHeight(-Input.GetAxis("Mouse Y"));
                }
            }
        }

        // Clamped after every change, and after ChangeOrbitAngle has already wrapped, so with
        // limits 30..150 a step below 0 becomes about 360 and is then clamped to 150.
        if (scrCOP.useAngleLimit)
        {
            if (orbitAngle < scrCOP.angleLimit1)
            {
                orbitAngle = scrCOP.angleLimit1;
            }
            if (orbitAngle > scrCOP.angleLimit2)
            {
                orbitAngle = scrCOP.angleLimit2;
            }
        }

        qTemp = Quaternion.AngleAxis(orbitAngle, Vector3.up);
        vTemp = scrCOP.transform.forward * currentOrbitRadius;
        vTemp = qTemp * vTemp;
        vTemp.y += currentOrbitHeight;
        // Eases rather than snaps: the gap between camera and target is scaled by frameTime times
        // orbitCameraMotion, so at 0.02 and 4 the camera covers 8% of the remaining gap this
        // frame.
        vTemp = (scrCOP.transform.position - transform.position + vTemp) * frameTime * orbitCameraMotion;
        scrCC.Move(vTemp);
        // The look point is shifted along the camera's current right axis, which puts the orbit
        // centre off the middle of the screen.
        transform.LookAt(scrCOP.transform.position + transform.right * cameraCenterShift);
        // Applies the FOV that ChangeOrbitRadius may have changed this frame.
        mCamera.fieldOfView = fov;
    }

    /// <summary>
    /// Same loop as UpdateOrbitViewMode but slower: keys use 0.6 for angle, 0.2 for height and 0.4
    /// for radius, mouse input is scaled the same way, and the look point uses
    /// cameraMiniCenterShift.
    /// </summary>
    private void UpdateMiniOrbitViewMode()
    {
        frameTime = Time.deltaTime;
        if (frameTime > 0.04f)
        {
            frameTime = 0.04f;
        }

        if (Input.GetKey(KeyCode.Keypad4) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            ChangeOrbitAngle(0.6f);
        }
        if (Input.GetKey(KeyCode.Keypad6) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            ChangeOrbitAngle(-0.6f);
        }
        if (Input.GetKey(KeyCode.Keypad8) || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            ChnageHeight(0.2f);
        }
        if (Input.GetKey(KeyCode.Keypad5) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            ChnageHeight(-0.2f);
        }
        if (Input.GetKey(KeyCode.Keypad9) || Input.GetKey(KeyCode.E))
        {
            ChangeOrbitRadius(0.4f);
        }
        if (Input.GetKey(KeyCode.Keypad7) || Input.GetKey(KeyCode.Q))
        {
            ChangeOrbitRadius(-0.4f);
        }

        if (useMouseInput)
        {
            if (Input.GetAxis("Mouse ScrollWheel") != 0.0f)
            {
                ChangeOrbitRadius(Input.GetAxis("Mouse ScrollWheel") * 0.4f);
            }
            if (Input.GetButton("Fire2") || Input.GetKey(KeyCode.Space))
            {
                if (Input.GetAxis("Mouse X") != 0.0f)
                {
                    ChangeOrbitAngle(Input.GetAxis("Mouse X") * 0.6f);
                }
                if (Input.GetAxis("Mouse Y") != 0.0f)
                {
                    ChnageHeight(-Input.GetAxis("Mouse Y") * 0.2f);
                }
            }
        }
        if (scrCOP.useAngleLimit)
        {
            if (orbitAngle < scrCOP.angleLimit1)
            {
                orbitAngle = scrCOP.angleLimit1;
            }
            if (orbitAngle > scrCOP.angleLimit2)
            {
                orbitAngle = scrCOP.angleLimit2;
            }
        }

        qTemp = Quaternion.AngleAxis(orbitAngle, Vector3.up);
        vTemp = scrCOP.transform.forward * currentOrbitRadius;
        vTemp = qTemp * vTemp;
        vTemp.y += currentOrbitHeight;
        vTemp = (scrCOP.transform.position - transform.position + vTemp) * frameTime * orbitCameraMotion;
        scrCC.Move(vTemp);
        transform.LookAt(scrCOP.transform.position + transform.right * cameraMiniCenterShift);
        mCamera.fieldOfView = fov;
    }

    /// <summary>
    /// Turns by frameTime × speed × direction degrees, for example 0.04 × 45 × 1 = 1.8 per frame.
    /// One wrap by 360 is applied; exactly 360 stays as it is. Does nothing during an automatic
    /// turn.
    /// </summary>
    public void ChangeOrbitAngle(float direction)
    {
        if (!makeOrbitMove)
        {
            orbitAngle += frameTime * orbitViewHorizontalSpeed * direction;
            if (orbitAngle < 0.0f)
            {
                orbitAngle = 360.0f + orbitAngle;
            }
            else if (orbitAngle > 360.0f)
            {
                orbitAngle = orbitAngle - 360.0f;
            }
        }
    }

    /// <summary>
    /// Changes height by frameTime × speed × direction, for example 0.04 × 8 = 0.32 per frame,
    /// clamped to the orbit point's heightMin..heightMax. Does nothing during an automatic turn.
    /// </summary>
    public void ChnageHeight(float direction)
    {
        if (!makeOrbitMove)
        {
            currentOrbitHeight += frameTime * orbitViewVerticalSpeed * direction;
            if (currentOrbitHeight < scrCOP.heightMin)
            {
                currentOrbitHeight = scrCOP.heightMin;
            }
            else if (currentOrbitHeight > scrCOP.heightMax)
            {
                currentOrbitHeight = scrCOP.heightMax;
            }
        }
    }

    /// <summary>
    /// Zoom uses both radius and FOV. Zooming in (negative) shortens the radius down to radiusMin
    /// and then narrows the FOV. Zooming out (positive) first widens the FOV back to default and
    /// only then lengthens the radius.
    /// </summary>
    public void ChangeOrbitRadius(float direction)
    {
        if (!makeOrbitMove)
        {
            if (direction > 0.0f)
            {
                if (fov >= defaultFov)
                {
                    currentOrbitRadius += frameTime * orbitViewZoomSpeed * direction;
                }
                else
                {
                    fov += orbitViewZoomFovSpeed * frameTime * direction;
                }
            }
            else if (currentOrbitRadius <= scrCOP.radiusMin)
            {
                fov += orbitViewZoomFovSpeed * frameTime * direction;
            }
            else
            {
                currentOrbitRadius += frameTime * orbitViewZoomSpeed * direction;
            }

            // The radius can land past a limit by one step, so it is clamped to the point's
            // radiusMin..radiusMax afterwards.
            if (currentOrbitRadius > scrCOP.radiusMax)
            {
                currentOrbitRadius = scrCOP.radiusMax;
            }
            else if (currentOrbitRadius < scrCOP.radiusMin)
            {
                currentOrbitRadius = scrCOP.radiusMin;
            }
            // Mini orbit pins the FOV to default, so its zoom changes only the radius; the other
            // modes keep the FOV within 20..defaultFov.
            if (viewMode == 5)
            {
                if (fov != defaultFov)
                {
                    fov = defaultFov;
                }
            }
            else
            {
                if (fov < 20.0f)
                {
                    fov = 20.0f;
                }
                else if (fov > defaultFov)
                {
                    fov = defaultFov;
                }
            }
        }
    }

    /// <summary>
    /// Starts an automatic turn unless the target is within 1 degree. The direction takes the
    /// shorter way round: from 350 to 10 the difference 340 exceeds 180, so it goes +1 through 360;
    /// from 10 to 100 it is also +1. Only Update in mode 0 advances the turn.
    /// </summary>
    public void SetOrbitMove(float targetOrbitAngle)
    {
        if (Mathf.Abs(orbitAngle - targetOrbitAngle) > 1.0f)
        {
            if (orbitAngle < targetOrbitAngle)
            {
                if (targetOrbitAngle - orbitAngle < 180.0f)
                {
                    orbitMoveDirection = 1.0f;
                }
                else
                {
                    orbitMoveDirection = -1.0f;
                }
            }
            else
            {
                if (orbitAngle - targetOrbitAngle > 180.0f)
                {
                    orbitMoveDirection = 1.0f;
                }
                else
                {
                    orbitMoveDirection = -1.0f;
                }
            }
            makeOrbitMove = true;
            orbitMoveTarget = targetOrbitAngle;
            lastOrbitAngle = orbitAngle;
        }
    }

    /// <summary>
    /// Advances an automatic turn at orbitViewHorizontalAutoSpeed, for example 60 × 0.02 = 1.2
    /// degrees per frame, easing the camera as the manual update does.
    /// </summary>
    private void MakeOrbitMove()
    {
        // The turn ends when the previous angle was on the near side of the target and the current
        // one has reached or passed it. A wrap from 359 to 1 does not count, because 359 is not
        // below a target of 10. The camera keeps the crossed angle and is not snapped onto the
        // target.
        if (orbitMoveDirection > 0.0f && lastOrbitAngle < orbitMoveTarget && orbitAngle >= orbitMoveTarget)
        {
            makeOrbitMove = false;
        }
        else if(orbitMoveDirection < 0.0f && lastOrbitAngle > orbitMoveTarget && orbitAngle <= orbitMoveTarget)
        {
            makeOrbitMove = false;
        }

        // The end check comes before the step, so the frame that crosses the target still moves,
        // and the following call finishes the turn.
        if (makeOrbitMove)
        {
            frameTime = Time.deltaTime;
            if (frameTime > 0.04f)
            {
                frameTime = 0.04f;
            }
            lastOrbitAngle = orbitAngle;
            orbitAngle += frameTime * orbitViewHorizontalAutoSpeed * orbitMoveDirection;
            if (orbitAngle < 0.0f)
            {
                orbitAngle = 360.0f + orbitAngle;
            }
            else if (orbitAngle > 360.0f)
            {
                orbitAngle = orbitAngle - 360.0f;
            }

            qTemp = Quaternion.AngleAxis(orbitAngle, Vector3.up);
            vTemp = scrCOP.transform.forward * currentOrbitRadius;
            vTemp = qTemp * vTemp;
            vTemp.y += currentOrbitHeight;
            vTemp = (scrCOP.transform.position - transform.position + vTemp) * frameTime * orbitCameraMotion;
            scrCC.Move(vTemp);
            transform.LookAt(scrCOP.transform.position + transform.right * cameraCenterShift);
            mCamera.fieldOfView = fov;
        }
        else
        {
            // Resets the turn state once finished.
            orbitMoveDirection = 0.0f;
            orbitMoveTarget = 0.0f;
            lastOrbitAngle = 0.0f;
        }
    }

    /// <summary>
    /// Only records whether the flat has a gizmo orbit point.
    /// </summary>
    public void InitAreaGizmoViewMode(int flatSetNr, int flatNr)
    {
        GameObject gizmoPointHolder = FlatDB.GetFlatsGizmoPoint(flatSetNr, flatNr);
        if (gizmoPointHolder != null)
        {
            isAreaGizmoViewModeAvailable = true;
        }
        else
        {
            isAreaGizmoViewModeAvailable = false;
        }
    }

    /// <summary>
    /// Enters area gizmo mode with controller collisions on. A Standard point is orbited around
    /// world up as in orbit mode. A TopView point starts opposite its own up axis, turns around
    /// world forward and looks at the centre with world forward as the up hint. Other point types
    /// leave the position unchanged.
    /// </summary>
    public void SetAreaGizmoOrbitPosition(GameObject gizmoPoint)
    {
        viewMode = 4;
        scrCOP = gizmoPoint.GetComponent<CameraOrbitPoint>();
        currentOrbitRadius = scrCOP.radius;
        currentOrbitHeight = scrCOP.height;
        orbitAngle = scrCOP.enterAngle;
        fov = defaultFov = mCamera.fieldOfView = scrCOP.initialFOV;
        mCamera.orthographic = false;
        scrCC.height = 1.0f;
        scrCC.radius = 0.5f;
        scrCC.stepOffset = 1.0f;
        scrCC.slopeLimit = 60.0f;
        scrCC.detectCollisions = true;
        transform.localPosition = Vector3.zero;
        mCamera.nearClipPlane = 0.3f;
        if (scrCOP.type == CameraOrbitPoint.OrbitPointType.Standard)
        {
            qTemp = Quaternion.AngleAxis(orbitAngle, Vector3.up);
            vTemp = scrCOP.transform.forward * currentOrbitRadius;
            vTemp = qTemp * vTemp;
            vTemp.y += currentOrbitHeight;
            transform.parent.position = scrCOP.transform.position + vTemp;
            transform.LookAt(scrCOP.transform.position);
            mCamera.fieldOfView = fov;
        }
        else if (scrCOP.type == CameraOrbitPoint.OrbitPointType.TopView)
        {
            qTemp = Quaternion.AngleAxis(orbitAngle, Vector3.forward);
            vTemp = -scrCOP.transform.up * currentOrbitRadius;
            vTemp = qTemp * vTemp;
            vTemp.y += currentOrbitHeight;
            transform.parent.position = scrCOP.transform.position + vTemp;
            transform.LookAt(scrCOP.transform.position, Vector3.forward);
            mCamera.fieldOfView = fov;
        }

        FlatInfo currentSceneScript = scrMCB.GetActiveFlatScript();
        if (currentSceneScript.IsFirstFloorAvailable && !currentSceneScript.FirstFloorEnabled)
        {
            currentSceneScript.FirstFloorEnabled = true;
        }
        if (currentSceneScript.AreSurroundingsAvailable)
        {
            currentSceneScript.HideSurroundings(false);
            if (!currentSceneScript.AreSurroundingsEnabled)
            {
                currentSceneScript.AreSurroundingsEnabled = true;
            }
        }
        if (GardenEditor.GetInstance() != null)
        {
            GardenEditor.GetInstance().Visible(true);
        }
    }

    /// <summary>
    /// Restores only the base radius and snaps to the resulting position, keeping the current
    /// angle, height and FOV.
    /// </summary>
    public void CenterAreaGizmoOrbitPosition()
    {
        currentOrbitRadius = scrCOP.radius;
        if (scrCOP.type == CameraOrbitPoint.OrbitPointType.Standard)
        {
            qTemp = Quaternion.AngleAxis(orbitAngle, Vector3.up);
            vTemp = scrCOP.transform.forward * currentOrbitRadius;
            vTemp = qTemp * vTemp;
            vTemp.y += currentOrbitHeight;
            transform.parent.position = scrCOP.transform.position + vTemp;
            transform.LookAt(scrCOP.transform.position);
            mCamera.fieldOfView = fov;
        }
        else if (scrCOP.type == CameraOrbitPoint.OrbitPointType.TopView)
        {
            qTemp = Quaternion.AngleAxis(orbitAngle, Vector3.forward);
            vTemp = -scrCOP.transform.up * currentOrbitRadius;
            vTemp = qTemp * vTemp;
            vTemp.y += currentOrbitHeight;
            transform.parent.position = scrCOP.transform.position + vTemp;
            transform.LookAt(scrCOP.transform.position, Vector3.forward);
            mCamera.fieldOfView = fov;
        }
    }

    /// <summary>
    /// Area gizmo update: same inputs and angle limits as orbit mode, then eases toward the point
    /// with no sideways look shift.
    /// </summary>
    private void UpdateAreaGizmoViewMode()
    {
        frameTime = Time.deltaTime;
        if (frameTime > 0.04f)
        {
            frameTime = 0.04f;
        }

        if (Input.GetKey(KeyCode.Keypad4) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            ChangeOrbitAngle(1.0f);
        }
        if (Input.GetKey(KeyCode.Keypad6) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            ChangeOrbitAngle(-1.0f);
        }
        if (Input.GetKey(KeyCode.Keypad8) || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            ChnageHeight(1.0f);
        }
        if (Input.GetKey(KeyCode.Keypad5) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            ChnageHeight(-1.0f);
        }
        if (Input.GetKey(KeyCode.Keypad9) || Input.GetKey(KeyCode.E))
        {
            ChangeOrbitRadius(1.0f);
        }
        if (Input.GetKey(KeyCode.Keypad7) || Input.GetKey(KeyCode.Q))
        {
            ChangeOrbitRadius(-1.0f);
        }

        if (useMouseInput)
        {
            if (Input.GetAxis("Mouse ScrollWheel") != 0.0f)
            {
                ChangeOrbitRadius(Input.GetAxis("Mouse ScrollWheel"));
            }
            if (Input.GetButton("Fire2") || Input.GetKey(KeyCode.Space))
            {
                if (Input.GetAxis("Mouse X") != 0.0f)
                {
                    ChangeOrbitAngle(Input.GetAxis("Mouse X"));
                }
                if (Input.GetAxis("Mouse Y") != 0.0f)
                {
                    ChnageHeight(-Input.GetAxis("Mouse Y"));
                }
            }
        }

        if (scrCOP.useAngleLimit)
        {
            if (orbitAngle < scrCOP.angleLimit1)
            {
                orbitAngle = scrCOP.angleLimit1;
            }
            if (orbitAngle > scrCOP.angleLimit2)
            {
                orbitAngle = scrCOP.angleLimit2;
            }
        }

        if (scrCOP.type == CameraOrbitPoint.OrbitPointType.Standard)
        {
            qTemp = Quaternion.AngleAxis(orbitAngle, Vector3.up);
            vTemp = scrCOP.transform.forward * currentOrbitRadius;
            vTemp = qTemp * vTemp;
            vTemp.y += currentOrbitHeight;
            vTemp = (scrCOP.transform.position - transform.position + vTemp) * frameTime * orbitCameraMotion;
            scrCC.Move(vTemp);
            transform.LookAt(scrCOP.transform.position);
            mCamera.fieldOfView = fov;
        }
        else if (scrCOP.type == CameraOrbitPoint.OrbitPointType.TopView)
        {
            // In top view, the orbit turns around world forward and height shifts along z.
            qTemp = Quaternion.AngleAxis(orbitAngle, Vector3.forward);
            vTemp = -scrCOP.transform.up * currentOrbitRadius;
            vTemp = qTemp * vTemp;
            vTemp.z += currentOrbitHeight;
            vTemp = (scrCOP.transform.position - transform.position + vTemp) * frameTime * orbitCameraMotion;
            scrCC.Move(vTemp);
            transform.LookAt(scrCOP.transform.position, Vector3.forward);
            mCamera.fieldOfView = fov;
        }
    }

    public bool IsAreaGizmoViewModeAvailable()
    {
        return isAreaGizmoViewModeAvailable;
    }

    /// <summary>
    /// Caches positions, world-space points, local Euler rotations, segment lengths, names and
    /// pause flags for the flat's animation points. At least 4 points are required because the
    /// first window uses four different indices (last, 0, 1, 2). distanceFactor must have an entry
    /// for each point, and each point needs an AnimationPointBehaviour.
    /// </summary>
    public void InitAnimation(int flatSetNr, int flatNr)
    {
        GameObject animationPointsHolder = FlatDB.GetFlatsAnimationParent(flatSetNr, flatNr);
        if (animationPointsHolder != null)
        {
            scrCAPC = animationPointsHolder.GetComponent<CameraAnimationPointsContainer>();
            if (scrCAPC != null)
            {
                animPointsNb = scrCAPC.cameraAnimationPoints.Length;
                // When there are too few points, arrays cached for an earlier flat are left in
                // place.
                if (animPointsNb < 4)
                {
                    isAnimationAvailable = false;
                    Debug.Log("Not enough camera animation points, there must be more then 3 of them!");
                }
                else
                {
                    isAnimationAvailable = true;
                    animPointsPositions = new Vector3[animPointsNb];
                    animPointsRotations = new Vector3[animPointsNb];
                    animPointsDistance = new float[animPointsNb];
                    animPointsNames = new string[animPointsNb];
                    pauseInPoints = new bool[animPointsNb];
                    // The window array is created only here, so SetAnimationCamera needs a
                    // successful InitAnimation first.
                    crPoints = new Vector3[4];
                    for (int i = 0; i < scrCAPC.cameraAnimationPoints.Length; i++)
                    {
                        animPointsPositions[i] = scrCAPC.cameraAnimationPoints[i].transform.position;
                        animPointsRotations[i] = scrCAPC.cameraAnimationPoints[i].transform.localEulerAngles;
                        animPointsDistance[i] = scrCAPC.distanceFactor[i];
                        animPointsNames[i] = scrCAPC.cameraAnimationPoints[i].name;
                        scrAPB = scrCAPC.cameraAnimationPoints[i].GetComponent<AnimationPointBehaviour>();
                        pauseInPoints[i] = scrAPB.pauseInPoint;
                    }
                    // Resets both the live and the 1x speed to the container's speed.
                    animationCameraSpeed = deffaultAnimationSpeed = scrCAPC.speed;
                }
            }
            else
            {
                isAnimationAvailable = false;
                Debug.LogError("Object " + animationPointsHolder.name + "can't have CameraAnimationPointsContainer script atached!");
            }
        }
        else
        {
            isAnimationAvailable = false;
        }
    }

    public bool IsAnimationAvailable()
    {
        return isAnimationAvailable;
    }

    /// <summary>
    /// Enters animation mode at point 0 with a tiny collision-enabled controller and FOV 80. The
    /// status is not changed, so an animation that was paused stays paused here. The first floor is
    /// shown but marked as not enabled.
    /// </summary>
    public void SetAnimationCamera()
    {
        viewMode = 2;
        scrCC.height = 0.1f;
        scrCC.radius = 0.05f;
        scrCC.stepOffset = 0.1f;
        scrCC.slopeLimit = 60.0f;
        scrCC.detectCollisions = true;
        mCamera.fieldOfView = 80.0f;
        mCamera.nearClipPlane = 0.01f;
        mCamera.orthographic = false;
        transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        activePointNr = 0;
        nextPointNr = 1;
        // First window, wrapping backwards to the last point: [last, 0, 1, 2].
        crPoints[0] = animPointsPositions[animPointsNb - 1];
        crPoints[1] = animPointsPositions[activePointNr];
        crPoints[2] = animPointsPositions[nextPointNr];
        crPoints[3] = animPointsPositions[nextPointNr + 1];
        currentDistance = 0.0f;
        maxDistance = animPointsDistance[activePointNr];
        // Placed directly; later animation frames move through the controller.
        transform.parent.position = animPointsPositions[activePointNr];
        SetCameraInRotation(animPointsRotations[activePointNr]);

        FlatInfo currentSceneScript = scrMCB.GetActiveFlatScript();
        if (currentSceneScript.IsFirstFloorAvailable)
        {
            if (!currentSceneScript.IsFirstFloorVisible)
            {
                currentSceneScript.HideFirstFloor(false);
            }
            currentSceneScript.FirstFloorEnabled = false;
        }
        if (currentSceneScript.AreSurroundingsAvailable)
        {
            currentSceneScript.HideSurroundings(false);
            if (!currentSceneScript.AreSurroundingsEnabled)
            {
                currentSceneScript.AreSurroundingsEnabled = true;
            }
        }
        if (GardenEditor.GetInstance() != null)
        {
            GardenEditor.GetInstance().Visible(true);
        }
    }

    public void PlayAnimationCamera()
    {
        // Resuming from pausePlay, play or fastForward keeps the direction and position. Any other
        // state goes through SetPlay, which turns a rewind around.
        if (animationStatus == AnimationStatus.pausePlay || animationStatus == AnimationStatus.play || animationStatus == AnimationStatus.fastForward)
        {
            animationStatus = AnimationStatus.play;
            DeffaultAnimationSpeed();
        }
        else
        {
            SetPlay();
        }
    }

    /// <summary>
    /// Any state other than rewind, including fastForward, pauses as pausePlay, so a paused
    /// fast-forward later resumes as plain play.
    /// </summary>
    public void PauseAnimationCamera()
    {
        if (animationStatus == AnimationStatus.rewind)
        {
            animationStatus = AnimationStatus.pauseRewind;
        }
        else
        {
            animationStatus = AnimationStatus.pausePlay;
        }
    }

    /// <summary>
    /// From rewind, doubles the speed up to 4x. From fastForward, halves it; once it is already at
    /// the 2x floor, switches to play at 1x (4x → 2x → play). From pauseRewind, resumes at 2x. From
    /// play or pausePlay, turns around only if the container allows rewind.
    /// </summary>
    public void RewindAnimationCamera()
    {
        if (animationStatus == AnimationStatus.rewind)
        {
            IncreaseAnimationSpeed();
        }
        else if (animationStatus == AnimationStatus.fastForward)
        {
            float lastSpeed = animationCameraSpeed;
            DecreaseAnimationSpeed();
            if (lastSpeed == animationCameraSpeed)
            {
                animationStatus = AnimationStatus.play;
                DeffaultAnimationSpeed();
            }
        }
        else if (animationStatus == AnimationStatus.pauseRewind)
        {
            animationStatus = AnimationStatus.rewind;
            DeffaultAnimationSpeed();
            IncreaseAnimationSpeed();
        }
        else if (scrCAPC.rewindEnabled)
        {
            SetRewind();
        }
    }

    /// <summary>
    /// From fastForward, doubles the speed up to 4x. From rewind, halves it, and at the 2x floor
    /// turns around into play at 1x. From play or pausePlay, starts fast-forward at 2x. From
    /// pauseRewind, turns around through SetPlay and then runs at 2x.
    /// </summary>
    public void FastForwardAnimationCamera()
    {
        if (animationStatus == AnimationStatus.fastForward)
        {
            IncreaseAnimationSpeed();
        }
        else if (animationStatus == AnimationStatus.rewind)
        {
            float lastSpeed = animationCameraSpeed;
            DecreaseAnimationSpeed();
            if (lastSpeed == animationCameraSpeed)
            {
                SetPlay();
            }
        }
        else if (animationStatus == AnimationStatus.play || animationStatus == AnimationStatus.pausePlay)
        {
            animationStatus = AnimationStatus.fastForward;
            DeffaultAnimationSpeed();
            IncreaseAnimationSpeed();
        }
        else
        {
            SetPlay();
            animationStatus = AnimationStatus.fastForward;
            IncreaseAnimationSpeed();
        }
    }

    private void IncreaseAnimationSpeed()
    {
        // Doubles, capped at 4x the default: with a default of 1.5 the sequence is 3, then 6, then
        // 6 again.
        animationCameraSpeed = animationCameraSpeed * 2.0f;
        if (animationCameraSpeed > 4.0f * deffaultAnimationSpeed)
        {
            animationCameraSpeed = 4.0f * deffaultAnimationSpeed;
        }
    }

    private void DecreaseAnimationSpeed()
    {
        // Halves, floored at 2x the default, so the fast modes never go below 2x; the callers
        // treat "unchanged after halving" as the signal to leave the fast mode.
        animationCameraSpeed = animationCameraSpeed / 2.0f;
        if (animationCameraSpeed < 2.0f * deffaultAnimationSpeed)
        {
            animationCameraSpeed = 2.0f * deffaultAnimationSpeed;
        }
    }

    private void DeffaultAnimationSpeed()
    {
        animationCameraSpeed = deffaultAnimationSpeed;
    }

    /// <summary>
    /// Returns "x2" or "x4" while fast-forwarding or rewinding (the ratio truncated to an int), and
    /// an empty string otherwise.
    /// </summary>
    public string AnimationSpeedToString()
    {
        if (animationStatus == AnimationStatus.rewind || animationStatus == AnimationStatus.fastForward)
        {
            float speedMultiplier = animationCameraSpeed / deffaultAnimationSpeed;
            return "x" + (int)(speedMultiplier);
        }
        else
        {
            return string.Empty;
        }
    }

    public bool IsAnimationPaused()
    {
        if (animationStatus == AnimationStatus.pausePlay || animationStatus == AnimationStatus.pauseRewind)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public int GetActivePointNr()
    {
        return activePointNr;
    }

    /// <summary>
    /// Turns the animation to forward play. At a point (distance 0), the next point becomes
    /// active+1 with wrap. Mid-segment, start and end are swapped and the progress mirrored, so the
    /// camera stays in place: with length 10 and 3 travelled, 7 remains from the new start. The
    /// segment length stays the same, because both directions use the same entry.
    /// </summary>
    private void SetPlay()
    {
        if (currentDistance == 0.0f)
        {
            if (activePointNr == animPointsNb - 1)
            {
                nextPointNr = 0;
            }
            else
            {
                nextPointNr = activePointNr + 1;
            }
            maxDistance = animPointsDistance[activePointNr];
        }
        else
        {
            int tempPointNr = activePointNr;
            activePointNr = nextPointNr;
            nextPointNr = tempPointNr;
            currentDistance = maxDistance - currentDistance;
        }
        // Rebuilds the forward window [active-1, active, next, next+1], wrapping at both ends.
        if (activePointNr != 0)
        {
            crPoints[0] = animPointsPositions[activePointNr - 1];
        }
        else
        {
            crPoints[0] = animPointsPositions[animPointsNb - 1];
        }
        crPoints[1] = animPointsPositions[activePointNr];
        crPoints[2] = animPointsPositions[nextPointNr];
        if (nextPointNr == animPointsNb - 1)
        {
            crPoints[3] = animPointsPositions[0];
        }
        else
        {
            crPoints[3] = animPointsPositions[nextPointNr + 1];
        }
        animationStatus = AnimationStatus.play;
        // Always leaves forward play at 1x; callers that want fast-forward raise the speed
        // afterwards.
        animationCameraSpeed = deffaultAnimationSpeed;
    }

    /// <summary>
    /// Forward step each frame. Travel uses the real deltaTime with no cap, and crossing the
    /// segment's end moves the window by one point per frame.
    /// </summary>
    private void PlayAnimation()
    {
        currentDistance += Time.deltaTime * animationCameraSpeed;

        if (currentDistance / maxDistance > 1.0f)
        {
            // Without looping, reaching the end of the last segment (next point 0) sends the
            // camera back to point 0 and pauses. It then raises PlayLoopEndEvent, if anything
            // listens.
            if (!loopAnimation && nextPointNr == 0)
            {
                activePointNr = 0;
                nextPointNr = 1;
                crPoints[0] = animPointsPositions[animPointsNb - 1];
                crPoints[1] = animPointsPositions[activePointNr];
                crPoints[2] = animPointsPositions[nextPointNr];
                crPoints[3] = animPointsPositions[nextPointNr + 1];
                currentDistance = 0.0f;
                maxDistance = animPointsDistance[activePointNr];
                SetCameraInPosition(animPointsPositions[activePointNr]);
                SetCameraInRotation(animPointsRotations[activePointNr]);
                PauseAnimationCamera();
                PlayLoopEndEvent?.Invoke();
                return;
            }

            // Moves both indices one point forward, wrapping to 0 at the count.
            activePointNr++;
            nextPointNr++;
            if (activePointNr == animPointsNb)
            {
                activePointNr = 0;
            }
            if (nextPointNr == animPointsNb)
            {
                nextPointNr = 0;
            }
            if (activePointNr != 0)
            {
                crPoints[0] = animPointsPositions[activePointNr - 1];
            }
            else
            {
                crPoints[0] = animPointsPositions[animPointsNb - 1];
            }
            crPoints[1] = animPointsPositions[activePointNr];
            crPoints[2] = animPointsPositions[nextPointNr];
            if (nextPointNr == animPointsNb - 1)
            {
                crPoints[3] = animPointsPositions[0];
            }
            else
            {
                crPoints[3] = animPointsPositions[nextPointNr + 1];
            }
            
            // Pause points are checked after the wrap. The camera snaps exactly onto the point's
            // position and rotation, progress resets, it pauses as pausePlay and the index is
            // reported. With looping on, a flagged point 0 pauses too.
            if (pauseInPoints[activePointNr])
            {
                currentDistance = 0.0f;
                maxDistance = animPointsDistance[activePointNr];
                SetCameraInPosition(animPointsPositions[activePointNr]);
                SetCameraInRotation(animPointsRotations[activePointNr]);
                PauseAnimationCamera();
                PauseInPointEvent?.Invoke(activePointNr);
                return;
            }
            else
            {
                // Carries the overshoot into the next segment: with length 10 and 10.3 travelled,
                // the camera starts the next segment 0.3 in.
                currentDistance = currentDistance - maxDistance;
                maxDistance = animPointsDistance[activePointNr];
            }
        }
        // Position comes from the spline at tension 0.3; rotation blends each Euler axis the short
        // way round between the segment's two point rotations.
        SetCameraInPosition(CatmullRom(crPoints, 0.3f, currentDistance / maxDistance));
        SetCameraInRotation(InterpolateEulerAngles(currentDistance / maxDistance));
    }

    /// <summary>
    /// Mirror of SetPlay for rewind. At a point, the next point is active-1 with wrap and the
    /// length comes from the entry of that earlier point. Mid-segment, the ends are swapped and the
    /// progress mirrored. The window is stored reversed, [active+1, active, next, next-1]. Rewind
    /// always starts at 2x.
    /// </summary>
    private void SetRewind()
    {
        if (currentDistance == 0.0f)
        {
            if (activePointNr == 0)
            {
                nextPointNr = animPointsNb - 1;
            }
            else
            {
                nextPointNr = activePointNr - 1;
            }
            maxDistance = animPointsDistance[nextPointNr];
        }
        else
        {
            int tempPointNr = activePointNr;
            activePointNr = nextPointNr;
            nextPointNr = tempPointNr;
            currentDistance = maxDistance - currentDistance;
        }
        if (activePointNr != animPointsNb - 1)
        {
            crPoints[0] = animPointsPositions[activePointNr + 1];
        }
        else
        {
            crPoints[0] = animPointsPositions[0];
        }
        crPoints[1] = animPointsPositions[activePointNr];
        crPoints[2] = animPointsPositions[nextPointNr];
        if (nextPointNr == 0)
        {
            crPoints[3] = animPointsPositions[animPointsNb - 1];
        }
        else
        {
            crPoints[3] = animPointsPositions[nextPointNr - 1];
        }
        animationStatus = AnimationStatus.rewind;
        animationCameraSpeed = deffaultAnimationSpeed;
        IncreaseAnimationSpeed();
    }

    /// <summary>
    /// Backward step each frame, mirroring PlayAnimation with indices counting down and wrapping to
    /// the last point.
    /// </summary>
    private void RewindAnimation()
    {
        currentDistance += Time.deltaTime * animationCameraSpeed;

        if (currentDistance / maxDistance > 1.0f)
        {
            // Arriving at point 0 without looping parks the camera there, ready to rewind across
            // the closing segment: next is the last point, the window is [1, 0, last, last-1] and
            // the length comes from the last entry. It then pauses as pauseRewind and raises
            // RewindLoopEndEvent.
            if (!loopAnimation && nextPointNr == 0)
            {
                activePointNr = 0;
                nextPointNr = animPointsNb - 1;
                crPoints[0] = animPointsPositions[activePointNr + 1];
                crPoints[1] = animPointsPositions[activePointNr];
                crPoints[2] = animPointsPositions[nextPointNr];
                crPoints[3] = animPointsPositions[nextPointNr - 1];
                currentDistance = 0.0f;
                maxDistance = animPointsDistance[nextPointNr];
                SetCameraInPosition(animPointsPositions[activePointNr]);
                SetCameraInRotation(animPointsRotations[activePointNr]);
                PauseAnimationCamera();
                RewindLoopEndEvent?.Invoke();
                return;
            }

            activePointNr--;
            nextPointNr--;
            if (activePointNr < 0)
            {
                activePointNr = animPointsNb - 1;
            }
            if (nextPointNr < 0)
            {
                nextPointNr = animPointsNb - 1;
            }
            if (activePointNr != animPointsNb - 1)
            {
                crPoints[0] = animPointsPositions[activePointNr + 1];
            }
            else
            {
                crPoints[0] = animPointsPositions[0];
            }
            crPoints[1] = animPointsPositions[activePointNr];
            crPoints[2] = animPointsPositions[nextPointNr];
            if (nextPointNr == 0)
            {
                crPoints[3] = animPointsPositions[animPointsNb - 1];
            }
            else
            {
                crPoints[3] = animPointsPositions[nextPointNr - 1];
            }

            if (pauseInPoints[activePointNr])
            {
                currentDistance = 0.0f;
                maxDistance = animPointsDistance[activePointNr];
                SetCameraInPosition(animPointsPositions[activePointNr]);
                SetCameraInRotation(animPointsRotations[activePointNr]);
                PauseAnimationCamera();
                PauseInPointEvent?.Invoke(activePointNr);
                return;
            }
            else
            {
                // Carries the overshoot over; the new segment's length comes from the entry of its
                // lower point, which in rewind is next.
                currentDistance = currentDistance - maxDistance;
                maxDistance = animPointsDistance[nextPointNr];
            }
        }
        SetCameraInPosition(CatmullRom(crPoints, 0.3f, currentDistance / maxDistance));
        SetCameraInRotation(InterpolateEulerAngles(currentDistance / maxDistance));
    }

    /// <summary>
    /// Moves through the controller by the difference from the parent's position, so colliders can
    /// leave the camera short of the spline point.
    /// </summary>
    private void SetCameraInPosition(Vector3 newPosition)
    {
        Vector3 mDif = newPosition - transform.parent.position;
        scrCC.Move(mDif);
    }

    private void SetCameraInRotation(Vector3 newEulerAngles)
    {
        transform.localEulerAngles = newEulerAngles;
    }

    /// <summary>
    /// Cubic that returns positions[1] at t=0 and positions[2] at t=1, with a start tangent of
    /// tension × (positions[2] − positions[0]); the end tangent uses positions[1] and positions[3]
    /// the same way. Each term is divided by tension and the sum multiplied back, so tension must
    /// not be zero.
    /// </summary>
    private Vector3 CatmullRom(Vector3[] positions, float tension, float roadFactor)
    {
        Vector3 c0 = positions[1] / tension;
        Vector3 mc = (positions[2] - positions[0]) * roadFactor;
        Vector3 cc = (2.0f * positions[0] + ((tension - 3.0f) / tension) * positions[1] + ((3.0f - 2.0f * tension) / tension) * positions[2] - positions[3]) * roadFactor * roadFactor;
        Vector3 dc = (-positions[0] + ((2.0f - tension) / tension) * positions[1] + ((tension - 2.0f) / tension) * positions[2] + positions[3]) * roadFactor * roadFactor * roadFactor;
        return (tension * (c0 + mc + cc + dc));
    }

    /// <summary>
    /// Mathf.LerpAngle blends each axis separately along the shorter arc, so 350 to 10 passes
    /// through 0 rather than 180.
    /// </summary>
    private Vector3 InterpolateEulerAngles(float roadFactor)
    {
        Vector3 temp = Vector3.zero;
        temp.x = Mathf.LerpAngle(animPointsRotations[activePointNr].x, animPointsRotations[nextPointNr].x, roadFactor);
        temp.y = Mathf.LerpAngle(animPointsRotations[activePointNr].y, animPointsRotations[nextPointNr].y, roadFactor);
        temp.z = Mathf.LerpAngle(animPointsRotations[activePointNr].z, animPointsRotations[nextPointNr].z, roadFactor);
        return temp;
    }

    /// <summary>
    /// Mirrors every point's local rotation by negating the quaternion's y and z parts: turns about
    /// the local y and z axes are reversed and turns about x are kept. It then reloads the cache.
    /// Positions are left unchanged.
    /// </summary>
    public void ReflectAnimationPoints()
    {
        for (int i = 0; i < scrCAPC.cameraAnimationPoints.Length; i++)
        {
            Quaternion qTemp = scrCAPC.cameraAnimationPoints[i].transform.localRotation;
            scrCAPC.cameraAnimationPoints[i].transform.localRotation = new Quaternion(qTemp.x, qTemp.y * -1.0f, qTemp.z * -1.0f, qTemp.w);
        }
        RefreshPointsList();
    }

    /// <summary>
    /// Re-reads positions, rotations, lengths and names from the active flat's container, keeping
    /// the current indices. It then resets progress and snaps the camera onto the active point.
    /// Pause flags and the status stay as they were.
    /// </summary>
    private void RefreshPointsList()
    {
        int flatSetNr = scrMCB.GetActiveFlatTypeSetNr();
        int flatNr = scrMCB.GetActiveFlatTypeNr();
        GameObject animationPointsHolder = FlatDB.GetFlatsAnimationParent(flatSetNr, flatNr);
        CameraAnimationPointsContainer cameraAnimationPoints = animationPointsHolder.GetComponent<CameraAnimationPointsContainer>();

        animPointsNb = cameraAnimationPoints.cameraAnimationPoints.Length;
        animPointsPositions = new Vector3[animPointsNb];
        animPointsRotations = new Vector3[animPointsNb];
        animPointsDistance = new float[animPointsNb];
        animPointsNames = new string[animPointsNb];                    
        for (int i = 0; i < cameraAnimationPoints.cameraAnimationPoints.Length; i++)
        {
            animPointsPositions[i] = cameraAnimationPoints.cameraAnimationPoints[i].transform.position;
            animPointsRotations[i] = cameraAnimationPoints.cameraAnimationPoints[i].transform.localEulerAngles;
            animPointsDistance[i] = cameraAnimationPoints.distanceFactor[i];
            animPointsNames[i] = cameraAnimationPoints.cameraAnimationPoints[i].name;
        }
        if (activePointNr != 0)
        {
            crPoints[0] = animPointsPositions[activePointNr - 1];
        }
        else
        {
            crPoints[0] = animPointsPositions[animPointsNb - 1];
        }
        crPoints[1] = animPointsPositions[activePointNr];
        crPoints[2] = animPointsPositions[nextPointNr];
        if (nextPointNr == animPointsNb - 1)
        {
            crPoints[3] = animPointsPositions[0];
        }
        else
        {
            crPoints[3] = animPointsPositions[nextPointNr + 1];
        }
        currentDistance = 0.0f;
        maxDistance = animPointsDistance[activePointNr];
        transform.parent.position = animPointsPositions[activePointNr];
        transform.localEulerAngles = animPointsRotations[activePointNr];
    }

    /// <summary>
    /// Editor-only tools while the animation is paused in play. R reloads the points; N and P step
    /// the active and next points together forward or back, log the active point's name and snap
    /// the camera onto it.
    /// </summary>
    private void AnimationCameraEditorFunctions()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            RefreshPointsList();
        }

        if (Input.GetKeyDown(KeyCode.N))
        {
            activePointNr++;
            nextPointNr++;
            if (activePointNr == animPointsNb)
            {
                activePointNr = 0;
            }
            if (nextPointNr == animPointsNb)
            {
                nextPointNr = 0;
            }
            if (activePointNr != 0)
            {
                crPoints[0] = animPointsPositions[activePointNr - 1];
            }
            else
            {
                crPoints[0] = animPointsPositions[animPointsNb - 1];
            }
            Debug.Log("Active AP: [" + activePointNr + "] " + animPointsNames[activePointNr]);
            crPoints[1] = animPointsPositions[activePointNr];
            crPoints[2] = animPointsPositions[nextPointNr];
            if (nextPointNr == animPointsNb - 1)
            {
                crPoints[3] = animPointsPositions[0];
            }
            else
            {
                crPoints[3] = animPointsPositions[nextPointNr + 1];
            }
            currentDistance = 0.0f;
            maxDistance = animPointsDistance[activePointNr];
            transform.parent.position = animPointsPositions[activePointNr];
            transform.localEulerAngles = animPointsRotations[activePointNr];
        }

        if (Input.GetKeyDown(KeyCode.P))
        {
            activePointNr--;
            nextPointNr--;
            if (activePointNr < 0)
            {
                activePointNr = animPointsNb - 1;
            }
            if (nextPointNr < 0)
            {
                nextPointNr = animPointsNb - 1;
            }
            if (activePointNr != 0)
            {
                crPoints[0] = animPointsPositions[activePointNr - 1];
            }
            else
            {
                crPoints[0] = animPointsPositions[animPointsNb - 1];
            }
            Debug.Log("Active AP: [" + activePointNr + "] " + animPointsNames[activePointNr]);
            crPoints[1] = animPointsPositions[activePointNr];
            crPoints[2] = animPointsPositions[nextPointNr];
            if (nextPointNr == animPointsNb - 1)
            {
                crPoints[3] = animPointsPositions[0];
            }
            else
            {
                crPoints[3] = animPointsPositions[nextPointNr + 1];
            }
            currentDistance = 0.0f;
            maxDistance = animPointsDistance[activePointNr];
            transform.parent.position = animPointsPositions[activePointNr];
            transform.localEulerAngles = animPointsRotations[activePointNr];
        }
    }

    /// <summary>
    /// Enters panorama mode: a body-sized controller with no step or slope allowance, FOV 60 and
    /// the camera 0.8 above the parent. This mode only looks around and never moves.
    /// </summary>
    public void SetPanoramaCamera(Vector3 position, Quaternion rotation)
    {
        viewMode = 3;
        scrCC.height = 1.6f;
        scrCC.radius = 0.28f;
        scrCC.stepOffset = 0.0f;
        scrCC.slopeLimit = 0.0f;
        scrCC.detectCollisions = true;
        mCamera.fieldOfView = 60.0f;
        mCamera.nearClipPlane = 0.01f;
        mCamera.orthographic = false;
        transform.parent.position = position;
        transform.localPosition = new Vector3(0.0f, 0.8f, 0.0f);
        transform.localRotation = rotation;
    }

    /// <summary>
    /// Look-only update: the same free look and ±60 pitch clamp as walking, triggered by left-drag
    /// off the GUI, the right button or Space.
    /// </summary>
    private void UpdatePanoramaViewMode()
    {
        frameTime = Time.deltaTime;
        if (frameTime > 0.02f)
        {
            frameTime = 0.02f;
        }

        if ((Input.GetButton("Fire1") && !scrMCB.IsMouseOnGui()) 
            || Input.GetButton("Fire2") || Input.GetKey(KeyCode.Space))
        {
            lookAngleH = Input.GetAxis("Mouse X") * frameTime * walkingCameraLookFactor;
            lookAngleV = Input.GetAxis("Mouse Y") * frameTime * walkingCameraLookFactor;
            lookDirection = new Vector3(Mathf.Sin(lookAngleH), Mathf.Sin(lookAngleV), Mathf.Cos(lookAngleH));
            lookDirection = lookDirection * 200;
            lookDirection = transform.TransformDirection(lookDirection);
            transform.LookAt(transform.position + lookDirection);
        }

        if (transform.eulerAngles.x > 60.0f && transform.eulerAngles.x < 180.0f)
        {
            transform.eulerAngles = new Vector3(60.0f, transform.eulerAngles.y, transform.eulerAngles.z);
        }
        else if (transform.eulerAngles.x < 300.0f && transform.eulerAngles.x > 180.0f)
        {
            transform.eulerAngles = new Vector3(-60.0f, transform.eulerAngles.y, transform.eulerAngles.z);
        }
    }

    public bool IsElevationViewModeAvailable
    {
        get
        {
            return isElevationViewModeAvailable;
        }
    }

    /// <summary>
    /// Uses the same orbit point lookup as InitOrbitViewMode, so elevation and orbit availability
    /// always match for a flat.
    /// </summary>
    public void InitElevationViewMode(int flatSetNr, int flatNr)
    {
        GameObject orbitPointHolder = FlatDB.GetFlatsOrbitPoint(flatSetNr, flatNr);
        if (orbitPointHolder != null)
        {
            isElevationViewModeAvailable = true;
        }
        else
        {
            isElevationViewModeAvailable = false;
        }
    }

    public float ElevationRadiusFactor
    {
        get
        {
            return elevationRadiusFactor;
        }
    }

    /// <summary>
    /// Enters elevation mode. It enables and shows the first floor, resets hidden objects to their
    /// default, hides and disables surroundings and hides the garden editor. It then places the
    /// camera and shows the background if one is ready.
    /// </summary>
    public void SetElevationCamera(GameObject orbitPoint)
    {
        viewMode = 6;
        scrCOP = orbitPoint.GetComponent<CameraOrbitPoint>();
        mCamera.nearClipPlane = 0.3f;
        scrCC.height = 1.0f;
        scrCC.radius = 0.5f;
        scrCC.stepOffset = 1.0f;
        scrCC.slopeLimit = 60.0f;
        scrCC.detectCollisions = false;

        FlatInfo currentSceneScript = scrMCB.GetActiveFlatScript();
        if (currentSceneScript.IsFirstFloorAvailable)
        {
            if (!currentSceneScript.FirstFloorEnabled)
            {
                currentSceneScript.FirstFloorEnabled = true;
            }
            if (!currentSceneScript.IsFirstFloorVisible)
            {
                currentSceneScript.HideFirstFloor(false);
            }
        }
        currentSceneScript.HideObjects_SetDefaultActivity();
        if (currentSceneScript.AreSurroundingsAvailable)
        {
            currentSceneScript.HideSurroundings(true);
            currentSceneScript.AreSurroundingsEnabled = false;
        }
        if (GardenEditor.GetInstance() != null)
        {
            GardenEditor.GetInstance().Visible(false);
        }

        if (!elevationFirstStart)
        {
            transform.rotation = elevationLastRotation;
            mCamera.fieldOfView = elevationLastFov;
            UpdateElevationTransform();
        }
        else
        {
            // First entry, for a point height of 3 and radii 4..10: height 1.5 and distance 7,
            // with the parent at centre + (0,1.5,7) looking back along -z at centre + (0,1.5,0),
            // and FOV 40.
            elevationCurrentHeight = scrCOP.height / 2.0f;
            elevationCurrentMovement = 0.0f;
            mCamera.fieldOfView = 40.0f;
            elevationLastFov = 40.0f;
            elevationRadiusFactor = ((scrCOP.radiusMax - scrCOP.radiusMin) / 2.0f) + scrCOP.radiusMin;
            transform.localPosition = Vector3.zero;
            transform.parent.position = scrCOP.transform.position + Vector3.up * elevationCurrentHeight + Vector3.forward * elevationRadiusFactor;
            transform.LookAt(scrCOP.transform.position + Vector3.up * elevationCurrentHeight);
            elevationLastRotation = transform.rotation;
            elevationFirstStart = false;
        }

        if (GraphicBackground.Get != null && GraphicBackground.Get.IsBackgroundReady())
        {
            GraphicBackground.Get.ShowBackground(true);
        }
    }

    /// <summary>
    /// Swings the view 90 degrees around the point. Rounding the dot products finds which world
    /// axis the camera faces. Positive direction cycles facing +z → -x → -z → +x → +z, and negative
    /// reverses it. If neither axis rounds to ±1, nothing turns, but the stored height and offset
    /// are still reapplied.
    /// </summary>
    public void ChangeElevation(float direction)
    {
        float moveFactor = Mathf.Round(Vector3.Dot(transform.forward, Vector3.forward));
        if (moveFactor == 1.0f)
        {
            if (direction > 0.0f)
            {
                transform.parent.position = scrCOP.transform.position + Vector3.up * elevationCurrentHeight + Vector3.right * elevationRadiusFactor;
                transform.LookAt(scrCOP.transform.position + Vector3.up * elevationCurrentHeight);
            }
            else
            {
                transform.parent.position = scrCOP.transform.position + Vector3.up * elevationCurrentHeight + -Vector3.right * elevationRadiusFactor;
                transform.LookAt(scrCOP.transform.position + Vector3.up * elevationCurrentHeight);
            }
        }
        else if (moveFactor == -1.0f)
        {
            if (direction > 0.0f)
            {
                transform.parent.position = scrCOP.transform.position + Vector3.up * elevationCurrentHeight + -Vector3.right * elevationRadiusFactor;
                transform.LookAt(scrCOP.transform.position + Vector3.up * elevationCurrentHeight);
            }
            else
            {
                transform.parent.position = scrCOP.transform.position + Vector3.up * elevationCurrentHeight + Vector3.right * elevationRadiusFactor;
                transform.LookAt(scrCOP.transform.position + Vector3.up * elevationCurrentHeight);
            }
        }
        else
        {
            moveFactor = Mathf.Round(Vector3.Dot(transform.forward, Vector3.right));
            if (moveFactor == 1.0f)
            {
                if (direction > 0.0f)
                {
                    transform.parent.position = scrCOP.transform.position + Vector3.up * elevationCurrentHeight + -Vector3.forward * elevationRadiusFactor;
                    transform.LookAt(scrCOP.transform.position + Vector3.up * elevationCurrentHeight);
                }
                else
                {
                    transform.parent.position = scrCOP.transform.position + Vector3.up * elevationCurrentHeight + Vector3.forward * elevationRadiusFactor;
                    transform.LookAt(scrCOP.transform.position + Vector3.up * elevationCurrentHeight);
                }
            }
            else if (moveFactor == -1.0f)
            {
                if (direction > 0.0f)
                {
                    transform.parent.position = scrCOP.transform.position + Vector3.up * elevationCurrentHeight + Vector3.forward * elevationRadiusFactor;
                    transform.LookAt(scrCOP.transform.position + Vector3.up * elevationCurrentHeight);
                }
                else
                {
                    transform.parent.position = scrCOP.transform.position + Vector3.up * elevationCurrentHeight + -Vector3.forward * elevationRadiusFactor;
                    transform.LookAt(scrCOP.transform.position + Vector3.up * elevationCurrentHeight);
                }
            }
        }

        // Reapplies the stored height and sideways offset against the new axes, stores the
        // rotation for the next entry and reloads the background.
        UpdateElevationTransform();
        elevationLastRotation = transform.rotation;

        if (GraphicBackground.Get != null)
        {
            GraphicBackground.Get.ReloadBackground();
        }
    }

    public void ChangeElevationCameraHeight(float direction)
    {
        // Moves by frameTime × vertical speed × direction; with the elevation update's fixed 0.02
        // and speed 8 that is 0.16 per frame, clamped to -2..6 above the point.
        elevationCurrentHeight += frameTime * orbitViewVerticalSpeed * direction;
        if (elevationCurrentHeight < -2.0f)
        {
            elevationCurrentHeight = -2.0f;
        }
        else if (elevationCurrentHeight > 6.0f)
        {
            elevationCurrentHeight = 6.0f;
        }
        UpdateElevationTransform();
    }

    public void ChangeElevationCameraMovement(float direction)
    {
        // With the fixed 0.02, speed 45 and factor 0.25, one key press shifts 0.225 sideways,
        // clamped to ±20.
        elevationCurrentMovement += frameTime * orbitViewHorizontalSpeed * direction * 0.25f;
        if (elevationCurrentMovement > 20.0f)
        {
            elevationCurrentMovement = 20.0f;
        }
        else if (elevationCurrentMovement < -20.0f)
        {
            elevationCurrentMovement = -20.0f;
        }
        UpdateElevationTransform();
    }

    /// <summary>
    /// Puts the parent at the centre, raised by the height, shifted along the camera's right axis
    /// and pulled back along its forward axis by the distance. It then looks at the same shifted
    /// centre, which lies straight ahead, so the camera moves without turning.
    /// </summary>
    private void UpdateElevationTransform()
    {
        transform.parent.position = scrCOP.transform.position + Vector3.up * elevationCurrentHeight + transform.right * elevationCurrentMovement + -transform.forward * elevationRadiusFactor;
        transform.LookAt(scrCOP.transform.position + Vector3.up * elevationCurrentHeight + transform.right * elevationCurrentMovement);
    }

    /// <summary>
    /// Changes the field of view, not the distance: 0.02 × 10 = 0.2 degrees per frame, clamped to
    /// 20..100 and stored for the next entry.
    /// </summary>
    public void ChangeElevationCameraRadius(float direction)
    {
        mCamera.fieldOfView += frameTime * direction * 10.0f;
        if (mCamera.fieldOfView > 100.0f)
        {
            mCamera.fieldOfView = 100.0f;
        }
        else if (mCamera.fieldOfView < 20.0f)
        {
            mCamera.fieldOfView = 20.0f;
        }
        elevationLastFov = mCamera.fieldOfView;
    }

    private void UpdateElevationViewMode()
    {
        // Fixed step instead of deltaTime, so elevation rates depend on frame rate.
        frameTime = 0.02f;

        // Sideways movement reacts only on the frame a key is pressed, not while it is held.
        if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            ChangeElevationCameraMovement(-1.0f);
        }
        if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
        {
            ChangeElevationCameraMovement(1.0f);
        }
        if (Input.GetKey(KeyCode.Keypad8) || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            ChangeElevationCameraHeight(1.0f);
        }
        if (Input.GetKey(KeyCode.Keypad5) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            ChangeElevationCameraHeight(-1.0f);
        }
        if (Input.GetKey(KeyCode.Keypad9) || Input.GetKey(KeyCode.E))
        {
            ChangeElevationCameraRadius(1.0f);
        }
        if (Input.GetKey(KeyCode.Keypad7) || Input.GetKey(KeyCode.Q))
        {
            ChangeElevationCameraRadius(-1.0f);
        }
        // On the frame Q or E is pressed, the view also swings 90 degrees, in addition to the
        // held-key FOV change above.
        if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Q))
        {
            ChangeElevation(-1.0f);
        }
        if (Input.GetKeyDown(KeyCode.Keypad9) || Input.GetKeyDown(KeyCode.E))
        {
            ChangeElevation(1.0f);
        }

        if (useMouseInput)
        {
            if (Input.GetAxis("Mouse ScrollWheel") != 0.0f)
            {
                ChangeElevationCameraRadius(Input.GetAxis("Mouse ScrollWheel"));
            }
            // Right-drag or Space moves height with inverted mouse Y and the sideways offset with
            // inverted mouse X; the scroll wheel changes the FOV.
            if (Input.GetButton("Fire2") || Input.GetKey(KeyCode.Space))
            {
                if (Input.GetAxis("Mouse Y") != 0.0f)
                {
                    ChangeElevationCameraHeight(-Input.GetAxis("Mouse Y"));
                }
                if (Input.GetAxis("Mouse X") != 0.0f)
                {
                    ChangeElevationCameraMovement(-Input.GetAxis("Mouse X"));
                }
            }
        }
    }
}
