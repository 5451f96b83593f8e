/*
 * Serializable lists of scheme objects, house objects and hide-element entries, each starting
 * empty. The three Set methods each resize one list to a given length. They keep the leading
 * entries that still fit and leave any new slots null.
 */
using UnityEngine;

[System.Serializable]
public class SchemeData
{
	public GameObject[] schemeObjects;
	public GameObject[] houseObjects;

    public bool disableHideElements;
    public HideElementsData[] hideElementsData;

	public SchemeData ()
	{
		schemeObjects = new GameObject[0];
		houseObjects = new GameObject[0];
        disableHideElements = false;
		hideElementsData = new HideElementsData[0];
	}

	public void SetSchemeObjects (int length)
	{
		// An empty list is simply reallocated. Otherwise the first min(old, new) entries are
		// copied: five entries resized to 3 keep indices 0 to 2, and resized to 7 keep all five
		// plus two null slots.
		if (schemeObjects.Length == 0)
						schemeObjects = new GameObject[length];
		else {
			GameObject[] savedObjects = schemeObjects;
			schemeObjects = new GameObject[length];
			if (savedObjects.Length > length) {
				for (int i = 0; i < schemeObjects.Length; i++)
					schemeObjects [i] = savedObjects [i];
			} else {
				for (int i = 0; i < savedObjects.Length; i++)
					schemeObjects [i] = savedObjects [i];
			}
		}
	}

	public void SetHouseObjects (int length)
	{
		if (houseObjects.Length == 0)
						houseObjects = new GameObject[length];
		else {
			GameObject[] savedObjects = houseObjects;
			houseObjects = new GameObject[length];
			if (savedObjects.Length > length) {
				for (int i = 0; i < houseObjects.Length; i++)
					houseObjects [i] = savedObjects [i];
			} else {
				for (int i = 0; i < savedObjects.Length; i++)
					houseObjects [i] = savedObjects [i];
			}
		}
	}

	/// <summary>
	/// Resizes hideElementsData the same way; only length decides the new size.
	/// </summary>
	public void SetHideObjects (int nr, int length)
	{
		if (hideElementsData.Length == 0)
						hideElementsData = new HideElementsData[length];
		else {
			HideElementsData[] savedObjects = hideElementsData;
			hideElementsData = new HideElementsData[length];
			if (savedObjects.Length > length) {
				for (int i = 0; i < hideElementsData.Length; i++)
					hideElementsData [i] = savedObjects [i];
			} else {
				for (int i = 0; i < savedObjects.Length; i++)
					hideElementsData [i] = savedObjects [i];
			}
		}
	}
}
