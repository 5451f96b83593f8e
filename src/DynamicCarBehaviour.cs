/*
 * Drives one spawned car along a graph of waypoints, bending its heading at each one and
 * destroying it at a Finish-tagged waypoint. The spawn point sets the first target, speed and turn
 * range through the write-only properties; Start then finds the body, wheels, camera, audio child
 * and renderers and aims the body at the target. Each Update shows or hides the car by camera
 * distance and direction, sets audio volume by distance and calls NavigateToWaypoint. That method
 * moves the car and subtracts the travelled distance from distanceToWaypoint; when it falls inside
 * turnRange, MakeTurn picks the next waypoint, and clearing isDataSet makes NavigateToWaypoint
 * switch to it.
 */
using UnityEngine;

public class DynamicCarBehaviour : MonoBehaviour
{
    GameObject targetWaypoint;
    float turnRange;
    float carSpeed;

    public Texture[] bodyPaint;
    public Texture[] driverPaint;

    /// <summary>
    /// Remaining distance to targetWaypoint, set by SetData and then reduced by the distance
    /// travelled each frame rather than measured again; it goes negative once the waypoint is
    /// passed.
    /// </summary>
    float distanceToWaypoint;
    /// <summary>
    /// Speed to reach during the coming turn, or 0 when the next waypoint asks for the current
    /// speed, in which case carSpeed is left as is.
    /// </summary>
    float targetCarSpeed = 0;
    float oldCarSpeed;
    /// <summary>
    /// Cleared when a turn ends; NavigateToWaypoint then retargets and calls SetData, which sets it
    /// again.
    /// </summary>
    bool isDataSet = false;
    bool isTurnSet = false;
    GameObject nextTargetWaypoint;
    float turnDistance;
    float turnControlDistance;
    float turnDistanceCounter;
    float turnControlDistanceCounter;
    bool isControlDistanceSet = false;

    public float wheelRadius;
    float wheelRotateAngle;

    float maxSteerAngle;
    float steerDistance;
    /// <summary>
    /// Steering side: 1 when the sum of the incoming and outgoing road vectors points to the body's
    /// right, -1 otherwise.
    /// </summary>
    float r;

    Transform myTransform;
    Transform body;
    Transform frontWheelL;
    Transform frontWheelR;
    Transform[] wheels;

    Vector3 moveVector = Vector3.zero;
    Vector3 nextMoveVector = Vector3.zero;
    Vector3 roadFromVector = Vector3.zero;
    Vector3 controlVector = Vector3.zero;

    public float maxAudioDistance = 200;
    public float masterVolume =1;

    Renderer[] renderers;
    Material[][] orgMaterials;
    Camera m_Camera;
    public Projector blob;
    Vector3 m_vTemp = Vector3.zero;

    /// <summary>
    /// Material arrays read from each renderer at Start and destroyed in OnDestroy.
    /// </summary>
    Material[][] defaultMaterials;
    Material[] newMaterials;

    Vector3 origin;

    public float maxDistanceToCamera = 120;
    int counter = 0;
    float timer = 0;
    AudioSource movementAudio;
    bool updateAudio = true;

    float m_fDistanceToCamera;
    bool m_bRotateWheels;


    #region accessors
    public GameObject TargetWaypoint
    {	set{ targetWaypoint = value; } }

    public float TurnRange
    {	set{ turnRange = value; }	}

    public float CarSpeed
    {	set{ carSpeed = value; }	}
    #endregion

    // Use this for initialization
    void Start ()
    {
        SetTransforms();
        // MainCameraBehaviour.Get must already hold an instance when the car starts.
        m_Camera = MainCameraBehaviour.Get.gameObject.GetComponent<Camera>();

        // --- Blob shadow projector ---
        if (blob != null)
        {
            // In the editor the projector is removed; in a player it is switched on.
            if (Application.isEditor) { DestroyImmediate(blob); }
            else { blob.enabled = true; }
        }

        // --- Looping car audio ---
        movementAudio = transform.Find("audio").GetComponent<AudioSource>();
        // Without a clip the audio child is removed and UpdateAudio never runs; a volume of 0 or
        // less also stops updates, and values above 1 are capped at 1.
        if (movementAudio.clip == null)
        {
            DestroyImmediate(movementAudio.gameObject);
            updateAudio = false;
        }
        else if (masterVolume <= 0)
        {
            updateAudio = false;
        }
        else if (masterVolume > 1)
        {
            masterVolume = 1;
        }
        
        renderers = GetComponentsInChildren<Renderer>();

        // --- Save default cars materials ---
        defaultMaterials = new Material[renderers.Length][];
        for (int i = 0; i < renderers.Length; i++)
        {
            defaultMaterials[i] = renderers[i].materials;
        }

        // SetData reads targetWaypoint, so TargetWaypoint must be set before this Start runs.
        SetData();

        body.LookAt(myTransform.position + moveVector);
    }

