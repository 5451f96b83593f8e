/*
 * Hides or restores a surroundings object together with the scene's skybox and fog, each only if
 * InitSurroundingsController enabled it; hiding caches the skybox material so restoring can
 * reassign it.
 */
using UnityEngine;

public class SurroundingsController : MonoBehaviour {
	private bool canSurroundingsBeHide = false;
	private bool isSurroundingsHidden = false;
	private bool hideSkybox = false;
	private Material skyboxMaterial;
	private bool hideFog = false;


	void Start () {
	
	}
	

	void Update () {
	
	}


	public void InitSurroundingsController(bool hSurroundings, bool hSkybox, bool hFog){
		canSurroundingsBeHide = hSurroundings;
		hideSkybox = hSkybox;
		hideFog = hFog;
		// Init activates the object, so the surroundings stay shown until HideSurroundings(true).
		gameObject.SetActive(true);
	}


	public void SetSurroundingsInPosition(Vector3 newPosition){
		transform.position = newPosition;
	}


	public bool CanSurroundingsBeHide(){
		return canSurroundingsBeHide;
	}

	public bool IsSurroundingsHidden(){
		return isSurroundingsHidden;
	}


	public void HideSurroundings(bool hide){
		if(hide == true){
			isSurroundingsHidden = true;

			if(hideSkybox == true){
				skyboxMaterial = RenderSettings.skybox;
				RenderSettings.skybox = null;
			}

			if(hideFog == true){
				RenderSettings.fog = false;
			}

			// Deactivating also stops this object rendering and updating until it is shown again.
			gameObject.SetActive(false);
		}else{
			isSurroundingsHidden = false;

			if(hideSkybox == true){
				RenderSettings.skybox = skyboxMaterial;
				skyboxMaterial = null;
			}
	
			if(hideFog == true){
				RenderSettings.fog = true;
			}

			gameObject.SetActive(true);
		}
	}
}
