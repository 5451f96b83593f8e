/*
 * Grows the object from zero scale up to a target scale after a random wait of 0 to 2 seconds.
 * Update counts down the wait, then FadeIn scales each axis linearly over fadeInTime seconds.
 * SetPlantScale sets the target, and only changes the result before the fade ends.
 */
using UnityEngine;

public class PlantBehaviour : MonoBehaviour {

    private Transform myTransform;

    public float fadeInTime = 1;
    private float fadeTimeCounter;
    public bool isFadeInEnd;

    private float randomTimeDelay;
    private float timeDelayCounter;

    private Vector3 plantScale = Vector3.one;

    // Use this for initialization
    void Start () {
        myTransform = transform;

        myTransform.localScale = Vector3.zero;
        fadeTimeCounter = 0;

        randomTimeDelay = UnityEngine.Random.value*2;
    }
	
	// Update is called once per frame
	void Update () {

        if(!isFadeInEnd)
        {
            if(randomTimeDelay < timeDelayCounter)
            {
                FadeIn();
            }
            else
            {
                timeDelayCounter += Time.deltaTime;
            }
        }
	}

    public void SetPlantScale(Vector3 scale)
    {
        plantScale = scale;
    }

    void FadeIn()
    {
        Vector3 scale = Vector3.zero;

        fadeTimeCounter += Time.deltaTime;

        if (fadeTimeCounter <= fadeInTime)
        {
            // With fadeInTime 1 and a target x of 2, x is 0.5 after 0.25 seconds.
            scale.x = Mathf.Lerp(0.0f, plantScale.x, fadeTimeCounter/fadeInTime);
            scale.y = Mathf.Lerp(0.0f, plantScale.y, fadeTimeCounter/fadeInTime);
            scale.z = Mathf.Lerp(0.0f, plantScale.z, fadeTimeCounter/fadeInTime);
        }
        else
        {
            // Snaps to the exact target because the counter overshoots fadeInTime, and setting
            // isFadeInEnd stops Update from calling FadeIn again.
            scale = plantScale;
            isFadeInEnd = true;
        }

        myTransform.localScale = scale;

    }


}
