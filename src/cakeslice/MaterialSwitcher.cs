/*
 * When M is pressed, puts target into the renderer's material slot at index. It copies the
 * materials array out and assigns it back so the change takes effect.
 */
using UnityEngine;

namespace cakeslice
{
    public class MaterialSwitcher : MonoBehaviour
    {
        public Material target;
        public int index;

        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.M))
            {
                Material[] materials = GetComponent<Renderer>().materials;
                materials[index] = target;
                GetComponent<Renderer>().materials = materials;
            }
        }
    }
}
