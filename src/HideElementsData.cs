/*
 * A serializable pair: an element number and whether it must stay visible.
 */
using UnityEngine;

[System.Serializable]
public class HideElementsData
{
    public int hideElementNr;
    public bool mustBeVisible;

    public HideElementsData()
    {
        hideElementNr = 0;
        mustBeVisible = false;
    }
}
