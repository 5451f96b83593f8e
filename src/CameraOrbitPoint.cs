/*
 * Draws editor gizmos for a camera orbit around this point from its public radius, height and
 * angle fields. Standard points draw spheres at the orbit height, plus lines for the angle limits
 * turned about world up. TopView points measure heights along z and turn angles about world
 * forward starting from -transform.up, and they overwrite some fields while selected.
 */
using UnityEngine;

public class CameraOrbitPoint : MonoBehaviour
{
	public enum OrbitPointType
	{
		Standard,
		TopView
	}

	public OrbitPointType type;
	public bool useAngleLimit;

	public float radius = 20;
	public float radiusMin = 15;
	public float radiusMax = 25;
	public float height = 2;
	public float heightMin = -10;
	public float heightMax = 10;
	public float angleLimit1;
	public float angleLimit2 = 360;
	public float enterAngle;
	public float initialFOV = 60;
	
	Vector3 vTemp = Vector3.zero;
	Quaternion qTemp = Quaternion.identity;
	Vector3 enterPoint = Vector3.zero;

	void Start ()
	{
	
	}

	void OnDrawGizmosSelected()
	{
		if(type == OrbitPointType.Standard)
		{
			vTemp = transform.position;
			vTemp.y += height;
			Gizmos.color = Color.green;

			//orbit sphere
			Gizmos.DrawWireSphere(vTemp, radius);

			//max & min sphere
			Gizmos.color = Color.white;
			Gizmos.DrawWireSphere(vTemp, radiusMin);
			Gizmos.DrawWireSphere(vTemp, radiusMax);
			Gizmos.DrawWireSphere(vTemp, 0.5f);

			//max & min orbit sphere
			vTemp = transform.position;
			vTemp.y += heightMax;
			Gizmos.DrawWireSphere(vTemp, 0.5f);
			vTemp = transform.position;
			vTemp.y += heightMin;
			Gizmos.DrawWireSphere(vTemp, 0.5f);
			
			//min & max angle limits
			if(useAngleLimit)
			{
				//min angle limit
				vTemp = transform.forward;
				qTemp = Quaternion.AngleAxis(angleLimit1, Vector3.up);
				Gizmos.color = Color.red;
				// The limit lines start at the pivot, not at the orbit height, and reach 1.2 times
				// the radius.
				Gizmos.DrawLine(transform.position, transform.position + qTemp*vTemp*1.2f*radius);
				
				//max angle limit
				vTemp = transform.forward;
				qTemp = Quaternion.AngleAxis(angleLimit2, Vector3.up);
				Gizmos.color = Color.yellow;
				Gizmos.DrawLine(transform.position, transform.position + qTemp*vTemp*1.2f*radius);
			}

			//enter angle
			vTemp = transform.forward;
			qTemp = Quaternion.AngleAxis(enterAngle, Vector3.up);
			// For example, enterAngle 90 places the marker a radius away at 90 degrees about world
			// up from forward, raised by height.
			enterPoint = transform.position + qTemp*vTemp*radius;
			enterPoint.y += height;
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(enterPoint, 0.5f);
		}
		else if(type == OrbitPointType.TopView)
		{
			// Selecting a TopView point in the editor overwrites these serialized fields: enter
			// angle 180, zero height and angle limits on.
			enterAngle = 180;
			height = 0;

			useAngleLimit = true;

			Gizmos.color = Color.white;
			Gizmos.DrawWireSphere(vTemp, 0.5f);
			
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(transform.position, radius);
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere(transform.position, radiusMin);
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(transform.position, radiusMax);
			
			vTemp = transform.position;
			vTemp.z += heightMax;
			Gizmos.color = Color.white;
			Gizmos.DrawWireSphere(vTemp, 0.5f);
			vTemp = transform.position;
			vTemp.z += heightMin;
			Gizmos.DrawWireSphere(vTemp, 0.5f);
			
			// For an unrotated point, an angle of 180 turns -up into up, so the default enter
			// marker sits radius units straight above the pivot.
			vTemp = -transform.up;
			qTemp = Quaternion.AngleAxis(angleLimit1, Vector3.forward);
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere(transform.position + qTemp*vTemp*radius, 0.5f);
			
			vTemp = -transform.up;
			qTemp = Quaternion.AngleAxis(angleLimit2, Vector3.forward);
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(transform.position + qTemp*vTemp*radius, 0.5f);

			vTemp = -transform.up;
			qTemp = Quaternion.AngleAxis(enterAngle, Vector3.forward);
			enterPoint = transform.position + qTemp*vTemp*radius;
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(enterPoint, 0.5f);
		}

		
	}
}
