// The main program's scene 0 and its flat scenes, built as the scene files would hold them.
using System;
using System.Reflection;
using UnityEngine;

namespace Example
{
    public static class MainScene
    {
        /// <summary>
        /// The same name registers scene 0 here and loads it in Program.Start.
        /// </summary>
        public const string Name = "Main";
        /// <summary>The Pelsavik top menu's layout, the GUI's inspector value (host option --menu-version).</summary>
        public static GuiBehaviour.MenuVersion MenuVersion;

        /// <summary>
        /// Layers are registered before any scene, so builders can look them up by name at load
        /// time. The menu string is captured by the lambda and parsed only when the scene loads, so
        /// an unknown menu name fails then, not here.
        /// </summary>
        public static void Register(string menu)
        {
            Engine.RegisterLayer("Customizable", 8);
            Engine.RegisterLayer("Extra Content", 9);
            Engine.RegisterLayer("Wall", 10);
            Engine.RegisterLayer("Floor", 11);
            Engine.RegisterLayer("Garden Customizable", 12);
            Engine.RegisterLayer("Furnishing Customizable", 13);
            Engine.RegisterScene(Name, 0, () => Build(menu));
            MainFlats.Register();
        }

        static void Build(string menu)
        {
            // With the thumbnails option, Build returns before any controller, camera or GUI is
            // created.
            if (MainExtras.Options.Contains("thumbnails")) { MainExtras.Thumbnails(); return; }   // the tool's own scene
            // Main Controller
            GameObject mc = new GameObject("Main Controller");
            // The controller takes its configuration file names from these fields. pricesIniURL
            // and flatEditorIniName hold the literal text "NULL", not a null reference.
            MainControllerBehaviour mcb = mc.AddComponent<MainControllerBehaviour>();
            mcb.selectFlat = true;
            mcb.startupIniName = MainExtras.Options.Contains("fennotix") ? "main_startup_fennotix.xml" : "main_startup.xml";   // that client's flats list the isolations
            mcb.startupTexts = "main_startup_texts.xml";
            mcb.langChoice = true;
            // The language files are in the same order as chooseLangTexts and the flag icons on
            // the GUI: index 0 is the pl set, index 1 the en set.
            mcb.langIniName = new[] { "main_lang_pl.xml", "main_lang_en.xml" };
            mcb.settingsIniName = "main_settings.xml";
            mcb.flatTypesIniName = "main_flats.xml";
            mcb.pricesIniName = "main_prices.xml";
            mcb.pricesIniURL = "NULL";
            mcb.colorOptionsIniName = "main_color_options.xml";
            mcb.dyeOptionsIniName = "main_dyes.xml";
            mcb.staticObjectsIniName = "main_static_objects.xml";
            mcb.elevationsIniName = "main_elevations.xml";
            mcb.flatEditorIniName = "NULL";
            mcb.startingViewMode = MainControllerBehaviour.StartingViewMode.Orbit;
            mcb.isMirrorReflectionAvailable = true;
            // One configuration connector a scene (the GUI takes one): the service's; a client's scene
            // holds the api's instead (--extras quasatro).
            if (MainExtras.Options.Contains("quasatro")) Art(mc.AddComponent<QuasatroDbConnectorBehaviour>()).icons = Textures("online_user");
            else Art(mc.AddComponent<SylevikDbConnectorBehaviour>()).icons = Textures("online_user");

            // Camera rig: the character controller moves, the camera looks.
            GameObject rig = new GameObject("Main Camera");
            // The rig carries the CharacterController and the camera is its child, so moving the
            // rig moves the camera.
            rig.AddComponent<CharacterController>();
            GameObject cam = Child("Camera", rig);
            // The tag makes Camera.main return this camera, and Host.ScreenPointOf projects
            // through Camera.main.
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.AddComponent<Skybox>();
            cam.AddComponent<MainCameraBehaviour>();
            // This 50-unit cube is centred on the camera and has no collider, so physics raycasts
            // pass through it.
            GameObject pano = Cube("Panorama", cam, Vector3.zero, Vector3.one * 50f, 0, false);
            Art(pano.AddComponent<CameraPanorama>());

            GameObject sun = new GameObject("Directional Light");
            // This light object is later handed to the daytime controller as its directional
            // light.
            sun.AddComponent<Light>();

            // GUI
            GameObject gui = new GameObject("GUI");
            GuiBehaviour g = gui.AddComponent<GuiBehaviour>();
            // Enum.Parse ignores case here. A name that matches no MenuType throws and stops the
            // scene build.
            g.menuType = (GuiBehaviour.MenuType)Enum.Parse(typeof(GuiBehaviour.MenuType), menu, true);
            // This is copied from the static field, which Program.Start sets before the scene
            // loads.
            g.pelsavikMenuVersion = MenuVersion;
            g.showTooltips = true;
            g.logoAddition = GuiBehaviour.LogoAddition.ContactForm;   // under the logo: Send Project (Sylevik), Hotline (the others)
            g.loadingScreenType = GuiBehaviour.LoadingScreenType.Detail;
            g.chooseLangTexts = new[] { "Wybierz język", "Choose language" };
            g.langIcons = Textures("flag_pl", "flag_en");
            g.langIconsSmall = Textures("flag_pl_small", "flag_en_small");
            // Each numbered array holds n blank 2×2 textures named name[0]..name[n-1]; for
            // example, 25 main menu icons.
            g.mainMenuIcons = Numbered("mainMenuIcons", 25);
            g.ocIcons = Numbered("ocIcons", 15);
            g.interspaceTextures = Numbered("interspaceTextures", 3);
            g.pelsavikIcons = Numbered("pelsavikIcons", 8);
            g.customCursors = Numbered("customCursors", 4);
            g.infoMenuImages = Numbered("infoMenuImages", 2);
            // Because this is set before Art(g) runs, Art keeps this skin and fills only fields
            // that are still null.
            g.quasatroGuiSkin = new GUISkin { name = "QuasatroSkin" };
            Online online = Art(gui.AddComponent<Online>());
            // Only one connector component was added to the controller, so one of these two
            // lookups finds it and the other field stays null. The Online component is created
            // either way, but it is linked as onlineScript only when the second field is null.
            g.dbConnector = mc.GetComponent<SylevikDbConnectorBehaviour>();
            g.quasatroConnector = mc.GetComponent<QuasatroDbConnectorBehaviour>();
            if (g.quasatroConnector == null) g.onlineScript = online;   // the api connector's scene shows no Online panel (the editors still use it)
            // Art runs after every explicit GUI assignment, so it fills only what is still unset.
            // It leaves array fields such as the icon lists alone.
            Art(g);
            Art(gui.AddComponent<CommonGUI>());
            Art(gui.AddComponent<DatabaseManager>());

            // Editors and helpers the controller and the GUI look up.
            GameObject picker = new GameObject("Color Picker");
            // Art returns the component it was given, so the mode can be set on it directly.
            ColorPicker cp = Art(picker.AddComponent<ColorPicker>());
            cp.mode = ColorPicker.Mode.QUASATRO;

            GameObject fe = new GameObject("Flat Editor");
            // The editor object stays inactive while its components and references are wired, and
            // is activated at the end. Its components' Awake and OnEnable therefore run with these
            // fields already set.
            fe.SetActive(false);
            GameObject gizmo = Child("Gizmo", fe);
            // Each gizmo handle gets one small, collider-less cube named for its axis and action.
            foreach (string h in new[] { "Move_X", "Move_Y", "Move_Z", "Rotate_X", "Rotate_Y", "Rotate_Z", "Move_XZ" })
                Cube(h, gizmo, Vector3.zero, Vector3.one * 0.2f, 0, false);
            Gizmo gz = gizmo.AddComponent<Gizmo>();
            // The gizmo, the flat editor and the area gizmo all receive the same camera component.
            gz.m_Camera = cam.GetComponent<Camera>();
            Art(gz);
            FlatEditor fed = Art(fe.AddComponent<FlatEditor>());
            fed.m_Camera = cam.GetComponent<Camera>();
            // The flat editor's wall-colour picker is its own (the editor disables it when idle).
            fed.m_ColorPicker = Art(Child("Wall Color Picker", fe).AddComponent<ColorPicker>());
            fed.m_ColorPicker.mode = ColorPicker.Mode.FlatEditor;
            fed.m_GlobalParent = fe.transform;
            fe.SetActive(true);

            GameObject chat = new GameObject("Chat");
            Art(chat.AddComponent<ChatBehaviour>());

            GameObject ag = new GameObject("AreaGizmo");
            // The same inactive-while-wiring pattern applies here. MainEditors.Build receives the
            // area gizmo while it is still inactive, and the flat editor gets it only after
            // activation.
            ag.SetActive(false);
            Cube("Plane", ag, Vector3.zero, new Vector3(1f, 0.01f, 1f), 0, true);
            Cube("CursorPlane", ag, Vector3.zero, new Vector3(100f, 0.01f, 100f), 0, true);
            // This makes four each of outline segment, dimension text and corner point, indexed
            // 0..3. Only the corner points get colliders.
            for (int i = 0; i < 4; i++)
            {
                Cube("Outline_" + i, ag, Vector3.zero, Vector3.one * 0.05f, 0, false);
                Child("Dimension_" + i, ag).AddComponent<TextMesh>();
                Cube("CornerPoint_" + i, ag, Vector3.zero, Vector3.one * 0.2f, 0, true);
            }
            Cube("MeasurePoint_0", ag, Vector3.zero, Vector3.one * 0.1f, 0, false);
            Cube("MeasurePoint_1", ag, Vector3.zero, Vector3.one * 0.1f, 0, false);
            Cube("MesureOutline", ag, Vector3.zero, Vector3.one * 0.05f, 0, false);
            GameObject md = Cube("MeasuerDimension", ag, Vector3.zero, Vector3.one * 0.05f, 0, false);
            md.AddComponent<TextMesh>();
            AreaGizmo agz = ag.AddComponent<AreaGizmo>();
            agz.m_iMode = AreaGizmo.Mode.RECTANGLE;
            agz.m_Camera = cam.GetComponent<Camera>();
            Art(agz);
            MainEditors.Build(menu, agz);
            ag.SetActive(true);
            fed.m_AreaGizmo = agz;

            GameObject daytime = new GameObject("Daytime Controller");
            DaytimeController dc = daytime.AddComponent<DaytimeController>();
            dc.windRose = Child("Wind Rose", daytime);
            dc.directionalLight = sun;
            // The two skyboxes, day then evening, are fresh Standard-shader materials.
            dc.skyboxes = new[] { Mat("Sky_Day"), Mat("Sky_Evening") };

            // The cars controller gets an empty array, so there are no cars.
            new GameObject("Cars Controller").AddComponent<CarsController>().cars = new GameObject[0];
            // One furnishing system a scene: the Pelsavik top menu's versions II and III place with the
            // furnishings controller (HomeFurnishings2); the others furnish with the flat editor (the
            // code prefers the controller to load, clear and mirror, and the two write unlike records).
            if (g.menuType == GuiBehaviour.MenuType.Pelsavik && MenuVersion != GuiBehaviour.MenuVersion.I)
                Art(new GameObject("Furnishings Controller").AddComponent<FurnishingsController>());
            GameObject garden = new GameObject("Garden Editor");
            Art(garden.AddComponent<GardenEditor>());

            GameObject tiles = new GameObject("TileMaker");
            Cube("PlaneGizmo", tiles, Vector3.zero, new Vector3(1f, 0.01f, 1f), 0, false);
            Cube("AreaHighlight", tiles, Vector3.zero, new Vector3(1f, 0.01f, 1f), 0, false);
            TileMaker tm = tiles.AddComponent<TileMaker>();
            // Numbered creates Texture2D objects typed as Texture, so casting each back to
            // Texture2D succeeds for all nine.
            tm.m_tAlignmentIcons = Array.ConvertAll(Numbered("alignment", 9), t => (Texture2D)t);
            // This runs only after both the flat editor and the tile maker exist.
            MainEditors.FlatEditorParts(fed, tm);

            // The terrain is 0.2 thick and centred at -0.2, so its top is at -0.1, directly under
            // the flats' ground plates, which span -0.1..0. Its width of 200 (-100..100) covers
            // both flats, at x 0 and 40.
            Cube("Terrain", null, new Vector3(0f, -0.2f, 0f), new Vector3(200f, 0.2f, 200f), 0, true);
            GameObject starts = new GameObject("Start Points");
            // This single start point keeps StartPoint's default values and is created before its
            // controller.
            Child("start point 0", starts).AddComponent<StartPoint>();
            starts.AddComponent<StartPointsController>();

            // The blueprint and background are visual only: both sit on layer 2 and have no
            // colliders.
            Art(Cube("Blueprint", null, new Vector3(0f, 0.01f, 0f), new Vector3(10f, 0.01f, 10f), 2, false).AddComponent<Blueprint>());
            Art(Cube("GraphicBackground", null, new Vector3(0f, 0f, -30f), new Vector3(40f, 20f, 0.01f), 2, false).AddComponent<GraphicBackground>());
            GameObject rooms = new GameObject("Rooms Sizes");
            Child("room label", rooms).AddComponent<TextMesh>().text = "12.5 m2";
            rooms.AddComponent<RoomsSizesController>();
            // The extras are added last and receive the camera object.
            MainExtras.Build(cam);
        }

