using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Merges every mesh under this container at startup so the children draw as a few combined meshes
/// per material instead of many small draw calls.
/// </summary>
public class StaticObjectsContainerBehaviour : MonoBehaviour {

	/* ############################################################ GLOBAL NOTES 
	* This script is used to merge all the static objects in the scene in the way that build-in unity static objects combining <br/> 
	* does not work properly due to small drawcalls overhead (for now). <br/>
	* Every static object in the scene must be a child of a game object which has static object container script attached!
	*/

	#region VARIABLES
	public bool castShadow = true; 															// shows how to set it right
	public bool receiveShadow = true; 														// shows how to set it right
	#endregion

	void Awake(){
		int verticesCount = CountVertices (gameObject); 									// total number of vertices in container
		// 64000 leaves headroom under the 65535-vertex limit of a 16-bit indexed mesh, so one
		// combine is enough only below it.
		if (verticesCount < 64000) {														// mesh could cotain no more thatn 65535 vertices. unity 4x:(
			CombineMeshes (gameObject);														// combine just one time if possible
		} else {  
			// Example: 150000 vertices gives 150000 / 64000 = 2.34, rounded up to 3 parts. Parts
			// are split by child count, not vertices, so a part can still exceed the limit when
			// children differ a lot in size.
			int partsCount = Mathf.CeilToInt (verticesCount / 64000f);						// count algorithm
			GameObject[] parts = DivideObjectsIntoGroups (gameObject, partsCount);			// divide the whole container into several smaller parts
			for (int i = 0; i < parts.Length; i++) { CombineMeshes (parts[i]); } 			// combine every part
		} 
	} // end of Awake() function.

	void Update(){}

	/// <summary>
	/// Creates partsNumber empty "part_NN" children and moves the existing children into them in
	/// order, count per part, so each part can be combined on its own.
	/// </summary>
	private GameObject[] DivideObjectsIntoGroups(GameObject parent, int partsNumber){
		int n = 0; 																			// number of already used bodies
		int x = 0; 																			// index of "temp" game object in array
		GameObject[] temp = new GameObject[partsNumber]; 									// array of game objects
		// Example: 10 children in 3 parts gives ceil(3.33) = 4 per part, so the parts hold 4, 4
		// and 2.
		int count = Mathf.CeilToInt( parent.transform.childCount / (float)partsNumber );	// a nice old approximation
		// Children are copied into an array first because reparenting them while enumerating the
		// transform would change the collection being walked.
		Transform[] objects = new Transform[parent.transform.childCount]; 					// an aray with static objects that should be divided
		foreach (Transform item in parent.transform) { 										// iterate all the static objects
			objects[n] = item; n++; 														// put it into the list
		}
		for (int i = 0; i < temp.Length; i++) { 											// create the necessary "parents"
			// Pads single-digit numbers so names sort as part_01..part_09, part_10.
			if (i < 9) { temp[i] = new GameObject("part_0"+(i+1)); } 						// set the name of the parentgame object
			else { temp[i] = new GameObject("part_"+(i+1)); }
			temp[i].transform.parent = parent.transform; 									// set the parent for the game object
		} n = 0; 																			// start counting the bodies of the first part
		for (int i = 0; i < objects.Length; i++) { 											// divide the main parent and move it parts into the whole container
			objects[i].parent = temp[x].transform; n++; 									// divide the objects
			if (n == count) { n = 0; x++; }													// move on to the next part when this one is full
		} return temp; 																		// return the array with game objects which should be combined
	} // end of DivideObjectsIntoGroups() function

	private int CountVertices(GameObject parent){
		int count = 0; 																		// yey, start counting
		MeshFilter[] meshFilters = parent.GetComponentsInChildren<MeshFilter>(); 			// find all the mesh filters
		for (int i = 0; i < meshFilters.Length; i++) {										// count every mesh
			// Reading .mesh instead of .sharedMesh gives each filter its own mesh instance; the
			// count is the same either way.
			count += meshFilters[i].mesh.vertices.Length;									// its vertices number
		} return count;																		// return the total number
	} // end of CountVertices() function

