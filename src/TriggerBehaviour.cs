/*
 * Trigger volume that reacts to a collider leaving it. It compares the horizontal direction from
 * the trigger to the exit point with the trigger's forward axis to find which side was exited. A
 * FovChanger sets the camera's indoor or outdoor field of view, and a RoomChanger sets the map ID
 * of the room on that side. ReflectIndoorDirection flips this mapping.
 */
using UnityEngine;
using System;

public class TriggerBehaviour : MonoBehaviour
{
	
	public enum IndoorDirection
	{
		PlusZ,
		MinusZ
	};
	
	public enum TriggerType
	{
		FovChanger,
		RoomChanger
	};
	
	public TriggerType triggerType = TriggerType.FovChanger;

	public IndoorDirection indoorDirection = IndoorDirection.PlusZ;
	
	private IndoorDirection defaultIndoorDirection = IndoorDirection.PlusZ;
	private Vector3 exitPosition = Vector3.zero;
	
	public int pZroomID; // + Z
	public int mZroomID; // - Z
	
	private GuiBehaviour scrGUIB;
	
	void Start()
	{
		
		// Each type sets up only what it uses: the GUI controller for RoomChanger and the default
		// direction for FovChanger.
		if (triggerType == TriggerType.RoomChanger) 
		{
			GameObject objEditorController = GameObject.Find("GUI");
			scrGUIB = objEditorController.GetComponent<GuiBehaviour>();
			
			
		}else if(triggerType == TriggerType.FovChanger)
		{
			defaultIndoorDirection = indoorDirection;
		}
	}
	
	void OnTriggerEnter(Collider c)
	{
	}
	
	void OnTriggerExit(Collider c)
	{
		
		exitPosition = c.transform.position;
		
		// Example: trigger at the origin facing +Z, exit at (1,5,3); the height is dropped, the
		// normalized vector is (0.32,0,0.95) and dot ≈ 0.95, so the forward (+Z) side was exited.
		Vector3 objectedDirection = new Vector3(exitPosition.x - transform.position.x, 0,
			exitPosition.z - transform.position.z);
		
		Vector3 triggerDirection = transform.forward;
		
		objectedDirection.Normalize();
		
		triggerDirection.y = 0;
		triggerDirection.Normalize();

		float dot = Vector3.Dot(objectedDirection, triggerDirection);
		
		if(triggerType == TriggerType.FovChanger)
		{
		
			MainCameraBehaviour cameraScript = c.GetComponentInChildren<MainCameraBehaviour>();
			
			// The field of view is changed only in camera view mode 1; PlusZ means the forward
			// side counts as indoor.
			if(cameraScript != null && cameraScript.GetViewModeNr()==1)
			{
				if(dot > 0 && indoorDirection == IndoorDirection.PlusZ)
				{
					cameraScript.ChangeFovToIndoorValue();
					
				}else if(dot > 0 && indoorDirection == IndoorDirection.MinusZ)
				{
					cameraScript.ChangeFovToOutdoorValue();
				}
				else if (dot < 0 && indoorDirection == IndoorDirection.PlusZ)
				{
					cameraScript.ChangeFovToOutdoorValue();
				}
				else if (dot < 0 && indoorDirection == IndoorDirection.MinusZ)
				{
					cameraScript.ChangeFovToIndoorValue();
				}
			}
			
		}else if(triggerType == TriggerType.RoomChanger)
		{
			// A dot of exactly zero, as for an exit straight above the trigger centre, changes
			// nothing.
			if(dot > 0)
			{
					scrGUIB.SetMapID(pZroomID);
			}else if(dot < 0)
			{
					scrGUIB.SetMapID(mZroomID);
			}
		}
	}
	
	
	/// <summary>
	/// Correction when the teleportation object is passed by camera thorugh Vr goggles.
	/// 
	/// Used it when the user in Vr mode gets teleported. This is needed to reflect indooeDirection ot this FOV changer.
	/// 
	/// </summary>
	/// <param name="reflect">If set to <c>true</c> reflect.</param>
	public void ReflectIndoorDirection( bool reflect )
	{
		if(triggerType == TriggerType.FovChanger)
		{
			if(reflect )
			{
				if(indoorDirection == IndoorDirection.MinusZ)
				{
					indoorDirection = IndoorDirection.PlusZ;
				}else{
					indoorDirection = IndoorDirection.MinusZ;
				}
			}else
			{
				indoorDirection = defaultIndoorDirection;
			}
		}else if(triggerType == TriggerType.RoomChanger)
		{
			// The swap happens on every call whatever reflect is, so two calls bring back the
			// original IDs.
			int tempZroom = pZroomID;
			pZroomID = mZroomID;
			mZroomID = tempZroom;
		}		
	}
	
}
