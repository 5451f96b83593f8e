/*
 * Sets up reflection-probe use once for every renderer under this object and then removes the
 * component. It picks the indoor or outdoor probes by tag. If support checking is on and the
 * current renderer has no Standard material with metallic or glossiness above zero, probes are
 * turned off for it. Otherwise it blends probes only when none are tagged, or blends probes with
 * the skybox anchored to the nearest tagged probe.
 */
using UnityEngine;

public class ReflectionController : MonoBehaviour {

	public ReflectionType type;
	private Renderer[] rends;
	private Renderer rend;
	private GameObject[] refProbes;

	public bool checkSupport = true;



	// Use this for initialization
	void Start () {

		rends = GetComponentsInChildren<Renderer> ();
		if (rends != null && rends.Length > 0) {
			
			if (type == ReflectionType.Indoor) {
				refProbes = GameObject.FindGameObjectsWithTag ("Reflection Indoor");
			} else {
				refProbes = GameObject.FindGameObjectsWithTag ("Reflection Outdoor");
			}
			
			for (int i = 0; i < rends.Length; i++) {
				
				// CheckSupport reads this shared field, so it has to be set before that call.
				rend = rends [i];
				
				if (checkSupport && !CheckSupport ()) {
					rend.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
					Destroy (this);
					continue;
				}
				
				if (refProbes == null || refProbes.Length == 0) {
					rend.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.BlendProbes;
				} else {
					rend.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.BlendProbesAndSkybox;
					// Distance is measured from this object's position and not from each renderer,
					// so all renderers get the same anchor.
					rend.probeAnchor = FindNearestReflectionProbe ();
				}
				
			}

		}

		Destroy (this);
	}



	private Transform FindNearestReflectionProbe() {

		if (refProbes == null) {
			return null;
		} else {
			if (refProbes.Length == 1) {
				return refProbes[0].transform;
			} else {
				
				int index = 0;
				
				float closestDistance = Vector3.Distance (transform.position, refProbes [0].transform.position);
				float distance;
				
				for (int i = 1; i < refProbes.Length; i++) {
					
					distance = Vector3.Distance (transform.position, refProbes [i].transform.position);
					// The strict comparison keeps the earlier probe on a tie.
					if (distance < closestDistance) {
						index = i;
						closestDistance = distance;
					}
					
				}
				
				return refProbes[index].transform;
			}
		}

	}

	private bool CheckSupport() {

		if (rends != null && rends.Length > 0) {
			
			Shader shStandard = Shader.Find ("Standard");
			
			// Looks only at the renderer currently held in rend. Any single qualifying material is
			// enough to return true.
			for (int i = 0; i < rend.materials.Length; i++) {

				if (rend.materials [i].shader == shStandard) {
					if (rend.materials [i].GetFloat ("_Metallic") > 0 || rend.materials [i].GetFloat ("_Glossiness") > 0) {
						return true;
					}
				}

			}

		}

		return false;

	}

	public enum ReflectionType {
		Indoor, Outdoor
	}

}