	/// <summary>
	/// Groups enabled renderers' meshes by material, builds one combined mesh per material, then
	/// destroys every original child that is not named "combined_mesh".
	/// </summary>
	private void CombineMeshes(GameObject parent){	// this function combines all mesh children of the attached game object and its children Down The Hierarchy(TM) 
		Component[] filters = parent.GetComponentsInChildren(typeof(MeshFilter));			// search the hierarchy for filters
		// Child transforms are brought into the parent's local space so the combined mesh stays in
		// place under the parent.
		Matrix4x4 myTransform = parent.transform.worldToLocalMatrix;						// positions & stuff
		Hashtable materialToMesh = new Hashtable();											// more readable list with meshes, now in dictionary style
		for (int i = 0; i < filters.Length; i++) {											// iterate throuth all the found mesh filters
			MeshFilter filter = (MeshFilter)filters[i];										// the found mesh filter
			Renderer curRenderer = filters[i].GetComponent<Renderer>();						// this one has child the [renderer] component
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance();	
			instance.mesh = filter.sharedMesh;												// take the shared mesh of the original mesh filter
			// Disabled renderers and filters without a mesh are skipped, and their objects are
			// still destroyed at the end.
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null) {		// check the renderer and its mesh
				Material[] materials = curRenderer.sharedMaterials;							// materials are fun
				instance.transform = myTransform * filter.transform.localToWorldMatrix;		// combine the transforms positions (its all in the name)
				for (int m=0;m<materials.Length;m++){										// material is a part of mesh, and mesh has many materials so iterate them all
					// Clamps to the last submesh when a renderer lists more materials than the
					// mesh has submeshes.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount-1);	// no comments
					ArrayList objects = (ArrayList)materialToMesh[materials[m]];			// list of mesh instances using this material
					if (objects != null) { objects.Add(instance); } 						// in case of existed
					else { 																	// or if its the first one, make a new one
						objects = new ArrayList (); 										// make one
						objects.Add (instance); 											// add this mesh
						materialToMesh.Add (materials [m], objects);						// and put into the container array
					}
				} curRenderer.enabled = false;												// disabling the original renderer
			} // end of iterator statement
		}
		foreach (DictionaryEntry item in materialToMesh) { 									// iterare all combine meshes with different materials and combine them again (i agree it is the weirdest part)
			ArrayList objects = (ArrayList)item.Value;
			MeshCombineUtility.MeshInstance[] combines = (MeshCombineUtility.MeshInstance[])objects.ToArray (typeof(MeshCombineUtility.MeshInstance));
			// With a single material the result goes on the parent itself; otherwise each material
			// gets its own "combined_mesh" child.
			if (materialToMesh.Count == 1) { 												// if *all meshes have the same material then combine all the mesh instances to ONE mesh
				if (parent.GetComponent (typeof(MeshFilter)) == null) { 					// i love all this typecasting :) it resembles me a herd of walruses
					parent.AddComponent (typeof(MeshFilter)); 								// if theres no mesh filter - just add one
				} if (parent.GetComponent(typeof(MeshRenderer)) == null) { 					// if theres no renderer - just add one
					parent.AddComponent (typeof(MeshRenderer)); 							// carefull, renderer could be && probably would be hidden!
				}
				MeshFilter meshFilter = (MeshFilter)parent.GetComponent (typeof(MeshFilter)); 		// filter for shared mesh
				meshFilter.mesh = MeshCombineUtility.Combine (combines, true); 						// assigning total combined mesh into the mesh filter
				parent.GetComponent<Renderer>().material = (Material)item.Key; 						// assigning the material for the combined mesh
				parent.GetComponent<Renderer>().enabled = true; 									// enabling the renderer
				if (castShadow) parent.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
				else parent.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				parent.GetComponent<Renderer>().receiveShadows = receiveShadow; 									// voodoo algorythm for shadows
			} else { 																				// we've still got nomber of meshes which should be super-combined with the same material
				// The name must stay "combined_mesh", because the cleanup loop below keeps
				// children only by this name.
				GameObject go = new GameObject ("combined_mesh");									// we need a container for a combine mesh, because otherwise its filter and renderer would be hidden
				go.transform.parent = parent.transform; 											// its a part of the parent object
				go.transform.localScale = Vector3.one;												// local transform
				go.transform.localRotation = Quaternion.identity;									// local transform
				go.transform.localPosition = Vector3.zero;											// local transform
				MeshFilter meshFilter = (MeshFilter)go.AddComponent (typeof(MeshFilter)); 			// add the mesh filter with the combine mesh
				meshFilter.mesh = MeshCombineUtility.Combine (combines, true);						// assigning total combined mesh into the mesh filter
				MeshRenderer renderer = go.AddComponent<MeshRenderer>(); 							// add the mesh renderer
				go.GetComponent<Renderer>().material = (Material)item.Key; 							// assigning the material for the renderer of the combined mesh
				go.GetComponent<Renderer>().enabled = true; 											// enabling the renderer
				if (castShadow) go.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
				else go.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				go.GetComponent<Renderer>().receiveShadows = receiveShadow; 													// algorythm for shadows
			}
		}
		// In the single-material case nothing is named "combined_mesh", so every child is
		// destroyed and only the parent's own mesh remains.
		foreach (Transform item in parent.transform) { 											// destroy the original meshes
			if(item.name != "combined_mesh"){ Destroy(item.gameObject); } 						// remove all the children except the combined meshes
		}
	} // end of CombineMeshes() function

} // end of file
