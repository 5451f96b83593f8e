// The main program's scene extras (jobs M18-M21): the objects a scene holds for the screenshot
// plug-in and tools, the chat, the custom furniture creator and the scene extras. Components that
// only one client's scene has are added behind the host option `--extras NAME`:
//   traffic  cars on the flats' waypoints      avatar  the talking avatar by house A
//   barn     the custom furniture creator makes barns (its inspector's object mode)
//   lightmapper  the flat lightmapper tool (keys I, L)   thumbnails  the thumbnail tool scene instead of scene 0
//   tester   the performance tester's hot-keys (F1-F6) in each flat and the FPS counter (RightShift+RightAlt+F)
//   alledor, weldara (with Sysatra's schemes), fennotix, zennetra, torronix, michalowice, embedded  the client
//            overlays in flat A (these scenes have no flat editor)
//   triggers the hall's room trigger, the FOV values and the front door   sounds  ambient sounds and the audio panel
//   temperature  the temperature zone by the entrance (with Zennetra's overlay)
//   items    the items test room in flat A (shown in the walk view): place, select, turn, move and delete items
using System.Collections.Generic;
using UnityEngine;
using static Example.MainScene;

namespace Example
{
    public static class MainExtras
    {
        /// <summary>The `--extras NAME` options given to the host.</summary>
        public static readonly HashSet<string> Options = new HashSet<string>();

        /// <summary>Scene 0's extras (called from MainScene.Build).</summary>
        public static void Build(GameObject cam)
        {
            // The screenshot plug-in; its upload folder is the GUI's upload path.
            new GameObject("MegaGrab").AddComponent<MegaGrab>().uploadPath = "http://www.planner-host.example/upload/";

            if (Options.Contains("traffic")) GameObject.Find("Cars Controller").GetComponent<CarsController>().cars = new[] { Car("car_sedan"), Car("car_van") };
            if (Options.Contains("avatar")) Avatar(cam);
            FurnitureCreator(cam);
            if (Options.Contains("lightmapper")) new GameObject("Flat Lightmapper").AddComponent<FlatLightmapper>();
            if (Options.Contains("tester")) new GameObject("FPS").AddComponent<MyFPS>().textStyle.fontSize = 12;
            // The client scenes with these overlays have no flat editor (their menus draw only without one).
            if (Options.Contains("temperature")) Options.Add("zennetra");   // the temperature image hides Zennetra's overlay
            if (Options.Contains("sounds")) AmbientSounds();
            if (Options.Contains("triggers")) { MainCameraBehaviour mcam = cam.GetComponent<MainCameraBehaviour>(); mcam.indoorFOV = 90; mcam.outdoorFOV = 60; }
            if (Options.Contains("torronix")) GameObject.Find("Main Controller").GetComponent<MainControllerBehaviour>().startingViewMode = MainControllerBehaviour.StartingViewMode.Anim;   // its panel guides the tour
            if (Options.Contains("weldara")) cam.GetComponent<MainCameraBehaviour>().loopAnimation = false;   // its tour ends in the walk view
            if (Options.Overlaps(WithoutFlatEditor)) Object.DestroyImmediate(GameObject.Find("Flat Editor"));
        }

        static readonly string[] WithoutFlatEditor = { "alledor", "weldara", "fennotix", "zennetra", "torronix", "michalowice", "embedded", "temperature" };

        /// <summary>The thumbnail tool's scene (`--extras thumbnails`, built instead of scene 0): the
        /// maker with its camera and the objects to photograph, one per root; the pictures go to
        /// Data/Thumbnails.</summary>
        public static void Thumbnails()
        {
            GameObject maker = new GameObject("Thumbnail Maker");
            Child("Camera", maker).AddComponent<Camera>();
            maker.AddComponent<ThumbnailMaker>();
            Cube("Floor_Oak", null, Vector3.zero, new Vector3(1f, 0.02f, 1f), 0, false);
            Cube("Armchair", null, new Vector3(3f, 0.45f, 0f), new Vector3(0.8f, 0.9f, 0.8f), 0, false);
            GameObject lamp = new GameObject("Lamp");
            lamp.transform.position = new Vector3(-3f, 0f, 0f);
            Cube("stand", lamp, new Vector3(0f, 0.8f, 0f), new Vector3(0.05f, 1.6f, 0.05f), 0, false);
            Cube("shade", lamp, new Vector3(0f, 1.6f, 0f), new Vector3(0.4f, 0.3f, 0.4f), 0, false);
        }

