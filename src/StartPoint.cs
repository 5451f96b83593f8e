/*
 * At start, drops the object onto the first collider below it and leaves it distanceFromGround
 * above the hit point. If no collider is found it logs an error. It can also draw itself as a
 * sphere gizmo in the editor.
 */
using UnityEngine;

public class StartPoint : MonoBehaviour 
{
	public bool		drawGizmo;

	private RaycastHit hit;
	
	public int mapID = -1;
	public float distanceFromGround = 1.0f;

	// Use this for initialization
	void Start () 
	{
		if( Physics.Raycast( transform.position, -Vector3.up, out hit ) )
		{	
			transform.position = hit.point + Vector3.up * distanceFromGround;
		}
		else if( Physics.Raycast( transform.position + Vector3.up * 2.0f, -Vector3.up, out hit ) )
		{
			transform.position = hit.point + Vector3.up * distanceFromGround;
		}
		else
		{
			Debug.LogError( "No collider under safe point '" + gameObject.name + "'!" );
		}
	}
	
	void OnDrawGizmos()
	{
		if( drawGizmo )
		{
			Gizmos.color = new Color( 130.0f / 255.0f, 160.0f / 255.0f, 200.0f / 255.0f, 1.0f );
			Gizmos.DrawSphere( transform.position, 0.1f );
			Gizmos.DrawWireSphere( transform.position, 0.25f );
		}
	}
}
