/*
 * Holds serializable settings for one animation step: a list of timed actions, plus where the info
 * panel sits and how wide it is. An action's Scale and Fade methods blend one scale axis or every
 * material's alpha from startValue to endValue between startTime and endTime. The caller passes in
 * the time since the step began and calls them each frame. Their private fields are scratch values
 * that each call overwrites.
 */
using UnityEngine;

[System.Serializable]
public class AnimationStepData
{
	[System.Serializable]
	public class ActionData
	{
		public enum ActionType
		{
			ShowObjects,
			HideObjects,
			ShowParticle,
			HideParticle,
			MoveCamera,
            Fade,
            Scale,
			None
		}
		
		public ActionType action;		
		public enum ScaleBy{X, Y, Z};
		public ScaleBy scaleBy;
		public GameObject[] affectedObjects;
		public float startTime;
		public float endTime;
        public float startValue;
        public float endValue;

        private float counter;
        private float time;
        private Vector3 temp;
        private Material[] mats;
        private Color matColor;

		public ActionData ()
		{
            action = ActionType.ShowObjects;
            affectedObjects = new GameObject[0];
            startTime = 0;
            endTime = 0;
            startValue = 0;
            endValue = 0;
		}

        public void Scale(float timeFromStepStart)
        {
            // The fraction counter/time goes into Mathf.Lerp, which clamps it to 0..1, so times
            // before startTime give startValue and times after endTime give endValue. Example:
            // startTime 1, endTime 3 and 2 seconds into the step give 0.5, halfway between the
            // values.
            counter = timeFromStepStart - startTime;
            time = endTime - startTime;
            foreach (GameObject g in affectedObjects)
            {
                // Only the axis picked by scaleBy changes; the other two axes keep the object's
                // current local scale.
                temp = g.transform.localScale;

                switch (scaleBy)
                {
                    case ScaleBy.X:
                        temp.x = Mathf.Lerp(startValue, endValue, counter/time);
                        break;
                    case ScaleBy.Y:
                        temp.y = Mathf.Lerp(startValue, endValue, counter / time);
                        break;
                    case ScaleBy.Z:
                        temp.z = Mathf.Lerp(startValue, endValue, counter / time);
                        break;
                }

                g.transform.localScale = temp;
            }
        }

        public void Fade(float timeFromStepStart)
        {
            counter = timeFromStepStart - startTime;
            time = endTime - startTime;

            foreach (GameObject g in affectedObjects)
            {
                // Objects without a Renderer are skipped. For the rest, each material's alpha is
                // set and the array is assigned back to the renderer.
                if (g.GetComponent<Renderer>() != null)
                {
                    mats = g.GetComponent<Renderer>().materials;
                    foreach (Material m in mats)
                    {
                        matColor = m.color;
                        matColor.a = Mathf.Lerp(startValue, endValue, counter / time);
                        m.color = matColor;
                    }
                    g.GetComponent<Renderer>().materials = mats;
                }
            }
        }
	}


	public TextAnchor infoPosition;
	public bool waitForUser = true;
	public float infoWidthPc = 0.4f;

	public ActionData[] actions;

	public AnimationStepData ()
	{
		actions = new ActionData[0];
        infoPosition = TextAnchor.UpperLeft;
	}
}