        /// <summary>A flat scene's extras (called from MainFlats.Build).</summary>
        public static void BuildFlat(GameObject root)
        {
            if (Options.Contains("traffic")) Waypoints(root.transform.Find("car_paths").gameObject);
            if (root.name == "House_78_A") Overlays(root);
            if (Options.Contains("items") && root.name == "House_78_A") ItemsTestRoom(root);
            if (Options.Contains("triggers")) TriggersAndDoor(root);
            if (Options.Contains("temperature") && root.name == "House_78_A")
            {
                // The zone by the entrance: in the walk view its box offers the wall's temperatures
                // (the house walls swapped for the temperature wall) and the full-screen images.
                GameObject zone = Child("temperature zone", root);
                zone.transform.localPosition = new Vector3(0f, 1f, -3f);
                zone.transform.localScale = new Vector3(3f, 2f, 3f);
                zone.AddComponent<BoxCollider>().isTrigger = true;
                TemperatureDistributionBehaviour td = zone.AddComponent<TemperatureDistributionBehaviour>();
                td.houseWalls = new[] { root.transform.Find("house/walls").gameObject };
                td.tempWall = Cube("temperature wall", root, new Vector3(-4.8f, 1.5f, 0f), new Vector3(0.2f, 3f, 9.6f), 0, false);
                TemperatureDistributionImageBehaviour ti = zone.AddComponent<TemperatureDistributionImageBehaviour>();
                ti.tempImage = new Texture2D(4, 2) { name = "temperature_image" };
                ti.valuationImage = new Texture2D(4, 2) { name = "valuation_image" };
                ti.exitIcon = new Texture2D(2, 2) { name = "icon_exit" };
                ti.transparentLabel = new Texture2D(2, 2) { name = "transparent_logo" };
                ti.scrPECB = root.transform.Find("zennetra").GetComponent<ZennetraExtraContentBehaviour>();
            }
            if (Options.Contains("sounds"))
            {
                // The audio panel (bottom right): its own music, paused and played again.
                GameObject panel = Child("audio panel", root);
                AudioSource music = panel.AddComponent<AudioSource>();
                music.clip = new AudioClip { name = "panel_music" };
                music.loop = true;
                panel.AddComponent<AudioPanelBehaviour>();
            }
            // The wall the custom cabinets hang on: the anchor runs along its forward, its length the z scale.
            GameObject anchor = Child("cabinet_anchor", root);
            anchor.transform.localPosition = new Vector3(-4.68f, 0f, -4.8f);
            anchor.transform.localScale = new Vector3(1f, 1f, 9.6f);
            Cube("cabinet_wall", anchor, new Vector3(0f, 1.5f, 0.5f), new Vector3(0.02f, 3f, 1f), LayerMask.NameToLayer("Ignore Raycast"), true);   // only the picker's ray sees it
            if (Options.Contains("tester"))
            {
                PerformenceTesterBehaviour pt = Child("performance tester", root).AddComponent<PerformenceTesterBehaviour>();
                pt.objectsWithNormals = new[] { "sofa" };
                pt.scrGUIB = GameObject.Find("GUI").GetComponent<GuiBehaviour>();
                pt.surroundings = root.transform.Find("surroundings").gameObject;
                pt.furnishingsName = "furniture";
                pt.vegetationName = "garden";
                pt.mirrorsName = "mirror";
                root.transform.Find("house/furniture/sofa").GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Bumped Diffuse");
                for (int i = 0; i < 2; i++) Cube("mirror", root, new Vector3(-4.6f, 1.5f, i * 2f), new Vector3(0.02f, 1f, 0.6f), 0, false);
            }
        }

        // ---- ambient sounds (`--extras sounds`): the ground's loop fades out with the camera's height, the
        // sky's in; the controller plays them once the flat is shown, the bottom bar's sound button stops
        // and plays them (the listener's volume) ----
        static void AmbientSounds()
        {
            GameObject go = new GameObject("Ambient Sounds");
            go.SetActive(false);   // Awake wants the sources set
            AmbientSounds a = go.AddComponent<AmbientSounds>();
            a.ground.ambient = Child("ground", go).AddComponent<AudioSource>();
            a.ground.ambient.clip = new AudioClip { name = "birds" };
            a.ground.range = 10f;
            a.sky.ambient = Child("sky", go).AddComponent<AudioSource>();
            a.sky.ambient.clip = new AudioClip { name = "wind" };
            a.sky.centrum = 20f;
            a.ground.ambient.loop = a.sky.ambient.loop = true;
            go.SetActive(true);
        }

