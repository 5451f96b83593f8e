/*
 * Pairs enter and exit calls from other code. An exit while an enter is pending sets the
 * collider's camera to its indoor field of view, and an enter while an exit is pending sets it to
 * outdoor. Otherwise the call only records its half of the pair.
 */
using UnityEngine;

public class TriggerControllerBehaviour : MonoBehaviour
{
	public bool changeCameraFov = false;
	public bool triggerEnter = false;
	public bool triggerExit = false;
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
	
	public void TriggerEnter(Collider c)
	{
		if(triggerExit)
		{
			triggerExit = false;
			
			if(changeCameraFov)
			{
				// With changeCameraFov set, the collider or one of its children must carry a
				// MainCameraBehaviour.
				MainCameraBehaviour cameraScript = c.GetComponentInChildren<MainCameraBehaviour>();
				cameraScript.ChangeFovToOutdoorValue();
			}
		}else
		{
			triggerEnter = true;
		}
	}
	
	public void TriggerExit(Collider c)
	{
		if(triggerEnter)
		{
			triggerEnter = false;
			
			if(changeCameraFov)
			{
				MainCameraBehaviour cameraScript = c.GetComponentInChildren<MainCameraBehaviour>();
				cameraScript.ChangeFovToIndoorValue();
			}
		}else
		{
			triggerExit = true;
		}
	}
	
	public void ObjectPassedThroughTrigger(float direction)
	{
		// This only logs, and a direction of zero logs nothing.
		if(direction<0)
		{
			UnityEngine.Debug.Log("INDOOR");
			
		}else if(direction>0)
		{
			UnityEngine.Debug.Log("OUTDOOR");
		}
	}
	
}