        // ---- scene-building helpers (shared with the flat scenes) ----
        internal static GameObject Child(string name, GameObject parent)
        {
            GameObject go = new GameObject(name);
            // Passing worldPositionStays false keeps the new object's zero position, identity
            // rotation and unit scale relative to the parent. With a null parent, the object stays
            // at the scene root.
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>A cube of the given size with a renderer (one material) and, if asked, a box collider.</summary>
        internal static GameObject Cube(string name, GameObject parent, Vector3 localPos, Vector3 size, int layer, bool collider, string material = null)
        {
            GameObject go = Child(name, parent);
            go.layer = layer;
            go.transform.localPosition = localPos;
            // These are half extents. For example, size (10, 3, 0.2) gives h = (5, 1.5, 0.1); the
            // vertices include the opposite corners -h and h, so the mesh spans the full size
            // around the object's origin.
            Vector3 h = size * 0.5f;
            var mesh = new Mesh { name = name };
            mesh.vertices = new[] { -h, h, new Vector3(h.x, -h.y, -h.z), new Vector3(-h.x, h.y, h.z) };
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            // The material takes the name of the optional material argument, or the object's name
            // when none is given.
            go.AddComponent<MeshRenderer>().sharedMaterial = Mat(material ?? name);
            if (collider) go.AddComponent<BoxCollider>();
            return go;
        }

        /// <summary>
        /// Each call creates a new material, so no material is shared between objects.
        /// </summary>
        internal static Material Mat(string name) { return new Material(Shader.Find("Standard")) { name = name }; }

        static Texture[] Textures(params string[] names) { return Array.ConvertAll(names, n => (Texture)new Texture2D(2, 2) { name = n }); }

        static Texture[] Numbered(string name, int n)
        {
            var a = new Texture[n];
            // For example, name "alignment" with n = 9 yields alignment[0] through alignment[8].
            for (int i = 0; i < n; i++) a[i] = new Texture2D(2, 2) { name = name + "[" + i + "]" };
            return a;
        }

        /// <summary>The inspector's art: blank named placeholders for the unset textures, fonts,
        /// materials and skins of a component, text sizes for its styles and visible colours.</summary>
        static T Art<T>(T c) where T : Component
        {
            // Only public instance fields are visited, and each type test is an exact match, so
            // fields of other types are left alone. Null texture, font, material and skin fields
            // get a placeholder named after the field. Colour fields equal to default, all zeros,
            // become white.
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                object v = f.GetValue(c);
                if (f.FieldType == typeof(Texture) || f.FieldType == typeof(Texture2D))
                { if (v == null) f.SetValue(c, new Texture2D(2, 2) { name = f.Name }); }
                else if (f.FieldType == typeof(Font)) { if (v == null) f.SetValue(c, new Font { name = f.Name }); }
                else if (f.FieldType == typeof(Material)) { if (v == null) f.SetValue(c, Mat(f.Name)); }
                else if (f.FieldType == typeof(GUISkin)) { if (v == null) f.SetValue(c, new GUISkin { name = f.Name }); }
                else if (f.FieldType == typeof(GUIStyle))
                {
                    // GUIStyle fields are always written back: a null one becomes a new style, and
                    // a font size of 0 becomes 12, while any other size is kept.
                    GUIStyle s = (GUIStyle)v ?? new GUIStyle();
                    if (s.fontSize == 0) s.fontSize = 12;
                    f.SetValue(c, s);
                }
                else if (f.FieldType == typeof(Color) && (Color)v == default(Color)) f.SetValue(c, Color.white);
            }
            // Returning the component lets calls chain, as the connector and colour picker lines
            // do.
            return c;
        }
    }
}
