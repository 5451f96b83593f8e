// The lite program's scene 0 and its flat scenes, built as the scene files would hold them.
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the lite program's scene 0 in code: a UI canvas, event system, light, camera rig and
    /// controllers, with the canvas buttons wired to the controllers. It also registers one further
    /// scene per entry of Flats, which LiteFlat builds.
    /// </summary>
    public static class LiteScene
    {
        /// <summary>
        /// Registered as the name of scene index 0; the flat scenes take indices 1 and up.
        /// </summary>
        public const string Name = "Lite";
        /// <summary>The flat scenes, as Data/XMLs/lite_flat_types_*.xml name them (SCENE, PREFAB).</summary>
        public static readonly string[] Flats = { "A", "B", "C" };

        /// <summary>MainControllerLite's inspector value for the view the flat opens in (the code's default is walk;
        /// host option --view-mode).</summary>
        public static MainCameraLite.ViewMode StartingViewMode = MainCameraLite.ViewMode.FPP;

        /// <summary>
        /// Registers the layer and then every scene. With Flats A, B, C this registers "Lite" as 0,
        /// "LiteFlatA" as 1 building "FlatA", "LiteFlatB" as 2 and "LiteFlatC" as 3 building
        /// "FlatC".
        /// </summary>
        public static void Register()
        {
            // LiteFlat.Element looks this layer up by name for every mesh it builds, so the name
            // must be registered before any flat scene is built.
            Engine.RegisterLayer("Customizable", 8);
            Engine.RegisterScene(Name, 0, Build);
            for (int i = 0; i < Flats.Length; i++)
            {
                // The copy is needed because a for loop has one shared i. A lambda capturing i
                // itself would see 3 after the loop and index past the end of Flats; f is a fresh
                // variable on each pass.
                string f = Flats[i];
                Engine.RegisterScene("LiteFlat" + f, i + 1, () => LiteFlat.Build("Flat" + f));
            }
        }

        static void Build()
        {
            // Awake runs after the whole scene is built, in the order the components are added:
            // the canvas first, as MainControllerLite.Awake may hide the flat picker.
            CanvasController canvas = BuildCanvas();

            // UI Button clicks only reach their listeners when an EventSystem is in the scene.
            GameObject es = new GameObject("EventSystem");
            es.AddComponent<EventSystem>();

            GameObject sun = new GameObject("Directional Light");
            sun.tag = "MainLight";
            sun.AddComponent<Light>();

            // Camera rig: the character controller moves, the camera looks.
            GameObject rig = new GameObject("Main Camera");
            rig.AddComponent<CharacterController>();
            // The camera sits on a child of the rig, so the rig's CharacterController carries it
            // while the child can turn independently.
            GameObject cam = Child("Camera", rig);
            cam.tag = "MainCamera";
            Camera camera = cam.AddComponent<Camera>();
            cam.AddComponent<Skybox>();
            cam.AddComponent<AudioListener>();
            cam.AddComponent<cakeslice.OutlineEffect>();
            // Kept so the tour buttons wired below can call its animation methods.
            MainCameraLite camLite = cam.AddComponent<MainCameraLite>();

            GameObject controllers = new GameObject("Controllers");
            MainControllerLite mcl = controllers.AddComponent<MainControllerLite>();
            mcl.sceneLocation = MainControllerLite.SceneLocation.Bundle;
            // The controller gets the Camera on the child object, not the rig.
            mcl.mainCamera = camera;
            mcl.startupINI = "lite_startup.xml";
            mcl.startupTexts = "lite_startup_texts.xml";
            mcl.startingDaytime = 0;
            mcl.startingViewMode = StartingViewMode;
            FlatDatabase db = controllers.AddComponent<FlatDatabase>();
            db.standardMaterial = new Material(Shader.Find("Standard")) { name = "lite_standard" };
            controllers.AddComponent<TextsController>();
            ViewController vc = controllers.AddComponent<ViewController>();
            vc.skyboxes = new[] { new Material(Shader.Find("Skybox/6 Sided")) { name = "lite_sky_day" }, new Material(Shader.Find("Skybox/6 Sided")) { name = "lite_sky_evening" } };
            AmbientSounds sounds = controllers.AddComponent<AmbientSounds>();
            // Each ambient source lives on its own child of Controllers, so the ground and sky
            // loops play from separate AudioSources.
            sounds.ground.ambient = Child("ground ambient", controllers).AddComponent<AudioSource>();
            sounds.ground.ambient.clip = new AudioClip { name = "lite_ground_loop" };
            sounds.sky.ambient = Child("sky ambient", controllers).AddComponent<AudioSource>();
            sounds.sky.ambient.clip = new AudioClip { name = "lite_sky_loop" };
            sounds.sky.centrum = 10;

            // What the scene wires to the buttons.
            Transform c = canvas.transform;
            for (int i = 0; i < Flats.Length; i++)
            {
                // Same closure rule as in Register: nr is captured per button, so button i reports
                // index i.
                int nr = i;
                // The path must match the names BuildCanvas gives the buttons ("FlatButton" + i
                // under "PickFlat"). Transform.Find returns null on a mismatch, and GetComponent
                // on null then throws.
                Button pick = c.Find("PickFlat/FlatButton" + i).GetComponent<Button>();
                pick.onClick.AddListener(() => canvas.OnFlatPicked(nr));
                // Both the canvas and the main controller get the same flat index, so the picker
                // UI and the loading of the flat stay in step.
                pick.onClick.AddListener(() => mcl.OnFlatPicked(nr));
            }
            // BuildCanvas creates the "Tour" buttons under the same condition. Looking them up in
            // any other view mode would find nothing and throw.
            if (StartingViewMode == MainCameraLite.ViewMode.Animation)
            {
                c.Find("buttons/Tour/Play").GetComponent<Button>().onClick.AddListener(camLite.AnimationViewMode_Play);
                c.Find("buttons/Tour/Pause").GetComponent<Button>().onClick.AddListener(camLite.AnimationViewMode_Pause);
                c.Find("buttons/Tour/Rewind").GetComponent<Button>().onClick.AddListener(camLite.AnimationViewMode_Rewind);
                c.Find("buttons/Tour/FastForward").GetComponent<Button>().onClick.AddListener(camLite.AnimationViewMode_FastForward);
            }
            // Each panel's close button hides its own panel and also dismisses the hit object. The
            // variable close is reused for the second panel.
            Button close = c.Find("editOptionsPanel/CloseButton").GetComponent<Button>();
            close.onClick.AddListener(() => canvas.EnableEditOptionsPanel(false));
            close.onClick.AddListener(mcl.DismissFlatHitObject);
            close = c.Find("linkedEditOptionsPanel/CloseButton").GetComponent<Button>();
            close.onClick.AddListener(() => canvas.EnableLinkedEditOptionsPanel(false));
            close.onClick.AddListener(mcl.DismissFlatHitObject);
        }

        /// <summary>
        /// Builds the canvas tree that CanvasController's fields point into. Every toggled group
        /// gets a CanvasGroup plus a CanvasGroupController through Group. Names matter, because
        /// Build finds the buttons by path.
        /// </summary>
        static CanvasController BuildCanvas()
        {
            // Created with a RectTransform from the start, since Ui and the pivot edits cast
            // transforms to RectTransform.
            GameObject root = new GameObject("Canvas", typeof(RectTransform));
            root.layer = 5;
            root.AddComponent<Canvas>();
            CanvasController cc = root.AddComponent<CanvasController>();

            // Anchors 0..1 with a zero size delta stretch the background over the whole canvas.
            cc.mainBackground = Ui("mainBackground", root, Vector2.zero, Vector2.one, Vector2.zero, Vector2.zero).AddComponent<Image>();

            GameObject pick = Ui("PickFlat", root, Vector2.zero, Vector2.one, Vector2.zero, Vector2.zero);
            cc.pickFlatGroup = Group(pick);
            Label(Ui("Title", pick, new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), new Vector2(0f, -80f), new Vector2(800f, 80f)), "Pick a flat");
            // Sized to Flats.Length, so icon i, screen i, FlatButton i and the index passed to
            // OnFlatPicked all refer to the same flat.
            cc.flatScreens = new Sprite[Flats.Length];
            cc.flatIcons = new Sprite[Flats.Length];
            for (int i = 0; i < Flats.Length; i++)
            {
                cc.flatScreens[i] = new Sprite { name = "lite_flat_screen_" + Flats[i] };
                cc.flatIcons[i] = new Sprite { name = "lite_flat_icon_" + Flats[i] };
                // The horizontal offset centres three buttons. Index 0 goes to -400, 1 to 0 and 2
                // to 400, so the 300 wide buttons have 100 between them. A fourth flat would land
                // at 800.
                GameObject b = Ui("FlatButton" + i, pick, Half, Half, new Vector2((i - 1) * 400f, 0f), new Vector2(300f, 200f));
                b.AddComponent<Image>().sprite = cc.flatIcons[i];
                b.AddComponent<Button>();
            }

            GameObject loading = Ui("LoadingScreen", root, Vector2.zero, Vector2.one, Vector2.zero, Vector2.zero);
            cc.loadingScreenGroup = Group(loading);
            cc.flatScreen = Ui("FlatScreen", loading, Vector2.zero, Vector2.one, Vector2.zero, Vector2.zero).AddComponent<Image>();
            GameObject barBack = Ui("LoadingBarBackground", loading, new Vector2(0.5f, 0f), new Vector2(0.5f, 0f), new Vector2(0f, 60f), new Vector2(800f, 20f));
            barBack.AddComponent<Image>();
            GameObject bar = Ui("LoadingBar", barBack, Vector2.zero, Vector2.one, Vector2.zero, Vector2.zero);
            ((RectTransform)bar.transform).pivot = new Vector2(0f, 0.5f);
            // loadingBar is set by reflection (see Inspector) instead of by direct assignment like
            // the other fields.
            Inspector(cc, "loadingBar", bar.AddComponent<Image>());

            // Anchored at the top-left corner with its centre 260 right and 40 down. At 500 wide,
            // it spans x 10 to 510.
            GameObject name = Ui("ProgramName", root, new Vector2(0f, 1f), new Vector2(0f, 1f), new Vector2(260f, -40f), new Vector2(500f, 60f));
            cc.programName = Group(name);
            Label(name, "Flat configurator lite");

            GameObject info = Ui("ControllsInfo", root, new Vector2(0.5f, 0f), new Vector2(0.5f, 0f), new Vector2(0f, 30f), new Vector2(900f, 40f));
            cc.controllsInfo = Group(info);
            Label(info, "W/S/A/D: walk   right mouse button: look around   left click: change a finish");

            GameObject buttons = Ui("buttons", root, Vector2.zero, Vector2.one, Vector2.zero, Vector2.zero);
            cc.buttons = Group(buttons);
            // Both buttons are anchored top-right, 120 apart, with centres at -330 and -210. At
            // 100 wide, that leaves a gap of 20 between them.
            IconButton("NewFlatButton1", buttons, new Vector2(1f, 1f), new Vector2(-330f, -50f));
            IconButton("NewFlatButton2", buttons, new Vector2(1f, 1f), new Vector2(-210f, -50f));
            GameObject full = Ui("FullScreen", buttons, new Vector2(1f, 1f), new Vector2(1f, 1f), new Vector2(-60f, -50f), new Vector2(80f, 80f));
            IconButton("FullScreenButton", full, Half, Vector2.zero);
            cc.fullScreenOnIcon = new Sprite { name = "lite_full_screen_on" };
            cc.fullScreenOffIcon = new Sprite { name = "lite_full_screen_off" };
            if (StartingViewMode == MainCameraLite.ViewMode.Animation)   // the tour buttons only in a scene that starts in the tour
            {
                GameObject tour = Ui("Tour", buttons, new Vector2(1f, 0f), new Vector2(1f, 0f), new Vector2(-230f, 60f), new Vector2(420f, 80f));
                string[] tourButtons = { "Rewind", "Play", "Pause", "FastForward" };
                // Each button sits at 50 + i * 105 from the left middle of the 420 wide strip,
                // giving 50, 155, 260 and 365. The names must match the "buttons/Tour/..." paths
                // Build looks up.
                for (int i = 0; i < tourButtons.Length; i++) IconButton(tourButtons[i], tour, new Vector2(0f, 0.5f), new Vector2(50f + i * 105f, 0f));
            }

            // The finishes panel: a scroll view of option sets, each a header and a grid of option buttons.
            cc.editOptionsPanel = Ui("editOptionsPanel", root, new Vector2(0.65f, 0.1f), new Vector2(0.98f, 0.9f), Vector2.zero, Vector2.zero);
            cc.editOptionsPanel.AddComponent<Image>();
            // The scroll view fills the lower 92% of the panel, leaving the top strip for the
            // close button.
            ScrollView("ScrollView", cc.editOptionsPanel, Vector2.zero, new Vector2(1f, 0.92f));
            IconButton("CloseButton", cc.editOptionsPanel, new Vector2(1f, 1f), new Vector2(-30f, -30f));

            cc.linkedEditOptionsPanel = Ui("linkedEditOptionsPanel", root, new Vector2(0.5f, 0.1f), new Vector2(0.98f, 0.9f), Vector2.zero, Vector2.zero);
            cc.linkedEditOptionsPanel.AddComponent<Image>();
            // Two columns: i = 1 gives x0 0 and spans 0..0.5, i = 2 gives 0.5..1. Each column has
            // a header in the top 8% and a scroll view below it, named Header1/ScrollView1 and
            // Header2/ScrollView2.
            for (int i = 1; i <= 2; i++)
            {
                float x0 = (i - 1) * 0.5f;
                GameObject header = Ui("Header" + i, cc.linkedEditOptionsPanel, new Vector2(x0, 0.92f), new Vector2(x0 + 0.5f, 1f), Vector2.zero, Vector2.zero);
                // The header text starts empty.
                Label(Ui("Text", header, Vector2.zero, Vector2.one, Vector2.zero, Vector2.zero), "");
                ScrollView("ScrollView" + i, cc.linkedEditOptionsPanel, new Vector2(x0, 0f), new Vector2(x0 + 0.5f, 0.92f));
            }
            IconButton("CloseButton", cc.linkedEditOptionsPanel, new Vector2(1f, 1f), new Vector2(-30f, -30f));
            return cc;
        }

        /// <summary>
        /// Builds the nesting ScrollView, Viewport, Content, EditOptionsSet and Button0, with one
        /// option set holding one option button.
        /// </summary>
        static void ScrollView(string name, GameObject panel, Vector2 min, Vector2 max)
        {
            GameObject view = Ui(name, panel, min, max, Vector2.zero, Vector2.zero);
            view.AddComponent<ScrollRect>();
            GameObject viewport = Ui("Viewport", view, Vector2.zero, Vector2.one, Vector2.zero, Vector2.zero);
            // Content stretches across the top of the viewport with zero height, pivoting at its
            // top edge.
            GameObject content = Ui("Content", viewport, new Vector2(0f, 1f), Vector2.one, Vector2.zero, new Vector2(0f, 0f));
            ((RectTransform)content.transform).pivot = new Vector2(0.5f, 1f);
            // The set is 370 high, hangs from the content's top edge and spans its full width.
            GameObject set = Ui("EditOptionsSet", content, new Vector2(0f, 1f), Vector2.one, Vector2.zero, new Vector2(0f, 370f));
            ((RectTransform)set.transform).pivot = new Vector2(0.5f, 1f);
            // The name strip is 70 high with its centre 35 below the set's top, so it covers the
            // top 70 units.
            Label(Ui("SetNameText", set, new Vector2(0f, 1f), Vector2.one, new Vector2(0f, -35f), new Vector2(0f, 70f)), "");
            // Stretched with 70 taken off its height and its centre moved down 35: in a 370 high
            // set it becomes 300 high and covers 70..370 from the top, just below the name strip.
            GameObject grid = Ui("Grid", set, Vector2.zero, new Vector2(1f, 1f), new Vector2(0f, -35f), new Vector2(0f, -70f));
            GameObject button = IconButton("Button0", grid, new Vector2(0f, 1f), new Vector2(60f, -150f));
            ((RectTransform)button.transform).sizeDelta = new Vector2(100f, 280f);
            // The icon takes the upper 70% of the button. The text and its background share the
            // lower 30%.
            Ui("Icon", button, new Vector2(0f, 0.3f), Vector2.one, Vector2.zero, Vector2.zero).AddComponent<RawImage>();
            Ui("TextBackground", button, Vector2.zero, new Vector2(1f, 0.3f), Vector2.zero, Vector2.zero).AddComponent<Image>();
            Label(Ui("Text", button, Vector2.zero, new Vector2(1f, 0.3f), Vector2.zero, Vector2.zero), "");
        }

        static readonly Vector2 Half = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// With worldPositionStays false, the new object keeps its identity local transform, so it
        /// sits at the parent's origin.
        /// </summary>
        static GameObject Child(string name, GameObject parent)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>
        /// Puts the object on layer 5, the UI layer the canvas root also uses. position is the
        /// anchored position and size the size delta. With stretched anchors, size is added to the
        /// span between them, so zero fills the parent and negative values shrink it.
        /// </summary>
        static GameObject Ui(string name, GameObject parent, Vector2 anchorMin, Vector2 anchorMax, Vector2 position, Vector2 size)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.layer = 5;
            go.transform.SetParent(parent.transform, false);
            RectTransform rt = (RectTransform)go.transform;
            rt.anchorMin = anchorMin;
            rt.anchorMax = anchorMax;
            rt.anchoredPosition = position;
            rt.sizeDelta = size;
            return go;
        }

        /// <summary>
        /// The CanvasGroup is added first, then the controller that drives it is returned.
        /// </summary>
        static CanvasGroupController Group(GameObject go)
        {
            go.AddComponent<CanvasGroup>();
            return go.AddComponent<CanvasGroupController>();
        }

        static void Label(GameObject go, string text)
        {
            Text t = go.AddComponent<Text>();
            t.text = text;
            // Labels take no raycasts, so text over a button or panel does not swallow its clicks.
            t.raycastTarget = false;
        }

        /// <summary>
        /// Both anchors sit at one point, so the button keeps a fixed 100x80 size. Its sprite name
        /// is derived from the object name, e.g. "CloseButton" gives "lite_closebutton".
        /// </summary>
        static GameObject IconButton(string name, GameObject parent, Vector2 anchor, Vector2 position)
        {
            GameObject go = Ui(name, parent, anchor, anchor, position, new Vector2(100f, 80f));
            go.AddComponent<Image>().sprite = new Sprite { name = "lite_" + name.ToLowerInvariant() };
            go.AddComponent<Button>();
            return go;
        }

        /// <summary>A private [SerializeField] value, as the scene file holds it.</summary>
        internal static void Inspector(object component, string field, object value)
        {
            // Looks the field up on the object's runtime type. A private field declared only in a
            // base class is not found this way. If the field is missing, GetField returns null and
            // SetValue throws.
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
        }
    }

    /// <summary>A flat scene: a root with FlatController and the children Data/XMLs/lite_flat_types_*.xml names.</summary>
    public static class LiteFlat
    {
        /// <summary>
        /// name becomes the root object's name, e.g. "FlatA" from LiteScene.Register.
        /// </summary>
        public static void Build(string name)
        {
            GameObject flat = new GameObject(name);
            flat.AddComponent<FlatController>();

            GameObject orbit = Child("orbit point", flat, new Vector3(0f, 1f, 0f));
            CameraOrbitPoint cop = orbit.AddComponent<CameraOrbitPoint>();
            // Each starting value lies inside its own min..max range: radius 10 in 6..14 and
            // height 4 in 1..10.
            cop.radius = 10f; cop.radiusMin = 6f; cop.radiusMax = 14f;
            cop.height = 4f; cop.heightMin = 1f; cop.heightMax = 10f;
            cop.enterAngle = 30f;

            GameObject fps = Child("fps", flat, Vector3.zero);
            Child("start position", fps, new Vector3(0f, 1f, -1f));

            // The tour: four points round the room; the camera pauses at the third.
            GameObject tour = Child("tour", flat, Vector3.zero);
            CameraAnimationPointsContainer capc = tour.AddComponent<CameraAnimationPointsContainer>();
            capc.enabled = false; // only its data is read in the lite program (it looks for the main program's camera)
            capc.rewindEnabled = true;
            capc.speed = 1f;
            Vector3[] at = { new Vector3(0f, 1.6f, -2f), new Vector3(2.5f, 1.6f, 0f), new Vector3(0f, 1.6f, 2f), new Vector3(-2.5f, 1.6f, 0f) };
            float[] yaw = { 0f, -60f, 180f, 90f };
            // Both arrays are sized to the number of points, so point i and distance factor i are
            // parallel.
            capc.cameraAnimationPoints = new GameObject[at.Length];
            capc.distanceFactor = new float[at.Length];
            for (int i = 0; i < at.Length; i++)
            {
                GameObject p = Child("point" + i, tour, at[i]);
                // Every point tilts its view down by 10 degrees; only the yaw differs per point.
                p.transform.localEulerAngles = new Vector3(10f, yaw[i], 0f);
                AnimationPointBehaviour apb = p.AddComponent<AnimationPointBehaviour>();
                apb.pauseInPoint = i == 2;
                capc.cameraAnimationPoints[i] = p;
                capc.distanceFactor[i] = 3f;
            }
            // A second pass is needed because point i links to point i + 1, which must already
            // exist. The modulo closes the ring: (3 + 1) % 4 = 0 links the last point back to the
            // first.
            for (int i = 0; i < at.Length; i++)
                capc.cameraAnimationPoints[i].GetComponent<AnimationPointBehaviour>().nextPoint = capc.cameraAnimationPoints[(i + 1) % at.Length];

            // The edit elements (EDIT_OBJECTS): a FlatElement over a mesh on layer "Customizable".
            FlatElement walls = Element(flat, "walls", FlatElement.Type.Wall, new Vector3(0f, 1.3f, 3f), new Vector3(8f, 2.6f, 0.2f));
            walls.useColorOptions = true;                       // paints
            FlatElement floor = Element(flat, "floor", FlatElement.Type.Floor, new Vector3(0f, -0.05f, 0f), new Vector3(8f, 0.1f, 6f));
            floor.useColorOptions = true;                       // wood now, tiles or wood to pick
            floor.activeColorOptionSet = 2;
            floor.autoSetUsableSets = false;
            // Set 0 is excluded, and the starting set 2 is among the allowed ones.
            // autoSetUsableSets is off here while the allowed sets are given explicitly.
            floor.usableColorOptionsSets = new[] { false, true, true };
            FlatElement skirting = Element(flat, "skirting", FlatElement.Type.Floor, new Vector3(-1.25f, 0.05f, 2.85f), new Vector3(5.5f, 0.1f, 0.05f));
            skirting.useColorOptions = true;                    // follows the floor: tiles with tiles, wood with wood
            skirting.activeColorOptionSet = 2;
            skirting.linkedToElement = floor;
            // Each entry maps a set of the linked floor to the sets the skirting may use: floor
            // set 1 allows only 1, floor set 2 only 2. The skirting's starting set 2 is the one
            // the floor's starting set 2 allows.
            skirting.colorOptionsDependencies = new[]
            {
                new LinkedElementDependencies { linkedElementSet = 1, usableSets = new[] { 1 } },
                new LinkedElementDependencies { linkedElementSet = 2, usableSets = new[] { 2 } },
            };
            FlatElement door = Element(flat, "door", FlatElement.Type.Door, new Vector3(2.5f, 1f, 2.85f), new Vector3(0.9f, 2f, 0.1f));
            door.useDyeOptions = true;                          // door colours
        }

        /// <summary>
        /// The element object stays unscaled at position, and its "mesh" child carries the size.
        /// The unit cube is therefore stretched to size, e.g. the wall becomes 8 x 2.6 x 0.2.
        /// </summary>
        static FlatElement Element(GameObject flat, string name, FlatElement.Type type, Vector3 position, Vector3 size)
        {
            GameObject element = Child(name, flat, position);
            GameObject mesh = Child("mesh", element, Vector3.zero);
            mesh.transform.localScale = size;
            // Depends on the "Customizable" layer registered in LiteScene.Register.
            // LayerMask.NameToLayer returns -1 for an unknown name.
            mesh.layer = LayerMask.NameToLayer("Customizable");
            mesh.AddComponent<MeshFilter>().sharedMesh = Cube();
            mesh.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "lite_" + name };
            // Added after the MeshFilter, so the BoxCollider fits the unit cube, and the
            // transform's scale stretches it like the mesh.
            mesh.AddComponent<BoxCollider>();
            mesh.AddComponent<cakeslice.Outline>();
            // Index 0 is the only material slot the renderer has. The FlatElement lists the same
            // slot.
            mesh.AddComponent<ChangeableMaterials>().changeableMaterials = new[] { 0 };
            FlatElement fe = element.AddComponent<FlatElement>();
            fe.type = type;
            fe.changeableMaterials = new[] { 0 };
            return fe;
        }

        static Mesh Cube()
        {
            var v = new Vector3[8];
            // Bit 0 of i picks x, bit 1 y and bit 2 z, each as -0.5 or +0.5. For example, i = 5
            // (binary 101) gives (0.5, -0.5, 0.5).
            for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
            return new Mesh
            {
                name = "lite_cube",
                vertices = v,
                triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 },
            };
        }

        /// <summary>
        /// The position is set after parenting with worldPositionStays false, so it is relative to
        /// the parent, not the world.
        /// </summary>
        static GameObject Child(string name, GameObject parent, Vector3 position)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = position;
            return go;
        }
    }
}
