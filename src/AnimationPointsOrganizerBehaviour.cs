using UnityEngine;
using System.Collections;

/// <summary>
/// Runs in edit mode so that editor tools can lay out a looping camera path from child GameObjects.
/// </summary>
[ExecuteInEditMode()]
public class AnimationPointsOrganizerBehaviour : MonoBehaviour {

	public struct AnimPointData
	{
		public GameObject point;
		public AnimationPointBehaviour scr;
	}

	/***********BOOLS**********/
	public  bool organizingAnimPath = false;
	public  bool pauseOrganizingAnimPath = false;
	public  bool useLookAtFunc = false;
	public  bool editPointParams = false;
	/*********END BOOLS********/

	public GameObject activeAnimPoint;				/* Current animation point */
	public AnimationPointBehaviour scrAPB;			/* Animation point behaviour script */


	public float defaultHeight = 1.2f;				/* [DEFAULT] Height of camera above ground (Used for points). */
	public float defaultDistanceMultiplier = 1.0f;	/* [DEFAULT] Multiplier for DistanceFactor (animationpoint) */

	/**********PRIVATE*********/
	private int animPointsCounter = 0; // Number of animation points
	private CameraAnimationPointsContainer scrCAPC; // Camera animation point container script
	/// <summary>
	/// Holds AnimPointData entries in creation order. The last entry is always the active point
	/// still being placed.
	/// </summary>
	private System.Collections.ArrayList  animPoints; // All of them, btw.
	/********END_PRIVATE*******/

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Requires a CameraAnimationPointsContainer on this GameObject, otherwise it throws here.
	/// </summary>
	public void StartToOrganizeAnimationPath()
	{
		scrCAPC = this.GetComponent<CameraAnimationPointsContainer>();
		scrCAPC.drawGizmos = CameraAnimationPointsContainer.DrawGizmos.Always;

		/* First animation point. */
		animPointsCounter = 0;
		activeAnimPoint = new GameObject("Animation Point " + animPointsCounter);
		activeAnimPoint.transform.parent = this.transform;
		// A 10 degree pitch gives each new point a slight downward tilt by default.
		activeAnimPoint.transform.localEulerAngles = new Vector3(10.0f, 0.0f, 0.0f);

		scrAPB = activeAnimPoint.AddComponent<AnimationPointBehaviour>();
		scrAPB.ChangeGizmoStatus(CameraAnimationPointsContainer.DrawGizmos.Always);
		scrAPB.distanceMultiplier = defaultDistanceMultiplier;

		/* Initialize ANIMATION POINT DATA */
		AnimPointData apd = new AnimPointData();
		apd.point = activeAnimPoint;
		apd.scr = scrAPB;

		animPoints = new System.Collections.ArrayList();
		animPoints.Add(apd);

		/* USE ORGANIZER TO: Place camera point, add new point (to -move- camera toward), finish the animation track */
		organizingAnimPath = true;
		pauseOrganizingAnimPath = false;
	}

	/* Iterates through all the points and adds them to the Camera Animation Point Container */
	public void FinishOrganizingAnimationPath()
	{
		// With editPointParams set, the point being edited is committed first, and a fresh active
		// point is made so that the next step can discard it.
		if(editPointParams) {
			editPointParams = false;
			SetNewAnimationPoint();
		}

		// The active point is always the uncommitted placeholder, so it is destroyed and its entry
		// dropped. With only one entry the list becomes empty and the next index throws.
		DestroyImmediate(activeAnimPoint);

		/* Remove the new point. Otherwise we'd have a dupe of the first animation point! */
		animPoints.RemoveAt(animPoints.Count - 1);

		AnimPointData apd = (AnimPointData)animPoints[animPoints.Count-1];
		AnimPointData apd2 = (AnimPointData)animPoints[0];
		// Closes the loop: the last point's nextPoint leads back to the first.
		apd.scr.nextPoint = apd2.point; // Set last animpoint to first animpoint.
		
		if(useLookAtFunc) {
			apd.point.transform.LookAt(apd2.point.transform);
		}

		scrCAPC.cameraAnimationPoints = new GameObject[animPoints.Count];
		for(int a = 0; a < animPoints.Count; a++) {
			apd = (AnimPointData)animPoints[a];
			scrCAPC.cameraAnimationPoints[a] = apd.point;
		}

		/* Calculating factors based on distance between points */
		float[] tempDist = new float[animPoints.Count];
		
		for(int a = 0; a < animPoints.Count; a++) {
			// Segment a runs from point a to point a+1, and the final segment wraps to point 0, so
			// there are as many distances as points.
			if(a != animPoints.Count-1) {
				apd = (AnimPointData)animPoints[a];
				apd2 = (AnimPointData)animPoints[a+1];
			} else { // IF LAST POINT, MERGE TO BEGINNING!!
				apd = (AnimPointData)animPoints[animPoints.Count-1];
				apd2 = (AnimPointData)animPoints[0];
			}

			/* Calculate distance between each animpoint. */
			tempDist[a] = Vector3.Distance(apd.point.transform.position, apd2.point.transform.position);
		}

		scrCAPC.distanceFactor = new float[animPoints.Count];
		for(int a = 0; a < animPoints.Count; a++) {
			apd = (AnimPointData)animPoints[a];
			// Factor = segment length × that point's multiplier, rounded to a whole number.
			// Example: 3.4 m × 1.5 = 5.1, which rounds to 5. Short segments can round to 0.
			scrCAPC.distanceFactor[a] = Mathf.Round(tempDist[a] * apd.scr.distanceMultiplier);
		}

		/* End USE ORGANIZER */
		organizingAnimPath = false;
		pauseOrganizingAnimPath = false;
	}

