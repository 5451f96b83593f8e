using UnityEngine;

/// <summary>
/// Scales one axis of the local scale from startValue to endValue over time seconds, once per
/// enable; the other two axes are left as they are.
/// </summary>
public class ScaleObject : MonoBehaviour
{
    public enum ScaleBy
    {
        X,
        Y,
        Z
    }

    public ScaleBy scaleBy;

    public float startValue;
    public float endValue;
    public float time;
    private float counter;

    private Vector3 temp;

    private void Start()
    {
        SetStartValue();//set the start value of the scale based on the scale by
    }

    private void Update()
    {
        // counter is never reset, so the scale-in runs only once; after OnDisable the axis snaps
        // back to startValue and stays there. A time of zero or less skips the lerp entirely.
        if (counter < time)//if counter is less than time
        {
            counter += Time.deltaTime;//increase the counter
            temp = transform.localScale;
            //change the local scale based on what it is being scaled by
            switch (scaleBy)
            {
                case ScaleBy.X:
                    // Lerp clamps t to 0..1, so the last frame's overshoot of counter past time
                    // still lands exactly on endValue.
                    temp.x = Mathf.Lerp(startValue, endValue, counter / time);
                    break;
                case ScaleBy.Y:
                    temp.y = Mathf.Lerp(startValue, endValue, counter / time);
                    break;
                case ScaleBy.Z:
                    temp.z = Mathf.Lerp(startValue, endValue, counter / time);
                    break;
            }

            transform.localScale = temp;
        }
    }

    private void OnDisable()
    {
        SetStartValue();
    }

    private void SetStartValue()
    {
        temp = transform.localScale;
        //change the local scale based on what it is being scaled by
        switch (scaleBy)
        {
            case ScaleBy.X:
                temp.x = startValue;
                break;
            case ScaleBy.Y:
                temp.y = startValue;
                break;
            case ScaleBy.Z:
                temp.z = startValue;
                break;
        }

        transform.localScale = temp;
    }
}
