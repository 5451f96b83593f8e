// The main program's flat scenes (named in Data/XMLs/main_flats.xml): a root with FlatInfo and the
// children the XML names, blank art.
using UnityEngine;
using static Example.MainScene;

namespace Example
{
    public static class MainFlats
    {
        /// <summary>
        /// Registers the two flat scenes under indexes 1 and 2. Each lambda runs Build only when
        /// its scene is loaded, and both scenes share one layout that differs only by root name and
        /// shift. MainScene.Register calls this after registering the layers, and Build's layer
        /// lookup depends on that.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("MainFlatA", 1, () => Build("House_78_A", 0f));
            Engine.RegisterScene("MainFlatB", 2, () => Build("House_97_B", 1f));
        }

        /// <summary>
        /// Builds one flat's whole hierarchy under a single root placed at x = shift × 40. Flat A
        /// (shift 0) sits at the origin and flat B (shift 1) at x = 40, so their 40-wide ground
        /// plates span -20..20 and 20..60 and do not overlap.
        /// </summary>
        static void Build(string rootName, float shift)
        {
            // The layer index is looked up by name, so it follows whatever number the layer was
            // registered under. The edit elements and the info board go on it.
            int custom = LayerMask.NameToLayer("Customizable");
            GameObject root = new GameObject(rootName);
            root.transform.position = new Vector3(shift * 40f, 0f, 0f);
            root.AddComponent<FlatInfo>();

            CameraOrbitPoint orbit = Child("orbit point", root).AddComponent<CameraOrbitPoint>();
            orbit.transform.localPosition = new Vector3(0f, 2f, 0f);
            // The main orbit sits two units above the root, starting at radius 20 and bounded to
            // 10..30.
            orbit.radius = 20f; orbit.radiusMin = 10f; orbit.radiusMax = 30f; orbit.enterAngle = 30f;
            CameraOrbitPoint mini = Child("mini orbit point", root).AddComponent<CameraOrbitPoint>();
            mini.transform.localPosition = new Vector3(2f, 1f, 2f);
            // This point is passed to the walls element below, which makes that element indoor.
            // Its radius is 4 within 2..6.
            mini.radius = 4f; mini.radiusMin = 2f; mini.radiusMax = 6f; mini.height = 0.5f;
            CameraOrbitPoint gizmoPoint = Child("gizmo point", root).AddComponent<CameraOrbitPoint>();
            gizmoPoint.type = CameraOrbitPoint.OrbitPointType.TopView;
            gizmoPoint.transform.localRotation = Quaternion.AngleAxis(180f, Vector3.right);   // up points down: the top view looks from above
            // The top view orbits farther out, at radius 40 within 20..60.
            gizmoPoint.radius = 40f; gizmoPoint.radiusMin = 20f; gizmoPoint.radiusMax = 60f;
            AreaGizmoSetter setter = Child("gizmo setter", root).AddComponent<AreaGizmoSetter>();
            setter.width = 24f; setter.height = 18f;

            GameObject fps = Child("fps", root);
            Child("start position", fps).transform.localPosition = new Vector3(0f, 1f, -3f);
            GameObject trigger = Child("trigger entrance", Child("triggers", root));
            trigger.transform.localPosition = new Vector3(0f, 1f, -5f);
            BoxCollider tc = trigger.AddComponent<BoxCollider>();
            // As a trigger, it reports entries without blocking movement. It sits one unit up at z
            // = -5, in the facade's plane.
            tc.isTrigger = true;
            trigger.AddComponent<TriggerBehaviour>();

            Child("car_paths", root);
            GameObject tour = Child("tour", root);
            var points = new GameObject[4];
            Vector3[] at = { new Vector3(0f, 1.6f, -8f), new Vector3(4f, 1.6f, -4f), new Vector3(4f, 1.6f, 4f), new Vector3(-4f, 1.6f, 4f) };
            for (int i = 0; i < 4; i++)
            {
                points[i] = Child("tour point " + i, tour);
                points[i].transform.localPosition = at[i];
                // Of the four tour points, only the third (index 2) pauses.
                points[i].AddComponent<AnimationPointBehaviour>().pauseInPoint = i == 2;
            }
            // The container is added after the points exist, so its array holds all four.
            // distanceFactor gives one factor per point, all 1.
            CameraAnimationPointsContainer capc = tour.AddComponent<CameraAnimationPointsContainer>();
            capc.cameraAnimationPoints = points;
            capc.distanceFactor = new[] { 1f, 1f, 1f, 1f };
            capc.speed = 3f;
            capc.rewindEnabled = true;

            // The house: edit elements (outdoor group 0, indoor group 1).
            GameObject house = Child("house", root);
            // The arguments after the layer are the colour option set, the starting dye option and
            // the mini orbit. The facade uses set 0, dye 0 and no mini orbit, so it stays outdoor.
            Element("facade", house, new Vector3(0f, 1.5f, -5f), new Vector3(10f, 3f, 0.2f), FlatDB.FlatElementType.Wall, custom, 0, 0, null);
            GameObject roof = Child("roof", house);
            Element("roof tiles", roof, new Vector3(0f, 6.5f, 0f), new Vector3(10f, 0.3f, 10f), FlatDB.FlatElementType.Roof, custom, 1, 0, null);
            Element("floor", house, new Vector3(0f, 0.05f, 0f), new Vector3(9.6f, 0.1f, 9.6f), FlatDB.FlatElementType.Floor, custom, 2, 1, null);
            // The walls are the only element given a mini orbit, so Element marks them indoor with
            // the camera set in position.
            Element("walls", house, new Vector3(-4.8f, 1.5f, 0f), new Vector3(0.2f, 3f, 9.6f), FlatDB.FlatElementType.Wall, custom, 0, 2, mini.gameObject);
            // Only flat A gets the info board. The test compares against the root name passed in
            // Register.
            if (rootName == "House_78_A")
            {
                // Flat A's info board by the house (group 0's last element): an Info element, no options; picked, it opens the info panel.
                GameObject board = Child("info_board", root);
                board.layer = custom;
                board.transform.localPosition = new Vector3(2f, 1f, 8f);
                // The board's mesh child carries the collider and shares the board's layer.
                Cube("info_board mesh", board, Vector3.zero, new Vector3(1.2f, 0.8f, 0.1f), custom, true);
                board.AddComponent<FlatElementInfo>().type = FlatDB.FlatElementType.Info;
            }
            // The floor shows its visuals (set 0) and is looked at on foot from a start point with the walk map 0.
            FlatElementInfo floor = house.transform.Find("floor").GetComponent<FlatElementInfo>();
            // These flags are set after Element, which left isIndoor and setCameraInPosition false
            // because the floor has no mini orbit. Find searches only the house's direct children,
            // which is where Element put "floor".
            floor.showVisuals = floor.isIndoor = floor.setCameraInPosition = true;
            floor.firstVisualsSetNr = 0;
            GameObject floorView = Child("floor view", fps);
            floorView.transform.localPosition = new Vector3(3f, 1f, 3f);
            floorView.AddComponent<StartPoint>().mapID = 0;
            floor.fpsStartPoint = floorView.transform;
            GameObject first = Child("first floor", house);
            // The walls are 3 high and centred at 1.5, so their top is at 3.0. This 0.1-thick
            // slab, centred at 3.05, spans 3.0 to 3.1 and rests on them. It has layer 0 and no
            // FlatElementInfo, so it is not an edit element.
            Cube("first floor slab", first, new Vector3(0f, 3.05f, 0f), new Vector3(9.6f, 0.1f, 9.6f), 0, true);
            GameObject furniture = Child("furniture", house);
            Cube("sofa", furniture, new Vector3(1f, 0.4f, 1f), new Vector3(2f, 0.8f, 0.9f), 0, true);
            // The staged furnishings, hide element 2: the furnishings menu hides them, and shown again they switch the visitor's furnishings off.
            Cube("dining table", Child("arrangement", house), new Vector3(-3f, 0.4f, 3f), new Vector3(1.6f, 0.8f, 0.9f), 0, false);
            GameObject surroundings = Child("surroundings", root);
            // The neighbour is 8 wide and centred at x = 20, so it spans 16..24 and reaches past
            // the ground plate's edge at 20.
            Cube("neighbour house", surroundings, new Vector3(20f, 3f, 0f), new Vector3(8f, 6f, 8f), 0, true);
            // The plate is 0.1 thick and centred at -0.05, so its top is at 0, level with the
            // floor element's underside (centre 0.05, thickness 0.1).
            Cube("ground", root, new Vector3(0f, -0.05f, 0f), new Vector3(40f, 0.1f, 40f), 0, true);
            // Extras and editors are added last, once every object above exists under the root.
            MainExtras.BuildFlat(root);
            MainEditors.Flat(root);
        }

