/*
 * Per-item behaviour for placed objects: it sets an item against surfaces, rotates it, nudges it
 * along its own axes, and colours its renderer to show selection and overlap. Overlap is reported
 * through TriggerActive, which counts contacts and flags a check. The next Update paints the item
 * red if any contact was counted, otherwise green when selected or white. It then clears the count
 * so each frame starts fresh.
 */
using UnityEngine;

public class ItemBehaviour : MonoBehaviour {

    public enum Orientation { Vertical, Horizontal };
    public Orientation orientation;
    private RaycastHit hit;
    private Renderer rend;
    private bool checkCollisions;
    private int triggerCounter;
    private bool isSelected;

    // Use this for initialization
    void Start () {
        rend = GetComponentInChildren<Renderer>();
	}
	
	// Update is called once per frame
	void Update () {
        if(checkCollisions) {
            CheckCollisions();
        }
	}

    public void UpdatePosition(Vector3 newPosition) {
        if(orientation == Orientation.Vertical) {
            // Vertical Item Gizmo
            if(Physics.Raycast(newPosition, -Vector3.up, out hit, Mathf.Infinity)) {
                newPosition.y = newPosition.y - hit.distance;
                transform.position = newPosition;
            }
            else {
                transform.position = newPosition;
            }
        }
        else {
            // Horizontal Item Gizmo
            if(Physics.Raycast(newPosition, -Vector3.forward, out hit, Mathf.Infinity)) {
                newPosition.z = newPosition.z - hit.distance;
                transform.position = newPosition;
            }
            else {
                transform.position = newPosition;
            }
        }
    }

    public void UpdatePositionAndRotation(Vector3 newPosition, Vector3 normal) {
        Quaternion newRotation;
        if(orientation == Orientation.Vertical) {
            // Vertical Item Gizmo
            newRotation = Quaternion.FromToRotation(transform.up, normal) * transform.rotation;
        }
        else {
            // Horizontal Item Gizmo
            newRotation = Quaternion.FromToRotation(transform.forward, normal) * transform.rotation;
        }
        // Update position, rotation...
        transform.position = newPosition;
        transform.rotation = newRotation;
    }

    public void ItemIsSelected(bool selected) {
        if(selected) {
            rend.material.color = Color.green;
            isSelected = true;
        }
        else {
            rend.material.color = Color.white;
            isSelected = false;
        }
    }

    public void Rotate(float angle) {
        transform.RotateAround(transform.position, Vector3.up, angle);
    }

    public void MoveForward(float direction) {
        transform.localPosition = transform.localPosition + transform.forward * direction;
    }

    public void MoveRight(float direction) {
        transform.localPosition = transform.localPosition + transform.right * direction;
    }

    public void MoveUp(float direction) {
        transform.localPosition = transform.localPosition + transform.up * direction;
    }

    public void TriggerActive(bool active) {
        if(active) {
            // A false call, sent on trigger exit, adds no contact but still schedules a check, so
            // the colour falls back to green or white once contacts stop.
            triggerCounter = triggerCounter + 1;
        }
        checkCollisions = true;
    }

    private void CheckCollisions() {
        if(triggerCounter > 0) {
            rend.material.color = Color.red;
        }
        else {
            if(isSelected) {
                rend.material.color = Color.green;
            }
            else {
                rend.material.color = Color.white;
            }
        }
        triggerCounter = 0;
        checkCollisions = false;
    }
}
