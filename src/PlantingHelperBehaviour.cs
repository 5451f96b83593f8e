/*
 * Sets up and edits plant placement markers in the editor, keeping one numbered child group per
 * plant slot. On the first editor Update, MyStart builds pData by finding or creating the
 * "plant_locations_NN" children. HelpPlanting(true) creates one preview location under the active
 * slot's group, holding an instance of that slot's plant. SetActivePlant, ChangePlantSize and
 * RotatePlant90 act on that preview, and HelpPlanting(false) destroys it. CreatePlantsInLocations
 * and RemovePlantsInLocations fill or empty every location, and EditPlantsData resizes pData to
 * plantsNb.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlantingHelperBehaviour : MonoBehaviour {

	public PlantsData[] pData;
	public GameObject plantLocation;
	/// <summary>
	/// Index into pData used by the preview methods without a bounds check, so it must stay below
	/// pData.Length.
	/// </summary>
	public int activePlantIndex;
	public bool helpPlanting;
	public bool onDrawGizmos;
	public bool onDrawGizmosSelected;
	[SerializeField] private bool isMyStartDone;
	private Vector3 testPosition;
	private Vector2 mousePosition;

	public int plantsNb = 5;
	public bool plantRandomRotate = true;
	public bool plantRandomScale = true;
	public float plantMinScale = 0.8f;
	public float plantMaxScale = 1.2f;


	/// <summary>
	/// Resets plantsNb to 5 before InitDefaultPlantsData runs, so a fresh setup always starts with
	/// five slots.
	/// </summary>
	public void MyStart() {
		this.helpPlanting = false;
		this.plantsNb = 5;
		this.activePlantIndex = 0;
		this.transform.position = Vector3.zero;
		this.InitDefaultPlantsData();
		this.isMyStartDone = true;
	}	

	private void Update () {
		// isMyStartDone is serialized, so MyStart runs once and a reload keeps pData.
		if(Application.isEditor && !this.isMyStartDone) {
			this.MyStart();
		}
	}

	void OnDrawGizmos(){
		if(this.onDrawGizmos) {
			Gizmos.color = Color.green;
			// Every slot's plantParent must be set, since it is read without a null check; each
			// location child gets a wire sphere of radius 0.5.
			for(int i = 0; i < this.pData.Length; i++){
				if(this.pData[i].plantParent.transform.childCount != 0) {
					foreach (Transform child in this.pData[i].plantParent.transform) {
						Gizmos.DrawWireSphere(child.position, 0.5F);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Draws the same spheres as OnDrawGizmos, but only while the object is selected and its own
	/// flag is on.
	/// </summary>
	void OnDrawGizmosSelected(){
		if(this.onDrawGizmosSelected) {
			Gizmos.color = Color.green;
			for(int i = 0; i < this.pData.Length; i++){
				if(this.pData[i].plantParent.transform.childCount != 0) {
					foreach (Transform child in this.pData[i].plantParent.transform) {
						Gizmos.DrawWireSphere(child.position, 0.5F);
					}
				}
			}
		}
	}

	public void HelpPlanting ( bool start ){
		if(start) {
			this.CreatePlantLocation();
			this.helpPlanting = true;
		} else {
			this.DestroyPlantLocation();
			this.helpPlanting = false;
		}
	}
	
	public void SetActivePlant ( int pI ){
		if(this.helpPlanting) {
			// The old preview is destroyed while the index still points at its slot, so the
			// decrement hits the right counter before the new slot gets its preview.
			this.DestroyPlantLocation();
			this.activePlantIndex = pI;
			this.CreatePlantLocation();
		} else{
			this.activePlantIndex = pI;
		}
	}

	public void CreatePlantLocation() {
		// The counter is raised first so the name uses the new count: 8 becomes 9 and gives
		// "location_09", while 9 becomes 10 and gives "location_10".
		this.pData[this.activePlantIndex].plantCounter += 1;
		if (this.pData [this.activePlantIndex].plantCounter < 10) {
			this.plantLocation = new GameObject("location_0"+this.pData[this.activePlantIndex].plantCounter);
		} else {
			this.plantLocation = new GameObject("location_"+this.pData[this.activePlantIndex].plantCounter);
		}
		// A new GameObject starts at the world origin, and setting parent keeps that world
		// position, so the location stays there until moved.
		this.plantLocation.transform.parent = this.pData[this.activePlantIndex].plantParent.transform;
		if(plantRandomRotate) {
			this.plantLocation.transform.Rotate(0, Random.Range(0f, 360f), 0);
		}
		if(plantRandomScale) {
			this.plantLocation.transform.localScale = Vector3.one * Random.Range(this.plantMinScale, this.plantMaxScale);
		}
		GameObject testPlant = Instantiate(this.pData[this.activePlantIndex].plant, this.plantLocation.transform.position, this.plantLocation.transform.rotation) as GameObject;
		// The instance copies the location's scale, then becomes its child, so the preview matches
		// the randomized location.
		testPlant.transform.localScale = this.plantLocation.transform.localScale;
		testPlant.transform.parent = this.plantLocation.transform;
	}

	private void DestroyPlantLocation( ) {
		// Reverses the increment from CreatePlantLocation, so the next preview reuses the same
		// number.
		this.pData[this.activePlantIndex].plantCounter -= 1;
		DestroyImmediate(this.plantLocation);
	}

	/// <summary>
	/// Each "+" or "-" step changes every axis by 0.02; any other string only logs an error and
	/// leaves the scale as it is.
	/// </summary>
	public void ChangePlantSize( string s ) {
		if(s == "+") {
			this.plantLocation.transform.localScale += (Vector3.one * 0.02f);
		} else if ( s == "-"){
			this.plantLocation.transform.localScale -= (Vector3.one * 0.02f);
		} else {
			Debug.LogError("Unknown sign!");
		}
	}

	public void RotatePlant90( ){
		this.plantLocation.transform.Rotate(0f, 90f, 0f);
	}

	/// <summary>
	/// Slots without a plant prefab are skipped; calling this twice puts a second instance under
	/// each location.
	/// </summary>
	public void CreatePlantsInLocations() {
		for(int i = 0; i < this.pData.Length; i++){
			if(this.pData[i].plantParent.transform.childCount != 0) {
				if(this.pData[i].plant != null) {
					foreach (Transform child in this.pData[i].plantParent.transform) {
						GameObject testPlant = Instantiate(this.pData[i].plant, child.position, child.rotation) as GameObject;
						testPlant.transform.localScale = child.localScale;
						testPlant.transform.parent = child;
					}
				}
			}
		}
	}

	public void RemovePlantsInLocations() {
		for(int i = 0; i < this.pData.Length; i++){
			if(this.pData[i].plantParent.transform.childCount != 0) {
				foreach (Transform child in this.pData[i].plantParent.transform) {
					if(child.childCount != 0) {
						// Walks backwards because DestroyImmediate removes the child at once,
						// which would shift later indices.
						for(int k = child.childCount - 1; k >= 0; k--) {
							DestroyImmediate (child.GetChild(k).gameObject);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Slot i maps to child "plant_locations_" plus i+1 padded to two digits: i=0 gives "_01", and
	/// i=9 gives "_10". A found group is reused, with its child count as the counter.
	/// </summary>
	private void InitDefaultPlantsData(){
		this.pData = new PlantsData[this.plantsNb];
		
		Transform locationsFound;
		
		for(int i = 0; i < this.pData.Length; i++) {
			this.pData[i].plant = null;
			if(i < 9){
				locationsFound = this.transform.Find("plant_locations_0"+(i+1));
				if(locationsFound != null) {
					this.pData[i].plantParent = locationsFound.gameObject;
					this.pData[i].plantCounter = locationsFound.childCount;
				}else {			
					this.pData[i].plantParent = new GameObject("plant_locations_0"+(i+1));
					this.pData[i].plantParent.transform.parent = this.transform;
					this.pData[i].plantCounter = 0;
				}
			} else {
				locationsFound = this.transform.Find("plant_locations_"+(i+1));
				if(locationsFound != null) {
					this.pData[i].plantParent = locationsFound.gameObject;
					this.pData[i].plantCounter = locationsFound.childCount;
				}else {			
					this.pData[i].plantParent = new GameObject("plant_locations_"+(i+1));
					this.pData[i].plantParent.transform.parent = this.transform;
					this.pData[i].plantCounter = 0;
				}
			}

			// Every group gets a StaticObjectsContainerBehaviour set to receive shadows but not
			// cast them.
			StaticObjectsContainerBehaviour soc = this.pData[i].plantParent.GetComponent<StaticObjectsContainerBehaviour>();
			if(soc == null){
				soc = this.pData[i].plantParent.AddComponent<StaticObjectsContainerBehaviour>();
			}
			soc.castShadow = false;
			soc.receiveShadow = true;
		}
	}

	/// <summary>
	/// Does nothing when the length already matches. Shrinking keeps the first plantsNb entries,
	/// and the dropped groups stay in the scene. Growing sets up the new slots the same way
	/// InitDefaultPlantsData does.
	/// </summary>
	public void EditPlantsData() {
		if(this.plantsNb != this.pData.Length){
			Transform locationsFound;
			PlantsData[] temp = new PlantsData[this.plantsNb];
			if(this.plantsNb < this.pData.Length) {
				for(int i = 0; i < this.plantsNb; i++){
					temp[i] = this.pData[i];
				}
			} else {
				for(int i = 0; i < this.pData.Length; i++){
					temp[i] = this.pData[i];
				}
				for(int i = this.pData.Length; i < this.plantsNb; i++) {
					temp[i].plant = null;
					if(i < 9){
						locationsFound = this.transform.Find("plant_locations_0"+(i+1));
						if(locationsFound != null) {
							temp[i].plantParent = locationsFound.gameObject;
							temp[i].plantCounter = locationsFound.childCount;
						}else {			
							temp[i].plantParent = new GameObject("plant_locations_0"+(i+1));
							temp[i].plantParent.transform.parent = this.transform;
							temp[i].plantCounter = 0;
						}
					} else {
						locationsFound = this.transform.Find("plant_locations_"+(i+1));
						if(locationsFound != null) {
							temp[i].plantParent = locationsFound.gameObject;
							temp[i].plantCounter = locationsFound.childCount;
						}else {			
							temp[i].plantParent = new GameObject("plant_locations_"+(i+1));
							temp[i].plantParent.transform.parent = this.transform;
							temp[i].plantCounter = 0;
						}
					}

					StaticObjectsContainerBehaviour soc = temp[i].plantParent.GetComponent<StaticObjectsContainerBehaviour>();
					if(soc == null){
						soc = temp[i].plantParent.AddComponent<StaticObjectsContainerBehaviour>();
					}
					soc.castShadow = false;
					soc.receiveShadow = true;
				}
			}
			this.pData = temp;
		}
	}

	/// <summary>
	/// As a struct, an entry is changed in place only through pData[i].field; a local copy of an
	/// entry would not update the array.
	/// </summary>
	public struct PlantsData{
		public GameObject plant;
		public int plantCounter;
		public GameObject plantParent;
	}
}
