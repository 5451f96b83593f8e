using UnityEngine;

public class MyFuncs {

    public MyFuncs () {
    }

    /// <summary>
    /// Checks the parent first, then every descendant depth-first; the first name match wins, and
    /// null means no match.
    /// </summary>
    public static GameObject FindChildInHierarchy(GameObject parent, string childName) {
        if (parent.name == childName)
            return parent;

        // Only active children are included, so a match on an inactive object is missed.
        Transform[] transformArray = parent.transform.GetComponentsInChildren<Transform>();
        foreach (Transform trans in transformArray) {
            if (trans.name == childName) {
                return trans.gameObject;
            }
        }
        return null;
    }
}