        // ---- the items test room (`--extras items`, flat A): shown in the walk view, ahead and left of the
        // start position (the kitchen is on the right): a floor and two walls; the icons place a table on the
        // floor (or on an item) and a picture on a wall ----
        static void ItemsTestRoom(GameObject root)
        {
            GameObject room = Child("items test room", root);
            Cube("room floor", room, new Vector3(-1.6f, 0.12f, -0.5f), new Vector3(3f, 0.02f, 3.6f), 0, true).tag = "Floor";
            Cube("room wall", room, new Vector3(-1.6f, 1.25f, 1.35f), new Vector3(3f, 2.3f, 0.1f), 0, true).tag = "Wall";
            Cube("room wall left", room, new Vector3(-3.15f, 1.25f, -0.5f), new Vector3(0.1f, 2.3f, 3.6f), 0, true).tag = "Wall";
            ItemsControllerBehaviour ic = Child("Items Controller", root).AddComponent<ItemsControllerBehaviour>();
            ic.items = new[] { Item("Table", ItemBehaviour.Orientation.Vertical, new Vector3(0f, 0.385f, 0f), new Vector3(0.8f, 0.75f, 0.8f)),
                               Item("Picture", ItemBehaviour.Orientation.Horizontal, new Vector3(0f, 0f, 0.02f), new Vector3(0.6f, 0.4f, 0.02f)) };
            ic.itemsIcons = new Texture[] { new Texture2D(2, 2) { name = "item_table" }, new Texture2D(2, 2) { name = "item_picture" } };
            ic.testRoom = room;
            ic.gameObject.AddComponent<ItemsTestRoomReadout>();
        }

        /// <summary>An item prefab: the root with ItemBehaviour, its body a trigger (kinematic body, tag "Item")
        /// just off the root's base (the floor or wall it is put on).</summary>
        static GameObject Item(string name, ItemBehaviour.Orientation orientation, Vector3 bodyAt, Vector3 size)
        {
            GameObject item = new GameObject(name);
            item.SetActive(false);
            item.AddComponent<ItemBehaviour>().orientation = orientation;
            GameObject body = Cube("body", item, bodyAt, size, 0, true);
            body.tag = "Item";
            body.GetComponent<BoxCollider>().isTrigger = true;
            body.AddComponent<Rigidbody>().isKinematic = true;
            body.AddComponent<ItemBodyBehaviour>();
            return Prefab(item);
        }

        // ---- triggers and the front door (`--extras triggers`): the entrance's FOV trigger (MainFlats) swaps
        // the walk view's indoor and outdoor FOV; the hall's room trigger picks the walk map of the side left
        // on (1 the front, 2 the back); the front door opens as the camera comes near ----
        static void TriggersAndDoor(GameObject root)
        {
            GameObject hall = Child("trigger hall", root.transform.Find("triggers").gameObject);
            hall.transform.localPosition = new Vector3(0f, 1f, -1.5f);
            hall.transform.localScale = new Vector3(9.6f, 2f, 0.5f);
            hall.AddComponent<BoxCollider>().isTrigger = true;
            TriggerBehaviour tb = hall.AddComponent<TriggerBehaviour>();
            tb.triggerType = TriggerBehaviour.TriggerType.RoomChanger;
            tb.pZroomID = 2;
            tb.mZroomID = 1;
            GameObject door = Child("front door", root);
            door.transform.localPosition = new Vector3(-0.5f, 0f, -5f);
            Cube("door leaf", door, new Vector3(0.5f, 1f, 0f), new Vector3(1f, 2f, 0.05f), 0, false);
            ExternalDoorBehaviour edb = door.AddComponent<ExternalDoorBehaviour>();
            edb.doorStatus = ExternalDoorBehaviour.DoorStatus.Closed;
            edb.openDoorAngle = 90f;
            edb.openCloseTime = 1f;
            edb.openCloseDistance = 2.5f;
        }