    // Update is called once per frame
    void Update ()
    {
        UpdateVisibility();

        if (updateAudio)
            UpdateAudio();

        NavigateToWaypoint();
    }

    void OnDestroy()
    {
        if (defaultMaterials == null) return;
        foreach (Material[] mats in defaultMaterials)
        {
            if (mats == null) continue;
            foreach (Material m in mats)
            {
                if (m != null) Destroy(m);
            }
        }
    }

    void SetTransforms()
    {
        myTransform = transform;
        body = myTransform.Find("body");

        Transform wheelsAll = myTransform.Find("body/meshes/wheels");    // take all wheels
        int j = 0;
        // One slot per child of the wheels node; each slot holds that child's own "wheel" child,
        // which is what gets spun.
        wheels = new Transform[wheelsAll.childCount];

        frontWheelL = wheelsAll.Find("wheel_fl");

        frontWheelR = wheelsAll.Find("wheel_fr");
		
		// --- Get real wheels transforms ---
		foreach (Transform t in wheelsAll)
        {   wheels[j] = t.Find("wheel");	j++;    }
    }

    void SetData()
    {
        moveVector = Vector3.zero;
        // Example: a target 30 units ahead along +z gives moveVector (0,0,1) and
        // distanceToWaypoint 30.
        roadFromVector = targetWaypoint.transform.position - myTransform.position;
        moveVector = roadFromVector.normalized;
        distanceToWaypoint = roadFromVector.magnitude;
        isDataSet = true;
    }

    // ---
    void SelectWaypoint()
    {
        // Weighted random pick: sums the neighbors' weights, draws a value in that range, then
        // walks the neighbors adding weights until the running sum reaches the draw. Example:
        // weights 1 and 3 with a draw of 2.5 give running sums 1 then 4, so the second neighbor is
        // chosen.
        DynamicCarWaypointBehaviour scr_DCWB;
        DynamicCarWaypointBehaviour scr_TargetDCWB = targetWaypoint.GetComponent<DynamicCarWaypointBehaviour>();
        GameObject[] dynamicNeighbors = new GameObject[scr_TargetDCWB.neighbors.Length];
        float totalWeight = 0;
        float selectWeight = 0;
        bool select = false;
        int j = 0;

        // --- Sum all weights values and put waypoints in new smaller array
        foreach (GameObject go in scr_TargetDCWB.neighbors)
        {
            dynamicNeighbors[j] = go;

            scr_DCWB = go.GetComponent<DynamicCarWaypointBehaviour>();
            totalWeight += scr_DCWB.weight;

            j++;
        }

        // --- Take the next waypoint depending on weights ---
        selectWeight = Random.Range(0, totalWeight);
        totalWeight = 0;
        j = 0;
        do
        {
            scr_DCWB = dynamicNeighbors[j].GetComponent<DynamicCarWaypointBehaviour>();
            totalWeight += scr_DCWB.weight;
            if (totalWeight >= selectWeight)
            {
                nextTargetWaypoint = dynamicNeighbors[j];
                select = true;
            }
            else
            {
                j++;
            }
        } while (select == false);
    }

