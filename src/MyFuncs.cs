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

        // Inactive children are included: an element may be hidden when the flat is read.
        Transform[] transformArray = parent.transform.GetComponentsInChildren<Transform>(true);
        foreach (Transform trans in transformArray) {
            if (trans.name == childName) {
                return trans.gameObject;
            }
        }
        return null;
    }
}
