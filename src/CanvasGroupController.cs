/*
 * Fades the alpha of the CanvasGroup on this object over time, or hides it for good.
 * CrossFadeAlpha records start, target and duration, and LateUpdate then steps the alpha each
 * frame, snapping to the target once the duration is used up. Hide zeroes the alpha and sets a
 * flag that blocks new fades and freezes any running one; nothing here clears it.
 */
using UnityEngine;

public class CanvasGroupController : MonoBehaviour
{
    private CanvasGroup canvasGroup;

    private bool doCrossFadeAlpha = false;
    private float startAlpha;
    private float endAlpha;
    private float fadeDuration = 0;
    private float timeCounter = 0;

    private bool hidden = false;

	// Use this for initialization
	void Awake ()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            Debug.LogWarning("Can't find 'CanvasGroup' component!");
            Destroy(this);
        }
	}

    void LateUpdate()
    {
        if (!hidden)
        {
            if (doCrossFadeAlpha)
            {
                if (timeCounter < fadeDuration)
                {
                    // Example: from 1 to 0 over 2 s, a counter of 0.5 gives alpha 0.75; the
                    // counter grows after the write, so the target itself is set in the else
                    // branch.
                    canvasGroup.alpha = Mathf.Lerp(startAlpha, endAlpha, timeCounter / fadeDuration);
                    timeCounter += Time.smoothDeltaTime;
                }
                else
                {
                    canvasGroup.alpha = endAlpha;
                    doCrossFadeAlpha = false;
                }
            }
        }
    }

    #region accessors
    public float Alpha
    {
        get
        {   return canvasGroup.alpha; }

        set 
        {   canvasGroup.alpha = value; }
    }

    public bool Hidden
    {
        get
        {   return hidden;  }
    }
    #endregion

    public void CrossFadeAlpha(float targetAlpha, float duration)
    {
        if (!hidden)
        {
            startAlpha = canvasGroup.alpha;
            endAlpha = targetAlpha;
            fadeDuration = duration;
            timeCounter = 0;
            doCrossFadeAlpha = true;
        }
    }

    public void Hide()
    {
        hidden = true;
        canvasGroup.alpha = 0;
    }
}
