/*
 * Keeps this object's camera matched to the camera found at a fixed hierarchy path, copying its
 * position, rotation and field of view each frame, and scrolls the main texture of every arrow
 * material at a constant rate. Start must run first, because it caches that camera and the
 * starting offsets that Update adds to.
 */
using UnityEngine;

public class MichalowiceExtraContentBehaviour : MonoBehaviour {
	//arrows materials - wymagane!
	public Material[] arrowsMaterials;
	private Vector2[] arrowsOffsets; // aktualny offset dla wszystkich materiałów

	public Vector2 animationSpeed = Vector2.zero; // szybkość animacji

	GameObject mainCamera;
	// Use this for initialization
	void Start () {
		//ustawienie kamery 360 dla kamery pierwszoosobowej
		mainCamera = GameObject.Find ("/Main Camera/Camera");
		if (mainCamera != null) {
			transform.localPosition = mainCamera.transform.position;
			transform.localRotation = mainCamera.transform.rotation;
		} else
			Debug.Log ("SCRIPT MECB: can't find camera in the scene hierarchy!");

		// One offset slot per material, seeded from the material's current offset so scrolling
		// continues from it.
		arrowsOffsets = new Vector2[arrowsMaterials.Length];
		for(int arrowsIt = 0; arrowsIt < arrowsMaterials.Length; arrowsIt ++) {
			arrowsOffsets[arrowsIt] = arrowsMaterials[arrowsIt].GetTextureOffset("_MainTex");
		}
	}
	
	// Update is called once per frame
	void Update () {
		for(int arrowsIt = 0; arrowsIt < arrowsMaterials.Length; arrowsIt ++) {
			// Offsets grow by speed times frame time; with a speed of (0.5, 0), two seconds add
			// (1, 0).
			arrowsOffsets[arrowsIt] += Time.deltaTime * animationSpeed;
			arrowsMaterials[arrowsIt].SetTextureOffset("_MainTex", arrowsOffsets[arrowsIt]);
		}
		gameObject.GetComponent<Camera> ().fieldOfView = mainCamera.GetComponent<Camera> ().fieldOfView;
		// The found camera's world position and rotation are written into this object's local
		// ones.
		transform.localPosition = mainCamera.transform.position;
		transform.localRotation = mainCamera.transform.rotation;
	}
}
