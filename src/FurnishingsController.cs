/*
 * Lets the user place, select, drag, rotate, replace, delete and recolour furnishing objects, all
 * kept as children of this component's transform. Each frame, Update sends left clicks to
 * OnClickLMB, which places the preview or changes the selection. LateUpdate then acts on the
 * current Mode: it drags the grabbed selection, moves the SingleObject preview, or replaces every
 * selected object in one pass. SetMode builds the category list `database` from DatabaseManager,
 * and the GUI reads it by index. OnEntrySelected chooses the entry that the spawn code
 * instantiates once its download finishes. Save and load use a space-separated token format with
 * one " DBO2 " record per furnishing.
 */
using UnityEngine;
using UnityEngine.UI;
 
using System.Xml.Serialization;
using System.Collections.Generic;
 
/// <summary>
/// Main class responsible for Furnishings manipulation
/// </summary>
public class FurnishingsController : MonoBehaviour
{
    #region // Variables
	
	/// <summary>
	/// None allows picking and dragging. SingleObject keeps a preview under the cursor until a
	/// click places it. ReplaceSelected runs once in LateUpdate when the entry is downloaded, and
	/// its OnCancel call then sets the mode back to None.
	/// </summary>
	public enum Mode
	{
		None,
		SingleObject,
		ReplaceSelected
	};

    /// <summary>
    /// One GUI category tab. In custom grouping a tab can hold entries from two categories but
    /// records only the first one as its category. Because this is a struct, a copy read from the
    /// list does not write back, so SetMode assigns the whole value with database[nr] = db.
    /// </summary>
    private struct Database
    {
        public List<DatabaseEntry> entries;
        public DatabaseObject.Category category;
    }
 
    /// <summary>
    /// Update rewrites this material's _TintColor alpha every frame while anything is selected, so
    /// all "!selection" markers that use it pulse together.
    /// </summary>
    public Material selectionMaterial;
 
    /// <summary>
    /// Set in Awake and cleared in OnDestroy only if it still points to this component, so a newer
    /// instance is not cleared by an older one being destroyed.
    /// </summary>
    private static FurnishingsController instance = null;
    private Mode mode = FurnishingsController.Mode.None;
 
    private DatabaseManager scr_DBM;
    private CommonGUI scr_CGUI;
 
    private Camera cmp_Camera;
    private MainControllerBehaviour scr_MCB;
 
    /// <summary>
    /// Filled only when SingleObject is set while the list is empty; later calls reuse it. The
    /// categoryNr and entryNr values passed in from the GUI index into this list.
    /// </summary>
    private List<Database> database = new List<Database>();
    /// <summary>
    /// Chooses between the grouped tab layout and one tab per category in SetMode. GetCategoryNr
    /// also reads it to map a grouped category back to its tab.
    /// </summary>
    [Tooltip("GUI Only")]
    public bool useCustomCategories = true;
 
    /// <summary>
    /// Holds the furnishing root objects, not their "!selection" marker copies. AddToSelection
    /// checks Contains first, so the list never holds duplicates.
    /// </summary>
    private List<GameObject> selection = new List<GameObject>();
 
    /// <summary>
    /// Catalogue entry chosen in the GUI. It is null when no entry is active, and LateUpdate then
    /// spawns nothing.
    /// </summary>
    private DatabaseEntry selectedEntry;
 
    /// <summary>
    /// Preview instance that follows the cursor in SingleObject mode. It gets no parent or
    /// selection collider until a click places it.
    /// </summary>
    private GameObject activeSpawn;
    /// <summary>
    /// Last object returned by PickObject; it can be null. The material variant methods check it
    /// before the single-selection case.
    /// </summary>
    private GameObject highlightedObject;
    /// <summary>
    /// Selected object grabbed while the mouse is held. While it is non-null, Update ignores clicks
    /// and LateUpdate moves the whole selection.
    /// </summary>
    private GameObject lockedObject;
 
    private bool useInput = true;
 
    /// <summary>
    /// Set when a preview is placed. ClearAllFurnishings resets it, and ClearFurnishings resets it
    /// only when no children remain.
    /// </summary>
    private bool isObjectAdded = false;
 
    /// <summary>
    /// -1 means nothing is chosen. OnCancel resets both indices.
    /// </summary>
    private int categorySelectedNr = -1;
    private int entrySelectedNr = -1;
 
    private Color cTemp;
 
    private Vector3 vPoint;
    private Vector3 vOffset;
 
    /// <summary>
    /// Last cursor point on the horizontal plane at the grabbed object's height. Each frame the
    /// drag moves the selection by the difference from this point.
    /// </summary>
    private Vector3 previousPoint = Vector3.zero;
    /// <summary>
    /// Colliders of a grabbed WallObject, switched off during the drag and switched back on when
    /// the mouse is released. A null value means nothing needs restoring.
    /// </summary>
    Collider[] lockedObjectColliders;
 
    RaycastHit hit;
    /// <summary>
    /// Written by CheckIfIsInChildren as a side effect, then returned by PickObject.
    /// </summary>
    GameObject pickedObject;
 
    /// <summary>
    /// Shared scratch reference. Each material variant method assigns it again before use.
    /// </summary>
    private MaterialVariants scr_MV;
 
    /// <summary>
    /// Returns null before Awake has run and after this component is destroyed.
    /// </summary>
    public static FurnishingsController Get
    {
        get
        {
            return instance;
        }
    }
 
    public bool IsObjectLocked
    {
        get
        {
            return ( lockedObject != null );
        }
    }
 
    public bool ObjectAdded
    {
        get
        {
            return isObjectAdded;
        }
    }
 
    public bool UseInput
    {
        get
        {
            return useInput;
        }
 
        set
        {
            useInput = value;
        }
    }
 
    public int SelectedCategoryNr
    {
        get
        {
            return categorySelectedNr;
        }
    }
 
    public int SelectedEntryNr
    {
        get
        {
            return entrySelectedNr;
        }
    }
 
