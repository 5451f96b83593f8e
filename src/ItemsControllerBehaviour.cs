/*
 * Runs item placement and selection while the camera is in view mode 1. OnGUI draws an icon
 * palette, and clicking an icon calls AddItem, which spawns an inactive copy of the prefab at the
 * same index and switches to placement mode. Each Update then casts a ray from the mouse. In
 * placement mode, AddingNewItem checks the hit surface and places the item on a valid click;
 * otherwise, CheckInput selects or deselects items. The selected item's rotate, move and delete
 * buttons in OnGUI act on it through the shared scrIB reference, and the test room is shown only
 * in view mode 1.
 */
using UnityEngine;

public class ItemsControllerBehaviour : MonoBehaviour {

    public GameObject[] items;
    public Texture[] itemsIcons;
    public GameObject testRoom;
    /// <summary>
    /// Tracks whether testRoom is currently active, so Update calls SetActive only when the view
    /// mode changes, not on every frame.
    /// </summary>
    bool isTestRoomActive = false;
    public float itemRotateAngle = 5f;
    public float itemMoveSpeed = 0.1f;
    MainCameraBehaviour scrMCamB;
    MainControllerBehaviour scrMConB;
    /// <summary>
    /// Points at the ItemBehaviour of the item being placed while addingNewItem is true, or of the
    /// selected item while isItemSelected is true. After a placement it may still point to the last
    /// placed item.
    /// </summary>
    ItemBehaviour scrIB;
    private Camera sceneCamera;
    private GameObject newItem;
    private bool addingNewItem;
    /// <summary>
    /// Holds "ok" or "wrong" while an item is being placed and is empty otherwise; OnGUI shows the
    /// green or red placement message from it.
    /// </summary>
    private string addingNewItemStatus = string.Empty;
    private GameObject selectedItem;
    private bool isItemSelected;
    private Ray ray;
    private RaycastHit hit;

    // Use this for initialization
    void Start() {
        // Find Main Camera Script...
        GameObject cameraObject = GameObject.Find("/Main Camera/Camera");
        if(cameraObject != null) {
            scrMCamB = cameraObject.GetComponent<MainCameraBehaviour>();
            sceneCamera = cameraObject.GetComponent<Camera>();
        }
        else {
            Debug.LogError("Can't find camera in the scene!");
        }
        // Find Main Controller Script...
        GameObject mainControllerObject = GameObject.Find("/Main Controller");
        if(mainControllerObject != null) {
            scrMConB = mainControllerObject.GetComponent<MainControllerBehaviour>();
        }
        else {
            Debug.LogError("Can't find main controller in the scene!");
        }

        // Make sure that test room is deactivated at start...
        testRoom.SetActive(false);
        isTestRoomActive = false;
    }

    // Update is called once per frame
    void Update() {
        // Mouse input is skipped while the pointer is over the GUI box, so clicks on the item
        // buttons are not also handled as scene clicks. Placement mode takes priority over
        // selection.
        if(scrMCamB.GetViewModeNr() == 1 && !scrMConB.IsMouseOnGui()) {
            // Make Raycast...
            ray = sceneCamera.ScreenPointToRay(Input.mousePosition);
            // Check if we're adding new item...
            if(addingNewItem) {
                AddingNewItem();
            }
            else {
                CheckInput();
            }
        }

        // The test room follows the view mode regardless of the mouse check above.
        if(scrMCamB.GetViewModeNr() == 1) {
            if(!isTestRoomActive) {
                testRoom.SetActive(true);
                isTestRoomActive = true;
            }
        }
        else {
            if(isTestRoomActive) {
                testRoom.SetActive(false);
                isTestRoomActive = false;
            }
        }
    }

