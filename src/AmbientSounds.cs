/*
 * Plays a ground and a sky ambient loop and sets each loop's volume from the main camera's height,
 * rounded to one decimal. Start takes the camera transform from MainCameraBehaviour or
 * MainCameraLite, then calls Stop, so nothing is heard until Play. While playing, Update
 * recomputes loop volumes; Play and Stop set AudioListener.volume at once or through a fade that
 * Update steps over crossFadeDuration seconds.
 */
using System;
using UnityEngine;

public class AmbientSounds : MonoBehaviour
{
	/*******************/
	[Serializable]
	public class AmbientSound
	{
		public AudioSource ambient;
		/// <summary>
		/// Height of full volume: ground is full at or below it, sky at or above it.
		/// </summary>
		public float centrum;
		/// <summary>
		/// Height distance from centrum over which the volume falls linearly to zero.
		/// </summary>
		public float range;

		public AmbientSound() {
			ambient = null;
			centrum = 0;
			range = 10;
		}
	}

	public AmbientSound ground;
	public AmbientSound sky;

	public float crossFadeDuration = 2.0f;

	bool playSounds;
	Transform mainCamera;

	float lastCameraHeight;
	float fTemp;

	bool doCrossFade;
	float startVolume, endVolume;
	float timeCounter;
	
	static AmbientSounds instance = null;

	public bool IsPlaying { get { return playSounds; } }

	/* The active instance, if any. */
	public static AmbientSounds Get {
		get { return instance; }
	}
	/*******************/
	/* Awake is called when the script instance is being loaded.
	 *    \- Keep a single instance with at least one audio source. */
	void Awake()
	{
		// A duplicate, or one with neither source set, removes itself, so the first valid instance
		// stays the one returned by Get.
		if((ground.ambient == null && sky.ambient == null) || instance != null) {
			Destroy (this);
		} else {
			instance = this;
		}
	}

	void OnDestroy()
	{
		// Only the registered instance clears it, so a rejected duplicate leaves Get intact.
		if(instance == this) {
			instance = null;
		}
	}

	/* Start is called just before any of the Update methods is called the first time.. */
	void Start() {
		if (MainCameraBehaviour.Get != null) {
			mainCamera = MainCameraBehaviour.Get.transform;
		} else if (MainCameraLite.Get != null) {
			mainCamera = MainCameraLite.Get.transform;
		}

		// For example 1.234 becomes 12.34, rounds to 12, giving 1.2.
		lastCameraHeight = Mathf.Round(mainCamera.position.y * 10) / 10; // Round one digit
		SetVolumeBasedOnCameraPosition();

		Stop();
	}

	/* Update is called every frame, if the MonoBehaviour is enabled.
	 *    \- Countinuous camera detection. */
	void Update() {
		if(playSounds) {
			SetVolumeBasedOnCameraPosition();
		}

		if(doCrossFade) {
			// With a duration of 2, one second into a fade up gives volume 0.5.
			if(timeCounter < crossFadeDuration) {
				AudioListener.volume = Mathf.Lerp(startVolume, endVolume, timeCounter / crossFadeDuration);

				timeCounter += Time.smoothDeltaTime;
			} else {
				AudioListener.volume = endVolume;

				doCrossFade = false;
			}
		}
	}

	void SetVolumeBasedOnCameraPosition()
	{
		fTemp = Mathf.Round(mainCamera.position.y * 10) / 10;
		
		// Volumes change only when the rounded height leaves its 0.1 band.
		if(fTemp != lastCameraHeight) {
			lastCameraHeight = fTemp;
			
			if(ground.ambient != null) {
				if(lastCameraHeight <= ground.centrum) {
					ground.ambient.volume = 1;
				} else {
					fTemp = Mathf.Abs(lastCameraHeight - ground.centrum); // Find the diff

					if(fTemp < ground.range) {
						// With centrum 0 and range 10, height 2.5 gives 1 - 0.25 = 0.75.
						ground.ambient.volume = 1 - fTemp / (ground.range);
					} else {
						ground.ambient.volume = 0.0f;
					}
				}
			}

			if(sky.ambient != null) {
				if(lastCameraHeight >= sky.centrum) {
					sky.ambient.volume = 1;
				} else {
					fTemp = Mathf.Abs(lastCameraHeight - sky.centrum); // Find the diff

					if(fTemp < sky.range) {
						sky.ambient.volume = 1 - fTemp / (sky.range);
					} else {
						sky.ambient.volume = 0.0f;
					}
				}
			}
		}
	}
	/*******************/
	public void Play(bool doTurnUp = false)
	{
		playSounds = true;

		if(ground.ambient != null) ground.ambient.Play();
		if(sky.ambient != null) sky.ambient.Play();

		if(!doTurnUp) {
			doCrossFade = false;
			AudioListener.volume = 1.0f;
		} else {
			startVolume = 0.0f;
			endVolume = 1.0f;
			timeCounter = 0.0f;
			doCrossFade = true;
		}
	}

	public void Stop(bool doTurnDown = false)
	{
		playSounds = false;

		if(ground.ambient != null) ground.ambient.Stop();
		if(sky.ambient != null) sky.ambient.Stop();

		if(!doTurnDown) {
			doCrossFade = false;
			AudioListener.volume = 0.0f;
		} else {
			startVolume = 1.0f;
			endVolume = 0.0f;
			timeCounter = 0.0f;
			doCrossFade = true;
		}
	}
}
