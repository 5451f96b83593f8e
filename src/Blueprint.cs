/*
 * Shows an uploaded image as a blueprint overlay on this object's renderer and lets callers move,
 * rotate and scale it. An upload either asks the web page for an image or, in the editor, loads
 * blueprintURL. OnImageUploaded downloads the texture, and ApplyBlueprint sizes the transform to
 * the image's aspect and shows it. ResetBlueprint destroys the texture and restores the default
 * transform, and a static instance exposes the most recently woken object.
 */
using UnityEngine;
using System.Collections;

public class Blueprint : MonoBehaviour
{
	public Texture2D rotateRight;
	public Texture2D rotateLeft;
	public Texture2D moveUp;
	public Texture2D moveDown;
	public Texture2D moveRight;
	public Texture2D moveLeft;
	public Texture2D scaleUp;
	public Texture2D scaleDown;

	private static Blueprint instance = null;
	public static Blueprint Get
	{
		get{ return instance; }
	}

	Texture2D blueprintTex;
	Material blueprintMat;
	bool showBlueprint;
	Renderer blueprintRend;

	[Tooltip("Editor Only!")]public string blueprintURL = string.Empty;
	public bool transparentBlueprint = true;

	Vector3 blueprintAspect = Vector3.one;

	public float Scaling
	{
		get { return blueprintScaling; }
		set { blueprintScaling = value; }
	}

	float blueprintScaling = 1.0f;

	//---
	
	void Awake()
	{
		instance = this;
	}
	
	void OnDestroy()
	{
		// Clears the static reference only if no other Blueprint has replaced it.
		if (instance == this)
		{
			instance = null;
		}
		ResetBlueprint();
	}
	
	void Start () 
	{
		blueprintRend = GetComponent<Renderer>();
		blueprintMat = blueprintRend.sharedMaterial;

		ResetBlueprint();
	}

	public void UploadBlueprint()
	{
		if(!Application.isEditor)
		{
			// Outside the editor, the page function UploadImage is called with this object's name
			// and full screen is left.
			Application.ExternalCall("UploadImage", gameObject.name);
			if(Screen.fullScreen)
			{
				MainControllerBehaviour.Get.ApplyFullScreen(false);
			}
		}
		else
		{
			StartCoroutine(OnImageUploaded(blueprintURL));
		}
	}

	public IEnumerator OnImageUploaded(string name)
	{
		WWW stream = null;
		if(!Application.isEditor)
		{
			stream = new WWW (Application.dataPath+"/"+name);
		}
		else
		{
			// In the editor the name is read as a local file URL under Application.dataPath.
			stream = new WWW ("file://"+Application.dataPath+"/"+name);
		}

		yield return stream;

		if(blueprintTex != null)
		{
			ResetBlueprint();
		}

		blueprintTex = stream.texture;

		ApplyBlueprint();

		Debug.Log("Blueprint texture downloaded!");
	}

	void ApplyBlueprint()
	{
		// The longer side gets the aspect ratio and the shorter side 1: 1024x512 gives (2,1,1),
		// which times 15 is a scale of (30,15,15), while 512x1024 gives (15,30,15).
		float aspect = (float)blueprintTex.width/(float)blueprintTex.height;

		if(aspect >= 1)
		{
			blueprintAspect = new Vector3(aspect, 1, 1);
		}
		else
		{
			blueprintAspect = new Vector3(1, 1/aspect, 1);
		}

		blueprintScaling = 15;

		transform.localScale = blueprintAspect*blueprintScaling;
		
		// blueprintMat is the shared material, so these changes reach every renderer that uses it.
		blueprintMat.SetTexture("_MainTex", blueprintTex);

		float alpha = transparentBlueprint ? 0.5f : 1.0f;
		blueprintMat.color = new Color(1,1,1,alpha);

		ShowBlueprint(true);
	}

	public void ShowBlueprint(bool show)
	{
		// A request to show without a texture turns into hiding.
		if(show && blueprintTex == null)
		{
			ShowBlueprint(false);
			return;
		}

		showBlueprint = show;

		blueprintRend.enabled = show;
	}

	public void ResetBlueprint()
	{
		ShowBlueprint(false);

		DestroyImmediate(blueprintTex);
		blueprintTex = null;

		transform.localPosition = Vector3.zero;
		transform.localEulerAngles = 270*Vector3.right;
		transform.localScale = Vector3.one;
		blueprintScaling = 1.0f;

		blueprintMat.SetTexture("_MainTex", null);
	}

	public bool IsBlueprintReady()
	{
		return blueprintTex != null;
	}

	public bool IsBlueprontVisible()
	{
		return showBlueprint;
	}

	public Vector2 GetBlueprintScale()
	{
		return new Vector2(transform.localScale.x,transform.localScale.y);
	}

	public void SetBlueprintScaleX(float x)
	{
		// Keeps the aspect: with blueprintAspect (2,1,1), x = 20 gives scaling 10 and scale
		// (20,10,10).
		blueprintScaling = x/blueprintAspect.x;
		transform.localScale = blueprintAspect*blueprintScaling;
	}

	public void SetBlueprintScaleY(float y)
	{
		blueprintScaling = y/blueprintAspect.y;
		transform.localScale = blueprintAspect*blueprintScaling;
	}

	public void ChangeBlueprintScale(int direction)
	{
		//scale
		if(direction > 0)
		{
			//scale up
			if(transform.localScale.magnitude < 110 * Vector3.one.magnitude)
			{
				transform.localScale += Vector3.one*0.2f;
			}
		}
		else if (direction < 0)
		{
			//scale down
			if(transform.localScale.magnitude > 1 * Vector3.one.magnitude)
			{
				transform.localScale -= Vector3.one*0.2f;
			}
		}
	}

	public void ChangeBluprintPosition(Vector2 direction)
	{
		if(direction.x != 0)
		{
			//position

			if(direction.x > 0)
			{
				//move up
				if(transform.localPosition.x < 100)
				{
					transform.localPosition += Vector3.right*0.2f;
				}
			}
			else if(direction.x < 0)
			{
				//move down
				if(transform.localPosition.x > -100)
				{
					transform.localPosition -= Vector3.right*0.2f;
				}
			}
		}

		// The y input drives the local z axis, with positive y lowering z.
		if(direction.y != 0)
		{
			if(direction.y > 0)
			{
				//move right
				if(transform.localPosition.z > -100)
				{
					transform.localPosition -= Vector3.forward*0.2f;
				}
			}
			else if(direction.y < 0)
			{
				//move left
				if(transform.localPosition.z < 100)
				{
					transform.localPosition += Vector3.forward*0.2f;
				}
			}
		}
	}

	public void ChangeBluprintRotation(int direction)
	{
		if(direction > 0)
		{
			//rotate left
			transform.localEulerAngles += Vector3.forward*0.5f;
		}
		else if(direction < 0)
		{
			//rotate right
			transform.localEulerAngles -= Vector3.forward*0.5f;
		}
	}
}
