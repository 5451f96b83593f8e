using UnityEngine;

public class MyFPS : MonoBehaviour {

	public GUIStyle textStyle;
	public float updateInterval = 0.5f;
 
	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private string text = string.Empty;
	private bool active = false;

	void Start() {
		timeleft = updateInterval;
	}
 
 	void Update() {
		if (active) {
			timeleft -= Time.deltaTime;
			// Adds the instantaneous rate per frame; the shown value is the mean of these samples
			// over the interval.
			accum += Time.timeScale/Time.deltaTime;
			++frames;
			
			// Interval ended - update GUI text and start new interval
			if( timeleft <= 0.0 )
			{
				// display two fractional digits (f2 format)
				text = "FPS - " + (accum/frames).ToString("f2");
				// Counters reset only when the interval ends, so the text stays unchanged between
				// updates.
				timeleft = updateInterval;
				accum = 0f;
				frames = 0;
			}
		}
		// Right Shift plus Right Alt plus F toggles the readout; while hidden no samples are
		// collected.
		if(Input.GetKey(KeyCode.RightShift) && Input.GetKey(KeyCode.RightAlt) && Input.GetKeyDown(KeyCode.F) )
			active = !active;
	}
 
	void OnGUI() {
		if (active)
			GUI.Label(new Rect(0, 0, 1, 1 ), text, textStyle);
	}
}
