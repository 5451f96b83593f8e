// Stand-in for the cakeslice OutlineEffect plug-in (outside code): a camera image effect that
// keeps the registered outlines and its colours; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace cakeslice
{
    [RequireComponent(typeof(Camera))]
    public class OutlineEffect : MonoBehaviour
    {
        public Color lineColor0 = Color.red;
        public readonly List<Outline> outlines = new List<Outline>();

        public void AddOutline(Outline outline)
        {
            if (!outlines.Contains(outline)) outlines.Add(outline);
        }

        public void RemoveOutline(Outline outline)
        {
            outlines.Remove(outline);
        }

        public void UpdateMaterialsPublicProperties()
        {
        }
    }
}
