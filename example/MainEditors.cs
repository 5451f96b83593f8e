// The editors' part of the main program's scenes: the area gizmo's fence prefab (posts,
// bases, a gate and a car gate) and mode, and in each flat the fence edit elements, the garden and
// the Wall/Floor objects the flat editor paints and tiles, blank art.
using System;
using UnityEngine;
using static Example.MainScene;

namespace Example
{
    public static class MainEditors
    {
        /// <summary>The mode of the client's gizmo prefab when a scene sets it (host option --area-gizmo;
        /// CUSTOM, the four corners, is chosen by no menu); null: the menu's own.</summary>
        public static AreaGizmo.Mode? GizmoMode;

        /// <summary>Scene 0, before the area gizmo wakes: its fence prefab, and the mode of the
        /// client's gizmo prefab (Pelsavik's menu edits the outline, the others' the rectangle).</summary>
        public static void Build(string menu, AreaGizmo agz)
        {
            if (string.Equals(menu, "Pelsavik", StringComparison.OrdinalIgnoreCase)) agz.m_iMode = AreaGizmo.Mode.OUTLINE;
            if (GizmoMode != null) agz.m_iMode = GizmoMode.Value;
            GameObject prefabs = new GameObject("Editor Prefabs");
            prefabs.SetActive(false);   // templates stay inactive, as prefabs are
            GameObject fence = Child("Fence", prefabs);
            Fence f = fence.AddComponent<Fence>();
            // A segment runs along the fence's local up axis (AreaGizmo.RebuildFence).
            f.m_Post = Cube("post", fence, Vector3.zero, new Vector3(0.1f, 0.1f, 1.2f), 0, false);
            f.m_Base = Child("base", fence);
            GameObject panel = Cube("base panel", f.m_Base, new Vector3(0f, 1f, 0.5f), new Vector3(0.05f, 2f, 1f), 0, true);
            panel.GetComponent<Collider>().enabled = false;   // Fence.Raycast enables it for its test
            f.postRenderer = f.m_Post.GetComponent<Renderer>();
            f.baseRenderer = panel.GetComponent<Renderer>();
            f.baseRenderer.sharedMaterials = new[] { Mat("fence_base"), Mat("fence_post") };
            f.m_GatePrefab = Gate("Gate", prefabs, 1.2f);
            f.m_CarGatePrefab = Gate("CarGate", prefabs, 3.5f);
            fence.transform.SetParent(null, false);
            fence.SetActive(false);
            agz.fence = fence;
            FlatEditorGizmo();
        }

        /// <summary>M14: the flat editor's gizmo handles as its prefab holds them: each handle's up is
        /// its world axis (the gizmo turns to 270, 0, 0 when attached), the move handles 1 unit out
        /// along it, the rotate handles 1.6, each with a collider; the gizmo keeps 1/20 of the camera
        /// distance as its size.</summary>
        static void FlatEditorGizmo()
        {
            GameObject gizmo = GameObject.Find("Flat Editor/Gizmo");
            gizmo.GetComponent<Gizmo>().m_fScaleMul = 0.05f;
            Quaternion inv = Quaternion.Inverse(Quaternion.Euler(new Vector3(270f, 0f, 0f)));
            Vector3[] axes = { Vector3.right, Vector3.up, Vector3.forward, Vector3.right, Vector3.up, Vector3.forward, Vector3.up };
            float[] reach = { 1f, 1f, 1f, 1.6f, 1.6f, 1.6f, 0f };
            for (int i = 0; i < axes.Length; i++)
            {
                Transform h = gizmo.transform.Find(((Gizmo.Transformation)i).ToString());
                h.localRotation = inv * Quaternion.FromToRotation(Vector3.up, axes[i]);
                h.localPosition = inv * axes[i] * reach[i];
                h.gameObject.AddComponent<BoxCollider>();
            }
        }

