/*
 * Turns an avatar's head toward a nearby camera and steps through audio clips each time the avatar
 * is clicked. Update smooths the head's look target, raycasts on mouse clicks, and runs a small
 * sequence. After the second or fourth clip ends, particles play with the body hidden, and the
 * avatar then reappears at positionInFlat or destroys itself.
 */
using UnityEngine;

public class AvatarAudio : MonoBehaviour
{
	public Camera m_Camera;
	public GameObject m_Head;
	public AudioClip[] m_AudioClips;

	public GameObject rendererObject;
	public GameObject particleObject;

	public Vector3 positionInFlat;
	public Vector3 rotationInFlat;
	 
	private AudioSource m_AS;
	private float m_fRangeToCamera;
	private float m_fDotToCamera;
	private Vector3 m_vTemp = Vector3.zero;
	private Vector3 m_vLookAtPoint = Vector3.zero;
	private Vector3 m_vLookAtPointActual = Vector3.zero;
	private Vector3 m_vInitLookAtPoint = Vector3.zero;
	/// <summary>
	/// Starts at -1 so the first click plays clip 0.
	/// </summary>
	private int m_iCurrentClipID = -1;
	private int avatarLayer;
	private Renderer rend;
	private ParticleSystem partSystem;

	private bool waitForEnd;
	private bool emit;

	private Ray ray; 
	private RaycastHit hit;

	void Start ()
	{   
		m_vLookAtPointActual = m_vLookAtPoint = m_vInitLookAtPoint = this.transform.position + this.transform.forward * 4.0f + Vector3.up * 1.6f;
		m_AS = this.GetComponent<AudioSource>();

		avatarLayer = LayerMask.NameToLayer ("Extra Content");

		partSystem = particleObject.GetComponent<ParticleSystem> ();
		rend = rendererObject.GetComponent<Renderer> ();
	}

	void Update ()
	{   
		FaceCamera();
		CheckAvatarHit ();

		// waitForEnd is set only for clips 1 and 3; once that clip stops, particles start and the
		// body is hidden.
		if(waitForEnd && !m_AS.isPlaying)
		{
			waitForEnd = false;
			emit = true;
			partSystem.Play();
			rend.enabled = false;
		}

		if(emit && !partSystem.isPlaying)
		{
			if(m_iCurrentClipID == 1)
			{
				//moving in editor
				this.transform.position = positionInFlat;
				this.transform.eulerAngles = rotationInFlat;

				emit = false;
				partSystem.Play();
				rend.enabled = true;
			}
			else if(m_iCurrentClipID == 3)
			{
				//final disappear
				Destroy(this.gameObject);
			}
		}
	}
	
	void FaceCamera()
	{
		m_vTemp = m_Camera.transform.position - m_Head.transform.position;
		m_fRangeToCamera = m_vTemp.magnitude;
		m_vLookAtPoint = m_vInitLookAtPoint;
		// The head looks at the camera only when the camera is within 7 units of it and the dot
		// product with the body's forward axis is at least 0.3, which is at most about 72 degrees
		// off forward.
		if(m_fRangeToCamera <= 7.0f)
		{
			m_fDotToCamera = Vector3.Dot(m_vTemp.normalized, this.transform.forward);
			if(m_fDotToCamera >= 0.3f)
			{
				m_vLookAtPoint = m_Camera.transform.position;
			}
		}
		// Moves the actual point toward the target by 5.5 times deltaTime of the gap each frame;
		// at 60 fps that is about 9 percent per frame.
		m_vLookAtPointActual += (m_vLookAtPoint - m_vLookAtPointActual) * Time.deltaTime * 5.5f;
		m_Head.transform.LookAt(m_vLookAtPointActual);
		// LookAt resets the head's rotation every frame, so these turns are added on top of the
		// facing direction.
		m_Head.transform.Rotate(Vector3.forward, -90,Space.Self);
		m_Head.transform.Rotate(Vector3.right, 90,Space.Self);
	}
	
	void OnClicked()
	{
		// Clicks are ignored while waiting for clip 1 or 3 to end; a click during any other clip
		// moves on to the next one.
		if(!waitForEnd)
		{
			m_iCurrentClipID++;
			if(m_iCurrentClipID < m_AudioClips.Length)
			{
				m_AS.clip = m_AudioClips[m_iCurrentClipID];
				m_AS.Play();
			}

			if(m_iCurrentClipID == 1 || m_iCurrentClipID == 3)
			{
				waitForEnd = true;
			}
		}
	}

	void CheckAvatarHit()
	{
		if (Input.GetButtonDown ("Fire1")) 
		{
			if(m_Camera != null)
			{
				ray = m_Camera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				
				if (Physics.Raycast (ray, out hit, Mathf.Infinity)) 
				{
					if(hit.transform.gameObject.layer == avatarLayer)
					{
						OnClicked();
					}
				}
			}
		}
	}
}