    #endregion
 
    #region // Unity events
 
    void Awake()
    {
        instance = this;
    }
 
    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
 
    // Use this for initialization
    void Start()
    {        
        // Update and LateUpdate use these references and the camera without checks, so the
        // managers and the main camera must exist when Start runs.
        scr_DBM = DatabaseManager.GetInstance();
        scr_CGUI = CommonGUI.GetInstance();
        scr_MCB = MainControllerBehaviour.Get;
 
        cmp_Camera = MainCameraBehaviour.Get.GetComponent<Camera>();
    }
 
    void Update()
    {
        // Animate selection        
 
        if ( selection.Count > 0 )
        {
            // The alpha is the pulse value scaled by 0.3; for example, a pulse of 0.5 gives an
            // alpha of 0.15.
            cTemp = selectionMaterial.GetColor( "_TintColor" );
            cTemp.a = scr_CGUI.GetPulseValue() * 0.3f;
            selectionMaterial.SetColor( "_TintColor", cTemp );
        }

        // Clicks count only in flat edit mode, only on the frame the button goes down, and only
        // while nothing is being dragged.
        if ( lockedObject == null && scr_MCB.FlatEditMode == true && Input.GetMouseButtonDown( 0 ) == true )
        {
            OnClickLMB();
        }
    }
 
