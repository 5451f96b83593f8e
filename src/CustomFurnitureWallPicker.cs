using UnityEngine;

/// <summary>
/// Works beside the CustomFurnitureCreator: while it waits for a wall, a click on a wall collider
/// hangs the current object there (along the wall at the click, on the camera's side); once the
/// object is saved or cancelled, the creator is switched off.
/// </summary>
public class CustomFurnitureWallPicker : MonoBehaviour
{
    public string m_sWallName;
    public LayerMask m_WallLayers;

    bool m_bHadSelection = false;

    // Update is called once per frame
    void Update()
    {
        CustomFurnitureCreator _cfc = CustomFurnitureCreator.GetInstance();
        if (!_cfc.enabled) return;

        if (_cfc.IsSelection())
        {
            m_bHadSelection = true;
        }
        else if (m_bHadSelection)
        {
            // Save and Cancel leave no object.
            m_bHadSelection = false;
            _cfc.SetActive(false);
            return;
        }

        if (_cfc.m_iMode != CustomFurnitureCreator.Mode.SELECTING_ANCHOR || !Input.GetMouseButtonDown(0)) return;

        Ray _ray = _cfc.m_Camera.ScreenPointToRay(Input.mousePosition);
        foreach (RaycastHit _hit in Physics.RaycastAll(_ray, 1000.0f, m_WallLayers))
        {
            if (_hit.transform.name != m_sWallName) continue;

            // The wall's parent is the anchor: it runs along the anchor's forward, the side is the
            // camera's side of its right axis.
            Transform _anchor = _hit.transform.parent;
            _cfc.SetAnchorForCurrent(_anchor, Vector3.Dot(_hit.point - _anchor.position, _anchor.forward), Mathf.Sign(Vector3.Dot(_ray.origin - _anchor.position, _anchor.right)));
            _cfc.ConfirmCurrentAnchor();
            return;
        }
    }
}
