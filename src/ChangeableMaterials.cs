using UnityEngine;

public class ChangeableMaterials : MonoBehaviour
{
    /// <summary>
    /// Only holds indices in the Inspector; no behaviour is attached to it here.
    /// </summary>
    public int[] changeableMaterials;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
