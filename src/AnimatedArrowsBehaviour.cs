/*
 * Scrolls the main texture of each listed material by animationSpeed units per second, using
 * running offsets that start from each material's own offset at Start.
 */
using UnityEngine;

public class AnimatedArrowsBehaviour : MonoBehaviour {

	public Material[] arrowsMaterials;
	private Vector2[] arrowsOffsets;

	public Vector2 animationSpeed = Vector2.zero;

	// Use this for initialization
	void Start () {
		arrowsOffsets = new Vector2[arrowsMaterials.Length];

	    for (int i = 0; i < arrowsMaterials.Length; i++){
	    	arrowsOffsets[i] = arrowsMaterials[i].GetTextureOffset("_MainTex");
	    }
	}
	
	// Update is called once per frame
	void Update () {
	    for (int i = 0; i < arrowsMaterials.Length; i++){
            // The offset is never wrapped, so it keeps growing.
            arrowsOffsets[i] += Time.deltaTime * animationSpeed;
            arrowsMaterials[i].SetTextureOffset("_MainTex", arrowsOffsets[i]);
        }
	}
}
