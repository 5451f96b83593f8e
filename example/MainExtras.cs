// The main program's scene extras (jobs M18-M21): the objects a scene holds for the screenshot
// plug-in and tools, the chat, the custom furniture creator and the scene extras. Components that
// only one client's scene has are added behind the host option `--extras NAME`:
//   traffic  cars on the flats' waypoints      avatar  the talking avatar by house A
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
        }

        /// <summary>A flat scene's extras (called from MainFlats.Build).</summary>
        public static void BuildFlat(GameObject root)
        {
            if (Options.Contains("traffic")) Waypoints(root.transform.Find("car_paths").gameObject);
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
    }
}