    // LateUpdate is executed every frame as well, but it's called after each Update()
    void LateUpdate()
    {
        // LateUpdate runs after Update, so a single press can do two things in one frame. A click
        // on an unselected object is added to the selection by OnClickLMB, then found selected
        // here and grabbed, so the drag starts at once.
        switch ( mode )
        {
            case Mode.None:
            if ( scr_MCB.FlatEditMode == true )
            {
                if ( Input.GetMouseButton(0) == true )
                {
                    if ( lockedObject != null )
                    {
                        // Wall objects follow the point where the cursor ray hits a surface, not a
                        // horizontal plane. The return skips the offset path used for floor
                        // objects.
                        if ( lockedObject.tag == "WallObject" )
                        {
                            // If the ray hits nothing, the object stays where it was this frame.
                            if ( PickMovePointForWallObject( out vPoint ) )
                            {
                                lockedObject.transform.position = vPoint;
                            }
 
                            return;
                        }
 
                        // Cursor point on the horizontal plane at the grabbed object's height. For
                        // example, if previousPoint is (1,0,2) and this point is (1.5,0,2), every
                        // selected object moves by (0.5,0,0), so a group keeps its layout.
                        vPoint = Utils.GetPointOnPlaneXZ( cmp_Camera.ScreenPointToRay( Input.mousePosition ), lockedObject.transform.position.y );
 
                        vOffset = vPoint - previousPoint;
                        previousPoint = vPoint;
 
                        OnOffsetSelection( vOffset );
                    }
                    else
                    {
                        if ( useInput == true )
                        {
                            if ( !scr_MCB.IsMouseOnGui() )
                            {
                                highlightedObject = PickObject();
 
                                // Only an object that is already selected can be grabbed. With
                                // LeftControl held the press is left to OnClickLMB to toggle the
                                // selection instead.
                                if ( lockedObject == null && highlightedObject != null && IsSelected( highlightedObject ) == true && !Input.GetKey( KeyCode.LeftControl ) )
                                {
                                    lockedObject = highlightedObject;
                                    if ( lockedObject.tag == "WallObject" )
                                    {
                                        // Switching off the grabbed object's colliders means the
                                        // ray in PickMovePointForWallObject passes through it and
                                        // reaches the surface behind.
                                        lockedObjectColliders = lockedObject.GetComponentsInChildren<Collider>();
                                        foreach ( Collider component in lockedObjectColliders )
                                        {
                                            component.enabled = false;
                                        }
                                    }
                                    else
                                    {
                                        // Setting the start point at grab time makes the first
                                        // frame's offset measure from where the cursor actually
                                        // is.
                                        previousPoint = Utils.GetPointOnPlaneXZ( cmp_Camera.ScreenPointToRay( Input.mousePosition ), lockedObject.transform.position.y );
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Releasing the button restores any disabled wall-object colliders and ends
                    // the drag.
                    if ( lockedObjectColliders != null )
                    {
                        foreach ( Collider component in lockedObjectColliders )
                        {
                            component.enabled = true;
                        }
 
                        lockedObjectColliders = null;
                    }
 
                    lockedObject = null;
                }
            }
            break;
 
            case Mode.SingleObject:
 
            // The entry's download is checked every frame, so the preview appears on the first
            // frame after the download finishes.
            if ( selectedEntry != null && selectedEntry.IsDownloaded() == true )
            {
                // The first pass creates the preview; later passes move it to the cursor's
                // insertion point. If the ray hits nothing, the preview stays where it is.
                if ( activeSpawn == null )
                {
                    activeSpawn = SpawnFromEntry( selectedEntry );
                }
                else
                {
                    Vector3 vPos;
                    if ( PickInsertionPoint( out vPos ) == true )
                    {
                        activeSpawn.transform.position = vPos;
                    }
                }
            }
 
            break;
 
            case Mode.ReplaceSelected:
 
            if ( selectedEntry != null && selectedEntry.IsDownloaded() == true )
            {
                // Builds one new object per selected object, each placed at the old object's
                // position. The old objects are deleted, the new ones are selected, and OnCancel
                // then sets the mode to None so this block runs only once.
                List<GameObject> aReplace = new List<GameObject>();
 
                for ( int i = 0; i < selection.Count; ++i )
                {
                    GameObject spawn = SpawnFromEntry( selectedEntry );
                    GameObject toReplace = selection[i];
 
                    // Parenting under this transform lets PickObject pick the new object and lets
                    // the save, clear and enable methods find it.
                    spawn.transform.parent = transform;
                    spawn.transform.position = toReplace.transform.position;
                    AddSelectionCollider( spawn );
                    
                    aReplace.Add( spawn );
                }
 
                // This must run before the new objects are added, because it destroys everything
                // in the selection and then empties the list.
                OnDeleteSelected();
 
                for ( int i = 0; i < aReplace.Count; ++i )
                {
                    AddToSelection( aReplace[i] );
                }
 
                OnCancel();
            }
 
            break;
        }
    }
	
	///CLICK SELECTION
	private void OnClickLMB()
	{
		// With a preview active, a click places it: it is parented, given a trigger collider and
		// marked as added. A fresh preview is spawned, but OnCancel(false) then destroys it and
		// clears selectedEntry. The placed object remains, and the mode stays SingleObject until
		// the GUI selects another entry.
		if ( useInput == true )
		{
			if ( !scr_MCB.IsMouseOnGui() )
			{
				if ( activeSpawn != null )
				{
					activeSpawn.transform.parent = transform;
					AddSelectionCollider( activeSpawn );
					activeSpawn = SpawnFromEntry( selectedEntry );
					isObjectAdded = true;
					
					OnCancel(false);
				}
				else
				{
					// Without a preview, a click picks an object. A plain click on an unselected
					// object usually replaces the selection, and a Ctrl click adds to it. A Ctrl
					// click on a selected object removes it. A plain click on a selected object
					// does nothing here, because LateUpdate grabs it for dragging.
					highlightedObject = PickObject();
					if ( highlightedObject != null )
					{
						if ( IsSelected( highlightedObject ) == false )
						{
							if ( Input.GetKey( KeyCode.LeftControl ) == false && Input.GetKey( KeyCode.RightControl ) == false )
							{
								// In the Pelsavik menu, a plain click on another object changes
								// the menu content instead of clearing the selection, so the new
								// object is added to the existing selection.
								if ( GuiBehaviour.Get.menuType == GuiBehaviour.MenuType.Pelsavik )
								{
									GuiBehaviour.Get.ChangePelsavikMenuContent( GuiBehaviour.MenuContent.None );
								}
								else
								{
									ClearSelection();
								}
							}
 
							AddToSelection( highlightedObject );
						}
						else if ( Input.GetKey( KeyCode.LeftControl ) == true || Input.GetKey( KeyCode.RightControl ) == true )
						{
							RemoveFromSelection( highlightedObject );
						}
					}
				}
			}
		}
	}
 
    // Actually pick object under cursor or not
    private GameObject PickObject()
    {
        // Casts a ray of up to 200 units. A hit counts only if the collider sits under this
        // transform, and the result is the furnishing root. For example, a hit on
        // Controller/Sofa/Mesh returns Sofa.
        if ( useInput == true && !MainControllerBehaviour.Get.IsMouseOnGui() && Physics.Raycast( cmp_Camera.ScreenPointToRay( Input.mousePosition ), out hit, 200.0f ) == true )
        {
            if ( CheckIfIsInChildren( hit.transform, transform ) == false )
            {
                return null;
            }
            else
            {
                return pickedObject;
            }
        }
 
        return null;
    }
 
    /// <summary>
    /// Walks up from the hit transform until it finds the ancestor whose parent is the given
    /// transform, and stores that ancestor in pickedObject. If the hit transform is itself a direct
    /// child, it is stored as is. The walk returns false if it reaches the scene root first.
    /// </summary>
    bool CheckIfIsInChildren( Transform child, Transform parent )
    {
        while ( child.parent != null )
        {
            if ( child.parent == parent )
            {
                pickedObject = child.gameObject;
                return true;
            }
            else
            {
                child = child.parent;
            }
        }
 
        return false;
    }
 
    #endregion
 
    #region // GUI interface
 
    /// <summary>
    /// Both indices must be valid for database, because they are used directly as list indices.
    /// They are also stored so the GUI can show which entry is active.
    /// </summary>
    public void OnEntrySelected( int categoryNr, int entryNr )
    {
        categorySelectedNr = categoryNr;
        entrySelectedNr = entryNr;
 
        OnEntrySelected( database[categoryNr].entries[entryNr] );
    }
 
    /// <summary>
    /// Destroying the current preview makes LateUpdate spawn a new one from this entry. A download
    /// is started if the entry is not ready, and LateUpdate keeps checking until it finishes.
    /// </summary>
    private void OnEntrySelected( DatabaseEntry dbe )
    {
        if ( activeSpawn != null )
        {
            Destroy( activeSpawn );
            activeSpawn = null;
        }
 
        if ( dbe.IsDownloaded() != true )
        {
            dbe.StartDownloading();
        }
 
        selectedEntry = dbe;
    }
 
    /// <summary>
    /// Passing false keeps the current mode; this is used after a placement so SingleObject stays
    /// active.
    /// </summary>
    public void OnCancel(bool clearMode = true)
    {
        if ( activeSpawn != null )
        {
            Destroy( activeSpawn );
            activeSpawn = null;
        }
 
        selectedEntry = null;
 
        categorySelectedNr = -1;
        entrySelectedNr = -1;
 
        if (clearMode) SetMode( Mode.None );
    }
 
    public int GetSelectionCount()
    {
        if ( selection != null )
        {
            return selection.Count;
        }
 
        return 0;
    }
 
    // Delete currently selected object(s)
    public void OnDeleteSelected()
    {
        // Destroy takes effect at the end of the frame, so ClearSelection can still find each
        // object's "!selection" child during this call.
        for ( int i = 0; i < selection.Count; ++i )
        {
            Destroy( selection[i] );
        }
 
        ClearSelection();
    }
 
    /// <summary>
    /// Adds the same offset to every selected object, so their positions relative to each other do
    /// not change.
    /// </summary>
    private void OnOffsetSelection( Vector3 vOffset )
    {
        for ( int i = 0; i < selection.Count; ++i )
        {
            selection[i].transform.position += vOffset;
        }
    }
 
    /// <summary>
    /// Each object turns about world Y around its own pivot, not around the group's centre, so a
    /// group turns in place piece by piece.
    /// </summary>
    public void OnRotateSelection( float fAngleY )
    {
        for ( int i = 0; i < selection.Count; ++i )
        {
            selection[i].transform.Rotate( Vector3.up * fAngleY, Space.World );
        }
    }
 
    #endregion
 
    /// <summary>
    /// Channel to spawn an object that's already in the world. Useful for loading from buffer.
    /// </summary>
    public GameObject OnDatabaseObjectLoaded( DatabaseObject dbo )
    {
        // Builds a real instance from a placeholder DatabaseObject and copies its position,
        // rotation and scale. This method does not give the result a parent.
        GameObject objectFromDB = SpawnFromEntry( dbo.GetDatabaseEntry() );
        objectFromDB.transform.position = dbo.transform.position;
		objectFromDB.transform.rotation = dbo.transform.rotation;
        // Security shitfix
        objectFromDB.transform.localScale = dbo.transform.localScale;
        AddSelectionCollider( objectFromDB );
 
        return objectFromDB;
    }
 
    // Private methods
 
    /// <summary>
    /// Loads an instance from a database entry.
    /// </summary>
    private GameObject SpawnFromEntry( DatabaseEntry dbe )
    {
        // The clone is given the prefab's name, which drops Unity's "(Clone)" suffix. A
        // ReflectionController is added only if the prefab has none.
        GameObject prefab = dbe.GetPrefab();			
		GameObject go = Instantiate(prefab) as GameObject;
		go.name = prefab.name;

        if ( go.GetComponent<ReflectionController>() == null )
        {
            ReflectionController scr_RC = go.AddComponent<ReflectionController>();
            scr_RC.type = ReflectionController.ReflectionType.Indoor;
            // for multiplayer
            scr_RC.checkSupport = true;
        }
        
        DatabaseObject scr_DBO = PrepareSpawn( go );
        scr_DBO.SetDatabaseEntry( dbe ); // DB entry is responsible for unique ID
 
        return go;
    }
 
    /// <summary>
    /// DestroyImmediate removes the collider at once. A deferred Destroy would leave it for
    /// GetComponentInChildren calls later in the same frame, such as the one in
    /// AddSelectionCollider. Only the first collider found in the hierarchy is removed.
    /// </summary>
    private DatabaseObject PrepareSpawn( GameObject spawn )
    {
        DatabaseObject scr_DBO = spawn.AddComponent<DatabaseObject>();
 
        Collider cmp_Col = spawn.GetComponentInChildren<Collider>();
        if ( cmp_Col != null )
            DestroyImmediate( cmp_Col );
 
        return scr_DBO;
    }
 
    /// <summary>
    /// Calculates rotation of newly spawned object so it faces current camera's direction best.
    /// </summary>
    private Quaternion CalcSpawnRotation()
    {
        // Flattens the camera's forward direction onto XZ and finds the axis among right, forward,
        // left and back with the largest dot product. It returns a rotation looking along the
        // opposite of that axis, so the object faces the camera. For example, forward (0.3,0,0.8)
        // scores 0.8 on forward, so the result looks toward back. When two axes tie, the earlier
        // one in that order wins.
        Vector3 vDir = MainCameraBehaviour.Get.transform.forward;
        vDir.y = 0.0f;

        float fDot = Vector3.Dot( vDir, Vector3.right );
        Vector3 vCalc = Vector3.right;
        float fTemp;

        fTemp = Vector3.Dot( vDir, Vector3.forward );
        if (fTemp > fDot) {
            fDot = fTemp;
            vCalc = Vector3.forward;
        }

        fTemp = Vector3.Dot( vDir, Vector3.left );
        if (fTemp > fDot) {
            fDot = fTemp;
            vCalc = Vector3.left;
        }

        fTemp = Vector3.Dot( vDir, Vector3.back );
        if (fTemp > fDot) {
            fDot = fTemp;
            vCalc = Vector3.back;
        }
        
        return Quaternion.LookRotation( -vCalc );
    }
 
    /// <summary>
    /// Calculates position for next spawned object according to where the mouse button was clicked.
    /// </summary>
    private bool PickInsertionPoint( out Vector3 vPos )
    {
        // Collects every hit within 200 units and uses the closest one that Utils finds. The point
        // is raised 0.01 units along Y.
        RaycastHit[] aHits = Physics.RaycastAll( cmp_Camera.ScreenPointToRay( Input.mousePosition ), 200.0f );
 
        if ( aHits.Length == 0 )
        {
            // Can't find hit point then
            vPos = Vector3.zero;
            return false;
        }
 
        RaycastHit hit = Utils.GetClosestRaycastHit( ref aHits );
 
        vPos = hit.point + Vector3.up * 0.01f;
 
        return true;
    }
 
    private bool PickMovePointForWallObject( out Vector3 vPos )
    {
        RaycastHit hit;
 
        // Uses a single raycast of up to 100 units. It returns false and Vector3.zero on a miss.
        if ( Physics.Raycast( cmp_Camera.ScreenPointToRay( Input.mousePosition ), out hit, 100.0f ) == true )
        {
            vPos = hit.point + Vector3.up * 0.01f;
            return true;
        }
 
        vPos = Vector3.zero;
 
        return false;
    }
 
    /// <summary>
    /// Adds object to selection and displays a visual indicator
    /// </summary>
    private void AddToSelection( GameObject go )
    {
        // The selection marker is a full copy of the object, parented to it and named
        // "!selection". Its colliders are removed so raycasts cannot hit it. Its DatabaseObject is
        // removed so the GetComponentsInChildren<DatabaseObject> calls in save and clear do not
        // count it as a second furnishing. DestroyImmediate is used because the marker is used in
        // the same frame.
        if ( !selection.Contains(go) )
        {
            GameObject dup = Instantiate( go ) as GameObject;
            dup.transform.parent = go.transform;
            dup.name = "!selection";
 
            // Shitfix
            Collider[] ac = dup.GetComponentsInChildren<Collider>();
            for ( int i = 0; i < ac.Length; ++i )
            {
                DestroyImmediate( ac[i] );
            }
 
            // Shitfix again
            DatabaseObject scr_DBO = dup.GetComponent<DatabaseObject>();
            if ( scr_DBO != null )
            {
                DestroyImmediate( scr_DBO );
            }
 
            // No materials switching on this object
            MaterialVariants mv = dup.GetComponent<MaterialVariants>();
            if( mv != null )
            {
                DestroyImmediate( mv );
            }
 
            Utils.AssignMaterial( selectionMaterial, dup );
 
            // The marker is created before the object is added to the list, so the "!selection"
            // child lookup in RemoveFromSelection and ClearSelection finds it.
            selection.Add( go );
 
            // The Pelsavik menu switches to the selection content only when the first object is
            // added.
            if ( selection.Count == 1 )
            {
                if ( GuiBehaviour.Get.menuType == GuiBehaviour.MenuType.Pelsavik )
                {
                    GuiBehaviour.Get.ChangePelsavikMenuContent( GuiBehaviour.MenuContent.HomeSelection2 );
                }
            }
        }
        else
        {
            Debug.Log("Boom3");
        }
    }
 
    /// <summary>
    /// Removes given object from selection.
    /// </summary>
    private void RemoveFromSelection( GameObject go )
    {
        // Removes the marker by name and drops the object from the list. The Remove call does
        // nothing if the object was not in the list.
        Transform trSelection = go.transform.Find( "!selection" );
        if ( trSelection != null )
        {
            Destroy( trSelection.gameObject );
        }
 
        selection.Remove( go );

        // When the last object is removed, the Pelsavik menu content is set back to None.
        if ( selection.Count == 0 )
        {
            if ( GuiBehaviour.Get.menuType == GuiBehaviour.MenuType.Pelsavik )
            {
                GuiBehaviour.Get.ChangePelsavikMenuContent( GuiBehaviour.MenuContent.None );
            }
        }
    }
 
    /// <summary>
    /// Clears all selected objects.
    /// </summary>
    public void ClearSelection()
    {
        // Entries destroyed elsewhere compare equal to null under Unity's rules and are skipped.
        // The list is still emptied at the end.
        for ( int i = 0; i < selection.Count; ++i )
        {
            if(selection[i]==null)
			{
				Debug.Log("Booom");
				continue;
			}
			Transform trSelection = selection[i].transform.Find( "!selection" );
            if ( trSelection != null )
            {
                Destroy( trSelection.gameObject );
            }
        }

        selection.Clear();
    }
 
    // Adds a collider to given game object and a new layer if needed.
    private void AddSelectionCollider( GameObject go )
    {
        // Replaces the first collider found with a convex trigger MeshCollider on the first
        // Renderer's object. The object needs at least one Renderer. The layer is set on the root
        // object only.
        Collider cCol = go.GetComponentInChildren<Collider>();
        if ( cCol != null )
        {
            DestroyImmediate( cCol );
        }
 
        Renderer scrR = go.GetComponentInChildren<Renderer>();

        MeshCollider mc = scrR.gameObject.AddComponent<MeshCollider>();
        mc.convex = true;
        mc.isTrigger = true;

        go.layer = LayerMask.NameToLayer( "Furnishing Customizable" );	
    }
 
    public void SetMode( Mode newMode )
    {
		
        // One db value is reused for every category. Its entries field is a list reference shared
        // with the copy stored in database, so a fresh list is assigned after each Add. Without
        // that, the next GetEntries would add its entries into the tab just stored.
        Database db = new Database();
        db.entries = new List<DatabaseEntry>();
 
        // The mode is set before any catalogue work, so LateUpdate acts on it from the next frame
        // even if no tabs are built.
        mode = newMode;
 
        if ( newMode == Mode.SingleObject )
        {
            if ( database == null || database.Count == 0 )
            {
                database.Clear();
 
                if ( useCustomCategories )
                {
                    // Grouped tabs hold two categories but are stored under the first, and
                    // GetCategoryNr maps the second back. Empty groups are skipped, so tab indices
                    // shift; with no SOFY entries, the STOLY tab becomes index 0.
                    DatabaseObject.Category[] aCategories = new DatabaseObject.Category[2];
 
                    // SOFY/SOFKI/NERKI
                    scr_DBM.GetEntries( DatabaseObject.Category.SOFY, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.SOFY;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // STOLY/LAWY
                    aCategories[0] = DatabaseObject.Category.STOLY;
                    aCategories[1] = DatabaseObject.Category.LAWY;
 
                    scr_DBM.GetEntries( aCategories, ref db.entries, true );

                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.STOLY;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // KRZESLA
                    scr_DBM.GetEntries( DatabaseObject.Category.KRZESLA, ref db.entries, true );

                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.KRZESLA;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // SZAFY/KOMODY
                    aCategories[0] = DatabaseObject.Category.SZAFY;
                    aCategories[1] = DatabaseObject.Category.KOMODY;
 
                    scr_DBM.GetEntries( aCategories, ref db.entries, true );

                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.SZAFY;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // REGALY/POLKI
                    aCategories[0] = DatabaseObject.Category.REGALY;
                    aCategories[1] = DatabaseObject.Category.POLKI;
 
                    scr_DBM.GetEntries( aCategories, ref db.entries, true );

                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.REGALY;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // BIURKA
                    scr_DBM.GetEntries( DatabaseObject.Category.BIURKA, ref db.entries, true );

                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.BIURKA;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // LOZKA
                    scr_DBM.GetEntries( DatabaseObject.Category.LOZKA, ref db.entries, true );

                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.LOZKA;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // ARMATURA
                    scr_DBM.GetEntries( DatabaseObject.Category.ARMATURA, ref db.entries, true );

                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.ARMATURA;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // LAMPY/PLAFONIERY/LAMPY_STOJACE/LAMPY_WOTONINE
                    scr_DBM.GetEntries( DatabaseObject.Category.OSWIETLENIE, ref db.entries, true );

                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.OSWIETLENIE;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // ROSLINY
                    scr_DBM.GetEntries( DatabaseObject.Category.ROSLINY, ref db.entries, true );

                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.ROSLINY;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // Others - INNE/AGD
                    aCategories[0] = DatabaseObject.Category.INNE;
                    aCategories[1] = DatabaseObject.Category.AGD;
 
                    scr_DBM.GetEntries( aCategories, ref db.entries, true );

                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.INNE;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
                }
                else
                {
                    // SOFY/SOFKI/NERKI
                    scr_DBM.GetEntries( DatabaseObject.Category.SOFY, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.SOFY;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // KRZESLA
                    scr_DBM.GetEntries( DatabaseObject.Category.KRZESLA, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.KRZESLA;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // STOLY
                    scr_DBM.GetEntries( DatabaseObject.Category.STOLY, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.STOLY;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // SZAFY
                    scr_DBM.GetEntries( DatabaseObject.Category.SZAFY, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.SZAFY;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // LOZKA
                    scr_DBM.GetEntries( DatabaseObject.Category.LOZKA, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.LOZKA;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // ARMATURA
                    scr_DBM.GetEntries( DatabaseObject.Category.ARMATURA, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.ARMATURA;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // KOMINKI
                    scr_DBM.GetEntries( DatabaseObject.Category.KOMINKI, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.KOMINKI;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // RTV
                    scr_DBM.GetEntries( DatabaseObject.Category.RTV, ref db.entries, true );
                    if (db.entries.Count > 0)
                    {
                        db.category = DatabaseObject.Category.RTV;
                        database.Add(db);
                        db.entries = new List<DatabaseEntry>();
                    }

                    // KUCHNIE
                    scr_DBM.GetEntries( DatabaseObject.Category.KUCHNIE, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.KUCHNIE;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // Refrigerators
                    scr_DBM.GetEntries( DatabaseObject.Category.LODOWKI, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.LODOWKI;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // LAMPY/PLAFONIERY/LAMPY_STOJACE/LAMPY_WOTONINE
                    scr_DBM.GetEntries( DatabaseObject.Category.OSWIETLENIE, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.OSWIETLENIE;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
 
                    // Others
                    scr_DBM.GetEntries( DatabaseObject.Category.INNE, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.INNE;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }

                    // POLKI
                    scr_DBM.GetEntries( DatabaseObject.Category.POLKI, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.POLKI;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }

                    // AGD
                    scr_DBM.GetEntries( DatabaseObject.Category.AGD, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.AGD;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }

                    // LAWY
                    scr_DBM.GetEntries( DatabaseObject.Category.LAWY, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.LAWY;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }

                    // BIURKA
                    scr_DBM.GetEntries( DatabaseObject.Category.BIURKA, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.BIURKA;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }

                    // REGALY
                    scr_DBM.GetEntries( DatabaseObject.Category.REGALY, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.REGALY;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }

                    // KOMODY
                    scr_DBM.GetEntries( DatabaseObject.Category.KOMODY, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.KOMODY;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }

                    // KONTENERY
                    scr_DBM.GetEntries( DatabaseObject.Category.KONTENERY, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.KONTENERY;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }

                    // ROSLINY
                    scr_DBM.GetEntries( DatabaseObject.Category.ROSLINY, ref db.entries, true );
                    if ( db.entries.Count > 0 )
                    {
                        db.category = DatabaseObject.Category.ROSLINY;
                        database.Add( db );
                        db.entries = new List<DatabaseEntry>();
                    }
                }
 
                // Querry all images from DB list for WWW loading
                for ( int i = 0; i < database.Count; ++i )
                {
                    for ( int j = 0; j < database[i].entries.Count; ++j )
                    {
                        if ( database[i].entries[j].IsThumbnailDownloaded() != true )
                        {
                            database[i].entries[j].StartDownloadingThumbnail( true );
                        }
                    }
                }
            }
        }
        else if ( newMode == Mode.ReplaceSelected )
        {
            // Requires a non-empty selection whose first object has a DatabaseObject. The tab used
            // comes from that object's category.
            DatabaseObject scr_DBO = selection[0].GetComponent<DatabaseObject>();
            int nr = GetCategoryNr( scr_DBO.GetCategory() );
 
            categorySelectedNr = nr;
 
            // In single-category mode the matching tab's entries are fetched again with the last
            // argument false, then its thumbnails are requested. nr must be a valid tab index for
            // this to work.
            if ( useCustomCategories == false )
            {
                scr_DBM.GetEntries( scr_DBO.GetCategory(), ref db.entries, false );
                db.category = scr_DBO.GetCategory();
 
                database[nr] = db;
 
                for ( int j = 0; j < database[nr].entries.Count; ++j )
                {
                    if ( database[nr].entries[j].IsThumbnailDownloaded() != true )
                    {
                        database[nr].entries[j].StartDownloadingThumbnail( true );
                    }
                }
            }
        }
    }
 
    /// <summary>
    /// Returns index of given category in the current database. Returns -1 if not found.
    /// </summary>
    private int GetCategoryNr( DatabaseObject.Category categoryToFind )
    {
        // In grouped mode the second category of each group is mapped to the tab that holds it;
        // for example, LAWY maps to STOLY and AGD to INNE. The result is the first matching tab
        // index, or -1 if there is none.
        if ( database.Count > 0 )
        {
            if ( useCustomCategories == true )
            {
                if ( categoryToFind == DatabaseObject.Category.LAWY )
                {
                    categoryToFind = DatabaseObject.Category.STOLY;
                }
                else if ( categoryToFind == DatabaseObject.Category.KOMODY )
                {
                    categoryToFind = DatabaseObject.Category.SZAFY;
                }
                else if ( categoryToFind == DatabaseObject.Category.POLKI )
                {
                    categoryToFind = DatabaseObject.Category.REGALY;
                }
                else if ( categoryToFind == DatabaseObject.Category.AGD )
                {
                    categoryToFind = DatabaseObject.Category.INNE;
                }
            }
 
            for ( int i = 0; i < database.Count; ++i )
            {
                if ( database[i].category == categoryToFind )
                {
                    return i;
                }
            }
            return -1;
        }
 
        return -1;
    }
 
    public Mode GetMode()
    {
        return mode;
    }
 
    public int GetCategoriesCount()
    {
        if ( database != null )
        {
            return database.Count;
        }
 
        return 0;
    }
 
    public string GetCategoryName( int categoryNr )
    {
        // Builds the text key from the enum name; for example, category SOFY looks up "Cat_SOFY".
        return Texts.Get( "Cat_" + database[categoryNr].category );
    }
 
    public int GetEntriesCount( int categoryNr )
    {
        // categoryNr must be a valid tab index; a null entry list counts as zero entries.
        if ( database[categoryNr].entries != null )
        {
            return database[categoryNr].entries.Count;
        }
        return 0;
    }
 
    public bool IsThumbnailDownloaded( int categoryNr, int entryNr )
    {
        if ( database[categoryNr].entries != null )
        {
            // An entryNr at or beyond the entry count gives false instead of an indexing error.
            if ( entryNr < database[categoryNr].entries.Count )
            {
                return database[categoryNr].entries[entryNr].IsThumbnailDownloaded();
            }
        }
 
        return false;
    }
 
    public Texture2D GetThumbnail( int categoryNr, int entryNr )
    {
        if ( database[categoryNr].entries != null )
        {
            // An entryNr at or beyond the entry count gives null.
            if ( entryNr < database[categoryNr].entries.Count )
            {
                return database[categoryNr].entries[entryNr].GetThumbnail();
            }
        }
 
        return null;
    }
 
    /// <summary>
    /// Enables or disables furnishings instances.
    /// </summary>
    public void EnableFurnishings( bool enable )
    {
        // Passing true includes inactive objects, so a call with true can find and show objects
        // that an earlier call hid.
        DatabaseObject[] adbo = GetComponentsInChildren<DatabaseObject>( true );
        for ( int i = 0; i < adbo.Length; ++i )
        {
            adbo[i].gameObject.SetActive( enable );
        }
    }
 
    /// <summary>
    /// Removes all furnishing instances.
    /// </summary>
    public void ClearAllFurnishings()
    {
        // DestroyImmediate removes the objects at once, so LoadFromBuffer can rebuild straight
        // away in the same call.
        DatabaseObject[] adbo = GetComponentsInChildren<DatabaseObject>( true );
        for ( int i = 0; i < adbo.Length; ++i )
        {
            DestroyImmediate( adbo[i].gameObject );
        }
        isObjectAdded = false;
    }
    
    /// <summary>
    /// Removes all furnishings of the given category.
    /// </summary>
    public void ClearFurnishings( DatabaseObject.Category category )
    {
        DatabaseObject[] adbo = GetComponentsInChildren<DatabaseObject>( true );
        for ( int i = 0; i < adbo.Length; ++i )
        {
            if ( adbo[i].GetCategory() == category )
            {
                DestroyImmediate( adbo[i].gameObject );
            }
        }
        // Destroyed children are already gone because DestroyImmediate was used, so childCount is
        // current here.
        if(transform.childCount == 0) isObjectAdded = false;
    }
 
    public void Hide1FloorFurnishings( bool hide, float ceilingHeight )
    {
        // Only active objects are found here. For each one above ceilingHeight, only the first
        // Renderer in its hierarchy is switched.
        DatabaseObject[] adbo = GetComponentsInChildren<DatabaseObject>();
        for ( int i = 0; i < adbo.Length; ++i )
        {
            if ( adbo[i].transform.position.y > ceilingHeight )
            {
                Renderer cmp_Renderer = adbo[i].GetComponentInChildren<Renderer>();
                cmp_Renderer.enabled = !hide;
            }
        }
    }
 
    /// <summary>
    /// Creates a serialized string of all furnishings in the world.
    /// </summary>
    public string GetSaveData()
    {
        // Each record has the form ` DBO2 "A1" 1 0 2 0 90 0 1 1 1 `: the quoted ID, then world
        // position, world Euler angles and local scale. Numbers use C#'s default string
        // conversion.
        string sBuffer = string.Empty;
 
        DatabaseObject[] adbo = GetComponentsInChildren<DatabaseObject>();
 
        for ( int i = 0; i < adbo.Length; ++i )
        {
            GameObject go = adbo[i].gameObject;
 
            if ( adbo[i] != null )
            {
                Vector3 vTempPos = go.transform.position;
                Vector3 vTempRot = go.transform.eulerAngles;
                Vector3 vTempScale = go.transform.localScale;
 
                sBuffer += " DBO2 \"" + adbo[i].GetDatabaseID() + "\" "
                           + vTempPos.x + " " + vTempPos.y + " " + vTempPos.z + " " 
                           + vTempRot.x + " " + vTempRot.y + " " + vTempRot.z + " " 
                           + vTempScale.x + " " + vTempScale.y + " " + vTempScale.z + " ";
            }
        }
 
        return sBuffer;
    }
 
    /// <summary>
    /// Loads furnishings from given serialized buffer
    /// </summary>
    public void LoadFromBuffer( string sBuffer )
    {
        // Wraps the string in a TextParser and passes it to the overload that does the parsing.
        TextParser scr_TP = new TextParser();
        scr_TP.LoadFromBuffer( sBuffer );
 
        LoadFromBuffer( ref scr_TP );
    }
 
    public void LoadFromBuffer( ref TextParser tp )
    {
        int id = 0;
        // Existing furnishings are removed first, so loading replaces the scene's furnishings
        // instead of adding to them.
        ClearAllFurnishings();
 
        // Reading starts after the ")Furnishings" token and stops at "(Furnishings" or at the end
        // of the buffer. Tokens other than DBO2 are skipped.
        tp.ForwardTo( ")Furnishings" );
        while ( tp.Next() )
        {
            if ( tp.IsToken( "(Furnishings" ) )
            {
                return;
            }
            else if ( tp.IsToken( "DBO2" ) )
            {
                tp.Next();
                string sId = tp.GetToken();
 
                tp.Next();
                Vector3 vTempPos = tp.GetVector3();
 
                tp.Next();
                Vector3 vTempRot = tp.GetVector3();
 
                tp.Next();
                Vector3 vTempScale = tp.GetVector3();
 
                // Creates an empty placeholder; loading its content is handed to its
                // DatabaseObject. Local scale is set before parenting, and Unity keeps the world
                // transform when the parent changes, so the saved scale acts as a world scale.
                // Position and Euler angles are set after parenting and are world values.
                GameObject temp = new GameObject( "Preload_" + id );
                temp.transform.localScale = vTempScale;
                temp.transform.parent = transform;
                temp.transform.position = vTempPos;
                temp.transform.eulerAngles = vTempRot;
 
                DatabaseObject newObject = temp.AddComponent<DatabaseObject>();
                newObject.SetDatabaseID( sId );
                newObject.StartLoading();
                newObject.SetTargetParent( transform );
            }
        }
    }
 
    private bool IsSelected( GameObject go )
    {
        return selection.Contains( go );
    }
 
    public void ReflectFurnishings( Vector3 newScale )
    {
        // Scaling the parent scales every furnishing under it; for example, (-1,1,1) mirrors them
        // along X.
        transform.localScale = newScale;
    }
 
    /// <summary>
    /// Returns true if any selected object (when exactly one object is selected) or hightlighted object has material variants. Otherwise returns false.
    /// </summary>
    public bool AreMaterialVariantsAvailable()
    {
        return ( MaterialVariantsCount() > 0 );
    }
 
    /// <summary>
    /// Returns material variants count if any selected object (when exactly one object is selected) or hightlighted object has. Otherwise returns -1.
    /// </summary>
    public int MaterialVariantsCount()
    {
        // Gives -1 when nothing is highlighted and the selection does not hold exactly one object.
        // Gives 0 when the chosen object has no MaterialVariants; otherwise the number of variant
        // materials.
        if ( highlightedObject != null )
        {
            scr_MV = highlightedObject.GetComponentInChildren<MaterialVariants>();
        }
        else if ( selection.Count == 1 )
        {
            scr_MV = selection[0].GetComponentInChildren<MaterialVariants>();
        }
        else return -1;
 
        if ( scr_MV != null )
        {
            return scr_MV.m_Materials.Length;
        }
 
        return 0;
    }
 
    /// <summary>
    /// Return the icon of the material variant (when exactly one object is selected or hightlighted object.) Otherwise returns null.
    /// </summary>
    public Texture GetMaterialVariantIcon( int nr )
    {
        if ( highlightedObject != null )
        {
            scr_MV = highlightedObject.GetComponentInChildren<MaterialVariants>();
        }
        else if ( selection.Count == 1 )
        {
            scr_MV = selection[0].GetComponentInChildren<MaterialVariants>();
        }
        else return null;
 
        // An nr at or beyond the number of variants gives null.
        if ( scr_MV != null && scr_MV.m_Materials.Length > nr )
        {
            return scr_MV.m_Materials[nr].mainTexture;            
        }
 
        return null;
    }
    
    public Color GetMaterialVariantColor( int nr )
    {
        if ( highlightedObject != null )
        {
            scr_MV = highlightedObject.GetComponentInChildren<MaterialVariants>();
        }
        else if ( selection.Count == 1 )
        {
            scr_MV = selection[0].GetComponentInChildren<MaterialVariants>();
        }
        else return Color.clear;
 
        // An nr at or beyond the number of variants gives Color.clear.
        if ( scr_MV != null && scr_MV.m_Materials.Length > nr )
        {
            return scr_MV.m_Materials[nr].color;
        }
 
        return Color.clear;
    }
 
    /// <summary>
    /// Swaps, on every non-marker renderer, each material whose name contains
    /// m_sReplacedMaterialName for variant nr. Renderer.materials gives per-renderer instances
    /// named like "X (Instance)", so names are matched with Contains, not equality. The array is a
    /// copy, so it must be assigned back to take effect.
    /// </summary>
    public bool ApplyMaterialVariant( int nr )
    {
        Renderer[] arrRenderers = null;
 
        if ( highlightedObject != null )
        {
            scr_MV = highlightedObject.GetComponentInChildren<MaterialVariants>();
 
            if ( scr_MV != null && scr_MV.m_Materials.Length > nr )
            {
                arrRenderers = highlightedObject.GetComponentsInChildren<Renderer>( true );
            }
            else return false;
        }
        else if ( selection.Count == 1 )
        {
            scr_MV = selection[0].GetComponentInChildren<MaterialVariants>();
            
            if ( scr_MV != null && scr_MV.m_Materials.Length > nr )
            {
                arrRenderers = selection[0].GetComponentsInChildren<Renderer>( true );
            }
            else return false;
        }
        else return false;
 
        
        for ( int i = 0; i < arrRenderers.Length; ++i )
        {
            // Skips the "!selection" marker and its direct children, so the selection marker keeps
            // the selection material.
            if ( arrRenderers[i].gameObject.name != "!selection" && arrRenderers[i].transform.parent.name != "!selection" )
            {
                Material[] arrMaterials = arrRenderers[i].materials;
                for ( int j = 0; j < arrMaterials.Length; ++j )
                {
                    if ( arrMaterials[j].name.Contains( scr_MV.m_sReplacedMaterialName ) )
                    {
                        arrMaterials[j] = scr_MV.m_Materials[nr];
                    }
                }
 
                arrRenderers[i].materials = arrMaterials;
            }
        }
 
        // Storing the new material's name makes the next call find and replace the variant just
        // applied, not the original material.
        scr_MV.m_sReplacedMaterialName = scr_MV.m_Materials[nr].name;
 
        return true;
    }
}
