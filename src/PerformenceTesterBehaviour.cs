/*
 * Toggles parts of the scene with F1 to F6 for performance checks. F1 swaps shaders whose names
 * contain "Bumped" on the objects named in objectsWithNormals. F2 flips the GUI flag, and F3 to F6
 * switch the surroundings, furnishings, vegetation and mirrors on or off. Furnishings, vegetation
 * and mirrors are found by name on first use and then cached. Because GameObject.Find returns only
 * active objects, the cache is what lets a hidden group be shown again. When a target is missing,
 * a warning is logged instead.
 */
using UnityEngine;
using System.Collections;

public class PerformenceTesterBehaviour : MonoBehaviour {
	//collecting objects
	public string[] objectsWithNormals;
	public GuiBehaviour scrGUIB;
	public GameObject surroundings;
	public string furnishingsName;
	private GameObject furnishings;
	public string vegetationName;
	private GameObject vegetation;
	public string mirrorsName;
	private GameObject[] mirrors;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		//conditions
		if (Input.GetKeyDown (KeyCode.F1))
			FindAndDeleteNormals ();
		if (Input.GetKeyDown (KeyCode.F2))
			HideOrShowGUI ();
		if (Input.GetKeyDown (KeyCode.F3))
			HideOrShowSurroundings ();
		if (Input.GetKeyDown (KeyCode.F4))
			HideOrShowFurnishings ();
		if (Input.GetKeyDown (KeyCode.F5))
			HideOrShowVegetation ();
		if (Input.GetKeyDown (KeyCode.F6))
			HideOrShowMirrors ();
	}

	//functions:
	void FindAndDeleteNormals(){
		for(int it = 0; it < objectsWithNormals.Length; it ++){
			GameObject go = GameObject.Find(objectsWithNormals[it]);

			if(go != null){
				Renderer[] renderers = go.GetComponentsInChildren<Renderer>();

				for(int rit = 0; rit < renderers.Length; rit ++){
					for(int mit = 0; mit < renderers[rit].materials.Length; mit++){
						// Only the first "Bumped" in the name is removed.
						if(renderers[rit].materials[mit].shader.name.Contains("Bumped")){
							string s = renderers[rit].materials[mit].shader.name;
							// Cutting 7 characters removes "Bumped" plus the character after it,
							// so "Bumped Diffuse" becomes "Diffuse", and "Legacy Shaders/Bumped
							// Diffuse" becomes "Legacy Shaders/Diffuse".
							int iin = s.IndexOf("Bumped");
							if(iin == 0)
								s = s.Substring(7);
							else
								s = s.Substring(0, iin) + s.Substring(iin + 7);
							// If no shader has the shortened name, the material keeps its shader
							// and a warning is logged.
							Shader sh = Shader.Find(s);
							if(sh != null){
								//element will be assigned to material 
								renderers[rit].materials[mit].shader = sh;
								Debug.Log ("Changed material with normal named '"+renderers[rit].materials[mit].name+"' in GO '"+renderers[rit].gameObject.name+"'!");
							}
							else{
								Debug.LogWarning("Can't find shader named '"+s+"'!");
							}
						}
					}
				}
			}
			else{
				//hint
				Debug.LogWarning("Can't find object with normals named '"+objectsWithNormals[it]+"'!");
			}
		}
	}

	void HideOrShowGUI(){
		if(scrGUIB != null){
			scrGUIB.hideGUI = !scrGUIB.hideGUI;
		}
		else{
			//hint
			Debug.LogWarning("GUI object isn't assigned!");
		}
	}

	void HideOrShowSurroundings(){
		if(surroundings != null){
			if(surroundings.activeInHierarchy)
				surroundings.SetActive(false);
			else
				surroundings.SetActive(true);
		}
		else{
			//hint
			Debug.LogWarning("Surroundings object isn't assigned!");
		}
	}
	void HideOrShowFurnishings(){
		// The name is searched only while nothing is cached; once found, the object stays cached
		// while hidden, where Find could no longer see it.
		if (furnishings == null) {
				furnishings = GameObject.Find(furnishingsName);
		}

		if (furnishings != null) {
			if (furnishings.activeInHierarchy) {
				furnishings.SetActive(false);
			} 
			else {
				furnishings.SetActive(true);
			}
		}
		else{
			//hint
			Debug.LogWarning("Furnishings object isn't assigned!");
		}
	}
	void HideOrShowVegetation(){
		if (vegetation == null) {
			vegetation = GameObject.Find(vegetationName);
		}
		
		if (vegetation != null) {
			if (vegetation.activeInHierarchy) {
				vegetation.SetActive(false);
			} 
			else {
				vegetation.SetActive(true);
			}
		}
		else{
			//hint
			Debug.LogWarning("Vegetation object isn't assigned!");
		}
	}
	void HideOrShowMirrors(){
		// The search runs once; an empty result is cached too, so later presses only log the
		// warning.
		if(mirrors == null)
			mirrors = FindAll(mirrorsName);
		
		if(mirrors != null && mirrors.Length > 0){
			// The first mirror's state sets the direction for all of them, so mixed states end up
			// uniform.
			if(mirrors[0].activeInHierarchy){
				for(int it = 0; it < mirrors.Length; it ++){
					mirrors[it].SetActive(false);
				}
			}
			else{
				for(int it = 0; it < mirrors.Length; it ++){
					mirrors[it].SetActive(true);
				}
			}
		}
		else{
			//hint
			Debug.LogWarning("Mirrors objects aren't assigned!");
		}
	}
	/// <summary>
	/// Collects every active object with the given name. Find returns one match at a time, so each
	/// match is deactivated to let the next call return another. The loop stops when Find returns
	/// null, and all matches are then reactivated. For example, three active mirrors take four Find
	/// calls. Objects that were already inactive are not collected.
	/// </summary>
	GameObject[] FindAll(string name){
		System.Collections.ArrayList goal = new System.Collections.ArrayList();
		
		GameObject go = null;
		do{
			go = GameObject.Find(name);
			
			if(go != null){
				goal.Add(go);
				go.SetActive(false);
			}
		}
		while(go != null);
		Debug.Log("Found "+goal.Count+" objects named'"+name+"'!");
		
		GameObject[] found = new GameObject[goal.Count];
		for(int it = 0; it < goal.Count; it++){
			found[it] = (GameObject) goal[it];
			found[it].SetActive(true);
		}
		return found;
	}
}
