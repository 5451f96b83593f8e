/*
 * Marks one camera animation path point and draws its editor gizmos: a red sphere, a red line to
 * the next point, a cyan forward ray and, when enabled, a magenta ray straight down. Whether they
 * draw on every pass or only when selected follows the mode given to ChangeGizmoStatus. Two
 * inspector flags act as one-shot editor actions in OnDrawGizmos.
 */
using UnityEngine;

public class AnimationPointBehaviour : MonoBehaviour {
	
	private CameraAnimationPointsContainer.DrawGizmos drawGizmos;

	public GameObject nextPoint;

	/* Camera Animation Point configs */
	public bool pauseInPoint = false;
	public float distanceMultiplier = 1.0f;
	[Tooltip("Editor only!")]
	public bool lookAtNextPoint  = false;
	[Tooltip("Editor only!")]
	public bool lookAtFeet = false;

	private bool drawGroundRay = false;												/* Draw the ground/point distance */
	private float groundRayLength;													/* Length of ray */

	void OnDrawGizmosSelected() 
	{
		if(drawGizmos == CameraAnimationPointsContainer.DrawGizmos.Selected) {
			DrawCustomGizmo();
		}
	}

	void OnDrawGizmos()
	{
		if(drawGizmos == CameraAnimationPointsContainer.DrawGizmos.Always) {
			DrawCustomGizmo();
		}

		// The flag is reset after use, so ticking it aims the point at nextPoint once.
		if(lookAtNextPoint) {
			if(nextPoint != null) {
				transform.LookAt(nextPoint.transform);
			}
			lookAtNextPoint = false;
		}

		if(lookAtFeet) {
			if(nextPoint != null) {
				// Each use tilts another 8 degrees about the local x axis, so repeats add up.
				transform.Rotate(Vector3.right, 8.0f, Space.Self); //Local space
			}
			lookAtFeet = false;
		}
	}

	void DrawCustomGizmo()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(transform.position, 0.1f);

		if(nextPoint != null) {
			Gizmos.DrawLine(transform.position, nextPoint.transform.position);
		}

		/* Display the forward (direction) */
		Gizmos.color = Color.cyan;
		Gizmos.DrawRay(transform.position, transform.forward);

		if(drawGroundRay) {
			Gizmos.color = Color.magenta;
			// Ends groundRayLength below the point, the height passed to DrawGroundRay.
			Gizmos.DrawLine(transform.position, transform.position - Vector3.up * groundRayLength);
		}
	}

	public void ChangeGizmoStatus(CameraAnimationPointsContainer.DrawGizmos newDG)
	{
		drawGizmos = newDG;
	}

	/* Draw a line from the point down toward the ground. */
	public void DrawGroundRay(bool draw, float length = 0.0f)
	{
		drawGroundRay = draw;
		groundRayLength = length;
	}
}