        /// <summary>
        /// Creates an empty element at pos with a collider-carrying mesh child of the given size.
        /// The FlatElementInfo on the element gets one changeable material slot (index 0), colour
        /// set colorSet starting at option 0, dye set 0 starting at option dye, and a fixed orbit
        /// radius of 15 and height of 3.
        /// </summary>
        static void Element(string name, GameObject parent, Vector3 pos, Vector3 size, FlatDB.FlatElementType type, int layer, int colorSet, int dye, GameObject miniOrbit)
        {
            // The collider sits on a child of the element; FlatElementInfo is on the element.
            GameObject go = Child(name, parent);
            go.layer = layer;
            go.transform.localPosition = pos;
            // The material is named after the element plus "_mat", not after the mesh child.
            Cube(name + " mesh", go, Vector3.zero, size, layer, true, name + "_mat");
            FlatElementInfo fei = go.AddComponent<FlatElementInfo>();
            fei.type = type;
            fei.changeableMaterials = new[] { 0 };
            fei.useColorOptions = true;
            fei.activeColorOptionSet = colorSet;
            fei.activeColorOption = 0;
            fei.useDyeOptions = true;
            fei.activeDyeOptionSet = 0;
            fei.activeDyeOption = dye;
            fei.orbitCameraRadius = 15f;
            fei.orbitCameraHeight = 3f;
            fei.miniOrbitPoint = miniOrbit;
            fei.setCameraInPosition = fei.isIndoor = miniOrbit != null;   // an indoor element shown from its mini orbit
            // This lists the same slot 0 as the FlatElementInfo, but as a separate array instance.
            go.AddComponent<ChangeableMaterials>().changeableMaterials = new[] { 0 };
        }
    }
}
