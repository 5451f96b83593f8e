/*
 * Acts as a scene-wide single instance that holds every TextMesh under it, including inactive
 * ones, and mirrors them along X on request.
 */
using UnityEngine;

public class RoomsSizesController : MonoBehaviour
{

	private static RoomsSizesController instance = null;
	private TextMesh[] texts;
	private Vector3 vTemp = Vector3.zero;



	public static RoomsSizesController Get {
		get { return instance; }
	}

	void Awake() {
		instance = this;
	}

	// Use this for initialization
	void Start () {
		texts = transform.GetComponentsInChildren<TextMesh>(true);
	}

	void OnDestroy() {
		// Clears the static reference only when it still points here, so a newer instance stays
		// registered.
		if (instance == this) {
			instance = null;
		}
	}





	/// <summary>
	/// Needs Start to have run first. Negating the X scale mirrors the text, and a second call
	/// restores it.
	/// </summary>
	public void ReflectTexts() {
		foreach(TextMesh t in texts) {
			vTemp = t.transform.localScale;
			vTemp.x *= -1f;
			t.transform.localScale = vTemp;
		}
	}

}
