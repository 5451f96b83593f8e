/*
 * In the editor, while the object is selected, draws a translucent red flat box of width by height
 * at the object and a translucent blue box offset by minAreaLocalPosition with size minAreaSize.
 */
using UnityEngine;

public class AreaGizmoSetter : MonoBehaviour {
	public float width;
	public float height;
	public bool setMinAreaGizmo;

	public Vector3 minAreaLocalPosition = Vector3.zero;
	public Vector3 minAreaSize = Vector3.zero;

	void OnDrawGizmosSelected () {
		Color c = Color.red;
		c.a = 0.8f;
		Gizmos.color = c;
		Gizmos.DrawCube (this.transform.position, new Vector3(width, 0.4f, height));

		c = Color.blue;
		c.a = 0.8f;
		Gizmos.color = c;
		Gizmos.DrawCube (this.transform.position + minAreaLocalPosition, minAreaSize);
	}
}