    void OnGUI() {
        if(scrMCamB.GetViewModeNr() == 1) {
            Rect boxRect = Gui.RectPC(0.002f, 0.13f, 0.14f, 0.4f);
            GUI.Box(boxRect, string.Empty);
            // Reports the pointer to the main controller so Update can ignore scene input while
            // the pointer is over the panel.
            if(boxRect.Contains(Event.current.mousePosition)) {
                scrMConB.MouseIsOnGui();
            }
            for(int i = 0; i < itemsIcons.Length; i++) {
                // Icons are laid out in one row, each 0.067 further right: index 0 at 0.004, index
                // 1 at 0.071, and so on.
                if(GUI.Button(Gui.RectPC(0.004f + 0.067f * i, 0.135f, 0.0665f, 0.114f), itemsIcons[i])) {
                    AddItem(i);
                }
            }
            // Draw item options...
            if(addingNewItem) {
                GUI.contentColor = Color.yellow;
                GUI.Label(Gui.RectPC(0.004f, 0.26f, 0.134f, 0.03f), "ADDING NEW ITEM");
                GUI.contentColor = Color.white;
                // No message appears until the first raycast in placement mode has set a status.
                if(addingNewItemStatus != string.Empty) {
                    if(addingNewItemStatus == "ok") {
                        GUI.contentColor = Color.green;
                        GUI.Label(Gui.RectPC(0.004f, 0.29f, 0.134f, 0.03f), "CAN BE ADD");
                        GUI.contentColor = Color.white;
                    }
                    else {
                        GUI.contentColor = Color.red;
                        GUI.Label(Gui.RectPC(0.004f, 0.29f, 0.134f, 0.03f), "CAN'T BE ADD");
                        GUI.contentColor = Color.white;
                    }
                }
            }
            else if(isItemSelected) {
                GUI.contentColor = Color.green;
                GUI.Label(Gui.RectPC(0.004f, 0.26f, 0.134f, 0.03f), "ITEM IS SELECTED");
                GUI.contentColor = Color.white;
                // Vertical items can rotate about the world up axis and move along their forward
                // and right axes. Horizontal items cannot rotate and move along their up and right
                // axes instead.
                if(scrIB.orientation == ItemBehaviour.Orientation.Vertical) {
                    GUI.Label(Gui.RectPC(0.004f, 0.29f, 0.134f, 0.03f), "ROTATE");
                    if(GUI.Button(Gui.RectPC(0.004f, 0.32f, 0.065f, 0.03f), "LEFT")) {
                        scrIB.Rotate(itemRotateAngle);
                    }
                    if(GUI.Button(Gui.RectPC(0.074f, 0.32f, 0.065f, 0.03f), "RIGHT")) {
                        scrIB.Rotate(-itemRotateAngle);
                    }
                    GUI.Label(Gui.RectPC(0.004f, 0.36f, 0.134f, 0.03f), "MOVE");
                    // RepeatButton reports true on every GUI event while it is held, so the item
                    // keeps moving by itemMoveSpeed for as long as the button is pressed.
                    if(GUI.RepeatButton(Gui.RectPC(0.004f, 0.39f, 0.136f, 0.03f), "FORWARD")) {
                        scrIB.MoveForward(itemMoveSpeed);
                    }
                    if(GUI.RepeatButton(Gui.RectPC(0.004f, 0.42f, 0.045f, 0.03f), "LEFT")) {
                        scrIB.MoveRight(-itemMoveSpeed);
                    }
                    if(GUI.RepeatButton(Gui.RectPC(0.049f, 0.42f, 0.046f, 0.03f), "BACK")) {
                        scrIB.MoveForward(-itemMoveSpeed);
                    }
                    if(GUI.RepeatButton(Gui.RectPC(0.095f, 0.42f, 0.045f, 0.03f), "RIGHT")) {
                        scrIB.MoveRight(itemMoveSpeed);
                    }
                    if(GUI.Button(Gui.RectPC(0.004f, 0.45f, 0.136f, 0.03f), "DELETE")) {
                        DeleteItem();
                    }
                }
                else {
                    GUI.Label(Gui.RectPC(0.004f, 0.29f, 0.134f, 0.03f), "MOVE");
                    if(GUI.RepeatButton(Gui.RectPC(0.004f, 0.32f, 0.136f, 0.03f), "UP")) {
                        scrIB.MoveUp(itemMoveSpeed);
                    }
                    if(GUI.RepeatButton(Gui.RectPC(0.004f, 0.35f, 0.045f, 0.03f), "LEFT")) {
                        scrIB.MoveRight(-itemMoveSpeed);
                    }
                    if(GUI.RepeatButton(Gui.RectPC(0.049f, 0.35f, 0.046f, 0.03f), "DOWN")) {
                        scrIB.MoveUp(-itemMoveSpeed);
                    }
                    if(GUI.RepeatButton(Gui.RectPC(0.095f, 0.35f, 0.045f, 0.03f), "RIGHT")) {
                        scrIB.MoveRight(itemMoveSpeed);
                    }
                    if(GUI.Button(Gui.RectPC(0.004f, 0.38f, 0.136f, 0.03f), "DELETE")) {
                        DeleteItem();
                    }
                }
            }
        }
    }