        static GameObject Gate(string name, GameObject parent, float length)
        {
            GameObject g = Child(name, parent);
            Cube("skrzydlo", g, new Vector3(0f, 0f, 0.6f), new Vector3(0.05f, length, 1.2f), 0, false);
            g.AddComponent<FenceGate>().m_fLength = length;
            return g;
        }

        /// <summary>A flat scene: the default fence (edit elements "fence posts", "fence base"),
        /// the garden with a bench (removed in garden mode, main_flats.xml GARDEN_MODE).</summary>
        public static void Flat(GameObject root)
        {
            int custom = LayerMask.NameToLayer("Customizable");
            GameObject house = root.transform.Find("house").gameObject;
            FenceElement("fence posts", house, custom, Cube("post 0", null, new Vector3(-12f, 0.6f, -9f), new Vector3(0.1f, 1.2f, 0.1f), custom, true, "fence_post_mat"));
            FenceElement("fence base", house, custom, Cube("base 0", null, new Vector3(-11f, 0.3f, -9f), new Vector3(2f, 0.6f, 0.05f), custom, true, "fence_base_mat"));
            GameObject garden = Child("garden", root);
            Cube("bench", garden, new Vector3(6f, 0.25f, -7f), new Vector3(1.5f, 0.5f, 0.5f), 0, true);
            Cube("lawn", garden, new Vector3(0f, 0.01f, -8f), new Vector3(20f, 0.02f, 4f), 0, false);
            FlatEditorObjects(house);
        }

        /// <summary>M14: the flat editor's walls and floors (FlatEditor.InitFromModel collects them),
        /// shaped as Wall, Floor, TileMaker and FlatLightmapper take them, blank art. The kitchen wall
        /// is built as the editor builds a wall (start, end, width, height, Rebuild): its origin at the
        /// start's bottom, forward along it, scaled width x height x length over unit faces (Left/Right
        /// at x -/+0.5, their local y along the wall; Back/Front caps at z 0/1; Bottom/Top at y 0/1) and
        /// a unit box collider. The kitchen floor is a unit plate from its corner (x 0..1, z -1..0, the
        /// top at y 0) scaled to size, its surface the first child.</summary>
        static void FlatEditorObjects(GameObject house)
        {
            // The wall runs along +z at x = 0.1 (its right side faces +x, the kitchen), 4.2 m long, 2.6 m high.
            int wl = LayerMask.NameToLayer("Wall");
            GameObject wall = Child("Wall_Kitchen", house);
            wall.layer = wl;
            wall.SetActive(false);
            Quaternion along = Quaternion.Euler(new Vector3(90f, 0f, 0f));   // a side's local y runs along the wall (Wall.RefreshOfssets)
            Face("Left", wall, new Vector3(-0.5f, 0f, -1f), new Vector3(-0.5f, 1f, 0f), along);
            Face("Right", wall, new Vector3(0.5f, 0f, -1f), new Vector3(0.5f, 1f, 0f), along);
            Face("Front", wall, new Vector3(-0.5f, 0f, 1f), new Vector3(0.5f, 1f, 1f), Quaternion.identity);
            Face("Back", wall, new Vector3(-0.5f, 0f, 0f), new Vector3(0.5f, 1f, 0f), Quaternion.identity);
            Face("Top", wall, new Vector3(-0.5f, 1f, 0f), new Vector3(0.5f, 1f, 1f), Quaternion.identity);
            Face("Bottom", wall, new Vector3(-0.5f, 0f, 0f), new Vector3(0.5f, 0f, 1f), Quaternion.identity);
            BoxCollider wc = wall.AddComponent<BoxCollider>();
            wc.center = new Vector3(0f, 0.5f, 0.5f);
            Wall w = wall.AddComponent<Wall>();
            w.m_Materials = new[] { Mat("wall_left"), Mat("wall_right"), Mat("wall_inner") };
            w.m_vTileSizes = new[] { Vector2.one, Vector2.one, Vector2.one };
            wall.SetActive(true);
            // Built as the wall tool builds it while the scene is made (before Awake, as in the editor).
            w.SetStart(house.transform.TransformPoint(new Vector3(0.1f, 0.1f, -4.4f)));
            w.SetEnd(house.transform.TransformPoint(new Vector3(0.1f, 0.1f, -0.2f)));
            w.SetWidth(0.1f);
            w.SetHeight(2.6f);
            w.Rebuild();

            // The floor covers x 0.2..4.7, z -4.7..-0.2, its top at 0.12.
            GameObject floor = Child("Floor_Kitchen", house);
            floor.layer = LayerMask.NameToLayer("Floor");
            floor.transform.localPosition = new Vector3(0.2f, 0.12f, -0.2f);
            floor.transform.localScale = new Vector3(4.5f, 1f, 4.5f);
            Face("surface", floor, new Vector3(0f, -0.02f, -1f), new Vector3(1f, 0f, 0f), Quaternion.identity, "floor_kitchen");
            BoxCollider fc = floor.AddComponent<BoxCollider>();
            fc.center = new Vector3(0.5f, -0.01f, -0.5f);
            fc.size = new Vector3(1f, 0.02f, 1f);
            floor.AddComponent<Floor>();
        }

