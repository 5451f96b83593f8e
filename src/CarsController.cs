/*
 * Gives the car prefab list to every car spawn point under a flat's "car_paths" child, and later
 * toggles that branch or tells each spawn point to clear its cars. The one instance is exposed
 * through the static Get. ReflectCars reads the spawn point array that StartMakingCars fills.
 */
using UnityEngine;

public class CarsController : MonoBehaviour
{
    public GameObject[] cars;
    private Transform paths;
    private DynamicCarSpawnPointBehaviour[] scr_DCSPB;
    private static CarsController instance = null;

    public static CarsController Get
    {   get { return instance; }   }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        // Checking identity keeps a newer instance registered when an older one is destroyed after
        // it.
        if (instance == this)
        {
            instance = null;
        }
    }

    public void StartMakingCars(GameObject flat) 
    {
        paths = flat.transform.Find("car_paths");

        if (paths != null)
        {
            // --- Send car prefabs to dynamic car spawn point ---
            scr_DCSPB = paths.GetComponentsInChildren<DynamicCarSpawnPointBehaviour>();
            for (int i = 0; i < scr_DCSPB.Length; ++i)
            {
                scr_DCSPB[i].SetDynamicCarsData(cars);
            }
        }
    }

    public void SetCarsActive(bool active)
    {
        if (paths != null)
        {
            paths.gameObject.SetActive(active);
        }
    }

    // --- Simulate flat mirror reflection for dynamic waypoints (cars) ---
    public void ReflectCars()
    {
        for (int i = 0; i < scr_DCSPB.Length; ++i)
        {
            scr_DCSPB[i].OnFlatMirrorReflection();
        }
    }
}