    private void AddItem(int nr) {
        // A second icon click while an item is being placed is ignored, so only one pending item
        // exists at a time.
        if(!addingNewItem) {
            if(isItemSelected) {
                ResetItemSelection();
            }
            // Instantiate new item game object...
            newItem = (GameObject)Instantiate(items[nr], Vector3.zero, Quaternion.identity);
            newItem.transform.parent = transform;
            // Get script ItemBehaviour...
            scrIB = newItem.GetComponent<ItemBehaviour>();
            if(scrIB == null) {
                Debug.LogError("Item " + newItem.name + " doesn't have item script attached!");
            }
            // Turn off new item...
            newItem.SetActive(false);
            addingNewItem = true;
        }
    }

    private void AddingNewItem() {
        // Vertical items may only be placed on objects tagged Floor or Item, and horizontal ones
        // only on Wall. If the ray hits nothing, the previous status is kept.
        if(Physics.Raycast(ray, out hit, Mathf.Infinity)) {
            if(scrIB.orientation == ItemBehaviour.Orientation.Vertical) {
                if(hit.transform.tag == "Floor" || hit.transform.tag == "Item") {
                    addingNewItemStatus = "ok";
                }
                else {
                    addingNewItemStatus = "wrong";
                }
            }
            else {
                if(hit.transform.tag == "Wall") {
                    addingNewItemStatus = "ok";
                }
                else {
                    addingNewItemStatus = "wrong";
                }
            }
            // Check if it is imputed by user...
            if(addingNewItemStatus == "ok") {
                // The click places the item at the hit point, aligned to the surface normal,
                // activates it and leaves placement mode. The item is not selected afterwards.
                if(Input.GetButtonDown("Fire1")) {
                    // Update position of item...
                    scrIB.UpdatePositionAndRotation(hit.point, hit.normal);
                    // Enable new item...
                    newItem.SetActive(true);
                    // Make changes...
                    addingNewItem = false;
                    addingNewItemStatus = string.Empty;
                }
            }
        }
    }

    private void CheckInput() {
        if(Input.GetButtonDown("Fire1")) {
            if(Physics.Raycast(ray, out hit, Mathf.Infinity)) {
                // Item colliders sit on a child object, so the selectable item is the parent of
                // the hit transform, which carries the ItemBehaviour.
                switch(hit.collider.tag) {
                    case "Item":
                        if(!isItemSelected) {
                            // No item selected yet...
                            isItemSelected = true;
                            selectedItem = hit.transform.parent.gameObject;
                            scrIB = selectedItem.GetComponent<ItemBehaviour>();
                            if(scrIB == null) {
                                Debug.LogError("Item " + selectedItem.name + " doesn't have item script attached!");
                            }
                            else {
                                scrIB.ItemIsSelected(true);
                            }
                        }
                        else {
                            // Item is already selected...
                            if(selectedItem != hit.transform.parent.gameObject) {
                                scrIB.ItemIsSelected(false);
                                selectedItem = hit.transform.parent.gameObject;
                                scrIB = selectedItem.GetComponent<ItemBehaviour>();
                                if(scrIB == null) {
                                    Debug.LogError("Item " + selectedItem.name + " doesn't have item script attached!");
                                }
                                else {
                                    scrIB.ItemIsSelected(true);
                                }
                            }
                        }
                        break;
                    // Clicking any surface not tagged Item clears the selection, and so does a
                    // click that hits nothing.
                    default:
                        if(isItemSelected) {
                            ResetItemSelection();
                        }
                        break;
                }
            }
            else {
                if(isItemSelected) {
                    ResetItemSelection();
                }
            }
        }
    }

    private void ResetItemSelection() {
        isItemSelected = false;
        // The highlight must be cleared through scrIB before the reference is dropped; otherwise
        // the old item stays green.
        scrIB.ItemIsSelected(false);
        selectedItem = null;
        scrIB = null;
    }

    private void DeleteItem() {
        // The destroyed item needs no colour reset, so only the selection fields are cleared.
        Destroy(selectedItem);
        isItemSelected = false;
        selectedItem = null;
        scrIB = null;
    }
}