        // ---- the client overlays (`--extras alledor|weldara|fennotix|zennetra|torronix|michalowice|embedded`), in flat A ----
        static void Overlays(GameObject root)
        {
            if (Options.Contains("alledor"))
            {
                AlledorExtraContentBehaviour a = Child("alledor", root).AddComponent<AlledorExtraContentBehaviour>();
                a.startPoint = Child("fireplace view", root).transform;
                a.startPoint.localPosition = new Vector3(0f, 1f, 1f);
                a.startPoint.localRotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
                a.fireplaces = new[] { InfoCube("fireplace classic", root, new Vector3(-4.5f, 0.6f, 1f)), InfoCube("fireplace modern", root, new Vector3(-4.5f, 0.6f, 1f)) };
                foreach (GameObject f in a.fireplaces) Cube("zabudowa", f, new Vector3(0f, 0.7f, 0f), new Vector3(1.2f, 0.4f, 0.5f), 0, false);
                a.logoSmall = new Texture2D(2, 2) { name = "alledor_logo" };
            }
            if (Options.Contains("weldara"))
            {
                // WeldaRa's scene: Sysatra's schemes menu (its logo starts the tour) and the overlay.
                SysatraSchemesBehaviour ss = Child("oczyszczalnia_scheme", root).AddComponent<SysatraSchemesBehaviour>();
                ss.schemes = new[] { Cube("heating scheme", root, new Vector3(0f, 0.3f, 0f), new Vector3(9f, 0.05f, 9f), 0, false), Cube("sewage scheme", root, new Vector3(6f, 0.5f, 0f), new Vector3(2f, 1f, 1f), 0, false) };
                ss.logo = new Texture2D(2, 2) { name = "sysatra_logo" };
                ss.isLogoButton = true;
                WeldaRaExtraContentBehaviour w = Child("weldara", root).AddComponent<WeldaRaExtraContentBehaviour>();
                w.fpsStartView = Child("weldara view", root).transform;
                w.fpsStartView.localPosition = new Vector3(5f, 1f, -8f);
                w.grass = new[] { Cube("grass", root, new Vector3(0f, 0.05f, -10f), new Vector3(20f, 0.1f, 6f), 0, false) };
            }
            if (Options.Contains("fennotix"))
            {
                FennotixExtraContentBehaviour f = Child("fennotix", root).AddComponent<FennotixExtraContentBehaviour>();
                GameObject wall = root.transform.Find("house/walls").gameObject;
                f.isolations = new[] { new FennotixExtraContentBehaviour.IsolationGroup { isolationData = new[] {
                    new FennotixExtraContentBehaviour.IsolationData { isolationObject = InfoCube("wall isolation", root, new Vector3(-4.95f, 1.5f, 0f)), houseObjects = new[] { wall } },
                    new FennotixExtraContentBehaviour.IsolationData { isolationObject = InfoCube("roof isolation", root, new Vector3(0f, 6.8f, 0f)) } } } };
            }
            if (Options.Contains("zennetra"))
            {
                ZennetraExtraContentBehaviour z = Child("zennetra", root).AddComponent<ZennetraExtraContentBehaviour>();
                z.audioSource = z.gameObject.AddComponent<AudioSource>();
                z.audioSource.clip = new AudioClip { name = "zennetra_music" };
                z.audioSource.loop = true;
                z.arrows = new[] { Cube("size arrow x", root, new Vector3(0f, 0.1f, -6f), new Vector3(10f, 0.05f, 0.05f), 0, false), Cube("size arrow z", root, new Vector3(6f, 0.1f, 0f), new Vector3(0.05f, 0.05f, 10f), 0, false) };
                z.iconOn = new Texture2D(2, 2) { name = "icon_on" };
                z.iconOff = new Texture2D(2, 2) { name = "icon_off" };
            }
            if (Options.Contains("torronix"))
                Child("torronix", root).AddComponent<TorronixSystemExtraContentBehaviour>().nextIcon = new Texture2D(2, 2) { name = "icon_next" };
            if (Options.Contains("michalowice"))
            {
                MichalowiceExtraContentBehaviour m = Child("360 camera", root).AddComponent<MichalowiceExtraContentBehaviour>();
                m.gameObject.AddComponent<Camera>();
                m.arrowsMaterials = new[] { Cube("arrow", root, new Vector3(0f, 0.1f, -7f), new Vector3(1f, 0.01f, 0.5f), 0, false).GetComponent<Renderer>().sharedMaterial };
                m.animationSpeed = new Vector2(0.5f, 0f);
            }
            if (Options.Contains("embedded"))
            {
                EmbeddedSchemes e = Child("embedded schemes", root).AddComponent<EmbeddedSchemes>();
                GameObject floor = root.transform.Find("house/floor").gameObject;
                e.schemesData = new[] {
                    new SchemeData { schemeObjects = new[] { InfoCube("floor heating", root, new Vector3(0f, 0.05f, 0f)) }, houseObjects = new[] { floor } },
                    new SchemeData { schemeObjects = new[] { InfoCube("sewage pipes", root, new Vector3(3f, -0.5f, 0f)) } } };
            }
        }

