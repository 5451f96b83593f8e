using UnityEngine;

public class DynamicCarSpawnPointBehaviour : MonoBehaviour
{
    Transform myTransform;
    public GameObject nextNeighbor;

    GameObject[] cars;
    Texture[] carsTextures;
    Texture[] driverTextures;
    DynamicCarBehaviour scr_DCB;

    int carCounter;
    public int numberOfCars = 10;
    public float carSpeed = 4;


    /// <summary>
    /// Shared by all spawn points, so numberOfCars caps the total across points, not per point.
    /// </summary>
    public static int ms_iTotalCount = 0;   // – wartość  służy do wykrywania, czy całkowita liczba samochodów jest mniejsza od zadeklarowanej

    public float timeDelayBase;
    float timeCounter;
    public bool extraRandomTimeDelay;

    // --- Simulate flat mirror reflection for dynamic waypoints (cars)
    bool makeCars = false;

	// Use this for initialization
	void Start ()
    {
        myTransform = transform;

        // --- Correct position ---
        RaycastHit rh;
        Physics.Raycast(myTransform.position, -Vector3.up, out rh);
        if (rh.distance != 0)
        {
            transform.position -= new Vector3(0, rh.distance, 0);
        }
        else
        {
            Debug.LogWarning(name + ": no raycast hit under car spawn point location!");
        }
    }

    // Update is called once per frame
    void Update ()
    {
        if (makeCars)
        {   MakeCars();    }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, 1.4f);
        if (nextNeighbor != null)
        {
            Gizmos.DrawLine(transform.position, nextNeighbor.transform.position);
        }
    }

    // ---
    public void SetDynamicCarsData(GameObject[] carsPrefabs)
    {
        cars = carsPrefabs;
        makeCars = true;
    }

    // ---
    void MakeCars()
    {
        // Also read by DynamicCarBehaviour, which lowers it when a car finishes.
        if (ms_iTotalCount >= numberOfCars) { return; } // --- Zabezpieczenie przed przekroczeniem limitu.

        if (timeCounter <= 0)
        {
            GameObject obj;
            float rand = Random.Range(0.0f, cars.Length);
            int randI = Mathf.FloorToInt(rand);
            // Guards the rare case where Random.Range returns its upper bound exactly, which would
            // index past the end.
            if (randI == cars.Length)
            {   randI--;    }

            // --- Instantiate a random car from list ---
            obj = Object.Instantiate(cars[randI], myTransform.position, myTransform.rotation) as GameObject;
            obj.transform.parent = myTransform;
            scr_DCB = obj.GetComponent<DynamicCarBehaviour>();

            // --- Pick random paint ---
            carsTextures = scr_DCB.bodyPaint;
            driverTextures = scr_DCB.driverPaint;

            // --- Set new paint for car body ---
            if (carsTextures != null && carsTextures.Length > 1)
            {
                rand = Random.Range(0.0f, carsTextures.Length);
                int j = Mathf.FloorToInt(rand);
                if (j == carsTextures.Length)
                {	j--; }
            
                foreach (Material m in obj.transform.Find("body/meshes/body_mesh").GetComponent<Renderer>().materials)
                {
                    m.mainTexture = carsTextures[j];
                }
            }

            // --- Set new paint for driver ---
            if (driverTextures != null && driverTextures.Length > 1)
            {
                rand = Random.Range(0.0f, driverTextures.Length);
                int i = Mathf.FloorToInt(rand);
                if (i == driverTextures.Length)
                {	i--; }
                obj.transform.Find("body/meshes/driver").GetComponent<Renderer>().material
                 .mainTexture = driverTextures[i];
            }

            carCounter++;
            ms_iTotalCount++;

            // --- Car will drive constantly if we don't set timeDelayBase and extraRandomTimeDelay
            timeCounter = timeDelayBase;
            if (extraRandomTimeDelay)
            {   timeCounter += Random.Range(0.0f, timeDelayBase);   }

            // --- Shadow plane ---
            DestroyImmediate(obj.transform.Find("body/shadow plane").gameObject);

            // --- Pass waypoints data ---
            scr_DCB.TargetWaypoint = nextNeighbor;
            scr_DCB.CarSpeed = carSpeed;
            // The car needs its first target and turn range before its Start runs on the next
            // frame.
            scr_DCB.TurnRange = nextNeighbor.GetComponent<DynamicCarWaypointBehaviour>().turnRange;
        }
        else
        {
            timeCounter -= Time.deltaTime;
        }
    }

    // --- Simulate flat mirror reflection for dynamic waypoints (cars) ---
    public void OnFlatMirrorReflection()
    {
        // --- Remove existing car prefabs
        // From the last child down, as DestroyImmediate shrinks the child list.
        for (int i = myTransform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(myTransform.GetChild(i).gameObject);
            ms_iTotalCount--;
        }
    }
}
