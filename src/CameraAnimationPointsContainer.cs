/*
 * Copies the camera's active animation point number each frame. When drawGizmos is changed while
 * the container is selected in the editor, it passes the new value once to each active
 * AnimationPointBehaviour on this object or below it.
 */
using UnityEngine;

public class CameraAnimationPointsContainer : MonoBehaviour
{
	public enum DrawGizmos
	{
		Never,
		Always,
		Selected
	}

	public DrawGizmos drawGizmos;
	private DrawGizmos lastDrawGizmos;
	public int activeAnimPointNr;
	public bool rewindEnabled;
	public GameObject[] cameraAnimationPoints;
	public float[] distanceFactor;
	private MainCameraBehaviour scrMCB;

	public float speed = 3;

	void Start()
	{
		GameObject objMainCam = GameObject.Find ("/Main Camera/Camera");
		scrMCB = objMainCam.GetComponent<MainCameraBehaviour>();
	}

	void Update()
	{
		activeAnimPointNr = scrMCB.GetActivePointNr();
	}

	void OnDrawGizmosSelected()
	{
		// lastDrawGizmos starts at Never, so a container left at Never never pushes a value.
		if(drawGizmos != lastDrawGizmos)
		{
			AnimationPointBehaviour[] animationPoints = GetComponentsInChildren<AnimationPointBehaviour>();

			for(int i=0; i<animationPoints.Length; i++)
			{
				animationPoints[i].ChangeGizmoStatus(drawGizmos);
			}

			lastDrawGizmos = drawGizmos;
		}
	}
}
