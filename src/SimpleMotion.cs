/*
 * Slides a RectTransform from a start anchored position to an end one over motionDuration seconds,
 * with eased motion, once StartSimpleMotion is called. Start puts the element at its start
 * position; Update then interpolates each frame until the time runs out and snaps it to the end.
 */
using UnityEngine;

public class SimpleMotion : MonoBehaviour {

	public Vector2 startRectPosition;
	public Vector2 endRectPosition;
	public float motionDuration;

	private RectTransform rectTransform;
	private float timeCounter = 0;
	private bool doSimpleMotion = false;
	// Use this for initialization
	void Start () {

		rectTransform = GetComponent<RectTransform> ();
		if (rectTransform == null) {
			Debug.LogWarning("Can't find 'RectTransform' component!");
			Destroy(this);
		} else {
			rectTransform.anchoredPosition = new Vector2(startRectPosition.x, startRectPosition.y);
		}

	}
	
	// Update is called once per frame
	void Update () {
		
		if (doSimpleMotion) {
			if (timeCounter < motionDuration) {
				// With a duration of 2 and 1 second gone, t is 0.5 and SmoothStep gives the
				// midpoint, easing in and out.
				rectTransform.anchoredPosition = new Vector2 (Mathf.SmoothStep (startRectPosition.x, endRectPosition.x, timeCounter / motionDuration),
                                              Mathf.SmoothStep (startRectPosition.y, endRectPosition.y, timeCounter / motionDuration));
				timeCounter += Time.smoothDeltaTime;
			} else {
				// A duration of zero or less lands here on the first frame and jumps straight to
				// the end.
				rectTransform.anchoredPosition = new Vector2(endRectPosition.x, endRectPosition.y);
				doSimpleMotion = false;
			}
		}

	}

	public void StartSimpleMotion() {
		// timeCounter is never reset, so calling this again after a finished motion snaps directly
		// to the end.
		doSimpleMotion = true;
	}
}