        /// <summary>A scheme or fireplace: a cube that shows its info (FlatElementInfo of the Info type) when chosen.</summary>
        static GameObject InfoCube(string name, GameObject root, Vector3 at)
        {
            GameObject go = Cube(name, root, at, new Vector3(1f, 1.2f, 1f), 0, false);
            go.AddComponent<FlatElementInfo>().type = FlatDB.FlatElementType.Info;
            return go;
        }

        // ---- traffic: a road in front of the house, a spawn point and waypoints to a Finish ----
        static void Waypoints(GameObject paths)
        {
            Vector3[] at = { new Vector3(-8f, 0.5f, -15f), new Vector3(8f, 0.5f, -15f), new Vector3(15f, 0.5f, -8f), new Vector3(15f, 0.5f, 8f) };
            var wps = new GameObject[at.Length];
            for (int i = at.Length - 1; i >= 0; i--)
            {
                wps[i] = Child("wp0" + (i + 1) + (i == at.Length - 1 ? "F" : ""), paths);
                wps[i].transform.localPosition = at[i];
                DynamicCarWaypointBehaviour wp = wps[i].AddComponent<DynamicCarWaypointBehaviour>();
                wp.turnRange = 3f;
                wp.carSpeed = i == 2 ? 3f : 5f;
                if (i == at.Length - 1) wps[i].tag = "Finish";
                else wp.neighbors = new[] { wps[i + 1] };
            }
            GameObject spawn = Child("spawn point", paths);
            spawn.transform.localPosition = new Vector3(-18f, 0.5f, -15f);
            DynamicCarSpawnPointBehaviour sp = spawn.AddComponent<DynamicCarSpawnPointBehaviour>();
            sp.nextNeighbor = wps[0];
            sp.numberOfCars = 3;
            sp.carSpeed = 5f;
            sp.timeDelayBase = 2f;
        }

        /// <summary>A car prefab: body and driver meshes, four wheels, a shadow plane and its engine sound.</summary>
        static GameObject Car(string name)
        {
            GameObject car = new GameObject(name);
            car.SetActive(false);
            GameObject meshes = Child("meshes", Child("body", car));
            Cube("body_mesh", meshes, new Vector3(0f, 0.7f, 0f), new Vector3(1.8f, 1f, 4.2f), 0, false);
            Cube("driver", meshes, new Vector3(-0.4f, 1.1f, 0.3f), new Vector3(0.4f, 0.6f, 0.4f), 0, false);
            GameObject wheels = Child("wheels", meshes);
            foreach (string w in new[] { "wheel_fl", "wheel_fr", "wheel_rl", "wheel_rr" })
                Cube("wheel", Child(w, wheels), Vector3.zero, new Vector3(0.25f, 0.7f, 0.7f), 0, false);
            Cube("shadow plane", car.transform.Find("body").gameObject, Vector3.zero, new Vector3(2f, 0.01f, 4.5f), 0, false);
            AudioSource engine = Child("audio", car).AddComponent<AudioSource>();
            engine.clip = new AudioClip { name = "engine" };
            engine.loop = true;
            DynamicCarBehaviour dcb = car.AddComponent<DynamicCarBehaviour>();
            dcb.bodyPaint = new Texture[] { new Texture2D(2, 2) { name = name + "_red" }, new Texture2D(2, 2) { name = name + "_blue" } };
            dcb.driverPaint = new Texture[] { new Texture2D(2, 2) { name = "driver_a" }, new Texture2D(2, 2) { name = "driver_b" } };
            dcb.wheelRadius = 0.35f;
            Engine.MakeAsset(car);
            car.SetActive(true);   // an asset: active, out of the world
            return car;
        }