    void MakeTurn()
    {
        // First call of a turn: choose the next waypoint and fix the turn's length, steering
        // limit, speed change and side; later calls advance along that turn.
        if (!isTurnSet)
        {
            DynamicCarWaypointBehaviour scr_TargetDCWB = targetWaypoint.GetComponent<DynamicCarWaypointBehaviour>();
            if (scr_TargetDCWB.neighbors.Length == 1)
            {
                nextTargetWaypoint = scr_TargetDCWB.neighbors[0];
            }
            else
            {    SelectWaypoint();    }

            nextMoveVector = nextTargetWaypoint.transform.position - targetWaypoint.transform.position;

            // Turn lengths scale with the distance left when the turn starts. Example: starting 10
            // units out gives a 19-unit heading blend and a 1-unit follow-up correction.
            turnDistance = distanceToWaypoint * 1.9f;
            turnControlDistance = distanceToWaypoint * 0.1f;

            steerDistance = distanceToWaypoint;
            // Example: a right-angle corner lets the front wheels steer up to 36 degrees.
            maxSteerAngle = Vector3.Angle(roadFromVector, nextMoveVector) * 0.4f;

            if (targetCarSpeed != 0)
            {
                // The speed at the start of the turn is kept so the speed blend runs from it to
                // targetCarSpeed.
                oldCarSpeed = carSpeed;
            }
            if (Vector3.Dot(body.TransformDirection(Vector3.right), roadFromVector + nextMoveVector) >= 0) r = 1;       //w prawo skreca
            else r = -1;       //w lewo skreca

            turnDistanceCounter = 0;
            isTurnSet = true;
        }
        else
        {
            // Progress is counted in distance travelled, so the turn covers the same path length
            // at any frame rate.
            turnDistanceCounter += carSpeed * Time.deltaTime;

            if (turnDistanceCounter <= turnDistance)
            {
                // Heading blends from the incoming road direction to the outgoing one as the
                // counter goes from 0 to turnDistance; speed blends at the same rate when a new
                // speed is set.
                moveVector = Vector3.Slerp(roadFromVector.normalized, nextMoveVector.normalized, turnDistanceCounter / turnDistance);
                moveVector.Normalize();
                if (targetCarSpeed != 0)
                {
                    carSpeed = Mathf.Lerp(oldCarSpeed, targetCarSpeed, turnDistanceCounter / turnDistance);
                }
                body.LookAt(myTransform.position + moveVector);
            }
            else
            {
                // After the main blend, records the direction from the car to the next waypoint
                // for a short second blend, carrying over any distance already past turnDistance.
                if (!isControlDistanceSet)
                {
                    controlVector = nextTargetWaypoint.transform.position - myTransform.position;
                    turnControlDistanceCounter = turnDistanceCounter - turnDistance;
                    nextMoveVector = moveVector;
                    if (targetCarSpeed != 0)
                    {
                        carSpeed = targetCarSpeed;
                    }
                    isControlDistanceSet = true;
                }

                // Equal vectors end the turn at once; otherwise the heading blends toward
                // controlVector over turnControlDistance.
                if (nextMoveVector != controlVector)
                {
                    if (turnControlDistanceCounter <= turnControlDistance)
                    {
                        moveVector = Vector3.Slerp(nextMoveVector.normalized, controlVector.normalized, turnControlDistanceCounter / turnControlDistance);
                        moveVector.Normalize();

                        body.LookAt(myTransform.position + moveVector);

                        turnControlDistanceCounter += carSpeed * Time.deltaTime;
                    }
                    else
                    {
                        // Clearing all three flags ends the turn; with isDataSet false,
                        // NavigateToWaypoint switches to nextTargetWaypoint in this same frame.
                        isTurnSet = false;
                        isDataSet = false;
                        isControlDistanceSet = false;
                    }
                }
                else
                {
                    isTurnSet = false;
                    isDataSet = false;
                    isControlDistanceSet = false;
                }
            }
        }

        // Wheel angle grows as the car nears the waypoint: with steerDistance 10 and 4 units left,
        // temp is 0.6; past it, -4 gives 0.6 again, so the wheels straighten as the car moves on.
        // The result is signed by r and scaled by maxSteerAngle.
        float temp;
        if (distanceToWaypoint >= 0)
        {
            temp = (steerDistance - distanceToWaypoint) / (steerDistance);
        }
        else
        {
            temp = (steerDistance + distanceToWaypoint) / (steerDistance);
        }

        temp *= r;
        frontWheelL.localEulerAngles = new Vector3(0, (temp * maxSteerAngle), 0);
        frontWheelR.localEulerAngles = new Vector3(0, (temp * maxSteerAngle), 0);
    }

    void CalculateWheelRotateAngle()
    {
        // Arc length over radius gives this frame's roll in radians, and the factor turns it into
        // degrees for Transform.Rotate. Example: speed 4, a 0.02 s frame and radius 0.4 give 0.2
        // rad, about 11.5 degrees.
        wheelRotateAngle =  carSpeed * Time.deltaTime / wheelRadius;  
        wheelRotateAngle *= 57.29578f;
    }

