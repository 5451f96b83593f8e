/*
 * Registers this object as the scene's start-point holder in Start and uses its first child as the
 * main start point when none is assigned. Get returns null until Start has run.
 */
using UnityEngine;

public class StartPointsController : MonoBehaviour
{

	public GameObject mainStartPoint;

	private static StartPointsController instance = null;

	
	
	public static StartPointsController Get {
		get { return instance; }
	}
	
	void Start() {
		instance = this;
		if (mainStartPoint == null && transform.childCount > 0) {
			mainStartPoint = transform.GetChild(0).gameObject;
		}
	}
	
	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}

}
