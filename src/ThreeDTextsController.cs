/*
 * Each frame, turns every child renderer toward the root object named Main Camera.
 */
using UnityEngine;

public class ThreeDTextsController : MonoBehaviour {

	private Renderer[] renderers;
	private GameObject mainCamera;

	void Start(){
		mainCamera = GameObject.Find ("/Main Camera");
		this.renderers = this.gameObject.GetComponentsInChildren<Renderer>();
	}

	void Update(){
		for(int i = 0; i < this.renderers.Length; i ++){
			this.renderers[i].transform.LookAt (this.mainCamera.transform);
			// Flips 180° about its up axis, so the renderer ends with its back toward the camera.
			this.renderers[i].transform.RotateAround(this.renderers[i].transform.position,this.renderers[i].transform.up,180);
		}
	}
}