        /// <summary>A part of a unit model: a mesh spanning min..max in its own space, a renderer, its parent's layer.</summary>
        static GameObject Face(string name, GameObject parent, Vector3 min, Vector3 max, Quaternion rotation, string material = null)
        {
            GameObject go = Child(name, parent);
            go.layer = parent.layer;
            go.transform.localRotation = rotation;
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name, vertices = new[] { min, max } };
            go.AddComponent<MeshRenderer>().sharedMaterial = Mat(material ?? name);
            return go;
        }

        /// <summary>M14, scene 0: the flat editor's wallpaper prefab (WallElement: the image and four
        /// corner handles), TileMaker's area prefab (a unit quad facing its forward) and the scene's
        /// button that starts TileMaker (its onClick calls TileMaker.SetActive(true)).</summary>
        public static void FlatEditorParts(FlatEditor fed, TileMaker tm)
        {
            GameObject prefabs = new GameObject("Flat Editor Prefabs");
            prefabs.SetActive(false);   // templates stay inactive, as prefabs are
            GameObject we = Child("WallElement", prefabs);
            Cube("Image", we, Vector3.zero, new Vector3(1f, 1f, 0.01f), 0, true, "wallpaper");
            foreach (string c in new[] { "Corner_LU", "Corner_LD", "Corner_RU", "Corner_RD" })
                Cube(c, we, Vector3.zero, Vector3.one * 0.1f, 0, true, "corner");
            WallElement wel = we.AddComponent<WallElement>();
            wel.m_DefaultCornerMat = Mat("corner");
            wel.m_HighCornerMat = Mat("corner_high");
            fed.m_WallElementPrefab = we;
            tm.m_AreaPrefab = Cube("TileArea", prefabs, Vector3.zero, new Vector3(1f, 1f, 0.01f), 0, true, "tile_area");
            tm.m_AreaPrefab.AddComponent<TileArea>();

            GameObject tools = new GameObject("Editor Tools");
            tools.AddComponent<Canvas>();
            GameObject tiles = Child("Tiles", tools);
            tiles.AddComponent<UnityEngine.UI.Image>();
            tiles.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => tm.SetActive(true));
        }

        static void FenceElement(string name, GameObject house, int layer, GameObject part)
        {
            GameObject go = Child(name, house);
            go.layer = layer;
            part.transform.SetParent(go.transform, true);
            FlatElementInfo fei = go.AddComponent<FlatElementInfo>();
            fei.type = FlatDB.FlatElementType.Wall;
            fei.changeableMaterials = new[] { 0 };
            fei.useColorOptions = true;
            fei.activeColorOptionSet = 0;
            fei.orbitCameraRadius = 15f;
            fei.orbitCameraHeight = 3f;
            go.AddComponent<ChangeableMaterials>().changeableMaterials = new[] { 0 };
        }
    }
}
