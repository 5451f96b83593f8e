using UnityEngine;

/// <summary>
/// Empty behaviour, kept as a component on room objects.
/// </summary>
public class RoomBehaviour : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	

	
	}
	
	// Update is called once per frame
	void Update ()
	{
	

	
	}
}