        // ---- the talking avatar: clicked (layer "Extra Content") it speaks its clips in turn ----
        static void Avatar(GameObject cam)
        {
            GameObject avatar = Cube("Avatar", null, new Vector3(4f, 0.9f, 9f), new Vector3(0.6f, 1.8f, 0.4f), LayerMask.NameToLayer("Extra Content"), true);
            GameObject head = Cube("head", avatar, new Vector3(0f, 1.05f, 0f), new Vector3(0.25f, 0.3f, 0.25f), 0, false);
            GameObject particles = Child("particles", avatar);
            particles.AddComponent<ParticleSystem>();
            avatar.AddComponent<AudioSource>();
            AvatarAudio aa = avatar.AddComponent<AvatarAudio>();
            aa.m_Camera = cam.GetComponent<Camera>();
            aa.m_Head = head;
            aa.m_AudioClips = new[] { new AudioClip { name = "avatar_hello" }, new AudioClip { name = "avatar_come_in" }, new AudioClip { name = "avatar_rooms" }, new AudioClip { name = "avatar_goodbye" } };
            aa.rendererObject = avatar;
            aa.particleObject = particles;
            aa.positionInFlat = new Vector3(1f, 0.9f, 2f);
            aa.rotationInFlat = new Vector3(0f, 180f, 0f);
        }
    
        // ---- M20 the custom furniture creator (started by the scene: SetActive) and the uploader ----
        static void FurnitureCreator(GameObject cam)
        {
            GameObject go = new GameObject("CustomFurnitureCreator");
            go.SetActive(false);
            GameObject gizmo = Cube("Gizmo_CFC", go, Vector3.zero, new Vector3(0.1f, 0.1f, 0.6f), 0, true);
            CustomFurnitureCreator cfc = go.AddComponent<CustomFurnitureCreator>();
            cfc.m_iObjectMode = Options.Contains("barn") ? CustomFurnitureCreator.ObjectMode.BARN : CustomFurnitureCreator.ObjectMode.FURNITURE;
            cfc.m_Camera = cam.GetComponent<Camera>();
            cfc.m_FlatEditor = GameObject.Find("Flat Editor").GetComponent<FlatEditor>();
            cfc.m_FrontMaterials = new[] { Textured("front_white"), Textured("front_oak"), Textured("front_black") };
            cfc.m_MainMaterials = new[] { Textured("body_white"), Textured("body_oak"), Textured("body_grey") };
            cfc.m_Cabinets = new[] { Cabinet("Cabinet_Base_60", "B60", CustomFurniture.Category.BASE, 0.8f), Cabinet("Cabinet_Tall_60", "T60", CustomFurniture.Category.TALL, 2f) };
            cfc.m_CabinetPics = new[] { new Texture2D(2, 2) { name = "pic_base_60" }, new Texture2D(2, 2) { name = "pic_tall_60" } };
            cfc.m_Handles = new[] { Prefab(Cube("Handle_Bar", null, Vector3.zero, new Vector3(0.02f, 0.15f, 0.02f), 0, false)), Prefab(Cube("Handle_Knob", null, Vector3.zero, Vector3.one * 0.03f, 0, false)) };
            cfc.m_HandlePics = new[] { new Texture2D(2, 2) { name = "pic_handle_bar" }, new Texture2D(2, 2) { name = "pic_handle_knob" } };
            cfc.m_Barns = new[] { Barn() };
            cfc.m_BarnPics = new[] { new Texture2D(2, 2) { name = "pic_barn" } };
            cfc.m_DimensionPrefab = DimensionPrefab();
            cfc.m_DimensioningColors = new[] { Color.red, Color.green, Color.blue };
            cfc.m_ColorDefault = Color.white;
            cfc.m_ColorHighlight = Color.yellow;
            cfc.m_MatGizmo = Mat("Gizmo_CFC");
            cfc.m_MatGizmoActive = Mat("Gizmo_CFC_Active");
            go.SetActive(true);
            CustomFurnitureWallPicker picker = go.AddComponent<CustomFurnitureWallPicker>();
            picker.m_sWallName = "cabinet_wall";
            picker.m_WallLayers = 1 << LayerMask.NameToLayer("Ignore Raycast");

            new GameObject("FileUploader").AddComponent<FileUploader>();
        }

        static Material Textured(string name)
        {
            Material m = Mat(name);
            m.SetTexture("_MainTex", new Texture2D(2, 2) { name = name });
            return m;
        }

        static GameObject Prefab(GameObject go)
        {
            go.SetActive(false);
            Engine.MakeAsset(go);
            go.SetActive(true);   // an asset: active, out of the world
            return go;
        }

