using UnityEngine;

/// <summary>
/// Swings a door about its local Y axis between closeDoorAngle and openDoorAngle when the camera
/// comes within openCloseDistance. This only happens in view modes 1 and 2.
/// </summary>
public class ExternalDoorBehaviour : MonoBehaviour {
	public enum DoorStatus {
		Opening	= 0,
		Opened	= 1,
		Closing	= 2,
		Closed	= 3
	}
	
	public DoorStatus doorStatus;
	public float openDoorAngle;
	public float closeDoorAngle;
	public float openCloseTime;
	public float openCloseDistance;
	
	Transform		myTransform;
	Transform		mainCamera;
	Vector3			eulerAngles = Vector3.zero;
	
	float 			distanceToDoor;
	float			counter;
	
	MainCameraBehaviour	scrMCB;
	
	void Start () {
		myTransform = transform;
		mainCamera = GameObject.Find("Main Camera").transform;
		scrMCB = mainCamera.GetComponentInChildren<MainCameraBehaviour>();
		
		if(scrMCB == null) {
			Debug.LogError("Can't find MainCameraBehaviour script attached to Main Camera hierarchy object!");
		}
	}
	
	void Update () {
		// In any other view mode the door freezes mid-swing and keeps its state until one of those
		// modes returns.
		if(scrMCB.GetViewModeNr() != 1 && scrMCB.GetViewModeNr() != 2) {
			return;
		}

		distanceToDoor = Vector3.Distance(myTransform.position, mainCamera.position);
		if(distanceToDoor < openCloseDistance) {
			// Open door
			if(doorStatus == DoorStatus.Closed) {
				doorStatus = DoorStatus.Opening;
			}
			else if(doorStatus == DoorStatus.Closing) {
				doorStatus = DoorStatus.Opening;
				// Reversing mid-swing mirrors the elapsed time. Example: openCloseTime 2 with 0.5
				// s of closing done restarts opening at 1.5, which is the same angle, so the door
				// does not jump.
				counter = openCloseTime - counter;		// Knowing the current progress, below rotation wont get interupted.
			}		
			else if(doorStatus == DoorStatus.Opening) {
				// Smooth out the opening. The nearer the camera is to the door, the quicker it rotates.
				counter += Time.deltaTime;
				if(distanceToDoor < 1) {
					// Within 1 unit of the door the counter gains an extra 1 - distance each
					// frame, so a close camera finishes opening in a few frames.
					counter += 1 - distanceToDoor;
				}
				
				if(counter < openCloseTime) {
					eulerAngles = myTransform.localEulerAngles; 	// get Euler angles
					// counter/openCloseTime stays below 1 here. An openCloseTime of zero or less
					// skips straight to the end state.
					eulerAngles.y = Mathf.Lerp(closeDoorAngle, openDoorAngle, counter / openCloseTime);
					myTransform.localEulerAngles = eulerAngles; 	// set our local EulerAngles
				}
				else {
					eulerAngles = myTransform.localEulerAngles; // get Euler angles 
					eulerAngles.y = openDoorAngle;
					myTransform.localEulerAngles = eulerAngles; // set our local EulerAngles
					counter = 0;
					doorStatus = DoorStatus.Opened;
				}
			}
		}
		else {
			// Close door
			if(doorStatus == DoorStatus.Opened) {
				doorStatus = DoorStatus.Closing;
			}
			else if(doorStatus == DoorStatus.Opening) {
				doorStatus = DoorStatus.Closing;
				counter = openCloseTime - counter;		// Knowing the current progress, below rotation wont get interupted.
			}
			else if(doorStatus == DoorStatus.Closing) {
				counter += Time.deltaTime;
				
				if(counter < openCloseTime) {
					eulerAngles = myTransform.localEulerAngles; 	// get Euler angles (in degrees).
					eulerAngles.y = Mathf.Lerp(openDoorAngle, closeDoorAngle, counter / openCloseTime);
					myTransform.localEulerAngles = eulerAngles; 	// set our local EulerAngles
				}
				else {
					eulerAngles = myTransform.localEulerAngles; // get Euler angles 
					eulerAngles.y = closeDoorAngle;
					myTransform.localEulerAngles = eulerAngles; // set our local EulerAngles
					counter = 0;
					doorStatus = DoorStatus.Closed;
				}
			}
		}
	}
}
