/*
 * Marks a point on a car route and lists the waypoints a car may head to next, along with the turn
 * radius, choice weight and speed that DynamicCarBehaviour reads. In the editor, ticking
 * m_bAutoConnect or m_bClone runs the matching action on the next gizmo draw and clears the flag.
 * Both actions work from names ending in a two-digit number, with a trailing "F" marking a final
 * waypoint.
 */
using UnityEngine;

public class DynamicCarWaypointBehaviour : MonoBehaviour
{
    public bool m_bAutoConnect;
    public bool m_bClone;
    public GameObject[] neighbors;
    public float turnRange;

    public float weight = 1;
    public float carSpeed = 4;

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, turnRange);
        foreach (GameObject w in neighbors)
        {
            if (w != null)
            {
                Gizmos.DrawLine(transform.position, w.transform.position);
            }
        }

        if (m_bAutoConnect)
        {
            AutoConnect();
            m_bAutoConnect = false;
        }

        if (m_bClone)
        {
            m_bClone = false;
            Clone();
        }
    }

	// Use this for initialization
	void Start ()
    {
        // At start the point drops onto the surface below it when a downward ray hits at a nonzero
        // distance.
        RaycastHit rh;
        Physics.Raycast(transform.position, -Vector3.up, out rh);
        if (rh.distance != 0)
        {
            transform.position -= new Vector3(0, rh.distance, 0);
        }

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    // ---
    public void AutoConnect()
    {
        Transform parent = transform.parent;
        string temp = string.Empty;
        int tempI = -1;

        if (name.EndsWith("F"))
        {
            // A final waypoint gets the Finish tag and no link.
            gameObject.tag = "Finish";
            return;
        }

        // Example: "wp07" yields "7", next 8 and the name "wp08"; "wp12" yields 13 and "wp13".
        temp = name.Substring(name.Length - 2);
        tempI = name.Length-2;
        if (temp.StartsWith("0"))
        {
            temp = name.Substring(name.Length - 1);
        }
        int next = int.Parse(temp) + 1;
                
        string nextName = name.Substring(0, tempI) + (next < 10 ? "0" : string.Empty) + next;
        Transform nextWaypoint = parent.Find(nextName);

        if (nextWaypoint == null) // maybe it's "Finish"?
        {
            nextWaypoint = parent.Find(nextName + "F");
        }

        if (nextWaypoint != null)
        {
            // Only the first neighbor slot is linked, so the array needs at least one slot; the
            // call then repeats on the next waypoint, walking the chain until a name ends in F or
            // no next waypoint is found.
            neighbors[0] = nextWaypoint.gameObject;

            DynamicCarWaypointBehaviour script = nextWaypoint.gameObject.GetComponent<DynamicCarWaypointBehaviour>();
            if (script != null)
            {
                script.AutoConnect();
            }
        }
    }

    // ---
    public void Clone()
    {
        string temp = string.Empty;
        int tempI = -1;

        if (name.EndsWith("F"))
        {
            return;
        }

        temp = name.Substring(name.Length - 2);
        tempI = name.Length - 2;
        if (temp.StartsWith("0"))
        {
            temp = name.Substring(name.Length - 1);
        }
        int next = int.Parse(temp) + 1;

        string nextName = name.Substring(0, tempI) + (next < 10 ? "0" : string.Empty) + next;

        // The copy keeps this object's current name while this object takes the next number.
        // Example: "wp03" leaves a copy named "wp03" and becomes "wp04".
        GameObject newObj = Object.Instantiate(gameObject) as GameObject;
        newObj.transform.parent = transform.parent;
        newObj.name = name;

        name = nextName;
    }
}