        /// <summary>The measuring line the creator puts on each dimension: two tips and a line.</summary>
        static GameObject DimensionPrefab()
        {
            GameObject go = new GameObject("DimensionLine");
            go.SetActive(false);
            Dimension d = go.AddComponent<Dimension>();
            d.m_StartTip = Cube("StartTip", go, Vector3.zero, new Vector3(0.02f, 0.02f, 0.15f), 0, false).transform;
            d.m_EndTip = Cube("EndTip", go, Vector3.forward * 0.85f, new Vector3(0.02f, 0.02f, 0.15f), 0, false).transform;
            d.m_Line = Cube("Line", go, Vector3.forward * 0.5f, new Vector3(0.01f, 0.01f, 0.7f), 0, false).transform;
            return Prefab(go);
        }

        // A cabinet, as the modelling tool exports it: the root's z is up, x the depth into the room
        // (the pivot at its middle), y the width (back along the wall from the pivot); the meshes sit in the tool's space
        // (turned half round the y+z axis), which is the space the VertexLinks move vertices in.
        static readonly Quaternion ToolSpace = Quaternion.AngleAxis(180f, new Vector3(0f, 1f, 1f));

        static GameObject Cabinet(string name, string code, CustomFurniture.Category cat, float h)
        {
            const float W = 0.6f, D = 0.56f;
            GameObject root = new GameObject(name);
            root.SetActive(false);
            Part("Body_Left", root, new Vector3(-D / 2, W - 0.02f, 0f), new Vector3(D / 2, W, h));
            Part("Body_Right", root, new Vector3(-D / 2, 0f, 0f), new Vector3(D / 2, 0.02f, h));
            Part("Body_Bottom", root, new Vector3(-D / 2, 0f, 0f), new Vector3(D / 2, W, 0.02f));
            Part("Body_Top", root, new Vector3(-D / 2, 0f, h - 0.02f), new Vector3(D / 2, W, h));
            Part("Body_Back", root, new Vector3(-D / 2, 0f, 0f), new Vector3(-D / 2 + 0.01f, W, h));
            // The door hangs on its left edge; FurnitureDoor turns it about its z (Euler 270, 0, angle).
            GameObject door = Child("Door_Left", root);
            door.transform.localPosition = new Vector3(D / 2 + 0.01f, 0f, 0f);
            door.transform.localEulerAngles = new Vector3(270f, 0f, 0f);
            GameObject panel = Child("Door_Left_Panel", door);
            Part("Door_Left_Mesh", panel, new Vector3(D / 2, 0f, 0f), new Vector3(D / 2 + 0.02f, W, h));
            GameObject dummy = Child("Handle_Dummy", panel);
            dummy.transform.localPosition = new Vector3(0f, W - 0.05f, h * 0.7f);
            door.AddComponent<FurnitureDoor>();
            Transform right = Child("Right", root).transform;
            GameObject flip = Child("linked", root);   // linked transforms move in a half-turned space
            flip.transform.localRotation = Quaternion.AngleAxis(180f, Vector3.up);
            Transform left = Child("Left", flip).transform;
            left.position = new Vector3(0f, W, 0f);
            Transform top = Child("Top", flip).transform;
            top.position = new Vector3(0f, 0f, h);
            Transform bottom = Child("Bottom", root).transform;
            // The measurements: Width (the far side's vertices), Height (the top's), Depth (both faces').
            VertexLink wl = Measure("Width", root, VertexDimension.Dir.Y, VertexDimension.Mode.ONE_SIDED, new Vector3(0f, W, h / 2), new Vector3(1f, 0.05f, h + 0.2f));
            wl.m_LinkedTransforms = new[] { left };
            VertexLink hl = Measure("Height", root, VertexDimension.Dir.Z, VertexDimension.Mode.ONE_SIDED, new Vector3(0f, W / 2, h), new Vector3(1f, W + 0.2f, 0.05f));
            hl.m_LinkedTransforms = new[] { top };
            Measure("Depth", root, VertexDimension.Dir.X, VertexDimension.Mode.TWO_SIDED, new Vector3(D / 2, W / 2, h / 2), new Vector3(0.03f, W + 0.2f, h + 0.2f));
            if (cat == CustomFurniture.Category.TALL)
            {
                GameObject shelves = Child("Shelves", root);
                Part("Shelf", shelves, new Vector3(-D / 2, 0f, 0f), new Vector3(D / 2, W, 0.02f));
                ShelfColumn sc = shelves.AddComponent<ShelfColumn>();
                sc.m_fHeightOffset = 0.1f;
                sc.m_fInterShelfDistance = 0.4f;
                sc.m_HeightDim = root.transform.Find("Height").GetComponent<VertexDimension>();
                sc.m_WidthDim = root.transform.Find("Width").GetComponent<VertexDimension>();
                sc.m_DepthDim = root.transform.Find("Depth").GetComponent<VertexDimension>();
            }
            CustomFurniture cf = root.AddComponent<CustomFurniture>();
            cf.m_sCode = code;
            cf.m_iCategory = cat;
            cf.m_sFormulas = new[] { "2 Height Depth Body", "2 Width Depth Body", "1 Width Height Back", "1 Width Height Front" };
            cf.m_sFormulasRods = cat == CustomFurniture.Category.TALL ? new[] { "1 Width" } : new string[0];
            cf.m_Left = left; cf.m_Right = right; cf.m_Top = top; cf.m_Bottom = bottom;
            return Prefab(root);
        }