	/* Set the new position of the active animation point */
	public void SetNewActivePointPosition(Vector3 newPosition)
	{
		// Point sits defaultHeight above the picked ground position, and the ground ray shows that
		// gap.
		activeAnimPoint.transform.position = newPosition + Vector3.up * defaultHeight;
		
		scrAPB.DrawGroundRay(true, defaultHeight);
		if(useLookAtFunc) {
			if(animPointsCounter > 0) {
				// animPointsCounter-1 is the previously committed point; it is turned to face the
				// new active point.
				AnimPointData apd = (AnimPointData)animPoints[animPointsCounter-1];
				apd.point.transform.LookAt(activeAnimPoint.transform);
			}
		}
	}

	/* Adds a new point and resets the old point's NextPoint reference. */
	public void SetNewAnimationPoint()
	{
		// The counter doubles as the active point's index in animPoints, which holds as long as
		// points are only appended.
		animPointsCounter++;
		
		activeAnimPoint = new GameObject("Animation Point " + animPointsCounter);
		activeAnimPoint.transform.parent = this.transform;
		activeAnimPoint.transform.localEulerAngles = new Vector3(10.0f, 0.0f, 0.0f);

		// The previous point is chained to the new one before scrAPB is replaced with the new
		// point's script.
		scrAPB.nextPoint = activeAnimPoint;

		scrAPB = activeAnimPoint.AddComponent<AnimationPointBehaviour>();
		scrAPB.ChangeGizmoStatus(CameraAnimationPointsContainer.DrawGizmos.Always);
		scrAPB.distanceMultiplier = defaultDistanceMultiplier;

		/* Initialize ANIMATION POINT DATA */
		AnimPointData apd = new AnimPointData();
		apd.point = activeAnimPoint;
		apd.scr = scrAPB;

		animPoints.Add(apd);
	}

	/// <summary>
	/// Roll (z) is kept. The compare against localEulerAngles works on Unity's 0..360 form, so a
	/// -10 input is always seen as changed.
	/// </summary>
	public void RotateAnimationPoint(Vector2 newRotation)
	{
		/* Rotate animation point */
		if(newRotation.x != activeAnimPoint.transform.localEulerAngles.x) {
			activeAnimPoint.transform.localEulerAngles = new Vector3(newRotation.x, activeAnimPoint.transform.localEulerAngles.y, activeAnimPoint.transform.localEulerAngles.z);
		}
		if(newRotation.y != activeAnimPoint.transform.localEulerAngles.y) {
			activeAnimPoint.transform.localEulerAngles = new Vector3(activeAnimPoint.transform.localEulerAngles.x, newRotation.y, activeAnimPoint.transform.localEulerAngles.z);
		}
	}

	public void IncreaseAnimationPointHeight()
	{
		Vector3 tempVec = activeAnimPoint.transform.position;
		tempVec.y += 0.05f;
		activeAnimPoint.transform.position = tempVec;
	}
	
	public void DecreaseAnimationPointHeight()
	{
		Vector3 tempVec = activeAnimPoint.transform.position;
		tempVec.y -= 0.05f;
		activeAnimPoint.transform.position = tempVec;
	}

	/* RESET EVERYTHING!! */
	public void Reset()
	{
		animPointsCounter = 0;
		activeAnimPoint = null;
		if(animPoints != null) {
			animPoints.Clear();
		}
		animPoints = null;
		
		organizingAnimPath = false;
		pauseOrganizingAnimPath = false;
		editPointParams = false;
	}

	/// <summary>
	/// Clamps each channel to 0..255 and maps it to 0..1. Example: 300 becomes 1.0 and 128 becomes
	/// about 0.502.
	/// </summary>
	public Color RGB(int r, int g, int b)
	{
		if(r > 255)
			r = 255;
		else if(r < 0)
			r = 0;
		if(g > 255)
			g = 255;
		else if(g < 0)
			g = 0;
		if(b > 255)
			b = 255;
		else if(b < 0)
			b = 0;
		return new Color((float)r / 255.0f, (float)g / 255.0f, (float)b / 255.0f);
	}
}