    // ---
    void NavigateToWaypoint()
    {
        // Turning starts once the remaining distance is inside turnRange; toward a Finish waypoint
        // the car just drives on until the distance runs out.
        if (distanceToWaypoint <= turnRange && !targetWaypoint.CompareTag("Finish"))
        {
            MakeTurn();
        }
        // isDataSet is false only after a finished turn, so the car retargets to the waypoint
        // MakeTurn chose.
        if(!isDataSet)
        {
            targetWaypoint = nextTargetWaypoint;

            if (!targetWaypoint.CompareTag("Finish"))
            {
                DynamicCarWaypointBehaviour scr_DCWB = targetWaypoint.GetComponent<DynamicCarWaypointBehaviour>();
                turnRange = scr_DCWB.turnRange;
                // A waypoint speed equal to the current one leaves targetCarSpeed at 0, which
                // MakeTurn reads as no speed change.
                if (scr_DCWB.carSpeed != carSpeed)
                {
                    targetCarSpeed = scr_DCWB.carSpeed;
                }
                else targetCarSpeed = 0;
                SetData();
            }
            else
            {
                SetData();
            }              
        }
        if (targetWaypoint.CompareTag("Finish") && distanceToWaypoint <= 0)
        {
            // Lowering the shared count lets spawn points make another car.
            DynamicCarSpawnPointBehaviour.ms_iTotalCount--;
            Destroy(gameObject);
        }


        myTransform.Translate(moveVector * Time.deltaTime * carSpeed);
        // --- Koła buksują przy dużych prędkościach
        if (m_bRotateWheels)
        {
            CalculateWheelRotateAngle();
            foreach(Transform t in wheels)
            {   t.Rotate(0f, 0, wheelRotateAngle);     }
        }
        // ---
        distanceToWaypoint -= Time.deltaTime * carSpeed;
    }

    // ---
    void UpdateVisibility()
    {
        // --- Distance to camera ---
        m_vTemp = transform.position - m_Camera.transform.position;
        // Cars beyond maxDistanceToCamera or outside the view cone are hidden; wheels spin only
        // within 35 units of the camera.
        m_fDistanceToCamera = m_vTemp.magnitude;

        // --- Check dot product if visible ---
        if (m_fDistanceToCamera <= maxDistanceToCamera)
        {
            if (Vector3.Dot(m_vTemp.normalized, m_Camera.transform.forward) > 0.4f ) // --- 0.4f ~ 66 deg fov /2
               SetVisible(true);
            else
               SetVisible(false);
        }
        else
        {   SetVisible(false);  }

        // --- Optymalizacja: Na duzych odleglosciach koła sie nie obracaja
        if (m_fDistanceToCamera <= 35) m_bRotateWheels = true;
        else m_bRotateWheels = false;
    }

    // ---
    // --- Acceleration sound with fade in depending on camera distance
    void UpdateAudio()
    {
        // Volume falls linearly from masterVolume at the camera to 0 at maxAudioDistance. Example:
        // 50 units away with the default 200 gives 0.75 times masterVolume.
        float i = 1 - Vector3.Distance(transform.position, m_Camera.transform.position) / maxAudioDistance;

        if (i > 0)
        {   i *= masterVolume;  }
        else
        {   i = 0;  }

        movementAudio.volume = i;

        // The clip is started on the first update and started again whenever it is not playing.
        if (!movementAudio.isPlaying)
        {   movementAudio.Play();   }
    }

    // ---
    void SetVisible(bool s)
    {
        // The first renderer's state stands for all of them, so at least one renderer is needed
        // and the loop runs only when visibility changes.
        if (renderers[0].enabled != s)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].enabled = s;
            }
            if (blob != null && !Application.isEditor)
            {   blob.enabled = s;   }
        }
    }

    // ---
    bool IsVisible()
    {
        return renderers[0].enabled;
    }

    // ---
    bool CompareMaterials(Material mat1, Material mat2)
    {
        // --- Shader ---
        if (mat1.shader.name != mat2.shader.name) { return false; }

        // --- Main texture ---
        if (mat1.mainTexture != mat2.mainTexture) { return false; }

        // --- Color ---
        if (mat1.HasProperty("_Color") && !mat2.HasProperty("_Color")
           || !mat1.HasProperty("_Color") && mat2.HasProperty("_Color"))
        {
            return false;
        }
        // Colors are compared only when both materials have _Color; a mismatch in having it
        // already returned false.
        if (mat1.HasProperty("_Color") && mat2.HasProperty("_Color")
           && mat1.color != mat2.color)
        {
            return false;
        }

        return true;
    }

    // ---
    Material[] CopyMaterials(Material[] org)
    {
        Material[] returnMats = new Material[org.Length];
        for (int j = 0; j < org.Length; j++)
        {
            // Each entry is a new Material built from the original, so edits to the copies leave
            // the originals alone.
            returnMats[j] = new Material(org[j]);
        }
        return returnMats;
    }
}
