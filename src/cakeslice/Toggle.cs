/*
 * Pressing K flips whether this object's Outline is enabled, which adds it to or removes it from
 * the cameras' outline effects.
 */
using UnityEngine;

namespace cakeslice
{
    public class Toggle : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.K))
            {
                GetComponent<Outline>().enabled = !GetComponent<Outline>().enabled;
            }           
        }
    }
}
