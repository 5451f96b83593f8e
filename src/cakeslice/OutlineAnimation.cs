/*
 * Each frame moves the alpha of the OutlineEffect's lineColor0 up or down by the frame time,
 * turning around at 1 and at 0. It then pushes the updated color to the effect's materials.
 */
using UnityEngine;

namespace cakeslice
{
    public class OutlineAnimation : MonoBehaviour
    {
        bool pingPong;

        void Start()
        {

        }

        void Update()
        {
            Color c = GetComponent<OutlineEffect>().lineColor0;

            // pingPong starts false, so alpha falls first; one sweep between 0 and 1 takes about
            // one second.
            if(pingPong)
            {
                c.a += Time.deltaTime;
                if(c.a >= 1.0f)
                {
                    pingPong = false;
                }
            }
            else
            {
                c.a -= Time.deltaTime;
                if (c.a <= 0.0f)
                {
                    pingPong = true;
                }
            }

            c.a = Mathf.Clamp01(c.a);
            GetComponent<OutlineEffect>().lineColor0 = c;
            GetComponent<OutlineEffect>().UpdateMaterialsPublicProperties();
        }
    }
}
