/*
 * Mirrors another camera: each frame it copies that camera's pose, field of view, clip planes and
 * viewport onto this object's camera.
 */
using UnityEngine;

public class FollowMainCamera : MonoBehaviour {

	public Camera mainCamera;
	Camera thisCamera;

	void Start(){
		thisCamera = this.GetComponent<Camera>();
	}
	
	/// <summary>
	/// Runs after every Update call, so movement the main camera gets in Update this frame is
	/// copied.
	/// </summary>
	void LateUpdate () {

		if(mainCamera != null){
			this.transform.position = mainCamera.transform.position;
			this.transform.rotation = mainCamera.transform.rotation;
			this.thisCamera.fieldOfView = mainCamera.fieldOfView;
			this.thisCamera.nearClipPlane = mainCamera.nearClipPlane;
			this.thisCamera.farClipPlane = mainCamera.farClipPlane;
			this.thisCamera.rect = mainCamera.rect;
		}
	}
}
