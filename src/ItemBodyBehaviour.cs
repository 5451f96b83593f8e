/*
 * Sits on an item's collider child and forwards its trigger events to the ItemBehaviour on the
 * parent: enter and stay each report a contact, while exit only requests a colour recheck.
 */
using UnityEngine;

public class ItemBodyBehaviour : MonoBehaviour {

    private ItemBehaviour scrIB;

    // Use this for initialization
    void Start () {
        scrIB = transform.parent.GetComponent<ItemBehaviour>();
        if(scrIB == null) {
            Debug.LogError("Object " + transform.parent.name + " doesn't have ItemBehaviour script attached!");
        }
    }

    // Update is called once per frame
    void Update () {
	    
	}

    void OnTriggerEnter(Collider c) {
        scrIB.TriggerActive(true);
    }

    void OnTriggerStay(Collider c) {
        scrIB.TriggerActive(true);
    }

    void OnTriggerExit(Collider c) {
        scrIB.TriggerActive(false);
    }
}
