/*
 * Spins the object about its local up axis at 20 degrees per second, scaled by frame time, and
 * keeps restarting a one-second countdown.
 */
using UnityEngine;

namespace cakeslice
{
    public class Rotate : MonoBehaviour
    {
        float timer;
        const float time = 1.0f;

        void Start()
        {

        }

        void Update()
        {
            transform.Rotate(Vector3.up, Time.deltaTime * 20);

            timer -= Time.deltaTime;
            if(timer < 0.0f)
            {
                timer = time;
            }
        }
    }
}
