/*
 * Fades the alpha of every child renderer's material along a sine wave scaled by maxAlphaValue.
 * The object deactivates itself on Start and restarts the fade from zero each time it is enabled.
 */
using UnityEngine;

public class BlinkingGizmoBehaviour : MonoBehaviour
{
	public bool useAbsoluteValue;

	private Material[] gizmoMaterials;
	private float counter;
	private float a;
	private Color color;

	public float maxAlphaValue = 1.0f;
	public float timeMultiplier = 1.0f;

	void Start ()
	{
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		gizmoMaterials = new Material[renderers.Length];

		for(int i=0; i<renderers.Length; i++)
		{
			gizmoMaterials[i] = renderers[i].material;
		}

		gameObject.SetActive (false);
	}
	
	void Update ()
	{
		a = Mathf.Sin(counter);

		if(useAbsoluteValue)
		{
			a = Mathf.Abs(a);
		}

		a = a * maxAlphaValue;

		for(int i=0; i<gizmoMaterials.Length; i++)
		{
			color = gizmoMaterials[i].color;
			color.a = a;
			gizmoMaterials[i].color = color;
		}

		counter += Time.deltaTime * timeMultiplier;
	}

	void OnEnable ()
	{
		counter = 0.0f;
		a = 0.0f;

		// OnEnable runs before Start on the first activation, when the materials are not yet
		// cached.
		if(gizmoMaterials != null)
		{
			for(int i=0; i<gizmoMaterials.Length; i++)
			{
				color = gizmoMaterials[i].color;
				color.a = a;
				gizmoMaterials[i].color = color;
			}
		}
	}
}
