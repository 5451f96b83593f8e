using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace cakeslice
{
    /// <summary>
    /// Runs in edit mode too, so outlines register with camera effects in the editor.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(Renderer))]
    public class Outline : MonoBehaviour
    {
        public Renderer Renderer { get; private set; }
        public int color = 0;                           // This determines what materials are applied and what outline color is applied

        public bool eraseRenderer = false;              // This allows the edge detection to erase behind the object

        [HideInInspector]
        public int originalLayer;                       // This is for when we set the gameobject layer to see through everything. Need to change layer to get it to work. THen change back when disabled
        [HideInInspector]
        public Material[] originalMaterials;            // We will switch out materials with presets, however we need to save original refernces to set back

        void Awake()
        {
            Renderer = GetComponent<Renderer>();
        }

        void OnEnable()
        {
            // Registers with the OutlineEffect of every camera Camera.allCameras reports now;
            // cameras without one are skipped.
            IEnumerable<OutlineEffect> effects = Camera.allCameras.AsEnumerable().Select((Camera c) => { return c.GetComponent<OutlineEffect>(); }).Where((OutlineEffect e) => { return e != null; });
            foreach (var e in effects)
            {
                e.AddOutline(this);
            }
        }

        void OnDisable()
        {
            // Mirrors OnEnable so each effect drops this outline when it is disabled.
            IEnumerable<OutlineEffect> effects = Camera.allCameras.AsEnumerable().Select((Camera c) => { return c.GetComponent<OutlineEffect>(); }).Where((OutlineEffect e) => { return e != null; });
            foreach (var e in effects)
            {
                e.RemoveOutline(this);
            }
        }
    }
}