        /// <summary>A dimension with its Start (and End) link: a box that takes the vertices inside it.</summary>
        static VertexLink Measure(string name, GameObject root, VertexDimension.Dir dir, VertexDimension.Mode mode, Vector3 at, Vector3 box)
        {
            GameObject dim = Child(name, root);
            VertexDimension vd = dim.AddComponent<VertexDimension>();
            vd.m_sNameID = name;
            vd.m_iDirection = dir;
            vd.m_iMode = mode;
            GameObject start = Child("Start", dim);
            start.transform.localPosition = at;
            start.transform.localScale = box;
            VertexLink link = start.AddComponent<VertexLink>();
            if (mode == VertexDimension.Mode.TWO_SIDED)
            {
                Vector3 end = at;
                end[(int)dir] = -end[(int)dir];
                GameObject e = Child("End", dim);
                e.transform.localPosition = end;
                e.transform.localScale = box;
                e.AddComponent<VertexLink>();
            }
            return link;
        }

        /// <summary>A box mesh part between two corners of the root's space, its vertices in the tool's space.</summary>
        static GameObject Part(string name, GameObject parent, Vector3 min, Vector3 max)
        {
            GameObject go = Child(name, parent);
            go.transform.rotation = parent.transform.root.rotation * ToolSpace;
            go.transform.position = parent.transform.root.position;
            var v = new Vector3[8];
            for (int i = 0; i < 8; i++)
                v[i] = ToolSpace * new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
            var mesh = new Mesh { name = name };
            mesh.vertices = v;
            mesh.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
            mesh.RecalculateNormals();
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().sharedMaterial = Mat(name.StartsWith("Door") ? "front_white" : "body_white");
            return go;
        }

        /// <summary>A barn: walls and a roof, free standing; its measurements as a cabinet's.</summary>
        static GameObject Barn()
        {
            GameObject root = new GameObject("Barn_3x4");
            root.SetActive(false);
            root.transform.rotation = Quaternion.LookRotation(Vector3.up, Vector3.back);   // stands up as a hung cabinet does
            Part("Walls", root, new Vector3(-1.5f, 0f, 0f), new Vector3(1.5f, 4f, 2.2f));
            Part("Roof", root, new Vector3(-1.7f, -0.2f, 2.2f), new Vector3(1.7f, 4.2f, 2.4f));
            Measure("Width", root, VertexDimension.Dir.Y, VertexDimension.Mode.ONE_SIDED, new Vector3(0f, 4.1f, 1.2f), new Vector3(4f, 0.5f, 3f));
            Measure("Height", root, VertexDimension.Dir.Z, VertexDimension.Mode.ONE_SIDED, new Vector3(0f, 2f, 2.3f), new Vector3(4f, 5f, 0.5f));
            CustomFurniture cf = root.AddComponent<CustomFurniture>();
            cf.m_sCode = "BARN34";
            cf.m_iCategory = CustomFurniture.Category.BARN;
            cf.m_Left = cf.m_Right = cf.m_Top = cf.m_Bottom = root.transform;
            return Prefab(root);
        }
    }

    /// <summary>The items test room's readout for the script's `print`: each placed item's position,
    /// turn and colour (white, green selected, red overlapping).</summary>
    public class ItemsTestRoomReadout : MonoBehaviour
    {
        public string[] items = new string[0];

        void LateUpdate()
        {
            var list = new List<string>();
            foreach (ItemBehaviour ib in GetComponentsInChildren<ItemBehaviour>())
                list.Add(ib.name + " at " + ib.transform.position + " turned " + ib.transform.eulerAngles + " " + ib.GetComponentInChildren<Renderer>().sharedMaterial.color);
            items = list.ToArray();
        }
    }
}
