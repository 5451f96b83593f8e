/*
 * Moves a point in Awake to sit distanceFromGround above the first collider below it, then removes
 * this component.
 */
using UnityEngine;

public class SafePoint : MonoBehaviour {

	public bool drawGizmo = false;

	private RaycastHit hit;
	public float distanceFromGround = 1f;

// Use this for initialization
	void Awake () {

		if (Physics.Raycast (transform.position, -Vector3.up, out hit)) {
			transform.position = hit.point + Vector3.up * distanceFromGround;
		} else if (Physics.Raycast (transform.position + Vector3.up * 2, -Vector3.up, out hit)) {
			transform.position = hit.point + Vector3.up * distanceFromGround;
		} else {
			Debug.LogError("No collider under safe point '"+gameObject.name+"'!");
		}

		Destroy(this);
	
	}

	void OnDrawGizmos() {
		if (drawGizmo) {
			Gizmos.color = Color.blue;
			Gizmos.DrawSphere(transform.position, 0.1f);
		}
	}

}
